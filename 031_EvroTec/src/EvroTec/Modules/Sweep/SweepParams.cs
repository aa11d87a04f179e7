using Autodesk.AutoCAD.DatabaseServices;
using System;

namespace EvroTec.Modules.Sweep
{
    /// <summary>
    /// Parameters to sweep given a 3D Profile (Path) and a Profile (Section)
    /// </summary>
    /// <param name="PathId">Object ID of source 3D Profile that defines the Path</param>
    /// <param name="SectionId">Object ID of source Profile curve that defines the Section of the Sweep</param>
    /// <param name="WorkItemName">Name of generated WorkItem</param>
    /// <param name="WorkItemId">Id of generated WorkItem</param>
    /// <param name="OffsetZ">Global Z-axis Offset that is applied to the Sweep (used when the Path is at the origin plane)</param>
    /// <param name="IfcClass">Optional - Given valid IfcClass string, assign IfcClass to sweep and path WorkItems</param>
    /// <param name="SourceLayerName">Layer name of the source Profile curve, to determine body material, if applicable, by layer name</param>
    public sealed record SweepAddParams(ObjectId PathId, ObjectId SectionId, string WorkItemName, string WorkItemId, double OffsetZ, string IfcClass, string SourceLayerName);

    /// <summary>
    /// Parameters for automatic 3D Sweeps that use a 3D Profile and another 3D Profile curve linked to a WorkItem
    /// </summary>
    public sealed record Sweep3DParams(string FilterWorkItemId);
}
