using BrireLix.Core;
using BrireLix.Core.Styles;
using BrireLix.Docx;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Validation;
using DocumentFormat.OpenXml.Wordprocessing;
using Xunit;

namespace BrireLix.Docx.Tests;

public class DocxTests : IDisposable
{
    private readonly string _dir = Path.Combine(Path.GetTempPath(), "brirelix-" + Guid.NewGuid().ToString("N"));

    public void Dispose()
    {
        if (Directory.Exists(_dir)) Directory.Delete(_dir, true);
    }

    // A 1x1 PNG.
    private static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg==");

    private string BuildSample(string name)
    {
        using var report = new Report();
        report.Metadata.Title = "Relazione volumi";
        report.NewSection(s => s.Header(h => h.Text("Intestazione")).Footer(f => f.PageXOfY()));
        report.InsertTableOfContents()
              .Heading(1, "Capitolo", "cap1")
              .Paragraph(p => p.Run("Vedi pagina ").PageReference("cap1"))
              .Alignment(Align.Justify).Text("Testo giustificato")
              .Bullet("punto").Numbered("numero")
              .PageBreak();
        using (var t = report.BeginTable("DefaultTable", c => c.Fixed("Codice", new Twip(1500)).Star("Descrizione", 1).Star("Note", 3)))
            t.HeaderRow().Row(r => r.Cell("A1", vMerge: BrireLix.Core.Model.VerticalMerge.Restart).Cell("Scavo").Cell("x"))
             .Row(r => r.MergedCell().Cell("Riporto").Cell("y"));
        report.Image(Png, "png", new Emu(914400), new Emu(914400), "logo");
        string path = Path.Combine(_dir, "out", name);
        report.SaveAsDocx(path);
        return path;
    }

    [Fact]
    public void SaveAsDocx_WritesAValidWordDocument()
    {
        string path = BuildSample("report.docx");

        using var doc = WordprocessingDocument.Open(path, false);
        var errors = new OpenXmlValidator(FileFormatVersions.Office2016).Validate(doc).Select(e => e.Part?.Uri + " " + e.Path?.XPath + ": " + e.Description).ToList();
        Assert.True(errors.Count == 0, string.Join("\n", errors));
        Assert.Equal("Relazione volumi", doc.PackageProperties.Title);
        var body = doc.MainDocumentPart!.Document.Body!;
        Assert.Contains("Capitolo", body.InnerText);
        Assert.Contains(body.Descendants<FieldCode>(), f => f.Text.Contains("PAGEREF cap1"));
        Assert.Contains(doc.MainDocumentPart.FooterParts.Single().Footer.Descendants<FieldCode>(), f => f.Text.Contains("NUMPAGES"));
        Assert.NotNull(doc.MainDocumentPart.DocumentSettingsPart!.Settings.GetFirstChild<UpdateFieldsOnOpen>());
        Assert.Contains(body.Descendants<Justification>(), j => j.Val! == JustificationValues.Both);
        Assert.Single(doc.MainDocumentPart.ImageParts);
        Assert.Equal(2, body.Descendants<DocumentFormat.OpenXml.Wordprocessing.VerticalMerge>().Count());
    }

    [Fact]
    public void SaveAsDocx_StarColumnsShareTheWidthLeftByFixedOnes()
    {
        string path = BuildSample("widths.docx");

        using var doc = WordprocessingDocument.Open(path, false);
        var cols = doc.MainDocumentPart!.Document.Body!.Descendants<GridColumn>().Select(g => int.Parse(g.Width!.Value!)).ToList();
        // A4 less 2 cm margins each side: the grid adds up to the content width.
        Assert.Equal(1500, cols[0]);
        Assert.InRange(cols[2] - 3 * cols[1], -3, 3);
        var sect = doc.MainDocumentPart.Document.Body!.GetFirstChild<SectionProperties>()!;
        var size = sect.GetFirstChild<PageSize>()!;
        var mar = sect.GetFirstChild<PageMargin>()!;
        Assert.Equal((int)(size.Width!.Value - mar.Left!.Value - mar.Right!.Value), cols.Sum());
    }

    [Fact]
    public void UseStyleTemplate_LoadsStylesOfAnExistingDocument()
    {
        string template = BuildSample("template.docx");
        using var report = new Report();
        report.UseStyleTemplate(template);
        report.Heading(1, "Da template");
        string path = Path.Combine(_dir, "from-template.docx");
        report.SaveAsDocx(path);

        using var doc = WordprocessingDocument.Open(path, false);
        Assert.Contains(doc.MainDocumentPart!.StyleDefinitionsPart!.Styles!.Elements<Style>(), s => s.StyleId! == "Heading1");
        Assert.Throws<FileNotFoundException>(() => new Report().UseStyleTemplate(Path.Combine(_dir, "none.dotx")));
    }

    [Fact]
    public void ReplaceAllOccurrences_ReplacesPlaceholdersSplitOverRuns()
    {
        string path = Path.Combine(_dir, "edit.docx");
        Directory.CreateDirectory(_dir);
        using (var doc = WordprocessingDocument.Create(path, WordprocessingDocumentType.Document))
        {
            var main = doc.AddMainDocumentPart();
            main.Document = new Document(new Body(new Paragraph(new Run(new Text("Opera: {{Op")), new Run(new Text("era}} fine")))));
            var header = main.AddNewPart<HeaderPart>();
            header.Header = new Header(new Paragraph(new Run(new Text("{{Data}}"))));
            main.Document.Save();
        }

        using (var doc = DocxEditor.OpenForEditing(path))
        {
            DocxEditor.ReplaceAllOccurrences(doc, new Dictionary<string, string> { { "{{Opera}}", "Strada" }, { "{{Data}}", "01/02/2024" } });
            doc.MainDocumentPart!.Document!.Save();
        }

        using (var doc = WordprocessingDocument.Open(path, false))
        {
            Assert.Equal("Opera: Strada fine", doc.MainDocumentPart!.Document.Body!.InnerText);
            Assert.Equal("01/02/2024", doc.MainDocumentPart.HeaderParts.Single().Header.InnerText);
        }
    }

    [Fact]
    public void PopulateTemplateTable_ClonesMarkerRowPerItem()
    {
        string path = Path.Combine(_dir, "table.docx");
        Directory.CreateDirectory(_dir);
        using (var doc = WordprocessingDocument.Create(path, WordprocessingDocumentType.Document))
        {
            var main = doc.AddMainDocumentPart();
            TableRow Row(params string[] cells) => new(cells.Select(c => new TableCell(new Paragraph(new Run(new Text(c))))));
            main.Document = new Document(new Body(new Table(Row("Codice", "Volume"), Row("{{Cod}}", "{{Vol}}"))));
            main.Document.Save();
        }

        using var edit = DocxEditor.OpenForEditing(path);
        var items = new[] { ("T1", "10,5"), ("T2", "3") };
        Assert.True(DocxEditor.PopulateTemplateTable(edit, "{{Cod}}", items,
            i => new Dictionary<string, string> { ["{{Cod}}"] = i.Item1, ["{{Vol}}"] = i.Item2 }));
        Assert.False(DocxEditor.PopulateTemplateTable(edit, "{{Assente}}", items, i => new Dictionary<string, string>()));

        var rows = DocxEditor.FindTableContainingText(edit, "Codice")!.Elements<TableRow>().Select(r => r.InnerText).ToList();
        Assert.Equal(new[] { "CodiceVolume", "T110,5", "T23" }, rows);
        Assert.Same(DocxEditor.FindTableByIndex(edit, 0), DocxEditor.FindTableContainingText(edit, "T2"));
    }
}
