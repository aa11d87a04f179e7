// Stand-in for the AutoCAD API: members that part 017 calls, written from its callers.
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class PolyFaceMeshVertex
    {
        public PolyFaceMeshVertex(Point3d position) { Position = position; }
    }
}
