// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class Material : Autodesk.AutoCAD.DatabaseServices.DBObject
    {
        public Material() { }
        public virtual object Ambient { get; set; }
        public virtual object Diffuse { get; set; }
        public virtual string Name { get; set; }
        public virtual object Opacity { get; set; }
        public virtual object Specular { get; set; }
    }
}
