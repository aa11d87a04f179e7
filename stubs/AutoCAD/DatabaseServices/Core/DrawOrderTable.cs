// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class DrawOrderTable : Autodesk.AutoCAD.DatabaseServices.DBObject
    {
        public DrawOrderTable() { }
        internal DrawOrderTable(BlockTableRecord block) { this.block = block; }
        private readonly BlockTableRecord block;
        public virtual Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection GetFullDrawOrder() => new ObjectIdCollection(System.Linq.Enumerable.ToArray(block.EntityIds));
        public virtual void MoveAbove() { }
        public virtual void MoveBelow() { }
        public virtual void MoveToBottom(Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection objectIdCollection) => block.MoveInDrawOrder(System.Linq.Enumerable.Cast<ObjectId>(objectIdCollection), false);
        public virtual void MoveToTop(Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection objectIdCollection) => block.MoveInDrawOrder(System.Linq.Enumerable.Cast<ObjectId>(objectIdCollection), true);
    }
}
