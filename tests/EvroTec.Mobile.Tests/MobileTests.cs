using System.IO.Compression;
using Autodesk.AutoCAD.StandIn;
using EvroTec.Mobile.Anls;
using EvroTec.Mobile.Anlz;
using EvroTec.Mobile.Survey;
using EvroTec.Mobile.UI;

namespace EvroTec.Mobile.Tests;

public class MobileTests : IDisposable
{
    private readonly Rilievo _rilievo = new();
    private readonly StringWriter _output = new();

    public MobileTests() => CommandHost.Output = _output;

    public void Dispose()
    {
        CommandHost.Reset();
        _rilievo.Dispose();
    }

    private static AnlsPoint Point(MobileContent c) => c.Document.Project.Layers[0].Points[0];

    [Fact]
    public void Anlz_OpensTheSheetAndTellsWhereEachResourceIs()
    {
        var content = MobileFileLoader.Load("\"" + _rilievo.Anlz() + "\"");

        Assert.Equal(MobileSourceKind.Anlz, content.Kind);
        Assert.Equal("Sopralluogo Via Roma", content.Document.Project.Name);
        var a = Point(content).Attachments;
        Assert.Equal(AnlzResourceState.InArchive, content.GetResourceState(a[0]));
        Assert.Equal(AnlzResourceState.MissingFromArchive, content.GetResourceState(a[2]));
        Assert.Equal(AnlzResourceState.Remote, content.GetResourceState(a[3]));

        Assert.True(content.TryGetResourcePath(a[0].Attachments[0], out string path, out _));
        Assert.Equal("Crepa sul muro nord.", File.ReadAllText(path));
        Assert.False(content.TryGetResourcePath(a[2], out _, out string? problem));
        Assert.Contains("assente dallo ZIP", problem);
        content.DeleteWorkFolder();
        Assert.False(File.Exists(path));
    }

    [Fact]
    public void Anls_ResolvesLinksBesideTheSheet()
    {
        var content = MobileFileLoader.Load(_rilievo.Anls());
        Directory.CreateDirectory(Path.Combine(_rilievo.Folder, "media"));
        File.WriteAllText(Path.Combine(_rilievo.Folder, "media", "foto1.jpg"), "JPEG");

        Assert.Equal(MobileSourceKind.Anls, content.Kind);
        var photo = Point(content).Attachments[0];
        Assert.Equal(AnlzResourceState.NotApplicable, content.GetResourceState(photo));
        Assert.True(content.TryGetResourcePath(photo, out string path, out _));
        Assert.Equal(Path.Combine(_rilievo.Folder, "media", "foto1.jpg"), path);
    }

    [Theory]
    [InlineData("rilievo.txt", "{}")]
    [InlineData("nuovo.anls", "{\"Version\":\"3.0\",\"Project\":{}}")]
    [InlineData("vuoto.anls", "[1]")]
    public void Load_RefusesWhatIsNotAnAnlsSheet(string name, string json)
    {
        Assert.Throws<AnlsFormatException>(() => MobileFileLoader.Load(_rilievo.Anls(name, json)));
    }

    [Fact]
    public void Anlz_WithoutASheetOrNotAZip_IsAFormatError()
    {
        string noSheet = Path.Combine(_rilievo.Folder, "solo-media.anlz");
        using (var zip = ZipFile.Open(noSheet, ZipArchiveMode.Create)) zip.CreateEntry("media/a.jpg");
        Assert.Throws<AnlsFormatException>(() => MobileFileLoader.Load(noSheet));
        Assert.Throws<AnlsFormatException>(() => MobileFileLoader.Load(_rilievo.Anls("finto.anlz", "non zip")));
    }

    [Theory]
    [InlineData("", AnlzResourceState.NotApplicable, null)]
    [InlineData("https://files.example/a.jpg", AnlzResourceState.Remote, null)]
    [InlineData("../fuori.jpg", AnlzResourceState.Unresolvable, null)]
    [InlineData("C:\\foto\\a.jpg", AnlzResourceState.Unresolvable, null)]
    [InlineData("/media/a.jpg", AnlzResourceState.Unresolvable, null)]
    [InlineData(".\\media\\a.jpg", AnlzResourceState.InArchive, "media/a.jpg")]
    public void EntryNames_FollowTheLinkRules(string link, AnlzResourceState state, string? entry)
    {
        Assert.Equal(state, AnlzArchive.TryGetEntryName(link, out string? name));
        Assert.Equal(entry, name);
    }

    [Fact]
    public void Survey_ListsThePhotosWithTheirTextsAsMarkdown()
    {
        var survey = SurveyExtractor.Extract(MobileFileLoader.Load(_rilievo.Anlz()));
        string md = SurveyMarkdownWriter.Write(survey);

        Assert.Equal(2, survey.Observations.Count);
        Assert.Equal("OBS-001", survey.Observations[0].Label);
        Assert.Equal("Crepa sul muro nord.", survey.Observations[0].Texts[0].Content);
        Assert.Contains("source_format: \"ANLZ\"", md);
        Assert.Contains("Crepa sul muro nord.", md);
        Assert.Contains("allegato alla foto", md);
        Assert.Contains(survey.Warnings, w => w.Contains("perso.jpg"));
    }

    [Fact]
    public void ProDocExport_ZipsTheReportWithTheImagesInTheArchive()
    {
        var result = ProDocBundleExporter.Export(MobileFileLoader.Load(_rilievo.Anlz()));

        Assert.Equal(Path.Combine(_rilievo.Folder, "rilievo.prodoc.zip"), result.OutputPath);
        Assert.Equal(2, result.Observations);
        Assert.Equal(1, result.Images);
        using var zip = ZipFile.OpenRead(result.OutputPath);
        Assert.Contains(zip.Entries, e => e.FullName.EndsWith(".md"));
        Assert.Contains(zip.Entries, e => e.FullName.EndsWith(".jpg"));
        // An .anls sheet has no images to bundle.
        Assert.Throws<AnlsFormatException>(() => ProDocBundleExporter.Export(MobileFileLoader.Load(_rilievo.Anls())));
    }

    [Fact]
    public void Viewer_ShowsTheTreeAndTheCounts()
    {
        var model = new MobileViewModel();
        model.SetContent(MobileFileLoader.Load(_rilievo.Anlz()));

        Assert.True(model.HasContent);
        Assert.Contains("ANLZ · ANLS 2.1 · 4 risorse", model.FileInfoText);
        Assert.Equal("1 progetto, 1 layer, 1 punto, 0 polilinee, 5 allegati", model.StatusText);
        var root = model.Roots[0];
        Assert.Equal("Layer (1)", root.Children[0].DisplayName);
        model.ExpandAll();
        var point = root.Children[0].Children[0].Children[0].Children[0];
        Assert.Equal("X 10.5  Y 20  Z 1.25", point.Detail);
        var attachments = point.Children[0].Children.Select(n => n.Detail).ToList();
        Assert.Contains("mancante nello ZIP", attachments[2]);
        Assert.Contains("remoto", attachments[3]);

        // Collapse all keeps the root open; a status message (e.g. after an export) keeps the document.
        model.CollapseAll();
        Assert.True(root.IsExpanded);
        Assert.False(root.Children[0].IsExpanded);
        model.SetStatus("Pacchetto ProDoc: x.zip", false);
        Assert.Single(model.Roots);

        model.SetError("File non trovato");
        Assert.True(model.IsError);
        Assert.Empty(model.Roots);
    }

    [Fact]
    public void Plugin_RegistersProMobileAndHandsPlyAttachmentsToTheInspection()
    {
        CommandHost.Load(typeof(MobilePlugin).Assembly);
        Assert.Contains("PRO_MOBILE", CommandHost.CommandNames);
        Assert.True(CommandHost.Execute("PRO_MOBILE"));

        var host = MobilePlugin.Instance.MobileHost!;
        var content = host.Load(_rilievo.Anlz());
        host.Inspect(Point(content).Attachments[1]);
        string output = _output.ToString();
        Assert.Contains("PLY estratto: ", output);
        string ply = output.Substring(output.IndexOf("PLY estratto: ") + 14).Trim();
        Assert.StartsWith("ply", File.ReadAllText(ply));

        // A .ply that is not in the archive is reported, not skipped.
        var missing = host.Load(_rilievo.Anlz("altro.anlz", Rilievo.Json.Replace("media/scan.ply", "media/manca.ply")));
        Assert.Throws<FileNotFoundException>(() => host.Inspect(Point(missing).Attachments[1]));
    }

    /// <summary>
    /// The palette host's jobs behind the view's buttons: export with nothing open is refused, opening a second file
    /// closes the first (its extracted resources removed), export writes the bundle, close leaves nothing open.
    /// PRO_MOBILE can't make the WPF palette here: the host says so on the command line.
    /// </summary>
    [Fact]
    public void Host_OpensExportsAndClosesTheFiles()
    {
        CommandHost.Load(typeof(MobilePlugin).Assembly);
        var host = MobilePlugin.Instance.MobileHost!;
        Assert.Equal("Nessun file aperto.", Assert.Throws<InvalidOperationException>(() => host.ExportProDoc()).Message);

        var first = host.Load(_rilievo.Anlz());
        Assert.True(first.TryGetResourcePath(Point(first).Attachments[0], out string extracted, out _));
        var second = host.Load(_rilievo.Anlz("secondo.anlz"));
        Assert.Same(second, host.Content);
        Assert.False(File.Exists(extracted));

        Assert.Equal(Path.Combine(_rilievo.Folder, "secondo.prodoc.zip"), host.ExportProDoc().OutputPath);
        Assert.True(second.TryGetResourcePath(Point(second).Attachments[0], out extracted, out _));
        host.Close();
        Assert.Null(host.Content);
        Assert.False(File.Exists(extracted));

        Assert.True(CommandHost.Execute("PRO_MOBILE"));
        Assert.Contains("Palette Mobile non disponibile: ", _output.ToString());
    }
}
