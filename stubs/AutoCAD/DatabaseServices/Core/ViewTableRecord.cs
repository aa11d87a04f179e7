// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class ViewTableRecord : Autodesk.AutoCAD.DatabaseServices.AbstractViewTableRecord
    {
        public ViewTableRecord() { }
        public virtual Autodesk.AutoCAD.Geometry.Point2d CenterPoint { get; set; }
        public virtual double Height { get; set; }
        public virtual double LensLength { get; set; }
        public virtual bool PerspectiveEnabled { get; set; }
        public virtual Autodesk.AutoCAD.Geometry.Point3d Target { get; set; }
        public virtual Autodesk.AutoCAD.Geometry.Vector3d ViewDirection { get; set; } = Autodesk.AutoCAD.Geometry.Vector3d.ZAxis;
        public virtual double ViewTwist { get; set; }
        public virtual Autodesk.AutoCAD.DatabaseServices.ObjectId VisualStyleId { get; set; }
        public virtual double Width { get; set; }
    }
}
