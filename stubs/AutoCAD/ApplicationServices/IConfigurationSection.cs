// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.ApplicationServices
{
    public partial interface IConfigurationSection
    {
        object ReadProperty(string name, double value);
        void WriteProperty(string name, double value);
    }
}
