// Language resources of Norrimex (Language.resx, the texts the code reads).
namespace Norrimex.LanguageRes
{
    internal class Language
    {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("Norrimex.LanguageRes.Language", typeof(Language).Assembly);
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string AddPoint
        {
            get { return ResourceManager.GetString("AddPoint", resourceCulture); }
        }

        internal static string AnBoundary
        {
            get { return ResourceManager.GetString("AnBoundary", resourceCulture); }
        }

        internal static string Append
        {
            get { return ResourceManager.GetString("Append", resourceCulture); }
        }

        internal static string Area
        {
            get { return ResourceManager.GetString("Area", resourceCulture); }
        }

        internal static string Boundary
        {
            get { return ResourceManager.GetString("Boundary", resourceCulture); }
        }

        internal static string Cancel
        {
            get { return ResourceManager.GetString("Cancel", resourceCulture); }
        }

        internal static string Color
        {
            get { return ResourceManager.GetString("Color", resourceCulture); }
        }

        internal static string Comment
        {
            get { return ResourceManager.GetString("Comment", resourceCulture); }
        }

        internal static string DayLeft
        {
            get { return ResourceManager.GetString("DayLeft", resourceCulture); }
        }

        internal static string Length
        {
            get { return ResourceManager.GetString("Length", resourceCulture); }
        }

        internal static string NameVertex
        {
            get { return ResourceManager.GetString("NameVertex", resourceCulture); }
        }

        internal static string NewLicenseWarning
        {
            get { return ResourceManager.GetString("NewLicenseWarning", resourceCulture); }
        }

        internal static string Point
        {
            get { return ResourceManager.GetString("Point", resourceCulture); }
        }

        internal static string Type
        {
            get { return ResourceManager.GetString("Type", resourceCulture); }
        }

        internal static string msgAttFile
        {
            get { return ResourceManager.GetString("msgAttFile", resourceCulture); }
        }

        internal static string msgAttPoint
        {
            get { return ResourceManager.GetString("msgAttPoint", resourceCulture); }
        }

        internal static string msgAttPortName
        {
            get { return ResourceManager.GetString("msgAttPortName", resourceCulture); }
        }

        internal static string msgInvalidParam
        {
            get { return ResourceManager.GetString("msgInvalidParam", resourceCulture); }
        }

        internal static string msgLatIncorrect
        {
            get { return ResourceManager.GetString("msgLatIncorrect", resourceCulture); }
        }

        internal static string msgLongIncorrect
        {
            get { return ResourceManager.GetString("msgLongIncorrect", resourceCulture); }
        }

        internal static string msgNamePointRow
        {
            get { return ResourceManager.GetString("msgNamePointRow", resourceCulture); }
        }

        internal static string msgNoBlocketFound
        {
            get { return ResourceManager.GetString("msgNoBlocketFound", resourceCulture); }
        }

        internal static string msgNoStGpsFound
        {
            get { return ResourceManager.GetString("msgNoStGpsFound", resourceCulture); }
        }

        internal static string msgNotFound
        {
            get { return ResourceManager.GetString("msgNotFound", resourceCulture); }
        }

        internal static string msgNotInsert
        {
            get { return ResourceManager.GetString("msgNotInsert", resourceCulture); }
        }

        internal static string msgSelTwoPoints
        {
            get { return ResourceManager.GetString("msgSelTwoPoints", resourceCulture); }
        }

        internal static string msgvertexNameNoIns
        {
            get { return ResourceManager.GetString("msgvertexNameNoIns", resourceCulture); }
        }
    
        internal static string GoogleApiKeyText
        {
            get { return ResourceManager.GetString("GoogleApiKeyText", resourceCulture); }
        }
    
        internal static string msgNoColSel
        {
            get { return ResourceManager.GetString("msgNoColSel", resourceCulture); }
        }
    }
}
