using System;
using System.Drawing;
using System.Windows.Forms;
using Alvovio.CCF.Controls;
using Alvovio.Widgets;

namespace ControlsExample
{
    /// <summary>
    /// Shows the Alvovio.CCF.Controls controls in one form: the credentials control, the OU browser, the text box
    /// with a browse button and a constrained text box; its buttons open the domain systems
    /// browser and the folder browser (this machine).
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            Application.Run(CreateForm());
        }

        public static Form CreateForm()
        {
            Form form = new Form { Text = "Alvovio.CCF.Controls", ClientSize = new Size(760, 520) };
            FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = true };
            form.Controls.Add(panel);

            panel.Controls.Add(new UserCredentialsControl { Name = "credentials" });

            OUBrowser ouBrowser = new OUBrowser { Name = "ouBrowser" };
            foreach (string path in new[] { "/", "/OU=Sales", "/OU=Sales/OU=Europe", "/OU=Engineering" })
                ouBrowser.OUBrowserDataSet.OUTree.AddOUTreeRow(path);
            ouBrowser.LoadOUBrowserInfo();
            panel.Controls.Add(ouBrowser);

            panel.Controls.Add(new TextBoxBrowseButtonControl { Name = "browse", Width = 300 });
            panel.Controls.Add(new Label { Text = "Host name (letters, digits, '-', '.', '_'):", AutoSize = true });
            panel.Controls.Add(new ConstrainedTextBox { Name = "hostName", Width = 300, Beep = true, RegularExpression = @"^[a-zA-Z0-9][a-zA-Z0-9\-\._]*$" });

            Button domain = new Button { Text = "Domain systems...", AutoSize = true };
            // The browser logs its discovery to the log context that its caller hands it.
            LogFrmWork.CLogContext log = new LogFrmWork.CLogContext(52410, 194, "ControlsExample", System.IO.Path.GetTempPath(), "ControlsExample.log",
                @"SOFTWARE\ControlsExample\Log", "LogDir", "LogLevel", "CTL");
            domain.Click += (sender, e) =>
            {
                DomainSystemsBrowser browser = new DomainSystemsBrowser { DomainName = Environment.UserDomainName };
                browser.SetLogObject(log);
                browser.ShowDialog(form);
            };
            panel.Controls.Add(domain);
            Button folders = new Button { Text = "Folders of this machine...", AutoSize = true };
            folders.Click += (sender, e) =>
            {
                RemoteFolderBrowserForm browser = new RemoteFolderBrowserForm { RemoteSystemName = Environment.MachineName, RootFolder = "" };
                // The browser sets no DialogResult: a picked folder is its SelectedPath (empty on Cancel).
                browser.ShowDialog(form);
                if (!String.IsNullOrEmpty(browser.SelectedPath))
                    MessageBox.Show(form, browser.SelectedPath, "Selected folder");
            };
            panel.Controls.Add(folders);
            return form;
        }
    }
}
