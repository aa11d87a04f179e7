/*
 * Acts as the AutoCAD plug-in entry point: on load it builds a palette set of four tabs, hooks
 * document-manager events and starts an empty WBS project. One static WbsManager is shared by the
 * measures, WBS and symbols palettes through SetWbsManager. It is replaced whenever a drawing with
 * another name is activated, either reloaded through AnpDatabase.WbsLoadNOD or rebuilt empty.
 * Database and command events are attached to each activated drawing, and block appends or
 * erasures update the manager and refresh the views. Palette events are routed between tabs, which
 * are addressed by the index they were added at.
 */
using System;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using AnTakeOffData;
using System.Windows.Forms;
using TalroVio.Class;
using ANTarTreeCtrl;
using AcadUtility = TalroVio.Class.AcadUtility;


namespace TalroVio
{
    public class Program: IExtensionApplication
    {
        /// <summary>
        /// Name of the drawing whose WBS is loaded. DocumentActivated compares against it so it
        /// reloads only on a real switch, and an empty value forces the next reload.
        /// </summary>
        private string CurrentDocument = "";
        private static AnpDocument m_cDocument;
        private static Autodesk.AutoCAD.Windows.PaletteSet m_cPaletteSet;
        // Main Pannel
        static AnpPaletteMainUc m_cMainPalette = new AnpPaletteMainUc();
        /// <summary>
        /// The palette controls are created on first use of the class, before any palette set
        /// exists, and live for the whole session.
        /// </summary>
        static PaletteSet.AnpPaletteEdpUc EdpPalette = new PaletteSet.AnpPaletteEdpUc();
        public static AnpPaletteWbsUc WbsPalette = new AnpPaletteWbsUc();
        static PaletteSet.AnpPaletteDwgsUc DwgsPalette = new PaletteSet.AnpPaletteDwgsUc();
        /// <summary>
        /// Single project shared by all palettes. It is replaced on file load, reset and document
        /// switch, so handlers read it at call time instead of caching it.
        /// </summary>
        private static WbsManager PrjManager;
        /// <summary>
        /// Created on first read if InitializePalette has not already done so.
        /// </summary>
        public static AnpDocument AnpDocument { get { return m_cDocument ?? (m_cDocument = new AnpDocument()); } }

        static bool m_bIsCommand = false;
        static bool m_bIsOpen = false;
        /// <summary>
        /// Set once AutoCAD begins to quit and never cleared, so document activations during
        /// shutdown skip reloading.
        /// </summary>
        static bool isQuitting = false;
        public System.Exception LastError { get; private set; }

        /// <summary>
        /// Builds the palette set only if it does not exist yet, then shows it and brings tab 0 to
        /// the front.
        /// </summary>
        [CommandMethod("ANPTAKEOFF")]
        public static void CmdPalette()
        {
            if (m_cPaletteSet == null)
            {
                InitializePalette();
                
            }
            m_cPaletteSet.Visible = true;
            m_cPaletteSet.Activate(0);
        }

        /// <summary>
        /// ReadProperty returns the default 22.3 when nothing is stored under that key.
        /// </summary>
        private static void ps_Load(object sender, PalettePersistEventArgs e)
        {
            double sAux = (double)e.ConfigurationSection.ReadProperty("whatever", 22.3);
        }
        private static void ps_Save(object sender, PalettePersistEventArgs e)
        {
            e.ConfigurationSection.WriteProperty("whatever", 32.3);
        }
        /// <summary>
        /// Runs when AutoCAD loads the assembly. The palette set must exist before Visible and
        /// Activate are used. InitWbsManager comes last so an empty project is in place before any
        /// drawing is activated. After this, two DocumentActivated handlers are attached: this
        /// instance one reloads project data, and the static one from InitializePalette shows the
        /// palettes and hooks database events.
        /// </summary>
        void IExtensionApplication.Initialize()
        {
            InitializePalette();
            // mostra la palette
            m_cPaletteSet.Visible = true;
            m_cPaletteSet.Activate(0);
            WbsPalette.LoadFile += WbsPalette_LoadFile;
            EdpPalette.Print += EdpPalette_Print;
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.DocumentActivated += this.DocumentActivated;
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.DocumentDestroyed += DocumentManager_DocumentDestroyed1;
            Autodesk.AutoCAD.ApplicationServices.Core.Application.QuitWillStart += (s, e) => { isQuitting = true; };
            InitWbsManager();
        }

        /// <summary>
        /// Clearing the name makes the next activation reload even a drawing that has the same name
        /// as the closed one.
        /// </summary>
        private void DocumentManager_DocumentDestroyed1(object sender, DocumentDestroyedEventArgs e)
        {
            CurrentDocument = "";
        }

        private void EdpPalette_Print(object sender, AcadEventArgs e)
        {
            WbsPalette.Print(sender, e);
        }

        /// <summary>
        /// Starts a fresh project and selects its first WBS; WbsItems[0] expects CreateNewWbsPrj to
        /// have created at least one item.
        /// </summary>
        private void InitWbsManager()
        {
            PrjManager?.Clear();
            PrjManager = new WbsManager();
            PrjManager.CreateNewWbsPrj();
            PrjManager.CurWbs = PrjManager.WbsItems[0];
            SetWbsManager(PrjManager);
        }

        /// <summary>
        /// On a switch to a drawing with another name, loads its project through
        /// AnpDatabase.WbsLoadNOD. A null result prints WbsManager.LastError and falls back to an
        /// empty project. A loaded project selects its current WBS, reaches every palette and has
        /// its measures relinked. Example: going from A.dwg to B.dwg reloads, but activating B.dwg
        /// again leaves the project alone. If an exception escapes, CurrentDocument keeps its old
        /// value, so the next activation tries again. A null document resets the project.
        /// </summary>
        private void DocumentActivated(object sender, Autodesk.AutoCAD.ApplicationServices.DocumentCollectionEventArgs e)
        {

            if (isQuitting) return; // AutoCAD in fase di chiusura, niente da fare!

            if (e.Document != null)
            {
                try
                {
                    string newCurrentDocument = e.Document.Name;
                    if (newCurrentDocument != CurrentDocument)
                    {
                        PrjManager?.Clear();
                        PrjManager = AnpDatabase.WbsLoadNOD();
                        if (PrjManager == null)
                        {
                            AcadUtility.AnpPromptMng.WriteMessage("\n" + WbsManager.LastError);
                            InitWbsManager();
                        }
                        else
                        {
                            PrjManager.InitCurWbs();
                            SetWbsManager(PrjManager);
                            DoLinkReactors();
                        }
                        CurrentDocument = newCurrentDocument;
                    }
                }
                catch (System.Exception ex)
                {
                    AcadUtility.AnpPromptMng.WriteMessage("\n" + ex.Message);
                }
            }
            else
            {
                InitWbsManager();
            }
        }

        /// <summary>
        /// Walks every measure of every movement of every WBS and links its five stored handles
        /// (left, length, width, height, direction), each paired with the MisProperty index that
        /// UpdateObject receives.
        /// </summary>
        private void DoLinkReactors()
        {
            foreach (WbsItem row in PrjManager.WbsItems)
            {
                foreach (MovItem rowMov in row.MovItems)
                {
                    foreach (MisItem rowEd in rowMov.Measures)
                    {
                        DoProcessEntForReactor(rowEd, rowEd.PUH, (int)MisProperty.BlockLeft);
                        DoProcessEntForReactor(rowEd, rowEd.LUH, (int)MisProperty.BlockLength);
                        DoProcessEntForReactor(rowEd, rowEd.LAH, (int)MisProperty.BlockWidtht);
                        DoProcessEntForReactor(rowEd, rowEd.ALH, (int)MisProperty.BlockHeight);
                        DoProcessEntForReactor(rowEd, rowEd.PDH, (int)MisProperty.BlockDirection);
                    }
                }
            }
        }

        /// <summary>
        /// Empty or unresolvable handles are skipped silently. With nIndex -1 the measure is not
        /// updated and only the reactor is registered. Errors are stored in LastError instead of
        /// propagating, so one bad entity does not stop DoLinkReactors.
        /// </summary>
        private void DoProcessEntForReactor(MisItem cMisItem, string csHandle, int nIndex=-1)
        {
            try
            {
                if (string.IsNullOrEmpty(csHandle))
                {
                    return;
                }
                Entity cEntity;
                if (!AcadUtility.AnpPromptMng.GetEntityFromHandle(csHandle, out cEntity))
                {
                    return;
                }
                if (nIndex != -1)
                {
                    cMisItem.UpdateObject(nIndex, cEntity);
                }
                var cReactor = new TakeOffReactorElem()
                {
                    EntDBObject = cEntity,
                    EntMisItem = cMisItem,
                    ModeCalc = EntModeCalc.NoData

                };
                PrjManager.AddReactor(cReactor);
            }
            catch (System.Exception ex)
            {
                this.LastError = ex;
            }
        }


        /// <summary>
        /// Uses the saved culture or, when none is saved, the UI culture. Anything other than it-IT
        /// becomes en-US, so de-DE gives en-US. Numbers are then forced to a dot decimal separator,
        /// no grouping and six decimals, so 1234.5.ToString("N") gives 1234.500000 in either
        /// language. The chosen name is saved back for the next session.
        /// </summary>
        public static void InitializeLanguage()
        {
            string cs = Properties.Settings.Default.g_csCurrentCulture;
            if (string.IsNullOrEmpty(cs))
            {
                cs = System.Threading.Thread.CurrentThread.CurrentUICulture.ToString();
            }
            if (cs != "it-IT")
            {
                cs = "en-US";
            }
            var cCulture = new System.Globalization.CultureInfo(cs, false);
            cCulture.NumberFormat.NumberDecimalSeparator = ".";
            cCulture.NumberFormat.NumberGroupSeparator = "";
            cCulture.NumberFormat.NumberDecimalDigits = 6;
            System.Threading.Thread.CurrentThread.CurrentCulture = cCulture;
            System.Threading.Thread.CurrentThread.CurrentUICulture = cCulture;
            Properties.Settings.Default.g_csCurrentCulture = cs;
            Properties.Settings.Default.Save();
        }
        /// <summary>
        /// Returns false if any step throws. The palette set and its handlers are built only once,
        /// but the culture is reapplied and the main palette rewired on every call.
        /// </summary>
        private static bool InitializePalette()
        {
            try
            {
                if (m_cDocument == null)
                {
                    m_cDocument = new AnpDocument();
                }

                Program.InitializeLanguage();
              
                if (m_cPaletteSet == null)
                {
                    m_cMainPalette.AddVoice -= M_cMainPalette_AddVoice;
                    m_cMainPalette.AddVoice += M_cMainPalette_AddVoice;

                    // The fixed GUID lets AutoCAD restore this palette set's layout between
                    // sessions.
                    m_cPaletteSet = new Autodesk.AutoCAD.Windows.PaletteSet("TakeOFF", "AnpTakeoff", new System.Guid("566F7213-177E-4EE2-9F55-293922847271"));
                    m_cPaletteSet.PaletteActivated += M_cPaletteSet_PaletteActivated;
                    m_cPaletteSet.Load += new PalettePersistEventHandler(ps_Load);
                    m_cPaletteSet.Save += new PalettePersistEventHandler(ps_Save);
                    m_cPaletteSet.Style = PaletteSetStyles.ShowPropertiesMenu |
                                          PaletteSetStyles.ShowAutoHideButton |
                                          PaletteSetStyles.ShowCloseButton |
                                          PaletteSetStyles.Snappable;
                    m_cPaletteSet.MinimumSize = new System.Drawing.Size(235, 462);
                    // The order of Add fixes the tab indexes that Activate uses: 0 main, 1 Misure,
                    // 2 Wbs, 3 Symbols.
                    m_cPaletteSet.Add("Melbelix TakeOFF", m_cMainPalette);
                    m_cPaletteSet.Add("Misure", EdpPalette);
                    m_cPaletteSet.Add("Wbs", WbsPalette);
                    m_cPaletteSet.Add("Symbols", DwgsPalette);
                    WbsPalette.ChangeWbs += WbsPalette_ChangeWbs;
                    EdpPalette.InsertBlock += EdpPalette_InsertBlock;
                    DwgsPalette.UpdateAllView += DwgsPalette_UpdateAllView;
                    Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.DocumentToBeDeactivated += DocumentManager_DocumentToBeDeactivated;
                    Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.DocumentActivated += DocumentManager_DocumentActivated;
                    Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.DocumentDestroyed += DocumentManager_DocumentDestroyed;
                }
                m_cMainPalette.InitializeControl(true);
            }
            catch (System.Exception)
            {
                return false;
            }
            return true;
        }




        /// <summary>
        /// Hands one manager to the three palettes that show project data, so they all work on the
        /// same object.
        /// </summary>
        private static void SetWbsManager(WbsManager cWbsManager)
        {
            PrjManager = cWbsManager;
            EdpPalette.SetWbsManager(PrjManager);
            WbsPalette.SetWbsManager(PrjManager);
            DwgsPalette.SetWbsManager(PrjManager);
        }


        static void DoUpdateAllViews()
        {
            WbsPalette.UpdateView();
            EdpPalette.UpdateView(PrjManager);
        }

        /// <summary>
        /// After the WBS palette loads a file, its manager becomes the shared project. The measures
        /// palette is refreshed with it before drawing entities are relinked.
        /// </summary>
        private void WbsPalette_LoadFile(object sender, LoadFileEventArgs e)
        {
            SetWbsManager(e.WbsManager);
            PrjManager = e.WbsManager;
            EdpPalette.PrjManager = e.WbsManager;
            EdpPalette.UpdateView(e.WbsManager);
            DoLinkReactors();
        }

      
        /// <summary>
        /// Only exact BlockReference objects are handled, because the RX class comparison excludes
        /// derived classes. For a named block, the value ListBlocks returns for that name and the
        /// block id go to UpdateBlocks, and then the WBS and measures views are refreshed.
        /// </summary>
        static void Database_ObjectAppended(object sender, ObjectEventArgs e)
        {
            
            if (e.DBObject.GetRXClass() == RXObject.GetClass(typeof(Autodesk.AutoCAD.DatabaseServices.BlockReference)))
            {
                string csBlockName = AnpBlockMng.GetBlockName(e.DBObject as Autodesk.AutoCAD.DatabaseServices.BlockReference);
                if (!string.IsNullOrEmpty(csBlockName))
                {
                    int n = AnpBlockMng.ListBlocks(csBlockName);
                    IntPtr csBlockId = AnpBlockMng.GetBlockNameAsIntPtr(e.DBObject as Autodesk.AutoCAD.DatabaseServices.BlockReference);
                    PrjManager.UpdateBlocks(n, csBlockId);
                    DoUpdateAllViews();
                }
            }
            
        }

        /// <summary>
        /// Handles exact BlockReference objects only; an erase removes the block id from the
        /// project through EraseBlocks before the views refresh.
        /// </summary>
        private static void Database_ObjectErased(object sender, ObjectErasedEventArgs e)
        {
            if (e.DBObject.GetRXClass() == RXObject.GetClass(typeof(Autodesk.AutoCAD.DatabaseServices.BlockReference)))
            {
                string csBlockName = AnpBlockMng.GetBlockName(e.DBObject as Autodesk.AutoCAD.DatabaseServices.BlockReference);
                if (!string.IsNullOrEmpty(csBlockName))
                {
                    IntPtr csBlockId = AnpBlockMng.GetBlockNameAsIntPtr(e.DBObject as Autodesk.AutoCAD.DatabaseServices.BlockReference);
                    // An undone erase (Erased false) brings the reference back, so its block is counted
                    // again as for an appended one.
                    if (e.Erased)
                        PrjManager.EraseBlocks(csBlockId);
                    else
                        PrjManager.UpdateBlocks(AnpBlockMng.ListBlocks(csBlockName), csBlockId);
                    DoUpdateAllViews();
                }

            }
        }
        /// <summary>
        /// Last object reported by ObjectModified, kept so CommandEnded can pass it to the measures
        /// palette again after a stretch.
        /// </summary>
        static DBObject CurObject;
        /// <summary>
        /// When the measures palette reports that the object affects it, tab 1 is brought to the
        /// front.
        /// </summary>
        private static void Database_ObjectModified(object sender, ObjectEventArgs e)
        {
            CurObject = e.DBObject;
            if (EdpPalette.ObjectModified(CurObject))
            {
                m_cPaletteSet.Activate(1);
            }
        }

        /// <summary>
        /// Only stretch commands, by grip or typed, re-check CurObject once the command has
        /// finished; all other commands are ignored.
        /// </summary>
        private static void MdiActiveDocument_CommandEnded(object sender, CommandEventArgs e)
        {

            if (e.GlobalCommandName == "GRIP_STRETCH" || e.GlobalCommandName=="STRETCH")
            {
                
                    if (EdpPalette.ObjectModified(CurObject))
                {
                    m_cPaletteSet.Activate(1);
                }
            }
        }

        static void DwgsPalette_UpdateAllView(object sender, SymbolEventArgs e)
        {
            DoUpdateAllViews();
        }

        /// <summary>
        /// Shows tab 3, Symbols, and passes it the measure that asked for a block.
        /// </summary>
        static void EdpPalette_InsertBlock(object sender, MisItemEventArgs e)
        {
            m_cPaletteSet.Activate(3);
            DwgsPalette.SetItem(e);
        }

        /// <summary>
        /// Refreshes the WBS tab only when it becomes visible; the name matches the title given to
        /// Add.
        /// </summary>
        private static void M_cPaletteSet_PaletteActivated(object sender, PaletteActivatedEventArgs e)
        {
            if (e.Activated.Name == "Wbs")
            {
                WbsPalette.UpdateView();
            }
        }


        /// <summary>
        /// Sends the manager's current WBS to the measures palette when the WBS tab reports a
        /// change.
        /// </summary>
        private static void WbsPalette_ChangeWbs(object sender, EventArgs e)
        {
            WbsItem cWbsItem = PrjManager.CurWbs;
            EdpPalette.SetWbs(cWbsItem);
        }

        /// <summary>
        /// A voice picked in the main tab becomes a new movement in the measures palette, which is
        /// then shown with its last row selected.
        /// </summary>
        private static void M_cMainPalette_AddVoice(object sender, TarVoiceEventArgs e)
        {
            EdpPalette.AddMov(e.Item);
            m_cPaletteSet.Activate(1);
            EdpPalette.SelectLast();
        }

        private static void DocumentManager_DocumentToBeDeactivated(object sender, Autodesk.AutoCAD.ApplicationServices.DocumentCollectionEventArgs e) { }
        /// <summary>
        /// Attaches database and command handlers to the active drawing. Removing each handler
        /// first keeps one subscription when the same drawing is activated again. Needs
        /// MdiActiveDocument to be non-null, which DocumentManager_DocumentActivated checks.
        /// </summary>
        private static void DocumentSetReactors()
        {
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.ObjectModified -= new ObjectEventHandler(Database_ObjectModified);
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.ObjectModified += new ObjectEventHandler(Database_ObjectModified);
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.CommandEnded -= MdiActiveDocument_CommandEnded;
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.CommandEnded += MdiActiveDocument_CommandEnded;
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.ObjectAppended -= Database_ObjectAppended;
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.ObjectAppended += Database_ObjectAppended;
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.ObjectErased -= Database_ObjectErased;
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.ObjectErased += Database_ObjectErased;
        }

        /// <summary>
        /// Shows the palettes and hooks the active drawing when one is active, and hides them when
        /// none is.
        /// </summary>
        private static void DocumentManager_DocumentActivated(object sender, DocumentCollectionEventArgs e)
        {
            var obj = sender as DocumentCollection;

            if (m_cPaletteSet != null)
            {
                if (obj.MdiActiveDocument != null)
                {
                        m_cPaletteSet.Visible = true;
                        DocumentSetReactors();
                }
                else
                {
                    m_cPaletteSet.Visible = false;
                }
            }
        }

        /// <summary>
        /// Hides the palette set when a drawing is destroyed while another document is still
        /// active.
        /// </summary>
        private static void DocumentManager_DocumentDestroyed(object sender, DocumentDestroyedEventArgs e)
        {
            var obj = sender as DocumentCollection;

            if (obj.MdiActiveDocument != null && m_cPaletteSet != null)
            {
                m_cPaletteSet.Visible = false;
            }
        }
        void IExtensionApplication.Terminate()
        {
            
        }
        
        [CommandMethod("DDCAA")]
        public static void CmdConstraint()
        {
            var cAcConstraintMng = new AcadUtility.Constraint();
            cAcConstraintMng.DumpDimConstraints();
        }
    }
}
