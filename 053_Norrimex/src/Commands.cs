/*
 * Registers the AutoCAD commands of the program, and each one first calls InitPaletteSet. On its
 * first run, InitPaletteSet builds one palette set holding four WPF palettes, hooks the document
 * events and loads the engine from the active drawing. Those events keep the engine's survey
 * stream and the drawing in step: DocumentLoad copies the stored lines into the engine when a
 * drawing is activated, and DocumentSave writes them back before deactivation and on save. The
 * static palette set and the AnPalettes fields are shared by all commands and handlers, so no
 * handler may run before InitPaletteSet.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Windows;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Geometry;
using System.Windows.Forms.Integration;
using System.Windows.Forms;
using ActivationKeyCode;
using static Norrimex.AnPalettes;


namespace Norrimex
{
    /// <summary>
    /// The palettes of the palette set, created by the first command (InitPaletteSet). They are kept out of
    /// Commands so that the command class loads even where the WPF assemblies can't be loaded.
    /// </summary>
    internal static class AnPalettes
    {
        /// <summary>
        /// These fields stay null until the first InitPaletteSet. InitializeControls and the
        /// document handlers dereference them, so those must only run after it.
        /// </summary>
        public static AnPaletteMainWpf m_cMainPalette;
        public static AnPaletteProposta m_cPropostaPalette;
        public static AnPaletteInfo m_cHelpPalette;
        public static AnPaletteInDocfa m_cInDocfaPalette;
    }

    public partial class Commands
    {
        /// <summary>
        /// Null until the first InitPaletteSet, and that null test is what makes its setup run only
        /// once per session.
        /// </summary>
        private static PaletteSet m_cPaletteSet;

        /// <summary>
        /// Refreshes only the main and Proposta palettes, then returns focus to the drawing. The
        /// InDocfa and info palettes are not refreshed here. DocumentLoad calls this after every
        /// engine reload.
        /// </summary>
        public static void InitializeControls()
        {
            m_cMainPalette.InitializeControls();
            m_cPropostaPalette.InitializeControls();
            Program.PromptMng.SetFocusToActiveDocument();
        }

        public static void FillGrigliaAreeProposta()
        {
            m_cPropostaPalette.FillGrigliaAree();
        }

        /// <summary>
        /// Builds the palette set once and, in the shown code, always returns true, though every
        /// caller still tests the result. The order of the steps matters: palettes must exist
        /// before DocumentLoad, because it ends in InitializeControls, which dereferences them.
        /// </summary>
        public static bool InitPaletteSet()
        {
            if (m_cPaletteSet == null)
            {
                // The window handle is stored first and later passed as the owner window by the
                // InterTAF and Monografia commands.
                Program.MainWindowHandle = Program.PromptMng.GetAutocadWinHandle();

                Program.Initialize();

                // The fixed GUID identifies the palette set, which lets AutoCAD restore its
                // docking and size between sessions.
                m_cPaletteSet = new PaletteSet("Melbelix 2013", "Norrimex", new Guid("309912F5-E0EE-4b97-A059-FA908EE1D687"));
                m_cPaletteSet.MinimumSize = new System.Drawing.Size(235, 462);
                m_cPaletteSet.DockEnabled = DockSides.Left | DockSides.Right;
                m_cPaletteSet.Style = PaletteSetStyles.ShowPropertiesMenu | PaletteSetStyles.ShowAutoHideButton | PaletteSetStyles.ShowCloseButton | PaletteSetStyles.NameEditable;

                // The Load and Save handlers exchange palette settings with AutoCAD's persisted
                // configuration section.
                m_cPaletteSet.Load += new PalettePersistEventHandler(ps_Load);
                m_cPaletteSet.Save += new PalettePersistEventHandler(ps_Save);
                
                // Document Manager event handler
                Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.DocumentCreated +=
                    new DocumentCollectionEventHandler(DocumentManager_DocumentCreated);
                // Activation re-enables the palettes and reloads the engine. The deactivation
                // handler below saves the engine first, so the outgoing drawing keeps its data
                // before the next drawing overwrites the engine.
                Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.DocumentActivated +=
                    new DocumentCollectionEventHandler(DocumentManager_DocumentActivated);
                Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.DocumentToBeDeactivated +=
                    new DocumentCollectionEventHandler(DocumentManager_DocumentToBeDeactivated);
                Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.DocumentDestroyed +=
                    new DocumentDestroyedEventHandler(DocumentManager_DocumentDestroyed);

                // This handler and the BeginSave handler below attach to the drawing that is
                // active on the first call. Drawings opened later get their BeginSave handler in
                // the DocumentCreated handler.
                Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.ImpliedSelectionChanged +=
                    new EventHandler(Database_ObjectSelected);

                Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database.BeginSave +=
                    new Autodesk.AutoCAD.DatabaseServices.DatabaseIOEventHandler(Database_BeginSave);

                // Each WPF palette is wrapped in an ElementHost that fills its tab. The order of
                // the Add calls sets the tab indexes used by Activate: 0 Libretto, 1 Proposta, 2
                // InDocfa, 3 Informazioni.
                m_cMainPalette = new AnPaletteMainWpf();
                ElementHost cPalette = new ElementHost();
                cPalette.AutoSize = true;
                cPalette.Dock = DockStyle.Fill;
                cPalette.Child = m_cMainPalette;
                m_cPaletteSet.Add("Libretto", cPalette);

                m_cPropostaPalette = new AnPaletteProposta();
                ElementHost cPalettePr = new ElementHost();
                cPalettePr.AutoSize = true;
                cPalettePr.Dock = DockStyle.Fill;
                cPalettePr.Child = m_cPropostaPalette;
                m_cPaletteSet.Add("Proposta", cPalettePr);

                m_cInDocfaPalette = new AnPaletteInDocfa();
                ElementHost cPaletteINDocfa = new ElementHost();
                cPaletteINDocfa.AutoSize = true;
                cPaletteINDocfa.Dock = DockStyle.Fill;
                cPaletteINDocfa.Child = m_cInDocfaPalette;
                m_cPaletteSet.Add("InDocfa", cPaletteINDocfa);

                m_cHelpPalette = new AnPaletteInfo();
                ElementHost cPaletteInfo = new ElementHost();
                cPaletteInfo.AutoSize = true;
                cPaletteInfo.Dock = DockStyle.Fill;
                cPaletteInfo.Child = m_cHelpPalette;
                m_cPaletteSet.Add("Informazioni", cPaletteInfo);

                // Runs only after all four palettes exist, because it finishes by refreshing their
                // controls.
                DocumentLoad();

                // Loads the InDocfa module from the path kept in AnCommon.
                Program.PromptMng.LoadArx(AnCommon.InDocfaArxFilePath);

                //set default params
                AnMenuController.SetDefaultParams();

                // The Proposta tab of the ribbon is built once, with the palette set it works beside.
                Program.m_cRibbonProposta.CreateRibbonProposta();
            }

            // Set on every call, not only the first one, so it is reapplied whenever a command
            // shows the palettes.
            m_cPaletteSet.KeepFocus = true;

            return true;
        }

        #region Commands INDOCFA

        [CommandMethod("INDOCFA")]
        public static void CmdInDocfa()
        {
            bool b = InitPaletteSet();
            if(!b)
                return;

            m_cPaletteSet.Visible = true;
            // Index 2 is the third tab added, InDocfa.
            m_cPaletteSet.Activate(2);
        }

        #endregion

        #region Commands Melbelix NG

        [CommandMethod("NORRIMEX")]
        public static void CmdLibretto()
        {
            bool b = InitPaletteSet();
            if (!b)
                return;

            m_cPaletteSet.Visible = true;
            // Index 0 is the first tab added, Libretto.
            m_cPaletteSet.Activate(0);
        }

        [CommandMethod("PROPOSTA")]
        public static void CmdProposta()
        {
            bool b = InitPaletteSet();
            if (!b)
                return;

            m_cPaletteSet.Visible = true;
            // Index 1 is the Proposta tab.
            m_cPaletteSet.Activate(1);
        }

        [CommandMethod("PROFAC")]
        public static void CmdProFac()
        {
            // Opens the same Proposta tab under a second command name.
            CmdProposta();
        }

        /// <summary>
        /// Has no CommandMethod attribute, so it is not a typed command and can only be called from
        /// code. It opens index 3, the Informazioni tab.
        /// </summary>
        public static void CmdInfo()
        {
            bool b = InitPaletteSet();
            if (!b)
                return;

            m_cPaletteSet.Visible = true;
            m_cPaletteSet.Activate(3);
        }

        #endregion

        #region Melbelix 2012

        /// <summary>
        /// The commands in this region are modal and belong to the Norrimex command group. For the
        /// non-static ones among them, AutoCAD creates a Commands instance per document to run
        /// them.
        /// </summary>
        [CommandMethod("Norrimex", "AN2_NEWFILE", CommandFlags.Modal)] 
        public static void CmdNewFIle()
        {
            bool b = InitPaletteSet();
            if (!b)
                return;

            AnMenuController.FileNew();
        }

        [CommandMethod("Norrimex", "AN2_OPENFILE", CommandFlags.Modal)] 
        public static void CmdOpenFile()
        {
            bool b = InitPaletteSet();
            if (!b)
                return;
            
            AnMenuController.OpenFileMelbelix();
        }

        [CommandMethod("Norrimex", "AN2_IMPORTDATA", CommandFlags.Modal)] 
        public void CmdImportData()
        {
            bool b = InitPaletteSet();
            if (!b)
                return;

            AnMenuController.ImportData(false);
        }

        [CommandMethod("Norrimex", "AN2_EXPORTDATA", CommandFlags.Modal)] 
        public void CmdExportData()
        {
            bool b = InitPaletteSet();
            if (!b)
                return;

            AnMenuController.ExportData(false);
        }

        [CommandMethod("Norrimex", "AN2_PREGEOIMP", CommandFlags.Modal)] 
        public void CmdPregeoImp()
        {
            bool b = InitPaletteSet();
            if (!b)
                return;

            AnMenuController.ImportFilePregeo(false);
          
        }

        [CommandMethod("Norrimex", "AN2_PREGEOOPEN", CommandFlags.Modal)] 
        public void CmdPregeoOpen()
        {
            bool b = InitPaletteSet();
            if (!b)
                return;

            AnMenuController.OpenFilePregeo();
        }

        [CommandMethod("Norrimex", "AN2_PREGEOEXP", CommandFlags.Modal)] 
        public void CmdPregeoExp()
        {
            bool b = InitPaletteSet();
            if (!b)
                return;

            AnMenuController.ExportFilePregeo(true);
        }

        [CommandMethod("Norrimex", "AN2_SAVEFILEPREGEO", CommandFlags.Modal)] 
        public void CmdPregeoSave()
        {
            bool b = InitPaletteSet();
            if (!b)
                return;

            AnMenuController.SaveFilePregeo(false);
        }

        [CommandMethod("Norrimex", "AN2_PREGEOALL", CommandFlags.Modal)] 
        public void CmdInsertAllineamento()
        {
            bool b = InitPaletteSet();
            if (!b)
                return;

            // The same pattern holds for each insert command below: controls are refreshed only
            // when the controller reports success, and a false result leaves the palettes as they
            // were.
            if (!AnMenuController.InsertAllineamento())
            {
                return;
            }

            Program.InitializeControls();
        }

        [CommandMethod("Norrimex", "AN2_PREGEOALLALT", CommandFlags.Modal)] 
        public void CmdInsertAllineamentoAlt()
        {
            bool b = InitPaletteSet();
            if (!b)
                return;

            if (!AnMenuController.InsertAllAlt())
            {
                return;
            }

            Program.InitializeControls();
        }

        [CommandMethod("Norrimex", "AN2_PREGEOCONTORNO", CommandFlags.Modal)] 
        public void CmdInsertContorno()
        {
            bool b = InitPaletteSet();
            if (!b)
                return;

            if (!AnMenuController.InsertContorno())
            {
                return;
            }

            Program.InitializeControls();
        }

        [CommandMethod("Norrimex", "AN2_PREGEOPOLIGONALE", CommandFlags.Modal)] 
        public void CmdInsertPoligonale()
        {
            bool b = InitPaletteSet();
            if (!b)
                return;

            if (!AnMenuController.InsertPoligonale())
            {
                return;
            }

            Program.InitializeControls();
        }

        [CommandMethod("Norrimex", "AN2_PREGEOCOMMENTO", CommandFlags.Modal)] 
        public void CmdInsertCommento()
        {
            bool b = InitPaletteSet();
            if (!b)
                return;

            if (!AnMenuController.InsertCommento())
            {
                return;
            }

            Program.InitializeControls();
        }

        [CommandMethod("Norrimex", "AN2_PREGEORELTECNICA", CommandFlags.Modal)] 
        public void CmdInsertRelTecnica()
        {
            bool b = InitPaletteSet();
            if (!b)
                return;

            if (!AnMenuController.InsertRelazione())
            {
                return;
            }

            Program.InitializeControls();
        }

        [CommandMethod("Norrimex", "AN2_INSFIDUCIALI", CommandFlags.Modal)] 
        public void CmdInsertFiduciali()
        {
            bool b = InitPaletteSet();
            if (!b)
                return;

            if (!AnMenuController.InsertFiduciali())
            {
                return;
            }

            Program.InitializeControls();
        }

        [CommandMethod("Norrimex", "AN2_INSMODCENS", CommandFlags.Modal)] 
        public void CmdModCensuario()
        {
            bool b = InitPaletteSet();
            if (!b)
                return;

            AnMenuController.CreateModCensuario();
        }

        [CommandMethod("Norrimex", "AN2_INTERTAF", CommandFlags.Modal)] 
        public void CmdInterTAF()
        {
            bool b = InitPaletteSet();
            if (!b)
                return;

            // The AutoCAD window handle captured in InitPaletteSet is passed to the external tool
            // as its owner.
            AnTAFMng.StartInterTAF(Program.MainWindowHandle);
        }

        [CommandMethod("Norrimex", "AN2_MONOGRAFIA", CommandFlags.Modal)] 
        public void CmdMonografia()
        {
            bool b = InitPaletteSet();
            if (!b)
                return;

            AnTAFMng.StartMonograf(Program.MainWindowHandle);
        }

        [CommandMethod("Norrimex", "AN2_GEOCALC", CommandFlags.Modal)] 
        public void CmdGeoCalc()
        {
            bool b = InitPaletteSet();
            if (!b)
                return;

            AnMenuController.StartGeoCalc();
        }

        [CommandMethod("Norrimex", "AN2_PRINTLIB", CommandFlags.Modal)] 
        public void CmdPrintLib()
        {
            bool b = InitPaletteSet();
            if (!b)
                return;

            AnMenuController.PrintLibretto();
        }

        [CommandMethod("Norrimex", "AN2_PRINTCOORD", CommandFlags.Modal)] 
        public void CmdPrintCoord()
        {
            bool b = InitPaletteSet();
            if (!b)
                return;

            AnMenuController.PrintCoordinate();
        }

        [CommandMethod("Norrimex", "AN2_PROPIETA", CommandFlags.Modal)]
        public void Cmdproprieta()
        {
            bool b = InitPaletteSet();
            if (!b)
                return;

            AnMenuController.Proprieta();
        }

        #endregion

        #region private functions

        private static void pointMonitorCallBack(object sender, PointMonitorEventArgs e)
        {
        }

        private static void ps_Load(object sender, PalettePersistEventArgs e)
        {
            // Simply load the settings
            double value = (double)e.ConfigurationSection.ReadProperty("whatever", 22.3);
        }

        private static void ps_Save(object sender, PalettePersistEventArgs e)
        {
            // Simply save the settings
            e.ConfigurationSection.WriteProperty("whatever", 32.3);
        }

        public static void Database_ObjectSelected(object sender, EventArgs e)
        {
          
        }

        /// <summary>
        /// Drawings opened after the first InitPaletteSet get their save hook here. The drawing
        /// active at that first call was hooked directly in InitPaletteSet.
        /// </summary>
        private static void DocumentManager_DocumentCreated(object sender, DocumentCollectionEventArgs e)
        {
            e.Document.Database.BeginSave +=
                new Autodesk.AutoCAD.DatabaseServices.DatabaseIOEventHandler(Database_BeginSave);
        }

        /// <summary>
        /// Re-enables the palettes that DocumentDestroyed may have disabled, then reloads the
        /// engine from the newly active drawing.
        /// </summary>
        private static void DocumentManager_DocumentActivated(object sender, DocumentCollectionEventArgs e)
        {
            m_cMainPalette.IsEnabled = true;
            m_cPropostaPalette.IsEnabled = true;
            DocumentLoad();
        }

        /// <summary>
        /// Writes the engine state into the outgoing drawing before activation of the next one
        /// replaces that state through DocumentLoad.
        /// </summary>
        private static void DocumentManager_DocumentToBeDeactivated(object sender, DocumentCollectionEventArgs e)
        {
            DocumentSave();
        }

        /// <summary>
        /// Copies the engine stream into the drawing just before AutoCAD writes the file, so the
        /// saved file holds the current survey.
        /// </summary>
        private static void Database_BeginSave(object sender, DatabaseIOEventArgs e)
        {
            DocumentSave();
        }

        /// <summary>
        /// Disables the palettes whenever a document closes. The next activation turns them back
        /// on.
        /// </summary>
        private static void DocumentManager_DocumentDestroyed(object sender, DocumentDestroyedEventArgs e)
        {
            m_cMainPalette.IsEnabled = false;
            m_cPropostaPalette.IsEnabled = false;
        }

        /// <summary>
        /// Loads the stored lines of the drawing into the engine only if the read succeeds and
        /// there are more than 2 lines. With no stored data or only 2 lines, the survey is cleared
        /// and the affine state is reset to entry 0, so the previous drawing's data does not carry
        /// over. The controls are refreshed in both cases.
        /// </summary>
        private static void DocumentLoad()
        {
            List<string> cStringList;
            bool b = Program.Database.GetPregeoDocument(out cStringList);
            if (b && cStringList.Count > 2)
            {
                Program.EngineMng.StreamWrite(cStringList, false, 1);
            }
            else
            {
                Program.EngineMng.Survey.Clear();
                AnJobs.Analist.AffineReset(Program.EngineMng.m_hEngine);
                AnJobs.Analist.AffineSetActive(Program.EngineMng.m_hEngine, 0);
            }

            InitializeControls();
        }

        /// <summary>
        /// The reverse of DocumentLoad: it reads engine stream 1, the same index DocumentLoad
        /// writes into, and stores the lines in the drawing.
        /// </summary>
        private static void DocumentSave()
        {
            List<string> cStringList;
            Program.EngineMng.StreamRead(out cStringList, 1);
            Program.Database.SetPregeoDocument(cStringList);
        }

        public static void Database_ObjectModified(object sender, ObjectEventArgs e)
        {
          
        }

        #endregion
        //
        //verifica Licenza
        //
        static private bool CheckLicenseFor()
        {
            // Returns true when the license service reports the product enabled for the two given
            // paths. Otherwise it shows the activation dialog modally and returns true only if the
            // dialog ends valid.
            try
            {
                AnlLicServiceSupp cLicManagerSupp = new AnlLicServiceSupp("746", false);

                if (!(cLicManagerSupp.IsEnabled("SOFTWARE\\Microsoft\\Windows\\NorrimexInch1\\DataInst", "Software\\Melbelix Group\\Norrimex\\CurrentVersion")))
                {
                    //attivazione
                    ActivationFrm cActivationFrm = new ActivationFrm("746", "Melbelix For Autocad",
                            "SOFTWARE\\Microsoft\\Windows\\NorrimexInch1\\DataInst", "Software\\Melbelix Group\\Norrimex\\CurrentVersion");

                    cActivationFrm.ShowDialog();
                    if (!cActivationFrm.BValid)
                    {
                        return false;
                    }
                }

                return true;
            }
            catch (System.Exception ex)
            {
                // Any exception from the license service or the dialog is shown to the user and
                // treated as not licensed.
                Program.MessageBox(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Differs from CheckLicenseFor in one way: before showing the dialog, it fills in a serial
        /// and runs the internet activation handler directly. The dialog opens only if that attempt
        /// leaves the form invalid.
        /// </summary>
        static private bool CheckLicense()
        {
            try
            {
                AnlLicServiceSupp cLicManagerSupp = new AnlLicServiceSupp("746", false);

                if (!(cLicManagerSupp.IsEnabled("SOFTWARE\\Microsoft\\Windows\\NorrimexInch1\\DataInst", "Software\\Melbelix Group\\Norrimex\\CurrentVersion")))
                {
                    ActivationFrm cActivationFrm = new ActivationFrm("746", "Melbelix 2012",
                                    "SOFTWARE\\Microsoft\\Windows\\NorrimexInch1\\DataInst", "Software\\Melbelix Group\\Norrimex\\CurrentVersion");

                    cActivationFrm.SetTxtSerial("YOUR_SERIAL");
                    // Called with null sender and arguments, so the activation runs without any
                    // user click.
                    cActivationFrm.m_cBtnAttInternet_Click(null, null);

                    if (!cActivationFrm.BValid)
                    {
                        cActivationFrm.ShowDialog();
                        if (!cActivationFrm.BValid)
                        {
                            return false;
                        }
                    }
                }

                return true;
            }
            catch (System.Exception ex)
            {
                // As in CheckLicenseFor, any failure is shown as a message and the method returns
                // false.
                Program.MessageBox(ex.Message);
                return false;
            }
        }

    }
}
