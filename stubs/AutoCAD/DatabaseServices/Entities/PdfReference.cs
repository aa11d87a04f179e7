// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class PdfReference : Autodesk.AutoCAD.DatabaseServices.UnderlayReference
    {
        public PdfReference() { }
        public virtual double Height { get; set; }
        public virtual string Path { get; set; }
        public virtual double Width { get; set; }
    }
}
