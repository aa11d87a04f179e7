namespace GallaTra.Data.Tests;

/// <summary>Cartella temporanea per i file di prova, cancellata a fine test.</summary>
public sealed class TempDir : IDisposable
{
    public string Path { get; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "gallatra-" + Guid.NewGuid().ToString("N"));
    public TempDir() => Directory.CreateDirectory(Path);
    public string File(string nome, params string[] righe)
    {
        var p = System.IO.Path.Combine(Path, nome);
        if (righe.Length > 0) System.IO.File.WriteAllLines(p, righe);
        return p;
    }
    public void Dispose() { try { Directory.Delete(Path, true); } catch (IOException) { } }
}
