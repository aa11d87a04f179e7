/*
 * Turns BIM elements in model space into plain AutoCAD geometry on derived layers, in 2D (walls,
 * openings, pillars, floors, roofs, rails, ramps, stairs as lines and curves), in 3D (exploded
 * solids), or both. The command prompts for the mode, and ExecuteBimExplode runs both passes
 * inside one transaction and commits once. Each pass works in the same order: it scans the BIM
 * sources first, then erases everything on its destination layers, then takes a snapshot of
 * model-space ids so that entities created during the pass are never read back as sources. After
 * that it emits pieces category by category. In the 2D pass, floors, roofs and landings share one
 * set of already emitted ids, so a curve is written only once. EnsureLayer creates destination
 * layers on demand, and AppendExplodedCurve and AppendExplodedSolid are the common routines that
 * write geometry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using EvroTec.Core.BIM.Data;
using EvroTec.Core.BIM.Model;
using EvroTec.Core.Styles;

namespace EvroTec.Core.BIM.Commands
{
    /// <summary>
    /// BIM_EXPLODE: 2D → layer fisici _EXP con linee esplose dei
    /// perimetri; 3D → layer _EXP_* con i solidi esplosi.
    /// </summary>
    public class BimExplodeCommand
    {
        /// <summary>
        /// Length below which a segment, merged run or exploded piece is dropped as degenerate. It
        /// is also the minimum floor thickness and the largest Z span FlattenToZero accepts as
        /// flat.
        /// </summary>
        private const double TOLL = 1e-3;
        /// <summary>
        /// Appended to a source layer name to get its 2D destination, e.g. "muri" becomes
        /// "muri_EXP", and open wall pieces go to "muri_EXP_OPEN".
        /// </summary>
        private const string EXP_SUFFIX = "_EXP";
        /// <summary>
        /// Prefix of every message this command writes to the editor.
        /// </summary>
        private const string LOG_TAG = "[BIM_EXPLODE]";
        // Colore ACI dei layer esplosi (identico per ogni categoria).
        private const short ACI_WHITE = 7;
        private const short ACI_BYLAYER = 256;
        // Rosso ACI: colore del layer dedicato ai pezzi aperti.
        private const short ACI_RED = 1;
        // Suffisso del layer per i pezzi aperti (es. "muri_EXP_OPEN").
        private const string OPEN_SUFFIX = "_OPEN";
        // Tolleranza di aggancio degli endpoint nell'analisi dei loop (metri).
        private const double OPEN_SNAP_TOL = 0.005;
        // Tetto per il messaggio di dettaglio per muro nel log.
        private const int MAX_OPEN_LOG = 20;

        // XRecord di pilastri/pilastrate.
        private const string PILLAR_KEY = "BIM_PILASTRO";

        // Layer fisici delle geometrie 3D esplose.
        private const string EXP3D_PILLAR = "_EXP_P3D";
        /// <summary>
        /// Appended to an element's own layer. Column solids are read from "&lt;layer&gt;_COL3D"
        /// and written to "&lt;layer&gt;_EXP_COL3D"; pillar solids go from "&lt;layer&gt;_P3D" to
        /// "&lt;layer&gt;_EXP_P3D".
        /// </summary>
        private const string EXP3D_COLUMN = "_EXP_COL3D";
        private const string EXP3D_FLOOR = "_EXP_S3D";
        private const string EXP3D_ROOF = "_EXP_R3D";
        private const string EXP3D_STAIR = "_EXP_STL";
        private const string EXP3D_RAMP = "_EXP_RMP3D";
        // Suffisso del layer fisico 2D del corrimano (percorso proiettato su z=0).
        private const string EXP2D_RAIL = "_EXP_RNG2D";
        /// <summary>
        /// Destination of exploded rail solids. It is purged in ExplodeRails3D, separately from the
        /// 2D rail layer.
        /// </summary>
        private const string EXP3D_RAIL = "_EXP_RNG3D";

        // Dizionario NOD dei dati BIM e prefisso delle chiavi ringhiera.
        private const string BIM_DATA_DICT = "MelteRex_BIM_Data";
        /// <summary>
        /// ScanRails keeps only entries of the BIM data dictionary whose key starts with this
        /// prefix, compared case-insensitively.
        /// </summary>
        private const string RAIL_KEY_PREFIX = "BIM_RINGHIERA_";
        // Chiave XRecord che lega le linee 2D della copertura alla sorgente.
        private const string ROOF_SRC_KEY = "ROOF_SRC";

        /// <summary>
        /// Prompt di comando: chiede l'esplosione 2D / 3D / Entrambi e
        /// delega l'esecuzione a ExecuteBimExplode.
        /// </summary>
        [CommandMethod("BIM_EXPLODE")]
        public void Explode()
        {
            // No active drawing means there is nothing to explode, and the command ends silently.
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core
                .Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;

            // A null result means the prompt was cancelled or failed, so no transaction is opened.
            BimExplodeParams p = PromptForParams(doc.Editor);
            if (p == null) return;

            // The returned count is not used here; ExecuteBimExplode reports it in the editor
            // itself.
            ExecuteBimExplode(doc, p);
        }

        // ─────────────────────────────────────────────────────────────
        // PROMPT
        // ─────────────────────────────────────────────────────────────

        private static BimExplodeParams PromptForParams(Editor ed)
        {
            // The prompt text comes from the resource table; the keywords themselves are the fixed
            // constants KW_2D, KW_3D and KW_BOTH.
            string label = EvroTec.Properties.Resource.bimExplodePromptMode;
            PromptKeywordOptions kwo = new PromptKeywordOptions("\n" + label)
            {
                // ENTER accetta il default "2D".
                AllowNone = true
            };
            // Makes AutoCAD show the keyword list after the prompt text, so the options need not
            // appear in the resource string.
            kwo.AppendKeywordsToMessage = true;
            PromptKeywordOptions p = kwo;
            p.Keywords.Add(KW_2D);
            p.Keywords.Add(KW_3D);
            p.Keywords.Add(KW_BOTH);
            // Marks 2D as the default keyword shown in the prompt; the ENTER case is resolved
            // explicitly below.
            p.Keywords.Default = KW_2D;

            PromptResult res = ed.GetKeywords(p);
            if (res.Status == PromptStatus.None) return new BimExplodeParams();// 2D (default ENTER)
            // Any status other than None or OK (ESC or an error) yields null, so Explode stops
            // before the drawing is touched.
            if (res.Status != PromptStatus.OK) return null;

            // Starts from Plan2D and only switches when the answer matches 3D or Entrambi exactly.
            // Since GetKeywords only accepts the three registered keywords, just "2D" reaches this
            // fallback.
            BimExplodeMode mode = BimExplodeMode.Plan2D;
            if (res.StringResult == KW_3D) mode = BimExplodeMode.Model3D;
            if (res.StringResult == KW_BOTH) mode = BimExplodeMode.Both;

            return new BimExplodeParams { Mode = mode };
        }

        /// <summary>
        /// The keyword strings are both the prompt options and the values compared with == against
        /// StringResult in PromptForParams.
        /// </summary>
        private const string KW_2D = "2D";
        private const string KW_3D = "3D";
        private const string KW_BOTH = "Entrambi";

        // ─────────────────────────────────────────────────────────────
        // ENTRY POINT pubblico
        // ─────────────────────────────────────────────────────────────

        /// <summary>
        /// Esegue l'esplosione BIM sulla modalità richiesta. I layer di
        /// destinazione vengono svuotati prima di riesplodere. Restituisce
        /// il numero di elementi creati.
        /// </summary>
        public static int ExecuteBimExplode(Document doc, BimExplodeParams p)
        {
            // Null document or parameters return 0 without locking or changing anything.
            if (doc == null || p == null) return 0;

            // The whole run uses this single database and editor; every helper receives the same
            // transaction.
            Database db = doc.Database;
            Editor ed = doc.Editor;
            int creati = 0;

            // The document lock allows writing to the database when this public method is reached
            // from a caller that doesn't hold a lock already.
            using (doc.LockDocument())
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                // Model space is the only block scanned and written by every helper in this class.
                BlockTableRecord btr = (BlockTableRecord)tr.GetObject(
                    SymbolUtilityServices.GetBlockModelSpaceId(db),
                    OpenMode.ForRead);

                // 2D runs before 3D in the same transaction. If either pass throws, the
                // transaction is disposed without Commit, so all purges and creations of both
                // passes are discarded together.
                if (p.Include2D) creati += Explode2D(db, tr, btr, ed);
                if (p.Include3D) creati += Explode3D(db, tr, btr, ed);

                // The single commit makes the purge of old exploded layers and the new geometry
                // take effect together.
                tr.Commit();
            }

            // Regen after the commit so new layers and entities are displayed; the message shows
            // the total of both passes.
            ed.Regen();
            ed.WriteMessage("\n" + LOG_TAG + " "
                + string.Format(EvroTec.Properties.Resource.bimExplodeMsgCreated, creati));
            return creati;
        }

        // ─────────────────────────────────────────────────────────────
        // 2D
        // ─────────────────────────────────────────────────────────────

        private static int Explode2D(Database db, Transaction tr,
            BlockTableRecord btr, Editor ed)
        {
            // Cattura degli elementi PRIMA di creare i nuovi layer _EXP.
            List<PillarItem> pillars = ScanPillars(btr, tr);
            // Every Scan* call reads model space as it is before any purge or creation. A
            // destination layer name can therefore be derived from every source, including sources
            // whose later explosion produces nothing.
            List<FloorItem> floors2D = ScanFloors(btr, tr);
            List<RoofItem> roofs2D = ScanRoofs(btr, tr);
            // Rails come from the named objects dictionary, not from model space, so their
            // destination layer is built from BaseLayerName rather than from an entity layer.
            List<RailItem> rails2D = ScanRails(db, tr);
            List<RampItem> ramps2D = ScanRamps(btr, tr);
            List<StairItem> stairs2D = ScanStairs(btr, tr);
            // Collects layers of walls, windows and opening blocks; the scanned pillars, floors,
            // roofs, ramps and stairs add their own. The set ignores case, so "Muri" and "muri"
            // yield one "_EXP" layer.
            HashSet<string> sources = CollectBimSourceLayers(btr, tr);
            foreach (PillarItem p in pillars) sources.Add(p.Layer);
            foreach (FloorItem f in floors2D) sources.Add(f.Layer);
            foreach (RoofItem r in roofs2D) sources.Add(r.Layer);
            foreach (RampItem r in ramps2D) sources.Add(r.Layer);
            foreach (StairItem s in stairs2D) sources.Add(s.Layer);

            HashSet<string> created2D = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (string src in sources)
            {
                // Each source layer gets its "_EXP" layer created now, white. The "_EXP_OPEN"
                // companion is only scheduled for purging here; ExplodeWalls creates it red when
                // an open run appears.
                string expName = src + EXP_SUFFIX;
                EnsureLayer(db, tr, expName, ACI_WHITE);
                created2D.Add(expName);
                // Layer dedicato ai pezzi aperti: purgato insieme al layer _EXP.
                created2D.Add(expName + OPEN_SUFFIX);
            }

            // Corrimani: layer fisico <baseLayer>_EXP_RNG2D, purgato col 2D.
            foreach (RailItem ri in rails2D)
                created2D.Add(ri.Data.BaseLayerName + EXP2D_RAIL);

            // Erases every model-space entity on the destination layers, so running the command
            // again replaces the earlier result instead of adding to it. This has to happen before
            // the snapshot, because purged ids are later skipped by their IsErased flag.
            PurgeLayers(btr, tr, created2D);

            // Snapshot degli elementi PRE-esistenti (sorgenti): le nuove
            // linee create durante l'esplosione NON vanno rielaborate.
            List<ObjectId> baseIds = SnapshotIds(btr);

            int creati = 0;
            // Walls and openings iterate over the snapshot in baseIds; pillars, floors, roofs,
            // ramps and stairs use the lists scanned before the purge.
            creati += ExplodeWalls(db, tr, btr, baseIds, ed);
            creati += ExplodeOpenings(db, tr, btr, baseIds);
            creati += ExplodePillars2D(db, tr, btr, pillars);

            // Set condiviso delle curve già emesse (nessun doppione fra
            // pavimenti, coperture e pianerottoli).
            HashSet<ObjectId> emittedSlabSegments = new HashSet<ObjectId>();
            // Floors run first, so a curve that is both a floor outline and a roof outline or
            // landing is written once, on the floor's "_EXP" layer.
            creati += ExplodeFloors2D(db, tr, btr, floors2D, emittedSlabSegments);
            creati += ExplodeRoofs2D(db, tr, btr, roofs2D, emittedSlabSegments, ed);
            creati += ExplodeRails2D(db, tr, btr, rails2D);
            creati += ExplodeRamps2D(db, tr, btr, ramps2D);
            // Stairs run last and skip landings already in emittedSlabSegments, such as a landing
            // that floors or roofs have already written.
            creati += ExplodeStairs2D(db, tr, btr, stairs2D, emittedSlabSegments);

            return creati;
        }

        /// <summary>
        /// Analisi del perimetro pezzo a pezzo tramite <see cref="BimLoopAnalyzer"/>.
        /// Ogni pezzo chiuso viene scritto come LINE sul layer _EXP del
        /// rispettivo muro col colore del segmento sorgente; i pezzi aperti
        /// vengono confinati su un layer rosso dedicato e ne ereditano il colore.
        /// </summary>
        private static int ExplodeWalls(Database db, Transaction tr,
            BlockTableRecord btr, List<ObjectId> ids, Editor ed)
        {
            // 1) Raccolta: muri BIM con stile valido. Ogni segmento conserva
            //    l'identità del muro SORGENTE (handle) e il suo colore.
            List<WallSeg> segs = new List<WallSeg>();

            // ids is the snapshot taken after the purge, so lines appended later in this pass are
            // never read as walls.
            foreach (ObjectId id in ids)
            {
                if (id.IsErased) continue;
                // Checks the BIM marker before loading the full wall model. An entity whose model
                // doesn't load, or that isn't a Curve, is skipped further down.
                if (!WallRepository.HasBimData(id, tr)) continue;

                Curve wall = tr.GetObject(id, OpenMode.ForRead) as Curve;
                WallModel wm = WallRepository.Load(tr, id);
                if (wall == null || wm == null) continue;

                // A wall whose style name is not registered in StyleManager is skipped completely
                // and contributes no lines.
                WallStyle style = StyleManager.Get(wm.Style.StyleName);
                if (style == null) continue;

                string expName = wall.Layer + EXP_SUFFIX;
                // Ensured per wall even when every piece of that wall later turns out open and
                // lands on the "_EXP_OPEN" layer.
                EnsureLayer(db, tr, expName, ACI_WHITE);

                List<EvroTec.Core.BIM.Model.WallGap> extraL =
                    new List<EvroTec.Core.BIM.Model.WallGap>();
                List<EvroTec.Core.BIM.Model.WallGap> extraR =
                    new List<EvroTec.Core.BIM.Model.WallGap>();
                // Extra gaps come from opening blocks attached to this wall handle; a lookup
                // failure leaves both lists empty and the wall is drawn without them.
                CollectExtraGaps(id, btr, tr, wall, wm, style, extraL, extraR);

                // WallBorderComputer returns the visible border segments of the wall, each with
                // its ACI colour, with openings and extra gaps already cut out.
                List<EvroTec.Core.BIM.Data.WallBorderComputer.Segment> drawn =
                    EvroTec.Core.BIM.Data.WallBorderComputer.ComputeWallSegments(
                        wall, wm, style, extraL, extraR);

                // The handle string is the identity of the source wall. Merging only joins
                // segments with the same handle, and loop analysis uses it to tell walls apart.
                string wallHandle = id.Handle.ToString();
                foreach (EvroTec.Core.BIM.Data.WallBorderComputer.Segment s in drawn)
                {
                    // Segments shorter than TOLL (1e-3) are dropped before merging, so they cannot
                    // create false loop endpoints.
                    if (s.Start.DistanceTo(s.End) < TOLL) continue;
                    segs.Add(new WallSeg
                    {
                        A = s.Start, B = s.End,
                        Color = s.ColorIndex, Layer = wall.Layer, Wall = wallHandle
                    });
                }
            }

            // 2) Fusione per-muro dei segmenti collineari.
            segs = MergeCollinearWallSegs(segs);

            // 3) Analisi dei loop su tutti i segmenti, con il muro sorgente
            //    come identità.
            List<(Point3d, Point3d)> ends = new List<(Point3d, Point3d)>(segs.Count);
            // ends[i] and src[i] stay parallel to segs[i], and loops.Pieces[i] and run.Segment
            // later index back into segs through the same i.
            List<int> src = new List<int>(segs.Count);
            // Gives each wall handle a dense integer in first-seen order, e.g. handles "1A", "2B",
            // "1A" map to 0, 1, 0, which is the form BimLoopAnalyzer expects as source ids.
            Dictionary<string, int> wallIndex = new Dictionary<string, int>();
            foreach (WallSeg r in segs)
            {
                ends.Add((r.A, r.B));
                int si;
                if (!wallIndex.TryGetValue(r.Wall, out si))
                {
                    si = wallIndex.Count;
                    wallIndex[r.Wall] = si;
                }
                src.Add(si);
            }

            // Endpoints closer than OPEN_SNAP_TOL (0.005) count as connected. The result splits
            // each segment into pieces marked open or closed and lists the open runs separately.
            BimLoopAnalyzer.Result loops =
                BimLoopAnalyzer.Analyze(ends, src, OPEN_SNAP_TOL);

            // 4) Pezzi chiusi sul layer _EXP della sorgente.
            int creati = 0;
            // Walks the merged segments by index, reading loops.Pieces with the same index as the
            // input to Analyze.
            for (int i = 0; i < segs.Count; i++)
            {
                WallSeg ws = segs[i];
                string expName = ws.Layer + EXP_SUFFIX;
                List<BimLoopAnalyzer.Piece> pcs = loops.Pieces[i];

                // A null piece list means the analyzer did not split this segment; it is emitted
                // whole, as a closed line with its source colour.
                if (pcs == null)
                {
                    // byLayer false: the line gets the explicit ACI colour of the source segment,
                    // not the white of the "_EXP" layer.
                    AppendWallLine(tr, btr, ws.A, ws.B, expName, ws.Color, false);
                    creati++;
                    continue;
                }
                foreach (BimLoopAnalyzer.Piece pc in pcs)
                {
                    // Open pieces are skipped here because each is drawn once as part of an
                    // OpenRun below; drawing both would duplicate the geometry.
                    if (pc.Open) continue;           // aperti: emessi solo via OpenRuns
                    if (pc.A.DistanceTo(pc.B) < TOLL) continue;
                    AppendWallLine(tr, btr, pc.A, pc.B, expName, ws.Color, false);
                    creati++;
                }
            }

            // 5) Tratti aperti: confinati sul layer rosso dedicato
            //    <layer>_EXP_OPEN (ACI 1), col colore del layer.
            int openCount = 0;
            // Each open run points back to one merged segment through run.Segment, which supplies
            // the layer and wall handle.
            foreach (BimLoopAnalyzer.OpenRun run in loops.OpenRuns)
            {
                double len = run.A.DistanceTo(run.B);
                if (len < TOLL) continue;          // degenere

                WallSeg ws = segs[run.Segment];
                string openLayer = ws.Layer + EXP_SUFFIX + OPEN_SUFFIX;
                // The red "_EXP_OPEN" layer is created only when there is at least one
                // non-degenerate open run. An existing layer keeps its current colour, since
                // EnsureLayer sets a colour only on creation.
                EnsureLayer(db, tr, openLayer, ACI_RED);

                // byLayer true: the line carries no explicit colour, so open runs display in the
                // red of their layer, not in the wall segment colour.
                AppendWallLine(tr, btr, run.A, run.B, openLayer, ws.Color, true);
                creati++;

                // Only the first MAX_OPEN_LOG (20) runs are described in the log, to keep the
                // output short; every run is still drawn.
                if (openCount < MAX_OPEN_LOG)
                {
                    openCount++;
                    ed.WriteMessage("\n" + LOG_TAG + " OPEN wall=" + ws.Wall
                        + " ACI=" + ws.Color + " len=" + Fmt(len)
                        + " A=(" + Fmt(run.A.X) + "," + Fmt(run.A.Y) + ")"
                        + " B=(" + Fmt(run.B.X) + "," + Fmt(run.B.Y) + ")");
                }
            }

            // The summary count comes from the analyzer and is independent of the 20-line log cap
            // and of runs dropped as degenerate.
            if (loops.OpenPieceCount > 0)
            {
                ed.WriteMessage("\n" + LOG_TAG + " "
                    + string.Format(EvroTec.Properties.Resource.bimExplodeMsgOpenSegments,
                        loops.OpenPieceCount));
            }

            return creati;
        }

        // Segmento di muro: endpoint + colore sorgente + handle del muro +
        // layer base.
        private sealed class WallSeg
        {
            /// <summary>
            /// A and B are the endpoints returned by WallBorderComputer, or after
            /// MergeCollinearWallSegs the ends of the merged run.
            /// </summary>
            public Point3d A;
            public Point3d B;
            /// <summary>
            /// ACI colour index of the source segment, written explicitly on closed pieces.
            /// </summary>
            public int Color;
            /// <summary>
            /// Base layer of the wall, without suffix. "_EXP" or "_EXP_OPEN" is appended when lines
            /// are written.
            /// </summary>
            public string Layer;
            /// <summary>
            /// Hex handle string of the source wall. It is the grouping key for merging and loop
            /// analysis and appears in the open-run log.
            /// </summary>
            public string Wall;
        }

        // Fusione dei segmenti collineari: solo pezzi dello stesso muro
        // sorgente (handle) E dello stesso colore.
        private static List<WallSeg> MergeCollinearWallSegs(List<WallSeg> segs)
        {
            // With zero or one segment there is nothing to join, and the input list itself is
            // returned.
            if (segs.Count < 2) return segs;

            List<(Point3d, Point3d)> ends = new List<(Point3d, Point3d)>(segs.Count);
            List<int> src = new List<int>(segs.Count);
            Dictionary<string, int> kindIndex = new Dictionary<string, int>();
            foreach (WallSeg r in segs)
            {
                ends.Add((r.A, r.B));
                // The key combines handle and colour, e.g. "2F|3" and "2F|1" stay separate, so two
                // differently coloured pieces of the same wall on one line are never joined.
                string key = r.Wall + "|" + r.Color;
                int ki;
                if (!kindIndex.TryGetValue(key, out ki))
                {
                    ki = kindIndex.Count;
                    kindIndex[key] = ki;
                }
                src.Add(ki);
            }

            // MergeCollinear combines segments that share a key and lie on one line. Each result
            // carries the index of one input in Source.
            List<BimLoopAnalyzer.MergedSegment> merged =
                BimLoopAnalyzer.MergeCollinear(ends, src);
            List<WallSeg> result = new List<WallSeg>(merged.Count);
            foreach (BimLoopAnalyzer.MergedSegment m in merged)
            {
                // Layer, colour and handle are copied from that Source input. All inputs joined
                // into one result share handle and colour, and segments of one wall share its
                // layer.
                WallSeg o = segs[m.Source];
                result.Add(new WallSeg
                {
                    A = m.A, B = m.B,
                    Color = o.Color, Layer = o.Layer, Wall = o.Wall
                });
            }
            return result;
        }

        /// <summary>
        /// Appende una Line esplosa sul layer indicato.
        /// <paramref name="byLayer"/>=true (pezzi aperti): Line senza colore
        /// esplicito → AutoCAD la disegna col colore del suo layer.
        /// <paramref name="byLayer"/>=false (pezzi chiusi): colore ACI
        /// ESPLICITO passato dal chiamante.
        /// </summary>
        private static void AppendWallLine(Transaction tr, BlockTableRecord btr,
            Point3d a, Point3d b, string layer, int colorIdx, bool byLayer)
        {
            // The line is created from WCS endpoints, so no transformation is needed when it is
            // appended to model space.
            Line ln = new Line(a, b);
            ln.Layer = layer;
            // Only closed pieces get an explicit ACI colour. Unlike PlaceOnTargetLayer, this
            // method never sets linetype or lineweight.
            if (!byLayer)
                ln.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(
                    Autodesk.AutoCAD.Colors.ColorMethod.ByAci, (short)colorIdx);
            // The entity must be both appended to the block and registered with the transaction,
            // or it would not be saved by the commit.
            btr.AppendEntity(ln);
            tr.AddNewlyCreatedDBObject(ln, true);
        }

        private static string Fmt(double d)
        {
            // Three decimals in invariant culture, so the log always uses a dot, e.g. 1.23456
            // becomes "1.235" on any locale.
            return d.ToString("F3", global::System.Globalization.CultureInfo.InvariantCulture);
        }

        // Aperture: curve delle finestre esplose, blocchi delle porte
        // esplosi sul layer _EXP.
        private static int ExplodeOpenings(Database db, Transaction tr,
            BlockTableRecord btr, List<ObjectId> ids)
        {
            int creati = 0;
            // Class checks go through ObjectId.ObjectClass, so entities that are neither curves
            // nor block references are rejected without being opened.
            RXClass csc = RXObject.GetClass(typeof(Curve));
            RXClass brClass = RXObject.GetClass(typeof(BlockReference));

            // Runs over the same post-purge snapshot as ExplodeWalls. Lines written by the wall
            // pass are not in it.
            foreach (ObjectId id in ids)
            {
                if (id.IsErased) continue;

                // Finestre (curve)
                if (id.ObjectClass.IsDerivedFrom(csc)
                    && WindowRepository.HasWindowData(id, tr))
                {
                    Curve curve = (Curve)tr.GetObject(id, OpenMode.ForRead);
                    string expName = curve.Layer + EXP_SUFFIX;
                    EnsureLayer(db, tr, expName, ACI_WHITE);
                    creati += AppendExplodedCurve(db, tr, btr, curve, expName);
                    // A curve tagged as a window is handled here and never tested as a door block.
                    continue;
                }

                // Porte (BlockReference con dati di apertura)
                if (id.ObjectClass.IsDerivedFrom(brClass)
                    && OpeningBlockRepository.HasOpeningData(id, tr))
                {
                    BlockReference br = (BlockReference)tr.GetObject(id, OpenMode.ForRead);
                    string expName = br.Layer + EXP_SUFFIX;
                    EnsureLayer(db, tr, expName, ACI_WHITE);

                    DBObjectCollection exploded = new DBObjectCollection();
                    try
                    {
                        // Explode fills the collection with new entities outside the database,
                        // already placed by the insertion transform. Only the layer is changed, so
                        // each piece keeps its own colour, linetype and lineweight.
                        br.Explode(exploded);
                        foreach (DBObject d in exploded)
                        {
                            Entity e = (Entity)d;
                            e.Layer = expName;
                            btr.AppendEntity(e);
                            tr.AddNewlyCreatedDBObject(e, true);
                            creati++;
                        }
                    }
                    catch
                    {
                        // Blocco non esplodibile: scarto silenzioso
                        foreach (DBObject d in exploded)
                        {
                            // Pieces that were not yet appended are disposed; the counter keeps
                            // the pieces appended before the failure.
                            if (!d.IsDisposed) d.Dispose();
                        }
                    }
                }
            }
            return creati;
        }

        // Pilastri/pilastrate: la curva in pianta esplosa sul layer _EXP.
        // I pilastri da blocco ricavano la sezione tramite PillarBlockHelper.
        private static int ExplodePillars2D(Database db, Transaction tr,
            BlockTableRecord btr, List<PillarItem> pillars)
        {
            // An empty pillar list returns before any layer is touched.
            if (pillars.Count == 0) return 0;

            int creati = 0;
            foreach (PillarItem p in pillars)
            {
                // A pillar erased after the scan, for example by the purge, is skipped.
                if (p.Id.IsErased) continue;

                Entity pEnt = tr.GetObject(p.Id, OpenMode.ForRead) as Entity;
                if (pEnt == null) continue;

                string expName = p.Layer + EXP_SUFFIX;
                EnsureLayer(db, tr, expName, ACI_WHITE);

                // Only a Pillar whose model has Source == Block goes through section extraction.
                // Columns and curve-based pillars explode their own entity below.
                if (p.Kind == PillarKind.Pillar)
                {
                    PillarModel pmod = PillarRepository.Load(tr, p.Id);
                    if (pmod != null && pmod.Source == PillarSource.Block)
                    {
                        BlockReference br = pEnt as BlockReference;
                        // A block-sourced pillar that isn't a BlockReference is skipped outright
                        // and is not treated as a curve.
                        if (br == null) continue;
                        EvroTec.Core.BIM.Blocks.PillarBlockHelper.BlockSectionResult sec =
                            EvroTec.Core.BIM.Blocks.PillarBlockHelper.ExtractSection(br, tr);
                        if (sec == null) continue;
                        try
                        {
                            creati += AppendExplodedCurve(db, tr, btr, sec.WcsCurve, expName);
                        }
                        finally
                        {
                            // AppendExplodedCurve only appends exploded pieces or a clone, never
                            // the source curve itself, so the section curve is disposed here
                            // whether or not appending succeeded.
                            sec.WcsCurve.Dispose();
                        }
                        continue;
                    }
                }

                // Any non-Curve entity reaching this point, such as a column block reference,
                // produces nothing.
                Curve host = pEnt as Curve;
                if (host == null) continue;
                creati += AppendExplodedCurve(db, tr, btr, host, expName);
            }
            return creati;
        }

        // Pavimenti: contorno outer + fori (FloorCommands.FindHolesForOuter).
        // Le slab ordinate per area di bbox decrescente: una slab riconosciuta
        // come foro di un'altra non viene emessa come outer. Ogni curva è
        // emessa una sola volta (set globale "emitted").
        private static int ExplodeFloors2D(Database db, Transaction tr,
            BlockTableRecord btr, List<FloorItem> floors, HashSet<ObjectId> emitted)
        {
            if (floors.Count == 0) return 0;

            int creati = 0;

            // The area of each floor's bounding box orders the slabs. If the extents can't be read
            // the area stays 0, and that floor sorts last.
            Dictionary<ObjectId, double> bboxArea =
                new Dictionary<ObjectId, double>();
            foreach (FloorItem f in floors)
            {
                double area = 0;
                try
                {
                    Curve c = (Curve)tr.GetObject(f.Id, OpenMode.ForRead);
                    Extents3d ex = c.GeometricExtents;
                    area = (ex.MaxPoint.X - ex.MinPoint.X)
                         * (ex.MaxPoint.Y - ex.MinPoint.Y);
                }
                catch { }
                bboxArea[f.Id] = area;
            }
            // Largest first, e.g. a 10×8 slab (80) before a 2×3 slab (6), so an outer slab finds
            // and claims a nested slab as its hole before the nested one gets its own turn.
            List<FloorItem> byDesc = floors.OrderByDescending(f => bboxArea[f.Id]).ToList();

            // ── Passata 1: raccolta dei fori di ogni slab ──
            HashSet<ObjectId> allFloors = new HashSet<ObjectId>();
            // Only hole curves that are themselves scanned floors can be marked as children; other
            // hole curves are just emitted as holes.
            foreach (FloorItem s in floors) allFloors.Add(s.Id);

            HashSet<ObjectId> childrenSet = new HashSet<ObjectId>();
            Dictionary<ObjectId, List<Curve>> floorParents =
                new Dictionary<ObjectId, List<Curve>>();
            foreach (FloorItem src in byDesc)
            {
                if (src.Id.IsErased) continue;
                // A slab already claimed as a hole doesn't search for its own holes and is never
                // emitted as an outer outline.
                if (childrenSet.Contains(src.Id)) continue;
                Curve outerSrc = tr.GetObject(src.Id, OpenMode.ForRead) as Curve;
                if (outerSrc == null) continue;
                // The curves returned are treated as holes of src and are looked up on src's own
                // layer.
                List<Curve> parents = FloorCommands.FindHolesForOuter(
                    btr, tr, src.Id, outerSrc, src.Layer);
                // Stored so pass 2 reuses the search instead of repeating it. Pass 2 still
                // re-checks childrenSet, because a slab can be claimed as a child after its own
                // search has run.
                floorParents[src.Id] = parents;
                foreach (Curve p in parents)
                    if (allFloors.Contains(p.ObjectId) && p.ObjectId != src.Id)
                        childrenSet.Add(p.ObjectId);
            }

            // ── Passata 2: emissione per-slab ──
            foreach (FloorItem src in byDesc)
            {
                if (src.Id.IsErased) continue;
                if (childrenSet.Contains(src.Id)) continue;

                List<Curve> parents;
                // No entry means pass 1 skipped this slab, for example because the entity was not
                // a Curve.
                if (!floorParents.TryGetValue(src.Id, out parents)) continue;

                // The direct cast is backed by pass 1: an entry in floorParents exists only when
                // the same id was read as a Curve there.
                Curve outerCurve = (Curve)tr.GetObject(src.Id, OpenMode.ForRead);

                string expName = src.Layer + EXP_SUFFIX;
                EnsureLayer(db, tr, expName, ACI_WHITE);

                // Outer: una sola emissione globale.
                if (emitted.Add(src.Id))
                    creati += AppendExplodedCurve(db, tr, btr, outerCurve, expName);

                // Fori: esclusi quelli già esplosi da un altro ramo.
                foreach (Curve parentCurve in parents)
                {
                    // The hole is added to the set before the next check, so a hole that belongs
                    // to a wall, pillar or window is also marked and never retried by roofs or
                    // stairs.
                    if (!emitted.Add(parentCurve.ObjectId)) continue;
                    // includeFloors is false here, so a child slab found as a hole is emitted on
                    // the outer slab's layer instead of its own.
                    if (IsExplodedElsewhere(tr, parentCurve.ObjectId, false)) continue;
                    creati += AppendExplodedCurve(
                        db, tr, btr, parentCurve, expName);
                }
            }

            return creati;
        }

        // Vero se la curva è già esplosa da un altro ramo (pilastri,
        // finestre, muri e, su richiesta, pavimenti).
        private static bool IsExplodedElsewhere(Transaction tr, ObjectId id,
            bool includeFloors)
        {
            // A pillar counts by its XRecord and a window by its data. A wall counts only if its
            // model actually loads, and a floor only when the caller asks for it.
            if (BimLayerUtils.HasXRecord(tr, id, PILLAR_KEY)) return true;
            if (WindowRepository.HasWindowData(id, tr)) return true;
            if (includeFloors && FloorRepository.HasFloorData(id, tr)) return true;
            return WallRepository.Load(tr, id) != null;
        }

        // Coperture: contorno outer + linee 2D della copertura (taggate con
        // ROOF_SRC) riportate alla quota del contorno + fori.
        private static int ExplodeRoofs2D(Database db, Transaction tr,
            BlockTableRecord btr, List<RoofItem> roofs, HashSet<ObjectId> emitted,
            Editor ed)
        {
            // An empty roof list returns at once; the missing-lines message only appears when
            // roofs exist.
            if (roofs.Count == 0) return 0;

            int creati = 0;
            int missing2D = 0;
            // Fresh snapshot taken after floors were emitted, so it contains this pass's new
            // entities. Only Lines on the roof's 2D layer that carry ROOF_SRC are read from it.
            List<ObjectId> ids = SnapshotIds(btr);
            RXClass lineClass = RXObject.GetClass(typeof(Line));
            // Distinct roof layers, ignoring case; GetRoofsWithHoles and the 2D line scan run once
            // per layer.
            HashSet<string> roofLayers = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (RoofItem r in roofs) roofLayers.Add(r.Layer);

            foreach (string roofLayer in roofLayers)
            {
                // Each result is used as (outline id, outline curve, holes), and each hole as (id,
                // curve).
                var roofsWithHoles = RoofCommands.GetRoofsWithHoles(ids, tr, roofLayer);
                string layer2D = BimLayerUtils.GetRoof2DLayer(roofLayer);

                // Linee 2D della copertura raggruppate per handle sorgente.
                var linesBySrc = new Dictionary<string, List<(Point3d, Point3d)>>(
                    StringComparer.OrdinalIgnoreCase);
                foreach (ObjectId id in ids)
                {
                    if (id.IsErased || !id.ObjectClass.IsDerivedFrom(lineClass)) continue;
                    Line srcLine = tr.GetObject(id, OpenMode.ForRead) as Line;
                    if (srcLine == null
                        || !string.Equals(srcLine.Layer, layer2D, StringComparison.OrdinalIgnoreCase))
                        continue;
                    // Lines on the 2D layer without a ROOF_SRC string are ignored.
                    string srcHandle = ReadRootSrc(tr, srcLine, ROOF_SRC_KEY);
                    if (srcHandle == null) continue;
                    List<(Point3d, Point3d)> list;
                    if (!linesBySrc.TryGetValue(srcHandle, out list))
                    {
                        list = new List<(Point3d, Point3d)>();
                        linesBySrc[srcHandle] = list;
                    }
                    // Only the endpoints are kept; their Z is replaced by the outline's level when
                    // the lines are written.
                    list.Add((srcLine.StartPoint, srcLine.EndPoint));
                }

                string expName = roofLayer + EXP_SUFFIX;
                EnsureLayer(db, tr, expName, ACI_WHITE);

                foreach (var roof in roofsWithHoles)
                {
                    if (roof.Item1.IsErased) continue;

                    // Shares the emitted set with floors, so an outline already written as a floor
                    // outline is not duplicated.
                    if (emitted.Add(roof.Item1))
                        creati += AppendExplodedCurve(db, tr, btr, roof.Item2, expName);

                    // The lowest Z of the outline extents; it stays 0 if the extents can't be
                    // computed. Example: outline at z=3.2 and line (1,2,0)-(4,2,0) give
                    // (1,2,3.2)-(4,2,3.2).
                    double z = 0;
                    try
                    {
                        z = roof.Item2.GeometricExtents.MinPoint.Z;
                    }
                    catch { }

                    List<(Point3d, Point3d)> lines;
                    if (linesBySrc.TryGetValue(roof.Item1.Handle.ToString(), out lines))
                    {
                        foreach (var seg in lines)
                        {
                            Point3d a = new Point3d(seg.Item1.X, seg.Item1.Y, z);
                            Point3d b = new Point3d(seg.Item2.X, seg.Item2.Y, z);
                            // Checked after re-levelling; endpoints closer than TOLL yield no
                            // line.
                            if (a.DistanceTo(b) < TOLL) continue;
                            Line ln = new Line(a, b);
                            PlaceOnTargetLayer(db, ln, expName);
                            btr.AppendEntity(ln);
                            tr.AddNewlyCreatedDBObject(ln, true);
                            creati++;
                        }
                    }
                    else
                    {
                        // A roof with no tagged 2D lines is counted for the warning, but its
                        // outline and holes are still emitted.
                        missing2D++;
                    }

                    foreach (var hole in roof.Item3)
                    {
                        // With includeFloors true, holes that are floors are skipped here, unlike
                        // in the floor pass. Each hole is still marked emitted.
                        if (emitted.Add(hole.Item1) && !IsExplodedElsewhere(tr, hole.Item1, true))
                            creati += AppendExplodedCurve(db, tr, btr, hole.Item2, expName);
                    }
                }
            }

            if (missing2D > 0)
            {
                ed.WriteMessage("\n" + LOG_TAG + " "
                    + string.Format(EvroTec.Properties.Resource.bimExplodeMsgRoof2DMissing,
                        missing2D));
            }
            return creati;
        }

        // Primo valore stringa dell'XRecord <key> nell'Extension Dictionary
        // dell'entità; null se assente o illeggibile.
        private static string ReadRootSrc(Transaction tr, Entity ent, string key)
        {
            try
            {
                // An entity without an extension dictionary has no source tag.
                if (ent.ExtensionDictionary.IsNull) return null;
                DBDictionary dict = (DBDictionary)tr.GetObject(
                    ent.ExtensionDictionary, OpenMode.ForRead);
                if (!dict.Contains(key)) return null;
                ResultBuffer data = ((Xrecord)tr.GetObject(
                    dict.GetAt(key), OpenMode.ForRead)).Data;
                if (data == null) return null;
                TypedValue[] vals = data.AsArray();
                // Only the first value of the record is read. A non-string first value gives null,
                // and any exception along the way is also turned into null.
                return vals.Length >= 1 ? vals[0].Value as string : null;
            }
            catch
            {
                return null;
            }
        }

        // Scale: pianerottoli (contorno chiuso), percorso della scala
        // proiettato su z=0 e linee 2D generate (STAIR_2D_SRC) fuse per
        // collinearità sul layer _EXP della scala.
        private static int ExplodeStairs2D(Database db, Transaction tr,
            BlockTableRecord btr, List<StairItem> items, HashSet<ObjectId> emitted)
        {
            // With no stairs or landings the method returns before taking a new snapshot.
            if (items.Count == 0) return 0;

            int creati = 0;

            foreach (StairItem si in items)
            {
                // Landings are written first and only once, tracked in the set shared with floors
                // and roofs. The id is marked even if the entity then fails to open as a curve.
                if (!si.IsLanding || si.Id.IsErased || !emitted.Add(si.Id)) continue;
                Curve landing = tr.GetObject(si.Id, OpenMode.ForRead) as Curve;
                if (landing == null) continue;
                string expName = si.Layer + EXP_SUFFIX;
                EnsureLayer(db, tr, expName, ACI_WHITE);
                creati += AppendExplodedCurve(db, tr, btr, landing, expName);
            }

            // Stair paths (non-landings) are written after projection onto z=0, each one through
            // its own temporary curve.
            foreach (StairItem si in items)
            {
                if (si.IsLanding || si.Id.IsErased) continue;
                Curve host = tr.GetObject(si.Id, OpenMode.ForRead) as Curve;
                if (host == null) continue;
                // FlattenToZero returns a clone outside the database; null means it could not be
                // flattened, and that stair path is skipped.
                Curve flat = FlattenToZero(host);
                if (flat == null) continue;
                try
                {
                    string expName = si.Layer + EXP_SUFFIX;
                    EnsureLayer(db, tr, expName, ACI_WHITE);
                    creati += AppendExplodedCurve(db, tr, btr, flat, expName);
                }
                finally
                {
                    flat.Dispose();
                }
            }

            // Maps each stair handle to its layer. Landings are left out, so only STAIR_2D_SRC
            // tags pointing at a stair are accepted.
            var layerByStair =
                new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            var stairLayers =
                new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (StairItem si in items)
            {
                if (si.IsLanding) continue;
                layerByStair[si.Id.Handle.ToString()] = si.Layer;
                stairLayers.Add(si.Layer);
            }
            // If every item is a landing, no generated 2D lines can match and the scan is skipped.
            if (layerByStair.Count == 0) return creati;

            // New snapshot, including entities created so far in this pass. Those sit on "_EXP"
            // layers, which are not in stairLayers unless a stair's own layer name ends that way.
            List<ObjectId> ids = SnapshotIds(btr);
            RXClass curveClass = RXObject.GetClass(typeof(Curve));
            List<(Point3d, Point3d)> ends = new List<(Point3d, Point3d)>();
            List<int> groups = new List<int>();
            List<string> targetLayers = new List<string>();
            int group = 0;

            foreach (ObjectId id in ids)
            {
                if (id.IsErased || !id.ObjectClass.IsDerivedFrom(curveClass)) continue;
                Entity ent = tr.GetObject(id, OpenMode.ForRead) as Entity;
                // Only curves on the layer of a scanned stair are considered, and their tag must
                // name a stair from this scan.
                if (ent == null || !stairLayers.Contains(ent.Layer)) continue;
                string srcHandle = BimLayerUtils.ReadXRecordString(tr, id, "STAIR_2D_SRC");
                string stairLayer;
                if (string.IsNullOrEmpty(srcHandle)
                    || !layerByStair.TryGetValue(srcHandle, out stairLayer))
                    continue;

                // Each Line, or each straight polyline, gets its own group number. Groups act as
                // the source key of MergeCollinear, as the wall key does in
                // MergeCollinearWallSegs, so only edges of one entity can be joined.
                if (ent is Line line)
                {
                    ends.Add((line.StartPoint, line.EndPoint));
                    groups.Add(group);
                    targetLayers.Add(stairLayer);
                }
                else if (ent is Polyline pl)
                {
                    // A polyline with arcs is exploded directly onto the stair's "_EXP" layer and
                    // never takes part in merging.
                    if (!IsStraightPolyline(pl))
                    {
                        string arcLayer = stairLayer + EXP_SUFFIX;
                        EnsureLayer(db, tr, arcLayer, ACI_WHITE);
                        creati += AppendExplodedCurve(db, tr, btr, pl, arcLayer);
                        continue;
                    }
                    AddPolylineEdges(pl, group, stairLayer, ends, groups, targetLayers);
                }
                else if (ent is Curve other)
                {
                    string otherLayer = stairLayer + EXP_SUFFIX;
                    EnsureLayer(db, tr, otherLayer, ACI_WHITE);
                    creati += AppendExplodedCurve(db, tr, btr, other, otherLayer);
                    continue;
                }
                group++;
            }

            if (ends.Count == 0) return creati;

            // The collected edges are merged and written as Lines on "<stair layer>_EXP".
            creati += AppendMergedLines(db, tr, btr, ends, groups, targetLayers);
            return creati;
        }

        // Rampe: linee/polilinee 2D generate (RAMP_SRC) fuse per collinearità
        // sul layer _EXP della rampa; le polilinee con archi sono esplose.
        private static int ExplodeRamps2D(Database db, Transaction tr,
            BlockTableRecord btr, List<RampItem> ramps)
        {
            // With no ramps the method returns before taking a snapshot.
            if (ramps.Count == 0) return 0;

            var layerByRamp =
                new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            var rampLayers =
                new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (RampItem ri in ramps)
            {
                // Maps each ramp's handle to its layer; a RAMP_SRC tag must match one of these
                // handles exactly, ignoring case.
                layerByRamp[ri.Id.Handle.ToString()] = ri.Layer;
                rampLayers.Add(ri.Layer);
            }

            List<ObjectId> ids = SnapshotIds(btr);
            RXClass lineClass = RXObject.GetClass(typeof(Line));
            RXClass polyClass = RXObject.GetClass(typeof(Polyline));
            List<(Point3d, Point3d)> ends = new List<(Point3d, Point3d)>();
            List<int> groups = new List<int>();
            List<string> targetLayers = new List<string>();
            int group = 0;
            int creati = 0;

            foreach (ObjectId id in ids)
            {
                if (id.IsErased) continue;
                // Only Lines and lightweight Polylines are read, and only when RXClass says so.
                // Other curve types tagged RAMP_SRC are ignored by the 2D ramp pass.
                if (!id.ObjectClass.IsDerivedFrom(lineClass)
                    && !id.ObjectClass.IsDerivedFrom(polyClass)) continue;
                Entity ent = tr.GetObject(id, OpenMode.ForRead) as Entity;
                // Lines and polylines must also lie on a ramp's own layer, which keeps out what
                // this pass has already written to "_EXP" layers.
                if (ent == null || !rampLayers.Contains(ent.Layer)) continue;
                string srcHandle = BimLayerUtils.ReadXRecordString(tr, id, "RAMP_SRC");
                string rampLayer;
                if (string.IsNullOrEmpty(srcHandle)
                    || !layerByRamp.TryGetValue(srcHandle, out rampLayer))
                    continue;

                if (ent is Line line)
                {
                    ends.Add((line.StartPoint, line.EndPoint));
                    groups.Add(group);
                    targetLayers.Add(rampLayer);
                }
                else if (ent is Polyline pl)
                {
                    // Polylines with arcs bypass merging and are exploded onto "<ramp layer>_EXP".
                    if (!IsStraightPolyline(pl))
                    {
                        string arcLayer = rampLayer + EXP_SUFFIX;
                        EnsureLayer(db, tr, arcLayer, ACI_WHITE);
                        creati += AppendExplodedCurve(db, tr, btr, pl, arcLayer);
                        continue;
                    }
                    AddPolylineEdges(pl, group, rampLayer, ends, groups, targetLayers);
                }
                group++;
            }

            if (ends.Count == 0) return creati;

            creati += AppendMergedLines(db, tr, btr, ends, groups, targetLayers);
            return creati;
        }

        // Vero se la polilinea non ha archi (tutti i bulge nulli).
        private static bool IsStraightPolyline(Polyline pl)
        {
            // Every vertex's bulge is read, including the last one of an open polyline.
            for (int i = 0; i < pl.NumberOfVertices; i++)
            {
                // A bulge of 0 means a straight segment; any absolute value above 1e-12 counts as
                // an arc.
                if (Math.Abs(pl.GetBulgeAt(i)) > 1e-12) return false;
            }
            return true;
        }

        // Aggiunge i lati di una polilinea rettilinea alla raccolta.
        private static void AddPolylineEdges(Polyline pl, int group, string layer,
            List<(Point3d, Point3d)> ends, List<int> groups, List<string> targetLayers)
        {
            int n = pl.NumberOfVertices;
            // A closed polyline has as many edges as vertices, an open one one fewer. Example: 4
            // closed vertices give edges 0-1, 1-2, 2-3, 3-0, the last closed by the modulo.
            int edges = pl.Closed ? n : n - 1;
            for (int i = 0; i < edges; i++)
            {
                // GetPoint3dAt returns world coordinates, so the edges include the polyline's
                // elevation.
                ends.Add((pl.GetPoint3dAt(i), pl.GetPoint3dAt((i + 1) % n)));
                groups.Add(group);
                // All three lists grow together, keeping the same index for endpoint, group and
                // target layer.
                targetLayers.Add(layer);
            }
        }

        // Fonde i segmenti collineari per gruppo e li scrive come LINE sul
        // layer _EXP della rispettiva sorgente.
        private static int AppendMergedLines(Database db, Transaction tr,
            BlockTableRecord btr, List<(Point3d, Point3d)> ends, List<int> groups,
            List<string> targetLayers)
        {
            int creati = 0;
            // m.Source is an index into the input lists, which selects the target layer of the
            // entity the merged run came from.
            foreach (BimLoopAnalyzer.MergedSegment m in BimLoopAnalyzer.MergeCollinear(ends, groups))
            {
                // Merged runs shorter than TOLL are dropped, for example the zero-length edge of a
                // closed one-vertex polyline.
                if (m.A.DistanceTo(m.B) < TOLL) continue;
                // The target list holds base layers, e.g. "scala" becomes "scala_EXP".
                string expName = targetLayers[m.Source] + EXP_SUFFIX;
                EnsureLayer(db, tr, expName, ACI_WHITE);
                Line ln = new Line(m.A, m.B);
                // Merged stair and ramp lines take the layer's colour, linetype and lineweight,
                // unlike wall lines, which keep explicit colours.
                PlaceOnTargetLayer(db, ln, expName);
                btr.AppendEntity(ln);
                tr.AddNewlyCreatedDBObject(ln, true);
                creati++;
            }
            return creati;
        }

        // Corrimani: percorso host proiettato su z=0 sul layer
        // <baseLayer>_EXP_RNG2D.
        private static int ExplodeRails2D(Database db, Transaction tr,
            BlockTableRecord btr, List<RailItem> rails)
        {
            int creati = 0;
            foreach (RailItem ri in rails)
            {
                ObjectId hostId;
                // The host handle stored in the rail data must resolve to a live object. Otherwise
                // the rail is skipped without a message.
                if (!TryGetIdFromHandle(db, ri.Data.HostHandle, out hostId)) continue;
                Curve host = tr.GetObject(hostId, OpenMode.ForRead) as Curve;
                // A host that isn't a Curve produces nothing in 2D.
                if (host == null) continue;
                Curve flat = FlattenToZero(host);
                if (flat == null) continue;
                try
                {
                    // "<BaseLayerName>_EXP_RNG2D" was already purged in Explode2D; here it is
                    // created when missing.
                    string expName = ri.Data.BaseLayerName + EXP2D_RAIL;
                    EnsureLayer(db, tr, expName, ACI_WHITE);
                    creati += AppendExplodedCurve(db, tr, btr, flat, expName);
                }
                finally
                {
                    flat.Dispose();
                }
            }
            return creati;
        }

        /// <summary>Proiezione ortogonale su z=0: clone → Projection sul piano
        /// XY. Se la proiezione fallisce, una curva piana viene solo
        /// traslata a z=0; null se non è possibile.
        /// </summary>
        private static Curve FlattenToZero(Curve host)
        {
            try
            {
                // Works on a clone, so the source entity in the database is never changed.
                Curve c = host.Clone() as Curve;
                if (c == null) return null;
                try
                {
                    // Projects along Z onto the XY plane through the origin. If TransformBy
                    // rejects this matrix, the clone is disposed and the fallback below runs.
                    c.TransformBy(Matrix3d.Projection(
                        new Plane(Point3d.Origin, Vector3d.ZAxis), Vector3d.ZAxis));
                    return c;
                }
                catch
                {
                    c.Dispose();
                }

                Extents3d ext = host.GeometricExtents;
                // The fallback only accepts curves whose Z span is under TOLL. A sloped path
                // returns null, and callers skip it.
                if (Math.Abs(ext.MaxPoint.Z - ext.MinPoint.Z) >= TOLL) return null;
                Curve copy = host.Clone() as Curve;
                if (copy == null) return null;
                // Example: extents with z from 2.5 to 2.5004 give a displacement of -2.5, which
                // puts the lowest point at z=0.
                copy.TransformBy(Matrix3d.Displacement(
                    new Vector3d(0, 0, -ext.MinPoint.Z)));
                return copy;
            }
            catch
            {
                // Any other failure, such as extents that can't be read, also yields null.
                return null;
            }
        }

        /// <summary>
        /// Resolves a hex handle string to a live ObjectId; it is used for rail hosts and for rail
        /// solids.
        /// </summary>
        private static bool TryGetIdFromHandle(Database db, string handleHex,
            out ObjectId id)
        {
            id = ObjectId.Null;
            // Null, empty or blank strings fail at once, before any parsing.
            if (string.IsNullOrWhiteSpace(handleHex)) return false;
            try
            {
                // The string is trimmed and parsed as hex, e.g. "1A3" becomes 419. Malformed or
                // overflowing text throws and ends in false.
                long v = Convert.ToInt64(handleHex.Trim(), 16);
                // Fails when the handle is unknown in this database, and also when the object it
                // names is erased.
                return db.TryGetObjectId(new Handle(v), out id) && !id.IsErased;
            }
            catch  // hex malformato
            {
                return false;
            }
        }

        /// <summary>Explode della sorgente e append dei pezzi sul layer
        /// fisico. Se l'Explode non produce nulla, fallback clone con
        /// layer override.</summary>
        private static int AppendExplodedCurve(Database db, Transaction tr,
            BlockTableRecord btr, Curve source, string targetLayer)
        {
            int creati = 0;
            DBObjectCollection exploded = new DBObjectCollection();
            bool exploded_ok = false;
            try
            {
                // Explode creates new entities outside the database. Curves it can't split throw
                // or return nothing, and then the clone path below runs.
                source.Explode(exploded);
                exploded_ok = exploded.Count > 0;
            }
            catch
            {
                exploded_ok = false;
            }

            if (exploded_ok)
            {
                foreach (DBObject d in exploded)
                {
                    Curve seg = d as Curve;
                    // Non-curve pieces, and pieces shorter than TOLL measured along the curve, are
                    // disposed instead of appended.
                    if (seg == null
                        || seg.GetDistanceAtParameter(seg.EndParam) < TOLL)
                    {
                        d.Dispose();
                        continue;
                    }
                    PlaceOnTargetLayer(db, seg, targetLayer);
                    btr.AppendEntity(seg);
                    tr.AddNewlyCreatedDBObject(seg, true);
                    creati++;
                }
                // The count covers only appended pieces, so a curve whose pieces are all
                // degenerate returns 0.
                return creati;
            }

            // Fallback: nessun Explode applicato → copia diretta della curva.
            foreach (DBObject d in exploded)
            {
                // Anything Explode left in the collection before failing is disposed before
                // cloning.
                if (!d.IsDisposed) d.Dispose();
            }

            // The clone is a new entity outside the database; it is appended with the target
            // layer's properties and counts as one entity.
            Curve copy = source.Clone() as Curve;
            if (copy == null) return 0;
            PlaceOnTargetLayer(db, copy, targetLayer);
            btr.AppendEntity(copy);
            tr.AddNewlyCreatedDBObject(copy, true);
            return 1;
        }

        /// <summary>
        /// Posa l'entità sul layer `targetLayer` con colore, tipo di linea
        /// e spessore di linea BYLAYER.
        /// </summary>
        private static void PlaceOnTargetLayer(Database db, Entity ent, string targetLayer)
        {
            // All display properties are overridden, so the result looks like its destination
            // layer and loses the source's colour and linetype.
            ent.Layer = targetLayer;
            ent.ColorIndex = 256;                 // ByLayer
            ent.LinetypeId = db.ByLayerLinetype;  // LTYPE BYLAYER
            ent.LineWeight = LineWeight.ByLayer;
        }

        // ─────────────────────────────────────────────────────────────
        // 3D — solidi esplosi
        // ─────────────────────────────────────────────────────────────

        private static int Explode3D(Database db, Transaction tr,
            BlockTableRecord btr, Editor ed)
        {
            // 3D rescans everything on its own, so this mode does not depend on the 2D pass having
            // run.
            List<PillarItem> pillars = ScanPillars(btr, tr);
            List<FloorItem> floors3D = ScanFloors(btr, tr);
            List<RoofItem> roofs3D = ScanRoofs(btr, tr);
            List<RailItem> rails3D = ScanRails(db, tr);
            List<RampItem> ramps3D = ScanRamps(btr, tr);
            List<StairItem> stairs3D = ScanStairs(btr, tr);
            // With no BIM elements at all, nothing is purged or created.
            if (pillars.Count == 0 && floors3D.Count == 0 && roofs3D.Count == 0
                && rails3D.Count == 0 && ramps3D.Count == 0 && stairs3D.Count == 0) return 0;

            // Mapping sorgente _COL3D/_P3D/_S3D/_R3D → layer _EXP_*3D destinazione
            Dictionary<string, string> mapping =
                new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (PillarItem p in pillars)
            {
                bool isCol = p.Kind == PillarKind.Column;
                // Example: a column on "pil" is read from solids on "pil_COL3D" and written to
                // "pil_EXP_COL3D"; a pillar on "pil" uses "pil_P3D" and "pil_EXP_P3D".
                string srcLayer = p.Layer + (isCol ? "_COL3D" : "_P3D");
                string dstLayer = p.Layer + (isCol ? EXP3D_COLUMN : EXP3D_PILLAR);
                // The first mapping for a source layer wins. Keys ignore case, so elements on
                // "Pil" and "pil" share one entry.
                if (!mapping.ContainsKey(srcLayer))
                    mapping[srcLayer] = dstLayer;
            }
            foreach (FloorItem f in floors3D)
            {
                // Floor solids are expected on "<layer>_S3D" and go to "<layer>_EXP_S3D"; roofs
                // use "_R3D" and "_EXP_R3D" the same way.
                string srcLayer = f.Layer + "_S3D";
                if (!mapping.ContainsKey(srcLayer))
                    mapping[srcLayer] = f.Layer + EXP3D_FLOOR;
            }
            foreach (RoofItem r in roofs3D)
            {
                string srcLayer = r.Layer + "_R3D";
                if (!mapping.ContainsKey(srcLayer))
                    mapping[srcLayer] = r.Layer + EXP3D_ROOF;
            }

            // Purge dei layer _EXP_*3D esistenti
            foreach (string v in mapping.Values)
            {
                // Each destination is created if missing and then emptied, one layer at a time,
                // before the snapshot.
                EnsureLayer(db, tr, v, ACI_WHITE);
                PurgeExpLayer(btr, tr, v);
            }

            // Snapshot PRE-esistenti per non riciclare gli esplosi
            List<ObjectId> ids = SnapshotIds(btr);

            // The total also counts rails, ramps and stairs. Ramps and stairs reuse this snapshot
            // and purge their own layers afterwards, which is why they skip erased ids. Rails
            // resolve their solids by handle.
            int creati = 0;
            RXClass solidClass = RXObject.GetClass(typeof(Solid3d));

            // Only Solid3d entities are exploded here; other entity types on the mapped layers are
            // ignored.
            foreach (ObjectId id in ids)
            {
                if (id.IsErased) continue;
                if (!id.ObjectClass.IsDerivedFrom(solidClass)) continue;

                Solid3d srcSolid = (Solid3d)tr.GetObject(id, OpenMode.ForRead);
                string dstLayer;
                // Solids whose layer is not a mapped source layer are skipped; the lookup ignores
                // case through the dictionary comparer.
                if (!mapping.TryGetValue(srcSolid.Layer, out dstLayer)) continue;

                creati += AppendExplodedSolid(tr, btr, srcSolid, dstLayer);
            }

            // Corrimani 3D: solidi generati elencati nell'XRecord della ringhiera.
            creati += ExplodeRails3D(db, tr, btr, rails3D, ed);

            // Rampe 3D: solidi taggati con RAMP_SRC.
            creati += ExplodeRamps3D(db, tr, btr, ramps3D, ids);

            // Scale 3D: pedate, solette e pianerottoli taggati con la scala.
            creati += ExplodeStairs3D(db, tr, btr, stairs3D, ids);

            return creati;
        }

        // Scale 3D: solidi taggati STAIR_STEP_SRC / STAIR_SLAB_SRC /
        // LANDING_SLAB_SRC sul layer <layer>_EXP_STL della scala.
        private static int ExplodeStairs3D(Database db, Transaction tr,
            BlockTableRecord btr, List<StairItem> items, List<ObjectId> ids)
        {
            if (items.Count == 0) return 0;

            var layerByStair =
                new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            var createdLayers =
                new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (StairItem si in items)
            {
                // Example: a stair on "scala" goes to "scala_EXP_STL". Landings are included, so
                // LANDING_SLAB_SRC tags pointing at a landing also match.
                string expLayer = si.Layer + EXP3D_STAIR;
                layerByStair[si.Id.Handle.ToString()] = expLayer;
                createdLayers.Add(expLayer);
            }
            // Purges after the caller's snapshot was taken, so solids erased here still appear in
            // ids and are skipped by the IsErased test.
            PurgeLayers(btr, tr, createdLayers);

            RXClass solidClass = RXObject.GetClass(typeof(Solid3d));
            int creati = 0;
            foreach (ObjectId id in ids)
            {
                if (id.IsErased) continue;
                if (!id.ObjectClass.IsDerivedFrom(solidClass)) continue;
                // The three tags are tried in order, step, then stair slab, then landing slab, and
                // the first non-empty value names the source.
                string srcHandle = BimLayerUtils.ReadXRecordString(
                    tr, id, "STAIR_STEP_SRC");
                if (string.IsNullOrEmpty(srcHandle))
                    srcHandle = BimLayerUtils.ReadXRecordString(
                        tr, id, "STAIR_SLAB_SRC");
                if (string.IsNullOrEmpty(srcHandle))
                    srcHandle = BimLayerUtils.ReadXRecordString(
                        tr, id, "LANDING_SLAB_SRC");
                if (string.IsNullOrEmpty(srcHandle)
                    || !layerByStair.TryGetValue(srcHandle, out string dstLayer))
                    continue;

                Solid3d srcSolid = (Solid3d)tr.GetObject(id, OpenMode.ForRead);
                // The destination layer is created only when a matching solid exists, though an
                // existing layer of that name is still purged above.
                EnsureLayer(db, tr, dstLayer, ACI_WHITE);
                creati += AppendExplodedSolid(tr, btr, srcSolid, dstLayer);
            }
            return creati;
        }

        // Rampe 3D: solidi taggati RAMP_SRC sul layer <layer>_EXP_RMP3D.
        private static int ExplodeRamps3D(Database db, Transaction tr,
            BlockTableRecord btr, List<RampItem> ramps, List<ObjectId> ids)
        {
            if (ramps.Count == 0) return 0;

            var layerByRamp =
                new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            var createdLayers =
                new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (RampItem ri in ramps)
            {
                // Example: a ramp on "rampa" has its tagged solids written to "rampa_EXP_RMP3D".
                string expLayer = ri.Layer + EXP3D_RAMP;
                layerByRamp[ri.Id.Handle.ToString()] = expLayer;
                createdLayers.Add(expLayer);
            }
            // As with stairs, the purge runs after the shared snapshot, and erased ids are skipped
            // in the loop.
            PurgeLayers(btr, tr, createdLayers);

            RXClass solidClass = RXObject.GetClass(typeof(Solid3d));
            int creati = 0;
            foreach (ObjectId id in ids)
            {
                if (id.IsErased) continue;
                if (!id.ObjectClass.IsDerivedFrom(solidClass)) continue;
                // Solids without a RAMP_SRC tag, or whose tag names a ramp not in this scan, are
                // left alone.
                string srcHandle = BimLayerUtils.ReadXRecordString(tr, id, "RAMP_SRC");
                if (string.IsNullOrEmpty(srcHandle)
                    || !layerByRamp.TryGetValue(srcHandle, out string dstLayer))
                    continue;
                Solid3d srcSolid = (Solid3d)tr.GetObject(id, OpenMode.ForRead);
                EnsureLayer(db, tr, dstLayer, ACI_WHITE);
                creati += AppendExplodedSolid(tr, btr, srcSolid, dstLayer);
            }
            return creati;
        }

        // Corrimani 3D: i solidi generati (handle nell'XRecord) esplosi sul
        // layer <baseLayer>_EXP_RNG3D. Ringhiere non generate: conteggiate
        // e segnalate.
        private static int ExplodeRails3D(Database db, Transaction tr,
            BlockTableRecord btr, List<RailItem> rails, Editor ed)
        {
            // With no rails registered, no rail layer is purged.
            if (rails.Count == 0) return 0;

            HashSet<string> created = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // Every rail's 3D layer is emptied up front, including rails that turn out not to be
            // generated.
            foreach (RailItem r in rails) created.Add(r.Data.BaseLayerName + EXP3D_RAIL);
            PurgeLayers(btr, tr, created);

            int creati = 0;
            int missing = 0;
            foreach (RailItem ri in rails)
            {
                RailXRecordData d = ri.Data;
                // The state has to equal "GENERATED" exactly (ordinal, case-sensitive) and the
                // handle list must be non-blank; any other rail counts as missing.
                if (d.GenerationState != "GENERATED"
                    || string.IsNullOrWhiteSpace(d.GeneratedSolidHandles))
                {
                    missing++;   // non generata: nessun solido
                    continue;
                }
                string dstLayer = d.BaseLayerName + EXP3D_RAIL;
                // The handle list is comma-separated, e.g. "2A1, 2A2" gives two trimmed tokens.
                // Unresolvable handles are skipped without adding to the missing count.
                foreach (string tok in d.GeneratedSolidHandles.Split(
                             new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    ObjectId sid;
                    if (!TryGetIdFromHandle(db, tok.Trim(), out sid)) continue;
                    Solid3d s = tr.GetObject(sid, OpenMode.ForRead) as Solid3d;
                    // A handle that resolves to something other than a Solid3d is skipped.
                    if (s == null) continue;
                    EnsureLayer(db, tr, dstLayer, ACI_WHITE);
                    creati += AppendExplodedSolid(tr, btr, s, dstLayer);
                }
            }
            if (missing > 0)
            {
                ed.WriteMessage("\n" + LOG_TAG + " "
                    + string.Format(
                        EvroTec.Properties.Resource.bimExplodeMsgRailNotGenerated,
                        missing));
            }
            return creati;
        }

        /// <summary>
        /// Esplode un solido 3D e posa ogni pezzo sul layer target.
        /// Restituisce quanti ne ha creati.
        /// </summary>
        private static int AppendExplodedSolid(Transaction tr, BlockTableRecord btr,
            Solid3d solid, string targetLayer)
        {
            DBObjectCollection exploded = new DBObjectCollection();
            try
            {
                // Explode only reads the solid and returns new pieces outside the database; the
                // source solid stays in place.
                solid.Explode(exploded);
            }
            catch
            {
                // On failure, any partial pieces are disposed and the solid contributes 0.
                foreach (DBObject d in exploded)
                {
                    if (!d.IsDisposed) d.Dispose();
                }
                return 0;
            }

            int n = 0;
            foreach (DBObject d in exploded)
            {
                Entity e = d as Entity;
                // Pieces that aren't entities cannot go into model space and are disposed.
                if (e == null)
                {
                    d.Dispose();
                    continue;
                }

                e.Layer = targetLayer;
                // Only colour is forced to ByLayer here; linetype and lineweight keep whatever the
                // pieces carry.
                e.ColorIndex = 256;  // ByLayer, l'output 3D usa il colore del layer
                btr.AppendEntity(e);
                tr.AddNewlyCreatedDBObject(e, true);
                n++;
            }
            return n;
        }

        // ─────────────────────────────────────────────────────────────
        // Helper condivisi
        // ─────────────────────────────────────────────────────────────

        /// <summary>Snapshot di tutti gli ObjectId correnti in model
        /// space, da usare per delimitare gli elementi SORGENTE prima di
        /// creare altri oggetti nello stesso pass.</summary>
        private static List<ObjectId> SnapshotIds(BlockTableRecord btr)
        {
            List<ObjectId> ids = new List<ObjectId>();
            // Ids erased later in the same transaction, for example by a purge, stay in the list,
            // so every consumer tests IsErased.
            foreach (ObjectId id in btr) ids.Add(id);
            return ids;
        }

        /// <summary>
        /// Pilastri/pilastrate (XRecord BIM_PILASTRO): il tipo del secondo
        /// valore distingue pilastrata (testo) da pilastro (reale); gli
        /// altri record vengono ignorati.
        /// </summary>
        private static List<PillarItem> ScanPillars(BlockTableRecord btr,
            Transaction tr)
        {
            List<PillarItem> list = new List<PillarItem>();
            foreach (ObjectId id in btr)
            {
                // Every model-space entity is tested, not only curves, so block-based pillars are
                // found too.
                if (!BimLayerUtils.HasXRecord(tr, id, PILLAR_KEY)) continue;
                ResultBuffer data = BimLayerUtils.ReadXRecord(tr, id, PILLAR_KEY);
                if (data == null) continue;
                TypedValue[] vals = data.AsArray();
                // The buffer is disposed once its values are copied into the array.
                data.Dispose();
                if (vals == null || vals.Length < 2) continue;
                // The type of the second value decides the kind: text means Column, a real means
                // Pillar. Records with fewer than two values, or another type, are skipped.
                short tc = vals[1].TypeCode;
                PillarKind kind;
                if (tc == (short)DxfCode.Text) kind = PillarKind.Column;
                else if (tc == (short)DxfCode.Real) kind = PillarKind.Pillar;
                else continue;
                // The direct cast works for any model-space entity; Layer is the base for both the
                // 2D and the 3D destination names.
                Entity ent = (Entity)tr.GetObject(id, OpenMode.ForRead);
                list.Add(new PillarItem { Id = id, Kind = kind, Layer = ent.Layer });
            }
            return list;
        }

        // Rampe: curve con XRecord BIM_RAMP e modello caricabile.
        private static List<RampItem> ScanRamps(BlockTableRecord btr,
            Transaction tr)
        {
            List<RampItem> list = new List<RampItem>();
            RXClass curveClass = RXObject.GetClass(typeof(Curve));
            foreach (ObjectId id in btr)
            {
                // A ramp must be a curve, carry the BIM_RAMP record and have a model that loads;
                // the check stops at the first failing condition.
                if (!id.ObjectClass.IsDerivedFrom(curveClass)) continue;
                if (!BimLayerUtils.HasXRecord(tr, id, "BIM_RAMP")) continue;
                if (RampRepository.LoadRamp(tr, id) == null) continue;
                Entity ent = tr.GetObject(id, OpenMode.ForRead) as Entity;
                if (ent == null) continue;
                list.Add(new RampItem { Id = id, Layer = ent.Layer });
            }
            return list;
        }

        // Scale e pianerottoli (questi ultimi solo se a contorno chiuso).
        private static List<StairItem> ScanStairs(BlockTableRecord btr, Transaction tr)
        {
            List<StairItem> list = new List<StairItem>();
            RXClass curveClass = RXObject.GetClass(typeof(Curve));
            foreach (ObjectId id in btr)
            {
                if (!id.ObjectClass.IsDerivedFrom(curveClass)) continue;
                // Stair data takes priority. An entity is a landing only if it isn't a loadable
                // stair, so no entity is listed twice.
                bool isStair = StairRepository.HasStairData(id, tr)
                    && StairRepository.LoadStair(tr, id) != null;
                bool isLanding = !isStair && StairRepository.HasLandingData(id, tr)
                    && StairRepository.LoadLanding(tr, id) != null;
                if (!isStair && !isLanding) continue;
                Entity ent = tr.GetObject(id, OpenMode.ForRead) as Entity;
                if (ent == null) continue;
                // Landings must have a closed outline to be listed, while stair paths can be open.
                if (isLanding && BimLayerUtils.AsClosedCurve(ent) == null) continue;
                list.Add(new StairItem
                {
                    Id = id, Layer = ent.Layer, IsLanding = isLanding
                });
            }
            return list;
        }

        // Ringhiere registrate nel dizionario dati BIM del NOD (chiavi
        // BIM_RINGHIERA_*) con layer base valorizzato.
        private static List<RailItem> ScanRails(Database db, Transaction tr)
        {
            List<RailItem> list = new List<RailItem>();
            try
            {
                // Rails live as entries of a sub-dictionary of the named objects dictionary, not
                // on model-space entities.
                DBDictionary nod = tr.GetObject(db.NamedObjectsDictionaryId,
                    OpenMode.ForRead) as DBDictionary;
                if (nod == null || !nod.Contains(BIM_DATA_DICT)) return list;
                DBDictionary bimDict = tr.GetObject(nod.GetAt(BIM_DATA_DICT),
                    OpenMode.ForRead) as DBDictionary;
                if (bimDict == null) return list;
                foreach (DBDictionaryEntry entry in bimDict)
                {
                    if (!entry.Key.StartsWith(RAIL_KEY_PREFIX, StringComparison.OrdinalIgnoreCase))
                        continue;
                    RailXRecordData data;
                    // Entries whose record can't be read by key are skipped.
                    if (!RailTagCommand.TryReadXRecord(db, tr, entry.Key, out data)) continue;
                    // BaseLayerName is required because every rail destination layer name is
                    // derived from it.
                    if (data == null || string.IsNullOrEmpty(data.BaseLayerName)) continue;
                    list.Add(new RailItem { Key = entry.Key, Data = data });
                }
            }
            catch
            {
            }
            // Any exception while scanning ends the scan quietly, keeping the rails read up to
            // that point.
            return list;
        }

        // Coperture: curve con dati di copertura, a contorno chiuso e con
        // modello caricabile.
        private static List<RoofItem> ScanRoofs(BlockTableRecord btr,
            Transaction tr)
        {
            List<RoofItem> list = new List<RoofItem>();
            RXClass curveClass = RXObject.GetClass(typeof(Curve));
            foreach (ObjectId id in btr)
            {
                // A roof must be a curve with roof data, a closed outline and a model that loads;
                // the checks run in that order.
                if (!id.ObjectClass.IsDerivedFrom(curveClass)) continue;
                if (!RoofRepository.HasRoofData(id, tr)) continue;
                Entity ent = tr.GetObject(id, OpenMode.ForRead) as Entity;
                if (ent == null) continue;
                if (BimLayerUtils.AsClosedCurve(ent) == null) continue;
                if (RoofRepository.Load(tr, id) == null) continue;
                list.Add(new RoofItem { Id = id, Layer = ent.Layer });
            }
            return list;
        }

        // Pavimenti: curve chiuse (Polyline chiusa, Circle, Spline chiusa)
        // con modello caricabile e spessore non nullo.
        private static List<FloorItem> ScanFloors(BlockTableRecord btr,
            Transaction tr)
        {
            List<FloorItem> list = new List<FloorItem>();
            RXClass curveClass = RXObject.GetClass(typeof(Curve));
            foreach (ObjectId id in btr)
            {
                if (!id.ObjectClass.IsDerivedFrom(curveClass)) continue;
                if (!FloorRepository.HasFloorData(id, tr)) continue;
                Entity ent = tr.GetObject(id, OpenMode.ForRead) as Entity;
                if (ent == null) continue;

                // Only closed Polylines, Circles and closed Splines qualify; other closed shapes
                // such as an Ellipse or a closed old-style polyline are not listed.
                bool isClosed = (ent is Polyline polyChk && polyChk.Closed)
                             || (ent is Circle)
                             || (ent is Spline splChk && splChk.Closed);
                if (!isClosed) continue;

                FloorModel fm = FloorRepository.Load(tr, id);
                // A floor with no model, or thinner than TOLL, is left out of both passes.
                if (fm == null || fm.Thickness < TOLL) continue;
                list.Add(new FloorItem { Id = id, Layer = ent.Layer });
            }
            return list;
        }

        /// <summary>
        /// Raccoglie i layer delle sorgenti BIM: muri, finestre (curve) e
        /// aperture a blocco.
        /// </summary>
        private static HashSet<string> CollectBimSourceLayers(BlockTableRecord btr,
            Transaction tr)
        {
            HashSet<string> sources = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            RXClass curveClass = RXObject.GetClass(typeof(Curve));
            RXClass brClass = RXObject.GetClass(typeof(BlockReference));

            foreach (ObjectId id in btr)
            {
                // The wall marker is tested on any entity type; window data only on curves and
                // opening data only on block references.
                bool bimSource =
                    WallRepository.HasBimData(id, tr)
                    || (id.ObjectClass.IsDerivedFrom(curveClass)
                        && WindowRepository.HasWindowData(id, tr))
                    || (id.ObjectClass.IsDerivedFrom(brClass)
                        && OpeningBlockRepository.HasOpeningData(id, tr));

                if (!bimSource) continue;
                // Only the layer is kept; the entities themselves are processed later from the
                // snapshot.
                Entity e = (Entity)tr.GetObject(id, OpenMode.ForRead);
                sources.Add(e.Layer);
            }
            return sources;
        }

        // Varchi aggiuntivi del muro dalle aperture a blocco: ogni varco vale
        // su entrambi i lati. Errori ignorati.
        private static void CollectExtraGaps(ObjectId wallId, BlockTableRecord btr,
            Transaction tr, Curve wallCurve, WallModel wallModel, WallStyle wallStyle,
            List<EvroTec.Core.BIM.Model.WallGap> extraL,
            List<EvroTec.Core.BIM.Model.WallGap> extraR)
        {
            // Any exception leaves the lists as they are, so the wall is drawn without extra gaps
            // rather than aborting the run.
            try
            {
                List<EvroTec.Core.BIM.Model.WallGap> gaps =
                    OpeningBlockRepository.GetOpeningGaps(wallId.Handle.ToString());
                if (gaps == null) return;
                foreach (EvroTec.Core.BIM.Model.WallGap g in gaps)
                {
                    // The same gap object goes into both lists, so the opening cuts the left and
                    // right border at the same place.
                    extraL.Add(g);
                    extraR.Add(g);
                }
            }
            catch
            {
            }
        }

        // Cancella tutte le entità presenti sul layer indicato.
        private static void PurgeExpLayer(BlockTableRecord btr, Transaction tr,
            string expLayerName)
        {
            List<ObjectId> toErase = new List<ObjectId>();
            foreach (ObjectId id in btr)
            {
                // Every model-space object is opened and cast to Entity, and the layer name is
                // compared ignoring case.
                Entity e = (Entity)tr.GetObject(id, OpenMode.ForRead);
                if (string.Equals(e.Layer, expLayerName,
                    StringComparison.OrdinalIgnoreCase))
                {
                    // Ids are collected first and erased in a second loop, so model space is not
                    // changed while it is being enumerated.
                    toErase.Add(id);
                }
            }
            foreach (ObjectId id in toErase)
            {
                Entity e = (Entity)tr.GetObject(id, OpenMode.ForWrite);
                e.Erase();
            }
        }

        /// <summary>
        /// Cancella tutte le entità presenti sui layer il cui nome è in
        /// `layerNames`. Usato per purgare i layer esplosi prima di
        /// re-esplodere.
        /// </summary>
        private static void PurgeLayers(BlockTableRecord btr, Transaction tr,
            HashSet<string> layerNames)
        {
            // An empty set returns without opening any entity.
            if (layerNames.Count == 0) return;
            List<ObjectId> toErase = new List<ObjectId>();
            foreach (ObjectId id in btr)
            {
                Entity e = (Entity)tr.GetObject(id, OpenMode.ForRead);
                // Matching follows the set's own comparer; every caller in this class builds
                // OrdinalIgnoreCase sets.
                if (layerNames.Contains(e.Layer)) toErase.Add(id);
            }
            foreach (ObjectId id in toErase)
            {
                Entity e = (Entity)tr.GetObject(id, OpenMode.ForWrite);
                e.Erase();
            }
        }

        private static void EnsureLayer(Database db, Transaction tr,
            string layerName, short colorIdx)
        {
            LayerTable lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
            // An existing layer is left unchanged, colour included, so colorIdx only applies to
            // layers created here.
            if (lt.Has(layerName)) return;

            // The layer table is opened for write only when a new layer really has to be added.
            lt.UpgradeOpen();
            LayerTableRecord ltr = new LayerTableRecord
            {
                Name = layerName,
                Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(
                    Autodesk.AutoCAD.Colors.ColorMethod.ByAci, colorIdx)
            };
            lt.Add(ltr);
            // The new record must be registered with the transaction so the commit keeps it.
            tr.AddNewlyCreatedDBObject(ltr, true);
        }

        // ─────────────────────────────────────────────────────────────

        private enum PillarKind { Pillar, Column }

        /// <summary>
        /// One scanned pillar or column; Kind chooses between section extraction in 2D and the
        /// "_COL3D" or "_P3D" source layer in 3D.
        /// </summary>
        private sealed class PillarItem
        {
            public ObjectId Id;
            public PillarKind Kind;
            /// <summary>
            /// The entity's own layer, the base for every destination name.
            /// </summary>
            public string Layer;
        }
        
        /// <summary>
        /// One scanned stair path or closed landing; IsLanding decides whether it is written whole,
        /// flattened, or skipped for tag matching.
        /// </summary>
        private sealed class StairItem
        {
            public ObjectId Id;
            public string Layer;
            public bool IsLanding;
        }

        /// <summary>
        /// One scanned ramp; its handle is matched against RAMP_SRC tags in both passes.
        /// </summary>
        private sealed class RampItem
        {
            public ObjectId Id;
            public string Layer;
        }

        /// <summary>Ringhiera registrata nel dizionario dati BIM.</summary>
        private sealed class RailItem
        {
            /// <summary>
            /// Key is the dictionary entry name it was read from; Data holds the host handle, base
            /// layer, generation state and solid handles.
            /// </summary>
            public string Key;
            public RailXRecordData Data;
        }

        /// <summary>
        /// One scanned roof; only its layer is used, and the outlines and holes are looked up again
        /// per layer.
        /// </summary>
        private sealed class RoofItem
        {
            public ObjectId Id;
            public string Layer;
        }

        /// <summary>
        /// One scanned floor: a closed curve with a loadable model and non-zero thickness.
        /// </summary>
        private sealed class FloorItem
        {
            public ObjectId Id;
            public string Layer;
        }
    }
}
