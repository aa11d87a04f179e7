namespace ANTarTreeCtrl.Properties {

    /// <summary>Impostazioni utente dei controlli: the last folder of symbol drawings.</summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {

        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default {
            get {
                return defaultInstance;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LastDwgFolder {
            get {
                return ((string)(this["LastDwgFolder"]));
            }
            set {
                this["LastDwgFolder"] = value;
            }
        }
    }
}
