namespace EvroTec.ProjectManager;

/// <summary>
/// Dependency between two Gantt activities. Identifies which activity must
/// complete before another can start.
/// </summary>
public sealed record GanttDependency(
    string PredecessorActivityId,
    string SuccessorActivityId,
    GanttDependencyType Type,
    double LagDays = 0);

/// <summary>
/// Standard type of dependency between two activities.
/// </summary>
public enum GanttDependencyType
{
    /// <summary>Finish-to-Start: successor starts after predecessor finishes (standard).</summary>
    FinishToStart,
    /// <summary>Start-to-Start: successor starts after predecessor starts.</summary>
    StartToStart,
    /// <summary>Finish-to-Finish: successor finishes after predecessor finishes.</summary>
    FinishToFinish,
    /// <summary>Start-to-Finish: successor finishes after predecessor starts.</summary>
    StartToFinish,
}
