/*
 * Collects the vCenter connection details for a wizard step and shares them with other steps
 * through two data sets. The constructor builds the controls, then adds row 0 to the static page
 * repository, which OnSetActive, OnWizardNext and both event handlers index. The check box enables
 * or disables the panel and records VMSelection. OnWizardNext then branches on the panel's enabled
 * state: it validates the four fields and copies them into row 0 of the VCenterConfig repository,
 * or it only clears VMSelection. vCenterDetailsUpdated is reset on each activation and set again
 * by any toggle or changed value.
 */
using System;
using System.Reflection;
using System.Data;
using FormContainer;
using CCCommonInterfaces;
using Alvovio.Widgets;
using System.Windows.Forms;

namespace Alvovio.VCSControl
{
    /// <summary>
    /// Wizard step that decides whether machines are picked by their display names in the vCenter
    /// inventory and, if so, collects the server, port and login into the shared VCenterConfig
    /// repository.
    /// </summary>
    public class UserInputPage : WizardPageStep
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label labelUserName;
        private System.Windows.Forms.Label labelPassword;
        private System.Windows.Forms.TextBox textUserName;
        private System.Windows.Forms.TextBox textPassword;
        private System.Windows.Forms.Label labelvCenterIP;
        private TextBox textBoxSpecifyCredential1;
        private ConstrainedTextBox textvCenterPort;
        private Label protLabel;
        private CheckBox vCenterCheck;
        private Panel panelvCenter;
        private TextBox hostSelectionNote;
        private ConstrainedTextBox textvCenterIP;

        /// <summary>
        /// Per instance, unlike the static repository, so a new page object runs the first-visit
        /// setup again.
        /// </summary>
        private bool isPageLoaded = false;
        /// <summary>
        /// These four hold the trimmed values from the last OnWizardNext that reached the panel
        /// branch.
        /// </summary>
        private string vCenterIp = "";
        private string vCenterPort = "";
        private string userName = "";
        private string password = "";

        /// <summary>
        /// Dispose(bool disposing) executes in two distinct scenarios.
        /// If disposing equals true, the method has been called directly
        /// or indirectly by a user's code. Managed and unmanaged resources
        /// can be disposed.
        /// If disposing equals false, the method has been called by the
        /// runtime from inside the finalizer and you should not reference
        /// other objects. Only unmanaged resources can be disposed.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The port Leave handler and the check box CheckedChanged handler are wired here, so both
        /// are attached before OnSetActive first sets Checked.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelUserName = new System.Windows.Forms.Label();
            this.labelPassword = new System.Windows.Forms.Label();
            this.textUserName = new System.Windows.Forms.TextBox();
            this.textPassword = new System.Windows.Forms.TextBox();
            this.textvCenterIP = new Alvovio.Widgets.ConstrainedTextBox();
            this.labelvCenterIP = new System.Windows.Forms.Label();
            this.textBoxSpecifyCredential1 = new System.Windows.Forms.TextBox();
            this.textvCenterPort = new Alvovio.Widgets.ConstrainedTextBox();
            this.protLabel = new System.Windows.Forms.Label();
            this.vCenterCheck = new System.Windows.Forms.CheckBox();
            this.panelvCenter = new System.Windows.Forms.Panel();
            this.hostSelectionNote = new System.Windows.Forms.TextBox();
            this.panelvCenter.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelUserName
            // 
            this.labelUserName.AutoSize = true;
            this.labelUserName.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelUserName.Location = new System.Drawing.Point(17, 124);
            this.labelUserName.Name = "labelUserName";
            this.labelUserName.Size = new System.Drawing.Size(63, 13);
            this.labelUserName.TabIndex = 3;
            this.labelUserName.Text = "User Name:";
            // 
            // labelPassword
            // 
            this.labelPassword.AutoSize = true;
            this.labelPassword.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelPassword.Location = new System.Drawing.Point(17, 150);
            this.labelPassword.Name = "labelPassword";
            this.labelPassword.Size = new System.Drawing.Size(57, 13);
            this.labelPassword.TabIndex = 4;
            this.labelPassword.Text = "Password:";
            // 
            // textUserName
            // 
            this.textUserName.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textUserName.Location = new System.Drawing.Point(164, 121);
            this.textUserName.Name = "textUserName";
            this.textUserName.Size = new System.Drawing.Size(273, 20);
            this.textUserName.TabIndex = 3;
            // 
            // textPassword
            // 
            this.textPassword.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textPassword.Location = new System.Drawing.Point(164, 147);
            this.textPassword.Name = "textPassword";
            this.textPassword.Size = new System.Drawing.Size(273, 20);
            this.textPassword.TabIndex = 4;
            this.textPassword.UseSystemPasswordChar = true;
            // 
            // textvCenterIP
            // 
            this.textvCenterIP.Beep = false;
            this.textvCenterIP.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textvCenterIP.IsOnlyASCIIAllowed = false;
            this.textvCenterIP.Location = new System.Drawing.Point(164, 69);
            this.textvCenterIP.Name = "textvCenterIP";
            this.textvCenterIP.RegularExpression = "^[a-zA-Z0-9][a-zA-Z0-9-\\\\._]*$";
            this.textvCenterIP.Size = new System.Drawing.Size(273, 20);
            this.textvCenterIP.TabIndex = 1;
            // 
            // labelvCenterIP
            // 
            this.labelvCenterIP.AutoSize = true;
            this.labelvCenterIP.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelvCenterIP.Location = new System.Drawing.Point(17, 72);
            this.labelvCenterIP.Name = "labelvCenterIP";
            this.labelvCenterIP.Size = new System.Drawing.Size(141, 13);
            this.labelvCenterIP.TabIndex = 7;
            this.labelvCenterIP.Text = "vCenter Server Name or IP:";
            // 
            // textBoxSpecifyCredential1
            // 
            this.textBoxSpecifyCredential1.AcceptsReturn = true;
            this.textBoxSpecifyCredential1.BackColor = System.Drawing.SystemColors.Control;
            this.textBoxSpecifyCredential1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxSpecifyCredential1.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.textBoxSpecifyCredential1.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxSpecifyCredential1.Location = new System.Drawing.Point(20, 14);
            this.textBoxSpecifyCredential1.Multiline = true;
            this.textBoxSpecifyCredential1.Name = "textBoxSpecifyCredential1";
            this.textBoxSpecifyCredential1.ReadOnly = true;
            this.textBoxSpecifyCredential1.ShortcutsEnabled = false;
            this.textBoxSpecifyCredential1.Size = new System.Drawing.Size(443, 41);
            this.textBoxSpecifyCredential1.TabIndex = 0;
            this.textBoxSpecifyCredential1.TabStop = false;
            this.textBoxSpecifyCredential1.Text = "Specify the vCenter Server name or IP address, the Web Service port, and the cred" +
    "entials of the user account that has privileges to enumerate the virtual machine" +
    "s visible in the vSphere Client.";
            // 
            // textvCenterPort
            // 
            this.textvCenterPort.Beep = false;
            this.textvCenterPort.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textvCenterPort.IsOnlyASCIIAllowed = false;
            this.textvCenterPort.Location = new System.Drawing.Point(164, 95);
            this.textvCenterPort.Name = "textvCenterPort";
            this.textvCenterPort.RegularExpression = "^[1-9][0-9]*$";
            this.textvCenterPort.Size = new System.Drawing.Size(273, 20);
            this.textvCenterPort.TabIndex = 2;
            this.textvCenterPort.Leave += new System.EventHandler(this.textvCenterPort_Leave);
            // 
            // protLabel
            // 
            this.protLabel.AutoSize = true;
            this.protLabel.Location = new System.Drawing.Point(17, 98);
            this.protLabel.Name = "protLabel";
            this.protLabel.Size = new System.Drawing.Size(122, 13);
            this.protLabel.TabIndex = 8;
            this.protLabel.Text = "Web Service Https Port:";
            // 
            // vCenterCheck
            // 
            this.vCenterCheck.AutoSize = true;
            this.vCenterCheck.Location = new System.Drawing.Point(3, 39);
            this.vCenterCheck.Name = "vCenterCheck";
            this.vCenterCheck.Size = new System.Drawing.Size(321, 17);
            this.vCenterCheck.TabIndex = 9;
            this.vCenterCheck.Text = "Use the virtual machine display names in the vCenter inventory";
            this.vCenterCheck.UseVisualStyleBackColor = true;
            this.vCenterCheck.CheckedChanged += new System.EventHandler(this.vCenterCheck_CheckedChanged);
            // 
            // panelvCenter
            // 
            this.panelvCenter.Controls.Add(this.protLabel);
            this.panelvCenter.Controls.Add(this.textvCenterPort);
            this.panelvCenter.Controls.Add(this.textvCenterIP);
            this.panelvCenter.Controls.Add(this.textBoxSpecifyCredential1);
            this.panelvCenter.Controls.Add(this.labelvCenterIP);
            this.panelvCenter.Controls.Add(this.textPassword);
            this.panelvCenter.Controls.Add(this.textUserName);
            this.panelvCenter.Controls.Add(this.labelPassword);
            this.panelvCenter.Controls.Add(this.labelUserName);
            this.panelvCenter.Location = new System.Drawing.Point(0, 64);
            this.panelvCenter.Name = "panelvCenter";
            this.panelvCenter.Size = new System.Drawing.Size(462, 191);
            this.panelvCenter.TabIndex = 10;
            // 
            // hostSelectionNote
            // 
            this.hostSelectionNote.AcceptsReturn = true;
            this.hostSelectionNote.BackColor = System.Drawing.SystemColors.Control;
            this.hostSelectionNote.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.hostSelectionNote.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.hostSelectionNote.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.hostSelectionNote.Location = new System.Drawing.Point(0, 3);
            this.hostSelectionNote.Multiline = true;
            this.hostSelectionNote.Name = "hostSelectionNote";
            this.hostSelectionNote.ReadOnly = true;
            this.hostSelectionNote.ShortcutsEnabled = false;
            this.hostSelectionNote.Size = new System.Drawing.Size(447, 36);
            this.hostSelectionNote.TabIndex = 11;
            this.hostSelectionNote.TabStop = false;
            this.hostSelectionNote.Text = "Check this option to specify systems using their display names in the vCenter in" +
    "ventory. To specify systems using their host names or IP addresses, clear this o" +
    "ption and click Next.";
            // 
            // UserInputPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.hostSelectionNote);
            this.Controls.Add(this.panelvCenter);
            this.Controls.Add(this.vCenterCheck);
            this.Name = "UserInputPage";
            this.Size = new System.Drawing.Size(462, 279);
            this.panelvCenter.ResumeLayout(false);
            this.panelvCenter.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Static, so every instance of this page reads and writes the same repository; row 0 of
        /// each table is the one the page uses.
        /// </summary>
        private static UserInputPageRepository pageRepository = new UserInputPageRepository();

        public UserInputPage()
        {
            InitializeComponent();
            // Must follow InitializeComponent and precede any activation. Because the repository
            // is static, each constructed page appends another row, and index 0 stays the first
            // row ever added.
            InitializeRepository();
        }

        private void InitializeRepository()
        {
            // Adds row 0 that OnSetActive and the port Leave handler read DefaultPort from; they
            // index [0] and rely on this row existing.
            pageRepository.PageCustomization.AddPageCustomizationRow("");

            // Creates row 0 of PageAttributes, which holds the VMSelection and
            // vCenterDetailsUpdated flags used across this page.
            pageRepository.PageAttributes.AddPageAttributesRow(false, true);
        }

        public override int GetDataRW(ref DataSet o_pdsStepDS)
        {
            o_pdsStepDS = pageRepository;
            // Hands out the same static instance every time, so a caller that edits it changes
            // what this page reads.
            return 0;
        }

        /// <summary>
        /// The first activation checks the box and sets VMSelection; later activations keep the
        /// user's choice.
        /// </summary>
        public override bool OnSetActive()
        {
            // A failure here, such as a missing row 0, is only logged, and base.OnSetActive still
            // runs.
            try
            {
                GetGuiContainer().UpdateStatus("");
                GetGuiContainer().UpdateProgressStatus("");
                if (isPageLoaded == false)
                {
                    // The box starts unchecked, so this fires vCenterCheck_CheckedChanged, which
                    // enables the panel and sets vCenterDetailsUpdated. The reset a few lines
                    // below therefore has to come after this line.
                    vCenterCheck.Checked = true;
                    pageRepository.PageAttributes[0].VMSelection = true;
                    isPageLoaded = true;
                }
                // Cleared on each entry so the flag only reflects changes made during this visit
                // to the page.
                pageRepository.PageAttributes[0].vCenterDetailsUpdated = false;
                // An empty port field is filled with the configured default; a port the user typed
                // is kept.
                if (textvCenterPort.Text.Length < 1)
                {
                    textvCenterPort.Text = pageRepository.PageCustomization[0].DefaultPort;
                }
            }
            catch (System.Exception e)
            {
                GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, e.Message);
            }
            return base.OnSetActive();
        }

        public override int OnWizardNext()
        {
            
            GetLogObject().LogFunctionEntry(System.Reflection.MethodBase.GetCurrentMethod().Name);
            // Any exception in this block is logged and the wizard still advances through the
            // final base call. This includes the case where the cast below gives null or
            // vCenterDetails has no row 0.
            try
            {
                // The panel's enabled state mirrors the check box, so this branch runs only when
                // inventory display names were chosen.
                if (panelvCenter.Enabled == true)
                {
                    vCenterIp = textvCenterIP.Text.Trim();
                    vCenterPort = textvCenterPort.Text.Trim();
                    userName = textUserName.Text.Trim();
                    // The password is not trimmed, so leading or trailing spaces stay part of it.
                    password = textPassword.Text;
                    // Rejects any empty field, and any user name that still contains a space after
                    // trimming, e.g. "a b" splits into 2 parts.
                    if (userName.Length == 0 || password.Length == 0 || vCenterIp.Length == 0 || vCenterPort.Length == 0 ||
                        userName.Split(' ').Length > 1)
                    {
                        GetGuiContainer().ShowMessage(null, Strings.Error_InvalidIPUsernamePassword, "",
                                    enumMSGFLAGS.MB_YESNO, enumMSGDEFAULTBTN.MB_DEFBUTTON2, enumMSGICON.MB_INFORMATION,
                                    "", null);
                        // Returning -1 keeps the wizard on this page; nothing is written to the
                        // repository.
                        return -1;
                    }

                    VCenterConfig VCenter = new VCenterConfig();
                    DataSet ds = null;
                    VCenterConfigRepository repository = null;
                    VCenter.GetDataRW(ref ds);
                    // The as cast yields null if GetDataRW returns a different DataSet type; the
                    // later index access then throws into the catch.
                    repository = ds as VCenterConfigRepository;
                    // Compares the new values with those stored earlier so later steps know
                    // whether to enumerate the machines again; String.Compare is case-sensitive,
                    // so "Host" and "host" count as a change.
                    if (String.Compare(vCenterIp, repository.vCenterDetails[0].vCenterIP) != 0
                        || String.Compare(userName, repository.vCenterDetails[0].Username) != 0
                        || String.Compare(password, repository.vCenterDetails[0].Password) != 0
                        || String.Compare(vCenterPort, repository.vCenterDetails[0].vCenterPort) != 0)
                    {
                        // Nothing in this method sets the flag back to false, so a toggle made
                        // earlier in the visit keeps it true even when the values match.
                        pageRepository.PageAttributes[0].vCenterDetailsUpdated = true;
                    }

                    // Cleared whenever vCenter details are saved.
                    repository.vCenterDetails[0].appControlServerIP = "";
                    // The values go into the repository returned by a new VCenterConfig. The
                    // page's own repository only receives the flags.
                    repository.vCenterDetails[0].vCenterIP = vCenterIp;
                    repository.vCenterDetails[0].vCenterPort = vCenterPort;
                    repository.vCenterDetails[0].Username = userName;
                    repository.vCenterDetails[0].Password = password;
                    pageRepository.PageAttributes[0].VMSelection = true;
                }
                else
                {
                    // With the panel disabled, the stored vCenter details are left as they were;
                    // only the selection flag changes.
                    pageRepository.PageAttributes[0].VMSelection = false;
                }
                // Called here and again in the return, so the base handler runs twice on success.
                base.OnWizardNext();
            }
            catch (System.Exception exc)
            {
                GetLogObject().LogFatalError(System.Reflection.MethodBase.GetCurrentMethod().Name, exc.Message);
            }
            GetLogObject().LogFunctionExit(System.Reflection.MethodBase.GetCurrentMethod().Name);
            return base.OnWizardNext();
        }

        /// <summary>
        /// Restores the default port when the user leaves the field empty.
        /// </summary>
        private void textvCenterPort_Leave(object sender, EventArgs e)
        {
            if (textvCenterPort.Text.Length == 0)
            {
                // This uses the same DefaultPort source as OnSetActive, so clearing the field and
                // tabbing away puts the default back immediately.
                textvCenterPort.Text = pageRepository.PageCustomization[0].DefaultPort;
            }
        }

        /// <summary>
        /// Any toggle marks the details as updated, even if it is switched back to its earlier
        /// state.
        /// </summary>
        private void vCenterCheck_CheckedChanged(object sender, EventArgs e)
        {
            // Both branches set vCenterDetailsUpdated; they differ only in the panel state and the
            // VMSelection value.
            if (vCenterCheck.Checked == true)
            {
                EnableVCenterControls();
                pageRepository.PageAttributes[0].vCenterDetailsUpdated = true;
                // VMSelection follows the box as soon as it changes, and OnWizardNext sets it
                // again from the panel state.
                pageRepository.PageAttributes[0].VMSelection = true;
            }
            else
            {
                DisableVCenterControls();
                pageRepository.PageAttributes[0].vCenterDetailsUpdated = true;
                pageRepository.PageAttributes[0].VMSelection = false;
            }
        }

        private void EnableVCenterControls()
        {
            // These two helpers are the only places that change the panel's Enabled value, and
            // OnWizardNext relies on it to know the check box state.
            panelvCenter.Enabled = true;
        }

        private void DisableVCenterControls()
        {
            panelvCenter.Enabled = false;
        }
    }
}
