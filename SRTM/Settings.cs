/*
 * Holds the application's user settings behind static properties that load lazily. The first
 * access through CheckLoadSettings creates and reloads the AppSettings store, then LoadSettings
 * re-syncs the autostart registry value and rebuilds the tab-viewed dictionary from its stored
 * text. Setters lock, make sure the store is loaded and write to it. Values are persisted only
 * when SaveSettings runs, which also writes the tab dates back as text and parses them again.
 * Passwords are encrypted with the Windows data protection API for the current user when
 * EncryptPasswords is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;
using SRTM.Properties;

namespace SRTM
{
    public static class Settings
    {
        private static readonly string _logContext = "Settings";

        /// <summary>
        /// C# lock is reentrant on the same thread, so the nested locking in CheckLoadSettings,
        /// LoadSettings and the property setters it calls does not deadlock.
        /// </summary>
        private static object _lock = new object();
        /// <summary>
        /// Null until the first CheckLoadSettings call; every property accessor calls that first.
        /// </summary>
        private static AppSettings _settings;
        /// <summary>
        /// Keys are compared ignoring case and are stored trimmed and lowercased. LoadSettings
        /// replaces this dictionary with one parsed from the stored text.
        /// </summary>
        private static Dictionary<string, DateTime> _tabLastViewed = new Dictionary<string, DateTime>(StringComparer.CurrentCultureIgnoreCase);
        private const string REG_VAL_NAME = "ValteMex SRTM";
        private const string REG_RUN_KEY = @"Software\Microsoft\Windows\CurrentVersion\Run";

        public static bool EncryptPasswords
        {
            get
            {
                CheckLoadSettings();
                return _settings.EncryptPasswords;
            }
            set
            {
                lock (_lock)
                {
                    CheckLoadSettings();
                    _settings.EncryptPasswords = value;
                }
            }
        }

        private const int MIN_LOG_LEVEL = 0;
        private const int MAX_LOG_LEVEL = 5;
        public static int LoggingLevel
        {
            get
            {
                CheckLoadSettings();
                return _settings.LoggingLevel;
            }
            set
            {
                lock (_lock)
                {
                    CheckLoadSettings();
                    // Clamps to the range 0 to 5: a value of 7 is stored as 5, and -2 as 0.
                    int retval = Math.Max(value, MIN_LOG_LEVEL);
                    retval = Math.Min(MAX_LOG_LEVEL, retval);
                    _settings.LoggingLevel = retval;
                }
            }
        }

        public static int WindowX
        {
            get
            {
                CheckLoadSettings();
                return _settings.WindowX;
            }
            // Setting either coordinate also turns on RestoreWindowLoc, which has no setter of its
            // own.
            set
            {
                lock (_lock)
                {
                    CheckLoadSettings();
                    _settings.WindowX = value;
                    _settings.RestoreWindowLoc = true;
                }
            }
        }

        public static int WindowY
        {
            get
            {
                CheckLoadSettings();
                return _settings.WindowY;
            }
            set
            {
                lock (_lock)
                {
                    CheckLoadSettings();
                    _settings.WindowY = value;
                    _settings.RestoreWindowLoc = true;
                }
            }
        }

        public static bool RestoreWindowLoc
        {
            get
            {
                CheckLoadSettings();
                return _settings.RestoreWindowLoc;
            }
        }

        public static bool SoftwareGraphicsOverride
        {
            get
            {
                CheckLoadSettings();
                return _settings.SoftwareGraphicsOverride;
            }
            set
            {
                lock (_lock)
                {
                    CheckLoadSettings();
                    _settings.SoftwareGraphicsOverride = value;
                }
            }
        }

        public static bool ShowDebugWindowOnError
        {
            get
            {
                CheckLoadSettings();
                return _settings.ShowDebugWindowOnError;
            }
            set
            {
                lock (_lock)
                {
                    CheckLoadSettings();
                    _settings.ShowDebugWindowOnError = value;
                }
            }
        }

        public static bool ShowTrayNotifications
        {
            get
            {
                CheckLoadSettings();
                return _settings.ShowTrayNotifications;
            }
            set
            {
                lock (_lock)
                {
                    CheckLoadSettings();
                    _settings.ShowTrayNotifications = value;
                }
            }
        }

        public static bool Autostart
        {
            get
            {
                CheckLoadSettings();
                return _settings.Autostart;
            }
            // The HKCU Run value is written or removed before the stored flag changes. If the
            // registry call throws, the flag is left as it was.
            set
            {
                lock (_lock)
                {
                    CheckLoadSettings();

                    // add or remove the reg key
                    using (RegistryKey runKey = Registry.CurrentUser.OpenSubKey(REG_RUN_KEY, true))
                    {
                        if (value == true)
                        {
                            // The assembly path is quoted so that a path containing spaces is read
                            // as one command.
                            runKey.SetValue(REG_VAL_NAME, "\"" + typeof(Settings).Assembly.Location + "\"");
                        }
                        else
                        {
                            // The value is deleted only if it is present, since deleting a missing
                            // value would throw.
                            if (runKey.GetValueNames().Contains(REG_VAL_NAME))
                            {
                                runKey.DeleteValue(REG_VAL_NAME);
                            }
                        }
                    }

                    _settings.Autostart = value;
                }
            }
        }

        public static bool TopMost
        {
            get
            {
                CheckLoadSettings();
                return _settings.TopMost;
            }
            set
            {
                lock (_lock)
                {
                    CheckLoadSettings();
                    _settings.TopMost = value;
                }
            }
        }

        public static bool HideScriptErrors
        {
            get
            {
                CheckLoadSettings();
                return _settings.HideScriptErrors;
            }
        }

        /// <summary>
        /// Returns DateTime.MinValue for a tab that was never marked. This method does not load
        /// settings, so before the first load it sees the initial empty dictionary. The lookup
        /// ignores case but does not trim.
        /// </summary>
        public static DateTime DateTabLastViewed(string tabName)
        {
            DateTime retval = DateTime.MinValue;
            lock (_lock)
            {
                if (_tabLastViewed.ContainsKey(tabName))
                {
                    retval = _tabLastViewed[tabName];
                }
            }
            return retval;
        }

        public static int PollInterval
        {
            get
            {
                CheckLoadSettings();
                return _settings.PollInterval;
            }
            set
            {
                lock (_lock)
                {
                    CheckLoadSettings();
                    _settings.PollInterval = value;
                }
            }
        }

        public static int MaxLogSize
        {
            get
            {
                CheckLoadSettings();
                return _settings.MaxLogSize;
            }
            set
            {
                lock (_lock)
                {
                    CheckLoadSettings();
                    _settings.MaxLogSize = value;
                }
            }
        }

        public static string Server
        {
            get
            {
                CheckLoadSettings();
                return _settings.Server;
            }
            set
            {
                lock (_lock)
                {
                    CheckLoadSettings();
                    _settings.Server = value;
                }
            }
        }

        public static string Username
        {
            get
            {
                CheckLoadSettings();
                return _settings.Username;
            }
            set
            {
                lock (_lock)
                {
                    CheckLoadSettings();
                    _settings.Username = value;
                }
            }
        }

        /// <summary>
        /// EncryptPasswords is checked at each read and write. Changing that flag does not convert
        /// a value already stored, so a password must be written again to be stored in the new
        /// form. A value that fails to decrypt reads as an empty string.
        /// </summary>
        public static string Password
        {
            get
            {
                CheckLoadSettings();
                return _settings.EncryptPasswords == false
                    ? _settings.Password
                    : DecryptData(_settings.Password);
            }
            set
            {
                lock (_lock)
                {
                    CheckLoadSettings();
                    _settings.Password = _settings.EncryptPasswords == false
                        ? value
                        : EncryptData(value);
                }
            }
        }

        public static string ProxyUsername
        {
            get
            {
                CheckLoadSettings();
                return _settings.ProxyUsername;
            }
            set
            {
                lock (_lock)
                {
                    CheckLoadSettings();
                    _settings.ProxyUsername = value;
                }
            }
        }

        public static string ProxyPassword
        {
            get
            {
                CheckLoadSettings();
                return _settings.EncryptPasswords == false
                    ? _settings.ProxyPassword
                    : DecryptData(_settings.ProxyPassword);
            }
            set
            {
                lock (_lock)
                {
                    CheckLoadSettings();
                    _settings.ProxyPassword = _settings.EncryptPasswords == false
                        ? value
                        : EncryptData(value);
                }
            }
        }

        public static string WarningThreshold
        {
            get
            {
                CheckLoadSettings();
                return _settings.WarningThreshold;
            }
            set
            {
                lock (_lock)
                {
                    CheckLoadSettings();
                    _settings.WarningThreshold = value;
                }
            }
        }

        public static string ErrorThreshold
        {
            get
            {
                CheckLoadSettings();
                return _settings.ErrorThreshold;
            }
            set
            {
                lock (_lock)
                {
                    CheckLoadSettings();
                    _settings.ErrorThreshold = value;
                }
            }
        }

        public static string ShowTop
        {
            get
            {
                CheckLoadSettings();
                return _settings.ShowTop;
            }
            set
            {
                lock (_lock)
                {
                    CheckLoadSettings();
                    _settings.ShowTop = value;
                }
            }
        }

        public static string ShowTopVMs
        {
            get
            {
                CheckLoadSettings();
                return _settings.ShowTopVMs;
            }
            set
            {
                lock (_lock)
                {
                    CheckLoadSettings();
                    _settings.ShowTopVMs = value;
                }
            }
        }

        /// <summary>
        /// A null name, or one that is empty after trimming, is ignored; otherwise the current
        /// local time replaces any earlier entry. Example: " Summary " and "summary" both update
        /// the key "summary".
        /// </summary>
        public static void MarkTabAsViewed(string tabName)
        {
            lock (_lock)
            {
                CheckLoadSettings();
                if (_tabLastViewed == null)
                {
                    _tabLastViewed = new Dictionary<string, DateTime>(StringComparer.CurrentCultureIgnoreCase);
                }

                string key = string.Empty;
                if (tabName != null)
                {
                    key = tabName.Trim().ToLowerInvariant();
                }
                if (key.Length > 0)
                {
                    _tabLastViewed[key] = DateTime.Now;
                }
            }
        }

        /// <summary>
        /// _settings is assigned before LoadSettings runs. The property getters and setters that
        /// LoadSettings calls therefore see it as non-null and do not start loading again.
        /// </summary>
        public static void CheckLoadSettings()
        {
            lock (_lock)
            {
                if (_settings == null)
                {
                    _settings = new AppSettings();
                    _settings.Reload();
                    LoadSettings();
                }
            }
        }

        private static void LoadSettings()
        {
            lock (_lock)
            {
                try
                {
                    // call the Autostart setter just in case the user
                    // deleted their registry key since last program execution
                    Autostart = Autostart;

                    if (_settings.TabDates != null)
                    {
                        Dictionary<string, DateTime> tempDict = new Dictionary<string, DateTime>(StringComparer.CurrentCultureIgnoreCase);
                        // The stored text is entries of the form name=date joined by '|'. An entry
                        // without '=' or with an unparsable date maps to DateTime.MinValue.
                        string[] parts = _settings.TabDates.Trim().Split('|');
                        foreach (string item in parts)
                        {
                            string[] kvp = item.Trim().Split('=');
                            string key = string.Empty;
                            string value = string.Empty;
                            if (kvp.Length > 0 && kvp[0] != null)
                            {
                                key = kvp[0].Trim().ToLowerInvariant();
                            }
                            if (kvp.Length > 1 && kvp[1] != null)
                            {
                                value = kvp[1].Trim().ToLowerInvariant();
                            }
                            DateTime date = DateTime.MinValue;
                            DateTime.TryParse(value, out date);
                            // A later duplicate name overwrites an earlier one. Empty text still
                            // produces one entry, under the empty key.
                            tempDict[key] = date;
                        }
                        _tabLastViewed = tempDict;
                    }                    
                }
                catch (Exception ex)
                {
                    Logging.Instance.Error(_logContext, ex);
                    _tabLastViewed = new Dictionary<string, DateTime>(StringComparer.CurrentCultureIgnoreCase);
                }                
            }
        }

        /// <summary>
        /// The tab dates are read under _lock. After saving it reloads the file, so
        /// _tabLastViewed is rebuilt from what was just written.
        /// </summary>
        public static void SaveSettings()
        {
            // The dictionary is copied to text under the lock and then stored in TabDates.
            if (_tabLastViewed != null)
            {
                string tempTV = string.Empty;
                lock (_lock)
                {
                    foreach (KeyValuePair<string, DateTime> item in _tabLastViewed)
                    {
                        // Example: entries a and b become "a=<date>|b=<date>" once the trailing
                        // '|' is removed. Dates use the current culture's default format, which
                        // TryParse in LoadSettings reads back.
                        tempTV += item.Key.Trim().ToLowerInvariant() + "=" + item.Value.ToString() + "|";
                    }
                }
                if (tempTV.EndsWith("|"))
                {
                    tempTV = tempTV.TrimEnd('|');
                }
                _settings.TabDates = tempTV;
            }

            // Reloading after the save rebuilds the dictionary from the text just written and
            // re-syncs the autostart registry value.
            _settings.Save();
            LoadSettings();
        }

        /// <summary>
        /// Null or empty input returns an empty string and is not encrypted. Otherwise the UTF-8
        /// bytes are protected for the current user with no extra entropy and Base64 encoded. Any
        /// failure returns an empty string, and only a CryptographicException is logged.
        /// </summary>
        private static string EncryptData(string data)
        {
            string retVal = string.Empty;
            if (string.IsNullOrEmpty(data) == false)
            {
                try
                {
                    byte[] byteData = Encoding.UTF8.GetBytes(data);
                    byte[] entropy = null;
                    byte[] encData = ProtectedData.Protect(byteData, entropy, DataProtectionScope.CurrentUser);
                    retVal = Convert.ToBase64String(encData);
                }
                catch (CryptographicException ce)
                {
                    Logging.Instance.Error(_logContext, "Failed to encrypt password. Please make sure the registry key \"HKEY_CURRENT_USER\\Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\User Shell Folders\" contains valid value AppData.", ce);
                }
                catch { }
            }
            return retVal;
        }

        /// <summary>
        /// The inverse of EncryptData. Null or empty input, bad Base64, or data that cannot be
        /// unprotected for the current user all return an empty string, and failures are logged.
        /// </summary>
        private static string DecryptData(string data)
        {
            string retVal = string.Empty;
            if (string.IsNullOrEmpty(data) == false)
            {
                try
                {
                    byte[] byteData = Convert.FromBase64String(data);
                    byte[] entropy = null;
                    byte[] decData = ProtectedData.Unprotect(byteData, entropy, DataProtectionScope.CurrentUser);
                    retVal = Encoding.UTF8.GetString(decData);
                }
                catch (Exception ex)
                {
                    Logging.Instance.Error(_logContext, ex);
                }
            }
            return retVal;
        }
    }
}
