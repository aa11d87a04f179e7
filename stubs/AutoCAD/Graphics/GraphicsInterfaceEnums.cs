// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.GraphicsInterface
{
    public enum DrawableType
    {
        PointLight,
        SpotLight,
    }

    public enum TransientDrawingMode
    {
        DirectShortTerm,
        Main,
    }

    public enum VisualStyleType
    {
        Brighten,
        Wireframe2D,
        Wireframe3D,
    }
}
