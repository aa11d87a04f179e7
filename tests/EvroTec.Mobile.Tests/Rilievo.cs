using System.IO.Compression;
using System.Text;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EvroTec.Mobile.Tests;

/// <summary>A survey as the mobile app writes it: an .anls sheet, alone or zipped with its media as .anlz.</summary>
internal sealed class Rilievo : IDisposable
{
    public string Folder { get; } = Path.Combine(Path.GetTempPath(), "EvroTecMobileTests", Guid.NewGuid().ToString("N"));

    public Rilievo() => Directory.CreateDirectory(Folder);

    public const string Json = """
    {
      "Version": "2.1",
      "Project": {
        "EntityName": "project", "Name": "Sopralluogo Via Roma", "Identifier": "PRJ-1", "ProjectType": 0,
        "Entities": [
          { "EntityName": "layer", "Name": "Rilievo", "Entities": [
            { "EntityName": "point", "Name": "P1", "X": 10.5, "Y": 20, "Z": 1.25,
              "Attachments": [
                { "FileName": "foto1.jpg", "HyperLink": "media/foto1.jpg", "MediaType": "IMAGE", "Size": 4,
                  "EntryDate": "2024-05-01T10:00:00Z", "Identifier": "F1",
                  "Attachments": [ { "FileName": "nota.txt", "HyperLink": "media/nota.txt", "MediaType": "TEXT" } ] },
                { "FileName": "scan.ply", "HyperLink": "media/scan.ply", "MediaType": "FILE" },
                { "FileName": "perso.jpg", "HyperLink": "media/perso.jpg", "MediaType": "IMAGE" },
                { "FileName": "scheda.pdf", "HyperLink": "https://files.example/scheda.pdf", "FileState": "REMOTE" }
              ] } ] } ] } }
    """;

    /// <summary>An .anlz holding the sheet and all media but perso.jpg.</summary>
    public string Anlz(string name = "rilievo.anlz", string json = Json)
    {
        string path = Path.Combine(Folder, name);
        using var zip = ZipFile.Open(path, ZipArchiveMode.Create);
        Add(zip, "rilievo.anls", json);
        Add(zip, "media/foto1.jpg", "JPEG");
        Add(zip, "media/nota.txt", "Crepa sul muro nord.");
        Add(zip, "media/scan.ply", "ply\nformat ascii 1.0\nend_header\n");
        return path;
    }

    public string Anls(string name = "rilievo.anls", string json = Json)
    {
        string path = Path.Combine(Folder, name);
        File.WriteAllText(path, json);
        return path;
    }

    private static void Add(ZipArchive zip, string name, string text)
    {
        using var w = new StreamWriter(zip.CreateEntry(name).Open(), new UTF8Encoding(false));
        w.Write(text);
    }

    public void Dispose()
    {
        try { Directory.Delete(Folder, true); } catch (IOException) { }
    }
}
