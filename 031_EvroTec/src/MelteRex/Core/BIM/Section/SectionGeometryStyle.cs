/*
 * Holds the drawing attributes (color index, layer, linetype, lineweight, visibility and a
 * hidden-line flag) for one kind of section geometry. Five preset factories each return a fresh
 * instance, so a caller that edits one model's style never changes another model's style.
 */
namespace MelteRex.Core.BIM.Section;

public sealed class SectionGeometryStyle
{
    public short ColorIndex { get; set; } = 256;
    /// <summary>
    /// None of the presets sets LayerName, so it stays empty unless a caller assigns it.
    /// </summary>
    public string LayerName { get; set; } = string.Empty;
    public string Linetype { get; set; } = "Continuous";
    public short LineweightValue { get; set; } = -3;
    public bool Visible { get; set; } = true;
    public bool HiddenLine { get; set; }

    public static SectionGeometryStyle DefaultBoundary() => new()
    {
        ColorIndex      = 1,
        Linetype        = "Continuous",
        LineweightValue = 50,
        Visible         = true
    };

    public static SectionGeometryStyle DefaultFill() => new()
    {
        ColorIndex      = 8,
        Linetype        = "Continuous",
        LineweightValue = 13,
        Visible         = true
    };

    /// <summary>
    /// Uses the same values as DefaultFill; setting HiddenLine to false only restates the property
    /// default.
    /// </summary>
    public static SectionGeometryStyle DefaultBackground() => new()
    {
        ColorIndex      = 8,
        Linetype        = "Continuous",
        LineweightValue = 13,
        Visible         = true,
        HiddenLine      = false
    };

    public static SectionGeometryStyle DefaultForeground() => new()
    {
        ColorIndex      = 7,
        Linetype        = "Continuous",
        LineweightValue = 25,
        Visible         = true
    };

    public static SectionGeometryStyle DefaultTangency() => new()
    {
        ColorIndex      = 4,
        Linetype        = "Continuous",
        LineweightValue = 9,
        Visible         = true
    };
}
