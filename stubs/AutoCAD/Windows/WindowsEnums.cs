// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.Windows
{
    public enum DockSides
    {
        Left,
        Right,
    }

    public enum PaletteSetStyles
    {
        NameEditable,
        ShowAutoHideButton,
        ShowCloseButton,
        ShowPropertiesMenu,
        ShowTabForSingle,
        Snappable,
    }

    public enum StateEventIndex
    {
        Hide,
        Show,
    }
}
