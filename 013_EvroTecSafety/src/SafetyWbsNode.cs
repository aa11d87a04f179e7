/*
 * Builds a recursive tree in which each node carries its own checklist items and child nodes, plus
 * inclusion flags.
 */
namespace EvroTec.Safety;

public sealed record SafetyWbsNode(
    string NodeId,
    string DisplayName,
    WorkPhaseType Phase,
    string LevelName,
    RiskSeverity Severity,
    bool IsActiveInModel,
    bool IsIncludedInOutput,
    CompletionState CompletionState,
    string ExclusionReason,
    IReadOnlyList<ChecklistItem> Items,
    IReadOnlyList<SafetyWbsNode> Children);
