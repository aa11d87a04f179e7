namespace BrireLix.Core;

/// <summary>1/1440 di pollice. Unità di riferimento per margini, larghezze, indentazioni.</summary>
public readonly record struct Twip(int Value)
{
    public static implicit operator int(Twip t) => t.Value;
    /// <summary>
    /// The arithmetic is unchecked, so a sum beyond int range wraps around instead of throwing.
    /// </summary>
    public static Twip operator +(Twip a, Twip b) => new(a.Value + b.Value);
    public static Twip operator -(Twip a, Twip b) => new(a.Value - b.Value);
    public override string ToString() => Value.ToString();
}

/// <summary>Punto tipografico, 1/72 di pollice. Unità di riferimento per i caratteri (FontSize, dimensioni immagine).</summary>
public readonly record struct Pt(double Value)
{
    /// <summary>
    /// 1 pt is 20 twips, so 12.5 pt becomes 250. Math.Round rounds halves to even.
    /// </summary>
    public Twip ToTwip() => new((int)Math.Round(Value * 20));
    /// <summary>
    /// 10.5 pt becomes 21 half-points. A value like 10.25 pt gives 20.5, which rounds to even,
    /// giving 20.
    /// </summary>
    public HalfPt ToHalfPt() => new((int)Math.Round(Value * 2));
    /// <summary>
    /// 0.75 pt becomes 6 eighths of a point.
    /// </summary>
    public EighthPt ToBorderWidth() => new((int)Math.Round(Value * 8));
    public static implicit operator Twip(Pt p) => p.ToTwip();
    /// <summary>
    /// This shows at most two decimals and uses the current culture's decimal separator.
    /// </summary>
    public override string ToString() => Value.ToString("0.##");
}

/// <summary>Mezzo punto. Unità usata internamente nel markup OOXML per la dimensione dei caratteri.</summary>
public readonly record struct HalfPt(int Value)
{
    public static implicit operator int(HalfPt h) => h.Value;
}

/// <summary>Ottavo di punto. Unità della larghezza delle linee di bordo nel markup OOXML.</summary>
public readonly record struct EighthPt(int Value)
{
    public static implicit operator int(EighthPt e) => e.Value;
}

/// <summary>EMU = English Metric Unit, 914 400 per pollice. Unità interna di dimensionamento delle immagini nel markup OOXML.</summary>
public readonly record struct Emu(long Value)
{
    public static implicit operator long(Emu e) => e.Value;
}

/// <summary>Centimetro. Input naturale per margini e formati di carta; convertito in Twip all'atto della composizione.</summary>
public readonly record struct Cm(double Value)
{
    /// <summary>
    /// 2.54 cm is one inch, which is 1440 twips. For example, 2 cm is about 1133.86, which rounds
    /// to 1134.
    /// </summary>
    public Twip ToTwip() => new((int)Math.Round(Value / 2.54 * 1440));
    /// <summary>
    /// 1 cm is 360000 EMU, since 914400 / 2.54.
    /// </summary>
    public Emu ToEmu() => new((long)Math.Round(Value / 2.54 * 914400));
    public static implicit operator Twip(Cm c) => c.ToTwip();
}

/// <summary>Millimetro. Input naturale per margini e formati di carta (A4 = 210 mm larghezza).</summary>
public readonly record struct Mm(double Value)
{
    /// <summary>
    /// Converts through centimetres. For example, 210 mm gives 11905.5 twips, which rounds to
    /// 11906, matching PageSizes.A4.
    /// </summary>
    public Twip ToTwip() => new Cm(Value / 10).ToTwip();
    public Emu ToEmu() => new Cm(Value / 10).ToEmu();
    public static implicit operator Twip(Mm m) => m.ToTwip();
}

public static class UnitExtensions
{
    public static Pt Pt(this double v) => new(v);
    public static Pt Pt(this int v) => new(v);
    public static Cm Cm(this double v) => new(v);
    public static Cm Cm(this int v) => new(v);
    public static Mm Mm(this double v) => new(v);
    public static Mm Mm(this int v) => new(v);
    public static Twip Twip(this int v) => new(v);
}

public static class PageSizes
{
    /// <summary>
    /// The values are width and height in portrait orientation.
    /// </summary>
    public static readonly (Twip Width, Twip Height) A4 = (new Twip(11906), new Twip(16838));
    public static readonly (Twip Width, Twip Height) Letter = (new Twip(12240), new Twip(15840));
    public static readonly (Twip Width, Twip Height) A3 = (new Twip(16838), new Twip(23811));
}
