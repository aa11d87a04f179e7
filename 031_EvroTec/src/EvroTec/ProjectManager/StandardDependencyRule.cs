namespace EvroTec.ProjectManager;

/// <summary>
/// A rule defining a default dependency between two labelled activities.
/// </summary>
/// <param name="PredecessorLabel">The label of the preceding activity.</param>
/// <param name="SuccessorLabel">The label of the succeeding activity.</param>
/// <param name="Type">The type of dependency relationship.</param>
/// <param name="LagDays">Optional lag in days (positive = delay, negative = lead).</param>
public sealed record StandardDependencyRule(
    string PredecessorLabel,
    string SuccessorLabel,
    GanttDependencyType Type,
    double LagDays = 0
);
