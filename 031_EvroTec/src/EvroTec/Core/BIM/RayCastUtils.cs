using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.BoundaryRepresentation;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace EvroTec.Core.BIM
{
    /// <summary>
    /// Helper di geometria ray-cast tra oggetto ospite (asse) e solidi BIM,
    /// usati per riempire le quote Z dei punti di campionamento.
    /// </summary>
    public static class RayCastUtils
    {
        /// <summary>
        /// Suffissi di layer usati dal ray-cast quando l'asse non è nel
        /// piano XY per determinare l'Elevation del volume. Per questo caso
        /// raycastiamo SOLO pavimenti / tetti / volte / scale: cercare l'intersezione
        /// con muri, pilastri, cielo o ringhiera risulterebbe in famiglie
        /// "volanti" sui muri perimetrali.
        /// </summary>
        public static readonly IReadOnlyList<string> SupportLayerSuffixes = Array.AsReadOnly(new[]
        {
            "_FLR3D", "_RF3D", "_VLT3D", "_STL",
        });

        // Scan-line fallback
        private const double SCAN_STEP = 10.0;   // mm
        private const double SCAN_PRECISION = 0.01; // mm

        // Planar corner sampling
        private const int EDGE_SAMPLES = 8;

        /// <summary>
        /// Altezza fissa della parte superiore del raggio di test sopra
        /// <paramref name="baseLevelZ"/>. Volutamente molto alta: "il cielo è
        /// il limite" — pavimenti rialzati, piani sfalsati, livelli di
        /// interpiano, torri panoramiche e mansarde possono trovarsi molto
        /// sopra al livello dell'asse.
        /// </summary>
        private const double RAY_HEIGHT = 200_000.0; // 200 m

        /// <summary>
        /// Il raggio riguarda solo solidi il cui bounding box XY contiene
        /// il punto di campionamento (±<see cref="XY_TOLERANCE"/>).
        /// </summary>
        private const double XY_TOLERANCE = 1e-3;

        /// <summary>
        /// Quanto il raggio parte *sotto* il pavimento di riferimento per
        /// catturare le facce che giacciono appena sotto il livello di base.
        /// </summary>
        private const double Z_EPSILON = 0.1;

        /// <summary>Tolleranza per considerare un punto come "su un piano" (0.01mm).</summary>
        private const double PLANAR_TOLERANCE = 0.01;

        // ------------------------------------------------------------------
        // Single ray-cast
        // ------------------------------------------------------------------

        /// <summary>
        /// Proietta un raggio verticale al punto (x, y, z = baseLevelZ) e cerca
        /// le intersezioni con solidi BIM (layer: baseLayerName + suffisso da
        /// <paramref name="layerSuffixes"/>, default i suffissi BIM standard).
        /// </summary>
        public static RayCastResult CastVertical(
            double x, double y, double baseLevelZ,
            string baseLayerName,
            Database db, Transaction tr,
            IEnumerable<string> layerSuffixes = null)
        {
            if (db == null) throw new ArgumentNullException(nameof(db));
            if (tr == null) throw new ArgumentNullException(nameof(tr));
            var solids = CollectBimSolids(baseLayerName, db, tr, layerSuffixes);
            // Without BIM solids on the allowed layers there is nothing to hit, so the result is a
            // miss at the base level.
            if (solids.Count == 0)
                return RayCastResult.Miss(baseLevelZ);

            // The ray starts Z_EPSILON below the base level, so faces lying exactly on it or just
            // under it are still caught.
            var rayBottom = new Point3d(x, y, baseLevelZ - Z_EPSILON);
            var rayTop = new Point3d(x, y, baseLevelZ + RAY_HEIGHT);
            var bestZ = double.MinValue;
            var bestHandle = default(Handle);
            bool found = false;
            // The highest Z over all solids wins, so a roof above a floor at the same XY beats the
            // floor.
            foreach ((Solid3d solid, Handle handle) in solids)
            {
                if (!IsInBoundingBoxXY(solid, x, y, XY_TOLERANCE)) continue;
                // A returned z equal to double.MinValue never beats the initial bestZ, so a solid
                // that was not hit leaves found false.
                double z = IntersectSolidVertical(solid, rayBottom, rayTop, baseLevelZ);
                if (z > bestZ)
                {
                    bestZ = z;
                    bestHandle = handle;
                    found = true;
                }
            }
            if (!found)
                return RayCastResult.Miss(baseLevelZ);
            return new RayCastResult(bestZ, true, bestHandle);
        }

        // ------------------------------------------------------------------
        // Batch ray-cast (N verticali per offset lungo l'asse: leggi
        // solidi una sola volta)
        // ------------------------------------------------------------------

        /// <summary>
        /// Proietta N raggi verticali in un unico passaggio. Ogni entry è
        /// <c>(x, y, zTop)</c>: se <c>zTop</c> è <c>NaN</c> o <c>≤ baseLevelZ − Z_EPSILON</c>
        /// il raggio non viene lanciato e riceve <c>(false, baseLevelZ)</c>.
        /// I ritorni corrispondono per indice a <paramref name="rays"/>.
        /// </summary>
        public static IReadOnlyList<(bool Hit, double ZBelow)> CastVerticalBatch(
            IReadOnlyList<(double X, double Y, double ZTop)> rays,
            double baseLevelZ,
            string baseLayerName,
            Database db, Transaction tr,
            IEnumerable<string> layerSuffixes = null)
        {
            if (rays == null) throw new ArgumentNullException(nameof(rays));
            if (db == null) throw new ArgumentNullException(nameof(db));
            if (tr == null) throw new ArgumentNullException(nameof(tr));

            var results = new (bool Hit, double ZBelow)[rays.Count];
            var solids = CollectBimSolids(baseLayerName, db, tr, layerSuffixes);
            var baseZMinusEps = baseLevelZ - Z_EPSILON;

            for (int i = 0; i < rays.Count; i++)
            {
                var (x, y, zTop) = rays[i];
                // Every slot is first set to a miss, so skipped rays and rays with no hit still
                // return (false, baseLevelZ) at their own index.
                results[i] = (false, baseLevelZ);
                if (solids.Count == 0) continue;
                // A NaN top, or a top at or below the ray bottom, would make an empty or inverted
                // ray, so that ray is not cast.
                if (double.IsNaN(zTop) || zTop <= baseZMinusEps) continue;

                var rayBottom = new Point3d(x, y, baseZMinusEps);
                // Unlike CastVertical, the top is the caller's zTop and not baseLevelZ +
                // RAY_HEIGHT, so surfaces above zTop are ignored.
                var rayTop = new Point3d(x, y, zTop);
                var bestZ = double.MinValue;

                foreach ((Solid3d solid, Handle _) in solids)
                {
                    if (!IsInBoundingBoxXY(solid, x, y, XY_TOLERANCE))
                        continue;
                    double z = IntersectSolidVertical(solid, rayBottom, rayTop, baseLevelZ);
                    if (z > bestZ)
                        bestZ = z;
                }

                // bestZ still at double.MinValue means no solid reported a hit.
                if (bestZ > double.MinValue)
                    results[i] = (true, bestZ);
            }

            return Array.AsReadOnly(results);
        }

        // ------------------------------------------------------------------
        // Sample a baseline curve at regular parameter intervals
        // ------------------------------------------------------------------

        /// <summary>
        /// Campiona una curva a <paramref name="sampleCount"/> punti
        /// equispaziati in parametro, restituendo <c>(parameter, z)</c>.
        /// Lo Z è ricavato con un ray-cast verticale dal livello
        /// <paramref name="baseLevelZ"/>.
        /// </summary>
        public static IReadOnlyList<(double Param, double Z)> SampleCurve(
            Curve hostCurve,
            double baseLevelZ,
            string baseLayerName,
            Database db, Transaction tr,
            int sampleCount = 64,
            double endTrim = 0.0,
            bool arcLengthSpacing = false,
            IEnumerable<string> layerSuffixes = null)
        {
            if (hostCurve == null) throw new ArgumentNullException(nameof(hostCurve));
            // At least two samples are needed so the start and end are both present and denom is
            // never zero.
            if (sampleCount < 2) sampleCount = 2;
            if (double.IsNaN(endTrim) || endTrim < 0.0) endTrim = 0.0;

            var solids = CollectBimSolids(baseLayerName, db, tr, layerSuffixes);
            double startParam = hostCurve.StartParam;
            double endParam = hostCurve.EndParam;
            double effectiveStart = startParam;
            double effectiveEnd = endParam;

            double startDist = 0.0, endDist = 0.0;
            if (endTrim > 0.0 || arcLengthSpacing)
            {
                startDist = hostCurve.GetDistanceAtParameter(startParam);
                endDist = hostCurve.GetDistanceAtParameter(endParam);
            }

            if (endTrim > 0.0)
            {
                // The trim is applied only when the curve is longer than both trims together; for
                // example, with endTrim 100 a curve of 150 is sampled untrimmed.
                if (endDist - startDist > 2.0 * endTrim)
                {
                    startDist += endTrim;
                    endDist -= endTrim;
                    effectiveStart = hostCurve.GetParameterAtDistance(startDist);
                    effectiveEnd = hostCurve.GetParameterAtDistance(endDist);
                }
            }

            int denom = sampleCount - 1;
            double paramStep = (effectiveEnd - effectiveStart) / denom;
            double distStep = (endDist - startDist) / denom;
            var list = new List<(double Param, double Z)>(sampleCount);

            for (int i = 0; i < sampleCount; i++)
            {
                double param;
                // The first and last samples take the exact end parameters, so rounding in the
                // step cannot move them.
                if (i == 0) param = effectiveStart;
                else if (i == denom) param = effectiveEnd;
                else if (arcLengthSpacing)
                    param = hostCurve.GetParameterAtDistance(startDist + i * distStep);
                else
                    param = effectiveStart + i * paramStep;
                // Clamping keeps GetPointAtParameter inside the curve's own range even when the
                // distance-to-parameter conversion drifts slightly.
                param = Math.Max(startParam, Math.Min(endParam, param));

                var pt = hostCurve.GetPointAtParameter(param);
                double zAt = baseLevelZ;

                if (solids.Count > 0)
                {
                    var rayBottom = new Point3d(pt.X, pt.Y, baseLevelZ - Z_EPSILON);
                    var rayTop = new Point3d(pt.X, pt.Y, baseLevelZ + RAY_HEIGHT);
                    double bestZ = double.MinValue;
                    bool foundHit = false;
                    foreach ((Solid3d solid, Handle _) in solids)
                    {
                        if (!IsInBoundingBoxXY(solid, pt.X, pt.Y, XY_TOLERANCE))
                            continue;
                        double z = IntersectSolidVertical(solid, rayBottom, rayTop, baseLevelZ);
                        if (z > bestZ)
                        {
                            bestZ = z;
                            foundHit = true;
                        }
                    }
                    // When there is no hit the sample keeps baseLevelZ, so the list always holds
                    // sampleCount entries.
                    if (foundHit) zAt = bestZ;
                }

                list.Add((param, zAt));
            }

            return list.AsReadOnly();
        }

        /// <summary>
        /// Interpola linearmente lo Z per un parametro target rispetto a una
        /// lista di campionamenti <c>(param, z)</c> sorted.
        /// </summary>
        public static double InterpolateZ(IReadOnlyList<(double Param, double Z)> samples, double targetParam)
        {
            if (samples == null || samples.Count == 0)
                throw new ArgumentException("Samples vuoti.", nameof(samples));

            // Targets outside the sampled range are clamped to the end values and never
            // extrapolated.
            if (targetParam <= samples[0].Param) return samples[0].Z;
            if (targetParam >= samples[samples.Count - 1].Param) return samples[samples.Count - 1].Z;

            // Binary search rapida per evitare O(N) ad ogni query.
            int lo = 0, hi = samples.Count - 1;
            // Invariant: samples[lo].Param <= targetParam < samples[hi].Param, which requires
            // samples sorted by Param.
            while (hi - lo > 1)
            {
                int mid = (lo + hi) / 2;
                if (samples[mid].Param <= targetParam) lo = mid;
                else hi = mid;
            }
            double p0 = samples[lo].Param, z0 = samples[lo].Z;
            double p1 = samples[hi].Param, z1 = samples[hi].Z;
            // When two samples share a parameter the division is skipped and z0 is returned.
            double t = Math.Abs(p1 - p0) < 1e-12 ? 0.0 : (targetParam - p0) / (p1 - p0);
            return z0 + t * (z1 - z0);
        }

        // ------------------------------------------------------------------
        // Intersection with a single solid
        // ------------------------------------------------------------------

        /// <summary>
        /// Cerca l'intersezione verticale tra il raggio
        /// (<paramref name="rayOrigin"/> → <paramref name="rayEnd"/>)
        /// e un singolo solido 3D; il risultato non scende sotto <paramref name="fallbackZ"/>.
        ///
        /// Per le facce piane calcola la quota sul piano e verifica che il punto
        /// sia sul bordo del solido; se una faccia non è piana esegue una
        /// scansione scan-line con ricerca binaria per trovare la superficie.
        /// </summary>
        private static double IntersectSolidVertical(
            Solid3d solid,
            Point3d rayOrigin, Point3d rayEnd,
            double fallbackZ)
        {
            double x = rayOrigin.X;
            double y = rayOrigin.Y;

            double zRayLo = Math.Min(rayOrigin.Z, rayEnd.Z);
            double zRayHi = Math.Max(rayOrigin.Z, rayEnd.Z);

            double bestZ = double.MinValue;
            bool needsScanFallback = false;

            try
            {
                using var brep = new Brep(solid);

                foreach (var face in brep.Faces)
                {
                    var boundaryPts = SampleFaceBoundary(face);
                    // Fewer than three boundary points cannot define a plane, so the face is
                    // handled by the scan fallback.
                    if (boundaryPts.Count < 3)
                    {
                        // Faccia non piana (cilindro ecc.) – serve scan
                        needsScanFallback = true;
                        continue;
                    }
                    // This is a cheap XY box test on the face's own points before the plane fit
                    // and the containment probes.
                    if (!IsInPointsBoxXY(boundaryPts, x, y, XY_TOLERANCE))
                        continue;

                    if (!IsFacePlanar(face) || !TryFitPlane(boundaryPts, out Point3d planeOrigin, out Vector3d normal))
                    {
                        needsScanFallback = true;
                        continue;
                    }
                    // A vertical face has normal.Z about 0, so PlaneZAt would divide by almost
                    // zero; these faces carry no top height.
                    if (Math.Abs(normal.Z) < 1e-9)
                        continue;

                    double zOnPlane = PlaneZAt(planeOrigin, normal, x, y);
                    // A small tolerance below the ray bottom keeps faces that lie just under it.
                    if (zOnPlane < zRayLo - SCAN_PRECISION || zOnPlane > zRayHi)
                        continue;
                    // Faces no higher than the current best are skipped before the costly boundary
                    // check.
                    if (zOnPlane <= bestZ)
                        continue;

                    // The face plane is infinite, so the point must also lie on the solid's
                    // boundary to count as a hit.
                    if (!IsPlanePointOnBoundary(brep, planeOrigin, normal, x, y, XY_TOLERANCE))
                        continue;

                    bestZ = zOnPlane;
                }

                // Scan-line fallback per solidi con facce non piane
                if (needsScanFallback)
                {
                    double scanZ = ScanTopZ(brep, solid, x, y, zRayLo, zRayHi);
                    if (scanZ > bestZ) bestZ = scanZ;
                }
            }
            catch (Exception)
            {
                // Any Brep failure makes the solid count as missed rather than aborting the whole
                // cast.
                return double.MinValue;
            }

            if (bestZ == double.MinValue) return double.MinValue;
            // A hit never reports less than fallbackZ; with fallbackZ 0 a face hit at -0.05
            // (inside the epsilon band) is reported as 0.
            return bestZ > fallbackZ ? bestZ : fallbackZ;
        }

        // ------------------------------------------------------------------
        // Face boundary sampling
        // ------------------------------------------------------------------

        /// <summary>
        /// Estrae i vertici di tutti i loops della faccia + campionamento
        /// delle curve sugli edge. Usato per il test di contenimento (in-box)
        /// e il fit di piano.
        /// </summary>
        private static List<Point3d> SampleFaceBoundary(Autodesk.AutoCAD.BoundaryRepresentation.Face face)
        {
            var pts = new List<Point3d>();
            try
            {
                foreach (var loop in face.Loops)
                {
                    foreach (var edge in loop.Edges)
                    {
                        // Vertici dell'edge
                        try { pts.Add(edge.Vertex1.Point); } catch { }
                        // Vertex access may throw on some edges; each point is collected
                        // separately so one failure does not drop the other.
                        try { pts.Add(edge.Vertex2.Point); } catch { }

                        // Curve dell'edge — Line, Arc, Spline, ecc.
                        try
                        {
                            using var curve = edge.Curve;
                            if (curve == null) continue;
                            var interval = curve.GetInterval();
                            double a = interval.LowerBound;
                            double b = interval.UpperBound;
                            // Unbounded curves cannot be sampled by parameter and are skipped.
                            if (double.IsInfinity(a) || double.IsInfinity(b)
                                || double.IsNaN(a) || double.IsNaN(b))
                                continue;

                            // Interno all'edge (escludiamo gli estremi — già aggiunti come vertici)
                            for (int i = 1; i < EDGE_SAMPLES; i++)
                            {
                                // Interior samples only: with EDGE_SAMPLES 8 on the interval [0,
                                // 1] this adds q = 0.125 through 0.875.
                                double q = a + i * (b - a) / EDGE_SAMPLES;
                                pts.Add(curve.EvaluatePoint(q));
                            }
                        }
                        catch { }
                    }
                }
            }
            catch { }

            return pts;
        }

        /// <summary>
        /// Stima normale e origin di un piano tramite cross-product di 3 punti.
        /// Restituisce <c>false</c> per poligoni degeneri (area ~0, collineari)
        /// o non complanari.
        /// </summary>
        private static bool TryFitPlane(List<Point3d> pts, out Point3d origin, out Vector3d normal)
        {
            origin = pts[0];
            normal = Vector3d.ZAxis;

            // Trova il punto più lontano da origin
            int i1 = -1;
            double maxD = 0;
            for (int i = 1; i < pts.Count; i++)
            {
                double d = pts[i].DistanceTo(origin);
                if (d > maxD) { maxD = d; i1 = i; }
            }
            // All points closer than 1e-6 to the first one mean a degenerate face.
            if (i1 < 0 || maxD < 1e-6) return false;

            var ref1 = pts[i1] - origin;

            // Trova il punto con cross-product massimo rispetto a ref1
            Vector3d bestNormal = default;
            double bestCross = 0;
            for (int i = 1; i < pts.Count; i++)
            {
                var cross = ref1.CrossProduct(pts[i] - origin);
                double len = cross.Length;
                if (len > bestCross)
                {
                    bestCross = len;
                    bestNormal = cross;
                }
            }
            // The threshold scales with maxD squared, so the collinearity test does not depend on
            // the size of the face.
            if (bestCross < 1e-9 * maxD * maxD) return false;

            normal = bestNormal.GetNormal();

            // Verifica coplanarità con tutti i punti
            foreach (var p in pts)
            {
                var v = p - origin;
                double dist = Math.Abs(v.DotProduct(normal));
                // One point off the plane by more than PLANAR_TOLERANCE rejects the whole face,
                // which then goes to the scan fallback.
                if (dist > PLANAR_TOLERANCE) return false;
            }

            return true;
        }

        /// <summary>
        /// Verifica che la superficie della faccia sia piana; un bordo complanare
        /// non basta (es. una cupola con bordo circolare).
        /// </summary>
        private static bool IsFacePlanar(Autodesk.AutoCAD.BoundaryRepresentation.Face face)
        {
            try
            {
                using var surf = face.Surface;
                if (surf is ExternalBoundedSurface ebs) return ebs.IsPlane;
                return surf is PlanarEntity;
            }
            catch { return true; }
        }

        /// <summary>Z del piano a (x, y) dato un point di riferimento e normale.</summary>
        private static double PlaneZAt(Point3d origin, Vector3d normal, double x, double y)
        {
            // This solves n·(p − origin) = 0 for z; the caller guarantees that normal.Z is not
            // near zero.
            return origin.Z - (normal.X * (x - origin.X) + normal.Y * (y - origin.Y)) / normal.Z;
        }

        /// <summary>
        /// Verifica in modo split-robust se il punto sul piano a (x, y) è anche
        /// sul bordo del solido. Controlla il punto e i 4 vicini ad offset
        /// ±tol sugli assi X e Y: se una qualunque di queste sonde finisce
        /// <see cref="PointContainment.OnBoundary"/> assumiamo che la faccia
        /// (possibilmente splittata in sub-pezzi dal Boolean) condividesse
        /// effettivamente il bordo.
        /// </summary>
        private static bool IsPlanePointOnBoundary(
            Brep brep, Point3d planeOrigin, Vector3d normal,
            double x, double y, double tol)
        {
            // The probes are the centre plus four points at ±tol on X and Y, paired index by index
            // with yOff.
            double[] xOff = { 0.0, tol,  -tol,  0.0,  0.0 };
            double[] yOff = { 0.0, 0.0,  0.0,   tol, -tol };

            for (int i = 0; i < xOff.Length; i++)
            {
                double px = x + xOff[i];
                double py = y + yOff[i];
                double pz = PlaneZAt(planeOrigin, normal, px, py);
                var probe = new Point3d(px, py, pz);

                var containment = GetContainment(brep, probe);
                if (containment == PointContainment.OnBoundary)
                    return true;
            }
            return false;
        }

        // ------------------------------------------------------------------
        // Scan-line fallback: cerca la superficie più alta scendendo dalla
        // quota massima a passi fissi e poi con ricerca binaria.
        //
        // CONVENZIONE: restituiamo sempre la SUPERFICIE SUPERIORE del solido
        // all'interno del range di quote del raggio.
        // ------------------------------------------------------------------

        private static double ScanTopZ(
            Brep brep,
            Solid3d solid,
            double x, double y,
            double zLo, double zHi)
        {
            // Restringe il range leggendo la bounding box del solido se possibile
            try
            {
                var extb = solid.GeometricExtents;
                // The range is narrowed to the solid's Z extents plus 0.01, which saves steps on a
                // 200 m ray.
                zHi = Math.Min(zHi, extb.MaxPoint.Z + 0.01);
                zLo = Math.Max(zLo, extb.MinPoint.Z - 0.01);
            }
            catch { }

            // The ray and the solid share no Z range.
            if (zHi <= zLo) return double.MinValue;

            // Se anche la quota MASSIMA del range è interna/sul bordo del solido,
            // è subito la superficie più alta.
            if (IsInsideOrOn(brep, x, y, zHi))
                return zHi;

            double top = zHi;       // ultima z nota fuori dal solido
            double scanZ = zHi;

            while (scanZ > zLo)
            {
                // The descent is clamped to zLo, so the last step tests zLo exactly and the loop
                // ends.
                scanZ = Math.Max(scanZ - SCAN_STEP, zLo);
                if (IsInsideOrOn(brep, x, y, scanZ))
                {
                    // scanZ è dentro il solido — la superficie giace tra scanZ e top.
                    // Ricerca binaria per affinare.
                    double lo = scanZ;
                    double hi = top;
                    // Invariant: lo is inside or on the solid and hi is outside; the loop ends
                    // when the gap is within SCAN_PRECISION.
                    while (hi - lo > SCAN_PRECISION)
                    {
                        double mid = 0.5 * (lo + hi);
                        if (IsInsideOrOn(brep, x, y, mid))
                            lo = mid;
                        else
                            hi = mid;
                    }
                    // The result is the inside bound, so it is at most SCAN_PRECISION below the
                    // true surface.
                    return lo;
                }
                top = scanZ;
            }

            return double.MinValue; // Non trovata nessuna superficie
        }

        private static bool IsInsideOrOn(Brep brep, double x, double y, double z)
        {
            var p = new Point3d(x, y, z);
            var containment = GetContainment(brep, p);
            return containment != PointContainment.Outside;
        }

        private static PointContainment GetContainment(Brep brep, Point3d p)
        {
            PointContainment result;
            // The object GetPointContainment returns is disposed at once, since only the
            // containment state is used.
            using (brep.GetPointContainment(p, out result)) { }
            return result;
        }

        // ------------------------------------------------------------------
        // Collect BIM solids
        // ------------------------------------------------------------------

        /// <summary>Suffissi BIM standard usati quando l'utente non elenca nulla.</summary>
        private static readonly string[] BIM_3D_SUFFIXES =
        {
            "_WLL3D", "_FLR3D", "_CLG3D", "_RF3D",
            "_PLR3D", "_COL3D", "_VLT3D", "_RNG3D", "_STL",
        };

        private static List<(Solid3d Solid, Handle Handle)> CollectBimSolids(
            string baseLayerName,
            Database db,
            Transaction tr,
            IEnumerable<string> layerSuffixes = null)
        {
            var solids = new List<(Solid3d, Handle)>();
            // With no base layer name no layer can match, so the list is empty.
            if (string.IsNullOrWhiteSpace(baseLayerName)) return solids;

            var allowed = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            var suffixesUsed = layerSuffixes ?? BIM_3D_SUFFIXES;
            foreach (var suffix in suffixesUsed)
            {
                if (string.IsNullOrWhiteSpace(suffix)) continue;
                // A layer is the base name plus a trimmed suffix, compared without case.
                allowed.Add((baseLayerName + suffix.Trim()).ToUpperInvariant());
            }
            // A list of suffixes that are all blank yields no solids, which every caller treats as
            // a miss.
            if (allowed.Count == 0) return solids;

            var bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
            var ms = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead) as BlockTableRecord;
            foreach (ObjectId id in ms)
            {
                DBObject obj;
                // Objects that cannot be opened are skipped so the scan of model space goes on.
                try { obj = tr.GetObject(id, OpenMode.ForRead); } catch { continue; }
                if (obj is Solid3d s)
                {
                    var layer = s.Layer?.ToUpperInvariant() ?? string.Empty;
                    if (allowed.Contains(layer))
                        solids.Add((s, s.Handle));
                }
            }
            return solids;
        }

        /// <summary>
        /// Test approssimato "il punto (x,y) è dentro il bounding-box XY di solido?".
        /// Permette di pre-filtrare il ray-cast evitando di chiamare
        /// <see cref="IntersectSolidVertical"/> su solidi lontani dal punto.
        /// </summary>
        private static bool IsInBoundingBoxXY(Solid3d solid, double x, double y, double tol)
        {
            Extents3d ext;
            try { ext = solid.GeometricExtents; }
            catch { return true; } // dubbio: lasciamo il test passare (sarà filtrato dopo)
            return x >= ext.MinPoint.X - tol &&
                   x <= ext.MaxPoint.X + tol &&
                   y >= ext.MinPoint.Y - tol &&
                   y <= ext.MaxPoint.Y + tol;
        }

        private static bool IsInPointsBoxXY(List<Point3d> pts, double x, double y, double tol)
        {
            double minX = double.MaxValue, minY = double.MaxValue;
            double maxX = double.MinValue, maxY = double.MinValue;
            foreach (var p in pts)
            {
                if (p.X < minX) minX = p.X;
                if (p.X > maxX) maxX = p.X;
                if (p.Y < minY) minY = p.Y;
                if (p.Y > maxY) maxY = p.Y;
            }

            return x >= minX - tol && x <= maxX + tol &&
                   y >= minY - tol && y <= maxY + tol;
        }

        // ------------------------------------------------------------------
        // Auto-detection HostCurveZMode
        // ------------------------------------------------------------------
        /// <summary>
        /// Determina se la curva ospite è "planar a Z0" (tutti i punti a Z~costante)
        /// oppure richiede ray-cast per ricavare le Z per ogni punto sampled.
        /// </summary>
        public static HostCurveZMode DetectZMode(Curve hostCurve)
        {
            if (hostCurve == null) throw new ArgumentNullException(nameof(hostCurve));

            // Controllo robusto: bounding box della curva.
            try
            {
                var ext = hostCurve.GeometricExtents;
                double zRange = ext.MaxPoint.Z - ext.MinPoint.Z;
                // A Z spread below Z_EPSILON (0.1) counts as a flat curve.
                return zRange < Z_EPSILON ? HostCurveZMode.Planar : HostCurveZMode.RayCast;
            }
            catch
            {
                return HostCurveZMode.RayCast;
            }
        }
    }
}
