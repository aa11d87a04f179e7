// Stand-in for the AutoCAD API: members that part 017 calls, written from its callers.

namespace Autodesk.AutoCAD.Interop.Common
{
    /// <summary>The 3D polyline object is also its IAcad3DPolyline interface (part 017 assigns one to the other).</summary>
    public partial interface Acad3DPolyline : IAcad3DPolyline
    {
    }
}
