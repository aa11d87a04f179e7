namespace Virtual.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "9.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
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
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string g_csPathTrees {
            get {
                return ((string)(this["g_csPathTrees"]));
            }
            set {
                this["g_csPathTrees"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string g_csPathSingleTree {
            get {
                return ((string)(this["g_csPathSingleTree"]));
            }
            set {
                this["g_csPathSingleTree"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public string g_csBlocksLevel {
            get {
                return ((string)(this["g_csBlocksLevel"]));
            }
            set {
                this["g_csBlocksLevel"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string g_csBlocksLevelPrec {
            get {
                return ((string)(this["g_csBlocksLevelPrec"]));
            }
            set {
                this["g_csBlocksLevelPrec"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0.7")]
        public decimal g_nTreeRnd_Hmin {
            get {
                return ((decimal)(this["g_nTreeRnd_Hmin"]));
            }
            set {
                this["g_nTreeRnd_Hmin"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1.5")]
        public decimal g_nTreeRnd_Hmax {
            get {
                return ((decimal)(this["g_nTreeRnd_Hmax"]));
            }
            set {
                this["g_nTreeRnd_Hmax"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public string g_csAcadSurfaces {
            get {
                return ((string)(this["g_csAcadSurfaces"]));
            }
            set {
                this["g_csAcadSurfaces"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0.4")]
        public decimal g_nTransfSpeed {
            get {
                return ((decimal)(this["g_nTransfSpeed"]));
            }
            set {
                this["g_nTransfSpeed"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public decimal g_nNearClip {
            get {
                return ((decimal)(this["g_nNearClip"]));
            }
            set {
                this["g_nNearClip"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10000")]
        public decimal g_nFarClip {
            get {
                return ((decimal)(this["g_nFarClip"]));
            }
            set {
                this["g_nFarClip"] = value;
            }
        }
    }
}
