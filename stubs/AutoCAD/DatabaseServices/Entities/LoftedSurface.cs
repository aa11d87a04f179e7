// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class LoftedSurface : Autodesk.AutoCAD.DatabaseServices.Surface
    {
        public LoftedSurface() { }
        public virtual int UIsoLineDensity { get; set; }
        public virtual int VIsoLineDensity { get; set; }
    }
}
