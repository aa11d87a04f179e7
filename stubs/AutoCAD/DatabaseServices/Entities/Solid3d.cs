// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class Solid3d : Autodesk.AutoCAD.DatabaseServices.Entity
    {
        public Solid3d() { }
        public virtual double Area { get; set; }
        /// <summary>
        /// What the stand-in computes (no modeller), from each solid's volume and extents: Unite adds the volumes (the
        /// parts are taken not to overlap) and joins the extents; Subtract leaves the solid as it is when the boxes do
        /// not meet, takes the other's volume off when the other's box lies inside this one's, and otherwise keeps the
        /// extents and no longer knows the volume; Intersect keeps the solid whose box lies inside the other's, leaves
        /// an empty solid when the boxes do not meet, and otherwise keeps the common box without a volume.
        /// The extrusion (and so the faces) is kept only where the solid keeps its own shape or takes the other's.
        /// As in AutoCAD, the argument is left empty.
        /// </summary>
        public virtual void BooleanOperation(Autodesk.AutoCAD.DatabaseServices.BooleanOperationType booleanOperationType, Autodesk.AutoCAD.DatabaseServices.Solid3d solid3d)
        {
            if (solid3d == null || ReferenceEquals(solid3d, this)) return;
            Extents3d? a = hull == null ? null : Region.BoxOf(hull), b = solid3d.hull == null ? null : Region.BoxOf(solid3d.hull);
            switch (booleanOperationType)
            {
                case BooleanOperationType.BoolUnite:
                    volume = volume.HasValue && solid3d.volume.HasValue ? volume + solid3d.volume : null;
                    prism = hull == null ? solid3d.prism : solid3d.hull == null ? prism : null;
                    hull = hull == null ? solid3d.hull : solid3d.hull == null ? hull : hull.Concat(solid3d.hull).ToList();
                    break;
                case BooleanOperationType.BoolSubtract:
                    if (!a.HasValue || !b.HasValue || !Region.Meet(a.Value, b.Value, -1e-9)) break;
                    prism = null;
                    if (Region.Inside(b.Value, a.Value)) volume = volume.HasValue && solid3d.volume.HasValue ? System.Math.Max(0, volume.Value - solid3d.volume.Value) : (double?)null;
                    else volume = null;
                    break;
                case BooleanOperationType.BoolIntersect:
                    if (!a.HasValue || !b.HasValue || !Region.Meet(a.Value, b.Value, -1e-9)) { volume = 0; hull = null; prism = null; }
                    else if (Region.Inside(b.Value, a.Value)) { volume = solid3d.volume; hull = solid3d.hull; prism = solid3d.prism; }
                    else if (!Region.Inside(a.Value, b.Value))
                    {
                        prism = null;
                        var min = new Point3d(System.Math.Max(a.Value.MinPoint.X, b.Value.MinPoint.X), System.Math.Max(a.Value.MinPoint.Y, b.Value.MinPoint.Y), System.Math.Max(a.Value.MinPoint.Z, b.Value.MinPoint.Z));
                        var max = new Point3d(System.Math.Min(a.Value.MaxPoint.X, b.Value.MaxPoint.X), System.Math.Min(a.Value.MaxPoint.Y, b.Value.MaxPoint.Y), System.Math.Min(a.Value.MaxPoint.Z, b.Value.MaxPoint.Z));
                        hull = new List<Point3d> { min, max };
                        volume = null;
                    }
                    break;
            }
            IsNull = hull == null;
            solid3d.hull = null; solid3d.volume = null; solid3d.IsNull = true; solid3d.prism = null;
            NotifyModified();
        }
        public virtual bool CheckInterference() { return default; }
        public virtual void ConvertToBrepAtSubentPaths() { }
        public virtual void CreateBox() { }
        /// <summary>Extrudes a region or closed curve along the vector: area times the vector's height over the profile.</summary>
        public virtual void CreateExtrudedSolid(Autodesk.AutoCAD.DatabaseServices.Entity entity, Autodesk.AutoCAD.Geometry.Vector3d vector3d, Autodesk.AutoCAD.DatabaseServices.SweepOptions sweepOptions)
        {
            double area; Autodesk.AutoCAD.Geometry.Vector3d normal;
            if (entity is Region region) { area = region.Area; normal = region.Normal; }
            else if (entity is Curve curve) { area = curve.Area; normal = curve.CurveNormal; }
            else { volume = null; return; }
            double height = normal.Length > 0 ? System.Math.Abs(vector3d.DotProduct(normal.GetNormal())) : vector3d.Length;
            volume = System.Math.Abs(area) * height;
            ExtrudedBy(entity, vector3d);
        }

        /// <summary>The extents and extrusion of the profile swept along the vector.</summary>
        private void ExtrudedBy(Entity profileEntity, Vector3d up)
        {
            List<Point3d> profile = ProfilePoints(profileEntity);
            hull = profile.Concat(profile.Select(p => p + up)).ToList();
            prism = Prism.Of(profileEntity, up);
            Made();
        }

        /// <summary>The points of a profile: a region's boundary or a curve's points (arcs sampled).</summary>
        internal static List<Point3d> ProfilePoints(Entity entity) =>
            entity is Region r ? r.BoundaryPoints.ToList() : entity is Curve c ? c.Tessellate().ToList() : new List<Point3d>();

        /// <summary>Points whose box is the solid's extents (profile corners and their copies where the solid reaches).</summary>
        private List<Point3d> hull;
        internal override IEnumerable<Point3d> ExtentsPoints() => hull ?? Enumerable.Empty<Point3d>();
        protected override void CloneMembers(DBObject source) { if (hull != null) hull = new List<Point3d>(hull); prism = prism?.Copy(); }
        private void Made() { IsNull = hull == null || hull.Count == 0; NotifyModified(); }

        /// <summary>The extrusion the solid was made by (Extrude/CreateExtrudedSolid), kept for its faces (Brep) and its
        /// cuts (Section); null for other solids and after a boolean or slice that changes the shape.</summary>
        private Prism prism;
        internal Prism Extrusion => prism;

        /// <summary>
        /// A profile swept straight along a vector: its loops (outer loops turned counter-clockwise about the vector,
        /// holes clockwise, so that every face's loop runs counter-clockwise about the face's outward normal) and the vector.
        /// </summary>
        internal sealed class Prism
        {
            public List<Region.Loop> Loops;
            public Vector3d Up;
            public Prism Copy() => new Prism { Loops = Loops.Select(l => l.Copy()).ToList(), Up = Up };

            public static Prism Of(Entity entity, Vector3d up)
            {
                if (up.Length < 1e-12) return null;
                var loops = new List<Region.Loop>();
                if (entity is Region r) loops.AddRange(r.Loops.Select(l => l.Copy()));
                else if (entity is Curve c)
                {
                    var pts = new List<Point3d>();
                    foreach (Point3d p in c.Tessellate()) if (pts.Count == 0 || !pts[pts.Count - 1].IsEqualTo(p)) pts.Add(p);
                    if (pts.Count > 1 && pts[0].IsEqualTo(pts[pts.Count - 1])) pts.RemoveAt(pts.Count - 1);
                    loops.Add(new Region.Loop(pts, false));
                }
                loops.RemoveAll(l => l.Points.Count < 3);
                foreach (Region.Loop l in loops)
                    if (Region.Newell(l.Points).DotProduct(up) < 0 != l.Hole) l.Points.Reverse();
                return loops.Count == 0 ? null : new Prism { Loops = loops, Up = up };
            }

            public void Transform(Matrix3d m)
            {
                foreach (Region.Loop l in Loops) for (int i = 0; i < l.Points.Count; i++) l.Points[i] = l.Points[i].TransformBy(m);
                Up = Up.TransformBy(m);
                if (m.Determinant() < 0) foreach (Region.Loop l in Loops) l.Points.Reverse();
            }

            /// <summary>The faces, each its loops (outer first) and outward normal: bottom, top, then one planar side
            /// face per profile edge (a, b, b + Up, a + Up).</summary>
            public List<(List<List<Point3d>> Loops, Vector3d Normal)> Faces()
            {
                var faces = new List<(List<List<Point3d>>, Vector3d)>();
                var outer = Loops.Where(l => !l.Hole).Concat(Loops.Where(l => l.Hole)).ToList();
                faces.Add((outer.Select(l => Enumerable.Reverse(l.Points).ToList()).ToList(), -Up.GetNormal()));
                faces.Add((outer.Select(l => l.Points.Select(p => p + Up).ToList()).ToList(), Up.GetNormal()));
                foreach (Region.Loop l in Loops)
                    for (int i = 0; i < l.Points.Count; i++)
                    {
                        Point3d a = l.Points[i], b = l.Points[(i + 1) % l.Points.Count];
                        Vector3d n = (b - a).CrossProduct(Up);
                        if (n.Length < 1e-12) continue;
                        faces.Add((new List<List<Point3d>> { new List<Point3d> { a, b, b + Up, a + Up } }, n.GetNormal()));
                    }
                return faces;
            }
        }
        public virtual void CreateFrustum() { }
        /// <summary>
        /// Lofts through the cross sections (entities or LoftProfiles; guides and path are not followed): the extents
        /// are those of the sections, the volume sums a frustum h/3 (A0 + A1 + sqrt(A0 A1)) between each pair of
        /// sections, h being their distance along the first section's normal (exact for prisms and similar sections).
        /// </summary>
        public virtual void CreateLoftedSolid(object[] objects, object[] objects1, object value, Autodesk.AutoCAD.DatabaseServices.LoftOptions loftOptions)
        {
            var sections = (objects ?? new object[0]).Select(o => o is LoftProfile lp ? lp.Entity : o as Entity).Where(e => e != null).ToList();
            if (sections.Count < 2) throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "CreateLoftedSolid: at least two cross sections are needed.");
            var profiles = sections.Select(ProfilePoints).ToList();
            if (profiles.Any(p => p.Count == 0)) throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "CreateLoftedSolid: a cross section is not a curve or region.");
            Vector3d n = Vector3d.ZAxis;
            try { n = sections[0] is Region r0 ? r0.Normal : Region.CreateFromCurves(new DBObjectCollection { (Curve)sections[0].Clone() }).Cast<Region>().First().Normal; } catch (Runtime.Exception) { }
            double v = 0;
            for (int i = 0; i + 1 < sections.Count; i++)
            {
                double a0 = SectionArea(sections[i]), a1 = SectionArea(sections[i + 1]);
                double h = System.Math.Abs((Centroid(profiles[i + 1]) - Centroid(profiles[i])).DotProduct(n));
                v += h / 3 * (a0 + a1 + System.Math.Sqrt(a0 * a1));
            }
            volume = v;
            hull = profiles.SelectMany(p => p).ToList();
            prism = null;
            Made();
        }

        private static double SectionArea(Entity e) => e is Region r ? r.Area : e is Curve c ? c.Area : 0;
        private static Point3d Centroid(List<Point3d> pts) =>
            new Point3d(pts.Average(p => p.X), pts.Average(p => p.Y), pts.Average(p => p.Z));
        public virtual void CreatePyramid() { }
        public virtual void CreateRevolvedSolid() { }
        public virtual void CreateSphere() { }
        /// <summary>
        /// Sweeps the region along the path as the callers place it (at the path's start, across it): volume = area
        /// times path length; the extents are the profile carried along the path, turned with its tangent.
        /// </summary>
        public virtual void CreateSweptSolid(Autodesk.AutoCAD.DatabaseServices.Region region, Autodesk.AutoCAD.DatabaseServices.Curve curve, Autodesk.AutoCAD.DatabaseServices.SweepOptions sweepOptions)
        {
            if (region == null || curve == null) throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "CreateSweptSolid: a region and a path are needed.");
            List<Point3d> profile = ProfilePoints(region);
            if (profile.Count == 0) throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "CreateSweptSolid: the region is empty.");
            volume = region.Area * curve.Length;
            prism = null;
            Point3d p0 = curve.StartPoint;
            Vector3d t0 = curve.GetFirstDerivative(curve.StartParam);
            hull = new List<Point3d>();
            const int n = 64;
            for (int k = 0; k <= n; k++)
            {
                double t = curve.StartParam + (curve.EndParam - curve.StartParam) * k / n;
                Point3d p = curve.GetPointAtParameter(t);
                Vector3d tk = curve.GetFirstDerivative(t);
                Matrix3d m = Matrix3d.Displacement(p - p0);
                if (t0.Length > 0 && tk.Length > 0 && !t0.IsParallelTo(tk))
                    m = m * Matrix3d.Rotation(t0.GetAngleTo(tk), t0.CrossProduct(tk), p0);
                else if (t0.Length > 0 && tk.Length > 0 && t0.DotProduct(tk) < 0)
                    m = m * Matrix3d.Rotation(System.Math.PI, t0.GetPerpendicularVector(), p0);
                hull.AddRange(profile.Select(q => q.TransformBy(m)));
            }
            Made();
        }
        public virtual void CreateTorus() { }
        public virtual void CreateWedge() { }
        /// <summary>Extrudes the region by the height; without taper the volume is area times height.</summary>
        public virtual void Extrude(Autodesk.AutoCAD.DatabaseServices.Region region, double value, double value2)
        {
            volume = value2 == 0 ? System.Math.Abs(region.Area * value) : (double?)null;
            ExtrudedBy(region, region.Normal * value);
        }
        public virtual void ExtrudeAlongPath() { }
        public virtual void ExtrudeFaces() { }
        public virtual Autodesk.AutoCAD.DatabaseServices.Region GetSection() { return default; }
        public virtual Autodesk.AutoCAD.Colors.Color GetSubentityColor() { return default; }
        public virtual void Intersect() { }
        public virtual bool IsNull { get; set; }
        /// <summary>Volume of the solid as made by Extrude/CreateExtrudedSolid/CreateSweptSolid/CreateLoftedSolid and the
        /// booleans above; other solids of the stand-in cannot be measured.</summary>
        public virtual Autodesk.AutoCAD.DatabaseServices.Solid3dMassProperties MassProperties =>
            volume.HasValue ? new Autodesk.AutoCAD.DatabaseServices.Solid3dMassProperties(volume.Value)
                : throw new Autodesk.AutoCAD.Runtime.Exception(Autodesk.AutoCAD.Runtime.ErrorStatus.NotApplicable, "The AutoCAD stand-in cannot measure this solid.");
        private double? volume;
        public virtual void OffsetBody() { }
        public virtual void OffsetFaces() { }
        public virtual bool RecordHistory { get; set; }
        public virtual void Revolve() { }
        public virtual Autodesk.AutoCAD.DatabaseServices.Solid3d[] Separate() { return default; }
        public virtual Autodesk.AutoCAD.DatabaseServices.Solid3d[] SeparateBody() { return default; }
        public virtual void SetSubentityColor() { }
        public virtual bool ShowHistory { get; set; }
        /// <summary>
        /// Keeps the part on the side the plane's normal points to; the part behind is returned when asked for.
        /// The stand-in cuts the extents (points behind are brought onto the plane along its normal) and knows the
        /// volume afterwards only when the solid lies wholly on one side.
        /// </summary>
        public virtual Autodesk.AutoCAD.DatabaseServices.Solid3d Slice(Autodesk.AutoCAD.Geometry.Plane plane, bool flag)
        {
            if (hull == null) throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "Slice: the solid is empty.");
            Vector3d n = plane.Normal.GetNormal();
            Point3d o = plane.PointOnPlane;
            double Side(Point3d p) => (p - o).DotProduct(n);
            bool allFront = hull.All(p => Side(p) >= -1e-9), allBack = hull.All(p => Side(p) <= 1e-9);
            var front = hull.Select(p => Side(p) < 0 ? p - n * Side(p) : p).ToList();
            var back = hull.Select(p => Side(p) > 0 ? p - n * Side(p) : p).ToList();
            Solid3d rest = null;
            if (flag && !allFront)
            {
                rest = new Solid3d { hull = back, volume = allBack ? volume : null };
                rest.Made();
            }
            if (allBack) { hull = null; volume = 0; prism = null; }
            else if (!allFront) { hull = front; volume = null; prism = null; }
            Made();
            return rest;
        }
        public virtual Autodesk.AutoCAD.DatabaseServices.Solid3d SliceByPlane() { return default; }
        public virtual Autodesk.AutoCAD.DatabaseServices.Solid3d SliceBySurface() { return default; }
        public virtual void Subtract() { }
        public virtual void Union() { }
    }

    /// <summary>Mass properties of a solid (the members the callers read).</summary>
    public partial struct Solid3dMassProperties
    {
        public Solid3dMassProperties(double volume) : this() { Volume = volume; }
        public double Volume { get; }
    }
}
