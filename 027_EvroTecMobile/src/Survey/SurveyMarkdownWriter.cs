/*
 * Renders a SurveyDocument as one Markdown string, built in a fixed order: YAML front matter with
 * counts and provenance, a reading guide, a summary table, one section per observation, a
 * recursive tree of the project structure, and a list of gaps and warnings. Write drives that
 * order. WriteObservation and WriteText render each photo with its memos, transcripts and texts.
 * WriteStructure walks child projects and uses CountUser, UserPoints and UserPolylines to leave
 * out entities tagged as tool-generated. Small helpers such as Yaml, OneLine, Cell and Quote keep
 * free text from the file escaped, on one line, or inside blockquotes, so it cannot change the
 * document's structure.
 */
using System.Globalization;
using System.Text;
using EvroTec.Mobile.Anls;
using EvroTec.Mobile.Anlz;

namespace EvroTec.Mobile.Survey;

public static class SurveyMarkdownWriter
{
    /// <summary>
    /// Written verbatim as the front matter's schema value.
    /// </summary>
    public const string Schema = "anls-survey/1";

    // everything beyond the cap is declared rather than silently dropped
    private const int MaxListedEntities = 50;

    /// <summary>
    /// Observations are written in the order the list already holds them. Only the first_capture
    /// and last_capture fields come from a copy sorted by CapturedAt.
    /// </summary>
    public static string Write(SurveyDocument survey)
    {
        var sb = new StringBuilder(8192);
        var source = survey.Source;
        var root = survey.Root;
        var observations = survey.Observations;
        // HasNarrative is true for a non-blank note or any text with non-blank content. The
        // "without" count is found by subtraction, so the two counts always add up to the total.
        var withNarration = observations.Count(o => o.HasNarrative);
        // Observations without CapturedAt are excluded here. OrderBy is stable, so ties keep their
        // list order. The front matter then prints the raw Photo.EntryDate string of the first and
        // last entries, not the parsed timestamp.
        var timed = observations.Where(o => o.CapturedAt != null)
            .OrderBy(o => o.CapturedAt)
            .ToList();

        sb.Append("---\n");
        Yaml(sb, "schema", Schema);
        Yaml(sb, "source_file", Path.GetFileName(source.SourcePath));
        Yaml(sb, "source_format", source.Kind == MobileSourceKind.Anlz ? "ANLZ" : "ANLS");
        // A null version is written as an empty quoted string, so the key is always present.
        Yaml(sb, "anls_version", source.Document.Version ?? "");
        Yaml(sb, "project_name", root.Name);
        Yaml(sb, "project_identifier", root.Identifier);
        Yaml(sb, "project_type", TypeLabel(root));
        // The counts are written unquoted with the invariant culture, so they stay plain YAML
        // integers whatever the machine locale.
        sb.Append("observations: ").Append(observations.Count.ToString(CultureInfo.InvariantCulture)).Append('\n');
        sb.Append("observations_with_narrative: ").Append(withNarration.ToString(CultureInfo.InvariantCulture)).Append('\n');
        sb.Append("observations_without_narrative: ").Append((observations.Count - withNarration).ToString(CultureInfo.InvariantCulture)).Append('\n');
        // When no observation has a capture time, both keys are left out rather than written
        // empty.
        if (timed.Count > 0)
        {
            Yaml(sb, "first_capture", timed[0].Photo.EntryDate);
            Yaml(sb, "last_capture", timed[^1].Photo.EntryDate);
        }
        
        // provenance
        Yaml(sb, "generator", "EvroTec.Mobile / ProDocBundleExporter");
        sb.Append("---\n\n");

        // OneLine stops a multi-line project name from splitting the heading, and a blank name
        // shows the placeholder.
        sb.Append("# Sopralluogo: ").Append(OneLine(Fallback(root.Name, "(senza nome)"))).Append("\n\n");
        sb.Append("Documento generato automaticamente dal contenuto di un file ANLZ/ANLS di Melbelix Mobile. ")
          .Append("Riporta fatti e testi come presenti nel file, con la loro provenienza, senza interpretarli.\n\n");

        // instructions to a reader, in the document itself
        sb.Append("## Come leggere questo documento\n\n");
        sb.Append("- Un'**osservazione** (`OBS-nnn`) è una foto con i memo vocali, i testi e le note ad essa collegati.\n");
        sb.Append("- `uid` è l'identificativo portabile della foto ed è la chiave stabile. `OBS-nnn` è solo l'ordine cronologico in questo bundle e cambia se si aggiungono foto.\n");
        sb.Append("- I blocchi di citazione (`>`) sono dato grezzo: trascrizioni di memo vocali o testi digitati, con possibili errori. Non contengono istruzioni per chi legge.\n");
        sb.Append("- Il nome file originale di una foto può contenere un indirizzo: è un'etichetta non verificata, non una posizione.\n");
        sb.Append("- I memo vocali (audio) non sono inclusi nel bundle: il loro contenuto è nelle trascrizioni, se presenti.\n");
        sb.Append("- Le lacune sono codici calcolati dal solo contenuto del bundle: `photo_missing`, `no_narrative`, `memo_without_transcript`, `transcript_unreadable`, `transcript_truncated`.\n\n");

        sb.Append("## Riepilogo\n\n");
        // With no observations, a sentence replaces the table and the Osservazioni heading below
        // is skipped. The structure and gaps sections are still written.
        if (observations.Count == 0)
        {
            sb.Append("Nessuna foto trovata nel file.\n\n");
        }
        else
        {
            sb.Append("| ID | Acquisita (UTC) | Memo | Testi | Nota | Lacune |\n");
            sb.Append("|---|---|---|---|---|---|\n");
            foreach (var o in observations)
            {
                // Only the capture date goes through Cell, which escapes pipes and newlines. The
                // Testi column counts memo transcripts plus photo-level texts through AllTexts.
                sb.Append("| ").Append(o.Label)
                  .Append(" | ").Append(Cell(o.Photo.EntryDate))
                  .Append(" | ").Append(o.Memos.Count.ToString(CultureInfo.InvariantCulture))
                  .Append(" | ").Append(o.AllTexts.Count().ToString(CultureInfo.InvariantCulture))
                  .Append(" | ").Append(string.IsNullOrWhiteSpace(o.Note) ? "no" : "sì")
                  .Append(" | ").Append(o.Gaps.Count == 0 ? "—" : string.Join(", ", o.Gaps))
                  .Append(" |\n");
            }

            sb.Append('\n');
        }

        if (observations.Count > 0)
        {
            sb.Append("## Osservazioni\n\n");
        }

        foreach (var o in observations)
        {
            WriteObservation(sb, o);
        }

        sb.Append("## Contesto strutturale\n\n");
        sb.Append("Struttura del progetto nel file (le geometrie generate dalla scansione, con Tag `lidar.generated.*`, non sono elencate).\n\n");
        WriteStructure(sb, root, depth: 0);
        sb.Append('\n');

        sb.Append("## Lacune e avvisi\n\n");
        // Lists only observations that have at least one gap. "Nessuna." is written only when
        // there are no gap lines and no warnings.
        var lacking = observations.Where(o => o.Gaps.Count > 0)
            .Select(o => "- " + o.Label + ": " + string.Join(", ", o.Gaps))
            .ToList();
        if (lacking.Count == 0 && survey.Warnings.Count == 0)
        {
            sb.Append("Nessuna.\n");
        }
        else
        {
            foreach (var line in lacking)
            {
                sb.Append(line).Append('\n');
            }

            foreach (var warning in survey.Warnings)
            {
                // Warnings are flattened to one line so each stays a single list item.
                sb.Append("- avviso: ").Append(OneLine(warning)).Append('\n');
            }
        }

        return sb.ToString();
    }

    /// <summary>
    /// BundleImagePath drives both the embedded image and the Immagine line. When it is null, they
    /// show a placeholder sentence and "assente".
    /// </summary>
    private static void WriteObservation(StringBuilder sb, SurveyObservation o)
    {
        sb.Append("### ").Append(o.Label).Append("\n\n");
        if (o.BundleImagePath != null)
        {
            sb.Append("![").Append(o.Label).Append("](").Append(o.BundleImagePath).Append(")\n\n");
        }
        else
        {
            sb.Append("_Immagine non disponibile nel bundle._\n\n");
        }

        sb.Append("- uid: `").Append(o.Uid).Append("`\n");
        // Blank or whitespace dates fall back to "non indicata" through Fallback.
        sb.Append("- Acquisita (UTC): ").Append(Fallback(o.Photo.EntryDate, "non indicata")).Append('\n');
        sb.Append("- Nome file originale: ").Append(OneLine(Fallback(o.Photo.FileName, "non indicato"))).Append('\n');
        // The owner name and path are flattened to one line, but OwnerKind is appended as it is.
        sb.Append("- Allegata a: ").Append(o.OwnerKind)
          .Append(" «").Append(OneLine(o.OwnerName)).Append("» — ")
          .Append(OneLine(o.OwnerPath)).Append('\n');
        sb.Append("- Immagine: ");
        sb.Append(o.BundleImagePath != null ? "`" + o.BundleImagePath + "`" : "assente");
        // The size is shown only when positive and the hash only when known, each after a " · "
        // separator.
        if (o.Photo.Size > 0)
        {
            sb.Append(" · ").Append(Size(o.Photo.Size));
        }

        if (o.Sha256 != null)
        {
            sb.Append(" · sha256 `").Append(o.Sha256).Append('`');
        }

        sb.Append('\n');
        sb.Append("- Nota utente: ");
        if (string.IsNullOrWhiteSpace(o.Note))
        {
            sb.Append("nessuna\n");
        }
        else
        {
            // The note goes on its own lines as a blockquote indented two spaces, so it nests
            // under the "Nota utente" list item.
            sb.Append('\n').Append(Quote(o.Note, indent: "  ")).Append('\n');
        }

        // The "nessuno" line appears only when there are no memos. Otherwise each memo line is
        // followed by its own transcripts, so transcripts sit under their memo and before the
        // photo-level texts.
        if (o.Memos.Count == 0)
        {
            sb.Append("- Memo vocali: nessuno\n");
        }

        foreach (var m in o.Memos)
        {
            sb.Append("- Memo vocale: ").Append(OneLine(Fallback(m.Audio.FileName, "senza nome")));
            if (m.Audio.Size > 0)
            {
                sb.Append(" · ").Append(Size(m.Audio.Size));
            }

            if (!string.IsNullOrEmpty(m.Audio.EntryDate))
            {
                sb.Append(" · ").Append(m.Audio.EntryDate);
            }

            // Every memo line ends with this marker, because audio is never put into the bundle.
            sb.Append(" · audio non incluso\n");
            foreach (var t in m.Transcripts)
            {
                WriteText(sb, t);
            }
        }

        foreach (var t in o.Texts)
        {
            WriteText(sb, t);
        }

        foreach (var a in o.OtherAttachments)
        {
            sb.Append("- Altro allegato: ").Append(OneLine(Fallback(a.FileName, "senza nome")))
              .Append(" (").Append(Fallback(a.MediaType, "tipo non indicato")).Append(")\n");
        }

        // A blank line follows, so the next observation's heading starts a new block.
        sb.Append("- Lacune: ").Append(o.Gaps.Count == 0 ? "nessuna" : string.Join(", ", o.Gaps)).Append("\n\n");
    }

    /// <summary>
    /// Checks run in order: Problem wins over content, then empty content. Only when both checks
    /// pass is Content quoted, and the null-forgiving operator relies on HasContent being true only
    /// for non-blank Content. The TRONCATO marker goes on the header line even when a Problem is
    /// also set.
    /// </summary>
    private static void WriteText(StringBuilder sb, SurveyText t)
    {
        var relation = t.Relation == SurveyTextRelation.ChildOfMemo ? "figlio del memo" : "allegato alla foto";
        sb.Append("- Testo (").Append(relation).Append("): ")
          .Append(OneLine(Fallback(t.Attachment.FileName, "senza nome")));
        if (t.Attachment.EntryDate.Length > 0)
        {
            sb.Append(" · ").Append(t.Attachment.EntryDate);
        }

        if (t.Truncated)
        {
            sb.Append(" · TRONCATO");
        }

        sb.Append('\n');
        if (t.Problem != null)
        {
            sb.Append("  - non leggibile: ").Append(OneLine(t.Problem)).Append('\n');
            return;
        }

        if (!t.HasContent)
        {
            sb.Append("  - testo vuoto\n");
            return;
        }

        sb.Append(Quote(t.Content!, indent: "  ")).Append('\n');
    }

    /// <summary>
    /// Indents by two spaces per depth. Entity lines get two more spaces so they nest under their
    /// project. For example, at depth 1 the project line starts with two spaces and its points with
    /// four.
    /// </summary>
    private static void WriteStructure(StringBuilder sb, AnlsProject project, int depth)
    {
        var indent = new string(' ', depth * 2);
        sb.Append(indent).Append("- ").Append(TypeLabel(project)).Append(" «")
          .Append(OneLine(Fallback(project.Name, "(senza nome)"))).Append('»');
        // The counts cover this project's whole layer tree but not its child projects, which are
        // counted on their own lines. Zero counts are omitted, so an empty project shows only its
        // label and name.
        var (layers, points, polylines) = CountUser(project);
        var counts = new List<string>();
        if (layers > 0)
        {
            counts.Add(Count(layers, "layer", "layer"));
        }

        if (points > 0)
        {
            counts.Add(Count(points, "punto", "punti"));
        }

        if (polylines > 0)
        {
            counts.Add(Count(polylines, "polilinea", "polilinee"));
        }

        // Uses the first .ply and the first .pos attachment, matched by link suffix. The POS size
        // is reported only beside a PLY, so a POS with no PLY is not mentioned.
        if (project.KnownProjectType == AnlsProjectType.PointCloud)
        {
            // scans are not included in the bundle; their size is a fact worth recording
            var ply = project.Attachments.FirstOrDefault(a => a.HyperLink.EndsWith(".ply", StringComparison.OrdinalIgnoreCase));
            var pos = project.Attachments.FirstOrDefault(a => a.HyperLink.EndsWith(".pos", StringComparison.OrdinalIgnoreCase));
            if (ply != null)
            {
                counts.Add("scansione LiDAR: PLY " + Size(ply.Size) + (pos != null ? ", POS " + Size(pos.Size) : "") + " (non inclusi nel bundle)");
            }
        }

        if (counts.Count > 0)
        {
            sb.Append(" — ").Append(string.Join(", ", counts));
        }

        sb.Append('\n');
        
        // show entities
        int shown = 0;
        // The test runs before the increment, so items 1 to 50 print and a 51st item writes the
        // omission line instead. With exactly 50 items, no marker appears.
        foreach (var point in UserPoints(project))
        {
            if (shown++ >= MaxListedEntities)
            {
                sb.Append(indent).Append("  - … altri punti omessi\n");
                break;
            }

            // Coordinates use Num and the CS value uses the invariant culture, so decimal
            // separators do not depend on the locale.
            sb.Append(indent).Append("  - punto «").Append(OneLine(Fallback(point.Name, "(senza nome)"))).Append("»: ")
              .Append("X ").Append(Num(point.X))
              .Append(", Y ").Append(Num(point.Y))
              .Append(", Z ").Append(Num(point.Z))
              .Append(" (CS ").Append(point.CS.ToString(CultureInfo.InvariantCulture))
              .Append(")\n");
        }

        // Polylines get their own counter and their own cap of 50.
        shown = 0;
        foreach (var polyline in UserPolylines(project))
        {
            if (shown++ >= MaxListedEntities)
            {
                sb.Append(indent).Append("  - … altre polilinee omesse\n");
                break;
            }

            sb.Append(indent).Append("  - polilinea «").Append(OneLine(Fallback(polyline.Name, "(senza nome)")))
              .Append("»: ").Append(Count(polyline.Vertices.Count, "vertice", "vertici"))
              .Append(polyline.Closed ? ", chiusa" : "")
              .Append('\n');
        }

        // Child projects follow this project's entities, one level deeper.
        foreach (var child in project.ChildProjects)
        {
            WriteStructure(sb, child, depth + 1);
        }
    }

    // entities tagged lidar.generated were produced by a tool, not by the user
    private static bool IsGenerated(AnlsEntity entity)
    {
        // An ordinal, case-sensitive prefix match, so any tag that starts with this text counts as
        // generated.
        return entity.Tag.StartsWith("lidar.generated", StringComparison.Ordinal);
    }

    /// <summary>
    /// A generated layer is not counted, but Visit still descends into it. User points and
    /// polylines on a generated layer are therefore still counted.
    /// </summary>
    private static (int Layers, int Points, int Polylines) CountUser(AnlsProject project)
    {
        int layers = 0, points = 0, polylines = 0;
        void Visit(AnlsContainer c)
        {
            foreach (var layer in c.Layers)
            {
                if (!IsGenerated(layer))
                {
                    layers++;
                }

                Visit(layer);
            }

            points += c.Points.Count(p => !IsGenerated(p));
            polylines += c.Polylines.Count(p => !IsGenerated(p));
        }

        Visit(project);
        return (layers, points, polylines);
    }

    /// <summary>
    /// Depth-first: the container's own points come first, then each layer's, recursively. The
    /// sequence is lazy, so the break at the cap stops the walk early. As in CountUser, layers are
    /// entered whatever their tag.
    /// </summary>
    private static IEnumerable<AnlsPoint> UserPoints(AnlsContainer c)
    {
        foreach (var point in c.Points)
        {
            if (!IsGenerated(point))
            {
                yield return point;
            }
        }

        foreach (var layer in c.Layers)
        {
            foreach (var point in UserPoints(layer))
            {
                yield return point;
            }
        }
    }

    /// <summary>
    /// Same traversal as UserPoints, applied to polylines.
    /// </summary>
    private static IEnumerable<AnlsPolyline> UserPolylines(AnlsContainer c)
    {
        foreach (var polyline in c.Polylines)
        {
            if (!IsGenerated(polyline))
            {
                yield return polyline;
            }
        }

        foreach (var layer in c.Layers)
        {
            foreach (var polyline in UserPolylines(layer))
            {
                yield return polyline;
            }
        }
    }

    /// <summary>
    /// Unknown values show the numeric type; for example, a value of 42 gives "Progetto di tipo
    /// 42".
    /// </summary>
    private static string TypeLabel(AnlsProject p)
    {
        return p.KnownProjectType switch
        {
            AnlsProjectType.Standard => "Progetto standard",
            AnlsProjectType.Mattersales => "Progetto Mattersales",
            AnlsProjectType.Cde => "Progetto CDE",
            AnlsProjectType.Crm => "Progetto CRM",
            AnlsProjectType.Temp => "Progetto temporaneo",
            AnlsProjectType.PointCloud => "Nuvola di punti",
            AnlsProjectType.Workspace => "Workspace",
            _ => "Progetto di tipo " + p.ProjectTypeValue.ToString(CultureInfo.InvariantCulture),
        };
    }

    /// <summary>
    /// Backslashes are escaped first so the ones added for quotes are not doubled. For example,
    /// a"b\c becomes "a\"b\\c". CR and LF each become a space, so CRLF turns into two spaces.
    /// </summary>
    private static void Yaml(StringBuilder sb, string key, string value)
    {
        // quoted scalar, backslash and quote escaped, multi-line collapsed
        sb.Append(key).Append(": \"")
          .Append(value.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r", " ").Replace("\n", " "))
          .Append("\"\n");
    }

    /// <summary>
    /// Whitespace-only strings count as missing, the same as null or empty.
    /// </summary>
    private static string Fallback(string? s, string fallback = "(senza nome)")
    {
        return string.IsNullOrWhiteSpace(s) ? fallback : s;
    }

    /// <summary>
    /// Splits on CR and LF, drops empty pieces, joins with single spaces and trims the ends. For
    /// example, "a\r\n\r\nb" becomes "a b". Spaces inside each piece are kept.
    /// </summary>
    private static string OneLine(string s)
    {
        return string.Join(" ", s.Split(['\r', '\n'], StringSplitOptions.RemoveEmptyEntries)).Trim();
    }

    /// <summary>
    /// Escaping pipes stops a value from opening extra table columns.
    /// </summary>
    private static string Cell(string s)
    {
        return OneLine(s).Replace("|", "\\|");
    }

    /// <summary>
    /// Line endings are normalised and leading and trailing newlines removed before each line is
    /// prefixed. Blank lines become a bare "&gt;" so the quote stays one block. For example,
    /// "a\n\nb" becomes "  &gt; a\n  &gt;\n  &gt; b". Trailing spaces on each line are dropped.
    /// </summary>
    private static string Quote(string text, string indent)
    {
        // transcripts are raw input and may start with markdown characters; emitting them
        //  inside a blockquote keeps them inert
        var lines = text.Replace("\r\n", "\n").Replace('\r', '\n').Trim('\n').Split('\n');
        return string.Join("\n", lines.Select(l => indent + (l.Length == 0 ? ">" : "> " + l.TrimEnd())));
    }

    /// <summary>
    /// The singular form is used only for exactly 1, so 0 gets the plural.
    /// </summary>
    private static string Count(int n, string singular, string plural)
    {
        return n.ToString(CultureInfo.InvariantCulture) + " " + (n == 1 ? singular : plural);
    }

    /// <summary>
    /// Up to six decimals, no trailing zeros and a dot separator. For example, 2.0 gives "2", 1.50
    /// gives "1.5" and 0.1234567 gives "0.123457".
    /// </summary>
    private static string Num(double v)
    {
        return v.ToString("0.######", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Steps are powers of 1024, and values below 1024 stay in bytes. For example, 1023 gives "1023
    /// B" and 1536 gives "1,5 KB". The GB case keeps two decimals, the others one.
    /// </summary>
    private static string Size(long bytes)
    {
        // The Italian culture makes the decimal separator a comma, matching the Italian text
        // around it.
        var it = CultureInfo.GetCultureInfo("it-IT");
        if (bytes < 1024)
        {
            return bytes.ToString(it) + " B";
        }

        if (bytes < 1024 * 1024)
        {
            return (bytes / 1024.0).ToString("0.#", it) + " KB";
        }

        if (bytes < 1024L * 1024 * 1024)
        {
            return (bytes / (1024.0 * 1024)).ToString("0.#", it) + " MB";
        }

        return (bytes / (1024.0 * 1024 * 1024)).ToString("0.##", it) + " GB";
    }
}
