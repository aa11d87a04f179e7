// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.ApplicationServices
{
    /// <summary>A section of the user profile: named properties and named subsections.</summary>
    public partial interface IConfigurationSection
    {
        bool ContainsSubsection(string name);
        IConfigurationSection OpenSubsection(string name);
        IConfigurationSection CreateSubsection(string name);
        /// <summary>The stored value, or defaultValue when the property was never written.</summary>
        object ReadProperty(string name, object defaultValue);
        void WriteProperty(string name, object value);
        void Close();
    }
}
