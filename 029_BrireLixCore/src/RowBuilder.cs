/*
 * Builds one TableRowNode, marked as a header or not at construction, by appending one
 * TableCellNode per Cell, RichCell or MergedCell call, in call order. Both cell methods copy span,
 * merge, vertical alignment, shading and alignment onto the node. They add content only when the
 * cell does not continue a vertical merge.
 */
using BrireLix.Core.Model;
using BrireLix.Core.Styles;

namespace BrireLix.Core;

/// <summary>Costruzione fluent di una riga della tabella.</summary>
public sealed class RowBuilder
{
    internal readonly TableRowNode Row;

    internal RowBuilder(bool isHeader)
    {
        Row = new TableRowNode { IsHeader = isHeader };
    }

    public RowBuilder Cell(string text, Align? align = null, RgbColor? shading = null, int colSpan = 1,
                           VerticalMerge vMerge = VerticalMerge.None, VerticalAlign vAlign = VerticalAlign.Top)
    {
        var node = new TableCellNode
        {
            ColSpan = colSpan,
            VMerge = vMerge,
            VAlign = vAlign,
            ShadingOverride = shading,
            AlignmentOverride = align,
        };
        // Continuation cells stay empty, so for VerticalMerge.Continue the text argument is
        // dropped. MergedCell relies on this.
        if (vMerge != VerticalMerge.Continue)
        {
            node.Content.Add(new ParagraphNode { Inlines = { new RunNode { Text = text } } });
        }
        Row.Cells.Add(node);
        return this;
    }

    /// <summary>Cella con contenuto rich; usare alternativamente a <see cref="Cell"/>.</summary>
    public RowBuilder RichCell(Action<CellContentBuilder> build, Align? align = null, RgbColor? shading = null,
                               int colSpan = 1, VerticalMerge vMerge = VerticalMerge.None,
                               VerticalAlign vAlign = VerticalAlign.Top)
    {
        var node = new TableCellNode
        {
            ColSpan = colSpan,
            VMerge = vMerge,
            VAlign = vAlign,
            ShadingOverride = shading,
            AlignmentOverride = align,
        };
        if (vMerge != VerticalMerge.Continue)
        {
            // The CellContentBuilder constructor already adds a first empty paragraph to the cell,
            // so a delegate that adds nothing still leaves one paragraph. For a continuation cell
            // the delegate is not run at all.
            var b = new CellContentBuilder(node);
            build(b);
        }
        Row.Cells.Add(node);
        return this;
    }

    /// <summary>Segnaposto di continuazione verticale (cella fusa con quella della riga precedente).</summary>
    public RowBuilder MergedCell() => Cell(string.Empty, vMerge: VerticalMerge.Continue);
}
