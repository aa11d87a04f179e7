using BrireLix.Core;
using BrireLix.Core.Model;
using BrireLix.Core.Styles;
using Xunit;

namespace BrireLix.Core.Tests;

public class ReportTests
{
    [Fact]
    public void Build_ComposesSectionsParagraphsListsAndTable()
    {
        using var report = new Report();
        report.Heading(1, "Relazione", "rel")
              .Bold().Text("grassetto")
              .Bullet("uno").Numbered("due");
        using (var t = report.BeginTable("DefaultTable", c => c.Fixed("Codice", new Twip(1200)).Star("Descrizione").Auto("Qta", Align.Right)))
            t.HeaderRow().Bind(new[] { (Code: "A1", Desc: "Scavo", Qty: 1234.5) }, (x => x.Code, null), (x => x.Desc, null), (x => x.Qty, "N2"));

        DocumentNode doc = report.Build();
        var blocks = Assert.Single(doc.Sections).Blocks;
        Assert.Equal(5, blocks.Count);
        var heading = Assert.IsType<ParagraphNode>(blocks[0]);
        Assert.Equal("Heading1", heading.StyleId);
        Assert.IsType<BookmarkStartNode>(heading.Inlines[0]);
        var bold = (RunNode)((ParagraphNode)blocks[1]).Inlines[0];
        Assert.True(bold.Delta.Bold == true);
        Assert.Equal("number", ((ParagraphNode)blocks[3]).ListId);

        var table = Assert.IsType<TableNode>(blocks[4]);
        Assert.Equal("Fixed,Star,Auto", string.Join(",", table.Columns.Select(c => c.Mode)));
        Assert.Equal(2, table.Rows.Count);
        Assert.True(table.Rows[0].IsHeader);
        var qty = (RunNode)((ParagraphNode)table.Rows[1].Cells[2].Content[0]).Inlines[0];
        Assert.Equal("1.234,50", qty.Text);
    }

    [Fact]
    public void PushState_RestoresFormattingWhenScopeCloses()
    {
        using var report = new Report();
        using (report.PushState())
            report.Italic().Text("corsivo");
        report.Text("normale");

        var blocks = report.Build().Sections[0].Blocks;
        Assert.True(((RunNode)((ParagraphNode)blocks[0]).Inlines[0]).Delta.Italic == true);
        Assert.NotEqual(true, ((RunNode)((ParagraphNode)blocks[1]).Inlines[0]).Delta.Italic);
    }

    [Fact]
    public void InsertTableOfContents_FlagsFieldsForUpdate()
    {
        using var report = new Report();
        Assert.False(report.Metadata.UpdateFieldsOnOpen);
        report.InsertTableOfContents();
        Assert.True(report.Build().Metadata.UpdateFieldsOnOpen);
    }
}
