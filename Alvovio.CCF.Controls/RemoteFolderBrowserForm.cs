using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;

namespace Alvovio.CCF.Controls
{   

    /// <summary>
    /// CCF Remote folder browser form, based on the <see cref="System.Windows.Forms.Form"/> control.
    /// Shows the list of remote folder in a tree structure
    /// There is a public property returning the selected folder path
    /// </summary>
    /// 
    /// <example>
    /// The following example demonstrates RemoteFolderBrowserForm class.
    /// <code>
    ///
    ///  using Alvovio.CCF.Controls;
    ///  using System.Windows.Forms;  
    /// 
    /// RemoteFolderBrowserForm folderBrowser = new RemoteFolderBrowserForm();
    ///
    /// folderBrowser.RemoteSystemName = "remote-pc";
    /// folderBrowser.RootFolder = "c:";
    /// folderBrowser.ShowRemovableMedia=true;
    /// folderBrowser.AllowOnlyBasicSelection=true; 
    /// folderBrowser.ShowDialog();
    /// Console.WriteLine("Selected Path: " + folderBrowser.SelectedPath);
    /// 
    /// </code>
    /// </example>
    public class RemoteFolderBrowserForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Different types of drives enummaration available in system
        /// </summary>
        public enum DriveTypes
        {
            /// <summary>
            /// These values are compared with the ints GetSystemDrives stores in
            /// driveName_driveType_Map, so they must equal the codes it reports. FLOPPY and CDROM
            /// count as removable media, and only LOCALDRIVE passes AllowOnlyBasicSelection.
            /// </summary>
            FLOPPY = 2, LOCALDRIVE = 3, NETWORKDRIVE = 4, CDROM = 5
        }
        // name of the remtoe system to browse
        private string remoteSystemName;        
        
        // Rooth Folder
        private string rootFolder;

        // selected section name from the form
        private string selectedPath;

        // show only the locally attached storage
        private bool allowOnlyBasicSelection;

        // Remote Folder Enumerator class to extract the folder information from the remote system
        private RemoteFolderEnumerator folderEnumerator;

        // List of drives name attacched with remote systems
        private ArrayList systemDrivesNameList;

        // Map between folder anad sub folder path
        private Dictionary<string, ArrayList> folder_subFolder_Map;

        // Map between drive name and drive type
        private Dictionary<string, int> driveName_driveType_Map;

        // Floppy icon image
        private Icon floppyIcon;

        // CD icon image
        private Icon cdIcon;

        // System drive icon image
        private Icon systemIcon;

        // Normal drive image icon
        private Icon driveIcon;

        // Folder icon image
        private Icon folderIcon;

        // Network drive icon image
        private Icon networkDriveIcon;

        private IContainer components;

        private TreeView folderBrowserTreeView;
        private Button okButton;
        private Button cancelButton;
        private System.Windows.Forms.ImageList folderBrowserTreeViewImageList;
        private Label messageLabel;       

        // property to disable the removable media
        private bool showRemovableMedia = true;

        // property to disable the network mapped media
        private bool showNetworkMedia = true;
        
        /// <summary>
        /// Default constructor of the RemoteFolderBowesr form 
        /// Intiatlizes the form and creates the in memory tables
        /// </summary>
        public RemoteFolderBrowserForm()
        {
            InitializeComponent();
            systemDrivesNameList = new ArrayList();
            folder_subFolder_Map = new Dictionary<string, ArrayList>();
            // These are created before Load because PopulateDrives and the tree handlers use them
            // with no null checks.
            driveName_driveType_Map = new Dictionary<string, int>();
        }        

        /// <summary>
        /// Remote System's name which folders to be enummerted
        /// </summary>
        [Description("Sets the remote system name to be browsed for folder")]
        [Category("Remote Browser Information")]
        public string RemoteSystemName
        {
            set
            {
                // This is read only when the form loads, so set it before ShowDialog. It also
                // becomes the system node's text and key.
                remoteSystemName = value;
            }
        }

        /// <summary>
        /// Root folder of from which folders to be enummerted
        /// </summary>
        [Description("Sets the remote system name to be browsed for folder")]
        [Category("Remote Browser Information")]
        public string RootFolder
        {
            set
            {
                // This is passed to the folder enumerator at load, so set it before ShowDialog.
                rootFolder = value;
            }
        }

        /// <summary>
        /// Title of the form
        /// </summary>
        public string Caption
        {
            set
            {
                this.Text = value;
            }
        }

        /// <summary>
        /// Message to show on form label
        /// </summary>
        public string Message
        {
            set
            {
                messageLabel.Text = value;
            }
        }

        /// <summary>
        /// Get the selected remote folder from the system
        /// Format: DriveName\FolderName1\FolderName2....
        /// eg. selected folder="Reports" under "Program Files" on drive "C:"
        /// Then sampleSelectedPath = @"C:\Program Files\Reports" is the sample str
        /// </summary>
        public string SelectedPath
        {
            get
            {
                // This is empty after Cancel or any close without OK, since Load resets it, and
                // null if read before the form has loaded.
                return selectedPath;
            }
        }

        /// <summary>
        /// Is the folder browser allows to show the removable storage like (CD,Floppy)
        /// </summary>
        [Description("Is the folder browser allows to show the removable storage like (CD,Floppy)")]
        [Category("Remote Browser Information")]
        public bool ShowRemovableMedia
        {
            set
            {
                showRemovableMedia = value;
            }
        }

        /// <summary>
        /// Is the folder browser allows to show the network mapped storage
        /// </summary>
        [Description("Is the folder browser allows to show the network mapped storage")]
        [Category("Remote Browser Information")]
        public bool ShowNetworkMedia
        {
            set
            {
                showNetworkMedia = value;
            }
        }

        /// <summary>
        /// allow only locally attached storage selection
        /// </summary>
        [Description("allow only locally attached storage selection")]
        [Category("Remote Browser Information")]
        public bool AllowOnlyBasicSelection
        {
            set
            {
                allowOnlyBasicSelection = value;
            }
        }

        #region Browser Operations

        /// <summary>
        /// Handles the load event of the RemoteFolderBrower Form
        /// Initializes the system drives and tree view control
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Event Arguments</param>
        private void RemoteFolderBrowser_Load(object sender, EventArgs e)
        {           
            // setting wait cursor
            this.Cursor = Cursors.WaitCursor;
            // OK stays disabled until AfterSelect accepts a node, so Btn_OK_Click never runs
            // without a selected node under a drive.
            okButton.Enabled = false;
            selectedPath = "";

            // A new enumerator is made on each load from whatever RemoteSystemName and RootFolder
            // hold at that moment.
            folderEnumerator = new RemoteFolderEnumerator(remoteSystemName, rootFolder);

            // trying to connect to the machine
            if (folderEnumerator.Initialize() == false)
            {
                // On failure no icons or nodes are added, and the dialog stays open with an empty
                // tree and OK disabled.
                MessageBox.Show("Failed to connect with the remote machine");
            }
            else
            {
                // Load icons and make it and drives avilable
                PopulateTreeControlImageListWithOSIcons();
                PopulateDrives();
            }
            // restore the cursor
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// To Populate the tree control with appropriate OS Icons.
        /// </summary>
        private void PopulateTreeControlImageListWithOSIcons()
        {
            // These are icon indexes inside shell32.dll, passed to ExtractIconEx.
            try
            {
                floppyIcon = ExtractIcons.GetSysIcon(6);
                cdIcon = ExtractIcons.GetSysIcon(11);
                driveIcon = ExtractIcons.GetSysIcon(8);
                systemIcon = ExtractIcons.GetSysIcon(15);
                folderIcon = ExtractIcons.GetSysIcon(3);
                networkDriveIcon = ExtractIcons.GetSysIcon(9);
            }
            catch (DllNotFoundException)
            {
                // No shell32 (Mono): the tree shows no icons.
                return;
            }
            try
            {
                // The order of these adds sets the image indexes: 0 system, 1 floppy, 2 CD, 3
                // drive, 4 folder, 5 network drive. GetImage, the system node and the designer's
                // default ImageIndex of 0 all rely on this order.
                folderBrowserTreeViewImageList.Images.Add(systemIcon.ToBitmap());
                folderBrowserTreeViewImageList.Images.Add(floppyIcon.ToBitmap());
                folderBrowserTreeViewImageList.Images.Add(cdIcon.ToBitmap());
                folderBrowserTreeViewImageList.Images.Add(driveIcon.ToBitmap());
                folderBrowserTreeViewImageList.Images.Add(folderIcon.ToBitmap());
                folderBrowserTreeViewImageList.Images.Add(networkDriveIcon.ToBitmap());
            }
            catch (Exception)
            {              
                     // A failure partway leaves only the images added before it, so the later
                     // indexes have no image.
                     MessageBox.Show("Failed to Load icons from shell repository");                
            }
        }


        /// <summary>
        /// Populate the drives on the remote system
        /// </summary>
        private void PopulateDrives()
        {
            systemDrivesNameList.Clear();
            folderEnumerator.GetSystemDrives(ref driveName_driveType_Map);
            // Node 0 is the system node with image 0, and AddDriveToTree hangs every drive under
            // it.
            folderBrowserTreeView.Nodes.Add(remoteSystemName, remoteSystemName, 0, 0);
             
            foreach (KeyValuePair<string, int> pair in driveName_driveType_Map)
            {
                // Filtered drives stay in driveName_driveType_Map; only their nodes are skipped.
                if (!showRemovableMedia && (pair.Value == (int)DriveTypes.FLOPPY || pair.Value == (int)DriveTypes.CDROM))
                    continue;
                if (!showNetworkMedia && pair.Value == (int)DriveTypes.NETWORKDRIVE)
                    continue;
                AddDriveToTree(pair.Key);
            }            
        }

        /// <summary>
        /// Add drive to the tree control
        /// </summary>
        /// <param name="driveLetter">drive name to be added</param>
        private void AddDriveToTree(string driveLetter)
        {
            
            TreeNode rootTreeNode = new TreeNode(driveLetter);
            // Key and text are both the drive name, which AfterSelect and GetImage look up in the
            // drive map.
            folderBrowserTreeView.Nodes[0].Nodes.Add(driveLetter, driveLetter, GetImage(driveLetter), GetImage(driveLetter));
            return ;
        }

        /// <summary>
        /// GEt the icon for the selected image
        /// </summary>
        /// <param name="name">name of the drive Name or folder name</param>
        /// <returns>image index</returns>
        private int GetImage(string name)
        {
            // Index 4 is the folder image, used for any name not in the drive map. An unknown
            // drive type code also keeps 4.
            int returnValue = 4;
            int driveType = -1;
            if (driveName_driveType_Map.ContainsKey(name))
            {
                driveName_driveType_Map.TryGetValue(name, out driveType);
                switch (driveType)
                {
                    case (int)DriveTypes.FLOPPY:
                        returnValue = 1;
                        break;
                    case (int)DriveTypes.CDROM:
                        returnValue = 2;
                        break;
                    case (int)DriveTypes.LOCALDRIVE:
                        returnValue = 3;
                        break;
                    case (int)DriveTypes.NETWORKDRIVE:
                        returnValue = 5;
                        break;
                    default:
                        break;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// OK Button click handler to collect and complie the string for selected path and close the form
        /// </summary>
        /// <param name="sender">sender of event</param>
        /// <param name="e">Parameter Arguments</param>
        private void Btn_OK_Click(object sender, EventArgs e)
        {
            TreeNode selectedNode = folderBrowserTreeView.SelectedNode;
            // FullPath begins with the system node, as in "remote-pc\\C:\\Program Files", and
            // ReturnSelectedPath drops that part.
            selectedPath = ReturnSelectedPath(selectedNode.FullPath);            
            // No DialogResult is set here, so callers read SelectedPath for the outcome.
            this.Close();
        }

        /// <summary>
        /// Cancel Button click handler to clear the selected path and close the form
        /// </summary>
        /// <param name="sender">sender of event</param>
        /// <param name="e">Parameter Arguments</param>
        private void Btn_Cancel_Click(object sender, EventArgs e)
        {
            // This is also reached by Esc, since this button is the form's CancelButton.
            selectedPath = "";
            this.Close();
        }
        #endregion

        #region Remote Folder Operations

        /// <summary>
        /// Expands the given node with all child folders attached with it
        /// and updates the entry in folder_SubFolder_Map
        /// </summary>
        /// <param name="node">node to be expanded</param>
        private void DiscoverFolders(TreeNode node)
        {
            //setting wait cursor
            this.Cursor = Cursors.WaitCursor;

            // PathSeparator is a two-character string. GetPathtoFind, ReturnSelectedPath and
            // AfterSelect split FullPath on the same string, so they must change together. A drive
            // node only becomes visible after the system node is expanded through here, so the
            // separator is set before the first split that matters.
            folderBrowserTreeView.PathSeparator = @"\\";
            string driveName = "";
            ArrayList folderArrayList = new ArrayList();

            // getting the node we wanto to lookup

            TreeNode dirNode = node;

            // before expanding the directory, check if we have already looked for it
            string foundPath = "";
            // For example, "remote-pc\\C:\\Program Files" gives driveName "C:" and foundPath
            // "\\Program Files\\".
            foundPath = GetPathtoFind(dirNode.FullPath, ref driveName);
            // The cache is keyed by FullPath, so each node is enumerated at most once. The system
            // node is never enumerated, because its drive children come from PopulateDrives.
            if (!folder_subFolder_Map.ContainsKey(dirNode.FullPath))
            {
                // Not yet expanded, so try to get the directories and insert it into the array list
                if (!node.Text.Equals(remoteSystemName))
                    folderEnumerator.GetFoldersForDrive(driveName, foundPath, dirNode.Level, ref folderArrayList);

                // got everything, now add them to tree and also store the in memory chache
                foreach (Object folderName in folderArrayList)
                {
                    // The image index is the enum's value 4, which is the folder image's slot in
                    // the image list.
                    dirNode.Nodes.Add(folderName.ToString(), folderName.ToString(), (int)DriveTypes.NETWORKDRIVE, (int)DriveTypes.NETWORKDRIVE);
                }
                // The entry is stored even when the list is empty, so a folder without subfolders
                // is not asked for again.
                folder_subFolder_Map.Add(dirNode.FullPath, folderArrayList);
            }

            //restoring cursor back
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Computes the path relative to the drive name from the FullPath
        /// </summary>
        /// <param name="FullPath">Full path of the directory</param>
        /// <param name="Drive">Drive name returned fromt the path</param>
        /// <returns>The rest of the path relatvie to the drive name</returns>
        private string GetPathtoFind(string FullPath, ref string Drive)
        {            
            // The path is split on the tree's two-character separator. "remote-pc\\C:\\A\\B" gives
            // Drive "C:" and "\\A\\B\\". A drive node "remote-pc\\C:" gives "\\", and the system
            // node gives Drive "" and "\\".
            string[] slashSeperator = { @"\\"};
            string pathToFind = @"\\";
            Drive = "";
            string[] dirs = FullPath.Split(slashSeperator, StringSplitOptions.None);

            if (dirs.Length > 1)
            {
                // according to the string tokenizer the actual dir = @"\\" + dirs[1] + @"\\" + dirs[2] + @"\\" + ......+ dirs[n-1] + @"\\"              
                // we need to store the dirname excluding hte root path
                // we store the 1st token as thedrive name and the rest of the dirs as the path
                Drive = dirs[1];
                if (dirs.Length > 2)
                {
                    for (int i = 2; i < dirs.Length; i++)
                    {
                        pathToFind += dirs[i];
                        pathToFind += @"\\";
                    }
                }
            }
            return pathToFind;
        }

       /// <summary>
       /// Copmiles the string with selected path
       /// </summary>
       /// <param name="FullPath">Overall browased path string</param>
       /// <returns>Selected path string</returns>
        private string ReturnSelectedPath(string FullPath)
        {            
            string returnString = "";
            
            //Dividing Path into Components
            string[] slashSeperator = { @"\\" };
            // For example, "remote-pc\\C:\\Program Files\\Reports" becomes "C:\Program
            // Files\Reports". The system name is dropped and single backslashes join the rest. At
            // least a drive component is needed, and OK is only enabled for nodes that have one.
            string[] dirs = FullPath.Split(slashSeperator, StringSplitOptions.None);
            //Concatenating the Components.

            returnString += dirs[1];

            for (int i = 2; i < dirs.Length; i++)
            {
                    returnString += @"\";
                            returnString += dirs[i];
            }
            return returnString;
        }

#endregion

        #region Tree View Event Handlers

        /// <summary>
        /// Event handler of the After expand of the tree view
        /// Removes the additional ? node attached under each child folder
        /// So that the listed folders can be shown as expanadble +/- values
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event arguments</param>
        private void BrowserView_AfterExpand(object sender, TreeViewEventArgs e)
        {
            // logic for removing the (?) node
            TreeNode node = e.Node.FirstNode;
            // The loop walks every child but the last and removes the "?" placeholders added in
            // BeforeExpand. The last child is checked after the loop because the loop stops on it.
            while (node.NextNode != null)
            {
                if (node.Text.Equals("?"))
                {
                    // The walk steps forward before removing, so it never stands on a detached
                    // node.
                    node = node.NextNode;
                    node.PrevNode.Remove();
                }
                else
                {
                    node = node.NextNode;
                }
            }
            if (e.Node.LastNode != null)
            {
                if (node.Text.Equals("?"))
                {
                    node.Remove();
                }
            }
        }

        /// <summary>
        /// Event handler of the event Before expand
        /// Sends the childnodes of the given parent node to be enummerated so that
        /// the + or - appears beside the node 
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event arguments</param>
        private void BrowserView_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            // Only the first expansion of a node lists its folders and adds placeholders. Later
            // expansions find its FullPath in the cache and reuse the existing children.
            if (!folder_subFolder_Map.ContainsKey(e.Node.FullPath))
            {
                
                // Before selecting the node, have to discover the folders for this node
                this.DiscoverFolders(e.Node);
                      TreeNode noder;
                                // Each child gets a "?" child so the tree shows an expand button
                                // before that child's folders are loaded. AfterExpand removes
                                // these placeholders. The loop stops before the last child, which
                                // is handled after it. For a folder with no subfolders, the only
                                // child is its own "?" placeholder. That placeholder gets a "?" of
                                // its own here and is then removed whole in AfterExpand, leaving
                                // the folder with no children.
                                for ( noder=e.Node.FirstNode;noder.NextNode!=null;noder=noder.NextNode)
                                {
                                        noder.Nodes.Add("?");
                                }
                                e.Node.LastNode.Nodes.Add("?");
            }
        }

        /// <summary>
        /// Event handler of the event After select
        /// Enables the OK button if the selected node is valid
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event arguments</param>
        private void BrowserView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            string[] slashSeperator = { @"\\" };
            string[] dirs = e.Node.FullPath.Split(slashSeperator, StringSplitOptions.None);
            // One component means the system node, which is never a valid choice.
            if (dirs.Length == 1)
            {
                okButton.Enabled = false;
            }
            else if (dirs.Length > 1)
            {
                if (driveName_driveType_Map.ContainsKey(dirs[1]))
                {
                    int driveType = -1;
                    driveName_driveType_Map.TryGetValue(dirs[1], out driveType);
                    // The drive is the second component of every path beneath it, so each folder
                    // inherits its drive's rule. With AllowOnlyBasicSelection set, only LOCALDRIVE
                    // qualifies.
                    if (allowOnlyBasicSelection)
                    {
                        if (driveType != (int)DriveTypes.LOCALDRIVE)
                        {
                            okButton.Enabled = false;
                            return;
                        }
                    }
                    okButton.Enabled = true;
                }
            }
        }        

        #endregion

        #region Windows Form Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.folderBrowserTreeView = new System.Windows.Forms.TreeView();
            this.folderBrowserTreeViewImageList = new System.Windows.Forms.ImageList(this.components);
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.messageLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // folderBrowserTreeView
            // 
            this.folderBrowserTreeView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.folderBrowserTreeView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.folderBrowserTreeView.Cursor = System.Windows.Forms.Cursors.Hand;
            this.folderBrowserTreeView.HideSelection = false;
            this.folderBrowserTreeView.HotTracking = true;
            this.folderBrowserTreeView.ImageIndex = 0;
            this.folderBrowserTreeView.ImageList = this.folderBrowserTreeViewImageList;
            this.folderBrowserTreeView.Location = new System.Drawing.Point(6, 34);
            this.folderBrowserTreeView.Name = "folderBrowserTreeView";
            this.folderBrowserTreeView.SelectedImageIndex = 0;
            this.folderBrowserTreeView.ShowNodeToolTips = true;
            this.folderBrowserTreeView.Size = new System.Drawing.Size(287, 273);
            this.folderBrowserTreeView.StateImageList = this.folderBrowserTreeViewImageList;
            this.folderBrowserTreeView.TabIndex = 0;
            this.folderBrowserTreeView.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.BrowserView_BeforeExpand);
            this.folderBrowserTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.BrowserView_AfterSelect);
            this.folderBrowserTreeView.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.BrowserView_AfterExpand);
            // 
            // folderBrowserTreeViewImageList
            // 
            this.folderBrowserTreeViewImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.folderBrowserTreeViewImageList.ImageSize = new System.Drawing.Size(16, 16);
            this.folderBrowserTreeViewImageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // okButton
            // 
            this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okButton.Location = new System.Drawing.Point(137, 313);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 1;
            this.okButton.Text = "&OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.Btn_OK_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(218, 313);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 2;
            this.cancelButton.Text = "&Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.Btn_Cancel_Click);
            // 
            // messageLabel
            // 
            this.messageLabel.AutoSize = true;
            this.messageLabel.Location = new System.Drawing.Point(6, 13);
            this.messageLabel.Name = "messageLabel";
            this.messageLabel.Size = new System.Drawing.Size(127, 13);
            this.messageLabel.TabIndex = 3;
            this.messageLabel.Text = "Browse for remote folder";
            // 
            // RemoteFolderBrowserForm
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(300, 348);
            this.Controls.Add(this.messageLabel);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.folderBrowserTreeView);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(306, 373);
            this.Name = "RemoteFolderBrowserForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Brower For Folder";
            this.Load += new System.EventHandler(this.RemoteFolderBrowser_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion
    }
}
