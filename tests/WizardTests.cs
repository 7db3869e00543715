using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Alvovio.Wizards.CommonPages;
using CCCommonInterfaces;
using FormContainer;
using LogFrmWork;
using Xunit;
using static Tests.Waiting;

namespace Tests.WizardSolution
{
    /// <summary>The solution step: its namespace holds the Strings that the container reads titles from.</summary>
    public class SolutionStep : CStep
    {
    }
}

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

        readonly TestFolder folder = new TestFolder();
        readonly global::FormContainer.FormContainer container = new global::FormContainer.FormContainer();
        readonly RecordingEngine engine = new RecordingEngine();
        readonly CCCommonInterfaces.CContext context = new CCCommonInterfaces.CContext();
        readonly DataTable stepInfo = new DataTable("StepInfo");
        readonly CLogContext log;

        public WizardWindowTests()
        {
            log = new CLogContext(52410, 194, "wizard-test", LogFolder, "wizard-" + Guid.NewGuid().ToString("N") + ".log", @"SOFTWARE\VMToolsTests\NoSuchKey", "LogDir", "LogLevel", "WIZ");
            DataTable solution = new DataTable("SolnInfo");
            foreach (string column in new[] { "HelpFileName", "ResourceContext", "FeatureTitle", "GuiContainerConfiguration" })
                solution.Columns.Add(column);
            solution.Columns.Add("CCFFacilityCode", typeof(uint));
            DataRow solutionRow = solution.Rows.Add("help.chm", null, "Wizard_Title", null);
            var solutionStep = new Tests.WizardSolution.SolutionStep();

            context.AddValue(enumContext.ctxLog, log);
            context.AddValue(enumContext.ctxGUI, container);
            context.AddValue(enumContext.ctxSoln, solutionStep);
            context.AddValue(enumContext.ctxSolnInfo, solutionRow);
            context.AddValue(enumContext.ctxHelpPath, folder.Path);
            context.AddValue(enumContext.ctxLCID, 1033);
            solutionStep.SetContext(context);

            stepInfo.Columns.Add("Mode", typeof(int));
            foreach (string column in new[] { "Title", "SubTitle", "NextBtnCaption", "HelpID", "LHSEntry" })
                stepInfo.Columns.Add(column);
            stepInfo.Columns.Add("MasterCompleteMode", typeof(int));

            container.SetContext(context);
            container.SetOwner(engine);
        }

        public void Dispose()
        {
            Close(container);
            folder.Dispose();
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

        /// <summary>Gives the step its step-info row under key (1 << 32) | number, its context, and adds it.</summary>
        long Add(IStep step, int number, int mode, string title, string lhsEntry)
        {
            long key = (1L << 32) | (uint)number;
            DataRow row = stepInfo.Rows.Add(mode, title, null, null, null, lhsEntry, null);
            step.PutStepInfo(new Hashtable { { key, row } });
            step.PutStepInfoKey(key);
            step.SetContext(context);
            Assert.Equal(0, container.AddPage(step));
            return key;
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

        HtmlContentGUIStep WelcomePage(out long key, string lhsEntry)
        {
            string page = folder.File("welcome.html");
            File.WriteAllText(page, "<html><body>Welcome</body></html>");
            var welcome = new HtmlContentGUIStep();
            key = Add(welcome, 1, 11121, "Page_Welcome", lhsEntry);
            DataSet repository = null;
            welcome.GetDataRW(ref repository);
            ((HtmlContentPageRepository)repository).HtmlContentInfo.AddHtmlContentInfoRow(page, false);
            return welcome;
        }

        [Fact]
        public void NextAndFinishReachTheEngine()
        {
            long welcomeKey;
            HtmlContentGUIStep welcome = WelcomePage(out welcomeKey, "Page_Welcome");
            var tasks = new TasksPage();
            long tasksKey = Add(tasks, 2, 10212, "Page_Tasks", "Page_Tasks");

            container.ShowPage(welcome, new ArrayList { welcomeKey, tasksKey });
            WaitFor(() => container.GetFormWizard() != null && container.GetFormWizard().IsHandleCreated);
            Assert.Equal("Test Wizard", OnWindow(w => w.Text));
            Assert.Equal(new[] { "Welcome", "Tasks" }, container.GetLhsEntries().Cast<string>());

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
            Assert.Contains("[LOG_LEVEL_INFO] wizard-test ShowPage: showing page", File.ReadAllText(log.GetLogFile()));
        }

        static Button Button(FormWizard wizard, string name) => (Button)wizard.Controls.Find(name, true).Single();

        [Fact]
        public void CancelAsksItsQuestionAndReportsCancel()
        {
            long welcomeKey;
            // No LHS entry of its own: the left-hand list asks the step's page for it.
            HtmlContentGUIStep welcome = WelcomePage(out welcomeKey, null);
            container.ShowPage(welcome, new ArrayList { welcomeKey });
            WaitFor(() => container.GetFormWizard() != null && container.GetFormWizard().IsHandleCreated);

            container.ClickButton(enumButtonPos.Cancel);
            Form question = null;
            WaitFor(() => (question = OnWindow(w => Application.OpenForms.Cast<Form>().FirstOrDefault(f => !(f is FormWizard)))) != null);
            Assert.Equal("Yes No", OnWindow(w => string.Join(" ", question.Controls.Cast<Control>().Select(c => c.Text))));
            question.Invoke(new Action(() => question.DialogResult = DialogResult.Yes));

            Assert.Equal((int)enumGUIEvent.Cancel, NextEvent());
        }
    }
}
