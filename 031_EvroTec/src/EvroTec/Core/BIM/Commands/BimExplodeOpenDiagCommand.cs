using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace EvroTec.Core.BIM.Commands
{
    /// <summary>
    /// Diagnosi: perche' una catena visibilmente aperta viene ancora
    /// rifiutata da BIM_CREATE_WALL_FROM_EXPLODE_OPEN?
    ///
    /// Il comando legge tutti i segmenti (Line/Arc) sia sui layer *_EXP sia su *_EXP_OPEN,
    /// con handle, layer e tipo, li analizza insieme come loop e riporta per ogni segmento
    /// su *_EXP_OPEN il suo stato (closed/partial/open) e il segmento *_EXP piu' vicino
    /// a ciascun estremo. Il risultato viene stampato a terminale e scritto in un log file
    /// in %TEMP%.
    /// </summary>
    public class BimExplodeOpenDiagCommand
    {
        private const string TAG      = "[BIM_EXPLODE_OPEN_DIAG]";
        private const string LOG_FILE = "bim_explode_open.log";
        private const string EXP      = "_EXP";
        private const string EXP_OPEN = "_EXP_OPEN";

        /// <summary>Numero massimo di segmenti _EXP_OPEN stampati nel dettaglio.</summary>
        private const int MAX_LINES = 40;

        /// <summary>
        /// 5.0/1000.0 = 0.005 drawing units. It is passed as the snap tolerance to the loop
        /// analysis only; the near-miss band in P2 (0.001 to 0.1) is a separate printed threshold.
        /// </summary>
        private const double SNAP_TOL = 5.0 / 1000.0;

        [CommandMethod("BIM_EXPLODE_OPEN_DIAG")]
        public void Diag()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            ExecuteBimExplodeOpenDiag(doc);
        }

        public static void ExecuteBimExplodeOpenDiag(Document doc)
        {
            Editor ed = doc.Editor;
            Database db = doc.Database;
            StringBuilder log = new StringBuilder();

            void Log(string t)
            {
                log.AppendLine(t);
                ed.WriteMessage("\n" + t);
            }

            // ----------------------------------------------------------------
            //  Previsioni stampate PRIMA di guardare i dati (falsificabili).
            //  Per ogni segmento su *_EXP_OPEN il log riporta poi lo stato nel
            //  loop e, per ogni estremo, la distanza dal segmento _EXP piu'
            //  vicino: e' la riga che conferma o smentisce le previsioni.
            // ----------------------------------------------------------------
            Log($"{TAG} === PREVISIONI (falsificabili) ===");
            Log($"{TAG} P1: i segmenti della catena su *{EXP_OPEN} risultano 'closed' se analizzati insieme a tutta la *{EXP} (chiude un loop con geometria non-muro o con altri muri)");
            Log($"{TAG} P2: se restano 'open', l'estremo libero ha un vicino *{EXP} a distanza 0.001 < d < 0.1 (near-miss)");
            Log($"{TAG} P3: se restano 'open' senza vicini entro 0.1, la chiusura vista a schermo e' solo ottica");

            List<Item> items = new List<Item>();

            // This transaction only opens objects for reading, and only coordinates and strings
            // are copied into Item, so nothing here depends on the entities after it closes.
            using (OpenCloseTransaction tx = db.TransactionManager.StartOpenCloseTransaction())
            {
                BlockTableRecord ms = (BlockTableRecord)tx.GetObject(
                    SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);

                foreach (ObjectId id in ms)
                {
                    if (id.IsErased) continue;
                    Entity ent = tx.GetObject(id, OpenMode.ForRead) as Entity;
                    if (ent == null) continue;

                    // The layer test is case-insensitive and only looks at the suffix, so any
                    // layer whose name ends in _EXP or _EXP_OPEN is read, whatever its prefix.
                    bool openLayer = ent.Layer.EndsWith(EXP_OPEN, StringComparison.OrdinalIgnoreCase);
                    // Every name ending in _EXP_OPEN does not end in _EXP, so expLayer is true
                    // only for plain *_EXP layers; an entity is tagged as one kind or the other,
                    // never both.
                    bool expLayer  = ent.Layer.EndsWith(EXP, StringComparison.OrdinalIgnoreCase);
                    if (!openLayer && !expLayer) continue;

                    Point3d sA, sB;
                    string kind;
                    if (ent is Line ln)
                    {
                        sA = ln.StartPoint; sB = ln.EndPoint; kind = "Line";
                    }
                    else if (ent is Arc ar)
                    {
                        sA = ar.StartPoint; sB = ar.EndPoint; kind = "Arc";
                    }
                    else continue;

                    items.Add(new Item
                    {
                        A = sA, B = sB,
                        Kind = kind,
                        Handle = id.Handle.ToString(),
                        Layer = ent.Layer,
                        IsOpenLayer = openLayer
                    });
                }
            }

            int nOpen = 0;
            foreach (Item it in items) if (it.IsOpenLayer) nOpen++;

            Log($"{TAG} tolleranza di aggancio={SNAP_TOL.ToString("F4", CultureInfo.InvariantCulture)}");
            Log($"{TAG} segmenti letti={items.Count} (su *{EXP_OPEN}={nOpen}, su *{EXP}={items.Count - nOpen})");

            // With no *_EXP_OPEN segments there is nothing to report, so the loop analysis is
            // skipped, but the header lines and counts are still written to the log.
            if (nOpen == 0)
            {
                WriteLog(ed, log);
                return;
            }

            // The analyzer gets both layer sets together, so an open-layer segment can close a
            // loop only through *_EXP geometry. srcIdx is the identity map, so res.Pieces[i] lines
            // up with items[i].
            List<(Point3d A, Point3d B)> geo = new List<(Point3d, Point3d)>(items.Count);
            List<int> srcIdx = new List<int>(items.Count);
            for (int i = 0; i < items.Count; i++)
            {
                geo.Add((items[i].A, items[i].B));
                srcIdx.Add(i);
            }

            BimLoopAnalyzer.Result res = BimLoopAnalyzer.Analyze(geo, srcIdx, SNAP_TOL);

            string State(int idx)
            {
                List<BimLoopAnalyzer.Piece> pieces = res.Pieces[idx];
                // A null piece list for an index is reported as closed, and so is an empty list,
                // since no piece is open.
                if (pieces == null) return "closed";
                bool anyOpen = false;
                bool allOpen = true;
                foreach (BimLoopAnalyzer.Piece pc in pieces)
                {
                    if (pc.Open) anyOpen = true;
                    else allOpen = false;
                }
                if (!anyOpen) return "closed";
                if (!allOpen) return "partial";
                return "open";
            }

            // Ogni segmento ricade in esattamente uno di tre stati:
            //   closed  -> tutti i suoi pezzi chiudono un loop
            //   partial -> alcuni suoi pezzi chiudono, altri no
            //   open    -> nessun suo pezzo chiude un loop
            int nClosed = 0, nPartial = 0, nOpenR = 0, nInOpenLoop = 0;
            for (int i = 0; i < items.Count; i++)
            {
                string st = State(i);
                if (items[i].IsOpenLayer)
                {
                    if (st == "closed") nClosed++;
                    else if (st == "partial") nPartial++;
                    else nOpenR++;
                }
                else if (st != "closed")
                {
                    nInOpenLoop++;
                }
            }
            Log($"{TAG} segmenti su *{EXP_OPEN}: chiusi insieme a *{EXP}={nClosed} parziali={nPartial} ancora aperti={nOpenR} | segmenti su *{EXP} che risultano aperti={nInOpenLoop}");

            int shown = 0;
            for (int i = 0; i < items.Count; i++)
            {
                if (!items[i].IsOpenLayer) continue;
                // Only the first MAX_LINES open-layer segments, in model-space order, get a detail
                // line. The counts above always cover all of them, and the trailing line reports
                // how many were left out.
                if (shown >= MAX_LINES) break;
                shown++;

                Item it = items[i];
                Log($"{TAG} [{it.Handle}] {it.Kind} layer={it.Layer} stato={State(i)} A=({F(it.A.X)},{F(it.A.Y)}) B=({F(it.B.X)},{F(it.B.Y)}) | vicino_EXP@A={Nearest(items, it.A)} vicino_EXP@B={Nearest(items, it.B)}");
            }
            if (nOpen > shown)
                Log($"{TAG} ... altri {nOpen - shown} segmenti non stampati");

            WriteLog(ed, log);
        }

        /// <summary>
        /// Segmento non _EXP_OPEN piu' vicino al punto dato, con la sua distanza.
        /// </summary>
        private static string Nearest(List<Item> items, Point3d p)
        {
            double best = double.MaxValue;
            Item bestIt = null;
            foreach (Item it in items)
            {
                if (it.IsOpenLayer) continue;
                // Arcs from *_EXP are measured to their straight chord from A to B, so the
                // reported distance to a curved neighbour can be larger or smaller than the true
                // gap.
                double d = DistToSegment(p, it.A, it.B);
                if (d < best) { best = d; bestIt = it; }
            }
            // When there is no *_EXP segment at all, "-" is printed instead of a handle and a
            // distance.
            if (bestIt == null) return "-";
            return $"{bestIt.Handle}@{bestIt.Layer} d={F(best)}";
        }

        private static double DistToSegment(Point3d p, Point3d a, Point3d b)
        {
            double abx = b.X - a.X, aby = b.Y - a.Y;
            double len2 = abx * abx + aby * aby;
            // A degenerate segment (squared length under 1e-18) has no direction, so t is forced
            // to 0 and the distance becomes the plain distance to A instead of dividing by nearly
            // zero.
            double t = len2 < 1e-18 ? 0.0 : ((p.X - a.X) * abx + (p.Y - a.Y) * aby) / len2;
            // Clamping t to [0,1] measures to the segment, not to its infinite line. Example:
            // a=(0,0), b=(10,0), p=(12,3) gives t=1.2, clamped to 1, so q=(10,0) and
            // d=sqrt(4+9)=3.6056.
            if (t < 0) t = 0; if (t > 1) t = 1;
            double qx = a.X + t * abx, qy = a.Y + t * aby;
            return Math.Sqrt((p.X - qx) * (p.X - qx) + (p.Y - qy) * (p.Y - qy));
        }

        private static string F(double d)
        {
            return d.ToString("F4", CultureInfo.InvariantCulture);
        }

        private static void WriteLog(Editor ed, StringBuilder log)
        {
            try
            {
                string path = Path.Combine(Path.GetTempPath(), LOG_FILE);
                File.WriteAllText(path, log.ToString());
                ed.WriteMessage($"\n{TAG} log: {path}");
            }
            catch { /* log file best-effort */ }
        }

        private sealed class Item
        {
            public Point3d A, B;
            public string Handle, Layer, Kind;
            public bool IsOpenLayer;
        }
    }
}
