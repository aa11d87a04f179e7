/*
 * Accumulates an ordered list of inline nodes for one paragraph: text runs, line breaks,
 * dot-leader tabs, bookmarks, fields and inline images. Callers such as Report.Paragraph and
 * HeaderFooterBuilder.Paragraph run a delegate against a fresh builder and then copy Inlines into
 * their ParagraphNode, so the inlines appear in the order the methods were called.
 */
using BrireLix.Core.Model;
using BrireLix.Core.Styles;

namespace BrireLix.Core;

/// <summary>Costruisce gli inline di un paragrafo: run formattati, tab posizionali, campi.</summary>
public sealed class ParagraphContentBuilder
{
    internal readonly List<InlineNode> Inlines = new();

    /// <summary>
    /// The default delta is the struct's default value. Bold and Italic below are shortcuts that
    /// set just one flag in a new delta.
    /// </summary>
    public ParagraphContentBuilder Run(string text, FormattingDelta delta = default)
    {
        Inlines.Add(new RunNode { Text = text, Delta = delta });
        return this;
    }

    public ParagraphContentBuilder Bold(string text) => Run(text, new FormattingDelta(Bold: true));

    public ParagraphContentBuilder Italic(string text) => Run(text, new FormattingDelta(Italic: true));

    public ParagraphContentBuilder LineBreak()
    {
        Inlines.Add(new LineBreakNode());
        return this;
    }

    /// <summary>Tab con punti di guida fino a una posizione assoluta (voce TOC).</summary>
    public ParagraphContentBuilder DotLeaderTab(Twip relativeTo)
    {
        // The tab is always right-aligned with a dot leader, so the text after it, such as a page
        // number, ends at the relativeTo position.
        Inlines.Add(new PositionalTabNode { RelativeTo = relativeTo, RightAligned = true, DotLeader = true });
        return this;
    }

    /// <summary>Bookmark (segnalibro) vuoto nella posizione corrente.</summary>
    public ParagraphContentBuilder Bookmark(string name)
    {
        // Start and end are added back to back under the same name, so the bookmark marks a
        // position and spans no text.
        Inlines.Add(new BookmarkStartNode { Name = name });
        Inlines.Add(new BookmarkEndNode { Name = name });
        return this;
    }

    /// <summary>Riferimento alla pagina di un bookmark mediante il campo PAGEREF.</summary>
    public ParagraphContentBuilder PageReference(string bookmarkName, string cachedText = "1")
    {
        // cachedText is the result stored with the field and shown until the field is updated.
        // Every field method here defaults it to "1".
        Inlines.Add(new FieldNode { Kind = FieldKind.PageRef, Name = bookmarkName, CachedText = cachedText });
        return this;
    }

    public ParagraphContentBuilder SequenceNumber(string sequenceName, string cachedText = "1")
    {
        Inlines.Add(new FieldNode { Kind = FieldKind.Seq, Name = sequenceName, CachedText = cachedText });
        return this;
    }

    public ParagraphContentBuilder PageNumber(string cachedText = "1")
    {
        Inlines.Add(new FieldNode { Kind = FieldKind.Page, CachedText = cachedText });
        return this;
    }

    public ParagraphContentBuilder TotalPages(string cachedText = "1")
    {
        Inlines.Add(new FieldNode { Kind = FieldKind.NumPages, CachedText = cachedText });
        return this;
    }

    /// <summary>Immagine incorporata in linea con il testo.</summary>
    public ParagraphContentBuilder Image(byte[] data, string format, Emu width, Emu height, string? altText = null)
    {
        Inlines.Add(new ImageInlineNode { Data = data, Format = format, Width = width, Height = height, AltText = altText });
        return this;
    }
}
