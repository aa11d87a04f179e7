// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.Windows
{
    public partial class Palette
    {
        public Palette() { }
        public virtual string Name { get; set; }
    }
}
