/*
 * Computes where railing posts stand along a stair, a generic curve or a polyline made only of
 * straight segments. Each post gets a base, a post top and the handrail point above it, plus its
 * plan tangent and normal. PlaceOnStair derives stations from step geometry, PlaceOnCurve spaces
 * them by arc length, and PlaceOnRectilinearPolyline walks the vertices and splits long segments.
 * Base heights come either from ray-cast samples interpolated by curve parameter or from a fixed
 * level. The curve and polyline paths then run FinalizePosts, which may first snap bases onto
 * support solids with one batched vertical cast and then fits each top under the handrail; the
 * stair path only fits tops.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using AcGeo = Autodesk.AutoCAD.Geometry;

namespace EvroTec.Core.BIM
{
    /// <summary>
    /// Posizione calcolata di un montante lungo un corrimano.
    /// </summary>
    public sealed class PostPlacement
    {
        /// <summary>Punto base del montante (intersezione con la passerella)</summary>
        public Point3d BasePoint { get; }

        /// <summary>Punto di testa del montante</summary>
        public Point3d TopPoint { get; }

        /// <summary>Punto del corrimano collegato al montante</summary>
        public Point3d HandrailPoint { get; }

        /// <summary>Tangente alla spezzata nel punto di campionamento</summary>
        public Vector3d Tangent { get; }

        /// <summary>Normale alla tangente nel piano XY (per offset montante)</summary>
        public Vector3d Normal2D { get; }

        /// <summary>Indice della pedata (0-based); -1 se non su scala</summary>
        public int StepIndex { get; }

        /// <summary>True se è il montante terminale dello scivolo</summary>
        public bool IsEndPost { get; }

        /// <summary>
        /// Instances are immutable, so every later adjustment (snapping, top fitting) builds a new
        /// one. StepIndex is set only by PlaceOnStair; the curve and polyline paths leave it at -1.
        /// </summary>
        public PostPlacement(
            Point3d basePoint, Point3d topPoint, Point3d handrailPoint,
            Vector3d tangent, Vector3d normal2D,
            int stepIndex = -1, bool isEndPost = false)
        {
            BasePoint = basePoint;
            TopPoint = topPoint;
            HandrailPoint = handrailPoint;
            Tangent = tangent;
            Normal2D = normal2D;
            StepIndex = stepIndex;
            IsEndPost = isEndPost;
        }

        /// <summary>
        /// Debug text only; TopPoint, Tangent and Normal2D are not printed.
        /// </summary>
        public override string ToString() =>
            $"Post Base={BasePoint} Rail={HandrailPoint} StepIdx={StepIndex} End={IsEndPost}";
    }

    /// <summary>
    /// Parametri per il placement dei montanti lungo un corrimano.
    /// </summary>
    public sealed class RailPlacementParams
    {
        /// <summary>Distanza longitudinale tra montanti (default 1.2)</summary>
        public double PostSpacing { get; set; } = 1.2;

        /// <summary>Altezza montante sopra la passerella (default 0.9)</summary>
        public double PostHeight { get; set; } = 0.9;

        /// <summary>Offset laterale del montante in pianta (default 0)</summary>
        public double PostOffset { get; set; } = 0.0;

        /// <summary>Altezza del corrimano sopra la passerella (default 1.0)</summary>
        public double HandrailHeight { get; set; } = 1.0;

        /// <summary>Angolo di taglio (gradi, default 90)</summary>
        public double CutAngle { get; set; } = 90.0;

        /// <summary>Quota z della passerella (default)</summary>
        public double BaseLevelZ { get; set; } = 0.0;

        /// <summary>Layer della passerella da proiettare (default tutti)</summary>
        public string BaseLayerName { get; set; } = string.Empty;

        /// <summary>Modalità di acquisizione Z (ray casting o piano fisso)</summary>
        public HostCurveZMode ZMode { get; set; }

        /// <summary>Numero di campioni per ray casting</summary>
        public int SampleCount { get; set; } = 64;

        /// <summary>Profondità media del montante lungo il corrimano. Per montanti rotondi usare il diametro.</summary>
        public double PostDepthAlongRail { get; set; } = 0.0;

        /// <summary>Altezza media tra il piano superiore della fascia del corrimano e la sua anima/proiezione assiale.</summary>
        public double HandrailProfileHeight { get; set; } = 0.0;

        /// <summary>
        /// Se true, le basi dei montanti vengono proiettate sul supporto e ogni montante
        /// termina in Z sul punto del corrimano corrispondente.
        /// </summary>
        public bool ConnectPostsToSupport { get; set; } = false;

        /// <summary>Suffissi dei layer di supporto; se null si usano quelli predefiniti</summary>
        public IEnumerable<string> SupportLayerSuffixes { get; set; }

        /// <summary>Distanza minima tra montanti (se ≤ 0 si usa 0.1×PostSpacing)</summary>
        public double MinPostDistance { get; set; } = -1.0;
    }

    /// <summary>
    /// Posiziona montanti lungo un corrimano di scala.
    /// Calcola i punti base, top e handrail per ogni montante.
    /// </summary>
    public static class RailPostPlacer
    {
        /// <summary>
        /// Genera tutti i posizionamenti dei montanti lungo una scala.
        /// </summary>
        public static IReadOnlyList<PostPlacement> PlaceOnStair(
            StairGeometryParams stairParams,
            RailPlacementParams railParams,
            Database db, Transaction tr)
        {
            // db and tr are only null-checked here. The stair path does no ray casting and never
            // snaps bases, so neither is read further.
            if (stairParams is null) throw new ArgumentNullException(nameof(stairParams));
            if (railParams is null) throw new ArgumentNullException(nameof(railParams));
            if (db is null) throw new ArgumentNullException(nameof(db));
            if (tr is null) throw new ArgumentNullException(nameof(tr));

            // Here PostSpacing is a stride in steps, not a length. It is rounded with banker's
            // rounding, so 2.5 gives 2, and floored at 1. The default 1.2 rounds to 1, which puts
            // a post on every step.
            int spacing = Math.Max(1, (int)Math.Round(railParams.PostSpacing));
            // Direction is flattened to XY before normalising, so any Z component on it cannot
            // tilt the layout.
            Vector3d treadDir = new Vector3d(stairParams.Direction.X, stairParams.Direction.Y, 0).GetNormal();
            // Rotating +90° about Z gives the plan normal to the left of the walking direction, so
            // a positive PostOffset moves posts to that side.
            Vector3d normal = treadDir.RotateBy(Math.PI / 2.0, Vector3d.ZAxis);
            // With the default 175 riser and 280 tread this is atan2(175, 280) ≈ 0.559 rad, about
            // 32°, the same value as StairGeometryParams.RakeAngle.
            double rakeAngle = Math.Atan2(stairParams.RiserHeight, stairParams.TreadDepth);
            // One rake tangent is shared by all posts: the plan direction scaled by the cosine and
            // lifted by the sine of the rake angle, so it climbs with the stair.
            Vector3d tangent = new Vector3d(
                treadDir.X * Math.Cos(rakeAngle),
                treadDir.Y * Math.Cos(rakeAngle),
                Math.Sin(rakeAngle)).GetNormal();

            var posts = new List<PostPlacement>();

            // The loop is inclusive, giving StepCount + 1 candidate stations: one at each tread
            // edge plus one past the last tread.
            for (int i = 0; i <= stairParams.StepCount; i++)
            {
                bool isFirst = i == 0;
                bool isLast = i == stairParams.StepCount;

                // Posts are kept on every spacing-th station, and the first and last stations are
                // kept regardless. Example: StepCount 7 with stride 3 keeps i = 0, 3, 6 and 7.
                if (i % spacing != 0 && !isFirst && !isLast) continue;

                // Posizione basata sulla scala: base del gradino i + montante offset
                double stepX = stairParams.BasePoint.X + i * stairParams.TreadDepth * treadDir.X;
                double stepY = stairParams.BasePoint.Y + i * stairParams.TreadDepth * treadDir.Y;
                // Each station climbs one riser: with the defaults, i = 2 sits 560 along the plan
                // direction and 350 above BasePoint.
                double stepZBase = stairParams.BasePoint.Z + i * stairParams.RiserHeight;

                // Offset montante in X/Y ortogonale alla direzione delle pedate
                double postX = stepX + railParams.PostOffset * normal.X;
                double postY = stepY + railParams.PostOffset * normal.Y;

                // Quota base montante = quota passerella (o step z se superiore)
                double postZBase = Math.Max(railParams.BaseLevelZ, stepZBase);

                // Example: with BaseLevelZ 300 and the default risers, station 1 (Z 175) is lifted
                // to 300, while station 2 (Z 350) keeps 350.
                var basePoint = new Point3d(postX, postY, postZBase);
                var topPoint = new Point3d(postX, postY, postZBase + railParams.PostHeight);
                // The handrail point uses the step height rather than the clamped base, so the
                // rail keeps the stair pitch even where bases are lifted to BaseLevelZ.
                var railPoint = new Point3d(postX, postY, stepZBase + railParams.HandrailHeight);

                // Stations 0 and StepCount are flagged as end posts. StepIndex records the station
                // number, which can equal StepCount.
                posts.Add(new PostPlacement(basePoint, topPoint, railPoint, tangent, normal, stepIndex: i, isEndPost: isFirst || isLast));
            }

            // Tops are fitted directly. Unlike the curve and polyline paths, no support snapping
            // runs here, even when ConnectPostsToSupport is set.
            return FitPostTopsToHandrail(posts, railParams).AsReadOnly();
        }

        /// <summary>
        /// Genera tutti i posizionamenti dei montanti lungo una spezzata generica.
        /// </summary>
        public static IReadOnlyList<PostPlacement> PlaceOnCurve(
            Curve hostCurve,
            RailPlacementParams railParams,
            Database db, Transaction tr)
        {
            if (hostCurve is null) throw new ArgumentNullException(nameof(hostCurve));
            if (railParams is null) throw new ArgumentNullException(nameof(railParams));
            if (db is null) throw new ArgumentNullException(nameof(db));
            if (tr is null) throw new ArgumentNullException(nameof(tr));

            // Pre-sample per montanti su spezzata 2D (ray casting)
            IReadOnlyList<(double, double)>? zSamples = null;
            // Ray-cast samples are taken once for the whole curve and then interpolated by curve
            // parameter for each post. In other modes zSamples stays null and GetZBase uses the
            // fixed level.
            if (railParams.ZMode == HostCurveZMode.RayCast)
            {
                // Layer suffixes are passed only when posts connect to the support; otherwise the
                // argument is null (see GetSamplingLayerSuffixes).
                zSamples = RayCastUtils.SampleCurve(
                    hostCurve, railParams.BaseLevelZ, railParams.BaseLayerName, db, tr,
                    railParams.SampleCount, layerSuffixes: GetSamplingLayerSuffixes(railParams));
            }

            // Lunghezza totale della spezzata
            double totalLength = GetCurveLength(hostCurve);
            // The default minimum gap is a tenth of PostSpacing, which is 0.12 with the default
            // spacing of 1.2.
            double minDist = railParams.MinPostDistance > 0
                ? railParams.MinPostDistance
                : railParams.PostSpacing * 0.1;

            // Se la lunghezza è troppo piccola, solo montanti terminali
            if (totalLength < minDist)
            {
                // This branch is also taken when the length query fails, because GetCurveLength
                // then returns 0, which is below any positive minimum.
                return BuildEndPostsOnly(hostCurve, railParams, zSamples, db, tr);
            }

            // Calcolo numero e spaziatura effettiva dei montanti
            int numIntervals = Math.Max(1, (int)Math.Floor(totalLength / railParams.PostSpacing));
            double actualSpacing = totalLength / numIntervals;
            int numPosts = numIntervals + 1;

            var posts = new List<PostPlacement>(numPosts);

            for (int i = 0; i < numPosts; i++)
            {
                double dist = i * actualSpacing;
                // Keeps the last station on the curve end when i × actualSpacing overshoots the
                // total length through rounding.
                if (dist > totalLength) dist = totalLength;

                double param = GetParamAtDistance(hostCurve, dist, totalLength);
                Point3d pt = GetSafePoint(hostCurve, param);

                double zBase = GetZBase(pt, param, railParams, zSamples);
                Vector3d tangent = GetSafeTangent(hostCurve, param);
                // GetSafeTangent always returns a unit vector in XY, so this normal is also a unit
                // vector and the offset below is exactly PostOffset long.
                Vector3d normal2D = tangent.RotateBy(Math.PI / 2.0, Vector3d.ZAxis);

                // Offset montante ortogonale alla tangente
                double postX = pt.X + railParams.PostOffset * normal2D.X;
                double postY = pt.Y + railParams.PostOffset * normal2D.Y;

                var basePoint = new Point3d(postX, postY, zBase);
                var topPoint = new Point3d(postX, postY, zBase + railParams.PostHeight);
                var railPoint = new Point3d(postX, postY, zBase + railParams.HandrailHeight);
                // i == numIntervals is the last post, because numPosts is numIntervals + 1.
                bool isEnd = (i == 0 || i == numIntervals);

                posts.Add(new PostPlacement(basePoint, topPoint, railPoint, tangent, normal2D, isEndPost: isEnd));
            }

            // Near-duplicates are removed before finalising, so support ray casts run only for the
            // posts that survive.
            return FinalizePosts(FilterNearDuplicates(posts, minDist), railParams, db, tr).AsReadOnly();
        }

        /// <summary>
        /// Costruisce un Point3d collezione dai montanti per la Spline del corrimano.
        /// </summary>
        public static Point3dCollection BuildHandrailSplinePoints(IReadOnlyList<PostPlacement> posts)
        {
            // Throws rather than returning an empty collection. Otherwise it yields one point per
            // post, in list order.
            if (posts is null || posts.Count == 0)
                throw new ArgumentException("Nessun montante disponibile.", nameof(posts));

            var pts = new Point3dCollection();
            foreach (var p in posts)
                pts.Add(p.HandrailPoint);
            return pts;
        }

        // ---------------------- Private implementation ----------------------

        private static IReadOnlyList<PostPlacement> BuildEndPostsOnly(
            Curve hostCurve,
            RailPlacementParams railParams,
            IReadOnlyList<(double, double)>? zSamples,
            Database db, Transaction tr)
        {
            // Runs when the curve is shorter than the minimum gap. Both ends get posts flagged as
            // end posts, and the near-duplicate filter is not applied, so both survive even if
            // they almost coincide.
            var posts = new List<PostPlacement>(2);
            double[] endParams = { hostCurve.StartParam, hostCurve.EndParam };

            for (int i = 0; i < 2; i++)
            {
                double param = endParams[i];
                Point3d pt = GetSafePoint(hostCurve, param);
                double zBase = GetZBase(pt, param, railParams, zSamples);
                Vector3d tangent = GetSafeTangent(hostCurve, param);
                Vector3d normal2D = tangent.RotateBy(Math.PI / 2.0, Vector3d.ZAxis);
                double postX = pt.X + railParams.PostOffset * normal2D.X;
                double postY = pt.Y + railParams.PostOffset * normal2D.Y;

                posts.Add(new PostPlacement(
                    new Point3d(postX, postY, zBase),
                    new Point3d(postX, postY, zBase + railParams.PostHeight),
                    new Point3d(postX, postY, zBase + railParams.HandrailHeight),
                    tangent, normal2D, isEndPost: true));
            }
            return FinalizePosts(posts, railParams, db, tr).AsReadOnly();
        }

        private static double GetZBase(Point3d pt, double param, RailPlacementParams railParams,
            IReadOnlyList<(double, double)>? zSamples)
        {
            // Interpolation is keyed on the curve parameter, not on distance or position; pt is
            // used only in the fixed-level branch.
            if (railParams.ZMode == HostCurveZMode.RayCast && zSamples is not null)
            {
                return RayCastUtils.InterpolateZ(zSamples, param);
            }
            // Fixed-level mode: the base is the curve's own Z at that point, lifted to BaseLevelZ
            // when lower.
            return Math.Max(railParams.BaseLevelZ, pt.Z);
        }

        private static double GetParamAtDistance(Curve curve, double dist, double totalLength)
        {
            try
            {
                return curve.GetParameterAtDistance(dist);
            }
            catch
            {
                // Fallback: distribuzione lineare
                double t = totalLength > 0 ? dist / totalLength : 0;
                // Example: distance 2.5 on a curve 5.0 long with parameters 0..4 gives t = 0.5 and
                // parameter 2. This matches the arc-length position only when each parameter unit
                // spans the same length.
                return curve.StartParam + t * (curve.EndParam - curve.StartParam);
            }
        }

        private static Point3d GetSafePoint(Curve curve, double param)
        {
            try
            {
                return curve.GetPointAtParameter(param);
            }
            catch
            {
                // If the parameter is rejected, the point falls back to the curve start, while the
                // caller still uses the original parameter for Z interpolation.
                return curve.GetPointAtParameter(curve.StartParam);
            }
        }

        private static Vector3d GetSafeTangent(Curve curve, double param)
        {
            try
            {
                Vector3d deriv = curve.GetFirstDerivative(param);
                // The derivative is flattened to XY because posts are vertical and only the plan
                // direction drives the offset. A vertical or zero derivative falls through to the
                // estimate below.
                var tangent = new Vector3d(deriv.X, deriv.Y, 0);
                if (tangent.Length > 1e-9)
                    return tangent.GetNormal();
            }
            catch { }

            // Fallback: estimate from nearby samples
            double delta = (curve.EndParam - curve.StartParam) * 0.0001;
            // The step is one ten-thousandth of the parameter range (0.001 on a range of 0..10).
            // It is clamped to the curve, so at either end the difference becomes one-sided.
            double pPrev = Math.Max(param - delta, curve.StartParam);
            double pNext = Math.Min(param + delta, curve.EndParam);

            Point3d ptPrev;
            Point3d ptNext;
            try
            {
                ptPrev = curve.GetPointAtParameter(pPrev);
                ptNext = curve.GetPointAtParameter(pNext);
                // Uses the chord between the two nearby points, again flattened to XY. Any
                // exception here is swallowed, so the X-axis fallback is still reached.
                var t = new Vector3d(ptNext.X - ptPrev.X, ptNext.Y - ptPrev.Y, 0);
                if (t.Length > 1e-9)
                    return t.GetNormal();
            }
            catch { }

            // Last resort: use X axis
            return Vector3d.XAxis;
        }

        private static double GetCurveLength(Curve curve)
        {
            try
            {
                // The length is the distance at the end parameter. Any failure reports 0, which
                // sends PlaceOnCurve to end posts only.
                return curve.GetDistanceAtParameter(curve.EndParam);
            }
            catch
            {
                return 0.0;
            }
        }

        private static List<PostPlacement> FilterNearDuplicates(
            List<PostPlacement> posts, double minDist)
        {
            // Lists of zero to two posts are returned unchanged, since they hold only end posts.
            if (posts.Count <= 2) return posts;

            // Greedy pass: each middle post is measured in plan against the last kept post, not
            // against its original neighbour. Example with minDist 0.5 and bases at 0, 0.3, 0.6
            // and 2.0: 0.3 is dropped, 0.6 is kept, and 2.0 is added as the last post.
            var filtered = new List<PostPlacement> { posts[0] };
            var lastPos = posts[0].BasePoint;

            // Mantieni sempre il primo e l'ultimo
            for (int i = 1; i < posts.Count - 1; i++)
            {
                double d = Dist2D(lastPos, posts[i].BasePoint);
                if (d >= minDist)
                {
                    filtered.Add(posts[i]);
                    lastPos = posts[i].BasePoint;
                }
            }

            // Sempre aggiungi l'ultimo
            var last = posts[^1];
            // Requiring Count > 1 means the first post is never removed. Only a kept middle post
            // lying within minDist of the last post is dropped, so the last post can always stay.
            if (filtered.Count > 1)
            {
                double finalDist = Dist2D(filtered[^1].BasePoint, last.BasePoint);
                if (finalDist < minDist)
                {
                    // Qualcosa troppo vicino, rimuovi e aggiungi l'ultimo
                    filtered.RemoveAt(filtered.Count - 1);
                }
            }
            filtered.Add(last);

            return filtered;
        }

        // ----------------------- Polyline handling -----------------------

        /// <summary>
        /// Verifica se una Curve è una Polyline con sole spezzate rette
        /// (nessun vertice con bulge ≠ 0).
        /// </summary>
        public static bool IsRectilinearPolyline(Autodesk.AutoCAD.DatabaseServices.Curve curve)
        {
            // Only the lightweight Polyline type qualifies; other curve types, including
            // Polyline2d and Polyline3d, return false.
            if (curve is not Autodesk.AutoCAD.DatabaseServices.Polyline polyline) return false;
            int n = polyline.NumberOfVertices;
            for (int i = 0; i < n; i++)
            {
                // Any bulge beyond the 1e-9 tolerance marks an arc segment and rejects the whole
                // polyline.
                if (Math.Abs(polyline.GetBulgeAt(i)) > 1e-9) return false;
            }
            // A single-vertex polyline is rejected because the end-vertex block in
            // PlaceOnRectilinearPolyline takes its direction from vertex segCount-1 to the end
            // vertex, which needs two vertices.
            return n >= 2;
        }

        /// <summary>
        /// Genera tutti i punti del corrimano per una Polyline con sole spezzate rette.
        /// Ogni vertice della Polyline sarà un punto del corrimano direttamente,
        /// più eventuali campioni intermedi se la spaziatura lo richiede.
        /// </summary>
        public static IReadOnlyList<PostPlacement> PlaceOnRectilinearPolyline(
            Autodesk.AutoCAD.DatabaseServices.Polyline pline,
            RailPlacementParams railParams,
            Database db, Transaction tr)
        {
            if (pline is null) throw new ArgumentNullException(nameof(pline));
            if (railParams is null) throw new ArgumentNullException(nameof(railParams));
            if (db is null) throw new ArgumentNullException(nameof(db));
            if (tr is null) throw new ArgumentNullException(nameof(tr));

            int numVertices = pline.NumberOfVertices;
            var posts = new List<PostPlacement>();
            // Uses the same minimum-gap rule as PlaceOnCurve: MinPostDistance when positive,
            // otherwise a tenth of PostSpacing.
            double minDist = railParams.MinPostDistance > 0
                ? railParams.MinPostDistance
                : railParams.PostSpacing * 0.1;

            // Ray casting per punti del corrimano
            IReadOnlyList<(double, double)>? zSamples = null;
            if (railParams.ZMode == HostCurveZMode.RayCast)
            {
                // The sample count is two per vertex with a floor of 16;
                // RailPlacementParams.SampleCount is not used on this path.
                zSamples = RayCastUtils.SampleCurve(
                    pline, railParams.BaseLevelZ, railParams.BaseLayerName, db, tr, Math.Max(numVertices * 2, 16), layerSuffixes: GetSamplingLayerSuffixes(railParams));
            }

            // Processa ogni segmento della spezzata
            int segCount = pline.Closed ? numVertices : numVertices - 1;
            // A closed polyline gets an extra segment from the last vertex back to vertex 0, hence
            // the modulo on the end index.
            for (int i = 0; i < segCount; i++)
            {
                Point2d pt0_2d = pline.GetPoint2dAt(i);
                Point2d pt1_2d = pline.GetPoint2dAt((i + 1) % numVertices);

                double segLength = pt0_2d.GetDistanceTo(pt1_2d);
                // The start vertex of a zero-length segment gets no post of its own.
                if (segLength < 1e-9) continue;

                var segDir2d = (pt1_2d - pt0_2d).GetNormal();
                var segDir3d = new Vector3d(segDir2d.X, segDir2d.Y, 0);
                var normal2D = segDir3d.RotateBy(Math.PI / 2.0, Vector3d.ZAxis);

                // Aggiungi il vertice d'inizio segmento (i)
                double paramStart = i;
                // Only vertex 0 is flagged as first, which exempts it from the distance check in
                // AddVertexPost. Any later vertex is dropped when it lies within minDist of the
                // previous post.
                AddVertexPost(pt0_2d, paramStart, i == 0, false,
                    segDir3d, normal2D, pline, railParams, zSamples, posts, minDist);

                // Campiona punti intermedi se il segmento è più lungo della spaziatura
                if (railParams.PostSpacing > 0 && segLength > railParams.PostSpacing)
                {
                    // Segments are split only when strictly longer than PostSpacing. Example:
                    // length 5.0 with spacing 1.2 gives floor(4.17) = 4 intermediates spaced 5.0 /
                    // 5 = 1.0 apart, at 1, 2, 3 and 4 from the start vertex.
                    int numIntermediates = (int)Math.Floor(segLength / railParams.PostSpacing);
                    double intermediateSpacing = segLength / (numIntermediates + 1);
                    for (int j = 1; j <= numIntermediates; j++)
                    {
                        double d = j * intermediateSpacing;
                        double t = d / segLength;
                        var pt2d = new Point2d(
                            pt0_2d.X + t * (pt1_2d.X - pt0_2d.X),
                            pt0_2d.Y + t * (pt1_2d.Y - pt0_2d.Y));
                        // The parameter is the vertex index plus the fraction along the segment,
                        // which is how a lightweight polyline parameterises straight segments, so
                        // the ray-cast Z interpolation lines up with these points.
                        double param = i + t;
                        AddVertexPost(pt2d, param, false, false,
                            segDir3d, normal2D, pline, railParams, zSamples, posts, minDist);
                    }
                }
            }

            // Aggiungi l'ultimo vertice con la sua normale del segmento finale
            {
                // For an open polyline segCount is n − 1, so this is the final vertex, with the
                // direction of the last segment. For a closed polyline it is vertex 0 again, with
                // the direction from the last vertex to vertex 0, giving a second end post at the
                // start vertex.
                Point2d pt2d = pline.GetPoint2dAt(segCount % numVertices);
                double paramEnd = segCount;
                var dir2d = (pline.GetPoint2dAt(segCount % numVertices) - pline.GetPoint2dAt(segCount - 1)).GetNormal();
                var dir3d = new Vector3d(dir2d.X, dir2d.Y, 0);
                var normal2D = dir3d.RotateBy(Math.PI / 2.0, Vector3d.ZAxis);
                // isLast bypasses the distance check, so the end post is always added, even right
                // after another post.
                AddVertexPost(pt2d, paramEnd, false, true,
                    dir3d, normal2D, pline, railParams, zSamples, posts, minDist);
            }

            // FilterNearDuplicates is not run here, because AddVertexPost has already enforced the
            // gap while building the list.
            return FinalizePosts(posts, railParams, db, tr).AsReadOnly();
        }

        private static void AddVertexPost(
            Point2d pt2d, double param, bool isFirst, bool isLast,
            Vector3d tangent, Vector3d normal2D,
            Autodesk.AutoCAD.DatabaseServices.Polyline pline,
            RailPlacementParams railParams,
            IReadOnlyList<(double, double)>? zSamples,
            List<PostPlacement> posts, double minDist)
        {
            // Filter out posts too close to the previous one
            if (!isFirst && !isLast && posts.Count > 0)
            {
                // The gap is checked only against the most recently added post, measured in plan.
                var prev = posts[posts.Count - 1];
                double d = Math.Sqrt(
                    (pt2d.X - prev.BasePoint.X) * (pt2d.X - prev.BasePoint.X) +
                    (pt2d.Y - prev.BasePoint.Y) * (pt2d.Y - prev.BasePoint.Y));
                if (d < minDist) return;
            }

            // Z comes from the ray-cast samples, keyed on the polyline parameter, when they are
            // available.
            double zBase = GetZBaseForParam(pt2d, param, railParams, zSamples);
            double postX = pt2d.X + railParams.PostOffset * normal2D.X;
            double postY = pt2d.Y + railParams.PostOffset * normal2D.Y;

            var basePoint = new Point3d(postX, postY, zBase);
            var topPoint = new Point3d(postX, postY, zBase + railParams.PostHeight);
            var railPoint = new Point3d(postX, postY, zBase + railParams.HandrailHeight);
            bool isEnd = isFirst || isLast;

            posts.Add(new PostPlacement(basePoint, topPoint, railPoint, tangent, normal2D, isEndPost: isEnd));
        }

        private static double GetZBaseForParam(Point2d pt2d, double param,
            RailPlacementParams railParams, IReadOnlyList<(double, double)>? zSamples)
        {
            if (railParams.ZMode == HostCurveZMode.RayCast && zSamples is not null)
            {
                return RayCastUtils.InterpolateZ(zSamples, param);
            }
            // In fixed mode the result ignores the point: it is BaseLevelZ clamped at 0, so a
            // negative BaseLevelZ yields 0.
            return Math.Max(railParams.BaseLevelZ, 0);
        }

        private static List<PostPlacement> FitPostTopsToHandrail(
            List<PostPlacement> posts, RailPlacementParams railParams)
        {
            if (posts.Count == 0) return posts;

            // Connect mode keeps the base and sets the top to the handrail height, or to the base
            // when the base is higher, so the post spans exactly from support to rail.
            if (railParams.ConnectPostsToSupport)
            {
                var connected = new List<PostPlacement>(posts.Count);
                foreach (PostPlacement post in posts)
                {
                    double topZ = Math.Max(post.HandrailPoint.Z, post.BasePoint.Z);
                    connected.Add(WithZ(post, post.BasePoint.Z, topZ));
                }
                return connected;
            }

            // Otherwise the top sits below the rail by HandrailHeight − PostHeight (0.1 with the
            // defaults), minus a slope correction. On a flat rail that is HandrailHeight above the
            // base, this gives base + PostHeight, and the post is reused unchanged.
            double topOffset = railParams.HandrailHeight - railParams.PostHeight;
            double depthOffset = Math.Max(0.0, railParams.PostDepthAlongRail) * 0.5;
            double profileOffset = Math.Max(0.0, railParams.HandrailProfileHeight) * 0.5;
            var fitted = new List<PostPlacement>(posts.Count);

            for (int i = 0; i < posts.Count; i++)
            {
                PostPlacement post = posts[i];
                double slope = 0.0;

                // The slope used is the steeper of the two rail segments touching this post; an
                // end post has only one neighbour.
                if (i > 0)
                    slope = Math.Max(slope, RailSlope(posts[i - 1], post));
                if (i < posts.Count - 1)
                    slope = Math.Max(slope, RailSlope(post, posts[i + 1]));

                // Example: slope 0.625 (175/280), PostDepthAlongRail 40 and HandrailProfileHeight
                // 50 give 20 × 0.625 = 12.5 plus 25 × (√1.390625 − 1) ≈ 4.48, so the top drops
                // about 16.98. The first term is the rail's rise over half the post depth; the
                // second is half the profile height times (sec θ − 1) for slope tan θ.
                double geometricOffset = depthOffset * slope
                    + profileOffset * (Math.Sqrt(1.0 + (slope * slope)) - 1.0);
                double connectedTopZ = post.HandrailPoint.Z - topOffset - geometricOffset;

                // A top is never placed below its base, so a negative fitted length collapses to
                // zero.
                if (connectedTopZ < post.BasePoint.Z)
                    connectedTopZ = post.BasePoint.Z;

                // A top already at the target within 1e-12 keeps the same instance.
                if (Math.Abs(connectedTopZ - post.TopPoint.Z) < 1e-12)
                {
                    fitted.Add(post);
                    continue;
                }

                fitted.Add(new PostPlacement(
                    post.BasePoint,
                    new Point3d(post.TopPoint.X, post.TopPoint.Y, connectedTopZ),
                    post.HandrailPoint,
                    post.Tangent,
                    post.Normal2D,
                    post.StepIndex,
                    post.IsEndPost));
            }

            return fitted;
        }

        private static List<PostPlacement> FinalizePosts(
            List<PostPlacement> posts,
            RailPlacementParams railParams,
            Database db,
            Transaction tr)
        {
            // The order matters: bases are snapped first, so the top fitting, which clamps tops to
            // the base and in connect mode reads the base height, works on the snapped bases.
            if (railParams.ConnectPostsToSupport)
                posts = SnapPostBasesToSupport(posts, railParams, db, tr);

            return FitPostTopsToHandrail(posts, railParams);
        }

        private static List<PostPlacement> SnapPostBasesToSupport(
            List<PostPlacement> posts,
            RailPlacementParams railParams,
            Database db,
            Transaction tr)
        {
            if (posts.Count == 0) return posts;

            // One request is built per post, in list order, with the handrail height passed as the
            // fallback base Z.
            var requests = new List<(double X, double Y, double FallbackBaseZ)>(posts.Count);
            foreach (PostPlacement post in posts)
                requests.Add((post.BasePoint.X, post.BasePoint.Y, post.HandrailPoint.Z));

            // All posts go in a single batched cast. RayCastUtils.SupportLayerSuffixes is used
            // when no suffixes are configured.
            IReadOnlyList<(bool Found, double Z)> hits = RayCastUtils.CastVerticalBatch(
                requests,
                railParams.BaseLevelZ,
                railParams.BaseLayerName,
                db,
                tr,
                railParams.SupportLayerSuffixes ?? RayCastUtils.SupportLayerSuffixes);

            var snapped = new List<PostPlacement>(posts.Count);
            for (int i = 0; i < posts.Count; i++)
            {
                PostPlacement post = posts[i];
                // hits[i] is read for posts[i], so the batch must return one result per request,
                // in the same order. A hit moves only the base; the old top is kept here and
                // recomputed by the fitting step that follows. A post with no hit keeps its base.
                snapped.Add(hits[i].Found
                    ? WithZ(post, hits[i].Z, post.TopPoint.Z)
                    : post);
            }

            return snapped;
        }

        /// <summary>
        /// Layer filtering for ray-cast sampling applies only in connect mode; otherwise this
        /// returns null.
        /// </summary>
        private static IEnumerable<string>? GetSamplingLayerSuffixes(RailPlacementParams railParams) =>
            railParams.ConnectPostsToSupport
                ? railParams.SupportLayerSuffixes ?? RayCastUtils.SupportLayerSuffixes
                : null;

        /// <summary>
        /// Copies a post with new base and top heights, keeping X/Y, the handrail point, tangent,
        /// normal, step index and end flag.
        /// </summary>
        private static PostPlacement WithZ(PostPlacement post, double baseZ, double topZ) =>
            new PostPlacement(
                new Point3d(post.BasePoint.X, post.BasePoint.Y, baseZ),
                new Point3d(post.TopPoint.X, post.TopPoint.Y, topZ),
                post.HandrailPoint,
                post.Tangent,
                post.Normal2D,
                post.StepIndex,
                post.IsEndPost);

        private static double RailSlope(PostPlacement a, PostPlacement b)
        {
            // Slope is rise over plan run between two handrail points and is never negative.
            // Points coincident in plan give 0 instead of a division by zero. Example: a rise of
            // 175 over a run of 280 gives 0.625.
            double len = Dist2D(a.HandrailPoint, b.HandrailPoint);
            if (len < 1e-9) return 0.0;
            return Math.Abs(b.HandrailPoint.Z - a.HandrailPoint.Z) / len;
        }

        /// <summary>
        /// Distance is measured in plan with Z ignored, so posts stacked vertically count as
        /// coincident.
        /// </summary>
        private static double Dist2D(Point3d a, Point3d b)
        {
            double dx = a.X - b.X, dy = a.Y - b.Y;
            return Math.Sqrt(dx * dx + dy * dy);
        }
    }
}
