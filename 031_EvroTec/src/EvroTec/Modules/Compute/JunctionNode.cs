using Autodesk.AutoCAD.Geometry;
using System.Collections.Generic;

namespace EvroTec.Modules.Compute;

/// <summary>
/// Точка примыкания стен (угол или разветвление).
/// </summary>
public sealed record JunctionNode(
    string Id,
    Point2d Location,                 // точка примыкания
    IReadOnlyList<string> WallHandles // handles стен в узле
);
