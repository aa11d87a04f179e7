/*
 * Builds a 3D solid wall along one border of a curve tagged as BIM_RAMP. The command asks for the
 * ramp curve, a side, an open section polyline and a pivot point near one of its vertices. It
 * samples the chosen border at N+1 evenly spaced points and raises them linearly from base Z to
 * top Z to form a spline rail. It then closes the polyline into a region, moves it from the pivot
 * vertex to the rail start, sweeps it and slices the result at base Z. The solid is tagged with
 * the ramp handle and side, and any earlier solid with the same tags on the target layer is erased
 * first, so running the command again replaces the wall.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using EvroTec.Core.BIM.Data;
using EvroTec.Core.BIM.Model;
using appCore = Autodesk.AutoCAD.ApplicationServices.Core;

namespace EvroTec.Core.BIM.Commands
{
    public class RampWallCommands
    {
        /// <summary>
        /// Lengths below this are treated as an empty curve by the length checks and by
        /// HorizTangent.
        /// </summary>
        private const double TOLL = 1e-6;
        /// <summary>
        /// MIN_RAIL and MAX_RAIL clamp the number of rail segments N that RAIL_SPACING derives from
        /// the ramp length.
        /// </summary>
        private const int MIN_RAIL = 8;
        private const int MAX_RAIL = 64;
        private const double RAIL_SPACING = 0.25;
        private const double EXT_LEN = 0.5;

        /// <summary>
        /// Xrecord key holding "L" or "R"; written by WriteTag and matched by PurgeWallBySide
        /// together with RAMP_SRC.
        /// </summary>
        private const string XREC_WALL_SIDE = "RAMP_WALL_SIDE";

        [CommandMethod("RAMP_WALL_ADD")]
        public void RampWallAdd()
            => ExecuteRampWallAdd(appCore.Application.DocumentManager.MdiActiveDocument);

        /// <summary>
        /// Static so it can run on any document; every cancelled prompt or failed check returns
        /// before anything is written to the drawing.
        /// </summary>
        public static void ExecuteRampWallAdd(
            Autodesk.AutoCAD.ApplicationServices.Document doc)
        {
            Database db = doc.Database;
            Editor ed = doc.Editor;

            // The lock spans all prompts and writes; the second LockDocument further down is
            // nested inside this one.
            using (doc.LockDocument())
            {
                EvroTec.Core.BIM.Model.LevelManager.EnsureLoaded(db);

                // == SELEZIONE RAMPA ========================================
                var pr1 = ed.GetEntity(
                    new PromptEntityOptions(
                        "\nSeleziona la curva rampa (BIM_RAMP): ")
                    { AllowNone = false });
                if (pr1.Status != PromptStatus.OK) return;

                RampModel? model = null;
                string layer = "0", srcHandle = "";

                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    // The pick may be any entity, so the cast decides whether it is a curve;
                    // anything else aborts with a message.
                    var sc = tr.GetObject(pr1.ObjectId,
                        OpenMode.ForRead) as Curve;
                    if (sc == null)
                    { ed.WriteMessage("\n  Errore: non e' una curva."); tr.Abort(); return; }

                    // A null model means the curve carries no ramp data, and the command stops
                    // here.
                    model = RampRepository.LoadRamp(tr, pr1.ObjectId);
                    if (model == null)
                    { ed.WriteMessage("\n  Errore: non taggata BIM_RAMP."); tr.Abort(); return; }

                    // The source layer is the base name from which the wall's target layer is
                    // derived.
                    layer = sc.Layer;
                    tr.Commit();
                }

                // The handle string links each wall to its ramp: it becomes the RAMP_SRC tag and
                // the purge key.
                srcHandle = pr1.ObjectId.Handle.ToString();
                ed.WriteMessage(
                    $"\n  Rampa [{srcHandle}] \"{model.RampName}\"" +
                    $"  Z:{model.BaseZAbsolute:F3}->{model.TopZAbsolute:F3}");

                // == SELEZIONE LATO =========================================
                var pr2 = new PromptKeywordOptions(
                    "\nLato muretto [Sinistra/Destra]: ",
                    "Sinistra Destra")
                {
                    AllowNone = true,
                    AppendKeywordsToMessage = true
                };
                // Pressing Enter returns PromptStatus.None, which the code below treats as this
                // default.
                pr2.Keywords.Default = "Sinistra";

                var kr = ed.GetKeywords(pr2);
                if (kr.Status != PromptStatus.OK
                 && kr.Status != PromptStatus.None) return;

                // Enter or "Sinistra" gives the left side; "Destra" gives the right side. sideKey
                // is the short form stored on the solid.
                bool isLeft = kr.Status == PromptStatus.None
                           || kr.StringResult == "Sinistra";
                string sideKey = isLeft ? "L" : "R";

                ed.WriteMessage($"\n  Lato: {(isLeft ? "Sinistra" : "Destra")}");

                // == SELEZIONE POLILINEA ====================================
                var prPoly = new PromptEntityOptions(
                    "\nSeleziona polilinea di sezione" +
                    " (LWPOLYLINE aperta, bulge ok): ")
                { AllowNone = false };
                prPoly.SetRejectMessage("\n  Solo LWPOLYLINE.");
                // exactMatch limits the pick to the lightweight Polyline class itself.
                prPoly.AddAllowedClass(typeof(Polyline), exactMatch: true);

                var prPolyRes = ed.GetEntity(prPoly);
                if (prPolyRes.Status != PromptStatus.OK) return;

                int nVerts;
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    var poly = tr.GetObject(prPolyRes.ObjectId,
                        OpenMode.ForRead) as Polyline;
                    // At least two vertices are required; nVerts is kept only for the final
                    // report.
                    if (poly == null || poly.NumberOfVertices < 2)
                    { ed.WriteMessage("\n  Almeno 2 vertici."); tr.Abort(); return; }
                    nVerts = poly.NumberOfVertices;
                    tr.Commit();
                }

                // == PUNTO PIVOT ============================================
                var prPivot = new PromptPointOptions(
                    "\nClicca vicino al vertice pivot" +
                    " (quello sul bordo rampa): ")
                { AllowNone = false };
                var prPivotRes = ed.GetPoint(prPivot);
                if (prPivotRes.Status != PromptStatus.OK) return;

                // Finds the vertex nearest the clicked point; because the comparison is strict, a
                // tie keeps the lower index.
                int pivotIdx = 0;
                double bestD = double.MaxValue;
                Point3d pivot;
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    var poly = tr.GetObject(prPolyRes.ObjectId,
                        OpenMode.ForRead) as Polyline;
                    for (int i = 0; i < poly.NumberOfVertices; i++)
                    {
                        double d = poly.GetPoint3dAt(i)
                                      .DistanceTo(prPivotRes.Value);
                        if (d < bestD) { bestD = d; pivotIdx = i; }
                    }
                    pivot = poly.GetPoint3dAt(pivotIdx);
                    tr.Commit();
                }

                ed.WriteMessage(
                    $"\n  Pivot: vertice [{pivotIdx}]  dist:{bestD:F3}");

                // == CURVA RAMPA ============================================
                var srcCurve = GetCurve(db, pr1.ObjectId);
                if (srcCurve == null) { ed.WriteMessage("\n  Errore curva rampa."); return; }

                double srcLen = CurveLen(srcCurve);
                if (srcLen < TOLL) { ed.WriteMessage("\n  Curva rampa nulla."); return; }

                // Example: a 10-unit ramp gives ceil(10/0.25)=40 segments; a 1-unit ramp gives 4,
                // raised to 8; a 100-unit ramp gives 400, capped at 64.
                int N = Math.Clamp(
                    (int)Math.Ceiling(srcLen / RAIL_SPACING),
                    MIN_RAIL, MAX_RAIL);

                Curve? rightCurve = null;
                // With both sides the right border is a separate stored curve, cloned so it
                // outlives this transaction; otherwise it stays null and SampleBorders2D derives
                // both borders by offsetting.
                if (model.Side == RampSide.Both)
                {
                    using var tr = db.TransactionManager.StartTransaction();
                    rightCurve = RampRepository.GetRightCurve(db, tr, model)?.Clone() as Curve;
                    tr.Commit();
                }

                // == SAMPLING 2D ============================================
                var leftL = new List<Point2d>(N + 1);
                var rightL = new List<Point2d>(N + 1);
                // Fills each list with N+1 points, or leaves both empty when the ramp curve has
                // zero length, which the count check below catches.
                SampleBorders2D(srcCurve, rightCurve, model, N, leftL, rightL);

                if (leftL.Count != N + 1)
                { ed.WriteMessage("\n  Errore campionamento."); return; }

                var ptsArr = new Point3d[N + 1];
                // Z grows with the sample index. Because the samples are evenly spaced along the
                // curve, the grade is uniform; for example BaseZ 0, TotalRise 1.5 and N=40 put
                // point 20 at t=0.5 and Z=0.75.
                for (int i = 0; i <= N; i++)
                {
                    double t = (double)i / N;
                    var sp = isLeft ? leftL[i] : rightL[i];
                    ptsArr[i] = new Point3d(sp.X, sp.Y,
                        model.BaseZAbsolute + t * model.TotalRise);
                }

                // Only the start tangent orients the profile, since the region is placed at
                // ptsArr[0].
                var tanStart = RailTangent(ptsArr, 0);
                var tanEnd = RailTangent(ptsArr, N);

                string targetLayer = BimLayerUtils.GetTargetLayer(
                    layer, "_RMPW3D");

                using (doc.LockDocument())
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    BimLayerUtils.EnsureTargetLayer(db, tr, layer, "_RMPW3D");

                    // Removing the old wall before building the new one keeps a single wall per
                    // ramp and side; the count is shown in the report.
                    int purged = PurgeWallBySide(db, tr, targetLayer,
                        srcHandle, sideKey);

                    var btr = (BlockTableRecord)tr.GetObject(
                        db.CurrentSpaceId, OpenMode.ForWrite);

                    // == 1. SPLINE RAIL ======================================
                    var cpV = new Point3dCollection();
                    foreach (var pt in ptsArr) cpV.Add(pt);

                    // The spline runs through the sampled 3D points and serves as the sweep path.
                    // It is appended to the database so that EraseDb can remove it inside this
                    // same transaction.
                    var rail = new Spline(cpV, 1, 0.0)
                    {
                        Layer = targetLayer
                    };
                    btr.AppendEntity(rail);
                    tr.AddNewlyCreatedDBObject(rail, true);

                    // == 2. PROFILO PIATTO ==================================
                    var region = BuildRegion(db, tr, btr,
                        prPolyRes.ObjectId, targetLayer);

                    if (region == null)
                    {
                        ed.WriteMessage(
                            "\n  Region.CreateFromCurves fallita.");
                        ed.WriteMessage(
                            "\n  Verificare profilo planare" +
                            " e non auto-intersecante.");
                        EraseDb(tr, rail);
                        tr.Abort();
                        return;
                    }

                    // == 3. ALLINEAMENTO ====================================
                    // La regione piatta viene portata dal vertice pivot
                    // all'inizio del rail, con Z locale lungo la tangente.

                    // --- Calcola allineamento ---
                    var wallDir = new Vector3d(tanStart.X, tanStart.Y, 0.0);
                    // Only the horizontal part of the start tangent is used; a purely vertical
                    // tangent falls back to the X axis.
                    if (wallDir.IsZeroLength())
                        wallDir = Vector3d.XAxis;
                    else
                        wallDir = wallDir.GetNormal();

                    double wx = wallDir.X, wy = wallDir.Y;

                    // Example with wallDir (1,0,0): regXAxis is (1,0,0) and regOrig is (0,-1,0).
                    // The profile's X maps to the horizontal normal, its Y to vertical and its Z
                    // to the wall direction, so a profile drawn flat stands upright across the
                    // rail.
                    var regXAxis = new Vector3d(wx, wy, 0.0);
                    var regYAxis = Vector3d.ZAxis;
                    var regOrig = new Vector3d(wy, -wx, 0.0);

                    // CS sorgente: vertice pivot della polilinea
                    var mTrf = Matrix3d.AlignCoordinateSystem(
                        pivot,    // origine: vertice pivot
                        Vector3d.XAxis,
                        Vector3d.YAxis,
                        Vector3d.ZAxis,
                        ptsArr[0],  // destinazione: inizio rail in Z assoluto
                        regOrig,    // X locale -> normale orizzontale
                        regYAxis,   // Y locale -> verticale
                        regXAxis);  // Z locale -> direzione muretto

                    // After this transform the pivot vertex sits on the rail start and the
                    // region's normal runs along the start tangent.
                    region.TransformBy(mTrf);

                    // --- CreateSweptSolid ---
                    Solid3d? solid = null;
                    try
                    {
                        solid = new Solid3d();
                        // Any sweep exception is reported and leaves solid null; the finally block
                        // then erases the temporary region and rail in every case.
                        solid.CreateSweptSolid(region, rail,
                            new SweepOptions());
                    }
                    catch (global::System.Exception ex)
                    {
                        solid?.Dispose(); solid = null;
                        ed.WriteMessage(
                            $"\n  CreateSweptSolid fallito: {ex.Message}");
                    }
                    finally
                    {
                        EraseDb(tr, region);
                        EraseDb(tr, rail);
                    }

                    if (solid == null)
                    {
                        ed.WriteMessage("\n  Verificare profilo planare e pivot corretto.");
                        tr.Abort();
                        return;
                    }

                    // Taglio al piano Z = BaseZAbsolute
                    try
                    {
                        // With false only the half on the positive Z side of the plane is kept,
                        // which trims anything below the ramp base. A failed slice is ignored and
                        // the unsliced solid is kept.
                        solid.Slice(
                            new Plane(
                                new Point3d(0, 0, model.BaseZAbsolute),
                                Vector3d.ZAxis),
                            false);
                    }
                    catch { }

                    solid.Layer = targetLayer;
                    btr.AppendEntity(solid);
                    tr.AddNewlyCreatedDBObject(solid, true);

                    // These two tags are the keys PurgeWallBySide matches on later runs.
                    WriteTag(tr, solid.ObjectId, "RAMP_SRC", srcHandle);
                    WriteTag(tr, solid.ObjectId, XREC_WALL_SIDE, sideKey);

                    tr.Commit();

                    ed.WriteMessage($"\n\n  RAMP_WALL_ADD [{srcHandle}]" +
                        $" lato {(isLeft ? "Sinistra" : "Destra")}:");
                    ed.WriteMessage($"\n    Layer   : {targetLayer}");
                    ed.WriteMessage($"\n    Profilo : {nVerts} vertici," +
                        $" pivot=[{pivotIdx}]");
                    if (purged > 0)
                        ed.WriteMessage($"\n    Purged  : {purged}");
                    ed.WriteMessage("\n");
                }
            }
        }

        // -----------------------------------------------------------------
        // Region.CreateFromCurves(Polyline)
        // -----------------------------------------------------------------

        private static Region? BuildRegion(
            Database db, Transaction tr, BlockTableRecord btr,
            ObjectId profId, string layer)
        {
            // Clona la polilinea di profilo e la chiude.
            Polyline clone;
            // The profile is read in a short separate transaction; the clone never enters the
            // database and is disposed once the region has been built.
            using (Transaction tmp = db.TransactionManager.StartTransaction())
            {
                clone = (Polyline)((RXObject)(tmp.GetObject(profId,
                    OpenMode.ForRead) as Polyline))!.Clone()!;
                tmp.Commit();
            }

            // Closing the clone joins its last vertex back to the first while keeping the bulges,
            // which gives CreateFromCurves a closed loop.
            clone.Closed = true;

            var dbc = new DBObjectCollection();
            dbc.Add(clone);

            DBObjectCollection boundaries;
            try
            {
                boundaries = Region.CreateFromCurves(dbc);
            }
            catch
            {
                // A throwing CreateFromCurves is treated the same as no result, so the caller
                // receives null.
                boundaries = new DBObjectCollection();
            }
            finally
            {
                clone.Dispose();
            }

            if (boundaries == null || boundaries.Count == 0)
                return null;

            // Only the first region is kept and added to the space; any extra regions are
            // disposed.
            for (int i = 1; i < boundaries.Count; i++)
                ((Region)boundaries[i]).Dispose();

            var rgn = (Region)boundaries[0];
            rgn.Layer = layer;
            btr.AppendEntity(rgn);
            tr.AddNewlyCreatedDBObject(rgn, true);
            return rgn;
        }

        // -----------------------------------------------------------------
        // Tangente rail
        // -----------------------------------------------------------------

        private static Vector3d RailTangent(
            Point3d[] pts, int i)
        {
            // Uses a forward difference at the first point, a backward difference at the last and
            // a central difference elsewhere. The rail always has at least 9 points, because N is
            // at least 8.
            var raw = i == 0
                ? pts[1] - pts[0]
                : i == pts.Length - 1
                  ? pts[i] - pts[i - 1]
                  : pts[i + 1] - pts[i - 1];
            return raw.IsZeroLength() ? Vector3d.XAxis : raw.GetNormal();
        }

        // -----------------------------------------------------------------
        // Sampling bordi 2D
        // -----------------------------------------------------------------

        private static void SampleBorders2D(
            Curve src, Curve? right,
            RampModel model, int N,
            List<Point2d> L, List<Point2d> R)
        {
            double srcLen = CurveLen(src);
            if (srcLen < TOLL) return;

            // With both sides, each curve is sampled at the same fraction of its own length, so
            // the indices pair up even when the lengths differ; for example lengths 10 and 12 at
            // t=0.5 give 5 and 6.
            if (model.Side == RampSide.Both)
            {
                double rightLen = CurveLen(right!);
                for (int k = 0; k <= N; k++)
                {
                    double t = (double)k / N;
                    var ptL = GetPtAtDist(src, t * srcLen);
                    var ptR = GetPtAtDist(right!, t * rightLen);
                    L.Add(new Point2d(ptL.X, ptL.Y));
                    R.Add(new Point2d(ptR.X, ptR.Y));
                }
            }
            else
            {
                // A single curve is offset sideways: nL is the tangent turned 90 degrees
                // counterclockwise and nR clockwise. For example tangent (1,0), point (5,0) and
                // WidthLeft 2 give the left point (5,2). Z is dropped and only XY is kept.
                for (int k = 0; k <= N; k++)
                {
                    double d = (double)k / N * srcLen;
                    var cp = GetPtAtDist(src, d);
                    var tg = HorizTangent(src, d);
                    var nL = new Vector3d(-tg.Y, tg.X, 0);
                    var nR = new Vector3d(tg.Y, -tg.X, 0);
                    var ptL = cp + model.WidthLeft * nL;
                    var ptR = cp + model.WidthRight * nR;
                    L.Add(new Point2d(ptL.X, ptL.Y));
                    R.Add(new Point2d(ptR.X, ptR.Y));
                }
            }
        }

        // -----------------------------------------------------------------
        // Purge per lato
        // -----------------------------------------------------------------

        private static int PurgeWallBySide(
            Database db, Transaction tr,
            string layer, string srcHandle, string sideKey)
        {
            // IDs are collected first and erased only after the enumeration ends, so the block is
            // never changed while it is being iterated.
            var toErase = new List<ObjectId>();
            foreach (ObjectId id in (BlockTableRecord)
                tr.GetObject(db.CurrentSpaceId, OpenMode.ForRead))
            {
                try
                {
                    var ent = tr.GetObject(id, OpenMode.ForRead) as Entity;
                    if (ent == null || ent.IsErased) continue;
                    // Only 3D solids on the target layer whose ramp handle and side both match,
                    // compared case-insensitively, are erased. Entities that throw while being
                    // read are skipped.
                    if (!(ent is Solid3d)) continue;
                    if (!ent.Layer.Equals(layer,
                        StringComparison.OrdinalIgnoreCase)) continue;

                    string rs = BimLayerUtils.ReadXRecordString(tr, id, "RAMP_SRC");
                    string sk = BimLayerUtils.ReadXRecordString(tr, id, XREC_WALL_SIDE);
                    if (string.Equals(rs, srcHandle,
                            StringComparison.OrdinalIgnoreCase) &&
                        string.Equals(sk, sideKey,
                            StringComparison.OrdinalIgnoreCase))
                        toErase.Add(id);
                }
                catch { continue; }
            }
            foreach (var id in toErase)
            {
                var e = tr.GetObject(id, OpenMode.ForWrite) as Entity;
                e!.Erase();
            }
            return toErase.Count;
        }

        private static void WriteTag(
            Transaction tr, ObjectId id, string key, string val)
        {
            // Group code 1 stores the value as a single text item, at the root of the extension
            // dictionary where the purge above reads it.
            using var rb = new ResultBuffer(new TypedValue(1, val));
            var ent = (Entity)tr.GetObject(id, OpenMode.ForWrite);
            // Creates the extension dictionary on first use. An existing key has its data
            // overwritten, so a repeated tag is replaced and never duplicated.
            if (ent.ExtensionDictionary.IsNull) ent.CreateExtensionDictionary();
            var root = (DBDictionary)tr.GetObject(ent.ExtensionDictionary, OpenMode.ForWrite);
            if (root.Contains(key)) { ((Xrecord)tr.GetObject(root.GetAt(key), OpenMode.ForWrite)).Data = rb; return; }
            var xr = new Xrecord { Data = rb };
            root.SetAt(key, xr);
            tr.AddNewlyCreatedDBObject(xr, true);
        }

        // -----------------------------------------------------------------
        // Utilita geometriche
        // -----------------------------------------------------------------

        private static Curve? GetCurve(Database db, ObjectId id)
        {
            // The clone can be used after this transaction ends; the result is null when the
            // object is not a curve.
            using var tr = db.TransactionManager.StartTransaction();
            var c = (tr.GetObject(id, OpenMode.ForRead) as Curve)?.Clone() as Curve;
            tr.Commit();
            return c;
        }

        /// <summary>
        /// Polylines, lines and arcs report Length directly; other curves use the distance between
        /// their end and start parameters. Null input or any exception gives 0.
        /// </summary>
        private static double CurveLen(Curve? c)
        {
            if (c == null) return 0;
            try
            {
                if (c is Polyline pl) return pl.Length;
                if (c is Line ln) return ln.Length;
                if (c is Arc a) return a.Length;
                return c.GetDistanceAtParameter(c.EndParam)
                     - c.GetDistanceAtParameter(c.StartParam);
            }
            catch { return 0; }
        }

        private static Point3d GetPtAtDist(Curve c, double d)
        {
            try
            {
                // Clamping keeps d within [0, length], so rounding at t=1 cannot run past the end.
                // If the call fails, the start point is returned.
                return c.GetPointAtDist(
                    Math.Clamp(d, 0, CurveLen(c)));
            }
            catch { return c.StartPoint; }
        }

        private static Vector3d HorizTangent(Curve c, double dist)
        {
            try
            {
                double len = CurveLen(c);
                if (len < TOLL) return Vector3d.XAxis;
                // Stays slightly inside the ends; for length 10 the range is [0.01, 9.99]. Where
                // the horizontal derivative vanishes, a chord across ±0.2% of the length is used
                // instead, with the X axis as the final fallback.
                double d = Math.Clamp(dist, len * 0.001, len * 0.999);
                var deriv = c.GetFirstDerivative(c.GetPointAtDist(d));
                var flat = new Vector3d(deriv.X, deriv.Y, 0);
                if (flat.LengthSqrd < 1e-12)
                {
                    var pA = c.GetPointAtDist(Math.Max(0, d - len * 0.002));
                    var pB = c.GetPointAtDist(Math.Min(len, d + len * 0.002));
                    flat = new Vector3d(pB.X - pA.X, pB.Y - pA.Y, 0);
                }
                return flat.LengthSqrd > 1e-12 ? flat.GetNormal() : Vector3d.XAxis;
            }
            catch { return Vector3d.XAxis; }
        }

        private static void EraseDb(Transaction tr, DBObject? obj)
        {
            // Skips null or already erased objects and opens the object for write if needed;
            // errors during erase are ignored.
            if (obj == null || obj.IsErased) return;
            try { if (!obj.IsWriteEnabled) obj.UpgradeOpen(); obj.Erase(); }
            catch { }
        }
    }
}
