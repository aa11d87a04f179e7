namespace EvroTec.Safety;

/// <summary>
/// Minimal geometry view of a BimEntity.
/// </summary>
public sealed record BimEntityGeometry(
    string   EntityHandle,
    string   ElementTypeName,
    string   LevelName,
    double   BaseElevationM,
    double   EntityHeightM,
    double   AreaM2,
    double   LengthM,
    double   SlopeDegrees,
    double   VolumeM3,
    int      OpeningsCount
);
