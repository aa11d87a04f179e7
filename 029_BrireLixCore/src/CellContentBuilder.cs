/*
 * Fills a table cell with rich content. The constructor adds a first empty paragraph to the cell.
 * Text, Bold and Image append inlines to the paragraph this builder started most recently, and
 * NewParagraph starts and appends another one.
 */
using BrireLix.Core.Model;
using BrireLix.Core.Styles;

namespace BrireLix.Core;

/// <summary>Contenuto rich di una cella: paragrafi formattati, immagini.</summary>
public sealed class CellContentBuilder
{
    internal readonly TableCellNode Cell;
    /// <summary>
    /// This is the last paragraph this builder added to Cell.Content. A cell built with no calls
    /// still holds one empty paragraph.
    /// </summary>
    private ParagraphNode _currentParagraph;

    internal CellContentBuilder(TableCellNode cell)
    {
        Cell = cell;
        _currentParagraph = new ParagraphNode();
        cell.Content.Add(_currentParagraph);
    }

    public CellContentBuilder Text(string text, FormattingDelta delta = default)
    {
        _currentParagraph.Inlines.Add(new RunNode { Text = text, Delta = delta });
        return this;
    }

    public CellContentBuilder Bold(string text) => Text(text, new FormattingDelta(Bold: true));

    public CellContentBuilder Image(byte[] data, string format, Emu width, Emu height, string? altText = null)
    {
        _currentParagraph.Inlines.Add(new ImageInlineNode
        {
            Data = data, Format = format, Width = width, Height = height, AltText = altText
        });
        return this;
    }

    public CellContentBuilder NewParagraph(string? styleId = null)
    {
        _currentParagraph = new ParagraphNode { StyleId = styleId };
        Cell.Content.Add(_currentParagraph);
        return this;
    }
}
