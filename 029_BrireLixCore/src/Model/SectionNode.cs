/*
 * Holds the page setup for one section: size, orientation, margins, header and footer distances,
 * optional headers and footers, and its content blocks.
 */
namespace BrireLix.Core.Model;

public sealed class SectionNode
{
    public bool Landscape { get; set; }

    /// <summary>Sidhuvud per sektion.</summary>
    public HeaderFooterContent? DefaultHeader { get; set; }
    public HeaderFooterContent? DefaultFooter { get; set; }

    public HeaderFooterContent? FirstPageHeader { get; set; }
    public HeaderFooterContent? FirstPageFooter { get; set; }
    public bool DifferentFirstPage { get; set; }

    /// <summary>
    /// In landscape the width comes from PageHeight, so sizes are kept in portrait form; with the
    /// defaults this gives the A4 height minus 4 cm.
    /// </summary>
    public Twip ContentWidth => Landscape
        ? new Twip((PageHeight.Value - MarginLeft.Value - MarginRight.Value))
        : new Twip((PageWidth.Value - MarginLeft.Value - MarginRight.Value));


    /// <summary>
    /// Defaults are A4 with 2.5 cm top and bottom margins and 2 cm side margins.
    /// </summary>
    public Twip PageWidth { get; set; } = PageSizes.A4.Width;
    public Twip PageHeight { get; set; } = PageSizes.A4.Height;
    public Twip MarginTop { get; set; } = new Cm(2.5).ToTwip();
    public Twip MarginBottom { get; set; } = new Cm(2.5).ToTwip();
    public Twip MarginLeft { get; set; } = new Cm(2.0).ToTwip();
    public Twip MarginRight { get; set; } = new Cm(2.0).ToTwip();
    public Twip HeaderDistance { get; set; } = new Cm(1.25).ToTwip();
    public Twip FooterDistance { get; set; } = new Cm(1.25).ToTwip();

    public List<BlockNode> Blocks { get; } = new();
}
