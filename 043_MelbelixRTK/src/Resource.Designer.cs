namespace Melbelix.RTK {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resource() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Melbelix.RTK.Resource", typeof(Resource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string ItemBaseSlam {
            get {
                return ResourceManager.GetString("ItemBaseSlam", resourceCulture);
            }
        }
        
        internal static string ItemConvertToRinex {
            get {
                return ResourceManager.GetString("ItemConvertToRinex", resourceCulture);
            }
        }
        
        internal static string ItemPPKProTrack {
            get {
                return ResourceManager.GetString("ItemPPKProTrack", resourceCulture);
            }
        }
        
        internal static string lblAggiungi {
            get {
                return ResourceManager.GetString("lblAggiungi", resourceCulture);
            }
        }
        
        internal static string lblApriPath {
            get {
                return ResourceManager.GetString("lblApriPath", resourceCulture);
            }
        }
        
        internal static string lblApriRaystudio {
            get {
                return ResourceManager.GetString("lblApriRaystudio", resourceCulture);
            }
        }
        
        internal static string lblCopiaPath {
            get {
                return ResourceManager.GetString("lblCopiaPath", resourceCulture);
            }
        }
        
        internal static string lblCopiato {
            get {
                return ResourceManager.GetString("lblCopiato", resourceCulture);
            }
        }
        
        internal static string lblDati {
            get {
                return ResourceManager.GetString("lblDati", resourceCulture);
            }
        }
        
        internal static string lblDatiBase {
            get {
                return ResourceManager.GetString("lblDatiBase", resourceCulture);
            }
        }
        
        internal static string lblDatiRover {
            get {
                return ResourceManager.GetString("lblDatiRover", resourceCulture);
            }
        }
        
        internal static string lblElabora {
            get {
                return ResourceManager.GetString("lblElabora", resourceCulture);
            }
        }
        
        internal static string lblMappa {
            get {
                return ResourceManager.GetString("lblMappa", resourceCulture);
            }
        }
        
        internal static string lblModalita {
            get {
                return ResourceManager.GetString("lblModalita", resourceCulture);
            }
        }
        
        internal static string lblOpenMelbelix {
            get {
                return ResourceManager.GetString("lblOpenMelbelix", resourceCulture);
            }
        }
        
        internal static string msgElaborazioneCompleta {
            get {
                return ResourceManager.GetString("msgElaborazioneCompleta", resourceCulture);
            }
        }
        
        internal static string msgFileInDatiBase {
            get {
                return ResourceManager.GetString("msgFileInDatiBase", resourceCulture);
            }
        }
        
        internal static string msgFileInDatiRover {
            get {
                return ResourceManager.GetString("msgFileInDatiRover", resourceCulture);
            }
        }
        
        internal static string msgRayStudioNonInstallato {
            get {
                return ResourceManager.GetString("msgRayStudioNonInstallato", resourceCulture);
            }
        }
    }
}
