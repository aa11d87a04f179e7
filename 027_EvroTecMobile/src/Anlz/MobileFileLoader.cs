/*
 * Turns a user-supplied path into a MobileContent. The path is cleaned and checked to exist, then
 * dispatched by case-insensitive extension. An .anlz goes to AnlzArchive.Open, whose Document is
 * reused; an .anls goes to AnlsDocument.Load with no archive. MobileContent keeps the source path,
 * kind, document and optional archive together for later resource lookups.
 */
using EvroTec.Mobile.Anls;

namespace EvroTec.Mobile.Anlz;

/// <summary>Contenuto caricato da un file `.anls` o `.anlz`.</summary>
public sealed class MobileContent
{
    public MobileContent(string sourcePath, MobileSourceKind kind, AnlsDocument document,
        AnlzArchive? archive)
    {
        SourcePath = sourcePath;
        Kind = kind;
        Document = document;
        Archive = archive;
    }

    public string SourcePath { get; }
    public MobileSourceKind Kind { get; }
    public AnlsDocument Document { get; }

    /// <summary>Archivio indicizzato per un .anlz; `null` per un foglio .anls.</summary>
    public AnlzArchive? Archive { get; }

    /// <summary>
    /// With no archive, as for an .anls file, every attachment reports NotApplicable.
    /// </summary>
    public AnlzResourceState GetResourceState(AnlsAttachment attachment)
        => Archive?.GetResourceState(attachment) ?? AnlzResourceState.NotApplicable;
}

/// <summary>Caricamento: `.anls` diretto o dentro uno `.anlz`.</summary>
public static class MobileFileLoader
{
    /// <summary>Carica il file indicato dopo averne pulito il percorso.</summary>
    public static MobileContent Load(string rawPath)
    {
        // Cleaning first lets quoted or padded input still resolve; an empty result is a format
        // error, not a missing file.
        string path = CleanPath(rawPath);
        if (path.Length == 0)
            throw new AnlsFormatException("Nessun percorso indicato.");
        if (!File.Exists(path))
            throw new FileNotFoundException("File non trovato: " + path);

        string extension = Path.GetExtension(path);
        if (string.Equals(extension, ".anlz", StringComparison.OrdinalIgnoreCase))
        {
            AnlzArchive archive = AnlzArchive.Open(path);
            return new MobileContent(path, MobileSourceKind.Anlz, archive.Document, archive);
        }

        if (string.Equals(extension, ".anls", StringComparison.OrdinalIgnoreCase))
        {
            AnlsDocument document = AnlsDocument.Load(path);
            return new MobileContent(path, MobileSourceKind.Anls, document, null);
        }

        throw new AnlsFormatException("Estensione non supportata '" + extension + "': usare .anlz o .anls.");
    }

    /// <summary>Normalizza il percorso (strip di spazi e virgolette esterne).</summary>
    public static string CleanPath(string? rawPath)
    {
        if (string.IsNullOrWhiteSpace(rawPath))
            return "";
        string path = rawPath.Trim();
        // Only one pair of outer quotes is removed, and the inside is trimmed again: " \"a
        // b.anls\" " becomes "a b.anls", while a lone quote is left as it is.
        if (path.Length >= 2 && path[0] == '"' && path[^1] == '"')
            path = path[1..^1].Trim();
        return path;
    }
}
