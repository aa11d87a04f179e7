// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.Runtime
{
    public static partial class Registry
    {
        public static Microsoft.Win32.RegistryKey CurrentUser { get; set; }
        public static Microsoft.Win32.RegistryKey LocalMachine { get; set; }
    }
}
