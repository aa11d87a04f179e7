// Stand-in for the AutoCAD API: members that part 017 calls, written from its callers.
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>Semi-infinite line from BasePoint along UnitDir (parameter = distance from BasePoint).</summary>
    public partial class Ray : Curve
    {
        private Point3d basePoint;
        private Vector3d unitDir = Vector3d.XAxis;

        public Ray() { }

        public Point3d BasePoint { get => basePoint; set { basePoint = value; NotifyModified(); } }
        public Vector3d UnitDir { get => unitDir; set { unitDir = value.GetNormal(); NotifyModified(); } }
        public Point3d SecondPoint { get => basePoint + unitDir; set => UnitDir = value - basePoint; }

        public override double StartParam => 0;
        public override double EndParam => double.MaxValue;
        public override bool Closed { get => false; set { } }
        public override Point3d StartPoint { get => basePoint; set => BasePoint = value; }
        public override Point3d GetPointAtParameter(double parameter) => basePoint + unitDir * parameter;
    }
}
