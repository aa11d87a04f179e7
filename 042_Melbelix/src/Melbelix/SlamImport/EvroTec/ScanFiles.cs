namespace Melbelix.SlamImport.EvroTec;

/// <summary>Input file paths classified into roles.</summary>
public sealed record ScanFiles(
    string? LidarBag,
    string? ImageBag,
    string? Calibration,
    string? SuggestedLas
);
