// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.BoundaryRepresentation
{
    public enum LoopType
    {
        LoopExterior,
        LoopInterior,
    }
}
