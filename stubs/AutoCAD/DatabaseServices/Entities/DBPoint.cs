// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>A point entity.</summary>
    public partial class DBPoint : Entity
    {
        public DBPoint() { }
        public DBPoint(Point3d position) { Position = position; }

        public Point3d Position { get; set; }
        public Vector3d Normal { get; set; } = Vector3d.ZAxis;
        public double Thickness { get; set; }
        internal override IEnumerable<Point3d> ExtentsPoints() { yield return Position; }
        public override void TransformBy(Matrix3d m) { Position = Position.TransformBy(m); Normal = Normal.TransformBy(m).GetNormal(); NotifyModified(); }
    }
}
