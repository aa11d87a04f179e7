/*
 * Builds a read-only diagnostic report about wall styles in a StringBuilder and writes it to the
 * command line in a single call at the end. Sections A to F run in fixed order, and most sit in
 * their own try/catch, so a failure adds a ⚠ line and the report carries on. Section A fills
 * allStyles and calls EnsureLoaded before section D looks up each wall's style. Section D fills
 * orphanNames. Sections E and F judge only from allStyles, orphanNames and the global overrule
 * flag.
 */
#nullable enable
using Exception = System.Exception;
using System;
using System.Collections.Generic;
using System.Text;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using EvroTec.Core.BIM.Data;
using EvroTec.Core.BIM.Model;
using EvroTec.Core.Styles;

namespace EvroTec.Core.Commands
{
    /// <summary>
    /// Command BIM_DIAG: Diagnostic of the JSON walls cache.
    ///
    /// Verifies in sequence:
    ///   A) Content of StyleManager.GetAll() and consistency with GetStyleNames()
    ///   B) Whether the NOD persists styles and how many entries it contains
    ///   C) Whether overruling is active
    ///   D) Style of each wall in model space and whether it is in the cache
    ///   E) Orphan styles (referenced by walls but absent from cache)
    ///   F) Summary with final verdict
    /// </summary>
    public class BimDiagCommand
    {
        /// <summary>
        /// Width of the diagnostic header box in cells.
        /// </summary>
        private const int BOX_INNER_WIDTH = 58;
        /// <summary>
        /// Total width that SectionHeader pads each section header to with dashes.
        /// </summary>
        private const int SECTION_WIDTH   = 60;

        /// <summary>Centre <paramref name="text"/> inside a <c>║...║</c> box line.</summary>
        private static string BoxLine(string text)
        {
            // Clamped at zero, so text longer than the box makes that line overflow rather than
            // throw. Example: a 21-character text gives free 37, left 18 and right 19, so an odd
            // extra space goes on the right.
            int free = Math.Max(0, BOX_INNER_WIDTH - text.Length);
            int left = free / 2;
            return "║" + new string(' ', left) + text + new string(' ', free - left) + "║";
        }

        /// <summary>Left-align a section header on the diagnostic line stroke.</summary>
        private static string SectionHeader(string letter, string title)
        {
            string prefix = $"── {letter}) {title} ";
            // Math.Max keeps at least one dash even for a long title. Example: "── C)
            // DrawableOverrule " is 23 characters, so 37 dashes bring the line to 60.
            return prefix + new string('─', Math.Max(1, SECTION_WIDTH - prefix.Length));
        }

        [CommandMethod("BIM_DIAG")]
        public void BimDiag()
        {
            Document? doc = Application.DocumentManager.MdiActiveDocument;
            // With no active document the command returns silently and writes nothing.
            if (doc is null) return;

            var ed = doc.Editor;
            var db = doc.Database;
            var sb = new StringBuilder();

            sb.AppendLine();
            // The top and bottom borders are literals, so changing BOX_INNER_WIDTH also means
            // editing them by hand to keep the box aligned.
            sb.AppendLine("╔══════════════════════════════════════════════════════════╗");
            sb.AppendLine(BoxLine(EvroTec.Properties.Resource.bimDiagTitle));
            sb.AppendLine(BoxLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss}"));
            sb.AppendLine("╚══════════════════════════════════════════════════════════╝");
            sb.AppendLine();

            // ── A) StyleManager.GetAll() + GetStyleNames() ───
            sb.AppendLine(SectionHeader("A", EvroTec.Properties.Resource.bimDiagSecStyleCache));

            // Kept for the final verdict in section F. If GetAll throws, it falls back to an empty
            // list, and section F then reports an empty cache.
            List<WallStyle> allStyles;
            try
            {
                allStyles = StyleManager.GetAll();
            }
            catch (Exception ex)
            {
                allStyles = new List<WallStyle>();
                sb.AppendLine($"  ⚠ {string.Format(EvroTec.Properties.Resource.bimDiagWarnGetAllThrew, ex.Message)}");
            }

            sb.AppendLine($"  {string.Format(EvroTec.Properties.Resource.bimDiagMsgStylesInCache, allStyles.Count)}");
            if (allStyles.Count == 0)
            {
                sb.AppendLine($"  ⚠  {EvroTec.Properties.Resource.bimDiagWarnCacheEmpty}");
            }
            else
            {
                foreach (var s in allStyles)
                    sb.AppendLine($"  ✓  {string.Format(EvroTec.Properties.Resource.bimDiagMsgStyleRow, s.StyleName, s.Thickness * 100.0, s.ColorIndex, s.Priority)}");
            }

            // StyleNames via public API
            try
            {
                // Compares the style-name count before and after EnsureLoaded. A different count
                // means loading changed the cache, which is reported as stale. Only the count is
                // compared, not the names.
                int countBefore = StyleManager.GetStyleNames().Count;
                StyleManager.EnsureLoaded(db);
                int countAfter  = StyleManager.GetStyleNames().Count;
                sb.AppendLine($"  {string.Format(EvroTec.Properties.Resource.bimDiagMsgEnsureLoaded, countBefore, countAfter, countBefore == countAfter ? $"{EvroTec.Properties.Resource.bimDiagMsgCacheValid} ✓" : EvroTec.Properties.Resource.bimDiagMsgCacheStale)}");
            }
            catch (Exception ex)
            {
                sb.AppendLine($"  ⚠ {string.Format(EvroTec.Properties.Resource.bimDiagWarnEnsureLoadedThrew, ex.Message)}");
            }

            sb.AppendLine();

            // ── B) NOD directly read ─────────────────────────────
            sb.AppendLine(SectionHeader("B", EvroTec.Properties.Resource.bimDiagSecNod));
            try
            {
                // Read-only open/close transaction, disposed when the try block ends via the using
                // declaration. Nothing is modified, so it is never committed.
                using var tr = db.TransactionManager.StartOpenCloseTransaction();
                var dbNOD    = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);
                // Reads the named objects dictionary directly under this literal key, independent
                // of StyleManager, so both views of the data can be compared.
                string nodKey = "EVROTEC_BIM_WALL_STYLES";
                bool   found  = dbNOD.Contains(nodKey);

                sb.AppendLine($"  {string.Format(EvroTec.Properties.Resource.bimDiagMsgNodKey, nodKey, found ? $"{EvroTec.Properties.Resource.bimDiagMsgPresent} ✓" : $"{EvroTec.Properties.Resource.bimDiagMsgAbsent} ⚠")}");

                if (found)
                {
                    var stylesDict = (DBDictionary)tr.GetObject(dbNOD.GetAt(nodKey), OpenMode.ForRead);
                    int entryCount = 0;

                    foreach (DBDictionaryEntry entry in stylesDict)
                    {
                        // Counted before the inner try, so entry numbers also include entries that
                        // fail to read.
                        entryCount++;
                        try
                        {
                            var xrec = (Xrecord)tr.GetObject(entry.Value, OpenMode.ForRead);
                            var data = xrec.Data?.AsArray();
                            if (data != null && data.Length >= 5)
                            {
                                double thick = Convert.ToDouble(data[1].Value) * 100.0;
                                sb.AppendLine($"  {string.Format(EvroTec.Properties.Resource.bimDiagMsgNodRow, entryCount, data[0].Value, thick, data.Length)} ✓");
                            }
                            else
                            {
                                sb.AppendLine($"  ⚠ {string.Format(EvroTec.Properties.Resource.bimDiagWarnNodBadFields, entryCount, entry.Key, data?.Length ?? 0)}");
                            }
                        }
                        catch (Exception ex)
                        {
                            // The per-entry catch keeps one bad Xrecord from stopping the loop
                            // over the rest.
                            sb.AppendLine($"  ⚠ {string.Format(EvroTec.Properties.Resource.bimDiagWarnNodEntry, entryCount, entry.Key, ex.Message)}");
                        }
                    }

                    sb.AppendLine($"  {string.Format(EvroTec.Properties.Resource.bimDiagMsgNodTotal, entryCount)}");
                }
                else
                {
                    sb.AppendLine($"  ⚠ {EvroTec.Properties.Resource.bimDiagWarnNeverSaved}");
                }
            }
            catch (Exception ex)
            {
                sb.AppendLine($"  ⚠ {string.Format(EvroTec.Properties.Resource.bimDiagWarnNodReadError, ex.Message)}");
            }

            sb.AppendLine();

            // ── C) DrawableOverrule.Overruling ──────────────────
            sb.AppendLine(SectionHeader("C", "DrawableOverrule"));
            // Overrule.Overruling is a process-wide static flag, not a per-document setting. It is
            // read again in section F.
            sb.AppendLine($"  Overrule.Overruling : {Overrule.Overruling}  " +
                          (Overrule.Overruling ? "✓" : $"⚠ {EvroTec.Properties.Resource.bimDiagWarnOverrulingOff}"));
            sb.AppendLine();

            // ── D) Walls in modelspace with JSON style ────────────
            sb.AppendLine(SectionHeader("D", EvroTec.Properties.Resource.bimDiagSecWalls));
            // Case-insensitive, so style names differing only in case are listed once. Filled in
            // section D, read in sections E and F.
            var orphanNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            try
            {
                // If the scan throws partway through, orphanNames keeps only what was collected so
                // far, and the summary line for this section is skipped.
                using var tr2  = db.TransactionManager.StartOpenCloseTransaction();
                var msId       = SymbolUtilityServices.GetBlockModelSpaceId(db);
                var ms         = (BlockTableRecord)tr2.GetObject(msId, OpenMode.ForRead);

                int    totalEnts = 0;
                int    wallCount = 0;
                int    okCount   = 0;

                foreach (ObjectId oid in ms)
                {
                    // Counts every model-space object, including those skipped below.
                    totalEnts++;
                    // Checks the class on the ObjectId, so entities that are not curves are never
                    // opened.
                    if (!oid.ObjectClass.IsDerivedFrom(RXObject.GetClass(typeof(Curve)))) continue;

                    var ent = tr2.GetObject(oid, OpenMode.ForRead) as Entity;
                    if (ent is null) continue;

                    // Only entities for which Peek returns a model count as walls; all others are
                    // skipped silently.
                    WallModel? model = WallRepository.Peek(ent, false);
                    if (model is null) continue;

                    wallCount++;
                    // A wall without a style shows as "(null)". Unless a style with that literal
                    // name exists, the wall is counted as unresolved but kept out of orphanNames
                    // by the next check.
                    string sn      = model.Style?.StyleName ?? "(null)";
                    bool   found2  = StyleManager.Get(sn) is not null;

                    if (found2) okCount++;
                    else if (sn != "(null)") orphanNames.Add(sn);

                    // Only the first 20 walls get a row, but every wall is still counted.
                    if (wallCount <= 20)
                    {
                        string status = found2 ? "✓" : "⚠";
                        sb.AppendLine($"  {status} {string.Format(EvroTec.Properties.Resource.bimDiagMsgWallRow, oid.Handle, sn, found2)}");
                    }
                }

                // Example: 27 walls prints a note that 7 were omitted.
                if (wallCount > 20)
                    sb.AppendLine($"  {string.Format(EvroTec.Properties.Resource.bimDiagMsgWallsOmitted, wallCount - 20)}");

                // wallCount minus okCount includes walls with no style, so it can exceed the
                // number of orphan names.
                sb.AppendLine($"  {string.Format(EvroTec.Properties.Resource.bimDiagMsgWallsSummary, totalEnts, wallCount, okCount, wallCount - okCount)}");
            }
            catch (Exception ex)
            {
                sb.AppendLine($"  ⚠ {string.Format(EvroTec.Properties.Resource.bimDiagWarnScanError, ex.Message)}");
            }

            sb.AppendLine();

            // ── E) Cache consistency ───────────────────────────
            sb.AppendLine(SectionHeader("E", EvroTec.Properties.Resource.bimDiagSecConsistency));
            if (orphanNames.Count == 0)
            {
                sb.AppendLine($"  ✓ {EvroTec.Properties.Resource.bimDiagMsgAllStylesCached}");
            }
            else
            {
                sb.AppendLine($"  ⚠  {string.Format(EvroTec.Properties.Resource.bimDiagWarnMissingStylesCount, orphanNames.Count)}");
                foreach (var name in orphanNames)
                    sb.AppendLine($"     → {string.Format(EvroTec.Properties.Resource.bimDiagMsgMissingStyleItem, name)}");
            }

            sb.AppendLine();

            // ── F) Summary ────────────────────────────────
            sb.AppendLine(SectionHeader("F", EvroTec.Properties.Resource.bimDiagSecSummary));
            // The verdict uses only three checks. The NOD result from section B and the
            // EnsureLoaded comparison from section A do not affect it.
            bool noAnomalies = allStyles.Count > 0 && Overrule.Overruling && orphanNames.Count == 0;
            if (noAnomalies)
            {
                sb.AppendLine($"  ✓ {EvroTec.Properties.Resource.bimDiagMsgNoAnomalies}");
            }
            else
            {
                if (allStyles.Count == 0)
                    sb.AppendLine($"  ⚠  {EvroTec.Properties.Resource.bimDiagWarnSummaryCacheEmpty}");
                if (!Overrule.Overruling)
                    sb.AppendLine($"  ⚠  {EvroTec.Properties.Resource.bimDiagWarnSummaryOverrulingOff}");
                if (orphanNames.Count > 0)
                    sb.AppendLine($"  ⚠  {EvroTec.Properties.Resource.bimDiagWarnSummaryMissingStyles}");
            }

            sb.AppendLine();
            sb.AppendLine("══════════════════════════════════════════════════════════");
            sb.AppendLine($"  {EvroTec.Properties.Resource.bimDiagMsgEnd}");
            sb.AppendLine("══════════════════════════════════════════════════════════");
            sb.AppendLine();

            // The whole report goes out in one WriteMessage, so nothing appears if an exception
            // escapes before this line.
            ed.WriteMessage(sb.ToString());
        }
    }
}
