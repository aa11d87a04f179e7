// Stand-in for the AutoCAD COM interop: members that part 019 calls, written from its callers.
namespace Autodesk.AutoCAD.StandIn
{
    public sealed partial class AcadApplicationCom
    {
        /// <summary>AcadApplication.Application: the application's own COM object (019's zooms go through it).</summary>
        public object Application => ComBridge.Wrap(this);
    }
}
