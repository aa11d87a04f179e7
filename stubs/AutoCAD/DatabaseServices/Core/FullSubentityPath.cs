// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial struct FullSubentityPath
    {
        public FullSubentityPath(Autodesk.AutoCAD.DatabaseServices.ObjectId[] objectIds, Autodesk.AutoCAD.DatabaseServices.SubentityId subentityId) : this() { }
        public Autodesk.AutoCAD.DatabaseServices.ObjectId[] GetObjectIds() { return default; }
        public Autodesk.AutoCAD.DatabaseServices.SubentityId SubentId { get; set; }
    }
}
