// Stand-in for Civil 3D's land objects behind its COM interop (Autodesk.AECC.Interop.Land): TIN surfaces, their
// definition (points, point files, pasted surfaces, boundaries), alignments and profiles, kept in the stand-in's
// in-memory drawing. Written from the callers (part 054), not the product.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Autodesk.AECC.Interop.Land;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;

namespace Autodesk.AECC.Interop.StandIn
{
    /// <summary>A Civil 3D object that is an entity of the drawing; its COM object is itself behind the COM bridge.</summary>
    public abstract class CivilEntity : Entity
    {
        public string Name { get; set; }
        public string Description { get; set; }
        /// <summary>The object id as COM gives it (the unmanaged pointer, see ObjectId.OldIdPtr).</summary>
        public int ObjectID => UnmanagedObject.ToInt32();
        public override object AcadObject { get => ComBridge.Wrap(this, typeof(Autodesk.AutoCAD.Interop.Common.AcadEntity)); set { } }
        public void Delete() => Erase();

        /// <summary>Appends the object to the model space of the drawing.</summary>
        internal T AppendTo<T>(Database db) where T : CivilEntity
        {
            ((BlockTableRecord)SymbolUtilityServices.GetBlockModelSpaceId(db).Target).AppendEntity(this);
            return (T)this;
        }

        internal static IEnumerable<T> All<T>(Database db) where T : CivilEntity => db.ModelSpaceEntities.OfType<T>();
    }

    /// <summary>A list as the COM collections give it: Count, Item(index), enumeration.</summary>
    public class CivilList<T> : IEnumerable<T>
    {
        private readonly Func<IList<T>> items;
        public CivilList(Func<IList<T>> items) { this.items = items; }
        public CivilList(IList<T> items) { this.items = () => items; }
        public int Count => items().Count;
        public T Item(int index) => items()[index];
        public IEnumerator<T> GetEnumerator() => items().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>Plane geometry the surfaces need: Delaunay triangulation and point-in-polygon tests (XY).</summary>
    internal static class Tin
    {
        internal const double Tol = 1e-7;

        /// <summary>Delaunay triangles (Bowyer-Watson) of the points, counter-clockwise, as index triples.</summary>
        internal static List<int[]> Triangulate(IList<Point3d> pts)
        {
            var result = new List<int[]>();
            int n = pts.Count;
            if (n < 3) return result;
            double minX = pts.Min(p => p.X), minY = pts.Min(p => p.Y), maxX = pts.Max(p => p.X), maxY = pts.Max(p => p.Y);
            double d = Math.Max(maxX - minX, maxY - minY) * 20 + 1, cx = (minX + maxX) / 2, cy = (minY + maxY) / 2;
            var v = new List<Point2d>(pts.Select(p => new Point2d(p.X, p.Y)))
            {
                new Point2d(cx - d, cy - d), new Point2d(cx + d, cy - d), new Point2d(cx, cy + d),
            };
            var tris = new List<int[]> { new[] { n, n + 1, n + 2 } };
            for (int i = 0; i < n; i++)
            {
                Point2d p = v[i];
                var bad = tris.Where(t => InCircle(v[t[0]], v[t[1]], v[t[2]], p)).ToList();
                var edges = new List<int[]>();
                foreach (int[] t in bad)
                    for (int k = 0; k < 3; k++)
                    {
                        int a = t[k], b = t[(k + 1) % 3];
                        int shared = edges.FindIndex(e => e[0] == b && e[1] == a);
                        if (shared >= 0) edges.RemoveAt(shared); else edges.Add(new[] { a, b });
                    }
                tris.RemoveAll(bad.Contains);
                foreach (int[] e in edges) tris.Add(new[] { e[0], e[1], i });
            }
            foreach (int[] t in tris)
                if (t.All(k => k < n) && Math.Abs(Cross(v[t[0]], v[t[1]], v[t[2]])) > Tol) result.Add(t);
            return result;
        }

        private static double Cross(Point2d a, Point2d b, Point2d c) => (b.X - a.X) * (c.Y - a.Y) - (b.Y - a.Y) * (c.X - a.X);

        private static bool InCircle(Point2d a, Point2d b, Point2d c, Point2d p)
        {
            double ax = a.X - p.X, ay = a.Y - p.Y, bx = b.X - p.X, by = b.Y - p.Y, cx = c.X - p.X, cy = c.Y - p.Y;
            double det = (ax * ax + ay * ay) * (bx * cy - cx * by) - (bx * bx + by * by) * (ax * cy - cx * ay) + (cx * cx + cy * cy) * (ax * by - bx * ay);
            return Cross(a, b, c) > 0 ? det > Tol : det < -Tol;
        }

        /// <summary>The elevation of the triangle at (x, y), or null when the point is outside it.</summary>
        internal static double? ElevationIn(Point3d a, Point3d b, Point3d c, double x, double y)
        {
            double det = (b.Y - c.Y) * (a.X - c.X) + (c.X - b.X) * (a.Y - c.Y);
            if (Math.Abs(det) < 1e-12) return null;
            double l1 = ((b.Y - c.Y) * (x - c.X) + (c.X - b.X) * (y - c.Y)) / det;
            double l2 = ((c.Y - a.Y) * (x - c.X) + (a.X - c.X) * (y - c.Y)) / det;
            double l3 = 1 - l1 - l2;
            const double e = 1e-9;
            if (l1 < -e || l2 < -e || l3 < -e) return null;
            return l1 * a.Z + l2 * b.Z + l3 * c.Z;
        }

        /// <summary>Even-odd test of (x, y) against the polygon's XY outline.</summary>
        internal static bool Inside(IList<Point3d> poly, double x, double y)
        {
            bool inside = false;
            for (int i = 0, j = poly.Count - 1; i < poly.Count; j = i++)
            {
                Point3d a = poly[i], b = poly[j];
                if ((a.Y > y) != (b.Y > y) && x < (b.X - a.X) * (y - a.Y) / (b.Y - a.Y) + a.X) inside = !inside;
            }
            return inside;
        }
    }

    /// <summary>
    /// A TIN surface (DXF AECC_TIN_SURFACE). Its definition is a list of operations replayed in order: points
    /// (added or read from point files), pasted surfaces (their triangles replace the data they cover),
    /// data-clip boundaries (later data outside them is dropped) and hide boundaries (triangles inside are hidden).
    /// </summary>
    public sealed class CivilTinSurface : CivilEntity, AeccSurface, AeccTinSurface
    {
        private abstract class Operation { }
        private sealed class AddPointsOp : Operation { public List<Point3d> Points; }
        private sealed class PasteOp : Operation { public List<Point3d[]> Triangles; }
        private sealed class BoundaryOp : Operation { public List<Point3d> Polygon; public AeccBoundaryType Type; public string Name; }

        private List<Operation> operations = new List<Operation>();
        private List<Point3d> vertices;
        private List<Point3d[]> triangles;
        private List<List<Point3d>> hidden;

        public CivilTinSurface() { Boundaries = new BoundaryList(this); PointFiles = new PointFileList(this); DefinitionProperties = new DefinitionSettings(); }

        public string Style { get; set; }
        public AeccSurfaceBoundaries Boundaries { get; private set; }
        public AeccSurfacePointFiles PointFiles { get; private set; }
        public AeccTinSurfaceDefinitionProperties DefinitionProperties { get; private set; }

        /// <summary>Adds points to the definition.</summary>
        public void AddPoints(IEnumerable<Point3d> points) => Add(new AddPointsOp { Points = points.ToList() });

        private void Add(Operation op) { operations.Add(op); vertices = null; triangles = null; NotifyModified(); }

        /// <summary>The other surface's triangles replace this surface's data inside them.</summary>
        public void PasteSurface(AeccTinSurface aeccTinSurface)
        {
            var other = (CivilTinSurface)ComBridge.Unwrap(aeccTinSurface);
            if (other == this) throw new COMException("A surface cannot be pasted into itself.");
            Add(new PasteOp { Triangles = other.Triangles.Select(t => (Point3d[])t.Clone()).ToList() });
        }

        /// <summary>The TIN's points as x,y,z triples.</summary>
        public object Points => Vertices.SelectMany(p => new[] { p.X, p.Y, p.Z }).ToArray();

        /// <summary>The visible triangles as x,y,z of their three vertices.</summary>
        public object OutputTriangles => Triangles.SelectMany(t => t).SelectMany(p => new[] { p.X, p.Y, p.Z }).ToArray();

        /// <summary>The elevation at (x, y); none outside the triangles or inside a hide boundary.</summary>
        public double FindElevationAtXY(double x, double y)
        {
            foreach (Point3d[] t in Triangles)
            {
                double? z = Tin.ElevationIn(t[0], t[1], t[2], x, y);
                if (z.HasValue && !hidden.Any(h => Tin.Inside(h, x, y))) return z.Value;
            }
            throw new COMException("No surface elevation at " + x.ToString(CultureInfo.InvariantCulture) + "," + y.ToString(CultureInfo.InvariantCulture) + " on " + Name + ".");
        }

        /// <summary>A copy with the same definition, in the same drawing, named "Name (n)".</summary>
        public object Copy()
        {
            var names = new HashSet<string>(All<CivilTinSurface>(Database).Select(s => s.Name));
            int k = 1;
            while (names.Contains(Name + " (" + k + ")")) k++;
            var copy = new CivilTinSurface { Name = Name + " (" + k + ")", Description = Description, Style = Style };
            copy.operations = new List<Operation>(operations);
            copy.AppendTo<CivilTinSurface>(Database).Layer = Layer;
            return copy;
        }

        private List<Point3d> Vertices { get { Build(); return vertices; } }
        private List<Point3d[]> Triangles { get { Build(); return triangles; } }

        private void Build()
        {
            if (triangles != null) return;
            var pts = new List<Point3d>();
            var clips = new List<List<Point3d>>();
            var hides = new List<List<Point3d>>();
            foreach (Operation op in operations)
            {
                switch (op)
                {
                    case AddPointsOp a:
                        pts.AddRange(a.Points.Where(p => clips.All(c => OnOrInside(c, p))));
                        break;
                    case PasteOp paste:
                        pts.RemoveAll(p => paste.Triangles.Any(t => Tin.ElevationIn(t[0], t[1], t[2], p.X, p.Y).HasValue));
                        pts.AddRange(paste.Triangles.SelectMany(t => t));
                        break;
                    case BoundaryOp b when b.Type == AeccBoundaryType.aeccBoundaryDataClip:
                        clips.Add(b.Polygon);
                        break;
                    case BoundaryOp b:
                        hides.Add(b.Polygon);
                        break;
                }
            }
            // One vertex per XY position: a later point replaces an earlier one at the same place.
            var byXY = new Dictionary<string, Point3d>();
            foreach (Point3d p in pts) byXY[Math.Round(p.X, 6).ToString("R", CultureInfo.InvariantCulture) + " " + Math.Round(p.Y, 6).ToString("R", CultureInfo.InvariantCulture)] = p;
            vertices = byXY.Values.ToList();
            hidden = hides;
            triangles = Tin.Triangulate(vertices)
                .Select(t => new[] { vertices[t[0]], vertices[t[1]], vertices[t[2]] })
                .Where(t => !hides.Any(h => Tin.Inside(h, (t[0].X + t[1].X + t[2].X) / 3, (t[0].Y + t[1].Y + t[2].Y) / 3)))
                .ToList();
        }

        private static bool OnOrInside(List<Point3d> poly, Point3d p)
        {
            if (Tin.Inside(poly, p.X, p.Y)) return true;
            for (int i = 0, j = poly.Count - 1; i < poly.Count; j = i++)
            {
                Vector2d ab = new Vector2d(poly[i].X - poly[j].X, poly[i].Y - poly[j].Y);
                double len2 = ab.X * ab.X + ab.Y * ab.Y;
                double t = len2 == 0 ? 0 : Math.Max(0, Math.Min(1, ((p.X - poly[j].X) * ab.X + (p.Y - poly[j].Y) * ab.Y) / len2));
                double dx = poly[j].X + t * ab.X - p.X, dy = poly[j].Y + t * ab.Y - p.Y;
                if (dx * dx + dy * dy < 1e-10) return true;
            }
            return false;
        }

        internal override IEnumerable<Point3d> ExtentsPoints() => Vertices;

        /// <summary>A boundary of the surface, as Boundaries.Add returns it.</summary>
        public sealed class SurfaceBoundary
        {
            public string Name { get; internal set; }
            public AeccBoundaryType Type { get; internal set; }
        }

        private sealed class BoundaryList : CivilList<SurfaceBoundary>, AeccSurfaceBoundaries
        {
            private readonly CivilTinSurface surface;
            private readonly List<SurfaceBoundary> list;
            private BoundaryList(CivilTinSurface s, List<SurfaceBoundary> l) : base(l) { surface = s; list = l; }
            public BoundaryList(CivilTinSurface s) : this(s, new List<SurfaceBoundary>()) { }
            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

            /// <summary>The polyline's outline, taken when added (deleting the polyline later keeps the boundary).</summary>
            public object Add(object pEntity, string bstrName, AeccBoundaryType type, bool bNonDestructive, double dMidOrdinateDistance)
            {
                object o = ComBridge.Unwrap(pEntity);
                var curve = (o is AcadEntityCom c ? c.Object : o) as Curve;
                if (curve == null) throw new COMException("A boundary must be a polyline.");
                List<Point3d> polygon = curve.Tessellate().ToList();
                if (polygon.Count < 3) throw new COMException("A boundary needs at least three vertices.");
                var b = new SurfaceBoundary { Name = bstrName, Type = type };
                list.Add(b);
                surface.Add(new BoundaryOp { Polygon = polygon, Type = type, Name = bstrName });
                return b;
            }
        }

        private sealed class PointFileList : CivilList<string>, AeccSurfacePointFiles
        {
            private readonly CivilTinSurface surface;
            private readonly List<string> list;
            private PointFileList(CivilTinSurface s, List<string> l) : base(l) { surface = s; list = l; }
            public PointFileList(CivilTinSurface s) : this(s, new List<string>()) { }
            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

            /// <summary>
            /// Reads the point file now. The format's name spells its columns (e.g. "PENZ (space delimited)": point
            /// number, easting, northing, elevation); values are separated by spaces or commas, with a dot as decimal separator.
            /// </summary>
            public void Add(string bstrFileName, string bstrFileFormat, bool bExpandExtents, bool bUseAdjustedElevations, bool bConvertToAlternateUnits)
            {
                string columns = new string((bstrFileFormat ?? "").TakeWhile(char.IsLetter).Select(char.ToUpperInvariant).ToArray());
                int e = columns.IndexOf('E'), n = columns.IndexOf('N'), z = columns.IndexOf('Z');
                if (e < 0 || n < 0 || z < 0) throw new COMException("Unknown point file format \"" + bstrFileFormat + "\".");
                var pts = new List<Point3d>();
                foreach (string line in File.ReadAllLines(bstrFileName))
                {
                    string[] v = line.Split(new[] { ' ', '\t', ',' }, StringSplitOptions.RemoveEmptyEntries);
                    if (v.Length == 0 || line.TrimStart().StartsWith("#")) continue;
                    if (v.Length < columns.Length) throw new COMException("Point file " + bstrFileName + ": too few values in \"" + line + "\".");
                    pts.Add(new Point3d(D(v[e]), D(v[n]), D(v[z])));
                }
                list.Add(bstrFileName);
                surface.AddPoints(pts);
            }

            private static double D(string s) => double.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        private sealed class DefinitionSettings : AeccTinSurfaceDefinitionProperties
        {
            public bool UseAddPoint { get; set; }
        }
    }

    /// <summary>The surfaces of a drawing (IAeccDocument.Surfaces).</summary>
    public sealed class CivilSurfaces : CivilList<AeccSurface>, AeccSurfaces
    {
        private readonly Database db;
        public CivilSurfaces(Database db) : base(() => CivilEntity.All<CivilTinSurface>(db).Cast<AeccSurface>().ToList()) { this.db = db; }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>A new empty TIN surface on the layer of the creation data; a name already used is refused.</summary>
        public AeccTinSurface AddTinSurface(AeccTinCreationData pTinCreationData)
        {
            if (string.IsNullOrEmpty(pTinCreationData.Name)) throw new COMException("A surface needs a name.");
            if (CivilEntity.All<CivilTinSurface>(db).Any(s => s.Name == pTinCreationData.Name))
                throw new COMException("A surface named \"" + pTinCreationData.Name + "\" already exists.");
            var s = new CivilTinSurface { Name = pTinCreationData.Name, Description = pTinCreationData.Description, Style = pTinCreationData.Style };
            s.AppendTo<CivilTinSurface>(db);
            s.Layer = string.IsNullOrEmpty(pTinCreationData.Layer) ? "0" : pTinCreationData.Layer;
            return s;
        }
    }

    /// <summary>
    /// A horizontal alignment (DXF AECC_ALIGNMENT): tangents through its points of intersection, stationed from
    /// StartingStation. Offsets are measured square to it, positive to the right.
    /// </summary>
    public sealed class CivilAlignment : CivilEntity, AeccAlignment
    {
        private readonly List<Point2d> pis = new List<Point2d>();
        public CivilAlignment(IEnumerable<Point2d> points, double startingStation)
        {
            pis.AddRange(points);
            if (pis.Count < 2) throw new ArgumentException("An alignment needs two points.");
            StartingStation = startingStation;
        }

        public double StartingStation { get; }
        public double Length => Enumerable.Range(1, pis.Count - 1).Sum(i => pis[i - 1].GetDistanceTo(pis[i]));
        public double EndingStation => StartingStation + Length;
        public CivilProfile Profile { get; internal set; }

        /// <summary>The stations of the alignment's vertices (its geometry points).</summary>
        public IEnumerable<double> GeometryStations
        {
            get { double s = StartingStation; yield return s; for (int i = 1; i < pis.Count; i++) yield return s += pis[i - 1].GetDistanceTo(pis[i]); }
        }

        /// <summary>The plan position of a station and offset.</summary>
        public Point2d PointAt(double station, double offset)
        {
            if (station < StartingStation - Tin.Tol || station > EndingStation + Tin.Tol)
                throw new COMException("Station " + station.ToString(CultureInfo.InvariantCulture) + " is outside the alignment " + Name + ".");
            double left = station - StartingStation;
            for (int i = 1; i < pis.Count; i++)
            {
                double len = pis[i - 1].GetDistanceTo(pis[i]);
                if (left <= len + Tin.Tol || i == pis.Count - 1)
                {
                    Vector2d dir = (pis[i] - pis[i - 1]).GetNormal();
                    Point2d on = pis[i - 1] + dir * left;
                    return on + new Vector2d(dir.Y, -dir.X) * offset;
                }
                left -= len;
            }
            return pis[0];
        }

        internal override IEnumerable<Point3d> ExtentsPoints() => pis.Select(p => new Point3d(p.X, p.Y, 0));
    }

    /// <summary>A vertical profile of an alignment: straight grades between its points of vertical intersection.</summary>
    public sealed class CivilProfile : AeccProfile
    {
        private readonly List<Point2d> pvis;
        public CivilProfile(string name, IEnumerable<Point2d> stationElevations)
        {
            Name = name;
            pvis = stationElevations.OrderBy(p => p.X).ToList();
            if (pvis.Count < 2) throw new ArgumentException("A profile needs two points.");
        }

        public string Name { get; }

        public double ElevationAt(double value)
        {
            if (value < pvis[0].X - Tin.Tol || value > pvis[pvis.Count - 1].X + Tin.Tol)
                throw new COMException("Station " + value.ToString(CultureInfo.InvariantCulture) + " is outside the profile " + Name + ".");
            for (int i = 1; i < pvis.Count; i++)
                if (value <= pvis[i].X || i == pvis.Count - 1)
                {
                    Point2d a = pvis[i - 1], b = pvis[i];
                    return a.Y + (b.Y - a.Y) * (value - a.X) / (b.X - a.X);
                }
            return pvis[0].Y;
        }
    }
}
