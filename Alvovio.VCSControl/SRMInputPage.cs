/*
 * Collects an ApplicationHA console host name, user name and password on a wizard page, checks
 * them when the user moves forward, and writes them into the first SRMDetails row of the
 * repository that a new VCenterConfig returns. GetDataRW hands the wizard a single static
 * repository shared by all instances of this page. OnWizardNext returns -1 on invalid input.
 * Otherwise it defers to the base class's result.
 */
using System;
using System.Reflection;
using System.Data;
using FormContainer;
using CCCommonInterfaces;

namespace Alvovio.VCSControl
{
    public class SRMInputPage : WizardPageStep
    {
        /// <summary>
        /// Hold the values last read in OnWizardNext; the host and user are trimmed, the password
        /// is kept as typed.
        /// </summary>
        private string strAppHAConsoleIp = "";
        private string strAppHAConsoleUser = "";
        private string strAppHAConsolePassword = "";
        private System.ComponentModel.IContainer components;
        private Alvovio.Widgets.ConstrainedTextBox textBoxAppHAConsoleIP;
        private System.Windows.Forms.TextBox textBoxAppHAConsolePassword;
        private System.Windows.Forms.TextBox textBoxAppHAConsoleUser;
        private System.Windows.Forms.Label label1;

        /// <summary>
        /// Static, so every SRMInputPage instance exposes the same repository object through
        /// GetDataRW.
        /// </summary>
        private static UserInputPageRepository pageRepository = new UserInputPageRepository();

        public SRMInputPage()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Replaces the caller's reference with the shared repository and always reports 0.
        /// </summary>
        public override int GetDataRW(ref DataSet o_pdsStepDS)
        {
            o_pdsStepDS = pageRepository;
            return 0;
        }

        public override bool OnSetActive()
        {
            // The base result is passed through unchanged; the calls around it only log entry and
            // exit.
            bool bStatus = base.OnSetActive();
            GetLogObject().LogFunctionEntry(MethodBase.GetCurrentMethod().Name);
            GetLogObject().LogFunctionExit(MethodBase.GetCurrentMethod().Name);
            return bStatus;
        }

        public override int OnWizardNext()
        {

            GetLogObject().LogFunctionEntry(System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {

                strAppHAConsoleIp = textBoxAppHAConsoleIP.Text.Trim();
                strAppHAConsoleUser = textBoxAppHAConsoleUser.Text.Trim();
                // Not trimmed, so leading or trailing spaces stay part of the password.
                strAppHAConsolePassword = textBoxAppHAConsolePassword.Text;

                VCenterConfig VCenter = new VCenterConfig();
                DataSet ds = null;
                VCenterConfigRepository repository = null;
                // The values below go into whatever dataset this fresh VCenterConfig supplies, not
                // into this page's own repository.
                VCenter.GetDataRW(ref ds);
                repository = ds as VCenterConfigRepository;

                // Rejects any empty field and any user name with an inner space, e.g. "ad min"
                // splits into 2 parts; nothing is written before returning -1.
                if (strAppHAConsoleIp.Length == 0 || strAppHAConsoleUser.Length == 0 || strAppHAConsolePassword.Length == 0 || strAppHAConsoleUser.Split(' ').Length > 1)
                {
                    GetGuiContainer().ShowMessage(null, Strings.Error_InvalidSRMInput, "",
                                enumMSGFLAGS.MB_YESNO, enumMSGDEFAULTBTN.MB_DEFBUTTON2, enumMSGICON.MB_INFORMATION,
                                "", null);
                    return -1;
                }

                // Expects SRMDetails to have a row at index 0.
                repository.SRMDetails[0].AppHaConsoleUser = strAppHAConsoleUser;
                repository.SRMDetails[0].AppHaConsoleIP = strAppHAConsoleIp;
                repository.SRMDetails[0].AppHaConsolePassword = strAppHAConsolePassword;
            }
            catch (System.Exception exc)
            {
                // Exceptions are logged only, so control still reaches base.OnWizardNext below.
                GetLogObject().LogFatalError(System.Reflection.MethodBase.GetCurrentMethod().Name, exc.Message);
            }
            GetLogObject().LogFunctionExit(System.Reflection.MethodBase.GetCurrentMethod().Name);
            return base.OnWizardNext();

        }

        #region Component Designer generated code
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
            // Only a true disposing releases the designer components.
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
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.textBoxAppHAConsoleIP = new Alvovio.Widgets.ConstrainedTextBox();
            this.textBoxAppHAConsolePassword = new System.Windows.Forms.TextBox();
            this.textBoxAppHAConsoleUser = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label11 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label12 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label13 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label11
            // 
            label11.AutoSize = true;
            label11.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label11.Location = new System.Drawing.Point(46, 10);
            label11.Name = "labelAppControlServerIp";
            label11.Size = new System.Drawing.Size(149, 13);
            label11.TabIndex = 9;
            label11.Text = "ApplicationHA Console FQHN:";
            // 
            // label12
            // 
            label12.AutoSize = true;
            label12.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label12.Location = new System.Drawing.Point(138, 91);
            label12.Name = "labelAppControlPassword";
            label12.Size = new System.Drawing.Size(57, 13);
            label12.TabIndex = 13;
            label12.Text = "Password:";
            // 
            // label13
            // 
            label13.AutoSize = true;
            label13.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label13.Location = new System.Drawing.Point(133, 51);
            label13.Name = "labelAppControlUser";
            label13.Size = new System.Drawing.Size(63, 13);
            label13.TabIndex = 12;
            label13.Text = "User Name:";
            // 
            // textBoxAppHAConsoleIP
            // 
            this.textBoxAppHAConsoleIP.Beep = false;
            this.textBoxAppHAConsoleIP.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxAppHAConsoleIP.IsOnlyASCIIAllowed = false;
            this.textBoxAppHAConsoleIP.Location = new System.Drawing.Point(201, 7);
            this.textBoxAppHAConsoleIP.Name = "textBoxAppHAConsoleIP";
            this.textBoxAppHAConsoleIP.RegularExpression = "^[a-zA-Z0-9][a-zA-Z0-9-\\._]*$";
            this.textBoxAppHAConsoleIP.Size = new System.Drawing.Size(230, 20);
            this.textBoxAppHAConsoleIP.TabIndex = 1;
            // 
            // textBoxAppHAConsolePassword
            // 
            this.textBoxAppHAConsolePassword.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxAppHAConsolePassword.Location = new System.Drawing.Point(201, 88);
            this.textBoxAppHAConsolePassword.Name = "textBoxAppHAConsolePassword";
            this.textBoxAppHAConsolePassword.Size = new System.Drawing.Size(230, 20);
            this.textBoxAppHAConsolePassword.TabIndex = 3;
            this.textBoxAppHAConsolePassword.UseSystemPasswordChar = true;
            // 
            // textBoxAppHAConsoleUser
            // 
            this.textBoxAppHAConsoleUser.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxAppHAConsoleUser.Location = new System.Drawing.Point(201, 48);
            this.textBoxAppHAConsoleUser.Name = "textBoxAppHAConsoleUser";
            this.textBoxAppHAConsoleUser.Size = new System.Drawing.Size(230, 20);
            this.textBoxAppHAConsoleUser.TabIndex = 2;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(198, 30);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(119, 13);
            this.label1.TabIndex = 14;
            this.label1.Text = "(hostname.domain.com)";
            // 
            // SRMInputPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBoxAppHAConsolePassword);
            this.Controls.Add(this.textBoxAppHAConsoleUser);
            this.Controls.Add(label12);
            this.Controls.Add(label13);
            this.Controls.Add(this.textBoxAppHAConsoleIP);
            this.Controls.Add(label11);
            this.Name = "SRMInputPage";
            this.Size = new System.Drawing.Size(462, 319);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
