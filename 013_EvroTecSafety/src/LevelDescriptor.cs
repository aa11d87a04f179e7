/*
 * Per-level record with an elevation range in metres, an area and the element type names present.
 */
namespace EvroTec.Safety;

public sealed record LevelDescriptor(
    string Name,
    double BaseElevationM,
    double TopElevationM,
    double AreaM2,
    IReadOnlyList<string> PresentElementTypeNames);
