// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class Section : Autodesk.AutoCAD.DatabaseServices.Entity
    {
        public Section() { }
        /// <summary>A section through the line of the first two points, its plane standing along the vertical direction.</summary>
        public Section(Autodesk.AutoCAD.Geometry.Point3dCollection point3dCollection, Autodesk.AutoCAD.Geometry.Vector3d vector3d)
        {
            if (point3dCollection != null && point3dCollection.Count > 1) { start = point3dCollection[0]; end = point3dCollection[1]; }
            VerticalDirection = vector3d;
        }
        private Point3d start, end;

        /// <summary>
        /// Cuts the entity by the section's plane (through the section line, along the vertical direction). The stand-in
        /// cuts solids made by extrusion (Solid3d.Extrusion): value (intersection boundary) gets one closed polyline
        /// lying in the plane for each loop of the cut, value2 (intersection fill) one region for each outer loop, the
        /// loops inside it taken off as holes. Background, foreground and tangency lines (value3..value5) stay empty, as
        /// do all five for other entities or when the plane misses the solid.
        /// </summary>
        public virtual void GenerateSectionGeometry(Autodesk.AutoCAD.DatabaseServices.Entity entity, out System.Array value, out System.Array value2, out System.Array value3, out System.Array value4, out System.Array value5)
        {
            var boundary = new List<Entity>();
            var fill = new List<Entity>();
            Vector3d n = (end - start).CrossProduct(VerticalDirection);
            if ((entity as Solid3d)?.Extrusion is Solid3d.Prism prism && n.Length > 1e-12)
            {
                n = n.GetNormal();
                List<List<Point3d>> loops = Cut(prism, start, n);
                Matrix3d toPlane = Matrix3d.WorldToPlane(n);
                var plines = loops.Select(l =>
                {
                    var pl = new Polyline { Normal = n, Elevation = l[0].TransformBy(toPlane).Z };
                    pl.SetPropertiesFrom(entity);
                    for (int i = 0; i < l.Count; i++) { Point3d q = l[i].TransformBy(toPlane); pl.AddVertexAt(i, new Point2d(q.X, q.Y), 0, 0, 0); }
                    pl.Closed = true;
                    return pl;
                }).ToList();
                boundary.AddRange(plines);
                // A loop inside an odd number of others is a hole of the smallest loop around it.
                var flat = loops.Select(l => l.Select(p => p.TransformBy(toPlane)).Select(p => new Point2d(p.X, p.Y)).ToList()).ToList();
                var regions = plines.Select(pl => (Region)Region.CreateFromCurves(new DBObjectCollection { pl })[0]).ToList();
                var around = flat.Select((l, i) => Enumerable.Range(0, flat.Count).Where(j => j != i && Inside(l[0], flat[j])).ToList()).ToList();
                for (int i = 0; i < loops.Count; i++)
                {
                    if (around[i].Count % 2 == 0) continue;
                    int outer = around[i].Where(j => around[j].Count % 2 == 0).OrderBy(j => regions[j].Area).First();
                    regions[outer].BooleanOperation(BooleanOperationType.BoolSubtract, regions[i]);
                }
                for (int i = 0; i < loops.Count; i++)
                    if (around[i].Count % 2 == 0) { regions[i].SetPropertiesFrom(entity); fill.Add(regions[i]); }
            }
            value = boundary.ToArray(); value2 = fill.ToArray();
            value3 = new Entity[0]; value4 = new Entity[0]; value5 = new Entity[0];
        }

        /// <summary>
        /// The loops where the plane (o, n) crosses the prism: each face's edges are cut where their ends lie on either
        /// side (a point on the plane counts as in front), the crossings of a face paired along its trace, and the
        /// segments joined end to end.
        /// </summary>
        private static List<List<Point3d>> Cut(Solid3d.Prism prism, Point3d o, Vector3d n)
        {
            double Side(Point3d p) { double d = (p - o).DotProduct(n); return System.Math.Abs(d) < 1e-9 ? 0 : d; }
            Point3d Cross(Point3d a, Point3d b)
            {
                if (Side(a) == 0) return a;
                if (Side(b) == 0) return b;
                // The same point for the edge in either direction, so that the faces' segments meet exactly.
                if (a.X > b.X || a.X == b.X && (a.Y > b.Y || a.Y == b.Y && a.Z > b.Z)) { Point3d t = a; a = b; b = t; }
                double da = Side(a), db = Side(b);
                return a + (b - a) * (da / (da - db));
            }
            var segments = new List<(Point3d A, Point3d B)>();
            foreach (var (faceLoops, normal) in prism.Faces())
            {
                Vector3d trace = n.CrossProduct(normal);
                if (trace.Length < 1e-9) continue;
                var hits = new List<Point3d>();
                foreach (List<Point3d> loop in faceLoops)
                    for (int i = 0; i < loop.Count; i++)
                    {
                        Point3d a = loop[i], b = loop[(i + 1) % loop.Count];
                        if (Side(a) >= 0 != Side(b) >= 0) hits.Add(Cross(a, b));
                    }
                hits = hits.OrderBy(p => (p - Point3d.Origin).DotProduct(trace)).ToList();
                for (int i = 0; i + 1 < hits.Count; i += 2)
                    if (!hits[i].IsEqualTo(hits[i + 1])) segments.Add((hits[i], hits[i + 1]));
            }
            var loops = new List<List<Point3d>>();
            while (segments.Count > 0)
            {
                var chain = new List<Point3d> { segments[0].A, segments[0].B };
                segments.RemoveAt(0);
                while (!chain[chain.Count - 1].Equals(chain[0]))
                {
                    Point3d tail = chain[chain.Count - 1];
                    int k = segments.FindIndex(s => s.A.Equals(tail) || s.B.Equals(tail));
                    if (k < 0) break;
                    chain.Add(segments[k].A.Equals(tail) ? segments[k].B : segments[k].A);
                    segments.RemoveAt(k);
                }
                if (chain.Count > 3 && chain[chain.Count - 1].Equals(chain[0])) { chain.RemoveAt(chain.Count - 1); loops.Add(chain); }
            }
            return loops;
        }

        /// <summary>Even-odd test of the point against the polygon (also the B-rep mesher's hole test).</summary>
        internal static bool Inside(Point2d p, List<Point2d> poly)
        {
            bool inside = false;
            for (int i = 0, j = poly.Count - 1; i < poly.Count; j = i++)
                if (poly[i].Y > p.Y != poly[j].Y > p.Y && p.X < (poly[j].X - poly[i].X) * (p.Y - poly[i].Y) / (poly[j].Y - poly[i].Y) + poly[i].X)
                    inside = !inside;
            return inside;
        }
        public virtual string Name { get; set; }
        public virtual void SetHeight(object value, double value1) { }
        /// <summary>The section's SectionSettings object, made in the drawing on first use.</summary>
        public virtual Autodesk.AutoCAD.DatabaseServices.ObjectId Settings
        {
            get
            {
                if (settings.IsNull && Database != null) settings = Database.AddObject(new Autodesk.AutoCAD.DatabaseServices.SectionSettings(), ObjectId);
                return settings;
            }
        }
        private Autodesk.AutoCAD.DatabaseServices.ObjectId settings;
        public virtual object State { get; set; }
        public virtual Autodesk.AutoCAD.Geometry.Vector3d VerticalDirection { get; set; }
        public virtual Autodesk.AutoCAD.Geometry.Vector3d ViewingDirection { get; set; }
    }
}
