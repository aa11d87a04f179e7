// Stand-in for the AutoCAD API: members that part 054 calls, written from its callers.
// The host runs as Civil 3D (main window title, COM applications) when ACAD_STANDIN_PRODUCT=Civil3D is set.
namespace Autodesk.AutoCAD.ApplicationServices.Core
{
    public partial class Application
    {
        static Application() => Autodesk.AECC.Interop.StandIn.Civil3D.StartFromEnvironment();
    }
}
