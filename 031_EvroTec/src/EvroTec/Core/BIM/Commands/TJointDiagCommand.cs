/*
 * Checks how wall joins are resolved: it logs the state of every BIM wall on the current layer
 * before and after TopologyOrchestrator.Run, then writes the collected lines to a file in the temp
 * folder. Execute owns a single list of lines. The dump helpers append to it, and during the run
 * both solvers' static DebugLog delegates append to it as well. Each dump pass opens its own
 * transaction and loads each wall's curve, WallModel and style into a W record. It then logs the
 * topology of each layer and the nearest-wall context of each end. The pass after the run also
 * checks the computed outline segments, and it returns a tally of end states that is echoed to the
 * command line.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using EvroTec.Core.BIM.Data;
using EvroTec.Core.BIM.Geometry;
using EvroTec.Core.BIM.Logic;
using EvroTec.Core.BIM.Model;
using EvroTec.Core.Styles;

namespace EvroTec.Core.BIM.Commands
{
    /// <summary>
    /// Diagnostica del solver topologico: dump dello stato dei muri (asse,
    /// TopologyModel, stile), esecuzione di TopologyOrchestrator.Run con il
    /// DebugLog del solver, ed ispezione della sagoma estrusa (estremi del
    /// segmento, attribuzione alle caps, tolleranza TOL = 0.001).
    ///
    /// Produce TJOINT_DIAG.log nella cartella temporanea (riscritto ad ogni esecuzione).
    /// </summary>
    public class TJointDiagCommand
    {
        /// <summary>
        /// Distance tolerance in drawing units, used for the "foot" test in EndContext and as the
        /// minimum length of a cap segment in RenderCheck.
        /// </summary>
        private const double TOL = 0.001;

        [CommandMethod("TJOINT_DIAG")]
        public void TJointDiag()
        {
            Execute(Application.DocumentManager.MdiActiveDocument);
        }

        public static void Execute(Document doc)
        {
            if (doc == null) return;
            var ed = doc.Editor;
            var db = doc.Database;
            var log = new List<string>();
            var path = Path.Combine(Path.GetTempPath(), "TJOINT_DIAG.log");
            try
            {
                // The document lock covers both dumps and the run, since TopologyOrchestrator.Run
                // receives the database.
                using (doc.LockDocument())
                {
                    log.Add($"[TJOINT_DIAG] {DateTime.Now:yyyy-MM-dd HH:mm:ss}");
                    log.Add("[BUILD] TopologyLayerSolver=solver-2026-10-07-envelope-closed");
                    DumpWalls(db, "PRE", log, false);

                    log.Add("[RUN] TopologyOrchestrator.Run(db) — inizio");
                    // Both static hooks point at the local list, so solver messages land between
                    // the PRE and POST sections in the order they are emitted.
                    TopologyOrchestrator.DebugLog = s => log.Add(s);
                    TopologyLayerSolver.DebugLog = s => log.Add(s);
                    try { TopologyOrchestrator.Run(db); }
                    finally
                    {
                        // Resetting in finally keeps the static delegates from holding this list
                        // after an exception escapes Run.
                        TopologyOrchestrator.DebugLog = null;
                        TopologyLayerSolver.DebugLog = null;
                    }
                    log.Add("[RUN] TopologyOrchestrator.Run(db) — fine");

                    var counts = DumpWalls(db, "POST", log, true);

                    // WriteAllLines replaces any existing file at this path.
                    File.WriteAllLines(path, log, Encoding.UTF8);
                    ed.WriteMessage($"\n[TJOINT_DIAG] {log.Count} righe → {path}");
                    // Keys have the form START:state, END:state or NOLAYERS, and they are sorted
                    // so the output is stable from run to run.
                    ed.WriteMessage("\n[TJOINT_DIAG] Stati estremi (POST, strato 0): "
                        + (counts.Count == 0 ? "(nessuno)" : string.Join(", ", counts.OrderBy(k => k.Key).Select(k => $"{k.Key}={k.Value}"))));
                }
            }
            catch (global::System.Exception ex)
            {
                log.Add($"[ERRORE] {ex}");
                // Writing the partial log may itself fail. That failure is swallowed so that the
                // editor message below is still shown.
                try { File.WriteAllLines(path, log, Encoding.UTF8); } catch { }
                ed.WriteMessage($"\n[TJOINT_DIAG] Errore: {ex.Message} (log parziale in {path})");
            }
        }

        // --------------------------------------------------------------
        // Dump dello stato dei muri
        // --------------------------------------------------------------

        private static Dictionary<string, int> DumpWalls(Database db, string tag,
            List<string> log, bool withRender)
        {
            // The tally is filled only by DumpWall, and only for walls whose curve, model and
            // style all loaded.
            var counts = new Dictionary<string, int>();
            using (var tr = db.TransactionManager.StartTransaction())
            {
                var walls = new List<W>();
                foreach (var id in CollectWallIds(db, tr))
                {
                    try
                    {
                        var curve = tr.GetObject(id, OpenMode.ForRead) as Curve;
                        var model = WallRepository.Load(tr, id);
                        var style = model != null ? StyleManager.Get(model.Style?.StyleName) : null;
                        // A wall whose curve, model or style is missing is logged with a flag for
                        // each part, and it is left out of both the dump and the neighbour search.
                        if (curve == null || model == null || style == null)
                        {
                            log.Add($"[{tag}] muro={id.Handle} NON CARICABILE (curve={curve != null} model={model != null} style={style != null})");
                            continue;
                        }
                        walls.Add(new W { Id = id, C = curve, M = model, S = style });
                    }
                    catch (global::System.Exception ex) { log.Add($"[{tag}] muro={id.Handle} errore caricamento: {ex.Message}"); }
                }
                log.Add($"[{tag}] muri nel layer corrente: {walls.Count}");

                foreach (var w in walls)
                {
                    // A failure in one wall's dump is logged and the loop moves on, so one bad
                    // wall does not hide the others.
                    try { DumpWall(tag, w, walls, log, withRender, counts); }
                    catch (global::System.Exception ex) { log.Add($"[{tag}] muro={w.Id.Handle} errore dump: {ex.Message}"); }
                }
                // Every object is opened for read, so the commit only ends the transaction
                // cleanly.
                tr.Commit();
            }
            return counts;
        }

        private static void DumpWall(string tag, W w, List<W> all, List<string> log,
            bool withRender, Dictionary<string, int> counts)
        {
            // This is the chord from start to end, which equals the axis length only for straight
            // curves. RenderCheck relies on it only for Line axes.
            double len = w.C.StartPoint.DistanceTo(w.C.EndPoint);
            log.Add($"[{tag}] muro={w.Id.Handle} tipo={w.C.GetType().Name} stile={w.M.Style?.StyleName} " +
                $"spess={F(w.S.Thickness)} layersStile={w.S.Layers.Count} layersTopo={w.M.Topology.Layers.Count} " +
                $"lung={F(len)} giust={F(w.M.Params.JustificationOffset)} flip={w.M.Params.FlipNormal}");

            // Layers are dumped in ascending key order, and the lowest key is the one counted in
            // the tally.
            var keys = w.M.Topology.Layers.Keys.OrderBy(k => k).ToList();
            foreach (var k in keys)
            {
                var t = w.M.Topology.Layers[k];
                log.Add($"[{tag}]   L{k} START state={t.StartJoinState ?? "null"} pivot={P(t.StartSlicePivot)} dir={V(t.StartSliceDir)}");
                log.Add($"[{tag}]   L{k} END   state={t.EndJoinState ?? "null"} pivot={P(t.EndSlicePivot)} dir={V(t.EndSliceDir)}");
            }
            if (keys.Count > 0)
            {
                var t0 = w.M.Topology.Layers[keys[0]];
                // Example: a wall whose first layer has StartJoinState "NODE" and a null
                // EndJoinState adds one to START:NODE and one to END:null.
                Count(counts, "START:" + (t0.StartJoinState ?? "null"));
                Count(counts, "END:" + (t0.EndJoinState ?? "null"));
            }
            else Count(counts, "NOLAYERS");

            log.Add($"[{tag}]   ctx START: {EndContext(w, true, all)}");
            log.Add($"[{tag}]   ctx END  : {EndContext(w, false, all)}");

            if (withRender) RenderCheck(w, len, log);
        }

        /// <summary>Contesto di un estremo: muro piu' vicino, geometria del rilevamento
        /// (asse via BuildNodes; snap via SnapDanglingEndsToFaces) e stato atteso.</summary>
        private static string EndContext(W w, bool isStart, List<W> all)
        {
            // The closest point is searched with extend = false, so each neighbour counts only
            // along its real extent and not along its extension.
            var p = isStart ? w.C.StartPoint : w.C.EndPoint;
            W near = null;
            double best = double.MaxValue;
            Point3d on = Point3d.Origin;
            foreach (var o in all)
            {
                if (o.Id == w.Id) continue;
                var q = o.C.GetClosestPointTo(p, false);
                double d = q.DistanceTo(p);
                if (d < best) { best = d; near = o; on = q; }
            }
            if (near == null) return "nessun altro muro";

            // Piede: il punto piu' vicino coincide (entro TOL) con un estremo del muro vicino.
            bool isFoot = Math.Min(on.DistanceTo(near.C.StartPoint), on.DistanceTo(near.C.EndPoint)) <= TOL;

            // Offset del muro vicino.
            double thicknessNear = near.S.Thickness;
            BimGeomUtils.ComputeOffsets(thicknessNear, near.M.Params.JustificationOffset, out double hiOff, out double loOff);
            if (near.M.Params.FlipNormal) BimGeomUtils.FlipOffsets(ref hiOff, ref loOff);
            double nodeRadius = TopologyOrchestrator.JoinSnapRadius;
            double snapTol = TopologyOrchestrator.JoinSnapRadius;

            // Angolo tra i due assi: sotto 11.5 gradi il NODE non e' previsto.
            double angle = double.NaN;
            try
            {
                // If any derivative or parameter lookup throws, angle stays NaN and tee is false.
                var vThis = w.C.GetFirstDerivative(isStart ? w.C.StartParam : w.C.EndParam).GetNormal();
                double para = near.C.GetParameterAtPoint(on);
                var vNear = near.C.GetFirstDerivative(para).GetNormal();
                // Taking the absolute dot product folds the angle into 0–90°, so the direction in
                // which either axis was drawn does not matter. Min(1, ...) keeps rounding error
                // from sending Acos to NaN.
                angle = Math.Acos(Math.Min(1.0, Math.Abs(vThis.DotProduct(vNear)))) * 180.0 / Math.PI;
            }
            catch { }
            bool tee = !double.IsNaN(angle) && angle < 11.5;

            string exp;
            // The order of the branches matters. Because nodeRadius and snapTol are the same
            // value, SNAP is reached only when an end lies within the radius and tee is true.
            // Example: a perpendicular neighbour at 90° within the radius gives NODE.
            if (isFoot)
                exp = "NESSUNO (piede sull'estremo del muro vicino: nodo d'angolo/L)";
            else if (best <= nodeRadius && !tee)
                exp = "NODE (BuildNodes, braccio SIDE sul master)";
            else if (best <= snapTol)
                exp = "SNAP (SnapDanglingEndsToFaces)";
            else exp = "NESSUNO (estremo libero)";

            return $"piuVicino={near.Id.Handle} d_asse={F(best)} soglia_nodo={F(nodeRadius)} raggio_snap={F(snapTol)} " +
                   $"angolo={F(angle)}gr -> previsto={exp}";
        }

        // --------------------------------------------------------------
        // Ispezione della sagoma
        // --------------------------------------------------------------

        private static void RenderCheck(W w, double len, List<string> log)
        {
            // Only straight axes are checked, because the projection below uses the start point
            // and a single fixed direction.
            if (!(w.C is Line))
            {
                log.Add($"[S4]   asse non-Line: controllo segmenti non eseguito");
                return;
            }

            // Il controllo segue l'asse: estensione dei segmenti oltre gli estremi
            // e presenza delle caps trasversali.
            List<EvroTec.Core.BIM.Data.WallBorderComputer.Segment> segs;
            try { segs = EvroTec.Core.BIM.Data.WallBorderComputer.ComputeWallSegments(w.C, w.M, w.S, null, null); }
            catch (global::System.Exception ex) { log.Add($"[S4]   ComputeWallSegments ERRORE: {ex.Message}"); return; }

            // Each segment endpoint is projected onto the axis, measured from the start point. A
            // negative value lies before START, and a value greater than len lies past END.
            var from = ((Line)w.C).StartPoint;
            var dir = (((Line)w.C).EndPoint - from).GetNormal();
            double lo = double.MaxValue, hi = double.MinValue;
            int capS = 0, capE = 0;
            foreach (var s in segs)
            {
                double aS = (s.Start - from).DotProduct(dir);
                double aE = (s.End - from).DotProduct(dir);
                lo = Math.Min(lo, Math.Min(aS, aE));
                hi = Math.Max(hi, Math.Max(aS, aE));
                var d = s.End - s.Start;
                // A cap is any segment longer than TOL whose direction has a cosine below 0.01
                // against the axis, meaning it is within roughly 0.6° of perpendicular.
                if (d.Length > TOL && Math.Abs(d.GetNormal().DotProduct(dir)) < 0.01)
                {
                    // A cap is assigned by where its midpoint falls. Example: with len = 5, a cap
                    // projected at 0 counts for START and one at 5 counts for END.
                    if ((aS + aE) * 0.5 <= len * 0.5) capS++; else capE++;
                }
            }
            // With no segments, lo and hi would still hold their initial extremes, so the summary
            // line is skipped.
            if (segs.Count == 0)
            {
                log.Add($"[S4] muro={w.Id.Handle} nessun segmento prodotto");
                return;
            }
            // Example: segments spanning from -0.1 to 5.2 on a 5-unit axis report START extension
            // 0.100 and END extension 0.200.
            log.Add($"[S4] muro={w.Id.Handle} segmenti={segs.Count} " +
                $"estensioneSTART={F(-lo)} (positivo = oltre l'estremo START) " +
                $"estensioneEND={F(hi - len)} (positivo = oltre l'estremo END) " +
                $"capSTART={capS > 0} capEND={capE > 0}");
        }

        // --------------------------------------------------------------
        // Helper
        // --------------------------------------------------------------

        private static List<ObjectId> CollectWallIds(Database db, Transaction tr)
        {
            var ids = new List<ObjectId>();
            var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
            foreach (ObjectId id in ms)
            {
                // Only model-space walls that are not erased, carry BIM data and sit on the
                // current layer (Clayer) are collected. Walls on other layers are left out of the
                // dumps and of the neighbour search.
                if (id.IsErased || !WallRepository.HasBimData(id, tr)) continue;
                var e = tr.GetObject(id, OpenMode.ForRead) as Entity;
                if (e == null || e.LayerId != db.Clayer) continue;
                ids.Add(id);
            }
            return ids;
        }

        private static void Count(Dictionary<string, int> d, string key)
        {
            d[key] = d.TryGetValue(key, out int v) ? v + 1 : 1;
        }

        /// <summary>
        /// The invariant culture keeps the decimal point as "." in the log, whatever the locale is
        /// set to.
        /// </summary>
        private static string F(double v) => v.ToString("F3", CultureInfo.InvariantCulture);

        /// <summary>
        /// Only X and Y are printed; Z is dropped from pivots and, in V, from directions.
        /// </summary>
        private static string P(Point3d? p) => p == null ? "null" : $"({F(p.Value.X)},{F(p.Value.Y)})";

        private static string V(Vector3d? v) => v == null ? "null" : $"({F(v.Value.X)},{F(v.Value.Y)})";

        /// <summary>
        /// A per-pass bundle of a wall's id, axis curve, model and style. The curve comes from the
        /// dump's transaction and is used only while that transaction is open.
        /// </summary>
        private class W
        {
            public ObjectId Id;
            public Curve C;
            public WallModel M;
            public WallStyle S;
        }
    }
}
