namespace InterTAF.Properties
{
    /// <summary>
    /// Impostazioni utente del programma.
    /// </summary>
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Ultima provincia caricata.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string g_csProvincia
        {
            get { return ((string)(this["g_csProvincia"])); }
            set { this["g_csProvincia"] = value; }
        }
    }
}
