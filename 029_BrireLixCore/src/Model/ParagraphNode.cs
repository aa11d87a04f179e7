using BrireLix.Core.Styles;

namespace BrireLix.Core.Model;

/// <summary>
/// Paragrafo semantico: uno <see cref="StyleId"/>, una lista di <see cref="InlineNode"/> e impostazioni di layout.
/// </summary>
public sealed class ParagraphNode : BlockNode
{
    /// <summary>Id stile paragrafo applicato (es. <c>"Report.Body"</c>).</summary>
    public string? StyleId { get; init; }

    /// <summary>Allineamento locale che overrida quello dello stile.</summary>
    public Align? AlignmentOverride { get; init; }

    /// <summary>Id lista (se il paragrafo è un item di lista).</summary>
    public string? ListId { get; init; }

    /// <summary>Livello di annidamento lista (-1 = non in lista).</summary>
    public int ListLevel { get; init; } = -1;

    /// <summary>Salto pagina prima del paragrafo.</summary>
    public bool PageBreakBefore { get; init; }

    /// <summary>Mantieni questo paragrafo con il successivo.</summary>
    public bool KeepWithNext { get; init; }

    /// <summary>Non spezzare il paragrafo tra due pagine.</summary>
    public bool KeepLinesTogether { get; init; }

    /// <summary>Contenuto inline del paragrafo.</summary>
    public List<InlineNode> Inlines { get; } = new();
}

/// <summary>
/// Salto pagina esplicito a livello di documento (non a livello di paragrafo).
/// </summary>
public sealed class PageBreakNode : BlockNode { }
