// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial struct SubentityId
    {
        public SubentityId(Autodesk.AutoCAD.DatabaseServices.SubentityType subentityType, System.IntPtr intPtr) : this() { Type = subentityType; IndexPtr = intPtr; }
        public Autodesk.AutoCAD.DatabaseServices.SubentityType Type { get; }
        public System.IntPtr IndexPtr { get; }
        public static bool operator ==(Autodesk.AutoCAD.DatabaseServices.SubentityId a, Autodesk.AutoCAD.DatabaseServices.SubentityId b) => a.Type.Equals(b.Type) && a.IndexPtr == b.IndexPtr;
        public static bool operator !=(Autodesk.AutoCAD.DatabaseServices.SubentityId a, Autodesk.AutoCAD.DatabaseServices.SubentityId b) => !(a == b);
        public override bool Equals(object obj) => obj is Autodesk.AutoCAD.DatabaseServices.SubentityId other && this == other;
        public override int GetHashCode() => Type.GetHashCode() ^ IndexPtr.GetHashCode();
    }
}
