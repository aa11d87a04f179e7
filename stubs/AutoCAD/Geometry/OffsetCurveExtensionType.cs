// Stand-in for the AutoCAD API: members that part 017 calls, written from its callers.

namespace Autodesk.AutoCAD.Geometry
{
    /// <summary>How the offset of a curve closes its corners and ends (Curve3d.GetTrimmedOffset).</summary>
    public enum OffsetCurveExtensionType
    {
        OffsetExtensionTypeCornerArcExtendEnds
    }
}
