using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace EvroTec.Core.BIM.Snap
{
    /// <summary>
    /// Motore di snap BIM (L e T) per il disegno interattivo della muratura.
    /// </summary>
    /// <remarks>
    /// Lo snap L appare intorno ad ogni estremo della curva asse
    /// tramite StartPoint/EndPoint — zero problemi con cursore da lontano.
    /// Il T fallback geometrico (GetClosestPointTo + IntersectAxes) è
    /// confinato esattamente a ClickSnapRadius da ogni punto o curva.
    /// BimSnapResult e BimWallProxy in BimWallSnapDescriptors.cs.
    /// </remarks>
    public static class BimSnapEngine
    {
        /// <summary>
        /// Threshold on the 2D cross product of the jig and axis directions; below it the two lines
        /// count as parallel and no T point is returned.
        /// </summary>
        private const double PARALLEL_TOLL  = 1e-10;
        /// <summary>
        /// Jig segments shorter than this in both X and Y give no usable direction, so
        /// IntersectAxes returns null for them.
        /// </summary>
        private const double DEGENERATE_TOLL = 0.001; // 1 mm

        /// <summary>
        /// Raggio bounding box iniziale (mondo). Default 0.2.
        /// Configurabile a runtime.
        /// </summary>
        public const double DEFAULT_CLICK_SNAP_RADIUS = 0.2;

        private static double _clickSnapRadius = DEFAULT_CLICK_SNAP_RADIUS;
        /// <summary>
        /// A zero or negative value is replaced by the default, so the radius is always positive
        /// and every snap test stays possible.
        /// </summary>
        public static  double ClickSnapRadius
        {
            get => _clickSnapRadius;
            set => _clickSnapRadius = value > 0 ? value : DEFAULT_CLICK_SNAP_RADIUS;
        }

        // ── Click iniziale (senza muro accompagnatore) ────────────────────

        /// <summary>
        /// Valuta snap L e T-start su tutti i muri fornendo solo il cursore.
        /// Usato nel click iniziale prima che il secondo punto sia noto.
        /// L viene valutato prima di T-start: se cursore è vicino ad un endpoint
        /// di un muro qualsiasi, L vince; altrimenti T-start cerca il muro
        /// più vicino alla sua curva (amplificazione: T disponibile subito).
        /// </summary>
        public static BimSnapResult EvaluateStartPoint(
            Point3d cursor, IReadOnlyList<BimWallProxy>? walls)
        {
            if (walls == null || walls.Count == 0) return BimSnapResult.None;

            // All distances are compared in the XY plane, so Z is dropped from the cursor and from
            // every curve point before measuring.
            cursor = Flatten(cursor);

            BimSnapResult best        = BimSnapResult.None;
            double        bestDist    = double.MaxValue;
            BimSnapResult bestTStart  = BimSnapResult.None;
            double        bestTDist   = double.MaxValue;

            foreach (var w in walls)
            {
                if (w?.Axis == null) continue;
                TrySnapL(cursor, w, ref best, ref bestDist);
                TrySnapTStart(cursor, w, ref bestTStart, ref bestTDist);
            }

            // L wins over T-start whenever any endpoint lies within the radius, even if some curve
            // is nearer than that endpoint.
            if (best.IsActive) return best;
            if (bestTStart.IsActive) return bestTStart;
            return BimSnapResult.None;
        }

        // ── Core ─────────────────────────────────────────────────────────

        /// <summary>
        /// Valuta snap L e T per il punto cursore corrente.
        /// L è valutato prima di T: se il cursore è vicino a un endpoint,
        /// il T viene ignorato (nessuna intersezione rilevante).
        /// </summary>
        public static BimSnapResult Evaluate(
            Point3d cursor,
            Point3d slaveStart,
            IReadOnlyList<BimWallProxy>? walls)
        {
            if (walls == null || walls.Count == 0) return BimSnapResult.None;

            cursor     = Flatten(cursor);
            slaveStart = Flatten(slaveStart);

            BimSnapResult best     = BimSnapResult.None;
            double        bestDist = double.MaxValue;
            BimSnapResult bestT    = BimSnapResult.None;
            double        bestTDist = double.MaxValue;

            foreach (var w in walls)
            {
                if (w?.Axis == null) continue;
                TrySnapL(cursor, w, ref best, ref bestDist);
                TrySnapT(cursor, slaveStart, w, ref bestT, ref bestTDist);
            }

            // Same priority as at the start click: any L hit makes every T candidate be discarded.
            if (best.IsActive)  return best;
            if (bestT.IsActive) return bestT;
            return BimSnapResult.None;
        }

        // ── Endpoint L ────────────────────────────────────────────────────

        /// <summary>
        /// Snap L ai due endpoint della curva asse tramite StartPoint/EndPoint.
        /// Zero dipendenza dalla posizione del cursore rispetto alla curva.
        /// </summary>
        private static void TrySnapL(
            Point3d cursor, BimWallProxy wall,
            ref BimSnapResult best, ref double bestDist)
        {
            var r = ClickSnapRadius;
            CheckEndpoint(cursor, wall.Axis.StartPoint, r, wall, ref best, ref bestDist);
            CheckEndpoint(cursor, wall.Axis.EndPoint,   r, wall, ref best, ref bestDist);
        }

        private static void CheckEndpoint(
            Point3d cursor, Point3d endpoint, double radius,
            BimWallProxy wall, ref BimSnapResult best, ref double bestDist)
        {
            endpoint = Flatten(endpoint);
            var d = cursor.DistanceTo(endpoint);
            // Strict less-than on both tests: a point exactly on the radius does not snap, and on
            // equal distances the first endpoint found is kept.
            if (d < radius && d < bestDist)
            {
                bestDist = d;
                best = new BimSnapResult(BimSnapType.EndpointL, endpoint, wall);
            }
        }

        // ── T-start fallback geometrico ────────────────────────────────────

        /// <summary>
        /// Variante senza reference point: usata solo nel click iniziale.
        /// Il T può apparire come guida prima che il secondo punto sia noto.
        /// </summary>
        private static void TrySnapTStart(
            Point3d cursor, BimWallProxy wall,
            ref BimSnapResult best, ref double bestDist)
        {
            // Proiezione sulla curva: punto asse vicino al cursore
            var candidate = Flatten(wall.Axis.GetClosestPointTo(cursor, false));
            var dirToCur  = cursor.DistanceTo(candidate);
            if (dirToCur >= ClickSnapRadius) return;

            // Senza slave start non si può calcolare l'intersezione:
            // usa candidate direttamente se entro raggio
            if (dirToCur < bestDist)
            {
                bestDist = dirToCur;
                best     = new BimSnapResult(BimSnapType.CoreTStart, candidate, wall);
            }
        }

        // ── Core T (CoreT finale durante jig) ─────────────────────────────

        /// <summary>
        /// CoreT: intersezione tra linea jig (slaveStart→cursor)
        /// e curva asse muro master. Solo se la proiezione del cursore sulla curva
        /// è entro ClickSnapRadius — amplificazione.
        /// </summary>
        private static void TrySnapT(
            Point3d cursor, Point3d slaveStart,
            BimWallProxy wall,
            ref BimSnapResult best, ref double bestDist)
        {
            // Prima: cursore vicino alla curva?
            var onCurve  = Flatten(wall.Axis.GetClosestPointTo(cursor, false));
            var distToCur = cursor.DistanceTo(onCurve);
            if (distToCur >= ClickSnapRadius) return;

            // Poi: calcola intersezione geometrica tra jig e asse
            var inter = IntersectAxes(slaveStart, cursor, wall.Axis);
            // Parallel or degenerate jig lines give no T, even when the cursor is next to the
            // axis.
            if (!inter.HasValue) return;

            // Amplificazione: intersezione vicina anche alla curva
            var distToInter = cursor.DistanceTo(inter.Value);
            // The intersection lies on the infinite jig line, so it may fall far from the cursor;
            // this second radius check discards it.
            if (distToInter >= ClickSnapRadius) return;

            if (distToInter < bestDist)
            {
                bestDist = distToInter;
                best     = new BimSnapResult(BimSnapType.CoreT, inter.Value, wall);
            }
        }

        // ── Intersezione linea-curva ───────────────────────────────────────

        /// <summary>
        /// Intersezione linea P1–P2 con curva asse master (XY only).
        /// Ritorna null se paralleli o degeneri.
        /// </summary>
        private static Point3d? IntersectAxes(Point3d p1, Point3d p2, Curve masterAxis)
        {
            double dirX = p2.X - p1.X, dirY = p2.Y - p1.Y;
            if (Math.Abs(dirX) < DEGENERATE_TOLL && Math.Abs(dirY) < DEGENERATE_TOLL)
                return null;

            Point3d startAx, endAx;

            if (masterAxis is Line lnAx)
            {
                startAx = Flatten(lnAx.StartPoint);
                endAx   = Flatten(lnAx.EndPoint);
            }
            else
            {
                // Extended curve (true) so the tangent base point can lie past the curve ends; the
                // parameter is then clamped into the real curve range.
                var pt = masterAxis.GetClosestPointTo(p2, true);
                startAx = Flatten(pt);
                double param;

                try
                {
                    param = masterAxis.GetParameterAtPoint(pt);
                    param = Math.Max(masterAxis.StartParam,
                                     Math.Min(masterAxis.EndParam, param));
                }
                catch
                {
                    // If the point cannot be turned into a parameter, the mid-parameter tangent is
                    // used instead, which is only an approximation on curved axes.
                    param = (masterAxis.StartParam + masterAxis.EndParam) / 2.0;
                }

                var tan = masterAxis.GetFirstDerivative(param).GetNormal();
                // The tangent is made flat so that the 2D line-line solve below works on the XY
                // projection of the axis.
                endAx   = startAx + new Vector3d(tan.X, tan.Y, 0);
            }

            double dx = endAx.X - startAx.X, dy = endAx.Y - startAx.Y;
            double denom = dirX * dy - dirY * dx;
            if (Math.Abs(denom) < PARALLEL_TOLL) return null;

            // Parameter along p1→p2 where the two lines meet. Example: p1 (0,0), p2 (2,0) and an
            // axis from (1,-1) to (1,1) give t = 0.5, so the point is (1,0).
            double t = ((startAx.X - p1.X) * dy - (startAx.Y - p1.Y) * dx) / denom;
            return new Point3d(p1.X + t * dirX, p1.Y + t * dirY, 0.0);
        }

        // ── Utilities ─────────────────────────────────────────────────────

        private static double GetParamOnAxis(Curve axis, Point3d pt)
        {
            if (axis is Line lnAx)
            {
                var tan = (lnAx.EndPoint - lnAx.StartPoint).GetNormal();
                return (pt - lnAx.StartPoint).DotProduct(tan);
            }
            return axis.GetParameterAtPoint(axis.GetClosestPointTo(pt, false));
        }

        private static Point3d Flatten(Point3d p) => new Point3d(p.X, p.Y, 0.0);
    }
}
