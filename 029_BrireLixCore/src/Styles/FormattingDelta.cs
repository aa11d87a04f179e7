namespace BrireLix.Core.Styles;

/// <summary>
/// Delta diretti (inline) applicati su styleId corrente: grassetto, corsivo, colore, font size, allineamento.
/// Proprietà <c>null</c> = "inalterato rispetto allo stile attivo".
/// </summary>
public readonly record struct FormattingDelta(
    bool? Bold       = null,
    bool? Italic     = null,
    bool? Underline  = null,
    RgbColor? Color  = null,
    string? FontFamily = null,
    Pt? FontSize     = null,
    Align? Alignment = null
)
{
    /// <summary>Delta vuoto (nessun override).</summary>
    public static readonly FormattingDelta None = new();

    /// <summary><c>true</c> se non c'è alcun override.</summary>
    public bool IsEmpty =>
        Bold is null && Italic is null && Underline is null &&
        Color is null && FontFamily is null && FontSize is null && Alignment is null;

    /// <summary>Applica <paramref name="overrideValues"/> a questo delta, restituendo un delta combinato.</summary>
    public FormattingDelta With(FormattingDelta overrideValues) => new(
        Bold:       overrideValues.Bold       ?? Bold,
        Italic:     overrideValues.Italic     ?? Italic,
        Underline:  overrideValues.Underline  ?? Underline,
        Color:      overrideValues.Color      ?? Color,
        FontFamily: overrideValues.FontFamily ?? FontFamily,
        FontSize:   overrideValues.FontSize   ?? FontSize,
        Alignment:  overrideValues.Alignment  ?? Alignment
    );
}
