using Autodesk.AutoCAD.ApplicationServices;
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;


namespace Melbelix
{
    /// <summary>
    /// Raccoglitore delle funzioni comuni a tutto il programma
    /// </summary>
    public class AnCommon
    {
        /// <summary>
        /// Restituisce il percorso di esecuzione dell'applicazione
        /// </summary>
        public static string ExecutingAssemblyFolderPath
        {
            // Folder of the loaded add-in assembly, not of the host executable; all bundled HTML
            // pages are resolved against it.
            get { return System.IO.Directory.GetParent(Assembly.GetExecutingAssembly().Location).FullName; }
        }

        /// <summary>
        /// Restituisce il percorso della cartella dei dati applicazione
        /// </summary>
        public static string LocalFolderPath
        {
            get { return System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData); }
        }
        /// <summary>
        /// Creates each missing level of the folder chain one at a time on every read, so callers
        /// can write into the returned path at once.
        /// </summary>
        public static string LocalFolderPathGEImage
        {
            get
            {
                string rString = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
                rString += @"\Analist Group";
                if (!System.IO.Directory.Exists(rString))
                {
                    System.IO.Directory.CreateDirectory(rString);
                }
                rString += @"\Analist";
                if (!System.IO.Directory.Exists(rString))
                {
                    System.IO.Directory.CreateDirectory(rString);
                }
                rString += @"\GoogleImage";
                if (!System.IO.Directory.Exists(rString))
                {
                    System.IO.Directory.CreateDirectory(rString);
                }
                return rString;
            }
        }
        /// <summary>
        /// Same creating behaviour as the image folder; every exchange file below lives here, so
        /// each of those getters may touch the disk.
        /// </summary>
        public static string LocalFolderPathMelbelix
        {
            get
            {
                string rString = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
                rString += @"\Analist Group";
                if (!System.IO.Directory.Exists(rString))
                {
                    System.IO.Directory.CreateDirectory(rString);
                }
                rString += @"\Analist 2009";
                if (!System.IO.Directory.Exists(rString))
                {
                    System.IO.Directory.CreateDirectory(rString);
                }
                return rString;
            }
        }
        /// <summary>
        /// Restituisce il percorso del file XML usato come file di scambio da Melbelix e AutoCAD
        /// </summary>
        public static string FileXmlTmpPath
        {
            // The file name is fixed, so concurrent sessions share and overwrite the same exchange
            // file.
            get { return LocalFolderPathMelbelix + @"\anlstmp.xml"; }
        }
        public static string FileXmlImportTmpPath
        {
            get { return LocalFolderPathMelbelix + @"\anlsimp.xml"; }
        }
        public static string FileXmlExportTmpPath
        {
            get { return LocalFolderPathMelbelix + @"\anlsexp.xml"; }
        }
        /// <summary>
        /// Restituisce il percorso del file out usato come file di backup
        /// </summary>
        public static string FileXmlTmpOutPath
        {
            get { return LocalFolderPathMelbelix + @"\anlstmpout.dat"; }
        }
        /// <summary>
        /// Restituisce il nome dell'applicazione per l'XData AutoCAD
        /// </summary>
        public static string AppXDataName
        {
            // Application name registered for XData; it must match what existing drawings hold or
            // tagged data already stored becomes unreadable.
            get { return "BRASALOR"; }
        }
        /// <summary>
        /// Restituisce il file HTM per Google Map
        /// </summary>
        public static string FileGEPath
        {
            get { return ExecutingAssemblyFolderPath + @"\geApp.htm"; }
        }
        /// <summary>
        /// Restituisce il file HTM per Google Map
        /// </summary>
        public static string FileGEPathNew
        {
            get { return ExecutingAssemblyFolderPath + @"\geAppNew.html"; }
        }

        /// <summary>
        /// Restituisce il file HTM per Bing Map
        /// </summary>
        public static string FileBMPathNew
        {
            get { return ExecutingAssemblyFolderPath + @"\bmAppNew.html"; }
        }
        /// <summary>
        /// Restituisce il file HTM per Google Map
        /// </summary>
        public static string FileGEPatLibretto
        {
            get { return ExecutingAssemblyFolderPath + @"\geAppLibretto.html"; }
        }
        /// <summary>
        /// Restituisce il file HTM per Google Map REMAP
        /// </summary>
        public static string FileGERemapNewPath
        {
            get { return ExecutingAssemblyFolderPath + @"\geAppRemap.html"; }
        }
        /// <summary>
        /// Restituisce il file HTM per Bing Map REMAP
        /// </summary>
        public static string FileBingRemapNewPath
        {
            get { return ExecutingAssemblyFolderPath + @"\bmAppRemap.html"; }
        }
        /// <summary>
        /// Restituisce il file HTM per lo shape remap
        /// </summary>
        public static string FileGERemapPath
        {
            get { return ExecutingAssemblyFolderPath + @"\sgeApp.htm"; }
        }
        /// <summary>
        /// Restituisce il temporaneo kml del libretto
        /// </summary>
        public static string FileKml
        {
            get { return ExecutingAssemblyFolderPath + @"\librettoTmp.kml"; }
        }
        /// <summary>
        /// Restituisce il file HTM per Google Map
        /// </summary>
        public static string FileGEPathWms
        {
            get { return ExecutingAssemblyFolderPath + @"\geAppWms.html"; }
        }
        /// <summary>
        /// Converte un string in double
        /// </summary>
        /// <param name="csExpression">stringa da convertire</param>
        /// <returns>double convertito</returns>
        public static double ConvertToDouble(string csExpression)
        {
            // Commas are turned into dots and parsed with en-US rules, so "12,5" and "12.5" both
            // give 12.5. Text that fails to parse yields 0 with no error, and thousands separators
            // written as commas are misread.
            System.Globalization.NumberFormatInfo nf = new System.Globalization.CultureInfo("en-US").NumberFormat;
            csExpression = csExpression.Replace(',', '.');
            double dValue;
            double.TryParse(Convert.ToString(csExpression), System.Globalization.NumberStyles.Any, nf, out dValue);
            return dValue;
        }
        /// <summary>
        /// Restituisce il numero di immagini presenti su disco
        /// </summary>
        /// <returns>Numero delle immagini google costruite</returns>
        public static int GetImageGoogleId()
        {
            //Get google image path
            string csPath = LocalFolderPathGEImage;
            // The folder getter already creates the folder, so this check only guards against it
            // vanishing in between.
            if (!System.IO.Directory.Exists(csPath))
            {
                System.IO.Directory.CreateDirectory(csPath);
            }
            //Get file collection
            string[] csFiles = System.IO.Directory.GetFiles(csPath);
            //Starting from 1 (AN_GOOGLE_EARTH_IMG_1) search image
            int index = 1;
            // Each step scans the whole file list, so the cost grows with the square of the number
            // of images.
            while (true)
            {
                bool isExist = ExistFileGooleImage(csFiles, index);
                if (!isExist)
                {
                    break;
                }
                index++;
            }

            return index;
        }
        /// <summary>
        /// Determina se il File è presente nella collection
        /// </summary>
        /// <param name="csFiles">Collection file</param>
        /// <param name="index">index</param>
        /// <returns>True o False</returns>
        private static bool ExistFileGooleImage(string[] csFiles, int index)
        {
            // Compares names without extension and case-sensitively, so
            // "AN_GOOGLE_EARTH_IMG_2.png" and ".jpg" both count as number 2.
            string csOut = "AN_GOOGLE_EARTH_IMG_" + index.ToString();
            foreach (string csFile in csFiles)
            {
                string csInName = System.IO.Path.GetFileNameWithoutExtension(csFile);
                if (csOut == csInName)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Stati possibili nella comunicazione con Google Earth
        /// </summary>
        public enum Status
        {
            /// <summary>
            /// Errore
            /// </summary>
            Error,
            /// <summary>
            /// Input non validi
            /// </summary>
            InvalidInput,
            /// <summary>
            /// Tutto ok
            /// </summary>
            Ok,
            /// <summary>
            /// Restituiti da Google
            /// </summary>
            GoogleServerError,
            /// <summary>
            /// Raggiunto il limite di chiamate gratuite
            /// </summary>
            GoogleErrorRequestLimit,
            /// <summary>
            /// Operazione cancellata
            /// </summary>
            Cancel,
            /// <summary>
            /// Non ha restituito risultati
            /// </summary>
            NoResult
        }
    }
}
