using System.IO.Compression;
using EvroTec.Mobile.Anls;

namespace EvroTec.Mobile.Anlz;

/// <summary>
/// Archivio `.anlz`: uno ZIP con il foglio `.anls` e le risorse (foto, memo, testi) che i suoi
/// allegati collegano con percorsi relativi.
/// </summary>
public sealed class AnlzArchive
{
    private readonly string _path;
    private readonly HashSet<string> _names;

    private AnlzArchive(string path, AnlsDocument document, IReadOnlyList<AnlzEntryInfo> entries)
    {
        _path = path;
        Document = document;
        Entries = entries;
        _names = new HashSet<string>(entries.Select(e => e.Name), StringComparer.Ordinal);
    }

    /// <summary>Il foglio `.anls` contenuto nell'archivio.</summary>
    public AnlsDocument Document { get; }

    /// <summary>Le voci (file) dell'archivio, con i nomi separati da '/'.</summary>
    public IReadOnlyList<AnlzEntryInfo> Entries { get; }

    /// <summary>Apre l'archivio e decodifica il suo foglio `.anls` (il primo, il meno annidato).</summary>
    public static AnlzArchive Open(string path)
    {
        List<AnlzEntryInfo> entries;
        AnlsDocument document;
        try
        {
            using ZipArchive zip = ZipFile.OpenRead(path);
            entries = zip.Entries.Where(e => e.Name.Length > 0)
                .Select(e => new AnlzEntryInfo(e.FullName, e.Length)).ToList();
            ZipArchiveEntry? sheet = zip.Entries
                .Where(e => e.FullName.EndsWith(".anls", StringComparison.OrdinalIgnoreCase))
                .OrderBy(e => e.FullName.Count(c => c == '/'))
                .FirstOrDefault();
            if (sheet == null)
                throw new AnlsFormatException("L'archivio .anlz non contiene un foglio .anls.");
            using Stream input = sheet.Open();
            using MemoryStream buffer = new();
            input.CopyTo(buffer);
            document = AnlsDocument.Parse(buffer.ToArray());
        }
        catch (InvalidDataException e)
        {
            throw new AnlsFormatException("Il file .anlz non è uno ZIP valido: " + e.Message, e);
        }

        return new AnlzArchive(path, document, entries);
    }

    /// <summary>Apre in lettura la voce indicata (nome esatto, come in <see cref="Entries"/>).</summary>
    public Stream OpenEntry(string name)
    {
        using ZipArchive zip = ZipFile.OpenRead(_path);
        ZipArchiveEntry entry = zip.GetEntry(name) ?? throw new FileNotFoundException("Voce assente dall'archivio: " + name);
        MemoryStream copy = new();
        using (Stream input = entry.Open())
            input.CopyTo(copy);
        copy.Position = 0;
        return copy;
    }

    /// <summary>Dove si trova la risorsa collegata dall'allegato.</summary>
    public AnlzResourceState GetResourceState(AnlsAttachment attachment)
    {
        AnlzResourceState state = TryGetEntryName(attachment.HyperLink, out string? name);
        if (state == AnlzResourceState.InArchive && !_names.Contains(name!))
            return AnlzResourceState.MissingFromArchive;
        return state;
    }

    /// <summary>
    /// Traduce il collegamento di un allegato nel nome della voce: vuoto = NotApplicable, URL =
    /// Remote, assoluto o con '..' = Unresolvable, altrimenti InArchive con il nome relativo.
    /// </summary>
    public static AnlzResourceState TryGetEntryName(string? hyperLink, out string? entryName)
    {
        entryName = null;
        if (string.IsNullOrWhiteSpace(hyperLink))
            return AnlzResourceState.NotApplicable;

        string link = hyperLink!.Trim();
        if (Uri.TryCreate(link, UriKind.Absolute, out Uri? uri) && uri.Scheme != Uri.UriSchemeFile && uri.Scheme.Length > 1)
            return AnlzResourceState.Remote;

        string name = link.Replace('\\', '/');
        while (name.StartsWith("./", StringComparison.Ordinal))
            name = name.Substring(2);
        if (name.Length == 0 || name.StartsWith("/", StringComparison.Ordinal) || name.Contains(':')
            || name.Split('/').Any(s => s == ".."))
            return AnlzResourceState.Unresolvable;

        entryName = name;
        return AnlzResourceState.InArchive;
    }
}
