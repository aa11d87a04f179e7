namespace BrireLix.Core.Styles;

/// <summary>
/// Definizione di uno stile di tabella nel registry (header, banding, padding, bordi).
/// </summary>
public sealed class TableStyleDefinition
{
    /// <summary>Identificativo stile Word (es. <c>Report.Table.Grid</c>, <c>TableGrid</c>).</summary>
    public required string Id { get; init; }

    /// <summary>Nome visualizzabile.</summary>
    public required string Name { get; init; }

    /// <summary>Stile tabella base da cui ereditare (es. <c>"TableGrid"</c>).</summary>
    public string? BasedOn { get; init; }

    /// <summary>Colore di sfondo della riga intestazione.</summary>
    public RgbColor? HeaderFill { get; init; }

    /// <summary>Colore del testo nella riga intestazione (default <see cref="RgbColor.White"/>).</summary>
    public RgbColor? HeaderTextColor { get; init; }

    /// <summary>Testo intestazione in grassetto (default <c>true</c>).</summary>
    public bool HeaderBold { get; init; } = true;

    /// <summary>Righe alternate con colore di sfondo.</summary>
    public bool BandedRows { get; init; }

    /// <summary>Colore di sfondo per righe dispari (se <see cref="BandedRows"/> è <c>true</c>).</summary>
    public RgbColor? BandingFill { get; init; }

    /// <summary>Colore dei bordi tabella (inner + outer).</summary>
    public RgbColor? BorderColor { get; init; }

    /// <summary>Spessore bordi interni (default 0.5 pt).</summary>
    public Pt BorderWidth { get; init; } = new(0.5);

    /// <summary>Spessore bordi esterni (default 1 pt).</summary>
    public Pt OuterBorderWidth { get; init; } = new(1);

    /// <summary>Padding verticale superiore celle.</summary>
    public Twip CellPaddingTop { get; init; } = new Pt(2).ToTwip();

    /// <summary>Padding verticale inferiore celle.</summary>
    public Twip CellPaddingBottom { get; init; } = new Pt(2).ToTwip();

    /// <summary>Padding orizzontale sinistro celle.</summary>
    public Twip CellPaddingLeft { get; init; } = new Pt(4).ToTwip();

    /// <summary>Padding orizzontale destro celle.</summary>
    public Twip CellPaddingRight { get; init; } = new Pt(4).ToTwip();
}
