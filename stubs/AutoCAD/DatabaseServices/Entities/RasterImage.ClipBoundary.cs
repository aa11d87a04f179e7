// Stand-in for the AutoCAD API: members that part 017 calls, written from its callers.
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class RasterImage
    {
        /// <summary>Sets the clip boundary (pixel coordinates) and turns clipping on.</summary>
        public virtual void SetClipBoundary(ClipBoundaryType type, Point2dCollection boundary)
        {
            if (boundary == null || (type == ClipBoundaryType.Poly && boundary.Count < 3) || (type == ClipBoundaryType.Rectangle && boundary.Count != 2))
                throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "SetClipBoundary: invalid boundary.");
            ClipBoundary = boundary;
            IsClipped = true;
            NotifyModified();
        }
    }
}
