/*
 * Wizard page that collects the console's own IPv4 address, chosen from the machine's adapters,
 * along with the vCenter host, port, user name and password, and checks them before the wizard
 * moves on. OnSetActive reads the install mode from the repository that a new VCenterConfig
 * returns through GetDataRW. It hides the address picker in uninstall mode, fills the address list
 * once per page, and puts in the default port. OnWizardNext refuses empty fields. In uninstall
 * mode it can instead skip registration. Otherwise it compares the entries with the cached
 * vCenterDetails row, raises vCenterDetailsUpdated on any difference, and stores the new values
 * there.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Management;
using System.Reflection;
using FormContainer;
using CCCommonInterfaces;
using Alvovio.Installer.Common;
using LogFrmWork;
namespace Alvovio.VCSControl
{
    public class AppControlServerInputPage : FormContainer.WizardPageStep
    {

#region Local Variables
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TextBox textBoxSpecifyCredential2;
        /// <summary>
        /// Static, so every instance of the page shares it. Each constructor appends rows through
        /// InitializeRepository, but the code reads only row 0, so the first instance's rows are
        /// the ones used.
        /// </summary>
        private static UserInputPageRepository pageRepository = new UserInputPageRepository();
        private System.Windows.Forms.Label labelUserName;
        private System.Windows.Forms.Label labelPassword;
        private System.Windows.Forms.TextBox textUserName;
        private System.Windows.Forms.TextBox textPassword;
        private Alvovio.Widgets.ConstrainedTextBox textvCenterIP;
        private System.Windows.Forms.Label labelvCenterIP;
        private Alvovio.Widgets.ConstrainedTextBox textvCenterPort;
        private System.Windows.Forms.ComboBox comboLocalIpList;
        private System.Windows.Forms.Label labelAppControlServerIp;
        /// <summary>
        /// Stays false until LoadAppContrlServerIp finishes, so the adapter list is filled once per
        /// instance no matter how often the page is activated.
        /// </summary>
        private bool IsAppControlIpListLoaded;
        private string appControlServerIp = "";
        private string vCenterIp = "";
        private string vCenterPort = "";
        /// <summary>
        /// These hold the trimmed text captured in OnWizardNext; the password is kept exactly as
        /// typed, without trimming.
        /// </summary>
        private string userName = "";
        private string password = "";
        private System.Windows.Forms.Label portLabel;
        private Label label1;
#endregion

#region DotNet generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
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
            this.textBoxSpecifyCredential2 = new System.Windows.Forms.TextBox();
            this.labelUserName = new System.Windows.Forms.Label();
            this.labelPassword = new System.Windows.Forms.Label();
            this.textUserName = new System.Windows.Forms.TextBox();
            this.textPassword = new System.Windows.Forms.TextBox();
            this.textvCenterIP = new Alvovio.Widgets.ConstrainedTextBox();
            this.labelvCenterIP = new System.Windows.Forms.Label();
            this.textvCenterPort = new Alvovio.Widgets.ConstrainedTextBox();
            this.comboLocalIpList = new System.Windows.Forms.ComboBox();
            this.labelAppControlServerIp = new System.Windows.Forms.Label();
            this.portLabel = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // textBoxSpecifyCredential2
            // 
            this.textBoxSpecifyCredential2.AcceptsReturn = true;
            this.textBoxSpecifyCredential2.BackColor = System.Drawing.SystemColors.Control;
            this.textBoxSpecifyCredential2.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxSpecifyCredential2.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.textBoxSpecifyCredential2.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxSpecifyCredential2.Location = new System.Drawing.Point(6, 26);
            this.textBoxSpecifyCredential2.Multiline = true;
            this.textBoxSpecifyCredential2.Name = "textBoxSpecifyCredential2";
            this.textBoxSpecifyCredential2.ReadOnly = true;
            this.textBoxSpecifyCredential2.ShortcutsEnabled = false;
            this.textBoxSpecifyCredential2.Size = new System.Drawing.Size(443, 51);
            this.textBoxSpecifyCredential2.TabIndex = 0;
            this.textBoxSpecifyCredential2.TabStop = false;
            this.textBoxSpecifyCredential2.Text = "Specify the credentials of the vCenter Server user account that has privileges to" +
                " extend the vSphere Client.";
            // 
            // labelUserName
            // 
            this.labelUserName.AutoSize = true;
            this.labelUserName.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelUserName.Location = new System.Drawing.Point(8, 158);
            this.labelUserName.Name = "labelUserName";
            this.labelUserName.Size = new System.Drawing.Size(63, 13);
            this.labelUserName.TabIndex = 3;
            this.labelUserName.Text = "User Name:";
            // 
            // labelPassword
            // 
            this.labelPassword.AutoSize = true;
            this.labelPassword.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelPassword.Location = new System.Drawing.Point(8, 184);
            this.labelPassword.Name = "labelPassword";
            this.labelPassword.Size = new System.Drawing.Size(57, 13);
            this.labelPassword.TabIndex = 4;
            this.labelPassword.Text = "Password:";
            // 
            // textUserName
            // 
            this.textUserName.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textUserName.Location = new System.Drawing.Point(152, 155);
            this.textUserName.Name = "textUserName";
            this.textUserName.Size = new System.Drawing.Size(281, 20);
            this.textUserName.TabIndex = 4;
            // 
            // textPassword
            // 
            this.textPassword.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textPassword.Location = new System.Drawing.Point(152, 181);
            this.textPassword.Name = "textPassword";
            this.textPassword.Size = new System.Drawing.Size(281, 20);
            this.textPassword.TabIndex = 5;
            this.textPassword.UseSystemPasswordChar = true;
            // 
            // textvCenterIP
            // 
            this.textvCenterIP.Beep = false;
            this.textvCenterIP.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textvCenterIP.IsOnlyASCIIAllowed = false;
            this.textvCenterIP.Location = new System.Drawing.Point(152, 87);
            this.textvCenterIP.Name = "textvCenterIP";
            this.textvCenterIP.RegularExpression = "^[a-zA-Z0-9][a-zA-Z0-9-\\._]*$";
            this.textvCenterIP.Size = new System.Drawing.Size(281, 20);
            this.textvCenterIP.TabIndex = 2;
            // 
            // labelvCenterIP
            // 
            this.labelvCenterIP.AutoSize = true;
            this.labelvCenterIP.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelvCenterIP.Location = new System.Drawing.Point(8, 90);
            this.labelvCenterIP.Name = "labelvCenterIP";
            this.labelvCenterIP.Size = new System.Drawing.Size(142, 13);
            this.labelvCenterIP.TabIndex = 7;
            this.labelvCenterIP.Text = "vCenter Server FQHN or IP:";
            // 
            // textvCenterPort
            // 
            this.textvCenterPort.Beep = false;
            this.textvCenterPort.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textvCenterPort.IsOnlyASCIIAllowed = false;
            this.textvCenterPort.Location = new System.Drawing.Point(152, 129);
            this.textvCenterPort.Name = "textvCenterPort";
            this.textvCenterPort.RegularExpression = "^[1-9][0-9]*$";
            this.textvCenterPort.Size = new System.Drawing.Size(281, 20);
            this.textvCenterPort.TabIndex = 3;
            this.textvCenterPort.Leave += new System.EventHandler(this.textvCenterPort_Leave);
            // 
            // comboLocalIpList
            // 
            this.comboLocalIpList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboLocalIpList.FormattingEnabled = true;
            this.comboLocalIpList.Location = new System.Drawing.Point(152, 60);
            this.comboLocalIpList.MaxDropDownItems = 20;
            this.comboLocalIpList.Name = "comboLocalIpList";
            this.comboLocalIpList.Size = new System.Drawing.Size(281, 21);
            this.comboLocalIpList.TabIndex = 1;
            // 
            // labelAppControlServerIp
            // 
            this.labelAppControlServerIp.AutoSize = true;
            this.labelAppControlServerIp.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelAppControlServerIp.Location = new System.Drawing.Point(8, 63);
            this.labelAppControlServerIp.Name = "labelAppControlServerIp";
            this.labelAppControlServerIp.Size = new System.Drawing.Size(131, 13);
            this.labelAppControlServerIp.TabIndex = 9;
            this.labelAppControlServerIp.Text = "ApplicationHA Console IP:";
            // 
            // portLabel
            // 
            this.portLabel.AutoSize = true;
            this.portLabel.Location = new System.Drawing.Point(8, 132);
            this.portLabel.Name = "portLabel";
            this.portLabel.Size = new System.Drawing.Size(119, 13);
            this.portLabel.TabIndex = 10;
            this.portLabel.Text = "WebService Https Port:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(149, 110);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(119, 13);
            this.label1.TabIndex = 15;
            this.label1.Text = "(hostname.domain.com)";
            // 
            // AppControlServerInputPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.portLabel);
            this.Controls.Add(this.labelAppControlServerIp);
            this.Controls.Add(this.comboLocalIpList);
            this.Controls.Add(this.textvCenterPort);
            this.Controls.Add(this.textvCenterIP);
            this.Controls.Add(this.labelvCenterIP);
            this.Controls.Add(this.textPassword);
            this.Controls.Add(this.textUserName);
            this.Controls.Add(this.labelPassword);
            this.Controls.Add(this.labelUserName);
            this.Controls.Add(this.textBoxSpecifyCredential2);
            this.Name = "AppControlServerInputPage";
            this.Size = new System.Drawing.Size(462, 319);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #endregion

        #region Functions

        /// <summary>
        /// constructor
        /// </summary>
        public AppControlServerInputPage()
        {
            InitializeComponent();
            InitializeRepository();
        }

        /// <summary>
        /// collecting the values from the designer controls into the page repository.
        /// </summary>
        private void InitializeRepository()
        {
            // Creates customization row 0, which supplies DefaultPort to OnSetActive and to the
            // port box's Leave handler.
            pageRepository.PageCustomization.AddPageCustomizationRow("");
            // Creates attributes row 0, whose vCenterDetailsUpdated flag OnSetActive clears and
            // OnWizardNext may raise.
            pageRepository.PageAttributes.AddPageAttributesRow(false, true);
        }

        public override int GetDataRW(ref DataSet o_pdsStepDS)
        {
            // Hands out the shared static repository itself rather than a separate DataSet, and
            // always reports 0.
            o_pdsStepDS = pageRepository;
            return 0;
        }

        public override bool OnSetActive()
        {
            // The base result is returned even when the try block below throws, because any
            // exception is only logged.
            bool retStatus = base.OnSetActive();
            try
            {
                VCenterConfig oVCenterConfig = new VCenterConfig();
                DataSet oDataInfraRepository = null;
                VCenterConfigRepository VCRepository = null;
                oVCenterConfig.GetDataRW(ref oDataInfraRepository);
                // With the 'as' cast, any other DataSet type gives null, and the next line then
                // throws into the catch below.
                VCRepository = oDataInfraRepository as VCenterConfigRepository;
                //uninstall mode
                if(VCRepository.InstallMode[0].Mode == (int)INSTALL_MODE.INSTALL_DELETE_PLUGIN)
                {
                    base.GetGuiContainer().UpdateStatus(Strings.Info_UnregisteringPlugin);
                    // In uninstall mode the address picker is disabled and hidden, but it is still
                    // filled and selected below.
                    this.labelAppControlServerIp.Enabled = false;
                    this.comboLocalIpList.Enabled = false;

                    this.labelAppControlServerIp.Visible = false;
                    this.comboLocalIpList.Visible = false;
                }
                else
                {
                    base.GetGuiContainer().UpdateStatus(Strings.Info_RegisteringPlugin);                    
                }

                base.GetGuiContainer().UpdateProgressStatus("");
                // Cleared on every activation; only OnWizardNext sets it again, and only when the
                // entered details differ from the cached ones.
                pageRepository.PageAttributes[0].vCenterDetailsUpdated = false;

                LoadAppContrlServerIp();

                // The default is used only for an empty box, so a port the user typed survives
                // leaving and re-entering the page.
                if (this.textvCenterPort.Text.Length < 1)
                {
                    this.textvCenterPort.Text = pageRepository.PageCustomization[0].DefaultPort;
                }
            }
            catch (Exception exp)
            {
                base.GetLogObject().LogError(MethodInfo.GetCurrentMethod().Name, exp.Message);
            }

            return retStatus;
        }

        public override Int32 OnWizardNext()
        {
            base.GetLogObject().LogFunctionEntry(MethodInfo.GetCurrentMethod().Name);

            try
            {                
                // No address chosen (none listed) reads as empty, which the check below refuses.
                this.appControlServerIp = Convert.ToString(this.comboLocalIpList.SelectedItem);
                this.vCenterIp = this.textvCenterIP.Text.Trim();
                this.vCenterPort = this.textvCenterPort.Text.Trim();
                this.userName = this.textUserName.Text.Trim();
                this.password = this.textPassword.Text;

                VCenterConfig oVCenterConfig = new VCenterConfig();

                DataSet oDataInfraRepository = null;
                oVCenterConfig.GetDataRW(ref oDataInfraRepository);
                VCenterConfigRepository VCRepository = oDataInfraRepository as VCenterConfigRepository;

                // Reset on every Next; only the accepted uninstall warning below sets it to true.
                VCRepository.SkipPluginRegistration[0].Skip = false;

                // Any empty field, or a user name containing a space, leads here; for example,
                // "admin user" splits into 2 parts and is rejected. Whitespace-only text is also
                // rejected here because it was trimmed to empty above.
                if (this.appControlServerIp.Length == 0 || this.userName.Length == 0 || this.password.Length == 0 || this.vCenterIp.Length == 0
                    || this.vCenterPort.Length == 0 || this.userName.Split(' ').Length > 1)
                {
                    //display info messgae in UI
                    if (VCRepository.InstallMode[0].Mode != (int)INSTALL_MODE.INSTALL_DELETE_PLUGIN)
                    {
                        base.GetGuiContainer().ShowMessage(null, Strings.Error_InvalidIPUsernamePassword, "",
                                CCCommonInterfaces.enumMSGFLAGS.MB_OK, CCCommonInterfaces.enumMSGDEFAULTBTN.MB_DEFBUTTON1,
                                CCCommonInterfaces.enumMSGICON.MB_ICONERROR, "", null);

                        // Returns without calling base.OnWizardNext, so nothing is cached.
                        return -1;
                    }                    
                    //else uninstall mode display warning msg
                    else if(base.GetGuiContainer().ShowMessage(null, Strings.Warn_Uninstall_EmptyVcenterDetails, "",
                                CCCommonInterfaces.enumMSGFLAGS.MB_OKCANCEL, CCCommonInterfaces.enumMSGDEFAULTBTN.MB_DEFBUTTON1,
                                CCCommonInterfaces.enumMSGICON.MB_ICONWARNING, "", null) == CCCommonInterfaces.enumMSGResults.MB_IDCANCEL)
                    {
                        // Cancel on the uninstall warning also returns -1 and skips
                        // base.OnWizardNext.
                        return -1;
                    }

                    // The user accepted going ahead without vCenter details, so the connection is
                    // marked as successful, registration is flagged to be skipped, and the details
                    // count as unchanged.
                    VCRepository.vCenterInventory[0].IsConnectSuccess = true;
                    VCRepository.SkipPluginRegistration[0].Skip = true;
                    pageRepository.PageAttributes[0].vCenterDetailsUpdated = false;
                }
                else
                {
                    // The five comparisons below use String.Compare, which is case-sensitive. A
                    // user name differing only in case therefore counts as a change and resets
                    // IsConnectSuccess.
                    base.GetGuiContainer().UpdateProgressStatus(Strings.Info_ConnectingvCenter);

                    //check whether vsphere details have changed.
                    if (String.Compare(vCenterIp, VCRepository.vCenterDetails[0].vCenterIP) != 0
                       || String.Compare(this.userName, VCRepository.vCenterDetails[0].Username) != 0
                        || String.Compare(this.password, VCRepository.vCenterDetails[0].Password) != 0
                        || String.Compare(vCenterPort, VCRepository.vCenterDetails[0].vCenterPort) != 0
                        )
                    {
                        pageRepository.PageAttributes[0].vCenterDetailsUpdated = true;
                        VCRepository.vCenterInventory[0].IsConnectSuccess = false;
                    }

                    //cache vSphere details                 
                    VCRepository.vCenterDetails[0].appControlServerIP = appControlServerIp;
                    // All values are stored whether or not they changed, so the next Next compares
                    // against what was just entered.
                    VCRepository.vCenterDetails[0].vCenterIP = this.vCenterIp;
                    VCRepository.vCenterDetails[0].vCenterPort = this.vCenterPort;
                    VCRepository.vCenterDetails[0].Username = this.userName;                
                    VCRepository.vCenterDetails[0].Password = this.password;  
                }
            }
            catch (Exception exp)
            {
                // A failure is logged, and the method still falls through to base.OnWizardNext
                // instead of returning -1.
                base.GetLogObject().LogFatalError(MethodInfo.GetCurrentMethod().Name, exp.Message);
            }

            base.GetLogObject().LogFunctionExit(MethodInfo.GetCurrentMethod().Name);

            return base.OnWizardNext();
        }       
       
        private void LoadAppContrlServerIp()
        {
            if (this.IsAppControlIpListLoaded == false)
            {
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(
              "SELECT * FROM Win32_NetworkAdapterConfiguration WHERE IPEnabled = 'TRUE'");
                                
                ManagementObjectCollection associatedObject = null;
                try
                {
                    // Only NotImplementedException is handled here. Any other exception reaches
                    // OnSetActive's catch with the loaded flag still false, so the next activation
                    // runs the query again.
                    associatedObject = searcher.Get();
                }
                catch (NotImplementedException)
                {
                    // No WMI here (Mono): the IPv4 addresses of the adapters that are up, as the
                    // query answers them on Windows.
                    foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
                        if (adapter.OperationalStatus == OperationalStatus.Up && adapter.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                            foreach (UnicastIPAddressInformation address in adapter.GetIPProperties().UnicastAddresses)
                                if (address.Address.AddressFamily == AddressFamily.InterNetwork)
                                    this.comboLocalIpList.Items.Add(address.Address.ToString());
                }
                string[] addresses;
                // When the fallback has run, associatedObject is null, and the empty array makes
                // this loop do nothing.
                foreach (ManagementObject Mob in (System.Collections.IEnumerable)associatedObject ?? new ManagementObject[0])
                {
                    // IPAddress is a string array holding every address bound to the adapter, IPv4
                    // and IPv6 alike.
                    addresses = (string[])Mob["IPAddress"];
                    foreach (string ipaddress in addresses)
                    {
                        //filter-out ipv6 entries
                        if (-1 == ipaddress.IndexOf(':'))
                        {
                            this.comboLocalIpList.Items.Add(ipaddress);
                        }
                    }
                }
                if (associatedObject != null)
                    associatedObject.Dispose();
                searcher.Dispose();

                // Selecting the first address lets OnWizardNext read it without user action; an
                // empty list leaves the selection empty, and Next then refuses.
                if (this.comboLocalIpList.Items.Count > 0)
                {
                    this.comboLocalIpList.SelectedIndex = 0;
                }

                // Set only after a full pass, so a failure earlier in the method leaves the list
                // to be loaded again.
                this.IsAppControlIpListLoaded = true;
            }
        }

        /// <summary>
        /// check for empty app ctrl port and update it with default value
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textvCenterPort_Leave(object sender, EventArgs e)
        {
            // Only a completely empty box is refilled; "  " is kept here, but OnWizardNext later
            // trims it to empty and rejects it.
            if (this.textvCenterPort.Text.Length == 0)
            {
                this.textvCenterPort.Text = pageRepository.PageCustomization[0].DefaultPort;
            }
        }
        #endregion

    }
}
