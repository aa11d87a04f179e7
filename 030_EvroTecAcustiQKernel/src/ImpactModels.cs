/*
 * Records that carry the impact-sound results. Each ImpactResult holds one verification's direct
 * Ln after linings, its included and excluded flanking paths, the combined L'n,w and its warnings.
 * ImpactOutputModel wraps them with a schema version that defaults to Current.
 */
using System.Text.Json.Serialization;

namespace EvroTec.AcustiQ.Kernel;

public sealed record ImpactPathContribution(
    PathType Type,
    string? JunctionId,
    string EmittingElementHandle,
    string ReceivingElementHandle,
    double LnIjW,
    RwSource Source);

public sealed record ImpactResult(
    string VanoBelowHandle,
    string VanoAboveHandle,
    string? FloorElementHandle,
    double? LnDirectW,
    RwSource? LnDirectSource,
    IReadOnlyList<ImpactPathContribution> IncludedPaths,
    IReadOnlyList<string> ExcludedPaths,
    double? LnPrimeW,
    bool IsFullyResolved,
    IReadOnlyList<string> Warnings);

public sealed record ImpactOutputModel(
    IReadOnlyList<ImpactResult> Results,
    IReadOnlyList<string> GlobalWarnings,
    string SchemaVersion = AcusticSchemaVersion.Current);
