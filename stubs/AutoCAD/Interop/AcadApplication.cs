// Stand-in for the AutoCAD API: members that part 017 calls, written from its callers.

namespace Autodesk.AutoCAD.Interop
{
    public partial interface AcadApplication
    {
        /// <summary>Zooms on the point center (x, y, z) with the magnification factor magnify.</summary>
        void ZoomCenter(double[] center, double magnify);
    }
}
