/*
 * Lets the user pick computers from a domain and returns their names. On Load, a worker thread
 * gathers names by calling NetServerEnum and then an Active Directory search, both appending to
 * one shared list. It then raises DiscoveryDoneEvent on the UI thread, where UpdateListBox adds a
 * table row per name. Both list boxes bind to that one DomainSystems table through two
 * BindingSources: the IsSelected flag decides which list shows a row, and HideRow removes names
 * given to SetHiddenList from the available list. SetLogObject is expected before the form loads,
 * since discovery logs without a null check; OK copies the selected names into
 * SelectedClientSystems and Count.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Security;
using System.Security.Policy;
using System.Threading;
using System.Windows.Forms;
using Alvovio.Widgets;
using System.Runtime.InteropServices;
using LogFrmWork;

namespace Alvovio.CCF.Controls
{
    /// <summary>
    /// Discovery runs once per instance unless it found no hosts, and table rows persist between
    /// showings, so reopening the dialog reuses the earlier results.
    /// </summary>
    public class DomainSystemsBrowser : Form
    {
        /// <summary>
        /// Matches the level-100 record NetServerEnum returns: an int platform id followed by a
        /// pointer to a wide-character name. Marshal.SizeOf of this struct gives the stride used to
        /// step through the returned array.
        /// </summary>
        [
        StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)
        ]
        public struct _SERVER_INFO_100
        {
            internal Int32 sv100_platform_id;
            [MarshalAs(UnmanagedType.LPWStr)]
            internal string sv100_name;
        }

        #region Private Varaibles
        /// <summary>
        /// Set true when a discovery starts; UpdateListBox sets it back to false only when no hosts
        /// came back, so the next Load starts a fresh discovery.
        /// </summary>
        private bool _StopRediscover;
        /// <summary>
        /// Raised from the worker thread; Load subscribes UpdateListBox to it.
        /// </summary>
        public event DiscoveryDoneEventHandler DiscoveryDoneEvent;
        /// <summary>
        /// Filled by the worker thread from both discovery methods and then handed over as the
        /// event's domainHosts.
        /// </summary>
        private ArrayList networkComputers = new ArrayList();
        /// <summary>
        /// Cleared on each Load and replaced with a new list on OK.
        /// </summary>
        private ArrayList selectedClientSystems = new ArrayList();
        /// <summary>
        /// Names matched by ArrayList.Contains, so a row is hidden only when its SystemName equals
        /// an entry exactly, case included.
        /// </summary>
        private ArrayList _hiddenSystemList = new ArrayList();

        #endregion

        #region Pinvoke functions
        /// <summary>
        /// Level 100 returns an API-allocated array of _SERVER_INFO_100 records, which must be
        /// released with NetApiBufferFree.
        /// </summary>
        [DllImport("Netapi32", CharSet = CharSet.Auto, SetLastError = true),SuppressUnmanagedCodeSecurity]
        public static extern int NetServerEnum(
             string ServerNane, // must be null
             int dwLevel,
             ref IntPtr pBuf,
             int dwPrefMaxLen,
             out int dwEntriesRead,
             out int dwTotalEntries,
             uint dwServerType,
             string domain, // null for login domain
             out int dwResumeHandle
        );

        [DllImport("Netapi32", CharSet = CharSet.Auto, SetLastError = true), SuppressUnmanagedCodeSecurity]
        public static extern int NetApiBufferFree(IntPtr pBuf);

        #endregion

        /// <summary>
        /// errorMsg stays null unless the Active Directory search fails; domainHosts is replaced
        /// with the shared discovery list.
        /// </summary>
        public class DiscoverEventArgs : EventArgs
        {
            public string errorMsg;
            public ArrayList domainHosts = new ArrayList();
        }
        /// <summary>
        /// The raiser ignores the returned int.
        /// </summary>
        public delegate int DiscoveryDoneEventHandler(object sender, DiscoverEventArgs eventArg);

        private LogFrmWork.ILogContext _logContext;
        /// <summary>
        /// Must be called before the form loads, because DiscoverDomainHosts and both discovery
        /// methods use the context directly.
        /// </summary>
        public void SetLogObject(LogFrmWork.ILogContext context)
        {
            _logContext = context;
        }

        public DomainSystemsBrowser()
        {
            InitializeComponent();
        }

        #region Properties
        public System.Collections.ArrayList SelectedClientSystems
        {
            get
            {
                return selectedClientSystems;
            }
        }
        private int count;
        /// <summary>
        /// Set only on OK and not reset on Load, so it keeps the value from the last OK.
        /// </summary>
        public int Count
        {
            get
            {
                return count;
            }
        }
        private string _domainName;
        /// <summary>
        /// Write-only. Null selects the current user's domain. The value reaches NetServerEnum but
        /// not the Active Directory search, which uses the default search root.
        /// </summary>
        public string DomainName
        {
            set
            {
                if (value == null)
                    _domainName = System.Environment.UserDomainName;
                else
                    _domainName = value;

                labelDomainName.Text = Strings.domainNameInfoHeading + _domainName;
            }
        }

        #endregion

        #region Forms Events and Mehtods

        /// <summary>
        /// Runs on every showing. It resets search text and selections, unchecks all rows, and then
        /// either starts discovery or just refreshes the controls.
        /// </summary>
        private void SystemBrowser_Load(object sender, EventArgs e)
        {
            try
            {
                SearchImage.Image = ExtractIcons.GetSysIcon((int)ExtractIcons.SysIconIndex.SearchIcon).ToBitmap();
            }
            catch (DllNotFoundException)
            {
                // No shell32 (Mono): the search image stays empty.
            }
            SearchAvailableSystems.Clear();
            selectedClientSystems.Clear();

            // Load runs again on each showing of the dialog; the handler is added once.
            DiscoveryDoneEvent -= new DiscoveryDoneEventHandler(UpdateListBox);
            DiscoveryDoneEvent += new DiscoveryDoneEventHandler(UpdateListBox);
            // Unchecks every row so that all previously found systems start back in the available
            // list.
            InitializeAllSystemsAvailable();
            // The first Load, or a Load after an empty result, starts the worker. A later Load
            // after a finished discovery only re-enables controls and reapplies the hidden list,
            // which SetHiddenList may have changed. While a discovery is still running nothing is
            // done here, because UpdateListBox finishes the setup when it completes.
            if (_StopRediscover == false)
            {
                _StopRediscover = true;
                isInProgress = true;
                // Discover Domain Hosts            
                Thread DiscoveryStatusThread = new Thread(this.DiscoverDomainHosts);
                DiscoveryStatusThread.Start();                
            }
            else if (isInProgress == false)
            {
                EnableButtonsAfterDiscovery(null);
                HideSystems();
            }
            // Puts focus in the search box.
            SearchAvailableSystems.Select();     
        }       
       
        private void InitializeAllSystemsAvailable()
        {
            // Select with no filter returns every row of the table.
            DataRow[] rows = domainSystemsBrowserRepository.DomainSystems.Select();

            DomainSystemsBrowserRepository.DomainSystemsRow systemEntry;
            foreach (DataRow row in rows)
            {
                systemEntry = row as DomainSystemsBrowserRepository.DomainSystemsRow;

                systemEntry.IsSelected = false;
            }
        }

        private bool isInProgress;
        /// <summary>
        /// Runs on the worker thread. NetBIOS and Active Directory results accumulate in one list.
        /// A NetBIOS failure is only logged; only an Active Directory failure puts a status message
        /// into the event. The errorMsg filled by the two methods is never copied into the event.
        /// </summary>
        public void DiscoverDomainHosts()
        {
            _logContext.LogInfo("DiscoverDomainHosts","Domain host discovery started");
            DiscoverEventArgs eventArg = new DiscoverEventArgs();
            string errorMsg = null;
            try
            {
                //discover host using NetBios and ADSI both
                if (DiscoverSystemsUsingNetBios(networkComputers,ref errorMsg)==false ||
                    networkComputers.Count == 0)
                {
                    _logContext.LogError("DiscoverDomainHosts", "DiscoverSystemsUsingNetBios have been failed");
                }

                if (DiscoverSystemsUsingADSI(networkComputers,ref errorMsg) == false)
                {
                    _logContext.LogError("DiscoverDomainHosts", "DiscoverSystemsUsingADSI have been failed");
                    eventArg.errorMsg = Strings.DomainDiscoveryFailedStatusMessage;
                }
            
                eventArg.domainHosts = networkComputers;
            
                //Fire the domain discovery complete event
                if (DiscoveryDoneEvent != null)
                {
                    // The target of the subscribed UpdateListBox is this form. When called from
                    // the worker it needs marshalling, and Invoke blocks this thread until the
                    // handler has run on the UI thread.
                    ISynchronizeInvoke synchlookingObj = DiscoveryDoneEvent.Target as ISynchronizeInvoke;
                    if (synchlookingObj != null && synchlookingObj.InvokeRequired)
                    {
                        synchlookingObj.Invoke(this.DiscoveryDoneEvent, new object[] { this, eventArg });
                    }
                    else
                    {
                        DiscoveryDoneEvent(this, eventArg);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // On an exception the event is not raised, so isInProgress stays true, the
                // progress bar stays visible and a later Load will not restart discovery.
                _logContext.LogError("DiscoverDomainHosts", "Exception in thread " + ex.ToString());
            }
        }

        /// <summary>
        /// Returns true only if the search found at least one computer. Zero results return false,
        /// which DiscoverDomainHosts treats as a failure. Names already in the list are skipped: if
        /// NetBIOS found PC1 and the search returns PC1 and PC2, only PC2 is added.
        /// </summary>
        private bool DiscoverSystemsUsingADSI(ArrayList networkComputers,ref string errorMessage)
        {
            _logContext.LogError("DiscoverSystemsUsingADSI", "Discovering computers using ADSI");
            try
            {
                bool retValue = false;

                System.DirectoryServices.DirectorySearcher search =
                       new System.DirectoryServices.DirectorySearcher();

                // filter to find all the computers
                search.Filter = "(ObjectCategory=computer)";

                System.DirectoryServices.SearchResultCollection results = search.FindAll();
                

                for (int i = 0; i < results.Count; i++)
                {
                    System.DirectoryServices.DirectoryEntry deResult = results[i].GetDirectoryEntry();
           
                    string name = deResult.Properties["Name"].Value as string;
                    // Each entry is disposed right after its name is read.
                    deResult.Dispose();
                    if (networkComputers.Contains(name) == false)
                        networkComputers.Add(name);                        
                    
                    retValue = true;
                }
                // The result collection and the searcher are released only on the success path.
                results.Dispose();
                search.Dispose();
                return retValue;
            }
            catch (System.Exception ex)
            {
                _logContext.LogError("DiscoverSystemsUsingADSI", "Exception in Discovering computers using ADSI" + ex.ToString());
                errorMessage = ex.Message;
                return false;
            }
        }


        /// <summary>
        /// Makes up to five calls. It retries only on code 51, copies the names and stops on
        /// success, and stops without retrying on any other code. It returns true only when a call
        /// succeeded; errorMsg is set only on code 51 or an exception.
        /// </summary>
        public bool DiscoverSystemsUsingNetBios(ArrayList networkComputers, ref string errorMsg)
        {
            _logContext.LogError("DiscoverSystemsUsingNetBios", "Discovering computers using NetBios");
            uint SV_TYPE_WORKSTATION = 1;
            uint SV_TYPE_SERVER = 2;
            uint ERROR_REM_NOT_LIST = 51;
            uint NERR_SUCCESS = 0;

            bool bResult = false;
            IntPtr pSERVER_INFO_100 = IntPtr.Zero;
            IntPtr pTempSERVER_INFO_100 = IntPtr.Zero;

            int entriesRead = 0;
            int totalEntries = 0;
            int iIterator;
            int retValue=0;

            // Stride between records. With sequential layout, a 4-byte int padded to pointer
            // alignment plus a pointer gives 16 bytes on a 64-bit process and 8 on a 32-bit one.
            int dataLen = Marshal.SizeOf(typeof(_SERVER_INFO_100));
            int resumeHandle = 0;
  
            for (int i = 0; i < 5; i++)
            {

                try
                {
                    //Enumerate names of all the available workstations & server.. 
                    retValue = NetServerEnum(null,
                           100,
                           ref pSERVER_INFO_100,
                           -1,
                           out entriesRead,
                           out totalEntries,
                           (SV_TYPE_SERVER | SV_TYPE_WORKSTATION),
                           _domainName,
                           out resumeHandle);

                    _logContext.LogError("DiscoverSystemsUsingNetBios", "NetServerEnum is completed with Returncode :" + retValue.ToString());
                    if (retValue == NERR_SUCCESS)
                    {
                        if (totalEntries == 0)
                            _logContext.LogError("DiscoverSystemsUsingNetBios", "Filed to enumerate the computers in a domain, Probably the NetBIOS over TCP/IP is disabled");

                        for (iIterator = 0; iIterator < totalEntries; iIterator++)
                        {
                            // Record i is at base + i × dataLen; on 64-bit, record 3 is at base +
                            // 48.
                            pTempSERVER_INFO_100 = new IntPtr(pSERVER_INFO_100.ToInt64() + iIterator * dataLen);
                            _SERVER_INFO_100 rec = (_SERVER_INFO_100)Marshal.PtrToStructure(pTempSERVER_INFO_100, typeof(_SERVER_INFO_100));
                            // Names are added without a duplicate check; the Active Directory pass
                            // checks against them afterwards.
                            networkComputers.Add(rec.sv100_name);
                        }

                        bResult = true;
                        break;  //Successfully retrieved the elements then break the retry loop early.                 
                    }
                    else if (retValue == ERROR_REM_NOT_LIST)
                    {
                        errorMsg = Strings.DomainDiscoveryFailedStatusMessage+retValue.ToString();
                        // The finally block still runs before the next attempt, so each buffer is
                        // freed. There is no delay between retries.
                        continue;  //Retry again
                    }
                    else
                        break; //Should not retry on other return code then break;
                }
                catch (System.Exception ex)
                {
                    errorMsg = Strings.DomainDiscoveryFailedStatusMessage+ex.Message;
                    _logContext.LogError("DiscoverSystemsUsingNetBios", "Exception occurred during computer enumeration using NetBios :" + ex.ToString());
                    return false;
                }
                finally
                {
                    //free the native memory allocated from Netserverenum 
                    NetApiBufferFree(pSERVER_INFO_100);
                }

            }
            return bResult;
        }

        
        /// <summary>
        /// Runs on the UI thread. An empty result re-arms discovery for the next Load.
        /// </summary>
        public int UpdateListBox(object sender, DiscoverEventArgs eventArg)
        {
            isInProgress = false;   
            // Allow user to re-invoke discovery if search fails to locate any matching system
            // This feature is useful for DCC system scans            
            if (eventArg.domainHosts.Count <= 0)
                _StopRediscover = false; 

            foreach (string systemName in eventArg.domainHosts)
            {
                // New rows start unselected and visible; HideSystems then hides the ones in the
                // hidden list.
                domainSystemsBrowserRepository.DomainSystems.AddDomainSystemsRow(systemName, false, false);
            }

            // Hide those systems which are already in use
            HideSystems();
            EnableButtonsAfterDiscovery(eventArg.errorMsg);
            return 0;
        }

        public void SetHiddenList(ArrayList hiddenSystems)
        {
            // Keeps the caller's list rather than a copy. It takes effect at the next HideSystems
            // call, from UpdateListBox or Load.
            _hiddenSystemList = hiddenSystems;
        }

        /// <summary>
        /// A hidden row keeps its IsSelected value. Because SelectedSystemsSource filters only on
        /// IsSelected, a hidden row that was already selected stays in the selected list. Visible
        /// rows are reset to unselected.
        /// </summary>
        private void HideSystems()
        {
            DataRow[] rows = domainSystemsBrowserRepository.DomainSystems.Select();

            DomainSystemsBrowserRepository.DomainSystemsRow systemEntry;
            foreach (DataRow row in rows)
            {
                systemEntry = row as DomainSystemsBrowserRepository.DomainSystemsRow;
                if (_hiddenSystemList.Contains(systemEntry.SystemName))
                    systemEntry.HideRow = true;
                else
                {
                    systemEntry.HideRow = false;
                    systemEntry.IsSelected = false; // default state
                }
            }

        }
        /// <summary>
        /// Setting IsSelected makes the live filters move each row from the available list to the
        /// selected list. The lowest selected position is then reselected. For example, with six
        /// items and indexes 4 and 5 moved, four remain, so index 3, the new last item, is
        /// selected.
        /// </summary>
        private void BtnAdd_Click(object sender, EventArgs e)
        {
            if (AvailableSystems.SelectedIndex == -1) //"No system is selected" case
                return;

            int selectedIndex = AvailableSystems.SelectedIndex;
            int count = AvailableSystems.SelectedItems.Count;
            object[] items = new object[count];
            // The selection is copied first, because each IsSelected change drops the row from the
            // filtered view and changes SelectedItems.
            AvailableSystems.SelectedItems.CopyTo(items, 0);

            // list must be iterated in reverse order
            for (int i = count - 1; i >= 0; i--)
            {
                DataRow row = (items[i] as DataRowView).Row;
                
                DomainSystemsBrowserRepository.DomainSystemsRow systemEntry = row as DomainSystemsBrowserRepository.DomainSystemsRow;
                systemEntry.IsSelected = true;
            }

            RefreshSelectButtonState();
            AvailableSystems.ClearSelected();
            SelectedSystems.ClearSelected();
            if (AvailableSystems.Items.Count > selectedIndex) // select same index as that removed // 
                AvailableSystems.SetSelected(selectedIndex, true);
            else if(AvailableSystems.Items.Count > 0)
                    AvailableSystems.SetSelected(selectedIndex-1, true);
        }

        /// <summary>
        /// Mirror of BtnAdd_Click: it clears IsSelected so the rows return to the available list
        /// (unless hidden), then reselects the same position or the new last item.
        /// </summary>
        private void BtnRemove_Click(object sender, EventArgs e)
        {
            if (SelectedSystems.SelectedIndex == -1) //"No system is selected" case
                return;

            int selectedIndex = SelectedSystems.SelectedIndex;
            int count = SelectedSystems.SelectedItems.Count;

            object[] items = new object[count];
            SelectedSystems.SelectedItems.CopyTo(items, 0);

            // list must be iterated in reverse order
            for (int i = count - 1; i >= 0; i--)
            {
                DataRow row = (items[i] as DataRowView).Row;
                
                DomainSystemsBrowserRepository.DomainSystemsRow systemEntry = row as DomainSystemsBrowserRepository.DomainSystemsRow;

                systemEntry.IsSelected = false;
            }
            RefreshSelectButtonState();
            AvailableSystems.ClearSelected();
            SelectedSystems.ClearSelected();
            // select same index as that removed 
            if (SelectedSystems.Items.Count > selectedIndex)
                SelectedSystems.SetSelected(selectedIndex, true);
            else if (SelectedSystems.Items.Count > 0)
                    SelectedSystems.SetSelected(selectedIndex-1, true);
        }

        /// <summary>
        /// Rebuilds the whole available-list filter as a prefix match while keeping the selected
        /// and hidden conditions. Typing WS gives SystemName LIKE 'WS%', and empty text gives LIKE
        /// '%', which matches every name. After refiltering, the first match is selected.
        /// </summary>
        private void SearchAvailableSystems_TextChanged(object sender, EventArgs e)
        {
            string searchText = SearchAvailableSystems.Text;

            string filter = String.Format(
                "IsSelected = false AND HideRow = false AND SystemName LIKE '{0}%'",
                searchText);

            AvailableSystemsSource.Filter = filter;
            
            RefreshSelectButtonState();
            AvailableSystems.ClearSelected();
            if (AvailableSystems.Items.Count > 0)
                AvailableSystems.SetSelected(0, true); // Select the first element by default            

        }

        /// <summary>
        /// Each arrow button is enabled only when the list it moves items out of has items.
        /// </summary>
        private void RefreshSelectButtonState()
        {
            BtnAdd.Enabled = true;
            BtnRemove.Enabled = true;

            if (AvailableSystems.Items.Count == 0)
                BtnAdd.Enabled = false;

            if (SelectedSystems.Items.Count == 0)
                BtnRemove.Enabled = false;
        }

        private void BtnOk_Click(object sender, EventArgs e)
        {
              // Read from the selected list box, so names come in its sort order, ascending by
              // SystemName.
              selectedClientSystems = GetSelectedClientSystems();
              count = selectedClientSystems.Count;
              
              Close();
        }

        // Get selected clientSystems
        private System.Collections.ArrayList GetSelectedClientSystems()
        {
            System.Collections.ArrayList clientSystems = new System.Collections.ArrayList();

            foreach (object item in SelectedSystems.Items)
            {
                DataRow row = (item as DataRowView).Row;

                DomainSystemsBrowserRepository.DomainSystemsRow systemEntry = row as DomainSystemsBrowserRepository.DomainSystemsRow;

                clientSystems.Add(systemEntry.SystemName);
            }
            return clientSystems;
        }

        /// <summary>
        /// Same as BtnAdd_Click for the single item under the selection, including the reselection
        /// of the same or last index.
        /// </summary>
        private void AvailableSystems_DoubleClick(object sender, EventArgs e)
        {
            if (AvailableSystems.SelectedIndex == -1) //"No system is selected" case
                return;

            int selectedIndex = AvailableSystems.SelectedIndex;
            DataRow row = (AvailableSystems.SelectedItem as DataRowView).Row;

            DomainSystemsBrowserRepository.DomainSystemsRow systemEntry = row as DomainSystemsBrowserRepository.DomainSystemsRow;
            systemEntry.IsSelected = true;
            RefreshSelectButtonState();
            AvailableSystems.ClearSelected();
            SelectedSystems.ClearSelected();
            if (AvailableSystems.Items.Count > selectedIndex) // select same index as that removed // 
                AvailableSystems.SetSelected(selectedIndex, true);
            else if (AvailableSystems.Items.Count > 0)
                AvailableSystems.SetSelected(selectedIndex - 1, true);
        }

        /// <summary>
        /// Same as BtnRemove_Click for the single selected item.
        /// </summary>
        private void SelectedSystems_DoubleClick(object sender, EventArgs e)
        {
            if (SelectedSystems.SelectedIndex == -1) //"No system is selected" case
                return;
            int selectedIndex = SelectedSystems.SelectedIndex;
            DataRow row = (SelectedSystems.SelectedItem as DataRowView).Row;

            DomainSystemsBrowserRepository.DomainSystemsRow systemEntry = row as DomainSystemsBrowserRepository.DomainSystemsRow;
            systemEntry.IsSelected = false;
            RefreshSelectButtonState();
            AvailableSystems.ClearSelected();
            SelectedSystems.ClearSelected();
            // select same index as that removed // 
            if (SelectedSystems.Items.Count > selectedIndex)
                SelectedSystems.SetSelected(selectedIndex, true);
            else if (SelectedSystems.Items.Count > 0)
                SelectedSystems.SetSelected(selectedIndex - 1, true);
        }

        /// <summary>
        /// Called once discovery ends, or on a Load after it has ended. The status label shows an
        /// error only when the table has no rows at all, hidden and selected rows included. If the
        /// Active Directory search failed but NetBIOS found three names, the label is simply
        /// hidden.
        /// </summary>
        private void EnableButtonsAfterDiscovery(string errorMsg)
        {
            BtnOk.Enabled = true;
            AvailableSystems.Enabled = true;
            SelectedSystems.Enabled = true;
            SearchAvailableSystems.Enabled = true;
            BtnAdd.Enabled = true;
            BtnRemove.Enabled = true;
      
            AvailableSystems.ClearSelected();
            SelectedSystems.ClearSelected();
            if (AvailableSystems.Items.Count > 0)
                AvailableSystems.SetSelected(0, true);
            RefreshSelectButtonState();

            discoveryStatusProgressBar.Visible = false;

            int count = domainSystemsBrowserRepository.DomainSystems.Count;
            if (count == 0)
                if (errorMsg != null)
                    labelDiscoveryNotifier.Text = errorMsg;
                else
                    labelDiscoveryNotifier.Text = Strings.DomainDiscoveryFailedStatusMessage;
            else
                labelDiscoveryNotifier.Visible = false;
        }

        /// <summary>
        /// Ctrl+A selects every available item. SuppressKeyPress keeps the key from also being
        /// handled by the list box.
        /// </summary>
        private void AvailableSystems_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.A)
            {
                for (int i = 0; i < AvailableSystems.Items.Count; i++)
                {
                    AvailableSystems.SetSelected(i, true);
                }
                e.SuppressKeyPress = true;
            }

        }
        /// <summary>
        /// Ctrl+A for the selected list, handled the same way.
        /// </summary>
        private void SelectedSystems_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.A)
            {
                for (int i = 0; i < SelectedSystems.Items.Count; i++)
                {
                    SelectedSystems.SetSelected(i, true);
                }
                e.SuppressKeyPress = true;
            }
        }
        #endregion

        #region Designer

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ListBox AvailableSystems;
        private System.Windows.Forms.ListBox SelectedSystems;
        private System.Windows.Forms.PictureBox SearchImage;
        /// <summary>
        /// Both sources view the one DomainSystems table and differ only in their filters, so a row
        /// moves between the lists just by changing its flags.
        /// </summary>
        private System.Windows.Forms.BindingSource AvailableSystemsSource;
        private System.Windows.Forms.BindingSource SelectedSystemsSource;
        private System.Windows.Forms.Label labelAvailableHosts;
        private System.Windows.Forms.Label labelSelectedHosts;
        private System.Windows.Forms.ProgressBar discoveryStatusProgressBar;
        private System.Windows.Forms.Label labelDiscoveryNotifier;
        private System.Windows.Forms.Button BtnOk;
        private System.Windows.Forms.Label labelDomainName;
        private System.Windows.Forms.Button BtnAdd;
        /// <summary>
        /// The typed data set holding the DomainSystems table, with SystemName, IsSelected and
        /// HideRow columns.
        /// </summary>
        private DomainSystemsBrowserRepository domainSystemsBrowserRepository;
        private Alvovio.Widgets.ConstrainedTextBox SearchAvailableSystems;
        private System.Windows.Forms.Button BtnRemove;
        private System.Windows.Forms.Button BtnCancel;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// AvailableSystems starts filtered to unselected, visible rows; the search box later
        /// replaces that filter. SelectedSystems shows rows with IsSelected true. Cancel closes
        /// through CancelButton, and OK through BtnOk_Click.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AvailableSystems = new System.Windows.Forms.ListBox();
            this.AvailableSystemsSource = new System.Windows.Forms.BindingSource(this.components);
            this.domainSystemsBrowserRepository = new DomainSystemsBrowserRepository();
            this.SelectedSystems = new System.Windows.Forms.ListBox();
            this.SelectedSystemsSource = new System.Windows.Forms.BindingSource(this.components);
            this.SearchImage = new System.Windows.Forms.PictureBox();
            this.labelAvailableHosts = new System.Windows.Forms.Label();
            this.labelSelectedHosts = new System.Windows.Forms.Label();
            this.discoveryStatusProgressBar = new System.Windows.Forms.ProgressBar();
            this.labelDiscoveryNotifier = new System.Windows.Forms.Label();
            this.BtnOk = new System.Windows.Forms.Button();
            this.labelDomainName = new System.Windows.Forms.Label();
            this.BtnAdd = new System.Windows.Forms.Button();
            this.SearchAvailableSystems = new Alvovio.Widgets.ConstrainedTextBox();
            this.BtnRemove = new System.Windows.Forms.Button();
            this.BtnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.AvailableSystemsSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.domainSystemsBrowserRepository)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SelectedSystemsSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SearchImage)).BeginInit();
            this.SuspendLayout();
            // 
            // AvailableSystems
            // 
            this.AvailableSystems.DataSource = this.AvailableSystemsSource;
            this.AvailableSystems.DisplayMember = "SystemName";
            this.AvailableSystems.FormattingEnabled = true;
            this.AvailableSystems.Location = new System.Drawing.Point(13, 79);
            this.AvailableSystems.Name = "AvailableSystems";
            this.AvailableSystems.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.AvailableSystems.Size = new System.Drawing.Size(171, 173);
            this.AvailableSystems.TabIndex = 0;
            this.AvailableSystems.DoubleClick += new System.EventHandler(this.AvailableSystems_DoubleClick);
            this.AvailableSystems.KeyDown += new System.Windows.Forms.KeyEventHandler(this.AvailableSystems_KeyDown);
            // 
            // AvailableSystemsSource
            // 
            this.AvailableSystemsSource.DataMember = "DomainSystems";
            this.AvailableSystemsSource.DataSource = this.domainSystemsBrowserRepository;
            this.AvailableSystemsSource.Filter = "IsSelected = false AND HideRow = false";
            // 
            // domainSystemsBrowserRepository
            // 
            this.domainSystemsBrowserRepository.DataSetName = "SystemBrowserRepository";
            this.domainSystemsBrowserRepository.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // SelectedSystems
            // 
            this.SelectedSystems.DataSource = this.SelectedSystemsSource;
            this.SelectedSystems.DisplayMember = "SystemName";
            this.SelectedSystems.FormattingEnabled = true;
            this.SelectedSystems.Location = new System.Drawing.Point(248, 53);
            this.SelectedSystems.Name = "SelectedSystems";
            this.SelectedSystems.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.SelectedSystems.Size = new System.Drawing.Size(172, 199);
            this.SelectedSystems.TabIndex = 1;
            this.SelectedSystems.DoubleClick += new System.EventHandler(this.SelectedSystems_DoubleClick);
            this.SelectedSystems.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SelectedSystems_KeyDown);
            // 
            // SelectedSystemsSource
            // 
            this.SelectedSystemsSource.DataMember = "DomainSystems";
            this.SelectedSystemsSource.DataSource = this.domainSystemsBrowserRepository;
            this.SelectedSystemsSource.Filter = "IsSelected = true";
            // 
            // SearchImage
            // 
            this.SearchImage.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.SearchImage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.SearchImage.Location = new System.Drawing.Point(13, 53);
            this.SearchImage.Name = "SearchImage";
            this.SearchImage.Size = new System.Drawing.Size(23, 21);
            this.SearchImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.SearchImage.TabIndex = 3;
            this.SearchImage.TabStop = false;
            // 
            // labelAvailableHosts
            // 
            this.labelAvailableHosts.Location = new System.Drawing.Point(9, 32);
            this.labelAvailableHosts.Name = "labelAvailableHosts";
            this.labelAvailableHosts.Size = new System.Drawing.Size(100, 13);
            this.labelAvailableHosts.TabIndex = 4;
            this.labelAvailableHosts.Text = "Available Systems:";
            // 
            // labelSelectedHosts
            // 
            this.labelSelectedHosts.Location = new System.Drawing.Point(245, 32);
            this.labelSelectedHosts.Name = "labelSelectedHosts";
            this.labelSelectedHosts.Size = new System.Drawing.Size(100, 13);
            this.labelSelectedHosts.TabIndex = 5;
            this.labelSelectedHosts.Text = "Selected Systems:";
            // 
            // discoveryStatusProgressBar
            // 
            this.discoveryStatusProgressBar.Location = new System.Drawing.Point(13, 274);
            this.discoveryStatusProgressBar.MarqueeAnimationSpeed = 30;
            this.discoveryStatusProgressBar.Name = "discoveryStatusProgressBar";
            this.discoveryStatusProgressBar.Size = new System.Drawing.Size(407, 14);
            this.discoveryStatusProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.discoveryStatusProgressBar.TabIndex = 12;
            // 
            // labelDiscoveryNotifier
            // 
            this.labelDiscoveryNotifier.Location = new System.Drawing.Point(9, 255);
            this.labelDiscoveryNotifier.Name = "labelDiscoveryNotifier";
            this.labelDiscoveryNotifier.Size = new System.Drawing.Size(328, 16);
            this.labelDiscoveryNotifier.TabIndex = 11;
            this.labelDiscoveryNotifier.Text = "Discovering systems …";
            // 
            // BtnOk
            // 
            this.BtnOk.Location = new System.Drawing.Point(256, 294);
            this.BtnOk.Name = "BtnOk";
            this.BtnOk.Size = new System.Drawing.Size(79, 23);
            this.BtnOk.TabIndex = 13;
            this.BtnOk.Text = "O&K";
            this.BtnOk.UseVisualStyleBackColor = true;
            this.BtnOk.Click += new System.EventHandler(this.BtnOk_Click);
            // 
            // labelDomainName
            // 
            this.labelDomainName.Location = new System.Drawing.Point(9, 9);
            this.labelDomainName.Name = "labelDomainName";
            this.labelDomainName.Size = new System.Drawing.Size(384, 12);
            this.labelDomainName.TabIndex = 15;
            this.labelDomainName.Text = "<place holder for domain name here>";
            // 
            // BtnAdd
            // 
            this.BtnAdd.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BtnAdd.Image = Alvovio.CCF.Controls.Properties.Resources.right_arrow;
            this.BtnAdd.Location = new System.Drawing.Point(203, 120);
            this.BtnAdd.Name = "BtnAdd";
            this.BtnAdd.Size = new System.Drawing.Size(25, 23);
            this.BtnAdd.TabIndex = 16;
            this.BtnAdd.UseVisualStyleBackColor = true;
            this.BtnAdd.Click += new System.EventHandler(this.BtnAdd_Click);
            // 
            // SearchAvailableSystems
            // 
            this.SearchAvailableSystems.BackColor = System.Drawing.SystemColors.Info;
            this.SearchAvailableSystems.Beep = true;
            this.SearchAvailableSystems.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.SearchAvailableSystems.IsOnlyASCIIAllowed = false;
            this.SearchAvailableSystems.Location = new System.Drawing.Point(35, 53);
            this.SearchAvailableSystems.Name = "SearchAvailableSystems";
            this.SearchAvailableSystems.RegularExpression = "^[a-zA-Z0-9][a-zA-Z0-9-\\._]*$";
            this.SearchAvailableSystems.Size = new System.Drawing.Size(149, 21);
            this.SearchAvailableSystems.TabIndex = 18;
            this.SearchAvailableSystems.TextChanged += new System.EventHandler(this.SearchAvailableSystems_TextChanged);
            // 
            // BtnRemove
            // 
            this.BtnRemove.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BtnRemove.Image = Alvovio.CCF.Controls.Properties.Resources.left_arrow;
            this.BtnRemove.Location = new System.Drawing.Point(203, 159);
            this.BtnRemove.Name = "BtnRemove";
            this.BtnRemove.Size = new System.Drawing.Size(25, 23);
            this.BtnRemove.TabIndex = 19;
            this.BtnRemove.UseVisualStyleBackColor = true;
            this.BtnRemove.Click += new System.EventHandler(this.BtnRemove_Click);
            // 
            // BtnCancel
            // 
            this.BtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.BtnCancel.Location = new System.Drawing.Point(341, 294);
            this.BtnCancel.Name = "BtnCancel";
            this.BtnCancel.Size = new System.Drawing.Size(79, 23);
            this.BtnCancel.TabIndex = 14;
            this.BtnCancel.Text = "&Cancel";
            this.BtnCancel.UseVisualStyleBackColor = true;
            // 
            // DomainSystemsBrowser
            // 
            this.AcceptButton = this.BtnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.BtnCancel;
            this.ClientSize = new System.Drawing.Size(432, 324);
            this.Controls.Add(this.BtnRemove);
            this.Controls.Add(this.SearchAvailableSystems);
            this.Controls.Add(this.BtnAdd);
            this.Controls.Add(this.labelDomainName);
            this.Controls.Add(this.BtnCancel);
            this.Controls.Add(this.BtnOk);
            this.Controls.Add(this.discoveryStatusProgressBar);
            this.Controls.Add(this.labelDiscoveryNotifier);
            this.Controls.Add(this.labelAvailableHosts);
            this.Controls.Add(this.labelSelectedHosts);
            this.Controls.Add(this.SearchImage);
            this.Controls.Add(this.SelectedSystems);
            this.Controls.Add(this.AvailableSystems);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DomainSystemsBrowser";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Select Systems";
            this.Load += new System.EventHandler(this.SystemBrowser_Load);
            ((System.ComponentModel.ISupportInitialize)(this.AvailableSystemsSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.domainSystemsBrowserRepository)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SelectedSystemsSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SearchImage)).EndInit();
            // Sorted once initialised: Mono refuses a sort while the binding source is still being initialised.
            this.AvailableSystemsSource.Sort = "SystemName ASC";
            this.SelectedSystemsSource.Sort = "SystemName ASC";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }

}
