// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class HatchLoop
    {
        public HatchLoop() { }
        public virtual Autodesk.AutoCAD.Geometry.Curve2dCollection Curves { get; set; }
        public virtual bool IsPolyline { get; set; }
        public virtual Autodesk.AutoCAD.DatabaseServices.HatchLoopTypes LoopType { get; set; }
        public virtual Autodesk.AutoCAD.DatabaseServices.BulgeVertexCollection Polyline { get; set; }
    }
}
