/*
 * Holds the style name, wall height and justification offset for adding a curved wall, each
 * defaulting to the shared WallCurrentStyle values read when the record is created;
 * ApplyToCurrentStyle writes them back as the new shared defaults.
 */
namespace EvroTec.Core.Commands;

public sealed record WallCurveAddParams
{
    public string StyleName { get; init; } = WallCurrentStyle.StyleName;
    public double WallHeight { get; init; } = WallCurrentStyle.WallHeight;
    public double JustificationOffset { get; init; } = WallCurrentStyle.JustificationOffset;

    public static WallCurveAddParams FromCurrentStyle() => new()
    {
        StyleName = WallCurrentStyle.StyleName,
        WallHeight = WallCurrentStyle.WallHeight,
        JustificationOffset = WallCurrentStyle.JustificationOffset,
    };

    internal void ApplyToCurrentStyle()
    {
        WallCurrentStyle.StyleName = StyleName;
        WallCurrentStyle.WallHeight = WallHeight;
        WallCurrentStyle.JustificationOffset = JustificationOffset;
    }
}
