/*
 * Serves as the AutoCAD extension entry point that wires the plugin into the host. Initialize runs
 * once per process. It builds the ribbon now or when the ribbon becomes available, and registers
 * the curve, grip and osnap overrules. It also starts BimReactor, loads window caches and styles
 * for the working database, installs document and image-request hooks, and subscribes to Idle. The
 * first Idle then creates the palette set, loads and saves styles under a document lock and
 * regenerates, recording each outcome in the static Diag properties. Terminate unhooks what
 * Initialize and OnIdle attached, and the palette commands only reach the palette manager after
 * that first Idle.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Runtime.CompilerServices;
using Exception = System.Exception;
using Autodesk.Windows;

using EvroTec.Core.BIM.Geometry;
using EvroTec.Core.BIM.Graphics;
using EvroTec.Core.Graphics;
using EvroTec.Core.License;

using RibbonControl = Autodesk.Windows.RibbonControl;
using RibbonEventArgs = Autodesk.Windows.RibbonItemEventArgs;
using EvroTec.Gui.Core;
using EvroTec.Properties;
using EvroTec.UI;
using EvroTec.UI.Panels;
using EvroTec.Services;

namespace EvroTec.Core.System {
    public class BimBootstrapper : IExtensionApplication {
        /// <summary>
        /// Created lazily on the first read of Instance.
        /// </summary>
        private static readonly Lazy<BimBootstrapper> _instance =
            new Lazy<BimBootstrapper>(() => new BimBootstrapper());

        /// <summary>
        /// The overrule is attached to this Curve class. Terminate must pass the same class to
        /// remove it.
        /// </summary>
        private static readonly RXClass _curveClass = RXObject.GetClass(typeof(Curve));

        /// <summary>
        /// A non-null value means the curve overrule is registered. Initialize adds it only while
        /// this is null, and Terminate sets it back to null after removing it.
        /// </summary>
        private static BimOverrule _overrule;
        public static ProGuiMaster m_cRibbonEvroTec;

        /// <summary>
        /// _initialized rejects a second Initialize. _ribbonBuilt stops BuildRibbon from running
        /// twice, whether it is called directly or from the ItemInitialized handler.
        /// </summary>
        private static volatile bool _initialized = false;
        private static volatile bool _ribbonBuilt = false;


        // ── PaletteSet ────────────────────────────────────────────────
        private static EvroTecPaletteSetManager _paletteManager;
        /// <summary>
        /// This and _paletteManager are assigned together in step 1 of OnIdle, so both stay null
        /// until the first Idle after Initialize.
        /// </summary>
        private static PanelRegistry          _panelRegistry;

        /// <summary>
        /// Verifies the license on every toggle, not once. Any result other than true hides the
        /// palette instead of toggling it.
        /// </summary>
        public static async global::System.Threading.Tasks.Task TogglePaletteStaticAsync()
        {
            if (await PBLicenseMngr.PBVerifyLicenseAsync() != true)
            {
                _paletteManager?.Hide();
                return;
            }
            _paletteManager?.Toggle();
        }

        /// <summary>
        /// The returned task is discarded, so the command returns before the license check
        /// finishes.
        /// </summary>
        [CommandMethod("PROBIMPALETTE")]
        public void TogglePalette()
        { _ = TogglePaletteStaticAsync(); }

        [CommandMethod("PROBIMWALL")]
        public void ShowWall()
        {
            // The key must match one registered in BuildPanelRegistry. Before the first Idle,
            // PaletteManager is null and the command does nothing.
            PaletteManager?.ActivateByKey("wall");
        }

        [CommandMethod("PROBIMTYPES")]
        public void ShowBimTypeInspector()
        {
            PaletteManager?.ActivateByKey("bimtype_inspector");
        }

        public static BimBootstrapper Instance => _instance.Value;
        public static EvroTecPaletteSetManager PaletteManager => _paletteManager;

        public void Initialize() {
            // A repeated load only prints a warning and returns, leaving every registration from
            // the first call in place.
            if (_initialized) {
                var docMgr = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager;
                docMgr.MdiActiveDocument?.Editor.WriteMessage("\n[EvroTec] Plugin già inizializzato — caricamento multiplo ignorato. Verificare la configurazione NETLOAD/CUI per evitare doppie voci.");
                return;
            }
            _initialized = true;
            Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument?.Editor;
            ed?.WriteMessage(Resource.msgEvroTecInit);

            // Diagnostics output is switched off while all modules are still enabled.
            EvroTec.Core.BIM.Diagnostics.BimDiag.Level = EvroTec.Core.BIM.Diagnostics.DiagLevel.Off;
            EvroTec.Core.BIM.Diagnostics.BimDiag.EnableAllModules();

            try 
            {
                // If the ribbon does not exist yet, OnItemInitialized builds it later, once a
                // ribbon with at least one tab appears.
                if (ComponentManager.Ribbon != null)
                {
                    BuildRibbon();
                }
                else
                {
                    Autodesk.Windows.ComponentManager.ItemInitialized += OnItemInitialized;
                }

                if (_overrule == null) {
                    _overrule = new BimOverrule();
                    Overrule.AddOverrule(_curveClass, _overrule, true);
                    // Turns on overrule processing globally so that the registered overrules take
                    // effect.
                    Overrule.Overruling = true;
                }

                WindowGripOverrule.Register();
                BimOsnapOverrule.Register();
                BimReactor.Start();

                // Carica la window cache dalle entità esistenti all'avvio
                var wdb = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase;
                // Without a working database, the window cache, the eager style load and the
                // window style load are all skipped.
                if (wdb != null)
                {
                    BIM.Data.WindowRepository.RebuildCache(wdb);
                }

                // Sottoscrive document events → StyleManager ricarica automaticamente su open/switch
                Core.Styles.StyleManager.SubscribeApplicationEvents();

                // Prima passata eager sul DB iniziale
                if (wdb != null)
                    Core.Styles.StyleManager.EnsureLoaded(wdb);

                // Tipi finestra: stesso schema di StyleManager
                if (wdb != null)
                    BIM.Model.WindowStyleManager.EnsureLoaded(wdb);

                // Installa gli hook documento per il prezzario
                EvroTec.Modules.Compute.PrezziarioDocRef.RegisterDocumentHooks();

                // Cleanup file temporanei orfani piu' vecchi di 24h
                EvroTec.Support.Manager.TempImageHelper.CleanupOrphans(TimeSpan.FromDays(1));

                ed?.WriteMessage(" Completata con successo.\n");
                // An exception anywhere above jumps to the catch. That skips both this call and
                // the Idle subscription, so the palette set is not created in that session.
                InizializzaDocs();

                // PaletteSet e stili vengono completati al primo IdleEvent
                Autodesk.AutoCAD.ApplicationServices.Core.Application.Idle += OnIdle;
            }
            catch (Exception ex) 
            {
                ed?.WriteMessage("\n[ERRORE] Errore durante il caricamento: " + ex.Message);
            }
        }

        /// <summary>
        /// Returning null lets the resolve fail. The handler only prints the name of the assembly
        /// that could not be loaded.
        /// </summary>
        private global::System.Reflection.Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args) 
        {
            Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument?.Editor;
            ed?.WriteMessage("\n[ATTENZIONE] AutoCAD non riesce a caricare la dipendenza: " + args.Name);

            return null;
        }

        public void Terminate() 
        {
            // The reactor is stopped first, so no command event can schedule a recalculation while
            // the overrules are being removed.
            BimReactor.Stop();
            WindowGripOverrule.Unregister();
            BimOsnapOverrule.Unregister();

            if (_overrule != null) 
            {
                Overrule.RemoveOverrule(_curveClass, _overrule);
                _overrule = null;
            }

            // Rimuove gli handler per evitare ricarica su documenti in chiusura
            Core.Styles.StyleManager.UnsubscribeApplicationEvents();

            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager
                .DocumentActivated -= OnEvroTecDocumentActivated;

            // Disposes the image-request registrations made by InizializzaDocs.
            TerminaDocs();
            Autodesk.AutoCAD.ApplicationServices.Core.Application.Idle -= OnIdle;
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager
                .DocumentActivated -= OnEvroTecDocumentActivated;
            // Any exception from disposing the palette set is swallowed, so Terminate always
            // completes this last step.
            try { _paletteManager?.Dispose(); } catch { }
        }

        // ── Palette wiring ───────────────────────────────────────────
        private void OnIdle(object sender, EventArgs e)
        {
            // Ogni step e' isolato in try/catch indipendente per isolare la causa di eventuali
            // eccezioni non gestite dentro OnIdle.
            Autodesk.AutoCAD.ApplicationServices.Core.Application.Idle -= OnIdle;
            // OnIdle unsubscribes itself first, so this body runs at most once per Initialize.
            // Document activation is watched only from this point.
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager
                .DocumentActivated += OnEvroTecDocumentActivated;

            // If a palette set already exists, the style load and Regen below are skipped as well.
            if (_paletteManager != null) return;

            // ── Step 1: crea la PaletteSet ────────────────────────────
            try
            {
                // The registry is built before the manager because the manager receives it in its
                // constructor.
                _panelRegistry      = BuildPanelRegistry();
                _paletteManager     = new EvroTecPaletteSetManager(BIMContext.Instance, _panelRegistry);
                _paletteManager.AfterCreate();
            }
            catch (Exception ex)
            {
                // A failure here is recorded and reported but not rethrown, so step 2 still runs
                // without a palette set.
                DiagIdleError = "[Step1-PaletteSet] " + ex.GetType().Name + ": " + ex.Message;
                try
                {
                    Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager
                        .MdiActiveDocument?.Editor.WriteMessage(
                            $"\n[EvroTec] Attenzione: PaletteSet non creata — {ex.Message}");
                }
                catch { }
            }

            // ── Step 2: lock + styles ─────────────────────────────────
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            // Without an active document, the steps end here and DiagIdleCompleted is still set.
            // DiagIdleError then holds this note after any step 1 text.
            if (doc == null) { DiagIdleError += " [Step2-Styles] MdiActiveDocument=null — stili non caricati."; DiagIdleCompleted = true; return; }

            bool stylesLoaded = false;
            try
            {
                // The lock is needed because styles are written to the database from the Idle
                // event, outside any command.
                using (doc.LockDocument())
                {
                    Core.Styles.StyleManager.EnsureLoadedAndSave(doc.Database);
                }
                stylesLoaded = true;
            }
            catch (Exception ex)
            {
                string msg = "[Step2-Styles] " + ex.GetType().Name + ": " + ex.Message;
                // DiagIdleError starts as null, and concatenating null gives an empty string. If
                // only this step fails, the value becomes " [Step2-Styles] Type: message", with a
                // leading space.
                DiagIdleError = DiagIdleError + " " + msg;
                try { doc.Editor.WriteMessage("\n[EvroTec] Stili non caricati — " + ex.Message); }
                catch { }
            }

            // ── Step 3: Regen SOLO se Step 2 e' riuscito senza eccezioni ─
            if (stylesLoaded)
            {
                try
                {
                    // Scheduled is set before the call and Executed after it. Scheduled true with
                    // Executed false therefore means Regen threw.
                    DiagRegenScheduled = true;
                    doc.Editor.Regen();
                    DiagRegenExecuted = true;
                }
                catch (Exception ex)
                {
                    string msg = "[Step3-Regen] " + ex.GetType().Name + ": " + ex.Message;
                    DiagIdleError = DiagIdleError + " " + msg;
                    try { doc.Editor.WriteMessage("\n[EvroTec] Regen fallito — " + ex.Message); }
                    catch { }
                }
            }

            // Set even when steps failed. It only marks that OnIdle reached its end with an active
            // document.
            DiagIdleCompleted = true;
        }

        private void OnEvroTecDocumentActivated(object sender,
            Autodesk.AutoCAD.ApplicationServices.DocumentCollectionEventArgs e)
        {
            // Hides the palette when the activation event carries no document.
            if (e.Document == null) _paletteManager?.Hide();
        }

        private void OnItemInitialized(object sender, RibbonEventArgs e)
        {
            var rib = Autodesk.Windows.ComponentManager.Ribbon;
            // ItemInitialized can fire before the ribbon has any tab. The handler stays subscribed
            // until one exists, then removes itself and builds the ribbon once.
            if (rib == null || !rib.Tabs.Any()) return;

            Autodesk.Windows.ComponentManager.ItemInitialized -= OnItemInitialized;
            BuildRibbon();
        }

        // ══════════════════════════════════════════════════════════════
        // PanelRegistry
        // ══════════════════════════════════════════════════════════════
        private static PanelRegistry BuildPanelRegistry()
        {
            // Each descriptor pairs a key with a factory lambda, so a panel is constructed only
            // when the registry calls it. The third argument runs from 0 to 100 in steps of 10.
            // The "creator" and "road maker" panels are the two not loaded at startup.
            var reg = new PanelRegistry();

            reg.Register(new PanelDescriptor("wall",               () => new PBWallPanel(),             0,   LoadOnStartup: true));
            reg.Register(new PanelDescriptor("door",               () => new PBDoorPanel(),             10,  LoadOnStartup: true));
            reg.Register(new PanelDescriptor("floor",              () => new PBFloorPanel(),            20,  LoadOnStartup: true));
            reg.Register(new PanelDescriptor("pillar",             () => new PBPillarPanel(),            30,  LoadOnStartup: true));
            reg.Register(new PanelDescriptor("roof",               () => new PBRoofPanel(),               40,  LoadOnStartup: true));
            reg.Register(new PanelDescriptor("stairs",             () => new PBStairsPanel(),             50,  LoadOnStartup: true));
            reg.Register(new PanelDescriptor("point cloud",        () => new PBPointCloudPanel(), 60,  LoadOnStartup: true));
            reg.Register(new PanelDescriptor("dim",                () => new PBDimPanel(),                  70,  LoadOnStartup: true));
            reg.Register(new PanelDescriptor("bimtype_inspector",  () => new BimTypeInspectorPanel(),       80,  LoadOnStartup: true));
            reg.Register(new PanelDescriptor("creator",            () => new PBCreatorPanel(),           90,  LoadOnStartup: false));
            reg.Register(new PanelDescriptor("road maker",         () => new PBRoadMaker(),               100, LoadOnStartup: false));

            return reg;
        }

        private void BuildRibbon() {
            // The flag is set before building. A failure inside CreateRibbonEvroTec is therefore
            // not retried.
            if (_ribbonBuilt) return;
            _ribbonBuilt = true;
            var gui = new ProGuiMaster();
            gui.CreateRibbonEvroTec();
        }

        // ── Docs ──────────────────────────────────────────────────────────────
        private static readonly List<IDisposable> _docsRegistrations = new List<IDisposable>();

        /// <summary>Diagnostica del caricamento eseguito in OnIdle, per distinguere
        /// gli esiti dei vari sub-step.</summary>
        public static bool DiagIdleCompleted { get; private set; } = false;
        /// <summary>
        /// Null until a step fails. Each failing step appends its own tagged text.
        /// </summary>
        public static string DiagIdleError { get; private set; } = null;
        public static bool DiagRegenScheduled { get; private set; } = false;
        public static bool DiagRegenExecuted { get; private set; } = false;

        /// <summary>
        /// Each call adds another registration. The handler returns null when no image is chosen;
        /// otherwise it returns a completed task carrying a PNG reply named "Vista-A.png".
        /// </summary>
        public static void InizializzaDocs() 
        {
            try 
            {
                _docsRegistrations.Add(GalleRel.GalleRelService.RegisterRequest("ANLS_OPEN_IMAGE", (data) => 
                {
                    byte[] bytes = ProduciImmagineVistaPng();
                    if (bytes == null) return null;
                    string name = "Vista-A.png";
                    return global::System.Threading.Tasks.Task.FromResult<object>(GalleRel.GalleRelService.ImageReply(bytes, name, "image/png", "model3d"));
                }));
            }
            catch (Exception ex)
            {
                Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument?.Editor;
                ed?.WriteMessage("\n  ⚠ GalleRel init failure: {0}", ex.Message);
            }
        }

        /// <summary>
        /// A null or empty result from AskImage means no image was chosen, and null is returned so
        /// the request handler can answer null.
        /// </summary>
        private static byte[] ProduciImmagineVistaPng() 
        {
            string img = Support.Imaging.AnpImagingMng.AskImage();
            if (string.IsNullOrEmpty(img))
                return null;

            return Support.Imaging.AnpImagingMng.ImageToPngBytes(img); 
        }

        public static void TerminaDocs() 
        {
            // Registrations are disposed in the order they were added. If one Dispose throws, the
            // loop stops before the list is cleared.
            foreach (var reg in _docsRegistrations)
            {
                reg.Dispose();
            }
            _docsRegistrations.Clear();
        }
    }
}
