// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.Windows
{
    [System.Flags]
    public enum DockSides
    {
        None = 0,
        Left = 1,
        Right = 2,
    }

    [System.Flags]
    public enum PaletteSetStyles
    {
        NameEditable = 1,
        ShowAutoHideButton = 2,
        ShowCloseButton = 4,
        ShowPropertiesMenu = 8,
        ShowTabForSingle = 16,
        Snappable = 32,
    }

    public enum StateEventIndex
    {
        Hide,
        Show,
    }
}
