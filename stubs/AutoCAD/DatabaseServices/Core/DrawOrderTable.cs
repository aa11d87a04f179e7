// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class DrawOrderTable : Autodesk.AutoCAD.DatabaseServices.DBObject
    {
        public DrawOrderTable() { }
        public virtual Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection GetFullDrawOrder() { return default; }
        public virtual void MoveAbove() { }
        public virtual void MoveBelow() { }
        public virtual void MoveToBottom(Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection objectIdCollection) { }
        public virtual void MoveToTop(Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection objectIdCollection) { }
    }
}
