// Stand-in for the AutoCAD API: members that part 014 calls, written from its callers.
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class RasterImage
    {
        /// <summary>Georeferencing moves the image: its frame (origin, X and Y axes) goes through the matrix.</summary>
        internal override void ApplyTransform(Matrix3d transform)
        {
            CoordinateSystem3d o = Orientation;
            Orientation = new CoordinateSystem3d(o.Origin.TransformBy(transform), o.Xaxis.TransformBy(transform), o.Yaxis.TransformBy(transform));
        }
    }
}
