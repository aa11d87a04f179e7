// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>
    /// A lightweight polyline: 2D vertices in its plane (normal and elevation) with bulges (tan of a quarter of
    /// the arc angle, positive counterclockwise) and widths. Parameter i + f lies on segment i.
    /// </summary>
    public partial class Polyline : Curve
    {
        private struct Vertex { public Point2d P; public double Bulge, StartWidth, EndWidth; }
        private List<Vertex> vertices = new List<Vertex>();
        private bool closed;

        public Polyline() { }
        public Polyline(int vertices) { }

        public int NumberOfVertices => vertices.Count;
        public override bool Closed { get => closed; set { closed = value; NotifyModified(); } }
        public double Elevation { get; set; }
        public Vector3d Normal { get; set; } = Vector3d.ZAxis;
        public double Thickness { get; set; }
        public double ConstantWidth { get; set; }
        public bool Plinegen { get; set; }
        public bool HasBulges => vertices.Any(v => v.Bulge != 0);
        public bool HasWidth => ConstantWidth != 0 || vertices.Any(v => v.StartWidth != 0 || v.EndWidth != 0);
        public bool IsOnlyLines => !HasBulges;
        public override Vector3d CurveNormal => Normal;
        private int Segments => vertices.Count < 2 ? 0 : closed ? vertices.Count : vertices.Count - 1;
        private Matrix3d Ocs => Matrix3d.PlaneToWorld(Normal);

        protected override void CloneMembers(DBObject source) => vertices = new List<Vertex>(vertices);

        public void AddVertexAt(int index, Point2d point, double bulge, double startWidth, double endWidth)
        {
            vertices.Insert(index, new Vertex { P = point, Bulge = bulge, StartWidth = startWidth, EndWidth = endWidth });
            NotifyModified();
        }

        public void RemoveVertexAt(int index) { vertices.RemoveAt(index); NotifyModified(); }
        public void Reset(bool reuse, int vertices) { if (!reuse) this.vertices.Clear(); else this.vertices.RemoveRange(Math.Min(vertices, this.vertices.Count), Math.Max(0, this.vertices.Count - vertices)); }
        public Point2d GetPoint2dAt(int index) => vertices[index].P;
        public Point3d GetPoint3dAt(int index) => new Point3d(vertices[index].P.X, vertices[index].P.Y, Elevation).TransformBy(Ocs);
        public void SetPointAt(int index, Point2d point) { var v = vertices[index]; v.P = point; vertices[index] = v; NotifyModified(); }
        public double GetBulgeAt(int index) => vertices[index].Bulge;
        public void SetBulgeAt(int index, double bulge) { var v = vertices[index]; v.Bulge = bulge; vertices[index] = v; NotifyModified(); }
        public double GetStartWidthAt(int index) => vertices[index].StartWidth;
        public double GetEndWidthAt(int index) => vertices[index].EndWidth;
        public void SetStartWidthAt(int index, double width) { var v = vertices[index]; v.StartWidth = width; vertices[index] = v; }
        public void SetEndWidthAt(int index, double width) { var v = vertices[index]; v.EndWidth = width; vertices[index] = v; }

        public SegmentType GetSegmentType(int index)
        {
            if (index >= Segments) return vertices.Count == 1 ? SegmentType.Point : SegmentType.Empty;
            Point2d a = vertices[index].P, b = vertices[(index + 1) % vertices.Count].P;
            return a.IsEqualTo(b) ? SegmentType.Coincident : vertices[index].Bulge == 0 ? SegmentType.Line : SegmentType.Arc;
        }

        public LineSegment2d GetLineSegment2dAt(int index) => new LineSegment2d(vertices[index].P, vertices[(index + 1) % vertices.Count].P);
        public LineSegment3d GetLineSegmentAt(int index) => new LineSegment3d(GetPoint3dAt(index), GetPoint3dAt((index + 1) % vertices.Count));

        /// <summary>Centre, radius and signed sweep of the arc segment in plane coordinates.</summary>
        private void ArcOf(int index, out Point2d center, out double radius, out double a0, out double sweep)
        {
            Point2d p = vertices[index].P, q = vertices[(index + 1) % vertices.Count].P;
            double b = vertices[index].Bulge;
            sweep = 4 * Math.Atan(b);
            Vector2d chord = q - p;
            double c = chord.Length;
            Vector2d left = new Vector2d(-chord.Y, chord.X) / c;
            center = p + chord * 0.5 + left * (c / 2 * (1 - b * b) / (2 * b));
            radius = (p - center).Length;
            a0 = Math.Atan2(p.Y - center.Y, p.X - center.X);
        }

        /// <summary>A line or an arc per segment, with this polyline's properties.</summary>
        public override void Explode(DBObjectCollection entitySet)
        {
            for (int i = 0; i < Segments; i++)
            {
                Entity e;
                SegmentType t = GetSegmentType(i);
                if (t == SegmentType.Line) e = new Line(GetPoint3dAt(i), GetPoint3dAt((i + 1) % vertices.Count));
                else if (t == SegmentType.Arc)
                {
                    ArcOf(i, out Point2d c, out double r, out double a0, out double sweep);
                    double start = sweep > 0 ? a0 : a0 + sweep, end = sweep > 0 ? a0 + sweep : a0;
                    e = new Arc(new Point3d(c.X, c.Y, Elevation).TransformBy(Ocs), Normal, r, start, end);
                }
                else continue;
                e.SetPropertiesFrom(this);
                entitySet.Add(e);
            }
        }

        public CircularArc2d GetArcSegment2dAt(int index)
        {
            ArcOf(index, out Point2d c, out double r, out double a0, out double sweep);
            return new CircularArc2d(vertices[index].P, c + new Vector2d(Math.Cos(a0 + sweep / 2), Math.Sin(a0 + sweep / 2)) * r, vertices[(index + 1) % vertices.Count].P);
        }

        public CircularArc3d GetArcSegmentAt(int index)
        {
            ArcOf(index, out Point2d c, out double r, out double a0, out double sweep);
            Point2d mid = c + new Vector2d(Math.Cos(a0 + sweep / 2), Math.Sin(a0 + sweep / 2)) * r;
            return new CircularArc3d(GetPoint3dAt(index), new Point3d(mid.X, mid.Y, Elevation).TransformBy(Ocs), GetPoint3dAt((index + 1) % vertices.Count));
        }

        private double SegmentLength(int i)
        {
            if (vertices[i].Bulge == 0) return (vertices[(i + 1) % vertices.Count].P - vertices[i].P).Length;
            ArcOf(i, out _, out double r, out _, out double sweep);
            return r * Math.Abs(sweep);
        }

        private Point2d SegmentPoint(int i, double f)
        {
            if (vertices[i].Bulge == 0) return vertices[i].P + (vertices[(i + 1) % vertices.Count].P - vertices[i].P) * f;
            ArcOf(i, out Point2d c, out double r, out double a0, out double sweep);
            return c + new Vector2d(Math.Cos(a0 + sweep * f), Math.Sin(a0 + sweep * f)) * r;
        }

        public override double StartParam => 0;
        public override double EndParam => Segments;
        public override double Length => Enumerable.Range(0, Segments).Sum(SegmentLength);

        private void Split(double t, out int i, out double f)
        {
            CheckParameter(t);
            i = Math.Min((int)Math.Floor(t), Math.Max(0, Segments - 1));
            f = t - i;
        }

        public override Point3d GetPointAtParameter(double t)
        {
            if (Segments == 0) return vertices.Count == 0 ? throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "The polyline has no vertices.") : GetPoint3dAt(0);
            Split(t, out int i, out double f);
            Point2d p = SegmentPoint(i, f);
            return new Point3d(p.X, p.Y, Elevation).TransformBy(Ocs);
        }

        public override Vector3d GetFirstDerivative(double t)
        {
            Split(t, out int i, out double f);
            Vector2d d;
            if (vertices[i].Bulge == 0) d = vertices[(i + 1) % vertices.Count].P - vertices[i].P;
            else
            {
                ArcOf(i, out _, out double r, out double a0, out double sweep);
                double a = a0 + sweep * f;
                d = new Vector2d(-Math.Sin(a), Math.Cos(a)) * (r * sweep);
            }
            return new Vector3d(d.X, d.Y, 0).TransformBy(Ocs);
        }

        public override double GetDistanceAtParameter(double t)
        {
            Split(t, out int i, out double f);
            return Enumerable.Range(0, i).Sum(SegmentLength) + SegmentLength(i) * f;
        }

        public override double GetParameterAtDistance(double d)
        {
            if (d < -1e-9 || d > Length + 1e-9) throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "Distance " + d + " is outside 0.." + Length + ".");
            for (int i = 0; i < Segments; i++)
            {
                double l = SegmentLength(i);
                if (d <= l || i == Segments - 1) return i + (l == 0 ? 0 : Math.Min(1, Math.Max(0, d / l)));
                d -= l;
            }
            return 0;
        }

        internal override double ClosestParameter(Point3d point)
        {
            Point3d local = point.TransformBy(Matrix3d.WorldToPlane(Normal));
            var p = new Point2d(local.X, local.Y);
            double best = 0, bestD = double.MaxValue;
            for (int i = 0; i < Segments; i++)
            {
                double f;
                if (vertices[i].Bulge == 0)
                {
                    Vector2d d = vertices[(i + 1) % vertices.Count].P - vertices[i].P;
                    f = d.LengthSqrd == 0 ? 0 : Math.Max(0, Math.Min(1, (p - vertices[i].P).DotProduct(d) / d.LengthSqrd));
                }
                else
                {
                    ArcOf(i, out Point2d c, out _, out double a0, out double sweep);
                    double a = Math.Atan2(p.Y - c.Y, p.X - c.X) - a0;
                    if (sweep > 0) { while (a < 0) a += 2 * Math.PI; } else { while (a > 0) a -= 2 * Math.PI; }
                    f = a / sweep;
                    if (f > 1) f = (Math.Abs(a - sweep) < Math.Abs(2 * Math.PI - Math.Abs(a))) ? 1 : 0;
                }
                double dist = SegmentPoint(i, f).GetDistanceTo(p);
                if (dist < bestD - 1e-12) { bestD = dist; best = i + f; }
            }
            return best;
        }

        internal override IList<Point3d> Tessellate()
        {
            var pts = new List<Point3d>();
            for (int i = 0; i < Segments; i++)
            {
                int n = vertices[i].Bulge == 0 ? 1 : 90;
                for (int k = 0; k < n; k++) { Point2d p = SegmentPoint(i, (double)k / n); pts.Add(new Point3d(p.X, p.Y, Elevation).TransformBy(Ocs)); }
            }
            if (vertices.Count > 0) pts.Add(closed ? pts[0] : GetPoint3dAt(vertices.Count - 1));
            return pts;
        }

        /// <summary>Enclosed area including the arc segments (0 when open).</summary>
        public override double Area
        {
            get
            {
                if (vertices.Count < 3 && !HasBulges) return 0;
                double a = 0;
                for (int i = 0; i < vertices.Count; i++)
                {
                    Point2d p = vertices[i].P, q = vertices[(i + 1) % vertices.Count].P;
                    a += (p.X * q.Y - q.X * p.Y) / 2;
                    if (vertices[i].Bulge != 0 && (closed || i < vertices.Count - 1))
                    {
                        ArcOf(i, out _, out double r, out _, out double sweep);
                        a += r * r / 2 * (sweep - Math.Sin(sweep));
                    }
                }
                return Math.Abs(a);
            }
        }

        public override void TransformBy(Matrix3d m)
        {
            var pts = Enumerable.Range(0, vertices.Count).Select(i => GetPoint3dAt(i).TransformBy(m)).ToList();
            Vector3d n = Normal.TransformBy(m).GetNormal();
            bool mirrored = m.Determinant() < 0;
            Normal = n;
            Matrix3d w2p = Matrix3d.WorldToPlane(n);
            for (int i = 0; i < vertices.Count; i++)
            {
                Point3d l = pts[i].TransformBy(w2p);
                var v = vertices[i]; v.P = new Point2d(l.X, l.Y); if (mirrored) v.Bulge = -v.Bulge; vertices[i] = v;
                Elevation = l.Z;
            }
            if (mirrored) Normal = n;   // the arc direction follows the mirrored bulges
            NotifyModified();
        }

        public override void ReverseCurve()
        {
            var rev = new List<Vertex>();
            for (int i = vertices.Count - 1; i >= 0; i--)
            {
                var v = vertices[i];
                int prev = i - 1 >= 0 ? i - 1 : (closed ? vertices.Count - 1 : -1);
                v.Bulge = prev >= 0 ? -vertices[prev].Bulge : 0;
                rev.Add(v);
            }
            vertices = rev;
            NotifyModified();
        }

        /// <summary>Straight-segment polylines only: each segment moved to the right by the distance, corners joined.</summary>
        public override DBObjectCollection GetOffsetCurves(double distance)
        {
            if (HasBulges) throw NotHere("GetOffsetCurves with arc segments");
            var lines = new List<(Point2d a, Point2d b)>();
            for (int i = 0; i < Segments; i++)
            {
                Point2d a = vertices[i].P, b = vertices[(i + 1) % vertices.Count].P;
                Vector2d d = (b - a).GetNormal();
                Vector2d right = new Vector2d(d.Y, -d.X) * distance;
                lines.Add((a + right, b + right));
            }
            var res = (Polyline)Clone();
            res.vertices.Clear();
            int count = closed ? lines.Count : lines.Count + 1;
            for (int k = 0; k < count; k++)
            {
                Point2d p;
                if (!closed && k == 0) p = lines[0].a;
                else if (!closed && k == lines.Count) p = lines[lines.Count - 1].b;
                else
                {
                    var l1 = lines[(k - 1 + lines.Count) % lines.Count]; var l2 = lines[k % lines.Count];
                    Point2d[] x = new Line2d(l1.a, l1.b).IntersectWith(new Line2d(l2.a, l2.b));
                    p = x.Length > 0 ? x[0] : l2.a;
                }
                res.vertices.Add(new Vertex { P = p });
            }
            return new DBObjectCollection { res };
        }

        /// <summary>Pieces between the given parameters; arc segments keep their curvature.</summary>
        public override DBObjectCollection GetSplitCurves(DoubleCollection parameters)
        {
            var cuts = parameters.Where(t => t > 1e-12 && t < EndParam - 1e-12).Distinct().OrderBy(t => t).ToList();
            var res = new DBObjectCollection();
            double from = 0;
            foreach (double to in cuts.Concat(new[] { EndParam }))
            {
                res.Add(Piece(from, to));
                from = to;
            }
            return res;
        }

        private Polyline Piece(double from, double to)
        {
            var p = (Polyline)Clone();
            p.vertices.Clear(); p.closed = false;
            double t = from;
            while (t < to - 1e-12)
            {
                int i = Math.Min((int)Math.Floor(t + 1e-12), Segments - 1);
                double f0 = t - i, f1 = Math.Min(1, to - i);
                double bulge = vertices[i].Bulge == 0 ? 0 : Math.Tan(Math.Atan(vertices[i].Bulge) * (f1 - f0));
                p.vertices.Add(new Vertex { P = SegmentPoint(i, f0), Bulge = bulge });
                t = i + f1;
            }
            int last = Math.Min((int)Math.Floor(to - 1e-12), Segments - 1);
            p.vertices.Add(new Vertex { P = SegmentPoint(last, to - last) });
            return p;
        }

        public void ConvertFrom(Entity polyline, bool transferId) => throw NotHere("ConvertFrom");
        public Polyline2d ConvertTo(bool transferId) => throw NotHere("ConvertTo");
        public bool OnSegmentAt(int index, Point2d point, double tolerance) => GetLineSegment2dAt(index).IsOn(point);
    }
}
