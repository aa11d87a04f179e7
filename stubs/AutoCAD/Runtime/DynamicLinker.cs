// Stand-in for the AutoCAD API: members that part 053 calls, written from its callers.
// SystemObjects.DynamicLinker is declared as object in this stand-in; part 053 calls LoadModule on it
// (to load an ARX module). The host can load no ARX module, so the call reports that nothing was loaded.

namespace Autodesk.AutoCAD.Runtime
{
    public static class DynamicLinkerExtension
    {
        /// <summary>Loads an ARX module into the host: no module can be loaded here, so false.</summary>
        public static bool LoadModule(this object dynamicLinker, string fileName, bool printErrors, bool loadAsDependent)
        {
            return false;
        }
    }
}
