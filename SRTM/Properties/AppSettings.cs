/*
 * Each property reads and writes its value by name through the ApplicationSettingsBase indexer.
 * The attributes make every setting user-scoped, with a default given as a string that the
 * settings system converts to the property's type. Setters change only the in-memory value; it
 * reaches the user's configuration file when Save is called on this instance. A property's name
 * string must match a declared setting exactly, or the indexer throws
 * SettingsPropertyNotFoundException at run time.
 */
using System.Configuration;

namespace SRTM.Properties
{
    /// <summary>
    /// The user's settings behind Settings, kept in the user's configuration file; the defaults
    /// are in the DefaultSettingValue attributes.
    /// </summary>
    public sealed class AppSettings : ApplicationSettingsBase
    {
        private T Get<T>(string name)
        {
            // The cast unboxes the stored value, which has the property's declared type, so T must
            // be exactly that type; reading an int setting as long would throw.
            return (T)this[name];
        }

        /// <summary>
        /// Default "True" is converted to the bool true on first read, when no user value is
        /// stored.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("True")]
        public bool EncryptPasswords
        {
            get
            {
                return this.Get<bool>("EncryptPasswords");
            }
            set
            {
                this["EncryptPasswords"] = value;
            }
        }

        /// <summary>
        /// The default "3" is parsed to the int 3. Any int is accepted here, with no range check.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("3")]
        public int LoggingLevel
        {
            get
            {
                return this.Get<int>("LoggingLevel");
            }
            set
            {
                this["LoggingLevel"] = value;
            }
        }

        /// <summary>
        /// WindowX and WindowY both default to 0; this class does not check them against any
        /// screen.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public int WindowX
        {
            get
            {
                return this.Get<int>("WindowX");
            }
            set
            {
                this["WindowX"] = value;
            }
        }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int WindowY
        {
            get
            {
                return this.Get<int>("WindowY");
            }
            set
            {
                this["WindowY"] = value;
            }
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool RestoreWindowLoc
        {
            get
            {
                return this.Get<bool>("RestoreWindowLoc");
            }
            set
            {
                this["RestoreWindowLoc"] = value;
            }
        }

        /// <summary>
        /// Like every bool setting here, the default string is parsed with the bool converter, so
        /// it must read "True" or "False".
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool SoftwareGraphicsOverride
        {
            get
            {
                return this.Get<bool>("SoftwareGraphicsOverride");
            }
            set
            {
                this["SoftwareGraphicsOverride"] = value;
            }
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool ShowDebugWindowOnError
        {
            get
            {
                return this.Get<bool>("ShowDebugWindowOnError");
            }
            set
            {
                this["ShowDebugWindowOnError"] = value;
            }
        }

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool ShowTrayNotifications
        {
            get
            {
                return this.Get<bool>("ShowTrayNotifications");
            }
            set
            {
                this["ShowTrayNotifications"] = value;
            }
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool Autostart
        {
            get
            {
                return this.Get<bool>("Autostart");
            }
            set
            {
                this["Autostart"] = value;
            }
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool TopMost
        {
            get
            {
                return this.Get<bool>("TopMost");
            }
            set
            {
                this["TopMost"] = value;
            }
        }

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool HideScriptErrors
        {
            get
            {
                return this.Get<bool>("HideScriptErrors");
            }
            set
            {
                this["HideScriptErrors"] = value;
            }
        }

        /// <summary>
        /// The default of 20 is stored as an int. Zero or negative values are not rejected here.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("20")]
        public int PollInterval
        {
            get
            {
                return this.Get<int>("PollInterval");
            }
            set
            {
                this["PollInterval"] = value;
            }
        }

        /// <summary>
        /// 10485760 equals 10 × 1024 × 1024. Because the setting is an int, values above
        /// int.MaxValue cannot be stored.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("10485760")]
        public int MaxLogSize
        {
            get
            {
                return this.Get<int>("MaxLogSize");
            }
            set
            {
                this["MaxLogSize"] = value;
            }
        }

        /// <summary>
        /// An empty-string default means that on first run the value is "" rather than null.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string Server
        {
            get
            {
                return this.Get<string>("Server");
            }
            set
            {
                this["Server"] = value;
            }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string Username
        {
            get
            {
                return this.Get<string>("Username");
            }
            set
            {
                this["Username"] = value;
            }
        }

        /// <summary>
        /// The value is stored exactly as the setter receives it; this class applies no
        /// transformation to it.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string Password
        {
            get
            {
                return this.Get<string>("Password");
            }
            set
            {
                this["Password"] = value;
            }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string ProxyUsername
        {
            get
            {
                return this.Get<string>("ProxyUsername");
            }
            set
            {
                this["ProxyUsername"] = value;
            }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string ProxyPassword
        {
            get
            {
                return this.Get<string>("ProxyPassword");
            }
            set
            {
                this["ProxyPassword"] = value;
            }
        }

        /// <summary>
        /// The threshold and count settings from here on are strings despite their numeric
        /// defaults. Readers must parse them, and a non-numeric value is stored without complaint.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("20")]
        public string WarningThreshold
        {
            get
            {
                return this.Get<string>("WarningThreshold");
            }
            set
            {
                this["WarningThreshold"] = value;
            }
        }

        [UserScopedSetting, DefaultSettingValue("50")]
        public string ErrorThreshold
        {
            get
            {
                return this.Get<string>("ErrorThreshold");
            }
            set
            {
                this["ErrorThreshold"] = value;
            }
        }

        [UserScopedSetting, DefaultSettingValue("5")]
        public string ShowTop
        {
            get
            {
                return this.Get<string>("ShowTop");
            }
            set
            {
                this["ShowTop"] = value;
            }
        }

        [UserScopedSetting, DefaultSettingValue("5")]
        public string ShowTopVMs
        {
            get
            {
                return this.Get<string>("ShowTopVMs");
            }
            set
            {
                this["ShowTopVMs"] = value;
            }
        }

        /// <summary>
        /// Defaults to an empty string. Any structure inside the value is up to the code that reads
        /// it.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string TabDates
        {
            get
            {
                return this.Get<string>("TabDates");
            }
            set
            {
                this["TabDates"] = value;
            }
        }
    }
}
