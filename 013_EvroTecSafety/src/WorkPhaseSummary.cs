namespace EvroTec.Safety;

/// <summary>
/// Single phase within the PSC chantier timeline.
/// </summary>
public sealed record WorkPhaseSummary(
    WorkPhaseType PhaseType,
    string PhaseName,
    int Order,
    string LevelName,
    int EntityCount,
    double TotalAreaM2,
    int EstimatedManDays,
    bool HasInterferenceWithNextPhase,
    IReadOnlyList<SafetyRiskCode> PhaseRisks,
    IReadOnlyList<DpiType> PhaseDpi,
    IReadOnlyList<CollectiveMeasureType> PhaseCollective,
    IReadOnlyList<string> PhaseNormativeArticles);
