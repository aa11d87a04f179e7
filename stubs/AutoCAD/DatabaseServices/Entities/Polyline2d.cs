// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>
    /// A heavy 2D polyline ("POLYLINE"): its vertices are Vertex2d objects of their own, in the plane given by
    /// Normal and Elevation, with bulges. The geometry (parameter i + f on segment i) is that of the same vertices
    /// as a lightweight polyline.
    /// </summary>
    public partial class Polyline2d : Autodesk.AutoCAD.DatabaseServices.Curve, System.Collections.Generic.IEnumerable<Autodesk.AutoCAD.DatabaseServices.ObjectId>
    {
        private List<Vertex2d> vertices = new List<Vertex2d>();
        private bool closed;
        private double elevation;

        public Polyline2d() { }

        public Polyline2d(Poly2dType type, Point3dCollection vertices, double elevation, bool closed, double startWidth, double endWidth, DoubleCollection bulges)
        {
            PolyType = type;
            this.elevation = elevation;
            this.closed = closed;
            DefaultStartWidth = startWidth;
            DefaultEndWidth = endWidth;
            for (int i = 0; i < vertices.Count; i++)
                this.vertices.Add(new Vertex2d(new Point3d(vertices[i].X, vertices[i].Y, elevation), bulges != null && i < bulges.Count ? bulges[i] : 0, startWidth, endWidth, 0));
        }

        /// <summary>The ids of the vertices (null ids while the polyline is not in a drawing).</summary>
        public System.Collections.Generic.IEnumerator<Autodesk.AutoCAD.DatabaseServices.ObjectId> GetEnumerator() => Live.Select(v => v.ObjectId).ToList().GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        public ObjectId AppendVertex(Vertex2d vertex)
        {
            vertices.Add(vertex);
            vertex.Position = new Point3d(vertex.Position.X, vertex.Position.Y, elevation);
            NotifyModified();
            return Database == null ? ObjectId.Null : Database.AddObject(vertex, ObjectId);
        }

        /// <summary>The plane's height along the normal; the vertices move with it.</summary>
        public virtual double Elevation
        {
            get => elevation;
            set { elevation = value; foreach (var v in vertices) v.Position = new Point3d(v.Position.X, v.Position.Y, value); NotifyModified(); }
        }
        public virtual Autodesk.AutoCAD.Geometry.Vector3d Normal { get; set; } = Vector3d.ZAxis;
        public virtual Autodesk.AutoCAD.DatabaseServices.Poly2dType PolyType { get; set; }
        public double DefaultStartWidth { get; set; }
        public double DefaultEndWidth { get; set; }
        public override bool Closed { get => closed; set { closed = value; NotifyModified(); } }
        public override Vector3d CurveNormal => Normal;

        private IEnumerable<Vertex2d> Live => vertices.Where(v => !v.IsErased);

        protected override void CloneMembers(DBObject source) => vertices = vertices.Select(v => new Vertex2d(v.Position, v.Bulge, v.StartWidth, v.EndWidth, v.Tangent)).ToList();

        internal override void OnAppended()
        {
            base.OnAppended();
            foreach (var v in vertices) if (v.ObjectId.IsNull) Database.AddObject(v, ObjectId);
        }

        /// <summary>The same vertices as a lightweight polyline, which gives the geometry.</summary>
        private Polyline Shape
        {
            get
            {
                var p = new Polyline { Elevation = elevation, Normal = Normal, Closed = closed };
                foreach (var v in Live) p.AddVertexAt(p.NumberOfVertices, new Point2d(v.Position.X, v.Position.Y), v.Bulge, v.StartWidth, v.EndWidth);
                return p;
            }
        }

        /// <summary>Takes the vertices, plane and closure of a lightweight polyline (after a change made on the shape).</summary>
        private void Take(Polyline p)
        {
            var live = Live.ToList();
            for (int i = 0; i < p.NumberOfVertices; i++)
            {
                Vertex2d v = i < live.Count ? live[i] : new Vertex2d();
                Point2d q = p.GetPoint2dAt(i);
                v.Position = new Point3d(q.X, q.Y, p.Elevation);
                v.Bulge = p.GetBulgeAt(i);
                if (i >= live.Count) AppendVertex(v);
            }
            elevation = p.Elevation;
            Normal = p.Normal;
            closed = p.Closed;
            NotifyModified();
        }

        private static Polyline2d From(Polyline p)
        {
            var res = new Polyline2d { Normal = p.Normal, elevation = p.Elevation, closed = p.Closed };
            for (int i = 0; i < p.NumberOfVertices; i++)
                res.vertices.Add(new Vertex2d(new Point3d(p.GetPoint2dAt(i).X, p.GetPoint2dAt(i).Y, p.Elevation), p.GetBulgeAt(i), 0, 0, 0));
            return res;
        }

        public override double EndParam => Shape.EndParam;
        public override double Length => Shape.Length;
        public override double Area => Shape.Area;
        public override Point3d GetPointAtParameter(double t) => Shape.GetPointAtParameter(t);
        public override Vector3d GetFirstDerivative(double t) => Shape.GetFirstDerivative(t);
        public override double GetDistanceAtParameter(double t) => Shape.GetDistanceAtParameter(t);
        public override double GetParameterAtDistance(double d) => Shape.GetParameterAtDistance(d);
        internal override double ClosestParameter(Point3d point) => Shape.ClosestParameter(point);
        internal override IList<Point3d> Tessellate() => Shape.Tessellate();

        public override void TransformBy(Matrix3d m) { var p = Shape; p.TransformBy(m); Take(p); }
        public override void ReverseCurve() { var p = Shape; p.ReverseCurve(); Take(p); }

        /// <summary>A line or an arc per segment, with this polyline's properties.</summary>
        public override void Explode(DBObjectCollection entitySet)
        {
            var parts = new DBObjectCollection();
            Shape.Explode(parts);
            foreach (Entity e in parts) { e.SetPropertiesFrom(this); entitySet.Add(e); }
        }

        public override DBObjectCollection GetOffsetCurves(double distance) => Heavy(Shape.GetOffsetCurves(distance));
        public override DBObjectCollection GetSplitCurves(DoubleCollection parameters) => Heavy(Shape.GetSplitCurves(parameters));

        private DBObjectCollection Heavy(DBObjectCollection light)
        {
            var res = new DBObjectCollection();
            foreach (Polyline p in light) { var h = From(p); h.SetPropertiesFrom(this); h.PolyType = PolyType; res.Add(h); }
            return res;
        }
    }
}
