// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class UcsTableRecord : Autodesk.AutoCAD.DatabaseServices.SymbolTableRecord
    {
        public UcsTableRecord() { }
        public virtual Autodesk.AutoCAD.Geometry.Point3d Origin { get; set; }
        public virtual Autodesk.AutoCAD.Geometry.Vector3d XAxis { get; set; }
        public virtual Autodesk.AutoCAD.Geometry.Vector3d YAxis { get; set; }
    }
}
