/*
 * Lists the coarse alignment strategies and the rigid or yaw-only registration choices.
 */
using Autodesk.AutoCAD.Geometry;

namespace Melbelix.PointCloudAlign;

public enum CoarseMode
{
    None,
    RegionFrames,
    YawSweep,
    WallFootprint,
}

public enum RegistrationMode
{
    Rigid6Dof,
    Yaw4Dof,
}
