using System.Drawing;
namespace Alvovio.Wizards.CommonPages {
    partial class TasksPage {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TasksPage));
            this.TasksInfoGrid = new System.Windows.Forms.DataGridView();
            this.tasksPageRepositoryBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.tasksPageRepository = new Alvovio.Wizards.CommonPages.TasksPageRepository();
            this.taskProgressBar = new System.Windows.Forms.ProgressBar();
            this.overallProgressLabel = new System.Windows.Forms.Label();
            this.progressAnimation = new System.Windows.Forms.PictureBox();
            this.implTaskStatusImgColumn = new System.Windows.Forms.DataGridViewImageColumn();
            this.implTaskName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.implTaskStatusDescription = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.TasksInfoGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tasksPageRepositoryBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tasksPageRepository)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.progressAnimation)).BeginInit();
            this.SuspendLayout();
            // 
            // TasksInfoGrid
            // 
            this.TasksInfoGrid.AllowUserToAddRows = false;
            this.TasksInfoGrid.AllowUserToDeleteRows = false;
            this.TasksInfoGrid.AllowUserToResizeRows = false;
            this.TasksInfoGrid.AutoGenerateColumns = false;
            this.TasksInfoGrid.BackgroundColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.TasksInfoGrid.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.TasksInfoGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.TasksInfoGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.implTaskStatusImgColumn,
            this.implTaskName,
            this.implTaskStatusDescription});
            this.TasksInfoGrid.DataSource = this.tasksPageRepositoryBindingSource;
            this.TasksInfoGrid.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            resources.ApplyResources(this.TasksInfoGrid, "TasksInfoGrid");
            this.TasksInfoGrid.MultiSelect = false;
            this.TasksInfoGrid.Name = "TasksInfoGrid";
            this.TasksInfoGrid.ReadOnly = true;
            this.TasksInfoGrid.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.TasksInfoGrid.RowHeadersVisible = false;
            this.TasksInfoGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.TasksInfoGrid.ShowEditingIcon = false;
            this.TasksInfoGrid.StandardTab = true;
            this.TasksInfoGrid.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.TasksInfoGrid_CellFormatting);
            // 
            // tasksPageRepositoryBindingSource
            // 
            this.tasksPageRepositoryBindingSource.DataMember = "TasksRep";
            this.tasksPageRepositoryBindingSource.DataSource = this.tasksPageRepository;
            // 
            // tasksPageRepository
            // 
            this.tasksPageRepository.DataSetName = "TasksPageRepository";
            this.tasksPageRepository.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // taskProgressBar
            // 
            resources.ApplyResources(this.taskProgressBar, "taskProgressBar");
            this.taskProgressBar.Name = "taskProgressBar";
            this.taskProgressBar.Step = 1;
            this.taskProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            // 
            // overallProgressLabel
            // 
            resources.ApplyResources(this.overallProgressLabel, "overallProgressLabel");
            this.overallProgressLabel.Name = "overallProgressLabel";
            // 
            // progressAnimation
            // 
            resources.ApplyResources(this.progressAnimation, "progressAnimation");
            this.progressAnimation.Name = "progressAnimation";
            this.progressAnimation.TabStop = false;
            // 
            // implTaskStatusImgColumn
            // 
            this.implTaskStatusImgColumn.DataPropertyName = "Mode";
            resources.ApplyResources(this.implTaskStatusImgColumn, "implTaskStatusImgColumn");
            this.implTaskStatusImgColumn.Name = "implTaskStatusImgColumn";
            this.implTaskStatusImgColumn.ReadOnly = true;
            // 
            // implTaskName
            // 
            this.implTaskName.DataPropertyName = "Description";
            resources.ApplyResources(this.implTaskName, "implTaskName");
            this.implTaskName.Name = "implTaskName";
            this.implTaskName.ReadOnly = true;
            this.implTaskName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // implTaskStatusDescription
            // 
            this.implTaskStatusDescription.DataPropertyName = "Status";
            resources.ApplyResources(this.implTaskStatusDescription, "implTaskStatusDescription");
            this.implTaskStatusDescription.Name = "implTaskStatusDescription";
            this.implTaskStatusDescription.ReadOnly = true;
            this.implTaskStatusDescription.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // TasksPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.progressAnimation);
            this.Controls.Add(this.overallProgressLabel);
            this.Controls.Add(this.taskProgressBar);
            this.Controls.Add(this.TasksInfoGrid);
            this.Name = "TasksPage";
            ((System.ComponentModel.ISupportInitialize)(this.TasksInfoGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tasksPageRepositoryBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tasksPageRepository)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.progressAnimation)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.DataGridView TasksInfoGrid;
        private System.Windows.Forms.BindingSource tasksPageRepositoryBindingSource;
        private TasksPageRepository tasksPageRepository;
        private System.Windows.Forms.ProgressBar taskProgressBar;
        private System.Windows.Forms.Label overallProgressLabel;
        private System.Windows.Forms.PictureBox progressAnimation;
        private System.Windows.Forms.DataGridViewImageColumn implTaskStatusImgColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn implTaskName;
        private System.Windows.Forms.DataGridViewTextBoxColumn implTaskStatusDescription;

    }
}
