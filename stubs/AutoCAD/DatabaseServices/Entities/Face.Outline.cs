// Stand-in for the AutoCAD API: members that part 017 calls, written from its callers.
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class Face
    {
        /// <summary>The face's border as an open 3D polyline through its vertices back to the first: what a fence crosses.</summary>
        internal Curve Outline()
        {
            var pts = new Point3dCollection();
            foreach (Point3d p in vertices) pts.Add(p);
            pts.Add(vertices[0]);
            return new Polyline3d(Poly3dType.SimplePoly, pts, false);
        }
    }
}
