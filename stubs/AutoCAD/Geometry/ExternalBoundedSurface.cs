// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
namespace Autodesk.AutoCAD.Geometry
{
    /// <summary>A B-rep face's surface as the modeler holds it; IsPlane tells whether it is flat.</summary>
    public partial class ExternalBoundedSurface : Surface
    {
        public virtual bool IsPlane { get; set; }
    }
}
