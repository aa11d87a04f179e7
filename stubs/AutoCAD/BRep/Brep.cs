// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
using System.Linq;

namespace Autodesk.AutoCAD.BoundaryRepresentation
{
    public partial class BoundaryLoop
    {
        public BoundaryLoop() { }
        public virtual Autodesk.AutoCAD.BoundaryRepresentation.BrepEdgeCollection Edges { get; set; }
        public virtual Autodesk.AutoCAD.BoundaryRepresentation.LoopType LoopType { get; set; }
    }

    public partial class Brep : System.IDisposable
    {
        public Brep() { }
        /// <summary>
        /// The B-rep of a solid made by extrusion (Solid3d.Extrude/CreateExtrudedSolid): one complex and shell holding
        /// a planar bottom face, a top face and one side face per profile edge, with their loops, straight edges
        /// (shared between the faces they bound) and vertices. Other entities give an empty B-rep (IsNull).
        /// </summary>
        public Brep(Autodesk.AutoCAD.DatabaseServices.Entity entity)
        {
            Solid = entity as Autodesk.AutoCAD.DatabaseServices.Solid3d;
            var prism = Solid?.Extrusion;
            IsNull = prism == null;
            if (prism == null) return;
            var shell = new Shell { Faces = new BrepFaceCollection() };
            var complex = new Complex { Shells = new BrepShellCollection() };
            complex.Shells.Add(shell); Complexes.Add(complex); Shells.Add(shell);
            var vertices = new System.Collections.Generic.Dictionary<Autodesk.AutoCAD.Geometry.Point3d, Vertex>();
            var edges = new System.Collections.Generic.Dictionary<(Autodesk.AutoCAD.Geometry.Point3d, Autodesk.AutoCAD.Geometry.Point3d), Edge>();
            Vertex VertexAt(Autodesk.AutoCAD.Geometry.Point3d p)
            {
                if (!vertices.TryGetValue(p, out Vertex v)) { vertices[p] = v = new Vertex { Point = p }; Vertices.Add(v); }
                return v;
            }
            var all = new System.Collections.Generic.List<Autodesk.AutoCAD.Geometry.Point3d>();
            var faces = prism.Faces();
            // The side faces' edges are made first, so that each side face's loop starts along its own edge's direction.
            foreach (var (loops, _) in faces.Skip(2))
                for (int i = 0; i < loops[0].Count; i++)
                {
                    Autodesk.AutoCAD.Geometry.Point3d a = loops[0][i], b = loops[0][(i + 1) % loops[0].Count];
                    if (edges.ContainsKey((a, b)) || edges.ContainsKey((b, a))) continue;
                    edges[(a, b)] = new Edge { Curve = new Autodesk.AutoCAD.Geometry.LineSegment3d(a, b), Vertex1 = VertexAt(a), Vertex2 = VertexAt(b) };
                }
            var listed = new System.Collections.Generic.HashSet<Edge>();
            foreach (var (loops, normal) in faces)
            {
                var face = new Face { Brep = this, Loops = new FaceLoopCollection(), Surface = new Autodesk.AutoCAD.Geometry.Plane(loops[0][0], normal), Polygon = loops, Normal = normal };
                double area = 0;
                for (int k = 0; k < loops.Count; k++)
                {
                    var pts = loops[k];
                    var loop = new BoundaryLoop { Edges = new BrepEdgeCollection(), LoopType = k == 0 ? LoopType.LoopExterior : LoopType.LoopInterior };
                    for (int i = 0; i < pts.Count; i++)
                    {
                        Autodesk.AutoCAD.Geometry.Point3d a = pts[i], b = pts[(i + 1) % pts.Count];
                        if (!edges.TryGetValue((a, b), out Edge e) && !edges.TryGetValue((b, a), out e))
                            edges[(a, b)] = e = new Edge { Curve = new Autodesk.AutoCAD.Geometry.LineSegment3d(a, b), Vertex1 = VertexAt(a), Vertex2 = VertexAt(b) };
                        if (listed.Add(e)) Edges.Add(e);
                        loop.Edges.Add(e);
                        area += 0.5 * (a - pts[0]).CrossProduct(b - pts[0]).DotProduct(normal);
                    }
                    face.Loops.Add(loop);
                }
                var box = new Autodesk.AutoCAD.DatabaseServices.Extents3d();
                foreach (var p in loops[0]) { box.AddPoint(p); all.Add(p); }
                face.BoundBlock = new Autodesk.AutoCAD.Geometry.BoundBlock3d(box.MinPoint, box.MaxPoint);
                face.Area = System.Math.Abs(area);
                shell.Faces.Add(face); Faces.Add(face);
            }
            var ext = new Autodesk.AutoCAD.DatabaseServices.Extents3d();
            foreach (var p in all) ext.AddPoint(p);
            BoundBlock = new Autodesk.AutoCAD.Geometry.BoundBlock3d(ext.MinPoint, ext.MaxPoint);
        }
        public virtual void Dispose() { }
        public virtual Autodesk.AutoCAD.Geometry.BoundBlock3d BoundBlock { get; set; }
        public virtual Autodesk.AutoCAD.BoundaryRepresentation.BrepComplexCollection Complexes { get; set; } = new Autodesk.AutoCAD.BoundaryRepresentation.BrepComplexCollection();
        public virtual Autodesk.AutoCAD.BoundaryRepresentation.BrepEdgeCollection Edges { get; set; } = new Autodesk.AutoCAD.BoundaryRepresentation.BrepEdgeCollection();
        public virtual Autodesk.AutoCAD.BoundaryRepresentation.BrepFaceCollection Faces { get; set; } = new Autodesk.AutoCAD.BoundaryRepresentation.BrepFaceCollection();
        public virtual Autodesk.AutoCAD.BoundaryRepresentation.BrepEntity GetPointContainment(Autodesk.AutoCAD.Geometry.Point3d point3d, out Autodesk.AutoCAD.Geometry.PointContainment pointContainment) { pointContainment = default; return default; }
        public virtual bool IsNull { get; set; }
        public virtual Autodesk.AutoCAD.BoundaryRepresentation.BrepShellCollection Shells { get; set; } = new Autodesk.AutoCAD.BoundaryRepresentation.BrepShellCollection();
        public virtual Autodesk.AutoCAD.DatabaseServices.Solid3d Solid { get; set; }
        public virtual Autodesk.AutoCAD.BoundaryRepresentation.BrepVertexCollection Vertices { get; set; } = new Autodesk.AutoCAD.BoundaryRepresentation.BrepVertexCollection();
    }

    public partial class BrepComplexCollection : System.Collections.Generic.IEnumerable<Autodesk.AutoCAD.BoundaryRepresentation.Complex>
    {
        public BrepComplexCollection() { }
        private readonly System.Collections.Generic.List<Autodesk.AutoCAD.BoundaryRepresentation.Complex> items = new System.Collections.Generic.List<Autodesk.AutoCAD.BoundaryRepresentation.Complex>();
        internal void Add(Autodesk.AutoCAD.BoundaryRepresentation.Complex item) => items.Add(item);
        public Autodesk.AutoCAD.BoundaryRepresentation.BrepComplexEnumerator GetEnumerator() => new Autodesk.AutoCAD.BoundaryRepresentation.BrepComplexEnumerator(items);
        System.Collections.Generic.IEnumerator<Autodesk.AutoCAD.BoundaryRepresentation.Complex> System.Collections.Generic.IEnumerable<Autodesk.AutoCAD.BoundaryRepresentation.Complex>.GetEnumerator() => GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class BrepComplexEnumerator : System.Collections.Generic.IEnumerator<Autodesk.AutoCAD.BoundaryRepresentation.Complex>
    {
        public BrepComplexEnumerator() { }
        private readonly System.Collections.Generic.IList<Autodesk.AutoCAD.BoundaryRepresentation.Complex> items; private int index = -1;
        internal BrepComplexEnumerator(System.Collections.Generic.IList<Autodesk.AutoCAD.BoundaryRepresentation.Complex> items) { this.items = items; }
        public Autodesk.AutoCAD.BoundaryRepresentation.Complex Current => items[index];
        object System.Collections.IEnumerator.Current => Current;
        public bool MoveNext() => ++index < items.Count;
        public void Reset() { index = -1; }
        public void Dispose() { }
    }

    public partial class BrepEdgeCollection : System.Collections.Generic.IEnumerable<Autodesk.AutoCAD.BoundaryRepresentation.Edge>
    {
        public BrepEdgeCollection() { }
        private readonly System.Collections.Generic.List<Autodesk.AutoCAD.BoundaryRepresentation.Edge> items = new System.Collections.Generic.List<Autodesk.AutoCAD.BoundaryRepresentation.Edge>();
        internal void Add(Autodesk.AutoCAD.BoundaryRepresentation.Edge item) => items.Add(item);
        public Autodesk.AutoCAD.BoundaryRepresentation.BrepEdgeEnumerator GetEnumerator() => new Autodesk.AutoCAD.BoundaryRepresentation.BrepEdgeEnumerator(items);
        System.Collections.Generic.IEnumerator<Autodesk.AutoCAD.BoundaryRepresentation.Edge> System.Collections.Generic.IEnumerable<Autodesk.AutoCAD.BoundaryRepresentation.Edge>.GetEnumerator() => GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class BrepEdgeEnumerator : System.Collections.Generic.IEnumerator<Autodesk.AutoCAD.BoundaryRepresentation.Edge>
    {
        public BrepEdgeEnumerator() { }
        private readonly System.Collections.Generic.IList<Autodesk.AutoCAD.BoundaryRepresentation.Edge> items; private int index = -1;
        internal BrepEdgeEnumerator(System.Collections.Generic.IList<Autodesk.AutoCAD.BoundaryRepresentation.Edge> items) { this.items = items; }
        public Autodesk.AutoCAD.BoundaryRepresentation.Edge Current => items[index];
        object System.Collections.IEnumerator.Current => Current;
        public bool MoveNext() => ++index < items.Count;
        public void Reset() { index = -1; }
        public void Dispose() { }
    }

    public partial class BrepEntity : System.IDisposable
    {
        public BrepEntity() { }
        public virtual void Dispose() { }
    }

    public partial class BrepFaceCollection : System.Collections.Generic.IEnumerable<Autodesk.AutoCAD.BoundaryRepresentation.Face>
    {
        public BrepFaceCollection() { }
        private readonly System.Collections.Generic.List<Autodesk.AutoCAD.BoundaryRepresentation.Face> items = new System.Collections.Generic.List<Autodesk.AutoCAD.BoundaryRepresentation.Face>();
        internal void Add(Autodesk.AutoCAD.BoundaryRepresentation.Face item) => items.Add(item);
        public Autodesk.AutoCAD.BoundaryRepresentation.BrepFaceEnumerator GetEnumerator() => new Autodesk.AutoCAD.BoundaryRepresentation.BrepFaceEnumerator(items);
        System.Collections.Generic.IEnumerator<Autodesk.AutoCAD.BoundaryRepresentation.Face> System.Collections.Generic.IEnumerable<Autodesk.AutoCAD.BoundaryRepresentation.Face>.GetEnumerator() => GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class BrepFaceEnumerator : System.Collections.Generic.IEnumerator<Autodesk.AutoCAD.BoundaryRepresentation.Face>
    {
        public BrepFaceEnumerator() { }
        private readonly System.Collections.Generic.IList<Autodesk.AutoCAD.BoundaryRepresentation.Face> items; private int index = -1;
        internal BrepFaceEnumerator(System.Collections.Generic.IList<Autodesk.AutoCAD.BoundaryRepresentation.Face> items) { this.items = items; }
        public Autodesk.AutoCAD.BoundaryRepresentation.Face Current => items[index];
        object System.Collections.IEnumerator.Current => Current;
        public bool MoveNext() => ++index < items.Count;
        public void Reset() { index = -1; }
        public void Dispose() { }
    }

    public partial class BrepShellCollection : System.Collections.Generic.IEnumerable<Autodesk.AutoCAD.BoundaryRepresentation.Shell>
    {
        public BrepShellCollection() { }
        private readonly System.Collections.Generic.List<Autodesk.AutoCAD.BoundaryRepresentation.Shell> items = new System.Collections.Generic.List<Autodesk.AutoCAD.BoundaryRepresentation.Shell>();
        internal void Add(Autodesk.AutoCAD.BoundaryRepresentation.Shell item) => items.Add(item);
        public Autodesk.AutoCAD.BoundaryRepresentation.BrepShellEnumerator GetEnumerator() => new Autodesk.AutoCAD.BoundaryRepresentation.BrepShellEnumerator(items);
        System.Collections.Generic.IEnumerator<Autodesk.AutoCAD.BoundaryRepresentation.Shell> System.Collections.Generic.IEnumerable<Autodesk.AutoCAD.BoundaryRepresentation.Shell>.GetEnumerator() => GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class BrepShellEnumerator : System.Collections.Generic.IEnumerator<Autodesk.AutoCAD.BoundaryRepresentation.Shell>
    {
        public BrepShellEnumerator() { }
        private readonly System.Collections.Generic.IList<Autodesk.AutoCAD.BoundaryRepresentation.Shell> items; private int index = -1;
        internal BrepShellEnumerator(System.Collections.Generic.IList<Autodesk.AutoCAD.BoundaryRepresentation.Shell> items) { this.items = items; }
        public Autodesk.AutoCAD.BoundaryRepresentation.Shell Current => items[index];
        object System.Collections.IEnumerator.Current => Current;
        public bool MoveNext() => ++index < items.Count;
        public void Reset() { index = -1; }
        public void Dispose() { }
    }

    public partial class BrepVertexCollection : System.Collections.Generic.IEnumerable<Autodesk.AutoCAD.BoundaryRepresentation.Vertex>
    {
        public BrepVertexCollection() { }
        private readonly System.Collections.Generic.List<Autodesk.AutoCAD.BoundaryRepresentation.Vertex> items = new System.Collections.Generic.List<Autodesk.AutoCAD.BoundaryRepresentation.Vertex>();
        internal void Add(Autodesk.AutoCAD.BoundaryRepresentation.Vertex item) => items.Add(item);
        public Autodesk.AutoCAD.BoundaryRepresentation.BrepVertexEnumerator GetEnumerator() => new Autodesk.AutoCAD.BoundaryRepresentation.BrepVertexEnumerator(items);
        System.Collections.Generic.IEnumerator<Autodesk.AutoCAD.BoundaryRepresentation.Vertex> System.Collections.Generic.IEnumerable<Autodesk.AutoCAD.BoundaryRepresentation.Vertex>.GetEnumerator() => GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class BrepVertexEnumerator : System.Collections.Generic.IEnumerator<Autodesk.AutoCAD.BoundaryRepresentation.Vertex>
    {
        public BrepVertexEnumerator() { }
        private readonly System.Collections.Generic.IList<Autodesk.AutoCAD.BoundaryRepresentation.Vertex> items; private int index = -1;
        internal BrepVertexEnumerator(System.Collections.Generic.IList<Autodesk.AutoCAD.BoundaryRepresentation.Vertex> items) { this.items = items; }
        public Autodesk.AutoCAD.BoundaryRepresentation.Vertex Current => items[index];
        object System.Collections.IEnumerator.Current => Current;
        public bool MoveNext() => ++index < items.Count;
        public void Reset() { index = -1; }
        public void Dispose() { }
    }

    public partial class Complex
    {
        public Complex() { }
        public virtual Autodesk.AutoCAD.BoundaryRepresentation.BrepShellCollection Shells { get; set; }
    }

    public partial class Edge
    {
        public Edge() { }
        public virtual Autodesk.AutoCAD.Geometry.Curve3d Curve { get; set; }
        public virtual Autodesk.AutoCAD.Geometry.NurbCurve3d GetCurveAsNurb() { return default; }
        public virtual Autodesk.AutoCAD.DatabaseServices.FullSubentityPath SubentityPath { get; set; }
        public virtual Autodesk.AutoCAD.BoundaryRepresentation.Vertex Vertex1 { get; set; }
        public virtual Autodesk.AutoCAD.BoundaryRepresentation.Vertex Vertex2 { get; set; }
    }

    public partial class Element2d : System.IDisposable
    {
        public Element2d() { }
        internal Autodesk.AutoCAD.Geometry.Vector3d Normal;
        public virtual void Dispose() { }
        public virtual Autodesk.AutoCAD.Geometry.Vector3d GetNormal() => Normal;
        public virtual Autodesk.AutoCAD.BoundaryRepresentation.Element2dNodeCollection Nodes { get; set; }
    }

    public partial class Element2dNodeCollection : System.Collections.Generic.IEnumerable<Autodesk.AutoCAD.BoundaryRepresentation.Node2d>
    {
        public Element2dNodeCollection() { }
        private readonly System.Collections.Generic.List<Autodesk.AutoCAD.BoundaryRepresentation.Node2d> items = new System.Collections.Generic.List<Autodesk.AutoCAD.BoundaryRepresentation.Node2d>();
        internal void Add(Autodesk.AutoCAD.BoundaryRepresentation.Node2d item) => items.Add(item);
        public Autodesk.AutoCAD.BoundaryRepresentation.Element2dNodeEnumerator GetEnumerator() => new Autodesk.AutoCAD.BoundaryRepresentation.Element2dNodeEnumerator(items);
        System.Collections.Generic.IEnumerator<Autodesk.AutoCAD.BoundaryRepresentation.Node2d> System.Collections.Generic.IEnumerable<Autodesk.AutoCAD.BoundaryRepresentation.Node2d>.GetEnumerator() => GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class Element2dNodeEnumerator : System.Collections.Generic.IEnumerator<Autodesk.AutoCAD.BoundaryRepresentation.Node2d>
    {
        public Element2dNodeEnumerator() { }
        private readonly System.Collections.Generic.IList<Autodesk.AutoCAD.BoundaryRepresentation.Node2d> items; private int index = -1;
        internal Element2dNodeEnumerator(System.Collections.Generic.IList<Autodesk.AutoCAD.BoundaryRepresentation.Node2d> items) { this.items = items; }
        public Autodesk.AutoCAD.BoundaryRepresentation.Node2d Current => items[index];
        object System.Collections.IEnumerator.Current => Current;
        public bool MoveNext() => ++index < items.Count;
        public void Reset() { index = -1; }
        public void Dispose() { }
    }

    public partial class Face : System.IDisposable
    {
        public Face() { }
        public virtual void Dispose() { }
        public virtual double Area { get; set; }
        public virtual Autodesk.AutoCAD.Geometry.BoundBlock3d BoundBlock { get; set; }
        public virtual Autodesk.AutoCAD.BoundaryRepresentation.Brep Brep { get; set; }
        public virtual double GetArea() => Area;
        public virtual Autodesk.AutoCAD.DatabaseServices.Surface GetSurface() { return default; }
        public virtual Autodesk.AutoCAD.Geometry.Point3d GetVertexAt() { return default; }
        public virtual bool IsEdgeVisibleAt { get; set; }
        public virtual bool IsOrientToSurface { get; set; }
        public virtual Autodesk.AutoCAD.BoundaryRepresentation.FaceLoopCollection Loops { get; set; }
        public virtual void MakeEdgeInvisibleAt() { }
        public virtual void MakeEdgeVisibleAt() { }
        public virtual void SetVertexAt() { }
        public virtual Autodesk.AutoCAD.DatabaseServices.FullSubentityPath SubentityPath { get; set; }
        public virtual Autodesk.AutoCAD.Geometry.Surface Surface { get; set; }
        /// <summary>The planar face's loops (outer first, counter-clockwise about Normal, holes clockwise) and outward normal.</summary>
        internal System.Collections.Generic.List<System.Collections.Generic.List<Autodesk.AutoCAD.Geometry.Point3d>> Polygon;
        internal Autodesk.AutoCAD.Geometry.Vector3d Normal;
    }

    public partial class FaceLoopCollection : System.Collections.Generic.IEnumerable<Autodesk.AutoCAD.BoundaryRepresentation.BoundaryLoop>
    {
        public FaceLoopCollection() { }
        private readonly System.Collections.Generic.List<Autodesk.AutoCAD.BoundaryRepresentation.BoundaryLoop> items = new System.Collections.Generic.List<Autodesk.AutoCAD.BoundaryRepresentation.BoundaryLoop>();
        internal void Add(Autodesk.AutoCAD.BoundaryRepresentation.BoundaryLoop item) => items.Add(item);
        public Autodesk.AutoCAD.BoundaryRepresentation.FaceLoopEnumerator GetEnumerator() => new Autodesk.AutoCAD.BoundaryRepresentation.FaceLoopEnumerator(items);
        System.Collections.Generic.IEnumerator<Autodesk.AutoCAD.BoundaryRepresentation.BoundaryLoop> System.Collections.Generic.IEnumerable<Autodesk.AutoCAD.BoundaryRepresentation.BoundaryLoop>.GetEnumerator() => GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class FaceLoopEnumerator : System.Collections.Generic.IEnumerator<Autodesk.AutoCAD.BoundaryRepresentation.BoundaryLoop>
    {
        public FaceLoopEnumerator() { }
        private readonly System.Collections.Generic.IList<Autodesk.AutoCAD.BoundaryRepresentation.BoundaryLoop> items; private int index = -1;
        internal FaceLoopEnumerator(System.Collections.Generic.IList<Autodesk.AutoCAD.BoundaryRepresentation.BoundaryLoop> items) { this.items = items; }
        public Autodesk.AutoCAD.BoundaryRepresentation.BoundaryLoop Current => items[index];
        object System.Collections.IEnumerator.Current => Current;
        public bool MoveNext() => ++index < items.Count;
        public void Reset() { index = -1; }
        public void Dispose() { }
    }

    /// <summary>
    /// The mesh of the faces put in the filter: each planar face (all the stand-in's B-rep has) is laid in its plane,
    /// each hole is bridged to its outer loop at the nearest vertex pair whose bridge crosses no edge, and the polygon is
    /// cut into triangles by clipping ears; each element is a triangle, counter-clockwise about the face's outward normal.
    /// The control's spacing and subdivisions are not followed (a planar face needs none).
    /// </summary>
    public partial class Mesh2d : System.IDisposable
    {
        public Mesh2d() { }
        public Mesh2d(Autodesk.AutoCAD.BoundaryRepresentation.Mesh2dFilter mesh2dFilter)
        {
            foreach (Face face in mesh2dFilter.Faces)
                if (face.Polygon != null)
                    foreach (var tri in Triangulate(face.Polygon, face.Normal))
                    {
                        var nodes = new Element2dNodeCollection();
                        foreach (var p in tri) nodes.Add(new Node2d { Point = p });
                        Element2ds.Add(new Element2d { Nodes = nodes, Normal = face.Normal });
                    }
        }
        public virtual void Dispose() { }
        public virtual Autodesk.AutoCAD.BoundaryRepresentation.Mesh2dElement2dCollection Element2ds { get; set; } = new Mesh2dElement2dCollection();

        private static System.Collections.Generic.List<Autodesk.AutoCAD.Geometry.Point3d[]> Triangulate(
            System.Collections.Generic.List<System.Collections.Generic.List<Autodesk.AutoCAD.Geometry.Point3d>> loops, Autodesk.AutoCAD.Geometry.Vector3d normal)
        {
            var tris = new System.Collections.Generic.List<Autodesk.AutoCAD.Geometry.Point3d[]>();
            Autodesk.AutoCAD.Geometry.Vector3d n = normal.GetNormal(), u = n.GetPerpendicularVector().GetNormal(), w = n.CrossProduct(u);
            Autodesk.AutoCAD.Geometry.Point3d o = loops[0][0];
            Autodesk.AutoCAD.Geometry.Point2d P(Autodesk.AutoCAD.Geometry.Point3d p) => new Autodesk.AutoCAD.Geometry.Point2d((p - o).DotProduct(u), (p - o).DotProduct(w));
            double Cross(Autodesk.AutoCAD.Geometry.Point2d a, Autodesk.AutoCAD.Geometry.Point2d b, Autodesk.AutoCAD.Geometry.Point2d c) => (b.X - a.X) * (c.Y - a.Y) - (b.Y - a.Y) * (c.X - a.X);
            double Area(System.Collections.Generic.List<Autodesk.AutoCAD.Geometry.Point3d> l) => Enumerable.Range(0, l.Count).Sum(i => Cross(P(o), P(l[i]), P(l[(i + 1) % l.Count]))) / 2;
            bool Crosses(Autodesk.AutoCAD.Geometry.Point2d a, Autodesk.AutoCAD.Geometry.Point2d b, Autodesk.AutoCAD.Geometry.Point2d c, Autodesk.AutoCAD.Geometry.Point2d d) =>
                !(a.IsEqualTo(c) || a.IsEqualTo(d) || b.IsEqualTo(c) || b.IsEqualTo(d)) && Cross(a, b, c) * Cross(a, b, d) < 0 && Cross(c, d, a) * Cross(c, d, b) < 0;

            var outers = loops.Where(l => Area(l) > 0).Select(l => new System.Collections.Generic.List<Autodesk.AutoCAD.Geometry.Point3d>(l)).ToList();
            var holes = loops.Where(l => Area(l) < 0).OrderByDescending(l => l.Max(p => P(p).X)).ToList();
            for (int h = 0; h < holes.Count; h++)
            {
                var hole = holes[h];
                var outer = outers.FirstOrDefault(l => Autodesk.AutoCAD.DatabaseServices.Section.Inside(P(hole[0]), l.Select(P).ToList()));
                if (outer == null) continue;
                var edges = outers.Concat(holes.Skip(h)).ToList();
                int bi = -1, bj = -1; double best = double.MaxValue;
                for (int i = 0; i < hole.Count; i++)
                    for (int j = 0; j < outer.Count; j++)
                    {
                        double d = hole[i].DistanceTo(outer[j]);
                        if (d >= best) continue;
                        Autodesk.AutoCAD.Geometry.Point2d a = P(hole[i]), b = P(outer[j]);
                        if (edges.Any(l => Enumerable.Range(0, l.Count).Any(k => Crosses(a, b, P(l[k]), P(l[(k + 1) % l.Count]))))) continue;
                        best = d; bi = i; bj = j;
                    }
                if (bi < 0) continue;
                // outer[bj], then the hole from hole[bi] round to hole[bi] again, then back to outer[bj].
                var bridge = hole.Skip(bi).Concat(hole.Take(bi + 1)).ToList();
                bridge.Add(outer[bj]);
                outer.InsertRange(bj + 1, bridge);
            }

            foreach (var poly in outers)
            {
                var idx = Enumerable.Range(0, poly.Count).ToList();
                while (idx.Count > 3)
                {
                    int ear = -1, flat = -1;
                    for (int k = 0; k < idx.Count && ear < 0; k++)
                    {
                        Autodesk.AutoCAD.Geometry.Point3d a = poly[idx[(k + idx.Count - 1) % idx.Count]], b = poly[idx[k]], c = poly[idx[(k + 1) % idx.Count]];
                        Autodesk.AutoCAD.Geometry.Point2d pa = P(a), pb = P(b), pc = P(c);
                        double turn = Cross(pa, pb, pc), len = pa.GetDistanceTo(pb) + pb.GetDistanceTo(pc);
                        // A vertex on a straight run (or the tip of a bridge's spike) is dropped when no ear is left.
                        if (System.Math.Abs(turn) <= 1e-12 * len * len) { flat = k; continue; }
                        if (turn < 0) continue;
                        bool empty = idx.All(m =>
                        {
                            Autodesk.AutoCAD.Geometry.Point3d q3 = poly[m];
                            if (q3.IsEqualTo(a) || q3.IsEqualTo(b) || q3.IsEqualTo(c)) return true;
                            Autodesk.AutoCAD.Geometry.Point2d q = P(q3);
                            return Cross(pa, pb, q) < 0 || Cross(pb, pc, q) < 0 || Cross(pc, pa, q) < 0;
                        });
                        if (empty) ear = k;
                    }
                    if (ear < 0 && flat < 0) break;
                    int at = ear >= 0 ? ear : flat;
                    if (ear >= 0) tris.Add(new[] { poly[idx[(at + idx.Count - 1) % idx.Count]], poly[idx[at]], poly[idx[(at + 1) % idx.Count]] });
                    idx.RemoveAt(at);
                }
                if (idx.Count == 3 && Cross(P(poly[idx[0]]), P(poly[idx[1]]), P(poly[idx[2]])) > 0) tris.Add(new[] { poly[idx[0]], poly[idx[1]], poly[idx[2]] });
            }
            return tris;
        }
    }

    public partial class Mesh2dControl : System.IDisposable
    {
        public Mesh2dControl() { }
        public virtual void Dispose() { }
        public virtual double AngleTolerance { get; set; }
        public virtual double DistanceTolerance() { return default; }
        public virtual int ElementShape() { return default; }
        public virtual double MaxAngleBetweenNormals { get; set; }
        public virtual double MaxAspectRatio { get; set; }
        public virtual double MaxNodeSpacing { get; set; }
        public virtual uint MaxSubdivisions { get; set; }
    }

    public partial class Mesh2dElement2dCollection : System.Collections.Generic.IEnumerable<Autodesk.AutoCAD.BoundaryRepresentation.Element2d>
    {
        public Mesh2dElement2dCollection() { }
        private readonly System.Collections.Generic.List<Autodesk.AutoCAD.BoundaryRepresentation.Element2d> items = new System.Collections.Generic.List<Autodesk.AutoCAD.BoundaryRepresentation.Element2d>();
        internal void Add(Autodesk.AutoCAD.BoundaryRepresentation.Element2d item) => items.Add(item);
        public Autodesk.AutoCAD.BoundaryRepresentation.Mesh2dElement2dEnumerator GetEnumerator() => new Autodesk.AutoCAD.BoundaryRepresentation.Mesh2dElement2dEnumerator(items);
        System.Collections.Generic.IEnumerator<Autodesk.AutoCAD.BoundaryRepresentation.Element2d> System.Collections.Generic.IEnumerable<Autodesk.AutoCAD.BoundaryRepresentation.Element2d>.GetEnumerator() => GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class Mesh2dElement2dEnumerator : System.Collections.Generic.IEnumerator<Autodesk.AutoCAD.BoundaryRepresentation.Element2d>
    {
        public Mesh2dElement2dEnumerator() { }
        private readonly System.Collections.Generic.IList<Autodesk.AutoCAD.BoundaryRepresentation.Element2d> items; private int index = -1;
        internal Mesh2dElement2dEnumerator(System.Collections.Generic.IList<Autodesk.AutoCAD.BoundaryRepresentation.Element2d> items) { this.items = items; }
        public Autodesk.AutoCAD.BoundaryRepresentation.Element2d Current => items[index];
        object System.Collections.IEnumerator.Current => Current;
        public bool MoveNext() => ++index < items.Count;
        public void Reset() { index = -1; }
        public void Dispose() { }
    }

    /// <summary>The faces to mesh: a B-rep's faces or single faces.</summary>
    public partial class Mesh2dFilter : System.IDisposable
    {
        public Mesh2dFilter() { }
        internal readonly System.Collections.Generic.List<Face> Faces = new System.Collections.Generic.List<Face>();
        public virtual void Dispose() { }
        public virtual void Add() { }
        public virtual void Insert(Autodesk.AutoCAD.BoundaryRepresentation.Brep brep, Autodesk.AutoCAD.BoundaryRepresentation.Mesh2dControl mesh2dControl) => Faces.AddRange(brep.Faces);
        public virtual void Insert(Autodesk.AutoCAD.BoundaryRepresentation.Face face, Autodesk.AutoCAD.BoundaryRepresentation.Mesh2dControl mesh2dControl) => Faces.Add(face);
    }

    public partial class Node2d : System.IDisposable
    {
        public Node2d() { }
        public virtual Autodesk.AutoCAD.Geometry.Point3d Point { get; set; }
        public void Dispose() { }
    }

    public partial class Shell
    {
        public Shell() { }
        public virtual Autodesk.AutoCAD.BoundaryRepresentation.BrepFaceCollection Faces { get; set; }
    }

    public partial class Vertex
    {
        public Vertex() { }
        public virtual Autodesk.AutoCAD.Geometry.Point3d Point { get; set; }
    }
}
