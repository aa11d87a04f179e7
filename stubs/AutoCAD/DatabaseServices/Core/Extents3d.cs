// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
using System;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>An axis-aligned box; a default value is empty and takes the first point added.</summary>
    public partial struct Extents3d
    {
        private bool valid;

        public Extents3d(Point3d min, Point3d max) : this() { Set(min, max); }

        public Point3d MinPoint { get; private set; }
        public Point3d MaxPoint { get; private set; }
        public bool IsValidExtents => valid;

        public void Set(Point3d min, Point3d max)
        {
            MinPoint = new Point3d(Math.Min(min.X, max.X), Math.Min(min.Y, max.Y), Math.Min(min.Z, max.Z));
            MaxPoint = new Point3d(Math.Max(min.X, max.X), Math.Max(min.Y, max.Y), Math.Max(min.Z, max.Z));
            valid = true;
        }

        public void AddPoint(Point3d p)
        {
            if (!valid) { Set(p, p); return; }
            MinPoint = new Point3d(Math.Min(MinPoint.X, p.X), Math.Min(MinPoint.Y, p.Y), Math.Min(MinPoint.Z, p.Z));
            MaxPoint = new Point3d(Math.Max(MaxPoint.X, p.X), Math.Max(MaxPoint.Y, p.Y), Math.Max(MaxPoint.Z, p.Z));
        }

        public void AddExtents(Extents3d other)
        {
            if (!other.valid) return;
            AddPoint(other.MinPoint);
            AddPoint(other.MaxPoint);
        }

        public void AddBlockExtents(BlockTableRecord block)
        {
            foreach (ObjectId id in block)
                if (id.Database.Lookup(id) is Entity e) AddExtents(e.GeometricExtents);
        }

        /// <summary>The box around the eight transformed corners.</summary>
        public void TransformBy(Matrix3d m)
        {
            if (!valid) return;
            Point3d a = MinPoint, b = MaxPoint;
            valid = false;
            for (int i = 0; i < 8; i++)
                AddPoint(new Point3d((i & 1) == 0 ? a.X : b.X, (i & 2) == 0 ? a.Y : b.Y, (i & 4) == 0 ? a.Z : b.Z).TransformBy(m));
        }

        public override bool Equals(object obj) => obj is Extents3d e && e == this;
        public override int GetHashCode() => MinPoint.GetHashCode() ^ MaxPoint.GetHashCode();
        public override string ToString() => "(" + MinPoint + "," + MaxPoint + ")";
        public static bool operator ==(Extents3d a, Extents3d b) => a.MinPoint == b.MinPoint && a.MaxPoint == b.MaxPoint;
        public static bool operator !=(Extents3d a, Extents3d b) => !(a == b);
    }
}
