/*
 * Builds the folder and file paths the plugin uses and exposes fixed layer, XData and DXF entity
 * names. All paths start from the folder that holds the running assembly. Each path property reads
 * ExecutingAssemblyFolderPath on every access, and that property reads IsAutocad from the host
 * main window caption, so results depend on the host window at call time. The Images, Blocks and
 * Temp folders are created when they are read and do not yet exist.
 */
using System;
using System.IO;
using System.Reflection;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace DorbeVan
{
    class SgCommon
    {
        /**
         * Returns the AUTOCAD startup directory or the application startup directory
         */
        public static string ExecutingAssemblyFolderPath
        {
            // The host check runs on every read. Example: an assembly at C:\App\x.dll gives C:\App
            // when IsAutocad is true, otherwise C:\App\net. A folder that already ends in \net is
            // left as it is.
            get
            {
                String buffer = Directory.GetParent(Assembly.GetExecutingAssembly().Location).FullName;
                if (!SgCommon.IsAutocad && !buffer.EndsWith("\\net"))
                { buffer += "\\net"; }

                return buffer;
            }
        }

        public static string FileGEPath
        {
            get
            {
                return SgCommon.ExecutingAssemblyFolderPath + "\\sgeApp.htm";
            }
        }

        /**
         * Returns the Databases path
         */
        public static string DbPath
        {
            get
            {
                // Ends with a separator so callers can append a file name directly.
                return SgCommon.ExecutingAssemblyFolderPath + "\\Databases\\";
            }
        }
        
        /// <summary>
        /// Return the full path of the System Database.
        /// </summary>
        public static string SystemDatabase
        {
            get
            {
                // Path.Combine inserts separators as needed. The last part has no extension,
                // giving <folder>\Databases\database.
                return Path.Combine(SgCommon.ExecutingAssemblyFolderPath, "Databases", "database");
            }
        }

        /**
         * Returns the Demo Path
         */
        public static string DemoPath
        {
            get
            {
                return SgCommon.ExecutingAssemblyFolderPath + "\\Demo\\";
            }
        }
        /**
         * Returns path of DorbeVanDemoDB tables
         */
        public static string DbDemo
        {
            get
            {
                // DemoPath already ends with a backslash, so this yields
                // <folder>\Demo\DorbeVanDemoDB.
                return SgCommon.DemoPath + "DorbeVanDemoDB";
            }
        }

        /// <summary>
        /// Returns the image folder
        /// </summary>
        public static String ImagesSqlPath
        {
            get
            {
                String buffer = SgCommon.ExecutingAssemblyFolderPath + "\\Images";
                // Creates the folder when it is missing, so reading this property can touch the
                // disk and can throw if creation fails.
                if (!Directory.Exists(buffer)) { Directory.CreateDirectory(buffer); }

                return buffer ;
            }
        }

        /// <summary>
        /// Returns the blocks folder
        /// </summary>
        public static String BlockSqlPath
        {
            get
            {
                String buffer = SgCommon.ExecutingAssemblyFolderPath + "\\Blocks";
                // Same create-if-missing rule as ImagesSqlPath, for the Blocks folder.
                if (!Directory.Exists(buffer)) { Directory.CreateDirectory(buffer); }

                return buffer;
            }
        }
        
        /**
         * Returns the temporary folder
         */
        public static string TempPath
        {
            get
            {
                string temp = SgCommon.ExecutingAssemblyFolderPath + "\\Temp";
                    // Creates Temp if it is missing. GetTempPath below returns the same path
                    // without creating it.
                    if (!Directory.Exists(temp)) { Directory.CreateDirectory(temp); }

                return temp;
            }
        }

        public static string GetTempPath
        {
            get
            {
                // Returns the Temp path only; callers that need the folder to exist should read
                // TempPath instead.
                return SgCommon.ExecutingAssemblyFolderPath+ "\\Temp";
            }
        }

        #region Common const strings
        /// <summary>
        /// Il nome dell'XData applicato agli oggetti del Database.
        /// </summary>
        public static string AppXDataName
        {
            get
            {
                return "ANALIST_BLOCK";
            }
        }

        /**
         * Ritorna il nome del layer con le coordinate
         */
        public static string SgLayerCoords
        {
            get
            {
                return "SG_COORDINATE";
            }
        }

        /**
         * Ritorna il nome del layer dei tratteggi
         */
        public static string SgLayerTratteggi
        {
            get
            {
                return "SG_TRATTEGGI";
            }
        }

        /**
         * Ritorna il nome della categoria
         */
        public static string SgCategoryStr
        {
            get
            {
                return "SG_CATEGORIA";
            }
        }

        /**
         * Ritorna il nome del parametro dei tratteggi
         */
        public static string SgHatchParam
        {
            get
            {
                return "SG_HATCH";
            }
        }
        #endregion

        #region Costanti di testo e nomi DXF
        public static string vbCrLf
        {
            // Carriage return plus line feed, whatever the platform.
            get { return "\r\n"; }
        }

        public static string csBackSlash
        {
            // The platform separator as a one-character string. The other paths in this class use
            // a literal backslash instead.
            get { return Path.DirectorySeparatorChar.ToString(); }
        }

        /// <summary>
        /// Entity type names as they appear in DXF entity sections.
        /// </summary>
        public const string DXF_LINE = "LINE";
        public const string DXF_LWPOLYLINE = "LWPOLYLINE";
        public const string DXF_POLYLINE = "POLYLINE";
        public const string DXF_MTEXT = "MTEXT";
        public const string DXF_TEXT = "TEXT";
        public const string DXF_IMAGE = "IMAGE";
        public const string DXF_CIRCLE = "CIRCLE";
        #endregion

        public static bool IsAutocad
        {
            get
            {
                // True only when the host main window caption begins with "AU" or "Au"; any other
                // caption, including other casings, gives false.
                if (Autodesk.AutoCAD.ApplicationServices.Application.MainWindow.Text.StartsWith("AU") ||
                    Autodesk.AutoCAD.ApplicationServices.Application.MainWindow.Text.StartsWith("Au"))
                { return true; }

                return false;
            }
        }
    }
}
