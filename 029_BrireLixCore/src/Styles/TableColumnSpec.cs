namespace BrireLix.Core.Styles;

/// <summary>
/// Specifica di una colonna per la tabella semantica.
/// </summary>
public sealed class TableColumnSpec
{
    /// <summary>Intestazione della colonna.</summary>
    public required string Header { get; init; }

    /// <summary>Modalità di larghezza (<c>Fixed</c> o <c>Star</c>).</summary>
    public ColumnWidthMode Mode { get; init; }

    /// <summary>Larghezza fissa in twip (solo per <see cref="ColumnWidthMode.Fixed"/>).</summary>
    public Twip FixedWidth { get; init; }

    /// <summary>Peso proporzionale (solo per <see cref="ColumnWidthMode.Star"/>).</summary>
    public double StarWeight { get; init; } = 1;

    /// <summary>Allineamento di default per i testi della colonna.</summary>
    public Align Alignment { get; init; }

    /// <summary>Formato opzionale (es. <c>"0.00"</c>, <c>"dd/MM/yyyy"</c>).</summary>
    public string? Format { get; init; }
}
