/*
 * Lets a user pick one organizational-unit path from the paths held in the OUTree table of an
 * OUBrowserDataSet, using a combo box bound to that table and a tree view built from it. The
 * current choice lives in row 0 of the SelectedPath table, and every selection goes through that
 * row: the combo and tree handlers write to it, and its RowChanged event first updates the
 * IsSelectedPathValid flag in SelectedPathStatus and then realigns both views. Callers fill OUTree
 * and SelectedPath through the OUBrowserDataSet property, set RootTitle, and then call
 * LoadOUBrowserInfo to build the views. Adding or editing an OUTree row whose OUValuePath breaks
 * the path syntax raises ConstraintException.
 */
using System.Text.RegularExpressions;
using System.Diagnostics;
using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Drawing;
using System.Drawing.Design;
using System.Data;
using System.Windows;
using System.Windows.Forms;
using Alvovio.CCF.Controls.Properties;

namespace Alvovio.CCF.Controls
{
    /// <summary>
    /// Represents an OU Browser control
    /// -OUName Combo Box combines user input and auto completion from fill in
    /// values from OUName TreeView
    /// -OUName Tree view displays a tree structure of hierarchy of organization   
    /// </summary>
    public partial class OUBrowser : UserControl
    {
        #region Constants
        // This pattern describes the syntax of OUName not the semantics of OUNameness of a string
        // %% stands for \
        private const string ouRegexPattern = "^[/]" + "[^`|'|\\\\|\"|\\*| |\\+|\\?|\\(|\\)|{|}|\\[|\\]|\\$|#|\\^|!|%%|&|,|\\.|:|;|<|>|\\||~|@]*$";
        #endregion

        #region Data members
        /// <summary>
        /// Shown on the root node as "&lt;RootTitle&gt;(/)". It is read only while LoadOUTreeView
        /// builds the tree, so set it before LoadOUBrowserInfo; a later change does not relabel an
        /// existing root node.
        /// </summary>
        string rootTitle;
        /// <summary>
        /// When true, only paths that end on a value, such as "/OU=a" or the root "/", count as
        /// valid selections. It is read by UpdateValidSelectionFlag at the next edit of the
        /// selected path, so changing it alone leaves IsSelectedPathValid as it is.
        /// </summary>
        bool selectOUValueOnly;
        #endregion
        public OUBrowser()
        {
            InitializeComponent();
            // Replaces the designer's image list on the tree view with one whose indexes are 0
            // value, 1 name and 2 root.
            InitializeTreeViewImageList();
            this.rootTitle = "";
            this.selectOUValueOnly = false;
            // The status row is created here with true, so IsSelectedPathValid reads as valid
            // before any path has been chosen.
            ouBrowserDataSet.SelectedPathStatus.AddSelectedPathStatusRow(true);
            ouBrowserDataSet.OUTree.OUTreeRowChanged += OUTree_OUTreeRowChanged;
            // Handlers on a multicast event run in subscription order, so the validity flag is
            // updated before the views refresh, and the assertion runs last.
            ouBrowserDataSet.SelectedPath.SelectedPathRowChanged += UpdateValidSelectionFlag;
            ouBrowserDataSet.SelectedPath.SelectedPathRowChanged += UpdateViewsOnSelectedPathChange;
            ouBrowserDataSet.SelectedPath.SelectedPathRowChanged += AssertSingleRowInSelectedPathTable;
        }
        #region Properties
        /// <summary>
        /// Gets the dataset
        /// </summary>
        [Browsable(false)]
        public OUBrowserDataSet OUBrowserDataSet
        {
            get
            {
                // Same instance the combo box is bound to, so rows added to OUTree show up in the
                // combo list at once, while the tree view changes only on LoadOUBrowserInfo.
                return ouBrowserDataSet;
            }
        }
        /// <summary>
        /// Gets or sets Title of root node in OUBrowser tree view 
        /// </summary>
        [Browsable(true)]
        [DefaultValue("")]
        [Category("OUBrowser Info")]
        [Description("Represents the root node in tree view")]
        [ReadOnly(false)]
        public string RootTitle
        {
            get { return rootTitle; }
            set { rootTitle = value; }
        }
        [Browsable(true)]
        [ReadOnly(false)]
        [Category("OUBrowser Info")]
        [Description("Enables OUValue Selection Only")]
        [DefaultValue(false)]
        public bool SelectOUValueOnly
        {
            get { return selectOUValueOnly; }
            set { selectOUValueOnly = value; }
        }
        #endregion
        #region Interface functions
        /// <summary>
        /// Informs OUBrowser that caller want to be notified on SelectedPathRowChanged events
        /// </summary>
        /// <param name="SelectedPathChanged">Event Handler</param>
        public void AttachOUPathChangeHandler(OUBrowserDataSet.SelectedPathRowChangeEventHandler SelectedPathChanged)
        {
            // Caller handlers are appended after the constructor's three, so when they run,
            // IsSelectedPathValid and both views already reflect the new path.
            ouBrowserDataSet.SelectedPath.SelectedPathRowChanged += SelectedPathChanged;
        }
        /// <summary>
        /// Informs OUBrowser that caller doesnt want to be notified on SelectedPathRowChanged events
        /// </summary>
        /// <param name="SelectedPathChanged">Event Handler</param>
        public void DetachOUPathChangeHandler(OUBrowserDataSet.SelectedPathRowChangeEventHandler SelectedPathChanged)
        {
                ouBrowserDataSet.SelectedPath.SelectedPathRowChanged -= SelectedPathChanged;
        }
        /// <summary>
        /// Loads the OU combo box and the OU tree view from the dataset
        /// </summary>
        public void LoadOUBrowserInfo()
        {
            // The combo text is set first. Building the tree ends by selecting the node for the
            // current path, which raises AfterSelect and writes that node's Name back into
            // SelectedPath.
            LoadOUComboBox();
            LoadOUTreeView();
        }
        #endregion

        #region Private interface methods
        /// <summary>
        /// Create an image list for OUTreeView using embedded resources
        /// in OUBrowser
        /// </summary>
        private void InitializeTreeViewImageList()
        {
            // Images are added in the order value, name, root, so indexes 0, 1 and 2 match the
            // image indexes that LoadOUTreeView picks with i % 2 and with 2 for the root.
            OUTreeView.ImageList = new ImageList();
            OUTreeView.ImageList.ColorDepth = ColorDepth.Depth24Bit;
            OUTreeView.ImageList.ImageSize = new Size(16, 16);
            OUTreeView.ImageList.TransparentColor = Color.White;
            OUTreeView.ImageList.Images.Add(Resources.ouvalue);
            OUTreeView.ImageList.Images.Add(Resources.ouname);
            OUTreeView.ImageList.Images.Add(Resources.ouroot);
        }

        #region Event Subscribers

        /// <summary>
        /// Validates the OUPath changes if they represent a valid syntax of ouPath
        /// and updates the control accordingly
        /// </summary>
        protected void OUTree_OUTreeRowChanged(Object sender, OUBrowserDataSet.OUTreeRowChangeEvent e)
        {
            // Deletions and other actions are not checked. The exception is thrown from the
            // RowChanged handler, so it reaches the code that added or edited the OUTree row.
            if (e.Action == DataRowAction.Add || e.Action == DataRowAction.Change)
            {
                if (!IsSyntaxValidOUPath(e.Row.OUValuePath))
                    throw new ConstraintException(String.Format("Invalid OUValuePath {0}", e.Row.OUValuePath));
            }
        }
        /// <summary>
        /// Updates the status of flag isselectedpathvalid in  OUBrowserDataSet.selectedpathstatus table
        /// </summary>
        protected void UpdateValidSelectionFlag(Object sender, OUBrowserDataSet.SelectedPathRowChangeEvent e)
        {
            // Only edits of the existing row update the flag. Adding the SelectedPath row leaves
            // the flag at its earlier value, which is true from the constructor.
            if (e.Action == DataRowAction.Change)
            {
                OUBrowserDataSet.SelectedPathStatusRow selectedPathStatusRow  = ouBrowserDataSet.SelectedPathStatus.Rows[0] as OUBrowserDataSet.SelectedPathStatusRow;
                OUBrowserDataSet.SelectedPathRow selectedPathRow = ouBrowserDataSet.SelectedPath.Rows[0] as OUBrowserDataSet.SelectedPathRow;
                bool IsValid = true;
                // Selected OUPath must also be syntactically valid besides being present in classes hierarchy
                // This method is called after row is changed. So if selectedPathRow is Valid OUPath, it is already 
                // Syntactically Valid otherwise it would have thrown an exception while updating database
                if (SelectOUValueOnly && !IsValidOUValuePath(selectedPathRow.OUValuePath))
                    IsValid = false; 
                // With SelectOUValueOnly false, the flag is set to true for any changed path,
                // including a name-node key such as "/OU" picked in the tree.
                selectedPathStatusRow.IsSelectedPathValid = IsValid;
            }
        }
        protected void AssertSingleRowInSelectedPathTable(Object sender, OUBrowserDataSet.SelectedPathRowChangeEvent e)
        {
        	DataRowAction action = e.Action;
        	
        	// Debug.Assert runs only in builds that define DEBUG. An add or change event while
        	// SelectedPath holds zero rows or more than one row fails it.
        	System.Diagnostics.Debug.Assert(action == DataRowAction.Nothing || ouBrowserDataSet.SelectedPath.Count == 1,
        		"SelectedPath table must have one row with selected path using OUBrowser");
        }
        #endregion
        #endregion
        private bool IsSyntaxValidOUPath(string ouPath)
        {
            // The pattern needs a leading "/" followed only by characters outside its excluded
            // set. That set takes in space, quotes, backslash, %, comma, dot, brackets and similar
            // punctuation, while "/" and "=" are allowed. So "/OU=Sales/Dept=HR" and "/" match,
            // "/OU=Sales Dept" fails on the space, and "OU=Sales" or an empty string fails for
            // lack of the leading slash.
            Regex regexObj = new Regex(ouRegexPattern);
            if (regexObj.IsMatch(ouPath))
                return true;
            return false;
        }

        private void SetOUTreeSelectedPath()
        {
            System.Diagnostics.Trace.WriteLine("SetOUTreeSelectedPath called");

            try
            {
                TreeNode rootTreeNode = null;
                // Row 0 is the only SelectedPath row the control reads. An empty table raises
                // IndexOutOfRangeException, which is handled below by clearing the combo text.
                OUBrowserDataSet.SelectedPathRow selectedPathRow = ouBrowserDataSet.SelectedPath.Rows[0] as OUBrowserDataSet.SelectedPathRow;
                string selectedPath = selectedPathRow.OUValuePath;
                
                // The root node is taken as the first top-level node instead of being looked up by
                // key.
                if ("/" == selectedPath)
                {
                    selectedPath = String.Format("{0}(/)", RootTitle);
                    if (OUTreeView.Nodes.Count > 0)
                        rootTreeNode = OUTreeView.Nodes[0];
                }
                else
                {
                    // Nodes.Find matches node Name keys at every level. LoadOUTreeView keys each
                    // node with its path prefix, so a table path finds its value node. A path with
                    // no node leaves the current selection as it is.
                    TreeNode[] nodeMatch = OUTreeView.Nodes.Find(selectedPath, true);
                    if (nodeMatch.Length > 0)
                        OUTreeView.SelectedNode = nodeMatch[0];    
                }
                // Assigning SelectedNode raises AfterSelect, which writes the node's Name back
                // into SelectedPath row 0.
                if (rootTreeNode != null)
                     OUTreeView.SelectedNode = rootTreeNode;
            }
            catch (IndexOutOfRangeException indexOfRangeException)
            {
                // Blanks the combo so it shows no stale path when SelectedPath has no rows.
                OUComboBox.Text = "";
                System.Diagnostics.Trace.WriteLine(indexOfRangeException.Message);
            }
            catch (NullReferenceException nullReferenceException)
            {
                OUComboBox.Text = "";
                System.Diagnostics.Trace.WriteLine(nullReferenceException.Message);
            }
        }



        #region OUTreeView update methods
        protected void LoadOUComboBox()
        {
            System.Diagnostics.Trace.WriteLine("LoadOUComboBox called");
            // Sets only the combo text from the current selected path; the item list itself comes
            // from the binding to OUTree.
            UpdateOUComboBox();
        }
        /// <summary>
        /// Sets Treeview nodes to OUNames and OUValues specified in the OUTree table
        /// </summary>
        protected void LoadOUTreeView()
        {
            System.Diagnostics.Trace.WriteLine("LoadOUTreeView called");
            // The tree is rebuilt from scratch on each load, so the old expansion state is lost;
            // ExpandAll below opens every node again.
            OUTreeView.Nodes.Clear();
            // Spans all rows, so the root is added only once, under key "/", by the first row.
            bool isRootNode = true;
            string ouPath;
            string currentNodeString;
            string[] ouPathPairs;
            TreeNode currentTreeNode = null;
            foreach (OUBrowserDataSet.OUTreeRow orgClass in ouBrowserDataSet.OUTree.Rows)
            {
                // Process the each ou path sequentially to break it into nodes and display it on tree
                ouPath = orgClass.OUValuePath;
                currentNodeString = "";
                // "/OU=a/=b" would yield { "", "OU", "a", "", "b" }
                ouPathPairs = ouPath.Split(new char[] { '/', '=' });
                currentTreeNode = null;
                int numPairs = ouPathPairs.Length;
                // For "/OU=a/Dept=b" the key grows as "/", "/OU", "/OU=a", "/OU=a/Dept",
                // "/OU=a/Dept=b". Odd indexes are names and get image 1, and even indexes above 0
                // are values and get image 0. Each key is the path prefix up to that part, so a
                // row's last node is named with the row's full OUValuePath.
                for (int i = 0; i < numPairs; ++i)
                {
                    if (i == 0) // Root node is denoted by past "/" at the begining
                        currentNodeString = "/";
                    currentNodeString += ouPathPairs[i];

                    // A node made by an earlier row with the same prefix is reused, so shared
                    // prefixes form one branch. Every row walks from the root, so parents are
                    // created on demand whatever the row order.
                    TreeNode[] childNodeList = OUTreeView.Nodes.Find(currentNodeString, true);
                    if (childNodeList.Length == 0)
                    {
                        if (isRootNode == true)
                        {
                            // First time around we need to add root node to the OUTreeView
                            currentTreeNode = OUTreeView.Nodes.Add(currentNodeString, String.Format("{0}(/)", RootTitle), 2, 2);
                            currentTreeNode.Text = String.Format("{0}(/)", RootTitle);
                            isRootNode = false;
                            System.Diagnostics.Trace.Write("added node: ");
                            System.Diagnostics.Trace.Write(String.Format("{0}(/)", RootTitle));
                            System.Diagnostics.Trace.Write("\n");
                        }
                        // Skip adding anything to tree view for "/" as its not explicity specified in db table
                        if (ouPathPairs[i].Length > 0)
                        {
                            // currentTreeNode is the node of the previous part, or the root, so
                            // each part hangs under its prefix. An empty part, such as the gap in
                            // "/OU=a/=b", adds no node, and the next part attaches to the node
                            // before it.
                            currentTreeNode = currentTreeNode.Nodes.Add(currentNodeString, ouPathPairs[i], i % 2, i % 2);
                            currentTreeNode.Text = ouPathPairs[i];
                            System.Diagnostics.Trace.Write("added node: ");
                            System.Diagnostics.Trace.Write(ouPathPairs[i]);
                            System.Diagnostics.Trace.Write("\n");
                        }
                    }
                    else
                    {
                        currentTreeNode = childNodeList[0];
                    }
                    // The separator depends on the part's position: a name at an odd index is
                    // followed by "=", and a value by "/". Index 0 needs none because "/" was
                    // already put in front.
                    if (i != 0)
                    {
                        if (i % 2 == 1)
                            currentNodeString += "=";
                        else
                            currentNodeString += "/";
                    }
                }

            }
            OUTreeView.ExpandAll();
            // Restores the selection after the rebuild, because Nodes.Clear dropped the previously
            // selected node.
            SetOUTreeSelectedPath();
        }
        /// <summary>
        /// Updates view when there is a change in current OUPath 
        /// </summary>
        protected void UpdateViewsOnSelectedPathChange(Object sender, OUBrowserDataSet.SelectedPathRowChangeEvent e)
        {
            // Only edits of the SelectedPath row refresh the views. Adding that row does not, so
            // LoadOUBrowserInfo is needed to show the first path.
            if (e.Action == DataRowAction.Change)
            {
                UpdateOUComboBox();
                UpdateOUTreeView();
            }
        }
        protected void UpdateOUComboBox()
        {
            System.Diagnostics.Trace.WriteLine("UpdateOUComboBox called");
            try
            {
                OUBrowserDataSet.SelectedPathRow selectedPathRow = ouBrowserDataSet.SelectedPath.Rows[0] as OUBrowserDataSet.SelectedPathRow;
                string ouPath = selectedPathRow.OUValuePath;
                // A path that is not an OUTree row, such as a name-node key picked in the tree,
                // leaves the combo text unchanged.
                if (IsValidOUPath(ouPath))
                {
                    OUComboBox.Text = ouPath;
                }
            }
            catch (IndexOutOfRangeException indexOfRangeException)
            {
                OUComboBox.Text = "";
                System.Diagnostics.Trace.WriteLine(indexOfRangeException.Message);
            }
            catch (NullReferenceException nullReferenceException)
            {
                OUComboBox.Text = "";
                System.Diagnostics.Trace.WriteLine(nullReferenceException.Message);
            }
        }
        protected void UpdateOUTreeView()
        {
            System.Diagnostics.Trace.WriteLine("UpdateOUTreeView called");
            SetOUTreeSelectedPath();
        }
        #endregion

        #region OUSelection Related methods
        public bool IsValidOUPath(string ouPath)
        {
            // Single quotes are doubled so that a path like "/OU=O'Brien" becomes the filter
            // literal '/OU=O''Brien' for DataTable.Select. A null path is searched as an empty
            // string.
            string escapedOUPath = (ouPath ?? "").Replace("'", "''");
            // Compares against the first OUTree column by position, whatever that column is named.
            string QueryStr = String.Format("{0} = '{1}'", OUBrowserDataSet.OUTree.Columns[0].ColumnName, escapedOUPath);
            DataRow[] Row = OUBrowserDataSet.OUTree.Select(QueryStr);
            if (Row.Length > 0)
                return true;
            return false;
        }
        private bool IsValidOUValuePath(string ouValuePath)
        {
            string[] ouPathPairs = ouValuePath.Split(new char[] { '/', '=' });
            // A value path splits into an odd number of parts: "/OU=a" gives { "", "OU", "a" },
            // which is 3 parts, while "/OU" gives { "", "OU" }, which is 2 parts and is refused as
            // ending on a name. "/" also splits into 2 parts, { "", "" }, so it is exempted and
            // passes if OUTree holds a "/" row.
            if (((ouPathPairs.Length % 2 == 0) && (ouValuePath != "/")) || (!IsValidOUPath(ouValuePath)))
                return false;
            return true;
        }
        private void OUTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // A node's Name is its path prefix, so choosing a name node stores a path like "/OU"
            // that is not itself an OUTree row.
            UpdateSelectedPathFromTreeView(e.Node);
            // Scrolls the tree so the chosen node is in view.
            OUTreeView.SelectedNode.EnsureVisible();
        }
        #endregion

        private void OUComboBox_Leave(object sender, EventArgs e)
        {
            UpdateSelectedPathFromComboBox();
        }
        private void OUComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Both leaving the combo and picking an item from its list push the combo text into
            // SelectedPath.
            UpdateSelectedPathFromComboBox();
        }
        private void UpdateSelectedPathFromComboBox()
        {
			System.Diagnostics.Trace.WriteLine("UpdateSelectedPathFromComboBox called");
            try
            {
                OUBrowserDataSet.SelectedPathRow selectedPathRow = ouBrowserDataSet.SelectedPath[0];
                // Text that is not an exact OUTree path is ignored, so the selected path and the
                // typed text both stay as they are.
                if (IsValidOUPath(OUComboBox.Text))
                {
                    selectedPathRow.OUValuePath = OUComboBox.Text;
                    System.Diagnostics.Trace.WriteLine(String.Format("Selected OUPath updated to {0} by UpdateSelectedPathFromComboBox",selectedPathRow.OUValuePath));
                }
            }
            catch (IndexOutOfRangeException indexOfRangeException)
            {
                System.Diagnostics.Trace.WriteLine(indexOfRangeException.Message);
            }
            catch (NullReferenceException nullReferenceException)
            {
                System.Diagnostics.Trace.WriteLine(nullReferenceException.Message);
            }
        }
        private void UpdateSelectedPathFromTreeView(TreeNode node)
        {
            System.Diagnostics.Trace.WriteLine("UpdateSelectedPathFromTreeView called");
            try
            {
                OUBrowserDataSet.SelectedPathRow selectedPathRow = ouBrowserDataSet.SelectedPath.Rows[0] as OUBrowserDataSet.SelectedPathRow;
                // Any node can be written here, including the root "/" and name nodes, because no
                // OUTree lookup is made.
                selectedPathRow.OUValuePath = node.Name;
                System.Diagnostics.Trace.WriteLine(String.Format("Selected OUPath updated to {0} by UpdateSelectedPathFromTreeView", selectedPathRow.OUValuePath));
            }
             catch (IndexOutOfRangeException indexOfRangeException)
             {
                 System.Diagnostics.Trace.WriteLine(indexOfRangeException.Message);
             }
            catch (NullReferenceException nullReferenceException)
            {
                System.Diagnostics.Trace.WriteLine(nullReferenceException.Message);
            }
        }

        private void OUBrowser_Enter(object sender, EventArgs e)
        {
            // Moves focus to the tree whenever the control is entered, including when the user
            // clicks the combo box.
            OUTreeView.Focus();
        }

        private void OUComboBox_MouseClick(object sender, MouseEventArgs e)
        {
            // Takes the focus back to the combo box after a click on it.
            OUComboBox.Select();
            
        }
        public void DetachOUComboBindingSource()
        {
        	// While detached, changes to OUTree no longer reach the combo's item list; the current
        	// text and the selected path stay as they are.
        	OUComboBox.DataSource = null;
        	
        }
        public void AttachOUComboBindingSource()
        {
        	OUComboBox.DataSource = ouTreeBindingSource;
	        // DisplayMember is set again along with DataSource so that the list shows the
	        // OUValuePath column.
	        OUComboBox.DisplayMember = OUBrowserDataSet.OUTree.OUValuePathColumn.ColumnName;
        }
    }
}
