using BrireLix.Core.Styles;

namespace BrireLix.Core.Model;

/// <summary>
/// Contenuto semantico di intestazione o piè pagina (blocchi).
/// </summary>
public sealed class HeaderFooterContent
{
    /// <summary>Blocchi semantici (paragrafi, tabelle) dell'intestazione o piè pagina.</summary>
    public List<BlockNode> Blocks { get; } = new();
}
