namespace EvroTec.ProjectManager;

/// <summary>
/// An optical survey lot — a group of VaNo elements whose optical data is captured
/// together (e.g. a building wing, a floor, a phase).
/// </summary>
/// <param name="LotId">A stable unique identifier for this lot (e.g. "LOT-01").</param>
/// <param name="Name">A human-readable display name.</param>
/// <param name="VanoHandles">Handles of VaNo elements grouped in this lot.</param>
/// <param name="MatterportModelId">Optional Matterport model sid linked to this lot.</param>
/// <param name="ProgressPercent">Completion percentage in [0, 100].</param>
/// <param name="LastSurveyDate">UTC timestamp of the last survey, if known.</param>
public sealed record OpticalLot(
    string LotId,
    string Name,
    IReadOnlyList<string> VanoHandles,
    string? MatterportModelId = null,
    double ProgressPercent = 0,
    DateTime? LastSurveyDate = null
);
