namespace EvroTec.Safety;

/// <summary>
/// Immutable record produced after evaluating one
/// building element against the applicable safety rules.
/// </summary>
/// <remarks>
/// This is an IN-MEMORY result — it carries BIM context alongside classification
/// outputs.
/// </remarks>
public sealed record SafetyRuleResult(
    string EntityHandle,
    string ElementTypeName,
    string LevelName,
    double HeightAboveGroundM,
    FallHeightClass FallClass,
    RoofRiskClass RoofClass,
    double SlopeDegrees,
    double AreaM2,
    bool IsConfinedSpace,
    RiskSeverity Severity,
    WorkPhaseType PrimaryPhase,
    IReadOnlyList<SafetyRiskCode> ActiveRisks,
    IReadOnlyList<DpiType> RequiredDpi,
    IReadOnlyList<CollectiveMeasureType> RequiredCollective,
    IReadOnlyList<NormativeRef> TriggeredNorms,
    string BimContextDescription);
