// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class RotatedDimension : Autodesk.AutoCAD.DatabaseServices.Dimension
    {
        public RotatedDimension() { }
        public RotatedDimension(double value, Autodesk.AutoCAD.Geometry.Point3d point3d, Autodesk.AutoCAD.Geometry.Point3d point3d2, Autodesk.AutoCAD.Geometry.Point3d point3d3, string name, Autodesk.AutoCAD.DatabaseServices.ObjectId objectId)
        {
            XLine1Point = point3d; XLine2Point = point3d2; DimLinePoint = point3d3;
        }
        public virtual Autodesk.AutoCAD.Geometry.Point3d DimLinePoint { get; set; }
        public virtual double Elevation { get; set; }
        public virtual Autodesk.AutoCAD.Geometry.Vector3d Normal { get; set; }
        public virtual Autodesk.AutoCAD.Geometry.Point3d XLine1Point { get; set; }
        public virtual Autodesk.AutoCAD.Geometry.Point3d XLine2Point { get; set; }
    }
}
