/*
 * Collects table-style settings through chained calls that each return the same builder, then
 * copies them into a TableStyleDefinition in Build. StyleRegistry.DefineTable creates the builder
 * from an id, hands it to the caller's callback, calls Build and stores the result under that id.
 * Field defaults match those of TableStyleDefinition: bold header, 0.5 pt inner and 1 pt outer
 * borders, and 2 pt vertical and 4 pt horizontal padding converted to twips. A later call
 * overwrites what an earlier one set, so call order decides the final values.
 */
namespace BrireLix.Core.Styles;

/// <summary>
/// Configuratore per uno stile di tabella (banded rows, header bold, padding, bordi).
/// </summary>
public sealed class TableStyleBuilder
{
    private readonly string _id;
    /// <summary>
    /// Starts equal to the id and changes only if Name is called.
    /// </summary>
    private string _name;
    private string? _basedOn;
    private RgbColor? _headerFill;
    private RgbColor? _headerTextColor;
    private bool _headerBold = true;
    private bool _bandedRows;
    private RgbColor? _bandingFill;
    private RgbColor? _borderColor;
    private Pt _borderWidth = new(0.5);
    private Pt _outerBorderWidth = new(1);
    private Twip _padTop = new Pt(2).ToTwip();
    private Twip _padBottom = new Pt(2).ToTwip();
    private Twip _padLeft = new Pt(4).ToTwip();
    private Twip _padRight = new Pt(4).ToTwip();

    internal TableStyleBuilder(string id)
    {
        _id = id;
        _name = id;
    }

    /// <summary>Nome visualizzabile.</summary>
    public TableStyleBuilder Name(string displayName)
    {
        _name = displayName;
        return this;
    }

    /// <summary>Stile tabella base.</summary>
    public TableStyleBuilder BasedOn(string styleId)
    {
        _basedOn = styleId;
        return this;
    }

    /// <summary>Stile riga intestazione (sfondo, colore testo, grassetto).</summary>
    public TableStyleBuilder HeaderRow(RgbColor fill, RgbColor? textColor = null, bool bold = true)
    {
        _headerFill = fill;
        // A null textColor becomes white, so after HeaderRow the header text colour is never null.
        _headerTextColor = textColor ?? RgbColor.White;
        _headerBold = bold;
        return this;
    }

    /// <summary>Righe alternate con colore di sfondo sulle righe dispari.</summary>
    public TableStyleBuilder Banding(RgbColor odd)
    {
        _bandedRows = true;
        _bandingFill = odd;
        return this;
    }

    /// <summary>Bordi tabella (colore, spessore interno, spessore esterno).</summary>
    public TableStyleBuilder Borders(RgbColor color, Pt? inner = null, Pt? outer = null)
    {
        _borderColor = color;
        // A null width keeps the current value, so Borders(color) alone changes only the colour.
        if (inner is { } inW) _borderWidth = inW;
        if (outer is { } outW) _outerBorderWidth = outW;
        return this;
    }

    /// <summary>Padding celle uniforme.</summary>
    public TableStyleBuilder CellPadding(Pt all)
    {
        // Converted once and the same twip value is given to all four sides.
        var t = all.ToTwip();
        _padTop = t; _padBottom = t; _padLeft = t; _padRight = t;
        return this;
    }

    /// <summary>Padding celle differenziato.</summary>
    public TableStyleBuilder CellPadding(Pt top, Pt right, Pt bottom, Pt left)
    {
        // Parameters come in top, right, bottom, left order, unlike the field order.
        _padTop = top.ToTwip(); _padRight = right.ToTwip();
        _padBottom = bottom.ToTwip(); _padLeft = left.ToTwip();
        return this;
    }

    /// <summary>
    /// Each call builds a new definition from the current field values.
    /// </summary>
    internal TableStyleDefinition Build() => new()
    {
        Id = _id,
        Name = _name,
        BasedOn = _basedOn,
        HeaderFill = _headerFill,
        HeaderTextColor = _headerTextColor,
        HeaderBold = _headerBold,
        BandedRows = _bandedRows,
        BandingFill = _bandingFill,
        BorderColor = _borderColor,
        BorderWidth = _borderWidth,
        OuterBorderWidth = _outerBorderWidth,
        CellPaddingTop = _padTop,
        CellPaddingBottom = _padBottom,
        CellPaddingLeft = _padLeft,
        CellPaddingRight = _padRight,
    };
}
