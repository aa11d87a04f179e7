using BrireLix.Core.Styles;

namespace BrireLix.Core.Model;

/// <summary>
/// Run di testo semantico. Eredita lo stile carattere dal paragrafo e può portare
/// un delta diretto (grassetto, colore, ecc.).
/// </summary>
public sealed class RunNode : InlineNode
{
    /// <summary>Testo del run.</summary>
    public required string Text { get; init; }

    /// <summary>Delta di formattazione diretta applicato a questo run.</summary>
    public FormattingDelta Delta { get; init; }

    /// <summary>Id stile carattere esplicito (overrida quello del paragrafo).</summary>
    public string? CharacterStyleId { get; init; }
}

/// <summary>
/// Forzatura di a-capo (<c>&lt;w:br/&gt;</c>).
/// </summary>
public sealed class LineBreakNode : InlineNode { }

/// <summary>
/// Tab posizionale: sposta il cursore a una posizione assoluta definita da <c>&lt;w:tab&gt;</c> dello stile.
/// </summary>
public sealed class PositionalTabNode : InlineNode
{
    /// <summary>Posizione assoluta del tab in twip dall'inizio del contenuto.</summary>
    public required Twip RelativeTo { get; init; }

    /// <summary>True se allineato a destra (tipico per numeri pagina in fine riga).</summary>
    public bool RightAligned { get; init; } = true;

    /// <summary>True per riempimento a punti (tab-leader dots).</summary>
    public bool DotLeader { get; init; } = true;
}

/// <summary>
/// Campo Word inline (TOC, PAGE, NUMPAGES) con testo cached.
/// </summary>
public sealed class FieldNode : InlineNode
{
    /// <summary>Tipo logico del campo.</summary>
    public required FieldKind Kind { get; init; }

    /// <summary>Nome bookmark per campi referenziati (se applicabile).</summary>
    public string? Name { get; init; }

    /// <summary>Testo statico precompilato mostrato finché Word non aggiorna il campo (F9).</summary>
    public string CachedText { get; init; } = "";

    /// <summary>Livello minimo per campi TOC (<c>\o</c>, <c>\t</c>).</summary>
    public int TocMinLevel { get; init; } = 1;

    /// <summary>Livello massimo per campi TOC (<c>\o</c>, <c>\t</c>).</summary>
    public int TocMaxLevel { get; init; } = 3;
}

/// <summary>
/// Inizio di un bookmark Word (<c>&lt;w:bookmarkStart/&gt;</c>).
/// </summary>
public sealed class BookmarkStartNode : InlineNode
{
    /// <summary>Nome interno univoco del bookmark.</summary>
    public required string Name { get; init; }
}

/// <summary>
/// Fine di un bookmark Word (<c>&lt;w:bookmarkEnd/&gt;</c>).
/// </summary>
public sealed class BookmarkEndNode : InlineNode
{
    /// <summary>Nome interno univoco del bookmark (deve corrispondere al <see cref="BookmarkStartNode.Name"/> associato).</summary>
    public required string Name { get; init; }
}

/// <summary>
/// Immagine inline embeddata in un run (equivalente a <c>&lt;w:drawing&gt;</c>).
/// </summary>
public sealed class ImageInlineNode : InlineNode
{
    /// <summary>Bytes dell'immagine.</summary>
    public required byte[] Data { get; init; }

    /// <summary>Formato (<c>png</c>, <c>jpeg</c>).</summary>
    public required string Format { get; init; }

    /// <summary>Larghezza in EMU.</summary>
    public required Emu Width { get; init; }

    /// <summary>Altezza in EMU.</summary>
    public required Emu Height { get; init; }

    /// <summary>Testo alternativo (altText) per accessibilità.</summary>
    public string? AltText { get; init; }
}
