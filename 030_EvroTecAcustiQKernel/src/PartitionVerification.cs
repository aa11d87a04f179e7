namespace EvroTec.AcustiQ.Kernel;

/// <summary>
/// One verification unit per (VANO x partition) combination — DS v3.1 § 5.3. Holds the direct
/// element and the precomputed flanking paths.
/// </summary>
public sealed record PartitionVerification(
    string VanoSourceHandle,
    string VanoReceivingHandle,
    string? DirectElementHandle,
    IReadOnlyList<FlankingPath> FlankingPaths);
