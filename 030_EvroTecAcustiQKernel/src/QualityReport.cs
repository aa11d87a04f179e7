namespace EvroTec.AcustiQ.Kernel;

/// <summary>
/// Diagnostic layer (DS v3.1 § 4.5): non-blocking issues plus aggregate Rw/Kij source counts
/// and the FullyResolved / ScreeningOnly classification.
/// </summary>
public sealed record QualityReport(
    IReadOnlyList<QualityIssue> Issues,
    IReadOnlyDictionary<RwSource, int> RwSourceCounts,
    IReadOnlyDictionary<KijSource, int> KijSourceCounts,
    int TotalVerifications,
    int FullyResolvedCount,
    int ScreeningOnlyCount,
    bool AnyScreeningSourceUsed);
