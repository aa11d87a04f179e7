// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
namespace Autodesk.AutoCAD.Geometry
{
    /// <summary>An origin with three axes; the Z axis is the cross product of X and Y.</summary>
    public partial struct CoordinateSystem3d
    {
        public CoordinateSystem3d(Point3d origin, Vector3d xAxis, Vector3d yAxis) : this()
        {
            Origin = origin; Xaxis = xAxis; Yaxis = yAxis;
            Zaxis = xAxis.CrossProduct(yAxis);
        }

        public Point3d Origin { get; set; }
        public Vector3d Xaxis { get; set; }
        public Vector3d Yaxis { get; set; }
        public Vector3d Zaxis { get; set; }
    }
}
