// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.Runtime
{
    public static partial class SystemObjects
    {
        public static object DynamicLinker { get; set; }
    }
}
