/*
 * Computes roof faces over a closed 2D outline with a straight-skeleton sweep, and can turn each
 * face into an extruded solid. BuildFaces puts the outline in counter-clockwise order, makes one
 * Vertex per corner linked into a circular ring, and seeds a height-ordered queue with each
 * vertex's lowest event. The main loop pops the lowest event and applies it in one of three ways:
 * an edge event merges two neighbours, a split event lets a reflex vertex cut an opposite side and
 * divides the ring in two, and a three-vertex ring collapses into an apex. Each new vertex is
 * lifted to its height and chained to older ones through Higher, LeftOrig and RightOrig, and
 * ExtractFace walks these links to gather one polygon per contour side. Vertices, skeleton
 * segments, queue and slope are instance state, reset at the start of every BuildFaces call.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RoofSkeleton
{
    public class StraightSkeletonBuilder
    {
        /// <summary>
        /// A half-line stored as an origin plus a direction angle. The constructors normalise the
        /// angle, but values assigned later through the setter are stored as given.
        /// </summary>
        public class Ray
        {
            public Point3d Origin { get; set; }
            public double Angle { get; set; }   // angolo normalizzato [-PI,PI]

            public Ray(Point3d origin, double angle)
            {
                Origin = origin;
                Angle = NormalizeAngle(angle);
            }

            /// <summary>
            /// The direction runs from 'from' toward 'to'; for example, from (0,0) to (0,1) gives
            /// an angle of PI/2.
            /// </summary>
            public Ray(Point3d from, Point3d to)
            {
                Origin = from;
                Angle = NormalizeAngle(Math.Atan2(to.Y - from.Y, to.X - from.X));
            }

            private static double NormalizeAngle(double a)
            {
                while (a > Math.PI) a -= 2 * Math.PI;
                while (a < -Math.PI) a += 2 * Math.PI;
                return a;
            }
        }

        /// <summary>
        /// A corner of an active ring. LeftLine and RightLine are rays along the two contour sides
        /// it still separates, and Prev/Next link it into its ring. Once Done, the vertex that
        /// replaced it is reached through Higher.
        /// </summary>
        public class Vertex
        {
            public Point3d Point { get; set; }       // 3D: z = altezza
            public Ray LeftLine { get; set; }
            public Ray RightLine { get; set; }
            public Ray Axis { get; set; }             // bisettrice

            public Vertex LeftOrig { get; set; }
            public Vertex RightOrig { get; set; }
            public Vertex Prev { get; set; }
            public Vertex Next { get; set; }
            public Vertex Higher { get; set; }

            public bool Done { get; set; }
            public int ID { get; set; }

            public SkeletonLine LeftSkel { get; set; }
            public SkeletonLine RightSkel { get; set; }
            public SkeletonLine AdvSkel { get; set; }

            public Vertex(Point3d p)
            {
                Point = p;
                Done = false;
                ID = -1;
            }

            public Vertex(Point3d p, Ray left, Ray right, Ray axis) : this(p)
            {
                LeftLine = left;
                RightLine = right;
                Axis = axis;
            }

            /// <summary>
            /// Builds an event vertex. It takes the outer side of each merged vertex, so the side
            /// between them drops out of the ring, and it recomputes its bisector from those two
            /// lines.
            /// </summary>
            public Vertex(Point3d p, Vertex leftOrig, Vertex rightOrig,
                          double height, double slope) : this(p)
            {
                LeftLine = leftOrig.LeftLine;
                RightLine = rightOrig.RightLine;
                LeftOrig = leftOrig;
                RightOrig = rightOrig;

                double angle = BisectorAngle(LeftLine.Angle, RightLine.Angle);
                Axis = new Ray(p, angle);
                // Solleva vertice: Z = height * slope (angolo in radianti)
                Point = new Point3d(p.X, p.Y, height * slope);
            }

            /// <summary>
            /// True only for the original contour corners, whose LeftOrig and RightOrig BuildFaces
            /// sets to themselves.
            /// </summary>
            public bool AtContour => LeftOrig == this && RightOrig == this;
        }

        /// <summary>
        /// A skeleton segment from a lower vertex up to the vertex that absorbed it. The four links
        /// record the neighbouring segments at each end, and ID is its index in the skeleton list.
        /// </summary>
        public class SkeletonLine
        {
            public int ID { get; set; }
            public Vertex Lower { get; set; }
            public Vertex Higher { get; set; }
            public SkeletonLine LeftLower { get; set; }
            public SkeletonLine RightLower { get; set; }
            public SkeletonLine LeftHigher { get; set; }
            public SkeletonLine RightHigher { get; set; }

            public SkeletonLine(Vertex lower, Vertex higher)
            {
                Lower = lower;
                Higher = higher;
                ID = -1;
            }
        }

        /// <summary>
        /// A queued event. Point is where the rays meet and Height is its distance to the side
        /// lines. IsConvex false marks a split event, in which Right is the start vertex of the
        /// side being cut.
        /// </summary>
        public class Intersection : IComparable<Intersection>
        {
            public Point3d Point { get; set; }
            public Vertex Left { get; set; }
            public Vertex Right { get; set; }
            public double Height { get; set; }
            public bool IsConvex { get; set; }

            // Altezze confrontate a meno di 1e-9; a pari altezza gli eventi restano distinti: prima
            // gli split, poi per vertici.
            public int CompareTo(Intersection other)
            {
                // SortedSet uses this comparison for identity: two events with the same rounded
                // height, kind and vertex IDs count as one, and adding the second does nothing.
                int c = Math.Round(Height, 9).CompareTo(Math.Round(other.Height, 9));
                if (c == 0) c = IsConvex.CompareTo(other.IsConvex);
                if (c == 0) c = Left.ID.CompareTo(other.Left.ID);
                if (c == 0) c = Right.ID.CompareTo(other.Right.ID);
                return c;
            }
        }

        // ─── Stato del builder ───
        private List<Vertex> allVertices = new List<Vertex>();
        /// <summary>
        /// Each vertex's ID is its index here. The first n entries are the contour corners in
        /// order, which face extraction in BuildFaces depends on.
        /// </summary>
        private List<SkeletonLine> skeleton = new List<SkeletonLine>();
        /// <summary>
        /// Ordered by Intersection.CompareTo, so Min is always the lowest pending event. Stale
        /// events stay in the set and are discarded or re-evaluated when popped.
        /// </summary>
        private SortedSet<Intersection> queue = new SortedSet<Intersection>();
        private double slope;   // angolo tetto in radianti

        // ─── Utility geometrica ───
        private static double NormalizeAngle(double angle)
        {
            while (angle > Math.PI) angle -= 2 * Math.PI;
            while (angle < -Math.PI) angle += 2 * Math.PI;
            return angle;
        }

        /// <summary>
        /// Bisettrice interna (contorno antiorario): ruota in senso orario dal lato sinistro al
        /// destro, quindi su un vertice concavo cade sull'arco maggiore; per 170° e -170° dà 0°.
        /// </summary>
        private static double BisectorAngle(double a1, double a2)
        {
            // Worked example, corner (1,0) of the CCW outline (0,0),(1,0),(1,1),(0,1): the left
            // ray points to PI and the right ray to PI/2. Then diff = -PI/2 is not positive, so
            // the result is PI - PI/4 = 3PI/4, which points into the square.
            double diff = a2 - a1;
            while (diff > Math.PI) diff -= 2 * Math.PI;
            while (diff < -Math.PI) diff += 2 * Math.PI;
            if (diff > 1e-9) diff -= 2 * Math.PI;
            return NormalizeAngle(a1 + diff / 2);
        }

        /// <summary>
        /// Solves o1 + t*d1 = o2 + s*d2 with 2D cross products. It returns Point3d.Origin both for
        /// near-parallel rays and when the crossing lies behind either origin, and callers treat
        /// that point as "no intersection". The result's Z is 0.
        /// </summary>
        private Point3d RayIntersection(Ray r1, Ray r2)
        {
            double x1 = r1.Origin.X, y1 = r1.Origin.Y;
            double x2 = r2.Origin.X, y2 = r2.Origin.Y;
            double d1x = Math.Cos(r1.Angle), d1y = Math.Sin(r1.Angle);
            double d2x = Math.Cos(r2.Angle), d2y = Math.Sin(r2.Angle);

            double denom = d1x * d2y - d1y * d2x;
            if (Math.Abs(denom) < 1e-12) return Point3d.Origin;

            double dx = x2 - x1, dy = y2 - y1;
            double t = (dx * d2y - dy * d2x) / denom;
            double s = (dx * d1y - dy * d1x) / denom;

            if (t < -1e-12 || s < -1e-12) return Point3d.Origin;
            return new Point3d(x1 + t * d1x, y1 + t * d1y, 0);
        }

        /// <summary>
        /// Perpendicular distance from p to the infinite line through the ray: the absolute cross
        /// product of the offset with the unit direction. It does not clip to the ray's start.
        /// </summary>
        private double DistancePointToRay(Point3d p, Ray ray)
        {
            double dx = p.X - ray.Origin.X;
            double dy = p.Y - ray.Origin.Y;
            double cos = Math.Cos(ray.Angle);
            double sin = Math.Sin(ray.Angle);
            return Math.Abs(dx * sin - dy * cos);
        }

        // ─── Calcola intersezione per un vertice ───
        private Intersection ComputeIntersection(Vertex v)
        {
            // The candidates compete on height: the edge events with the previous and the next
            // vertex, and any split event. The lowest wins, and null is returned when none exists.
            Intersection best = null;
            double minDist = double.MaxValue;

            if (v.Prev != null && v.Prev != v)
            {
                Point3d pt = RayIntersection(v.Axis, v.Prev.Axis);
                if (pt != Point3d.Origin)
                {
                    // The height is measured to the side shared with Prev, which is v's LeftLine.
                    double h = DistancePointToRay(pt, v.LeftLine);
                    if (h < minDist)
                    {
                        minDist = h;
                        best = new Intersection
                        {
                            Point = pt,
                            Left = v.Prev,
                            Right = v,
                            Height = h,
                            IsConvex = true
                        };
                    }
                }
            }

            if (v.Next != null && v.Next != v)
            {
                Point3d pt = RayIntersection(v.Axis, v.Next.Axis);
                if (pt != Point3d.Origin)
                {
                    // Here the shared side is the one toward Next, so the height is measured to
                    // v's RightLine.
                    double h = DistancePointToRay(pt, v.RightLine);
                    if (h < minDist)
                    {
                        minDist = h;
                        best = new Intersection
                        {
                            Point = pt,
                            Left = v,
                            Right = v.Next,
                            Height = h,
                            IsConvex = true
                        };
                    }
                }
            }

            // Vertice concavo: split di un lato non adiacente del suo LAV, nel punto della
            // bisettrice equidistante dai lati del vertice e dalla retta del lato.
            if (IsReflex(v))
            {
                // Along the bisector P(t) = v + t*(ax,ay), the distance to v's own sides grows as
                // h0 + k*t. Here k is the sine of the angle between the bisector and the left
                // side.
                double ax = Math.Cos(v.Axis.Angle), ay = Math.Sin(v.Axis.Angle);
                double h0 = DistancePointToRay(v.Point, v.LeftLine);
                double k = Math.Abs(Math.Sin(v.Axis.Angle - v.LeftLine.Angle));
                // a runs from v.Next to v.Prev.Prev, so every side (a, a.Next) of the ring is
                // tried except the two that touch v.
                for (Vertex a = v.Next; a.Next != v; a = a.Next)
                {
                    double ex = Math.Cos(a.RightLine.Angle), ey = Math.Sin(a.RightLine.Angle);
                    // d0 is the signed distance from v to the line of side a, positive on its
                    // left, which is the inner side of a counter-clockwise ring. Each unit of t
                    // along the bisector changes it by dm.
                    double d0 = ex * (v.Point.Y - a.RightLine.Origin.Y) - ey * (v.Point.X - a.RightLine.Origin.X);
                    double dm = ex * ay - ey * ax;
                    // Setting h0 + k*t equal to d0 + dm*t gives t = (d0 - h0) / (k - dm). Sides
                    // where k - dm is at or below 1e-12 are skipped, which also avoids dividing by
                    // zero.
                    if (k - dm < 1e-12) continue;
                    double t = (d0 - h0) / (k - dm);
                    Point3d pt = new Point3d(v.Point.X + t * ax, v.Point.Y + t * ay, 0);
                    double h = h0 + k * t;
                    // A candidate counts only if it lies ahead of v, is lower than every earlier
                    // candidate, and falls inside the area swept by that side.
                    if (t >= -1e-12 && h < minDist && InSegmentRegion(a, pt))
                    {
                        minDist = h;
                        best = new Intersection { Point = pt, Left = v, Right = a, Height = h, IsConvex = false };
                    }
                }
            }

            return best;
        }

        /// <summary>
        /// A vertex is reflex when the turn from its left ray to its right ray is positive. For the
        /// square corner above, PI/2 - PI = -PI/2, so that corner is convex.
        /// </summary>
        private static bool IsReflex(Vertex v) => NormalizeAngle(v.RightLine.Angle - v.LeftLine.Angle) > 1e-9;

        // Un nuovo vertice cambia la zona spazzata dai suoi lati: si ricalcolano gli eventi dei
        // vertici concavi del suo LAV.
        private void RequeueReflex(Vertex start)
        {
            // Visits every vertex of the ring once, starting and ending at start. Older events of
            // these vertices stay queued and are checked again when popped.
            Vertex r = start;
            do
            {
                Intersection ie = IsReflex(r) ? ComputeIntersection(r) : null;
                if (ie != null) queue.Add(ie);
                r = r.Next;
            } while (r != start);
        }

        // Il punto sta nella zona spazzata dal tratto (a, a.Next): a destra della bisettrice di a,
        // a sinistra di quella di a.Next.
        private static bool InSegmentRegion(Vertex a, Point3d p)
        {
            // ca is the cross product of a's bisector direction with p - a, and is positive when p
            // lies left of that bisector; cb does the same for b. The 1e-9 tolerance keeps points
            // lying on either bisector inside the region.
            Vertex b = a.Next;
            double ca = Math.Cos(a.Axis.Angle) * (p.Y - a.Point.Y) - Math.Sin(a.Axis.Angle) * (p.X - a.Point.X);
            double cb = Math.Cos(b.Axis.Angle) * (p.Y - b.Point.Y) - Math.Sin(b.Axis.Angle) * (p.X - b.Point.X);
            return ca <= 1e-9 && cb >= -1e-9;
        }

        // ─── Applica evento edge ───
        private void ApplyEdgeEvent(Intersection ie)
        {
            // Replaces the adjacent pair left/right with one vertex at the event point. BuildFaces
            // sends three-vertex rings to ApplyLast3, so prevLeft and nextRight are always
            // distinct here.
            Vertex left = ie.Left;
            Vertex right = ie.Right;
            Vertex higher = new Vertex(ie.Point, left, right, ie.Height, slope);

            Vertex prevLeft = left.Prev;
            Vertex nextRight = right.Next;

            // Splices higher into the ring in place of both vertices. left and right keep their
            // own Prev/Next, which ExtractFace later follows.
            higher.Prev = prevLeft;
            higher.Next = nextRight;
            prevLeft.Next = higher;
            nextRight.Prev = higher;

            left.Done = true;
            right.Done = true;
            left.Higher = higher;
            right.Higher = higher;

            // Setting ID to the list index before adding keeps the rule that ID equals position in
            // allVertices.
            higher.ID = allVertices.Count;
            allVertices.Add(higher);

            // Each absorbed vertex gets one segment up to higher. The two segments are
            // cross-linked so each names the other as its upper neighbour.
            SkeletonLine newSkelA = new SkeletonLine(left, higher);
            SkeletonLine newSkelB = new SkeletonLine(right, higher);
            newSkelA.ID = skeleton.Count; skeleton.Add(newSkelA);
            newSkelB.ID = skeleton.Count; skeleton.Add(newSkelB);

            newSkelA.LeftLower = left.RightSkel;
            newSkelA.RightLower = left.LeftSkel;
            newSkelB.LeftLower = right.RightSkel;
            newSkelB.RightLower = right.LeftSkel;
            newSkelA.LeftHigher = newSkelB;
            newSkelA.RightHigher = null;
            newSkelB.LeftHigher = null;
            newSkelB.RightHigher = newSkelA;

            higher.LeftSkel = newSkelA;
            higher.RightSkel = newSkelB;
            left.AdvSkel = newSkelA;
            right.AdvSkel = newSkelB;

            // Only the new vertex gets a fresh event, besides the reflex vertices of its ring; stale
            // events of its neighbours are caught when popped, since they refer to a Done vertex.
            Intersection newInt = ComputeIntersection(higher);
            if (newInt != null)
                queue.Add(newInt);
            RequeueReflex(higher);
        }

        // ─── Applica evento split (vertice concavo) ───
        private void ApplySplitEvent(Intersection ie)
        {
            Vertex v = ie.Left;
            // Il lato colpito può essere già stato accorciato o spezzato: si cerca nel LAV di v il
            // tratto della stessa retta che contiene il punto.
            Vertex a = v.Next;
            // RightLine is compared by reference, so only vertices that inherited that exact Ray
            // object from the cut side can match.
            while (a.Next != v && !(a.RightLine == ie.Right.RightLine && InSegmentRegion(a, ie.Point)))
                a = a.Next;
            // If no matching stretch is left, the split is dropped and v is given a fresh event
            // instead.
            if (a.Next == v)
            {
                Intersection reIe = ComputeIntersection(v);
                if (reIe != null) queue.Add(reIe);
                return;
            }
            Vertex b = a.Next;

            // v1 chiude il LAV da v.Prev a b (lato sinistro di v e tratto a→P), v2 quello da a a
            // v.Next (tratto P→b e lato destro di v).
            Vertex v1 = new Vertex(ie.Point, v, a, ie.Height, slope);
            Vertex v2 = new Vertex(ie.Point, b, v, ie.Height, slope);
            // After these links the old ring has become two rings, v.Prev→v1→b… and a→v2→v.Next….
            // Neither ring reaches v any more.
            v1.Prev = v.Prev; v1.Next = b; v.Prev.Next = v1; b.Prev = v1;
            v2.Prev = a; v2.Next = v.Next; a.Next = v2; v.Next.Prev = v2;

            // Only v is retired; a and b stay active and now neighbour v2 and v1.
            v.Done = true;
            v.Higher = v1;
            // Per la faccia del lato spezzato: da v1 si risale da v2, che porta lo stesso lato.
            v1.RightOrig = v2;

            foreach (Vertex nv in new[] { v1, v2 })
            {
                // Each new vertex gets its ID before its events are computed, because event
                // ordering compares IDs.
                nv.ID = allVertices.Count;
                allVertices.Add(nv);
                // Un LAV di due vertici è già chiuso: il colmo va dall'uno all'altro.
                if (nv.Next == nv.Prev) { nv.Done = true; nv.Next.Done = true; continue; }
                // Otherwise the vertex gets its own event. The reflex vertices of its ring are
                // then re-evaluated, since the ring's sides have changed.
                Intersection newInt = ComputeIntersection(nv);
                if (newInt != null) queue.Add(newInt);
                RequeueReflex(nv);
            }
        }

        // ─── Applica evento multi-edge (3 rimanenti) ───
        private void ApplyLast3(Intersection ie)
        {
            // Collapses the last three vertices of a ring into one apex at the event point, lifted
            // by height times slope. The apex has no rays and no ring links, so it is never
            // queued.
            Vertex left = ie.Left;     // contourLower
            Vertex right = ie.Right;   // contourHigher
            Vertex prev = left.Prev;   // contourPrev
            left.Done = true;
            right.Done = true;
            prev.Done = true;

            Point3d center = ie.Point;
            double h = ie.Height * slope;

            Vertex pHigher = new Vertex(new Point3d(center.X, center.Y, h));
            pHigher.ID = allVertices.Count;
            allVertices.Add(pHigher);

            SkeletonLine t1 = new SkeletonLine(left, pHigher);
            SkeletonLine t2 = new SkeletonLine(right, pHigher);
            SkeletonLine t3 = new SkeletonLine(prev, pHigher);

            t1.ID = skeleton.Count; skeleton.Add(t1);
            t2.ID = skeleton.Count; skeleton.Add(t2);
            t3.ID = skeleton.Count; skeleton.Add(t3);

            // The three segments form a cycle: each names the next as RightHigher and the previous
            // as LeftHigher.
            t1.RightHigher = t2; t2.RightHigher = t3; t3.RightHigher = t1;
            t1.LeftHigher = t3; t2.LeftHigher = t1; t3.LeftHigher = t2;

            left.AdvSkel = t1;
            right.AdvSkel = t2;
            prev.AdvSkel = t3;
            left.Higher = right.Higher = prev.Higher = pHigher;
        }

        // ─── Estrazione faccia di un lato del contorno ───
        private List<Point3d> ExtractFace(Vertex start, Vertex end)
        {
            // Starts from the side's first corner. AddPoint then appends points while dropping
            // consecutive duplicates.
            var face = new List<Point3d> { start.Point };
            Ray eR = start.RightLine, eL = end.LeftLine;
            Vertex w = end;

            // Sale dal vertice finale lungo i vertici che portano il lato (LeftLine = eL) fino al
            // colmo, poi scende lungo quelli del vertice iniziale (RightLine = eR); dove uno split
            // ha spezzato il lato si risale dal vertice gemello, finché si torna al vertice iniziale.
            for (int guard = 0; guard < allVertices.Count; guard++)
            {
                // The counter caps the passes at the number of vertices, which ends the walk even
                // if start is never reached. Each pass climbs from w while Higher still carries
                // eL, then adds the vertex where that side ends.
                AddPoint(face, w.Point);
                while (w.Higher != null && w.Higher.LeftLine == eL) { w = w.Higher; AddPoint(face, w.Point); }
                if (w.Higher != null) AddPoint(face, w.Higher.Point);

                Vertex u = w.Prev;
                // Descends through RightOrig while the vertex still carries eR. Contour corners
                // point RightOrig to themselves, and start is the only one carrying eR, so the
                // walk stops there.
                while (u != start && u.RightOrig.RightLine == eR) { AddPoint(face, u.Point); u = u.RightOrig; }
                if (u == start) break;
                AddPoint(face, u.Point);
                w = u.RightOrig;
            }
            return face;
        }

        private static void AddPoint(List<Point3d> face, Point3d p)
        {
            // IsEqualTo uses the default geometry tolerance, so near-identical points are merged
            // as well. The list is never empty here because ExtractFace seeds it with a point.
            if (!face[face.Count - 1].IsEqualTo(p)) face.Add(p);
        }

        // ─── Entry point: costruisce le facce del tetto ───
        public List<List<Point3d>> BuildFaces(List<Point3d> contour, double slopeDegrees)
        {
            // All state is reset, so one builder can be reused for several outlines.
            slope = slopeDegrees * Math.PI / 180.0;
            allVertices.Clear();
            skeleton.Clear();
            queue.Clear();

            int n = contour.Count;
            // Fewer than three points give an empty face list.
            if (n < 3) return new List<List<Point3d>>();
            // Il contorno si percorre in senso antiorario (i vertici concavi si riconoscono dalla svolta).
            double area2 = 0;
            // Shoelace sum, equal to twice the signed area. For (0,0),(1,0),(1,1),(0,1) it is 2,
            // which is positive, so the order is kept. A clockwise list is replaced by a reversed
            // copy, and the caller's list is left unchanged.
            for (int i = 0; i < n; i++) area2 += contour[i].X * contour[(i + 1) % n].Y - contour[(i + 1) % n].X * contour[i].Y;
            if (area2 < 0) contour = Enumerable.Reverse(contour).ToList();

            // Crea vertici
            for (int i = 0; i < n; i++)
            {
                Point3d p = contour[i];
                Point3d prev = contour[(i - 1 + n) % n];
                Point3d next = contour[(i + 1) % n];

                // The left ray points back to the previous corner and the right ray on to the
                // next, so both sides are stored as rays leaving p.
                Ray left = new Ray(p, prev);
                Ray right = new Ray(p, next);
                double bAngle = BisectorAngle(left.Angle, right.Angle);
                Ray axis = new Ray(p, bAngle);

                Vertex v = new Vertex(p, left, right, axis);
                v.LeftOrig = v;
                v.RightOrig = v;
                v.ID = allVertices.Count;
                allVertices.Add(v);
            }

            // Links are set in a second pass because every vertex must exist first. The index
            // wraps close the ring.
            for (int i = 0; i < n; i++)
            {
                allVertices[i].Prev = allVertices[(i - 1 + n) % n];
                allVertices[i].Next = allVertices[(i + 1) % n];
            }

            // Calcola intersezioni iniziali
            foreach (Vertex v in allVertices)
            {
                Intersection ie = ComputeIntersection(v);
                if (ie != null) queue.Add(ie);
            }

            // Loop principale
            while (queue.Count > 0)
            {
                // Lowest event first. At equal rounded heights, split events come out before edge
                // events.
                Intersection ie = queue.Min;
                queue.Remove(ie);

                if (!ie.IsConvex)
                {
                    // A split whose reflex vertex has already been retired is stale and is
                    // dropped.
                    if (!ie.Left.Done) ApplySplitEvent(ie);
                    continue;
                }

                if (ie.Left.Done && ie.Right.Done)
                    continue;

                // If exactly one vertex is retired, the event is stale, so the surviving vertex is
                // re-evaluated against its current neighbours.
                if (ie.Left.Done || ie.Right.Done)
                {
                    Vertex todo = ie.Left.Done ? ie.Right : ie.Left;
                    Intersection reIe = ComputeIntersection(todo);
                    if (reIe != null) queue.Add(reIe);
                    continue;
                }

                // Uno split li ha separati: si ricalcolano entrambi.
                if (ie.Left.Next != ie.Right)
                {
                    foreach (Vertex todo in new[] { ie.Left, ie.Right })
                    {
                        Intersection reIe = ComputeIntersection(todo);
                        if (reIe != null) queue.Add(reIe);
                    }
                    continue;
                }

                // When the active ring is down to three vertices they all collapse into one apex;
                // the other rings left by splits go on.
                if (ie.Left.Prev.Prev == ie.Right || ie.Right.Next.Next == ie.Left)
                {
                    ApplyLast3(ie);
                    continue;
                }

                ApplyEdgeEvent(ie);
            }

            // Estrai facce: una per lato del contorno
            var faces = new List<List<Point3d>>();
            // Corners i and i+1 bound side i, which is why the contour vertices must still sit at
            // indices 0..n-1. Faces with fewer than three distinct points are dropped.
            for (int i = 0; i < n; i++)
            {
                var face = ExtractFace(allVertices[i], allVertices[(i + 1) % n]);
                if (face.Count >= 3) faces.Add(face);
            }

            return faces;
        }

        // ─── Converte una faccia in Solid3d estruso ───
        public static Solid3d CreateSolidFromFace(List<Point3d> facePoints, double thickness)
        {
            // Returns null for fewer than three points or when no region can be formed. Otherwise
            // the caller receives a new Solid3d that is not in any database.
            if (facePoints.Count < 3) return null;

            // The Newell normal has positive Z when the points run counter-clockwise in plan. Such
            // lists are reversed in place, so the caller's list is changed.
            if (ComputeNormal(facePoints).Z > 0)
                facePoints.Reverse();

            // Only X and Y are used: the sloped face is projected onto its plan, closed, turned
            // into a region, and extruded by thickness with no taper.
            using (Polyline pl = new Polyline())
            {
                for (int i = 0; i < facePoints.Count; i++)
                    pl.AddVertexAt(i, new Point2d(facePoints[i].X, facePoints[i].Y), 0, 0, 0);
                pl.Closed = true;

                DBObjectCollection col = new DBObjectCollection();
                col.Add(pl);
                DBObjectCollection regions = Region.CreateFromCurves(col);
                if (regions.Count == 0) return null;

                Region region = regions[0] as Region;
                Solid3d solid = new Solid3d();
                solid.Extrude(region, thickness, 0);
                return solid;
            }
        }

        /// <summary>
        /// Newell's method: summing these cross terms over every edge gives a vector normal to the
        /// polygon, whose length before normalising is twice the area. For example, the CCW unit
        /// square at Z=0 gives (0,0,2), which normalises to (0,0,1).
        /// </summary>
        private static Vector3d ComputeNormal(List<Point3d> pts)
        {
            Vector3d normal = new Vector3d();
            for (int i = 0; i < pts.Count; i++)
            {
                int j = (i + 1) % pts.Count;
                normal += new Vector3d(
                    (pts[i].Y - pts[j].Y) * (pts[i].Z + pts[j].Z),
                    (pts[i].Z - pts[j].Z) * (pts[i].X + pts[j].X),
                    (pts[i].X - pts[j].X) * (pts[i].Y + pts[j].Y));
            }
            return normal.GetNormal();
        }
    }
}
