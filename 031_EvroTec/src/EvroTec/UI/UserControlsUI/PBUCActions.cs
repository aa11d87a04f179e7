/*
 * A panel control with two drop-down lists. One list holds fixed commands identified by integer
 * tags. The other lists the palette manager's active panels by caption. Changing either selection
 * runs the matching command or activates the matching panel, and both handlers do nothing while a
 * rebuild is bracketed by `_updateUIMngr`. A static handler, subscribed once for all instances,
 * routes catalog downloads: files other than `.dwg` are shown in Explorer, and 2D block drawings
 * are cloned into the source document. Opening the catalog first probes its endpoint with HEAD and
 * then GET.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using EvroTec.Catalog;
using EvroTec.Catalog.Commands;
using EvroTec.Core.BIM.Commands;
using EvroTec.Core.System;
using EvroTec.ProDoc.Cloud;
using EvroTec.Support.Manager;
using EvroTec.Properties;
using GalleRel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace EvroTec.UI.UserControlsUI
{
public class PBUCActions : System.Windows.Forms.UserControl, ILocalizableControl
{
    /// <summary>
    /// Shared by every instance. It is set only after the `+=` succeeds, so if the catalog
    /// singleton throws, the next constructed control tries again.
    /// </summary>
    private static bool _catalogHandlerSubscribed;

    // Endpoint for the catalog connectivity probe (see CheckCatalogAvailabilityAsync).
    private const string CatalogHealthCheckUrl = "https://www.vendor.example/catalog/main";

    /// <summary>
    /// Registra il gestore sul singleton del catalogo condiviso una sola volta per
    /// classe.
    /// </summary>
    private static readonly object _catalogHandlerSubscribeLock = new object();

    /// <summary>
    /// This is double-checked locking. The outer test skips the lock once subscribed. The inner
    /// test stops two constructors racing past the first check from both adding the handler, which
    /// would import each downloaded block twice.
    /// </summary>
    private static void EnsureCatalogHandlerSubscribed()
    {
        if (_catalogHandlerSubscribed) return;
        lock (_catalogHandlerSubscribeLock)
        {
            if (_catalogHandlerSubscribed) return;
            try
            {
                // The handler is a static method, so the delegate held by the singleton's event
                // has no target and references no control instance.
                EvroTec.Catalog.CatalogPlugin.Instance.CatalogDownloadCompleted += OnCatalogFileDownloaded;
                _catalogHandlerSubscribed = true;
            }
            catch (InvalidOperationException)
            {
                // The catalog singleton is not available: the flag stays cleared.
            }
        }
    }

    /// <summary>
    /// Shows or clears the wait cursor.
    /// </summary>
    private static void ShowWaitCursor(bool show)
    {
        // `UseWaitCursor` covers every open form and `Cursor.Current` changes the cursor at once.
        // `DoEvents` then pumps pending messages so the change is visible before the long publish
        // that follows.
        System.Windows.Forms.Application.UseWaitCursor = show;
        Cursor.Current = show ? Cursors.WaitCursor : Cursors.Default;
        System.Windows.Forms.Application.DoEvents();
    }

    // ---- gestione aggiornamento UI ----
    private readonly AnUpdateUIMngr _updateUIMngr = new AnUpdateUIMngr();

    /// <summary>Name of the palette that owns this combo; that panel is not listed.</summary>
    public string ParentPaletteName { get; set; } = string.Empty;

    /// <summary>Caption → panel name index of the entries built by <see cref="UpdateUIControl"/>.</summary>
    private readonly Dictionary<string, string> _keyByCaption = new(StringComparer.OrdinalIgnoreCase);

    #region Initialize UC
    /// <summary>
    /// `InitializeComponent` must run first because it creates the labels and combos that the next
    /// steps fill.
    /// </summary>
    public PBUCActions()
    {
        InitializeComponent();

        // Testi caricati dal .resx
        lblActions.Text = ResCtrls.strActions;

        // Inizializzazione comandi EvroTec
        InitCommands();

        // Il catalogo e' condiviso fra piu' istanze: serve una sola sottoscrizione.
        EnsureCatalogHandlerSubscribed();
    }
    #endregion
    #region Metodi

    #region Commands
    /// <summary>
    /// Re-renders <c>PBCmbCommands</c> from <see cref="AddCommandItems"/>, preserving the
    /// selection across calls.
    /// </summary>
    private void InitCommands()
    {
        // The tag is captured before `Clear`, because clearing the items drops the current
        // selection.
        object prevTag = (PBCmbCommands.SelectedItem as EvroTecCommands)?.Tag;

        // Both combo handlers return early while `isUpdatingUI()` is true. Bracketing the rebuild
        // this way is what keeps `Clear` and the re-selection below from dispatching a command.
        _updateUIMngr.BeginUpdateUI();
        try
        {
            PBCmbCommands.Items.Clear();
            AddCommandItems();

            if (prevTag != null)
            {
                // `Equals` compares the boxed ints by value, so a fresh item tagged 100 matches
                // the old one tagged 100. If no tag matches, `FirstOrDefault` yields null and the
                // combo is left without a selection.
                PBCmbCommands.SelectedItem = PBCmbCommands.Items
                    .OfType<EvroTecCommands>()
                    .FirstOrDefault(c => Equals(c.Tag, prevTag));
            }
        }
        finally
        {
            // `EndUpdateUI` sits in `finally` so the guard is closed even if building the items
            // throws.
            _updateUIMngr.EndUpdateUI();
        }
    }

    /// <summary>
    /// Items appear in the order they are added. The integer tag is what the selection handler
    /// dispatches on. Captions come from `Resource`, so calling this again after a culture change
    /// re-reads the texts.
    /// </summary>
    private void AddCommandItems()
    {
        PBCmbCommands.Items.Add(new EvroTecCommands(Resource.cmdEvrotecCatalog, 100));
        PBCmbCommands.Items.Add(new EvroTecCommands(Resource.cmdSafety, 101));
        PBCmbCommands.Items.Add(new EvroTecCommands(Resource.cmdRail, 102));
        PBCmbCommands.Items.Add(new EvroTecCommands(Resource.cmdIFCExport, 104));
        PBCmbCommands.Items.Add(new EvroTecCommands(Resource.cmdCompuShow, 105));
        PBCmbCommands.Items.Add(new EvroTecCommands(Resource.cmdShare, 106));
        PBCmbCommands.Items.Add(new EvroTecCommands(Resource.cmdPlot, 107));
        PBCmbCommands.Items.Add(new EvroTecCommands(Resource.cmdSmartBlock, 108));
        PBCmbCommands.Items.Add(new EvroTecCommands(Resource.cmdAssistant, 109));
        PBCmbCommands.Items.Add(new EvroTecCommands(Resource.cmdDetailer, 110));
        PBCmbCommands.Items.Add(new EvroTecCommands(Resource.cmdRoadMaker, 111));
        PBCmbCommands.Items.Add(new EvroTecCommands(Resource.cmdCreator, 112));
    }
    #endregion

    #region Actions
    /// <summary>
    /// Re-renders <c>PBCmbBoxActions</c> from the palette manager's active panels, dropping
    /// the parent palette (hosting this combo).
    /// Preserves the previously selected caption if still present.
    /// </summary>
    public void UpdateUIControl()
    {
        // The whole rebuild sits between Begin and End, so rebinding the `DataSource` does not
        // trigger `SelectPanelFromComboActions`.
        _updateUIMngr.BeginUpdateUI();
        try
        {

            // Cattura l'etichetta precedentemente selezionata per ripristinarla alla fine
            string? prevKey = null;
            // The bound list holds plain caption strings, so `SelectedItem` is the caption. It is
            // turned into the panel name before the map is cleared. Captions can change with the
            // language but names do not: if "Strade" mapped to "road maker", the new caption for
            // "road maker" is reselected later.
            if (PBCmbBoxActions.SelectedItem is string prevCaption)
            {
                _keyByCaption.TryGetValue(prevCaption, out prevKey);
            }

            // Ricostruisci la mappa dal manager
            _keyByCaption.Clear();

            // When there is no manager, the combo is emptied and the map stays cleared, so
            // clicking the label then finds nothing to activate.
            var mgr = BimBootstrapper.PaletteManager;
            if (mgr == null)
            {
                PBCmbBoxActions.DataSource = null;
                return;
            }

            var captions = new List<string>();
            foreach (var (name, title) in mgr.GetActivePanelInfo())
            {
                // When `ParentPaletteName` is empty, no panel is skipped.
                if (!string.IsNullOrEmpty(ParentPaletteName)
                    && string.Equals(name, ParentPaletteName, StringComparison.OrdinalIgnoreCase))
                    continue; // non mostrare il panel in cui risiede questo combo

                // The map uses a case-insensitive comparer. Two panels titled "Layers" and
                // "LAYERS" therefore share one entry holding the last name, yet both captions are
                // listed, and picking either activates that last panel.
                _keyByCaption[title] = name;
                captions.Add(title);
            }

            // Collega il ComboBox alla lista delle etichette
            PBCmbBoxActions.DataSource = new BindingSource(captions, null);

            // Ripristina la voce precedentemente selezionata, se ancora presente
            if (prevKey != null)
            {
                // This is a reverse lookup by panel name. When nothing matches, `FirstOrDefault`
                // returns a default pair whose `Key` is null, which the next check relies on.
                var found = _keyByCaption.FirstOrDefault(kv =>
                    string.Equals(kv.Value, prevKey, StringComparison.OrdinalIgnoreCase)).Key;
                if (found != null)
                    PBCmbBoxActions.SelectedItem = found;
            }
        }
        finally
        {
            // Closed in `finally`, so the early return taken when the manager is null still ends
            // the update.
            _updateUIMngr.EndUpdateUI();
        }
    }
    #endregion
    #endregion

    #region Localization
    /// <summary>
    /// The label is refreshed first, then the commands, then the panel list, which re-reads its
    /// captions from the manager.
    /// </summary>
    public void RefreshLocalization()
    {
        lblActions.Text = ResCtrls.strActions;
        InitCommands();
        UpdateUIControl();
    }
    #endregion
    #region MouseClick Bimodale
    /// <summary>
    /// Resolves the selected caption to its panel name through `_keyByCaption` and activates that
    /// panel. With no selection, `Convert.ToString(null)` gives an empty string and the method
    /// returns. Any exception from activation is swallowed.
    /// </summary>
    private void SelectPanelFromComboActions()
    {
        var mgr = BimBootstrapper.PaletteManager;
        if (mgr == null) return;
        try
        {
            // La combo binda una lista di stringhe (caption): SelectedItem e' quella, non lo Tag.
            string caption = Convert.ToString(PBCmbBoxActions.SelectedItem) ?? string.Empty;
            if (string.IsNullOrEmpty(caption)) return;
            if (_keyByCaption.TryGetValue(caption, out var key))
            {
                mgr.ActivateByKey(key);
            }
        }
        catch (Exception)
        {
            // Intenzionalmente vuoto
        }
    }

    /// <summary>
    /// Clicking the label re-activates the panel already selected. Choosing the same item again
    /// would not raise `SelectedIndexChanged`.
    /// </summary>
    private void lblActions_Click_1(object sender, EventArgs e)
    {
        SelectPanelFromComboActions();
    }
    private void PBCmbBoxActions_SelectedIndexChanged_1(object sender, EventArgs e)
    {
        // This is the guard that makes the rebuild in `UpdateUIControl` silent.
        if (_updateUIMngr.isUpdatingUI()) return;


        // reagisci solo a cambiamento effettivo dell’utente
        SelectPanelFromComboActions();
    }

    /// <summary>
    /// Routes a downloaded catalog file by extension:
    /// files other than <c>.dwg</c> are shown in Explorer;
    /// 2D blocks are imported into the source document.
    /// </summary>
    private static void OnCatalogFileDownloaded(object sender, ProCatalogDownloadCompletedEventArgs e)
    {
        // Being static, this runs once per download for the shared catalog, whatever control
        // instance exists. A download with no source document is ignored.
        var doc = e.SourceDocument;
        if (doc == null) return;

        // Not a drawing: open the containing folder with the file highlighted.
        if (!string.Equals(Path.GetExtension(e.FileName), ".dwg", StringComparison.OrdinalIgnoreCase))
        {
            // The path is wrapped in quotes so that a path with spaces stays one argument.
            // `C:\Dl\a b.pdf` becomes `/select,"C:\Dl\a b.pdf"`.
            Process.Start(new ProcessStartInfo
            {
                FileName = "explorer.exe",
                Arguments = "/select,\"" + e.FullPath + "\"",
                UseShellExecute = true
            });
            return;
        }

        // Only 2D blocks are imported.
        if (AnParserBlockMngr.GetBLOCK_TYPE(e.FileName) != BLOCK_TYPE._2D_BLOCK)
            return;

        // Any exception from the import is folded into `false`, so the failure is written to the
        // command line instead of escaping the event.
        using (doc.LockDocument())
        {
            bool imported;
            try { imported = Import2DBlock(doc, e.FullPath); }
            catch (System.Exception) { imported = false; }
            if (!imported)
            {
                doc.Editor.WriteMessage("\n  ⚠ EvroTec Catalog import failure: " + e.FullPath);
            }
        }
    }

    /// <summary>
    /// Probes whether the EvroTec catalog endpoint is reachable.
    /// Only a successful HTTP response counts as available; transport, timeout and DNS
    /// failures return the reason to show to the user.
    /// </summary>
    private static readonly HttpClient _connectivityHttpClient =
        new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

    /// <summary>
    /// `reason` is null only when the endpoint answers with a success code. Every failure path
    /// returns a message in Italian for the command line.
    /// </summary>
    public static async Task<(bool available, string? reason)> CheckCatalogAvailabilityAsync()
    {
        // Fail fast when no network interface is up.
        if (!NetworkInterface.GetIsNetworkAvailable())
            return (false, "Nessuna connessione di rete disponibile.");

        try
        {
            // First cheap attempt: HEAD, headers only.
            using var headRequest = new HttpRequestMessage(HttpMethod.Head, CatalogHealthCheckUrl);
            // The shared client has a 5-second timeout per request. If HEAD fails with a
            // non-success code and GET then hangs, the probe can take about 10 seconds before the
            // timeout surfaces as `TaskCanceledException`.
            using var headResponse = await _connectivityHttpClient.SendAsync(headRequest);
            if (headResponse.IsSuccessStatusCode)
                return (true, null);

            // HEAD can be disabled: retry with GET, reading headers only,
            // and accept only a success status code.
            using var getRequest = new HttpRequestMessage(HttpMethod.Get, CatalogHealthCheckUrl);
            // `ResponseHeadersRead` completes once headers arrive, without buffering the page
            // body. Disposing the response releases the connection.
            using var getResponse = await _connectivityHttpClient.SendAsync(
                getRequest, HttpCompletionOption.ResponseHeadersRead);
            // For example, a 404 gives "codice 404 (NotFound)": the numeric cast followed by the
            // enum name.
            return getResponse.IsSuccessStatusCode
                ? (true, null)
                : (false, $"Il server ha risposto con codice {(int)getResponse.StatusCode} ({getResponse.StatusCode}).");
        }
        catch (TaskCanceledException)
        {
            // The client's timeout shows up as a cancellation rather than an
            // `HttpRequestException`, so it gets its own message.
            return (false, "Il catalogo non ha risposto entro il timeout (5s).");
        }
        catch (HttpRequestException ex)
        {
            return (false, "Impossibile raggiungere il catalogo: " + ex.Message);
        }
    }

    /// <summary>
    /// Checks catalog endpoint reachability and opens the EvroTec Catalog palette,
    /// or warns the user with a short reason if the network probe fails.
    /// </summary>
    private static async Task OpenCatalogIfAvailableAsync()
    {
        // The editor is looked up after the await, so messages go to whichever document is active
        // then. With no active document, the messages are silently skipped.
        var (available, reason) = await CheckCatalogAvailabilityAsync();
        var editor = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument?.Editor;
        if (!available)
        {
            editor?.WriteMessage("\n  ⚠ EvroTec Catalog non disponibile: " + reason);
            return;
        }
        try { new ProCatalogCommands().CmdShowCatalog(); }
        catch (System.Exception ex) { editor?.WriteMessage("\n  ⚠ EvroTec Catalog failure: " + ex.Message); }
    }

    /// <summary>
    /// Each tag selects one independent `if` block. The document lock from the `using` declaration
    /// lasts until the method returns, including across the await in the share branch.
    /// </summary>
    private async void PBCmbCommands_SelectedIndexChanged(object? sender, EventArgs e)
    {
        if (_updateUIMngr.isUpdatingUI()) return;

        // With no active document, no command runs.
        Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
        if (doc == null) return;
        Editor ed = doc.Editor;

        // Operazioni CAD protette da lock documento
        if (PBCmbCommands.SelectedItem != null)
        {
            using DocumentLock docLock = doc.LockDocument();

            AnpPromptMng.GoFocus();
            var selectedItem = (EvroTecCommands)PBCmbCommands.SelectedItem;
            // The cast relies on every item coming from `AddCommandItems`, where each tag is an
            // int.
            int tag = (int)selectedItem.Tag;

            // The task is discarded, so the handler continues without waiting. Failures in
            // `CmdShowCatalog` are caught and reported inside `OpenCatalogIfAvailableAsync`.
            if (tag == 100)
            {
                // EvrotecCatalog: verifica la raggiungibilita' prima di aprire il catalogo.
                _ = OpenCatalogIfAvailableAsync();
            }
            if (tag == 101)
            {
                try { new EvroTec.Safety.SafetyPanelCommands().BimSafetyShow(); }
                catch (System.Exception ex) { ed.WriteMessage("\n  ⚠ SAFETY_PANEL failure: " + ex.Message); }
            }
            if (tag == 102) // RAIL
            {
                try { EvroTec.Core.BIM.Commands.RailTagCommand.RailTagEx(doc); }
                catch (System.Exception ex) { ed.WriteMessage("\n  ⚠ RAIL_3D failure: " + ex.Message); }
            }
            if (tag == 103)  // VAULT
            {
              try   { new EvroTec.Core.BIM.Commands.VaultCommand().Vault3D(); }
               catch (System.Exception ex) { ed.WriteMessage("\n  ⚠ VAULT_3D failure: " + ex.Message); } 
            }

            if (tag == 104) // IFC EXPORT
            {
                try { new MelteRex.Core.BIM.Export.IfcExportCommand().Execute(); }
                catch (Exception ex) { ed.WriteMessage("\n  ⚠ BIM_IFC_EXPORT failure: " + ex.Message); }
            }
            if (tag == 105) // COMPUTO
            {
                try { new EvroTec.Compute.ComputeCommands().ExecuteShow(doc); }
                catch (Exception ex) { ed.WriteMessage("\n  ⚠ COMPUTO_SHOW failure: " + ex.Message); }
            }

            // Publishing is awaited with the wait cursor shown. The inner `finally` restores the
            // cursor whether the publish succeeds or throws.
            if (tag == 106)
            {
                try
                {
                    var uri = new UrlLocalContext();
                    try
                    {
                        ShowWaitCursor(true);
                        var serverGlbFile = await AnpExport.PublishGLB(uri);
                        if (!string.IsNullOrEmpty(serverGlbFile))
                        {
                            // Only a non-empty result is copied, announced, and then opened
                            // through the shell, which hands it to its default handler.
                            Clipboard.SetText(serverGlbFile);
                            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage($"\n{Resource.msgClipboardCopy}");
                            Process.Start(new ProcessStartInfo
                            {
                                FileName = serverGlbFile,
                                UseShellExecute = true
                            });
                        }
                    }
                    catch (System.Exception ex) { ed.WriteMessage("\n  ⚠ Share failure: " + ex.Message); }
                    finally
                    {
                        // Always restore the cursor.
                        ShowWaitCursor(false);
                    }
                }
                catch (System.Exception ex) { ed.WriteMessage("\n  ⚠ Share failure: " + ex.Message); }

            }
            if (tag == 107) // PLOT
            {
                try { new EvroTec.Core.BIM.Commands.BimPlotCommand().Plot(); }
                catch (System.Exception ex) { ed.WriteMessage("\n  ⚠ Plot failure: " + ex.Message); }
            }
            if (tag == 108) // Smart Block API
            {
                try { new ExtractVoidEntitiesCommand().ExtractVoidEntitiesCmd(); }
                catch (System.Exception ex) { ed.WriteMessage("\n  ⚠ ExtractVoidEntitiesCmd failure: " + ex.Message); }
            }
            if (tag == 109) // PRODOC
            {
                try { GalleRelService.ShowDocs("https://prodoc.vendor.example/", true); }
                catch (System.Exception ex) { ed.WriteMessage("\n  ⚠ ExtractVoidEntitiesCmd failure: " + ex.Message); }
            }
            if (tag == 110) // LAYER EXTRUDE
            {
                try { new EvroTec.Core.BIM.Commands.LayerExtrudeCommand().LayerExtrude(); }
                catch (System.Exception ex) { ed.WriteMessage("\n  ⚠ LayerExtrude failure: " + ex.Message); }
            }
            // The pattern match checks that `Tag` is an int before comparing it, so an item with
            // another tag type is skipped instead of failing a cast.
            if (PBCmbCommands.SelectedItem is EvroTecCommands roadMakerSelected
                && roadMakerSelected.Tag is int roadMakerTag
                && roadMakerTag == 111)
            {
                try
                {
                    // If there is no palette manager, the null-conditional call does nothing and
                    // no message is written.
                    BimBootstrapper.PaletteManager?.ActivateByKey("road maker");
                }
                catch (System.Exception ex)
                {
                    Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument?.Editor.WriteMessage(
                        "\n  ⚠ RoadMaker failure: " + ex.Message);
                }
            }
            if (PBCmbCommands.SelectedItem is EvroTecCommands creatorSelected
                && creatorSelected.Tag is int creatorTag
                && creatorTag == 112)
            {
                try
                {
                    BimBootstrapper.PaletteManager?.ActivateByKey("creator");
                }
                catch (System.Exception ex)
                {
                    Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument?.Editor.WriteMessage(
                        "\n  ⚠ Creator failure: " + ex.Message);
                }
            }
        }
    }

    /// <summary>
    /// This replays the handler for the current selection. The handler reads neither `sender` nor
    /// `e`, so passing nulls is harmless, and the update guard still applies.
    /// </summary>
    private void lblCommand_Click(object sender, EventArgs e)
    {
        // reuse existing handler logic
        PBCmbCommands_SelectedIndexChanged(null, null);
    }


/// <summary>
/// Inserisce un catalogo di blocchi da file .dwg.
/// Solo blocchi 2D	Filtra tutto il resto
/// Usa WblockCloneObjects del database letto dal file, verso doc.Database.
/// </summary>
    public static bool Import2DBlock(Document doc, string path)
    {

        // 0. Solo file .dwg
        if (!string.Equals(Path.GetExtension(path).Trim(), ".DWG", StringComparison.OrdinalIgnoreCase))
            return false;

        // 1. Filtra solo blocchi 2D
        var idsTo2DImport = new ObjectIdCollection();
        // The database is built without a default drawing and without a document, so it serves
        // only as a read source for the cloning below. It is disposed when this block ends.
        using (var db = new Database(false, true))
        {
            // `FileShare.Read` lets others keep reading the file. `true` allows code-page
            // conversion, and the password is empty.
            db.ReadDwgFile(path, FileShare.Read, true, "");
            using (var fileTrans = db.TransactionManager.StartTransaction())
            {
                var fileBt = (BlockTable)fileTrans.GetObject(db.BlockTableId, OpenMode.ForRead);
                foreach (ObjectId blockId in fileBt)
                {
                    var btr = (BlockTableRecord)fileTrans.GetObject(blockId, OpenMode.ForRead);
                    // This keeps every named block definition. Layouts such as model and paper
                    // space, anonymous blocks, and any name starting with `*` are skipped.
                    if (btr.IsLayout || btr.IsAnonymous || btr.Name.StartsWith("*")) continue;
                    idsTo2DImport.Add(blockId);
                }
                // The transaction only read objects, and committing it ends it normally.
                fileTrans.Commit();
            }
            // A drawing with no eligible blocks counts as success. Nothing is cloned and the
            // blocks palette is not opened.
            if (idsTo2DImport.Count == 0) return true;
            // 2. Usa IdMapping per clonare in target.database
            using (doc.LockDocument())
            {
                var targetDb = doc.Database;
                // Receives the source-to-target id pairs produced by the clone.
                var map = new IdMapping();
                // Definitions are cloned into the target block table. `Replace` overwrites any
                // existing definition with the same name, and `false` lets id translation finish
                // inside this call.
                db.WblockCloneObjects(
                    idsTo2DImport,
                    targetDb.BlockTableId,
                    map,
                    DuplicateRecordCloning.Replace,
                    false
                );
            }
        }

        // 3. Mostra la palette Blocchi
        Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.ExecuteInCommandContextAsync(
            async (object obj) =>
            {
                // `Editor.Command` is issued through `ExecuteInCommandContextAsync`. The returned
                // task is not awaited, so this method returns true before the palette opens, and a
                // palette failure only produces a message.
                try { doc.Editor.Command("_.BLOCKSPALETTE"); }
                catch (System.Exception ex)
                {
                    doc.Editor.WriteMessage($"\n  ⚠ Apertura palette Blocchi fallita: {ex.Message}");
                }
                await System.Threading.Tasks.Task.CompletedTask;
            }, null);

        return true;
    }


    #endregion

    private IContainer components;
    private ComboBox PBCmbCommands;
    private Label lblCommand;
    private Label lblActions;
    private ComboBox PBCmbBoxActions;

    /// <summary>
    /// Disposes the designer container, then lets the base class dispose the child controls.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null) components.Dispose();
        base.Dispose(disposing);
    }

    /// <summary>
    /// Resources are applied before the other properties, and the selection and click handlers are
    /// wired here. That is why every later item change passes through the update guard.
    /// </summary>
    private void InitializeComponent()
    {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PBUCActions));
            PBCmbCommands = new ComboBox();
            lblCommand = new Label();
            lblActions = new Label();
            PBCmbBoxActions = new ComboBox();
            SuspendLayout();
            // 
            // PBCmbCommands
            // 
            resources.ApplyResources(PBCmbCommands, "PBCmbCommands");
            PBCmbCommands.DropDownStyle = ComboBoxStyle.DropDownList;
            PBCmbCommands.FormattingEnabled = true;
            PBCmbCommands.Name = "PBCmbCommands";
            PBCmbCommands.SelectedIndexChanged += PBCmbCommands_SelectedIndexChanged;
            // 
            // lblCommand
            // 
            resources.ApplyResources(lblCommand, "lblCommand");
            lblCommand.Cursor = Cursors.Hand;
            lblCommand.ForeColor = Color.SteelBlue;
            lblCommand.Name = "lblCommand";
            lblCommand.Click += lblCommand_Click;
            // 
            // lblActions
            // 
            resources.ApplyResources(lblActions, "lblActions");
            lblActions.Cursor = Cursors.Hand;
            lblActions.ForeColor = Color.SteelBlue;
            lblActions.Name = "lblActions";
            lblActions.Click += lblActions_Click_1;
            // 
            // PBCmbBoxActions
            // 
            resources.ApplyResources(PBCmbBoxActions, "PBCmbBoxActions");
            PBCmbBoxActions.DropDownStyle = ComboBoxStyle.DropDownList;
            PBCmbBoxActions.FormattingEnabled = true;
            PBCmbBoxActions.Name = "PBCmbBoxActions";
            PBCmbBoxActions.SelectedIndexChanged += PBCmbBoxActions_SelectedIndexChanged_1;
            // 
            // PBUCActions
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(PBCmbCommands);
            Controls.Add(lblCommand);
            Controls.Add(lblActions);
            Controls.Add(PBCmbBoxActions);
            Name = "PBUCActions";
            ResumeLayout(false);
    }
}
/// <summary>
/// Because the combo has no `DisplayMember`, it shows each item through `ToString`, which returns
/// `Testo`. `Tag` carries the integer that the selection handler dispatches on.
/// </summary>
public class EvroTecCommands
{
    public string Testo { get; set; }
    public object Tag { get; set; }

    public EvroTecCommands(string testo, object tag)
    {
        Testo = testo;
        Tag = tag;
    }

    public override string ToString()
    {
        return Testo;
    }
}
}
