/*
 * Immutable record for one check; record equality compares its two required-measure lists by
 * reference, not by content.
 */
namespace EvroTec.Safety;

public sealed record ChecklistItem(
    string Id,
    WorkPhaseType Phase,
    string LevelName,
    SafetyRiskCode Risk,
    RiskSeverity Severity,
    string CheckText,
    string NormativeArticle,
    IReadOnlyList<DpiType> RequiredDpi,
    IReadOnlyList<CollectiveMeasureType> RequiredCollective,
    string BimContext,
    PscSectionRef PscMapping,
    bool IsLlmExpandable);
