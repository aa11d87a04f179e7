/*
 * Collects header or footer blocks for SectionOptions. Each Paragraph call runs a
 * ParagraphContentBuilder delegate and copies its inlines into a new ParagraphNode that always has
 * an explicit alignment. Text and PageXOfY are shortcuts built on Paragraph.
 */
using BrireLix.Core.Model;
using BrireLix.Core.Styles;

namespace BrireLix.Core;

public sealed class HeaderFooterBuilder
{
    internal readonly HeaderFooterContent Content = new();

    public HeaderFooterBuilder Paragraph(Action<ParagraphContentBuilder> build, Align align = Align.Left)
    {
        var pb = new ParagraphContentBuilder();
        build(pb);
        var p = new ParagraphNode { AlignmentOverride = align };
        p.Inlines.AddRange(pb.Inlines);
        Content.Blocks.Add(p);
        return this;
    }

    public HeaderFooterBuilder Text(string text, Align align = Align.Left) =>
        Paragraph(p => p.Run(text), align);

    /// <summary>"Pagina X di Y" con campi dinamici.</summary>
    public HeaderFooterBuilder PageXOfY(Align align = Align.Right, string label = "Pagina ") =>
        Paragraph(p => p.Run(label).PageNumber().Run(" di ").TotalPages(), align);
}
