/*
 * Walks the ANLS project tree depth first and turns every image attachment into a
 * SurveyObservation tied to its owner's kind, name and slash-separated path. It then labels the
 * observations OBS-001 onward by capture date. Non-image attachments are searched recursively for
 * nested photos. Each photo's audio children become memos whose text children are read as
 * transcripts, its text children are read into texts, and anything else is kept as other material.
 * One Context per call accumulates the observations and warnings.
 */
using System.Globalization;
using System.IO;
using System.Text;
using EvroTec.Mobile.Anlz;
using EvroTec.Mobile.Anls;

namespace EvroTec.Mobile.Survey;

// Estrazione del survey a partire dal modello ANLS, partendo dalle FOTO come chiave (M2).
// Un appunto vocale o un testo allegato a un disegno/layer/polilinea non rientrano in questa pipeline:
// sono documentazione di progetto, non rilievo in campo. Una foto su un vertice di polilinea si lega al vertice.
public static class SurveyExtractor
{
    public static SurveyDocument Extract(MobileContent content, SurveyOptions? options = null)
    {
        // Missing options fall back to a default SurveyOptions, which supplies MaxTextBytes for
        // text reads.
        var context = new Context(content, options ?? new SurveyOptions());
        context.VisitContainer(content.Document.Project, "progetto", "");

        // Etichette in ordine cronologico (OBS-001 per primo), con CapturedAt se presente.
        var ordered = context.Found
            .Select((obs, index) => (obs, index))
            .OrderBy(x => x.obs.CapturedAt ?? DateTimeOffset.MaxValue)
            .ThenBy(x => x.index)
            .Select(x => x.obs)
            .ToList();
        // OrderBy is stable and undated items sort as MaxValue, so dated photos come first, then
        // undated ones in visit order. For example, dates [none, 10:00, 09:00] label the second
        // OBS-002 and the first OBS-003. D3 pads to three digits and grows beyond them, as in
        // OBS-1000.
        for (var i = 0; i < ordered.Count; i++)
        {
            ordered[i].Label = "OBS-" + (i + 1).ToString("D3", CultureInfo.InvariantCulture);
        }

        // Warnings from the parsed document come first, followed by those raised during this walk.
        var warnings = new List<string>(content.Document.Warnings);
        warnings.AddRange(context.Warnings);
        return new SurveyDocument(content, ordered, warnings);
    }

    /// <summary>
    /// Each check matches either the MediaType word or the MIME prefix, case-insensitively. Callers
    /// test image first, then audio, then text, which decides where an attachment that matches
    /// several ends up.
    /// </summary>
    internal static bool IsImage(AnlsAttachment a) => Is(a.MediaType, "IMAGE") || a.MimeType.StartsWith("image/", StringComparison.OrdinalIgnoreCase);
    internal static bool IsAudio(AnlsAttachment a) => Is(a.MediaType, "AUDIO") || a.MimeType.StartsWith("audio/", StringComparison.OrdinalIgnoreCase);
    internal static bool IsText(AnlsAttachment a) => Is(a.MediaType, "TEXT") || a.MimeType.StartsWith("text/", StringComparison.OrdinalIgnoreCase);
    private static bool Is(string value, string expected) => string.Equals(value, expected, StringComparison.OrdinalIgnoreCase);

    private sealed class Context(MobileContent content, SurveyOptions options)
    {
        private readonly MobileContent _content = content;
        private readonly SurveyOptions _options = options;
        public List<SurveyObservation> Found { get; } = new();
        public List<string> Warnings { get; } = new();

        /// <summary>
        /// The order of visits is: own attachments, layers, points, polylines with their vertices,
        /// then child projects. This order is the tie-break for labelling undated photos.
        /// </summary>
        public void VisitContainer(AnlsContainer container, string kind, string parentPath)
        {
            var display = Display(container.Name);
            // The path joins display names, for example "Site / Layer 1 / P5". Blank names show as
            // "(senza nome)".
            var path = parentPath.Length == 0 ? display : parentPath + " / " + display;
            ScanAttachments(container.Attachments, kind, display, path);

            foreach (var layer in container.Layers)
            {
                VisitContainer(layer, "layer", path);
            }

            foreach (var point in container.Points)
            {
                ScanAttachments(point.Attachments, "punto", Display(point.Name), path + " / " + Display(point.Name));
            }

            foreach (var polyline in container.Polylines)
            {
                var polyPath = path + " / " + Display(polyline.Name);
                ScanAttachments(polyline.Attachments, "polilinea", Display(polyline.Name), polyPath);
                for (var j = 0; j < polyline.Vertices.Count; j++)
                {
                    var vertex = polyline.Vertices[j];
                    // An unnamed vertex gets a 1-based position name, so the first unnamed vertex
                    // is "Vertice 1".
                    var vertexName = string.IsNullOrWhiteSpace(vertex.Name) ? "Vertice " + (j + 1).ToString(CultureInfo.InvariantCulture) : vertex.Name;
                    ScanAttachments(vertex.Attachments, "vertice", vertexName, polyPath + " / " + vertexName);
                }
            }

            foreach (var child in container.ChildProjects)
            {
                VisitContainer(child, "progetto", path);
            }
        }

        // Scansione delle sole foto, e ricorsione nell'allegato avvolgente: è allegato della FOTO l'appunto
        // vocale nativo, non di un qualsiasi altro elemento.
        private void ScanAttachments(IReadOnlyList<AnlsAttachment> list, string ownerKind, string ownerName, string ownerPath)
        {
            foreach (var attachment in list)
            {
                // A photo nested under a non-image attachment is credited to the outer owner.
                // Attachments under a photo are not scanned here, as BuildObservation classifies
                // them.
                if (SurveyExtractor.IsImage(attachment))
                {
                    Found.Add(BuildObservation(attachment, ownerKind, ownerName, ownerPath));
                }
                else
                {
                    ScanAttachments(attachment.Attachments, ownerKind, ownerName, ownerPath);
                }
            }
        }

        private SurveyObservation BuildObservation(AnlsAttachment photo, string ownerKind, string ownerName, string ownerPath)
        {
            var photoState = _content.GetResourceState(photo);
            string? photoEntry = null;
            // The entry name is looked up only for in-archive photos. A failed lookup leaves
            // photoEntry null, and the exporter then skips the photo.
            if (photoState == AnlzResourceState.InArchive)
            {
                AnlzArchive.TryGetEntryName(photo.HyperLink, out photoEntry);
            }

            var observation = new SurveyObservation(photo, ownerKind, ownerName, ownerPath, photoState, photoEntry)
            {
                CapturedAt = ParseDate(photo.EntryDate),
            };
            // Each photo outside the archive still becomes an observation, but it adds one warning
            // naming its file, identifier and state.
            if (photoState != AnlzResourceState.InArchive)
            {
                Warnings.Add($"Foto '{photo.FileName}' ({photo.Identifier}): risorsa non disponibile nello ZIP ({photoState}).");
            }

            foreach (var attachment in photo.Attachments)
            {
                if (SurveyExtractor.IsAudio(attachment))
                {
                    // Only the memo's direct children are examined. Anything nested deeper under
                    // them is not visited.
                    var memo = new SurveyMemo(attachment, _content.GetResourceState(attachment));
                    // Primo livello: le trascrizioni dell'appunto vocale; gli altri allegati vanno in "Altro materiale".
                    foreach (var memoChild in attachment.Attachments)
                    {
                        if (SurveyExtractor.IsText(memoChild))
                        {
                            memo.Transcripts.Add(ReadText(memoChild, SurveyTextRelation.ChildOfMemo));
                        }
                        else
                        {
                            observation.OtherAttachments.Add(memoChild);
                        }
                    }
                    observation.Memos.Add(memo);
                }
                else if (SurveyExtractor.IsText(attachment))
                {
                    observation.Texts.Add(ReadText(attachment, SurveyTextRelation.Attached));
                }
                else
                {
                    observation.OtherAttachments.Add(attachment);
                }
            }

            return observation;
        }

        private SurveyText ReadText(AnlsAttachment att, SurveyTextRelation relation)
        {
            var text = new SurveyText(att, relation);
            var state = _content.GetResourceState(att);
            // A null archive is checked too, so text from a source without resources is recorded
            // as a problem rather than read.
            if (state != AnlzResourceState.InArchive || _content.Archive is null)
            {
                // Stati distinti: "non applicabile" da .anls (modello senza risorse) non è un dato mancante dello ZIP.
                text.Problem = state switch
                {
                    AnlzResourceState.NotApplicable => "sorgente senza risorse (.anls) o collegamento assente",
                    AnlzResourceState.MissingFromArchive => "file assente dallo ZIP",
                    AnlzResourceState.Remote => "collegamento remoto, non incluso",
                    _ => "collegamento non risolvibile",
                };
                Warnings.Add($"Testo '{att.FileName}': {text.Problem}.");
                return text;
            }

            try
            {
                AnlzArchive.TryGetEntryName(att.HyperLink, out var entryName);
                using var stream = _content.Archive!.OpenEntry(entryName!);
                // Lettura limitata al massimo: oltre soglia il contenuto resta parziale
                // e lo stato "troncato" è visibile nel rapporto.
                var buffer = new MemoryStream();
                var temp = new byte[8192];
                int read;
                while ((read = stream.Read(temp, 0, temp.Length)) > 0)
                {
                    // The read stops at MaxTextBytes. For example, with a limit of 10000, the
                    // second 8192-byte read writes only 1808 bytes and sets Truncated. A file
                    // exactly at the limit is not marked truncated.
                    if (buffer.Length + read > _options.MaxTextBytes)
                    {
                        buffer.Write(temp, 0, (int)(_options.MaxTextBytes - buffer.Length));
                        text.Truncated = true;
                        break;
                    }
                    buffer.Write(temp, 0, read);
                }

                var raw = buffer.ToArray();
                // A leading UTF-8 byte order mark is skipped. Because the decoder does not throw,
                // invalid bytes, including a multi-byte character cut by truncation, decode to
                // replacement characters.
                var offset = raw.Length >= 3 && raw[0] == 0xEF && raw[1] == 0xBB && raw[2] == 0xBF ? 3 : 0;
                text.Content = new UTF8Encoding(false, false).GetString(raw, offset, raw.Length - offset);
                if (text.Truncated)
                {
                    Warnings.Add($"Testo '{att.FileName}' troncato a {_options.MaxTextBytes} byte.");
                }
            }
            catch (Exception exception)
            {
                // Any read failure is recorded on the text and as a warning. The partially built
                // text is still returned, so one bad file does not stop extraction.
                text.Problem = "lettura non riuscita: " + exception.Message;
                Warnings.Add("Testo '" + att.FileName + "': " + text.Problem);
            }

            return text;
        }

        private static DateTimeOffset? ParseDate(string? s)
        {
            // Dates without an offset are taken as UTC. A null or unparsable value returns null,
            // which places that photo after all dated ones.
            return DateTimeOffset.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var dt) ? dt : null;
        }

        private static string Display(string? name) => string.IsNullOrWhiteSpace(name) ? "(senza nome)" : name!;
    }
}
