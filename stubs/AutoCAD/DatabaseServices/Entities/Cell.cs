// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class Cell
    {
        public Cell() { }
        public virtual Autodesk.AutoCAD.Geometry.Point3d AttachmentPoint { get; set; }
        public virtual System.Collections.Generic.List<Autodesk.AutoCAD.DatabaseServices.CellContent> Contents { get; set; }
        public virtual Autodesk.AutoCAD.Geometry.Point3dCollection GetExtents() { return new Autodesk.AutoCAD.Geometry.Point3dCollection(new[] { AttachmentPoint }); }
        public virtual string TextString { get; set; }
        public virtual Autodesk.AutoCAD.Colors.Color BackgroundColor { get; set; }
        public virtual Autodesk.AutoCAD.DatabaseServices.CellAlignment Alignment { get; set; }
        public virtual double? TextHeight { get; set; }
    }
}
