/*
 * Groups the nullable new values and regenerate flag for one fixture edit.
 */
namespace EvroTec.Modules.Fixture;

public sealed record FixtureEditParams(
    string? WorkItemId,
    string? NewName,
    double? NewBaseZ,
    double? NewThickness,
    string? NewIfcClass,
    double? NewTaperAngleDeg,
    bool RegenerateAfterEdit
);
