using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.BoundaryRepresentation;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Face = Autodesk.AutoCAD.BoundaryRepresentation.Face;

namespace MelteRex.Core.BIM.Export
{
    /// <summary>
    /// Estrazione della sezione di un Solid3d prodotto da estrusione o da rivoluzione.
    ///
    /// Estrusione: prova l'estrusione lungo ogni asse principale (Z, X, Y).
    ///   Per ciascun asse cerca una faccia (cap) i cui vertici del loop esterno
    ///   giacciono tutti sulla coordinata minima dell'asse; una faccia non allineata
    ///   all'asse con più loop esclude il prisma. Il volume del prisma A * h deve
    ///   essere coerente col volume reale del solido. Il primo asse valido vince.
    ///
    /// Rivoluzione: esattamente due facce planari di area uguale più facce curve;
    ///   l'asse è l'intersezione dei due piani, la verifica volumetrica usa
    ///   area × angolo × distanza del baricentro dall'asse.
    /// </summary>
    public static class BimProfileExtractor
    {
        // Tolleranza sulla coordinata d'asse dei vertici della faccia-cap.
        private const double Z_TOL = 1e-05;
        // Angolo massimo (rad, ~3°) fra due punti di tassellazione di un arco.
        private const double ARC_ANGLE = 0.05236;
        /// <summary>
        /// Lower bound on segments per arc, so short arcs still get a usable outline. A full circle
        /// gets ceil(2π / 0.05236) = 120 segments, and a 0.5 rad arc gets 16 instead of 10.
        /// </summary>
        private const int ARC_MIN_SEGS = 16;
        // Tolleranza relativa per il cross-check volumetrico prisma vs solido reale.
        private const double PRISM_VOLUME_TOL = 0.02;

        /// <summary>Asse di estrusione riconosciuto.</summary>
        public enum ExtrusionAxis { Z, X, Y }

        // Fattore di scala applicato alle coordinate in uscita. Default 1000.
        public static double UnitScale { get; set; } = 1000.0;

        /// <summary>
        /// Result of an extrusion match. All coordinates and lengths are already multiplied by
        /// UnitScale.
        /// </summary>
        public sealed class ProfileData
        {
            public ExtrusionAxis Axis { get; }
            /// 2D, scalato per UnitScale (le due coordinate perpendicolari all'asse
            /// di estrusione, nell'ordine U,V), in verso antiorario.
            public List<(double X, double Y)> Polygon { get; }
            /// Fori: loop non esterni della faccia-cap, in verso orario.
            /// Vuoto per un solido senza fori.
            public List<List<(double X, double Y)>> Inners { get; }
            /// Coordinata sull'asse di estrusione dove giace il cap (scalata).
            public double BaseZ { get; }
            /// Altezza di estrusione lungo l'asse (scalata).
            public double Height { get; }

            /// <summary>
            /// A null inners list is replaced by an empty one, so Inners is never null for callers.
            /// </summary>
            internal ProfileData(List<(double, double)> poly,
                                  List<List<(double, double)>> inners,
                                  double baseZ, double height,
                                  ExtrusionAxis axis = ExtrusionAxis.Z)
            {
                Polygon = poly;
                Inners = inners ?? new List<List<(double, double)>>();
                BaseZ = baseZ;
                Height = height;
                Axis = axis;
            }
        }

        /// <summary>
        /// Tries the axes in the fixed order Z, X, Y and returns the first that passes the cap and
        /// volume checks. Returns null if no axis matches, and throws only when the id is not a
        /// Solid3d.
        /// </summary>
        public static ProfileData Extract(Transaction tr, ObjectId solidId)
        {
            var solid = tr.GetObject(solidId, OpenMode.ForRead) as Solid3d
                ?? throw new ArgumentException("Non è un Solid3d.");

            Extents3d ext = solid.GeometricExtents;
            ExtrusionAxis[] axes = { ExtrusionAxis.Z, ExtrusionAxis.X, ExtrusionAxis.Y };
            foreach (var ax in axes)
            {
                var data = TryExtractAlongAxis(solid, ext, ax);
                if (data != null) return data;
            }
            return null;
        }

        /// <summary>Prova l'estrusione lungo l'asse dato e verifica la coerenza.
        ///   La base è la coordinata minima del solido sull'asse, l'altezza
        ///   la sua estensione lungo l'asse.</summary>
        private static ProfileData TryExtractAlongAxis(Solid3d solid, Extents3d ext,
                                                        ExtrusionAxis axis)
        {
            double minCoord = AxisCoord(ext.MinPoint, axis);
            double length = AxisCoord(ext.MaxPoint, axis) - minCoord;
            // A solid flat along this axis has no height to extrude, so this axis is skipped.
            if (length < 1e-6) return null;  // asse degenere

            using (var brep = new Brep(solid))
            {
                List<(double, double)> capPoly = null;
                List<List<(double, double)>> capInners = null;
                bool hasInnerLoop = false;

                foreach (Complex cx in brep.Complexes)
                {
                    foreach (Shell sh in cx.Shells)
                    {
                        foreach (Face fc in sh.Faces)
                        {
                            // Una faccia con più loop che non è allineata
                            // all'asse (non-cap) esclude il prisma.
                            if (!hasInnerLoop && FaceHasInnerLoops(fc)
                                && !IsCapAlignedFace(fc, axis))
                            {
                                hasInnerLoop = true;
                                break;
                            }
                            // Only the first face that qualifies as a cap is kept. Later faces are
                            // still visited for the multi-loop test.
                            if (capPoly == null)
                            {
                                var (poly, inners) =
                                    TryExtractCapFace(fc, axis, minCoord);
                                if (poly != null && poly.Count >= 3)
                                {
                                    capPoly = poly;
                                    capInners = inners;
                                }
                            }
                        }
                        if (hasInnerLoop) break;
                    }
                    if (hasInnerLoop) break;
                }

                if (hasInnerLoop) return null;
                // Reached when no face has all outer-loop vertices on the minimum coordinate, for
                // example a solid tapered toward its base.
                if (capPoly == null || capPoly.Count < 3) return null;

                // Contorno esterno in verso antiorario.
                if (IsClockwise2D(capPoly)) capPoly.Reverse();

                // ─── Cross-check volume (fori sottratti) ──────
                try
                {
                    // Net area is the outer area minus each hole. Example: a 10×4 outline with a
                    // 2×2 hole is 40 − 4 = 36, and at length 5 the prism volume is 180.
                    double polyArea = PolygonArea(capPoly);
                    if (capInners != null)
                        foreach (var ip in capInners)
                            if (ip.Count >= 3) polyArea -= PolygonArea(ip);
                    double prismVol = polyArea * length;
                    double solidVol = solid.MassProperties.Volume;
                    // The tolerance is relative to the real volume. A prism of 180 passes for
                    // solid volumes from about 176.5 to 183.7.
                    if (solidVol > 1e-12 &&
                        Math.Abs(prismVol - solidVol) / solidVol > PRISM_VOLUME_TOL)
                        return null;
                }
                catch { /* MassProperties non disponibile: lascio passare */ }

                double s = UnitScale;
                // Default scale 1000: a point at (0.25, 1.2) becomes (250, 1200), and BaseZ and
                // Height are scaled the same way.
                var polyM = capPoly.Select(p => (p.Item1 * s, p.Item2 * s)).ToList();
                var innersM = new List<List<(double, double)>>();
                if (capInners != null)
                    foreach (var ip in capInners)
                        if (ip.Count >= 3)
                        {
                            var innerM = ip.Select(p => (p.Item1 * s, p.Item2 * s)).ToList();
                            // Fori in verso orario.
                            if (!IsClockwise2D(innerM)) innerM.Reverse();
                            innersM.Add(innerM);
                        }
                return new ProfileData(polyM, innersM, minCoord * s, length * s, axis);
            }
        }

        /// <summary>Solido di rivoluzione: due facce planari di area uguale
        ///   + facce curve. Coordinate scalate per UnitScale.</summary>
        public sealed class RevolvedProfileData
        {
            /// Polilinea del cap 1 nel sistema locale 2D (U,V) ortonormale,
            /// con origine sull'asse di rivoluzione, in verso antiorario.
            public List<(double X, double Y)> Polygon { get; init; }
            /// Origine del sistema locale (punto sull'asse di rivoluzione, mondo).
            public (double X, double Y, double Z) Origin { get; init; }
            /// Asse locale Z del cap (normale, mondo, unitario).
            public (double X, double Y, double Z) LocalZ { get; init; }
            /// Asse locale X del cap (mondo, unitario).
            public (double X, double Y, double Z) LocalX { get; init; }
            /// Punto dell'asse di rivoluzione nel sistema locale (l'origine).
            public (double X, double Y) AxisPointLocal { get; init; }
            /// Direzione asse di rivoluzione nel sistema locale (X, Y, Z; unitario).
            public (double X, double Y, double Z) AxisDirLocal { get; init; }
            /// Angolo di rivoluzione (rad).
            public double Angle { get; init; }
        }

        /// <summary>Estrae un solido di rivoluzione: esattamente 2 facce planari
        ///   con normali non parallele, stesso numero di vertici e area uguale
        ///   (entro l'1%), più almeno una faccia non planare. Ritorna null se la
        ///   topologia non è riconducibile a rivoluzione o la verifica volumetrica
        ///   fallisce.</summary>
        public static RevolvedProfileData ExtractRevolved(Transaction tr, ObjectId solidId)
        {
            // Unlike Extract, a wrong object type gives null here instead of an exception.
            var solid = tr.GetObject(solidId, OpenMode.ForRead) as Solid3d;
            if (solid == null) return null;
            try
            {
                var flatFaces = new List<(List<Point3d> Pts, Vector3d Normal, Point3d Centroid)>();
                int totalFaces = 0;
                // Enumerazione Complexes → Shells → Faces.
                using (var brep = new Brep(solid))
                {
                    foreach (Complex cx in brep.Complexes)
                    {
                        foreach (Shell sh in cx.Shells)
                        {
                            foreach (Face fc in sh.Faces)
                            {
                                totalFaces++;
                                var pinfo = TryGetPlanarFace(fc);
                                if (pinfo != null) flatFaces.Add(pinfo.Value);
                            }
                        }
                    }
                }
                // Almeno UNA faccia deve essere curva (non-planare) → solido è rivoluzione
                if (flatFaces.Count >= totalFaces) return null;
                // Cap: esattamente 2 facce planari.
                if (flatFaces.Count != 2) return null;
                var fa = flatFaces[0]; var pA = fa.Pts; var nA = fa.Normal; var oA = fa.Centroid;
                var fb = flatFaces[1]; var pB = fb.Pts; var nB = fb.Normal; var oB = fb.Centroid;
                // Normali parallele: i piani non si intersecano in un asse
                if (nA.CrossProduct(nB).Length < 1e-6) return null;
                // Verifica area simile (tolleranza 1%)
                if (pA.Count != pB.Count) return null;
                double areaA = PlanarFaceArea(pA, nA);
                double areaB = PlanarFaceArea(pB, nB);
                // Area difference is relative to cap A: areas 10 and 10.09 pass, 10 and 10.2 fail.
                if (areaA < 1e-12 || Math.Abs(areaA - areaB) / areaA > 0.01) return null;
                return TryBuildRevolution(solid, pA, nA, oA, nB, oB);
            }
            catch { }
            return null;
        }

        /// <summary>Da due piani non paralleli costruisce un asse di rivoluzione e conferma
        ///   la coerenza volumetrica. Ritorna RevolvedProfileData se il solido è
        ///   effettivamente di rivoluzione, null altrimenti.</summary>
        private static RevolvedProfileData TryBuildRevolution(
            Solid3d solid,
            List<Point3d> capPts, Vector3d nA, Point3d oA,
            Vector3d nB, Point3d oB)
        {
            // Asse di rivoluzione come intersezione dei due piani
            var lineDir = nA.CrossProduct(nB);
            if (lineDir.Length < 1e-9) return null;
            lineDir = lineDir.GetNormal();
            // Punto comune ai due piani: oA + t·nA + u·nB
            double dot11 = nA.DotProduct(nA);
            double dot12 = nA.DotProduct(nB);
            double dot12b = dot12;
            double dot22 = nB.DotProduct(nB);
            double rhs1 = 0.0;
            double rhs2 = nB.DotProduct(oB - oA);
            double det = dot11 * dot22 - dot12 * dot12b;
            // A near-zero determinant means the normals are nearly parallel, so the system has no
            // stable solution.
            if (Math.Abs(det) < 1e-12) return null;
            double t = (rhs1 * dot22 - rhs2 * dot12) / det;
            double u = (dot11 * rhs2 - dot12b * rhs1) / det;
            var axisPoint = oA + nA * t + nB * u;
            // L'angolo: cosα = (nA_perp · nB_perp) dove nA_perp = nA×lineDir (perpendicolare all'asse in piano A)
            var nAperp = nA.CrossProduct(lineDir).GetNormal();
            var nBperp = nB.CrossProduct(lineDir).GetNormal();
            double cosA = nAperp.DotProduct(nBperp);
            // The clamp keeps rounding errors just beyond ±1 from making Acos return NaN.
            double angle = Math.Acos(Math.Max(-1.0, Math.Min(1.0, cosA)));
            // Angolo quasi nullo o quasi piatto: si passa al supplementare;
            // se resta nullo non c'è rivoluzione.
            if (angle < 1e-4 || angle > Math.PI - 1e-4)
            {
                angle = Math.PI - angle;
                if (angle < 1e-4) return null;
            }
            // Sistema locale del cap 1: normale del cap → LocalZ;
            // asse × normale → LocalX.
            var localZ = nA.GetNormal();
            var lineOrigin = axisPoint;
            // ax is perpendicular to the axis and lies in the cap plane, so a point's U coordinate
            // is its distance from the axis. ay runs along the axis.
            var ax = lineDir.CrossProduct(localZ);
            if (ax.Length < 1e-9) return null;
            ax = ax.GetNormal();
            var ay = localZ.CrossProduct(ax);
            var pUV = new List<(double X, double Y)>();
            foreach (var p in capPts)
            {
                var d = p - lineOrigin;
                pUV.Add((d.DotProduct(ax), d.DotProduct(ay)));
            }
            if (pUV.Count < 3) return null;
            // The outline is made counter-clockwise so Polygon has a fixed winding regardless of
            // loop order.
            if (IsClockwise2D(pUV)) pUV.Reverse();
            // Verifica volumetrica del revolve: A_cap * R_eff * angolo
            // dove R_eff = distanza del baricentro del cap dall'asse
            double A = PolygonArea(pUV);
            if (A < 1e-12) return null;
            double cU = 0, cV = 0, Acent = 0;
            for (int i = 0; i < pUV.Count; ++i)
            {
                var (ui, vi) = pUV[i];
                var (uj, vj) = pUV[(i + 1) % pUV.Count];
                double cross = ui * vj - uj * vi;
                Acent += cross;
                // These are the standard shoelace centroid sums; each coordinate is divided by 3 ×
                // the signed double area below.
                cU += (ui + uj) * cross;
                cV += (vi + vj) * cross;
            }
            if (Math.Abs(Acent) < 1e-12) return null;
            cU /= (3.0 * Acent); cV /= (3.0 * Acent);
            // Only U is used because V runs along the axis and does not change the radius.
            double R_eff = Math.Abs(cU); // distanza del baricentro dall'asse
            // A centroid on the axis would sweep zero volume, so it cannot confirm a revolution.
            if (R_eff < 1e-9) return null;
            double vol = solid.MassProperties.Volume;
            if (vol < 1e-12) return null;
            // With a 3% tolerance, a computed 3.14 matches real volumes from about 3.05 to 3.24.
            // If it fails, the sweeps 2π − angle, π − angle and π + angle are tried before giving up.
            // Dopo l'angolo misurato: il complementare 2π - angle (rotazione nel senso opposto)
            // e gli angoli π - angle e π + angle (normali dei cap uscenti).
            double[] candidates = { angle, 2 * Math.PI - angle, Math.PI - angle, Math.PI + angle };
            int fit = Array.FindIndex(candidates, a => !(Math.Abs(A * a * R_eff - vol) / vol > 0.03));
            if (fit < 0) return null;
            angle = candidates[fit];
            // Direzione dell'asse di rivoluzione nel sistema locale del cap.
            var axisDir = (lineDir.DotProduct(ax), lineDir.DotProduct(ay), lineDir.DotProduct(localZ));
            double s = UnitScale;
            return new RevolvedProfileData
            {
                Polygon = pUV.Select(p => (p.X * s, p.Y * s)).ToList(),
                Origin = (lineOrigin.X * s, lineOrigin.Y * s, lineOrigin.Z * s),
                LocalZ = (localZ.X, localZ.Y, localZ.Z),
                LocalX = (ax.X, ax.Y, ax.Z),
                AxisPointLocal = (0.0, 0.0),
                AxisDirLocal = axisDir,
                Angle = angle,
            };
        }

        /// <summary>Area assoluta di un poligono 3D planare ordinato CCW o CW.</summary>
        private static double PlanarFaceArea(List<Point3d> pts, Vector3d normal)
        {
            if (pts.Count < 3) return 0.0;
            var n = normal.GetNormal();
            // Costruisci un sistema locale 2D ortogonale al piano
            var refVec = Math.Abs(n.Z) < 0.9 ? Vector3d.ZAxis : Vector3d.XAxis;
            var ax = n.CrossProduct(refVec).GetNormal();
            var ay = n.CrossProduct(ax);
            var c = pts[0];
            double area = 0.0;
            for (int i = 0; i < pts.Count; ++i)
            {
                var p0 = pts[i] - c;
                var p1 = pts[(i + 1) % pts.Count] - c;
                double x0 = p0.DotProduct(ax), y0 = p0.DotProduct(ay);
                double x1 = p1.DotProduct(ax), y1 = p1.DotProduct(ay);
                area += x0 * y1 - x1 * y0;
            }
            // The absolute value makes the result independent of winding.
            return Math.Abs(area) / 2.0;
        }

        /// <summary>Verifica se la faccia ha un solo loop, esterno, con vertici
        ///   complanari. Ritorna i vertici del loop, la normale (Newell) e il
        ///   primo vertice come punto di riferimento.</summary>
        private static (List<Point3d> Pts, Vector3d Normal, Point3d Centroid)?
            TryGetPlanarFace(object faceObj)
        {
            try
            {
                dynamic dynFace = faceObj;
                int loopCount = 0;
                dynamic outerLoopObj = null;
                foreach (dynamic loopObj in (System.Collections.IEnumerable)dynFace.Loops)
                {
                    loopCount++;
                    // Loops are read dynamically. Any failure falls to the catch and the face
                    // counts as not planar.
                    if (!(loopObj.LoopType == LoopType.LoopExterior)) continue;
                    if (outerLoopObj == null) outerLoopObj = loopObj;
                }
                // Più di un loop o nessun loop esterno: non è una faccia planare semplice
                if (loopCount > 1) return null;
                if (outerLoopObj == null) return null;
                List<Point3d> pts = CollectLoopPoints(outerLoopObj);
                if (pts == null || pts.Count < 3) return null;
                // Newell: normale del loop
                double nX = 0, nY = 0, nZ = 0;
                int n = pts.Count;
                for (int i = 0; i < n; ++i)
                {
                    var curr = pts[i]; var next = pts[(i + 1) % n];
                    // Newell's sums give a normal that stays stable for non-convex or slightly
                    // non-planar loops; its length is twice the projected area.
                    nX += (curr.Y - next.Y) * (curr.Z + next.Z);
                    nY += (curr.Z - next.Z) * (curr.X + next.X);
                    nZ += (curr.X - next.X) * (curr.Y + next.Y);
                }
                var normal = new Vector3d(nX, nY, nZ);
                if (normal.Length < 1e-12) return null;
                normal = normal.GetNormal();
                var ref0 = pts[0];
                foreach (var p in pts)
                    if (Math.Abs(normal.DotProduct(p - ref0)) > 1e-4) return null;
                // The third value is the first vertex, not a true centroid; it only serves as a
                // point on the plane.
                return (pts, normal, ref0);
            }
            catch { }
            return null;
        }

        // ─────────────────────────────────────────────────────────────────────
        // Helper generici per asse
        // ─────────────────────────────────────────────────────────────────────

        /// <summary>Coordinata di <paramref name="p"/> sull'asse dato.</summary>
        private static double AxisCoord(Point3d p, ExtrusionAxis axis) =>
            axis switch
            {
                ExtrusionAxis.Z => p.Z,
                ExtrusionAxis.X => p.X,
                _ => p.Y
            };

        /// <summary>Proiezione (u,v) sul piano perpendicolare all'asse.
        ///   Ordinamento: per Z = (X,Y); per X = (Y,Z); per Y = (Z,X).</summary>
        private static (double U, double V) ProjectUV(Point3d p, ExtrusionAxis axis) =>
            axis switch
            {
                ExtrusionAxis.Z => (p.X, p.Y),
                ExtrusionAxis.X => (p.Y, p.Z),
                _ => (p.Z, p.X)
            };

        /// <summary>Vero se la faccia ha più di un loop.</summary>
        private static bool FaceHasInnerLoops(dynamic faceObj)
        {
            try
            {
                int loopCount = 0;
                // If the loops cannot be enumerated, the face is reported as single-loop and does
                // not exclude the prism.
                foreach (var loopObj in (System.Collections.IEnumerable)faceObj.Loops)
                    loopCount++;
                return loopCount > 1;
            }
            catch { return false; }
        }

        /// <summary>Prova a estrarre la faccia-cap del prisma lungo l'asse dato.
        ///   Il loop esterno è il primo con LoopType esterno; gli altri loop non
        ///   esterni sono fori. Restituisce il poligono del loop esterno se tutti
        ///   i suoi vertici giacciono sulla coordinata minima dell'asse.</summary>
        private static (List<(double U, double V)> Outer,
                        List<List<(double, double)>> Inners)
            TryExtractCapFace(dynamic faceObj, ExtrusionAxis axis, double minCoord)
        {
            try
            {
                dynamic outerLoopObj = null;
                var innerLoopObjs = new List<dynamic>();
                foreach (dynamic loopObj in (System.Collections.IEnumerable)faceObj.Loops)
                {
                    // Only the first exterior loop is the outline. Every non-exterior loop is
                    // collected as a hole.
                    if (loopObj.LoopType == LoopType.LoopExterior)
                    {
                        if (outerLoopObj == null)
                            outerLoopObj = loopObj;
                    }
                    else
                    {
                        innerLoopObjs.Add(loopObj);
                    }
                }

                if (outerLoopObj == null) return (null, null);

                List<Point3d> outerPts = CollectLoopPoints(outerLoopObj);
                if (outerPts == null || outerPts.Count < 3)
                    return (null, null);

                // Every outline vertex must sit within Z_TOL of the solid's minimum on this axis,
                // so only the bottom cap qualifies, never the top.
                if (!outerPts.All(p => Math.Abs(AxisCoord(p, axis) - minCoord) <= Z_TOL))
                    return (null, null);

                var outer = outerPts.Select(p => ProjectUV(p, axis)).ToList();

                var inners = new List<List<(double, double)>>();
                foreach (var il in innerLoopObjs)
                {
                    List<Point3d> iPts = CollectLoopPoints(il);
                    // Holes with fewer than 3 points are dropped silently rather than failing the
                    // whole face.
                    if (iPts != null && iPts.Count >= 3)
                        inners.Add(iPts.Select(p => ProjectUV(p, axis)).ToList());
                }
                return (outer, inners);
            }
            catch { return (null, null); }
        }

        // Vero se tutti i vertici del primo loop esterno della faccia hanno la
        // stessa coordinata sull'asse dato.
        private static bool IsCapAlignedFace(dynamic faceObj, ExtrusionAxis axis)
        {
            try
            {
                dynamic firstLoopObj = null;
                foreach (dynamic loopObj in (System.Collections.IEnumerable)faceObj.Loops)
                {
                    if (loopObj.LoopType == LoopType.LoopExterior)
                    {
                        firstLoopObj = loopObj;
                        break;
                    }
                }
                if (firstLoopObj == null) return false;
                List<Point3d> pts = CollectLoopPoints(firstLoopObj);
                if (pts == null || pts.Count < 3) return false;
                double c0 = AxisCoord(pts[0], axis);
                return pts.All(p => Math.Abs(AxisCoord(p, axis) - c0) <= Z_TOL);
            }
            catch { return false; }
        }

        /// <summary>Estrae i vertici di un loop con tessellazione degli archi.
        ///   Ogni edge è percorsa partendo dal vertice che coincide con la fine
        ///   della precedente; il verso della prima edge è scelto in modo che
        ///   la sua fine tocchi la seconda.</summary>
        private static List<Point3d> CollectLoopPoints(dynamic outerLoopObj)
        {
            var edges = new List<(Point3d Start, Point3d End, Curve3d Curve)>();
            foreach (dynamic e in (System.Collections.IEnumerable)outerLoopObj.Edges)
            {
                Curve3d curve3d = e.Curve as Curve3d;
                // The wrapped native curve is used so the CircularArc3d and EllipticalArc3d tests
                // in the tessellation see the real type.
                if (curve3d is Autodesk.AutoCAD.Geometry.ExternalCurve3d extCurve
                    && extCurve.NativeCurve != null)
                    curve3d = extCurve.NativeCurve;
                edges.Add((
                    Start: (Point3d)e.Vertex1.Point,
                    End:   (Point3d)e.Vertex2.Point,
                    Curve: curve3d
                ));
            }

            if (edges.Count == 0) return null;

            var pts = new List<Point3d>();

            // Loop con una sola edge: cerchio o ellisse chiusi vengono
            // tassellati interi; altrimenti si restituiscono i due estremi.
            if (edges.Count == 1)
            {
                var only = edges[0];
                // A closed single edge, with start equal to end, is a whole circle or ellipse. Any
                // other single edge gives two points and is then rejected by the count check
                // below.
                bool isClosed = only.Start.DistanceTo(only.End) < 1e-9;
                if (only.Curve is Autodesk.AutoCAD.Geometry.CircularArc3d ca
                    && isClosed)
                    return TessellateFullCircle(ca);
                if (only.Curve is Autodesk.AutoCAD.Geometry.EllipticalArc3d ea
                    && isClosed)
                    return TessellateFullEllipse(ea);
                pts.Add(only.Start);
                pts.Add(only.End);
                return pts;
            }

            // Needs at least two edges, which holds here because the single-edge case returned
            // above.
            bool forward = DetermineFirstOrientation(edges);
            var e0 = edges[0];
            var tgtE0 = forward ? e0.End : e0.Start;
            var fromE0 = forward ? (e0.Start) : (e0.End);
            var tmpList = TessellateEdge(e0.Curve, fromE0, tgtE0, forward);
            // The last point of each edge is dropped because the next edge starts there. Without
            // this, every joint would appear twice.
            if (tmpList.Count > 1)
                pts.AddRange(tmpList.Take(tmpList.Count - 1));
            else
                pts.Add(forward ? e0.Start : e0.End);

            var prevTarget = tgtE0;

            for (int i = 1; i < edges.Count; ++i)
            {
                var ei = edges[i];
                // The next edge is walked from whichever end touches the previous target. If
                // neither end matches, it is walked from End.
                bool startD = ei.Start.DistanceTo(prevTarget) < 1e-9;
                var from = startD ? ei.Start : ei.End;
                var to   = startD ? ei.End   : ei.Start;
                var tmp = TessellateEdge(ei.Curve, from, to, startD);
                if (tmp.Count > 1)
                    pts.AddRange(tmp.Take(tmp.Count - 1));
                else
                    pts.Add(from);
                prevTarget = to;
            }

            // rimuovi chiusura duplicata (= primo punto)
            if (pts.Count > 1)
                if (pts[0].DistanceTo(pts[pts.Count - 1]) < 1e-9)
                    pts.RemoveAt(pts.Count - 1);

            // Un loop con meno di 3 vertici non è valido.
            if (pts.Count < 3) return null;
            return pts;
        }

        /// <summary>Tessellazione di un'edge: linea = estremi; arco circolare o
        ///   ellittico = punti lungo la curva, estremo finale incluso.</summary>
        private static List<Point3d> TessellateEdge(Curve3d curve, Point3d start,
                                                     Point3d end, bool forward)
        {
            var list = new List<Point3d>();
            if (curve is Autodesk.AutoCAD.Geometry.LinearEntity3d)
            { list.Add(start); list.Add(end); return list; }

            if (curve is Autodesk.AutoCAD.Geometry.CircularArc3d arc)
                return TessellateArc(arc, start, end, forward);

            if (curve is Autodesk.AutoCAD.Geometry.EllipticalArc3d ell)
                return TessellateEllipticArc(ell, start, end, forward);

            list.Add(start); list.Add(end);
            return list;
        }

        /// <summary>Tessellazione di un arco circolare. Caso chiuso (start==end):
        ///   intero intervallo della curva, sweep=2π se degenere.
        ///   N = max(MIN, ⌈|sweep|/ARC_ANGLE⌉) segmenti, nel verso richiesto.</summary>
        private static List<Point3d> TessellateArc(Autodesk.AutoCAD.Geometry.CircularArc3d arc,
                                                   Point3d start, Point3d end, bool forward)
        {
            var list = new List<Point3d>();
            try
            {
                bool isClosed = start.DistanceTo(end) < 1e-9;
                double a0, a1, sweep;
                if (isClosed)
                {
                    var ivl = arc.GetInterval();
                    a0 = ivl.LowerBound; a1 = ivl.UpperBound;
                    sweep = a1 - a0;
                    if (Math.Abs(sweep) < 1e-10) sweep = 2 * Math.PI;
                }
                else
                {
                    a0 = arc.GetParameterOf(start);
                    a1 = arc.GetParameterOf(end);
                    // Parameters wrap at 2π. Forward from a0 = 5.5 to a1 = 0.5 gives 0.5 − 5.5 +
                    // 2π ≈ 1.28 instead of a negative sweep.
                    sweep = forward
                        ? (a1 >= a0 ? a1 - a0 : a1 - a0 + 2 * Math.PI)
                        : (a0 >= a1 ? a0 - a1 : a0 - a1 + 2 * Math.PI);
                }

                // Example: a quarter circle gives ceil(1.5708 / 0.05236) = 30 segments and 31
                // points including both ends.
                int divs = Math.Max(ARC_MIN_SEGS, (int)Math.Ceiling(Math.Abs(sweep) / ARC_ANGLE));

                for (int j = 0; j <= divs; j++)
                {
                    double t = isClosed ? (a0 + sweep * j / divs)
                                        : (a0 + (forward ? 1 : -1) * sweep * j / divs);
                    try { list.Add(arc.EvaluatePoint(t)); }
                    catch { /* arc degenere, scarta */ }
                }
                if (isClosed && list.Count > 1)
                    if (list[0].DistanceTo(list[list.Count - 1]) < 1e-9)
                        list.RemoveAt(list.Count - 1);
            }
            catch { list.Clear(); list.Add(start); list.Add(end); }

            // If every evaluation failed, the two endpoints are returned so the edge still
            // contributes a chord.
            return list.Count > 0 ? list : new List<Point3d> { start, end };
        }

        // Tessellazione di un arco ellittico fra i parametri degli estremi.
        private static List<Point3d> TessellateEllipticArc(Autodesk.AutoCAD.Geometry.EllipticalArc3d ell,
                                                            Point3d start, Point3d end, bool forward)
        {
            var list = new List<Point3d>();
            try
            {
                bool isClosed = start.DistanceTo(end) < 1e-9;
                double a0, a1;
                if (isClosed)
                {
                    var ivl = ell.GetInterval();
                    a0 = ivl.LowerBound; a1 = ivl.UpperBound;
                }
                else
                {
                    a0 = ell.GetParameterOf(start);
                    a1 = ell.GetParameterOf(end);
                }
                double sweep = isClosed ? a1 - a0
                    : forward ? (a1 >= a0 ? a1 - a0 : a1 - a0 + 2 * Math.PI)
                              : -(a0 >= a1 ? a0 - a1 : a0 - a1 + 2 * Math.PI);
                // A zero parameter span is read as a full turn.
                if (Math.Abs(sweep) < 1e-10) sweep = 2 * Math.PI;
                int divs = Math.Max(ARC_MIN_SEGS, (int)Math.Ceiling(Math.Abs(sweep) / ARC_ANGLE));
                for (int j = 0; j <= divs; j++)
                {
                    double t = a0 + sweep * j / divs;
                    try { list.Add(ell.EvaluatePoint(t)); }
                    catch { }
                }
                if (isClosed && list.Count > 1)
                    if (list[0].DistanceTo(list[list.Count - 1]) < 1e-9)
                        list.RemoveAt(list.Count - 1);
            }
            catch { list.Clear(); list.Add(start); list.Add(end); }
            return list.Count > 0 ? list : new List<Point3d> { start, end };
        }

        // Cerchio intero: punti sull'intero intervallo, senza ripetere il primo.
        private static List<Point3d> TessellateFullCircle(Autodesk.AutoCAD.Geometry.CircularArc3d arc)
        {
            var ivl = arc.GetInterval();
            int divs = Math.Max(ARC_MIN_SEGS, (int)Math.Ceiling(
                (ivl.UpperBound - ivl.LowerBound) / ARC_ANGLE));
            var list = new List<Point3d>(divs);
            double a0 = ivl.LowerBound;
            double a1 = ivl.UpperBound - ivl.LowerBound;
            // Uses j < divs so the end parameter, equal to the start point, is never emitted.
            for (int j = 0; j < divs; j++)
            {
                try { list.Add(arc.EvaluatePoint(a0 + a1 * j / divs)); } catch { }
            }
            return list;
        }

        // Analogo per ellisse chiusa.
        private static List<Point3d> TessellateFullEllipse(Autodesk.AutoCAD.Geometry.EllipticalArc3d ell)
        {
            var ivl = ell.GetInterval();
            int divs = Math.Max(ARC_MIN_SEGS, (int)Math.Ceiling(
                (ivl.UpperBound - ivl.LowerBound) / ARC_ANGLE));
            var list = new List<Point3d>(divs);
            double a0 = ivl.LowerBound;
            double a1 = ivl.UpperBound - ivl.LowerBound;
            for (int j = 0; j < divs; j++)
            {
                try { list.Add(ell.EvaluatePoint(a0 + a1 * j / divs)); } catch { }
            }
            return list;
        }

        /// <summary>Determina se la prima edge va percorsa forward (Vertex1→Vertex2):
        ///   vero se la sua fine tocca uno degli estremi della seconda edge.</summary>
        private static bool DetermineFirstOrientation(
            List<(Point3d Start, Point3d End, Curve3d Curve)> edges)
        {
            // True when edge 0's Vertex2 touches either end of edge 1. Otherwise edge 0 is walked
            // from Vertex2 to Vertex1.
            var emitted = edges[0].End;
            var nxt = edges[1];
            return (emitted.DistanceTo(nxt.Start) < 1e-9 ||
                    emitted.DistanceTo(nxt.End  ) < 1e-9);
        }

        // ─────────────────────────────────────────────────────────────────────
        // Helper geometrici
        // ─────────────────────────────────────────────────────────────────────

        private static double PolygonArea(List<(double X, double Y)> pts)
        {
            double sum = 0;
            int n = pts.Count;
            for (int i = 0; i < n; ++i)
            {
                var (xa, ya) = pts[i];
                var (xb, yb) = pts[(i + 1) % n];
                sum += xa * yb - xb * ya;
            }
            // Unsigned, so callers need IsClockwise2D for orientation.
            return Math.Abs(sum) / 2.0;
        }

        private static bool IsClockwise2D(List<(double X, double Y)> pts)
        {
            double sum = 0;
            int n = pts.Count;
            for (int i = 0; i < n; ++i)
            {
                var (xa, ya) = pts[i];
                var (xb, yb) = pts[(i + 1) % n];
                sum += xa * yb - xb * ya;
            }
            // The shoelace sum is negative for clockwise order in a y-up plane:
            // (0,0),(0,1),(1,1),(1,0) gives −2.
            return sum < 0;
        }
    }
}
