/*
 * Static menu-command handlers that sit between the UI and Program.EngineMng, Program.Database and
 * Program.PromptMng. Each command gathers input from a dialog or a drawing pick, calls the engine
 * to change the survey data, and usually ends with Program.InitializeControls or a redraw.
 * Exchange with external programs goes through fixed work files at AnCommon paths, which
 * DeleteFilesTmp clears before each run so that the existence checks afterwards see only fresh
 * output, and through values written under a HKEY_CURRENT_USER registry key.
 * Properties.Settings.Default is state shared across commands, notably Caposaldo, and the division
 * commands at the end search for a cut line whose sub-polygon area is close to a target value.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Collections;
using System.Collections.ObjectModel;
using System.IO;
using System.Xml;
using System.Windows;

using AnJobs;
using System.Diagnostics;

using ComboBox = System.Windows.Controls.ComboBox;
using ComboBoxItem = System.Windows.Controls.ComboBoxItem;

namespace Norrimex
{
    public static partial class AnMenuController
    {
        /// <summary>
        /// Result codes compared as ints with the values returned by PromptMng.SelectEntity and
        /// SelectPoint: Ok is 0, Break 1, Cancel 2, Continue 3. A SelectPoint result is accepted
        /// only when it equals Ok, and SelectPointName(out, bool) passes positive SelectEntity
        /// codes straight through to its caller.
        /// </summary>
        private enum AnSelOpt
        {
            Ok,
            /// <summary>
            /// Value 1; on this code DeleteGraphicPoints stops collecting names and deletes the
            /// ones it has.
            /// </summary>
            Break,
            /// <summary>
            /// Value 2; on this code DeleteGraphicPoints redraws the libretto and returns without
            /// deleting anything.
            /// </summary>
            Cancel,
            /// <summary>
            /// Value 3; also produced here by SelectPointName(out, bool) when the picked entity has
            /// no point name, so the caller simply asks for another pick.
            /// </summary>
            Continue
        }
#region Controlli
        /// <summary>
        /// Asks before the current work is discarded. Returns false if the user declines, and true
        /// when there is nothing to lose or the user confirms. Only one question is ever asked:
        /// when a libretto exists, the extract areas are not checked.
        /// </summary>
        public static bool ExistLib()
        {
            List<AnObject> alLibretto;
            Boolean bFound = Program.EngineMng.GetLibretto(out alLibretto);
            if (bFound)
            {
                Boolean bOk = Program.MessageBox("Attenzione, sicuro di rimuovere il progetto corrente?", true);
                if (!bOk)
                    return false;
            }
            else
            {
                // Reached only when there is no libretto; an extract with at least one area still
                // needs a confirmation because it would be removed too.
                List<AnGlobalArea> bAreas;
                Program.EngineMng.GetEstrattoAree(out bAreas);
                if (bAreas.Count > 0)
                {
                    Boolean bOk = Program.MessageBox("Attenzione, estratto già presente, se si decide di continuare verrà eliminato. Continuare?", true);
                    if (!bOk)
                        return false;
                }
            }
            return true;
        }
        
#endregion
#region Menu File
        /// <summary>
        /// Azzera libretto
        /// </summary>
        public static bool FileNew()
        {
            // The confirmation comes first, so declining leaves engine data, drawing and settings
            // untouched.
            Boolean bOk = ExistLib();
            if (!bOk)
                return false;

            // Data is cleared and the drawing regenerated, then the settings are reset, and
            // InitializeControls runs only after every reset step.
            Program.EngineMng.DeleteAll(true);
            Program.PromptMng.Regen();
            SetDefaultParams();
            Program.InitializeControls();
            return true;
        }
        /// <summary>
        /// Restores the default circle radii and text heights and turns IsElabPianoQ off. The
        /// values change only in memory: unlike ModifyStationCel, this method calls no Save().
        /// </summary>
        public static void SetDefaultParams()
        {
            Properties.Settings.Default.IsElabPianoQ = false;
            Properties.Settings.Default.RadiusCerchiStazioni = 1.5;
            Properties.Settings.Default.HeightTestiStazioni = 1.5;
            Properties.Settings.Default.RadiusCerchiPunti = 0.7;
            Properties.Settings.Default.HeightTestiPunti = 0.7;
            Properties.Settings.Default.RadiusCerchiPF = 2.0;
            Properties.Settings.Default.HeightTestiPF = 2.0;
            Properties.Settings.Default.HeightTestiQuote = 0.5;
            Properties.Settings.Default.HeightTestiEstratto = 2.0;
        }
        /// <summary>
        /// Importa Melbelix File
        /// </summary>
        public static bool OpenFileMelbelix()
        {
            // Same guard as FileNew: nothing is opened if the user keeps the current project.
            Boolean bOk = ExistLib();
            if (!bOk)
                return false;

            // Create OpenFileDialog
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.Filter = "Dat files|*.dat|All files|*.*";
            // Display OpenFileDialog
            bool? result = dlg.ShowDialog();
            // Process open file dialog box results
            if ((bool)!result)
                return false;
            // Open document
            string filename = dlg.FileName;
            Program.EngineMng.OpenFileMelbelix(filename);
            // The libretto name is the file name without folder or extension, e.g. "C:\x\A123.dat"
            // gives "A123".
            Program.Database.SetLibrettoName(Path.GetFileNameWithoutExtension(filename));
            Program.InitializeControls();
            return true;
        }
        /// <summary>
        /// Vedi tiepologia file Pregeo
        /// </summary>
        internal static void ViewFilePregeo()
        {
            // Only whether a libretto exists matters here; the list itself is not used.
            List<AnObject> alLibretto;
            bool bFound = Program.EngineMng.GetLibretto(out alLibretto);
            if (!bFound)
            {
                Program.MessageBox("Attenzione nessun Libretto trovato.");
                return;
            }

            List<string> ltRiga09;
            // The lines StreamRead returns for index 1 are handed to the dialog for display.
            Program.EngineMng.StreamRead(out ltRiga09, 1);
            AnFilePregeoDlg dlg = new AnFilePregeoDlg(ltRiga09);
            Program.ShowDialog(dlg);
        }
        /// <summary>
        /// Importa File Pregeo
        /// </summary>
        public static bool OpenFilePregeo()
        {
            Boolean bOk = ExistLib();
            if (!bOk)
                return false;

            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.Filter = "Dat files|*.dat|All files|*.*";
            bool? result = dlg.ShowDialog();
            if ((bool)!result)
                return false;

            string strLine;
            // Format check before anything is loaded: the file is read line by line and rejected
            // at the first line whose leading character converts to 0. Empty lines and lines
            // starting with '0' skip the test, since a leading '0' would always convert to 0.
            using (StreamReader tr = new StreamReader(dlg.FileName))
            {
                int nVal;
                while ((strLine = tr.ReadLine()) != null)
                {
                    if (!String.IsNullOrEmpty(strLine) && strLine[0] != '0')
                    {
                        // Example: a line starting with "3" gives 3 and passes. A line whose first
                        // character converts to 0 stops the command with a message and returns
                        // false, and the current project stays loaded because OpenFilePregeo has
                        // not run yet.
                        nVal = (int)AnUtility.ConvertToDouble(strLine[0].ToString());
                        if (nVal == 0)
                        {
                            Program.MessageBox("Attenzione il file selezionato non è di tipo Pregeo.");
                            return false;
                        }
                    }
                }
            }

            string filename = dlg.FileName;
            // Reached only if every line passed the check; the using block has already closed the
            // reader.
            Program.EngineMng.OpenFilePregeo(filename);
            Program.Database.SetLibrettoName(Path.GetFileNameWithoutExtension(filename));
            Program.InitializeControls();
            return true;
        }
        /// <summary>
        /// Hands the work folder and work file paths to the external plugin through registry
        /// values, runs it, then loads the files it left behind. With bImportElab true the
        /// elaborated coordinates are required and imported without asking.
        /// </summary>
        public static bool ImportFilePregeo(bool bImportElab = false)
        {
            // ExistPregeo is the precondition; a false result ends the command before anything is
            // deleted or written.
            if (!AnPregeoMng.ExistPregeo())
                return false;

            List<AnObject> alLibretto;
            Program.EngineMng.GetLibretto(out alLibretto);
            if (alLibretto.Count > 0)
            {
                Boolean bOk = Program.MessageBox("Vuoi rimuovere il progetto corrente?", true);
                if (!bOk)
                    return false;
            }
            // Old work files are removed so that the existence checks after the plugin runs only
            // find files written by this run.
            DeleteFilesTmp();

            string csSub = @"SOFTWARE\Melbelix Group\Melbelix\";
            // CreateSubKey opens the key under HKEY_CURRENT_USER, creating it when it is absent; a
            // null result stops the command with an exception.
            Microsoft.Win32.RegistryKey rkAKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(csSub);
            if (rkAKey == null)
            {
                // chiave non esiste
                throw new Exception("Chiave non esiste");
            }
            rkAKey.SetValue("WorkDir", AnCommon.LocalFolderPath);

            string strKey = @"SOFTWARE\Melbelix Group\Melbelix\IntPregeo\";
            Microsoft.Win32.RegistryKey rkKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(strKey);
            if (rkKey == null)
            {
                // chiave non esiste
                throw new Exception("Chiave non esiste");
            }
            string fullPregeo = AnCommon.WorkFilePath;
            string fullPRP = AnCommon.AggFilePath;
            rkKey.SetValue("PreFilePREGEO", fullPregeo);
            rkKey.SetValue("PreFilePRP", fullPRP);

            //START PREGEO EXE
            Microsoft.Win32.RegistryKey mKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Melbelix Group\Melbelix\IntPregeo");
            // The main window handle is stored in the Caller value as a 32-bit integer, next to a
            // fixed Command value.
            mKey.SetValue("Caller", Program.MainWindowHandle.ToInt32());
            mKey.SetValue("Command", 58908);
            mKey.Close();

            string csOcxPath = AnCommon.AnCompPregeoOcxPath;
            csOcxPath = @"C:\Program Files\Melbelix Group\Melbelix 2012\AnCompPregeo.ocx";
            // regsvr32 with /s registers the component silently, without showing its result
            // dialog.
            AnUtility.ProcessStart(@"c:\windows\system32\regsvr32.exe", "/s \"" + csOcxPath + "\"", true);

            string pregeoPlugin = AnCommon.PregeoPluginPath;
            AnUtility.ProcessStart(pregeoPlugin, "", true);

            string doc = AnCommon.WorkFilePath;
            string docLib = AnCommon.WorkLibFilePath;

            // If neither output exists the import returns false. The work file is preferred, and
            // WorkLibFilePath is used only when the work file is absent.
            if (!File.Exists(doc) && !File.Exists(docLib))
                return false;

            if (!File.Exists(doc))
                doc = docLib;

            // docCoord ends up either as the coordinate file path or as an empty string; the empty
            // string is what OpenFilePregeo receives when coordinates are not wanted or not
            // available.
            string docCoord = AnCommon.WorkCoordPath;
            if (File.Exists(docCoord))
            {
                // Without bImportElab the user decides, and answering no clears the path.
                if (!bImportElab)
                {
                    Boolean bOk = Program.MessageBox("Di questo libretto è possibile importare le coordinate elaborate da PREGEO. Si desidera importarle?", true);
                    if (!bOk)
                        docCoord = "";
                }
            }
            else
            {
                // With bImportElab the coordinate file is mandatory, so its absence aborts with a
                // message, even though the plugin has already run.
                if (bImportElab)
                {
                    Program.MessageBox("Per eseguire la Proposta di Aggiornamento è necessario importare un Libretto Elaborato.");
                    return false;
                }
                docCoord = "";
            }

            Program.EngineMng.OpenFilePregeo(doc, AnCommon.AggFilePath, docCoord);

            //Legge se c'è il parco nuovo e lo inserisce come nome per il file dat
            Microsoft.Win32.RegistryKey subKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Melbelix Group\Melbelix\IntPregeo");
            // WorkFilePar holds fields separated by '|'. The new libretto name is the third and
            // fourth characters of the first field followed by the whole second field.
            string csAnnoProt = subKey.GetValue("WorkFilePar").ToString();
            subKey.Close();

            // Example: "1234|567" gives cAnno "34" and the name "34567". A first field shorter
            // than 4 characters leaves cAnno empty, so the name is just the second field. With
            // fewer than two fields the libretto name is not changed.
            string[] vct = csAnnoProt.Split('|');
            if (vct.Length >= 2) 
            {
                string cAnno = "";
                if (vct[0].Length >= 4)
                {
                    cAnno = vct[0].Substring(2, 2);
                }
                string name = cAnno + vct[1];
                Program.Database.SetLibrettoName(name);
            }
            
            Program.InitializeControls();
            return true;
        }
        /// <summary>
        /// Appends a .dat file to the current libretto, so unlike the open commands there is no
        /// ExistLib confirmation.
        /// </summary>
        internal static bool AccodaFilePregeo()
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.Filter = "Dat files|*.dat|All files|*.*";
            bool? result = dlg.ShowDialog();
            if ((bool)!result)
                return false;

            //Accoda file pregeo
            Program.EngineMng.AccodaFilePregeo(dlg.FileName);

            Program.InitializeControls();
            return true;
        }
        /// <summary>
        /// Writes the libretto to a .dat file whose default name comes from Riga0. With bViewRiga09
        /// the Riga0/Riga9 dialogs are always shown; otherwise they appear only when Anno is empty,
        /// and cancelling them aborts the save.
        /// </summary>
        internal static bool SaveFilePregeo(bool bViewRiga09)
        {
            List<AnObject> alLibretto;
            Program.EngineMng.GetLibretto(out alLibretto);
            if (alLibretto.Count == 0)
            {
                Program.MessageBox("Attenzione nessun Libretto trovato.");
                return false;
            }

            //Input Riga0
            AnRiga0 cRiga0;
            Program.EngineMng.GetRiga0(out cRiga0);
            bool ok;
            if (bViewRiga09 || String.IsNullOrEmpty(cRiga0.Anno))
            {
                ok = SetRiga0Riga9();
                if (!ok)
                    return false;
            }
            // Read again because SetRiga0Riga9 may have stored new values.
            Program.EngineMng.GetRiga0(out cRiga0);

            // The default name is the last two characters of Anno followed by Protocollo, e.g.
            // Anno "12345678" and Protocollo "90" give "7890.dat". Anno needs at least two
            // characters here, or Substring throws.
            string cName = cRiga0.Anno.Substring(cRiga0.Anno.Length - 2, 2) + cRiga0.Protocollo + ".dat";

            var dlg = new Microsoft.Win32.SaveFileDialog();
            dlg.Filter = "Dat files|*.dat|All files|*.*";
            dlg.FileName = cName;
            if ((bool)!dlg.ShowDialog())
                return false;

            //Save .dat File and EMP
            cName = dlg.FileName;
            Program.EngineMng.SaveFilePregeo(cName);
            return true;
        }
        /// <summary>
        /// Collects formal errors into a list, then shows them in a report dialog, or a message
        /// when the list is empty. Riga0 is checked first, then every station of the libretto
        /// together with its points.
        /// </summary>
        public static void ViewReportErrori()
        {
            List<AnData> alRigheErrate = new List<AnData>();
            
            //Si prendono tutti gli oggetti, poi in base al tipo si ritrovano il resto delle informazioni.
            List<AnObject> alLibretto;
            Program.EngineMng.GetLibretto(out alLibretto);

            AnRiga0 cRiga0;
            Program.EngineMng.GetRiga0(out cRiga0);
            // The Riga0 checks form one else-if chain, so at most one Riga0 error is reported. It
            // is the first failing test in this order: Anno missing, Anno not 8 characters, then
            // Tecnico, Protocollo, CodeComune, Foglio and Mappale missing.
            if (String.IsNullOrEmpty(cRiga0.Anno))
            {
                AnData cData = new AnData("Riga 0 errata", "Il parametro Data è obbligatorio");
                alRigheErrate.Add(cData);
            }
            else if (cRiga0.Anno.Length != 8)
            {
                AnData cData = new AnData("Riga 0 errata", "Il parametro Data deve essere di 8 caratteri");
                alRigheErrate.Add(cData);
            }
            else if (String.IsNullOrEmpty(cRiga0.Tecnico))
            {
                AnData cData = new AnData("Riga 0 errata", "Il parametro Tecnico è obbligatorio");
                alRigheErrate.Add(cData);
            }
            else if (String.IsNullOrEmpty(cRiga0.Protocollo))
            {
                AnData cData = new AnData("Riga 0 errata", "Il parametro Protocollo è obbligatorio");
                alRigheErrate.Add(cData);
            }
            else if (String.IsNullOrEmpty(cRiga0.CodeComune))
            {
                AnData cData = new AnData("Riga 0 errata", "Il parametro Comune è obbligatorio");
                alRigheErrate.Add(cData);
            }
            else if (String.IsNullOrEmpty(cRiga0.Foglio))
            {
                AnData cData = new AnData("Riga 0 errata", "Il parametro Foglio è obbligatorio");
                alRigheErrate.Add(cData);
            }
            else if (String.IsNullOrEmpty(cRiga0.Mappale))
            {
                AnData cData = new AnData("Riga 0 errata", "Il parametro Mappale è obbligatorio");
                alRigheErrate.Add(cData);
            }

            foreach (AnObject cObj in alLibretto)
            {
                if (cObj is AnStationCel)
                {
                    //Sia punto di stazione che punti della stazione
                    List<AnPointCel> alPoints = new List<AnPointCel>();
                    AnStationCel cStation = cObj as AnStationCel;
                    cStation.GetItems(alPoints);
                    // A name passes if it starts with "PF" or if AnUtility.IsNumber accepts it:
                    // "PF01" and "12" pass, while "A12" is reported.
                    if (!cStation.Name.StartsWith("PF") && !AnUtility.IsNumber(cStation.Name))
                    {
                        AnData cData = new AnData("Nome Punto " + cStation.Name + " errato", "Per i Nomi dei Punti sono previsti solo numeri");
                        alRigheErrate.Add(cData);
                    }
                    foreach (AnObject cItem in alPoints)
                    {
                        AnPointCel cPoint = cItem as AnPointCel;
                        if (!cPoint.Name.StartsWith("PF") && !AnUtility.IsNumber(cPoint.Name))
                        {
                            AnData cData = new AnData("Punto " + cPoint.Name + " errato", "Per i Nomi dei Punti sono previsti solo numeri");
                            alRigheErrate.Add(cData);
                        }
                        // Comments follow the opposite rule: a comment that IsNumber accepts is
                        // reported.
                        if (AnUtility.IsNumber(cPoint.Commento))
                        {
                            AnData cData = new AnData("Punto " + cPoint.Name + " errato", "I Commenti dei Punti non possono essere numeri");
                            alRigheErrate.Add(cData);
                        }
                    }
                }
                else if (cObj is AnStationGPS)
                {
                    //Sia punto di stazione che punti della stazione
                    AnStationGPS cStation = cObj as AnStationGPS;
                    // GPS stations and points follow the same name and comment rules as CEL ones.
                    // The only difference is that the station's error is labelled "Punto" instead
                    // of "Nome Punto".
                    if (!cStation.Name.StartsWith("PF") && !AnUtility.IsNumber(cStation.Name))
                    {
                        AnData cData = new AnData("Punto " + cStation.Name + " errato", "Per i Nomi dei Punti sono previsti solo numeri");
                        alRigheErrate.Add(cData);
                    }
                    List<AnPointGPS> alPoints = new List<AnPointGPS>();
                    cStation.GetItems(alPoints);
                    foreach (AnObject cItem in alPoints)
                    {
                        AnPointGPS cPoint = cItem as AnPointGPS;
                        if (!cPoint.Name.StartsWith("PF") && !AnUtility.IsNumber(cPoint.Name))
                        {
                            AnData cData = new AnData("Punto " + cPoint.Name + " errato", "Per i Nomi dei Punti sono previsti solo numeri");
                            alRigheErrate.Add(cData);
                        }
                        if (AnUtility.IsNumber(cPoint.Commento))
                        {
                            AnData cData = new AnData("Punto " + cPoint.Name + " errato", "I Commenti dei Punti non possono essere numeri");
                            alRigheErrate.Add(cData);
                        }
                    }
                }
                else if (cObj is AnAllineamento)
                {

                }
                else if (cObj is AnCommento)
                {

                }
                else if (cObj is AnPolygonal)
                {

                }
                else if (cObj is AnPolygon)
                {
                    AnPolygon cObjPoly = cObj as AnPolygon;
                    string cCategoria;
                    Boolean bIsVarco;
                    Program.EngineMng.IsVertex(cObjPoly, out cCategoria, out bIsVarco);
                }
            }

            if (alRigheErrate.Count > 0)
            {
                AnReportErrorDlg dlg = new AnReportErrorDlg(alRigheErrate);
                Program.ShowDialog(dlg);
            }
            else
            {
                Program.MessageBox("Nessun errore formale trovato.");
            }
        }
        /// <summary>
        /// Prepares the work files and registry values for the external plugin, then starts it with
        /// "-E". Requires a libretto and ExistPregeo. The Riga0/Riga9 dialogs appear only with
        /// bViewRiga09, and cancelling them aborts before any file is written.
        /// </summary>
        public static bool ExportFilePregeo(bool bViewRiga09)
        {
            List<AnObject> alLibretto;
            Program.EngineMng.GetLibretto(out alLibretto);
            if (alLibretto.Count == 0)
            {
                Program.MessageBox("Attenzione nessun Libretto trovato.");
                return false;
            }

            //Controlla esistenza pregeo
            if (!AnPregeoMng.ExistPregeo())
                return false;

            //Input Riga0
            bool ok = false;
            if (bViewRiga09)
            {
                ok = SetRiga0Riga9();
                if (!ok)
                    return false;
            }

            // The IsMatrCovZero setting is applied to the libretto before any file is written, so
            // every exported file reflects it.
            Program.EngineMng.SetMatCovZero(alLibretto, Properties.Settings.Default.IsMatrCovZero);

            //Write in c:\dat\doc file for pregeo
            DeleteFilesTmp();
            // DeleteFilesTmp runs just before, so the files written below replace any from earlier
            // runs.
            string csWorkFilePath = AnCommon.WorkFilePath;
            //Scrive le stazioni GPS come se fossero CEL e il punto di stazione GPS come un punto CEL
            List<AnGlobalStationGPS> alStazGPS;
            Program.EngineMng.GetLibrettoGPS(out alStazGPS);
            // GPS stations are switched to the CEL form only around the first EngineExport call
            // and switched back right after it. The later mode-4 export and the engine data
            // therefore keep the original GPS form.
            Program.EngineMng.ReplaceLibrettoPointsTipologia(alStazGPS, false);
            AnJobs.Analist.EngineExport(Program.EngineMng.m_hEngine, csWorkFilePath, 1);
            Program.EngineMng.ReplaceLibrettoPointsTipologia(alStazGPS, true);

            //Write in c:\dat\doc file prp
            string cFile = AnCommon.AggFilePath;
            // ok records whether the proposal file was written. Below, it decides whether
            // PreFilePRP names that file or is left empty.
            ok = Program.EngineMng.SaveFilePropostaPregeo(cFile);

            //Write in c:\dat\doc file lib
            string csWorkLibFilePath = AnCommon.WorkLibFilePath;
            AnJobs.Analist.EngineExport(Program.EngineMng.m_hEngine, csWorkLibFilePath, 4);

            //START PREGEO EXE
            string strKey = @"SOFTWARE\Melbelix Group\Melbelix\";
            Microsoft.Win32.RegistryKey rkKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(strKey);
            if (rkKey == null)
            {
                // chiave non esiste
                throw new Exception("Chiave non esiste");
            }
            rkKey.SetValue("WorkDir", AnCommon.LocalFolderPath);

            string csSub = @"SOFTWARE\Melbelix Group\Melbelix\IntPregeo\";
            Microsoft.Win32.RegistryKey rkSubKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(csSub);
            if (rkSubKey == null)
            {
                // chiave non esiste
                throw new Exception("Chiave non esiste");
            }
            rkSubKey.SetValue("PreFilePREGEO", csWorkFilePath);
            if (ok)
                rkSubKey.SetValue("PreFilePRP", cFile);
            else
                rkSubKey.SetValue("PreFilePRP", "");
            string strVal;
            // When the database has no libretto state, "I" is written instead.
            ok = Program.Database.GetStatoLibretto(out strVal);
            if (!ok)
                strVal = "I";
            rkSubKey.SetValue("PreLibStatoIns", strVal);
            
            //Legge se c'è estratto
            string cEstratto;
            // With an extract name, the flag is "S" and both file values are built from that name.
            // Without one, the flag is "N" and both values are empty.
            ok = Program.Database.GetEstrattoName(out cEstratto);
            if (ok)
            {
                rkSubKey.SetValue("PreAssActionEMP_PNG", "S");
                rkSubKey.SetValue("PreAssEMP", cEstratto + ".emp");
                rkSubKey.SetValue("PreAssPNG", cEstratto + ".emp");
            }
            else
            {
                rkSubKey.SetValue("PreAssActionEMP_PNG", "N");
                rkSubKey.SetValue("PreAssEMP", "");
                rkSubKey.SetValue("PreAssPNG", "");
            }
            AnRiga0 cRiga0;
            Program.EngineMng.GetRiga0(out cRiga0);
            string cAnno = cRiga0.Anno;
            // When Anno is longer than two characters, PreAnno is "20" plus its last two
            // characters: "12345678" gives "2078". Otherwise PreAnno is the current year in yyyy
            // form.
            if (cAnno.Length > 2)
            {
                cAnno = cRiga0.Anno.Substring(cRiga0.Anno.Length - 2, 2);
                rkSubKey.SetValue("PreAnno", "20" + cAnno);
            }
            else
            {
                cAnno = DateTime.Now.ToString("yyyy");
                rkSubKey.SetValue("PreAnno", cAnno);
            }
            rkSubKey.SetValue("PreProt", cRiga0.Protocollo);
            rkSubKey.SetValue("PreNatura", "S");

            //Aggionorna OCX su Client
            string strProgramFilesPath = AnCommon.AnCompPregeoOcxPath;
            // The component is registered again silently on every export, before the plugin
            // starts.
            AnUtility.ProcessStart(@"c:\windows\system32\regsvr32.exe", "/s \"" + strProgramFilesPath + "\"", true);

            //Esegue Pregeo
            string pregeoPlugin = AnCommon.PregeoPluginPath;
            // The plugin starts only after all the registry values above have been written.
            AnUtility.ProcessStart(pregeoPlugin, "-E", true);

            return true;
        }
        /// <summary>
        /// "Elaborazione dei dati" del ribbon Proposta: il libretto va in Pregeo come con ExportFilePregeo; le righe 0 e 9
        /// si chiedono solo se mancano (bNew). Senza Proposta si chiede conferma di mandare il solo Libretto.
        /// </summary>
        internal static bool ExportFilePregeoWizard(bool bNew, bool bThereIsProposta)
        {
            if (!bThereIsProposta && !Program.MessageBox("Attenzione nessuna Proposta di aggiornamento trovata. Esportare in Pregeo il solo Libretto?", true))
                return false;
            return ExportFilePregeo(bNew);
        }
#endregion
#region Edm
        /// <summary>
        /// Riga0 e Riga9
        /// </summary>
        internal static bool SetRiga0Riga9()
        {
            AnRiga0 cRiga0;
            Program.EngineMng.GetRiga0(out cRiga0);
            // The dialog receives cRiga0 by ref, and SetRiga0 stores whatever the dialog left in
            // it. Because Riga0 is stored before the Riga9 dialog opens, cancelling that second
            // dialog returns false but keeps the new Riga0.
            AnRiga0Dlg DlgRiga = new AnRiga0Dlg(ref cRiga0);
            bool bRes = Program.ShowDialog(DlgRiga);
            if (!bRes)
            {
                return false;
            }
            Program.EngineMng.SetRiga0(cRiga0);

            AnRiga9 cRiga9;
            Program.EngineMng.GetRiga9(out cRiga9);
            AnRiga9Dlg DlgRiga1 = new AnRiga9Dlg(ref cRiga9);
            bRes = Program.ShowDialog(DlgRiga1);
            if (!bRes)
            {
                return false;
            }
            Program.EngineMng.SetRiga9(cRiga9);
            return true;
        }
        /// <summary>
        /// Copia in Pregeo Edm
        /// </summary>
        /// <returns></returns>
        public static bool CopyEdmInPregeo()
        {
            //Controlla esistenza pregeo
            if (!AnPregeoMng.ExistPregeo())
                return false;

            //Selezione file
            OpenFileDialog theDlg = new OpenFileDialog();
            // Several files may be chosen. Each is copied into the ESTRATTI subfolder of
            // AnPregeoMng.PathPregeo under its own file name.
            theDlg.Multiselect = true;
            theDlg.Filter = "Estratti di Mappa (*.png, *.tif, *.emp)|*.png;*.tif;*.emp";
            DialogResult theRes = theDlg.ShowDialog();
            // Only Cancel counts as an abort; any other dialog result goes on to the copy loop.
            if (theRes == DialogResult.Cancel)
                return false;

            string pathPregeoEstratti = AnPregeoMng.PathPregeo + @"\ESTRATTI";
            string pathDest;
            foreach (string cPath in theDlg.FileNames)
            {
                pathDest = pathPregeoEstratti + @"\" + Path.GetFileName(cPath);
                // An existing target is deleted and replaced only if the user agrees. Declining
                // skips that file, and the loop continues with the next one.
                if (File.Exists(pathDest))
                {
                    Boolean bOk = Program.MessageBox("Attenzione il file " + cPath + " esiste già nella cartella di PREGEO.\nSi vuole sostituirlo?", true);
                    if (bOk)
                    {
                        File.Delete(pathDest);
                    }
                    else
                    {
                        continue;
                    }
                }
                File.Copy(cPath, pathDest);
            }
            return true;
        }
        /// <summary>
        /// Carica estratto da Pregeo
        /// </summary>
        /// <returns></returns>
        public static bool LoadEstrattoFromPregeo()
        {
            //Controlla esistenza pregeo
            if (!AnPregeoMng.ExistPregeo())
                return false;

            // GetEstratto's result only tells whether an extract exists; the list is not used.
            List<AnObject> alLibretto;
            bool bOk = Program.EngineMng.GetEstratto(out alLibretto);
            if (bOk)
            {
                bOk = Program.MessageBox("Attenzione esiste già un Estratto di Mappa. Sovrascrivere quello esistente?", true);
                if (!bOk)
                    return false;
            }
            AnPropCaricaEdmDlg dlg = new AnPropCaricaEdmDlg();
            bOk = Program.ShowDialog(dlg);
            if (!bOk)
                return false;

            // The entry chosen in the dialog goes to LoadEstratto; a false result is reported as
            // no matching emp file.
            AnData cEmpValue = dlg.m_cFileSelected;

            bOk = AnPregeoMng.LoadEstratto(cEmpValue);
            if (!bOk)
            {
                Program.MessageBox("Attenzione nessun file emp corrispondente trovato!");
                return false;
            }

            return true;
        }
#endregion
#region Seleziona Punto
        /// <summary>
        /// Seleziona PointName
        /// </summary>
        /// <returns></returns>
        public static bool SelectPointName(out string csName)
        {
            // csName is assigned first, so the caller gets "" on every failure path.
            csName = "";

            //Selezione
            long lId;
            // Any positive result from SelectEntity counts as no selection and gives false.
            int nRet = Program.PromptMng.SelectEntity("", "Selezionare un punto del Libretto:", out lId);
            if (nRet > 0)
            {
                return false;
            }

            // The picked entity must map to a libretto point name in the database; otherwise the
            // result is false.
            Boolean bOk = Program.Database.GetPointName(lId, out csName);
            if (!bOk)
            {
                return false;
            }
            Program.PromptMng.EditorWriteMessage("Trovato Punto " + csName);
            return true;
        }
        /// <summary>
        /// Variant used for repeated picking that returns an AnSelOpt code instead of a bool.
        /// Positive SelectEntity codes pass through unchanged, an entity without a point name gives
        /// Continue, and a found point is recoloured and gives Ok.
        /// </summary>
        public static int SelectPointName(out string csName, Boolean bChangeColor)
        {
            csName = "";

            //Selezione
            long lId;
            int nRet = Program.PromptMng.SelectEntity("", "Selezionare un punto del Libretto:", out lId);
            if (nRet > 0)
            {
                return nRet;
            }

            Boolean bOk = Program.Database.GetPointName(lId, out csName);
            if (!bOk)
            {
                return (int)AnSelOpt.Continue;
            }
            Program.PromptMng.EditorWriteMessage("Trovato Punto " + csName);

            Program.PromptMng.SetEntityColor(lId, 5);
            return (int)AnSelOpt.Ok;
        }

        /// <summary>
        /// Picks a drawing point starting from cBasePnt and returns the name and coordinates of an
        /// extract point. A nearby existing point is reused; otherwise a new point is named and
        /// registered at the picked position. Returns false only when the pick result is not Ok.
        /// </summary>
        public static bool SelectPointEstratto(AnPoint3d cBasePnt, out string csName, out double dEmpX, out double dEmpY, out double dEmpZ)
        {
            csName = "";
            dEmpX = 0.0;
            dEmpY = 0.0;
            dEmpZ = 0.0;

            AnPoint3d cPnt3d;
            int nRet = Program.PromptMng.SelectPoint("Selezionare un punto del disegno:", true, cBasePnt, out cPnt3d);
            if (nRet != (int)AnSelOpt.Ok)
            {
                return false;
            }

            // The search uses only the picked X and Y, with 0.01 passed as the distance argument.
            // When a point is found, the out values already hold its name and coordinates.
            bool bFound = AnJobs.Analist.GetPointNear(Program.EngineMng.m_hEngine, cPnt3d.X, cPnt3d.Y, 0.01, out csName, out dEmpX, out dEmpY, out dEmpZ);
            if (!bFound)
            {
                // With no point nearby, GetNextName supplies a new name, and CoordDicSet stores
                // the picked coordinates under it so that later lookups can find the point.
                AnJobs.Analist.GetNextName(Program.EngineMng.m_hEngine, "1001", "@", out csName);
                dEmpX = cPnt3d.X;
                dEmpY = cPnt3d.Y;
                dEmpZ = cPnt3d.Z;
                AnJobs.Analist.CoordDicSet(Program.EngineMng.m_hEngine, 2, csName, dEmpX, dEmpY, dEmpZ, false);
            }
            else
            {
                return true;
            }

            return true;
        }
        public static bool SelectPointEstrattoName(out string csName)
        {
            csName = "";

            //Selezione
            long lId;
            int nRet = Program.PromptMng.SelectEntity("TEXT", "Selezionare un punto dell'Estratto:", out lId);
            if (nRet > 0)
            {
                return false;
            }

            csName = Program.PromptMng.GetTextFromId(lId);
            if (String.IsNullOrEmpty(csName))
                return false;

            Program.PromptMng.EditorWriteMessage("Trovato Punto " + csName);
            return true;
        }
        /// <summary>
        /// Builds one orientation pair from two picks: a libretto point, then a point on the
        /// extract. The libretto point's current coordinates serve as the base for the second pick,
        /// while the stored pair uses its original X and Y. Every Z value is dropped.
        /// </summary>
        internal static bool SelectPointOrienta(out AnOrientaPoint cPntOrient)
        {
            cPntOrient = null;
            // Focus moves to the drawing first so that the pick prompt is active there.
            Program.PromptMng.SetFocusToActiveDocument();
            string csId;
            bool bFound = AnMenuController.SelectPointName(out csId);
            if (!bFound)
                return false;

            double dX, dY, dZ;
            // GetCoordOrig and GetCoord must both find the name. Either failure ends with false
            // and leaves cPntOrient null.
            bFound = Program.EngineMng.GetCoordOrig(csId, out dX, out dY, out dZ);
            if (!bFound)
                return false;

            double dXPos, dYPos, dZPos;
            int nAuxProp;
            bFound = Program.EngineMng.GetCoord(csId, out dXPos, out dYPos, out dZPos, out nAuxProp);
            if (!bFound)
                return false;

            AnPoint3d cPoint = new AnPoint3d(dXPos, dYPos, dZPos);
            string cName;
            double dEmpX, dEmpY, dEmpZ;
            bFound = AnMenuController.SelectPointEstratto(cPoint, out cName, out dEmpX, out dEmpY, out dEmpZ);
            if (!bFound)
                return false;

            cPntOrient = new AnOrientaPoint(csId, cName, dX, dY, dEmpX, dEmpY);
            return true;
        }
        /// <summary>
        /// Returns 0 when the pick is not Ok or the point lies in no area, 1 with a proposal area
        /// and 2 with an extract stralcio area. When both contain the point, the proposal area
        /// wins.
        /// </summary>
        internal static int SelectPropostaOrEstrattoArea(string csPrompt, out AnGlobalArea cAreaSel)
        {
            cAreaSel = null;
            AnPoint3d PntSel;
            int nRet = Program.PromptMng.SelectPoint(csPrompt, false, null, out PntSel);
            if (nRet != (int)AnSelOpt.Ok)
            {
                return 0;
            }

            //Controllo dell'area selezionata
            List<AnGlobalArea> cAreasEstrattoStrl;
            Program.EngineMng.GetEstrattoStralcioAree(out cAreasEstrattoStrl);
            List<AnGlobalArea> cAreasProposta;
            Program.EngineMng.GetPropostaAree(out cAreasProposta);

            AnGlobalArea areaProp, areaPar;
            Boolean bFoundProp = Program.EngineMng.FindArea(PntSel, cAreasProposta, out areaProp);
            Boolean bFoundPar = Program.EngineMng.FindArea(PntSel, cAreasEstrattoStrl, out areaPar);
            if (bFoundProp && !bFoundPar)
            {
                cAreaSel = areaProp;
                return 1;
            }
            else if (!bFoundProp && bFoundPar)
            {
                cAreaSel = areaPar;
                return 2;
            }
            else if (bFoundProp && bFoundPar)
            {
                cAreaSel = areaProp;
                return 1;
            }
            return 0;
        }
        /// <summary>
        /// Returns whether an extract stralcio area contains the picked point, giving that area in
        /// cAreaSel; a pick that is not Ok returns false with cAreaSel null.
        /// </summary>
        internal static bool SelectEstrattoArea(string csPrompt, out AnGlobalArea cAreaSel)
        {
            cAreaSel = null;
            AnPoint3d PntSel;
            int nRet = Program.PromptMng.SelectPoint("Selezionare un punto:", false, null, out PntSel);
            if (nRet != (int)AnSelOpt.Ok)
            {
                return false;
            }

            //Controllo dell'area selezionata
            List<AnGlobalArea> cAreasEstrattoStrl;
            Program.EngineMng.GetEstrattoStralcioAree(out cAreasEstrattoStrl);

            return Program.EngineMng.FindArea(PntSel, cAreasEstrattoStrl, out cAreaSel);
        }
        /// <summary>
        /// The codes here differ from SelectPropostaOrEstrattoArea: 0 means an area was found and
        /// selected in the drawing, 1 that the pick was cancelled, 2 that the point is in no area.
        /// The implied selection is cleared in both failure cases.
        /// </summary>
        internal static int SelectPropostaArea(string csPrompt, bool bIsOnlyParticelle, out AnGlobalArea cAreaSel)
        {
            cAreaSel = null;
            AnPoint3d PntSel;
            int nRet = Program.PromptMng.SelectPoint(csPrompt, false, null, out PntSel);
            if (nRet > 0)
            {
                Program.PromptMng.ClearImpliedSelection();
                return 1;
            }

            //Controllo dell'area selezionata
            List<AnGlobalArea> cAreasProposta;
            if (bIsOnlyParticelle)
            {
                // When bIsOnlyParticelle is true, only parcels and buildings are searched (not the
                // annexed buildings); otherwise all proposal areas are.
                Program.EngineMng.GetPropostaParticelle(true, out cAreasProposta);
            }
            else
            {
                Program.EngineMng.GetPropostaAree(out cAreasProposta);
            }
            
            bool bFoundArea = Program.EngineMng.FindArea(PntSel, cAreasProposta, out cAreaSel);
            if (bFoundArea)
            {
                List<AnPoint3d> vP = AnUtility.GetPoints3dList(cAreaSel.PolyPoints);
                // The polygon on the LayerCATProposta layer at the picked point is selected in the
                // drawing, with bIsOnlyParticelle passed along.
                Program.PromptMng.SelectionSinglePoly(PntSel, Properties.Settings.Default.LayerCATProposta, bIsOnlyParticelle);
                return 0;
            }
            else
            {
                Program.PromptMng.ClearImpliedSelection();
                return 2;
            }
        }
        /// <summary>
        /// Bool wrapper over the int overload. When no prompt is given, a default one is used. A
        /// cancel returns false silently, a miss returns false with a message, and a hit returns
        /// the area's AnPolygon.
        /// </summary>
        internal static bool SelectPropostaArea(string csPrompt, bool bGetOnlyParticelle, out AnPolygon cAreaObj)
        {
            cAreaObj = null;
            if (String.IsNullOrEmpty(csPrompt))
                csPrompt = "Selezionare un punto interno ad una Particella:";

            AnGlobalArea areaSel;
            int nRet = AnMenuController.SelectPropostaArea(csPrompt, bGetOnlyParticelle, out areaSel);
            if (nRet == 1)
            {
                return false;
            }
            else if (nRet == 2)
            {
                Program.MessageBox("Particella selezionata non corretta.");
                return false;
            }
            cAreaObj = areaSel.AnPolygon;
            return true;
        }

        #endregion
#region Inserisci
        /// <summary>
        /// The station is inserted into the engine before the dialog, so it already exists while it
        /// is edited. Cancelling deletes it again, and confirming applies the dialog values with
        /// ModifyStation.
        /// </summary>
        internal static bool InsertStationCel()
        {
            //inserisci stazione celerimetrica
            string csPName = Program.EngineMng.GetNextStationName();
            AnGlobalStation cStation = new AnGlobalStation(csPName, 0.0, 0.0);
            AnStationCel pStationSel;
            Program.EngineMng.InsertStation(cStation, false, out pStationSel);

            //Edit StationsList
            AnStationCelDlg dlg = new AnStationCelDlg(ref cStation);
            if (!Program.ShowDialog(dlg))
            {
                Program.EngineMng.DeleteItem(pStationSel);
                return false;
            }
            Program.EngineMng.ModifyStation(pStationSel, cStation);
            return true;
        }
        /// <summary>
        /// Creates a CEL station at a picked drawing point. When the libretto has no stations yet,
        /// a default station "100" is inserted instead, and the picked point is not used.
        /// </summary>
        internal static bool InsertStationGraphic()
        {
            AnPoint3d cPnt3d;
            int nRet = Program.PromptMng.SelectPoint("Seleziona il punto di inserimento", false, null, out cPnt3d);
            if (nRet != (int)AnSelOpt.Ok)
                return false;

            //Edit StationsList
            List<AnData> vAnData = new List<AnData>();
            Program.EngineMng.GetStationsList(out vAnData);
            if (vAnData.Count == 0)
            {
                AnGlobalStation st = new AnGlobalStation("100", 10, 100);
                AnStationCel cCelSel;
                Program.EngineMng.InsertStation(st, true, out cCelSel);
                return true;
            }

            Boolean bIsElabPianoQ = Properties.Settings.Default.IsElabPianoQ;
            string cCurrentName = Program.EngineMng.GetNextStationName();
            AnStationGraficaDlg dlg = new AnStationGraficaDlg(cCurrentName, vAnData, bIsElabPianoQ);
            if (!Program.ShowDialog(dlg))
                return false;

            // Values read back from the dialog: the reference station, the new station name, the
            // station height and the instrument height.
            AnData cStationSel = dlg.StationSel;
            cCurrentName       = dlg.StationName;
            double dStationH   = dlg.QuotaStazione;
            double dStrumentH  = dlg.HStrum;
            string csOldName, csNewName;
            AnObject objRemoved;
            // A point already at the picked X,Y is removed from the survey first, so the new
            // station takes its place instead of duplicating it.
            bool bOk = Program.EngineMng.GetPointByCoord(cPnt3d.X, cPnt3d.Y, out csOldName, out csNewName, out objRemoved);
            if (bOk)
            {
                Program.EngineMng.Survey.DeleteItem(objRemoved);
            }

            // The station is created directly in the engine, then the libretto is redrawn.
            AnJobs.Analist.CelCreateStaz(Program.EngineMng.m_hEngine, cCurrentName, cPnt3d.X, cPnt3d.Y, dStationH, cStationSel.Name, dStrumentH);
            Program.EngineMng.DrawLibretto(true, true, true);
            return true;
        }
        /// <summary>
        /// The dialog starts with an empty point collection and fills it by ref; the result is
        /// inserted only on OK.
        /// </summary>
        internal static bool InsertPoligonale()
        {
            ObservableCollection<AnGlobalPoint> cPoints = new ObservableCollection<AnGlobalPoint>();
            AnPoligonaleDlg Dlg = new AnPoligonaleDlg(ref cPoints);
            if (!Program.ShowDialog(Dlg))
            {
                return false;
            }

            Program.EngineMng.InsertPoligonale(cPoints);
            return true;
        }
        /// <summary>
        /// The alignment is inserted from the dialog's fields only when the dialog is confirmed.
        /// </summary>
        internal static bool InsertAllineamento()
        {
            ObservableCollection<AnGlobalPoint> cPointsList = new ObservableCollection<AnGlobalPoint>();
            AnAllineamentoDlg dlg = new AnAllineamentoDlg(cPointsList);
            if (!Program.ShowDialog(dlg))
                return false;
            Program.EngineMng.InsertAllineamento(dlg.PuntoOrig, dlg.PuntoOrient, 
                dlg.Angolo, dlg.Commento, dlg.IsAux, dlg.PointsList);
            return true;
        }
        internal static bool InsertAllAlt()
        {
            ObservableCollection<AnGlobalPoint> cPointsList = new ObservableCollection<AnGlobalPoint>();
            AnAllineamentoAltDlg Dlg = new AnAllineamentoAltDlg(ref cPointsList);
            if (!Program.ShowDialog(Dlg))
            {
                return false;
            }
            return true;
        }
        internal static bool InsertAllAltFiliMedi()
        {
            ObservableCollection<AnGlobalPoint> cPointsList = new ObservableCollection<AnGlobalPoint>();
            AnAllAltFiliMediDlg Dlg = new AnAllAltFiliMediDlg(ref cPointsList);
            if (!Program.ShowDialog(Dlg))
            {
                return false;
            }
            return true;
        }
        internal static bool InsertContorno()
        {
            ObservableCollection<AnGlobalPoint> cPointsList = new ObservableCollection<AnGlobalPoint>();
            // Modeless, so this method returns true at once while the dialog stays open.
            // ModifyContorno uses the same dialog, passing the polygon, its area, its perimeter
            // and false instead.
            AnContornoDlg Dlg = new AnContornoDlg(null, ref cPointsList, 0.0, 0.0, true);
            Program.ShowModeless(Dlg);
            return true;
        }
        internal static void InsertPV()
        {
            // Nothing is inserted if the dialog is cancelled; otherwise the point name and
            // direction flag go to InsertPV.
            AnPVDlg Dlg = new AnPVDlg();
            bool bOk = Program.ShowDialog(Dlg);
            if (!bOk)
                return;

            string csPName = Dlg.PuntoName;
            bool bIsDir = Dlg.IsDirection;
            Program.EngineMng.InsertPV(csPName, bIsDir);
        }
        internal static bool InsertCommento()
        {
            // The dialog starts with an empty comment, which is inserted as a new comment on OK.
            AnCommentoDlg Dlg = new AnCommentoDlg("");
            bool bOk = Program.ShowDialog(Dlg);
            if (!bOk)
                return false;

            string cCommento = Dlg.Commento;
            Program.EngineMng.InsertCommento(cCommento);
            return true;
        }
        /// <summary>
        /// Edits the single relazione. An existing relazione's text pre-fills the dialog, otherwise
        /// it starts empty. The result goes to ModifyRelazione together with whatever GetRelazione
        /// returned.
        /// </summary>
        internal static bool InsertRelazione()
        {
            AnRelazione Rel;
            bool bExist = Program.EngineMng.GetRelazione(out Rel);
            string cCommento = "";
            if (bExist)
                cCommento = Rel.Name;

            AnRelazioneDlg Dlg = new AnRelazioneDlg(cCommento);
            bool bOk = Program.ShowDialog(Dlg);
            if (!bOk)
                return false;

            cCommento = Dlg.Relazione;
            Program.EngineMng.ModifyRelazione(Rel, cCommento);
            return true;
        }
        /// <summary>
        /// Loads the PF station and its points and opens the same editor used by ModifyFiduciali.
        /// The return value is true even when that dialog is cancelled.
        /// </summary>
        internal static bool InsertFiduciali()
        {
            AnStationPF cStationPF;
            ObservableCollection<AnGlobalPF> cPointsPF;
            Program.EngineMng.GetFiduciali(out cStationPF, out cPointsPF);

            ModifyFiduciali(cStationPF, cPointsPF);
            return true;
        }
#endregion
#region Modifica
        /// <summary>
        /// Edits a CEL station through its dialog, then applies it. Also keeps
        /// Properties.Settings.Default.Caposaldo valid: if before the edit it named the station or
        /// one of its points, and after the edit it names neither, it is moved to the station's new
        /// name and saved.
        /// </summary>
        internal static void ModifyStationCel(AnStationCel cStation)
        {
            if (cStation == null)
                return;

            string cName, cCommento;
            double dStrumH;
            Program.EngineMng.GetStationData(cStation, out cName, out cCommento, out dStrumH);

            ObservableCollection<AnGlobalPoint> cPointsList;
            Program.EngineMng.GetStationPoints(cStation, out cPointsList);
            AnGlobalStation station = new AnGlobalStation(cName, cCommento, dStrumH, cPointsList);

            string cPutName = Properties.Settings.Default.Caposaldo;
            bool bCheckIsPoint = false;
            if (cPutName == station.Name)
            {
                bCheckIsPoint = true;
            }
            else
            {
                foreach (AnGlobalPoint cPoint in station.PointsList)
                {
                    if (cPoint.Nome == cPutName)
                    {
                        bCheckIsPoint = true;
                        break;
                    }
                }
            }

            string csName = station.Name;

            AnStationCelDlg Dlg = new AnStationCelDlg(ref station);
            if (!Program.ShowDialog(Dlg))
            {
                return;
            }
            // Example: Caposaldo "101" is a point of station "100", and the user renames that
            // point to "105". No name matches any more, so Caposaldo becomes "100".
            if (bCheckIsPoint)
            {
                bool bOk = true;
                if (cPutName == station.Name)
                    bOk = false;
                else
                {
                    foreach (AnGlobalPoint cPoint in station.PointsList)
                    {
                        if (cPoint.Nome == cPutName)
                        {
                            bOk = false;
                            break;
                        }
                    }
                }
                if (bOk)//Attenzione nuova stazione non assegnata va aggiornata
                {
                    Properties.Settings.Default.Caposaldo = station.Name;
                    Properties.Settings.Default.Save();
                }
            }

            // A renamed station is renamed throughout the libretto before ModifyStation applies
            // the dialog values. csName still holds the name from before the dialog.
            if (station.Name != csName)
            {
                Program.EngineMng.ReplacePointNameInLibretto(csName, station.Name);
            }
            Program.EngineMng.ModifyStation(cStation, station);
        }
        /// <summary>
        /// Applies the same Caposaldo rule as ModifyStationCel to a GPS station, and also refreshes
        /// QuotaCaposaldo from the station's coordinates. The engine stream is saved before the
        /// dialog and written back on cancel, which restores it to its state before the dialog
        /// opened.
        /// </summary>
        internal static void ModifyStationGps(AnStationGPS cStation)
        {
            AnGlobalStationGPS cStatGps;
            Program.EngineMng.GetGlobalStationGps(cStation, out cStatGps);
            List<AnGlobalStationGPS> alLibretto;
            Program.EngineMng.GetStationsGpsList(out alLibretto, cStation);

            string cPutName = Properties.Settings.Default.Caposaldo;
            bool bCheckIsPoint = false;
            if (cPutName == cStatGps.Name)
            {
                bCheckIsPoint = true;
            }
            else
            {
                foreach (AnGlobalStationGPS cPoint in cStatGps.PointsList)
                {
                    if (cPoint.Name == cPutName)
                    {
                        bCheckIsPoint = true;
                        break;
                    }
                }
            }

            string cName = cStatGps.Name;
            List<string> alLines;
            // Snapshot of stream 1, taken before the dialog can change anything.
            Program.EngineMng.StreamRead(out alLines, 1);
            AnStationGPSDlg dlg = new AnStationGPSDlg(cStatGps, alLibretto);
            if (!Program.ShowDialog(dlg))
            {
                Program.EngineMng.StreamWrite(alLines, false, 1);
                alLines.Clear();
                return;
            }
            alLines.Clear();

            // From here on cStatGps is the edited station returned by the dialog, while cName
            // still holds the name from before.
            cStatGps = dlg.StationGps;
            if (bCheckIsPoint)
            {
                bool bOk = true;
                if (cPutName == cStatGps.Name)
                    bOk = false;
                else
                {
                    foreach (AnGlobalStationGPS cPoint in cStatGps.PointsList)
                    {
                        if (cPoint.Name == cPutName)
                        {
                            bOk = false;
                            break;
                        }
                    }
                }
                if (bOk)//Attenzione nuova stazione non assegnata va aggiornata
                {
                    Properties.Settings.Default.Caposaldo = cStatGps.Name;
                    double x, y, z;
                    int intorno;
                    // The Z returned by GetCoord for the new name becomes the new QuotaCaposaldo.
                    Program.EngineMng.GetCoord(cStatGps.Name, out x, out y, out z, out intorno);
                    Properties.Settings.Default.QuotaCaposaldo = z;
                    Properties.Settings.Default.Save();
                }
            }

            if (cStatGps.Name != cName)
            {
                Program.EngineMng.ReplacePointNameInLibretto(cName, cStatGps.Name);
            }
            Program.EngineMng.ModifyStationGps(cStation, cStatGps);
            
        }
        /// <summary>
        /// Loads the alignment data and its squadri points into the dialog and applies every edited
        /// field on OK; on cancel nothing changes.
        /// </summary>
        internal static void ModifyAllineamento(AnAllineamento cAll)
        {
            ObservableCollection<AnGlobalPoint> cPoints;
            Program.EngineMng.GetSquadriPoints(cAll, out cPoints);

            string cPrec, cSucc, cComm;
            double dAngGrad;
            double dQuota = cAll.Quota;
            cAll.GetData(out cPrec, out cSucc, out cComm, out dAngGrad);
            AnAllineamentoDlg Dlg = new AnAllineamentoDlg(cPrec, cSucc, dAngGrad, cComm, dQuota, cAll.Aux, cPoints);
            if (!Program.ShowDialog(Dlg))
            {
                return;
            }

            Program.EngineMng.ModifyAllineamento(cAll, Dlg.PuntoOrig, Dlg.PuntoOrient,
                                                Dlg.Angolo, Dlg.Commento, Dlg.IsAux, Dlg.Altezza, Dlg.PointsList);
        }
        internal static void ModifyAllineamentoAlt(AnAllineamento cAll)
        {

        }
        internal static void ModifyPoligonale(AnPolygonal cPoly)
        {
            ObservableCollection<AnGlobalPoint> cPoints;
            // The polygonal is read with GetContornoPoints through a cast to AnPolygon and written
            // back with ModifyPoligonale on OK.
            Program.EngineMng.GetContornoPoints((AnPolygon)cPoly, out cPoints);

            AnPoligonaleDlg Dlg = new AnPoligonaleDlg(ref cPoints);
            if (!Program.ShowDialog(Dlg))
            {
                return;
            }
            Program.EngineMng.ModifyPoligonale(cPoly, cPoints);
        }
        internal static void ModifyContorno(AnPolygon cPoly)
        {
            ObservableCollection<AnGlobalPoint> cPoints;
            Program.EngineMng.GetContornoPoints((AnPolygon)cPoly, out cPoints);

            double dArea = cPoly.Area;
            double dPerimetro = cPoly.Perimetro;
            // Modeless like InsertContorno, so this method returns while the dialog stays open.
            // The dialog's Commento starts as the polygon name.
            Program.ShowModeless(new AnContornoDlg(cPoly, ref cPoints, dArea, dPerimetro, false) { Commento = cPoly.Name});
        }
        internal static void ModifyPV(AnPolygon cPoly, string csVertexName, bool bIsDir)
        {
            // The dialog is pre-filled with the current vertex name and direction flag, and the
            // edited values are applied only on OK.
            AnPVDlg Dlg = new AnPVDlg();
            Dlg.PuntoName = csVertexName;
            Dlg.IsDirection = bIsDir;
            bool bOk = Program.ShowDialog(Dlg);
            if (!bOk)
                return;

            string csPName = Dlg.PuntoName;
            Boolean bIsDir2 = Dlg.IsDirection;
            Program.EngineMng.ModifyPV(cPoly, csPName, bIsDir2);
        }
        internal static void ModifyCommento(AnCommento cObjComm)
        {
            // The dialog starts with the comment's current text.
            AnCommentoDlg Dlg = new AnCommentoDlg(cObjComm.Name);
            bool bOk = Program.ShowDialog(Dlg);
            if (!bOk)
                return;

            string cCommento = Dlg.Commento;
            Program.EngineMng.ModifyCommento(cObjComm, cCommento);
        }
        internal static void ModifyRelazione(AnRelazione cObjRel)
        {
            AnRelazioneDlg Dlg = new AnRelazioneDlg(cObjRel.Name);
            bool bOk = Program.ShowDialog(Dlg);
            if (!bOk)
                return;

            string cCommento = Dlg.Relazione;
            Program.EngineMng.ModifyRelazione(cObjRel, cCommento);
        }
        internal static void ModifyFiduciali(AnStationPF cFiduciali, ObservableCollection<AnGlobalPF> cPointsList)
        {
            // The dialog edits cPointsList by ref, and the edited list is applied on OK.
            AnFiducialiDlg Dlg = new AnFiducialiDlg(ref cPointsList);
            if (!Program.ShowDialog(Dlg))
            {
                return;
            }
            Program.EngineMng.ModifyFiduciali(cFiduciali, cPointsList);
        }
#endregion
#region Import Export
        /// <summary>
        /// Runs the program at TotalStationExePath on the local folder and loads whichever output
        /// it left. The current libretto is replaced, so the user is asked first when one exists.
        /// </summary>
        internal static bool ImportData(bool bImportFromFile)
        {
            List<AnObject> alLibretto;
            Program.EngineMng.GetLibretto(out alLibretto);
            if (alLibretto.Count > 0)
            {
                Boolean bOk = Program.MessageBox("Vuoi rimuovere il progetto corrente?", true);
                if (!bOk)
                    return false;
            }
            
            // Old outputs are removed so that the checks below only find files written by this
            // run.
            DeleteFilesTmp();

            // An empty path ends the command silently; a path to a missing file shows a message.
            string csTotalStEXE = AnCommon.TotalStationExePath;
            if (String.IsNullOrEmpty(csTotalStEXE))
                return false;
            if (!File.Exists(csTotalStEXE))
            {
                Program.MessageBox("Attenzione file " + csTotalStEXE + " non trovato.", false);
                return false;
            }
            // Both calls pass the folder in quotes; with bImportFromFile a second quoted argument,
            // "IMPORTFILE", follows.
            if (bImportFromFile)
                AnUtility.ProcessStart(csTotalStEXE, "\"" + AnCommon.LocalFolderPath + "\" \"IMPORTFILE\"", true);
            else
                AnUtility.ProcessStart(csTotalStEXE, "\"" + AnCommon.LocalFolderPath + "\"", true);


            // Open document
            if (File.Exists(AnCommon.WorkFilePathWGS84))
            {
                // Only the first existing file is loaded, checked in this order: the WGS84 work
                // file, the coordinate file, the work file. If both the coordinate file and the
                // work file exist, only the coordinate file is opened.
                Program.EngineMng.ImportDataGPS(AnCommon.WorkFilePathWGS84);
            }
            else if (File.Exists(AnCommon.CoordFilePath))
            {
                Program.EngineMng.OpenFileCoordinate(AnCommon.CoordFilePath);
            }
            else if (File.Exists(AnCommon.WorkFilePath))
            {
                Program.EngineMng.OpenFilePregeo(AnCommon.WorkFilePath);
            }
            else
            {
                return false;
            }
            Program.InitializeControls();
            return true;
        }

        /// <summary>
        /// Works like ImportData in IMPORTFILE mode, but appends the result to the current libretto
        /// and accepts only the work file.
        /// </summary>
        internal static bool AccodaLibretto()
        {
            DeleteFilesTmp();

            string csTotalStEXE = AnCommon.TotalStationExePath;
            if (String.IsNullOrEmpty(csTotalStEXE))
                return false;
            if (!File.Exists(csTotalStEXE))
            {
                Program.MessageBox("Attenzione file " + csTotalStEXE + " non trovato.", false);
                return false;
            }

            AnUtility.ProcessStart(csTotalStEXE, "\"" + AnCommon.LocalFolderPath + "\" \"IMPORTFILE\"", true);

            // Open document
            if (File.Exists(AnCommon.WorkFilePath))
            {
                Program.EngineMng.AccodaFilePregeo(AnCommon.WorkFilePath);
                Program.InitializeControls();
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Writes every coordinate to the coordinate file, then starts the external program in
        /// EXPORTFILE or EXPORT mode. Requires a loaded libretto and an existing program path.
        /// </summary>
        internal static bool ExportData(bool bExportFile)
        {
            List<AnObject> alLibretto;
            Program.EngineMng.GetLibretto(out alLibretto);
            if (alLibretto.Count == 0)
            {
                Program.MessageBox("Attenzione nessun Libretto caricato.");
                return false;
            }

            DeleteFilesTmp();

            string csTotalStEXE = AnCommon.TotalStationExePath;
            if (String.IsNullOrEmpty(csTotalStEXE))
                return false;

            if (!File.Exists(csTotalStEXE))
            {
                Program.MessageBox("Attenzione file " + csTotalStEXE + " non trovato.");
                return false;
            }

            //Write Libretto In File Dat
            List<AnGlobalPoint> cItemsList;
            Program.EngineMng.GetCoordinate(out cItemsList);
            string strAsciiFileTot = AnCommon.CoordFilePath;
            TextWriter tw = new StreamWriter(strAsciiFileTot);
            string csLine = "";
            // Each line is "Nome|X|Y|Z|Commento" with three decimals, and an empty name drops both
            // the name and its separator. Example: "12", (1.5, 2, 0.25), "muro@x" gives
            // "12|1.500|2.000|0.250|muro".
            foreach (AnGlobalPoint cPnt in cItemsList)
            {
                csLine = "";
                if (!String.IsNullOrEmpty(cPnt.Nome))
                    csLine = cPnt.Nome + "|";
                // "f3" formats with the current culture, so the decimal separator follows the
                // system settings.
                csLine += cPnt.Position.X.ToString("f3") + "|";
                csLine += cPnt.Position.Y.ToString("f3") + "|";
                csLine += cPnt.Position.Z.ToString("f3");
                // Only the text before the first '@' of the comment is written.
                string cCommento = cPnt.Commento.Split('@')[0];
                csLine += "|" + cCommento;
                tw.WriteLine(csLine);
            }
            tw.Flush();
            tw.Close();

            AnUtility.ProcessStart(csTotalStEXE, "\"" + AnCommon.LocalFolderPath + (bExportFile ? "\" \"EXPORTFILE\"" : "\" \"EXPORT\""), true);
            return true;
        }
        /// <summary>
        /// Deletes each known work file that exists and skips the missing ones. It is called before
        /// every external run so that the existence checks afterwards see only fresh output.
        /// </summary>
        public static void DeleteFilesTmp()
        {
            if (File.Exists(AnCommon.WorkFilePath))
                File.Delete(AnCommon.WorkFilePath);

            if (File.Exists(AnCommon.WorkFilePathWGS84))
                File.Delete(AnCommon.WorkFilePathWGS84);

            if (File.Exists(AnCommon.WorkCoordPath))
                File.Delete(AnCommon.WorkCoordPath);
            if (File.Exists(AnCommon.WorkFileParPath))
                File.Delete(AnCommon.WorkFileParPath);

            if (File.Exists(AnCommon.AggFilePath))
                File.Delete(AnCommon.AggFilePath);

            if (File.Exists(AnCommon.WorkLibFilePath))
                File.Delete(AnCommon.WorkLibFilePath);
            if (File.Exists(AnCommon.CoordFilePath))
                File.Delete(AnCommon.CoordFilePath);
        }
#endregion
#region Produzione Report
        /// <summary>
        /// Fills two XML files for the report template, then opens the template with the program at
        /// ANTextWordPath. The values file holds the libretto name and today's date; the tables
        /// file holds one row per CEL station followed by one row for each of its points.
        /// </summary>
        internal static bool PrintLibretto()
        {
            List<AnGlobalStation> vStations;
            Program.EngineMng.GetLibrettoCEL(out vStations);
            if (vStations.Count == 0)
            {
                Program.MessageBox("Attenzione nessuna Stazione celerimetrica trovata.");
                return false;
            }

            string csLibrettoName;
            Program.Database.GetLibrettoName(out csLibrettoName);
            // The dialog may change the libretto name, and the new name is stored before the
            // report files are written.
            AnRenamePointsDlg Dlg = new AnRenamePointsDlg(csLibrettoName, true);
            if (!Program.ShowDialog(Dlg))
                return false;

            Boolean bChangeView = false; //Cambiando vista cambia il modello
            if (Properties.Settings.Default.IsDislivello)
            {
                bChangeView = true;
            }

            csLibrettoName = Dlg.LibrettoName;
            Program.Database.SetLibrettoName(csLibrettoName);

            //mette il path della template

            string csXmlValPath = AnCommon.BeldaLioValuesPath;
            if (!File.Exists(csXmlValPath))
                File.Delete(csXmlValPath);
            // Output shape: an ANLSXML root with two NAME elements, whose value attributes are
            // "@NOME$" and "@DATA$" and whose texts are the name and the date in dd/MM/yyyy form.
            XmlTextWriter thiswriter = new XmlTextWriter(csXmlValPath, null);
            thiswriter.Formatting = Formatting.Indented;

            // Start with the processing instruction
            thiswriter.WriteStartDocument();
            // Add the root element
            thiswriter.WriteStartElement("ANLSXML");

            thiswriter.WriteStartElement("NAME");
            thiswriter.WriteAttributeString("value", "@NOME$");
            thiswriter.WriteString(csLibrettoName);
            thiswriter.WriteEndElement();

            thiswriter.WriteStartElement("NAME");
            thiswriter.WriteAttributeString("value", "@DATA$");
            thiswriter.WriteString(DateTime.Now.ToString("dd/MM/yyyy"));
            thiswriter.WriteEndElement();

            thiswriter.WriteEndElement();
            thiswriter.WriteEndDocument();

            thiswriter.Close(); // close file    

            //produzione dataset con dati per tabelle
            DataSet dataSetLib = new DataSet();
            // The column names are fixed. In dislivello mode the same columns hold the angle,
            // distance and height difference instead of the zenith angle, angle and slope
            // distance.
            DataTable tb1 = new DataTable("@Table1$");
            tb1.Columns.Add("Stazione");
            tb1.Columns.Add("HStazione");
            tb1.Columns.Add("CommentoSt");
            tb1.Columns.Add("Punto");
            tb1.Columns.Add("AngV");
            tb1.Columns.Add("AngO");
            tb1.Columns.Add("DistIncl");
            tb1.Columns.Add("HPrisma");
            tb1.Columns.Add("Commento");
            dataSetLib.Tables.Add(tb1);

            DataRow Row;
            foreach (AnGlobalStation cStation in vStations)
            {
                // A station row fills only the first three columns, and its point rows fill the
                // other six, so every point row follows the row of its station.
                Row = tb1.NewRow();
                tb1.Rows.Add(Row);
                Row[0] = cStation.Name;
                Row[1] = cStation.HStrum.ToString("f3");
                Row[2] = cStation.Commento;

                Row[3] = "";
                Row[4] = "";
                Row[5] = "";
                Row[6] = "";
                Row[7] = "";
                Row[8] = "";

                foreach (AnGlobalPoint cPoint in cStation.PointsList)
                {
                    Row = tb1.NewRow();
                    tb1.Rows.Add(Row);

                    Row[0] = "";
                    Row[1] = "";
                    Row[2] = "";

                    Row[3] = cPoint.Nome;
                    if (bChangeView)
                    {
                        Row[4] = cPoint.Angolo.ToString("f3");
                        Row[5] = cPoint.Distanza.ToString("f3");
                        Row[6] = cPoint.Dislivello.ToString("f3");
                        Row[7] = cPoint.HPrisma.ToString("f3");
                        Row[8] = cPoint.Commento;
                    }
                    else
                    {
                        Row[4] = cPoint.AngZenitale.ToString("f3");
                        Row[5] = cPoint.Angolo.ToString("f3");
                        Row[6] = cPoint.DistInclinata.ToString("f3");
                        Row[7] = cPoint.HPrisma.ToString("f3");
                        Row[8] = cPoint.Commento;
                    }
                }
            }

            if (!File.Exists(AnCommon.BeldaLioTablesPath))
                File.Delete(AnCommon.BeldaLioTablesPath);
            dataSetLib.WriteXml(AnCommon.BeldaLioTablesPath);

            //apertura template del modello
            string cTemplPath = AnCommon.TemplateLibDistInclPath;
            // The template has to match the column contents, so dislivello mode switches to
            // TemplateLibDislivelloPath.
            if (bChangeView)
            {
                cTemplPath = AnCommon.TemplateLibDislivelloPath;
            }

            if (!File.Exists(cTemplPath))
            {
                Program.MessageBox("Attenzione file " + cTemplPath + " non trovato.");
                return false;
            }

            string csExeTextWord = AnCommon.ANTextWordPath;
            if (String.IsNullOrEmpty(csExeTextWord))
                return false;

            AnUtility.ProcessStart(csExeTextWord, "\"" + cTemplPath + "\"", false);
            return true;
        }
        /// <summary>
        /// Same report flow as PrintLibretto, with one row per point, the coordinate template and
        /// no values file.
        /// </summary>
        internal static bool PrintCoordinate()
        {
            //Controlla esistenza punti
            List<AnGlobalPoint> cItemsList;
            Program.EngineMng.GetCoordinate(out cItemsList);
            if (cItemsList.Count == 0)
            {
                Program.MessageBox("Attenzione nessun Punto trovato.");
                return false;
            }

            //Produrre XML per TetControl
            DataSet dsCoord = new DataSet();
            DataTable tb1 = new DataTable("@Table1$");
            tb1.Columns.Add("Nome");
            tb1.Columns.Add("Est");
            tb1.Columns.Add("Nord");
            tb1.Columns.Add("Quota");
            tb1.Columns.Add("Commento");
            dsCoord.Tables.Add(tb1);

            DataRow Row;
            foreach (AnGlobalPoint cPoint in cItemsList)
            {
                Row = tb1.NewRow();
                tb1.Rows.Add(Row);
                Row[0] = cPoint.Nome;
                Row[1] = cPoint.Position.X.ToString("f3");
                Row[2] = cPoint.Position.Y.ToString("f3");
                Row[3] = cPoint.Position.Z.ToString("f3");
                Row[4] = cPoint.Commento;
            }
            //esporto DataSet in TableVariables

            if (!File.Exists(AnCommon.BeldaLioTablesPath))
                File.Delete(AnCommon.BeldaLioTablesPath);
            dsCoord.WriteXml(AnCommon.BeldaLioTablesPath);

            //apertura template del modello
            string csTemplPath = AnCommon.TemplateLibCoordPath;
            if (!File.Exists(csTemplPath))
            {
                Program.MessageBox("Attenzione file " + csTemplPath + " non trovato.");
                return false;
            }

            string csExeTextWord = AnCommon.ANTextWordPath;
            if (String.IsNullOrEmpty(csExeTextWord))
                return false;

            AnUtility.ProcessStart(csExeTextWord, "\"" + csTemplPath + "\"", false);
            return true;
        }
#endregion
#region Aggiornamento Propieta'
        /// <summary>
        /// Shows the tipologia dialog pre-set with the caller's values; on cancel the ref selection
        /// becomes null. On OK, bIsTipoAtt is set from Value2, where "TA" means true, and the
        /// choice is stored in Riga9.
        /// </summary>
        internal static bool SelectTipologiaPropAgg(ref AnData cTipologiaSel, ref bool bIsTipoAtt)
        {
            AnPropTipogiaDlg dlg = new AnPropTipogiaDlg(bIsTipoAtt, cTipologiaSel);
            if (!Program.ShowDialog(dlg))
            {
                cTipologiaSel = null;
                return false;
            }

            cTipologiaSel = dlg.TipologiaSel;
            bIsTipoAtt = false;
            if (cTipologiaSel.Value2.ToString() == "TA")
            {
                bIsTipoAtt = true;
            }
            AnRiga9 cRiga9;
            Program.EngineMng.GetRiga9(out cRiga9);
            cRiga9.SetTipologia(dlg.TipologiaSel);
            Program.EngineMng.SetRiga9(cRiga9);
            return true;
        }
        /// <summary>
        /// Prepares the census model dialog and saves its results on OK. The input is one temporary
        /// area per extract stralcio polygon, carrying the proposal parcel names the database links
        /// to it, plus all proposal parcels.
        /// </summary>
        internal static void CreateModCensuario()
        {
            List<AnPolygon> cEstrattoAreas;
            Program.EngineMng.GetEstrattoStralcioAree(out cEstrattoAreas);
            List<AnGlobalArea> cPropostaParticelleTmp = new List<AnGlobalArea>();
            List<AnData> vParticellePropOriginariaNames;
            foreach (AnPolygon cPolArea in cEstrattoAreas)
            {
                Program.Database.GetParticelleProposta(cPolArea.Particella, out vParticellePropOriginariaNames);
                AnGlobalArea cPropTmp = Program.EngineMng.GetEmpAreaFromAnPolygon(cPolArea);
                cPropTmp.ParticellePropNames = vParticellePropOriginariaNames;
                cPropostaParticelleTmp.Add(cPropTmp);
            }
            //Controllo propietà altrimenti crea nuova
            List<AnGlobalArea> vAreas;
            Program.EngineMng.GetPropostaParticelle(true, out vAreas);
            //tolgo visibiltà a tutti
            for (int i = 0; i < vAreas.Count; i++)
            {
                // Every proposal parcel area is given Visible false before the dialog opens.
                AnGlobalArea cArea = vAreas[i];
                cArea.Visible = false;
            }

            List<AnData> vAusCensuario;
            ObservableCollection<AnModCensRow> vFrazRows, vMappaleRows, vAusRows;
            // bFound tells whether a saved model exists; when it does, its rows go straight to the
            // dialog.
            bool bFound = Program.EngineMng.LoadModelloCensuario(out vAusCensuario, out vFrazRows, out vMappaleRows, out vAusRows);

            //Scelta tipologia nuovo
            AnData cTipologiaSel;
            bool bIsTipoAtt;
            bool bRes = Program.EngineMng.GetTipoAttoAgg(out cTipologiaSel, out bIsTipoAtt);
            // Automatic generation is offered only when no model exists, and it needs a tipologia
            // with bIsTipoAtt true. If none is stored, or the stored one is not TA, the user picks
            // one. Generation runs only when the final choice is TA.
            if (!bFound && Program.MessageBox("Attenzione nessun Modello Censuario trovato. Eseguire la generazione Automatica?", true))
            {
                if (!bRes || !bIsTipoAtt)
                {
                    bRes = AnMenuController.SelectTipologiaPropAgg(ref cTipologiaSel, ref bIsTipoAtt);
                }

                if (bRes)
                {
                    if (bIsTipoAtt)
                    {
                        Hashtable tbTipoValues;
                        Program.EngineMng.GetTipoAggInfo(cTipologiaSel.Value.ToString(), out tbTipoValues, out vAusCensuario);

                        Program.EngineMng.GenerateModelloCensuario(cTipologiaSel, cPropostaParticelleTmp, vAreas, vAusCensuario, tbTipoValues, out vFrazRows, out vMappaleRows, out vAusRows);
                    }
                }
            }

            // Reached whether or not generation ran, so the dialog may open with the loaded,
            // generated or empty rows.
            AnModCensuarioDlg dlg = new AnModCensuarioDlg(cPropostaParticelleTmp, vAreas, vAusCensuario, cTipologiaSel, vFrazRows, vMappaleRows, vAusRows);
            if (!Program.ShowDialog(dlg))
                return;

            Program.EngineMng.SaveModelloCensuario(dlg.m_cSchemasList, dlg.m_cFrazionamentoRows, dlg.m_cMappaleRows, dlg.m_cAusiliarioRows);
        }
        /// <summary>
        /// Snapshots the settings that affect the drawing, lets the dialog edit the settings, then
        /// redraws. bDirty is true when RototraslaFiduciali or IsElabPianoQ changed, or when
        /// IsElabPianoQ is on and the Caposaldo name or height changed.
        /// </summary>
        internal static void Proprieta()
        {
            Boolean bRotoTras = Properties.Settings.Default.RototraslaFiduciali;
            Boolean bElabPQ   = Properties.Settings.Default.IsElabPianoQ;
            string csPutName  = Properties.Settings.Default.Caposaldo;
            double dQuotPutPt = Properties.Settings.Default.QuotaCaposaldo;

            AnPropertyDlg dlg = new AnPropertyDlg();
            if (!Program.ShowDialog(dlg))
                return;

            bool bDirty = false;
            bool bRotoTrasNew = Properties.Settings.Default.RototraslaFiduciali;
            if (bRotoTras != bRotoTrasNew)
                bDirty = true;
            Boolean bElabPQNew   = Properties.Settings.Default.IsElabPianoQ;
            if(bElabPQ != bElabPQNew)
                bDirty = true;
            Boolean bChangePutPt = false;
            if(csPutName != Properties.Settings.Default.Caposaldo)
                bChangePutPt = true;
            double dQuotPutPtNew = Properties.Settings.Default.QuotaCaposaldo;
            if (dQuotPutPt != dQuotPutPtNew)//Attenzione nuova stazione e/o potrebbe non essere stata cambiata
                bChangePutPt = true;

            // Example: IsElabPianoQ stays on and only QuotaCaposaldo changes from 10 to 12, so
            // bChangePutPt and bDirty both become true. With IsElabPianoQ off, the same change
            // leaves bDirty false.
            if (bElabPQNew && bChangePutPt)
                bDirty = true;

            Program.EngineMng.DrawObjects(bDirty, false, true);
        }
#endregion
#region Stralcio
        /// <summary>
        /// Lets the user choose the stralcio areas of the extract. When no extract is present, it
        /// is loaded first through LoadEstrattoFromPregeo, and a failed load ends the command.
        /// </summary>
        internal static bool StralcioEstratto()
        {
            //Controllo estratto o apertura
            List<AnGlobalArea> vAreas;
            Program.EngineMng.GetEstrattoAree(out vAreas);
            bool bOk;
            if (vAreas.Count == 0)
            {
                bOk = LoadEstrattoFromPregeo();
                if (!bOk)
                    return false;
                Program.InitializeControls();

                Program.EngineMng.GetEstrattoAree(out vAreas);
                // An extract without parcels only produces a warning; the dialog still opens with
                // the empty list.
                if (vAreas.Count == 0)
                {
                    Program.MessageBox("Attenzione nessuna Particella trovata.");
                }
            }

            AnPropStralcioDlg Dlg = new AnPropStralcioDlg(ref vAreas);
            bOk = Program.ShowDialog(Dlg);
            if (!bOk)
                return false;

            Program.EngineMng.SetStralcioAree(vAreas);
            Program.EngineMng.DrawEstratto(false);
            return true;
        }
        internal static void ElimnaProposta()
        {
            Boolean bOk = Program.MessageBox("Attenzione, sicuro di rimuovere la Proposta inserita nel Libretto corrente?", true);
            if (!bOk)
                return;
            Program.EngineMng.DeleteProposta(true);
        }
        internal static void ElimnaEstrattoProposta()
        {
            Boolean bOk = Program.MessageBox("Attenzione, sicuro di rimuovere l'Estratto e la Proposta?", true);
            if (!bOk)
                return;
            // The extract is deleted before the proposal, passing true to both calls.
            Program.EngineMng.DeleteEstratto(true);
            Program.EngineMng.DeleteProposta(true);
        }
        internal static Boolean ElaboraProposta()
        {
            List<AnGlobalArea> cAreas;
            // Only the proposal areas this call returns with true decide whether a confirmation is
            // needed before ElaboraProposta rebuilds them.
            Program.EngineMng.GetPropostaAree(out cAreas, true);
            if (cAreas.Count > 0)
            {
                Boolean bOk = Program.MessageBox("Attenzione tutte le Aree della Proposta già presenti verranno eliminate. Continuare?", true);
                if (!bOk)
                    return false;
            }
            Program.EngineMng.ElaboraProposta();
            return true;
        }
        internal static void GestioneCodici()
        {
            ObservableCollection<AnData> vOggValues;
            // The codes file is loaded into the dialog and written back only on OK.
            AnCodiciMng.LoadCodici(AnCommon.GestCodiciFilePath, out vOggValues);
            AnGestCodiciDlg Dlg = new AnGestCodiciDlg(vOggValues);
            if (!Program.ShowDialog(Dlg))
            {
                return;
            }
            vOggValues = Dlg.CodiciList;

            AnCodiciMng.SaveCodici(AnCommon.GestCodiciFilePath, vOggValues);
        }
        /// <summary>
        /// Saves the whole list, then returns the points marked IsSelected. A cancel saves nothing
        /// and returns an empty list, never null.
        /// </summary>
        internal static List<AnPuntoNoto> GestionePuntiNoti(bool bSel)
        {
            List<AnPuntoNoto> cSelPntList = new List<AnPuntoNoto>();
            ObservableCollection<AnPuntoNoto> vAnPuntoNoto;
            AnPuntiNotiMng.LoadPuntiNoti(AnCommon.PuntiNotiFilePath, out vAnPuntoNoto);
            AnPuntiNotiDlg Dlg = new AnPuntiNotiDlg(vAnPuntoNoto, bSel);
            if (!Program.ShowDialog(Dlg))
            {
                return cSelPntList;
            }
            vAnPuntoNoto = Dlg.PuntiNoti;
            AnPuntiNotiMng.SavePuntiNoti(AnCommon.PuntiNotiFilePath, vAnPuntoNoto);

            //Deve restituire i punti selezionati
            foreach (AnPuntoNoto cPnt in vAnPuntoNoto)
            {
                if (cPnt.IsSelected)
                    cSelPntList.Add(cPnt);
            }
            return cSelPntList;
        }
        internal static void StartGeoCalc()
        {
            // Control.FromHandle gives the WinForms control for the main window handle, which
            // GeoCalc receives as its owner window.
            System.Windows.Forms.IWin32Window r = System.Windows.Forms.Control.FromHandle(Program.MainWindowHandle);
            GeoCalc.Program.StartGeoCalc(r, AnCommon.LocalFolderPath);
        }
        internal static void TrasformLibGPSInCEL()
         {
             List<AnObject> vLibCel;
             Boolean bFound = Program.EngineMng.GetLibretto(out vLibCel);
             if (!bFound)
             {
                 Program.MessageBox("Attenzione nessun Libretto trovato.");
                 return;
             }

             List<AnGlobalPoint> vPoints;
             Program.EngineMng.GetCoordinate(out vPoints);
             // The coordinates are copied into an ObservableCollection because
             // CreateLibCelFromCoord takes that type.
             ObservableCollection<AnGlobalPoint> vGlobal = new ObservableCollection<AnGlobalPoint>();
             foreach (AnGlobalPoint cP in vPoints)
             {
                 vGlobal.Add(cP);
             }
             Program.EngineMng.CreateLibCelFromCoord(vGlobal);
             Program.InitializeControls();
         }
        internal static void InsStationCelInGps()
        {
            // Station name and orientation point come from the dialog, and the controls are
            // refreshed only after the engine has inserted the station.
            AnStationCelInGpsDlg Dlg = new AnStationCelInGpsDlg();
            if (!Program.ShowDialog(Dlg))
            {
                return;
            }
            string cNomeStazione = Dlg.NomeStazione;
            string vOrien = Dlg.PuntoOrient;
            Program.EngineMng.InsStationCelInGps(cNomeStazione, vOrien);
            Program.InitializeControls();
        }
        /// <summary>
        /// Collects point names by repeated picking until Break, then deletes them all in one call.
        /// Cancel redraws the libretto and returns without deleting anything.
        /// </summary>
        internal static void DeleteGraphicPoints()
        {
            List<AnObject> vLib;
            Boolean bFound = Program.EngineMng.GetLibretto(out vLib);
            if (!bFound)
            {
                Program.MessageBox("Attenzione nessun Libretto trovato.");
                return;
            }

            List<string> vPntsId = new List<string>();
            while (true)
            {
                string pntName;
                int nRes = SelectPointName(out pntName, true);
                if (nRes == (int)AnSelOpt.Break)
                {
                    break;
                }
                else if (nRes == (int)AnSelOpt.Cancel)
                {
                    Program.EngineMng.DrawLibretto(false, true, false);
                    return;
                }
                else if (nRes == (int)AnSelOpt.Continue)
                    continue;

                // Names are collected as picked, so a point picked twice appears twice in the
                // list.
                vPntsId.Add(pntName);
            }
            Program.EngineMng.DeletePoints(vPntsId);
        }
#endregion
#region Dividi in parti per frazionamento area
        /// <summary>
        /// Turns a division result into survey data. Both division points and every vertex of the
        /// two sub-polygons are measured from the chosen station, then three contours are inserted:
        /// "Dividente", "Particella 1" and "Particella 2".
        /// </summary>
        internal static void DrawLibrettoPoints(AnData cStation, AnPoint3d cPDiv1, AnPoint3d cPDiv2, List<AnPoint3d> cSubPolyOut, List<AnPoint3d> cSubPolyOut2)
        {
            string sPntDiv1 = "";
            string sPntDiv2 = "";
            // cStation.Value "GPS" selects MeasureGPS, and any other value uses MeasureCEL. Each
            // name starts empty and is filled through ref.
            if (cStation.Value.ToString() == "GPS")
            {
                Program.EngineMng.MeasureGPS(cStation.Name, ref sPntDiv1, "", cPDiv1.X, cPDiv1.Y, cPDiv1.Z, 0.0, true);
                Program.EngineMng.MeasureGPS(cStation.Name, ref sPntDiv2, "", cPDiv2.X, cPDiv2.Y, cPDiv2.Z, 0.0, true);
            }
            else
            {
                Program.EngineMng.MeasureCEL(cStation.Name, ref sPntDiv1, "", cPDiv1.X, cPDiv1.Y, cPDiv1.Z, 0.0, true);
                Program.EngineMng.MeasureCEL(cStation.Name, ref sPntDiv2, "", cPDiv2.X, cPDiv2.Y, cPDiv2.Z, 0.0, true);
            }
            ObservableCollection<AnGlobalPoint> cPoly = new ObservableCollection<AnGlobalPoint>();

            cPoly.Add(new AnGlobalPoint(sPntDiv1, "Punto Dividente", "R", "C"));
            cPoly.Add(new AnGlobalPoint(sPntDiv2, "Punto Dividente", "R", "C"));

            Program.EngineMng.InsertContorno("Dividente", cPoly);

            string sPntSub;
            ObservableCollection<AnGlobalPoint> cPoly2 = new ObservableCollection<AnGlobalPoint>();
            foreach (AnPoint3d cP in cSubPolyOut)
            {
                // A vertex exactly equal to a division point reuses that point's name instead of
                // being measured again, so the three contours share those points. The test
                // compares doubles exactly, so it relies on DividePolygon returning the very same
                // coordinates.
                if (cP.X == cPDiv1.X && cP.Y == cPDiv1.Y && cP.Z == cPDiv1.Z)
                {
                    cPoly2.Add(new AnGlobalPoint(sPntDiv1, "Punto Dividente", "N", "C"));
                    continue;
                }
                else if (cP.X == cPDiv2.X && cP.Y == cPDiv2.Y && cP.Z == cPDiv2.Z)
                {
                    cPoly2.Add(new AnGlobalPoint(sPntDiv2, "Punto Dividente", "N", "C"));
                    continue;
                }
                sPntSub = "";
                if (cStation.Value.ToString() == "GPS")
                {
                    Program.EngineMng.MeasureGPS(cStation.Name, ref sPntSub,"", cP.X, cP.Y, cP.Z, 0.0, true);
                }
                else
                {
                    Program.EngineMng.MeasureCEL(cStation.Name, ref sPntSub, "",  cP.X, cP.Y, cP.Z, 0.0, true);
                }
                cPoly2.Add(new AnGlobalPoint(sPntSub, "Punto Particella 1", "N", "C"));
            }

            ObservableCollection<AnGlobalPoint> cPoly3 = new ObservableCollection<AnGlobalPoint>();
            foreach (AnPoint3d cP in cSubPolyOut2)
            {
                if (cP.X == cPDiv1.X && cP.Y == cPDiv1.Y && cP.Z == cPDiv1.Z)
                {
                    cPoly3.Add(new AnGlobalPoint(sPntDiv1, "Punto Dividente", "N", "C"));
                    continue;
                }
                else if (cP.X == cPDiv2.X && cP.Y == cPDiv2.Y && cP.Z == cPDiv2.Z)
                {
                    cPoly3.Add(new AnGlobalPoint(sPntDiv2, "Punto Dividente", "N", "C"));
                    continue;
                }
                sPntSub = "";
                if (cStation.Value.ToString() == "GPS")
                {
                    Program.EngineMng.MeasureGPS(cStation.Name, ref sPntSub, "", cP.X, cP.Y, cP.Z, 0.0, true);
                }
                else
                {
                    Program.EngineMng.MeasureCEL(cStation.Name, ref sPntSub, "", cP.X, cP.Y, cP.Z, 0.0, true);
                }
                cPoly3.Add(new AnGlobalPoint(sPntSub, "Punto Particella 2", "N", "C"));
            }

            Program.EngineMng.InsertContorno("Particella 1", cPoly2);
            Program.EngineMng.InsertContorno("Particella 2", cPoly3);
        }
        /// <summary>
        /// Divides a closed polyline with a line parallel to a user-drawn dividing line, moved in
        /// 0.01 steps until the area of the first sub-polygon reaches the target from the dialog.
        /// The result becomes survey points and contours, or two plain polylines.
        /// </summary>
        internal static void FrazForDivParallel()
        {
            long idAcPline;
            int nRes = Program.PromptMng.SelectEntity("LWPOLYLINE", "Selezionare una polilinea chiusa", out idAcPline);
            if (nRes > 0)
                return;

            bool bIsClosed;
            double dArea;
            AnPolylineMng.GetArea(idAcPline, out dArea, out bIsClosed);
            if (!bIsClosed)
            {
                Program.MessageBox("Attenzione la polilinea deve essere chiusa.");
                return;
            }

            List<AnPoint3d> cPolyPoints;
            AnPolylineMng.GetPoints3DFromPolylineId(idAcPline, out cPolyPoints);
            // The last vertex is dropped; the shortened list is what DividePolygon receives.
            cPolyPoints.RemoveAt(cPolyPoints.Count - 1);

            Program.PromptMng.EditorWriteMessage("Area polilinea: " + dArea.ToString("f2") + " Mq");

            //Input utente
            AnPoint3d cStart;
            nRes = Program.PromptMng.SelectPoint("Selezionare primo punto della dividente", false, null, out cStart);
            if (nRes > 0)
                return;

            AnPoint3d cEnd;
            nRes = Program.PromptMng.SelectPoint("Selezionare secondo punto della dividente", true, cStart, out cEnd);
            if (nRes > 0)
                return;

            //Finestra di dialogo utente
            List<AnData> vStations;
            Program.EngineMng.GetStationsList(out vStations);
            // When there is no station, a default "100" is inserted, so the dialog always has one
            // to offer.
            if (vStations.Count == 0)
            {
                AnGlobalStation cStation = new AnGlobalStation("100", 10.0, 100.0);
                AnStationCel pStationSel;
                Program.EngineMng.InsertStation(cStation, true, out pStationSel);
                vStations.Add(new AnData(pStationSel.Name, pStationSel.Comm));
            }

            AnFrazAreaDlg dlg = new AnFrazAreaDlg(dArea, vStations);
            if (!Program.ShowDialog(dlg))
                return;

            double dAreaTarget = dlg.AreaSel;
            bool bCreaPoints = dlg.IsCreaPoints;

            //Extend della dividente a 100 mt per poter tagliare il poligono comunque
            long idAcDividente;
            // A temporary line is created only so LineExtend can lengthen it, and it is deleted
            // right after; cStart and cEnd now hold the extended ends.
            Program.PromptMng.AddLine(cStart.X, cStart.Y, cStart.Z, cEnd.X, cEnd.Y, cEnd.Z, "", out idAcDividente);
            AnPolylineMng.LineExtend(idAcDividente, 100.00, out cStart, out cEnd);
            Program.PromptMng.DeleteEntity(idAcDividente);

            //Divisione iniziale con la dividente selezionata
            AnPoint3d cOffStart, cOffEnd;
            bool bInverse = false;
            bool bIsAreaGreater = false;
            List<AnPoint3d> cSubsPolyOut, cSubsPolyOut2;
            double dAreaStart, dAreaStart2;
            AnPoint3d cSubsPolyIns1, cSubsPolyIns2;
            // If the initial line does not split the polygon, the command ends here without
            // drawing anything.
            bool bPolyFound = AnPolylineMng.DividePolygon(cPolyPoints, cStart, cEnd, out cSubsPolyOut, out cSubsPolyOut2,
                                                          out dAreaStart, out dAreaStart2, out cSubsPolyIns1, out cSubsPolyIns2);
            if (!bPolyFound)
                return;

            //Verso di spostamento della dividente
            AnPolylineMng.Offset2dPoint(cStart, cEnd, 0.01, bInverse, out cOffStart, out cOffEnd);
            // A trial 0.01 offset shows which way the area changes, and bInverse is set when that
            // way leads away from the target. Example: start 120, target 100, trial 120.3; the
            // area grows while it should shrink, so the direction is reversed.
            double dAreaTemp, dAreaTemp2;
            AnPolylineMng.DividePolygon(cPolyPoints, cOffStart, cOffEnd, out cSubsPolyOut, out cSubsPolyOut2,
                                        out dAreaTemp, out dAreaTemp2, out cSubsPolyIns1, out cSubsPolyIns2);
            if (dAreaTemp < dAreaStart && dAreaStart < dAreaTarget)
                bInverse = true;
            else if (dAreaTemp > dAreaStart && dAreaStart > dAreaTarget)
                bInverse = true;

            // Records which side of the target the start lies on, so the loop can stop once the
            // area crosses it.
            if (dAreaStart > dAreaTarget)
                bIsAreaGreater = true;

            //Sposta la dividente finchè non trova l'area richiesta o poca differenza
            while (true)
            {
                AnPolylineMng.Offset2dPoint(cStart, cEnd, 0.01, bInverse, out cOffStart, out cOffEnd);
                AnPolylineMng.DividePolygon(cPolyPoints, cOffStart, cOffEnd, out cSubsPolyOut, out cSubsPolyOut2,
                                            out dAreaTemp, out dAreaTemp2, out cSubsPolyIns1, out cSubsPolyIns2);
                // The loop stops within 0.5 of the target or once the area has crossed it.
                // Example: target 100, start 120, steps reaching 100.7 and then 100.2, so it stops
                // at 100.2.
                if (Math.Abs(dAreaTemp - dAreaTarget) < 0.5 || (bIsAreaGreater && dAreaTemp <= dAreaTarget) || (!bIsAreaGreater && dAreaTemp >= dAreaTarget))
                    break;

                // Each offset is taken from the previous line, so the line moves a further 0.01 on
                // every pass.
                cStart = cOffStart;
                cEnd = cOffEnd;
            }

            // The sub-polygons and division points from the last DividePolygon call are the ones
            // used.
            if (bCreaPoints)
            {
                AnData cStationData = dlg.StationSel;
                DrawLibrettoPoints(cStationData, cSubsPolyIns1, cSubsPolyIns2, cSubsPolyOut, cSubsPolyOut2);
            }
            else
            {
                double dAreaAdded;
                long pId;
                Program.PromptMng.AddPolyline(cSubsPolyOut, "", true, out dAreaAdded, out pId);
                Program.PromptMng.AddPolyline(cSubsPolyOut2, "", true, out dAreaAdded, out pId);
            }
            
            Program.InitializeControls();
        }
        
        /// <summary>
        /// Divides a closed polyline with a straight line through a chosen point: a vertex when
        /// bIsVertex is true, an interior point otherwise. Every angle from 0 to 179.98 degrees in
        /// 0.02 steps is tried, and the cut whose sub-polygon area is nearest the target is kept.
        /// </summary>
        internal static void FrazForPointInternal(Boolean bIsVertex)
        {
            long lPlineId;
            int nRes = Program.PromptMng.SelectEntity("LWPOLYLINE", "Selezionare una polilinea chiusa", out lPlineId);
            if (nRes > 0)
                return;

            bool bIsClosed;
            double dArea;
            AnPolylineMng.GetArea(lPlineId, out dArea, out bIsClosed);
            if (!bIsClosed)
            {
                Program.MessageBox("Attenzione la polilinea deve essere chiusa.");
                return;
            }

            List<AnPoint3d> cPlinePoints;
            AnPolylineMng.GetPoints3DFromPolylineId(lPlineId, out cPlinePoints);
            cPlinePoints.RemoveAt(cPlinePoints.Count - 1);

            Program.PromptMng.EditorWriteMessage("Area polilinea: " + dArea.ToString("f2") + " Mq");

            //Input utente
            AnPoint3d cPntSel;
            if(bIsVertex)
            {
                nRes = Program.PromptMng.SelectPoint("Selezionare un veretice della polilinea", false, null, out cPntSel);
                if (nRes > 0)
                    return;

                if(!AnUtility.IsPointPolygonVertex(cPntSel, cPlinePoints))
                {
                    Program.MessageBox("Attenzione il punto deve essere un vertice poligono");
                    return;
                }
            }
            else
            {
                // The point must lie inside the polygon as AnUtility.IsPointInPolygon judges it;
                // otherwise the command stops with a message.
                nRes = Program.PromptMng.SelectPoint("Selezionare un punto interno alla polilinea", false, null, out cPntSel);
                if (nRes > 0)
                    return;

                if(!AnUtility.IsPointInPolygon(cPntSel, cPlinePoints))
                {
                    Program.MessageBox("Attenzione il punto deve essere interno al poligono");
                    return;
                }
            }
         

            //Finestra di dialogo utente
            List<AnData> vStations = new List<AnData>();
            Program.EngineMng.GetStationsList(out vStations);
            if (vStations.Count == 0)
            {
                AnGlobalStation cStation = new AnGlobalStation("100", 10.0, 100.0);
                AnStationCel pStationSel;
                Program.EngineMng.InsertStation(cStation, true, out pStationSel);
                vStations.Add(new AnData(pStationSel.Name, pStationSel.Comm));
            }

            AnFrazAreaDlg dlg = new AnFrazAreaDlg(dArea, vStations);
            if (!Program.ShowDialog(dlg))
                return;

            double dAreaTarget = dlg.AreaSel;
            bool bCreaPoints = dlg.IsCreaPoints;

            //Loop area area e continua a dividere finchè non trova l'area richiesta o poca differenza
            double dLastDist = -1;
            // dLastDist starts at -1, meaning no candidate yet, so the first successful cut is
            // always accepted.
            AnPoint3d cSubsPolyIns1 = null;
            AnPoint3d cSubsPolyIns2 = null;
            List<AnPoint3d> cSubPolyOut = null;
            List<AnPoint3d> cSubPolyOut2 = null;
            // The trial line spans X from 1000 below to 1000 above the chosen point.
            double dXend = cPntSel.X + 1000;
            double dXstart = cPntSel.X - 1000;
            // 180 × 50 gives 9000 trial lines, one per 0.02-degree step.
            for (int nDegree = 0; nDegree < 180; nDegree++)
            {
                for (int shift = 0; shift < 50; shift++)
                {
                    // The angle is the degree plus shift × 0.02. For example, nDegree 10 and shift
                    // 25 give 10.5°. At 90° the tangent is very large, so that line is nearly
                    // vertical.
                    double dMovCoeff = Math.Tan(((double)nDegree + ((double)shift * 0.02)) * Math.PI / 180);
                    // The line through the chosen point with slope dMovCoeff: y = dMovCoeff·(x −
                    // X0) + Y0, evaluated at both ends.
                    double dMovYend = dMovCoeff * (dXend - cPntSel.X) + cPntSel.Y;
                    double dMovYstart = dMovCoeff * (dXstart - cPntSel.X) + cPntSel.Y;

                    //Controllo i poligoni secondari ricavati e scelgo l'area più simile per la frazione
                    double dAreaTemp, dAreaTemp2;
                    AnPoint3d cSubInsEnd = new AnPoint3d(dXend, dMovYend, 0.0);
                    AnPoint3d cSubInsStart = new AnPoint3d(dXstart, dMovYstart, 0.0);
                    List<AnPoint3d> vTemp1, vTemp2;
                    AnPoint3d cPnt1, cPnt2;
                    bool bFound = AnPolylineMng.DividePolygon(cPlinePoints, cSubInsEnd, cSubInsStart, out vTemp1, out vTemp2,
                                                              out dAreaTemp, out dAreaTemp2, out cPnt1, out cPnt2);
                    if (!bFound)
                        continue;

                    // Either sub-polygon may be the one near the target, so the smaller of the two
                    // differences is compared. Because of <=, on a tie the later angle replaces
                    // the earlier one.
                    double dDiff = Math.Abs(dAreaTemp - dAreaTarget);
                    double dDiff2 = Math.Abs(dAreaTemp2 - dAreaTarget);
                    double dDifferenzaMin = Math.Min(dDiff, dDiff2);
                    if (dDifferenzaMin <= dLastDist || dLastDist == -1)
                    {
                        cSubPolyOut = vTemp1;
                        cSubPolyOut2 = vTemp2;
                        cSubsPolyIns1 = cPnt1;
                        cSubsPolyIns2 = cPnt2;
                        dLastDist = dDifferenzaMin;
                    }
                }
            }

            // Null results mean no trial line split the polygon; then nothing is drawn, but the
            // controls are still refreshed.
            if (cSubPolyOut != null && cSubPolyOut2 != null)
            {
                if (bCreaPoints)
                {
                    AnData cStationData = dlg.StationSel;
                    DrawLibrettoPoints(cStationData, cSubsPolyIns1, cSubsPolyIns2, cSubPolyOut, cSubPolyOut2);
                }
                else
                {
                    double dAreaAdded;
                    long pId;
                    Program.PromptMng.AddPolyline(cSubPolyOut, "", true, out dAreaAdded, out pId);
                    Program.PromptMng.AddPolyline(cSubPolyOut2, "", true, out dAreaAdded, out pId);
                    Program.PromptMng.Regen();
                }
            }
            Program.InitializeControls();
        }

        /// <summary>
        /// Divides a closed polyline with a line perpendicular to a picked side. Positions along
        /// that side are tried, and the cut whose sub-polygon area is nearest the target is kept.
        /// </summary>
        internal static void FrazPerpendSide()
        {
            long lPlineId;
            int nRes = Program.PromptMng.SelectEntity("LWPOLYLINE", "Selezionare una polilinea chiusa", out lPlineId);
            if (nRes > 0)
                return;

            bool bIsClosed;
            double dArea;
            AnPolylineMng.GetArea(lPlineId, out dArea, out bIsClosed);
            if (!bIsClosed)
            {
                Program.MessageBox("Attenzione la polilinea deve essere chiusa.");
                return;
            }

            List<AnPoint3d> cPlinePoints;
            AnPolylineMng.GetPoints3DFromPolylineId(lPlineId, out cPlinePoints);

            Program.PromptMng.EditorWriteMessage("Area polilinea: " + dArea.ToString("f2") + " Mq");

            //Input utente
            AnPoint3d cPntSel;

            // Any point is accepted by the pick itself; the loop below checks that it lies on a
            // side.
            nRes = Program.PromptMng.SelectPoint("Selezionare un Lato della polilinea", false, null, out cPntSel);
            if (nRes > 0)
                return;

            AnPoint3d cSelStart = null, cSelEnd = null;
            // The side search runs on the full vertex list before its last point is removed, so
            // the pair ending at that last point is still tested. The first pair whose segment
            // contains the pick wins.
            for (int i = 1; i < cPlinePoints.Count; i++)
            {
                AnPoint3d cPntPrev = cPlinePoints[i - 1];
                AnPoint3d cPntNext = cPlinePoints[i];
                if (AnUtility.IsPointInSegment(cPntSel, cPntPrev, cPntNext))
                {
                    cSelStart = cPntPrev;
                    cSelEnd = cPntNext;
                    break;
                }
            }
            if (cSelStart == null)
            {
                Program.MessageBox("Attenzione punto selezionato non corretto.");
                return;
            }
            // Removed only after the side search; the shortened list is what DividePolygon
            // receives.
            cPlinePoints.RemoveAt(cPlinePoints.Count - 1);
            //Finestra di dialogo utente
            List<AnData> vStations = new List<AnData>();
            Program.EngineMng.GetStationsList(out vStations);
            if (vStations.Count == 0)
            {
                AnGlobalStation cStation = new AnGlobalStation("100", 10.0, 100.0);
                AnStationCel pStationSel;
                Program.EngineMng.InsertStation(cStation, true, out pStationSel);
                vStations.Add(new AnData(pStationSel.Name, pStationSel.Comm));
            }
            AnFrazAreaDlg dlg = new AnFrazAreaDlg(dArea, vStations);
            if (!Program.ShowDialog(dlg))
                return;

            double dAreaTarget = dlg.AreaSel;
            bool bCreaPoints = dlg.IsCreaPoints;

            //Loop area area e continua a dividere finchè non trova l'area richiesta o poca differenza
            double dLastDist = -1;
            //Ricerca punti piani perpendicolari al lato
            List<AnPoint3d> vSubsPlaneIns;
            // SplitLine with 10000 gives the candidate foot points along the side, and
            // GetPerpendicolare, also with 10000, builds each trial cut through one of them.
            AnPolylineMng.SplitLine(cSelStart, cSelEnd, 10000, out vSubsPlaneIns);

            AnPoint3d cSubsPolyIns1 = null;
            AnPoint3d cSubsPolyIns2 = null;
            AnPoint3d cSubsPolyInsStart, cSubsPolyInsEnd;
            List<AnPoint3d> cSubsPolyOut = null;
            List<AnPoint3d> cSubsPolyOut2 = null;
            foreach (AnPoint3d cPln in vSubsPlaneIns)
            {
                AnPolylineMng.GetPerpendicolare(cSelStart, cSelEnd, cPln, 10000, out cSubsPolyInsStart, out cSubsPolyInsEnd);
                List<AnPoint3d> cSubsPolyOuttemp, cSubsPolyOuttemp2;
                double dAreaTemp, dAreaTemp2;
                AnPoint3d cPin1temp, cPin2temp;
                bool bFound = AnPolylineMng.DividePolygon(cPlinePoints, cSubsPolyInsStart, cSubsPolyInsEnd, out cSubsPolyOuttemp, out cSubsPolyOuttemp2,
                                                          out dAreaTemp, out dAreaTemp2, out cPin1temp, out cPin2temp);
                if (!bFound)
                    continue;

                double dDiff = Math.Abs(dAreaTemp - dAreaTarget);
                double dDiff2 = Math.Abs(dAreaTemp2 - dAreaTarget);
                double dDifferenzaMin = Math.Min(dDiff, dDiff2);
                // Same selection rule as FrazForPointInternal: the smallest difference of either
                // piece wins, and later candidates win ties.
                if (dDifferenzaMin <= dLastDist || dLastDist == -1)
                {
                    cSubsPolyOut = cSubsPolyOuttemp;
                    cSubsPolyOut2 = cSubsPolyOuttemp2;
                    cSubsPolyIns1 = cPin1temp;
                    cSubsPolyIns2 = cPin2temp;
                    dLastDist = dDifferenzaMin;
                }
            }
            if (cSubsPolyOut != null && cSubsPolyOut2 != null)
            {
                if (bCreaPoints)
                {
                    AnData cStationData = dlg.StationSel;
                    DrawLibrettoPoints(cStationData, cSubsPolyIns1, cSubsPolyIns2, cSubsPolyOut, cSubsPolyOut2);
                }
                else
                {
                    double dAreaAdded;
                    long pId;
                    Program.PromptMng.AddPolyline(cSubsPolyOut, "", true, out dAreaAdded, out pId);
                    Program.PromptMng.AddPolyline(cSubsPolyOut2, "", true, out dAreaAdded, out pId);
                    Program.PromptMng.Regen();
                }
            }
            Program.InitializeControls();
        }
#endregion
    }
}
