// Stand-in for the AutoCAD API: members that part 031 calls, written from its callers.

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>A grip shown on an entity: its point in world coordinates.</summary>
    public partial class GripData
    {
        public virtual Autodesk.AutoCAD.Geometry.Point3d GripPoint { get; set; }
    }

    /// <summary>The grips of an entity, filled by GetGripPoints.</summary>
    public partial class GripDataCollection : System.Collections.ObjectModel.Collection<GripData>
    {
    }

    /// <summary>Flags passed to GetGripPoints.</summary>
    [System.Flags]
    public enum GetGripPointsFlags
    {
        GripPointsOnly = 1,
        CyclableGripsOnly = 2,
        DynamicDimMode = 4,
        NoMultiModesGrip = 8
    }

    /// <summary>Flags passed to MoveGripPointsAt.</summary>
    [System.Flags]
    public enum MoveGripPointsFlags
    {
        Polar = 1,
        Osnapped = 2,
        DragBack = 4
    }
}
