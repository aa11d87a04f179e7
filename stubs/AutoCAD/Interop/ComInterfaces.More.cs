// Stand-in for the AutoCAD COM interop (Autodesk.AutoCAD.Interop / .Interop.Common): members that the survey's
// table lacked, written from the callers (017_ZenriTra).
namespace Autodesk.AutoCAD.Interop
{
    public partial interface AcadApplication
    {
        void ZoomPrevious();
    }

    public partial interface AcadDocument
    {
        void Activate();
    }
}

namespace Autodesk.AutoCAD.Interop.Common
{
    public partial interface AcadLayouts
    {
        AcadLayout Add(string name);
    }

    public partial interface AcadPaperSpace
    {
        AcadPViewport AddPViewport(object center, double width, double height);
    }
}
