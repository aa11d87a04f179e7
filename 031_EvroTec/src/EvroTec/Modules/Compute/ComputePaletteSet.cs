/*
 * Keeps one AutoCAD palette for the compute view, built on the first Show and reused afterwards.
 * The palette's control raises four requests. Regen runs extraction, price-list loading,
 * reconciliation and orchestration on the active document, then binds the result back into the
 * control. Assign and export are queued as AutoCAD commands, and a unit-price edit is written into
 * the entity's extension dictionary. Whenever a document is activated, module caches are
 * invalidated and the control is cleared, while Dispose unhooks every handler and resets the
 * singleton.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Windows;
using EvroTec.Compute;
using EvroTec.Modules.Compute.UI;

namespace EvroTec.Modules.Compute;

/// <summary>
/// Gestisce il PaletteSet EvroTec – Computo come singleton. Crea il palette al
/// primo Show e lo mantiene disponibile per tutta la sessione.
/// </summary>
public sealed class ComputePaletteSet : IDisposable
{
    /// <summary>
    /// Shared instance; Dispose sets it back to null, so the next Instance access builds a fresh
    /// object.
    /// </summary>
    private static ComputePaletteSet _instance;
    /// <summary>
    /// Null until the first Show; it and _control are created together in EnsureCreated, so Hide,
    /// Bind, HasData and IsVisible treat null as "not shown yet".
    /// </summary>
    private PaletteSet _paletteSet;
    private ComputeControl _control;
    private bool _disposed;

    /// <summary>
    /// Fixed identifier passed to the PaletteSet constructor; AutoCAD uses a palette set's GUID to
    /// remember its layout and docking between sessions.
    /// </summary>
    private static readonly Guid PaletteGuid =
        new Guid("A3F2C1B0-5E4D-4A8F-9C7B-2D1E0F3A6B5C");

    /// <summary>
    /// Built on first access through ??= and again after Dispose has cleared _instance.
    /// </summary>
    public static ComputePaletteSet Instance => _instance ??= new ComputePaletteSet();

    private ComputePaletteSet() { }

    // ───────────── pubblico

    public void Show()
    {
        // Only the first call creates anything; later calls just make the existing palette visible
        // again.
        EnsureCreated();
        _paletteSet.Visible = true;
    }

    public void Hide()
    {
        // Before the first Show there is no palette, so hiding does nothing.
        if (_paletteSet != null)
            _paletteSet.Visible = false;
    }

    /// <summary>True se il palette ha dati da visualizzare.</summary>
    public bool HasData => _control?.HasData ?? false;

    /// <summary>True se il palette è visibile (attivo).</summary>
    public bool IsVisible => _paletteSet?.Visible ?? false;

    /// <summary>
    /// Popola il palette (deve essere chiamato sul main thread di AutoCAD).
    /// </summary>
    public void Bind(OrchestratorResult result)
    {
        // Before the palette has been shown there is no control, so the result is dropped and
        // HasData stays false even after a successful regen.
        if (_control == null) return;

        // From a non-UI thread the bind is marshalled onto the control's thread with a synchronous
        // Invoke.
        if (_control.InvokeRequired)
            _control.Invoke(() => _control.Bind(result));
        else
            _control.Bind(result);
    }

    // ───────────── interno

    private void EnsureCreated()
    {
        // Returning early keeps the event handlers and the DocumentActivated subscription from
        // being attached more than once.
        if (_paletteSet != null) return;

        _paletteSet = new PaletteSet("EvroTec – Computo", PaletteGuid)
        {
            Style = PaletteSetStyles.ShowAutoHideButton |
                    PaletteSetStyles.Snappable,
            MinimumSize = new Size(420, 300),
            Size = new Size(620, 500),
            Dock = DockSides.Right
        };

        _control = new ComputeControl
        {
            MinimumSize = new Size(200, 200)
        };

        // Wire eventi
        _control.RegenRequested += OnRegenRequested;
        _control.AssignRequested += OnAssignRequested;
        _control.ExportRequested += OnExportRequested;
        _control.UnitPriceChanged += OnUnitPriceChanged;

        _paletteSet.Add("Computo", _control);
        // Selects the first and only tab, the one just added.
        _paletteSet.Activate(0);

        // Pulizia al cambio progetto: se cambi documento col palette già aperto,
        // senza questo hook restavano in memoria i dati del precedente e un
        // ExportQxml successivo scriveva il computo del progetto sbagliato.
        Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager
            .DocumentActivated += OnDocumentActivated;
    }

    /// <summary>
    /// Evento attivazione documento: svuota il palette e invalida le cache
    /// che non sono indicizzate per documento (un cambio progetto col palette
    /// aperto non scatena il regen in automatico — era la causa di dati stantii).
    /// </summary>
    private void OnDocumentActivated(object sender, Autodesk.AutoCAD.ApplicationServices.DocumentCollectionEventArgs e)
    {
        // Runs on every activation, so data is cleared even when switching back to a document; a
        // new regen is needed to repopulate the palette.
        LayerMepMapper.Invalidate();
        VanoManager.Invalidate();
        WbsManager.Invalidate();
        ProjectManager.QuantityBindingManager.Invalidate();
        EvroTec.ProjectManager.TypologyManager.Invalidate();
        // The measurement-profile cache is invalidated per database, and only for the newly active
        // document when there is one.
        if (e.Document != null)
            MeasurementProfileManager.InvalidateProjectCache(e.Document.Database);
        _control?.ClearData();
    }

    private void OnRegenRequested(object sender, EventArgs e)
    {
        // Esegue la pipeline di regen sul documento attivo
        var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application
            .DocumentManager.MdiActiveDocument;
        // With no active document the request is ignored silently.
        if (doc is null) return;

        try
        {
            // The document lock is needed because the pipeline touches the database from a palette
            // event rather than from a command.
            using (doc.LockDocument())
            {
                ExecuteRegen(doc);
            }
        }
        catch (System.Exception ex)
        {
            // Only errors that escape ExecuteRegen reach this box; most step failures are caught
            // inside it and only echoed to the command line.
            ShowError("Errore durante COMPUTO_REGEN:\n" + ex.Message);
        }
    }

    private void OnAssignRequested(object sender, AssignRequestedEventArgs e)
    {
        var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application
            .DocumentManager.MdiActiveDocument;
        if (doc is null) return;

        // The command runs later in command context; the trailing newline submits it, the document
        // is activated and the text is not echoed.
        doc.SendStringToExecute("COMPUTO_ASSIGN\n", true, false, false);
    }

    private void OnExportRequested(object sender, EventArgs e)
    {
        var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application
            .DocumentManager.MdiActiveDocument;
        if (doc is null) return;

        doc.SendStringToExecute("COMPUTO_EXPORT_QXML\n", true, false, false);
    }

    private void OnUnitPriceChanged(object sender, UnitPriceChangedEventArgs e)
    {
        var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application
            .DocumentManager.MdiActiveDocument;
        if (doc is null) return;

        // Scrivi override via AutoCAD API
        try
        {
            // The price is written in its own transaction under a document lock; any failure,
            // including a bad handle string, goes only to debug output, so the user sees nothing.
            using (doc.LockDocument())
            {
                using var tr = doc.Database.TransactionManager.StartTransaction();
                WriteUnitPriceOverride(doc.Database, tr, e.Handle, e.NewPrice);
                tr.Commit();
            }
        }
        catch (System.Exception ex)
        {
            // Log di debug
            System.Diagnostics.Debug.WriteLine($"Override write failed: {ex.Message}");
        }
    }


    /// <summary>
    /// Steps run in a fixed order, each in its own try block. Failures in extraction,
    /// reconciliation or orchestration stop the run because later steps use their output, while
    /// price-list or bind failures are only reported. OnRegenRequested calls this under a document
    /// lock.
    /// </summary>
    public void ExecuteRegen(Autodesk.AutoCAD.ApplicationServices.Document doc)
    {
        var db  = doc.Database;
        var ed  = doc.Editor;

        ed.WriteMessage("\n[REGEN] Avvio pipeline...");

        // 0. Invalida le cache della sessione precedente: altrimenti
        // LayerMepMapper restituisce la mappa del documento precedente.
        LayerMepMapper.Invalidate();
        // QuantityBindingManager and TypologyManager are invalidated by OnDocumentActivated but
        // not here.
        VanoManager.Invalidate();
        WbsManager.Invalidate();
        MeasurementProfileManager.InvalidateProjectCache(db);

        // 1. Estrai quantità da AutoCAD
        ExtractionResult extraction;
        try
        {
            // EnsureLoaded scopre e popola i Vani dai piani; ResolveWalls
            // aggancia le pareti host.
            VanoManager.EnsureLoaded(db);
            VanoManager.ResolveWalls(db);
            extraction = BimQuantityExtractor.ExtractAll(db);
            ed.WriteMessage($"\n[REGEN] ExtractAll: {extraction.Items.Count} items, {extraction.Openings.Count} aperture");
            // Echoes at most five items; with 12 items the log shows five lines, then the
            // remaining count, 7.
            foreach (var item in extraction.Items.Take(5))
            {
                ed.WriteMessage($"\n         h={item.Handle} " +
                    $"type={item.ElementType} code={item.PrezziarioCode ?? "(nessuno)"} " +
                    $"qty={item.Quantity:N3} {item.UdM}");
            }
            if (extraction.Items.Count > 5)
                ed.WriteMessage($"\n         ... ({extraction.Items.Count - 5} altri)");
        }
        catch (System.Exception ex)
        {
            ed.WriteMessage("\n[REGEN] ERRORE ExtractAll: " + ex.Message);
            return;
        }

        // 2. Carica prezziario
        try
        {
            // The async loader is waited on synchronously; if it fails, a warning is printed and
            // the pipeline carries on.
            PrezziarioManager.EnsureLoadedAsync().GetAwaiter().GetResult();
            ed.WriteMessage("\n[REGEN] Prezziario: caricato");
        }
        catch (System.Exception ex)
        {
            ed.WriteMessage("\n[REGEN] ATTENZIONE prezziario: " + ex.Message);
        }

        // 3. Riconcilia
        ReconciliationOutput recon;
        try
        {
            recon = ReconciliationEngine.Reconcile(db, extraction.Items);
            ed.WriteMessage($"\n[REGEN] Reconcile: {recon.Results.Count} items, " +
                $"discrepanze={recon.DiscrepancyCount}");
        }
        catch (System.Exception ex)
        {
            ed.WriteMessage("\n[REGEN] ERRORE Reconcile: " + ex.Message);
            return;
        }

        // 4. Orchestratore
        OrchestratorResult result;
        try
        {
            result = ComputeOrchestrator.Build(db, recon, extraction);
            ed.WriteMessage($"\n[REGEN] Orchestrator: {result.Rows.Count} righe, " +
                $"totale={result.Summary.TotaleLavori:N2}");
        }
        catch (System.Exception ex)
        {
            ed.WriteMessage("\n[REGEN] ERRORE Orchestrator: " + ex.Message);
            return;
        }

        // 5. Bind UI
        try
        {
            Bind(result);
            ed.WriteMessage($"\n[REGEN] Bind UI completato. HasData={HasData}");
        }
        catch (System.Exception ex)
        {
            ed.WriteMessage("\n[REGEN] ERRORE Bind: " + ex.Message);
        }
    }

    private static void WriteUnitPriceOverride(
        Autodesk.AutoCAD.DatabaseServices.Database db,
        Autodesk.AutoCAD.DatabaseServices.Transaction tr,
        string handleHex,
        decimal price)
    {
        // The handle text is parsed as base 16 into a 64-bit value, so "1A3" gives 419; non-hex
        // text throws here.
        var h = new Autodesk.AutoCAD.DatabaseServices.Handle(System.Convert.ToInt64(handleHex, 16));
        // Handles that no longer resolve in this database are skipped without error.
        if (!db.TryGetObjectId(h, out var id)) return;
        var obj = tr.GetObject(id, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite);
        if (obj == null) return;

        // Makes sure the object has an extension dictionary before ExtensionDictionary is read on
        // the next line.
        obj.CreateExtensionDictionary();
        var xdict = (Autodesk.AutoCAD.DatabaseServices.DBDictionary)tr.GetObject(
            obj.ExtensionDictionary, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite);

        // Group code 1 carries the tag string and group code 40 the price, converted from decimal
        // to double.
        var rb = new Autodesk.AutoCAD.DatabaseServices.ResultBuffer(
            new Autodesk.AutoCAD.DatabaseServices.TypedValue(1, "UNIT_PRICE_OVERRIDE"),
            new Autodesk.AutoCAD.DatabaseServices.TypedValue(40, (double)price));

        // An existing COMPUTE_OVERRIDE xrecord has its whole Data replaced, so only the latest
        // price survives. Otherwise a new xrecord is added and registered with the transaction.
        if (xdict.Contains("COMPUTE_OVERRIDE"))
        {
            var xr = (Autodesk.AutoCAD.DatabaseServices.Xrecord)tr.GetObject(
                xdict["COMPUTE_OVERRIDE"], Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite);
            xr.Data = rb;
        }
        else
        {
            var xr = new Autodesk.AutoCAD.DatabaseServices.Xrecord { Data = rb };
            xdict.SetAt("COMPUTE_OVERRIDE", xr);
            tr.AddNewlyCreatedDBObject(xr, true);
        }
    }

    private static void ShowError(string message)
    {
        MessageBox.Show(message, "EvroTec – Computo",
            MessageBoxButtons.OK, MessageBoxIcon.Warning);
    }

    // ───────────── IDisposable

    public void Dispose()
    {
        // The flag makes repeated calls return at once, so handlers are not unsubscribed twice.
        if (_disposed) return;
        _disposed = true;

        if (_control != null)
        {
            _control.RegenRequested -= OnRegenRequested;
            _control.AssignRequested -= OnAssignRequested;
            _control.ExportRequested -= OnExportRequested;
            _control.UnitPriceChanged -= OnUnitPriceChanged;
            _control = null;
        }

        Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager
            .DocumentActivated -= OnDocumentActivated;

        // Once _instance is cleared, the next Instance access and Show build a new object and a
        // new palette.
        _paletteSet = null;
        _instance = null;
    }
}
