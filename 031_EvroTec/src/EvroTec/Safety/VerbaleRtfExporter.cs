/*
 * Builds a site-visit report as an RTF text file from a checklist document and a map of per-item
 * states, then writes it to disk and returns its path. Export first flattens every section item
 * into a list of report items using BuildItems, then hands that list to BuildRtf. BuildRtf
 * assembles the document from small helpers that each return a closed RTF group. Text from the
 * checklist reaches the output only through E, which escapes it. The file is written as ASCII, so
 * any non-ASCII character must already be escaped by E or the literals.
 */
using System.Text;

namespace EvroTec.Safety;

/// <summary>
/// Genera il verbale ufficiale di visita di cantiere in formato RTF,
/// apribile in Word, WordPad e LibreOffice senza dipendenze aggiuntive.
/// </summary>
public sealed class VerbaleRtfExporter
{
    // Colori RTF (indice nella tavola dei colori del documento)
    // 1=Navy  2=Red  3=Orange  4=Gray  5=Gold  6=White
    private const int ColNavy   = 1;
    /// <summary>
    /// Each index refers to a position in ColorTable; \cf0 (used to reset) selects the default
    /// colour in the empty slot before index 1.
    /// </summary>
    private const int ColRed    = 2;
    private const int ColOrange = 3;
    private const int ColGray   = 4;
    private const int ColGold   = 5;
    private const int ColWhite  = 6;

    /// <summary>
    /// Writes the report and returns its full path. The file name uses the minute-resolution stamp,
    /// so two exports for the same project within one minute target the same path, and
    /// File.WriteAllText overwrites it.
    /// </summary>
    public string Export(
        ChecklistDocument doc,
        Dictionary<string, WbsNodeState> state,
        string? outputFolder = null,
        string? projectName = null,
        string? inspectorName = null)
    {
        if (doc is null) throw new ArgumentNullException(nameof(doc));
        // A null state map becomes empty, so every item is looked up and found missing.
        state ??= [];

        outputFolder ??= Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        // CreateDirectory does nothing if the folder already exists, so it needs no existence
        // check.
        Directory.CreateDirectory(outputFolder);

        // projectName overrides the document's own name for the file name only; the report body
        // still prints doc.ProjectName.
        string safeName = Sanitize(projectName ?? doc.ProjectName);
        string stamp    = DateTime.Now.ToString("yyyy-MM-dd_HHmm");
        string fileName = $"Verbale_Visita_{safeName}_{stamp}.rtf";
        string fullPath = Path.Combine(outputFolder, fileName);

        var items = BuildItems(doc, state);
        File.WriteAllText(fullPath, BuildRtf(doc, items, inspectorName, DateTime.Now), Encoding.ASCII);
        return fullPath;
    }

    // ------------------------------------------------------------------
    // RTF
    // ------------------------------------------------------------------

    private static string BuildRtf(
        ChecklistDocument doc,
        List<VerbaleItem> items,
        string? inspector,
        DateTime now)
    {
        // Every helper returns a complete brace-balanced group, so sections can be appended in any
        // order without corrupting the single outer group opened here.
        var sb = new StringBuilder();

        // Header RTF
        sb.Append(@"{\rtf1\ansi\ansicpg1252\deff0");
        sb.Append(@"{\fonttbl{\f0\fswiss\fcharset0 Calibri;}}");
        sb.AppendLine(ColorTable());
        // Margins are in twips (1440 per inch), giving one-inch margins on every side.
        sb.Append(@"\widowctrl\wpaper15840\wpaperh12240\margl1440\margr1440\margt1440\margb1440");
        sb.AppendLine();

        // --- INTESTAZIONE ---
        sb.AppendLine(P($@"\qc\f0\fs14\cf{ColGray} EvroTec Safety"));
        // \fs is in half-points, so fs26 is 13 pt here and fs14 is 7 pt in the line above.
        sb.AppendLine(P($@"\qc\f0\fs26\b\cf{ColNavy} VERBALE DI VISITA DI COORDINAMENTO"));
        sb.AppendLine(P($@"\qc\f0\fs18\cf{ColGray} ai sensi dell'Art. 92 D.Lgs. 81/2008"));
        sb.AppendLine(Rule());

        // --- INTESTAZIONE CANTIERE ---
        sb.AppendLine(P($@"\ql\f0\fs18  Data: {now:dd/MM/yyyy HH:mm}   " +
                        @"\b Verbale n\u176?: ___/______\b0"));
        sb.AppendLine(Rule());

        // Dati cantiere
        sb.AppendLine(P($@"\ql\f0\fs18\b\cf{ColNavy} DATI DEL CANTIERE\b0\cf0"));
        sb.AppendLine(FieldRow("Opera / Cantiere", doc.ProjectName));
        sb.AppendLine(FieldRow("Indirizzo",        ""));
        sb.AppendLine(FieldRow("Committente",      ""));
        sb.AppendLine(FieldRow("Impresa appaltatrice", ""));
        sb.AppendLine(Rule());

        // Partecipanti
        sb.AppendLine(P($@"\ql\f0\fs18\b\cf{ColNavy} PRESENTI ALLA VISITA\b0\cf0"));
        sb.AppendLine(PresentiTable(inspector));
        sb.AppendLine(Rule());

        // Sintesi stato
        int conforming  = items.Count(i => i.Completion == CompletionState.Complete);
        int nonConf     = items.Count(i => i.Completion == CompletionState.NonConformant);
        int partial     = items.Count(i => i.Completion == CompletionState.Partial);
        int pending     = items.Count(i => i.Completion == CompletionState.Pending);

        sb.AppendLine(P($@"\ql\f0\fs18\b\cf{ColNavy} RIEPILOGO VERIFICHE\b0\cf0"));
        sb.AppendLine(P($@"\ql\f0\fs18  Totale voci: \b {items.Count}\b0   " +
                        $@"Conformi: \b\cf{ColNavy} {conforming}\b0\cf0   " +
                        $@"Non conformi: \b\cf{ColRed} {nonConf}\b0\cf0   " +
                        $@"Parziali: {partial}   " +
                        $@"Pending: \cf{ColGray} {pending}\cf0"));
        sb.AppendLine(Rule());

        // Breakdown per fase
        sb.AppendLine(P($@"\ql\f0\fs18\b\cf{ColNavy} STATO VERIFICHE PER FASE\b0\cf0"));
        sb.AppendLine(PhaseTable(items));
        sb.AppendLine(Rule());

        // Non conformità (per priorità)
        var nonConformList = items
            .Where(i => i.Completion == CompletionState.NonConformant)
            .OrderByDescending(i => i.Item.Severity)
            .ToList();

        sb.AppendLine(P($@"\ql\f0\fs18\b\cf{ColRed} NON CONFORMIT\u192? RILEVATE\b0\cf0"));
        if (nonConformList.Count == 0)
        {
            sb.AppendLine(P($@"\ql\f0\fs18\cf{ColNavy} Nessuna non conformit\u224? rilevata durante questa visita.\cf0"));
        }
        else
        {
            int n = 0;
            // n numbers the entries from 1, and D2 pads it, giving "NC 01", "NC 02" and so on, in
            // descending severity order.
            foreach (var vi in nonConformList)
            {
                n++;
                // This relies on the enum's ordering: High and anything above it print red, lower
                // severities print orange.
                string sevColor = vi.Item.Severity >= RiskSeverity.High ? $@"\cf{ColRed}" : $@"\cf{ColOrange}";
                sb.AppendLine(P($@"\ql\f0\fs18\b{sevColor} NC {n:D2} — {E(vi.SectionName)} ({E(vi.LevelName)})" +
                                $@" — {SevLabel(vi.Item.Severity)}\b0\cf0"));
                sb.AppendLine(P(@"\ql\f0\fs17\li360  " + E(vi.Item.CheckText)));
                sb.AppendLine(P($@"\ql\f0\fs16\li360\cf{ColGray}  Norma: {E(vi.Item.NormativeArticle)}   " +
                                $@"BIM: {E(vi.Item.BimContext)}\cf0"));
                // The note comes from the item's exclusion reason, and the line is omitted when
                // that reason is blank.
                if (!string.IsNullOrWhiteSpace(vi.Note))
                    sb.AppendLine(P($@"\ql\f0\fs16\li360\cf{ColGray}\i  Note: {E(vi.Note)}\i0\cf0"));
                sb.AppendLine(P(@"\ql\f0\fs17\li360\b  Prescrizione:\b0  ___________________________________________"));
                sb.AppendLine(P(@"\ql\f0\fs17\li360\b  Scadenza:\b0  ___/___/______   \b Responsabile:\b0  _________________"));
                sb.AppendLine();
            }
        }
        sb.AppendLine(Rule());

        // Osservazioni generali
        sb.AppendLine(P($@"\ql\f0\fs18\b\cf{ColNavy} OSSERVAZIONI GENERALI\b0\cf0"));
        // Four empty paragraphs leave blank space for handwritten observations.
        for (int i = 0; i < 4; i++) sb.AppendLine(P(""));
        sb.AppendLine(Rule());

        // Prossima visita
        sb.AppendLine(P($@"\ql\f0\fs18\b\cf{ColNavy} PROSSIMA VISITA\b0\cf0"));
        sb.AppendLine(P(@"\ql\f0\fs18  Data prevista: ___/___/______   Tema: ______________________"));
        sb.AppendLine(Rule());

        // Firme
        sb.AppendLine(P($@"\ql\f0\fs18\b\cf{ColNavy} FIRME\b0\cf0"));
        sb.AppendLine(SignatureRow());
        sb.AppendLine(Rule());

        // Pie di pagina
        sb.AppendLine(P($@"\qc\f0\fs14\cf{ColGray}\i EvroTec Safety · Corpus v{doc.CorpusVersion} · " +
                        @"Il presente verbale ha valore legale ai sensi dell'Art. 92 D.Lgs. 81/2008\i0\cf0"));

        // Closes the {\rtf1 group opened at the start; without it readers reject or truncate the
        // file.
        sb.Append('}');
        return sb.ToString();
    }

    // ------------------------------------------------------------------
    // Helpers RTF
    // ------------------------------------------------------------------

    private static string ColorTable() =>
        @"{\colortbl ;" +
        @"\red27\green45\blue91;" +   // 1: navy
        @"\red192\green0\blue0;" +    // 2: red
        @"\red200\green100\blue0;" +  // 3: orange
        @"\red100\green100\blue100;" + // 4: gray
        @"\red201\green168\blue76;" + // 5: gold
        @"\red255\green255\blue255;" + // 6: white
        "}";

    /// <summary>Paragrafo con contenuto RTF.</summary>
    private static string P(string content) => "{\\pard " + content + @"\par}";

    /// <summary>Linea separatore orizzontale.</summary>
    private static string Rule() => @"{\pard\brdrb\brdrs\brdrw10\brsp20\par}";

    /// <summary>
    /// Blank or whitespace-only values print an underline to fill in by hand. All four site fields
    /// except the project name are always blank.
    /// </summary>
    private static string FieldRow(string label, string value) => P(
        @"\ql\f0\fs17\li360  \b " + E(label) + @":\b0  " +
        (string.IsNullOrWhiteSpace(value) ? @"_______________________________________________" : E(value)));

    /// <summary>
    /// Row is a local function that appends to the captured builder. Unlike FieldRow, it tests
    /// IsNullOrEmpty, so a whitespace-only inspector name is printed as is rather than replaced by
    /// an underline.
    /// </summary>
    private static string PresentiTable(string? inspector)
    {
        var sb = new StringBuilder();
        void Row(string role, string name) =>
            sb.AppendLine(P(@"\ql\f0\fs17\li360  \b " + E(role) + @":\b0  " +
                            (string.IsNullOrEmpty(name) ? "___________________________" : E(name)) +
                            @"   Firma: ___________________"));
        Row("Coordinatore Sicurezza (CSP/CSE)", inspector ?? "");
        Row("Direttore / Capo cantiere", "");
        Row("Responsabile sicurezza impresa", "");
        Row("Altro", "");
        return sb.ToString();
    }

    /// <summary>
    /// Groups items by their (section, level) pair and prints one tab-separated row of counts per
    /// pair. A row turns red when that pair has at least one non-conformity.
    /// </summary>
    private static string PhaseTable(List<VerbaleItem> items)
    {
        var sb    = new StringBuilder();
        // OrderBy is stable, so groups sharing a section name but differing in level keep their
        // first-appearance order.
        var byPS  = items.GroupBy(i => (i.SectionName, i.LevelName)).OrderBy(g => g.Key.SectionName);

        // Header tabella (6 colonne: fase, livello, conformi, non conformi, parziali, pending)
        sb.AppendLine(P(@"\ql\f0\fs16\b\li360  Fase\tab\tab Livello\tab Conf.\tab NC\tab Parz.\tab Pend.\b0"));
        foreach (var g in byPS)
        {
            int c = g.Count(i => i.Completion == CompletionState.Complete);
            int n = g.Count(i => i.Completion == CompletionState.NonConformant);
            int p = g.Count(i => i.Completion == CompletionState.Partial);
            int dp = g.Count(i => i.Completion == CompletionState.Pending);
            string nColor = n > 0 ? $@"\cf{ColRed}" : $@"\cf{ColNavy}";
            sb.AppendLine(P($@"\ql\f0\fs16\li360{nColor}  {E(g.Key.SectionName)}\tab {E(g.Key.LevelName)}\tab {c}\tab \b {n}\b0\tab {p}\tab {dp}\cf0"));
        }
        return sb.ToString();
    }

    /// <summary>
    /// Returns a single paragraph with three signature blanks on one line.
    /// </summary>
    private static string SignatureRow()
    {
        var sb = new StringBuilder();
        sb.AppendLine(P(@"\ql\f0\fs17  Coordinatore Sicurezza: _______________________   " +
                        @"Capo cantiere: _______________________   " +
                        @"Resp. impresa: _______________________"));
        return sb.ToString();
    }

    /// <summary>Escape stringa per RTF (backslash, graffe, caratteri non-ASCII).</summary>
    private static string E(string? s)
    {
        // The backslash must be escaped first; otherwise the backslashes added for braces and
        // accents would be doubled. For example, "a{b" would become "a\\{b" instead of "a\{b".
        if (s is null) return "";
        return s
            .Replace(@"\", @"\\")
            .Replace(@"{", @"\{")
            .Replace(@"}", @"\}")
            // caratteri accentati italiani → escape ASCII RTF
            .Replace("°", @"\u176?")
            .Replace("²", @"\u178?")
            .Replace("à", @"\u224?")
            .Replace("è", @"\u232?")
            .Replace("ì", @"\u236?")
            .Replace("ò", @"\u242?")
            .Replace("ù", @"\u249?")
            .Replace("À", @"\u192?")
            .Replace("È", @"\u200?")
            .Replace("É", @"\u201?");
    }

    /// <summary>
    /// Any severity other than Critical, High or Medium, including unlisted values, falls through
    /// to "BASSO".
    /// </summary>
    private static string SevLabel(RiskSeverity s) => s switch
    {
        RiskSeverity.Critical => "CRITICO",
        RiskSeverity.High     => "ALTO",
        RiskSeverity.Medium   => "MEDIO",
        _                     => "BASSO",
    };

    /// <summary>
    /// Keeps only letters, digits and underscores and caps the result at 30 characters. For
    /// example, "Via Roma 12" becomes "ViaRoma12". Null or whitespace input becomes "Progetto".
    /// </summary>
    private static string Sanitize(string? s)
    {
        if (string.IsNullOrWhiteSpace(s)) return "Progetto";
        return new string(s.Where(c => char.IsLetterOrDigit(c) || c == '_').Take(30).ToArray());
    }

    /// <summary>
    /// Produces one report item per section item, in document order, with duplicates across
    /// sections kept as separate entries.
    /// </summary>
    private static List<VerbaleItem> BuildItems(
        ChecklistDocument doc,
        Dictionary<string, WbsNodeState> state)
    {
        var result = new List<VerbaleItem>();
        foreach (var section in doc.Sections)
        {
            foreach (var item in section.Items)
            {
                // State keys combine section id and item id, for example section "S1" and item "7"
                // give "S1|7", so the same item id in two sections has independent states.
                string key = section.SectionId + "|" + item.Id;
                state.TryGetValue(key, out var ns);
                // An item with no state entry gets enum value 0 and an empty note. The section's
                // phase name is passed where the report later prints the phase column.
                result.Add(new VerbaleItem(
                    item,
                    (CompletionState)(ns?.Completion ?? 0),
                    ns?.ExclusionReason ?? "",
                    section.PhaseName,
                    section.LevelName));
            }
        }
        return result;
    }
}
