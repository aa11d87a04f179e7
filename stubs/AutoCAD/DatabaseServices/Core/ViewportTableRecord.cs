// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class ViewportTableRecord : Autodesk.AutoCAD.DatabaseServices.AbstractViewTableRecord
    {
        public ViewportTableRecord() { }
        public virtual Autodesk.AutoCAD.Geometry.Point2d CenterPoint { get; set; }
        public virtual void CopyFrom(Autodesk.AutoCAD.DatabaseServices.ViewportTableRecord viewportTableRecord) { }
        public virtual bool GridEnabled { get; set; }
        public virtual double Height { get; set; }
        public virtual bool IconAtOrigin { get; set; }
        public virtual bool IconEnabled { get; set; }
        public virtual void SetUcs(Autodesk.AutoCAD.DatabaseServices.ObjectId objectId) { }
        public virtual Autodesk.AutoCAD.Geometry.Point3d Target { get; set; }
        public virtual Autodesk.AutoCAD.Geometry.CoordinateSystem3d Ucs { get; set; } = new Autodesk.AutoCAD.Geometry.CoordinateSystem3d(Autodesk.AutoCAD.Geometry.Point3d.Origin, Autodesk.AutoCAD.Geometry.Vector3d.XAxis, Autodesk.AutoCAD.Geometry.Vector3d.YAxis);
        public virtual Autodesk.AutoCAD.DatabaseServices.ObjectId UcsName { get; set; }
        public virtual Autodesk.AutoCAD.Geometry.Vector3d ViewDirection { get; set; } = Autodesk.AutoCAD.Geometry.Vector3d.ZAxis;
        public virtual double ViewTwist { get; set; }
        public virtual Autodesk.AutoCAD.DatabaseServices.ObjectId VisualStyleId { get; set; }
        public virtual double Width { get; set; }
    }
}
