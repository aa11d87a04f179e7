// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.ApplicationServices.PreferencesFiles
{
    internal static class __NsMarker { }
}

namespace Autodesk.AutoCAD.CommandLine
{
    internal static class __NsMarker { }
}

namespace Autodesk.AutoCAD.Customization
{
    internal static class __NsMarker { }
}

namespace Autodesk.AutoCAD.DatabaseServices
{
    public static partial class DbEntityExtensionMethods
    {
    }
}

namespace Autodesk.AutoCAD.DatabaseServices.Filters
{
    internal static class __NsMarker { }
}

namespace Autodesk.AutoCAD.EditorInput
{
    public static partial class DimensionOverride
    {
    }

    public static partial class PromptGetOptions
    {
    }
}

namespace Autodesk.AutoCAD.Internal.AcCompatibility
{
    internal static class __NsMarker { }
}

namespace Autodesk.AutoCAD.Internal.Calculator
{
    internal static class __NsMarker { }
}

namespace Autodesk.AutoCAD.Internal.Customization
{
    internal static class __NsMarker { }
}

namespace Autodesk.AutoCAD.Internal.PropertyPanel
{
    internal static class __NsMarker { }
}

namespace Autodesk.AutoCAD.Internal.Reactors
{
    internal static class __NsMarker { }
}

namespace Autodesk.AutoCAD.Internal.Windows
{
    internal static class __NsMarker { }
}

namespace Autodesk.AutoCAD.LayoutManager
{
    internal static class __NsMarker { }
}

namespace Autodesk.AutoCAD.Modeler
{
    internal static class __NsMarker { }
}

namespace Autodesk.AutoCAD.PlottingServices
{
    internal static class __NsMarker { }
}

namespace Autodesk.AutoCAD.PointClouds
{
    internal static class __NsMarker { }
}

namespace Autodesk.AutoCAD.Utilities
{
    internal static class __NsMarker { }
}

namespace Autodesk.AutoCAD.Windows.Data
{
    internal static class __NsMarker { }
}

namespace Autodesk.Gis.Map.ObjectData
{
    internal static class __NsMarker { }
}

namespace Autodesk.Gis.Map.Project
{
    internal static class __NsMarker { }
}

namespace Autodesk.Gis.Map
{
    internal static class __NsMarker { }
}

namespace Autodesk.Gis
{
    internal static class __NsMarker { }
}

namespace Autodesk.Land.DatabaseServices
{
    internal static class __NsMarker { }
}

namespace Autodesk.Land
{
    internal static class __NsMarker { }
}

namespace Autodesk
{
    internal static class __NsMarker { }
}
