/*
 * Clip outcome values; Unchanged is zero and therefore the default.
 */
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Clipper;

namespace PolylineClipper
{
    public enum ClipResult { Unchanged, Clipped, Erased, Skipped }
}
