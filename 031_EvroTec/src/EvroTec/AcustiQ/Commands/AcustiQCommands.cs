/*
 * Registers AutoCAD commands that run acoustic checks on the active drawing and help prepare its
 * data. The two solver commands share one path: lock the document, load vano records and resolve
 * their walls through VanoManager, build a catalog query service from a local database plus
 * optional companion databases, wrap it in an element data provider, build an input model, solve
 * it with a kernel, then write a text report to a file. Warning lists are created by each command,
 * filled by the provider and builder, and read back when the report is printed. The remaining
 * commands assign catalog structure ids to elements, select and zoom to elements by handle, and
 * print wall topology diagnostics. Handles are always typed or stored as hexadecimal text and
 * parsed with Convert.ToInt64(text, 16).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using EvroTec.AcustiQ.Catalog;
using EvroTec.AcustiQ.Host;
using EvroTec.AcustiQ.Kernel;
using EvroTec.Core.BIM.Model;
using EvroTec.Modules.Compute;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Exception = System.Exception;

namespace EvroTec.AcustiQ.Commands
{
    /// <summary>
    /// Holds only static members: AutoCAD command entry points plus helpers for catalog setup and
    /// report output, with no instance state shared between calls.
    /// </summary>
    public class AcustiQCommands
    {
        /// <summary>
        /// Computes the airborne-path results between vano pairs separated by walls and saves the
        /// full report to a file, printing only a summary line.
        /// </summary>
        [CommandMethod("ACUSTIQ_RUN", CommandFlags.Modal)]
        public static void CmdAcustiQRun()
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            // With no active document there is no editor to write to, so the command returns
            // silently.
            if (doc is null) return;
            var ed = doc.Editor;
            var db = doc.Database;
            try
            {
                // The lock covers the whole pipeline, report writing included, and is released
                // when the using block ends, including on the early return below.
                using (doc.LockDocument())
                {
                    // Collects catalog messages from the provider; the builder gets its own lists
                    // declared below.
                    var warnings = new List<string>();
                    // Despite its name, this list is passed to the builder as flankingDiagnostics
                    // and ends up in the per-joint flanking section of the report, not among the
                    // topology warnings.
                    var builderWarnings = new List<string>();

                    // Log prefixes each message with a newline and the command tag; ReportProgress
                    // formats pct with P0, so 0.25 prints as 25 percent followed by the phase
                    // text.
                    var host = new AcusticSolverHost
                    {
                        Log = (string msg) => ed.WriteMessage("\n[AcustiQ] " + msg),
                        ReportProgress = (double pct, string phase) =>
                            ed.WriteMessage($"\n[AcustiQ] {pct:P0} — {phase}"),
                    };

                    host.Log("Caricamento vani e risoluzione muri perimetrali...");
                    // Loads the vano records first and then resolves their walls; the same two
                    // calls in the same order open every command here that reads vano topology.
                    VanoManager.EnsureLoaded(db);
                    VanoManager.ResolveWalls(db);

                    // Builds the aggregated catalog from the local database plus any companion
                    // databases found next to the drawing; see BuildCatalogService.
                    var catalogService = BuildCatalogService(db, host);
                    // The resolver looks up each element's assembly through the BIM type bridge
                    // with the Wall element type, so only wall data reaches the airborne builder.
                    ElementDataProvider provider = CatalogBackedElementDataProvider.Create(
                        catalogService,
                        assemblyResolver: (handle, database) =>
                            BimTypeBridgeAssemblyResolver.Resolve(handle, database, BimElementType.Wall),
                        warnings: warnings);

                    // Receives the builder's topology warnings, which PrintReport lists under the
                    // topology heading.
                    var builderWarningsList = new List<string>();
                    AcusticInputModel input = AcusticInputModelBuilder.Build(
                        db, provider, host, builderWarningsList, flankingDiagnostics: builderWarnings);

                    // With no verification there is nothing to solve: the kernel is not created
                    // and no report file is written.
                    if (input.Verifications.Count == 0)
                    {
                        ed.WriteMessage("\n[AcustiQ] Nessuna verifica costruita: nessun muro classificato 'Separating' tra due vani. Verifica di aver registrato almeno due vani adiacenti con VANO_ADD.\n");
                        return;
                    }

                    // The kernel takes two resolver delegates, the first for Rw values and the
                    // second for Kij junction values, both taken from ExampleResolvers.
                    var kernel = new AcusticSolverKernel(
                        ExampleResolvers.MassLawRwResolver,
                        ExampleResolvers.MassRatioKijResolver
                    );

                    // Solve reports its progress and log lines through the same host, so they
                    // appear on the command line while it runs.
                    AcusticOutputModel output = kernel.Solve(input, host);

                    // Argument order matters: builderWarningsList fills the topology section and
                    // builderWarnings the flanking detail section.
                    PrintReport(ed, db, input, output, warnings, builderWarningsList, builderWarnings);
                }
            }
            catch (Exception ex)
            {
                // Any exception from loading, building, solving or writing the file ends the
                // command with one line; the using block has already released the lock.
                ed.WriteMessage("\n[ACUSTIQ_RUN] Errore: " + ex.Message + "\n");
            }
        }

        /// <summary>
        /// Same pipeline as ACUSTIQ_RUN for vertically adjacent vano pairs separated by a floor,
        /// with a per-element diagnostic pass before solving.
        /// </summary>
        [CommandMethod("ACUSTIQ_RUN_IMPACT", CommandFlags.Modal)]
        public static void CmdAcustiQRunImpact()
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            if (doc is null) return;
            var ed = doc.Editor;
            var db = doc.Database;
            try
            {
                using (doc.LockDocument())
                {
                    var warnings = new List<string>();
                    var builderWarnings = new List<string>();

                    // Messages carry a separate tag, so impact output can be told apart from
                    // airborne output on the command line.
                    var host = new AcusticSolverHost
                    {
                        Log = (string msg) => ed.WriteMessage("\n[AcustiQ-Calpestio] " + msg),
                        ReportProgress = (double pct, string phase) =>
                            ed.WriteMessage($"\n[AcustiQ-Calpestio] {pct:P0} — {phase}"),
                    };

                    host.Log("Caricamento vani e risoluzione muri perimetrali...");
                    VanoManager.EnsureLoaded(db);
                    VanoManager.ResolveWalls(db);

                    var catalogService = BuildCatalogService(db, host);
                    // The resolver passes the Floor element type here, so catalog lookups target
                    // floor assemblies.
                    ElementDataProvider provider = CatalogBackedElementDataProvider.Create(
                        catalogService,
                        assemblyResolver: (handle, database) =>
                            BimTypeBridgeAssemblyResolver.Resolve(handle, database, BimElementType.Floor),
                        warnings: warnings);

                    // The impact builder takes one warning list and no flanking diagnostics, which
                    // is why the impact report has no flanking section.
                    ImpactInputModel input = ImpactInputModelBuilder.Build(db, provider, host, builderWarnings);

                    // An empty set means no vertical adjacency with a modelled floor was found;
                    // the command stops before the kernel runs.
                    if (input.Verifications.Count == 0)
                    {
                        ed.WriteMessage("\n[AcustiQ-Calpestio] Nessuna verifica costruita: nessuna adiacenza verticale con un Floor modellato. Verifica LEVEL_SET e che i solai siano taggati (FLOOR_ADD).\n");
                        return;
                    }

                    // Diagnostica per ogni elemento analizzato: riferimento acustico
                    // del solaio (TypeGuid e Acustico.StructureId).
                    using (var tr = db.TransactionManager.StartOpenCloseTransaction())
                    {
                        // Logs, for each element in the input, the type Guid and structure id read
                        // through the acoustic property bridge; per-element try blocks keep one
                        // bad handle from stopping the others. The transaction only reads and is
                        // never committed; disposing it ends it.
                        foreach (var element in input.Elements)
                        {
                            try
                            {
                                // The handle text is parsed as hexadecimal, so "29C" becomes 668;
                                // text that is not hex throws and is caught below as an exception
                                // for this element only.
                                var handle = new Handle(Convert.ToInt64(element.Handle, 16));
                                if (!db.TryGetObjectId(handle, out var objectId))
                                {
                                    host.Log($"Diagnostica BimType [{element.Handle}]: ObjectId non risolvibile.");
                                    continue;
                                }

                                (Guid? typeGuid, string? structureId) = EvroTec.Core.BIM.Data.AcousticPropertyBridge.TryGetAcousticReference(tr, objectId, BimElementType.Floor);
                                // A missing type Guid or structure id prints as a placeholder word
                                // rather than an empty value.
                                host.Log($"Diagnostica BimType [{element.Handle}]: " +
                                    $"TypeGuid={typeGuid?.ToString() ?? "nessuno"}  " +
                                    $"Acustico.StructureId={structureId ?? "nessuno"}");
                            }
                            catch (Exception ex)
                            {
                                host.Log($"Diagnostica BimType [{element.Handle}]: ECCEZIONE {ex.Message}");
                            }
                        }
                    }

                    // The kernel gets one resolver for the direct Ln path and one for lateral
                    // paths, both from ExampleResolvers.
                    var kernel = new ImpactSolverKernel(
                        ExampleResolvers.DirectOnlyLnResolver,
                        ExampleResolvers.NeverResolvedImpactLateralResolver
                    );

                    ImpactOutputModel output = kernel.Solve(input, host);

                    PrintImpactReport(ed, db, output, warnings, builderWarnings);
                }
            }
            catch (Exception ex)
            {
                ed.WriteMessage("\n[ACUSTIQ_RUN_IMPACT] Errore: " + ex.Message + "\n");
            }
        }

        /// <summary>
        /// Builds the impact report in memory, writes it to a timestamped file and prints only a
        /// one-line summary with the file path.
        /// </summary>
        private static void PrintImpactReport(Editor ed, Database db, ImpactOutputModel output, List<string> providerWarnings, List<string> builderWarnings)
        {
            var sb = new StringBuilder();
            sb.AppendLine();
            sb.AppendLine("═══════════════════════════════════════════════════");
            sb.AppendLine("  ACUSTIQ_RUN_IMPACT — Risultati (solo percorso diretto)");
            sb.AppendLine("═══════════════════════════════════════════════════");
            // Counts fully resolved results: 5 results with 3 resolved print as "5 (3 ..., 2
            // ...)", the second number being the difference.
            int resolved = output.Results.Count(r => r.IsFullyResolved);
            sb.AppendLine($"Verifiche totali: {output.Results.Count} " +
                          $"({resolved} interamente risolte, {output.Results.Count - resolved} parziali/non risolte)");
            sb.AppendLine();

            foreach (ImpactResult r in output.Results)
            {
                sb.AppendLine($"— {r.VanoBelowHandle} ↑ {r.VanoAboveHandle} (solaio: {r.FloorElementHandle})");
                // A null L'n,w prints only the not-computable line; otherwise both the direct and
                // total values print with one decimal and a resolved or partial tag.
                if (r.LnPrimeW is null)
                {
                    sb.AppendLine($"    L'n,w: NON CALCOLABILE (dato mancante sul solaio)");
                }
                else
                {
                    sb.AppendLine($"    Ln,d,w = {r.LnDirectW:N1} dB   L'n,w = {r.LnPrimeW:N1} dB   " +
                                  $"[{(r.IsFullyResolved ? "risolto" : "PARZIALE")}]");
                }
                // Per-result warnings follow that result's values, indented under it.
                foreach (string w in r.Warnings)
                    sb.AppendLine($"    ⚠ {w}");
            }

            // Topology warnings are listed in full, duplicates included.
            if (builderWarnings.Count > 0)
            {
                sb.AppendLine();
                sb.AppendLine($"Warning topologia ({builderWarnings.Count}):");
                foreach (string w in builderWarnings)
                    sb.AppendLine($"  ⚠ {w}");
            }
            // Catalog warnings are de-duplicated with Distinct, but the header shows the count
            // before de-duplication, so it can exceed the number of lines listed.
            if (providerWarnings.Count > 0)
            {
                sb.AppendLine();
                sb.AppendLine($"Warning catalogo ({providerWarnings.Count}):");
                foreach (string w in providerWarnings.Distinct())
                    sb.AppendLine($"  ⚠ {w}");
            }

            sb.AppendLine("═══════════════════════════════════════════════════");

            // The same text goes only to the file; the command line gets the totals and the path.
            string path = WriteReportToFile(db, "ACUSTIQ_RUN_IMPACT", sb.ToString());
            ed.WriteMessage($"\n[AcustiQ-Calpestio] Report completo: {output.Results.Count} verifiche " +
                            $"({resolved} interamente risolte) — salvato in:\n  {path}\n");
        }

        /// <summary>
        /// Builds the airborne report: header with catalog status, quality section,
        /// per-verification results, warning sections and optional flanking detail, then saves it
        /// to a file and prints a summary.
        /// </summary>
        private static void PrintReport(Editor ed, Database db, AcusticInputModel input, AcusticOutputModel output, List<string> providerWarnings, List<string> builderWarnings, List<string>? flankingDiagnostics = null)
        {
            var sb = new StringBuilder();
            sb.AppendLine();

            // Se è stata usata una fonte di solo screening, il risultato
            // NON è idoneo a una relazione reale.
            var qualityReport = AcusticQualityAnalyzer.Analyze(output);
            // A single screening source anywhere in the output switches the header to the
            // not-validated label.
            string catalogWarning = qualityReport.AnyScreeningSourceUsed
                ? "catalogo segnaposto — NON validato"
                : "dati di catalogo — validato";
            sb.AppendLine("═══════════════════════════════════════════════════");
            sb.AppendLine($"  ACUSTIQ_RUN — Risultati ({catalogWarning})");
            sb.AppendLine("═══════════════════════════════════════════════════");

            // The resolved count is taken from output.Results here, while the quality section
            // prints the analyzer's own counts.
            int resolved = output.Results.Count(r => r.IsFullyResolved);
            sb.AppendLine($"Verifiche totali: {output.Results.Count} " +
                          $"({resolved} interamente risolte, {output.Results.Count - resolved} parziali/non risolte)");

            // --- Report di qualità / maturità dell'output ---
            sb.AppendLine();
            sb.AppendLine("───────────────────────────────────────────────────");
            sb.AppendLine("  QUALITÀ DEL RISULTATO");
            sb.AppendLine("───────────────────────────────────────────────────");
            sb.AppendLine($"Interamente risolte: {qualityReport.FullyResolvedCount}/{qualityReport.TotalVerifications}   " +
                          $"— di cui SOLO SCREENING (non idonee a relazione reale): {qualityReport.ScreeningOnlyCount}");
            // Each source count prints as key=value, joined by commas, for example "A=3, B=1"; an
            // empty dictionary leaves nothing after the colon.
            sb.AppendLine("Fonti Rw utilizzate: " + string.Join(", ", qualityReport.RwSourceCounts.Select(kv => $"{kv.Key}={kv.Value}")));
            sb.AppendLine("Fonti Kij utilizzate: " + string.Join(", ", qualityReport.KijSourceCounts.Select(kv => $"{kv.Key}={kv.Value}")));

            // Issues are split into three lists by severity, and each list is printed only when it
            // is non-empty; an issue with any other severity value is not printed.
            var criticalIssues  = qualityReport.Issues.Where(i => i.Severity == QualitySeverity.Critical).ToList();
            var warningIssues   = qualityReport.Issues.Where(i => i.Severity == QualitySeverity.Warning).ToList();
            var infoIssues      = qualityReport.Issues.Where(i => i.Severity == QualitySeverity.Info).ToList();

            if (criticalIssues.Count > 0)
            {
                sb.AppendLine($"\n  🔴 CRITICI ({criticalIssues.Count}):");
                foreach (var issue in criticalIssues)
                    sb.AppendLine($"    [{issue.VerificationKey}] {issue.Message}");
            }
            if (warningIssues.Count > 0)
            {
                sb.AppendLine($"\n  🟡 DA VERIFICARE ({warningIssues.Count}):");
                foreach (var issue in warningIssues)
                    sb.AppendLine($"    [{issue.VerificationKey}] {issue.Message}");
            }
            if (infoIssues.Count > 0)
            {
                sb.AppendLine($"\n  ℹ INFO ({infoIssues.Count}):");
                foreach (var issue in infoIssues)
                    sb.AppendLine($"    [{issue.VerificationKey}] {issue.Message}");
            }
            sb.AppendLine("───────────────────────────────────────────────────");
            sb.AppendLine();

            // One block per verification: the vano pair, the direct element handle, the values and
            // the warnings.
            foreach (PartitionResult r in output.Results)
            {
                sb.AppendLine($"— {r.VanoSourceHandle} ↔ {r.VanoReceivingHandle} " +
                              $"(diretto: {r.DirectElementHandle})");
                // A null R'w prints only the not-computable line; path counts are skipped because
                // they appear only in the computed branch.
                if (r.RwPrime is null)
                {
                    sb.AppendLine($"    R'w: NON CALCOLABILE (dato mancante sul percorso diretto)");
                }
                else
                {
                    // RDd and R'w print with one decimal; the tag depends on IsFullyResolved, not
                    // on R'w being present.
                    sb.AppendLine($"    RDd = {r.RDd:N1} dB   R'w = {r.RwPrime:N1} dB   " +
                                  $"[{(r.IsFullyResolved ? "risolto" : "PARZIALE")}]");
                    sb.AppendLine($"    Percorsi inclusi: {r.IncludedPaths.Count}   " +
                                  $"esclusi: {r.ExcludedPaths.Count}");
                }
                foreach (string w in r.Warnings)
                    sb.AppendLine($"    ⚠ {w}");
            }

            // Catalog warnings are de-duplicated with Distinct while the header count is taken
            // before de-duplication.
            if (providerWarnings.Count > 0)
            {
                sb.AppendLine();
                sb.AppendLine($"Warning catalogo ({providerWarnings.Count}):");
                foreach (string w in providerWarnings.Distinct())
                    sb.AppendLine($"  ⚠ {w}");
            }
            // Topology warnings come from the builder's main warning list and are printed with
            // duplicates.
            if (builderWarnings.Count > 0)
            {
                sb.AppendLine();
                sb.AppendLine($"Warning topologia ({builderWarnings.Count}):");
                foreach (string w in builderWarnings)
                    sb.AppendLine($"  ⚠ {w}");
            }

            // Dettaglio dei percorsi di fiancheggiamento, in una sezione
            // dedicata per giunto.
            if (flankingDiagnostics != null && flankingDiagnostics.Count > 0)
            {
                // Each diagnostic string is appended as it stands, one per line, so any formatting
                // comes from the builder.
                sb.AppendLine();
                sb.AppendLine("───────────────────────────────────────────────────");
                sb.AppendLine("  DETTAGLIO PERCORSI DI FIANCHEGGIAMENTO (per giunto)");
                sb.AppendLine("───────────────────────────────────────────────────");
                foreach (string d in flankingDiagnostics) sb.AppendLine(d);
            }

            // The closing rule is the last line before the text is written to disk.
            sb.AppendLine("═══════════════════════════════════════════════════");

            // Il report completo viene scritto su file.
            string path = WriteReportToFile(db, "ACUSTIQ_RUN", sb.ToString());

            // Critical and to-verify counts are added only when non-zero: 12 results with 10
            // resolved, 2 screening and 1 critical issue print as "12 verifiche (10 risolte, 2
            // solo screening, 1 CRITICI)".
            ed.WriteMessage(
                $"\n[AcustiQ] Report completo: {output.Results.Count} verifiche " +
                $"({qualityReport.FullyResolvedCount} risolte, {qualityReport.ScreeningOnlyCount} solo screening" +
                (criticalIssues.Count > 0 ? $", {criticalIssues.Count} CRITICI" : "") +
                (warningIssues.Count > 0 ? $", {warningIssues.Count} da verificare" : "") +
                $") — salvato in:\n  {path}\n");
        }

        /// <summary>
        /// For a saved drawing the catalog file sits in the drawing's folder; otherwise a default
        /// database file is used in a subfolder of the roaming ApplicationData folder.
        /// </summary>
        private static string GetDefaultCatalogPath(Database db)
        {
            if (!string.IsNullOrWhiteSpace(db.Filename))
            {
                string? dir = Path.GetDirectoryName(db.Filename);
                if (!string.IsNullOrWhiteSpace(dir))
                    return Path.Combine(dir, "acustiq_catalog.db");
            }
            string fallbackDir = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                "EvroTec", "AcustiQ");
            // CreateDirectory is a no-op when the folder exists and ensures the default database
            // path is in an existing folder.
            Directory.CreateDirectory(fallbackDir);
            return Path.Combine(fallbackDir, "default_catalog.db");
        }

        // Catalogo locale (acustiq_catalog.db) + Echo + Celenit come driver
        // aggiuntivi. Echo e Celenit non sono obbligatori: assenti o non
        // apribili => esclusi con un messaggio, mai un errore bloccante.
        // Indipendenti anche tra loro. Cercati nella cartella del file DWG,
        // che quindi deve essere già salvato.
        internal static CatalogQueryService? BuildCatalogService(Database db, AcusticSolverHost host)
        {
            // Maps a driver key to its driver; the local driver is always added, and up to two
            // companion drivers are added under their own keys when their files open.
            var drivers = new Dictionary<string, IMaterialCatalogDriver>();

            string catalogPath = GetDefaultCatalogPath(db);
            // The local driver is opened and seeded outside any try, so a failure here propagates
            // to the calling command instead of being logged and skipped.
            var localDriver = new LocalDbMaterialCatalogDriver(catalogPath);
            // Un catalogo locale vuoto viene popolato con i dati predefiniti.
            DefaultCatalogSeeder.SeedIfEmpty(localDriver);
            drivers["local"] = localDriver;
            host.Log("Catalogo 'local': " + catalogPath);

            // An unsaved drawing has no folder, so companionDir stays null and only the local
            // driver is used.
            string? companionDir = string.IsNullOrWhiteSpace(db.Filename)
                ? null
                : Path.GetDirectoryName(db.Filename);

            if (!string.IsNullOrWhiteSpace(companionDir))
            {
                string echoPath = Path.Combine(companionDir, "echo.db");
                // File.Exists is checked first so a missing file is logged as an exclusion; a file
                // that exists but fails in the driver constructor is caught and also excluded.
                if (File.Exists(echoPath))
                {
                    try
                    {
                        drivers["echo"] = new EchoMaterialCatalogDriver(echoPath);
                        host.Log("Catalogo 'echo': " + echoPath + " (trovato, incluso)");
                    }
                    catch (Exception ex)
                    {
                        host.Log($"Catalogo 'echo': {echoPath} trovato ma non apribile ({ex.Message}) — escluso.");
                    }
                }
                else
                {
                    host.Log("Catalogo 'echo': " + echoPath + " non trovato — driver escluso, non un errore.");
                }

                // The second companion database is handled exactly like the first and
                // independently of it, so one can be included while the other is excluded.
                string celenitPath = Path.Combine(companionDir, "celenitdbacu.db");
                if (File.Exists(celenitPath))
                {
                    try
                    {
                        drivers["celenit"] = new CelenitMaterialCatalogDriver(celenitPath);
                        host.Log("Catalogo 'celenit': " + celenitPath + " (trovato, incluso)");
                    }
                    catch (Exception ex)
                    {
                        host.Log($"Catalogo 'celenit': {celenitPath} trovato ma non apribile ({ex.Message}) — escluso.");
                    }
                }
                else
                {
                    host.Log("Catalogo 'celenit': " + celenitPath + " non trovato — driver escluso, non un errore.");
                }
            }
            else
            {
                host.Log("DWG non salvato — Echo/Celenit non cercati (richiedono la cartella del DWG). Solo 'local' disponibile.");
            }

            // A new service is returned on every path that does not throw, so the nullable return
            // type is never null in this method.
            return new CatalogQueryService(drivers);
        }

        /// <summary>
        /// Lets the user pick an element type, lists the catalog assemblies for it, then assigns
        /// assembly ids to elements typed by handle, one pair at a time, until an empty handle is
        /// entered.
        /// </summary>
        [CommandMethod("ACUSTIQ_ASSIGN", CommandFlags.Modal)]
        public static void CmdAcustiQAssign()
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            if (doc is null) return;
            var ed = doc.Editor;
            var db = doc.Database;
            try
            {
                // Progress is ignored here because no solver runs; only log lines are shown.
                var host = new AcusticSolverHost
                {
                    Log = (string msg) => ed.WriteMessage("\n[ACUSTIQ_ASSIGN] " + msg),
                    ReportProgress = (double pct, string phase) => { },
                };

                var typeOption = new PromptKeywordOptions("\nTipo di elemento: ")
                {
                    AllowNone = true,
                };
                typeOption.AppendKeywordsToMessage = true;
                typeOption.Keywords.Add("Wall");
                typeOption.Keywords.Add("Floor");
                typeOption.Keywords.Default = "Wall";
                PromptResult typeResult = ed.GetKeywords(typeOption);
                // Any status other than OK, such as a cancel, ends the command before the catalog
                // is built.
                if (typeResult.Status != PromptStatus.OK) return;
                // The keyword is compared case-insensitively with "Floor"; any other accepted
                // keyword falls back to Wall.
                var elemType = string.Equals(typeResult.StringResult, "Floor", StringComparison.OrdinalIgnoreCase)
                    ? BimElementType.Floor
                    : BimElementType.Wall;

                var catalogService = BuildCatalogService(db, host);
                // GetAllFor takes a flag that is true for floors, so the list shown matches the
                // chosen element type.
                var allAssemblies = catalogService.GetAllFor(elemType == BimElementType.Floor);
                if (allAssemblies.Count == 0)
                {
                    ed.WriteMessage("\n[ACUSTIQ_ASSIGN] Nessun assembly disponibile per questo tipo di elemento.\n");
                    return;
                }

                ed.WriteMessage($"\n[ACUSTIQ_ASSIGN] {allAssemblies.Count} assembly disponibili:");
                // Each assembly prints its id and name, plus Rw and Ln,eq,0,w only when the
                // catalog has a value for them.
                foreach (var a in allAssemblies)
                    ed.WriteMessage($"\n  {a.Id} — {a.Name}" +
                        (a.RwLab.HasValue ? $"  Rw={a.RwLab:N1}dB" : "") +
                        (a.LnEq0WLab.HasValue ? $"  Ln,eq,0,w={a.LnEq0WLab:N1}dB" : ""));

                int assigned = 0;
                // Exit is through break only: a non-OK or blank handle prompt ends the loop, while
                // a non-OK id prompt skips back to asking for a new handle.
                while (true)
                {
                    var handleOpt = new PromptStringOptions("\nHandle elemento (vuoto per terminare): ")
                    {
                        AllowSpaces = false,
                    };
                    PromptResult handleResult = ed.GetString(handleOpt);
                    if (handleResult.Status != PromptStatus.OK || string.IsNullOrWhiteSpace(handleResult.StringResult))
                        break;
                    string handleText = handleResult.StringResult.Trim();

                    var idOpt = new PromptStringOptions("\nId assembly da assegnare (copiato dall'elenco sopra): ")
                    {
                        AllowSpaces = false,
                    };
                    PromptResult idResult = ed.GetString(idOpt);
                    if (idResult.Status != PromptStatus.OK) continue;
                    string idText = idResult.StringResult.Trim();

                    // Lock and transaction are opened per element, so every assignment is
                    // committed on its own and earlier assignments stay in place if a later one
                    // fails.
                    using (doc.LockDocument())
                    {
                        using (Transaction tr = db.TransactionManager.StartTransaction())
                        {
                            ObjectId objectId;
                            try
                            {
                                // Hex parsing as above; a malformed handle throws, the catch
                                // reports it and the loop moves on.
                                var parsedHandle = new Handle(Convert.ToInt64(handleText, 16));
                                if (!db.TryGetObjectId(parsedHandle, out objectId))
                                {
                                    ed.WriteMessage($"\n[ACUSTIQ_ASSIGN] Handle '{handleText}': ObjectId non risolvibile.");
                                    // Nothing has been changed at this point; the commit only
                                    // closes the transaction before moving to the next element.
                                    tr.Commit();
                                    continue;
                                }
                            }
                            catch (Exception ex)
                            {
                                ed.WriteMessage($"\n[ACUSTIQ_ASSIGN] Handle '{handleText}' non valido: {ex.Message}");
                                tr.Commit();
                                continue;
                            }

                            // The id is looked up in the aggregated catalog across all drivers; an
                            // unknown id cancels only this element's assignment.
                            var assembly = catalogService.GetAssembly(idText);
                            if (assembly is null)
                            {
                                ed.WriteMessage($"\n[ACUSTIQ_ASSIGN] Id '{idText}' non trovato nel catalogo aggregato — assegnazione annullata per questo elemento.");
                                tr.Commit();
                                continue;
                            }

                            // Writes the structure id and the assembly name onto the element; the
                            // returned flag decides which message is printed and whether the
                            // counter grows.
                            bool ok = AcousticAssignmentService.AssignStructureId(
                                tr, db, objectId, elemType, idText, assembly.Name);
                            tr.Commit();

                            if (ok)
                            {
                                ed.WriteMessage($"\n[ACUSTIQ_ASSIGN] Handle {handleText}: assegnato a '{idText}'.");
                                assigned++;
                            }
                            else
                            {
                                ed.WriteMessage($"\n[ACUSTIQ_ASSIGN] Handle {handleText}: assegnazione fallita " +
                                    $"(non è un {elemType} valido, o problema interno).");
                            }
                        }
                    }
                }

                // Reports how many elements got an assignment in this run, not how many handles
                // were typed.
                ed.WriteMessage($"\n[ACUSTIQ_ASSIGN] Completato — {assigned} elementi assegnati.\n");
            }
            catch (Exception ex)
            {
                ed.WriteMessage("\n[ACUSTIQ_ASSIGN] Errore: " + ex.Message + "\n");
            }
        }

        // Diagnostica di GeometricExtents: seleziona gli handle indicati e
        // zooma sul loro inviluppo complessivo.
        [CommandMethod("ACUSTIQ_HIGHLIGHT", CommandFlags.Modal)]
        public static void CmdAcustiQHighlight()
        {
            // Selects the entities given as comma-separated hex handles and zooms the current view
            // to their combined bounding box plus a margin.
            var doc = Application.DocumentManager.MdiActiveDocument;
            if (doc is null) return;
            var ed = doc.Editor;
            var db = doc.Database;
            try
            {
                var handleOpt = new PromptStringOptions("\nHandle da evidenziare, separati da virgola (es. 29C,379,381): ")
                {
                    AllowSpaces = true,
                };
                PromptResult handleResult = ed.GetString(handleOpt);
                if (handleResult.Status != PromptStatus.OK) return;

                // Splits on commas, trims and drops empty pieces, so " 29C, ,379" yields two
                // handles, "29C" and "379".
                var handleTexts = handleResult.StringResult.Split(',')
                    .Select(s => s.Trim())
                    .Where(s => !string.IsNullOrEmpty(s))
                    .ToList();
                if (handleTexts.Count == 0)
                {
                    ed.WriteMessage("\n[ACUSTIQ_HIGHLIGHT] Nessun handle fornito.\n");
                    return;
                }

                var resolvedIds = new List<ObjectId>();
                // Minimums start at MaxValue and maximums at MinValue so the first extents read
                // replace them; hasExtents records whether any entity contributed.
                double minX = double.MaxValue;
                double minY = double.MaxValue;
                double minZ = double.MaxValue;
                double maxX = double.MinValue;
                double maxY = double.MinValue;
                double maxZ = double.MinValue;
                bool hasExtents = false;

                using (doc.LockDocument())
                {
                    using (Transaction tr = db.TransactionManager.StartTransaction())
                    {
                        foreach (string handleText in handleTexts)
                        {
                            try
                            {
                                var parsedHandle = new Handle(Convert.ToInt64(handleText, 16));
                                if (!db.TryGetObjectId(parsedHandle, out ObjectId objectId))
                                {
                                    ed.WriteMessage($"\n[ACUSTIQ_HIGHLIGHT] Handle '{handleText}': ObjectId non risolvibile.");
                                    continue;
                                }

                                // A handle can resolve to an object that is not an Entity, such as
                                // a table record; it is reported and left out of the selection.
                                if (tr.GetObject(objectId, OpenMode.ForRead) is not Entity entity)
                                {
                                    ed.WriteMessage($"\n[ACUSTIQ_HIGHLIGHT] Handle '{handleText}': non è un'entità valida.");
                                    continue;
                                }

                                // The entity joins the selection before its extents are read, so
                                // it is highlighted even when reading the extents fails.
                                resolvedIds.Add(objectId);
                                ed.WriteMessage($"\n[ACUSTIQ_HIGHLIGHT] Handle '{handleText}': tipo={entity.GetType().Name} " +
                                    $"layer='{entity.Layer}'");

                                try
                                {
                                    // GeometricExtents can throw for some entities; the inner
                                    // catch drops only this entity from the zoom box.
                                    Extents3d extents = entity.GeometricExtents;
                                    minX = Math.Min(minX, extents.MinPoint.X);
                                    minY = Math.Min(minY, extents.MinPoint.Y);
                                    minZ = Math.Min(minZ, extents.MinPoint.Z);
                                    maxX = Math.Max(maxX, extents.MaxPoint.X);
                                    maxY = Math.Max(maxY, extents.MaxPoint.Y);
                                    maxZ = Math.Max(maxZ, extents.MaxPoint.Z);
                                    hasExtents = true;
                                }
                                catch
                                {
                                    // Inviluppo non disponibile: l'entità resta comunque evidenziata.
                                }
                            }
                            catch (Exception ex)
                            {
                                ed.WriteMessage($"\n[ACUSTIQ_HIGHLIGHT] Handle '{handleText}' non valido: {ex.Message}");
                            }
                        }
                        // The transaction only read objects; committing closes it before the
                        // selection and view are changed.
                        tr.Commit();
                    }
                }

                if (resolvedIds.Count == 0)
                {
                    ed.WriteMessage("\n[ACUSTIQ_HIGHLIGHT] Nessun handle risolto — nulla da evidenziare.\n");
                    return;
                }

                // Sets the pickfirst selection, which shows the entities with grips once the
                // command ends.
                ed.SetImpliedSelection(resolvedIds.ToArray());

                string zoomInfo = "zoom non tentato (nessun inviluppo valido)";
                if (hasExtents)
                {
                    // The margin is 10 percent of each side with a floor of one drawing unit: a
                    // width of 50 gives 5, a width of 4 gives 1. Z keeps the raw range with no
                    // margin.
                    double marginX = Math.Max((maxX - minX) * 0.1, 1.0);
                    double marginY = Math.Max((maxY - minY) * 0.1, 1.0);
                    var zoomExtents = new Extents3d(
                        new Point3d(minX - marginX, minY - marginY, minZ),
                        new Point3d(maxX + marginX, maxY + marginY, maxZ));
                    try
                    {
                        using (ViewTableRecord view = ed.GetCurrentView())
                        {
                            // Builds the world-to-eye transform from the view direction, target
                            // and twist, so the box can be measured in the view's own display
                            // coordinates.
                            Matrix3d worldToEye = Matrix3d.WorldToPlane(view.ViewDirection)
                                * Matrix3d.Displacement(Point3d.Origin - view.Target)
                                * Matrix3d.Rotation(view.ViewTwist, view.ViewDirection, view.Target);
                            zoomExtents.TransformBy(worldToEye);
                            // Width, height and center are taken from the transformed box, so they
                            // are in display coordinates as SetCurrentView expects.
                            view.Width = zoomExtents.MaxPoint.X - zoomExtents.MinPoint.X;
                            view.Height = zoomExtents.MaxPoint.Y - zoomExtents.MinPoint.Y;
                            view.CenterPoint = new Point2d(
                                (zoomExtents.MaxPoint.X + zoomExtents.MinPoint.X) / 2.0,
                                (zoomExtents.MaxPoint.Y + zoomExtents.MinPoint.Y) / 2.0);
                            ed.SetCurrentView(view);
                            // Regen redraws the drawing after the new view is applied.
                            ed.Regen();
                            zoomInfo = $"zoom eseguito (centro DCS=({view.CenterPoint.X:F2},{view.CenterPoint.Y:F2}) " +
                                       $"larghezza={view.Width:F2} altezza={view.Height:F2})";
                        }
                    }
                    catch (Exception ex)
                    {
                        // A zoom failure only changes the diagnostic text; the selection made
                        // above stays.
                        zoomInfo = "zoom fallito (" + ex.Message + ") — evidenziazione comunque applicata";
                    }
                }

                ed.WriteMessage("\n[ACUSTIQ_HIGHLIGHT] Diagnostica: " + zoomInfo);
                // Prints resolved over requested handles, for example "2/3" when one of three
                // handles did not resolve.
                ed.WriteMessage($"\n[ACUSTIQ_HIGHLIGHT] {resolvedIds.Count}/{handleTexts.Count} handle evidenziati " +
                                "(selezionati con grip).\n");
            }
            catch (Exception ex)
            {
                ed.WriteMessage("\n[ACUSTIQ_HIGHLIGHT] Errore: " + ex.Message + "\n");
            }
        }

        // ---------------------------------------------------------------
        // Salvataggio report su file: nella cartella del DWG aperto o,
        // se il disegno non è salvato, in AppData.
        // ---------------------------------------------------------------
        private static string GetReportDirectory(Database db)
        {
            // Same folder rule as the catalog path: the drawing's folder when it has one,
            // otherwise the ApplicationData fallback, created if needed.
            string? drawingDir = null;

            if (!string.IsNullOrWhiteSpace(db.Filename))
                drawingDir = Path.GetDirectoryName(db.Filename);

            if (!string.IsNullOrWhiteSpace(drawingDir))
                return drawingDir;

            var fallback = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                "EvroTec", "AcustiQ");
            Directory.CreateDirectory(fallback);
            return fallback;
        }

        private static string WriteReportToFile(Database db, string baseFileName, string content)
        {
            string dir = GetReportDirectory(db);
            // The file name adds a local timestamp down to the second to the command name;
            // WriteAllText creates the file or replaces one with the same name.
            string fileName = $"{baseFileName}_{DateTime.Now:yyyyMMdd_HHmmss}.txt";
            string fullPath = Path.Combine(dir, fileName);
            File.WriteAllText(fullPath, content);
            return fullPath;
        }


        /// <summary>
        /// Prints wall endpoints with the vano ids linked to each wall, the real edges of each vano
        /// polygon, and the raw topology stored on each wall, all to the command line and not to a
        /// file.
        /// </summary>
        [CommandMethod("ACUSTIQ_WALL_DIAG", CommandFlags.Modal)]
        public static void CmdAcustiQWallDiag()
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            if (doc is null) return;
            var ed = doc.Editor;
            var db = doc.Database;
            try
            {
                // The using declaration holds the lock until the method returns, covering all
                // three sections.
                using var _ = doc.LockDocument();
                VanoManager.EnsureLoaded(db);
                VanoManager.ResolveWalls(db);

                // Endpoints and the wall-to-vano index are read after ResolveWalls, so both
                // reflect the walls just resolved.
                var endpoints = VanoManager.GetAllBimWallEndpoints();
                var wallIndex = VanoTopologyResolver.BuildWallVanoIndex(db);

                var sb = new System.Text.StringBuilder();
                sb.AppendLine();
                sb.AppendLine("═══════════════════════════════════════════════════");
                sb.AppendLine($"  ACUSTIQ_WALL_DIAG — {endpoints.Count} muri rilevati");
                sb.AppendLine("═══════════════════════════════════════════════════");

                foreach (var ep in endpoints)
                {
                    // A wall missing from the index gets an empty list, which prints as a
                    // placeholder instead of failing the lookup.
                    var rawVanos = wallIndex.TryGetValue(ep.Handle, out var v) ? v : new List<string>();
                    string vanoNames = rawVanos.Count == 0 ? "(nessun vano — non dovrebbe accadere)" : string.Join(", ", rawVanos);
                    sb.AppendLine($"— {ep.Handle}: Start=({ep.Start.X:F3}, {ep.Start.Y:F3})  End=({ep.End.X:F3}, {ep.End.Y:F3})  →  vani: {vanoNames}");
                }

                sb.AppendLine("═══════════════════════════════════════════════════");
                sb.AppendLine("Cerca coppie di muri con endpoint vicini tra loro (entro pochi cm) ma appartenenti a vani diversi: se le coordinate NON coincidono esattamente, sono due entità distinte, non un muro condiviso — non un bug di ResolveWalls.");

                // Poligoni dei vani: vertici reali, non dedotti dai soli
                // endpoint dei muri.
                sb.AppendLine();
                sb.AppendLine("═══════════════════════════════════════════════════");
                sb.AppendLine("  Poligoni vano — vertici reali (non dedotti dai muri)");
                sb.AppendLine("═══════════════════════════════════════════════════");
                // Each vano comes paired with a curve built for it; the finally block disposes
                // every curve even if printing throws.
                var vanoCurves = VanoManager.BuildAllVanoCurves(db);
                try
                {
                    foreach (var (vano, curve) in vanoCurves)
                    {
                        sb.AppendLine($"— Vano {vano.Handle} ({vano.Name}):");
                        var edges = VanoTopologyResolver.ExtractPolygonEdges(curve);
                        // An empty edge list is reported and skipped; the continue stays inside
                        // the try, so the curves are still disposed after the loop.
                        if (edges.Count == 0)
                        {
                            sb.AppendLine("    (nessun lato estratto — curva non Polyline, fuori scope)");
                            continue;
                        }
                        foreach (var (s, e) in edges)
                            sb.AppendLine($"    lato: ({s.X:F3}, {s.Y:F3}) → ({e.X:F3}, {e.Y:F3})");
                    }
                }
                finally
                {
                    foreach (var (_, curve) in vanoCurves) curve.Dispose();
                }

                sb.AppendLine("═══════════════════════════════════════════════════");
                sb.AppendLine("Confronta questi lati con le coordinate dei muri sopra: un lato di un vano collineare (stessa retta) con un muro di UN ALTRO vano, anche solo per un tratto, è un'adiacenza reale — indipendentemente da quale vano 'possiede' il muro.");

                sb.AppendLine();
                sb.AppendLine("═══════════════════════════════════════════════════");
                sb.AppendLine("  WallModel.Topology — accesso diretto (diagnostico)");
                sb.AppendLine("═══════════════════════════════════════════════════");
                // An open-close transaction used only to read wall models; each wall has its own
                // try so one failure is written into the text and the loop goes on.
                using (var tr = db.TransactionManager.StartOpenCloseTransaction())
                {
                    foreach (var ep in endpoints)
                    {
                        try
                        {
                            var handle = new Autodesk.AutoCAD.DatabaseServices.Handle(Convert.ToInt64(ep.Handle, 16));
                            if (!db.TryGetObjectId(handle, out var objectId))
                            {
                                sb.AppendLine($"— {ep.Handle}: ObjectId non risolvibile dall'handle");
                                continue;
                            }
                            var wallModel = EvroTec.Core.BIM.Data.WallRepository.Load(tr, objectId);
                            if (wallModel is null) { sb.AppendLine($"— {ep.Handle}: WallRepository.Load ha restituito null"); continue; }
                            if (wallModel.Topology is null) { sb.AppendLine($"— {ep.Handle}: Topology è null"); continue; }

                            // Null gap lists count as zero and are iterated as empty lists below.
                            int leftGaps = wallModel.Topology.LeftGaps?.Count ?? 0;
                            int rightGaps = wallModel.Topology.RightGaps?.Count ?? 0;
                            sb.AppendLine($"— {ep.Handle}: AllowJoinStart={wallModel.Topology.AllowJoinStart} " +
                                         $"AllowJoinEnd={wallModel.Topology.AllowJoinEnd} " +
                                         $"LeftGaps={leftGaps} RightGaps={rightGaps}");
                            foreach (var g in wallModel.Topology.LeftGaps ?? new List<WallGap>())
                                sb.AppendLine($"    LeftGap: IntersectingWallId={(g.IntersectingWallId.IsNull ? "Null" : g.IntersectingWallId.Handle.ToString())}  " +
                                             $"Start={g.StartParam:F3} End={g.EndParam:F3}");
                            foreach (var g in wallModel.Topology.RightGaps ?? new List<WallGap>())
                                sb.AppendLine($"    RightGap: IntersectingWallId={(g.IntersectingWallId.IsNull ? "Null" : g.IntersectingWallId.Handle.ToString())}  " +
                                             $"Start={g.StartParam:F3} End={g.EndParam:F3}");
                        }
                        catch (Exception ex)
                        {
                            sb.AppendLine($"— {ep.Handle}: ECCEZIONE {ex.GetType().Name}: {ex.Message}");
                        }
                    }
                }

                // The three sections are written in one call once all of them are built.
                ed.WriteMessage(sb.ToString());
            }
            catch (Exception ex)
            {
                ed.WriteMessage("\n[ACUSTIQ_WALL_DIAG] Errore: " + ex.Message + "\n");
            }
        }

        // Apre il dialogo di assegnazione acustica per la categoria indicata e
        // applica la struttura scelta a TUTTI gli elementi, sbloccando
        // temporaneamente i layer bloccati e ribloccandoli alla fine.
        // Nessuna struttura scelta => nessuna modifica.
        public static bool AssignBatch(Autodesk.AutoCAD.ApplicationServices.Document doc,
            IEnumerable<Autodesk.AutoCAD.DatabaseServices.ObjectId> ids, BimElementType elemType)
        {
            // A null document or an empty id list returns false before any catalog or dialog work.
            if (doc is null) return false;
            var db = doc.Database;
            var ed = doc.Editor;
            // The ids are materialized once so the count check, the loop and the final message use
            // the same set.
            var list = ids.ToList();
            if (list.Count == 0) return false;

            // Only Log is set on this host; ReportProgress is left unset here.
            var host = new AcusticSolverHost
            {
                Log = (string msg) => ed.WriteMessage("\n[AcustiQ] " + msg),
            };
            var catalogService = BuildCatalogService(db, host);
            if (catalogService is null)
            {
                ed.WriteMessage("\n[ACUSTIQ_ASSIGN_BATCH] Impossibile costruire il servizio catalogo.");
                return false;
            }

            string? chosenId;
            // The dialog is disposed at the end of the block; any result other than OK cancels
            // with no change.
            using (var dlg = new EvroTec.UI.AcousticAssignmentDialog(catalogService, elemType))
            {
                if (dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    ed.WriteMessage("\n[ACUSTIQ_ASSIGN_BATCH] Annullato — nessuna modifica.");
                    return false;
                }
                chosenId = dlg.AssignedStructureId;
            }

            // An OK with no structure chosen also leaves the drawing unchanged.
            if (string.IsNullOrEmpty(chosenId))
            {
                ed.WriteMessage("\n[ACUSTIQ_ASSIGN_BATCH] Nessuna struttura selezionata — nessuna modifica.");
                return false;
            }

            int assigned = 0;
            // One lock and one transaction cover all elements, so every assignment and layer
            // change is committed together at the end.
            using (doc.LockDocument())
            using (var tr = db.TransactionManager.StartTransaction())
            {
                var layers = (Autodesk.AutoCAD.DatabaseServices.LayerTable)tr.GetObject(
                    db.LayerTableId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);
                // Records the layers this method unlocked, so only those are locked again and each
                // is locked once even when many entities share it.
                var unlocked = new System.Collections.Generic.HashSet<Autodesk.AutoCAD.DatabaseServices.ObjectId>();

                foreach (var id in list)
                {
                    try
                    {
                        var entity = (Autodesk.AutoCAD.DatabaseServices.Entity)tr.GetObject(id,
                            Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);

                        // The entity's layer is checked for a lock and unlocked before the
                        // assignment.
                        if (layers.Has(entity.Layer))
                        {
                            var layerId = layers[entity.Layer];
                            var layerRecord = (Autodesk.AutoCAD.DatabaseServices.LayerTableRecord)tr.GetObject(
                                layerId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);
                            if (layerRecord.IsLocked)
                            {
                                // The record was opened for read; UpgradeOpen switches it to write
                                // before IsLocked is changed.
                                layerRecord.UpgradeOpen();
                                layerRecord.IsLocked = false;
                                unlocked.Add(layerId);
                            }
                        }

                        // The assembly name is passed as null here, unlike the single assignment
                        // command.
                        bool ok = AcousticAssignmentService.AssignStructureId(tr, db, id, elemType, chosenId!, null);
                        if (ok) assigned++;
                    }
                    catch (Exception ex)
                    {
                        // A failing element is reported and skipped; a layer it already unlocked
                        // stays recorded and is locked again below.
                        ed.WriteMessage("\n[ACUSTIQ_ASSIGN_BATCH] Errore su un elemento: " + ex.Message + " — proseguo con gli altri.");
                    }
                }

                // Relocks inside the same transaction, so after the commit those layers are locked
                // as before while the assignments are saved.
                foreach (var id in unlocked)
                {
                    var layerRecord = (Autodesk.AutoCAD.DatabaseServices.LayerTableRecord)tr.GetObject(
                        id, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite);
                    layerRecord.IsLocked = true;
                }

                tr.Commit();
            }

            ed.WriteMessage($"\n[ACUSTIQ_ASSIGN_BATCH] Assegnato '{chosenId}' a {assigned}/{list.Count} elementi.");
            // True only when at least one element was assigned, even if others failed.
            return assigned > 0;
        }
    }
}
