namespace EvroTec.Core.BIM.Commands;

/// <summary>
/// Process-level current pillar build style, used as defaults when no
/// parameter object is supplied.
/// </summary>
public static class PillarCurrentStyle
{
    /// <summary>
    /// Mutable process-wide defaults; not synchronized.
    /// </summary>
    public static double BaseOffset { get; set; } = 0;
    public static double TopOffset { get; set; } = 0;
    public static string MaterialName { get; set; } = "CLS";
}
