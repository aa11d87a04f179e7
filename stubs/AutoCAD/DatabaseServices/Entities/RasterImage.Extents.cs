// Stand-in for the AutoCAD API: members that part 002 calls, written from its callers.
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class RasterImage
    {
        /// <summary>The image's extents are the four corners of its frame: origin, origin + X axis, + Y axis, + both.</summary>
        internal override IEnumerable<Point3d> ExtentsPoints()
        {
            CoordinateSystem3d o = Orientation;
            yield return o.Origin;
            yield return o.Origin + o.Xaxis;
            yield return o.Origin + o.Yaxis;
            yield return o.Origin + o.Xaxis + o.Yaxis;
        }
    }
}
