namespace EvroTec.AcustiQ.Kernel;

/// <summary>
/// Compiled verification problem (DOMAIN_MODEL.md § 4.4): the elements, junctions and
/// <see cref="PartitionVerification"/>s, together with the <see cref="SchemaVersion"/>.
/// </summary>
public sealed record AcusticInputModel(
    IReadOnlyList<AcusticElement> Elements,
    IReadOnlyList<JunctionInput> Junctions,
    IReadOnlyList<PartitionVerification> Verifications,
    string SchemaVersion = "1.0.0");
