// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>
    /// A planar region kept as its boundary loops (points; arcs and bulges sampled as the curves tessellate them).
    /// Area, Perimeter, Normal and GeometricExtents come from the loops; holes count negative.
    /// </summary>
    public partial class Region : Autodesk.AutoCAD.DatabaseServices.Entity
    {
        public Region() { }

        /// <summary>One closed boundary (first point not repeated at the end); Hole loops are taken off the area.</summary>
        internal sealed class Loop
        {
            public List<Point3d> Points;
            public bool Hole;
            public Loop(List<Point3d> points, bool hole) { Points = points; Hole = hole; }
            public Loop Copy() => new Loop(new List<Point3d>(Points), Hole);
        }

        private List<Loop> loops = new List<Loop>();
        private Vector3d normal = Vector3d.ZAxis;

        internal IReadOnlyList<Loop> Loops => loops;

        /// <summary>The points of the outer loops (the profile a solid is made from).</summary>
        internal IEnumerable<Point3d> BoundaryPoints => loops.SelectMany(l => l.Points);

        protected override void CloneMembers(DBObject source) => loops = loops.Select(l => l.Copy()).ToList();

        public virtual double Area
        {
            get => Math.Max(0, loops.Sum(l => (l.Hole ? -1 : 1) * LoopArea(l.Points, normal)));
        }
        public virtual object AreaProperties { get; set; }

        /// <summary>
        /// What the stand-in computes (no modeller): Unite adds the other region's loops and area (the pieces are taken
        /// not to overlap); Subtract takes the other's outer loops off as holes when its box meets this one's, else
        /// nothing changes; Intersect keeps the region whose box lies inside the other's and leaves an empty region
        /// when the boxes do not meet. As in AutoCAD, the argument is left empty.
        /// </summary>
        public virtual void BooleanOperation(Autodesk.AutoCAD.DatabaseServices.BooleanOperationType booleanOperationType, Autodesk.AutoCAD.DatabaseServices.Region region)
        {
            if (region == null || ReferenceEquals(region, this)) return;
            Extents3d? a = BoxOf(BoundaryPoints), b = BoxOf(region.BoundaryPoints);
            switch (booleanOperationType)
            {
                case BooleanOperationType.BoolUnite:
                    loops.AddRange(region.loops.Select(l => l.Copy()));
                    break;
                case BooleanOperationType.BoolSubtract:
                    if (a.HasValue && b.HasValue && Meet(a.Value, b.Value))
                        loops.AddRange(region.loops.Where(l => !l.Hole).Select(l => new Loop(new List<Point3d>(l.Points), true)));
                    break;
                case BooleanOperationType.BoolIntersect:
                    if (!a.HasValue || !b.HasValue || !Meet(a.Value, b.Value)) loops.Clear();
                    else if (Inside(b.Value, a.Value)) loops = region.loops.Select(l => l.Copy()).ToList();
                    break;
            }
            IsNull = loops.Count == 0;
            region.loops.Clear();
            region.IsNull = true;
            NotifyModified();
        }

        /// <summary>
        /// One region for each closed curve (closed polyline, circle, closed 3D polyline...) and for each loop of open
        /// curves joined end to end. InvalidInput when no curve closes, or a loop is not planar.
        /// </summary>
        public static Autodesk.AutoCAD.DatabaseServices.DBObjectCollection CreateFromCurves(Autodesk.AutoCAD.DatabaseServices.DBObjectCollection dBObjectCollection)
        {
            if (dBObjectCollection == null) throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "CreateFromCurves: no curves.");
            var result = new DBObjectCollection();
            var open = new List<List<Point3d>>();
            foreach (DBObject o in dBObjectCollection)
            {
                if (!(o is Curve c)) continue;
                List<Point3d> pts = Clean(c.Tessellate());
                if (pts.Count < 2) continue;
                bool closed = c.Closed || pts[0].IsEqualTo(pts[pts.Count - 1], Tol);
                if (closed) AddRegion(result, pts, c.CurveNormal);
                else open.Add(pts);
            }
            // Open curves joined end to end (either way round) until a chain comes back to its start.
            while (open.Count > 0)
            {
                var chain = new List<Point3d>(open[0]);
                open.RemoveAt(0);
                bool grew = true;
                while (grew && !chain[0].IsEqualTo(chain[chain.Count - 1], Tol))
                {
                    grew = false;
                    for (int i = 0; i < open.Count; i++)
                    {
                        List<Point3d> next = open[i];
                        if (next[0].IsEqualTo(chain[chain.Count - 1], Tol)) chain.AddRange(next.Skip(1));
                        else if (next[next.Count - 1].IsEqualTo(chain[chain.Count - 1], Tol)) chain.AddRange(Enumerable.Reverse(next).Skip(1));
                        else continue;
                        open.RemoveAt(i);
                        grew = true;
                        break;
                    }
                }
                if (chain.Count > 2 && chain[0].IsEqualTo(chain[chain.Count - 1], Tol)) AddRegion(result, Clean(chain), null);
            }
            if (result.Count == 0)
                throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "CreateFromCurves: the curves make no closed planar loop.");
            return result;
        }

        private static readonly Tolerance Tol = new Tolerance(1e-9, 1e-6);

        private static void AddRegion(DBObjectCollection result, List<Point3d> pts, Vector3d? curveNormal)
        {
            if (pts.Count > 1 && pts[0].IsEqualTo(pts[pts.Count - 1], Tol)) pts.RemoveAt(pts.Count - 1);
            if (pts.Count < 3) return;
            Vector3d n = Newell(pts);
            if (n.Length < 1e-12) return;
            n = n.GetNormal();
            double scale = Math.Max(1, pts.Max(p => p.GetAsVector().Length));
            if (pts.Any(p => Math.Abs((p - pts[0]).DotProduct(n)) > 1e-6 * scale))
                throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "CreateFromCurves: the loop is not planar.");
            // The curve's own normal where it is the loop's; otherwise the loop's normal turned towards +Z (+Y, +X).
            if (curveNormal.HasValue && curveNormal.Value.Length > 0 && curveNormal.Value.IsParallelTo(n)) n = curveNormal.Value.GetNormal();
            else if (n.Z < -1e-12 || (Math.Abs(n.Z) <= 1e-12 && (n.Y < -1e-12 || (Math.Abs(n.Y) <= 1e-12 && n.X < 0)))) n = n.Negate();
            var r = new Region { normal = n };
            r.loops.Add(new Loop(pts, false));
            result.Add(r);
        }

        /// <summary>The points without consecutive repeats.</summary>
        internal static List<Point3d> Clean(IEnumerable<Point3d> points)
        {
            var list = new List<Point3d>();
            foreach (Point3d p in points)
                if (list.Count == 0 || !list[list.Count - 1].IsEqualTo(p, Tol)) list.Add(p);
            return list;
        }

        /// <summary>The loop's normal times twice its area (Newell's method).</summary>
        internal static Vector3d Newell(IList<Point3d> pts)
        {
            double x = 0, y = 0, z = 0;
            for (int i = 0; i < pts.Count; i++)
            {
                Point3d p = pts[i], q = pts[(i + 1) % pts.Count];
                x += (p.Y - q.Y) * (p.Z + q.Z);
                y += (p.Z - q.Z) * (p.X + q.X);
                z += (p.X - q.X) * (p.Y + q.Y);
            }
            return new Vector3d(x, y, z);
        }

        private static double LoopArea(IList<Point3d> pts, Vector3d n) => Math.Abs(Newell(pts).DotProduct(n.GetNormal())) / 2;

        internal static Extents3d? BoxOf(IEnumerable<Point3d> points)
        {
            var e = new Extents3d();
            foreach (Point3d p in points) e.AddPoint(p);
            return e.IsValidExtents ? e : (Extents3d?)null;
        }

        internal static bool Meet(Extents3d a, Extents3d b, double tol = 1e-9) =>
            a.MinPoint.X <= b.MaxPoint.X + tol && b.MinPoint.X <= a.MaxPoint.X + tol &&
            a.MinPoint.Y <= b.MaxPoint.Y + tol && b.MinPoint.Y <= a.MaxPoint.Y + tol &&
            a.MinPoint.Z <= b.MaxPoint.Z + tol && b.MinPoint.Z <= a.MaxPoint.Z + tol;

        /// <summary>True when box a lies inside box b.</summary>
        internal static bool Inside(Extents3d a, Extents3d b, double tol = 1e-9) =>
            a.MinPoint.X >= b.MinPoint.X - tol && a.MinPoint.Y >= b.MinPoint.Y - tol && a.MinPoint.Z >= b.MinPoint.Z - tol &&
            a.MaxPoint.X <= b.MaxPoint.X + tol && a.MaxPoint.Y <= b.MaxPoint.Y + tol && a.MaxPoint.Z <= b.MaxPoint.Z + tol;

        internal override IEnumerable<Point3d> ExtentsPoints() => BoundaryPoints;

        internal override void ApplyTransform(Matrix3d transform)
        {
            foreach (Loop l in loops) for (int i = 0; i < l.Points.Count; i++) l.Points[i] = l.Points[i].TransformBy(transform);
            Vector3d n = normal.TransformBy(transform);
            if (n.Length > 0) normal = n.GetNormal();
            NotifyModified();
        }

        /// <summary>The boundary as lines, loop by loop (arcs come out as the short chords they were sampled into).</summary>
        public override void Explode(DBObjectCollection entitySet)
        {
            foreach (Loop l in loops)
                for (int i = 0; i < l.Points.Count; i++)
                {
                    var line = new Line(l.Points[i], l.Points[(i + 1) % l.Points.Count]);
                    line.SetPropertiesFrom(this);
                    entitySet.Add(line);
                }
        }

        public override Plane GetPlane() => loops.Count > 0 ? new Plane(loops[0].Points[0], normal) : base.GetPlane();
        public override bool IsPlanar => true;

        public virtual bool IsNull { get; set; }
        public virtual Autodesk.AutoCAD.Geometry.Vector3d Normal { get => normal; set { if (value.Length > 0) normal = value.GetNormal(); } }
        public virtual double Perimeter
        {
            get => loops.Sum(l => l.Points.Select((p, i) => p.DistanceTo(l.Points[(i + 1) % l.Points.Count])).Sum());
        }
    }
}
