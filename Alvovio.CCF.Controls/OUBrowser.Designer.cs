namespace Alvovio.CCF.Controls
{
    partial class OUBrowser
    {
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OUBrowser));
            this.OUComboBox = new System.Windows.Forms.ComboBox();
            this.ouTreeBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.ouBrowserDataSet = new OUBrowserDataSet();
            this.OUTreeView = new System.Windows.Forms.TreeView();
            this.ouTreeViewImageList = new System.Windows.Forms.ImageList(this.components);
            this.legendLabel = new System.Windows.Forms.Label();
            this.farmLabel = new System.Windows.Forms.Label();
            this.ouNameLabel = new System.Windows.Forms.Label();
            this.ouValueLabel = new System.Windows.Forms.Label();
            this.farmPictureBox = new System.Windows.Forms.PictureBox();
            this.ouNamePictureBox = new System.Windows.Forms.PictureBox();
            this.ouValuePictureBox = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.ouTreeBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ouBrowserDataSet)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.farmPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ouNamePictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ouValuePictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // OUComboBox
            // 
            this.OUComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.OUComboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.OUComboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.OUComboBox.DataSource = this.ouTreeBindingSource;
            this.OUComboBox.DisplayMember = "OUValuePath";
            this.OUComboBox.FormattingEnabled = true;
            this.OUComboBox.Location = new System.Drawing.Point(0, 0);
            this.OUComboBox.MaxDropDownItems = 5;
            this.OUComboBox.Name = "OUComboBox";
            this.OUComboBox.Size = new System.Drawing.Size(293, 21);
            this.OUComboBox.TabIndex = 0;
            this.OUComboBox.MouseClick += new System.Windows.Forms.MouseEventHandler(this.OUComboBox_MouseClick);
            this.OUComboBox.SelectedIndexChanged += new System.EventHandler(this.OUComboBox_SelectedIndexChanged);
            this.OUComboBox.Leave += new System.EventHandler(this.OUComboBox_Leave);
            // 
            // ouTreeBindingSource
            // 
            this.ouTreeBindingSource.DataMember = "OUTree";
            this.ouTreeBindingSource.DataSource = this.ouBrowserDataSet;
            // 
            // ouBrowserDataSet
            // 
            this.ouBrowserDataSet.DataSetName = "OUBrowserDataSet";
            this.ouBrowserDataSet.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // OUTreeView
            // 
            this.OUTreeView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.OUTreeView.HideSelection = false;
            this.OUTreeView.Location = new System.Drawing.Point(0, 27);
            this.OUTreeView.Name = "OUTreeView";
            this.OUTreeView.Size = new System.Drawing.Size(293, 131);
            this.OUTreeView.TabIndex = 1;
            this.OUTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.OUTreeView_AfterSelect);
            // 
            // ouTreeViewImageList
            // 
            this.ouTreeViewImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ouTreeViewImageList.ImageStream")));
            this.ouTreeViewImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.ouTreeViewImageList.Images.SetKeyName(0, "ouvalue.ico");
            this.ouTreeViewImageList.Images.SetKeyName(1, "ouname.ico");
            this.ouTreeViewImageList.Images.SetKeyName(2, "ouroot.ico");
            // 
            // legendLabel
            // 
            this.legendLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.legendLabel.AutoSize = true;
            this.legendLabel.Location = new System.Drawing.Point(4, 162);
            this.legendLabel.Name = "legendLabel";
            this.legendLabel.Size = new System.Drawing.Size(46, 13);
            this.legendLabel.TabIndex = 2;
            this.legendLabel.Text = "Legend:";
            // 
            // farmLabel
            // 
            this.farmLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.farmLabel.AutoSize = true;
            this.farmLabel.Location = new System.Drawing.Point(70, 162);
            this.farmLabel.Name = "farmLabel";
            this.farmLabel.Size = new System.Drawing.Size(61, 13);
            this.farmLabel.TabIndex = 3;
            this.farmLabel.Text = "ServerFarm";
            // 
            // ouNameLabel
            // 
            this.ouNameLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ouNameLabel.AutoSize = true;
            this.ouNameLabel.Location = new System.Drawing.Point(162, 162);
            this.ouNameLabel.Name = "ouNameLabel";
            this.ouNameLabel.Size = new System.Drawing.Size(51, 13);
            this.ouNameLabel.TabIndex = 4;
            this.ouNameLabel.Text = "OUName";
            // 
            // ouValueLabel
            // 
            this.ouValueLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ouValueLabel.AutoSize = true;
            this.ouValueLabel.Location = new System.Drawing.Point(237, 162);
            this.ouValueLabel.Name = "ouValueLabel";
            this.ouValueLabel.Size = new System.Drawing.Size(50, 13);
            this.ouValueLabel.TabIndex = 5;
            this.ouValueLabel.Text = "OUValue";
            // 
            // farmPictureBox
            // 
            this.farmPictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.farmPictureBox.Image = global::Alvovio.CCF.Controls.Properties.Resources.ou_root;
            this.farmPictureBox.Location = new System.Drawing.Point(55, 160);
            this.farmPictureBox.Margin = new System.Windows.Forms.Padding(0);
            this.farmPictureBox.Name = "farmPictureBox";
            this.farmPictureBox.Size = new System.Drawing.Size(16, 16);
            this.farmPictureBox.TabIndex = 6;
            this.farmPictureBox.TabStop = false;
            // 
            // ouNamePictureBox
            // 
            this.ouNamePictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ouNamePictureBox.Image = global::Alvovio.CCF.Controls.Properties.Resources.ou_name;
            this.ouNamePictureBox.Location = new System.Drawing.Point(146, 160);
            this.ouNamePictureBox.Margin = new System.Windows.Forms.Padding(0);
            this.ouNamePictureBox.Name = "ouNamePictureBox";
            this.ouNamePictureBox.Size = new System.Drawing.Size(16, 16);
            this.ouNamePictureBox.TabIndex = 7;
            this.ouNamePictureBox.TabStop = false;
            // 
            // ouValuePictureBox
            // 
            this.ouValuePictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ouValuePictureBox.Image = global::Alvovio.CCF.Controls.Properties.Resources.ou_value;
            this.ouValuePictureBox.Location = new System.Drawing.Point(221, 160);
            this.ouValuePictureBox.Margin = new System.Windows.Forms.Padding(0);
            this.ouValuePictureBox.Name = "ouValuePictureBox";
            this.ouValuePictureBox.Size = new System.Drawing.Size(16, 16);
            this.ouValuePictureBox.TabIndex = 8;
            this.ouValuePictureBox.TabStop = false;
            // 
            // OUBrowser
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.OUComboBox);
            this.Controls.Add(this.ouValuePictureBox);
            this.Controls.Add(this.ouNamePictureBox);
            this.Controls.Add(this.farmPictureBox);
            this.Controls.Add(this.ouValueLabel);
            this.Controls.Add(this.ouNameLabel);
            this.Controls.Add(this.farmLabel);
            this.Controls.Add(this.legendLabel);
            this.Controls.Add(this.OUTreeView);
            this.Name = "OUBrowser";
            this.Size = new System.Drawing.Size(293, 180);
            this.Enter += new System.EventHandler(this.OUBrowser_Enter);
            ((System.ComponentModel.ISupportInitialize)(this.ouTreeBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ouBrowserDataSet)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.farmPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ouNamePictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ouValuePictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        System.ComponentModel.IContainer components;
        public System.Windows.Forms.ComboBox OUComboBox;
        public System.Windows.Forms.TreeView OUTreeView;
        private OUBrowserDataSet ouBrowserDataSet;
  
        private System.Windows.Forms.BindingSource ouTreeBindingSource;
        private System.Windows.Forms.ImageList ouTreeViewImageList;
        private System.Windows.Forms.Label legendLabel;
        private System.Windows.Forms.Label farmLabel;
        private System.Windows.Forms.Label ouNameLabel;
        private System.Windows.Forms.Label ouValueLabel;
        private System.Windows.Forms.PictureBox farmPictureBox;
        private System.Windows.Forms.PictureBox ouNamePictureBox;
        private System.Windows.Forms.PictureBox ouValuePictureBox;
    }
}
