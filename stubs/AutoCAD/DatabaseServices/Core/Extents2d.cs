// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
using System;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial struct Extents2d
    {
        public Extents2d(Point2d min, Point2d max) : this() { MinPoint = min; MaxPoint = max; }

        public Point2d MinPoint { get; set; }
        public Point2d MaxPoint { get; set; }

        public void AddPoint(Point2d p)
        {
            MinPoint = new Point2d(Math.Min(MinPoint.X, p.X), Math.Min(MinPoint.Y, p.Y));
            MaxPoint = new Point2d(Math.Max(MaxPoint.X, p.X), Math.Max(MaxPoint.Y, p.Y));
        }
    }
}
