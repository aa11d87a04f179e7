/*
 * Defines the colour value and the theme settings used across the library. RgbColor wraps a text
 * code. FromHex normalises it, while Theme.Default fills in fixed fonts and colours and keeps the
 * default font sizes.
 */
namespace BrireLix.Core;

/// <summary>Colore RGB a 24 bit, scritto come 6 cifre esadecimali maiuscole (es. "1F4E5F").</summary>
public readonly record struct RgbColor(string Hex)
{
    public static readonly RgbColor Black = new("000000");
    public static readonly RgbColor White = new("FFFFFF");
    /// <summary>
    /// Holds "auto" rather than six hex digits.
    /// </summary>
    public static readonly RgbColor Transparent = new("auto");

    /// <summary>
    /// Strips every leading '#' and upper-cases the rest, so "#1f4e5f" becomes "1F4E5F". Length and
    /// digits are not checked.
    /// </summary>
    public static RgbColor FromHex(string hex) => new(hex.TrimStart('#').ToUpperInvariant());

    public override string ToString() => Hex;
}

public sealed class Theme
{
    public static Theme Default(string company = "Report") => new()
    {
        FontFamily = "Calibri",
        MonospaceFontFamily = "Consolas",
        Primary = RgbColor.FromHex("1F4E5F"),
        Accent = RgbColor.FromHex("2E75B6"),
        TextPrimary = RgbColor.FromHex("222222"),
        TextMuted = RgbColor.FromHex("595959"),
        BandingFill = RgbColor.FromHex("F2F6F8"),
        BorderColor = RgbColor.FromHex("BFBFBF")
    };

    public required string FontFamily { get; init; }
    public required string MonospaceFontFamily { get; init; }

    /// <summary>
    /// These sizes have defaults, so unlike the required properties they can be left out of an
    /// initializer.
    /// </summary>
    public Pt BaseFontSize { get; init; } = new(10.5);
    public Pt H1Size { get; init; } = new(20);
    public Pt H2Size { get; init; } = new(15);
    public Pt H3Size { get; init; } = new(12.5);

    public required RgbColor Primary { get; init; }
    public required RgbColor Accent { get; init; }
    public required RgbColor TextPrimary { get; init; }
    public required RgbColor TextMuted { get; init; }

    public required RgbColor BandingFill { get; init; }

    public required RgbColor BorderColor { get; init; }
}
