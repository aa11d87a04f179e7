// Stand-in for the AutoCAD API: members that part 031 calls, written from its callers.

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>Kind of section a SectionSettings entry applies to.</summary>
    public enum SectionType
    {
        LiveSection = 1,
        Section2d = 2,
        Section3d = 4
    }

    /// <summary>Part of the geometry a section generates.</summary>
    [System.Flags]
    public enum SectionGeometry
    {
        IntersectionBoundary = 1,
        IntersectionFill = 2,
        BackgroundGeometry = 4,
        ForegroundGeometry = 8,
        CurveTangencyLines = 16
    }

    /// <summary>How far a section cuts: a plane, a boundary or a closed volume.</summary>
    public enum SectionState
    {
        Plane = 1,
        Boundary = 2,
        Volume = 4
    }

    /// <summary>Which height of a section boundary or volume is set.</summary>
    public enum SectionHeight
    {
        HeightAboveSectionLine = 1,
        HeightBelowSectionLine = 2
    }
}
