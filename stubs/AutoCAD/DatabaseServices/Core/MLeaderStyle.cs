// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class MLeaderStyle : Autodesk.AutoCAD.DatabaseServices.DBObject
    {
        public MLeaderStyle() { }
        public virtual Autodesk.AutoCAD.DatabaseServices.ObjectId ArrowSymbolId { get; set; }
        public virtual Autodesk.AutoCAD.DatabaseServices.ObjectId BlockId { get; set; }
        public virtual Autodesk.AutoCAD.DatabaseServices.ContentType ContentType { get; set; }
    }
}
