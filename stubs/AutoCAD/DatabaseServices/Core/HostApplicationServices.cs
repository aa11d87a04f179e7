// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
using System.IO;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>Services of the host: the working drawing and the file search.</summary>
    public partial class HostApplicationServices : Runtime.RXObject
    {
        public HostApplicationServices() { }

        public static HostApplicationServices Current { get; set; } = new HostApplicationServices();

        /// <summary>The drawing that database operations use by default (the active document's).</summary>
        public static Database WorkingDatabase { get; set; }

        /// <summary>The full path of an existing file, else FileNotFound.</summary>
        public virtual string FindFile(string fileName, Database database, FindFileHint hint) =>
            File.Exists(fileName) ? Path.GetFullPath(fileName) : throw new Runtime.Exception(Runtime.ErrorStatus.FileNotFound, fileName);

        public virtual string GetRemoteFile(System.Uri url, bool ignoreCache) => null;
        public virtual string GetRegistryProductRootKey() => "Software\\AutoCAD-stand-in";
        public string MachineRegistryProductRootKey => GetRegistryProductRootKey();
        public string UserRegistryProductRootKey => GetRegistryProductRootKey();
    }
}
