using BrireLix.Core.Styles;

namespace BrireLix.Core.Model;

/// <summary>
/// Specifica di una colonna semantica con modalità di larghezza (fissa o proporzionale).
/// </summary>
public sealed class TableColumnNode
{
    /// <summary>Intestazione visualizzata in riga header.</summary>
    public required string Header { get; init; }

    /// <summary>Modalità di larghezza: fissa in twip o proporzionale.</summary>
    public ColumnWidthMode2 Mode { get; init; } = ColumnWidthMode2.Star;

    /// <summary>Larghezza fissa in twip (se <see cref="Mode"/> = Fixed).</summary>
    public Twip FixedWidth { get; init; }

    /// <summary>Peso proporzionale (se <see cref="Mode"/> = Star).</summary>
    public double StarWeight { get; init; } = 1;

    /// <summary>Allineamento default della colonna.</summary>
    public Align Alignment { get; init; }

    /// <summary>Formato opzionale (es. <c>"0.00"</c>).</summary>
    public string? Format { get; init; }
}

/// <summary>
/// Cella di tabella semantica, può annidare altri blocchi (paragrafi, nested table).
/// </summary>
public sealed class TableCellNode
{
    /// <summary>Stato merge verticale.</summary>
    public VerticalMerge VMerge { get; init; }

    /// <summary>Allineamento verticale della cella.</summary>
    public VerticalAlign VAlign { get; init; }

    /// <summary>Numero colonne occupate (default 1).</summary>
    public int ColSpan { get; init; } = 1;

    /// <summary>Shading override per la cella, se diverso dallo stile tabella.</summary>
    public RgbColor? ShadingOverride { get; init; }

    /// <summary>Allineamento override per la cella, se diverso dall'allineamento tabella.</summary>
    public Align? AlignmentOverride { get; init; }

    /// <summary>Contenuto della cella (paragrafi, nested table, ecc.).</summary>
    public List<BlockNode> Content { get; } = new();
}

/// <summary>
/// Riga di tabella semantica, eventualmente marcata come <c>header</c> ripetibile.
/// </summary>
public sealed class TableRowNode
{
    /// <summary>True se la riga è header e va ripetuta su ogni pagina.</summary>
    public bool IsHeader { get; init; }

    /// <summary>Non spezzare la riga tra due pagine.</summary>
    public bool CantSplit { get; init; } = true;

    /// <summary>Altezza minima esplicita della riga in twip.</summary>
    public Twip? MinHeight { get; init; }

    /// <summary>Celle che compongono la riga.</summary>
    public List<TableCellNode> Cells { get; } = new();
}

/// <summary>
/// Tabella semantica: colonne definite, righe, stile tabella applicato e layout fixed.
/// </summary>
public sealed class TableNode : BlockNode
{
    /// <summary>Id stile tabella applicato (es. <c>"Report.Table.Grid"</c>).</summary>
    public string? TableStyleId { get; init; }

    /// <summary>Larghezza tabella esplicita in twip (null = 100% del contenitore).</summary>
    public Twip? ExplicitTableWidth { get; init; }

    /// <summary>Se la prima riga header va ripetuta su ogni pagina (default true).</summary>
    public bool RepeatHeaderRow { get; init; } = true;

    /// <summary>Definizione colonne.</summary>
    public List<TableColumnNode> Columns { get; } = new();

    /// <summary>Righe della tabella (la prima può essere <see cref="TableRowNode.IsHeader"/>).</summary>
    public List<TableRowNode> Rows { get; } = new();
}

/// <summary>
/// Indice (Table of Contents) semantico: emette un campo Word
/// <c>TOC \o "min-max" \h \z \u</c>.
/// </summary>
public sealed class TocNode : BlockNode
{
    /// <summary>Livello minimo headings inclusi (default 1).</summary>
    public int MinLevel { get; init; } = 1;

    /// <summary>Livello massimo headings inclusi (default 3).</summary>
    public int MaxLevel { get; init; } = 3;

    /// <summary>Titolo visualizzato sopra l'indice (default "Sommario").</summary>
    public string Title { get; init; } = "Sommario";
}
