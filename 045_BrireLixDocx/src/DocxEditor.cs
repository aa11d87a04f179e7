using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

namespace BrireLix.Docx;

public static class DocxEditor
{
    public static WordprocessingDocument OpenForEditing(string path)
    {
        return WordprocessingDocument.Open(path, true);
    }

    /// <summary>
    /// Duplica la riga del template che contiene <paramref name="rowMarker"/> per ogni elemento di
    /// <paramref name="items"/>, sostituendo i segnaposto, poi rimuove la riga marker.
    /// </summary>
    public static bool PopulateTemplateTable<T>(
        WordprocessingDocument document,
        string rowMarker,
        IEnumerable<T> items,
        Func<T, IReadOnlyDictionary<string, string>> placeholderValues)
    {
        var body = document.MainDocumentPart?.Document?.Body
            ?? throw new InvalidOperationException("Il documento non ha un MainDocumentPart/Body valido.");

        // Unire i run prima delle repliche, così i segnaposto della riga marker non restano spezzati nei cloni.
        MergeAdjacentRuns(body);

        var row = body.Descendants<TableRow>()
            .FirstOrDefault(row => row.Descendants<Text>().Any(t => t.Text.Contains(rowMarker, StringComparison.Ordinal)));

        if (row is null)
        {
            // False means no row contained the marker, but the runs have already been joined.
            return false;
        }

        foreach (var item in items)
        {
            // Each copy is cloned from the untouched marker row, so every item starts from the
            // original placeholders.
            var newRow = (TableRow)row.CloneNode(true);
            var values = placeholderValues(item);

            foreach (var text in newRow.Descendants<Text>())
            {
                // Replacements run in dictionary order, so a value that contains another
                // placeholder can be replaced again by a later key.
                foreach (var (placeholder, replacement) in values)
                {
                    if (text.Text.Contains(placeholder, StringComparison.Ordinal))
                    {
                        text.Text = text.Text.Replace(placeholder, replacement);
                    }
                }
            }

            // Inserting before the marker keeps the rows in item order, with the marker always
            // last.
            row.InsertBeforeSelf(newRow);
        }

        // The marker row is removed even when items is empty, leaving the table without it.
        row.Remove();
        return true;
    }

    /// <summary>
    /// Localizza la tabella <paramref name="index"/> del corpo del documento (la prima è 0),
    /// in ordine documento.
    /// </summary>
    public static Table? FindTableByIndex(WordprocessingDocument document, int index)
    {
        var body = document.MainDocumentPart?.Document?.Body;
        // Nested tables are counted as well, because the search looks at all descendants in
        // document order.
        return body?.Descendants<Table>().ElementAtOrDefault(index);
    }

    public static Table? FindTableContainingText(WordprocessingDocument document, string markerText)
    {
        var body = document.MainDocumentPart?.Document?.Body;
        return body?.Descendants<Table>()
            .FirstOrDefault(t => t.Descendants<Text>().Any(x => x.Text.Contains(markerText, StringComparison.Ordinal)));
    }

    /// <summary>
    /// Sostituisce ogni occorrenza delle chiavi nel corpo, header, footer.
    /// </summary>
    public static void ReplaceAllOccurrences(WordprocessingDocument document, IReadOnlyDictionary<string, string> replacements)
    {
        var mainPart = document.MainDocumentPart ?? throw new InvalidOperationException("Il documento non ha un MainDocumentPart valido.");

        var headerAndFooterParts = new List<OpenXmlElement> { mainPart.Document.Body };
        headerAndFooterParts.AddRange(mainPart.HeaderParts.Select(h => (OpenXmlElement)h.Header));
        headerAndFooterParts.AddRange(mainPart.FooterParts.Select(f => (OpenXmlElement)f.Footer));

        foreach (var zone in headerAndFooterParts)
        {
            MergeAdjacentRuns(zone);

            foreach (var text in zone.Descendants<Text>())
            {
                foreach (var (from, to) in replacements)
                {
                    if (text.Text.Contains(from, StringComparison.Ordinal))
                    {
                        text.Text = text.Text.Replace(from, to);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Fonde run consecutivi con le stesse proprietà. Word spezza la stessa stringa in più run quando l'utente la
    /// rilegge/ri-salva (correzioni ortografiche, ecc.), senza questa normalizzazione uno
    /// sostituzione tocca solo il primo run e ne restano altri con la cella già popolata.
    /// </summary>
    private static void MergeAdjacentRuns(OpenXmlElement root)
    {
        // Runs are removed during the loop, so the paragraphs are copied to a list first.
        foreach (var paragraph in root.Descendants<Paragraph>().ToList())
        {
            var runs = paragraph.Elements<Run>().ToList();

            for (var i = 0; i < runs.Count - 1; i++)
            {
                var first = runs[i];
                var second = runs[i + 1];

                // Runs with a text-bearing element between them (a hyperlink, a field) stay apart,
                // so the paragraph keeps its text order; markers such as proofErr do not count.
                if (!IsPlainTextRun(first) || !IsPlainTextRun(second)
                    || first.ElementsAfter().TakeWhile(e => !ReferenceEquals(e, second)).Any(e => e.InnerText.Length > 0))
                {
                    continue;
                }

                // Properties are compared as serialized XML, so two runs without properties count
                // as equal and may be joined.
                var firstProps = first.RunProperties?.OuterXml ?? string.Empty;
                var secondProps = second.RunProperties?.OuterXml ?? string.Empty;

                if (firstProps != secondProps)
                {
                    continue;
                }

                var firstText = first.GetFirstChild<Text>()!;
                var secondText = second.GetFirstChild<Text>()!;

                firstText.Text += secondText.Text;
                // Preserve keeps leading and trailing spaces of the joined pieces, which Word
                // would otherwise trim.
                firstText.Space = SpaceProcessingModeValues.Preserve;
                second.Remove();
                runs.RemoveAt(i + 1);
                // Stepping back makes the merged run get compared with its new neighbour, so three
                // matching runs A, B, C end up as one run.
                i--;
            }
        }
    }

    private static bool IsPlainTextRun(Run run)
    {
        // Accetta run senza struttura aggiuntiva (no bookmark, tab, break) — esattamente un
        // elemento <w:t>, con RunProperties opzionali.
        var textCount = run.Elements<Text>().Count();
        // Only a run with exactly one Text and nothing else but RunProperties can be merged, so
        // tabs, breaks and multi-text runs stay as they are.
        return textCount == 1 && run.ChildElements.Count(e => e is not RunProperties and not Text) == 0;
    }
}
