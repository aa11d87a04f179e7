namespace EvroTec.AcustiQ.Kernel;

/// <summary>One non-blocking issue surfaced alongside a computed verification (DS v3.1 § 4.5).</summary>
public sealed record QualityIssue(
    QualitySeverity Severity,
    string VerificationKey,
    string Message);
