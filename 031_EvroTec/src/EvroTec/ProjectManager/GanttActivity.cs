namespace EvroTec.ProjectManager;

/// <summary>
/// One activity (task) in the Gantt schedule - typically derived from a single
/// QuantityBinding. Activities are linked by dependencies to form the schedule.
/// </summary>
public sealed record GanttActivity(
    string ActivityId,
    string BindingId,
    string EntityHandle,
    string TypologyId,
    string? Description,
    double Quantity,
    string UdM,
    double? ProductivityRatePerDay,
    TimeSpan? EstimatedDuration,
    IReadOnlyList<string> PredecessorIds,
    string? LotId,
    GanttActivityStatus Status = GanttActivityStatus.NotStarted,
    DateTime? PlannedStartDate = null,
    DateTime? PlannedEndDate = null,
    DateTime? ActualStartDate = null,
    DateTime? ActualEndDate = null,
    double ProgressPercent = 0)
{
    /// <summary>
    /// Estimated duration in days (null if not estimated).
    /// </summary>
    public double? EstimatedDays =>
        EstimatedDuration?.TotalDays;

    /// <summary>
    /// True if the activity is delayed (planned end has passed and status is not completed).
    /// </summary>
    public bool IsDelayed =>
        Status != GanttActivityStatus.Completed &&
        PlannedEndDate.HasValue &&
        DateTime.Today > PlannedEndDate.Value;
}

/// <summary>
/// Execution status of a Gantt activity.
/// </summary>
public enum GanttActivityStatus
{
    /// <summary>
    /// An activity starts as NotStarted. IsDelayed treats every status but Completed as open, so a
    /// Cancelled activity whose planned end has passed still counts as delayed.
    /// </summary>
    NotStarted,
    /// <summary>
    /// The delay check compares today's date with the planned end, time included. An end of 10:00
    /// today is not delayed until tomorrow, and no planned end means never delayed.
    /// </summary>
    InProgress,
    Completed,
    Cancelled,
}
