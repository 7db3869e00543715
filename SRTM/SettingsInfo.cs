/*
 * Gives UI bindings a single shared object with six string dependency properties: server, user
 * name, password, polling interval, and warning and error values. All of them are strings,
 * including the polling interval. The class itself does not read or write Settings.
 */
using System.Windows;

namespace SRTM
{
    public class SettingsInfo : DependencyObject
    {
        /// <summary>
        /// The private constructor leaves Instance as the only object of this type.
        /// </summary>
        private SettingsInfo() { }

        /// <summary>
        /// As a DependencyObject, this instance belongs to the thread that first touches the class.
        /// Its properties should only be read or written on that thread.
        /// </summary>
        public static readonly SettingsInfo Instance = new SettingsInfo();

        /// <summary>
        /// No default value is given, so each property starts as null until it is set.
        /// </summary>
        public static readonly DependencyProperty ServerProperty =
            DependencyProperty.Register("Server", typeof(string), typeof(SettingsInfo), new UIPropertyMetadata());

        public static readonly DependencyProperty UsernameProperty =
            DependencyProperty.Register("Username", typeof(string), typeof(SettingsInfo), new UIPropertyMetadata());

        public static readonly DependencyProperty PasswordProperty =
            DependencyProperty.Register("Password", typeof(string), typeof(SettingsInfo), new UIPropertyMetadata());

        public static readonly DependencyProperty PollingIntervalProperty =
            DependencyProperty.Register("PollingInterval", typeof(string), typeof(SettingsInfo), new UIPropertyMetadata());

        public static readonly DependencyProperty WarningProperty =
            DependencyProperty.Register("Warning", typeof(string), typeof(SettingsInfo), new UIPropertyMetadata());

        public static readonly DependencyProperty ErrorProperty =
            DependencyProperty.Register("Error", typeof(string), typeof(SettingsInfo), new UIPropertyMetadata());

        public string Server
        {
            get { return (string)GetValue(ServerProperty); }
            set { SetValue(ServerProperty, value); }
        }

        public string Username
        {
            get { return (string)GetValue(UsernameProperty); }
            set { SetValue(UsernameProperty, value); }
        }

        public string Password
        {
            get { return (string)GetValue(PasswordProperty); }
            set { SetValue(PasswordProperty, value); }
        }

        public string PollingInterval
        {
            get { return (string)GetValue(PollingIntervalProperty); }
            set { SetValue(PollingIntervalProperty, value); }
        }

        public string Warning
        {
            get { return (string)GetValue(WarningProperty); }
            set { SetValue(WarningProperty, value); }
        }

        public string Error
        {
            get { return (string)GetValue(ErrorProperty); }
            set { SetValue(ErrorProperty, value); }
        }
    }
}
