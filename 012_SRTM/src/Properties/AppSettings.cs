using System.Configuration;

namespace SRTM.Properties
{
    /// <summary>
    /// The user's settings behind Settings, kept in the user's configuration file; the defaults
    /// are in app.config.
    /// </summary>
    public sealed class AppSettings : ApplicationSettingsBase
    {
        private T Get<T>(string name) { return (T)this[name]; }

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool EncryptPasswords { get { return Get<bool>("EncryptPasswords"); } set { this["EncryptPasswords"] = value; } }

        [UserScopedSetting, DefaultSettingValue("3")]
        public int LoggingLevel { get { return Get<int>("LoggingLevel"); } set { this["LoggingLevel"] = value; } }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int WindowX { get { return Get<int>("WindowX"); } set { this["WindowX"] = value; } }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int WindowY { get { return Get<int>("WindowY"); } set { this["WindowY"] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool RestoreWindowLoc { get { return Get<bool>("RestoreWindowLoc"); } set { this["RestoreWindowLoc"] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool SoftwareGraphicsOverride { get { return Get<bool>("SoftwareGraphicsOverride"); } set { this["SoftwareGraphicsOverride"] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool ShowDebugWindowOnError { get { return Get<bool>("ShowDebugWindowOnError"); } set { this["ShowDebugWindowOnError"] = value; } }

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool ShowTrayNotifications { get { return Get<bool>("ShowTrayNotifications"); } set { this["ShowTrayNotifications"] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool Autostart { get { return Get<bool>("Autostart"); } set { this["Autostart"] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool TopMost { get { return Get<bool>("TopMost"); } set { this["TopMost"] = value; } }

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool HideScriptErrors { get { return Get<bool>("HideScriptErrors"); } set { this["HideScriptErrors"] = value; } }

        [UserScopedSetting, DefaultSettingValue("20")]
        public int PollInterval { get { return Get<int>("PollInterval"); } set { this["PollInterval"] = value; } }

        [UserScopedSetting, DefaultSettingValue("10485760")]
        public int MaxLogSize { get { return Get<int>("MaxLogSize"); } set { this["MaxLogSize"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string Server { get { return Get<string>("Server"); } set { this["Server"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string Username { get { return Get<string>("Username"); } set { this["Username"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string Password { get { return Get<string>("Password"); } set { this["Password"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string ProxyUsername { get { return Get<string>("ProxyUsername"); } set { this["ProxyUsername"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string ProxyPassword { get { return Get<string>("ProxyPassword"); } set { this["ProxyPassword"] = value; } }

        [UserScopedSetting, DefaultSettingValue("20")]
        public string WarningThreshold { get { return Get<string>("WarningThreshold"); } set { this["WarningThreshold"] = value; } }

        [UserScopedSetting, DefaultSettingValue("50")]
        public string ErrorThreshold { get { return Get<string>("ErrorThreshold"); } set { this["ErrorThreshold"] = value; } }

        [UserScopedSetting, DefaultSettingValue("5")]
        public string ShowTop { get { return Get<string>("ShowTop"); } set { this["ShowTop"] = value; } }

        [UserScopedSetting, DefaultSettingValue("5")]
        public string ShowTopVMs { get { return Get<string>("ShowTopVMs"); } set { this["ShowTopVMs"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string TabDates { get { return Get<string>("TabDates"); } set { this["TabDates"] = value; } }
    }
}
