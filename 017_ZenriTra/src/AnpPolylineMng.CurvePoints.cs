/*
 * Turns AutoCAD polylines, splines and arcs into ordered point lists, and builds new lightweight
 * polylines from point lists. Bulged (arc) segments of lightweight polylines are sampled in three
 * ways: by exploding into Line and Arc entities, by rebuilding each arc from its bulge factor, or
 * by reading the geometry API's arc segments. When a shape is closed, its first point is appended
 * again so the list ends where it starts. The ObjectId-based methods fetch the object through
 * AnpPromptMng and then read its vertices, color index, length or distance along it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra
{
    partial class AnpPolylineMng
    {
        /// <summary>
        /// Explodes a lightweight, 2D or 3D polyline into its component entities, which this call
        /// does not add to the database; any other entity type yields an empty collection.
        /// </summary>
        public static DBObjectCollection GetEntitiesFromPolyline(Entity cEntity)
        {
            DBObjectCollection cObjs = new DBObjectCollection();
            Polyline cPolyline = cEntity as Polyline;
            if (cPolyline != null)
            {
                cPolyline.Explode(cObjs);
            }
            else
            {
                if (cEntity is Polyline2d)
                {
                    ((Polyline2d)cEntity).Explode(cObjs);
                }
                else
                {
                    if (cEntity is Polyline3d)
                    {
                        ((Polyline3d)cEntity).Explode(cObjs);
                    }
                }
            }
            return cObjs;
        }

        /// <summary>
        /// Explodes the polyline and collects the endpoints of each line plus samples of each arc,
        /// then orders and de-duplicates them and finally closes the list when the polyline is
        /// closed.
        /// </summary>
        public static List<Point3d> GetPoints3DFromPolylineWithArc(Polyline cPolyLine)
        {
            List<Point3d> cPoints = new List<Point3d>();
            if (cPolyLine == null) return cPoints;

            DBObjectCollection newObj = new DBObjectCollection();
            cPolyLine.Explode(newObj);
            for (int i = 0; i < newObj.Count; i++)
            {
                Entity entity = newObj[i] as Entity;
                if (entity is Line)
                {
                    Line line = (entity as Line);
                    cPoints.Add(line.StartPoint);
                    cPoints.Add(line.EndPoint);
                }
                else if (entity is Arc)
                {
                    Arc arc = entity as Arc;
                    // Integer division makes the step 10 drawing units; an arc of length 35 gives
                    // nSteps 3 and points at distances 10 and 20, plus the start, midpoint and end
                    // added below.
                    int nSteps = (int)(arc.Length / (double)10);
                    for (int j = 1; j < nSteps; j++)
                    {
                        cPoints.Add(arc.GetPointAtDist((double)(j * 10)));
                    }
                    // Start, midpoint and end are appended after the interior samples, so the list
                    // is not in path order at this point; putting it in order is left to
                    // AnpPointsMng.OrderPoints below.
                    cPoints.Add(arc.StartPoint);
                    cPoints.Add(arc.GetPointAtDist(arc.Length / 2));
                    cPoints.Add(arc.EndPoint);
                }
            }
            AnpPointsMng.OrderPoints(ref cPoints);

            // A point equal to any point already kept is dropped wherever it occurs, not only when
            // adjacent, so a path that passes through the same point twice keeps only the first
            // visit.
            List<Point3d> cUniquePoints = new List<Point3d>();
            cUniquePoints.Add(cPoints[0]);
            for (int k = 1; k < cPoints.Count; k++)
            {
                Point3d temp = cPoints[k];
                if (cUniquePoints.Contains(temp) == false) cUniquePoints.Add(temp);
            }
            cPoints = cUniquePoints;

            // The first point is re-added only after de-duplication, because the de-duplication
            // pass would otherwise remove it.
            if (cPolyLine.Closed && cPoints.Count > 0)
            {
                cPoints.Add(cPoints[0]);
            }
            return cPoints;
        }

        /// <summary>
        /// The factor is 180/π.
        /// </summary>
        private static double RadiansToDegrees(double rad)
        {
            return rad * 57.295779513082323;
        }

        /// <summary>
        /// Uses an exact comparison with zero, so even a tiny bulge on any vertex counts as an arc.
        /// </summary>
        private static bool HasBulges(Polyline polyline)
        {
            int vertices = polyline.NumberOfVertices;
            for (int i = 0; i < vertices; i++)
            {
                if (polyline.GetBulgeAt(i) != 0.0)
                    return true; // exist bulge in this vertex
            }
            return false;
        }

        /// <summary>
        /// Rebuilds the arc from chord p1-p2 and the bulge (tan of a quarter of the included
        /// angle), then samples it evenly by angle, including both endpoints. Example: bulge 1
        /// gives theta π (a semicircle), cos(π/2) = 0, so the centre is the chord midpoint.
        /// </summary>
        public static List<Point2d> SampleBulge(Point2d p1, Point2d p2, double bulge, double segmentLength)
        {
            List<Point2d> points = new List<Point2d>();

            double segmentLengthDouble = p1.GetDistanceTo(p2);
            double theta = 4.0 * Math.Atan(bulge); // ampla angle arc
            // With a chord of 10 and bulge 1 this gives radius 10 / 2 / sin(pi/2) = 5; the sign of
            // theta is ignored so the radius is always positive.
            double radius = segmentLengthDouble / 2.0 / Math.Sin(Math.Abs(theta) / 2.0);

            // Vector base de p1 a p2
            Vector2d baseVector = p2 - p1;

            // midpoint de la recta
            Point2d midPoint = p1 + baseVector * 0.5;

            // distància del centre al midpoint
            double apothem = radius * Math.Cos(theta / 2.0);

            // Vector perpendicular per trobar el centre
            Vector2d normal = new Vector2d(-baseVector.Y, baseVector.X).GetNormal();
            // Reversing the normal for a negative bulge puts the centre on the other side of the
            // chord, which keeps the sweep clockwise.
            if (bulge < 0) normal = -normal; // ajust sentit arc

            Point2d center = midPoint + (normal * apothem);

            // Angle inicial i final respecte al centre
            double startAngle = (p1 - center).Angle;
            double endAngle = (p2 - center).Angle;
            // Vector2d.Angle lies in [0, 2π), so the end angle is shifted a full turn when needed
            // to make the sweep run the way the bulge sign says. Example: positive bulge, start
            // 3π/2, end π/2 becomes 5π/2, a sweep of π.
            if (bulge < 0 && endAngle > startAngle) endAngle -= 2.0 * Math.PI;
            if (bulge > 0 && endAngle < startAngle) endAngle += 2.0 * Math.PI;

            double arcLengthDouble = Math.Abs(endAngle - startAngle) * radius;

            int steps;
            {
                // At least 2 divisions are used, so even a short arc yields 3 points. Example: arc
                // length 31.4 with segmentLength 5 gives 6 steps and 7 points.
                steps = Math.Max(2, (int)(arcLengthDouble / segmentLength));
                for (int i = 0; i <= steps; i++)
                {
                    double ang = startAngle + i * (endAngle - startAngle) / steps;
                    Point2d pt = center + (new Vector2d(Math.Cos(ang), Math.Sin(ang)) * radius);
                    points.Add(pt);
                }
            }

            return points;
        }


        /// <summary>
        /// Returns only p1 and p2 when the bulge is near zero; otherwise it returns maxSteps + 1
        /// points evenly spaced by angle from p1 to p2. Here apothem holds the radius and dist
        /// holds the distance from the chord midpoint to the centre.
        /// </summary>
        public static List<Point2d> SampleArcFromBulgeFixedSteps(Point2d p1, Point2d p2, double bulge, int maxSteps = 10)
        {
            List<Point2d> points = new List<Point2d>();
            if (Math.Abs(bulge) < 1e-10) // practically zero
            {
                points.Add(p1);
                points.Add(p2);
                return points;
            }

            double theta = 4.0 * Math.Atan(bulge); // included angle
            double apothem = p1.GetDistanceTo(p2) / 2.0 / Math.Sin(Math.Abs(theta) / 2.0);

            Vector2d v = p2 - p1;
            Point2d mid = p1 + v * 0.5;
            double dist = apothem * Math.Cos(theta / 2.0);
            Vector2d normal = new Vector2d(-v.Y, v.X).GetNormal();
            if (bulge < 0) normal = -normal; // invert if negative

            Point2d center = mid + normal * dist;

            Vector2d vStart = p1 - center;
            Vector2d vEnd = p2 - center;

            // start angle
            double a0 = Math.Atan2(vStart.Y, vStart.X);
            double a1 = Math.Atan2(vEnd.Y, vEnd.X);
            double delta = a1 - a0;

            // Atan2 returns values in (-π, π], so delta is wrapped by a full turn to make it
            // positive (counterclockwise) for a positive bulge and negative for a negative one.
            if (bulge > 0 && delta < 0) delta += 2.0 * Math.PI;
            if (bulge < 0 && delta > 0) delta -= 2.0 * Math.PI;

            int steps;
            {
                steps = maxSteps;
                for (int i = 0; i <= steps; i++)
                {
                    // With the default 10 steps, a semicircle is split into 11 points 18° apart.
                    double a = a0 + delta * i / steps;
                    double x = center.X + apothem * Math.Cos(a);
                    double y = center.Y + apothem * Math.Sin(a);
                    points.Add(new Point2d(x,y));
                }
            }
            return points;
        }

        /// <summary>
        /// Builds a new polyline with no bulges whose vertices are the fixed-step samples of every
        /// segment of poly. Normal and elevation are copied so the 2D vertices lie in the same
        /// plane. Widths are not copied.
        /// </summary>
        static Polyline DiscretizePolylineFixedSteps(Polyline poly, int maxSteps = 10)
        {
            Polyline polyDiscrete = new Polyline();
            polyDiscrete.Normal = poly.Normal;
            polyDiscrete.Elevation = poly.Elevation;

            int vertIndex = 0;
            int count = poly.NumberOfVertices;
            bool closed = poly.Closed;

            // An open polyline has count - 1 segments. A closed one also has the wrap-around
            // segment from the last vertex back to vertex 0, which the modulo below supplies.
            for (int i = 0; i < count - (closed ? 0 : 1); i++)
            {
                Point2d p1 = poly.GetPoint2dAt(i);
                Point2d p2 = poly.GetPoint2dAt((i + 1) % count);
                double bulge = poly.GetBulgeAt(i);

                List<Point2d> segmentPts = SampleArcFromBulgeFixedSteps(p1, p2, bulge, maxSteps);

                // afegim punts sense repetir l'últim del segment
                for (int k = 0; k < segmentPts.Count - 1; k++)
                {
                    polyDiscrete.AddVertexAt(vertIndex++, segmentPts[k], 0, 0, 0);
                }
            }

            // afegir l'últim punt si no és tancada
            if (!closed)
                polyDiscrete.AddVertexAt(vertIndex, poly.GetPoint2dAt(count - 1), 0, 0, 0);
            else
                polyDiscrete.Closed = true;

            return polyDiscrete;
        }

        /// <summary>
        /// Returns the polyline's vertices in 3D, with any arcs first discretized into 10 steps per
        /// segment. Points that repeat the previous one are dropped, and for a closed polyline the
        /// first point is repeated at the end. A null input returns null, not an empty list.
        /// </summary>
        public static List<Point3d> GetPoints3DFromPolyline(Polyline pline)
        {
            if (pline == null) return null;
            Polyline workPoly = pline;
            bool disposeWork = false;

            // Optional: discretize arcs if present
            if (HasBulges(pline))
            {
                // The discretized copy is never added to the database, so it is disposed in the
                // finally block; the caller's polyline is left alone.
                workPoly = DiscretizePolylineFixedSteps(pline, 10);
                disposeWork = true;
            }

            try
            {
                List<Point3d> points = new List<Point3d>();
                int vertices = workPoly.NumberOfVertices;

                for (int i = 0; i < vertices; i++)
                    AddPointIfNotLast(points, workPoly.GetPoint3dAt(i));

                if (workPoly.Closed && vertices > 0)
                    AddPointIfNotLast(points, workPoly.GetPoint3dAt(0));

                return points;
            }
            finally
            {
                if (disposeWork) workPoly.Dispose();
            }
        }

        /// <summary>
        /// Compares only with the last point, per coordinate within dTol, so a point repeated later
        /// in the path is still added.
        /// </summary>
        private static void AddPointIfNotLast(List<Point3d> cPoints, Point3d cP, double dTol = 1e-9)
        {
            // compara amb l'últim element de la llista actual
            if (cPoints.Count > 0)
            {
                var last = cPoints[cPoints.Count - 1];
                if (Math.Abs(last.X - cP.X) <= dTol &&
                    Math.Abs(last.Y - cP.Y) <= dTol &&
                    Math.Abs(last.Z - cP.Z) <= dTol)
                {
                    return; // és el mateix que l'últim -> no afegim
                }
            }
            cPoints.Add(cP);
        }

        /// <summary>
        /// Samples the polyline at evenly spaced parameters. The step is the parameter range
        /// divided by nVertex. The output starts at StartParam, then holds nVertex - 2 interior
        /// parameters at multiples of the step, then EndParam. cParameterList holds the parameter
        /// of each point at the same index. For nVertex 1 the loop does not run and the two ends
        /// are returned. For nVertex ≤ 0 the method returns null and leaves an empty parameter
        /// list.
        /// </summary>
        public static List<Point3d> GetPoints3DFromPolylineParameter(Polyline pline, int nVertex,  out List<double> cParameterList)
        {
            cParameterList = new List<double>();
            if (pline == null || nVertex <= 0) return null;

            List<Point3d> points = new List<Point3d>();

            // Pagines de cada vèrtex
            double PagesPerVertex = (pline.EndParam - pline.StartParam) / nVertex;

            // El primer punt:
            points.Add(pline.GetPointAtParameter(pline.StartParam));
            cParameterList.Add(pline.StartParam);
            // Sumem cada vetèrtex 
            double param = PagesPerVertex;
            for (int i = 0; i < nVertex - 2; i++)
            {
                points.Add(pline.GetPointAtParameter(param));
                cParameterList.Add(param);
                param += PagesPerVertex;
            }
            // Afegim el punt final, es a dir:
            // El punt de final de la geometria (per no tenir error d'arrodonir zeros).
            points.Add(pline.GetPointAtParameter(pline.EndParam));
            cParameterList.Add(pline.EndParam);
            return points;
        }

        /// <summary>
        /// Walks each segment through the geometry API: an arc is split into 100 equal parameter
        /// intervals, and a straight segment contributes its two vertices. An open polyline has
        /// lVertex segments; a closed one also has the segment back to vertex 0.
        /// </summary>
        public static List<Point3d> GetPoints3DFromPolylineForCuting(Polyline pline)
        {
            if (pline == null) return null;
            List<Point3d> points = new List<Point3d>();
            Point3d P;
            int lVertex = pline.NumberOfVertices -1;
            // Arcs i segments en Polylines de solids y superficies
            for (int i = 0; i < (pline.Closed && lVertex > 0 ? lVertex + 1 : lVertex); i++)
            {
                double adBulge = pline.GetBulgeAt(i);
                LineSegment3d ld = pline.GetLineSegmentAt(i);
                if (adBulge != 0)
                {
                    CircularArc3d arc = pline.GetArcSegmentAt(i);
                    Interval seg_Interval = arc.GetInterval();
                    double sp = seg_Interval.LowerBound;
                    // xi is one hundredth of the arc's parameter interval, so the arc gives its
                    // start point, 99 interior points and its end point, before adjacent
                    // duplicates are removed.
                    double f = 100, xi = seg_Interval.Length / f;
                    AddPointIfNotLast(points, arc.StartPoint);
                    for (int i2 = 1; i2 < 100; i2++)
                        AddPointIfNotLast(points, arc.EvaluatePoint(sp + i2 * xi));
                    AddPointIfNotLast(points, arc.EndPoint);
                }
                else
                {
                    // Straight-segment vertices are skipped if they are exactly equal to any point
                    // already in the list, not only the last one.
                    P = pline.GetPoint3dAt(i);
                    if (points.Exists(x => x == P) == false) points.Add(P);
                    P = pline.GetPoint3dAt((i + 1) % pline.NumberOfVertices);
                    if (points.Exists(x => x == P) == false) points.Add(P);
                }
            }
            ///////Closed ////////////////////////
            if (pline.Closed == true)
                AddPointIfNotLast(points, pline.GetPoint3dAt(0));
            else if (pline.GetPoint3dAt(0) == pline.GetPoint3dAt(lVertex))
                points.Add(pline.GetPoint3dAt(0));
            return points;
        }

        /// <summary>
        /// Samples the spline at evenly spaced parameters, not distances, so the actual spacing
        /// along the curve can vary. Example: length 10 with dMaxChord 0.2 gives 50 steps and 51
        /// points; the chord is never taken below 0.01.
        /// </summary>
        public static List<Point3d> GetPoints3DFromSpline(Spline cSpline, double dMaxChord = 0.2)
        {
            List<Point3d> cPoints = new List<Point3d>();
            if (cSpline == null) return cPoints;

            double t0 = cSpline.StartParam, t1 = cSpline.EndParam;
            if (t1 <= t0) return cPoints;

            int steps;
            try
            {
                double len = cSpline.GetDistanceAtParameter(t1);
                steps = (int)Math.Ceiling(len / Math.Max(dMaxChord, 0.01));
            }
            catch
            {
                // If the length cannot be evaluated, a fixed 200 steps is used; the clamp below
                // then keeps the count between 16 and 20000.
                steps = 200; // fallback si no es pot evaluar la distància
            }

            // Limita el nombre màxim de segments (protecció per splines exòtiques)
            if (steps < 16) steps = 16;
            if (steps > 20000) steps = 20000;

            for (int k = 0; k <= steps; k++)
            {
                double t = t0 + (t1 - t0) * k / steps;
                try
                {
                    // A parameter that fails to evaluate is skipped, so the list can have fewer
                    // than steps + 1 points.
                    Point3d p = cSpline.GetPointAtParameter(t);
                    cPoints.Add(p);
                }
                catch
                {
                    // algun veïnat no valid?, seguim amb la resta
                }
            }

            if (cSpline.Closed && cPoints.Count > 0)
                cPoints.Add(cPoints[0]);
            return cPoints;
        }

        /// <summary>
        /// Samples the arc at equal distances, with steps clamped to between 8 and 5000. Example:
        /// length 1 with chord 0.2 gives 5 steps, raised to 8, so 9 points are returned. Points
        /// that fail to evaluate are silently skipped.
        /// </summary>
        public static List<Point3d> GetPoints3DFromArc(Arc cArc, double dMaxChord = 0.2)
        {
            List<Point3d> cPoints = new List<Point3d>();
            if (cArc == null) return cPoints;

            double len = cArc.Length;
            if (len <= 0) return cPoints;

            int steps = (int)Math.Ceiling(len / Math.Max(dMaxChord, 0.01));
            if (steps < 8) steps = 8;
            if (steps > 5000) steps = 5000;

            for (int i = 0; i <= steps; i++)
            {
                double d = len * i / steps;
                try { cPoints.Add(cArc.GetPointAtDist(d)); } catch { }
            }
            return cPoints;
        }

        /// <summary>
        /// Returns only the vertex positions, ignoring bulges, so arcs are reduced to their chords;
        /// for a closed polyline the first vertex is repeated at the end.
        /// </summary>
        public static List<Point2d> GetPointsFromPolyline(Polyline cPolyLine)
        {
            List<Point2d> cPoints = new List<Point2d>();
            if (cPolyLine == null) return cPoints;
            int nPoints = cPolyLine.NumberOfVertices;

            for (int i = 0; i < nPoints; i++)
            {
                Point2d testPoint = cPolyLine.GetPoint2dAt(i);
                cPoints.Add(testPoint);
            }
            if (cPolyLine.Closed == true && cPoints.Count > 0)
                cPoints.Add(cPoints[0]);
            return cPoints;
        }

        //Obtenemos los vertices de una polilinea 2D.
        public static List<Point2d> GetPointsFromPolyline(ObjectId cPolyId)
        {
            // Fetches the object through AnpPromptMng.GetEntityById. A lightweight polyline uses
            // the overload above and a Polyline2d uses GetPointsFromPolyline2D; any other object
            // gives an empty list.
            List<Point2d> cPoints = new List<Point2d>();
            DBObject cObj;
            AnpPromptMng.GetEntityById(cPolyId, out cObj);
            if (cObj is Polyline)
            {
                cPoints = GetPointsFromPolyline(cObj as Polyline);
            }
            else if (cObj is Polyline2d)
            {
                GetPointsFromPolyline2D(cObj as Polyline2d, out cPoints);
            }
            return cPoints;
        }

        public static List<Point2d> GetPointsFromPolylineTr(ObjectId cPolyId)
        {
            // Same dispatch as the ObjectId overload, but through GetEntityByIdTr and
            // GetPointsFromPolyline2DTr.
            List<Point2d> cPoints = new List<Point2d>();
            DBObject cObj;
            AnpPromptMng.GetEntityByIdTr(cPolyId, out cObj);
            if (cObj is Polyline)
            {
                cPoints = GetPointsFromPolyline(cObj as Polyline);
            }
            else if (cObj is Polyline2d)
            {
                GetPointsFromPolyline2DTr(cObj as Polyline2d, out cPoints);
            }
            return cPoints;
        }

        /// <summary>
        /// Returns the ColorIndex of any of the three polyline types and 0 otherwise. 0 is also
        /// AutoCAD's ByBlock index, so a ByBlock polyline and a non-polyline give the same result.
        /// </summary>
        public static int GetColorIndexFromPolyline(ObjectId cPolyId)
        {
            DBObject cObj;
            AnpPromptMng.GetEntityById(cPolyId, out cObj);
            if (cObj is Polyline)
                return (cObj as Polyline).ColorIndex;
            else if (cObj is Polyline2d)
                return (cObj as Polyline2d).ColorIndex;
            else if (cObj is Polyline3d)
                return (cObj as Polyline3d).ColorIndex;
            return 0;
        }

        public static int GetColorIndexFromPolylineTr(ObjectId cPolyId)
        {
            DBObject cObj;
            // Same as GetColorIndexFromPolyline, but the lookup goes through GetEntityByIdTr.
            AnpPromptMng.GetEntityByIdTr(cPolyId, out cObj);
            if (cObj is Polyline)
                return (cObj as Polyline).ColorIndex;
            else if (cObj is Polyline2d)
                return (cObj as Polyline2d).ColorIndex;
            else if (cObj is Polyline3d)
                return (cObj as Polyline3d).ColorIndex;
            return 0;
        }

        /// <summary>
        /// Translates every point by cPointPlot - cPointRef, ignoring Z. Example: ref (10,0), plot
        /// (110,50) and point (12,3) give (112,53). The result is open, has no bulges and is not in
        /// the database.
        /// </summary>
        public static Polyline GetMovedPoly(List<Point2d> cPolyPoints, Point3d cPointPlot, Point3d cPointRef)
        {
            Polyline cPoly = new Polyline(cPolyPoints.Count);
            for (int i = 0; i < cPolyPoints.Count; i++)
            {
                Point2d p = cPolyPoints[i];
                double dX = cPointPlot.X - (cPointRef.X - p.X);
                double dY = cPointPlot.Y - (cPointRef.Y - p.Y);
                cPoly.AddVertexAt(i, new Point2d(dX, dY), 0, 0, 0);
            }
            return cPoly;
        }

        public static Polyline GetMovedPoly(List<Point2d> cPolyPoints, Point3d cPointPlot, Point3d cPointRef, out List<Point2d> cPolyPointsOut)
        {
            // Same translation as the overload above; the translated points are also returned in
            // cPolyPointsOut in the same order.
            cPolyPointsOut = new List<Point2d>();
            Polyline cPoly = new Polyline(cPolyPoints.Count);
            for (int i = 0; i < cPolyPoints.Count; i++)
            {
                Point2d p = cPolyPoints[i];
                double dX = cPointPlot.X - (cPointRef.X - p.X);
                double dY = cPointPlot.Y - (cPointRef.Y - p.Y);
                cPoly.AddVertexAt(i, new Point2d(dX, dY), 0, 0, 0);
                cPolyPointsOut.Add(new Point2d(dX, dY));
            }
            return cPoly;
        }

        public static Polyline GetPolyline(List<Point2d> cPolyPoints)
        {
            // Builds an open polyline of straight segments through the points in order.
            Polyline cPoly = new Polyline(cPolyPoints.Count);
            for (int i = 0; i < cPolyPoints.Count; i++)
            {
                Point2d p = cPolyPoints[i];
                cPoly.AddVertexAt(i, p, 0, 0, 0);
            }
            return cPoly;
        }

        public static Polyline GetPolyline(List<Point3d> cPolyPoints)
        {
            // Z values are dropped, so the vertices sit at the new polyline's default elevation.
            Polyline cPoly = new Polyline(cPolyPoints.Count);
            for (int i = 0; i < cPolyPoints.Count; i++)
            {
                Point3d p = cPolyPoints[i];
                cPoly.AddVertexAt(i, new Point2d(p.X, p.Y), 0, 0, 0);
            }
            return cPoly;
        }

        public static bool GetLength(ObjectId cPolyId, out double dLen)
        {
            dLen = 0;
            // Fails for a null, invalid or erased id, a failed lookup, or any object that is not a
            // Polyline3d; lightweight polylines also return false.
            if (cPolyId == ObjectId.Null || cPolyId.IsValid == false || cPolyId.IsErased)
            {
                return false;
            }
            DBObject cDb;
            if (AnpPromptMng.GetEntityById(cPolyId, out cDb) == false)
            {
                return false;
            }
            Polyline3d cPoly = cDb as Polyline3d;
            if (cPoly == null)
            {
                return false;
            }

            dLen = cPoly.Length;
            return true;
        }

        /// <summary>
        /// Gives the distance along the 3D polyline from its start to cPoint. Fails on the same id
        /// checks as GetLength.
        /// </summary>
        public static bool GetDistFromOrigin(ObjectId cPolyId, Point3d cPoint, out double dDist)
        {
            dDist = 0;
            if (cPolyId == ObjectId.Null || cPolyId.IsValid == false || cPolyId.IsErased)
            {
                return false;
            }
            DBObject cDb;
            if (AnpPromptMng.GetEntityById(cPolyId, out cDb) == false)
            {
                return false;
            }
            Polyline3d cPoly = cDb as Polyline3d;
            if (cPoly == null)
            {
                return false;
            }
            double dPar = 0;
            try
            {
                // GetParameterAtPoint throws an AutoCAD runtime exception when the point is not on
                // the polyline; that case returns false, while other exception types are not
                // caught.
                dPar = cPoly.GetParameterAtPoint(cPoint);
            }
            catch (Autodesk.AutoCAD.Runtime.Exception)
            {
                return false;
            }
            dDist = cPoly.GetDistanceAtParameter(dPar);
            return true;
        }
    }
}
