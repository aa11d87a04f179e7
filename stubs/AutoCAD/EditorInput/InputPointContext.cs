// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.EditorInput
{
    public partial class InputPointContext
    {
        public InputPointContext() { }
        public virtual Autodesk.AutoCAD.Geometry.Point3d ComputedPoint { get; set; }
        public virtual Autodesk.AutoCAD.GraphicsInterface.ViewportDraw DrawContext() { return default; }
        public virtual Autodesk.AutoCAD.DatabaseServices.FullSubentityPath[] GetKeyPointEntities() { return default; }
        public virtual Autodesk.AutoCAD.DatabaseServices.FullSubentityPath[] GetPickedEntities() { return default; }
        public virtual Autodesk.AutoCAD.EditorInput.PointHistoryBits History { get; set; }
        public virtual Autodesk.AutoCAD.Geometry.Point3d LastPoint { get; set; }
        public virtual Autodesk.AutoCAD.Geometry.Point3d ObjectSnappedPoint { get; set; }
        public virtual Autodesk.AutoCAD.Geometry.Point3d RawPoint { get; set; }
    }
}
