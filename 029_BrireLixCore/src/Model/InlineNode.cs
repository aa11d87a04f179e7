using BrireLix.Core.Styles;

namespace BrireLix.Core.Model;

/// <summary>
/// Nodo inline: run di testo, tab, a-capo, campo Word, immagine inline, bookmark.
/// Tutti vivono dentro un <see cref="ParagraphNode.Inlines"/>.
/// </summary>
public abstract class InlineNode : Node { }
