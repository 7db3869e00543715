using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Threading;
using System.Timers;

namespace Alvovio.Wizards.CommonPages {
    public partial class TasksPage : FormContainer.WizardPageStep {
        [Serializable]
        public delegate int RowChangeEventHandler(object sender, RowChangeEventArgs eventArg);

        [Serializable]
        public class RowChangeEventArgs : EventArgs {
            public DataRowChangeEventArgs eventInfo;
        }

        public event RowChangeEventHandler RowChangeEvent;

        int numberOfTasks;
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, not the UI thread.
        /// </summary>
        System.Timers.Timer animationTimer = new System.Timers.Timer();
        /// <summary>
        /// Timer interval in milliseconds.
        /// </summary>
        private const int AnimationRefreshInterval = 1;

        /// <summary>
        /// The same handler instance is used to subscribe and unsubscribe the repository tables.
        /// </summary>
        private System.Data.DataRowChangeEventHandler rowChangeHandler;
        #region Instatiate and setup

        /// <summary>
        /// The bar starts at 1 of 1. Each added task raises Maximum by one, so with 3 tasks it
        /// shows 1 of 4 until tasks finish.
        /// </summary>
        public TasksPage() {
                InitializeComponent();
            rowChangeHandler = new System.Data.DataRowChangeEventHandler(this.TargetRepository_RowChanged);
            taskProgressBar.Maximum = 1;
            taskProgressBar.Increment(1);
            // The page subscribes itself, so the event target is this control and repository
            // events raised on other threads are marshalled to the UI thread.
            this.RowChangeEvent += new RowChangeEventHandler(ReflectRowChanges);
            this.progressAnimation.Image = ImageResources.progress_ani;
        }

        #endregion

        /// <summary>
        /// Provides the repository object for the tasks page which will be used by the orchestrator to 
        /// handle task notifications
        /// </summary>
        /// <param name="dataRepository"></param>
        /// <returns></returns>
        public override int GetDataRW(ref System.Data.DataSet dataRepository) {
            dataRepository = tasksPageRepository;
            return 0;
        }

        /// <summary>
        /// Handles cell formatting for taskInfoGrid - For binding column 1 to appropriate values
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TasksInfoGrid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e) {
            // Column 0 is bound to Mode. Known mode strings are shown as images. Other values pass
            // through unchanged but are still marked as formatted.
            if (e.ColumnIndex == 0) {
                if (e.Value as string == OperationMode.Set) {
                    e.Value = ImageResources.bulletImage;
                }
                else if (e.Value as string == OperationMode.Started) {
                    // One shared animated image; InitiateAnimation repaints these cells so the
                    // next frame appears.
                    e.Value = this.progressAnimation.Image;
                }
                else if (e.Value as string == OperationMode.Failed) {
                    e.Value = ImageResources.crossMarkImage;
                }
                else if (e.Value as string == OperationMode.Succeeded) {
                    e.Value = ImageResources.tickMarkImage;
                }
                e.FormattingApplied = true;
            }
        }

        /// <summary>
        /// AnimationTimer call back function
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        private void animationTimer_Tick(Object source, ElapsedEventArgs e) {
            // Invoke runs the repaint on the UI thread and blocks the timer thread until it
            // finishes.
            this.Invoke((MethodInvoker)this.InitiateAnimation);
        }

        /// <summary>
        /// Based on the repository status, initiates the animation on the tasks page
        /// </summary>
        private void InitiateAnimation()
        {
            // Only rows in Started mode are repainted; rows in other modes show static images.
            foreach (DataGridViewRow gridRow in this.TasksInfoGrid.Rows) {
                // Every grid row is expected to be bound to a TasksRepRow through the binding
                // source.
                TasksPageRepository.TasksRepRow repRow = (gridRow.DataBoundItem as DataRowView).Row as TasksPageRepository.TasksRepRow;
                if(repRow.Mode == OperationMode.Started) {
                    TasksInfoGrid.InvalidateCell(0, gridRow.Index);
                }
            }
        }


        /// <summary>
        /// Implementation of the OnSetActive method
        /// </summary>
        /// <returns></returns>
        public override bool OnSetActive()
        {
            this.animationTimer.Interval = AnimationRefreshInterval;
            this.animationTimer.Enabled = true;
            this.animationTimer.AutoReset = true;
            this.animationTimer.Start();
            // The page is activated again after Back; the handler is added once.
            this.animationTimer.Elapsed -= new ElapsedEventHandler(animationTimer_Tick);
            this.animationTimer.Elapsed += new ElapsedEventHandler(animationTimer_Tick);
            return base.OnSetActive();
        }

        #region Wizard Events

        /// <summary>
        /// Implementation of the OnWizardNext method
        /// </summary>
        /// <returns></returns>
        public override int OnWizardNext()
        {
            // The timer is disabled on every way out of the page: Next, Finish, Cancel and Back.
            this.animationTimer.Enabled = false;
            return base.OnWizardNext();
        }

        /// <summary>
        /// Implementation of the OnWizardFinish method
        /// </summary>
        /// <returns></returns>
        public override int OnWizardFinish()
        {
            this.animationTimer.Enabled = false;
            return base.OnWizardFinish();
        }

        /// <summary>
        /// Implementation of the OnWizardCancel method
        /// </summary>
        public override void OnWizardCancel()
        {
            this.animationTimer.Enabled = false;
            base.OnWizardCancel();
        }

        /// <summary>
        /// Implementation of the OnWizardBack method
        /// </summary>
        /// <returns></returns>
        public override int OnWizardBack()
        {
            this.animationTimer.Enabled = false;
            return base.OnWizardBack();
        }

        #endregion

        /// <summary>
        /// Clears tasks user interface and the registrations to repositories
        /// This can be used from anywhere when we want to cleat tasks registry and repositories
        /// </summary>
        public void ClearRegistrations() {
            // Each provider is created again from its assembly and class name. Unhooking only
            // takes effect if GetRepository returns the same DataSet that was registered.
            foreach (DataRow instanceRepDataRow in tasksPageRepository.InstancedRepositoriesData.Rows) {
                TasksPageRepository.InstancedRepositoriesDataRow rowItem = instanceRepDataRow as TasksPageRepository.InstancedRepositoriesDataRow;

                IRepositoryInstanceProvider instanceProvider = Activator.CreateInstance(rowItem.AssemblyName, rowItem.InstanceProviderClassName).Unwrap() as IRepositoryInstanceProvider;
                DataSet repository = instanceProvider.GetRepository(rowItem.RepositoryIdentifier);
                repository.Tables[rowItem.TargetTableName].RowChanged -= rowChangeHandler;
                repository.Tables[rowItem.TargetTableName].RowDeleted -= rowChangeHandler;
            }
            tasksPageRepository.Clear();
            numberOfTasks = 0;
        }

        /// <summary>
        /// Static data repositories need no registration; kept as an entry point.
        /// </summary>
        public void RegisterStaticRepositories() {
        }

        /// <summary>
        /// Based on the registered dataset on the instance repositories, coupling on the data obtained is done
        /// to provide the respective row change events and provide the override behavior on the dataset
        /// </summary>
        public void RegisterInstancedRepositories() {
            // Each registration row names an assembly, a provider class, a repository identifier
            // and a table. Calling this twice without ClearRegistrations subscribes twice, and
            // every change is then delivered twice.
            foreach (DataRow instanceRepDataRow in tasksPageRepository.InstancedRepositoriesData.Rows) {
                TasksPageRepository.InstancedRepositoriesDataRow rowItem = instanceRepDataRow as TasksPageRepository.InstancedRepositoriesDataRow;

                IRepositoryInstanceProvider instanceProvider = Activator.CreateInstance(rowItem.AssemblyName, rowItem.InstanceProviderClassName).Unwrap() as IRepositoryInstanceProvider;
                DataSet repository = instanceProvider.GetRepository(rowItem.RepositoryIdentifier);
                repository.Tables[rowItem.TargetTableName].RowChanged += rowChangeHandler;
                repository.Tables[rowItem.TargetTableName].RowDeleted += rowChangeHandler;
            }
        }

        /// <summary>
        /// Row change event handler.
        /// This method calls the overriden entry point method as a result of the row change event
        /// </summary>
        /// <param name="eventInfo"></param>
        private void TargetRepository_RowChanged(Object sender, DataRowChangeEventArgs eventInfo) {
            // With no subscribers, repository changes are ignored.
            if (RowChangeEvent != null) {
                RowChangeEventArgs eventArg = new RowChangeEventArgs();
                eventArg.eventInfo = eventInfo;
                // The below line is used to marshall the call to the right thread, in order to update the tasks page
                ISynchronizeInvoke target = RowChangeEvent.Target as ISynchronizeInvoke;
                if (target != null && target.InvokeRequired) {
                    // Invoke is synchronous, so the thread that changed the repository waits until
                    // the page has applied the change.
                    target.Invoke(RowChangeEvent, new object[] { this, eventArg });
                    return;
                }
                RowChangeEvent(this, eventArg);
            }
        }

        /// <summary>
        /// Handles row addition events
        /// </summary>
        /// <param name="eventInfo"></param>
        private void HandleRowAdditions(DataRowChangeEventArgs eventInfo) {
            // The source table must have TaskId as an int, plus TaskName, TaskMode and TaskStatus.
            // The data set name is stored with the id, so equal TaskIds from different
            // repositories stay separate.
            tasksPageRepository.TasksRep.AddTasksRepRow((int)eventInfo.Row["TaskId"], eventInfo.Row.Table.DataSet.DataSetName, eventInfo.Row["TaskName"] as String, eventInfo.Row["TaskMode"] as String, eventInfo.Row["TaskStatus"] as String);
            numberOfTasks++;
            // Keeps the extra 1 set in the constructor.
            taskProgressBar.Maximum = 1 + numberOfTasks;
        }

        /// <summary>
        /// Increments the progress bar value when ever a task gets compleeted
        /// </summary>
        private void UpdateTaskBar() {
            taskProgressBar.Increment(1);
        }

        /// <summary>
        /// This function actually implements the GUI operations based on the repository activity.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArg"></param>
        /// <returns></returns>
        public int ReflectRowChanges(Object sender, RowChangeEventArgs eventArg) {
            // Deletions and other actions are not reflected.
            switch (eventArg.eventInfo.Action) {
                case DataRowAction.Change:
                    HandleRowChanges(eventArg);
                    break;
                case DataRowAction.Add:
                    HandleRowAdditions(eventArg.eventInfo);
                    break;
            }
            return 0;
        }

        /// <summary>
        /// Handles row change events
        /// </summary>
        /// <param name="eventArg"></param>
        private void HandleRowChanges(RowChangeEventArgs eventArg) {

            // Single quotes in the data set name are doubled for the filter expression: a'b
            // becomes 'a''b'.
            string findString = string.Format("Id = {0} AND TargetDataSetName = '{1}'", (int)eventArg.eventInfo.Row["TaskId"], eventArg.eventInfo.Row.Table.DataSet.DataSetName.Replace("'", "''"));
            DataRow[] findRows = tasksPageRepository.TasksRep.Select(findString);
            string newTaskMode = eventArg.eventInfo.Row["TaskMode"] as string;
            foreach (DataRow row in findRows) {
                TasksPageRepository.TasksRepRow repoRow = row as TasksPageRepository.TasksRepRow;

                // Compares against the mode still stored, before it is overwritten below. Only a
                // move from Started to Passed or Failed advances the bar, so a repeated Passed
                // update counts once.
                if (repoRow.Mode == OperationMode.Started) {
                    if (newTaskMode == OperationMode.Succeeded || newTaskMode == OperationMode.Failed) {
                        UpdateTaskBar();
                    }
                }

                // A null name or status is shown as an empty string.
                if (!eventArg.eventInfo.Row.IsNull("TaskName")) {
                    repoRow.Description = eventArg.eventInfo.Row["TaskName"] as string;
                }
                else {
                    repoRow.Description = "";
                }

                repoRow.Mode = newTaskMode;

                if (!eventArg.eventInfo.Row.IsNull("TaskStatus")) {
                    repoRow.Status = eventArg.eventInfo.Row["TaskStatus"] as string;
                }
                else {
                    repoRow.Status = "";
                }

                // An empty status takes the resource text for the mode; for Set or unknown modes
                // it stays empty.
                if (repoRow.Status == null || repoRow.Status == "") {
                    repoRow.Status = GetTaskStatus(repoRow.Mode);
                }
            }
        }

        /// <summary>
        /// Returns one of the strings from the resource file
        /// </summary>
        /// <param name="mode"></param>
        /// <returns></returns>
        private string GetTaskStatus(string mode) {
            // Returns an empty string for Set and for any mode not listed.
            string taskStatusMode = "";
            if (mode == OperationMode.Started) {
                taskStatusMode = ImageResources.Started;
            }
            else if (mode == OperationMode.Succeeded) {
                taskStatusMode = ImageResources.Successful;
            }
            else if (mode == OperationMode.Failed) {
                taskStatusMode = ImageResources.Failed;
            }
            return taskStatusMode;
        }

        /// <summary>
        /// Row delete event handler. Tasks cannot be deleted, so nothing is done here.
        /// </summary>
        /// <param name="e"></param>
        private void TargetRepository_RowDeleted(Object sender, DataRowChangeEventArgs e) {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
