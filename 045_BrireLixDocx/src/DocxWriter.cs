/*
 * Converts a semantic document tree into a Word .docx package through the OpenXML SDK. Write
 * creates the package and adds styles, numbering, settings and core properties. It then walks the
 * sections in order and turns each block into elements through ConvertBlock, which hands
 * paragraphs, tables, page breaks and tables of contents to their converters; paragraphs in turn
 * convert runs, fields, bookmarks and images. One WriteContext is shared by the whole walk,
 * including header and footer content, so bookmark ids, picture ids, image parts and list
 * numbering ids all come from one place. Each section's properties are built after its blocks,
 * because OOXML places them at the end of the section they describe.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing.Wordprocessing;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using BrireLix.Core;
using BrireLix.Core.Model;
using BrireLix.Core.Styles;
using A = DocumentFormat.OpenXml.Drawing;
using Pic = DocumentFormat.OpenXml.Drawing.Pictures;

namespace BrireLix.Docx;

/// <summary>
/// Scrive un <see cref="DocumentNode"/> come file .docx (OpenXML) tramite <c>DocumentFormat.OpenXml</c>.
/// <para>
/// L'albero semantico viene tradotto, nell'ordine, in:
/// <list type="bullet">
///   <item>un part di stili <c>styles.xml</c> (delegato a <see cref="StylesXmlBuilder"/>);</item>
///   <item>un part di numerazione <c>numbering.xml</c> (elenco puntato ed elenco numerato, tre livelli a passi);</item>
///   <item>il <c>document.xml</c> con sezioni, intestazioni/piè di pagina e blocchi convertiti.</item>
/// </list>
/// </para>
/// </summary>
public static class DocxWriter
{
    /// <summary>
    /// Creates the file at outputPath and fills it in one pass. The auxiliary parts are added
    /// before any body content, and document.Metadata supplies both the settings flag and the
    /// package properties.
    /// </summary>
    public static void Write(DocumentNode document, StyleRegistry styles, string outputPath)
    {
        // The using declaration disposes the package at the end of the method, which closes the
        // file; the Save call at the end writes out the main document XML first.
        using var wordDoc = WordprocessingDocument.Create(outputPath, WordprocessingDocumentType.Document);

        var mainPart = wordDoc.AddMainDocumentPart();
        mainPart.Document = new Document(new Body());

        WriteStylesPart(mainPart, styles);
        WriteNumberingPart(mainPart);
        WriteSettingsPart(mainPart, document.Metadata.UpdateFieldsOnOpen);
        WriteCoreProperties(wordDoc, document.Metadata);

        // One context serves every section, header and footer, so the ids it hands out come from a
        // single shared source across all parts.
        var ctx = new WriteContext(mainPart);
        var body = mainPart.Document.Body!;

        for (int i = 0; i < document.Sections.Count; i++)
        {
            var section = document.Sections[i];
            // Only the final section's properties go directly into the body, because OOXML expects
            // the last sectPr as the body's last child. Earlier sections end with a paragraph that
            // carries their sectPr.
            bool isLast = i == document.Sections.Count - 1;

            foreach (var block in section.Blocks)
                foreach (var e in ConvertBlock(block, section, ctx))
                    body.Append(e);

            // Built after the blocks so the section break falls at the end of the section's
            // content; header and footer parts are created here as a side effect.
            var props = BuildSectionProperties(mainPart, section, ctx);
            if (isLast)
                body.Append(props);
            else
                body.Append(new Paragraph(new ParagraphProperties(props)));
        }

        mainPart.Document.Save();
    }

    /// <summary>
    /// StylesXmlBuilder serializes the styles to XML text, which is written straight into the part
    /// stream instead of through the typed Styles element.
    /// </summary>
    private static void WriteStylesPart(MainDocumentPart mainPart, StyleRegistry registry)
    {
        var stylesPart = mainPart.AddNewPart<StyleDefinitionsPart>();
        string xml = StylesXmlBuilder.Build(registry);
        // FileMode.Create truncates the new part's stream; disposing the writer writes out the
        // text and closes the stream.
        using var writer = new StreamWriter(stylesPart.GetStream(FileMode.Create, FileAccess.Write));
        writer.Write(xml);
    }

    /// <summary>
    /// Builds two abstract numbering definitions and one instance for each. Paragraphs reference an
    /// instance id obtained from WriteContext.NumIdFor, together with their own level.
    /// </summary>
    private static void WriteNumberingPart(MainDocumentPart mainPart)
    {
        var numberingPart = mainPart.AddNewPart<NumberingDefinitionsPart>();
        var numbering = new Numbering();

        var bulletAbstract = new AbstractNum { AbstractNumberId = 0 };
        string[] bullets = { "\uF0B7", "o", "\uF0D8" };
        string[] bulletFonts = { "Symbol", "Courier New", "Wingdings" };
        // Each level indents one step further: Left is 360, 720 and 1080 twips for levels 0, 1 and
        // 2, with a 360 hanging indent that leaves room for the bullet.
        for (int lvl = 0; lvl < 3; lvl++)
        {
            // Each level pairs the bullet string with the font at the same index, so both arrays
            // must hold at least as many entries as the loop runs.
            bulletAbstract.Append(new Level(
                new StartNumberingValue { Val = 1 },
                new NumberingFormat { Val = NumberFormatValues.Bullet },
                new LevelText { Val = bullets[lvl] },
                new LevelJustification { Val = LevelJustificationValues.Left },
                new PreviousParagraphProperties(new Indentation { Left = ((lvl + 1) * 360).ToString(), Hanging = "360" }),
                new NumberingSymbolRunProperties(new RunFonts { Ascii = bulletFonts[lvl], HighAnsi = bulletFonts[lvl], Hint = FontTypeHintValues.Default }))
            { LevelIndex = lvl });
        }
        numbering.Append(bulletAbstract);

        var decAbstract = new AbstractNum { AbstractNumberId = 1 };
        // Level texts use %n for the counter of level n, so level index 2 shows all three
        // counters, such as "2.1.3.".
        string[] texts = { "%1.", "%1.%2.", "%1.%2.%3." };
        for (int lvl = 0; lvl < 3; lvl++)
        {
            decAbstract.Append(new Level(
                new StartNumberingValue { Val = 1 },
                new NumberingFormat { Val = NumberFormatValues.Decimal },
                new LevelText { Val = texts[lvl] },
                new LevelJustification { Val = LevelJustificationValues.Left },
                new PreviousParagraphProperties(new Indentation { Left = ((lvl + 1) * 360).ToString(), Hanging = "360" }))
            { LevelIndex = lvl });
        }
        numbering.Append(decAbstract);

        // Instance 1 points to the bullet definition and instance 2 to the decimal one; these are
        // the only numId values the part defines.
        numbering.Append(new NumberingInstance(new AbstractNumId { Val = 0 }) { NumberID = 1 });
        numbering.Append(new NumberingInstance(new AbstractNumId { Val = 1 }) { NumberID = 2 });
        numberingPart.Numbering = numbering;
    }

    /// <summary>
    /// Crea il part di impostazioni del documento. La sola opzione scritta è
    /// <c>UpdateFieldsOnOpen</c>: quando attiva, Word ricalcola i campi all'apertura
    /// (ad esempio i riferimenti di pagina, noti solo a valle del layout).
    /// </summary>
    private static void WriteSettingsPart(MainDocumentPart mainPart, bool updateFieldsOnOpen)
    {
        // The settings part is always added, and stays empty when the flag is off.
        var settingsPart = mainPart.AddNewPart<DocumentSettingsPart>();
        var settings = new Settings();
        if (updateFieldsOnOpen)
        {
            settings.Append(new UpdateFieldsOnOpen { Val = true });
        }
        settingsPart.Settings = settings;
    }

    private static void WriteCoreProperties(WordprocessingDocument wordDoc, DocumentMetadata meta)
    {
        // The time is read once, so Created and Modified carry the same UTC instant.
        var now = DateTime.UtcNow;

        // Null metadata fields are left unset on the package rather than written as empty strings.
        if (meta.Title is not null) wordDoc.PackageProperties.Title = meta.Title;
        if (meta.Author is not null) wordDoc.PackageProperties.Creator = meta.Author;
        if (meta.Subject is not null) wordDoc.PackageProperties.Subject = meta.Subject;
        wordDoc.PackageProperties.Created = now;
        wordDoc.PackageProperties.Modified = now;
    }

    // ---------- Sezioni + intestazioni/piè di pagina ----------

    private static SectionProperties BuildSectionProperties(MainDocumentPart mainPart, SectionNode section, WriteContext ctx)
    {
        // Children are appended in schema order (pgSz, pgMar, titlePg). Header and footer
        // references are later inserted ahead of pgSz, because the schema requires them first.
        var sectPr = new SectionProperties();

        // Landscape swaps the stored dimensions: a section with PageWidth 12000 and PageHeight
        // 16000 is written 16000 wide by 12000 high, with Orient set to Landscape.
        Twip pageWidth = section.Landscape ? section.PageHeight : section.PageWidth;
        Twip pageHeight = section.Landscape ? section.PageWidth : section.PageHeight;

        sectPr.Append(new PageSize
        {
            Width = (uint)pageWidth.Value,
            Height = (uint)pageHeight.Value,
            Orient = section.Landscape ? PageOrientationValues.Landscape : PageOrientationValues.Portrait
        });

        // Top and Bottom are signed in the SDK's PageMargin, so only the other margins and
        // distances are cast to uint.
        sectPr.Append(new PageMargin
        {
            Top = section.MarginTop.Value,
            Bottom = section.MarginBottom.Value,
            Left = (uint)section.MarginLeft.Value,
            Right = (uint)section.MarginRight.Value,
            Header = (uint)section.HeaderDistance.Value,
            Footer = (uint)section.FooterDistance.Value,
            Gutter = 0
        });

        // TitlePage makes Word use the First header and footer references on the section's first
        // page.
        if (section.DifferentFirstPage)
            sectPr.Append(new TitlePage());

        // Each reference is inserted just before pgSz, so they keep their insertion order: default
        // header, default footer, first header, first footer. Every call creates a new part, even
        // when two sections share content.
        if (section.DefaultHeader is not null)
        {
            string id = AddHeaderPart(mainPart, section.DefaultHeader, section, ctx);
            sectPr.InsertBefore(new HeaderReference { Type = HeaderFooterValues.Default, Id = id }, sectPr.GetFirstChild<PageSize>());
        }
        if (section.DefaultFooter is not null)
        {
            string id = AddFooterPart(mainPart, section.DefaultFooter, section, ctx);
            sectPr.InsertBefore(new FooterReference { Type = HeaderFooterValues.Default, Id = id }, sectPr.GetFirstChild<PageSize>());
        }

        if (section.DifferentFirstPage)
        {
            if (section.FirstPageHeader is not null)
            {
                string id = AddHeaderPart(mainPart, section.FirstPageHeader, section, ctx);
                sectPr.InsertBefore(new HeaderReference { Type = HeaderFooterValues.First, Id = id }, sectPr.GetFirstChild<PageSize>());
            }
            if (section.FirstPageFooter is not null)
            {
                string id = AddFooterPart(mainPart, section.FirstPageFooter, section, ctx);
                sectPr.InsertBefore(new FooterReference { Type = HeaderFooterValues.First, Id = id }, sectPr.GetFirstChild<PageSize>());
            }
        }

        return sectPr;
    }

    /// <summary>
    /// Header content goes through the same ConvertBlock as the body, so fields, tables and images
    /// also work in headers. The returned relationship id is what HeaderReference points to.
    /// </summary>
    private static string AddHeaderPart(MainDocumentPart mainPart, HeaderFooterContent content, SectionNode section, WriteContext ctx)
    {
        var part = mainPart.AddNewPart<HeaderPart>();
        var header = new Header();
        foreach (var block in content.Blocks)
            foreach (var e in ConvertBlock(block, section, ctx))
                header.Append(e);
        part.Header = header;
        return mainPart.GetIdOfPart(part);
    }

    /// <summary>
    /// Mirrors AddHeaderPart, writing a Footer element into a FooterPart.
    /// </summary>
    private static string AddFooterPart(MainDocumentPart mainPart, HeaderFooterContent content, SectionNode section, WriteContext ctx)
    {
        var part = mainPart.AddNewPart<FooterPart>();
        var footer = new Footer();
        foreach (var block in content.Blocks)
            foreach (var e in ConvertBlock(block, section, ctx))
                footer.Append(e);
        part.Footer = footer;
        return mainPart.GetIdOfPart(part);
    }

    // ---------- Conversione blocchi (semantica → OpenXML) ----------

    /// <param name="fallbackAlignment">
    /// Allineamento ereditato da un contenitore padre (per ora solo delle celle <c>&lt;td&gt;</c>).
    /// Viene applicato al paragrafo figlio solo in assenza di un allineamento proprio
    /// (<see cref="ParagraphNode.AlignmentOverride"/>): allineamento, non formattazione.
    /// </param>
    private static IEnumerable<OpenXmlElement> ConvertBlock(
        BlockNode block, SectionNode section, WriteContext ctx, Align? fallbackAlignment = null)
    {
        // This is an iterator, so an unsupported block throws only when enumeration reaches it,
        // after earlier blocks have already been appended by the caller.
        switch (block)
        {
            case ParagraphNode p:
                yield return ConvertParagraph(p, ctx, fallbackAlignment);
                break;
            // fallbackAlignment is not passed on to tables, so a cell's alignment does not reach
            // the paragraphs of a nested table; their own cells supply it.
            case TableNode t:
                yield return ConvertTable(t, section, ctx);
                break;
            // A page break becomes its own paragraph, holding a single run with a page-type break.
            case PageBreakNode:
                yield return new Paragraph(new Run(new Break { Type = BreakValues.Page }));
                break;
            case TocNode toc:
                foreach (var e in ConvertToc(toc))
                    yield return e;
                break;
            default:
                throw new NotSupportedException($"Tipo di blocco non supportato dal writer: {block.GetType().Name}");
        }
    }

    /// <summary>
    /// Produces two paragraphs: a bold heading with the TOC title, then a TOC field whose displayed
    /// result is a placeholder until Word updates it.
    /// </summary>
    private static IEnumerable<OpenXmlElement> ConvertToc(TocNode toc)
    {
        // FontSize is in half-points, so "28" gives 14 pt; After "240" is in twentieths of a
        // point, so 12 pt of space follows the heading.
        yield return new Paragraph(
            new ParagraphProperties(new SpacingBetweenLines { After = "240" }),
            new Run(new RunProperties(new Bold(), new FontSize { Val = "28" }), new Text(toc.Title)));

        string instr = $" TOC \\o \"{toc.MinLevel}-{toc.MaxLevel}\" \\h \\z \\u ";
        // The field is split into separate runs: begin, instruction, separator, displayed result
        // and end. The result text shows until the field is updated, which UpdateFieldsOnOpen in
        // the settings part can trigger.
        yield return new Paragraph(
            new Run(new FieldChar { FieldCharType = FieldCharValues.Begin }),
            new Run(new FieldCode(instr) { Space = SpaceProcessingModeValues.Preserve }),
            new Run(new FieldChar { FieldCharType = FieldCharValues.Separate }),
            new Run(new Text("Aggiornare il campo (tasto destro → Aggiorna campo, o F9) per generare il sommario.")),
            new Run(new FieldChar { FieldCharType = FieldCharValues.End }));
    }

    /// <summary>
    /// ParagraphProperties is attached only when something was set, so a plain paragraph is written
    /// without an empty pPr.
    /// </summary>
    private static Paragraph ConvertParagraph(ParagraphNode p, WriteContext ctx, Align? fallbackAlignment)
    {
        var paragraph = new Paragraph();
        var pProps = new ParagraphProperties();

        if (p.StyleId is not null)
            pProps.ParagraphStyleId = new ParagraphStyleId { Val = p.StyleId };

        // Allineamento del paragrafo (allineamento, non formattazione): un valore proprio
        // (p.AlignmentOverride) prevale sull'eventuale valore ereditato dalla cella padre
        // (fallbackAlignment).
        Align? effectiveAlignment = p.AlignmentOverride ?? fallbackAlignment;
        if (effectiveAlignment is { } alignment)
            pProps.Justification = new Justification { Val = JcVal(alignment) };

        if (p.PageBreakBefore) pProps.PageBreakBefore = new PageBreakBefore();
        if (p.KeepWithNext) pProps.KeepNext = new KeepNext();
        if (p.KeepLinesTogether) pProps.KeepLines = new KeepLines();

        // A null ListId or a negative ListLevel leaves the paragraph unnumbered. The level is
        // written as is, and the numbering part defines levels 0 to 2.
        if (p.ListId is not null && p.ListLevel >= 0)
        {
            pProps.NumberingProperties = new NumberingProperties(
                new NumberingLevelReference { Val = p.ListLevel },
                new NumberingId { Val = ctx.NumIdFor(p.ListId) });
        }

        if (pProps.HasChildren)
            paragraph.ParagraphProperties = pProps;

        // Inlines are appended in model order; each becomes runs or bookmark markers.
        foreach (var inline in p.Inlines)
            AppendInline(paragraph, inline, ctx);

        return paragraph;
    }

    /// <summary>
    /// Each inline is appended directly to the paragraph: a field adds five runs, and every other
    /// kind adds one element.
    /// </summary>
    private static void AppendInline(Paragraph paragraph, InlineNode inline, WriteContext ctx)
    {
        switch (inline)
        {
            case RunNode run:
                paragraph.Append(BuildRun(run.Text, run.Delta, run.CharacterStyleId));
                break;
            // A Break with no type is a line break inside the paragraph, unlike the page break
            // written by ConvertBlock.
            case LineBreakNode:
                paragraph.Append(new Run(new Break()));
                break;
            // The positional tab is measured from the margin, so a right-aligned one places the
            // text that follows against the right margin.
            case PositionalTabNode ptab:
                paragraph.Append(new Run(new PositionalTab
                {
                    Alignment = ptab.RightAligned ? AbsolutePositionTabAlignmentValues.Right : AbsolutePositionTabAlignmentValues.Left,
                    RelativeTo = AbsolutePositionTabPositioningBaseValues.Margin,
                    Leader = ptab.DotLeader ? AbsolutePositionTabLeaderCharValues.Dot : AbsolutePositionTabLeaderCharValues.None
                }));
                break;
            // Start and end look up the same name in the context, so the two markers share one
            // numeric id even when they come from separate inline nodes.
            case BookmarkStartNode bs:
                paragraph.Append(new BookmarkStart
                {
                    Id = ctx.GetOrCreateBookmarkId(bs.Name).ToString(),
                    Name = bs.Name
                });
                break;
            case BookmarkEndNode be:
                paragraph.Append(new BookmarkEnd { Id = ctx.GetOrCreateBookmarkId(be.Name).ToString() });
                break;
            case FieldNode f:
                AppendField(paragraph, f, ctx);
                break;
            case ImageInlineNode img:
                paragraph.Append(BuildImageRun(img, ctx));
                break;
            default:
                throw new NotSupportedException($"Tipo di elemento inline non supportato dal writer: {inline.GetType().Name}");
        }
    }

    /// <summary>
    /// Writes the field as the complex-field sequence begin, instruction, separate, cached result,
    /// end; Word shows CachedText until it recalculates the field.
    /// </summary>
    private static void AppendField(Paragraph paragraph, FieldNode f, WriteContext ctx)
    {
        // A PageRef named "Fig1" gives " PAGEREF Fig1 \h ", which shows the page of the bookmark
        // with that name and, through \h, links to it. SEQ keeps a separate counter for each name,
        // and STYLEREF copies the text of a nearby paragraph that has the named style.
        string instr = f.Kind switch
        {
            FieldKind.Page => " PAGE   \\* MERGEFORMAT ",
            FieldKind.NumPages => " NUMPAGES   \\* MERGEFORMAT ",
            FieldKind.Date => " DATE \\@ \"dd/MM/yyyy\" \\* MERGEFORMAT ",
            FieldKind.Seq => $" SEQ {f.Name} \\* ARABIC ",
            FieldKind.PageRef => $" PAGEREF {f.Name} \\h ",
            FieldKind.StyleRef => $" STYLEREF {f.Name} ",
            _ => " "
        };

        paragraph.Append(new Run(new FieldChar { FieldCharType = FieldCharValues.Begin }));
        paragraph.Append(new Run(new FieldCode(instr) { Space = SpaceProcessingModeValues.Preserve }));
        paragraph.Append(new Run(new FieldChar { FieldCharType = FieldCharValues.Separate }));
        // Preserve keeps leading and trailing spaces in the cached text.
        paragraph.Append(new Run(new Text(f.CachedText) { Space = SpaceProcessingModeValues.Preserve }));
        paragraph.Append(new Run(new FieldChar { FieldCharType = FieldCharValues.End }));
    }

    /// <summary>
    /// Run formatting comes only from the delta's non-null entries plus an optional character
    /// style; anything left null is inherited from the styles.
    /// </summary>
    private static Run BuildRun(string text, FormattingDelta delta, string? characterStyleId)
    {
        var run = new Run();
        var rProps = new RunProperties();

        // Lo stile carattere, se presente, viene scritto come <w:rStyle>; nelle proprietà del run
        // compaiono solo i valori dichiarati esplicitamente nel delta di formattazione.
        if (characterStyleId is not null)
            rProps.RunStyle = new RunStyle { Val = characterStyleId };

        if (delta.FontFamily is { } family)
            rProps.RunFonts = new RunFonts { Ascii = family, HighAnsi = family, ComplexScript = family };
        // An explicit false is written as an off value, so a delta can switch off bold, italics or
        // underline that a style turns on.
        if (delta.Bold is { } bold)
            rProps.Bold = new Bold { Val = bold };
        if (delta.Italic is { } italic)
            rProps.Italic = new Italic { Val = italic };
        if (delta.Underline is { } underline)
            rProps.Underline = new Underline { Val = underline ? UnderlineValues.Single : UnderlineValues.None };
        if (delta.Color is { } color)
            rProps.Color = new DocumentFormat.OpenXml.Wordprocessing.Color { Val = color.Hex };
        // The value from ToHalfPt goes unchanged into both sz and szCs, which OOXML reads as
        // half-points; setting szCs as well keeps complex-script text at the same size.
        if (delta.FontSize is { } size)
        {
            string halfPoints = size.ToHalfPt().Value.ToString();
            rProps.FontSize = new FontSize { Val = halfPoints };
            rProps.FontSizeComplexScript = new FontSizeComplexScript { Val = halfPoints };
        }

        if (rProps.HasChildren)
            run.RunProperties = rProps;

        // Without Preserve, leading and trailing spaces in the text would be dropped when the XML
        // is read.
        run.Append(new Text(text) { Space = SpaceProcessingModeValues.Preserve });
        return run;
    }

    // ---------- Immagini ----------

    private static Run BuildImageRun(ImageInlineNode img, WriteContext ctx)
    {
        // Each image gets its own image part, so the same picture inserted twice is stored twice.
        var imagePart = ctx.MainPart.AddImagePart(ImagePartTypeFromFormat(img.Format));
        using (var stream = new MemoryStream(img.Data))
            imagePart.FeedData(stream);

        // This relationship id links the blip below to the new image part.
        string relationshipId = ctx.MainPart.GetIdOfPart(imagePart);
        // Width and Height are used directly as EMU values, both in the inline extent and in the
        // shape transform.
        long emuX = img.Width.Value;
        long emuY = img.Height.Value;
        // docPr ids come from the shared counter. The inner picture properties use Id 0 and a name
        // built from the same number and the format, such as "Immagine3.png".
        uint docId = (uint)ctx.NextPictureId();

        var drawing = new Drawing(
            new DocumentFormat.OpenXml.Drawing.Wordprocessing.Inline(
                new Extent { Cx = emuX, Cy = emuY },
                new EffectExtent { LeftEdge = 0, TopEdge = 0, RightEdge = 0, BottomEdge = 0 },
                new DocProperties { Id = docId, Name = $"Immagine{docId}", Description = img.AltText ?? string.Empty },
                new NonVisualGraphicFrameDrawingProperties(new A.GraphicFrameLocks { NoChangeAspect = true }),
                new A.Graphic(new A.GraphicData(
                    new Pic.Picture(
                        new Pic.NonVisualPictureProperties(
                            new Pic.NonVisualDrawingProperties { Id = 0U, Name = $"Immagine{docId}.{img.Format}" },
                            new Pic.NonVisualPictureDrawingProperties()),
                        new Pic.BlipFill(
                            new A.Blip { Embed = relationshipId },
                            new DocumentFormat.OpenXml.Drawing.Stretch(new A.FillRectangle())),
                        new Pic.ShapeProperties(
                            new A.Transform2D(
                                new A.Offset { X = 0, Y = 0 },
                                new DocumentFormat.OpenXml.Drawing.Extents { Cx = emuX, Cy = emuY }),
                            new A.PresetGeometry(new A.AdjustValueList()) { Preset = A.ShapeTypeValues.Rectangle }))
                    )
                {
                    // This is the DrawingML picture namespace, which marks the graphic data as
                    // holding a pic:pic element.
                    Uri = "http://schemas.openxmlformats.org/drawingml/2006/picture"
                })
            )
            {
                // Zero distances let surrounding text sit directly against the image on every
                // side.
                DistanceFromTop = 0,
                DistanceFromBottom = 0,
                DistanceFromLeft = 0,
                DistanceFromRight = 0
            });

        return new Run(drawing);
    }

    /// <summary>
    /// Matching ignores case, so "JPG" and "jpeg" both map to JPEG. An unlisted format throws
    /// before AddImagePart runs, so no part is added.
    /// </summary>
    private static PartTypeInfo ImagePartTypeFromFormat(string format) => format.ToLowerInvariant() switch
    {
        "png" => ImagePartType.Png,
        "jpg" or "jpeg" => ImagePartType.Jpeg,
        "gif" => ImagePartType.Gif,
        "bmp" => ImagePartType.Bmp,
        "tif" or "tiff" => ImagePartType.Tiff,
        _ => throw new NotSupportedException($"Formato immagine non supportato: {format}")
    };

    // ---------- Tabelle ----------

    private static Table ConvertTable(TableNode t, SectionNode section, WriteContext ctx)
    {
        // Table properties and the grid are added before any row, because the schema requires
        // tblPr and tblGrid first.
        var table = new Table();

        // Without an explicit width, the table fills the section's content width, and that total
        // drives how the column widths are resolved.
        int tableWidth = (t.ExplicitTableWidth ?? section.ContentWidth).Value;

        // Falls back to the style id "DefaultTable" when the node names none.
        table.AppendChild(new TableProperties(
            new TableStyle { Val = t.TableStyleId ?? "DefaultTable" },
            new TableWidth { Width = tableWidth.ToString(), Type = TableWidthUnitValues.Dxa },
            new TableLook { Val = "04A0", FirstRow = true, LastRow = false, FirstColumn = false,
                LastColumn = false, NoHorizontalBand = false, NoVerticalBand = true }
        ));

        var resolvedWidths = ResolveColumnWidths(t.Columns, tableWidth);
        var grid = new TableGrid();
        foreach (int w in resolvedWidths)
            grid.Append(new GridColumn { Width = w.ToString() });
        table.AppendChild(grid);

        foreach (var row in t.Rows)
        {
            var wrow = new TableRow();
            var rowProps = new TableRowProperties();
            // The repeat-header flag is written only when the table asks for repeated headers;
            // otherwise a header row renders as an ordinary first row.
            if (row.IsHeader && t.RepeatHeaderRow)
                rowProps.Append(new TableHeader());
            if (row.CantSplit)
                rowProps.Append(new CantSplit());
            // AtLeast lets the row grow past MinHeight when its content needs more room.
            if (row.MinHeight is { } minHeight)
                rowProps.Append(new TableRowHeight { Val = (uint)minHeight.Value, HeightType = HeightRuleValues.AtLeast });
            if (rowProps.HasChildren)
                wrow.Append(rowProps);

            // Tracks the grid column where the next cell starts, advancing by each cell's span.
            int logicalColumn = 0;
            foreach (var cell in row.Cells)
            {
                // A ColSpan of zero or below counts as one column.
                int span = Math.Max(1, cell.ColSpan);

                int cellWidth = 0;
                // Sums the resolved widths the cell covers, stopping at the end of the grid: with
                // widths 2000, 3000 and 4000, a cell starting at column 1 with span 3 gets 3000 +
                // 4000 = 7000.
                for (int k = 0; k < span && logicalColumn + k < resolvedWidths.Count; k++)
                    cellWidth += resolvedWidths[logicalColumn + k];

                var wcell = new TableCell();
                var cellProps = new TableCellProperties
                {
                    TableCellWidth = new TableCellWidth { Width = cellWidth.ToString(), Type = TableWidthUnitValues.Dxa }
                };
                if (span > 1)
                    cellProps.GridSpan = new GridSpan { Val = span };

                // Restart opens a vertical merge and Continue joins the cell to the one above; any
                // other value writes no vMerge.
                if (cell.VMerge == Core.Model.VerticalMerge.Restart)
                    cellProps.VerticalMerge = new DocumentFormat.OpenXml.Wordprocessing.VerticalMerge { Val = MergedCellValues.Restart };
                else if (cell.VMerge == Core.Model.VerticalMerge.Continue)
                    cellProps.VerticalMerge = new DocumentFormat.OpenXml.Wordprocessing.VerticalMerge { Val = MergedCellValues.Continue };

                // Top is the default and writes nothing; Bottom maps to bottom, and any other
                // value maps to center.
                if (cell.VAlign != Core.Model.VerticalAlign.Top)
                {
                    cellProps.TableCellVerticalAlignment = new TableCellVerticalAlignment
                    {
                        Val = cell.VAlign == Core.Model.VerticalAlign.Bottom
                            ? TableVerticalAlignmentValues.Bottom
                            : TableVerticalAlignmentValues.Center
                    };
                }

                // A Clear pattern with automatic color leaves only the fill, so the cell
                // background becomes the hex color.
                if (cell.ShadingOverride is { } shading)
                {
                    cellProps.Shading = new Shading
                    {
                        Val = ShadingPatternValues.Clear,
                        Color = "auto",
                        Fill = shading.Hex
                    };
                }

                wcell.Append(cellProps);

                // A cell with no content still gets an empty paragraph, because a table cell must
                // contain at least one paragraph.
                if (cell.Content.Count == 0)
                {
                    wcell.Append(new Paragraph());
                }
                else
                {
                    // The cell's own alignment is passed as a fallback, so it applies to each
                    // direct paragraph that has no alignment of its own.
                    foreach (var blk in cell.Content)
                        foreach (var e in ConvertBlock(blk, section, ctx, cell.AlignmentOverride))
                            wcell.Append(e);
                }

                wrow.Append(wcell);
                logicalColumn += span;
            }

            table.Append(wrow);
        }

        return table;
    }

    /// <summary>Larghezze delle colonne in dxa: fisse, stimate dalla lunghezza dell'intestazione, oppure in stelle
    /// (che si ripartiscono il resto); lo scarto residuo va sull'ultima colonna in stelle o, in mancanza, sull'ultima colonna.</summary>
    private static List<int> ResolveColumnWidths(List<TableColumnNode> columns, int tableWidthDxa)
    {
        // Widths are in dxa (twentieths of a point) and come out in column order. The returned
        // list always has one entry per column, and those entries add up to tableWidthDxa unless
        // the fixed and header-estimated columns alone already exceed it.
        var widths = new int[columns.Count];

        // fixedTotal collects both Fixed and Auto widths; starTotal collects the weights of all
        // other columns.
        int fixedTotal = 0;
        double starTotal = 0;

        for (int i = 0; i < columns.Count; i++)
        {
            var c = columns[i];
            switch (c.Mode)
            {
                case ColumnWidthMode2.Fixed:
                    widths[i] = c.FixedWidth!.Value;
                    fixedTotal += widths[i];
                    break;
                case ColumnWidthMode2.Auto:
                    // The estimate grows with header length and is kept between 900 and 3600. A
                    // 10-character header gives 10 × 130 + 200 = 1500, a 4-character one gives 720
                    // raised to 900, and 30 characters give 4100 capped at 3600.
                    int heuristic = Math.Clamp(c.Header.Length * 130 + 200, 900, 3600);
                    widths[i] = heuristic;
                    fixedTotal += heuristic;
                    break;
                default:
                    starTotal += c.StarWeight;
                    break;
            }
        }

        // Star columns share what the Fixed and Auto columns leave over, never a negative amount.
        int remaining = Math.Max(tableWidthDxa - fixedTotal, 0);
        if (starTotal > 0)
        {
            for (int i = 0; i < columns.Count; i++)
            {
                // Each star column gets its weighted share, rounded. With a 9000 total, one 2000
                // fixed column and stars of weight 1 and 2, remaining is 7000 and the shares are
                // round(2333.3) = 2333 and round(4666.7) = 4667.
                if (columns[i].Mode == ColumnWidthMode2.Star)
                    widths[i] = (int)Math.Round(remaining * (columns[i].StarWeight / starTotal));
            }
        }

        // Rounding can leave a gap: three weight-1 stars sharing 100 get 33 each, the sum is 99,
        // diff is +1, and the last star column becomes 34.
        int sum = widths.Sum();
        int diff = tableWidthDxa - sum;
        if (diff != 0)
        {
            int lastStarIndex = columns.FindLastIndex(c => c.Mode == ColumnWidthMode2.Star);
            int target = lastStarIndex >= 0 ? lastStarIndex : columns.Count - 1;
            // With no star column, diff lands on the last column: fixed columns of 2000 and 3000
            // in a 9000 table make the last one 7000. A negative diff can shrink the target column
            // to zero but no further.
            widths[target] = Math.Max(widths[target] + diff, 0);
        }

        return widths.ToList();
    }

    /// <summary>
    /// Justify maps to Both, which is full justification in OOXML; any other value falls back to
    /// Left.
    /// </summary>
    private static JustificationValues JcVal(Align a) => a switch
    {
        Align.Left => JustificationValues.Left,
        Align.Center => JustificationValues.Center,
        Align.Right => JustificationValues.Right,
        Align.Justify => JustificationValues.Both,
        _ => JustificationValues.Left
    };
}
