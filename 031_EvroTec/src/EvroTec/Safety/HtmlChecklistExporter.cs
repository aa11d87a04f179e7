// ============================================================
// Checklist operativa HTML interattiva mobile-first per
// sopralluoghi di cantiere tramite browser su tablet/smartphone.
// ============================================================
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace EvroTec.Safety
{
    /// <summary>
    /// Turns a ChecklistDocument into a single self-contained HTML page. The page carries its own
    /// styles and script, so it works offline in a browser: inspectors can tick items, type notes,
    /// filter and print, and their progress is kept in the browser's localStorage.
    /// </summary>
    public sealed class HtmlChecklistExporter : IChecklistExporter
    {
        /// <summary>
        /// Fixed format tag that identifies this exporter as the HTML implementation of
        /// IChecklistExporter.
        /// </summary>
        public ExportFormat Format => ExportFormat.Html;

        /// <summary>
        /// Writes the page to disk and returns the full path of the file it created. The file name
        /// is built from the sanitized project name and the document's generation date.
        /// </summary>
        public string Export(ChecklistDocument doc, string? outputFolder = null,
            string? projectName = null)
        {
            // Fails early on a null document, so every builder below can read doc without null
            // checks.
            if (doc == null) throw new ArgumentNullException(nameof(doc));

            // The Documents folder is used only when the caller passes null. An empty string is
            // not replaced here and goes on to Directory.CreateDirectory as it is.
            outputFolder ??= Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            // CreateDirectory does nothing if the folder already exists, so calling it on every
            // export is harmless and also creates any missing parent folders.
            Directory.CreateDirectory(outputFolder);

            // An explicit projectName takes precedence over doc.ProjectName for the file name
            // only; the page title and storage key still use doc.ProjectName. For example, "Villa
            // Rossi - Lotto 2" becomes "VillaRossiLotto2", because Sanitize keeps only letters,
            // digits and underscores.
            string proj = Sanitize(projectName ?? doc.ProjectName);
            // Only the date goes into the name, with no time. Two exports of the same project on
            // the same day get the same name, and the second overwrites the first.
            string name = $"Checklist_Sicurezza_{proj}_{doc.GeneratedAt:yyyy-MM-dd}.html";
            string path = Path.Combine(outputFolder, name);

            // The whole page is built in memory first and then written in one call, so a failure
            // while building leaves no partial file behind.
            File.WriteAllText(path, BuildHtml(doc), Encoding.UTF8);
            return path;
        }

        // ── Builder principale ────────────────────────────────────────────────

        private static string BuildHtml(ChecklistDocument doc)
        {
            // The order of the appends is the order of the page. Styles go in the head, then the
            // header, filter bar, phase sections, summaries and footer, with the script last so
            // every element it queries is already in the markup.
            var sb = new StringBuilder();
            sb.AppendLine("<!DOCTYPE html>");
            sb.AppendLine("<html lang=\"it\">");
            sb.AppendLine("<head>");
            sb.AppendLine("<meta charset=\"UTF-8\">");
            sb.AppendLine("<meta name=\"viewport\" content=\"width=device-width, initial-scale=1.0\">");
            // H escapes &, <, >, double and single quotes, so document text can go into element
            // content and quoted attributes. A null or empty value becomes an empty string.
            sb.AppendLine($"<title>Checklist Sicurezza — {H(doc.ProjectName)}</title>");
            sb.AppendLine("<style>");
            sb.AppendLine(Css());
            sb.AppendLine("</style>");
            sb.AppendLine("</head>");
            sb.AppendLine("<body>");

            BuildHeader(sb, doc);
            BuildFilterBar(sb);

            // Sections appear in the order the document lists them; only the items inside each
            // section are re-sorted, in BuildSection.
            foreach (var section in doc.Sections)
                BuildSection(sb, section);

            BuildDpiSummary(sb, doc);
            BuildNormativeSummary(sb, doc);
            BuildFooter(sb, doc);

            // Js(doc) is called with the document only to derive the localStorage key; the rest of
            // the script is fixed text.
            sb.AppendLine("<script>");
            sb.AppendLine(Js(doc));
            sb.AppendLine("</script>");
            sb.AppendLine("</body></html>");
            return sb.ToString();
        }

        // ── Header ────────────────────────────────────────────────────────────

        private static void BuildHeader(StringBuilder sb, ChecklistDocument doc)
        {
            // High and Critical are counted in one badge, and Medium and Low each have their own.
            // An item whose severity is none of these four is counted in no badge.
            int critItems = doc.Sections.Sum(s =>
                s.Items.Count(i => i.Severity == RiskSeverity.High 
                                 || i.Severity == RiskSeverity.Critical));
            int medItems  = doc.Sections.Sum(s =>
                s.Items.Count(i => i.Severity == RiskSeverity.Medium));
            int lowItems  = doc.Sections.Sum(s =>
                s.Items.Count(i => i.Severity == RiskSeverity.Low));

            sb.AppendLine("<header>");
            sb.AppendLine("  <div class=\"header-brand\">EvroTec Safety</div>");
            sb.AppendLine("  <h1>CHECKLIST SICUREZZA CANTIERE</h1>");
            if (!string.IsNullOrWhiteSpace(doc.ProjectName))
                sb.AppendLine($"  <div class=\"project-name\">{H(doc.ProjectName)}</div>");
            sb.AppendLine("  <div class=\"header-meta\">");
            sb.AppendLine($"    <span>Generata il {doc.GeneratedAt:dd/MM/yyyy} alle {doc.GeneratedAt:HH:mm}</span>");
            sb.AppendLine($"    <span>Corpus normativo v{doc.CorpusVersion}</span>");
            // This total comes from the document itself, not from the three sums above.
            sb.AppendLine($"    <span>{doc.TotalItems} verifiche totali</span>");
            sb.AppendLine("  </div>");
            sb.AppendLine("  <div class=\"severity-summary\">");
            sb.AppendLine($"    <div class=\"badge badge-high\">🔴 ALTO / CRITICO<span>{critItems}</span></div>");
            sb.AppendLine($"    <div class=\"badge badge-medium\">🟡 MEDIO<span>{medItems}</span></div>");
            sb.AppendLine($"    <div class=\"badge badge-low\">🟢 BASSO<span>{lowItems}</span></div>");
            // The count starts at 0 in the static markup. On load, updateVerifiedBadge rewrites
            // the inner span through the id badge-verified with the number of checked item
            // checkboxes from saved state.
            sb.AppendLine("    <div class=\"badge badge-total\" id=\"badge-verified\">✓ Verificate<span>0</span></div>");
            sb.AppendLine("  </div>");
            sb.AppendLine("  <div class=\"header-actions\">");
            // These buttons call printVerbale and resetAll, which are defined in the script
            // emitted by Js. Renaming either side breaks the button silently.
            sb.AppendLine("    <button onclick=\"printVerbale()\" class=\"btn btn-primary\">📝 Stampa verbale</button>");
            sb.AppendLine("    <button onclick=\"resetAll()\" class=\"btn btn-secondary\">↺ Reset</button>");
            sb.AppendLine("  </div>");
            sb.AppendLine("</header>");
        }

        private static void BuildFilterBar(StringBuilder sb)
        {
            sb.AppendLine("<div class=\"filter-bar\">");
            sb.AppendLine("  <span class=\"filter-label\">Mostra:</span>");
            // The strings passed to applyFilter must match the cases tested in the script. 'all'
            // matches no case, so every item stays shown. The button passed as this becomes the
            // only one with the active class.
            sb.AppendLine("  <button class=\"filter-btn active\" onclick=\"applyFilter('all', this)\">Tutte</button>");
            sb.AppendLine("  <button class=\"filter-btn\" onclick=\"applyFilter('high', this)\">🔴 ALTO</button>");
            sb.AppendLine("  <button class=\"filter-btn\" onclick=\"applyFilter('medium', this)\">🟡 MEDIO</button>");
            sb.AppendLine("  <button class=\"filter-btn\" onclick=\"applyFilter('low', this)\">🟢 BASSO</button>");
            sb.AppendLine("  <button class=\"filter-btn\" onclick=\"applyFilter('open', this)\">📋 Da verificare</button>");
            sb.AppendLine("  <button class=\"filter-btn\" onclick=\"applyFilter('done', this)\">✓ Verificate</button>");
            // Searching runs on every keystroke and only looks at each item's item-text. It sets
            // the same hidden class as the filter buttons, so whichever of the two ran last
            // decides what is visible.
            sb.AppendLine("  <input type=\"search\" id=\"searchBox\" placeholder=\"Cerca prescrizione...\" oninput=\"applySearch(this.value)\">");
            sb.AppendLine("</div>");
        }

        private static void BuildSection(StringBuilder sb, ChecklistSection section)
        {
            // The section's colour class comes from the highest severity in the section, while
            // each item later gets its own class from its own severity.
            string sevClass = SevClass(section.MaxSeverity);
            // This id links several parts of the page. togglePhase takes it as an argument, the
            // body uses body- plus the id, and updateAllProgress finds the counter by adding prog-
            // to the section's own id.
            string id       = "phase-" + section.SectionId;

            // data-phase holds the escaped raw SectionId, while the id attribute carries it with
            // the phase- prefix.
            sb.AppendLine($"<section class=\"phase {sevClass}\" id=\"{id}\" data-phase=\"{H(section.SectionId)}\">");

            // Intestazione fase — click per collassare
            sb.AppendLine($"  <div class=\"phase-header\" onclick=\"togglePhase('{id}')\">");
            sb.AppendLine($"    <div class=\"phase-title\">");
            sb.AppendLine($"      <span class=\"sev-dot {sevClass}\"></span>");
            sb.AppendLine($"      <h2>{H(section.PhaseName)}</h2>");
            sb.AppendLine($"      <span class=\"phase-level\">{H(section.LevelName)}</span>");
            sb.AppendLine($"    </div>");
            sb.AppendLine($"    <div class=\"phase-meta\">");
            // Height and area chips appear only for positive values, so zero or negative means
            // "unknown" here. F2 turns 12.5 into "12.50" and F0 turns 340.6 into "341", using the
            // current culture's decimal separator.
            if (section.MaxHeightM > 0)
                sb.AppendLine($"      <span class=\"meta-chip\">q.max {section.MaxHeightM:F2} m</span>");
            if (section.TotalAreaM2 > 0)
                sb.AppendLine($"      <span class=\"meta-chip\">{section.TotalAreaM2:F0} m²</span>");
            // mostra al massimo 3 norme
            string normsStr = section.NormativeArticles.Count > 0
                ? string.Join(" · ", section.NormativeArticles.Take(3)) : string.Empty;
            // At most the first three articles are joined with " · ". When there are none, the
            // chip is left out entirely instead of being shown empty.
            if (!string.IsNullOrEmpty(normsStr))
                sb.AppendLine($"      <span class=\"meta-chip\">{normsStr}</span>");
            // The label starts at 0 / N, where N is the number of items. The script replaces it on
            // load and after each tick with the number of checked items in this section.
            sb.AppendLine($"      <span class=\"progress-label\" id=\"prog-{id}\">0 / {section.Items.Count}</span>");
            sb.AppendLine($"      <span class=\"toggle-icon\">▼</span>");
            sb.AppendLine($"    </div>");
            sb.AppendLine($"  </div>");

            // Corpo fase
            sb.AppendLine($"  <div class=\"phase-body\" id=\"body-{id}\">");

            // Misure collettive in evidenza
            if (section.AggregatedCollective.Count > 0)
            {
                // The collective measures strip is only written when the section has at least one
                // measure. Each chip shows the measure's ToString text, escaped.
                sb.AppendLine("    <div class=\"collective-bar\">");
                sb.AppendLine("      <span class=\"collective-label\">Misure collettive:</span>");
                foreach (var mc in section.AggregatedCollective)
                    sb.AppendLine($"      <span class=\"collective-chip\">{H(mc.ToString())}</span>");
                sb.AppendLine("    </div>");
            }

            // Item
            foreach (var item in section.Items.OrderByDescending(i => i.Severity))
                BuildItem(sb, section, item);

            // These two closing tags pair with the phase-body div and the section opened above.
            sb.AppendLine("  </div>");
            sb.AppendLine("</section>");
        }

        /// <summary>
        /// Writes one checklist row. A checkbox and a note field share item.Id, which is also the
        /// key of the row's entry in the script's state object.
        /// </summary>
        private static void BuildItem(StringBuilder sb, ChecklistSection section, ChecklistItem item)
        {
            // The same class string is used for styling and for data-sev. applyFilter's ALTO
            // button accepts both "high" and "critical", so critical items appear under it.
            string sevClass = SevClass(item.Severity);
            string itemId   = item.Id;
            // The DPI line uses the short labels from DpiShort; the summary at the bottom uses the
            // long labels from DpiDisplay.
            string dpiStr   = item.RequiredDpi.Count > 0
                ? string.Join(" · ", item.RequiredDpi.Select(DpiShort)) : "";

            // The id is escaped inside each attribute. In the browser, dataset.id returns the
            // unescaped text, so state keys match item.Id exactly.
            sb.AppendLine($"    <div class=\"checklist-item {sevClass}\" id=\"item-{H(itemId)}\" data-sev=\"{sevClass}\" data-id=\"{H(itemId)}\">");

            // Riga principale: checkbox + testo
            sb.AppendLine($"      <div class=\"item-main\">");
            sb.AppendLine($"        <label class=\"item-label\">");
            // onCheck reads data-id and stores checked under that key. The checklist-item ancestor
            // is what gets the checked class used by the strike-through style.
            sb.AppendLine($"          <input type=\"checkbox\" class=\"item-check\" data-id=\"{H(itemId)}\" onchange=\"onCheck(this)\">");
            // The three-letter code is decided by severity through SevCode, separately from the
            // CSS class.
            sb.AppendLine($"          <span class=\"sev-badge {sevClass}\">{SevCode(item.Severity)}</span>");
            sb.AppendLine($"          <span class=\"item-text\">{H(item.CheckText)}</span>");
            sb.AppendLine($"        </label>");
            sb.AppendLine($"      </div>");

            // Riga secondaria: norma + DPI + contesto
            sb.AppendLine($"      <div class=\"item-meta\">");
            // Each of the three metadata spans is written only when its value is present, so an
            // item with no article, DPI or context gets an empty item-meta div.
            if (!string.IsNullOrEmpty(item.NormativeArticle))
                sb.AppendLine($"        <span class=\"meta-norm\">{H(item.NormativeArticle)}</span>");
            if (!string.IsNullOrEmpty(dpiStr))
                sb.AppendLine($"        <span class=\"meta-dpi\">DPI: {H(dpiStr)}</span>");
            if (!string.IsNullOrEmpty(item.BimContext))
                sb.AppendLine($"        <span class=\"meta-bim\">🔷 {H(item.BimContext)}</span>");
            sb.AppendLine($"      </div>");

            // Campo note
            sb.AppendLine($"      <div class=\"item-note\">");
            // The note input carries the same data-id as the checkbox, so onNote and onCheck write
            // the note and checked fields of one state entry.
            sb.AppendLine($"        <input type=\"text\" class=\"note-input\" placeholder=\"Note visita...\" data-id=\"{H(itemId)}\" oninput=\"onNote(this)\">");
            sb.AppendLine($"      </div>");

            sb.AppendLine("    </div>");
        }

        /// <summary>
        /// Writes one checkbox card per entry in doc.AllDpi, using the same item-check class and
        /// onCheck handler as the items. Saving, restoring and reset therefore cover DPI ticks too.
        /// The progress counters only count checkboxes inside checklist-item, so they leave these
        /// cards out.
        /// </summary>
        private static void BuildDpiSummary(StringBuilder sb, ChecklistDocument doc)
        {
            // With no DPI in the document, the whole section is skipped, not shown as an empty
            // grid.
            if (doc.AllDpi.Count == 0) return;
            sb.AppendLine("<section class=\"summary-section\">");
            sb.AppendLine("  <h2>RIEPILOGO DPI COMPLESSIVO</h2>");
            sb.AppendLine("  <div class=\"dpi-grid\">");
            foreach (var dpi in doc.AllDpi)
            {
                sb.AppendLine($"    <div class=\"dpi-card\">");
                // The key is "dpi-" followed by the enum member name, which keeps it apart from
                // item ids as long as no item id starts with the same text.
                sb.AppendLine($"      <input type=\"checkbox\" class=\"item-check\" data-id=\"dpi-{dpi}\" onchange=\"onCheck(this)\">");
                sb.AppendLine($"      <span>{H(DpiDisplay(dpi))}</span>");
                sb.AppendLine($"    </div>");
            }
            sb.AppendLine("  </div>");
            sb.AppendLine("</section>");
        }

        private static void BuildNormativeSummary(StringBuilder sb, ChecklistDocument doc)
        {
            // The normative list is also skipped when empty. Its no-print class hides it in the
            // print stylesheet, so it shows on screen but not in the printed report.
            if (doc.AllNormativeArticles.Count == 0) return;
            sb.AppendLine("<section class=\"summary-section no-print\">");
            sb.AppendLine("  <h2>ARTICOLI NORMATIVI ATTIVI</h2>");
            sb.AppendLine("  <div class=\"norm-list\">");
            foreach (var art in doc.AllNormativeArticles)
                sb.AppendLine($"    <span class=\"norm-tag\">{H(art)}</span>");
            sb.AppendLine("  </div>");
            sb.AppendLine("</section>");
        }

        /// <summary>
        /// The footer repeats the corpus version and generation time in one date-time format, and
        /// adds the fixed advice to check with a qualified safety coordinator before use.
        /// </summary>
        private static void BuildFooter(StringBuilder sb, ChecklistDocument doc)
        {
            sb.AppendLine("<footer>");
            sb.AppendLine($"  <span>EvroTec Safety · Corpus normativo v{doc.CorpusVersion}</span>");
            sb.AppendLine($"  <span>Generata il {doc.GeneratedAt:dd/MM/yyyy HH:mm}</span>");
            // This text is a literal with no user data, so it is not passed through H.
            sb.AppendLine($"  <span class=\"footer-note\">Verificare con CSP qualificato prima dell'uso operativo</span>");
            sb.AppendLine("</footer>");
        }

        // ── CSS ───────────────────────────────────────────────────────────────

        private static string Css() => @"
:root {
  --navy:   #1B2D5B;
  --teal:   #006D77;
  --gold:   #C9A84C;
  --high:   #C0392B;
  --medium: #D35400;
  --low:    #1E8449;
  --bg:     #F4F6F9;
  --card:   #FFFFFF;
  --border: #DDE1E9;
  --text:   #1A1A2E;
  --muted:  #6B7280;
  --radius: 8px;
}

* { box-sizing: border-box; margin: 0; padding: 0; }

body {
  font-family: 'Segoe UI', system-ui, sans-serif;
  background: var(--bg);
  color: var(--text);
  font-size: 14px;
  line-height: 1.5;
}

/* ── Header ── */
header {
  background: linear-gradient(135deg, var(--navy) 0%, #2C4A8A 100%);
  color: white;
  padding: 24px 32px 20px;
  position: sticky;
  top: 0;
  z-index: 100;
  box-shadow: 0 2px 8px rgba(0,0,0,0.3);
}
.header-brand { font-size: 11px; letter-spacing: 2px; text-transform: uppercase; color: var(--gold); margin-bottom: 4px; }
header h1 { font-size: 20px; font-weight: 700; letter-spacing: 1px; }
.project-name { font-size: 14px; color: rgba(255,255,255,0.8); margin-top: 2px; }
.header-meta { display: flex; gap: 16px; margin-top: 10px; font-size: 12px; color: rgba(255,255,255,0.6); flex-wrap: wrap; }
.severity-summary { display: flex; gap: 12px; margin-top: 14px; flex-wrap: wrap; }
.badge { display: flex; align-items: center; gap: 8px; padding: 6px 14px; border-radius: 20px; font-size: 13px; font-weight: 600; background: rgba(255,255,255,0.12); }
.badge span { background: rgba(255,255,255,0.25); border-radius: 10px; padding: 1px 8px; min-width: 28px; text-align: center; }
.badge-high   { border-left: 3px solid var(--high); }
.badge-medium { border-left: 3px solid var(--medium); }
.badge-low    { border-left: 3px solid var(--low); }
.badge-total  { border-left: 3px solid var(--gold); }
.header-actions { display: flex; gap: 10px; margin-top: 14px; }
.btn { padding: 7px 16px; border: none; border-radius: 6px; cursor: pointer; font-size: 13px; font-weight: 600; transition: opacity .15s; }
.btn:hover { opacity: .85; }
.btn-primary { background: var(--gold); color: var(--navy); }
.btn-secondary { background: rgba(255,255,255,0.15); color: white; }

/* ── Filter bar ── */
.filter-bar {
  background: var(--card);
  border-bottom: 1px solid var(--border);
  padding: 10px 32px;
  display: flex;
  align-items: center;
  gap: 8px;
  flex-wrap: wrap;
  position: sticky;
  top: 150px;
  z-index: 90;
}
.filter-label { font-size: 12px; color: var(--muted); font-weight: 600; }
.filter-btn {
  padding: 4px 12px;
  border: 1px solid var(--border);
  border-radius: 16px;
  background: transparent;
  cursor: pointer;
  font-size: 12px;
  transition: all .15s;
}
.filter-btn:hover { background: var(--bg); }
.filter-btn.active { background: var(--navy); color: white; border-color: var(--navy); }
#searchBox {
  margin-left: auto;
  padding: 4px 12px;
  border: 1px solid var(--border);
  border-radius: 16px;
  font-size: 12px;
  width: 200px;
  outline: none;
}
#searchBox:focus { border-color: var(--teal); }

/* ── Phase sections ── */
main, section.phase, section.summary-section { max-width: 960px; margin: 20px auto; padding: 0 16px; }
section.phase {
  background: var(--card);
  border-radius: var(--radius);
  border: 1px solid var(--border);
  overflow: hidden;
  margin-bottom: 16px;
  padding: 0;
}
section.phase.high   { border-left: 4px solid var(--high); }
section.phase.medium { border-left: 4px solid var(--medium); }
section.phase.low    { border-left: 4px solid var(--low); }

.phase-header {
  display: flex;
  align-items: center;
  justify-content: space-between;
  padding: 14px 20px;
  cursor: pointer;
  user-select: none;
  transition: background .15s;
  background: #FAFBFD;
}
.phase-header:hover { background: var(--bg); }
.phase-title { display: flex; align-items: center; gap: 10px; }
.phase-title h2 { font-size: 15px; font-weight: 700; color: var(--navy); }
.phase-level { font-size: 12px; color: var(--muted); background: var(--bg); padding: 2px 8px; border-radius: 10px; }
.phase-meta { display: flex; align-items: center; gap: 8px; flex-wrap: wrap; }
.meta-chip { font-size: 11px; color: var(--muted); background: var(--bg); padding: 2px 8px; border-radius: 10px; }
.progress-label { font-size: 12px; font-weight: 700; color: var(--teal); min-width: 48px; text-align: right; }
.toggle-icon { color: var(--muted); transition: transform .2s; font-size: 11px; }
.phase-body { padding: 0 20px 16px; }
.phase-collapsed .phase-body { display: none; }
.phase-collapsed .toggle-icon { transform: rotate(-90deg); }

/* ── Misure collettive ── */
.collective-bar { display: flex; align-items: center; gap: 6px; padding: 8px 0; flex-wrap: wrap; border-bottom: 1px solid var(--border); margin-bottom: 8px; }
.collective-label { font-size: 11px; font-weight: 600; color: var(--muted); }
.collective-chip { font-size: 11px; background: #EBF5FB; color: #1A5276; padding: 2px 8px; border-radius: 10px; }

/* ── Checklist items ── */
.checklist-item {
  padding: 10px 0;
  border-bottom: 1px solid var(--border);
  transition: background .1s;
}
.checklist-item:last-child { border-bottom: none; }
.checklist-item.checked { background: #F0FBF0; }
.checklist-item.hidden { display: none; }

.item-main { display: flex; align-items: flex-start; gap: 0; }
.item-label {
  display: flex;
  align-items: flex-start;
  gap: 10px;
  cursor: pointer;
  width: 100%;
}
.item-check { width: 16px; height: 16px; margin-top: 2px; cursor: pointer; flex-shrink: 0; accent-color: var(--teal); }
.sev-dot { width: 10px; height: 10px; border-radius: 50%; flex-shrink: 0; margin-top: 5px; }
.sev-badge { font-size: 10px; font-weight: 700; padding: 2px 6px; border-radius: 4px; flex-shrink: 0; margin-top: 2px; }
.sev-badge.high, .sev-badge.critical, .sev-dot.high, .sev-dot.critical { background: #FDECEA; color: var(--high); }
.sev-badge.medium, .sev-dot.medium { background: #FEF0E6; color: var(--medium); }
.sev-badge.low, .sev-dot.low { background: #EAFAF1; color: var(--low); }
.item-text { font-size: 13px; color: var(--text); line-height: 1.5; }
.checked .item-text { text-decoration: line-through; color: var(--muted); }

.item-meta { display: flex; gap: 8px; margin-top: 5px; margin-left: 52px; flex-wrap: wrap; }
.meta-norm { font-size: 11px; font-weight: 600; color: var(--teal); background: #E8F4F8; padding: 1px 7px; border-radius: 8px; }
.meta-dpi  { font-size: 11px; color: var(--muted); }
.meta-bim  { font-size: 11px; color: var(--muted); font-style: italic; }

.item-note { margin-top: 6px; margin-left: 52px; }
.note-input {
  width: 100%;
  max-width: 500px;
  padding: 4px 10px;
  border: 1px dashed var(--border);
  border-radius: 6px;
  font-size: 12px;
  color: var(--text);
  background: transparent;
  outline: none;
  transition: border .15s;
}
.note-input:focus { border: 1px solid var(--teal); background: white; }
.note-input.has-note { border-color: var(--gold); background: #FFFBF0; }

/* ── Summary sections ── */
.summary-section {
  background: var(--card);
  border-radius: var(--radius);
  border: 1px solid var(--border);
  padding: 20px 24px;
  margin-bottom: 16px;
}
.summary-section h2 { font-size: 13px; font-weight: 700; color: var(--navy); letter-spacing: .5px; margin-bottom: 14px; }
.dpi-grid { display: grid; grid-template-columns: repeat(auto-fill, minmax(260px, 1fr)); gap: 8px; }
.dpi-card { display: flex; align-items: center; gap: 8px; padding: 6px 10px; border: 1px solid var(--border); border-radius: 6px; font-size: 12px; }
.dpi-card input { flex-shrink: 0; accent-color: var(--teal); }
.norm-list { display: flex; gap: 8px; flex-wrap: wrap; }
.norm-tag { background: var(--bg); border: 1px solid var(--border); padding: 3px 10px; border-radius: 12px; font-size: 12px; color: var(--navy); font-weight: 600; }

/* ── Footer ── */
footer {
  max-width: 960px;
  margin: 16px auto 32px;
  padding: 12px 16px;
  display: flex;
  gap: 16px;
  font-size: 11px;
  color: var(--muted);
  border-top: 1px solid var(--border);
  flex-wrap: wrap;
}
.footer-note { font-style: italic; }

/* ── Print ── */
@media print {
  header { position: static; background: white !important; color: black !important; }
  .header-brand, .header-actions, .btn { display: none; }
  .filter-bar, #searchBox { display: none; }
  .phase-collapsed .phase-body { display: block !important; }
  .toggle-icon { display: none; }
  section.phase { break-inside: avoid; border: 1px solid #ccc; }
  .no-print { display: none; }
  .note-input { border: 1px solid #ccc; }
  body { background: white; font-size: 12px; }
  .checklist-item { break-inside: avoid; }
}";

        // ── JavaScript ────────────────────────────────────────────────────────

        private static string Js(ChecklistDocument doc)
        {
            // The key combines the sanitized project name with the date as yyyyMMdd. For example,
            // project "Villa Rossi" exported on two different days uses two separate stores, while
            // two exports on the same day share one store and show each other's ticks.
            string storageKey = $"evrotec_safety_{Sanitize(doc.ProjectName)}_" +
                                $"{doc.GeneratedAt:yyyyMMdd}";
            // The script is a fixed string with only the key spliced in; Sanitize leaves letters,
            // digits and underscores, so the key cannot close the quoted literal. On
            // DOMContentLoaded it loads state, restores ticks and notes, and then refreshes the
            // counters. state maps each data-id to { checked, note }. Every change saves the whole
            // object, and any storage or JSON error is swallowed so the page keeps working without
            // persistence. resetAll asks for confirmation, empties state and saves it before
            // clearing the page. printVerbale expands every collapsed phase before opening the
            // print dialog.
            return @"
const STORAGE_KEY = '" + storageKey + @"';
let state = {};

// ── Inizializzazione ──────────────────────────────────────────────────────────
window.addEventListener('DOMContentLoaded', () => {
  loadState();
  restoreAll();
  updateAllProgress();
  updateVerifiedBadge();
});

// ── Persistenza localStorage ──────────────────────────────────────────────────
function saveState() {
  try { localStorage.setItem(STORAGE_KEY, JSON.stringify(state)); } catch(e) {}
}

function loadState() {
  try {
    const raw = localStorage.getItem(STORAGE_KEY);
    if (raw) state = JSON.parse(raw);
  } catch(e) { state = {}; }
}

function restoreAll() {
  document.querySelectorAll('.item-check').forEach(cb => {
    const id = cb.dataset.id;
    if (state[id]?.checked) {
      cb.checked = true;
      cb.closest('.checklist-item, .dpi-card')?.classList.add('checked');
    }
  });
  document.querySelectorAll('.note-input').forEach(inp => {
    const id = inp.dataset.id;
    if (state[id]?.note) {
      inp.value = state[id].note;
      inp.classList.add('has-note');
    }
  });
}

// ── Handlers ─────────────────────────────────────────────────────────────────
function onCheck(cb) {
  const id = cb.dataset.id;
  if (!state[id]) state[id] = {};
  state[id].checked = cb.checked;
  const item = cb.closest('.checklist-item, .dpi-card');
  if (item) item.classList.toggle('checked', cb.checked);
  saveState();
  updateAllProgress();
  updateVerifiedBadge();
}

function onNote(inp) {
  const id = inp.dataset.id;
  if (!state[id]) state[id] = {};
  state[id].note = inp.value;
  inp.classList.toggle('has-note', inp.value.length > 0);
  saveState();
}

// ── Progresso ─────────────────────────────────────────────────────────────────
function updateAllProgress() {
  document.querySelectorAll('section.phase').forEach(sec => {
    const id  = sec.id;
    const total = sec.querySelectorAll('.checklist-item .item-check').length;
    const done  = sec.querySelectorAll('.checklist-item .item-check:checked').length;
    const prog = document.getElementById('prog-' + id);
    if (prog) {
      prog.textContent = done + ' / ' + total;
      prog.style.color = done === total && total > 0 ? 'var(--low)' : 'var(--teal)';
    }
  });
}

function updateVerifiedBadge() {
  const total   = document.querySelectorAll('.checklist-item .item-check').length;
  const done    = document.querySelectorAll('.checklist-item .item-check:checked').length;
  const badge   = document.querySelector('#badge-verified span');
  if (badge) badge.textContent = done;
}

// ── Filtri ────────────────────────────────────────────────────────────────────
function applyFilter(type, btn) {
  document.querySelectorAll('.filter-btn').forEach(b => b.classList.remove('active'));
  btn.classList.add('active');
  document.querySelectorAll('.checklist-item').forEach(item => {
    let show = true;
    if (type === 'high')   show = item.dataset.sev === 'high' || item.dataset.sev === 'critical';
    if (type === 'medium') show = item.dataset.sev === 'medium';
    if (type === 'low')    show = item.dataset.sev === 'low';
    if (type === 'open')   show = !item.querySelector('.item-check')?.checked;
    if (type === 'done')   show = !!item.querySelector('.item-check')?.checked;
    item.classList.toggle('hidden', !show);
  });
}

function applySearch(query) {
  const q = query.toLowerCase().trim();
  document.querySelectorAll('.checklist-item').forEach(item => {
    const text = item.querySelector('.item-text')?.textContent.toLowerCase() ?? '';
    item.classList.toggle('hidden', q.length > 0 && !text.includes(q));
  });
}

// ── Toggle fase ───────────────────────────────────────────────────────────────
function togglePhase(id) {
  document.getElementById(id)?.classList.toggle('phase-collapsed');
}

// ── Stampa verbale ────────────────────────────────────────────────────────────
function printVerbale() {
  // Prima di stampare, espande tutte le fasi
  document.querySelectorAll('.phase-collapsed').forEach(el => el.classList.remove('phase-collapsed'));
  window.print();
}

// ── Reset ─────────────────────────────────────────────────────────────────────
function resetAll() {
  if (!confirm('Resettare tutte le verifiche e le note?')) return;
  state = {};
  saveState();
  document.querySelectorAll('.item-check').forEach(cb => cb.checked = false);
  document.querySelectorAll('.checklist-item, .dpi-card').forEach(el => el.classList.remove('checked'));
  document.querySelectorAll('.note-input').forEach(inp => { inp.value = ''; inp.classList.remove('has-note'); });
  updateAllProgress();
  updateVerifiedBadge();
}
";
        }

        // ── Utility ───────────────────────────────────────────────────────────

        private static string H(string? s) =>
            string.IsNullOrEmpty(s) ? "" :
            s.Replace("&", "&amp;").Replace("<", "&lt;")
             .Replace(">", "&gt;").Replace("\"", "&quot;").Replace("'", "&#39;");

        /// <summary>
        /// Critical, High and Medium each have their own class. Every other value, Low included,
        /// falls into the default arm and becomes "low".
        /// </summary>
        private static string SevClass(RiskSeverity s) => s switch
        {
            RiskSeverity.Critical => "critical",
            RiskSeverity.High     => "high",
            RiskSeverity.Medium   => "medium",
            _                     => "low",
        };

        /// <summary>
        /// The same layout as SevClass, giving the three-letter label shown in each item's badge.
        /// Any value other than the three named ones is shown as BAS.
        /// </summary>
        private static string SevCode(RiskSeverity s) => s switch
        {
            RiskSeverity.Critical => "CRI",
            RiskSeverity.High     => "ALT",
            RiskSeverity.Medium   => "MED",
            _                     => "BAS",
        };

        /// <summary>
        /// Only the listed members get a short label. Any other member, such as MascheraChimica or
        /// VesteDiSegnalazione, falls back to its enum name in the item's DPI line.
        /// </summary>
        private static string DpiShort(DpiType d) => d switch
        {
            DpiType.CascoProtettivo      => "Casco",
            DpiType.ScarpeAntinfortunistiche => "Scarpe S3",
            DpiType.ImbragaturaSicurezza => "Imbragatura",
            DpiType.LineaVitaTemporanea  => "Fune vita",
            DpiType.LineaVitaPermanente  => "Linea vita EN795",
            DpiType.MascheraFiltroP2     => "Maschera P2",
            DpiType.MascheraFiltroP3     => "Maschera P3",
            DpiType.GuantiProtezione     => "Guanti",
            DpiType.OcchialiProtezione   => "Occhiali",
            DpiType.ProtezioniFoniche    => "Cuffie",
            _                           => d.ToString(),
        };

        /// <summary>
        /// This list is longer than DpiShort's, so the summary cards can show a full label with its
        /// standard where the item rows show only the enum name. Unlisted members again fall back
        /// to ToString.
        /// </summary>
        private static string DpiDisplay(DpiType d) => d switch
        {
            DpiType.CascoProtettivo          => "Casco protettivo (EN 397)",
            DpiType.ScarpeAntinfortunistiche => "Scarpe antinfortunistiche S3 (EN ISO 20345)",
            DpiType.ImbragaturaSicurezza     => "Imbragatura anticaduta (EN 361)",
            DpiType.LineaVitaTemporanea      => "Fune di trattenuta (EN 354+355)",
            DpiType.LineaVitaPermanente      => "Linea vita permanente (EN 795)",
            DpiType.MascheraFiltroP2         => "Maschera filtrante P2 (EN 149)",
            DpiType.MascheraFiltroP3         => "Maschera filtrante P3 — ambienti confinati",
            DpiType.MascheraChimica          => "Semimaschera chimica (EN 14387)",
            DpiType.GuantiProtezione         => "Guanti da lavoro (EN 388)",
            DpiType.OcchialiProtezione       => "Occhiali di protezione (EN 166)",
            DpiType.ProtezioniFoniche        => "Protezioni auricolari (EN 352)",
            DpiType.VesteDiSegnalazione      => "Indumento alta visibilità (EN ISO 20471)",
            _                               => d.ToString(),
        };

        /// <summary>
        /// Null, empty or blank input gives "Progetto". Otherwise the characters are filtered first
        /// and only then cut to 30, so "Lotto 2 - Via Roma" becomes "Lotto2ViaRoma". A name made
        /// only of symbols, such as "--", gives an empty string rather than the fallback.
        /// char.IsLetterOrDigit also keeps accented and other Unicode letters.
        /// </summary>
        private static string Sanitize(string? s) =>
            string.IsNullOrWhiteSpace(s) ? "Progetto" :
            new string(s!.Where(c => char.IsLetterOrDigit(c) || c == '_').Take(30).ToArray());
    }
}
