namespace BeldaLio.Properties
{
    /// <summary>
    /// User settings: the main window's last size and position.
    /// </summary>
    internal sealed class Settings : System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)System.Configuration.ApplicationSettingsBase.Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("1024, 768")]
        public System.Drawing.Size LastWindowSize
        {
            get { return (System.Drawing.Size)this["LastWindowSize"]; }
            set { this["LastWindowSize"] = value; }
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("0, 0")]
        public System.Drawing.Point LastWindowPos
        {
            get { return (System.Drawing.Point)this["LastWindowPos"]; }
            set { this["LastWindowPos"] = value; }
        }
    }
}
