// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
namespace Autodesk.AutoCAD.Runtime
{
    /// <summary>Implemented by a plug-in: Initialize is called when it is loaded, Terminate when the host closes.</summary>
    public partial interface IExtensionApplication
    {
        void Initialize();
        void Terminate();
    }
}
