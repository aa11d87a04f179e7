/*
 * Produces the word/styles.xml text for a StyleRegistry. It starts from the template styles XML
 * when one is set, or else from a minimal document that holds defaults and the Normal,
 * DefaultParagraphFont and TableNormal styles. For each registered paragraph/character style and
 * then each table style, it removes any root-level w:style with the same styleId and appends a
 * newly built element. So a registry style replaces a template style with that id rather than
 * duplicating it, and it ends up after the styles that were already there. Paragraph and character
 * styles share one builder, which hands run properties to BuildRunProperties; table styles have
 * their own builder.
 */
using System.Globalization;
using System.Xml.Linq;
using BrireLix.Core;
using BrireLix.Core.Styles;

namespace BrireLix.Docx;

/// <summary>Costruisce il word/styles.xml a partire dallo stato del registro.</summary>
internal static class StylesXmlBuilder
{
    /// <summary>
    /// WordprocessingML main namespace. Every element and attribute name here is qualified with it,
    /// so the output uses the w: prefix declared on the root.
    /// </summary>
    private static readonly XNamespace W = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";

    public static string Build(StyleRegistry registry)
    {
        // The template string is parsed again on each call, so the registry's stored XML is never
        // changed by the removals and additions below.
        XDocument doc = registry.TemplateStylesXml is string templateXml
            ? XDocument.Parse(templateXml)
            : BuildMinimalDocument();

        if (doc.Root is null)
        {
            throw new InvalidOperationException("styles.xml privo di elemento radice.");
        }

        foreach (StyleDefinition s in registry.ParagraphStyles)
        {
            RemoveExistingStyle(doc.Root, s.Id);
            doc.Root.Add(BuildParagraphOrCharacterStyle(s));
        }

        foreach (TableStyleDefinition t in registry.TableStyles)
        {
            RemoveExistingStyle(doc.Root, t.Id);
            doc.Root.Add(BuildTableStyle(t));
        }

        // The minimal-document branch prepends an explicit UTF-8 standalone declaration and
        // serializes with default indentation. A parsed template is serialized with formatting
        // disabled.
        string xml = doc.Declaration is null
            ? $"<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>\n{doc}"
            : doc.ToString(SaveOptions.DisableFormatting);
        return xml;
    }

    private static void RemoveExistingStyle(XElement root, string styleId)
    {
        // Only direct children of the root are matched. The query is materialized with ToList so
        // that removing elements does not disturb the lazy enumeration; with no match, nothing is
        // removed.
        foreach (XElement existing in root.Elements(W + "style")
                     .Where(e => (string?)e.Attribute(W + "styleId") == styleId)
                     .ToList())
        {
            existing.Remove();
        }
    }

    private static XDocument BuildMinimalDocument()
    {
        // Default run size is 21 half-points, so 10.5 pt. Default line value 276 with rule auto is
        // 276/240 = 1.15 lines, with no space after paragraphs.
        XElement root = new(W + "styles",
            new XAttribute(XNamespace.Xmlns + "w", W.NamespaceName),
            new XElement(W + "docDefaults",
                new XElement(W + "rPrDefault",
                    new XElement(W + "rPr",
                        new XElement(W + "rFonts",
                            new XAttribute(W + "ascii", "Calibri"),
                            new XAttribute(W + "hAnsi", "Calibri"),
                            new XAttribute(W + "cs", "Calibri")),
                        new XElement(W + "sz",
                            new XAttribute(W + "val", "21")),
                        new XElement(W + "szCs",
                            new XAttribute(W + "val", "21")),
                        new XElement(W + "lang", new XAttribute(W + "val", "it-IT")))),
                new XElement(W + "pPrDefault",
                    new XElement(W + "pPr",
                        new XElement(W + "spacing",
                            new XAttribute(W + "after", "0"),
                            new XAttribute(W + "line", "276"),
                            new XAttribute(W + "lineRule", "auto"))))),
            new XElement(W + "style",
                new XAttribute(W + "type", "paragraph"),
                new XAttribute(W + "default", "1"),
                new XAttribute(W + "styleId", "Normal"),
                new XElement(W + "name", new XAttribute(W + "val", "Normal"))),
            new XElement(W + "style",
                new XAttribute(W + "type", "character"),
                new XAttribute(W + "default", "1"),
                new XAttribute(W + "styleId", "DefaultParagraphFont"),
                new XElement(W + "name", new XAttribute(W + "val", "Default Paragraph Font"))),
            new XElement(W + "style",
                new XAttribute(W + "type", "table"),
                new XAttribute(W + "default", "1"),
                new XAttribute(W + "styleId", "TableNormal"),
                new XElement(W + "name", new XAttribute(W + "val", "Normal Table")),
                new XElement(W + "tblPr")));
        return new XDocument(root);
    }

    private static XElement BuildParagraphOrCharacterStyle(StyleDefinition s)
    {
        // The type attribute decides whether Word applies the style to whole paragraphs or to
        // runs. A character style gets no pPr block further down.
        XElement style = new(W + "style",
            new XAttribute(W + "type", s.IsCharacterStyle ? "character" : "paragraph"),
            new XAttribute(W + "styleId", s.Id),
            new XElement(W + "name", new XAttribute(W + "val", s.Name)));

        if (s.BasedOn is not null)
        {
            style.Add(new XElement(W + "basedOn", new XAttribute(W + "val", s.BasedOn)));
        }

        if (s.NextStyle is not null)
        {
            style.Add(new XElement(W + "next", new XAttribute(W + "val", s.NextStyle)));
        }

        if (!s.IsCharacterStyle)
        {
            XElement pPr = new(W + "pPr");
            bool hasPpr = false;

            // Each nullable flag writes its element only when it is true. A false value is treated
            // like null and writes nothing, so it cannot switch off a value inherited through
            // basedOn.
            if (s.KeepNext == true)
            {
                pPr.Add(new XElement(W + "keepNext"));
                hasPpr = true;
            }
            if (s.KeepLines == true)
            {
                pPr.Add(new XElement(W + "keepLines"));
                hasPpr = true;
            }
            if (s.PageBreakBefore == true)
            {
                pPr.Add(new XElement(W + "pageBreakBefore"));
                hasPpr = true;
            }

            // The positional pattern matches only when BottomBorder holds a value, binding the
            // width and the colour. The width is converted by ToBorderWidth before it is written
            // as w:sz.
            if (s.BottomBorder is (Pt bw, RgbColor bc))
            {
                pPr.Add(new XElement(W + "pBdr",
                    new XElement(W + "bottom",
                        new XAttribute(W + "val", "single"),
                        new XAttribute(W + "sz", bw.ToBorderWidth().Value.ToString(CultureInfo.InvariantCulture)),
                        new XAttribute(W + "space", "1"),
                        new XAttribute(W + "color", bc.Hex))));
                hasPpr = true;
            }

            // A single w:spacing element carries only the attributes that are set. For example,
            // SpaceAfter alone yields a spacing element with just an after attribute.
            if (s.SpaceBefore is not null || s.SpaceAfter is not null || s.LineSpacingMultiple is not null)
            {
                XElement spacing = new(W + "spacing");
                if (s.SpaceBefore is Pt sb)
                {
                    spacing.Add(new XAttribute(W + "before", sb.ToTwip().Value.ToString(CultureInfo.InvariantCulture)));
                }
                if (s.SpaceAfter is Pt sa)
                {
                    spacing.Add(new XAttribute(W + "after", sa.ToTwip().Value.ToString(CultureInfo.InvariantCulture)));
                }
                if (s.LineSpacingMultiple is double lsm)
                {
                    // Auto line spacing is expressed in 240ths of a line, so 1.15 gives
                    // Math.Round(276.0) = 276 and 1.5 gives 360.
                    spacing.Add(new XAttribute(W + "line", ((int)Math.Round(lsm * 240)).ToString(CultureInfo.InvariantCulture)));
                    spacing.Add(new XAttribute(W + "lineRule", "auto"));
                }
                pPr.Add(spacing);
                hasPpr = true;
            }

            if (s.IndentLeft is Twip indent)
            {
                pPr.Add(new XElement(W + "ind", new XAttribute(W + "left", indent.Value.ToString(CultureInfo.InvariantCulture))));
                hasPpr = true;
            }

            if (s.Alignment is Align align)
            {
                pPr.Add(new XElement(W + "jc", new XAttribute(W + "val", JcValue(align))));
                hasPpr = true;
            }

            if (s.OutlineLevel is int lvl)
            {
                pPr.Add(new XElement(W + "outlineLvl", new XAttribute(W + "val", lvl.ToString(CultureInfo.InvariantCulture))));
                hasPpr = true;
            }

            // An empty pPr is left out, so a paragraph style with no paragraph settings has only
            // its name, basedOn and next, plus any rPr.
            if (hasPpr)
            {
                style.Add(pPr);
            }
        }

        // Run properties apply to both style kinds. They are appended after pPr, or directly after
        // name/basedOn/next for character styles.
        XElement? rPr = BuildRunProperties(
            fontFamily: s.FontFamily,
            size: s.FontSize,
            bold: s.Bold,
            italic: s.Italic,
            underline: s.Underline,
            color: s.Color);

        if (rPr is not null)
        {
            style.Add(rPr);
        }

        return style;
    }

    /// <summary>
    /// Builds a w:rPr from the optional run settings and returns null when none of them applies, so
    /// callers can skip the element entirely. Bold and italic also write their complex-script twins
    /// (bCs, iCs), and the font name is set for the ascii, hAnsi and cs slots.
    /// </summary>
    private static XElement? BuildRunProperties(string? fontFamily, Pt? size, bool? bold, bool? italic, bool? underline, RgbColor? color)
    {
        XElement rPr = new(W + "rPr");
        bool has = false;

        if (fontFamily is not null)
        {
            rPr.Add(new XElement(W + "rFonts",
                new XAttribute(W + "ascii", fontFamily),
                new XAttribute(W + "hAnsi", fontFamily),
                new XAttribute(W + "cs", fontFamily)));
            has = true;
        }

        if (bold == true)
        {
            rPr.Add(new XElement(W + "b"));
            rPr.Add(new XElement(W + "bCs"));
            has = true;
        }
        if (italic == true)
        {
            rPr.Add(new XElement(W + "i"));
            rPr.Add(new XElement(W + "iCs"));
            has = true;
        }
        if (color is RgbColor c)
        {
            rPr.Add(new XElement(W + "color", new XAttribute(W + "val", c.Hex)));
            has = true;
        }

        if (size is Pt f)
        {
            // w:sz and w:szCs are in half-points. The conversion is left to ToHalfPt, and the same
            // value is written to both so complex-script text gets the same size.
            int halfPt = f.ToHalfPt().Value;
            rPr.Add(new XElement(W + "sz", new XAttribute(W + "val", halfPt.ToString(CultureInfo.InvariantCulture))));
            rPr.Add(new XElement(W + "szCs", new XAttribute(W + "val", halfPt.ToString(CultureInfo.InvariantCulture))));
            has = true;
        }

        if (underline == true)
        {
            rPr.Add(new XElement(W + "u", new XAttribute(W + "val", "single")));
            has = true;
        }
        return has ? rPr : null;
    }

    /// <summary>
    /// Builds a table style that always carries full borders and cell margins, plus optional
    /// shading overrides for the header row and banded rows.
    /// </summary>
    private static XElement BuildTableStyle(TableStyleDefinition t)
    {
        // A missing border colour falls back to RgbColor.Black. The local Border helper then uses
        // this one colour for all six edges.
        string borderColor = (t.BorderColor ?? RgbColor.Black).Hex;

        XElement Border(string edge, int sz) => new(W + edge,
            new XAttribute(W + "val", "single"),
            new XAttribute(W + "sz", sz),
            new XAttribute(W + "space", "0"),
            new XAttribute(W + "color", borderColor));

        // Inner grid lines (insideH/insideV) take BorderWidth, and the four outer edges take
        // OuterBorderWidth, so the frame can be thicker than the grid.
        int innerSz = t.BorderWidth.ToBorderWidth().Value;
        int outerSz = t.OuterBorderWidth.ToBorderWidth().Value;

        // basedOn defaults to TableNormal, which the minimal document defines. tblStyleRowBandSize
        // 1 makes each single row its own band, so banding alternates row by row. Cell margins are
        // written as the padding values' raw numbers with type dxa.
        XElement style = new(W + "style",
            new XAttribute(W + "type", "table"),
            new XAttribute(W + "styleId", t.Id),
            new XElement(W + "name", new XAttribute(W + "val", t.Name)),
            new XElement(W + "basedOn", new XAttribute(W + "val", t.BasedOn ?? "TableNormal")),
            new XElement(W + "tblPr",
                new XElement(W + "tblStyleRowBandSize", new XAttribute(W + "val", "1")),
                new XElement(W + "tblBorders",
                    Border("top", outerSz),
                    Border("left", outerSz),
                    Border("bottom", outerSz),
                    Border("right", outerSz),
                    Border("insideH", innerSz),
                    Border("insideV", innerSz)),
                new XElement(W + "tblCellMar",
                    new XElement(W + "top",
                        new XAttribute(W + "w", t.CellPaddingTop.Value.ToString(CultureInfo.InvariantCulture)),
                        new XAttribute(W + "type", "dxa")),
                    new XElement(W + "left",
                        new XAttribute(W + "w", t.CellPaddingLeft.Value.ToString(CultureInfo.InvariantCulture)),
                        new XAttribute(W + "type", "dxa")),
                    new XElement(W + "bottom",
                        new XAttribute(W + "w", t.CellPaddingBottom.Value.ToString(CultureInfo.InvariantCulture)),
                        new XAttribute(W + "type", "dxa")),
                    new XElement(W + "right",
                        new XAttribute(W + "w", t.CellPaddingRight.Value.ToString(CultureInfo.InvariantCulture)),
                        new XAttribute(W + "type", "dxa")))));

        // The firstRow override is produced only when HeaderFill is set; without a fill,
        // HeaderBold and HeaderTextColor have no effect.
        if (t.HeaderFill is RgbColor headerFill)
        {
            XElement firstRowRunProps = new(W + "rPr");
            if (t.HeaderBold)
            {
                firstRowRunProps.Add(new XElement(W + "b"));
            }
            if (t.HeaderTextColor is RgbColor tc)
            {
                firstRowRunProps.Add(new XElement(W + "color", new XAttribute(W + "val", tc.Hex)));
            }

            // When firstRowRunProps has no children the null content item is ignored by XElement,
            // so no empty rPr appears in the override.
            style.Add(new XElement(W + "tblStylePr",
                new XAttribute(W + "type", "firstRow"),
                firstRowRunProps.HasElements ? firstRowRunProps : null!,
                new XElement(W + "tcPr",
                    new XElement(W + "shd",
                        new XAttribute(W + "val", "clear"),
                        new XAttribute(W + "color", "auto"),
                        new XAttribute(W + "fill", headerFill.Hex)))));
        }

        // Banding needs both BandedRows and a BandingFill. Only band2Horz, the second band of each
        // pair, is shaded, so alternate rows keep the base look.
        if (t.BandedRows && t.BandingFill is RgbColor bandFill)
        {
            style.Add(new XElement(W + "tblStylePr",
                new XAttribute(W + "type", "band2Horz"),
                new XElement(W + "tcPr",
                    new XElement(W + "shd",
                        new XAttribute(W + "val", "clear"),
                        new XAttribute(W + "color", "auto"),
                        new XAttribute(W + "fill", bandFill.Hex)))));
        }

        return style;
    }

    /// <summary>
    /// Justify maps to the OOXML value both; any other value falls back to left.
    /// </summary>
    private static string JcValue(Align a) => a switch
    {
        Align.Left => "left",
        Align.Center => "center",
        Align.Right => "right",
        Align.Justify => "both",
        _ => "left"
    };
}
