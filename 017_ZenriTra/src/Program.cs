/*
 * Acts as the AutoCAD extension entry point: it registers the plugin's commands, builds and shows
 * one shared palette set with four tabs, and opens or reuses modeless tool dialogs held in static
 * fields. Startup is split in two: Initialize only hooks the first Idle event, and that handler
 * marks the application open and subscribes to document creation. Document events keep the
 * palette's visibility, the main control's enabled state and the point dialogs in step with the
 * active drawing, and they close and null every tool dialog when a drawing is destroyed. The
 * remaining members run raster vectorization, license logout and cloud-license checks through
 * registry keys, progress-bar updates, and point-selection lookup for the properties dialog.
 */
using ZenriTra.Class;
using ZenriTra.Class.AnpCloud;
using ZenriTra.Class.AnpManagement;
using ZenriTra.Class.Mapping;
using ZenriTra.Dialogs;
using ZenriTra.Dialogs.MelbelixPlus;
using ZenriTra.Dialogs.GeoMap;
using ZenriTra.Dialogs.Matterport;
using ZenriTra.Dialogs.Project;
using ZenriTra.Dialogs.TakeOff;
using ZenriTra.Dialogs.InfraPro;
using ZenriTra.Dialogs.Abacos;
using ZenriTra.Dialogs.Solid;
using ZenriTra.Dialogs.Agro;
using ZenriTra.Properties;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Windows;
using ICSharpCode.SharpZipLib.Zip;
using RentaRo.Api.Net;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Configuration;
using System.Globalization;
using AcadReg = Autodesk.AutoCAD.Runtime.Registry;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Application;
using Exception = System.Exception;
using RegistryKey = Microsoft.Win32.RegistryKey;

using System.Threading.Tasks;
using Autodesk.AutoCAD.DatabaseServices.Filters;

using ValsaRix.Dialogs.License;
using Autodesk.AutoCAD.LayerManager;
using ImageVectorizerTool;
using System.Runtime;

using SupportLibrary;
using Microsoft.Win32;
using ZenriTra.Matterport;
using ZenriTra.Dialogs.Gml;

[assembly: ExtensionApplication(typeof(ZenriTra.Program))]
namespace ZenriTra
{
    /// <summary>
    /// AutoCAD creates this class through the ExtensionApplication attribute. Nearly all state is
    /// static, so every command, event handler and dialog shares one palette set, one AnpDocument
    /// and one instance of each tool dialog per session.
    /// </summary>
    public class Program : IExtensionApplication
    {
        #region Dialogs Statici
        //dialog note x project manager
        public static Dialogs.Project.CSoldaDorToolsDlg g_cPrjToolsDlg = null;
        //dialog tool framer
        public static Dialogs.Abacos.CAnFramerToolsDlg g_cFramerToolsDlg = null;
        //dialog matterport view
        public static Dialogs.Matterport.AnMtMatterportDlg g_cMatterportView = null;
        //dialog matterport view
        public static Dialogs.Matterport.CAnMtToolsDlg g_cMtToolsDlg = null;
        //dialog tools infrapro
        public static Dialogs.InfraPro.CAnpInfraProToolsDlg g_cIPToolsDlg = null;
        //dialog tools infrapro
        public static CAnpInfraProDesignTools g_cIPDesignToolsDlg = null;
        //dialog tools infrapro
        public static CAnpInfraProAssetDesignTools g_cIPAssetDesignToolsDlg = null;
        //dialog tools render
        public static CAnRenderToolsDlg g_cIPRenderToolsDlg = null;
        //dialog cadastral search tools infrapro
        public static Dialogs.Gml.GmlSearchDlg g_cCadastralSearchDlg = null;
        /// <summary>
        /// Created lazily by ShowGeoCloudTools and closed and set to null by
        /// DocumentManager_DocumentDestroyed.
        /// </summary>
        public static Dialogs.GeoMap.AnpGeoCloudDlg g_cGeoCloudDlg = null;
        //dialog image normalize tools
        public static Dialogs.Agro.AnpAgroImageToolsDlg g_cAIToolsDlg = null;

        //dialog tools solid
        internal static Dialogs.Solid.AnpSolidToolsDlg g_cSolidToolsDlg = null;
        /// <summary>
        /// Closed and cleared in DocumentManager_DocumentDestroyed.
        /// </summary>
        internal static Dialogs.Solid.AnpSolidPipeDlg g_cPipeToolsDlg = null;
        //dialog tools Matterport
        internal static AnpMtpThrowSolidDlg g_MtpThrowSolidDlg = null;

        /// <summary>
        /// Created on the first DoShowCloudsSweepsDlg call. IsActiveCloudsSweepsDlg reads it, and
        /// it is cleared when a document is destroyed.
        /// </summary>
        internal static AnpCloudsSweepsDlg g_CloudSweepDlg = null;

        //dialog tools infrapro panel
        public static Dialogs.InfraPro.CAnpInfraProDrawPanelStringDlg g_cIPToolsStringArrayDlg = null;

        //dialog mapping manager
        public static Class.Mapping.AnMappingMngr g_cMappingMngrDlg = null;

        #endregion Dialogs Statici

        #region Metodi
        /// <summary>
        /// Every Show* method below follows the same pattern. The dialog is built and sized only on
        /// the first call, later calls show that same instance again, and after
        /// DocumentManager_DocumentDestroyed nulls the field the next call builds a fresh one.
        /// </summary>
        internal static void ShowDesignTools()
        {

            if (g_cIPDesignToolsDlg == null)
            {
                g_cIPDesignToolsDlg = new CAnpInfraProDesignTools();
                
                // SetSize runs only when the dialog is created, so a size the user changes
                // afterwards is kept across re-shows.
                g_cIPDesignToolsDlg.SetSize();
            }
            // The dialog is modeless, so this call returns at once and the dialog stays open
            // alongside the drawing editor.
            AcadApp.ShowModelessDialog(g_cIPDesignToolsDlg); //MODELESS


        }

        internal static void ShowInfraAssetTools()
        {

            if (g_cIPAssetDesignToolsDlg == null)
            {
                g_cIPAssetDesignToolsDlg = new CAnpInfraProAssetDesignTools();
                g_cIPAssetDesignToolsDlg.SetSize();
            }
            AcadApp.ShowModelessDialog(g_cIPAssetDesignToolsDlg); //MODELESS


        }

        internal static void ShowCadastralSearchTools()
        {

            if (g_cCadastralSearchDlg == null)
            {

                g_cCadastralSearchDlg = new GmlSearchDlg();
                g_cCadastralSearchDlg.SetSize();
            }
            AcadApp.ShowModelessDialog(g_cCadastralSearchDlg); //MODELESS


        }

        internal static void ShowGeoCloudTools()
        {

            if (g_cGeoCloudDlg == null)
            {

                g_cGeoCloudDlg = new AnpGeoCloudDlg();
                g_cGeoCloudDlg.SetSize();
            }
            AcadApp.ShowModelessDialog(g_cGeoCloudDlg); //MODELESS


        }
        
        
        internal static void ShowRenderTools()
        {

            if (g_cIPRenderToolsDlg == null)
            {   
                g_cIPRenderToolsDlg = new CAnRenderToolsDlg(); 
                g_cIPRenderToolsDlg.SetSize();
            }
            AcadApp.ShowModelessDialog(g_cIPRenderToolsDlg); //MODELESS
        }

        /// <summary>
        /// Lazy accessor: any read, including the visibility checks in the document event handlers,
        /// creates the dialog if the field is null. DocumentManager_DocumentDestroyed tests the
        /// field directly so that it doesn't create a dialog only to close it.
        /// </summary>
        public static AnpPointsImportDlg DlgPointsImport
        {
            get
            {
                if (m_cDlgPointsImport == null)
                {

                    m_cDlgPointsImport = new AnpPointsImportDlg(null);
                }

                return m_cDlgPointsImport;
            }
            set
            {
                m_cDlgPointsImport = value;
            }
        }

        /// <summary>
        /// Lazily built in the same way as DlgPointsImport. Once the field is null, any read
        /// creates a new dialog.
        /// </summary>
        public static AnpPointsCoordinateDlg DlgPointsCoordinate
        {
            get
            {
                if (m_cDlgPointsCoordinate == null)
                {

                    m_cDlgPointsCoordinate = new AnpPointsCoordinateDlg(null, false, false);
                }

                return m_cDlgPointsCoordinate;
            }
            set
            {
                m_cDlgPointsCoordinate = value;
            }
        }

        /// <summary>
        /// Unlike the two accessors above, this one doesn't create anything. The backing field is
        /// built when the class is initialized, so it is non-null unless a caller sets it to null.
        /// </summary>
        public static AnpPointsViewDlg DlgPointsView
        {
            get
            {
                return m_cDlgPointsView;
            }
            set
            {
                m_cDlgPointsView = value;
            }
        }

        public static AnpPointsProprietaDlg AnpProprietaPoints
        {
            get
            {
                return m_cProprietaPointsDlg;
            }
            set
            {
                m_cProprietaPointsDlg = value;
            }
        }

        /// <summary>
        /// The main control is also the first tab of the palette set (index 0), added in
        /// InitializePalette.
        /// </summary>
        public static AnpPaletteMainUc MainPalette
        {
            get
            {
                return m_cMainPalette;
            }
        }

        /// <summary>
        /// Shared list through which point data can pass between callers in the same session.
        /// Because it is static, its contents outlive any single document.
        /// </summary>
        public static List<AnpPoint> ClipboardPoints = new List<AnpPoint>();


        [CommandMethod("APOLYINSBL")]
        public static void APLYINSBL()
        {
            AnpPolylineMng.DoInsertBlockOnPolyline();
        }

        [CommandMethod("DDESC")]
        public static void DDESC()
        {
            AnpPolylineMng.DrawEscarp();
        }

        /// <summary>
        /// CommandFlags.Session makes AutoCAD run the command in the application context instead of
        /// a single document's context.
        /// </summary>
        [CommandMethod("AOS", CommandFlags.Session)]
        public static void ANSNAP()
        {
            AnpPromptMng.DoAnSnap();
        }

        [CommandMethod("FPP", CommandFlags.Session)]
        public static void FPP()
        {
            AnpPolylineMng.DoFilletPolyline();
        }
        #endregion Metodi

        #region Variabili

        /// <summary>
        /// Null until the first successful InitializePalette call. Terminate disposes it.
        /// </summary>
        static Autodesk.AutoCAD.Windows.PaletteSet m_cPaletteSet;

        static AnpDocument m_cDocument;

        /// <summary>
        /// The palette controls are built when the class is first initialized, before the palette
        /// set that hosts them exists.
        /// </summary>
        static AnpPaletteMainUc m_cMainPalette = new AnpPaletteMainUc();

        static AnpPointsProprietaDlg m_cProprietaPointsDlg = new AnpPointsProprietaDlg();

        /// <summary>
        /// Set when ANPPALETTE is issued before the first Idle event.
        /// DocumentManager_DocumentCreated then consumes it to open the palette on the next new
        /// document.
        /// </summary>
        static bool m_bIsCommand = false;
        /// <summary>
        /// Set only by Application_Idle. Until then CmdPalette defers its work through
        /// m_bIsCommand.
        /// </summary>
        static bool m_bIsOpen = false;

        /// <summary>
        /// Holds the last visibility the user chose through the palette's own UI.
        /// DocumentManager_DocumentActivated uses it to decide whether to show the palette again
        /// after a switch between drawings.
        /// </summary>
        static bool _userWantsItVisible = false;
        /// <summary>
        /// True only while SetPaletteVisibility is changing Visible. This stops
        /// OnPaletteStateChanged from recording that change as a user choice.
        /// </summary>
        static bool _isProgrammaticChange = false;

        /// <summary>
        /// Built eagerly, unlike the coordinate and import dialogs that follow, which stay null
        /// until their accessors first run.
        /// </summary>
        static AnpPointsViewDlg m_cDlgPointsView = new AnpPointsViewDlg(null);

        static AnpPointsCoordinateDlg m_cDlgPointsCoordinate = null;

        static AnpPointsImportDlg m_cDlgPointsImport = null;
        //abacos
        public static Dialogs.Abacos.CAnAbacosToolDlg m_cAbacosToolDlg = null;
        #endregion Variabili

        #region Properties

        static AnpPaletteHelpUc m_cHelpPalette = new AnpPaletteHelpUc();

        public static AnpPaletteCloudUc CloudPalette
        {
            get
            {
                return m_cCloudPalette;
            }
        }

        public static AnpPaletteDocdUc DocPalette
        {
            get
            {
                return m_cDocPalette;
            }
        }


        public static AnpPaletteMelbelixPlusUc PlusPalette
        {
            get
            {
                return m_cPlusPalette;
            }
        }

        /// <summary>
        /// DoVectorizeImageAsync replaces this with a new instance for each import.
        /// ProgressBarChanged and ProgressBarChanged2 return at once when it is null.
        /// </summary>
        public static AnpProgressBar AnpProgressBar
        {
            set
            {
                m_cProgressBar = value;
            }
            get
            {
                return m_cProgressBar;
            }
        }

        static AnpPaletteCloudUc m_cCloudPalette = new AnpPaletteCloudUc();
        static AnpPaletteDocdUc m_cDocPalette = new AnpPaletteDocdUc();
        static AnpPaletteMelbelixPlusUc m_cPlusPalette = new AnpPaletteMelbelixPlusUc();
        static AnpProgressBar m_cProgressBar = new AnpProgressBar();

        public static double Raggio = 50;

        /// <summary>
        /// Null until InitializePalette or DoVectorizeImageAsync creates it.
        /// </summary>
        public static AnpDocument AnpDocument
        {
            get
            {
                return m_cDocument;
            }
        }

        #endregion Properties

        #region Initialize - Terminate

        void IExtensionApplication.Initialize()
        {
            // Initialize only registers for Idle. Application_Idle unsubscribes itself on its
            // first run, so it runs once and does the real startup.
            Autodesk.AutoCAD.ApplicationServices.Core.Application.Idle += new EventHandler(Application_Idle);
            DoInitSubfolder();
        }

        private void DoInitSubfolder()
        {
        }

        /// <summary>
        /// Extracts every entry of a zip archive into the process's current directory, creating
        /// subfolders as needed, and overwrites existing files through File.Create.
        /// </summary>
        public void DecompressEx(string csZipFile)
        {
            {
                using (var streamZip = new ZipInputStream(File.OpenRead(csZipFile)))
                {
                    // The trailing separator makes the prefix test below match whole directory
                    // names. A sibling folder such as "C:\\work2" does not start with
                    // "C:\\work\\".
                    string csBaseDir = Path.TrimEndingDirectorySeparator(Path.GetFullPath(Directory.GetCurrentDirectory())) + Path.DirectorySeparatorChar;
                    ZipEntry objZip;
                    while ((objZip = streamZip.GetNextEntry()) != null)
                    {
                        // GetFullPath resolves any ".." segments. An entry named "../x.txt"
                        // therefore lands outside the base directory, and the test below skips it.
                        string csFullPath = Path.GetFullPath(Path.Combine(csBaseDir, objZip.Name));
                        if (!csFullPath.StartsWith(csBaseDir, StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }
                        // Uses the entry's own relative name. Entries with no directory part are
                        // written straight into the base directory without calling
                        // CreateDirectory.
                        string csDirectory = Path.GetDirectoryName(objZip.Name);
                        string csFileName = Path.GetFileName(objZip.Name);
                        if (csDirectory.Length > 0)
                        {
                            Directory.CreateDirectory(Path.GetDirectoryName(csFullPath));
                        }
                        // Entries that are only directories have an empty file name. They produce
                        // a folder and no file.
                        if (csFileName != String.Empty)
                        {
                            using (FileStream streamWriter = File.Create(csFullPath))
                            {
                                // Copies the entry in 2048-byte chunks until Read returns 0 at the
                                // end of the current entry.
                                int nRead = 2048;
                                byte[] byteData = new byte[2048];
                                while (true)
                                {
                                    nRead = streamZip.Read(byteData, 0, byteData.Length);
                                    if (nRead <= 0)
                                    {
                                        break;
                                    }
                                    streamWriter.Write(byteData, 0, nRead);
                                }
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// First-idle startup. By this point AutoCAD has finished loading, so the application is
        /// marked open and the document events can be hooked.
        /// </summary>
        private void Application_Idle(object sender, EventArgs e)
        {
            try
            {
                // Removing the handler first keeps this startup from running again on later Idle
                // events, even if the code below throws.
                Autodesk.AutoCAD.ApplicationServices.Core.Application.Idle -= new EventHandler(Application_Idle);
                m_bIsOpen = true;

                // DocumentCreated is hooked here and not in InitializePalette, so a deferred
                // ANPPALETTE request is served even before the palette exists.
                Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.DocumentCreated += new DocumentCollectionEventHandler(DocumentManager_DocumentCreated);

                int nMemory = 0;

                // POINTCLOUDCACHESIZE is changed only when the stored setting parses as an
                // integer. Empty or non-numeric text leaves AutoCAD's current value unchanged.
                string strMemory = ZenriTra.Properties.Settings.Default.g_csPointCloudCacheSize;
                if (Int32.TryParse(strMemory, out nMemory) == true)
                {
                    AcadApp.SetSystemVariable("POINTCLOUDCACHESIZE", nMemory);
                }

            }
            catch (Exception ex)
            {
                // Any startup failure is only written to the command line. m_bIsOpen may already
                // be true at that point.
                AnpPromptMng.WriteMessage(ex.Message);
            }
        }

        #region Listener Palette Events

        /// <summary>
        /// Records only visibility changes the user makes through the palette's UI. Direct
        /// assignments to Visible elsewhere in this class don't set _isProgrammaticChange, so their
        /// Show and Hide events are recorded here as user choices.
        /// </summary>
        private static void OnPaletteStateChanged(object sender, PaletteSetStateEventArgs e)
        {
            // If the change is made by our code, ignore the event and keep the latest truth.
            if (_isProgrammaticChange)
            {
                return;
            }

            // If the user explicitly hides the palette via UI, remember this.
            if (e.NewState == StateEventIndex.Hide)
            {
                _userWantsItVisible = false;
            }

            // If the user explicitly shows the palette via UI, remember this.
            else if (e.NewState == StateEventIndex.Show)
            {
                _userWantsItVisible = true;
            }
        }

        /// <summary>
        /// The only method allowed to modify the visible state of the PaletteSet.
        /// </summary>
        /// <param name="visible">True to show, false to hide</param>
        private static void SetPaletteVisibility(bool visible)
        {
            // Returns without a state-change event when no palette set exists yet or when it is
            // already in the requested state.
            if (m_cPaletteSet == null || m_cPaletteSet.Visible == visible)
            {
                return;
            }

            // The flag is reset in finally so that an exception from the Visible setter can't
            // leave later user toggles ignored.
            _isProgrammaticChange = true;
            try
            {
                m_cPaletteSet.Visible = visible;
            }
            finally
            {
                _isProgrammaticChange = false;
            }
        }

        #endregion
        
        /// <summary>
        /// Undoes the document subscriptions made in InitializePalette and releases the palette
        /// set.
        /// </summary>
        public void Terminate()
        {
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.DocumentActivated -= new DocumentCollectionEventHandler(DocumentManager_DocumentActivated);
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.DocumentToBeDeactivated -= new DocumentCollectionEventHandler(DocumentManager_DocumentToBeDeactivated);
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.DocumentDestroyed -= new DocumentDestroyedEventHandler(DocumentManager_DocumentDestroyed);
            AppDomain currentDomain = AppDomain.CurrentDomain;
            // StateChanged is unhooked before Dispose so that disposing raises no further events.
            if (m_cPaletteSet != null && !m_cPaletteSet.IsDisposed)
            {
                m_cPaletteSet.StateChanged -= OnPaletteStateChanged;
                m_cPaletteSet.Dispose();
            }
        }

        
        /// <summary>
        /// Idempotent setup called at the start of most commands. The first call builds the palette
        /// set, its tabs and the document event hooks. Later calls show the palette again when a
        /// document is active and refresh the main control. Returns false when anything throws, and
        /// callers then stop.
        /// </summary>
        static bool InitializePalette()
        {
            try
            {
                // Commands that run before any palette exists still need a document wrapper, so it
                // is created here first.
                if (m_cDocument == null)
                {
                    m_cDocument = new AnpDocument();
                }

                // Runs on every call, so each command also saves the culture setting again.
                InitializeLanguage();

                if (m_cPaletteSet == null)
                {
                    // The fixed GUID lets AutoCAD identify this palette set and restore its saved
                    // layout from one session to the next.
                    m_cPaletteSet = new Autodesk.AutoCAD.Windows.PaletteSet("ZenriTra", "AnpPalette", new Guid("309912F5-E0EE-4b97-A059-FA908EE1D521"));
                    m_cPaletteSet.Load += new PalettePersistEventHandler(LoadPS);
                    m_cPaletteSet.Save += new PalettePersistEventHandler(ps_Save);
                    m_cPaletteSet.Style = PaletteSetStyles.ShowPropertiesMenu | PaletteSetStyles.ShowAutoHideButton | PaletteSetStyles.ShowCloseButton | PaletteSetStyles.Snappable;
                    // Minimum size in pixels (width 235, height 462) that the user can shrink the
                    // palette to.
                    m_cPaletteSet.MinimumSize = new Size(235, 462);
                    // The order of Add sets the tab indexes used by Activate: 0 is the main
                    // project control, 1 the cloud control, 2 m_cDocPalette and 3 the help
                    // control.
                    m_cPaletteSet.Add("Melbelix Project", m_cMainPalette);
                    m_cPaletteSet.Add("Melbelix Cloud", m_cCloudPalette);
                    m_cPaletteSet.Add(Properties.AnpCustomResource.lbl_melbelix_superDOC, m_cDocPalette);
                    m_cPaletteSet.Add(Properties.AnpCustomResource.lblInfo, m_cHelpPalette);


                    #region Event Connect

                    // These handlers are hooked only once, inside the branch that creates the
                    // palette, so they never run with m_cPaletteSet null. Terminate unhooks the
                    // same three.
                    Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.DocumentToBeDeactivated += new DocumentCollectionEventHandler(DocumentManager_DocumentToBeDeactivated);
                    Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.DocumentActivated += new DocumentCollectionEventHandler(DocumentManager_DocumentActivated);
                    Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.DocumentDestroyed += new DocumentDestroyedEventHandler(DocumentManager_DocumentDestroyed);
                    m_cPaletteSet.StateChanged += new PaletteSetStateEventHandler(OnPaletteStateChanged);
                    // When AutoCAD creates the palette for the first time, 
                    // we assume the user wants it visible.
                    _userWantsItVisible = true;
                    #endregion Event Connect

                    // Layer filters are created once per session, together with the palette set.
                    AnpLayerMng.CreateLayerFilters();
                }
                else
                {
                    // Re-running a command counts as a request to see the palette, so the stored
                    // preference is reset to visible.
                    _userWantsItVisible = true;
                    // With no active drawing the palette stays hidden, in line with
                    // DocumentManager_DocumentActivated hiding it when no document is active.
                    if (Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument != null)
                    {
                        SetPaletteVisibility(true);
                    }
                    // The true argument is passed only on this path and in CmdPalette. The
                    // document-activation handler calls the parameterless overload.
                    m_cMainPalette.InitializeControl(true);
                }
                
            }
            catch (Exception ex)
            {
                // The error is not reported. Callers only see false and return without any
                // message.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sets the current thread's culture and UI culture to the stored setting, or to the OS UI
        /// culture when nothing is stored. Only it-IT is kept; every other value becomes en-US.
        /// </summary>
        public static void InitializeLanguage()
        {
            string csCultureInfo = ZenriTra.Properties.Settings.Default.g_csCurrentCulture;

            // After the first run the setting is saved below, so from then on the OS culture is no
            // longer consulted.
            if (String.IsNullOrEmpty(csCultureInfo))
            {
                csCultureInfo = Thread.CurrentThread.CurrentUICulture.ToString();
            }

            //Impostazione locale
            if (csCultureInfo != "it-IT")
            {
                // For example "de-DE" or "it-CH" becomes "en-US", while "it-IT" passes through
                // unchanged.
                csCultureInfo = "en-US";
            }

            if (csCultureInfo != "it-IT")
            {
                csCultureInfo = "en-US";
            }

            // Passing false ignores the user's Control Panel overrides, and the number format is
            // then set explicitly below.
            CultureInfo cultureinfo = new CultureInfo(csCultureInfo, false);

            // For both cultures numbers therefore format as "1234.5" with no thousands separator,
            // even under it-IT, which normally uses a comma for decimals.
            cultureinfo.NumberFormat.NumberDecimalSeparator = ".";
            cultureinfo.NumberFormat.NumberGroupSeparator = "";
            cultureinfo.NumberFormat.NumberDecimalDigits = 6;

            Thread.CurrentThread.CurrentCulture = cultureinfo;
            Thread.CurrentThread.CurrentUICulture = cultureinfo;
            // Saving the settings persists the resolved culture for the next session.
            ZenriTra.Properties.Settings.Default.g_csCurrentCulture = csCultureInfo;
            ZenriTra.Properties.Settings.Default.Save();
        }

        #endregion Initialize - Terminate

        #region Command form

        /// <summary>
        /// Shows the palette and selects the main project tab.
        /// </summary>
        [CommandMethod("ANPPALETTE")]
        public static void CmdPalette()
        {
            // Before the first Idle event, the request is only recorded.
            // DocumentManager_DocumentCreated opens the palette when the next document is created.
            if (m_bIsOpen == false)
            {
                m_bIsCommand = true;
                return;
            }


            // The result is ignored, so if creation throws, m_cPaletteSet is still null and the
            // next line throws too.
            if (m_cPaletteSet == null)
            {
                InitializePalette();
            }

            m_cPaletteSet.Visible = true;
            DocumentCollection dm = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager;
            // The main control is refreshed only when an active document exists.
            if (dm.Count > 0 && dm.MdiActiveDocument != null && m_cMainPalette != null)
            {
                m_cMainPalette.InitializeControl(true); 
            }

            // Activate(0) selects the first tab added, "Melbelix Project".
            m_cPaletteSet.Activate(0);


        }

        /// <summary>
        /// Starts the vectorizer without awaiting it. The command returns while the task runs, and
        /// the task reports its own errors on the command line.
        /// </summary>
        [CommandMethod("PROVEC")]
        public static void CmdPROVEC()
        {
            DoVectorizeImageAsync();
        }
        
        /// <summary>
        /// Asks the user for a raster image, optionally crops it to its clip boundary, hands it to
        /// the vectorizer form, and inserts the resulting DXF as a block on layer PRJ_VECT. The
        /// insert is scaled to the image's drawing-space width and height and placed at its
        /// lower-left corner.
        /// </summary>
        private static async Task DoVectorizeImageAsync()
       {
            try
            {
                if (m_cDocument == null)
                    m_cDocument = new AnpDocument();

                // When nothing is selected the exception is only shown as a message. The finally
                // block still closes the progress bar.
                var rasterImage = AnpPromptMng.DoSelectRaster();
                if (rasterImage == null)
                    throw new Exception("No image selected.");

                string csInput = rasterImage.Path;

                //INFO PLANIMETRICA
                var rasterExtents = rasterImage.GeometricExtents;

                // dblX and dblY are the image's width and height in drawing units. Later they set
                // the size of the inserted DXF block.
                double dblX = rasterExtents.MaxPoint.X - rasterExtents.MinPoint.X;
                double dblY = rasterExtents.MaxPoint.Y - rasterExtents.MinPoint.Y;

                string csPathTemp = null;

                // For a clipped image only the cropped area is vectorized. The copy is written
                // next to the source file and deleted at the end.
                if (rasterImage.IsClipped == true)
                {
                    var clipShape = rasterImage.GetClipBoundary();

                    // Takes the first and third clip-boundary vertices as opposite corners, as for
                    // a rectangular boundary. With corners (10,20) and (110,70) the crop rectangle
                    // is x=10, y=20, width 100, height 50.
                    Extents2d clippingBoundingBox = new Extents2d(clipShape[0], clipShape[2]);
                    using (var image = new Bitmap(rasterImage.Path))
                    {
                        // Crop the image data according to the exact clipping boundary
                        Rectangle cropArea = new Rectangle(
                            (int)clippingBoundingBox.MinPoint.X, //Offset X set to the lower-left corner of the bounding-box
                            (int)clippingBoundingBox.MinPoint.Y, //Offset Y set to the lower-left corner of the bounding-box
                            (int)(clippingBoundingBox.MaxPoint.X - clippingBoundingBox.MinPoint.X), //cropping width
                            (int)(clippingBoundingBox.MaxPoint.Y - clippingBoundingBox.MinPoint.Y)  //cropping height
                        );

                        // Clone copies the crop area, keeping the source pixel format, into a new
                        // bitmap that the later steps save and hand to the vectorizer.
                        Bitmap croppedImage = image.Clone(cropArea, image.PixelFormat);
                       
                        //Nuovo nome imagine
                        string csFileNameOriginal = Path.GetFileNameWithoutExtension(csInput);
                        string csPathOriginal = Path.GetDirectoryName(csInput);
                        // For "site.png" the copy is "site_clipped.bmp" in the same folder, which
                        // replaces any earlier copy.
                        csPathTemp = Path.Combine(csPathOriginal, $"{csFileNameOriginal}_clipped.bmp");




                        croppedImage.Save(csPathTemp, ImageFormat.Bmp); // Save as BMP for compatibility with AutoCAD

                        csInput = csPathTemp;
                    }

                }

                // GetTempFileName creates an empty .tmp file. Only the path with the extension
                // changed to .dxf is used and removed below.
                string csOut = Path.ChangeExtension(Path.GetTempFileName(), ".dxf");

                using (var mainForm = new MainForm(csInput, csOut))
                {

                    // ShowDialogAsync is awaited, so nothing below runs until the form closes. Any
                    // result other than OK skips the import.
                    await mainForm.ShowDialogAsync();

                    if (mainForm.DialogResult == DialogResult.OK)
                    {
                        //INVIO A CAD
                        AnpProgressBar = new AnpProgressBar("Import draw", "process...", true, 2, 2);
                        // Passing false sets the bar's value to 1 through SetProgressBarValue; it
                        // doesn't initialize a new step.
                        ProgressBarChanged("Import draw", false, 1);
                        AnpProgressBar.Show();

                        //Operation start
                        AnpDocument.ActiveAcadDocument.StartUndoMark();

                        string csNameBlock = Path.GetFileNameWithoutExtension(csInput);

                        double dblScaleZ = rasterImage.Scale.X;
                        var posMin = rasterExtents.MinPoint;

                        //LAYER
                        const string csNamePrev = "PRJ_VECT";
                        ObjectId idLayer;
                        // The layer is created only when it doesn't exist. A failed creation
                        // aborts the import before anything is inserted.
                        if (AnpLayerMng.Exist(csNamePrev) == false && AnpLayerMng.Create(csNamePrev, out idLayer) == false)
                        {
                            throw new Exception(Properties.AnpCustomResource.lbl_ErrorCreateDrawLayer);
                        }


                        //Inserisco il blocco su cad
                        List<long> vettForInsert;
                        ObjectId idBlockRef;
                        Extents3d ext;
                        // Inserts the DXF as a block named after the input file (the "_clipped"
                        // name when cropped) on PRJ_VECT at the image's lower-left corner, scaled
                        // to the dblX by dblY extents. A false result aborts the import.
                        if (AnpDatabase.DxfInsert2ScaleTo(csNameBlock, csOut, null, csNamePrev, posMin, out vettForInsert, out idBlockRef, false, out ext, dblX, dblY) == false)
                        {
                            throw new Exception(Properties.AnpCustomResource.lbl_ErrorCreateDrawImportBlock);
                        }


                        //Operation end
                        AnpDocument.ActiveAcadDocument.EndUndoMark();
                    }
                }

                // These deletions run only when no exception occurs. After a failure the temporary
                // DXF and the cropped bitmap stay on disk.
                if (File.Exists(csOut))
                    File.Delete(csOut);

                if (string.IsNullOrEmpty(csPathTemp) == false && File.Exists(csPathTemp))
                    File.Delete(csPathTemp);
            }
            catch (Exception ex)
            {
                AnpPromptMng.WriteMessage(ex.Message);
            }
            finally
            {
                // Also runs when no import took place, and then closes the static progress bar.
                AnpProgressBar.Close();
            }
        }


        [CommandMethod("ANPGOOGLE")]
        public static void CmdGoogle()
        {

            // Like most commands below, this one first makes sure the palette exists and stops
            // without a message if setup failed.
            if (InitializePalette() == false)
            {
                return;
            }

            MainPalette.GoogleImportPlugin();

        }

        /// <summary>
        /// The palette is shown only when one of the license checks passes, but the first tab is
        /// activated either way.
        /// </summary>
        [CommandMethod("PROJECT")]
        public static void CmdProject()
        {
            if (InitializePalette() == false)
            {
                return;
            }

            if (VerifyLicense("ProfiliSezioni")
                || VerifyLicense("ModelliTerreno")
                || VerifyLicense("ZenriTraect"))
            {
                m_cPaletteSet.Visible = true;
                
            }

            m_cPaletteSet.Activate(0);

        }

        /// <summary>
        /// Opens the PDF manual through AnpCommon.GoToUrl. This command doesn't need the palette.
        /// </summary>
        [CommandMethod("ANPGUIDA")]
        public static void CmdGuida()
        {
            AnpCommon.GoToUrl("http://www.manuals.example/Download/Melbelix/Manuali/Manuale_Project.pdf");
        }

        [CommandMethod("ANPLOADMODELS")]
        public static void CmdLoadModels()
        {
            if (InitializePalette() == false)
            {
                return;
            }

            MainPalette.InitializeModelsNode();

        }

        [CommandMethod("ANPMODEL")]
        public static void CmdModel()
        {
            if (InitializePalette() == false)
            {
                return;
            }

            if (VerifyLicense("ProfiliSezioni")
                || VerifyLicense("ModelliTerreno")
                || VerifyLicense("ZenriTraect"))
            {
                MainPalette.CreateModel();
            }
        }

        [CommandMethod("ANPLUGIN")]
        public static void CmdLoadPlugins()
        {
            if (InitializePalette() == false)
            {
                return;
            }
            CloudPalette.ExecPlugins();

        }

        [CommandMethod("ANPPOINTS")]
        public static void CmdImportPoints()
        {
            if (InitializePalette() == false)
            {
                return;
            }

            MainPalette.CreateGroupPoints(null);

        }

        [CommandMethod("ANPGRADONI")]
        public static void CmdSurfGradoni()
        {
            if (InitializePalette() == false)
            {
                return;
            }

            if (VerifyLicense("ProfiliSezioni")
                || VerifyLicense("ZenriTraect"))
            {
                MainPalette.CreateSurfGradoni();
            }
        }

        [CommandMethod("ANPVOLUMI")]
        public static void CmdVolumi()
        {
            if (InitializePalette() == false)
            {
                return;
            }

            if (VerifyLicense("ProfiliSezioni")
                || VerifyLicense("ZenriTraect"))
            {
                MainPalette.CalcolaVolumi();
            }
        }

        [CommandMethod("ANPPROFILE")]
        public static void CmdProfile()
        {
            if (InitializePalette() == false)
            {
                return;
            }

            if (VerifyLicense("ProfiliSezioni")
                || VerifyLicense("ZenriTraect"))
            {
                MainPalette.CreateProfile();
            }
        }

        /// <summary>
        /// Makes the palette visible and switches to the cloud tab, index 1.
        /// </summary>
        [CommandMethod("ANPCLOUD")]
        public static void CmdCloud()
        {
            if (InitializePalette() == false)
            {
                return;
            }

            // Activate(1) selects the "Melbelix Cloud" tab.
            m_cPaletteSet.Visible = true; 
            m_cPaletteSet.Activate(1);
        }

        /// <summary>
        /// Not registered as a command. It opens the cloud tab as CmdCloud does and then switches
        /// that control to its classification view.
        /// </summary>
        public static void CmdCloudClassify()
        {
            if (InitializePalette() == false)
            {
                return;
            }

            m_cPaletteSet.Visible = true;
            m_cPaletteSet.Activate(1);
            m_cCloudPalette.SetCloudClassifyTab();
        }

        /// <summary>
        /// Index 2 is the third tab added, m_cDocPalette.
        /// </summary>
        [CommandMethod("ANPINFO")]
        public static void CmdInfo()
        {
            if (InitializePalette() == false)
            {
                return;
            }

            m_cPaletteSet.Visible = true;
            m_cPaletteSet.Activate(2);
        }

        [CommandMethod("ANPSURFACE")]
        public static void CmdSurface()
        {
            if (InitializePalette() == false)
            {
                return;
            }
            MainPalette.CreateSurface();
        }

        [CommandMethod("ANPPAVED")]
        public static void CmdPaved()
        {
            if (InitializePalette() == false)
            {
                return;
            }
            MainPalette.CreateSpianamento();
        }

        [CommandMethod("ANPTRACCIATO")]
        public static void CmdTracciato()
        {
            if (InitializePalette() == false)
            {
                return;
            }

            MainPalette.CreaTracciato();
        }

        [CommandMethod("RAGGRUPPA")]
        public static void CmdRaggruppa()
        {

            if (InitializePalette() == false)
            {
                return;

            }

            AnpGroupMng.CreateGroup();
        }

        [CommandMethod("SEPARA")]
        public static void CmdSepara()
        {

            if (InitializePalette() == false)
            {
                return;

            }

            AnpGroupMng.SeparaGruppo();
        }

        [CommandMethod("ONERAY")]
        public static void CmdOneRay()
        {
            if (InitializePalette() == false)
            {
                return;

            }

            AnpOnreRenderExportMng.ExportForOneRender();
        }

        /// <summary>
        /// Checks four license registry locations in a fixed order and logs out only the first one
        /// whose QOut value marks it as active.
        /// </summary>
        [CommandMethod("SOLDADOR_LOGOUT")]
        public static void Logout()
        {

            if (checkLicenseExist("Software\\Melbelix Group\\Norrimex027\\CurrentVersion") == true)
            {
                Program.LogoutLicense("5991", "Melbelix 2027", "SOFTWARE\\Microsoft\\Windows\\MelbelixOEMInch27\\DataInst", "Software\\Melbelix Group\\Norrimex027\\CurrentVersion");
            }
            else if (checkLicenseExist("Software\\Melbelix Group\\Norrimex027\\Sub\\CurrentVersion") == true)
            {
                Program.LogoutLicense("5992", "Melbelix 2027 Cloud Subscription", "SOFTWARE\\Microsoft\\Windows\\MelbelixOEMInch27\\Sub\\DataInst", "Software\\Melbelix Group\\Norrimex027\\Sub\\CurrentVersion");
            }
            else if (checkLicenseExist("Software\\Melbelix Group\\Norrimex027\\Cld\\CurrentVersion") == true)
            {
                Program.LogoutLicense("5993", "Melbelix 2027 Cloud", "SOFTWARE\\Microsoft\\Windows\\MelbelixOEMInch27\\Cld\\DataInst", "Software\\Melbelix Group\\Norrimex027\\Cld\\CurrentVersion");
            }
            else if (checkLicenseExist("Software\\Melbelix Group\\Norrimex027\\Cld\\Sub\\CurrentVersion") == true)
            {
                Program.LogoutLicense("5994", "Melbelix 2027 Cloud Subscription", "SOFTWARE\\Microsoft\\Windows\\MelbelixOEMInch27\\Cld\\Sub\\DataInst", "Software\\Melbelix Group\\Norrimex027\\Cld\\Sub\\CurrentVersion");
            }
        }

        /// <summary>
        /// Reports whether a license key holds an activation value. A missing key, a missing value
        /// (which Convert.ToString turns into an empty string) or the value "0" all count as
        /// absent.
        /// </summary>
        private static bool checkLicenseExist(string csRegistry)
        {
            
            // OpenSubKey is called with writable true, so the key must be openable for writing.
            RegistryKey registryKey = AcadReg.CurrentUser.OpenSubKey(csRegistry, true);

            if (registryKey == null)
            {
                return false;
            }

            string qOut = Convert.ToString(registryKey.GetValue("QOut"));
            
            if(qOut == "0" || qOut == string.Empty)
            {
                return false;
            }            

            return true;
        }

        /// <summary>
        /// Shows the logout form modally. Only when the form reports Valid does it reset every
        /// module's stored activation and then quit AutoCAD.
        /// </summary>
        private static void LogoutLicense(string csCodProduct , string csProgramName, string csRegFirstInstall, string csRegProgram)
        {
            AnpLogoutFrm frmLogout = new AnpLogoutFrm(csCodProduct, csProgramName, csRegFirstInstall, csRegProgram, false, false, false);
            
            frmLogout.ShowDialog();

            if (frmLogout.Valid == true)
            {
                // WaitCursor shows a busy cursor until the using block ends.
                using (new WaitCursor())
                {

                    // Each call has its own try/catch, so one module's failure doesn't stop the
                    // remaining modules from being reset.
                    LogoutModule("4183", false, "Software\\Melbelix Group\\MelbelixPhoto\\CurrentVersion");
                    LogoutModule("3913", false, "Software\\Melbelix Group\\MelbelixInfrPRO\\CurrentVersion");
                    LogoutModule("4349", false, "Software\\Melbelix Group\\MelbelixMatterport\\CurrentVersion");
                    LogoutModule("4181", false, "Software\\Melbelix Group\\MelbelixAbacos\\CurrentVersion");
                    LogoutModule("4182", false, "Software\\Melbelix Group\\MelbelixFramer\\CurrentVersion");
                    LogoutModule("4518", false, "Software\\Melbelix Group\\TalroVio\\CurrentVersion");
                    LogoutModule("4870", false, "Software\\Melbelix Group\\MelbelixPlus\\CurrentVersion");
                }

                // Quitting is reached only after a valid logout. A cancelled or invalid form
                // leaves AutoCAD running with nothing changed.
                Autodesk.AutoCAD.ApplicationServices.Core.Application.Quit();
            }

        }

        [CommandMethod("CTEXT")]
        public static void Ctext()
        {
            AnpTextMng.CText();
        }

        /// <summary>
        /// Clears one module's activation in the registry. It writes a single-space QSerial and an
        /// empty QOut, which checkLicenseExist reads as inactive. All exceptions are swallowed.
        /// </summary>
        private static void LogoutModule(string csCodProd, bool bCheckSentinelKey, string csRegProgram)
        {
            try
            {
                ActivationKeyCode.AnlLicServiceSupp anlLic;
                //Create a activationkeyclass
                anlLic = new ActivationKeyCode.AnlLicServiceSupp(csCodProd, bCheckSentinelKey);

                string csActivationCode = string.Empty;
                // A missing QSerial value makes GetSeriale throw. That exception, like the one
                // thrown for an empty serial below, ends up in the catch without changing any
                // registry key.
                string csSerialNumber = GetSeriale();
                if (String.IsNullOrEmpty(csSerialNumber))
                {
                    throw new Exception(ZenriTra.Properties.AnpCustomResource.lbl_ErrorNotFindSerial);
                }

                string csTransferCode = string.Empty;
                // The registry is written only when the transfer code is computed. A false result
                // leaves the module's key as it was.
                if (anlLic.OnTransferCodeCalc(csSerialNumber, ref csTransferCode))
                {
                    RegistryKey objKey = null;
                    // The key is created when missing, so the reset also works for modules that
                    // were never installed.
                    if( ExistKeysRegistro(csRegProgram)==false)
                    {
                        objKey = Autodesk.AutoCAD.Runtime.Registry.CurrentUser.CreateSubKey(csRegProgram);
                    }else
                    {
                        objKey = Autodesk.AutoCAD.Runtime.Registry.CurrentUser.OpenSubKey(csRegProgram, true);
                    }

                    string csQSerial = " ";
                    objKey.SetValue("QSerial", csQSerial);
                    objKey.SetValue("QOut", csActivationCode);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Reads the shared serial number from the user's registry hive and creates the key first
        /// when it doesn't exist.
        /// </summary>
        private static string GetSeriale()
        {
            RegistryKey objKey = null;
            if (ExistKeysRegistro("SOFTWARE\\Melbelix Group\\Serial\\CurrentVersion") == false)
            {
                objKey = Autodesk.AutoCAD.Runtime.Registry.CurrentUser.CreateSubKey("SOFTWARE\\Melbelix Group\\Serial\\CurrentVersion");
            }
            else
            {
                objKey = Autodesk.AutoCAD.Runtime.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Melbelix Group\\Serial\\CurrentVersion", true);
            }

            // A newly created key has no QSerial value, so GetValue returns null and ToString
            // throws. Callers such as LogoutModule catch this.
            return objKey.GetValue("QSerial").ToString();
        }
        /// <summary>
        /// Tests whether a current-user registry key exists by opening it for writing and closing
        /// it at once.
        /// </summary>
        public static bool ExistKeysRegistro(string csKey)
        {

                RegistryKey rkKey = null;
                rkKey = Autodesk.AutoCAD.Runtime.Registry.CurrentUser.OpenSubKey(csKey, true);
                if (rkKey == null)
                {
                    return false;
                }
                rkKey.Close();
            return true;
        }

        #region SksTopografici

        #endregion SksTopografici

        #region Events

        /// <summary>
        /// Serves a deferred ANPPALETTE request. It acts only once per request, because the flag is
        /// cleared before the palette is set up.
        /// </summary>
        private static void DocumentManager_DocumentCreated(object sender, DocumentCollectionEventArgs e)
        {
            if (m_bIsCommand == false)
                return;

            m_bIsCommand = false;

            if (InitializePalette() == false)
                return;

            // The palette is shown directly, so OnPaletteStateChanged records this as the user's
            // choice.
            m_cPaletteSet.Visible = true; 
            m_cPaletteSet.Activate(0);
            AnpUtil.InitModeler();
        }

        /// <summary>
        /// Keeps the palette in step with the active drawing. It hides the palette when no document
        /// is active, restores it when the user last wanted it visible, and rebinds selection
        /// tracking to the newly active document.
        /// </summary>
        private static void DocumentManager_DocumentActivated(object sender, DocumentCollectionEventArgs e)
        {
            // This uses SetPaletteVisibility, so hiding for a missing document doesn't overwrite
            // _userWantsItVisible, and the palette comes back when a drawing is activated again.
            if (e.Document == null)
            {
                if (m_cPaletteSet.Visible)
                    SetPaletteVisibility(false);
                return;
            }

            if (_userWantsItVisible && m_cPaletteSet.Visible == false)
            {
                SetPaletteVisibility(true);
            }

            string csNewPath = string.Empty;
            AnpPromptMng.ReadFromDbDictionary("INFRAPATH", ref csNewPath);

            // Removing the handler before adding it keeps a document that is activated again from
            // getting a second copy, which would run Database_ObjectSelected twice per selection.
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.ImpliedSelectionChanged -= new EventHandler(Database_ObjectSelected);
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.ImpliedSelectionChanged += new EventHandler(Database_ObjectSelected);

            // Re-enables the control that DocumentManager_DocumentDestroyed may have disabled,
            // then refreshes it for the new drawing.
            m_cMainPalette.Enabled = true;
            m_cMainPalette.InitializeControl();
           
        }

        /// <summary>
        /// Hides the three point dialogs when the user leaves a drawing. The import and coordinate
        /// accessors create those dialogs if they don't exist yet.
        /// </summary>
        private static void DocumentManager_DocumentToBeDeactivated(object sender, DocumentCollectionEventArgs e)
        {
            if (DlgPointsImport.Visible == true)
            {
                DlgPointsImport.Visible = false;
            }

            if (DlgPointsView.Visible == true)
            {
                DlgPointsView.Visible = false;
            }

            if (DlgPointsCoordinate.Visible == true)
            {
                DlgPointsCoordinate.Visible = false;
            }
        }


        /// <summary>
        /// Closes and drops every document-bound tool dialog so that the next Show* call builds a
        /// new one for whichever drawing is active.
        /// </summary>
        private static void DocumentManager_DocumentDestroyed(object sender, DocumentDestroyedEventArgs e)
        {
            // The field is tested instead of the property, because reading the property would
            // create a dialog just to close it.
            if (m_cDlgPointsImport != null)
            {
                DlgPointsImport.Visible = false;
                DlgPointsImport.Close();
                // Setting the field to null makes the next DlgPointsImport read build a new
                // dialog.
                m_cDlgPointsImport = null;
            }

            if (DlgPointsView.Visible == true)
            {
                DlgPointsView.Visible = false;
            }

            if (DlgPointsCoordinate.Visible == true)
            {
                DlgPointsCoordinate.Visible = false;
            }

            // Each dialog reference is set to null after Close, whether or not one was open, so
            // stale instances are never shown again.
            if (g_cMtToolsDlg != null)
            {
                g_cMtToolsDlg.Close();
            }

            g_cMtToolsDlg = null;
            
            if (g_cPrjToolsDlg != null)
            {
                g_cPrjToolsDlg.Close();
            }

            g_cPrjToolsDlg = null;

            if (g_cFramerToolsDlg != null)
            {
                g_cFramerToolsDlg.Close();
            }

            g_cFramerToolsDlg = null;

            if (m_cAbacosToolDlg != null)
            {   
                m_cAbacosToolDlg.Close();
            }

            m_cAbacosToolDlg = null;

            if (g_cIPToolsDlg != null)
            {
                g_cIPToolsDlg.Close();
            }

            g_cIPToolsDlg = null;

            if (g_cIPDesignToolsDlg != null)
            {
                g_cIPDesignToolsDlg.Close();
            }

            g_cIPDesignToolsDlg = null;

            if (g_cIPAssetDesignToolsDlg != null)
            {
                g_cIPAssetDesignToolsDlg.Close();
            }

            g_cIPAssetDesignToolsDlg = null;
            if (g_cIPRenderToolsDlg != null)
            {
                g_cIPRenderToolsDlg.Close();
            }

            g_cIPRenderToolsDlg = null;
            
            if (g_cIPToolsStringArrayDlg != null)
            {
                g_cIPToolsStringArrayDlg.Close();
            }

            g_cIPToolsStringArrayDlg = null;

            if (g_cMappingMngrDlg != null)
            {
                g_cMappingMngrDlg.Close();
            }

            g_cMappingMngrDlg = null;

            if (g_cAIToolsDlg != null)
            {
                g_cAIToolsDlg.Close();
            }

            g_cAIToolsDlg = null;

            if (g_cSolidToolsDlg != null)
            {
                g_cSolidToolsDlg.Close();
            }

            g_cSolidToolsDlg = null;

            if (g_cPipeToolsDlg != null)
            {
                g_cPipeToolsDlg.Close();
            }

            g_cPipeToolsDlg = null;
            //GEO MAP

            if (g_cGeoCloudDlg != null)
            {
                g_cGeoCloudDlg.Close();
            }

            g_cGeoCloudDlg = null;

            if (g_cPipeToolsDlg != null)
            {
                g_cPipeToolsDlg.Close();
            }

            g_cPipeToolsDlg = null;

            
            if (g_cCadastralSearchDlg != null)
            {
                g_cCadastralSearchDlg.Close();
            }

            g_cCadastralSearchDlg = null;

            if (g_MtpThrowSolidDlg != null)
            {
                g_MtpThrowSolidDlg.Close();
            }            

            g_MtpThrowSolidDlg = null;

            if(g_CloudSweepDlg != null)
            {
                g_CloudSweepDlg.Close();
            }

            g_CloudSweepDlg = null;
            
            var isApplicationContext = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.IsApplicationContext;
            var activeDocument = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

            var docCount = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.Count;

            var isActvDoc = activeDocument != null;
            var isDocOpen = docCount > 1;

            // The main control stays enabled only while more than one document is counted. A count
            // of 2 enables it, and a count of 1 disables it.
            m_cMainPalette.Enabled = isDocOpen;
        }

        /// <summary>
        /// Unlike the Show* methods above, an existing Matterport view is re-initialized with
        /// InitInterface before being shown again. A new instance is shown as constructed.
        /// </summary>
        public static void DoShowMtpView()
        {
            if (g_cMatterportView == null)
            {
                g_cMatterportView = new AnMtMatterportDlg();
            }
            else
            {
                g_cMatterportView.InitInterface();
            }

            AcadApp.ShowModelessDialog(g_cMatterportView); //MODELESS
        }

        /// <summary>
        /// Same pattern as DoShowMtpView: InitInterface is called only when an existing dialog is
        /// reused.
        /// </summary>
        public static void DoShowMtpThrowSolid()
        {
            if (g_MtpThrowSolidDlg == null)
            {
                g_MtpThrowSolidDlg = new AnpMtpThrowSolidDlg();
            }
            else
            {
                g_MtpThrowSolidDlg.InitInterface();
            }

            AcadApp.ShowModelessDialog(g_MtpThrowSolidDlg); //MODELESS
        }

        /// <summary>
        /// Returns false when no sweeps dialog exists. Otherwise it asks the dialog whether it is
        /// active for the given path.
        /// </summary>
        public static bool IsActiveCloudsSweepsDlg(string  csPath)
        {

            if (g_CloudSweepDlg == null)
            {
                return false;
            }

            return g_CloudSweepDlg.IsActive(csPath);

        }

        /// <summary>
        /// The project data is applied only when the dialog is first created. If a dialog already
        /// exists, cData is ignored and the existing one is shown again as it is.
        /// </summary>
        public static void DoShowCloudsSweepsDlg(AnpE57Project cData=null)
        {
            if (g_CloudSweepDlg == null)
            {
                g_CloudSweepDlg = new AnpCloudsSweepsDlg();

                if(cData!=null)
                {
                    g_CloudSweepDlg.InitInterface(cData);


                }

            }

            AcadApp.ShowModelessDialog(g_CloudSweepDlg); //MODELESS
        }

        /// <summary>
        /// Runs on each implied-selection change in the active document, hooked in
        /// DocumentManager_DocumentActivated. It works only while the point properties dialog is
        /// visible.
        /// </summary>
        public static void Database_ObjectSelected(object sender, EventArgs e)
        {
            if (AnpProprietaPoints.Visible == false)
                return;

            List<AnpPoint> points = GetPointsSelected();
            AnpProprietaPoints.UpdateData(points);
        }

        /// <summary>
        /// Turns the current implied selection into AnpPoint objects. Points that belong to a
        /// stored point group take that group's name; any other point uses its layer as the group
        /// name.
        /// </summary>
        public static List<AnpPoint> GetPointsSelected()
        {
            ObjectId[] objIds;
            AnpPromptMng.GetImpliedSelection(out objIds);

            List<ObjectId> pointIds = new List<ObjectId>();

            // Only entities that GetObjectTypeById reports as "POINT" are kept. Other selected
            // objects are dropped.
            foreach (ObjectId id in objIds)
            {
                if (AnpPromptMng.GetObjectTypeById(id) == "POINT")
                    pointIds.Add(id);
            }

            // The groups are loaded once per call and searched for every selected point.
            List<AnpGroupPoints> groups;
            AnpDocument.Database.LoadGroupsPoints(out groups);

            List<AnpPoint> points = new List<AnpPoint>();

            // Walks the ids from last to first, so the result is in reverse selection order.
            // Selecting A then B returns B first.
            for (int i = pointIds.Count - 1; i >= 0; i--)
            {
                bool bFound = false;

                ObjectId idDbObj = pointIds[i];
                for (int k = 0; k < groups.Count; k++)
                {
                    AnpGroupPoints group = groups[k];
                    AnpPoint point;

                    // The first group that contains the id wins. A point stored in two groups is
                    // reported only under the first one in the loaded list.
                    if (group.GetPointById(idDbObj, out point) == true)
                    {
                        point.GroupName = group.Name;
                        points.Add(point);
                        bFound = true;
                        break;
                    }
                }

                // A point outside every group is read from the drawing. Its layer name becomes its
                // group, so a point on layer "RILIEVO" is reported with GroupName "RILIEVO".
                if (bFound == false)
                {
                    DBObject dbo;
                    AnpPromptMng.GetEntityById(idDbObj, out dbo);
                    DBPoint dboPoint = dbo as DBPoint;

                    AnpPoint point = new AnpPoint();
                    point.Point = dboPoint.Position;
                    point.GroupName = dboPoint.Layer;
                    points.Add(point);
                }
            }

            return points;
        }

        public static void Database_ObjectModified(object sender, ObjectEventArgs e)
        {
            //Check if object is a line
            if (e.DBObject is Line)
            {
                //Get xdata of the object
                string csData;
                AnpDocument.Database.GetXData(e.DBObject, AnpCommon.AppXDataName, "ANP_SECTION_LINEID",out csData);
            
            }

            


        }

        /// <summary>
        /// Refreshes the main control when an erased block definition's name starts with
        /// ANP_PROFILE or ANP_MODEL.
        /// </summary>
        private static void Database_ObjectErased(object sender, ObjectErasedEventArgs e)
        {
            if (e.DBObject is BlockTableRecord)
            {
                if (e.Erased == true)
                {
                    BlockTableRecord blockTableRecord = e.DBObject as BlockTableRecord;
                    // StartsWith is case-sensitive, so "anp_profile" wouldn't trigger a refresh.
                    if (blockTableRecord.Name.StartsWith("ANP_PROFILE"))
                    {
                        MainPalette.InitializeControl();
                    }
                    else if (blockTableRecord.Name.StartsWith("ANP_MODEL"))
                    {
                        MainPalette.InitializeControl();
                    }
                }
            }
            else
            {
                DBPoint point = e.DBObject as DBPoint;
            }
        }

        /// <summary>
        /// Redraws a section and its profile through AnpSectionsMng, then refreshes the main
        /// control so it reflects the change.
        /// </summary>
        private static void DrawSectionEvent(AnpSection cSection, DBObject cEntity)
        {
            List<string> outErrors = new List<string>();

            // The using block disposes the manager before the palette refresh below.
            using (AnpSectionsMng mng = new AnpSectionsMng())
            {
                mng.ReDrawSectionAndProfile(cSection, cEntity, cSection.Profile, ref outErrors);
            }

            MainPalette.InitializeControl();
        }

        private static void LoadPS(object sender, PalettePersistEventArgs e)
        {
            e.ConfigurationSection.ReadProperty("whatever", 22.3);
        }

        private static void ps_Save(object sender, PalettePersistEventArgs e)
        {
            e.ConfigurationSection.WriteProperty("whatever", 32.3);
        }

        #endregion Events

        #region Utility

        /// <summary>
        /// Updates the shared progress bar. A step start passes the message and nValue to
        /// InizializeProgressBar; any other call sets the value. It does nothing when no progress
        /// bar is set.
        /// </summary>
        public static void ProgressBarChanged(string csMessage, bool bStepStart, int nValue)
        {
            if (AnpProgressBar == null)
            {
                return;
            }

            if (bStepStart)
            {
                AnpProgressBar.InizializeProgressBar(csMessage, nValue);
            }
            else
            {
                AnpProgressBar.SetProgressBarValue(nValue);
            }

            // Limits redraws to a step start, every multiple of 10000, and the maximum. With a
            // maximum of 25000, values 1 to 25000 redraw at 10000, 20000 and 25000. A value of 0
            // also redraws, since 0 % 10000 is 0.
            if (bStepStart || (nValue % 10000) == 0 || nValue >= AnpProgressBar.GetProgressBarMaxValue())
            {
                AnpProgressBar.RefreshProgressBar();
            }
        }

        /// <summary>
        /// Two-level variant: a step start only initializes the bar and returns. Later calls change
        /// the subtitle and the second value, with no explicit refresh.
        /// </summary>
        public static void ProgressBarChanged2(string csMessage, bool bStepStart, int nValue)
        {
            if (AnpProgressBar == null)
            {
                return;
            }

            if(bStepStart == true)
            {
                AnpProgressBar.InizializeProgressBar(csMessage, nValue);
                return;
            }
            
            AnpProgressBar.SetSubTitle(csMessage) ;

            AnpProgressBar.SetProgressBarValue2(nValue);
            
        }
        #endregion Utility

        #region Action License Activation
        /// <summary>
        /// Asks the license service, created with the hardware-key check enabled, whether a
        /// hardware key is active. Any exception is shown in a message box and gives false.
        /// </summary>
        public static bool IsHardwareKeyActive(string csCodProd, string csRegFirstInstall, string csRegProgram)
        {
            try
            {
                ActivationKeyCode.AnlLicServiceSupp anlLic;
                //Create a activationkeyclass
                anlLic = new ActivationKeyCode.AnlLicServiceSupp(csCodProd, true);

                return anlLic.IsHardwareKeyActive(csRegFirstInstall, csRegProgram);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            return false;
        }

        #endregion
        
        #region License New function
        /// <summary>
        /// Tries the two cloud product codes in turn and returns true at the first enabled one. It
        /// returns false when neither is enabled or when an exception is shown in a message box.
        /// </summary>
        public static bool CheckLicenseCloud()
        {
            try
            {
                ActivationKeyCode.AnlLicServiceSupp anlLic = new ActivationKeyCode.AnlLicServiceSupp("5993", false);

                bool bIsEnable = anlLic.IsEnabled("SOFTWARE\\Microsoft\\Windows\\MelbelixOEMInch27\\Cld\\DataInst", "Software\\Melbelix Group\\Norrimex027\\Cld\\CurrentVersion");

                if (bIsEnable == true)
                {
                    return bIsEnable;
                }

                // Reached only when the first product is not enabled. The same variable is reused
                // for the second code.
                anlLic = new ActivationKeyCode.AnlLicServiceSupp("5994", false);

                bIsEnable= anlLic.IsEnabled("SOFTWARE\\Microsoft\\Windows\\MelbelixOEMInch27\\Cld\\Sub\\DataInst", "Software\\Melbelix Group\\Norrimex027\\Cld\\Sub\\CurrentVersion");

                if (bIsEnable == true)
                {
                    return bIsEnable;
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            return false;
        }
        /// <summary>
        /// Returns true without any activation check when LicenseMngr already reports either
        /// licensed edition.
        /// </summary>
        public static bool CheckLicenseCloudEX()
        {
            if (LicenseMngr.IsMelbelix() || LicenseMngr.IsCloud())
            {
                return true;
            }
            // Short-circuit order matters: the activation form is shown only after both activation
            // checks fail, and its result becomes the return value.
            return LicenseMngr.CheckActivationCloud() ||
                   LicenseMngr.CheckActivationCloudSub() ||
                   LicenseMngr.ShowActivationForm();
        }

        #endregion License New function

        public static bool VerifyLicense(string csType)
        {
            return true;
        }
    }
    #endregion Command form
}
