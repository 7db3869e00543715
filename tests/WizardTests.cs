using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Alvovio.Wizards.CommonPages;
using CCCommonInterfaces;
using FormContainer;
using WizardHost;
using Xunit;
using static Tests.Waiting;

namespace Tests
{
    /// <summary>
    /// The host's part for the wizard window tests: the engine that answers the container's
    /// callbacks, recording them.
    /// </summary>
    public class RecordingEngine : ICCEngineGUICallBack
    {
        public readonly List<KeyValuePair<IStep, int>> Events = new List<KeyValuePair<IStep, int>>();
        public readonly AutoResetEvent Done = new AutoResetEvent(false);

        public int OnGUIStepDone(IStep step, int guiEvent, IStep previous)
        {
            lock (Events)
                Events.Add(new KeyValuePair<IStep, int>(step, guiEvent));
            Done.Set();
            return 0;
        }
    }

    public class WizardWindowTests : IDisposable
    {
        /// <summary>
        /// The wizard logs through process-wide loggers, from its window's thread too, so its log
        /// folder outlives each test.
        /// </summary>
        public static readonly string LogFolder = Path.Combine(Path.GetTempPath(), "vmtools-wizard-logs");

        readonly WizardEngine wizard;
        readonly RecordingEngine engine = new RecordingEngine();

        public WizardWindowTests()
        {
            // The pages are the wizard host's, with the VPI stand-in's install settings; the
            // container reports to the recording engine.
            Environment.SetEnvironmentVariable(VPIProxy.CVPIProxy.Setting, Path.Combine(Repository.Root, "WizardHost", "sample", "vpi-install.xml"));
            wizard = new WizardEngine(LogFolder);
            wizard.Container.SetOwner(engine);
        }

        global::FormContainer.FormContainer container => wizard.Container;

        public void Dispose()
        {
            Environment.SetEnvironmentVariable(VPIProxy.CVPIProxy.Setting, null);
            Close(container);
        }

        /// <summary>
        /// Closes the wizard's window if it is still open, and waits for the window's thread to end:
        /// under Mono a thread still reading X events takes those that the next test's window waits for.
        /// </summary>
        public static void Close(global::FormContainer.FormContainer container)
        {
            FormWizard wizard = container.GetFormWizard();
            if (wizard != null && !wizard.IsDisposed)
            {
                // Under Mono the modal loop sees the window gone only when a message reaches it: a timer gives it one.
                wizard.Invoke(new Action(() => new System.Windows.Forms.Timer { Interval = 100, Enabled = true }));
                container.Finish();
            }
            var thread = (System.Threading.Thread)typeof(global::FormContainer.FormContainer)
                .GetField("wizardFormThread", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(container);
            Assert.True(thread == null || thread.Join(20000));
        }

        int NextEvent()
        {
            Assert.True(engine.Done.WaitOne(20000), "the engine was not called");
            lock (engine.Events)
                return engine.Events.Last().Value;
        }

        T OnWindow<T>(Func<FormWizard, T> read)
        {
            FormWizard wizard = container.GetFormWizard();
            return (T)wizard.Invoke(new Func<T>(() => read(wizard)));
        }

        [Fact]
        public void NextAndFinishReachTheEngine()
        {
            IStep welcome = wizard.AddHtmlPage("WelcomeFile", "FileName", 11121, "Welcome", "WelcomeLhs");
            IStep tasks = wizard.AddPage(new TasksPage(), 10212, "PreInstallTasks", "InstallLhs");

            wizard.Start();
            WaitFor(() => container.GetFormWizard() != null && container.GetFormWizard().IsHandleCreated);
            // The title and the left-hand entries are the solution's (Alvovio.Installer.Common's) strings.
            Assert.Equal("Alvovio Endpoint Protection Installation Wizard", OnWindow(w => w.Text));
            string[] entries = container.GetLhsEntries().Cast<string>().ToArray();
            Assert.Equal(2, entries.Length);
            Assert.StartsWith("Alvovio Endpoint Protection Installer is", entries[0]);
            Assert.StartsWith("Install Alvovio Endpoint Protection with", entries[1]);

            container.ClickButton(enumButtonPos.Next);
            Assert.Equal((int)enumGUIEvent.Next, NextEvent());
            Assert.Same(welcome, engine.Events.Last().Key);

            container.ShowPage(tasks, null);
            Assert.Equal(1, container.GetActivePagePointer());
            // Back enabled, Next disabled (shown greyed), Cancel hidden but reused as Finish, Help hidden.
            WaitFor(() => OnWindow(w => Button(w, "btnCancel").Text) == "Finish");
            Assert.True(OnWindow(w => Button(w, "btnNext").Visible && !Button(w, "btnNext").Enabled));
            Assert.False(OnWindow(w => Button(w, "btnHelp").Visible));
            Assert.True(OnWindow(w => Button(w, "btnBack").Visible && Button(w, "btnBack").Enabled));
            container.ClickButton(enumButtonPos.Cancel);
            Assert.Equal((int)enumGUIEvent.Finish, NextEvent());
            Assert.Same(tasks, engine.Events.Last().Key);
            Assert.Contains("[LOG_LEVEL_INFO] WizardHost ShowPage: showing page", File.ReadAllText(Path.Combine(LogFolder, "WizardHost.log")));
        }

        [Fact]
        public void AMessageBeforeTheWindowIsUpShowsItsOwnFacilityAndReturnsTheAnswer()
        {
            // The UMI message box reaches the container that the wizard engine handed it.
            var shown = System.Threading.Tasks.Task.Run(() => new Alvovio.CCF.UMIFramework.UMIMessageBox(320u, 52410u).ShowMessage(null, 0xC0052AA2u, "Go on?", "Question",
                enumMSGFLAGS.MB_YESNO, enumMSGDEFAULTBTN.MB_DEFBUTTON2, enumMSGICON.MB_ICONQUESTION, false));
            Form message = null;
            WaitFor(() => (message = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible)) != null);
            message.Invoke(new Action(() => message.DialogResult = DialogResult.Yes));
            Assert.True(shown.Wait(20000));
            // The message box logs the text it shows.
            Assert.Contains("V-52410-49157-10914\n\nGo on?", File.ReadAllText(Path.Combine(LogFolder, "WizardHost.log")));
            Assert.Equal(enumMSGResults.MB_IDYES, shown.Result);
        }

        static Button Button(FormWizard wizard, string name) => (Button)wizard.Controls.Find(name, true).Single();
    }
}
