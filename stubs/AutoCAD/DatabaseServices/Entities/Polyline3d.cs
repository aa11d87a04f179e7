// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>A 3D polyline of straight segments; its vertices are PolylineVertex3d objects (parameter i + f on segment i).</summary>
    public partial class Polyline3d : Curve, IEnumerable<ObjectId>
    {
        private List<PolylineVertex3d> vertices = new List<PolylineVertex3d>();
        private bool closed;

        public Polyline3d() { }

        public Polyline3d(Poly3dType type, Point3dCollection points, bool closed)
        {
            PolyType = type;
            this.closed = closed;
            foreach (Point3d p in points) vertices.Add(new PolylineVertex3d(p));
        }

        public Poly3dType PolyType { get; set; }
        public override bool Closed { get => closed; set { closed = value; NotifyModified(); } }
        private IList<Point3d> Points => vertices.Where(v => !v.IsErased).Select(v => v.Position).ToList();
        private int Segments { get { int n = Points.Count; return n < 2 ? 0 : closed ? n : n - 1; } }

        protected override void CloneMembers(DBObject source) => vertices = vertices.Select(v => new PolylineVertex3d(v.Position)).ToList();

        internal override void OnAppended()
        {
            base.OnAppended();
            foreach (var v in vertices) if (v.ObjectId.IsNull) Database.AddObject(v, ObjectId);
        }

        public ObjectId AppendVertex(PolylineVertex3d vertex)
        {
            vertices.Add(vertex);
            vertex.Owner = this;
            NotifyModified();
            return Database == null ? ObjectId.Null : Database.AddObject(vertex, ObjectId);
        }

        public void ConvertToPolyType(Poly3dType type) => PolyType = type;

        /// <summary>The ids of the vertices (null ids while the polyline is not in a drawing).</summary>
        public IEnumerator<ObjectId> GetEnumerator() => vertices.Where(v => !v.IsErased).Select(v => v.ObjectId).ToList().GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        public override double EndParam => Segments;
        public override double Length { get { var p = Points; return Enumerable.Range(0, Segments).Sum(i => p[i].DistanceTo(p[(i + 1) % p.Count])); } }

        public override Point3d GetPointAtParameter(double t)
        {
            CheckParameter(t);
            var p = Points;
            if (Segments == 0) return p[0];
            int i = Math.Min((int)Math.Floor(t), Segments - 1);
            return p[i] + (p[(i + 1) % p.Count] - p[i]) * (t - i);
        }

        public override Vector3d GetFirstDerivative(double t)
        {
            var p = Points;
            int i = Math.Min((int)Math.Floor(t), Segments - 1);
            return p[(i + 1) % p.Count] - p[i];
        }

        public override double GetDistanceAtParameter(double t)
        {
            CheckParameter(t);
            var p = Points;
            int i = Math.Min((int)Math.Floor(t), Math.Max(0, Segments - 1));
            double d = 0;
            for (int k = 0; k < i; k++) d += p[k].DistanceTo(p[(k + 1) % p.Count]);
            return Segments == 0 ? 0 : d + p[i].DistanceTo(p[(i + 1) % p.Count]) * (t - i);
        }

        public override double GetParameterAtDistance(double d)
        {
            var p = Points;
            if (d < -1e-9 || d > Length + 1e-9) throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "Distance " + d + " is outside 0.." + Length + ".");
            for (int i = 0; i < Segments; i++)
            {
                double l = p[i].DistanceTo(p[(i + 1) % p.Count]);
                if (d <= l || i == Segments - 1) return i + (l == 0 ? 0 : Math.Min(1, d / l));
                d -= l;
            }
            return 0;
        }

        internal override double ClosestParameter(Point3d point)
        {
            var p = Points;
            double best = 0, bestD = double.MaxValue;
            for (int i = 0; i < Segments; i++)
            {
                Vector3d d = p[(i + 1) % p.Count] - p[i];
                double f = d.LengthSqrd == 0 ? 0 : Math.Max(0, Math.Min(1, (point - p[i]).DotProduct(d) / d.LengthSqrd));
                double dist = (p[i] + d * f).DistanceTo(point);
                if (dist < bestD) { bestD = dist; best = i + f; }
            }
            return best;
        }

        internal override IList<Point3d> Tessellate() { var p = Points.ToList(); if (closed && p.Count > 0) p.Add(p[0]); return p; }

        public override Vector3d CurveNormal
        {
            get
            {
                var p = Points; Vector3d n = new Vector3d();
                for (int i = 0; i < p.Count; i++) n += p[i].GetAsVector().CrossProduct(p[(i + 1) % p.Count].GetAsVector());
                return n.Length == 0 ? Vector3d.ZAxis : n.GetNormal();
            }
        }

        public override void TransformBy(Matrix3d m)
        {
            foreach (var v in vertices) v.Position = v.Position.TransformBy(m);
            NotifyModified();
        }

        public override void ReverseCurve() { vertices.Reverse(); NotifyModified(); }

        public override DBObjectCollection GetSplitCurves(DoubleCollection parameters)
        {
            var res = new DBObjectCollection();
            var cuts = parameters.Where(t => t > 1e-12 && t < EndParam - 1e-12).OrderBy(t => t).Concat(new[] { EndParam }).ToList();
            double from = 0;
            var p = Points;
            foreach (double to in cuts)
            {
                var pts = new Point3dCollection { GetPointAtParameter(from) };
                for (int k = (int)Math.Floor(from) + 1; k < to - 1e-12; k++) pts.Add(p[k % p.Count]);
                pts.Add(GetPointAtParameter(to));
                var piece = new Polyline3d(PolyType, pts, false);
                piece.SetPropertiesFrom(this);
                res.Add(piece);
                from = to;
            }
            return res;
        }
    }

    /// <summary>A vertex of a 3D polyline.</summary>
    public partial class PolylineVertex3d : Vertex
    {
        private Point3d position;

        public PolylineVertex3d() { }
        public PolylineVertex3d(Point3d position) { this.position = position; }

        internal Polyline3d Owner { get; set; }
        public Point3d Position { get => position; set { position = value; NotifyModified(); } }
        public Vertex3dType VertexType { get; set; }
        internal override IEnumerable<Point3d> ExtentsPoints() { yield return position; }
        public override void TransformBy(Matrix3d m) => Position = position.TransformBy(m);
    }
}
