// Stand-in for the AutoCAD API: members that part 017 calls, written from its callers.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>
    /// A ruled loft kept as its cross sections (the points of each profile, taken when the loft is made, so the
    /// profiles may be erased afterwards). Face i of a span joins segment i of one section to segment i of the next.
    /// </summary>
    public partial class LoftedSurface
    {
        private List<List<Point3d>> sections = new List<List<Point3d>>();

        private static readonly Tolerance Tol = new Tolerance(1e-9, 1e-6);

        /// <summary>Takes the points of the profiles (curves only; a closed curve ends on its first point).</summary>
        internal void SetSections(IEnumerable<LoftProfile> profiles)
        {
            sections = new List<List<Point3d>>();
            foreach (LoftProfile profile in profiles)
            {
                if (!(profile?.Entity is Curve curve))
                    throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "Loft: a cross section is not a curve.");
                List<Point3d> pts = Region.Clean(curve.Tessellate());
                if (pts.Count < 2)
                    throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "Loft: a cross section has no length.");
                sections.Add(pts);
            }
            if (sections.Count < 2)
                throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "Loft: at least two cross sections are needed.");
            NotifyModified();
        }

        protected override void CloneMembers(DBObject source) => sections = sections.Select(s => new List<Point3d>(s)).ToList();

        internal override IEnumerable<Point3d> ExtentsPoints() => sections.SelectMany(s => s);

        internal override void ApplyTransform(Matrix3d transform)
        {
            foreach (List<Point3d> s in sections) for (int i = 0; i < s.Count; i++) s[i] = s[i].TransformBy(transform);
            NotifyModified();
        }

        /// <summary>
        /// A loft of several faces explodes into one piece per face: a region where the face is flat, else a
        /// surface of that face alone. A lone face that is not flat explodes into its edges (lines).
        /// </summary>
        public override void Explode(DBObjectCollection entitySet)
        {
            var faces = new List<List<Point3d>>();
            for (int k = 0; k + 1 < sections.Count; k++)
            {
                Matched(sections[k], sections[k + 1], out List<Point3d> a, out List<Point3d> b);
                for (int i = 0; i + 1 < a.Count; i++)
                {
                    var face = new List<Point3d>();
                    foreach (Point3d p in new[] { a[i], a[i + 1], b[i + 1], b[i] })
                        if (face.Count == 0 || !face[face.Count - 1].IsEqualTo(p, Tol)) face.Add(p);
                    if (face.Count > 1 && face[0].IsEqualTo(face[face.Count - 1], Tol)) face.RemoveAt(face.Count - 1);
                    if (face.Count >= 3) faces.Add(face);
                }
            }
            if (faces.Count == 0)
                throw new Runtime.Exception(Runtime.ErrorStatus.NotApplicable, "The lofted surface has no face to explode.");
            foreach (List<Point3d> face in faces)
            {
                Entity piece = FlatRegion(face);
                if (piece == null && face.Count < 4) continue; // three points in a row: no face
                if (piece == null && faces.Count == 1)
                {
                    for (int i = 0; i < face.Count; i++)
                    {
                        var line = new Line(face[i], face[(i + 1) % face.Count]);
                        line.SetPropertiesFrom(this);
                        entitySet.Add(line);
                    }
                    return;
                }
                if (piece == null)
                {
                    var surface = new LoftedSurface();
                    surface.sections = new List<List<Point3d>> { new List<Point3d> { face[0], face[1] }, new List<Point3d> { face[3], face[2] } };
                    piece = surface;
                }
                piece.SetPropertiesFrom(this);
                entitySet.Add(piece);
            }
        }

        private static Region FlatRegion(List<Point3d> face)
        {
            try
            {
                var outline = new Polyline3d(Poly3dType.SimplePoly, new Point3dCollection(face.ToArray()), true);
                return Region.CreateFromCurves(new DBObjectCollection { outline }).Cast<Region>().FirstOrDefault();
            }
            catch (Runtime.Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Two sections of as many points are joined vertex to vertex; otherwise both are taken at the union of their
        /// points' fractions of length, so that every vertex of each has its partner on the other.
        /// </summary>
        private static void Matched(List<Point3d> s1, List<Point3d> s2, out List<Point3d> a, out List<Point3d> b)
        {
            if (s1.Count == s2.Count || s1.Count == 1 || s2.Count == 1)
            {
                a = s1.Count == 1 ? Enumerable.Repeat(s1[0], s2.Count).ToList() : s1;
                b = s2.Count == 1 ? Enumerable.Repeat(s2[0], s1.Count).ToList() : s2;
                return;
            }
            List<double> f1 = Fractions(s1), f2 = Fractions(s2);
            List<double> all = f1.Concat(f2).OrderBy(f => f).ToList();
            var fractions = new List<double>();
            foreach (double f in all)
                if (fractions.Count == 0 || f - fractions[fractions.Count - 1] > 1e-9) fractions.Add(f);
            a = fractions.Select(f => At(s1, f1, f)).ToList();
            b = fractions.Select(f => At(s2, f2, f)).ToList();
        }

        private static List<double> Fractions(List<Point3d> s)
        {
            var d = new List<double> { 0 };
            for (int i = 1; i < s.Count; i++) d.Add(d[i - 1] + s[i - 1].DistanceTo(s[i]));
            double total = d[d.Count - 1];
            return d.Select(x => total > 0 ? x / total : 0).ToList();
        }

        private static Point3d At(List<Point3d> s, List<double> f, double t)
        {
            for (int i = 0; i + 1 < s.Count; i++)
                if (t <= f[i + 1] + 1e-12)
                {
                    double span = f[i + 1] - f[i];
                    return span > 0 ? s[i] + (s[i + 1] - s[i]) * Math.Min(1, Math.Max(0, (t - f[i]) / span)) : s[i];
                }
            return s[s.Count - 1];
        }
    }
}
