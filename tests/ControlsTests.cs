/*
 * Exercises the Windows Forms controls and dialogs one at a time: input filtering of the
 * constrained text box, change tracking of the browse cell, the credentials and OU browser state,
 * and two dialogs that are actually shown, so these tests need a desktop session.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Alvovio.CCF.Controls;
using Alvovio.Widgets;
using Xunit;

namespace Tests
{
    public class ControlsTests
    {
        [Fact]
        public void ConstrainedTextBoxKeepsWhatItsRulesAllow()
        {
            // Each new Text that the pattern refuses is dropped and the old text stays, as "esx
            // 01" (a space) and "-esx" (a leading dash) show; the empty string is taken although
            // the pattern needs at least one character.
            var hostName = new ConstrainedTextBox { RegularExpression = @"^[a-zA-Z0-9][a-zA-Z0-9\-\._]*$" };
            hostName.Text = "esx-01.lab";
            Assert.Equal("esx-01.lab", hostName.Text);
            hostName.Text = "esx 01";
            Assert.Equal("esx-01.lab", hostName.Text);
            hostName.Text = "-esx";
            Assert.Equal("esx-01.lab", hostName.Text);
            hostName.Text = "";
            Assert.Equal("", hostName.Text);

            var ascii = new ConstrainedTextBox { IsOnlyASCIIAllowed = true };
            ascii.Text = "admin";
            // The ï is outside ASCII, so this assignment is refused and "admin" remains.
            ascii.Text = "admïn";
            Assert.Equal("admin", ascii.Text);
        }

        [Fact]
        public void TypingIntoTheBrowseCellsTextBoxChangesItsValue()
        {
            var editing = new TextBoxBrowseButtonEditingControl();
            editing.TextBox.Text = @"C:\Backups";
            Assert.True(editing.EditingControlValueChanged);
        }

        [Fact]
        public void CredentialsTakeADomainTypeBeforeTheListIsBound()
        {
            var credentials = new UserCredentialsControl { DomainType = UserCredentialsControl.DomainTypes.nt };
            Assert.Equal("", credentials.DomainName);
        }

        [Fact]
        public void OUBrowserAcceptsOnlyThePathsOfItsTree()
        {
            var browser = new OUBrowser();
            foreach (string path in new[] { "/", "/OU=Sales", "/OU=Sales/OU=Europe" })
                browser.OUBrowserDataSet.OUTree.AddOUTreeRow(path);
            Assert.True(browser.IsValidOUPath("/OU=Sales/OU=Europe"));
            Assert.False(browser.IsValidOUPath("/OU=Engineering"));
            // Only paths stored as rows of OUTree are valid; a path that differs from a row by a
            // trailing quote fails as well.
            Assert.False(browser.IsValidOUPath("/OU=Sales'"));
            Assert.False(browser.IsValidOUPath(null));
        }

        [Fact]
        public void DomainSystemsBrowserOpensAndCloses()
        {
            using (var browser = new DomainSystemsBrowser { DomainName = Environment.UserDomainName })
            {
                browser.SetLogObject(new LogFrmWork.CLogContext(52410, 194, "controls-test", Path.GetTempPath(), "controls-test.log",
                    @"SOFTWARE\VMToolsTests\NoSuchKey", "LogDir", "LogLevel", "CTL"));
                browser.Show();
                // DoEvents lets the messages that Show posts be handled before the check.
                Application.DoEvents();
                Assert.True(browser.Visible);
                browser.Close();
            }
        }

        [Fact]
        public void FolderBrowserListsTheFoldersOfThisMachine()
        {
            using (var browser = new RemoteFolderBrowserForm { RemoteSystemName = Environment.MachineName, RootFolder = "" })
            {
                browser.Show();
                Application.DoEvents();
                TreeView tree = (TreeView)browser.Controls.Find("folderBrowserTreeView", true).Single();
                // Expanding the system node gives each drive its expand button, as a click does.
                tree.Nodes[0].Expand();
                Application.DoEvents();
                // Drive nodes are looked up by key, the root of the temp folder's path such as
                // C:\, so this only finds the node if the tree names each drive node after its
                // root path.
                TreeNode root = tree.Nodes[0].Nodes[Path.GetPathRoot(Path.GetTempPath())];
                root.Expand();
                Application.DoEvents();
                string[] expected = Directory.GetDirectories(Path.GetPathRoot(Path.GetTempPath())).Select(Path.GetFileName).OrderBy(n => n).ToArray();
                Assert.Equal(expected, root.Nodes.Cast<TreeNode>().Select(n => n.Text).OrderBy(n => n));
            }
        }
    }
}
