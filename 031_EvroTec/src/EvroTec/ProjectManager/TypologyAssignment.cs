using System;

namespace EvroTec.ProjectManager;

/// <summary>
/// Assigns a typology to a BIM entity (wall, floor, column, etc.).
/// The entity is identified by its Xbim global ID or IfcGuid.
/// </summary>
public sealed record TypologyAssignment(
    string EntityHandle,
    string TypologyId,
    DateTime AssignedAt);
