namespace ANTarTreeCtrl.Properties {
    using System;

    /// <summary>Risorse dei controlli: the image and the text the controls read (Resources.resx).</summary>
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("ANTarTreeCtrl.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static System.Drawing.Bitmap search {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("search", Culture))); }
        }

        internal static string msgNewPrjRequest {
            get { return ResourceManager.GetString("msgNewPrjRequest", Culture); }
        }
    }
}
