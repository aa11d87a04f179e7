using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using EvroTec.Core.BIM.Geometry;

namespace EvroTec.Core.BIM.Geometry
{
    /// <summary>
    /// Utilità geometriche per il posizionamento dei riquadri delle aperture.
    /// Il riquadro è allineato alla direzione della parete nel punto indicato,
    /// con profondità lungo la normale della parete.
    /// Centrato su centerParam.
    /// </summary>
    public static class WindowGeomUtils
    {
        /// <summary>
        /// Calcola i 4 vertici del riquadro (rettangolo) centrato su centerParam.
        /// larghezza: quota della finestra lungo la parete.
        /// distL: offset della faccia sinistra dall'asse.
        /// distR: offset della faccia destra dall'asse.
        /// </summary>
        public static Point3d[] ComputeRectangle(
            Curve wallAxis, double centerParam, double width,
            double distL, double distR)
        {
            Point3d axisStart;
            double hw = width / 2;

            Vector3d wallTangent;
            if (wallAxis is Line wallLine)
            {
                wallTangent = (wallLine.EndPoint - wallLine.StartPoint).GetNormal();
                // For a Line, centerParam is treated as a distance from the start point, not as
                // the curve parameter.
                axisStart   = wallLine.StartPoint + wallTangent * centerParam;
            }
            else
            {
                // For non-line curves, centerParam is a curve parameter and is clamped to the
                // curve's range, because GetPointAtParameter rejects values outside it.
                double safeParam = Math.Max(wallAxis.StartParam,
                                    Math.Min(wallAxis.EndParam, centerParam));
                axisStart           = wallAxis.GetPointAtParameter(safeParam);
                Vector3d deriv      = wallAxis.GetFirstDerivative(safeParam);
                // A near-zero derivative has no direction, so the X axis is used as the tangent.
                wallTangent = deriv.Length > 0.001 ? deriv.GetNormal() : Vector3d.XAxis;
            }
            Vector3d wallNormal = new Vector3d(-wallTangent.Y, wallTangent.X, 0);

            double localDl = distL;
            double localDr = distR;

            // Keep the visual rectangle aligned with the placed X side.
            if (wallAxis is not Line)
            {
                // On curved axes, the offsets are negated so the rectangle lies on the same side
                // as the placed face.
                localDl = -distL;
                localDr = -distR;
            }

            return new Point3d[]
            {
                axisStart - wallTangent * hw + wallNormal * localDl,
                axisStart + wallTangent * hw + wallNormal * localDl,
                axisStart + wallTangent * hw + wallNormal * localDr,
                axisStart - wallTangent * hw + wallNormal * localDr
            };
        }

        /// <summary>Aggiorna i vertici di una Polyline chiusa.</summary>
        public static void UpdatePolyline(Polyline pl, Point3d[] pts)
        {
            // Any array that is not exactly four points is ignored, and the polyline is left
            // unchanged.
            if (pts.Length != 4) return;
            for (int i = 0; i < 4; i++)
                pl.SetPointAt(i, new Point2d(pts[i].X, pts[i].Y));
        }

        /// <summary>Crea una Polyline chiusa da 4 punti.</summary>
        public static Polyline CreateRectPolyline(Point3d[] pts)
        {
            var pl = new Polyline(4);
            for (int i = 0; i < 4; i++)
                pl.AddVertexAt(i, new Point2d(pts[i].X, pts[i].Y), 0, 0, 0);
            pl.Closed = true;
            return pl;
        }

        /// <summary>Baricentro di una Polyline (media dei vertici).</summary>
        public static Point3d GetPolylineCenter(Polyline pl)
        {
            double cx = 0, cy = 0;
            int n = pl.NumberOfVertices;
            for (int i = 0; i < n; i++)
            {
                Point3d p = pl.GetPoint3dAt(i);
                cx += p.X; cy += p.Y;
            }
            // An empty polyline gives n = 0, and the division yields NaN coordinates.
            return new Point3d(cx / n, cy / n, 0);
        }

        public static double PointToCenterParam(Curve wallAxis, Point3d point)
        {
            Point3d closest = wallAxis.GetClosestPointTo(point, true);
            return BimGeomUtils.GetParamVirtual(wallAxis, closest);
        }

        public static double ClampCenterParam(double centerParam, double halfWidth,
                                               double wallLength)
        {
            // For example, with halfWidth 0.5, wallLength 3 and centerParam 2.8, the result is
            // 2.5. If the wall is shorter than the width, Min is applied first, so the result is
            // halfWidth.
            return Math.Max(halfWidth, Math.Min(wallLength - halfWidth, centerParam));
        }

        public static double ClampCenterParam(Curve wallAxis, double centerParam, double halfWidth)
        {
            double minParam, maxParam;

            if (wallAxis is Line wallLine)
            {
                // Usa le posizioni geometriche effettive
                double len = wallLine.StartPoint.DistanceTo(wallLine.EndPoint);
                // Line walls clamp in distance units, matching the distance-based centerParam used
                // by ComputeRectangle.
                return Math.Max(halfWidth, Math.Min(len - halfWidth, centerParam));
            }
            else
            {
                // Conversione lineare distanza → delta parametro
                // Assunzione: la velocità della curva è continua e limitata
                try
                {
                    double speedStart = wallAxis.GetFirstDerivative(wallAxis.StartParam).Length;
                    double speedEnd   = wallAxis.GetFirstDerivative(wallAxis.EndParam).Length;
                    if (speedStart < 1e-6) speedStart = 1.0;
                    if (speedEnd < 1e-6)   speedEnd   = 1.0;

                    // halfWidth is converted into a parameter span using the speed at each end.
                    // For example, speed 2 and halfWidth 0.6 give a delta of 0.3 in parameter.
                    double deltaStart = halfWidth / speedStart;
                    double deltaEnd   = halfWidth / speedEnd;

                    minParam = wallAxis.StartParam + deltaStart;
                    maxParam = wallAxis.EndParam   - deltaEnd;
                }
                catch
                {
                    return centerParam;
                }

                // When the opening is wider than the curve, it is centred at the mid parameter.
                if (minParam >= maxParam) return (wallAxis.StartParam + wallAxis.EndParam) / 2;
                return Math.Max(minParam, Math.Min(maxParam, centerParam));
            }
        }

        // ── SWEEP (curva su parete curva) ────────────────────────────────────

        /// <summary>
        /// Calcola un riquadro curvo (settore annulare) centrato sull'angolo centerParam.
        /// Usa polilinea con segmenti arco-bulge (4 vertici, 2 bulge non-zero).
        /// width = lunghezza del settore misurata lungo l'arco dell'asse.
        /// </summary>
        public static Polyline ComputeCurvedRectangle(Arc arcAxis, double centerParam,
                                                       double width, double distL,
                                                       double distR)
        {
            double halfAngle = width / 2.0;
            // The arc length is turned into an angle: width 2 on radius 4 gives a halfSpan of 0.25
            // rad. A radius near zero gives no span.
            double halfSpan = arcAxis.Radius > 1e-6 ? halfAngle / arcAxis.Radius : 0.0;

            double totalSweep = arcAxis.EndAngle - arcAxis.StartAngle;
            // This normalises an arc that crosses the 0 angle into a positive sweep.
            if (totalSweep < 0) totalSweep += 2 * Math.PI;

            double rawStart = centerParam - halfSpan;
            double rawEnd = centerParam + halfSpan;
            double angStart = ClampAngleToSweep(arcAxis.StartAngle, totalSweep, rawStart);
            double angEnd = ClampAngleToSweep(arcAxis.StartAngle, totalSweep, rawEnd);

            // Clamping can return angles above 2π relative to each other, so the end is unwrapped
            // past the start to keep the sweep positive.
            if (angEnd < angStart) angEnd += 2 * Math.PI;
            double sweep = Math.Max(0, angEnd - angStart);

            double rInner = arcAxis.Radius + distL;
            double rOuter = arcAxis.Radius + distR;
            Point3d center = arcAxis.Center;

            double cosS = Math.Cos(angStart), sinS = Math.Sin(angStart);
            double cosE = Math.Cos(angEnd), sinE = Math.Sin(angEnd);

            var vSI = new Point2d(center.X + rInner * cosS, center.Y + rInner * sinS);
            var vEI = new Point2d(center.X + rInner * cosE, center.Y + rInner * sinE);
            var vEO = new Point2d(center.X + rOuter * cosE, center.Y + rOuter * sinE);
            var vSO = new Point2d(center.X + rOuter * cosS, center.Y + rOuter * sinS);

            // A bulge is tan of a quarter of the included angle. The outer segment runs from end
            // to start, so it uses the negated bulge.
            double bulgeInner = sweep > 1e-6 ? Math.Tan(sweep / 4.0) : 0.0;

            var pl = new Polyline(4);
            pl.AddVertexAt(0, vSI, bulgeInner, 0, 0);
            pl.AddVertexAt(1, vEI, 0.0, 0, 0);
            pl.AddVertexAt(2, vEO, -bulgeInner, 0, 0);
            pl.AddVertexAt(3, vSO, 0.0, 0, 0);
            pl.Closed = true;
            return pl;
        }

        private static double ClampAngleToSweep(double startAngle, double totalSweep,
                                                double angle)
        {
            double delta = angle - startAngle;
            // Only one 2π wrap is applied, so the input angle is assumed to be within one turn
            // below startAngle.
            if (delta < 0) delta += 2 * Math.PI;
            // An angle outside the sweep snaps to whichever arc end is nearer.
            if (delta > totalSweep)
                delta = (delta - totalSweep) < (2 * Math.PI - delta) ? totalSweep : 0;
            delta = Math.Max(0, Math.Min(delta, totalSweep));
            return startAngle + delta;
        }
    }
}
