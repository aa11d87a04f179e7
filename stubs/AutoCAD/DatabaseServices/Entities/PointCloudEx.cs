// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>
    /// A point cloud attached from a file. The stand-in reads text point files (x y z per line, space,
    /// comma or semicolon separated); the cloud's pose is Location, Rotation about Z and a uniform Scale.
    /// Its unmanaged object (OldIdPtr) is a text block "PCX1", the file path, the 3x4 pose matrix by rows and the
    /// crop boundaries shown (see CropText), which the PointCloudArx stand-in reads to export the points.
    /// </summary>
    public partial class PointCloudEx : Entity
    {
        private readonly List<PointCloudCrop> crops = new List<PointCloudCrop>();
        private IntPtr native;

        public PointCloudEx() { }

        public string ActiveFileName { get; set; } = "";
        public Point3d Location { get; set; }
        public double Rotation { get; set; }
        public double Scale { get; set; } = 1;
        public bool ShowCropped { get; set; } = true;
        public bool CroppingInverted { get; set; }

        /// <summary>Native coordinates to world: scale, rotate about Z, move to the location.</summary>
        internal Matrix3d Pose => Matrix3d.Displacement(Location.GetAsVector()) * Matrix3d.Rotation(Rotation, Vector3d.ZAxis, Point3d.Origin) * Matrix3d.Scaling(Scale, Point3d.Origin);

        /// <summary>Attaches the point file to the model space of the drawing.</summary>
        public static ObjectId AttachPointCloud(string fileName, Point3d location, double scale, double rotation, Database db)
        {
            if (!File.Exists(fileName)) throw new Runtime.Exception(Runtime.ErrorStatus.FileNotFound, fileName);
            var pc = new PointCloudEx { ActiveFileName = Path.GetFullPath(fileName), Location = location, Scale = scale, Rotation = rotation };
            pc.SetDatabaseDefaults(db);
            var ms = (BlockTableRecord)db.Lookup(SymbolUtilityServices.GetBlockModelSpaceId(db));
            return ms.AppendEntity(pc);
        }

        /// <summary>The points of the file in the cloud's own coordinates.</summary>
        internal static IEnumerable<Point3d> ReadPoints(string fileName)
        {
            foreach (string line in File.ReadLines(fileName))
            {
                string[] f = line.Split(new[] { ' ', '\t', ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
                if (f.Length >= 3 && double.TryParse(f[0], NumberStyles.Float, CultureInfo.InvariantCulture, out double x) &&
                    double.TryParse(f[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double y) &&
                    double.TryParse(f[2], NumberStyles.Float, CultureInfo.InvariantCulture, out double z))
                    yield return new Point3d(x, y, z);
            }
        }

        /// <summary>Extents of the points in the file (the cloud's own coordinates).</summary>
        public Extents3d NativeExtents
        {
            get
            {
                var e = new Extents3d();
                foreach (Point3d p in ReadPoints(ActiveFileName)) e.AddPoint(p);
                if (!e.IsValidExtents) throw new Runtime.Exception(Runtime.ErrorStatus.NotApplicable, "The point cloud has no points.");
                return e;
            }
        }

        /// <summary>Extents in the drawing.</summary>
        public Extents3d GeomExtents { get { Extents3d e = NativeExtents; e.TransformBy(Pose); return e; } }
        public override Extents3d GeometricExtents => GeomExtents;

        public int getCroppingCount() => crops.Count;
        public void addCroppingBoundary(PointCloudCrop crop) => crops.Add(crop);
        public void clearCropping() => crops.Clear();
        public bool removeLastCropping() { if (crops.Count == 0) return false; crops.RemoveAt(crops.Count - 1); return true; }

        /// <summary>Applies the transform when it keeps Z vertical and scales uniformly; false (and no change) otherwise.</summary>
        public new bool TransformBy(Matrix3d transform)
        {
            CoordinateSystem3d cs = (transform * Pose).CoordinateSystem3d;
            double s = cs.Xaxis.Length;
            if (Math.Abs(cs.Xaxis.Z) > 1e-9 * s || Math.Abs(cs.Yaxis.Z) > 1e-9 * s || Math.Abs(cs.Yaxis.Length - s) > 1e-9 * s ||
                Math.Abs(cs.Zaxis.Z / cs.Zaxis.Length - 1) > 1e-9)
                return false;
            Location = cs.Origin;
            Rotation = Math.Atan2(cs.Xaxis.Y, cs.Xaxis.X);
            Scale = s;
            NotifyModified();
            return true;
        }

        internal override void ApplyTransform(Matrix3d transform)
        {
            if (!TransformBy(transform)) throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "A point cloud accepts only a move, a rotation about Z and a uniform scale.");
        }

        /// <summary>The native description read by the PointCloudArx stand-in (see the class summary).</summary>
        public override IntPtr UnmanagedObject
        {
            get
            {
                if (native == IntPtr.Zero) { native = Marshal.AllocHGlobal(8192); base.UnmanagedObject = native; }
                double[] m = Pose.ToArray();
                var shown = ShowCropped ? crops : new List<PointCloudCrop>();
                string text = "PCX1\n" + ActiveFileName + "\n" + string.Join(" ", m.Take(12).Select(v => v.ToString("R", CultureInfo.InvariantCulture))) + "\n" +
                              shown.Count + "\n" + string.Concat(shown.Select(CropText));
                byte[] bytes = Encoding.UTF8.GetBytes(text);
                Marshal.Copy(bytes, 0, native, Math.Min(bytes.Length, 8190));
                Marshal.WriteByte(native, Math.Min(bytes.Length, 8190), 0);
                return base.UnmanagedObject;
            }
            set => base.UnmanagedObject = value;
        }

        /// <summary>
        /// A rectangular crop boundary for the PointCloudArx stand-in, 13 numbers: 1 when the points inside are kept
        /// (Inside, unless Inverted), else 0; the two rows giving a drawing point's u and v in the crop plane; the u
        /// and v ranges of the corners.
        /// </summary>
        private static string CropText(PointCloudCrop crop)
        {
            CoordinateSystem3d cs = crop.CropPlane.GetCoordinateSystem();
            Vector3d o = cs.Origin.GetAsVector();
            double[] u = crop.Vertices.Cast<Point3d>().Select(p => (p - cs.Origin).DotProduct(cs.Xaxis)).ToArray();
            double[] v = crop.Vertices.Cast<Point3d>().Select(p => (p - cs.Origin).DotProduct(cs.Yaxis)).ToArray();
            double[] n = { crop.Inside != crop.Inverted ? 1 : 0, cs.Xaxis.X, cs.Xaxis.Y, cs.Xaxis.Z, -o.DotProduct(cs.Xaxis),
                           cs.Yaxis.X, cs.Yaxis.Y, cs.Yaxis.Z, -o.DotProduct(cs.Yaxis), u.Min(), u.Max(), v.Min(), v.Max() };
            return string.Join(" ", n.Select(x => x.ToString("R", CultureInfo.InvariantCulture))) + "\n";
        }
    }

    /// <summary>A cropping boundary of a point cloud.</summary>
    public partial class PointCloudCrop
    {
        public PointCloudCrop() { }
        public static PointCloudCrop Create(IntPtr unmanagedPointer) => new PointCloudCrop();

        public Plane CropPlane { get; set; }
        public PointCloudCropType CropType { get; set; }
        public bool Inside { get; set; } = true;
        public bool Inverted { get; set; }
        public Point3dCollection Vertices { get; set; } = new Point3dCollection();
    }
}
