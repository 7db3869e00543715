using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using CCCommonInterfaces;
using FormContainer;
using WizardHost;
using Xunit;

namespace Tests
{
    /// <summary>The wizard as its start (WizardHost) runs it, against the VPI stand-in's sample settings.</summary>
    public class WizardHostTests : IDisposable
    {
        static readonly string Sample = Path.Combine(Repository.Root, "WizardHost", "sample");
        WizardEngine engine;

        public void Dispose()
        {
            Environment.SetEnvironmentVariable(VPIProxy.CVPIProxy.Setting, null);
            // A failed run leaves its window open: close it, so that the next run can show its own.
            FormWizard wizard = engine == null ? null : engine.Container.GetFormWizard();
            if (wizard != null && !wizard.IsDisposed)
                engine.Container.Finish();
        }

        WizardEngine Wizard(string settings)
        {
            Environment.SetEnvironmentVariable(VPIProxy.CVPIProxy.Setting, Path.Combine(Sample, settings));
            return engine = WizardHost.Program.CreateWizard(WizardWindowTests.LogFolder);
        }

        static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 600 && !condition(); i++)
                Thread.Sleep(100);
            Assert.True(condition());
        }

        static void WaitForPage(WizardEngine engine, int page)
        {
            WaitFor(() => engine.Container.GetCurrentStep() == engine.Steps[page]
                          && engine.Container.GetFormWizard() != null && engine.Container.GetFormWizard().IsHandleCreated);
        }

        [Fact]
        public void TheWizardRunsFromWelcomeToFinish()
        {
            WizardEngine engine = Wizard("vpi-install.xml");
            engine.Start();
            for (int page = 0; page < 3; page++)
            {
                WaitForPage(engine, page);
                if (page == 2)
                    WaitFor(() => InstallTasks.Tasks.Tables["Tasks"].Select("TaskMode = 'Passed'").Length == 3);
                engine.Container.ClickButton(enumButtonPos.Next);
            }
            WaitForPage(engine, 3);
            Assert.Equal(2, engine.Container.GetActivePagePointer());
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
            FormWizard wizard = engine.Container.GetFormWizard();
            Form question = null;
            WaitFor(() => (question = (Form)wizard.Invoke(new Func<Form>(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => !(f is FormWizard))))) != null);
            question.Invoke(new Action(() => question.DialogResult = DialogResult.Yes));
            Assert.True(engine.Ended.WaitOne(20000));
            Assert.Equal((int)enumGUIEvent.Cancel, engine.Result);
        }

        [Theory]
        [InlineData("vpi-install.xml", "InstallWelcome.html", "InstallFinish.html", "Installation complete")]
        [InlineData("vpi-uninstall.xml", "UnInstallWelcome.html", "UnInstallFinish.html", "Uninstallation complete")]
        public void DefaultStepChoosesThePagesOfTheInstallMode(string settings, string welcome, string finish, string finishText)
        {
            DataSet pages = null;
            Wizard(settings).DefaultStep.GetDataRW(ref pages);
            string welcomeFile = (string)pages.Tables["WelcomeFile"].Rows[0]["FileName"];
            string finishFile = (string)pages.Tables["FinishFile"].Rows[0]["FileName"];
            Assert.EndsWith(@"enu\" + welcome, welcomeFile);
            Assert.True(File.Exists(welcomeFile.Replace('\\', '/')));
            Assert.EndsWith(finish, finishFile);
            Assert.Contains(finishText, File.ReadAllText(finishFile));
            Assert.EndsWith(@"enu\LICENSE.HTM", (string)pages.Tables["LicenseFile"].Rows[0]["FileLocation"]);
        }
    }
}
