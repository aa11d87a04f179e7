// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.ApplicationServices
{
    public partial class UserConfigurationManager
    {
        public UserConfigurationManager() { }
        public virtual object OpenCurrentProfile() { return default; }
    }
}
