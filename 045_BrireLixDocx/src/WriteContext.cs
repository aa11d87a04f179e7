/*
 * Holds the per-document write state: the main document part, a fixed mapping from list ids to
 * numbering ids, and counters that hand out bookmark and picture ids starting at 1.
 */
using BrireLix.Core.Model;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;

namespace BrireLix.Docx;

/// <summary>Stato condiviso tra la scrittura dei paragrafi (ID bookmark/immagini univoci).</summary>
internal sealed class WriteContext
{
    private static readonly Dictionary<string, int> ListNumIds = new() { ["bullet"] = 1, ["number"] = 2 };
    private readonly Dictionary<string, int> _bookmarkIds = new(StringComparer.Ordinal);
    private int _bookmarkCounter;
    private int _pictureCounter;

    public WriteContext(MainDocumentPart mainPart)
    {
        MainPart = mainPart;
    }

    public MainDocumentPart MainPart { get; }

    public int NumIdFor(string listId)
    {
        // An unknown list id falls back to 1, the same numbering as bullet.
        return ListNumIds.TryGetValue(listId, out int n) ? n : 1;
    }

    /// <summary>
    /// Repeated names return the id first given to them, so a bookmark name always maps to one id.
    /// </summary>
    public int GetOrCreateBookmarkId(string name)
    {
        if (!_bookmarkIds.TryGetValue(name, out int id))
        {
            id = ++_bookmarkCounter;
            _bookmarkIds[name] = id;
        }
        return id;
    }

    public int NextPictureId()
    {
        return ++_pictureCounter;
    }
}
