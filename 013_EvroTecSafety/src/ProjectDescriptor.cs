/*
 * Record of whole-building geometry and hazard flags, with per-level descriptors and a roof slope
 * that may be null.
 */
namespace EvroTec.Safety;

public sealed record ProjectDescriptor(
    double TotalHeightM,
    int LevelCount,
    double FootprintAreaM2,
    IReadOnlyList<LevelDescriptor> Levels,
    bool HasSteepRoof,
    double? RoofSlopeDegrees,
    RoofRiskClass RoofRiskClass,
    bool HasAdjacentBuildings,
    bool HasConfinedSpaces,
    bool HasBasement);
