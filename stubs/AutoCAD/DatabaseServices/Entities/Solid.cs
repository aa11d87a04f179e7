// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class Solid : Autodesk.AutoCAD.DatabaseServices.Entity
    {
        public Solid() { }
        public Solid(object value, object value1, object value2, object value3) { }
    }
}
