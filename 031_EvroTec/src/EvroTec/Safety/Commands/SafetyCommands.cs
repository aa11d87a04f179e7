/*
 * Two AutoCAD commands scan the active drawing's database with BimSafetyExtractor and report the
 * safety profiles it finds. The diagnostic path writes only to the command line: scan counts, one
 * line per profile ordered from highest to lowest severity with its active risks, then any
 * warnings. The checklist path passes the same extraction results to ChecklistBuilder, named after
 * the drawing file. It then hands the checklist to RtfChecklistExporter and prints the file path
 * it returns. Each command method only resolves the active document, while the static Execute
 * methods take a Document so they can be called directly.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;

namespace EvroTec.Safety.Commands;

/// <summary>
/// Comandi AutoCAD per il modulo EvroTec.Safety.
/// </summary>
public sealed class SafetyCommands
{
    // =========================================================================
    // BIM_SAFETY_DIAG
    // Output rapido in finestra comandi — nessun file generato.
    // =========================================================================

    [CommandMethod("BIM_SAFETY_DIAG")]
    public void BimSafetyDiag()
    {
        var doc = Application.DocumentManager.MdiActiveDocument;
        // Without an active document the command ends silently, with no message.
        if (doc is null) return;
        ExecuteDiag(doc);
    }

    public static void ExecuteDiag(Document doc)
    {
        var ed  = doc.Editor;
        var db  = doc.Database;

        ed.WriteMessage("\n[SAFETY] Avvio diagnostica...");

        var extractor = new BimSafetyExtractor();
        var result    = extractor.ExtractAll(db, null);

        ed.WriteMessage(
            $"\n[SAFETY] Scansionate: {result.TotalEntitiesScanned}" +
            $"  |  Con BIM data: {result.EntitiesWithBimData}" +
            $"  |  Skippate: {result.EntitiesSkipped}");
        ed.WriteMessage($"\n[SAFETY] Profili calcolati: {result.Results.Count}\n");

        // Output in ordine di severità decrescente
        foreach (var r in result.Results.OrderByDescending(r => r.Severity))
        {
            // PadRight only pads and never truncates, so a four-character severity name gets four
            // trailing spaces, while names longer than the width push the following columns to the
            // right.
            string sev  = r.Severity.ToString().PadRight(8);
            string type = r.ElementTypeName.PadRight(10);
            string lv   = r.LevelName.PadRight(16);

            ed.WriteMessage($"\n  [{sev}] {type} {lv} {r.BimContextDescription}");

            // The risks line is written only for profiles with at least one active risk.
            if (r.ActiveRisks.Count > 0)
                ed.WriteMessage("\n           Rischi: " + string.Join(", ", r.ActiveRisks));
        }

        // The warning header is omitted entirely when there are no warnings.
        if (result.Warnings.Count > 0)
        {
            ed.WriteMessage("\n\n[SAFETY] Warning:");
            foreach (var w in result.Warnings)
                ed.WriteMessage("\n  ⚠ " + w);
        }

        ed.WriteMessage("\n[SAFETY] Diagnostica completata.\n");
    }

    // =========================================================================
    // BIM_SAFETY_CHECKLIST
    // Genera la checklist ed esporta il file RTF.
    // =========================================================================

    [CommandMethod("BIM_SAFETY_CHECKLIST")]
    public void BimSafetyChecklist()
    {
        var doc = Application.DocumentManager.MdiActiveDocument;
        // As with the diagnostic command, nothing happens when no document is active.
        if (doc is null) return;
        ExecuteChecklist(doc);
    }

    public static void ExecuteChecklist(Document doc)
    {
        var ed = doc.Editor;
        var db = doc.Database;

        try
        {
            ed.WriteMessage("\n[SAFETY] Generazione checklist...");

            var extractor = new BimSafetyExtractor();
            var extracted = extractor.ExtractAll(db, null);

            // With no results the command stops before building anything, so no RTF file is
            // created.
            if (extracted.Results.Count == 0)
            {
                ed.WriteMessage("\n[SAFETY] Nessuna entità EvroTec trovata nel modello.");
                ed.WriteMessage("\n         Verificare che il DWG contenga entità con BIM TAG.");
                return;
            }

            ed.WriteMessage(
                $"\n[SAFETY] {extracted.Results.Count} entità analizzate.");

            // Nome progetto: usa il nome del DWG senza estensione
            string projectName = Path.GetFileNameWithoutExtension(db.Filename);

            // Build checklist
            var builder   = new ChecklistBuilder();
            // projectName is the drawing file name without folder or extension, so
            // "C:\Progetti\Scuola.dwg" gives "Scuola".
            var checklist = builder.Build(extracted.Results, projectName);

            ed.WriteMessage(
                $"\n[SAFETY] {checklist.TotalItems} voci generate" +
                $"  |  {checklist.HighRiskItems} alto rischio" +
                $"  |  Severità complessiva: {checklist.OverallSeverity}");

            // Percorso di default: stessa cartella del DWG
            string defaultDir = Path.GetDirectoryName(db.Filename)
                                ?? Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

            // Export RTF
            var exporter  = new RtfChecklistExporter();
            // The output folder is the drawing's own folder, or My Documents when GetDirectoryName
            // returns null.
            string outputPath = exporter.Export(checklist, defaultDir, projectName);

            ed.WriteMessage($"\n[SAFETY] Checklist esportata:\n         {outputPath}");
        }
        catch (System.Exception ex)
        {
            // Any exception from extraction, building or export ends the command here, after
            // whatever progress lines were already printed, and only its message is shown.
            ed.WriteMessage("\n[SAFETY] Errore: " + ex.Message);
        }
    }
}
