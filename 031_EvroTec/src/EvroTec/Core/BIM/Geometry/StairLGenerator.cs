/*
 * Builds AutoCAD geometry for a stair run drawn as a path curve, and for landings drawn as closed
 * curves. Every result goes into model space inside the caller's transaction and is tagged through
 * StairRepository with the source handle. The stair generators first call SampleCurve, which
 * splits the path into equal-length stations with flattened unit tangents, then build one solid
 * per step or slab strip between consecutive stations. Each solid is tried first as a curved
 * extrusion that follows the path, and a straight quad extrusion is used when that returns null.
 * Plan symbols, landing labels and a stair–landing touch test complete the set; geometric failures
 * are mostly swallowed and reported as null, false or a smaller count.
 */
using System;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using EvroTec.Core.BIM.Data;
using EvroTec.Core.BIM.Model;

namespace EvroTec.Core.BIM.Geometry
{
    public static class StairLGenerator
    {
        /// <summary>
        /// General geometric tolerance in drawing units, used for zero-length, zero-thickness,
        /// coincident-point and non-zero-Z tests throughout.
        /// </summary>
        private const double TOLL = 0.001;
        private const double MIN_STEP_AREA = 0.001;
        /// <summary>
        /// Minimum riser height for a stair, and also the minimum thickness for landings and flat
        /// slab strips; anything smaller yields no solid.
        /// </summary>
        private const double MIN_RISER = 0.001;
        private const double TEXT_HEIGHT = 0.25;

        /// <summary>
        /// Largest 3D distance between a stair end point and the nearest point of a landing curve
        /// at which StairTouchesLanding still reports contact.
        /// </summary>
        public const double SNAP_TOLERANCE = 0.5;

        #region 3D Generation

        /// <summary>
        /// Creates up to two solids per step: a lower layer of RiserThickness and a tread of
        /// TreadThickness on top of it. A layer whose thickness is within TOLL is skipped, so the
        /// returned count ranges from 0 to 2 × StepsCount.
        /// </summary>
        public static int GenerateSteps(
            Database db, Transaction tr,
            Curve sourceCurve, StairLModel model,
            string targetLayer, string sourceHandle)
        {
            if (sourceCurve is null) throw new ArgumentNullException(nameof(sourceCurve));
            if (model is null) throw new ArgumentNullException(nameof(model));
            // A non-positive step count or a riser below MIN_RISER produces nothing rather than
            // throwing.
            if (model.StepsCount <= 0 || model.RiserHeight < MIN_RISER) return 0;

            double totalLength = GetCurveLength(sourceCurve);
            if (totalLength < TOLL) return 0;

            var btr = MsBtr(db, tr, true);
            // SampleCurve returns StepsCount + 1 stations, so step i always spans indices i and i
            // + 1.
            SampleCurve(sourceCurve, model.StepsCount,
                        out double[] sampleParams, out Point3d[] stations,
                        out Vector3d[] tangents);

            int created = 0;
            double riserHeight = model.RiserHeight;
            double riserThick = model.RiserThickness;
            double treadThick = model.TreadThickness;

            for (int i = 0; i < model.StepsCount; i++)
            {
                // Step i starts i risers above BaseZAbsolute; e.g. base 0, riser 0.17 and i = 2
                // give a bottom at 0.34.
                double riserBottom = model.BaseZAbsolute + i * riserHeight;

                if (riserThick > TOLL)
                {
                    // The riser layer gets no overhang; the fallback quad is built only when the
                    // curved extrusion returns null.
                    var solid = CreateCurvedStepSolid(
                                    sourceCurve, sampleParams[i], sampleParams[i + 1],
                                    tangents[i], model.Side, model.Width,
                                    overhang: 0.0, baseZ: riserBottom, height: riserThick)
                             ?? CreateFallbackStepSolid(
                                    stations[i], tangents[i], stations[i + 1], tangents[i + 1],
                                    model.Side, model.Width, overhang: 0.0,
                                    baseZ: riserBottom, height: riserThick);

                    if (solid is not null)
                    {
                        solid.Layer = targetLayer;
                        btr.AppendEntity(solid);
                        tr.AddNewlyCreatedDBObject(solid, true);
                        StairRepository.MarkStepSolid(tr, solid.ObjectId, sourceHandle);
                        created++;
                    }
                }

                if (treadThick > TOLL)
                {
                    // The tread sits directly on the riser layer and carries the model's overhang;
                    // with the example above and a riser thickness of 0.02 it starts at 0.36.
                    double treadBottom = riserBottom + riserThick;
                    var solid = CreateCurvedStepSolid(
                                    sourceCurve, sampleParams[i], sampleParams[i + 1],
                                    tangents[i], model.Side, model.Width,
                                    overhang: model.Overhang, baseZ: treadBottom, height: treadThick)
                             ?? CreateFallbackStepSolid(
                                    stations[i], tangents[i], stations[i + 1], tangents[i + 1],
                                    model.Side, model.Width, overhang: model.Overhang,
                                    baseZ: treadBottom, height: treadThick);

                    if (solid is not null)
                    {
                        solid.Layer = targetLayer;
                        btr.AppendEntity(solid);
                        tr.AddNewlyCreatedDBObject(solid, true);
                        StairRepository.MarkStepSolid(tr, solid.ObjectId, sourceHandle);
                        created++;
                    }
                }
            }
            return created;
        }

        /// <summary>
        /// Builds the slab under the stair as one strip per step. Its underside follows a thickness
        /// interpolated linearly from SlabThicknessStart to SlabThicknessEnd, and the method
        /// returns the number of strips added.
        /// </summary>
        public static int GenerateStructuralBase(
            Database db, Transaction tr,
            Curve sourceCurve, StairLModel model,
            string targetLayer, string sourceHandle)
        {
            if (model is null) throw new ArgumentNullException(nameof(model));

            bool hasStart = model.SlabThicknessStart > TOLL;
            bool hasEnd = model.SlabThicknessEnd > TOLL;
            // There is no slab when both thicknesses are within TOLL; a single non-zero end still
            // gives a tapered slab.
            if (!hasStart && !hasEnd) return 0;
            if (model.StepsCount <= 0 || model.RiserHeight < MIN_RISER) return 0;

            // A null source curve is not rejected here: GetCurveLength catches the resulting
            // exception and returns 0, so the method returns 0.
            double totalLength = GetCurveLength(sourceCurve);
            if (totalLength < TOLL) return 0;

            var btr = MsBtr(db, tr, true);
            SampleCurve(sourceCurve, model.StepsCount,
                        out double[] sampleParams, out Point3d[] stations,
                        out Vector3d[] tangents);

            double riserHeight = model.RiserHeight;
            int created = 0;

            int N = model.StepsCount;
            // sof[k] holds the soffit height under station k, so the array is N + 1 long to match
            // the stations.
            double[] sof = new double[N + 1];
            for (int k = 0; k <= N; k++)
            {
                double t = N > 0 ? (double)k / N : 0.0;
                double tk = model.SlabThicknessStart
                          + (model.SlabThicknessEnd - model.SlabThicknessStart) * t;
                double topZ = model.BaseZAbsolute + k * riserHeight;
                // The soffit is the station's step top minus the interpolated thickness, clamped
                // to BaseZAbsolute. Example: N 4, thicknesses 0.2 to 0.1, riser 0.17, base 0. At k
                // 2 this gives t 0.5, thickness 0.15, top 0.34 and soffit 0.19; at k 0 it gives
                // −0.2, clamped to 0.
                sof[k] = Math.Max(model.BaseZAbsolute, topZ - tk);
            }

            for (int i = 0; i < N; i++)
            {
                double topZ0 = model.BaseZAbsolute + i * riserHeight;
                double topZ1 = topZ0 + riserHeight;
                double zS0 = sof[i];
                double zS1 = sof[i + 1];

                // A strip is skipped only when it has no depth between soffit and step top at both
                // of its ends. The first strip typically has zero depth at its front but not at
                // its back, so it is kept.
                if (topZ0 - zS0 < TOLL && topZ1 - zS1 < TOLL) continue;

                var perp0 = GetPerp(tangents[i], model.Side);
                var perp1 = GetPerp(tangents[i + 1], model.Side);

                // Corners are taken at Z 0; MakeVerticalQuad supplies the heights.
                var nF = new Point3d(stations[i].X, stations[i].Y, 0.0);
                var fF = nF + new Vector3d(perp0.X * model.Width,
                                           perp0.Y * model.Width, 0.0);
                var nB = new Point3d(stations[i + 1].X, stations[i + 1].Y, 0.0);
                var fB = nB + new Vector3d(perp1.X * model.Width,
                                           perp1.Y * model.Width, 0.0);

                // The lofted strip can have different soffit and top heights at each end, whereas
                // the flat fallback extrudes a prism using only the front station's soffit and
                // depth.
                var solid = CreateSlabStripLofted(btr, tr, nF, fF, nB, fB,
                                                   zSof0: zS0, zSof1: zS1,
                                                   zTop0: topZ0, zTop1: topZ1)
                         ?? CreateSlabStripFlat(
                                sourceCurve, sampleParams[i], sampleParams[i + 1],
                                tangents[i], model.Side, model.Width,
                                zSoffit: zS0, height: topZ0 - zS0);

                if (solid is not null)
                {
                    solid.Layer = targetLayer;
                    btr.AppendEntity(solid);
                    tr.AddNewlyCreatedDBObject(solid, true);
                    StairRepository.MarkSlabSolid(tr, solid.ObjectId, sourceHandle);
                    created++;
                }
            }
            return created;
        }

        /// <summary>
        /// Extrudes the landing curve upward by Thickness from BottomZ and returns whether a solid
        /// was added.
        /// </summary>
        public static bool GenerateLanding(
            Database db, Transaction tr,
            Curve landingCurve, LandingModel model,
            string targetLayer, string sourceHandle)
        {
            if (landingCurve is null) throw new ArgumentNullException(nameof(landingCurve));
            if (model is null) throw new ArgumentNullException(nameof(model));
            if (model.Thickness < MIN_RISER) return false;

            // ExtrudeCurve works on a clone, so the landing curve itself is left unchanged.
            var solid = ExtrudeCurve(landingCurve, model.Thickness, model.BottomZ);
            if (solid is null) return false;

            var btr = MsBtr(db, tr, true);
            solid.Layer = targetLayer;
            btr.AppendEntity(solid);
            tr.AddNewlyCreatedDBObject(solid, true);
            StairRepository.MarkLandingSolid(tr, solid.ObjectId, sourceHandle);
            return true;
        }

        #endregion

        #region 2D Generation

        /// <summary>
        /// Places one centred text label at the landing curve's parameter midpoint, projected to Z
        /// 0. Returns 1, or 0 if any step throws, including a null curve or model.
        /// </summary>
        public static int GenerateLanding2DAnnotation(
            Database db, Transaction tr,
            Curve landingCurve, LandingModel model,
            string sourceLayer, string sourceHandle)
        {
            try
            {
                // Averaging the start and end parameters gives the parameter midpoint, which need
                // not be the midpoint by length, e.g. on a polyline with unequal segments.
                double midParam = (landingCurve.StartParam + landingCurve.EndParam) / 2.0;
                var midPt = landingCurve.GetPointAtParameter(midParam);
                var annoPt = new Point3d(midPt.X, midPt.Y, 0.0);

                // The label shows the name, the top level and the thickness, each number with two
                // decimals.
                string label = $"{model.LandingName}  " +
                               $"Z={model.TopZ:F2}m  " +
                               $"sp={model.Thickness:F2}m";

                // With centred alignment the text is anchored at AlignmentPoint, so Position and
                // AlignmentPoint are set to the same location.
                var text = new DBText
                {
                    Position = annoPt,
                    TextString = label,
                    Height = TEXT_HEIGHT,
                    Layer = sourceLayer,
                    HorizontalMode = TextHorizontalMode.TextCenter,
                    VerticalMode = TextVerticalMode.TextVerticalMid,
                    AlignmentPoint = annoPt
                };

                var btr = MsBtr(db, tr, true);
                btr.AppendEntity(text);
                tr.AddNewlyCreatedDBObject(text, true);
                StairRepository.MarkLanding2D(tr, text.ObjectId, sourceHandle);
                return 1;
            }
            catch { return 0; }
        }

        /// <summary>
        /// Draws the stair in plan at Z 0: the offset edge of the run on the chosen Side, a cross
        /// line at each station and a walking-direction arrow. Returns the number of entities
        /// added.
        /// </summary>
        public static int GeneratePlan2D(
            Database db, Transaction tr,
            Curve sourceCurve, StairLModel model,
            string sourceLayer, string sourceHandle)
        {
            if (sourceCurve is null) throw new ArgumentNullException(nameof(sourceCurve));
            if (model is null) throw new ArgumentNullException(nameof(model));

            var btr = MsBtr(db, tr, true);
            int created = 0;
            // Uses the same sign convention as CreateCurvedStepSolid: Left uses a negative offset
            // distance.
            double offsetSign = model.Side == StairSide.Left ? -model.Width : model.Width;

            // A failed offset only loses the outer edge; the cross lines and the arrow are still
            // drawn.
            try
            {
                var offsetObjects = sourceCurve.GetOffsetCurves(offsetSign);
                foreach (DBObject obj in offsetObjects)
                {
                    if (obj is Curve c)
                    {
                        // Offsets of an elevated path are dropped to Z 0 using their start point's
                        // Z.
                        if (Math.Abs(c.StartPoint.Z) > TOLL)
                            c.TransformBy(Matrix3d.Displacement(
                                new Vector3d(0, 0, -c.StartPoint.Z)));

                        c.Layer = sourceLayer;
                        btr.AppendEntity(c);
                        tr.AddNewlyCreatedDBObject(c, true);
                        StairRepository.Mark2DEntity(tr, c.ObjectId, sourceHandle);
                        created++;
                    }
                    else obj.Dispose();
                }
            }
            catch { }

            SampleCurve(sourceCurve, model.StepsCount,
                        out double[] _, out Point3d[] stations, out Vector3d[] tangents);

            // Stations include both ends, so StepsCount steps give StepsCount + 1 cross lines. A
            // line shorter than TOLL, as with zero width, is skipped.
            for (int i = 0; i <= model.StepsCount; i++)
            {
                var perp = GetPerp(tangents[i], model.Side);
                var nearPt = new Point3d(stations[i].X, stations[i].Y, 0.0);
                var farPt = new Point3d(
                    stations[i].X + perp.X * model.Width,
                    stations[i].Y + perp.Y * model.Width, 0.0);

                if (nearPt.DistanceTo(farPt) < TOLL) continue;

                var ln = new Line(nearPt, farPt) { Layer = sourceLayer };
                btr.AppendEntity(ln);
                tr.AddNewlyCreatedDBObject(ln, true);
                StairRepository.Mark2DEntity(tr, ln.ObjectId, sourceHandle);
                created++;
            }

            created += AddDirectionArrow(btr, tr, stations, tangents,
                                          model, sourceLayer, sourceHandle);
            return created;
        }

        #endregion

        #region Join Detection

        /// <summary>
        /// Reports contact when either end of the stair path lies within SNAP_TOLERANCE of the
        /// landing curve. Distance is measured in 3D to the closest point on the unextended landing
        /// curve, and any exception, such as from a null curve, gives false.
        /// </summary>
        public static bool StairTouchesLanding(Curve stairCurve, Curve landingCurve)
        {
            try
            {
                var closF = landingCurve.GetClosestPointTo(stairCurve.StartPoint, false);
                if (stairCurve.StartPoint.DistanceTo(closF) < SNAP_TOLERANCE) return true;

                var closL = landingCurve.GetClosestPointTo(stairCurve.EndPoint, false);
                if (stairCurve.EndPoint.DistanceTo(closL) < SNAP_TOLERANCE) return true;
            }
            catch { }
            return false;
        }

        #endregion

        #region Private — Structural Base (v2)

        /// <summary>
        /// Lofts a solid between two vertical quads, one on the front edge of the strip and one on
        /// the back edge, each spanning its own soffit and top height. Returns null when a quad
        /// cannot be built or lofting throws.
        /// </summary>
        private static Solid3d? CreateSlabStripLofted(
            BlockTableRecord btr, Transaction tr,
            Point3d nearFront, Point3d farFront,
            Point3d nearBack, Point3d farBack,
            double zSof0, double zSof1,
            double zTop0, double zTop1)
        {
            // Track whether each wire was successfully added before uncertain calls.
            Polyline3d? wireA = null;
            Polyline3d? wireB = null;
            Solid3d? result = null;
            bool wireAAdded = false;
            bool wireBAdded = false;

            try
            {
                wireA = MakeVerticalQuad(nearFront, farFront, zSof0, zTop0);
                wireB = MakeVerticalQuad(nearBack, farBack, zSof1, zTop1);

                // Returning here adds nothing to the database, because neither wire has been
                // appended yet.
                if (wireA is null || wireB is null) return null;

                // Always append wires before any operation that might throw or is uncertain.
                btr.AppendEntity(wireA);
                tr.AddNewlyCreatedDBObject(wireA, true);
                wireAAdded = true;

                btr.AppendEntity(wireB);
                tr.AddNewlyCreatedDBObject(wireB, true);
                wireBAdded = true;

                result = new Solid3d();
                // The loft uses the two quads as sections, with no guide curves, no path and
                // default LoftOptions.
                result.CreateLoftedSolid(
                    new Autodesk.AutoCAD.DatabaseServices.Entity[]
                    { wireA, wireB },
                    new Curve[0], null,
                    new Autodesk.AutoCAD.DatabaseServices.LoftOptions());
            }
            catch
            {
                result?.Dispose();
                result = null;
            }
            finally
            {
                // Always clean up wires — one-shot 3Dpolylines, not needed after loft.
                SafeErase(wireA, wireAAdded, tr);
                // The caller appends the returned solid itself; after this point the wires are
                // gone and nothing else from this call remains in the drawing.
                SafeErase(wireB, wireBAdded, tr);
            }

            return result;
        }

        /// <summary>
        /// Builds a closed four-vertex 3D polyline standing vertically over the segment from nearXY
        /// to farXY. It lists the bottom edge, then the top edge in reverse, so the vertices run
        /// around the rectangle; input Z is ignored. Returns null if construction throws.
        /// </summary>
        private static Polyline3d? MakeVerticalQuad(
            Point3d nearXY, Point3d farXY,
            double zBottom, double zTop)
        {
            try
            {
                var pts = new Point3dCollection();
                pts.Add(new Point3d(nearXY.X, nearXY.Y, zBottom));
                pts.Add(new Point3d(farXY.X, farXY.Y, zBottom));
                pts.Add(new Point3d(farXY.X, farXY.Y, zTop));
                pts.Add(new Point3d(nearXY.X, nearXY.Y, zTop));
                return new Polyline3d(Poly3dType.SimplePoly, pts, true);
            }
            catch { return null; }
        }

        /// <summary>
        /// Erases a wire only if it was appended through the transaction and is not already erased.
        /// Exceptions here are swallowed, so cleanup never replaces the loft result.
        /// </summary>
        private static void SafeErase(Polyline3d? cs, bool wasAdded, Transaction tr)
        {
            if (cs is null || !wasAdded) return;
            try
            {
                if (!cs.IsErased)
                {
                    // The wire was appended through the transaction; UpgradeOpen is needed only
                    // when it is not already open for write.
                    if (!cs.IsWriteEnabled) cs.UpgradeOpen();
                    cs.Erase();
                }
            }
            catch { /* already erased or already finalized */ }
        }

        /// <summary>
        /// Fallback slab strip: a prism that follows the path between the two parameters, from
        /// zSoffit up by height. Returns null when height is below MIN_RISER, so zero-depth strips
        /// are never built.
        /// </summary>
        private static Solid3d? CreateSlabStripFlat(
            Curve sourceCurve, double paramStart, double paramEnd,
            Vector3d tangentStart, StairSide side, double width,
            double zSoffit, double height)
        {
            if (height < MIN_RISER) return null;
            return CreateCurvedStepSolid(
                       sourceCurve, paramStart, paramEnd,
                       tangentStart, side, width,
                       overhang: 0.0, baseZ: zSoffit, height: height);
        }

        #endregion

        #region Private — Step Solid Primitives

        /// <summary>
        /// Builds a prism that follows the path between two parameters. The path segment and its
        /// offset by width form the long sides, two straight lines close the ends, and the closed
        /// region is extruded by height from baseZ. Returns null on degenerate input or any
        /// geometry failure, and every temporary curve is disposed.
        /// </summary>
        private static Solid3d? CreateCurvedStepSolid(
            Curve sourceCurve, double paramStart, double paramEnd,
            Vector3d tangentStart, StairSide side, double width,
            double overhang, double baseZ, double height)
        {
            Curve? centerlineSeg = null;
            Curve? offsetSeg = null;
            Line? joinStart = null;
            Line? joinEnd = null;
            Solid3d? computed = null;

            try
            {
                centerlineSeg = ExtractSubCurve(sourceCurve, paramStart, paramEnd);
                if (centerlineSeg is null) return null;

                // A non-zero overhang translates the whole segment backwards along the start
                // tangent, so both its start and its end move by overhang.
                if (Math.Abs(overhang) > TOLL)
                    centerlineSeg.TransformBy(Matrix3d.Displacement(
                        new Vector3d(-tangentStart.X * overhang,
                                     -tangentStart.Y * overhang, 0.0)));

                double offsetDist = side == StairSide.Left ? -width : width;
                var offsetSet = centerlineSeg.GetOffsetCurves(offsetDist);
                if (offsetSet is null || offsetSet.Count == 0) return null;

                // Only the first curve of the offset result is kept; any extra pieces are
                // disposed.
                bool first = true;
                foreach (DBObject obj in offsetSet)
                {
                    if (first && obj is Curve c) { offsetSeg = c; first = false; continue; }
                    obj.Dispose();
                }

                if (offsetSeg is null) return null;

                var p0s = Flat(centerlineSeg.StartPoint);
                var p1s = Flat(centerlineSeg.EndPoint);
                var p0o = Flat(offsetSeg.StartPoint);
                var p1o = Flat(offsetSeg.EndPoint);

                // Coincident start or end points, as with zero width, would give a zero-length
                // join line, so the step is abandoned.
                if (p0s.DistanceTo(p0o) < TOLL || p1s.DistanceTo(p1o) < TOLL) return null;

                // joinStart runs from the centreline to the offset and joinEnd runs back, so
                // together with the two segments the four curves form one closed loop for
                // Region.CreateFromCurves.
                joinStart = new Line(p0s, p0o);
                joinEnd = new Line(p1o, p1s);

                // FlattenCurve moves each segment so that its start lies at Z 0, matching the join
                // lines built from flattened points, before all four pieces are lifted together to
                // baseZ.
                FlattenCurve(centerlineSeg);
                FlattenCurve(offsetSeg);

                if (Math.Abs(baseZ) > TOLL)
                {
                    var lift = Matrix3d.Displacement(new Vector3d(0, 0, baseZ));
                    centerlineSeg.TransformBy(lift);
                    offsetSeg.TransformBy(lift);
                    joinStart.TransformBy(lift);
                    joinEnd.TransformBy(lift);
                }

                var joinedSet = new DBObjectCollection();
                joinedSet.Add(joinStart);
                joinedSet.Add(offsetSeg);
                joinedSet.Add(joinEnd);
                joinedSet.Add(centerlineSeg);

                var regions = Region.CreateFromCurves(joinedSet);
                if (regions is null || regions.Count == 0) return null;

                // Only the first region is extruded; extra regions are disposed.
                var profile = (Region)regions[0];
                for (int r = 1; r < regions.Count; r++) regions[r].Dispose();

                computed = new Solid3d();
                computed.Extrude(profile, height, 0.0);
                profile.Dispose();
            }
            catch
            {
                computed?.Dispose();
                computed = null;
            }
            finally
            {
                centerlineSeg?.Dispose();
                offsetSeg?.Dispose();
                joinStart?.Dispose();
                joinEnd?.Dispose();
            }

            return computed;
        }

        /// <summary>
        /// Straight-sided step: a quadrilateral footprint from each station across width to the far
        /// side, extruded by height from baseZ. The start edge is pulled back along t0 by overhang,
        /// while the end edge stays at s1.
        /// </summary>
        private static Solid3d? CreateFallbackStepSolid(
            Point3d s0, Vector3d t0, Point3d s1, Vector3d t1,
            StairSide side, double width,
            double overhang, double baseZ, double height)
        {
            var perp0 = GetPerp(t0, side);
            var perp1 = GetPerp(t1, side);

            var nS = s0 - t0 * overhang;
            var fS = nS + perp0 * width;
            var nE = s1;
            var fE = nE + perp1 * width;

            // Half the absolute cross product of the start edge and the near side gives the area
            // of triangle nS, fS, nE, used only as a degeneracy test. Example: a straight run with
            // width 1 and tread 0.3 gives |1 × 0.3| × 0.5 = 0.15, well above TOLL.
            double area2d = Math.Abs(
                (fS.X - nS.X) * (nE.Y - nS.Y) -
                (fS.Y - nS.Y) * (nE.X - nS.X)) * 0.5;
            if (area2d < TOLL) return null;

            Polyline? footprint = null;
            Solid3d? computed = null;
            try
            {
                footprint = new Polyline(4);
                // The vertices go near-start, far-start, far-end, near-end, so the polyline traces
                // the quad without crossing itself. Station Z is dropped here, and baseZ is
                // applied by the displacement below.
                footprint.AddVertexAt(0, new Point2d(nS.X, nS.Y), 0.0, 0.0, 0.0);
                footprint.AddVertexAt(1, new Point2d(fS.X, fS.Y), 0.0, 0.0, 0.0);
                footprint.AddVertexAt(2, new Point2d(fE.X, fE.Y), 0.0, 0.0, 0.0);
                footprint.AddVertexAt(3, new Point2d(nE.X, nE.Y), 0.0, 0.0, 0.0);
                footprint.Closed = true;

                if (Math.Abs(baseZ) > TOLL)
                    footprint.TransformBy(Matrix3d.Displacement(new Vector3d(0, 0, baseZ)));

                computed = ExtrudeToPoly(footprint, height);
            }
            catch
            {
                computed?.Dispose();
                computed = null;
            }
            finally { footprint?.Dispose(); }

            return computed;
        }

        #endregion

        #region Private — 2D Annotation Helpers

        /// <summary>
        /// Draws a walking-direction arrow at the middle station, halfway across the width: a shaft
        /// along the tangent centred on that point, plus two wings at the tip. Returns the count
        /// added; if anything throws, entities already added stay and are counted.
        /// </summary>
        private static int AddDirectionArrow(
            BlockTableRecord btr, Transaction tr,
            Point3d[] stations, Vector3d[] tangents,
            StairLModel model, string layer, string srcHandle)
        {
            int created = 0;
            try
            {
                // Integer division picks the middle station; e.g. 7 steps give station 3.
                int mid = model.StepsCount / 2;
                var tang = tangents[mid];
                var perp = GetPerp(tang, model.Side);
                var startPt = new Point3d(
                    stations[mid].X + perp.X * model.Width * 0.5,
                    stations[mid].Y + perp.Y * model.Width * 0.5, 0.0);

                // The length is twice the tread depth, but at most 80% of the width and never
                // below 0.010; e.g. tread 0.3 and width 1.2 give min(0.6, 0.96) = 0.6.
                double arrowLen = Math.Max(
                    Math.Min(model.TreadDepth * 2.0, model.Width * 0.8), 0.010);

                // Tangents from SampleCurve are unit length, so the shaft spans exactly arrowLen
                // with startPt at its middle.
                var tipPt = startPt + tang * (arrowLen * 0.5);
                var shaftL = new Line(startPt - tang * (arrowLen * 0.5), tipPt)
                    { Layer = layer };

                btr.AppendEntity(shaftL); tr.AddNewlyCreatedDBObject(shaftL, true);
                StairRepository.Mark2DEntity(tr, shaftL.ObjectId, srcHandle);
                created++;

                // Each wing is 30% of the arrow length, e.g. 0.18 for an arrow of 0.6.
                created += AddArrowWing(btr, tr, tipPt, tang,
                                         arrowLen * 0.30, +150.0, layer, srcHandle);
                created += AddArrowWing(btr, tr, tipPt, tang,
                                         arrowLen * 0.30, -150.0, layer, srcHandle);
            }
            catch { }
            return created;
        }

        /// <summary>
        /// Adds one arrowhead wing: the tangent rotated in XY by angleDeg, normalised, scaled to
        /// len and drawn from the tip. At ±150° each wing points back towards the tail, so two
        /// calls form a V. Returns 1, or 0 if it throws.
        /// </summary>
        private static int AddArrowWing(
            BlockTableRecord btr, Transaction tr,
            Point3d tip, Vector3d tang, double len,
            double angleDeg, string layer, string srcHandle)
        {
            try
            {
                double a = angleDeg * Math.PI / 180.0;
                var dir = new Vector3d(
                    tang.X * Math.Cos(a) - tang.Y * Math.Sin(a),
                    tang.X * Math.Sin(a) + tang.Y * Math.Cos(a), 0.0)
                    .GetNormal() * len;

                var wing = new Line(tip, tip + dir) { Layer = layer };
                btr.AppendEntity(wing); tr.AddNewlyCreatedDBObject(wing, true);
                StairRepository.Mark2DEntity(tr, wing.ObjectId, srcHandle);
                return 1;
            }
            catch { return 0; }
        }

        #endregion

        #region Private — Curve

        /// <summary>
        /// Returns a new curve covering paramStart to paramEnd of source, or null on failure; the
        /// source itself is not changed.
        /// </summary>
        private static Curve? ExtractSubCurve(
            Curve source, double paramStart, double paramEnd)
        {
            bool sameStart = Math.Abs(paramStart - source.StartParam) < TOLL;
            bool sameEnd = Math.Abs(paramEnd - source.EndParam) < TOLL;

            // When both parameters hit the curve's ends, a clone is returned without splitting.
            if (sameStart && sameEnd) return (Curve)source.Clone();

            try
            {
                var splitAt = new DoubleCollection();
                if (!sameStart) splitAt.Add(paramStart);
                if (!sameEnd) splitAt.Add(paramEnd);
                if (splitAt.Count == 0) return (Curve)source.Clone();

                var parts = source.GetSplitCurves(splitAt);
                if (parts is null || parts.Count == 0) return null;

                // Picks the piece that follows the first split point whenever the start was split.
                // Splitting at both parameters gives [before, wanted, after] → 1; only the start
                // gives [before, wanted] → 1; only the end gives [wanted, after] → 0. The index is
                // clamped if fewer pieces come back.
                int wanted = (!sameStart && !sameEnd) || !sameStart ? 1 : 0;
                if (wanted >= parts.Count) wanted = parts.Count - 1;
                var result = (Curve)parts[wanted];
                for (int p = 0; p < parts.Count; p++)
                    if (p != wanted) parts[p].Dispose();
                return result;
            }
            catch { return null; }
        }

        /// <summary>
        /// Divides the curve into stepsCount equal lengths and returns, for each of the stepsCount
        /// + 1 stations, its parameter, its point and a unit tangent in the XY plane.
        /// </summary>
        private static void SampleCurve(
            Curve curve, int stepsCount,
            out double[] sampleParams,
            out Point3d[] stations,
            out Vector3d[] tangents)
        {
            int count = stepsCount + 1;
            sampleParams = new double[count];
            stations = new Point3d[count];
            tangents = new Vector3d[count];

            double totalLen = GetCurveLength(curve);
            var lastTang = Vector3d.XAxis;

            for (int k = 0; k < count; k++)
            {
                // Intermediate distances are capped at TOLL short of the total length, and the
                // last station uses EndParam directly, so the end is never located by distance.
                // Example: length 3 and 4 steps give distances 0, 0.75, 1.5 and 2.25, then
                // EndParam. With stepsCount 0, only the end station is produced and no division
                // happens.
                double param = k == stepsCount
                    ? curve.EndParam
                    : curve.GetParameterAtDistance(
                          Math.Min(k * totalLen / stepsCount, totalLen - TOLL));

                sampleParams[k] = param;
                stations[k] = curve.GetPointAtParameter(param);

                Vector3d rawTang;
                try { rawTang = curve.GetFirstDerivative(param); }
                catch { rawTang = new Vector3d(0, 0, 0); }

                // The derivative is projected to XY and normalised. If it is zero or cannot be
                // computed, the previous tangent is reused, starting from the X axis.
                var flat = new Vector3d(rawTang.X, rawTang.Y, 0.0);
                if (flat.Length > TOLL) lastTang = flat.GetNormal();
                tangents[k] = lastTang;
            }
        }

        /// <summary>
        /// Extrudes a working clone of crv, flattened and lifted to baseZ, by height; returns null
        /// on failure.
        /// </summary>
        private static Solid3d? ExtrudeCurve(
            Curve crv, double height, double baseZ)
        {
            Curve? wrk = null;
            Solid3d? solid = null;
            try
            {
                wrk = (Curve)crv.Clone();
                FlattenCurve(wrk);
                if (Math.Abs(baseZ) > TOLL)
                    wrk.TransformBy(
                        Matrix3d.Displacement(new Vector3d(0, 0, baseZ)));

                solid = ExtrudeToPoly(wrk, height);
            }
            catch { solid?.Dispose(); solid = null; }
            finally { wrk?.Dispose(); }
            return solid;
        }

        /// <summary>
        /// Turns a single curve into a region and extrudes the first region by height without
        /// taper; the profile is disposed, and so is the solid if extrusion fails.
        /// </summary>
        private static Solid3d? ExtrudeToPoly(Curve crv, double height)
        {
            var col = new DBObjectCollection { crv };
            var regions = Region.CreateFromCurves(col);
            if (regions is null || regions.Count == 0) return null;

            var prof = (Region)regions[0];
            for (int r = 1; r < regions.Count; r++) regions[r].Dispose();

            var sol = new Solid3d();
            try { sol.Extrude(prof, height, 0.0); return sol; }
            catch { sol.Dispose(); return null; }
            finally { prof.Dispose(); }
        }

        /// <summary>
        /// Left rotates the tangent 90° counter-clockwise in XY and Right rotates it clockwise. The
        /// result keeps the tangent's XY length, so sampled tangents give unit vectors; e.g. a +X
        /// tangent gives +Y for Left and −Y for Right.
        /// </summary>
        private static Vector3d GetPerp(Vector3d tang, StairSide side) =>
            side == StairSide.Left
                ? new Vector3d(-tang.Y, tang.X, 0.0)
                : new Vector3d(tang.Y, -tang.X, 0.0);

        private static Point3d Flat(Point3d p) => new Point3d(p.X, p.Y, 0.0);

        /// <summary>
        /// Translates the curve vertically so that its start point lies at Z 0; other points keep
        /// their height relative to the start.
        /// </summary>
        private static void FlattenCurve(Curve c)
        {
            double z = c.StartPoint.Z;
            if (Math.Abs(z) > TOLL)
                c.TransformBy(Matrix3d.Displacement(new Vector3d(0, 0, -z)));
        }

        /// <summary>
        /// Polylines report their length directly, and other curves are measured up to EndParam.
        /// Any failure, including a null curve, gives 0, which callers treat as too short.
        /// </summary>
        private static double GetCurveLength(Curve curve)
        {
            if (curve is Polyline pl) return pl.Length;
            try { return curve.GetDistanceAtParameter(curve.EndParam); }
            catch { return 0.0; }
        }

        /// <summary>
        /// Opens the model-space block record through the transaction, for write or for read
        /// according to the flag.
        /// </summary>
        private static BlockTableRecord MsBtr(
            Database db, Transaction tr, bool ForWrite)
        {
            var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
            return (BlockTableRecord)tr.GetObject(
                bt[BlockTableRecord.ModelSpace],
                ForWrite ? OpenMode.ForWrite : OpenMode.ForRead);
        }

        #endregion
    }
}
