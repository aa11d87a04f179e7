/*
 * Static helpers that build the file and folder paths the program reads and writes, open a URL,
 * and locate two external executables. Paths come from three roots: the folder of the running
 * assembly, a per-user folder under ApplicationData returned by LocalFolderPath, and a second
 * per-user folder used by AnlsTmpXmlPath, PuntiNotiFilePath, GEExportFilePath and
 * MonografieFolderPath. Many getters create missing folders as a side effect, so just reading them
 * touches the disk. No getter here ever creates a file. TotalStationExePath and ANTextWordPath can
 * show a message and start a download, and they return an empty string when no usable executable
 * is found.
 */
using System;
using System.IO;

using System.Windows;
using System.Windows.Forms;
using System.Reflection;
using System.Diagnostics;
using Microsoft.Win32;

namespace Norrimex
{
    partial class AnCommon
    {
        public static string AppXDataName
        {
            get { return "NORRIMEX"; }
        }

        public static string AppBlockName
        {
            get { return "MELBELIX"; }
        }
        
        // apre la pagina web nel browser predefinito
        public static void GoToUrl(string csUrl)
        {
            // A null or empty address is ignored without any message. Any other string is handed
            // unchanged to Process.Start, and nothing here checks that it is a well-formed URL.
            if (String.IsNullOrEmpty(csUrl))
                return;

            Process.Start(csUrl);
        }

        // director dove si trova l'eseguibile
        public static string ExecutingAssemblyFolderPath
        {
            get
            {
                // Parent of the executing assembly's file, so the result is the install folder
                // with no trailing separator. Every path built from it therefore adds its own
                // leading backslash.
                string path = Directory.GetParent(Assembly.GetExecutingAssembly().Location).FullName;
                return path;
            }
        }

        // directory dove memorizzare i dati relativi all'utente loggato
        public static string LocalFolderPath
        {
            get
            {
                // Builds the path in two levels under the roaming ApplicationData folder and
                // creates each missing level. Every caller of this getter, and of each work-file
                // path built on it, can write into the folder at once.
                string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Melbelix Group";
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                path = path + "\\Melbelix";
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return path;
            }
        }

        // cartella che contine le schede tipologiche
        public static string SchedeTipologieFolderPath
        {
            get
            {
                // Built from the install folder and not checked for existence, so callers get the
                // path even if the folder is absent.
                string path = ExecutingAssemblyFolderPath + "\\Schede_Tipologie";
                return path;
            }
        }

        // directory contiene tutti i file temporenei generati da inTAF
        public static string TAFLocalFolderPath
        {
            get
            {
                // Unlike LocalFolderPath this getter creates nothing, so the returned folder may
                // not exist. It shares only the first folder level with LocalFolderPath.
                string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Melbelix Group";
                path = path + @"\InterTAF\FileTAF";
                return path;

            }
        }
        
        // file anlstmp.dat usato nella comunicazione con il plugin di CAD
        public static string AnlsTmpPath
        {
            get
            {
                // Reading this runs LocalFolderPath, which creates its folders, but the file
                // itself is never created here.
                string path = LocalFolderPath + "\\anlstmp.dat";
                return path;
            }
        }

        public static string AnlsTmpXmlPath
        {
            get
            {
                // Returns the same file as GEExportFilePath, so the two getters must change
                // together. It lives in the "Melbelix 2009" subfolder, not in the one
                // LocalFolderPath returns, so files here and there never overlap.
                string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Melbelix Group";
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                path = path + "\\Melbelix 2009";
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                path = path + "\\anlstmp.xml";

                return path;
            }
        }

        public static string AnCompPregeoOcxPath
        {
            get
            {
                // Plain concatenation with the install folder. Nothing checks that the file is
                // present.
                return ExecutingAssemblyFolderPath + "\\AnCompPregeo.ocx";
            }
        }

        public static string PregeoPluginPath
        {
            get
            {
                return ExecutingAssemblyFolderPath + "\\intPregeo.exe";
            }
        }

        // file temporaneo per calcoli
        public static string WorkFilePath
        {
            get
            {
                // The work files below all sit directly in LocalFolderPath. Reading any of them
                // creates that folder if needed.
                string path = LocalFolderPath + "\\workfile.dat";
                return path;
            }
        }

        public static string WorkFilePathWGS84
        {
            get
            {
                string path = LocalFolderPath + "\\workfile_wgs84.dat";
                return path;
            }
        }

        public static string WorkCoordPath
        {
            get
            {
                string path = LocalFolderPath + "\\workcoord.dat";
                return path;
            }
        }

        // file temporaneo per calcoli con dati parziali
        public static string WorkFileParPath
        {
            get
            {
                string path = LocalFolderPath + "\\workfilepar.dat";
                return path;
            }
        }

        // file aggregata dove aggiungere le stazioni calcolate
        public static string AggFilePath
        {
            get
            {
                string path = LocalFolderPath + "\\aggfile.dat";
                return path;
            }
        }
        
        public static string WorkLibFilePath
        {
            get
            {
                string path = LocalFolderPath + "\\worklib.dat";
                return path;
            }
        }
        // file temporaneo contenente le coordinate trovare con difrap
        public static string CoordFilePath
        {
            get
            {
                string path = LocalFolderPath + "\\coordinate.dat";
                return path;
            }
        }

        public static string TemplateLibDistInclPath
        {
            get
            {
                // The three template paths share the Template subfolder of the install folder and
                // are returned without any existence check.
                string path = ExecutingAssemblyFolderPath + "\\Template\\ANLlib3inclTemplate.txd";
                return path;
            }
        }

        public static string TemplateLibDislivelloPath
        {
            get
            {
                string path = ExecutingAssemblyFolderPath + "\\Template\\ANlLib3disTemplate.txd";
                return path;
            }
        }

        public static string TemplateLibCoordPath
        {
            get
            {
                string path = ExecutingAssemblyFolderPath + "\\Template\\ANLibXYZTemplate.txd";
                return path;
            }
        }


        // percorso del file di gestione codici
        public static string GestCodiciFilePath
        {
            get
            {
                // Read from the install folder rather than the per-user folder, so all users of
                // one installation see the same file.
                string path = ExecutingAssemblyFolderPath + "\\codici.dat";
                return path;
            }
        }

        public static string PuntiNotiFilePath
        {
            get
            {
                // Same "Melbelix 2009" folder as AnlsTmpXmlPath and MonografieFolderPath, not
                // LocalFolderPath.
                string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Melbelix Group";
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                path = path + "\\Melbelix 2009";
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                path = path + "\\punti_noti.dat";
                return path;
            }
        }

        public static string InDocfaArxFilePath
        {
            get
            {
                string path = ExecutingAssemblyFolderPath + "\\InDocfa2008.arx";
                return path;
            }
        }

        public static string BeldaLioTablesPath
        {
            get
            {
                // Uses its own root folder under ApplicationData, different from the one
                // LocalFolderPath uses. Both levels are created on demand, and BeldaLioValuesPath
                // builds the same folder.
                string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Analist Group";
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                path = path + "\\BeldaLio";
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                path = path + "\\Tables.xml";
                return path;
            }
        }

        public static string BeldaLioValuesPath
        {
            get
            {
                string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Analist Group";
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                path = path + "\\BeldaLio";
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                path = path + "\\values.xml";
                return path;
            }
        }

        public static string TotalStationExePath
        {
            get
            {
                // verifico che l'utente abbia installato il programma lettura dati
                // mi creo un path per fare girare il programma lettura dati
                string csTsExePath = "";

                RegistryKey key = null;
                // Opens the App Paths key read-only in the machine-wide registry. When the key is
                // absent, csTsExePath stays empty.
                key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\App Paths\\TotalStation.exe", false);
                if (key != null)
                {
                    // GetValue with an empty name reads the key's default value. If that value is
                    // missing, the cast yields null.
                    csTsExePath = (string) key.GetValue("");
                }
                
                // File.Exists returns false for an empty or null path, so a missing registry entry
                // falls through to the else branch.
                if (File.Exists(csTsExePath))
                {
                    FileVersionInfo fileInf = FileVersionInfo.GetVersionInfo(csTsExePath);
                    // The version is the major part plus the minor part divided by ten. For major
                    // 2 and minor 3 this gives 2.3, which is below 2.4, so the user is warned, the
                    // installer download starts and an empty string is returned.
                    double dVersion = (double)fileInf.FileMajorPart + (((double)fileInf.FileMinorPart) / 10);
                    if (dVersion < 2.4)
                    {
                        Program.MessageBox("Attenzione esiste una versione più recente di TotalStation,\ncliccare su Ok per procedere all'installazione.");
                        Process cP = Process.Start("http://www.software-vendor.example/Download/TotalStation_setup.exe");                        
                        return "";
                    }
                    return csTsExePath;
                }
                else
                {
                    // Both failure branches show a message, start the download and return an empty
                    // string, so callers must test for empty before launching the result.
                    Program.MessageBox("Attenzione il programma TotalStation non è installato. Cliccare su Ok per Eseguire il download automatico dal sito www.software-vendor.example?");
                    Process cP = Process.Start("http://www.software-vendor.example/Download/TotalStation_setup.exe");
                    return "";
                }
            }
        }

        public static string ANTextWordPath
        {
            get
            {
                // verifico che l'utente abbia installato il programma word oppure 
                // carico la versione che è installata con le nostre directory
                string csWordPath = "";

                RegistryKey key = null;
                // Lookup order: first the App Paths registry entry, then the copy shipped in the
                // BeldaLio folder beside the assembly, and last the download offer.
                key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\App Paths\\BeldaLio.exe", false);
                if (key != null)
                {
                    csWordPath = (string) key.GetValue("");
                }

                if (File.Exists(csWordPath))
                {
                    return csWordPath;
                }
                
                // mi creo un path per fare girare il programma word
                csWordPath = Path.Combine(AnCommon.ExecutingAssemblyFolderPath, "BeldaLio", "BeldaLio.exe");

                if (File.Exists(csWordPath))
                {
                    return csWordPath;
                }
                
                // The download starts only when Program.MessageBox returns true. Whatever the
                // answer, the property returns an empty string.
                if (Program.MessageBox("Attenzione il programma ANWord non è installato. Eseguire il download automatico dal sito www.software-vendor.example?", true))
                {
                    Process cP = Process.Start("http://www.software-vendor.example/Download/ANWord_setup.exe");
                }
                return "";
                
            }
        }

        public static string GEPluginFilePath
        {
            get
            {
                string path = ExecutingAssemblyFolderPath + "\\net\\MelbelixNet.exe";
                return path;
            }
        }

        public static string GEExportFilePath
        {
            get
            {
                // The folder-creation steps match AnlsTmpXmlPath exactly, so both getters leave
                // the same two folder levels in place.
                string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Melbelix Group";
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                path = path + "\\Melbelix 2009";
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                path = path + "\\anlstmp.xml";
                return path;
            }
        }

        public static string FilesDwgCodesFolderPath
        {
            get
            {
                // A subfolder of LocalFolderPath: that getter creates the two parent levels and
                // this one creates the last, so all three exist on return.
                string path = LocalFolderPath + "\\FileDwg";
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return path;
            }
        }

        public static string MonografieFolderPath
        {
            get
            {
                // Three levels are created as needed. The first two are the same ones
                // PuntiNotiFilePath and AnlsTmpXmlPath create.
                string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Melbelix Group";
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                path = path + "\\Melbelix 2009";
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                path = path + "\\Monografie";
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return path;
            }
        }

        // file dei dati metrici InDocfa per la stampa (documento ANLSXML)
        public static string InDocfaXmlDatiMetriciPath
        {
            get
            {
                // A per-user file, unlike the two print templates below, which are read from the
                // install folder.
                string path = LocalFolderPath + "\\InDocfaDatiMetrici.xml";
                return path;
            }
        }

        // modello di stampa dei dati metrici, categorie A e B
        public static string InDocfaABPath
        {
            get
            {
                string path = ExecutingAssemblyFolderPath + "\\Template\\InDocfaAB.txd";
                return path;
            }
        }

        // modello di stampa dei dati metrici, categoria C
        public static string InDocfaCPath
        {
            get
            {
                string path = ExecutingAssemblyFolderPath + "\\Template\\InDocfaC.txd";
                return path;
            }
        }

        // cartella dei modelli (DWG) dei cartigli InDocfa
        public static string ModelliFolderPath
        {
            get
            {
                // Returned as is. The folder is neither created nor checked.
                string path = ExecutingAssemblyFolderPath + "\\Modelli";
                return path;
            }
        }

    }
}
