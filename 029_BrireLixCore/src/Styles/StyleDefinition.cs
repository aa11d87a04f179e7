namespace BrireLix.Core.Styles;

/// <summary>
/// Definizione di uno stile semantico (paragrafo o carattere) nel registry.
/// Tutti i campi "override" sono nullable: <c>null</c> significa "eredita dalla base".
/// </summary>
public sealed class StyleDefinition
{
    /// <summary>Identificativo stile Word (es. <c>Report.Title</c>, <c>Heading1</c>).</summary>
    public required string Id { get; init; }

    /// <summary>Nome visualizzabile.</summary>
    public required string Name { get; init; }

    /// <summary><c>true</c> se è uno stile di carattere (char style) invece che paragrafo.</summary>
    public bool IsCharacterStyle { get; init; }

    /// <summary>Id del parent (null = radice / Normal).</summary>
    public string? BasedOn { get; init; }

    /// <summary>Stile raccomandato per il paragrafo successivo.</summary>
    public string? NextStyle { get; init; }

    /// <summary>Livello di outline per TOC (0 = Heading1).</summary>
    public int? OutlineLevel { get; init; }

    // ── Proprietà carattere ──
    public string? FontFamily { get; init; }
    /// <summary>
    /// Every property below is null when it is not set, and ResolveEffective then takes the value
    /// from the base style.
    /// </summary>
    public Pt? FontSize { get; init; }
    public bool? Bold { get; init; }
    public bool? Italic { get; init; }
    public bool? Underline { get; init; }
    public RgbColor? Color { get; init; }

    // ── Proprietà paragrafo ──
    public Align? Alignment { get; init; }
    public Pt? SpaceBefore { get; init; }
    public Pt? SpaceAfter { get; init; }
    /// <summary>Interlinea: 1.0 = singola, 1.5 = 1.5 righe.</summary>
    public double? LineSpacingMultiple { get; init; }
    public Twip? IndentLeft { get; init; }
    public bool? KeepNext { get; init; }
    public bool? KeepLines { get; init; }
    public bool? PageBreakBefore { get; init; }

    // ── Bordo inferiore del paragrafo ──
    public (Pt Width, RgbColor Color)? BottomBorder { get; init; }
}
