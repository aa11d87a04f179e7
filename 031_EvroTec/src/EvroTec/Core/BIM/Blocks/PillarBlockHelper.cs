using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace EvroTec.Core.BIM.Blocks
{
    /// <summary>
    /// Estrae la sezione geometrica da un blocco-pilatro, gestisce la lettura dei
    /// dynamic params, individua blocchi untaggati sul layer, e fornisce utility
    /// geometriche condivise.
    ///
    /// La convenzione è: la geometria rilevante del blocco è su <see cref="VOID_LAYER"/>.
    /// Eventuali entity su altri layer sono ignorate.
    /// </summary>
    public static class PillarBlockHelper
    {
        public const string VOID_LAYER = "_VOID";
        const double TOLL = 1e-3;

        // Numero di punti equispaziati in parametro usati per calcolare
        // l'area di una SPLINE chiusa.
        const int SPLINE_AREA_SAMPLES = 64;

        // ── Estrazione sezione ───────────────────────────────────────────────

        /// <summary>
        /// Estrae il boundary più grande di un blocco-pilatro, WCS-transformed.
        /// Cerca queste entity sul layer <see cref="VOID_LAYER"/>:
        /// <para>- Polyline chiusa</para>
        /// <para>- Circle</para>
        /// <para>- Spline chiusa</para>
        /// Entity che non sono nessuno di questi casi sono ignorate. Se nessuna
        /// candidate è trovata sul layer _VOID, ritorna null.
        ///
        /// <para>Le coordinate sono proiettate da spazio blocco a spazio
        /// world tramite la BlockTransform del BlockReference.</para>
        ///
        /// <para>Anche i dynamic params sono segnalati (HasDynamicParams) ma non
        /// vengono letti nell'estrazione — la lettura avviene separatamente in
        /// <see cref="ReadDynamicParams"/>.</para>
        /// </summary>
        public static BlockSectionResult? ExtractSection(BlockReference br, Transaction tr)
        {
            // Both inputs are required; a null returns null rather than throwing, so callers only
            // need one null check.
            if (br == null || tr == null) return null;

            ObjectId btrId = br.BlockTableRecord;
            BlockTableRecord btr;
            // A BTR that cannot be opened (erased or invalid id) is treated like a block with no
            // section.
            try { btr = (BlockTableRecord)tr.GetObject(btrId, OpenMode.ForRead); }
            catch { return null; }

            // Curva chiusa di area massima fra quelle sul layer _VOID del BTR.
            Curve? curve = null;
            // Starts below any real area, so even a zero-area closed curve on the layer is picked
            // when it is the only candidate.
            double curveArea = -1.0;
            foreach (ObjectId entId in btr)
            {
                Entity? ent;
                try { ent = tr.GetObject(entId, OpenMode.ForRead) as Entity; }
                catch { continue; }
                if (ent == null) continue;
                // The layer name is matched without regard to case, so "_void" and "_Void" also
                // count.
                if (!ent.Layer.Equals(VOID_LAYER, StringComparison.OrdinalIgnoreCase)) continue;

                // Open polylines and open splines are skipped; only closed outlines bound a
                // section.
                Curve? c = ent switch
                {
                    Polyline pl when pl.Closed => pl,
                    Circle circle              => circle,
                    Spline spl when spl.Closed => spl,
                    _                          => null
                };
                if (c == null) continue;

                double area = ComputeCurveArea(c);
                // Strictly greater keeps the first curve met when two have the same area, so the
                // result follows the BTR iteration order.
                if (area > curveArea) { curveArea = area; curve = c; }
            }
            if (curve == null) return null;

            Curve wcsCurve;
            try
            {
                // The clone keeps the block definition in block space; transforming the original
                // would move the geometry of every insertion of the block.
                wcsCurve = (Curve)curve.Clone();
                // BlockTransform carries insertion point, scale, rotation and normal, so the
                // result is already in WCS.
                wcsCurve.TransformBy(br.BlockTransform);
            }
            catch { return null; }

            bool hasDyn = br.IsDynamicBlock
                       && br.DynamicBlockReferencePropertyCollection != null;

            return new BlockSectionResult
            {
                WcsCurve = wcsCurve,
                InsertPoint = br.Position,
                HasDynamicParams = hasDyn
            };
        }

        /// <summary>
        /// Risultato dell'estrazione di un blocco-pilatro.
        /// </summary>
        public sealed class BlockSectionResult
        {
            /// <summary>Il boundary WCS-transformed del pilatro.</summary>
            public Curve WcsCurve { get; init; } = null!;

            /// <summary>Punto di inserimento (Position del BlockReference, in WCS).</summary>
            public Point3d InsertPoint { get; init; }

            /// <summary>True se il BlockReference è dynamic e ha una collection
            /// di dynamic params leggibile.</summary>
            public bool HasDynamicParams { get; init; }
        }

        /// <summary>
        /// Legge i dynamic params del BlockReference. Solo i params di interesse
        /// per un pilatro (larghezza/profondità) vengono popolati; gli altri
        /// sono ignorati.
        /// </summary>
        public static PillarDynParamSnapshot? ReadDynamicParams(BlockReference br)
        {
            // Static blocks carry no dynamic params, so null tells them apart from a dynamic block
            // whose params did not match.
            if (br == null || !br.IsDynamicBlock) return null;
            var coll = br.DynamicBlockReferencePropertyCollection;
            if (coll == null) return null;

            var snap = new PillarDynParamSnapshot();
            foreach (DynamicBlockReferenceProperty prop in coll)
            {
                string name = prop.PropertyName;
                // A name in both lists would only ever fill Width, because the depth branch is an
                // else.
                if (MatchesAny(name, WIDTH_NAMES) && TryGetDouble(prop, out double w))
                    snap.Width = w;
                else if (MatchesAny(name, DEPTH_NAMES) && TryGetDouble(prop, out double d))
                    snap.Depth = d;
            }
            // The snapshot is returned even when nothing matched; Width and Depth then stay null.
            return snap;
        }

        /// <summary>
        /// Ricerca tutti i blocchi-pilatro sul layer indicato che non hanno
        /// ancora dati di pilatro associati.
        /// </summary>
        public static List<BlockReference> FindUntaggedPillarBlocksOnLayer(
            Database db, Transaction tr, string layerName)
        {
            var result = new List<BlockReference>();
            ObjectId msId = SymbolUtilityServices.GetBlockModelSpaceId(db);
            var ms = (BlockTableRecord)tr.GetObject(msId, OpenMode.ForRead);

            foreach (ObjectId entId in ms)
            {
                // The class check runs on the ObjectId, before opening, so non-block entities are
                // never opened.
                if (!entId.ObjectClass.IsDerivedFrom(RXObject.GetClass(typeof(BlockReference)))) continue;
                var br = (BlockReference)tr.GetObject(entId, OpenMode.ForRead);
                if (!br.Layer.Equals(layerName, StringComparison.OrdinalIgnoreCase)) continue;
                if (!Data.PillarRepository.IsPillarBlock(br, tr)) continue;
                // Only blocks with no pillar data attached yet are kept, so a second run skips
                // blocks already imported.
                if (Data.PillarRepository.HasPillarData(entId, tr)) continue;
                result.Add(br);
            }
            return result;
        }


        /// <summary>
        /// Ricerca TUTTI i blocchi-pilatro sul layer indicato, senza filtro
        /// sul tag di avvenuta importazione.
        /// Restituisce coppie (ObjectId, BlockReference).
        /// </summary>
        public static List<(ObjectId ObjectId, BlockReference Block)> FindAllPillarBlocksOnLayer(
            Database db, Transaction tr, string layerName)
        {
            var result = new List<(ObjectId ObjectId, BlockReference Block)>();
            ObjectId msId = SymbolUtilityServices.GetBlockModelSpaceId(db);
            var ms = (BlockTableRecord)tr.GetObject(msId, OpenMode.ForRead);

            foreach (ObjectId entId in ms)
            {
                if (!entId.ObjectClass.IsDerivedFrom(RXObject.GetClass(typeof(BlockReference)))) continue;
                var br = (BlockReference)tr.GetObject(entId, OpenMode.ForRead);
                if (!br.Layer.Equals(layerName, StringComparison.OrdinalIgnoreCase)) continue;
                if (!Data.PillarRepository.IsPillarBlock(br, tr)) continue;
                // The id is returned with the block so callers can read or write its pillar data
                // without going back to the model space.
                result.Add((entId, br));
            }
            return result;
        }

        // ── Helpers ──────────────────────────────────────────────────────────

        /// <summary>
        /// Area di una curva chiusa.
        /// <list type="bullet">
        /// <item>Polyline → Curve.Area.</item>
        /// <item>Circle → π·r², analitica.</item>
        /// <item>Spline → campiona N=<see cref="SPLINE_AREA_SAMPLES"/> punti
        /// equispaziati in parametro tra StartParam e EndParam e applica lo
        /// <b>shoelace</b> sui loro x,y:
        /// A = ½ |Σ (x_i·y_{i+1} − x_{i+1}·y_i)|.</item>
        /// <item>Altre curve → 0.</item>
        /// </list>
        /// </summary>
        static double ComputeCurveArea(Curve curve)
        {
            // The Polyline branch reads the Area property; circles use the formula, e.g. r = 0.2
            // gives about 0.1257.
            return curve switch
            {
                Polyline pl  => curve.Area,
                Circle circ  => Math.PI * circ.Radius * circ.Radius,
                Spline spl   => ComputeClosedSplineArea(spl),
                _            => 0.0
            };
        }

        /// <summary>
        /// Area piana di una spline chiusa via campionamento + shoelace.
        /// Lo shoelace ritorna il valore ASSOLUTO, quindi il verso CW/CCW
        /// della poligonale campionata non importa.
        /// </summary>
        static double ComputeClosedSplineArea(Spline spline)
        {
            int n = SPLINE_AREA_SAMPLES;
            double t0 = spline.StartParam;
            double t1 = spline.EndParam;

            // Pre-calcola i punti in 2D (si ignora z: il calcolo si riduce
            // alla proiezione XY).
            var pts = new Point2d[n];
            for (int i = 0; i < n; i++)
            {
                // Dividing by n, not n-1, leaves out t1: on a closed spline the end point equals
                // the start, and the wrap-around in the next loop closes the polygon.
                double t = t0 + (t1 - t0) * (double)i / n;
                Point3d p3 = spline.GetPointAtParameter(t);
                pts[i] = new Point2d(p3.X, p3.Y);
            }

            double sum = 0.0;
            for (int i = 0; i < n; i++)
            {
                Point2d a = pts[i];
                // The modulo links the last sample back to the first, so the polygon is closed.
                Point2d b = pts[(i + 1) % n];
                sum += a.X * b.Y - b.X * a.Y;
            }
            // Example: the unit square sampled as (0,0),(1,0),(1,1),(0,1) sums to 2, giving area
            // 1. With 64 samples the result is a chord approximation, slightly below the true area
            // for convex shapes.
            return Math.Abs(sum / 2.0);
        }

        /// <summary>
        /// Comparison is case-insensitive, so the upper-case entries add nothing to the mixed-case
        /// ones.
        /// </summary>
        static readonly string[] WIDTH_NAMES  = { "Width", "Larghezza", "WIDTH", "LARGHEZZA", "W" };
        static readonly string[] DEPTH_NAMES  = { "Depth", "Profondità", "Profondita", "DEPTH", "PROFONDITA", "D" };

        static bool MatchesAny(string name, string[] candidates)
        {
            foreach (var c in candidates)
                if (name.Equals(c, StringComparison.OrdinalIgnoreCase))
                    return true;
            return false;
        }

        static bool TryGetDouble(DynamicBlockReferenceProperty prop, out double val)
        {
            val = 0.0;
            try
            {
                val = Convert.ToDouble(prop.Value);
                return true;
            }
            catch { return false; }
        }
    }

    /// <summary>
    /// Snapshot tipizzato dei dynamic params letti dal BlockReference di un
    /// pilatro. <see cref="IsConsistentWith"/> confronta i params con le
    /// dimensioni del boundary.
    /// </summary>
    public sealed class PillarDynParamSnapshot
    {
        public double? Width { get; set; }
        public double? Depth { get; set; }

        /// <summary>
        /// Vero se i params letti coincidono (entro tolleranza) con le dimensioni
        /// indicate; i params assenti non sono confrontati.
        /// </summary>
        public bool IsConsistentWith(double voidWidth, double voidDepth)
        {
            // The tolerance matches TOLL; a void 0.300 wide and a param of 0.3005 count as
            // consistent.
            if (Width.HasValue && Math.Abs(Width.Value - voidWidth) > 1e-3) return false;
            if (Depth.HasValue && Math.Abs(Depth.Value - voidDepth)  > 1e-3) return false;
            return true;
        }
    }
}
