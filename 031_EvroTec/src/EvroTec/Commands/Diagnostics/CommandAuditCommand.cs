/*
 * Finds every AutoCAD command registered through CommandMethodAttribute in the non-dynamic
 * assemblies loaded into the current AppDomain, and reports command names registered more than
 * once and assemblies whose simple name was loaded from more than one path. Execute drives the
 * whole flow: ScanAllAssemblies returns a flat list of CommandEntry records, LINQ groupings are
 * built from that list, and BuildReport turns them into a four-section text file saved where
 * BuildReportPath points. A short summary then goes to the command line. No state survives between
 * runs; everything is rebuilt from the assemblies loaded at call time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Text;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;

namespace EvroTec.Commands.Diagnostics;

public sealed class CommandAuditCommand
{
    // ------------------------------------------------------------------
    //  Entry point
    // ------------------------------------------------------------------

    [CommandMethod("EVROTEC_CMD_AUDIT")]
    public void Execute()
    {
        // Reads MdiActiveDocument directly, so the command assumes an open document; the editor is
        // only used for messages and plays no part in the scan.
        Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;

        ed.WriteMessage("\n[EvroTec] Avvio audit CommandMethod — scansione assembly in corso…");

        // One entry is produced per attribute per method, so a method carrying two CommandMethod
        // attributes contributes two entries.
        List<CommandEntry> allEntries = ScanAllAssemblies(ed);

        // ---- group by command name (case-insensitive AutoCAD semantics) ----
        var byName = allEntries
            .GroupBy(e => e.CommandName, StringComparer.OrdinalIgnoreCase)
            .OrderBy(g => g.Key)
            .ToList();

        // ---- duplicates: same command name, >1 registration ----
        var duplicates = byName
            .Where(g => g.Count() > 1)
            .ToList();

        // ---- entries grouped by path with one simple name and several distinct paths ----
        var sameDllMultiplePaths = allEntries
            .GroupBy(e => e.AssemblyPath, StringComparer.OrdinalIgnoreCase)
            .Where(g => g.Select(e => e.AssemblySimpleName).Distinct(StringComparer.OrdinalIgnoreCase).Count() == 1
                     && g.Select(e => e.AssemblyPath).Distinct(StringComparer.OrdinalIgnoreCase).Count() > 1)
            .ToList();

        // Groups by simple name and keeps names seen at more than one distinct path, ignoring
        // case; e.g. Foo.dll at C:\a and C:\b gives one group with two paths, while C:\A\Foo.dll
        // and c:\a\foo.dll count as one path. Only assemblies that declare at least one command
        // can appear, because entries come from commands.
        var byDll = allEntries
            .GroupBy(e => e.AssemblySimpleName, StringComparer.OrdinalIgnoreCase)
            .Where(g => g.Select(e => e.AssemblyPath).Distinct(StringComparer.OrdinalIgnoreCase).Count() > 1)
            .ToList();

        // ---- write report file ----
        string reportPath = BuildReportPath();
        // byDll is passed as the report's sameDllMultiplePaths parameter, so it drives Section 2
        // and the summary line for multi-path DLLs.
        string report     = BuildReport(allEntries, byName, duplicates, byDll);
        // Written before the terminal summary so the path printed at the end already exists;
        // Encoding.UTF8 keeps the box-drawing and warning characters intact.
        File.WriteAllText(reportPath, report, Encoding.UTF8);

        // ---- terminal summary ----
        ed.WriteMessage("\n[EvroTec] Audit completato.");
        // Counts paths of assemblies that contributed commands, using the default case-sensitive
        // comparison, whereas the report summary counts them ignoring case.
        ed.WriteMessage($"\n  Assembly scansionati : {allEntries.Select(e => e.AssemblyPath).Distinct().Count()}");
        ed.WriteMessage($"\n  Comandi trovati      : {allEntries.Count}");
        ed.WriteMessage($"\n  Nomi univoci         : {byName.Count}");
        ed.WriteMessage($"\n  *** DUPLICATI        : {duplicates.Count} ***");

        // Each duplicate group prints one heading plus one line per registration, e.g. two
        // assemblies both defining FOO give a heading with two method lines.
        if (duplicates.Count > 0)
        {
            ed.WriteMessage("\n");
            foreach (var group in duplicates)
            {
                ed.WriteMessage($"\n  ⚠  [{group.Key}]  —  {group.Count()} registrazioni:");
                foreach (var entry in group)
                {
                    ed.WriteMessage($"\n      {entry.QualifiedMethod}  [{entry.AssemblySimpleName}]");
                }
            }
        }

        if (byDll.Count > 0)
        {
            ed.WriteMessage("\n");
            foreach (var g in byDll)
            {
                ed.WriteMessage($"\n  ⚠  Assembly '{g.Key}' caricato da {g.Select(e => e.AssemblyPath).Distinct().Count()} path distinti:");
                foreach (var path in g.Select(e => e.AssemblyPath).Distinct())
                {
                    ed.WriteMessage($"\n      {path}");
                }
            }
        }

        ed.WriteMessage($"\n\n  Report completo → {reportPath}\n");
    }

    // ------------------------------------------------------------------
    //  Scan
    // ------------------------------------------------------------------

    private static List<CommandEntry> ScanAllAssemblies(Editor ed)
    {
        var result = new List<CommandEntry>();

        // GetAssemblies is a snapshot, so assemblies loaded later in the session only show up on a
        // later run.
        foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
        {
            // Dynamic assemblies have no file on disk and their Location throws, so they are
            // skipped before any path lookup.
            if (asm.IsDynamic) continue;

            // GetName().Name is nullable, hence the placeholder so grouping keys are never null.
            string asmSimple = asm.GetName().Name ?? "<unnamed>";
            string asmPath   = SafeGetLocation(asm);

            Type[] types;
            try
            {
                // GetTypes throws ReflectionTypeLoadException when some types cannot resolve
                // dependencies; its Types array holds null in place of each failed type, which the
                // filter removes.
                types = asm.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                // some types failed to load but non-null ones are usable
                types = ex.Types.Where(t => t != null).ToArray()!;
            }
            catch
            {
                // Any other failure drops the whole assembly silently, so its commands are missing
                // from the report.
                continue;
            }

            foreach (Type type in types)
            {
                MethodInfo[] methods;
                try
                {
                    // Static, instance, public and non-public are all requested, because
                    // CommandMethod works on methods of any of these kinds.
                    methods = type.GetMethods(
                        BindingFlags.Instance | BindingFlags.Static |
                        BindingFlags.Public   | BindingFlags.NonPublic);
                }
                catch
                {
                    continue;
                }

                foreach (MethodInfo method in methods)
                {
                    IEnumerable<CommandMethodAttribute> attrs;
                    try
                    {
                        // inherit: false reads only attributes declared on this method itself; a
                        // failing attribute load skips just this method.
                        attrs = method.GetCustomAttributes<CommandMethodAttribute>(inherit: false);
                    }
                    catch
                    {
                        continue;
                    }

                    foreach (CommandMethodAttribute attr in attrs)
                    {
                        // A null GlobalName becomes "(null)", so grouping keys stay non-null and
                        // all nameless registrations fall into one group.
                        result.Add(new CommandEntry
                        {
                            CommandName        = attr.GlobalName ?? "(null)",
                            Flags              = attr.Flags,
                            TypeFullName       = type.FullName ?? type.Name,
                            MethodName         = method.Name,
                            AssemblySimpleName = asmSimple,
                            AssemblyFullName   = asm.FullName ?? asmSimple,
                            AssemblyPath       = asmPath,
                        });
                    }
                }
            }
        }

        return result;
    }

    // ------------------------------------------------------------------
    //  Report
    // ------------------------------------------------------------------

    private static string BuildReport(
        List<CommandEntry>                       entries,
        List<IGrouping<string, CommandEntry>> byName,
        List<IGrouping<string, CommandEntry>> duplicates,
        List<IGrouping<string, CommandEntry>> sameDllMultiplePaths)
    {
        // Sections are written in a fixed order: header, summary, duplicates, multi-path DLLs,
        // full list, then commands per assembly.
        var sb = new StringBuilder();

        // ---- header ----
        sb.AppendLine("═══════════════════════════════════════════════════════════════");
        sb.AppendLine("  EvroTec — CommandMethod Audit Report");
        sb.AppendLine($"  Generato : {System.DateTime.Now:yyyy-MM-dd  HH:mm:ss}");
        // Machine and user names are embedded so reports collected from several workstations can
        // be told apart.
        sb.AppendLine($"  Host     : {Environment.MachineName}  /  {Environment.UserName}");
        sb.AppendLine("═══════════════════════════════════════════════════════════════");
        sb.AppendLine();

        // ---- summary block ----
        var uniquePaths = entries.Select(e => e.AssemblyPath).Distinct(StringComparer.OrdinalIgnoreCase).Count();
        sb.AppendLine("SOMMARIO");
        sb.AppendLine("───────────────────────────────────────────────────────────────");
        sb.AppendLine($"  Assembly scansionati     : {uniquePaths}");
        sb.AppendLine($"  Registrazioni totali     : {entries.Count}");
        sb.AppendLine($"  Nomi univoci             : {byName.Count}");
        sb.AppendLine($"  Comandi duplicati        : {duplicates.Count}");
        sb.AppendLine($"  DLL a path multipli      : {sameDllMultiplePaths.Count}");
        sb.AppendLine();

        // ---- duplicates section ----
        sb.AppendLine("═══════════════════════════════════════════════════════════════");
        sb.AppendLine($"  SEZIONE 1 — DUPLICATI  ({duplicates.Count})");
        sb.AppendLine("═══════════════════════════════════════════════════════════════");
        sb.AppendLine();

        if (duplicates.Count == 0)
        {
            sb.AppendLine("  Nessun duplicato trovato.");
        }
        else
        {
            foreach (var group in duplicates.OrderBy(g => g.Key))
            {
                sb.AppendLine($"  ⚠  COMMAND: {group.Key}   ({group.Count()} registrazioni)");
                sb.AppendLine("───────────────────────────────────────────────────────────────");
                foreach (var e in group)
                {
                    sb.AppendLine($"    Metodo   : {e.QualifiedMethod}");
                    sb.AppendLine($"    Assembly : {e.AssemblySimpleName}");
                    sb.AppendLine($"    Path     : {e.AssemblyPath}");
                    sb.AppendLine($"    Flags    : {e.Flags}");
                    sb.AppendLine();
                }
            }
        }

        // ---- multi-path DLL section ----
        sb.AppendLine("═══════════════════════════════════════════════════════════════");
        sb.AppendLine($"  SEZIONE 2 — DLL CARICATE DA PATH MULTIPLI  ({sameDllMultiplePaths.Count})");
        sb.AppendLine("═══════════════════════════════════════════════════════════════");
        sb.AppendLine();

        if (sameDllMultiplePaths.Count == 0)
        {
            sb.AppendLine("  Nessuna DLL caricata da path multipli.");
        }
        else
        {
            foreach (var g in sameDllMultiplePaths)
            {
                // Paths that differ only in letter case are listed once, matching the comparer
                // used to build the group.
                var paths = g.Select(e => e.AssemblyPath)
                             .Distinct(StringComparer.OrdinalIgnoreCase)
                             .ToList();
                sb.AppendLine($"  ⚠  {g.Key}  ({paths.Count} path distinti)");
                foreach (var p in paths)
                    sb.AppendLine($"      {p}");
                sb.AppendLine();
            }
        }

        // ---- full alphabetical list ----
        sb.AppendLine("═══════════════════════════════════════════════════════════════");
        sb.AppendLine("  SEZIONE 3 — TUTTI I COMANDI  (ordine alfabetico)");
        sb.AppendLine("═══════════════════════════════════════════════════════════════");
        sb.AppendLine();
        // Columns are left-aligned to widths of 8, 42 and 55; longer values are not cut, they push
        // the following columns to the right.
        sb.AppendLine($"  {"STATO",-8} {"COMANDO",-42} {"METODO",-55} ASSEMBLY");
        sb.AppendLine("───────────────────────────────────────────────────────────────");

        // byName is already sorted by key; every entry of a group with more than one registration
        // is marked, so all parties to a clash are visible.
        foreach (var group in byName)
        {
            bool isDup = group.Count() > 1;
            foreach (var e in group)
            {
                string status = isDup ? "⚠ DUP" : "ok";
                sb.AppendLine($"  {status,-8} {e.CommandName,-42} {e.QualifiedMethod,-55} {e.AssemblySimpleName}");
            }
        }

        sb.AppendLine();

        // ---- grouped by assembly ----
        sb.AppendLine("═══════════════════════════════════════════════════════════════");
        sb.AppendLine("  SEZIONE 4 — COMANDI PER ASSEMBLY");
        sb.AppendLine("═══════════════════════════════════════════════════════════════");
        sb.AppendLine();

        // Grouping by simple name puts an assembly loaded from two paths under one heading, with
        // each of its paths listed beneath it.
        var byAssembly = entries
            .GroupBy(e => e.AssemblySimpleName, StringComparer.OrdinalIgnoreCase)
            .OrderBy(g => g.Key);

        foreach (var asmGroup in byAssembly)
        {
            sb.AppendLine($"  [{asmGroup.Key}]  ({asmGroup.Count()} comandi)");
            foreach (var path in asmGroup.Select(e => e.AssemblyPath).Distinct(StringComparer.OrdinalIgnoreCase))
                sb.AppendLine($"    Path: {path}");
            sb.AppendLine("───────────────────────────────────────────────────────────────");

            foreach (var e in asmGroup.OrderBy(e => e.CommandName))
            {
                // A linear lookup into byName for every entry; it always finds a group, because
                // byName was built from these same entries with the same comparer, so First cannot
                // throw here.
                bool dup = byName.First(g => string.Equals(g.Key, e.CommandName, StringComparison.OrdinalIgnoreCase))
                                 .Count() > 1;
                sb.AppendLine($"    {(dup ? "⚠" : " ")} {e.CommandName,-42} {e.QualifiedMethod}");
            }
            sb.AppendLine();
        }

        return sb.ToString();
    }

    // ------------------------------------------------------------------
    //  Path helpers
    // ------------------------------------------------------------------

    private static string BuildReportPath()
    {
        string dir = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
            "EvroTec", "Diagnostics");

        // CreateDirectory does nothing if the folder already exists, so repeated runs reuse it.
        Directory.CreateDirectory(dir);

        // The stamp has one-second resolution; two runs within the same second produce the same
        // file name and the later one overwrites the first.
        string stamp = DateTime.Now.ToString("yyyyMMdd_HHmmss");
        return Path.Combine(dir, $"CommandAudit_{stamp}.txt");
    }

    private static string SafeGetLocation(Assembly asm)
    {
        // Location throws for some assemblies, such as dynamic ones; assemblies loaded from a byte
        // array return an empty string instead, and those group together under that empty path.
        try   { return asm.Location; }
        catch { return "<dynamic/location-unavailable>"; }
    }

    // ------------------------------------------------------------------
    //  Internal model
    // ------------------------------------------------------------------

    private sealed record CommandEntry
    {
        /// <summary>
        /// Empty defaults keep every string property non-null even when an initializer omits it.
        /// </summary>
        public string       CommandName        { get; init; } = "";
        public CommandFlags Flags              { get; init; }
        public string       TypeFullName       { get; init; } = "";
        public string       MethodName         { get; init; } = "";
        public string       AssemblySimpleName { get; init; } = "";
        public string       AssemblyFullName   { get; init; } = "";
        public string       AssemblyPath       { get; init; } = "";

        /// <summary>
        /// Produces "Namespace.Type::Method"; for this class's entry point that is
        /// EvroTec.Commands.Diagnostics.CommandAuditCommand::Execute.
        /// </summary>
        public string QualifiedMethod => $"{TypeFullName}::{MethodName}";
    }
}
