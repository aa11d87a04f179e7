// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class Dimension : Autodesk.AutoCAD.DatabaseServices.Entity
    {
        public Dimension() { }
        public virtual Autodesk.AutoCAD.DatabaseServices.ObjectId Dimblk { get; set; }
        public virtual Autodesk.AutoCAD.DatabaseServices.ObjectId Dimblk1 { get; set; }
        public virtual Autodesk.AutoCAD.DatabaseServices.ObjectId Dimblk2 { get; set; }
        public virtual Autodesk.AutoCAD.DatabaseServices.ObjectId Dimldrblk { get; set; }
    }
}
