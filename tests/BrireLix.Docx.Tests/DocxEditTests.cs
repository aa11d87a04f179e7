using BrireLix.Core;
using BrireLix.Docx;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Xunit;

namespace BrireLix.Docx.Tests;

public class DocxEditTests : IDisposable
{
    private readonly string _dir = Path.Combine(Path.GetTempPath(), "brirelix-" + Guid.NewGuid().ToString("N"));

    public void Dispose()
    {
        if (Directory.Exists(_dir)) Directory.Delete(_dir, true);
    }

    [Fact]
    public void ReplaceAllOccurrences_KeepsTheTextOrderAroundAHyperlink()
    {
        string path = Path.Combine(_dir, "link.docx");
        Directory.CreateDirectory(_dir);
        using (var doc = WordprocessingDocument.Create(path, WordprocessingDocumentType.Document))
        {
            var main = doc.AddMainDocumentPart();
            main.Document = new Document(new Body(new Paragraph(
                new Run(new Text("{{Op")), new ProofError { Type = ProofingErrorValues.SpellStart }, new Run(new Text("era}} vedi ")),
                new Hyperlink(new Run(new Text("sito"))) { Anchor = "sito" },
                new Run(new Text(" fine")))));
            main.Document.Save();
        }

        using (var doc = DocxEditor.OpenForEditing(path))
        {
            DocxEditor.ReplaceAllOccurrences(doc, new Dictionary<string, string> { { "{{Opera}}", "Strada" } });
            doc.MainDocumentPart!.Document!.Save();
        }

        using (var doc = WordprocessingDocument.Open(path, false))
            Assert.Equal("Strada vedi sito fine", doc.MainDocumentPart!.Document.Body!.InnerText);
    }

    [Fact]
    public void SaveAsDocx_FixedColumnsWiderThanTheTable_GiveNoNegativeWidth()
    {
        string path = Path.Combine(_dir, "wide.docx");
        using (var report = new Report())
        {
            using (var t = report.BeginTable("DefaultTable", c => c.Fixed("Codice", new Twip(6000)).Fixed("Voce", new Twip(6000)).Star("Note", 1)))
                t.HeaderRow().Row(r => r.Cell("A1").Cell("Scavo").Cell("x"));
            report.SaveAsDocx(path);
        }

        using var doc = WordprocessingDocument.Open(path, false);
        var body = doc.MainDocumentPart!.Document.Body!;
        Assert.All(body.Descendants<GridColumn>(), g => Assert.True(int.Parse(g.Width!.Value!) >= 0, "grid width " + g.Width));
        Assert.All(body.Descendants<TableCellWidth>(), w => Assert.True(int.Parse(w.Width!.Value!) >= 0, "cell width " + w.Width));
    }
}
