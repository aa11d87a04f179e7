/*
 * Fluent option objects that fill model nodes: SectionOptions writes page size, orientation,
 * margins and header or footer content into one SectionNode it owns, and ColumnsBuilder appends
 * TableColumnNode entries in call order. Each setter returns the same instance so calls chain, and
 * a caller such as Report.NewSection or Report.BeginTable runs the configure delegate first and
 * only then reads the internal Node or Columns.
 */
using BrireLix.Core.Model;
using BrireLix.Core.Styles;

namespace BrireLix.Core;

public sealed class SectionOptions
{
    /// <summary>
    /// Report.NewSection adds this node to the document by reference, so any setter called later
    /// through a kept SectionOptions reference still changes that section.
    /// </summary>
    internal readonly SectionNode Node = new();

    public SectionOptions PageSize((Twip W, Twip H) size)
    {
        Node.PageWidth = size.W;
        Node.PageHeight = size.H;
        return this;
    }

    public SectionOptions Landscape(bool value = true)
    {
        Node.Landscape = value;
        return this;
    }

    /// <summary>
    /// Parameters run clockwise from the top, and each Cm is converted to twips here, so the node
    /// stores only twip values.
    /// </summary>
    public SectionOptions Margins(Cm top, Cm right, Cm bottom, Cm left)
    {
        Node.MarginTop = top.ToTwip();
        Node.MarginRight = right.ToTwip();
        Node.MarginBottom = bottom.ToTwip();
        Node.MarginLeft = left.ToTwip();
        return this;
    }

    /// <summary>
    /// The delegate runs at once on a fresh builder, and the Content it filled becomes the
    /// section's default header. Calling Header again replaces that content instead of adding to
    /// it.
    /// </summary>
    public SectionOptions Header(Action<HeaderFooterBuilder> build)
    {
        var b = new HeaderFooterBuilder();
        build(b);
        Node.DefaultHeader = b.Content;
        return this;
    }

    public SectionOptions Footer(Action<HeaderFooterBuilder> build)
    {
        var b = new HeaderFooterBuilder();
        build(b);
        Node.DefaultFooter = b.Content;
        return this;
    }

    public SectionOptions DifferentFirstPage(bool value = true)
    {
        Node.DifferentFirstPage = value;
        return this;
    }

    /// <summary>
    /// A first-page header also switches DifferentFirstPage on. A later DifferentFirstPage(false)
    /// call turns the flag off again but keeps the stored content, so call order decides the final
    /// flag.
    /// </summary>
    public SectionOptions FirstPageHeader(Action<HeaderFooterBuilder> build)
    {
        var b = new HeaderFooterBuilder();
        build(b);
        Node.FirstPageHeader = b.Content;
        Node.DifferentFirstPage = true;
        return this;
    }

    public SectionOptions FirstPageFooter(Action<HeaderFooterBuilder> build)
    {
        var b = new HeaderFooterBuilder();
        build(b);
        Node.FirstPageFooter = b.Content;
        Node.DifferentFirstPage = true;
        return this;
    }
}

/// <summary>Definizione colonne della tabella con larghezze dimensionate.</summary>
public sealed class ColumnsBuilder
{
    internal readonly List<TableColumnNode> Columns = new();

    public ColumnsBuilder Fixed(string header, Twip width, Align align = Align.Left, string? format = null)
    {
        Columns.Add(new TableColumnNode
        {
            Header = header, Mode = ColumnWidthMode2.Fixed, FixedWidth = width, Alignment = align, Format = format
        });
        return this;
    }

    public ColumnsBuilder Star(string header, double weight = 1, Align align = Align.Left, string? format = null)
    {
        Columns.Add(new TableColumnNode
        {
            Header = header, Mode = ColumnWidthMode2.Star, StarWeight = weight, Alignment = align, Format = format
        });
        return this;
    }

    public ColumnsBuilder Auto(string header, Align align = Align.Left, string? format = null)
    {
        Columns.Add(new TableColumnNode
        {
            Header = header, Mode = ColumnWidthMode2.Auto, Alignment = align, Format = format
        });
        return this;
    }
}
