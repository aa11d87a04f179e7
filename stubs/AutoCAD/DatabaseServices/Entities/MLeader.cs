// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class MLeader : Autodesk.AutoCAD.DatabaseServices.Entity
    {
        public MLeader() { }
        public virtual void AddFirstVertex(int index, Autodesk.AutoCAD.Geometry.Point3d point3d) { }
        public virtual void AddLastVertex(int index, Autodesk.AutoCAD.Geometry.Point3d point3d) { }
        public virtual int AddLeader() { return default; }
        public virtual int AddLeaderLine(int index) { return default; }
        public virtual Autodesk.AutoCAD.DatabaseServices.ObjectId ArrowSymbolId { get; set; }
        public virtual Autodesk.AutoCAD.DatabaseServices.ObjectId BlockContentId { get; set; }
        public virtual Autodesk.AutoCAD.DatabaseServices.ContentType ContentType { get; set; }
        public virtual Autodesk.AutoCAD.DatabaseServices.MText MText { get; set; }
    }
}
