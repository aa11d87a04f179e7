// Stand-in for the AutoCAD API: members that part 017 calls, written from its callers.
namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>The older point cloud entity (attached PCG/ISD files); only its common entity properties are used.</summary>
    public partial class PointCloud : Entity
    {
        public PointCloud() { }
    }
}
