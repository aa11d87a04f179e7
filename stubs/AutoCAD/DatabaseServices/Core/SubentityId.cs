// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial struct SubentityId
    {
        public SubentityId(Autodesk.AutoCAD.DatabaseServices.SubentityType subentityType, System.IntPtr intPtr) : this() { }
        public static bool operator ==(Autodesk.AutoCAD.DatabaseServices.SubentityId a, Autodesk.AutoCAD.DatabaseServices.SubentityId b) => default;
        public static bool operator !=(Autodesk.AutoCAD.DatabaseServices.SubentityId a, Autodesk.AutoCAD.DatabaseServices.SubentityId b) => default;
    }
}
