using System;
using System.Globalization;
using System.IO;

namespace TalroVio
{
    /// <summary>Costanti e conversioni comuni del plug-in.</summary>
    public static class AnpCommon
    {
        /// <summary>Title prefix of the OEM AutoCAD build of the product.</summary>
        public static string AutocadOEMName
        {
            get
            {
                return "Melbelix";
            }
        }

        /// <summary>Local folder of the plug-in's files (created on first use).</summary>
        public static string TalroVioLocalFolderPath
        {
            get
            {
                string cPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TalroVio");
                if (!Directory.Exists(cPath))
                    Directory.CreateDirectory(cPath);
                return cPath;
            }
        }

        /// <summary>Folder of the code block drawings (created on first use).</summary>
        public static string FilesDwgCodesFolderPath
        {
            get
            {
                string cPath = Path.Combine(TalroVioLocalFolderPath, "FileDwg");
                if (!Directory.Exists(cPath))
                    Directory.CreateDirectory(cPath);
                return cPath;
            }
        }

        /// <summary>A number written with ',' or '.' as decimal separator; 0 when it does not parse.</summary>
        public static double ConvertToDouble(string csExpression)
        {
            if (csExpression == null)
                return 0;
            double oVal;
            Double.TryParse(csExpression.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out oVal);
            return oVal;
        }
    }
}
