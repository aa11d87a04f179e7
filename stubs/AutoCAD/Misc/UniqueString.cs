// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD
{
    public partial class UniqueString
    {
        public UniqueString() { }
        public static Autodesk.AutoCAD.UniqueString Intern(string name) { return default; }
    }
}
