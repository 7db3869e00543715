namespace Alvovio.CCF.Controls
{
    partial class UserCredentialsControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserCredentialsControl));
            this.pmLabel = new System.Windows.Forms.Label();
            this.domainNameLabel = new System.Windows.Forms.Label();
            this.domainTypeLabel = new System.Windows.Forms.Label();
            this.passwordLabel = new System.Windows.Forms.Label();
            this.userNameLabel = new System.Windows.Forms.Label();
            this.useLoggedInUserCheckBox = new System.Windows.Forms.CheckBox();
            this.passwordTextBox = new System.Windows.Forms.TextBox();
            this.domainTypeComboBox = new System.Windows.Forms.ComboBox();
            this.domainNameTextBox = new Alvovio.Widgets.ConstrainedTextBox();
            this.userNameTextBox = new Alvovio.Widgets.ConstrainedTextBox();
            this.PMIPTextBox = new Alvovio.Widgets.ConstrainedTextBox();
            this.PMPortTextBox = new Alvovio.Widgets.ConstrainedTextBox();
            this.IPLabel = new System.Windows.Forms.Label();
            this.PortLabel = new System.Windows.Forms.Label();
            this.pmDetailsHeaderLabel = new System.Windows.Forms.Label();
            this.loginHeaderLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // pmLabel
            // 
            this.pmLabel.AutoSize = true;
            this.pmLabel.Location = new System.Drawing.Point(18, 57);
            this.pmLabel.Margin = new System.Windows.Forms.Padding(3, 7, 3, 0);
            this.pmLabel.Name = "pmLabel";
            this.pmLabel.Size = new System.Drawing.Size(73, 13);
            this.pmLabel.TabIndex = 0;
            this.pmLabel.Text = "Policy Master:";
            // 
            // domainNameLabel
            // 
            this.domainNameLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.domainNameLabel.AutoSize = true;
            this.domainNameLabel.Location = new System.Drawing.Point(18, 227);
            this.domainNameLabel.Margin = new System.Windows.Forms.Padding(3, 5, 3, 0);
            this.domainNameLabel.Name = "domainNameLabel";
            this.domainNameLabel.Size = new System.Drawing.Size(77, 13);
            this.domainNameLabel.TabIndex = 11;
            this.domainNameLabel.Text = "Domain Name:";
            // 
            // domainTypeLabel
            // 
            this.domainTypeLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.domainTypeLabel.AutoSize = true;
            this.domainTypeLabel.Location = new System.Drawing.Point(18, 200);
            this.domainTypeLabel.Margin = new System.Windows.Forms.Padding(3, 5, 3, 0);
            this.domainTypeLabel.Name = "domainTypeLabel";
            this.domainTypeLabel.Size = new System.Drawing.Size(73, 13);
            this.domainTypeLabel.TabIndex = 9;
            this.domainTypeLabel.Text = "Domain Type:";
            // 
            // passwordLabel
            // 
            this.passwordLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.passwordLabel.AutoSize = true;
            this.passwordLabel.Location = new System.Drawing.Point(18, 174);
            this.passwordLabel.Margin = new System.Windows.Forms.Padding(3, 5, 3, 0);
            this.passwordLabel.Name = "passwordLabel";
            this.passwordLabel.Size = new System.Drawing.Size(56, 13);
            this.passwordLabel.TabIndex = 7;
            this.passwordLabel.Text = "Password:";
            // 
            // userNameLabel
            // 
            this.userNameLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.userNameLabel.AutoSize = true;
            this.userNameLabel.Location = new System.Drawing.Point(18, 148);
            this.userNameLabel.Margin = new System.Windows.Forms.Padding(3, 5, 3, 0);
            this.userNameLabel.Name = "userNameLabel";
            this.userNameLabel.Size = new System.Drawing.Size(63, 13);
            this.userNameLabel.TabIndex = 5;
            this.userNameLabel.Text = "User Name:";
            // 
            // useLoggedInUserCheckBox
            // 
            this.useLoggedInUserCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.useLoggedInUserCheckBox.AutoSize = true;
            this.useLoggedInUserCheckBox.Location = new System.Drawing.Point(18, 122);
            this.useLoggedInUserCheckBox.Name = "useLoggedInUserCheckBox";
            this.useLoggedInUserCheckBox.Size = new System.Drawing.Size(176, 17);
            this.useLoggedInUserCheckBox.TabIndex = 4;
            this.useLoggedInUserCheckBox.Text = "Use Logged-on user credentials";
            this.useLoggedInUserCheckBox.UseVisualStyleBackColor = true;
            this.useLoggedInUserCheckBox.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
            // 
            // passwordTextBox
            // 
            this.passwordTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.passwordTextBox.Location = new System.Drawing.Point(136, 171);
            this.passwordTextBox.Name = "passwordTextBox";
            this.passwordTextBox.Size = new System.Drawing.Size(227, 20);
            this.passwordTextBox.TabIndex = 6;
            this.passwordTextBox.UseSystemPasswordChar = true;
            // 
            // domainTypeComboBox
            // 
            this.domainTypeComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.domainTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.domainTypeComboBox.FormattingEnabled = true;
            this.domainTypeComboBox.Location = new System.Drawing.Point(136, 197);
            this.domainTypeComboBox.Name = "domainTypeComboBox";
            this.domainTypeComboBox.Size = new System.Drawing.Size(227, 21);
            this.domainTypeComboBox.TabIndex = 7;
            this.domainTypeComboBox.SelectedValueChanged += new System.EventHandler(this.domainTypeComboBox_SelectedValueChanged);
            // 
            // domainNameTextBox
            // 
            this.domainNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.domainNameTextBox.Beep = false;
            this.domainNameTextBox.IsOnlyASCIIAllowed = false;
            this.domainNameTextBox.Location = new System.Drawing.Point(136, 224);
            this.domainNameTextBox.Name = "domainNameTextBox";
            this.domainNameTextBox.RegularExpression = "";
            this.domainNameTextBox.Size = new System.Drawing.Size(227, 20);
            this.domainNameTextBox.TabIndex = 8;
            // 
            // userNameTextBox
            // 
            this.userNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.userNameTextBox.Beep = false;
            this.userNameTextBox.IsOnlyASCIIAllowed = false;
            this.userNameTextBox.Location = new System.Drawing.Point(136, 145);
            this.userNameTextBox.Name = "userNameTextBox";
            this.userNameTextBox.RegularExpression = "";
            this.userNameTextBox.Size = new System.Drawing.Size(227, 20);
            this.userNameTextBox.TabIndex = 5;
            // 
            // PMIPTextBox
            // 
            this.PMIPTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.PMIPTextBox.Beep = true;
            this.PMIPTextBox.IsOnlyASCIIAllowed = false;
            this.PMIPTextBox.Location = new System.Drawing.Point(136, 54);
            this.PMIPTextBox.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.PMIPTextBox.Name = "PMIPTextBox";
            this.PMIPTextBox.RegularExpression = resources.GetString("PMIPTextBox.RegularExpression");
            this.PMIPTextBox.Size = new System.Drawing.Size(154, 20);
            this.PMIPTextBox.TabIndex = 0;
            // 
            // PMPortTextBox
            // 
            this.PMPortTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.PMPortTextBox.Beep = true;
            this.PMPortTextBox.IsOnlyASCIIAllowed = false;
            this.PMPortTextBox.Location = new System.Drawing.Point(296, 54);
            this.PMPortTextBox.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.PMPortTextBox.Name = "PMPortTextBox";
            this.PMPortTextBox.RegularExpression = "(^6[0-4][0-9]{0,3}$)|(^65([0-4][0-9]{2}|5[0-2][0-9]|53[0-5])$)|(^[1-5][0-9]{0,4}$)|(^[0-9]{1,4}$)";
            this.PMPortTextBox.Size = new System.Drawing.Size(67, 20);
            this.PMPortTextBox.TabIndex = 1;
            // 
            // IPLabel
            // 
            this.IPLabel.AutoSize = true;
            this.IPLabel.Location = new System.Drawing.Point(133, 36);
            this.IPLabel.Margin = new System.Windows.Forms.Padding(3, 7, 3, 0);
            this.IPLabel.Name = "IPLabel";
            this.IPLabel.Size = new System.Drawing.Size(61, 13);
            this.IPLabel.TabIndex = 17;
            this.IPLabel.Text = "IP Address:";
            // 
            // PortLabel
            // 
            this.PortLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.PortLabel.AutoSize = true;
            this.PortLabel.Location = new System.Drawing.Point(293, 36);
            this.PortLabel.Margin = new System.Windows.Forms.Padding(3, 5, 3, 0);
            this.PortLabel.Name = "PortLabel";
            this.PortLabel.Size = new System.Drawing.Size(29, 13);
            this.PortLabel.TabIndex = 19;
            this.PortLabel.Text = "Port:";
            // 
            // pmDetailsHeaderLabel
            // 
            this.pmDetailsHeaderLabel.AutoSize = true;
            this.pmDetailsHeaderLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pmDetailsHeaderLabel.Location = new System.Drawing.Point(-3, 15);
            this.pmDetailsHeaderLabel.Name = "pmDetailsHeaderLabel";
            this.pmDetailsHeaderLabel.Size = new System.Drawing.Size(128, 13);
            this.pmDetailsHeaderLabel.TabIndex = 24;
            this.pmDetailsHeaderLabel.Text = "Policy Master Details:";
            // 
            // loginHeaderLabel
            // 
            this.loginHeaderLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.loginHeaderLabel.AutoSize = true;
            this.loginHeaderLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.loginHeaderLabel.Location = new System.Drawing.Point(-3, 95);
            this.loginHeaderLabel.Name = "loginHeaderLabel";
            this.loginHeaderLabel.Size = new System.Drawing.Size(111, 13);
            this.loginHeaderLabel.TabIndex = 25;
            this.loginHeaderLabel.Text = "Login Information:";
            // 
            // UserCredentialsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.loginHeaderLabel);
            this.Controls.Add(this.PMIPTextBox);
            this.Controls.Add(this.pmLabel);
            this.Controls.Add(this.useLoggedInUserCheckBox);
            this.Controls.Add(this.IPLabel);
            this.Controls.Add(this.pmDetailsHeaderLabel);
            this.Controls.Add(this.domainNameTextBox);
            this.Controls.Add(this.domainNameLabel);
            this.Controls.Add(this.PMPortTextBox);
            this.Controls.Add(this.domainTypeComboBox);
            this.Controls.Add(this.userNameTextBox);
            this.Controls.Add(this.PortLabel);
            this.Controls.Add(this.domainTypeLabel);
            this.Controls.Add(this.passwordTextBox);
            this.Controls.Add(this.passwordLabel);
            this.Controls.Add(this.userNameLabel);
            this.Name = "UserCredentialsControl";
            this.Size = new System.Drawing.Size(385, 257);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label pmLabel;
        private System.Windows.Forms.Label domainNameLabel;
        private System.Windows.Forms.Label domainTypeLabel;
        private System.Windows.Forms.Label passwordLabel;
        private System.Windows.Forms.Label userNameLabel;
        public System.Windows.Forms.TextBox passwordTextBox;
        public System.Windows.Forms.ComboBox domainTypeComboBox;
        public Alvovio.Widgets.ConstrainedTextBox PMPortTextBox;
        public Alvovio.Widgets.ConstrainedTextBox PMIPTextBox;
        public Alvovio.Widgets.ConstrainedTextBox userNameTextBox;
        public Alvovio.Widgets.ConstrainedTextBox domainNameTextBox;
        private System.Windows.Forms.Label IPLabel;
        private System.Windows.Forms.Label PortLabel;
        private System.Windows.Forms.Label pmDetailsHeaderLabel;
        public System.Windows.Forms.Label loginHeaderLabel;
        public System.Windows.Forms.CheckBox useLoggedInUserCheckBox;
    }
}
