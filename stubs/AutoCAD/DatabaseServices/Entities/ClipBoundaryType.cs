// Stand-in for the AutoCAD API: members that part 017 calls, written from its callers.

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum ClipBoundaryType
    {
        Invalid = 0,
        Rectangle = 1,
        Poly = 2
    }
}
