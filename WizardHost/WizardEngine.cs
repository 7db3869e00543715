/*
 * Hosts the wizard's GUI steps outside the installer. WizardEngine builds a shared context and a
 * step-information table, prepares each step with its own row and key, and keeps the pages in the
 * order they were added. The container reports each button press through OnGUIStepDone, which
 * hands it to Navigate on a pool thread. Next runs the page's completion and any AfterNext check
 * before moving on, Back moves back, and any other event records Result, finishes the container
 * and sets Ended. Reaching the tasks page fills and runs the table that InstallTasks shares with
 * that page through GetRepository.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Threading;
using Alvovio.CCF.UMIFramework;
using Alvovio.Wizards.CommonPages;
using CCCommonInterfaces;
using LogFrmWork;

namespace WizardHost
{
    /// <summary>
    /// The installer engine's part, as short as the wizard allows: it creates the solution step,
    /// DefaultStep and the GUI steps, gives them their step information and context, shows the
    /// pages in order and answers the container's callbacks.
    /// </summary>
    public class WizardEngine : ICCEngineGUICallBack
    {
        private const int ProductId = 52410;

        public readonly FormContainer.FormContainer Container = new FormContainer.FormContainer();
        public readonly ArrayList Steps = new ArrayList();
        /// <summary>
        /// Result is assigned just before this is set, so a waiter that sees it set can read the
        /// event that ended the wizard.
        /// </summary>
        public readonly ManualResetEvent Ended = new ManualResetEvent(false);
        /// <summary>
        /// Stays -1 until Navigate records the number of the ending event.
        /// </summary>
        public int Result = -1;
        public CStep DefaultStep;
        /// <summary>What the engine runs after a page's Next (IStep to Func&lt;bool&gt;): false keeps the wizard on the page.</summary>
        public readonly Hashtable AfterNext = new Hashtable();
        private readonly CCCommonInterfaces.CContext context = new CCCommonInterfaces.CContext();
        /// <summary>
        /// Runs parallel to Steps, so keys[i] is the step-information key of Steps[i]; the whole
        /// list reaches the container only when Start shows the first page.
        /// </summary>
        private readonly ArrayList keys = new ArrayList();
        private readonly DataTable stepInfo = new DataTable("StepInfo");
        /// <summary>
        /// Index into Steps of the page on view; Start shows index 0, and each Next or Back moves
        /// it by one.
        /// </summary>
        private int current;

        public WizardEngine(string logFolder)
        {
            CLogContext log = new CLogContext(ProductId, 194, "WizardHost", logFolder, "WizardHost.log", @"SOFTWARE\WizardHost\Log", "LogDir", "LogLevel", "WZH");
            // The solution step is Alvovio.Installer.Common's DefaultStep, loaded the way the engine loads plug-ins.
            DefaultStep = (CStep)Activator.CreateInstance(Type.GetType("Alvovio.Installer.Common.DefaultStep, Alvovio.Installer.Common", true), true);

            // The row added below fills the four text columns and leaves CCFFacilityCode null,
            // because Rows.Add gets only four values for five columns.
            DataTable solution = new DataTable("SolnInfo");
            foreach (string column in new[] { "HelpFileName", "ResourceContext", "FeatureTitle", "GuiContainerConfiguration" })
                solution.Columns.Add(column);
            solution.Columns.Add("CCFFacilityCode", typeof(uint));
            DataRow solutionRow = solution.Rows.Add("WizardHost.chm", null, "InstallerTitle", null);

            context.AddValue(enumContext.ctxLog, log);
            context.AddValue(enumContext.ctxGUI, Container);
            context.AddValue(enumContext.ctxSoln, DefaultStep);
            context.AddValue(enumContext.ctxSolnInfo, solutionRow);
            context.AddValue(enumContext.ctxHelpPath, logFolder);
            context.AddValue(enumContext.ctxLCID, 1033);

            // The seven columns are in the order that Prepare's Rows.Add fills them: mode, title,
            // subtitle, next caption, help id, left-hand entry, master complete mode.
            stepInfo.Columns.Add("Mode", typeof(int));
            foreach (string column in new[] { "Title", "SubTitle", "NextBtnCaption", "HelpID", "LHSEntry" })
                stepInfo.Columns.Add(column);
            stepInfo.Columns.Add("MasterCompleteMode", typeof(int));

            // The container gets the context and this engine as its callback owner before
            // DefaultStep is prepared, and the message box is tied to the same container.
            Container.SetContext(context);
            Container.SetOwner(this);
            UMIMessageBox.SetGuiContainer(Container);
            UMIMessageBox.SetProductID(ProductId);

            Prepare(DefaultStep, 0, 0, null, null);
            DefaultStep.OnStepLoad();
            DefaultStep.OnStepPreBind("DefaultStep");
            // These are invoked before any page is added; AddHtmlPage later reads the first row of
            // a named table from DefaultStep's data.
            foreach (string load in new[] { "LoadWelcomeFile", "LoadLicenseFile", "LoadFinishFile" })
                DefaultStep.GetType().GetMethod(load).Invoke(DefaultStep, null);
        }

        /// <summary>Gives a step its step information row and key, and the context.</summary>
        public long Prepare(IStep step, int number, int mode, string page, string lhs)
        {
            // The upper 32 bits are 1 and the lower 32 hold the step number: number 3 gives
            // 4294967299, and number 0 gives 4294967296.
            long key = (1L << 32) | (uint)number;
            // A null page leaves Title and SubTitle null; otherwise "License" becomes LicenseTitle
            // and LicenseSubTitle. Each call adds a new row, and the step gets a one-entry table
            // that maps its key to that row.
            DataRow row = stepInfo.Rows.Add(mode, page == null ? null : page + "Title", page == null ? null : page + "SubTitle", null, null, lhs, null);
            step.PutStepInfo(new Hashtable { { key, row } });
            step.PutStepInfoKey(key);
            step.SetContext(context);
            return key;
        }

        /// <summary>Adds a GUI step as the next page.</summary>
        public IStep AddPage(IStep step, int mode, string page, string lhs)
        {
            // Steps.Count + 1 numbers the pages from 1 in the order they are added, so Steps[0]
            // carries number 1.
            long key = Prepare(step, Steps.Count + 1, mode, page, lhs);
            step.OnStepLoad();
            step.OnStepPreBind(page);
            // Container, Steps and keys grow together, so the order of AddPage calls is the order
            // that Next walks.
            Container.AddPage(step);
            Steps.Add(step);
            keys.Add(key);
            return step;
        }

        /// <summary>An HTML page showing the file that DefaultStep chose.</summary>
        public IStep AddHtmlPage(string table, string column, int mode, string page, string lhs)
        {
            DataSet pageData = null;
            DataSet defaultData = null;
            HtmlContentGUIStep step = new HtmlContentGUIStep();
            step.GetDataRW(ref pageData);
            // The named table's first row supplies the file to show, for example table
            // WelcomeFile, column FileName.
            DefaultStep.GetDataRW(ref defaultData);
            ((HtmlContentPageRepository)pageData).HtmlContentInfo.AddHtmlContentInfoRow((string)defaultData.Tables[table].Rows[0][column], false);
            return AddPage(step, mode, page, lhs);
        }

        public IStep AddTasksPage(int mode, string page, string lhs)
        {
            TasksPage tasks = new TasksPage();
            DataSet pageData = null;
            tasks.GetDataRW(ref pageData);
            ((TasksPageRepository)pageData).InstancedRepositoriesData.AddInstancedRepositoriesDataRow(
                typeof(InstallTasks).Assembly.FullName, typeof(InstallTasks).FullName, "InstallTasks", "Tasks");
            // Runs after the row that names InstallTasks by assembly and type, with identifier
            // InstallTasks and table Tasks, and before AddPage loads the page.
            tasks.RegisterInstancedRepositories();
            return AddPage(tasks, mode, page, lhs);
        }

        public void Start()
        {
            Container.ShowPage((IStep)Steps[0], keys);
        }

        /// <summary>
        /// Returns at once: the container calls it on the window's thread, and the next page is
        /// shown from another.
        /// </summary>
        public int OnGUIStepDone(IStep step, int guiEvent, IStep previous)
        {
            // The step and event are captured for the pool thread, so current and Result change
            // there and not on the window thread.
            ThreadPool.QueueUserWorkItem(state => Navigate(step, guiEvent));
            return 0;
        }

        private void Navigate(IStep step, int guiEvent)
        {
            switch ((enumGUIEvent)guiEvent)
            {
                case enumGUIEvent.Next:
                    step.OnStepComplete(step, (short)guiEvent);
                    // Hashtable returns null for a step with no entry, so such pages always
                    // advance; checks are keyed by the same IStep instance that AddPage returned.
                    Func<bool> afterNext = (Func<bool>)AfterNext[step];
                    if (afterNext != null && !afterNext())
                    {
                        // No step: the container shows its current page again.
                        Container.ShowPage(null, null);
                        break;
                    }
                    current++;
                    Container.ShowPage((IStep)Steps[current], null);
                    // RunTasks runs on this pool thread after the tasks page is shown, so the page
                    // is on view while its rows change.
                    if (Steps[current] is TasksPage)
                        RunTasks();
                    break;
                case enumGUIEvent.Back:
                    current--;
                    Container.ShowPage((IStep)Steps[current], null);
                    break;
                // Cancel, Finish or any other event lands here; Main compares the stored number
                // with Finish to choose its exit code.
                default:
                    Result = guiEvent;
                    Container.Finish();
                    Ended.Set();
                    break;
            }
        }

        /// <summary>The engine's tasks: each is set, started and passed in turn.</summary>
        private void RunTasks()
        {
            DataTable tasks = InstallTasks.Tasks.Tables["Tasks"];
            // Rows already present mean the tasks have run; returning to the page with Back and
            // then Next leaves them as they are.
            if (tasks.Rows.Count > 0)
                return;
            string[] names = { "Check the prerequisites", "Copy the files", "Write the configuration" };
            for (int i = 0; i < names.Length; i++)
                tasks.Rows.Add(i + 1, names[i], "Set", "");
            foreach (DataRow task in tasks.Rows)
            {
                task["TaskMode"] = "Started";
                // With 300 ms between Started and Passed, the three tasks take about 0.9 s and
                // each state has time to show.
                Thread.Sleep(300);
                task["TaskMode"] = "Passed";
            }
        }
    }

    /// <summary>The engine's own tasks, shown by the tasks page as the engine runs them.</summary>
    public class InstallTasks : IRepositoryInstanceProvider
    {
        /// <summary>
        /// Built once per process, so RunTasks and every GetRepository call share this one DataSet.
        /// </summary>
        public static readonly DataSet Tasks = Create();

        private static DataSet Create()
        {
            DataSet tasks = new DataSet("InstallTasks");
            DataTable table = tasks.Tables.Add("Tasks");
            table.Columns.Add("TaskId", typeof(int));
            table.Columns.Add("TaskName");
            table.Columns.Add("TaskMode");
            table.Columns.Add("TaskStatus");
            return tasks;
        }

        public DataSet GetRepository(string repositoryIdentifier)
        {
            // The identifier is not checked, so any name returns the same tasks set.
            return Tasks;
        }
    }
}
