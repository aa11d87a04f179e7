namespace EvroTec.Safety;

/// <summary>Describes the overall safety profile of the project.</summary>
public sealed record RiskProfileSummary(
    IReadOnlyList<SafetyRiskCode> ActiveRiskCodes,
    FallHeightClass MaxFallHeightClass,
    double MaxFallHeightM,
    RiskSeverity OverallSeverity,
    IReadOnlyList<DpiType> AggregatedDpi,
    IReadOnlyList<CollectiveMeasureType> AggregatedCollective,
    IReadOnlyList<string> ActiveNormativeArticles);
