namespace EvroTec.Safety;

/// <summary>
/// Links a building model element (by entity handle) to computed safety classification.
/// </summary>
/// <remarks>
/// This mirrors <c>SafetyRuleResult</c> intentionally as a
/// parallel DTO: SafetyRuleResult carries extra BIM context not needed downstream.
/// Both share the same enum types, so no mapping loss.
/// </remarks>
public sealed record SafetyBinding(
    string EntityHandle,
    /// <summary>Human-readable element type (e.g. "Wall", "Floor", "Column").</summary>
    string ElementTypeName,
    /// <summary>Primary work phase driving this element's risk classification.</summary>
    WorkPhaseType PrimaryPhase,
    FallHeightClass FallClass,
    RoofRiskClass RoofClass,
    RiskSeverity Severity,
    bool IsConfinedSpace,
    IReadOnlyList<SafetyRiskCode> ActiveRisks,
    IReadOnlyList<DpiType> RequiredDpi,
    IReadOnlyList<CollectiveMeasureType> RequiredCollective,
    IReadOnlyList<string> NormativeArticles,
    bool IsManualOverride,
    string OverrideReason,
    DateTime GeneratedAt);
