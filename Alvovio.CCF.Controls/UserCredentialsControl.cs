using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Alvovio.CCF.Controls
{
    public partial class UserCredentialsControl : UserControl
    {

        public UserCredentialsControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the CheckBox state indicating whether, logged in user has to be used.
        /// </summary>
        [Category("User Information"), Description("Gets or sets the CheckBox state indicating whether, logged in user has to be used.")]
        public bool IsLoggedInUser
        {
            get
            {
                return useLoggedInUserCheckBox.Checked;
            }

            set
            {
                // CheckedChanged does not fire when the value is unchanged. This explicit call
                // refills the fields even when the box was already checked.
                useLoggedInUserCheckBox.Checked = value;
                if (useLoggedInUserCheckBox.Checked)
                    PopulateLoggedOnUserDetails();
            }
        }


        /// <summary>
        /// Gets or sets the user name in the control.
        /// </summary>
        [Category("User Information"), Description("Gets or sets the user name in the control.")]
        public string UserName
        {
            get
            {
                return userNameTextBox.Text;
            }

            set
            {
                // Writes to this, Password, DomainType and DomainName are dropped while the
                // logged-on box is checked, so the system-filled values stay.
                if (IsLoggedInUser == false)    //not-loggedin-user case
                    userNameTextBox.Text = value;
            }
        }


        /// <summary>
        /// Gets or sets the password in the control.
        /// </summary>
        [Category("User Information"), Description("Gets or sets the password in the control.")]
        public string Password
        {
            get
            {
                return passwordTextBox.Text;

            }

            set
            {
                if (IsLoggedInUser == false)	//not-loggedin-user case
                    passwordTextBox.Text = value;
            }
        }


        /// <summary>
        /// Gets or sets the domain type in the control.
        /// </summary>
        [Category("User Information"), Description("Gets or sets the domain type in the control.")]
        public string DomainType
        {
            get
            {
                // This yields null when nothing is selected or the value is not a string.
                return domainTypeComboBox.SelectedValue as string;

            }

            set
            {
                if (IsLoggedInUser == false) //not-loggedin-user case
                {
                    // An unknown name leaves the selection as it was. The domain name is still
                    // refilled below from the current selection.
                    int itemIndex = domainTypeComboBox.FindStringExact(value);
                    if (itemIndex >= 0)
                    {
                        domainTypeComboBox.SelectedIndex = itemIndex;
                    }

                    // This overwrites any domain name set earlier, so set DomainName after
                    // DomainType.
                    PopulateDomainName();
                }

            }
        }


        /// <summary>
        /// This list reaches the combo box only when DefaultDomainTypes is assigned. The
        /// initializer alone does not bind it.
        /// </summary>
        string[] defaultDomainTypes = { DomainTypes.unixpwd, DomainTypes.nt, DomainTypes.nis, DomainTypes.nisplus, DomainTypes.vx, DomainTypes.ldap, DomainTypes.pam };
        /// <summary>
        /// Gets or sets the default domain type to be displayed to the user for selection.
        /// </summary>
        [Category("User Information"), Description("Gets or sets the default domain type to be displayed to the user for selection.")]
        public string[] DefaultDomainTypes
        {
            get
            {
                return defaultDomainTypes;
            }

            set
            {
                // An array containing any empty string is rejected as a whole, and the current
                // list is kept.
                if (value != null)
                    foreach (string dominType in value)
                        if (dominType.Equals(""))
                            return;
                if (value != null && value.Length > 0)
                {
                    defaultDomainTypes = new string[value.Length];
                    // The field holds the caller's array itself, not a copy.
                    defaultDomainTypes = value;
                    domainTypeComboBox.DataSource = defaultDomainTypes;
                }
            }
        }


        /// <summary>
        /// Gets or sets the domain name in the control.
        /// </summary>
        [Category("User Information"), Description("Gets or sets the domain name in the control.")]
        public string DomainName
        {
            get
            {
                return domainNameTextBox.Text;

            }

            set
            {
                if (IsLoggedInUser == false) //not-loggedin-user case
                    domainNameTextBox.Text = value;
            }
        }


        /// <summary>
        /// Gets the PM's IP Address user has entered or sets the default IP Address to be shown to the user.
        /// </summary>
        [Category("User Information"), Description("Gets the PM's IP Address user has entered or sets the default IP Address to be shown to the user.")]
        public string PMIP
        {
            get
            {
                return PMIPTextBox.Text;

            }

            set
            {
                PMIPTextBox.Text = value;
            }
        }


        /// <summary>
        /// Gets the PM's Port user has entered or sets the default Port to be shown to the user.
        /// </summary>
        [Category("User Information"), Description("Gets the PM's Port user has entered or sets the default Port to be shown to the user.")]
        public int PMPort
        {
            get
            {
                // Empty or non-numeric text yields -1, and the setter treats -1 as "leave
                // unchanged".
                int port;
                if (PMPortTextBox.TextLength != 0 && int.TryParse(PMPortTextBox.Text, out port))
                    return port;

                return -1;
            }

            set
            {
                // Assigning -1 keeps whatever port text is already shown rather than clearing it.
                if (value == -1)
                    return;

                PMPortTextBox.Text = value.ToString();

            }

        }

        /// <summary>
        /// Loads the logged-in user's information from system.
        /// </summary>
        private void PopulateLoggedOnUserDetails()
        {
            // The login comes from the Windows session. The password is blanked and each field is
            // disabled.
            userNameTextBox.Text = Environment.UserName;
            userNameTextBox.Enabled = false;

            passwordTextBox.Text = "";
            passwordTextBox.Enabled = false;

            // Changing the index runs PopulateDomainName, which re-enables the domain name box.
            // The text and the disable must therefore come after this line.
            domainTypeComboBox.SelectedIndex = domainTypeComboBox.FindStringExact(UserCredentialsControl.DomainTypes.nt);
            domainTypeComboBox.Enabled = false;
            domainNameTextBox.Text = Environment.UserDomainName;

            domainNameTextBox.Enabled = false;

        }


        /// <summary>
        /// Enables all the controls other than CheckBox.
        /// </summary>
        private void EnableFields()
        {
            userNameTextBox.Enabled = true;
            passwordTextBox.Enabled = true;
            domainTypeComboBox.Enabled = true;
            domainNameTextBox.Enabled = true;
        }


        /// <summary>
        /// To check whether the Cedential checkbox is checked or not.
        /// </summary>
        /// <param name="sender">object that raised this event.</param>
        /// <param name="e">Event Arguments.</param>
        private void checkBox_CheckedChanged(object sender, EventArgs e)
        {
            // Unchecking only re-enables the fields; the logged-on values stay in them for
            // editing.
            if (useLoggedInUserCheckBox.Checked == false)
                EnableFields();
            else
                PopulateLoggedOnUserDetails();
        }


        public enum Control
        {
            PMIPTextBox,

            CheckBox,

            UserNameTextBox
        }
        /// <summary>
        /// Sets focus back on Control's input field
        /// </summary>
        /// <param name="control"></param>
        public void SetFocusOn(UserCredentialsControl.Control control)
        {
            switch (control)
            {
                case UserCredentialsControl.Control.PMIPTextBox:
                    PMIPTextBox.Select();
                    break;
                case UserCredentialsControl.Control.CheckBox:
                    useLoggedInUserCheckBox.Select();
                    break;
                case UserCredentialsControl.Control.UserNameTextBox:
                    userNameTextBox.Select();
                    break;
                // An enum value outside the listed ones, cast from an int, focuses the IP box.
                default:
                    PMIPTextBox.Select();
                    break;
            }
        }
        private void domainTypeComboBox_SelectedValueChanged(object sender, EventArgs e)
        {
            PopulateDomainName();
        }
        private void PopulateDomainName()
        {
            // This runs on every type change, so a typed domain name is always replaced.
            // No selected item (an unbound list) reads as an empty type.
            string domainTypeSelected = Convert.ToString(domainTypeComboBox.SelectedItem);
            switch (domainTypeSelected)
            {
                // Only nt and unixpwd get default names; other types start empty. The box is
                // enabled in every branch.
                case UserCredentialsControl.DomainTypes.nt:
                    //make it editable for client machine exn
                    domainNameTextBox.Enabled = true;
                    domainNameTextBox.Text = System.Environment.UserDomainName;
                    break;
                case UserCredentialsControl.DomainTypes.unixpwd:
                    //make it editable for client machine exn
                    domainNameTextBox.Enabled = true;
                    domainNameTextBox.Text = UserCredentialsControl.DEFAULT_UNIXPWD_DOMAIN_NAME;
                    break;
                default:
                    domainNameTextBox.Enabled = true;
                    domainNameTextBox.Clear();
                    break;

            }
        }
        public class DomainTypes
        {
            public const string unixpwd = "unixpwd";
            public const string pam = "pam";
            public const string nt = "nt";
            public const string nis = "nis";
            public const string nisplus = "nisplus";
            public const string vx = "vx";
            public const string ldap = "ldap";
        }

        private const string DEFAULT_UNIXPWD_DOMAIN_NAME = "vcsone_cluster";
    }
}
