// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.Runtime
{
    public partial class Overrule : Autodesk.AutoCAD.Runtime.RXObject
    {
        public Overrule() { }
        public static void AddOverrule(Autodesk.AutoCAD.Runtime.RXClass rXClass, Autodesk.AutoCAD.Runtime.Overrule overrule, bool flag) { }
        public static bool Overruling { get; set; }
        public static void RemoveOverrule(Autodesk.AutoCAD.Runtime.RXClass rXClass, Autodesk.AutoCAD.Runtime.Overrule overrule) { }
    }
}
