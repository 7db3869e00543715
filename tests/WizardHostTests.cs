/*
 * Drives the wizard that WizardHost.Program.CreateWizard builds, through its real window. Each
 * test points two environment variables at files in the sample folder, creates the engine, clicks
 * buttons from the test thread, and waits for the expected page before acting again. Pages are
 * reached by index into engine.Steps, and controls are read or typed into through Invoke on the
 * wizard form's thread. Message boxes are found among Application.OpenForms and answered by
 * setting their DialogResult. The checks read engine.Result once Ended is signalled, the rows of
 * the VCenterConfig data set, and the host's log file.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Alvovio.VCSControl;
using CCCommonInterfaces;
using FormContainer;
using WizardHost;
using Xunit;
using static Tests.Waiting;

namespace Tests
{
    /// <summary>
    /// The wizard as its start (WizardHost) runs it, against the VPI stand-in's sample settings and
    /// the vSphere stand-in's vCenter inventory.
    /// </summary>
    public class WizardHostTests : IDisposable
    {
        /// <summary>
        /// Folder with the settings XML files and vcenter-inventory.xml that Wizard points the
        /// environment variables at.
        /// </summary>
        static readonly string Sample = Path.Combine(Repository.Root, "WizardHost", "sample");
        /// <summary>
        /// Set by Wizard so that Dispose can close that engine's window; stays null in tests that
        /// never call Wizard.
        /// </summary>
        WizardEngine engine;

        public void Dispose()
        {
            // Both variables are cleared after each test so that paths from this test do not carry
            // over to the next.
            Environment.SetEnvironmentVariable(VPIProxy.CVPIProxy.Setting, null);
            Environment.SetEnvironmentVariable(VimApi.Inventory.Setting, null);
            // Close also joins the window's thread, so the next test's window does not start while
            // this one's thread still runs.
            if (engine != null)
                WizardWindowTests.Close(engine.Container);
        }

        WizardEngine Wizard(string settings, string flow = "vcenter")
        {
            // The variables are set before CreateWizard runs, so the engine it builds sees this
            // test's files; flow defaults to "vcenter", and other tests pass "srm" or
            // "appcontrol".
            Environment.SetEnvironmentVariable(VPIProxy.CVPIProxy.Setting, Path.Combine(Sample, settings));
            Environment.SetEnvironmentVariable(VimApi.Inventory.Setting, Path.Combine(Sample, "vcenter-inventory.xml"));
            return engine = WizardHost.Program.CreateWizard(WizardWindowTests.LogFolder, flow);
        }

        /// <summary>
        /// A new VCenterConfig step is made by reflection, with its non-public constructor allowed,
        /// and GetDataRW fills the data set; the asserts depend on this returning what the running
        /// page saved.
        /// </summary>
        static VCenterConfigRepository VCenterData(WizardEngine engine)
        {
            DataSet data = null;
            // The true argument makes GetType throw when the type cannot be loaded, instead of
            // returning null.
            Type step = Type.GetType("Alvovio.VCSControl.VCenterConfig, Alvovio.VCSControl", true);
            ((CStep)Activator.CreateInstance(step, true)).GetDataRW(ref data);
            return (VCenterConfigRepository)data;
        }

        /// <summary>Types into a control of a page, on the window's thread.</summary>
        static void Enter(WizardEngine engine, int page, string control, string text)
        {
            // Searches all descendants and takes the first match; a name that is not found throws
            // on the [0] index.
            Control box = ((Control)engine.Steps[page]).Controls.Find(control, true)[0];
            // Invoke blocks until the text is set on the window's thread, so a click that follows
            // sees the new value.
            engine.Container.GetFormWizard().Invoke(new Action(() => box.Text = text));
        }

        Task EnterVCenter(string user, string password)
        {
            // Fills page 2 with a fixed address and the given login, then clicks Next on a pool
            // thread and hands back that task.
            WaitForPage(engine, 2);
            Enter(engine, 2, "textvCenterIP", "vc.lab.local");
            Enter(engine, 2, "textUserName", user);
            Enter(engine, 2, "textPassword", password);
            // Not waited for here: the page's own message holds the click until it is answered.
            return Task.Run(() => engine.Container.ClickButton(enumButtonPos.Next));
        }

        static void WaitForPage(WizardEngine engine, int page)
        {
            // A page counts as ready when it is the current step, the form's handle exists and
            // PagePanel is enabled; the handle is checked first because Invoke needs one.
            WaitFor(() => engine.Container.GetCurrentStep() == engine.Steps[page]
                          && engine.Container.GetFormWizard() != null && engine.Container.GetFormWizard().IsHandleCreated
                          && (bool)engine.Container.GetFormWizard().Invoke(new Func<bool>(() => engine.Container.GetFormWizard().Controls.Find("PagePanel", true)[0].Enabled)));
        }

        /// <summary>Starts the wizard and goes Next past the welcome and licence pages.</summary>
        static void PastTheLicence(WizardEngine engine)
        {
            engine.Start();
            // Indexes 0 and 1 are the welcome and licence pages.
            for (int page = 0; page < 2; page++)
            {
                WaitForPage(engine, page);
                engine.Container.ClickButton(enumButtonPos.Next);
            }
        }

        [Fact]
        public void TheWizardRunsFromWelcomeToFinish()
        {
            WizardEngine engine = Wizard("vpi-install.xml");
            PastTheLicence(engine);
            // The vCenter details pass the connection and version checks, and the discovery lists
            // the inventory's VMs under their hosts.
            EnterVCenter("administrator", "vmware1!");
            // Page 3 is only reached after the connection check passes.
            WaitForPage(engine, 3);
            Assert.True(VCenterData(engine).vCenterInventory[0].IsConnectSuccess);
            TreeView machines = ((Control)engine.Steps[3]).Controls.OfType<TreeView>().Single();
            // Built on the window's thread as "host:vm/ImageKey" entries, with VMs joined by ","
            // and hosts by ";", so the expected string below spells out the whole tree.
            string tree = (string)engine.Container.GetFormWizard().Invoke(new Func<string>(() => string.Join(";", machines.Nodes.Cast<TreeNode>()
                .Select(host => host.Text + ":" + string.Join(",", host.Nodes.Cast<TreeNode>().Select(vm => vm.Text + "/" + vm.ImageKey))))));
            Assert.Equal("esx1.lab.local:web01 (10.20.0.21)/VM,db01 (10.20.0.22)/VM;esx2.lab.local:app01/VM_Bad", tree);
            // Back and Next again with the same details keep the listed machines.
            engine.Container.ClickButton(enumButtonPos.Back);
            WaitForPage(engine, 2);
            engine.Container.ClickButton(enumButtonPos.Next);
            // Clicks Next on pages 3 and 4, but on page 4 it first waits until three rows of the
            // Tasks table have TaskMode 'Passed'.
            for (int page = 3; page < 5; page++)
            {
                WaitForPage(engine, page);
                if (page == 4)
                    WaitFor(() => InstallTasks.Tasks.Tables["Tasks"].Select("TaskMode = 'Passed'").Length == 3);
                engine.Container.ClickButton(enumButtonPos.Next);
            }
            WaitForPage(engine, 5);
            // Steps[5] is shown while the container reports pointer 4; the test checks both
            // values.
            Assert.Equal(4, engine.Container.GetActivePagePointer());
            // On the last page, Cancel ends the run with the Finish event.
            engine.Container.ClickButton(enumButtonPos.Cancel);
            Assert.True(engine.Ended.WaitOne(20000));
            Assert.Equal((int)enumGUIEvent.Finish, engine.Result);
        }

        [Fact]
        public void CancelAsksAndEndsTheRun()
        {
            WizardEngine engine = Wizard("vpi-install.xml");
            engine.Start();
            WaitForPage(engine, 0);
            engine.Container.ClickButton(enumButtonPos.Cancel);
            // The button texts come back sorted, so "No Yes" is alphabetical order, not the order
            // on screen.
            Assert.EndsWith("|No Yes", Answer(engine, DialogResult.Yes));
            Assert.True(engine.Ended.WaitOne(20000));
            Assert.Equal((int)enumGUIEvent.Cancel, engine.Result);
        }

        /// <summary>Answers the message box the wizard shows, and returns its caption and button texts.</summary>
        static string Answer(WizardEngine engine, DialogResult answer)
        {
            FormWizard wizard = engine.Container.GetFormWizard();
            Form message = null;
            // The first visible open form that is not the FormWizard is taken as the message;
            // OpenForms is polled on the wizard's thread.
            WaitFor(() => (message = (Form)wizard.Invoke(new Func<Form>(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => !(f is FormWizard) && f.Visible)))) != null);
            return (string)message.Invoke(new Func<string>(() =>
            {
                // Caption, then "|", then the non-empty child texts sorted and joined by spaces; a
                // box captioned "Q" with buttons Yes and No gives "Q|No Yes".
                string texts = message.Text + "|" + string.Join(" ", message.Controls.Cast<Control>().Select(c => c.Text).Where(t => t.Length > 0).OrderBy(t => t));
                // Setting DialogResult on a modal form closes it, and ShowDialog returns that
                // value.
                message.DialogResult = answer;
                return texts;
            }));
        }

        /// <summary>
        /// A wrong password draws an OK-only message, and an empty user draws a No/Yes question;
        /// both are answered with OK.
        /// </summary>
        [Theory]
        [InlineData("administrator", "wrong", "|OK")]
        [InlineData("", "secret", "|No Yes")]
        public void TheVCenterPageRefusesAWrongLoginOrAnEmptyField(string user, string password, string buttons)
        {
            WizardEngine engine = Wizard("vpi-install.xml");
            PastTheLicence(engine);
            // The click runs on its own task because the message box blocks it until it is
            // answered.
            Task next = EnterVCenter(user, password);
            Assert.EndsWith(buttons, Answer(engine, DialogResult.OK));
            // The click ends when the message's own loop has: the window is closed only after it.
            Assert.True(next.Wait(20000));
            WaitForPage(engine, 2);
            // A wrong login fails the connection check; an empty field is refused before anything is saved.
            if (user.Length > 0)
                Assert.False(VCenterData(engine).vCenterInventory[0].IsConnectSuccess);
            else
                Assert.NotEqual(password, VCenterData(engine).vCenterDetails[0].Password);
        }

        [Theory]
        [InlineData("srm", "textBoxAppHAConsoleIP=console.lab.local;textBoxAppHAConsoleUser=admin;textBoxAppHAConsolePassword=pw", "SRMDetails", "AppHaConsoleIP", @"^console\.lab\.local$")]
        [InlineData("appcontrol", "textvCenterIP=vcenter.lab.local;textUserName=administrator;textPassword=vmware1!", "vCenterDetails", "appControlServerIP", @"^\d+\.\d+\.\d+\.\d+$")]
        public void TheFlowsPageSavesWhereVCenterConfigReadsIt(string flow, string entries, string table, string column, string saved)
        {
            WizardEngine engine = Wizard("vpi-install.xml", flow);
            PastTheLicence(engine);
            WaitForPage(engine, 2);
            // Entries are "control=value" pairs joined by ";", so no value may contain ";" or "=".
            foreach (string entry in entries.Split(';'))
                Enter(engine, 2, entry.Split('=')[0], entry.Split('=')[1]);
            engine.Container.ClickButton(enumButtonPos.Next);
            WaitForPage(engine, 3);
            // The plug-in page saves the first of this machine's addresses, which it lists and selects.
            Assert.Matches(saved, (string)VCenterData(engine).Tables[table].Rows[0][column]);
            // Cancelled as a user does, so that the tasks page stops its animation timer.
            engine.Container.ClickButton(enumButtonPos.Cancel);
            Answer(engine, DialogResult.Yes);
            Assert.True(engine.Ended.WaitOne(20000));
        }

        [Fact]
        public void ThePlugInPageRefusesNextWithNoAddressChosen()
        {
            WizardEngine engine = Wizard("vpi-install.xml", "appcontrol");
            PastTheLicence(engine);
            WaitForPage(engine, 2);
            foreach (string entry in "textvCenterIP=vcenter.lab.local;textUserName=administrator;textPassword=vmware1!".Split(';'))
                Enter(engine, 2, entry.Split('=')[0], entry.Split('=')[1]);
            var addresses = (ComboBox)((Control)engine.Steps[2]).Controls.Find("comboLocalIpList", true)[0];
            // An index of -1 clears the selection, which leaves no address chosen.
            engine.Container.GetFormWizard().Invoke(new Action(() => addresses.SelectedIndex = -1));
            string log = Path.Combine(WizardWindowTests.LogFolder, "WizardHost.log");
            // The log's current length is noted so that only text written after this point is
            // searched.
            int logStart = File.ReadAllText(log).Length;
            Task next = Task.Run(() => engine.Container.ClickButton(enumButtonPos.Next));
            Assert.EndsWith("|OK", Answer(engine, DialogResult.OK));
            Assert.True(next.Wait(20000));
            WaitForPage(engine, 2);
            // The page's own check refuses it, before any connection is tried.
            Assert.Contains("ShowMessage: Invalid IP Username Password.", File.ReadAllText(log).Substring(logStart));
        }

        [Theory]
        [InlineData("vpi-install.xml", "InstallWelcome.html", "InstallFinish.html", "Installation complete")]
        [InlineData("vpi-uninstall.xml", "UnInstallWelcome.html", "UnInstallFinish.html", "Uninstallation complete")]
        public void DefaultStepChoosesThePagesOfTheInstallMode(string settings, string welcome, string finish, string finishText)
        {
            DataSet pages = null;
            // Reads DefaultStep's data without starting the window.
            Wizard(settings).DefaultStep.GetDataRW(ref pages);
            string welcomeFile = (string)pages.Tables["WelcomeFile"].Rows[0]["FileName"];
            string finishFile = (string)pages.Tables["FinishFile"].Rows[0]["FileName"];
            Assert.EndsWith(@"enu\" + welcome, welcomeFile);
            // Backslashes are turned into "/" so that File.Exists finds the file on a file system
            // that uses "/" as its separator.
            Assert.True(File.Exists(welcomeFile.Replace('\\', '/')));
            Assert.EndsWith(finish, finishFile);
            Assert.Contains(finishText, File.ReadAllText(finishFile));
            // The licence path comes from the FileLocation column, not FileName.
            Assert.EndsWith(@"enu\LICENSE.HTM", (string)pages.Tables["LicenseFile"].Rows[0]["FileLocation"]);
        }
    }
}
