/*
 * Keeps one static QxmlPrezziarioService for the AutoCAD plugin. Initialize creates it, loads
 * either the given file or the newest .qxml from the default folders, and registers it with
 * PrezziarioIntegration. Terminate unregisters it and clears the reference. The PREZZIARIO_LOAD
 * command loads a file chosen in a dialog, creating and registering the service if it is missing,
 * and stores the path in the drawing. PREZZIARIO_INFO prints a summary, and init errors are
 * swallowed so the plugin still loads.
 */
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace EvroTec.Modules.Compute.Integration;

/// <summary>
/// Inizializzatore del plugin prezziario qxml.
/// Carica automaticamente il prezziario attivo da:
///   1. %AppData%\EvroTec\Prezziari\  (percorso utente)
///   2. Cartella installazione modulo (percorso di default fornito col modulo)
/// 
/// Comandi di utilità:
///   PREZZIARIO_LOAD  → carica un file .qxml manuale via dialogo
///   PREZZIARIO_INFO  → mostra info sul prezziario attivo
/// </summary>
public class QxmlPrezziarioInit
{
    /// <summary>
    /// Shared by Initialize, Terminate and both commands. It is null before Initialize, after
    /// Terminate, or when construction failed.
    /// </summary>
    private static QxmlPrezziarioService? _service;

    /// <summary>Servizio prezziario attivo. Esposto per registrazione esterna.</summary>
    public static QxmlPrezziarioService? Service => _service;

    // -----------------------------------------------------------------------
    // Ciclo di vita
    // -----------------------------------------------------------------------

    public static void Initialize(string? qxmlFilePath = null)
    {
        try
        {
            // Each call builds a new service and replaces the previous reference.
            _service = new QxmlPrezziarioService();

            // A path that is given but missing on disk falls through to the default folder search.
            if (!string.IsNullOrEmpty(qxmlFilePath) && File.Exists(qxmlFilePath))
            {
                // If loading fails, the service is still registered below, just without a loaded
                // price list.
                try { _service.LoadFile(qxmlFilePath); }
                catch (System.Exception) { /* PREZZIARIO_LOAD permette il caricamento manuale */ }
            }
            else
                TryLoadFromDefaultPath();

            // Registration happens even when no file was loaded, so PREZZIARIO_LOAD can fill the
            // service later.
            PrezziarioIntegration.Register(_service);
        }
        catch (System.Exception)
        {
            // Non bloccare il caricamento della DLL per un errore di init.
            // PREZZIARIO_LOAD permette il caricamento manuale post-avvio.
        }
    }

    /// <summary>
    /// After this, PREZZIARIO_INFO reports nothing loaded, and PREZZIARIO_LOAD creates and
    /// registers a fresh service.
    /// </summary>
    public static void Terminate()
    {
        try
        {
            PrezziarioIntegration.Unregister();
            // _service non è Disposable — solo rilascio del riferimento
            _service = null;
        }
        catch (System.Exception)
        {
        }
    }

    // -----------------------------------------------------------------------
    // Comandi AutoCAD
    // -----------------------------------------------------------------------

    [CommandMethod("PREZZIARIO_LOAD")]
    public void CmdPrezziarioLoad()
    {
        var doc = Application.DocumentManager.MdiActiveDocument;
        // Without an active document there is no Editor to write to, so the command exits
        // silently.
        if (doc is null) return;
        var ed = doc.Editor;

        try
        {
            // The using declaration disposes the dialog when the method ends.
            using var dlg = new System.Windows.Forms.OpenFileDialog
            {
                Title            = "Seleziona file prezziario (.qxml)",
                Filter           = "Prezziario DEI (*.qxml)|*.qxml|Tutti i file|*.*",
                Multiselect      = false,
            };

            // The drawing's folder is set as the starting directory only when a price list is
            // already loaded. Otherwise the dialog uses its default.
            if (_service?.IsLoaded == true)
                dlg.InitialDirectory = Path.GetDirectoryName(
                    Application.DocumentManager.MdiActiveDocument?.Name ?? string.Empty);

            // Cancelling leaves the service and the drawing unchanged.
            if (dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;

            // The service is created on demand when Initialize never set it or Terminate cleared
            // it. It is registered before loading, the same order Initialize uses.
            if (_service == null)
            {
                _service = new QxmlPrezziarioService();
                PrezziarioIntegration.Register(_service);
            }

            // A load failure goes to the catch below and is only printed. The service stays
            // registered with whatever it held before.
            _service.LoadFile(dlg.FileName);

            // Salva il riferimento nel documento corrente.
            var currentDoc = Application.DocumentManager.MdiActiveDocument;
            // The pattern binds the Database to db, and the null check skips saving when there is
            // no active document or database.
            if (currentDoc?.Database is var db && db is not null)
                PrezziarioDocRef.Save(db, dlg.FileName);

            ed.WriteMessage(
                $"\nEvroTec Prezziario: caricato '{Path.GetFileName(dlg.FileName)}' " +
                $"– {_service.ActivePricelistName}\n");
        }
        catch (System.Exception ex)
        {
            // Only the message is shown. The exception goes no further.
            ed.WriteMessage($"\n[PREZZIARIO_LOAD] Errore: {ex.Message}\n");
        }
    }

    [CommandMethod("PREZZIARIO_INFO")]
    public static void CmdPrezziarioInfo()
    {
        var doc = Application.DocumentManager.MdiActiveDocument;
        if (doc is null) return;
        var ed = doc.Editor;

        // A missing service and an unloaded one give the same hint.
        if (_service is null || !_service.IsLoaded)
        {
            ed.WriteMessage("\nEvroTec: nessun prezziario caricato. Usare PREZZIARIO_LOAD.\n");
            return;
        }

        // The chapter count is the number of root nodes the service returns.
        var roots = _service.GetRoots();
        ed.WriteMessage(
            $"\n── Prezziario attivo ───────────────────\n" +
            $"   Nome:     {_service.ActivePricelistName}\n" +
            $"   Anno:     {_service.ActivePricelistYear}\n" +
            $"   Capitoli: {roots.Count}\n" +
            $"   Voci:     {_service.Search(string.Empty, int.MaxValue).Count}\n" +
            $"────────────────────────────────────────\n");
    }

    // -----------------------------------------------------------------------

    private static void TryLoadFromDefaultPath()
    {
        // The AppData folder comes first, then the plugin assembly's folder. The first folder
        // whose newest file loads wins.
        var candidates = new[]
        {
            Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                "EvroTec", "Prezziari"),
            Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? string.Empty
        };

        foreach (var folder in candidates)
        {
            if (!Directory.Exists(folder)) continue;
            // The search is not recursive. Only .qxml files directly in the folder are considered.
            var files = Directory.GetFiles(folder, "*.qxml");
            if (files.Length == 0) continue;

            // Usa il file qxml più recente (se multiple versioni presenti)
            var latest = files.OrderByDescending(f => File.GetLastWriteTime(f)).First();
            // Only the newest file in each folder is tried. On failure the loop moves to the next
            // folder, not to older files. The ! relies on Initialize having set _service before
            // calling this.
            try { _service!.LoadFile(latest); break; }
            catch (System.Exception) { /* prova il prossimo */ }
        }
    }
}
