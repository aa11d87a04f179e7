namespace EvroTec.Modules.Sweep;

/// <summary>
/// Edit request for a sweep work item.  Each New* slot is nullable: leave it
/// null to keep the existing value, set it to apply.  RegenerateAfterEdit
/// requests that the solid be rebuilt from the updated work item.
/// </summary>
public sealed record SweepEditParams(
    string  WorkItemId,
    string  NewName,
    double? NewOffsetZ,
    string  NewIfcClass,
    bool    RegenerateAfterEdit);
