namespace ReMap.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.4.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public decimal g_heightText {
            get {
                return ((decimal)(this["g_heightText"]));
            }
            set {
                this["g_heightText"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1.5")]
        public decimal g_widthLine {
            get {
                return ((decimal)(this["g_widthLine"]));
            }
            set {
                this["g_widthLine"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public decimal g_GpsInterval {
            get {
                return ((decimal)(this["g_GpsInterval"]));
            }
            set {
                this["g_GpsInterval"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int g_GpsColorIndex {
            get {
                return ((int)(this["g_GpsColorIndex"]));
            }
            set {
                this["g_GpsColorIndex"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        public decimal g_GpsRaggio {
            get {
                return ((decimal)(this["g_GpsRaggio"]));
            }
            set {
                this["g_GpsRaggio"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool g_GpsSaveTrack {
            get {
                return ((bool)(this["g_GpsSaveTrack"]));
            }
            set {
                this["g_GpsSaveTrack"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5")]
        public decimal g_GpsFreqTracciato {
            get {
                return ((decimal)(this["g_GpsFreqTracciato"]));
            }
            set {
                this["g_GpsFreqTracciato"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int g_nAltitudeIndex {
            get {
                return ((int)(this["g_nAltitudeIndex"]));
            }
            set {
                this["g_nAltitudeIndex"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool g_bDrawPolyCLose {
            get {
                return ((bool)(this["g_bDrawPolyCLose"]));
            }
            set {
                this["g_bDrawPolyCLose"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool g_bExportAll {
            get {
                return ((bool)(this["g_bExportAll"]));
            }
            set {
                this["g_bExportAll"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int g_nCoordType {
            get {
                return ((int)(this["g_nCoordType"]));
            }
            set {
                this["g_nCoordType"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int g_nFuso {
            get {
                return ((int)(this["g_nFuso"]));
            }
            set {
                this["g_nFuso"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("40.841577777777779")]
        public double g_dOrigLatitudine {
            get {
                return ((double)(this["g_dOrigLatitudine"]));
            }
            set {
                this["g_dOrigLatitudine"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("14.937322222222223")]
        public double g_dOrigLongitudine {
            get {
                return ((double)(this["g_dOrigLongitudine"]));
            }
            set {
                this["g_dOrigLongitudine"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string g_csCurrentCulture {
            get {
                return ((string)(this["g_csCurrentCulture"]));
            }
            set {
                this["g_csCurrentCulture"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool g_bExtrudePolylines {
            get {
                return ((bool)(this["g_bExtrudePolylines"]));
            }
            set {
                this["g_bExtrudePolylines"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public decimal g_dSolid3DScale {
            get {
                return ((decimal)(this["g_dSolid3DScale"]));
            }
            set {
                this["g_dSolid3DScale"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string g_csGoogleApiKey {
            get {
                return ((string)(this["g_csGoogleApiKey"]));
            }
            set {
                this["g_csGoogleApiKey"] = value;
            }
        }
    }
}
