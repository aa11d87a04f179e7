/*
 * Produces a read-only diagnostic log of the wall-envelope pipeline for a set of selected curves.
 * Each curve must pass a series of filters: it must be a curve, carry BIM data, sit on the current
 * layer, and have a resolvable model and a style with layers. Footprints are then built per layer,
 * and their vertices, bulges, areas and deviation from the wall segments are logged. All
 * footprints and their holes, kept as index-aligned lists, are passed to WallEnvelopeEngine.Build,
 * whose stats feed the union, ring, hull and offset sections. The finally block disposes every
 * footprint and writes the log to a temp file, or to the command line if the write fails.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using EvroTec.Core.BIM.Data;
using EvroTec.Core.BIM.Geometry;
using EvroTec.Core.BIM.Model;
using EvroTec.Core.Graphics;
using EvroTec.Core.Styles;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Exception = System.Exception;

namespace EvroTec.Core.Commands
{
    /// <summary>
    /// WALL_ENVELOPE_DIAG — Diagnostica di sola lettura della pipeline di inviluppo muro.
    ///
    /// Cosa fa, senza NESSUNA scrittura sul DWG:
    ///   [S0] Selezione   : per ogni oggetto, tipo e motivo di esclusione.
    ///   [S1] Footprint   : per ogni strato, outer + voids, vertici/bulge/area, scarti.
    ///   [S2] Unione      : numero di footprint, modo, fallback -> area anello, vertici, bulge.
    ///                      Criterio: areaAnello - areaUnione = area dei fori.
    ///   [S3] Offset      : area e vertici dell'involucro restituito dal motore.
    ///   [S4] Hull        : riportato solo se il motore ha usato il fallback a hull convesso.
    ///
    /// Il comando NON disegna e NON modifica gli oggetti: costruisce gli stessi footprint
    /// del motore e li elimina dopo la lettura. Legge layer corrente e OFFSETGAPTYPE senza
    /// mai scrivere le variabili di sistema.
    /// </summary>
    public class WallEnvelopeDiagCommand
    {
        private const string LOG_TAG = "[WALL_ENVELOPE_DIAG]";
        private const string LOG_FILE = "WALL_ENVELOPE_DIAG.log";
        /// <summary>
        /// Compared with the worst vertex-to-segment distance in drawing units, and only for Line
        /// entities, so arcs and polylines never raise a parity flag.
        /// </summary>
        private const double PARITY_WARN = 0.01;       // scostamento oltre cui le linee segnano parità sospetta
        /// <summary>
        /// A comma-separated list in a DxfCode.Start filter lets any of these entity types through,
        /// so non-BIM curves can still be selected; they are rejected later by the HasBimData
        /// check.
        /// </summary>
        private const string SELECTION_DXF_TYPES = "LINE,ARC,LWPOLYLINE,POLYLINE,SPLINE,CIRCLE,ELLIPSE";

        [CommandMethod("WALL_ENVELOPE_DIAG")]
        public void WallEnvelopeDiag()
        {
            var doc = AcApp.DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            var ed = doc.Editor;

            var selOpts = new PromptSelectionOptions
            {
                MessageForAdding = "\nSeleziona i muri BIM del livello corrente: "
            };
            var filter = new SelectionFilter(new[] { new TypedValue((int)DxfCode.Start, SELECTION_DXF_TYPES) });
            var selResult = ed.GetSelection(selOpts, filter);
            if (selResult.Status != PromptStatus.OK) return;

            var offsetOpts = new PromptDistanceOptions("\nOffset involucro (>= 0) <0>: ")
            {
                AllowNegative = false,
                AllowZero = true,
                AllowNone = true,
                DefaultValue = 0.0,
                UseDefaultValue = true
            };
            var offsetResult = ed.GetDistance(offsetOpts);
            // An empty answer yields None and is treated as offset 0.0, while any other status
            // such as a cancel ends the command without writing a log.
            if (offsetResult.Status != PromptStatus.OK && offsetResult.Status != PromptStatus.None) return;
            double offset = (offsetResult.Status == PromptStatus.OK) ? offsetResult.Value : 0.0;

            ExecuteWallEnvelopeDiag(
                doc,
                new WallEnvelopeDiagParams
                {
                    WallIds = selResult.Value.GetObjectIds(),
                    Offset = offset
                });
        }

        /// <summary>
        /// Takes the ids and the offset from p, so it runs without prompts; a null doc or p throws
        /// before any log or footprint exists.
        /// </summary>
        public static void ExecuteWallEnvelopeDiag(Document doc, WallEnvelopeDiagParams p)
        {
            if (doc == null) throw new ArgumentNullException(nameof(doc));
            if (p == null) throw new ArgumentNullException(nameof(p));

            var ed = doc.Editor;
            var db = doc.Database;
            var log = new StringBuilder();
            var sw = Stopwatch.StartNew();

            // Footprint costruiti per la diagnostica, distrutti nel finally.
            var created = new List<Polyline>();
            // Filled in step with created by AddRange from each footprint result; an entry is null
            // when that outline has no void, and both the area sum and the disposal loop check for
            // that.
            var createdHoles = new List<Polyline>();
            // File.WriteAllText replaces the file, so each run overwrites the previous log in the
            // temp folder.
            string logPath = Path.Combine(Path.GetTempPath(), LOG_FILE);

            try
            {
                // Read once up front; every wall is compared against this name ignoring case, so a
                // wall on any other layer is counted as altroLayer and skipped.
                string currentLayer = ReadCurrentLayerName(db);
                log.AppendLine($"[PRE] layer corrente = {currentLayer}");
                // ReadSysVar never throws, so a missing variable shows up in the log as "n/d
                // (...)" instead of aborting the run.
                log.AppendLine($"[PRE] OFFSETGAPTYPE = {ReadSysVar("OFFSETGAPTYPE")}");
                log.AppendLine($"[PRE] oggetti selezionati = {p.WallIds.Count}   offset = {p.Offset:F3}");

                // ---------------------------------------------------------
                // [S0] + [S1] selezione e footprint (pipeline standard)
                // ---------------------------------------------------------
                int nAccepted = 0, nNotCurve = 0, nNotBim = 0, nWrongLayer = 0,
                    nNoModel = 0, nNoStyle = 0, nSuspectParity = 0,
                    nScarti = 0;

                // Nothing is opened for write, and the commit only closes the transaction.
                using (var tr = db.TransactionManager.StartOpenCloseTransaction())
                {
                    foreach (var wallId in p.WallIds)
                    {
                        // Ids in p can come from outside the filtered prompt, so non-curves are
                        // counted here without being logged by handle.
                        var ent = tr.GetObject(wallId, OpenMode.ForRead) as Curve;
                        if (ent == null)
                        {
                            nNotCurve++;
                            continue;
                        }
                        string handle = ent.Handle.ToString();

                        if (!WallRepository.HasBimData(wallId, tr))
                        {
                            nNotBim++;
                            log.AppendLine($"[S0] {handle} {ent.GetType().Name}: non e' un muro BIM (saltato)");
                            continue;
                        }
                        if (!ent.Layer.Equals(currentLayer, StringComparison.OrdinalIgnoreCase))
                        {
                            nWrongLayer++;
                            log.AppendLine($"[S0] {handle} {ent.GetType().Name}: layer \"{ent.Layer}\" != corrente (saltato)");
                            continue;
                        }

                        // The model is resolved in order from the overrule cache, then Peek on the
                        // entity, then Load from the database, and modelSource records which step
                        // produced it for the [S0] line.
                        string modelSource = "cache";
                        var model = BimOverrule.GetFromCache(wallId);
                        if (model == null)
                        {
                            model = WallRepository.Peek(ent, isVerbose: false);
                            modelSource = "peek";
                        }
                        if (model == null)
                        {
                            model = WallRepository.Load(tr, wallId);
                            modelSource = "load";
                        }
                        if (model == null)
                        {
                            nNoModel++;
                            log.AppendLine($"[S0] {handle}: modello BIM non leggibile (saltato)");
                            continue;
                        }
                        // A style that is missing or has no layers would give no footprints, so
                        // the wall is excluded before it is counted as accepted.
                        var style = StyleManager.Get(model.Style.StyleName);
                        if (style == null || style.Layers.Count == 0)
                        {
                            nNoStyle++;
                            log.AppendLine($"[S0] {handle}: stile \"{model.Style.StyleName}\" assente o senza strati (saltato)");
                            continue;
                        }

                        nAccepted++;
                        log.AppendLine(
                            $"[S0] {handle} {ent.GetType().Name} stile={model.Style.StyleName} strati={style.Layers.Count} " +
                            $"J={model.Params.JustificationOffset:F2} flip={model.Params.FlipNormal} modello={modelSource} " +
                            $"topo[{DescribeTopology(model, style.Layers.Count)}]");

                        // The using disposes the result object; its polylines survive only because
                        // the lists are emptied below after being moved into created and
                        // createdHoles.
                        using (var fr = WallBorderComputer.ComputeWallFootprints(ent, model, style))
                        {
                            // Riferimento indipendente per la verifica di parità.
                            var segs = WallBorderComputer.ComputeWallSegments(ent, model, style, null, null);

                            for (int i = 0; i < fr.Outlines.Count; i++)
                            {
                                var pl = fr.Outlines[i];
                                var hole = fr.Holes[i];

                                // Takes the largest deviation over the outline and, if present,
                                // the hole. When there are no segments the value is NaN, and since
                                // NaN > PARITY_WARN is false, no parity flag is raised.
                                double scostamento = MaxVertexDeviation(pl, segs);
                                if (hole != null)
                                    scostamento = Math.Max(scostamento, MaxVertexDeviation(hole, segs));
                                bool parityDev = (ent is Line) && scostamento > PARITY_WARN;
                                if (parityDev) nSuspectParity++;

                                // The net area of a ring-shaped layer is the outline area minus
                                // the hole area; for example, an outline of 12.0 with a hole of
                                // 4.0 gives 8.0.
                                double area = pl.Area - (hole != null ? hole.Area : 0.0);
                                string holeInfo = hole != null
                                    ? $" CORONA(foro: vertici={hole.NumberOfVertices} area={hole.Area:F6})"
                                    : "";
                                log.AppendLine(
                                    $"[S1]   strato {fr.LayerIndices[i]}: vertici={pl.NumberOfVertices} bulge={CountBulges(pl)} " +
                                    $"area={area:F6}{holeInfo} scostoVertici={scostamento:E2}{(parityDev ? "  <-- PARITA'?" : "")}");
                            }

                            foreach (string issue in fr.Issues)
                            {
                                nScarti++;
                                log.AppendLine($"[S1]   scarto: {issue}");
                            }

                            // Ownership passes here to created and createdHoles, which the finally
                            // block disposes whether or not later steps fail.
                            created.AddRange(fr.Outlines);
                            createdHoles.AddRange(fr.Holes);
                            // I Polyline non sono copiati: tolgo la proprietà al risultato per non
                            // disporli due volte (la disposizione è di WallEnvelopeDiag).
                            fr.Outlines.Clear();
                            fr.Holes.Clear();
                            fr.LayerIndices.Clear();
                        }
                    }
                    tr.Commit();
                }
                log.AppendLine($"[S0] riepilogo: muri validi={nAccepted}  nonCurve={nNotCurve}  nonBIM={nNotBim}  " +
                               $"altroLayer={nWrongLayer}  senzaModello={nNoModel}  senzaStile={nNoStyle}");

                // Uses the same outline-minus-hole rule as [S1], so it can be compared with
                // stats.FootprintAreaSum logged in [S2].
                double sumAreas = 0.0;
                for (int i = 0; i < created.Count; i++)
                    sumAreas += created[i].Area - (createdHoles[i] != null ? createdHoles[i].Area : 0.0);
                log.AppendLine($"[S1] riepilogo: footprint={created.Count}  sommaAree={sumAreas:F6}  " +
                               $"scarti={nScarti}  sospettiParita={nSuspectParity}");

                // Returning here still runs the finally block, so the log, with its [S0] and [S1]
                // details, is written even when no wall was accepted.
                if (created.Count == 0)
                {
                    log.AppendLine("[S2] nessun footprint: pipeline non eseguita");
                    ed.WriteMessage($"\n{LOG_TAG} nessun muro BIM valido sul layer corrente nella selezione.");
                    return;
                }

                // ---------------------------------------------------------
                // [S2] + [S3] + [S4] motore di inviluppo
                // ---------------------------------------------------------
                var stats = new EnvelopeStats();
                // The engine receives the holes list aligned with created and fills stats. The
                // using disposes only res, while created and createdHoles remain owned by this
                // method.
                using (var res = WallEnvelopeEngine.Build(created, p.Offset, stats, createdHoles))
                {
                    log.AppendLine($"[S2] footprint={stats.FootprintCount} sommaAree={stats.FootprintAreaSum:F6} " +
                                   $"areaUnione={stats.UnionArea:F6}");
                    log.AppendLine($"[S2] spigoli={stats.ExplodedEdges} loop={stats.LoopCount} " +
                                   $"esterni={stats.TopLevelCount} fori={stats.HoleCount}");
                    log.AppendLine($"[S2] modo={res.Mode} fallback={res.Fallback}" +
                                   (res.FallbackDetail != null ? $" ({res.FallbackDetail})" : ""));
                    if (res.Ring != null)
                    {
                        log.AppendLine($"[S2] anello: vertici={stats.RingVertices} bulge={CountBulges(res.Ring)} " +
                                       $"area={stats.RingArea:F6}");
                        // For example, a ring area of 100.0 and a union area of 80.0 give 20.0,
                        // which should match the total area of the holes enclosed by the walls.
                        log.AppendLine($"[S2] verifica: areaAnello - areaUnione = {F(stats.RingArea - stats.UnionArea)} (area foro attesa)");
                        DumpVertices(log, "[S2] anello", res.Ring);
                    }

                    // The hull point count is only meaningful when the engine fell back to a
                    // convex hull, so it is logged in that mode alone.
                    if (res.Mode == EnvelopeMode.ConvexHullFallback)
                        log.AppendLine($"[S4] hull: punti={stats.HullPoints}");

                    if (res.Envelope != null)
                    {
                        log.AppendLine($"[S3] offset={p.Offset:F3} -> vertici={stats.EnvelopeVertices} " +
                                       $"bulge={CountBulges(res.Envelope)} area={stats.EnvelopeArea:F6}");
                        DumpVertices(log, "[S3] involucro", res.Envelope);
                    }

                    foreach (string note in stats.Notes)
                        log.AppendLine($"[S3] nota: {note}");
                    if (res.Error != null)
                        log.AppendLine($"[S3] ERRORE: {res.Error}");

                    // The command line gets a single-line summary, while the full detail goes only
                    // to the log file.
                    ed.WriteMessage(
                        $"\n{LOG_TAG} muri={nAccepted} footprint={stats.FootprintCount} " +
                        $"areaUnione={stats.UnionArea:F4} loop={stats.LoopCount} fori={stats.HoleCount} " +
                        $"modo={res.Mode} anello={stats.RingArea:F4} involucro={stats.EnvelopeArea:F4}");
                }
            }
            catch (Exception ex)
            {
                // The log keeps the full exception with its stack trace, while the command line
                // shows only the message.
                log.AppendLine($"[ERRORE] {ex}");
                ed.WriteMessage($"\n{LOG_TAG} [ERRORE] {ex.Message}");
            }
            finally
            {
                // Outlines are never null, but hole entries can be, hence the extra null check;
                // the IsDisposed checks skip any polyline already disposed.
                foreach (var pl in created)
                    if (!pl.IsDisposed) pl.Dispose();
                foreach (var h in createdHoles)
                    if (h != null && !h.IsDisposed) h.Dispose();

                log.AppendLine($"[POST] tempo = {sw.ElapsedMilliseconds} ms");
                try
                {
                    File.WriteAllText(logPath, log.ToString());
                    ed.WriteMessage($"\n{LOG_TAG} log scritto in: {logPath}\n");
                }
                catch (Exception ex)
                {
                    // When the file cannot be written, the whole log is printed to the command
                    // line so the diagnostic is not lost.
                    ed.WriteMessage($"\n{LOG_TAG} log non scrivibile ({ex.Message}). Contenuto:\n{log}\n");
                }
            }
        }

        // ------------------------------------------------------------------
        // helper
        // ------------------------------------------------------------------

        private static string ReadCurrentLayerName(Database db)
        {
            // Il nome del layer corrente è nella tabella dei layer: StartOpenCloseTransaction
            // serve solo a leggerlo senza entrare in una Transaction completa.
            using (var tr = db.TransactionManager.StartOpenCloseTransaction())
            {
                // db.Clayer holds the ObjectId of the current layer's table record, which is
                // opened read-only to get its name.
                var ltr = (LayerTableRecord)tr.GetObject(db.Clayer, OpenMode.ForRead);
                string name = ltr.Name;
                tr.Commit();
                return name;
            }
        }

        /// <summary>
        /// Converts the value to text and turns any failure into an "n/d" string with the exception
        /// message, keeping the [PRE] line informative.
        /// </summary>
        private static string ReadSysVar(string name)
        {
            try
            {
                return Convert.ToString(AcApp.GetSystemVariable(name));
            }
            catch (Exception e)
            {
                return "n/d (" + e.Message + ")";
            }
        }

        /// <summary>
        /// Stato topologico di ogni strato: stato di join iniziale/finale e presenza degli slice pivot.
        /// </summary>
        private static string DescribeTopology(WallModel model, int layerCount)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < layerCount; i++)
            {
                if (i > 0) sb.Append(" | ");
                if (!model.Topology.Layers.TryGetValue(i, out var lt))
                {
                    sb.Append($"L{i}:assente");
                    continue;
                }
                sb.Append($"L{i}:{lt.StartJoinState}/{lt.EndJoinState} slice=")
                  .Append(lt.StartSlicePivot != null ? 'S' : '-')
                  .Append(lt.EndSlicePivot != null ? 'E' : '-');
            }
            return sb.ToString();
        }

        /// <summary>
        /// Always uses six decimals and a dot separator, unlike the interpolated :F6 values
        /// elsewhere, which follow the current culture.
        /// </summary>
        private static string F(double d) => d.ToString("F6", CultureInfo.InvariantCulture);

        private static void DumpVertices(StringBuilder log, string tag, Polyline pl)
        {
            int n = pl.NumberOfVertices;
            for (int i = 0; i < n; i++)
            {
                var pt = pl.GetPoint2dAt(i);
                // The bulge printed on vertex i belongs to the segment that starts at that vertex.
                log.AppendLine($"{tag}  v{i}: {F(pt.X)} {F(pt.Y)} bulge={F(pl.GetBulgeAt(i))}");
            }
        }

        /// <summary>
        /// Counts the vertices whose outgoing segment is an arc; the 1e-12 tolerance keeps tiny
        /// numerical bulges from being counted as arcs.
        /// </summary>
        private static int CountBulges(Polyline pl)
        {
            int n = pl.NumberOfVertices;
            int c = 0;
            for (int i = 0; i < n; i++)
                if (Math.Abs(pl.GetBulgeAt(i)) > 1e-12) c++;
            return c;
        }

        /// <summary>Massima distanza dei vertici dal segmento di riferimento più vicino.</summary>
        private static double MaxVertexDeviation(Polyline pl, List<WallBorderComputer.Segment> segs)
        {
            if (segs == null || segs.Count == 0) return double.NaN;
            double worst = 0.0;
            int n = pl.NumberOfVertices;
            for (int i = 0; i < n; i++)
            {
                var pt = pl.GetPoint3dAt(i);
                double min = double.MaxValue;
                foreach (var s in segs)
                {
                    double d = PointSegmentDistance(pt, s.Start, s.End);
                    if (d < min) min = d;
                }
                if (min > worst) worst = min;
            }
            return worst;
        }

        /// <summary>
        /// The distance is measured in the XY plane, ignoring Z. For a=(0,0), b=(10,0) and
        /// p=(15,3), t=1.5 is clamped to 1, so the closest point is (10,0) and the distance is √34
        /// ≈ 5.83.
        /// </summary>
        private static double PointSegmentDistance(Point3d p, Point3d a, Point3d b)
        {
            double dx = b.X - a.X;
            double dy = b.Y - a.Y;
            double len2 = dx * dx + dy * dy;
            // A near-zero segment length would make the division blow up, so t=0 is used and the
            // distance becomes the distance to a.
            double t = len2 < 1e-18 ? 0.0 : ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / len2;
            if (t < 0.0) t = 0.0;
            if (t > 1.0) t = 1.0;
            double cx = p.X - (a.X + dx * t);
            double cy = p.Y - (a.Y + dy * t);
            return Math.Sqrt(cx * cx + cy * cy);
        }
    }
}
