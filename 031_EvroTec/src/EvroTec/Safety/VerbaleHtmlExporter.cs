/*
 * Turns a checklist document and its per-item state into a standalone, printable HTML site-visit
 * report, writes it to disk and returns the file path. Export picks the folder and builds a file
 * name from the project name and the current minute. BuildVerbaleItems flattens every section's
 * items into VerbaleItem records, joining each one with its state by a "SectionId|ItemId" key.
 * BuildHtml counts completion states from that flat list and emits the report, with the stylesheet
 * and a small print script inlined. Underscored blanks and empty cells are left for the inspector
 * to fill in by hand after printing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace EvroTec.Safety;

/// <summary>
/// Genera un verbale di visita di cantiere in formato HTML professionale.
/// Il file può essere aperto in qualsiasi browser e stampato in PDF con Ctrl+P.
/// </summary>
public sealed class VerbaleHtmlExporter
{
    // ── API pubblica ──────────────────────────────────────────────────────────

    /// <summary>
    /// Genera il verbale HTML e lo salva in <paramref name="outputFolder"/>.
    /// Se outputFolder è null usa la cartella Documents dell'utente.
    /// </summary>
    public string Export(
        ChecklistDocument doc,
        Dictionary<string, WbsNodeState> state,
        string? outputFolder = null,
        string? projectName = null,
        string? inspectorName = null)
    {
        // Only doc is mandatory. A null state becomes an empty dictionary, so every lookup misses
        // and every item falls back to the default completion value.
        ArgumentNullException.ThrowIfNull(doc);
        state ??= new Dictionary<string, WbsNodeState>();

        // CreateDirectory does nothing if the folder already exists and creates any missing parent
        // folders otherwise, so the later WriteAllText has a target either way.
        outputFolder ??= Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        Directory.CreateDirectory(outputFolder);

        // The projectName argument only affects the file name; the report body and title always
        // use doc.ProjectName. For example, "Via Roma 12/B" becomes "ViaRoma12B", and a null or
        // blank name becomes "Progetto".
        var safe    = Sanitize(projectName ?? doc.ProjectName);
        // The timestamp has minute resolution. Two exports for the same project in the same minute
        // produce the same path, and the second write replaces the first file.
        var ts      = DateTime.Now.ToString("yyyy-MM-dd_HHmm");
        var fileName = $"Verbale_Visita_{safe}_{ts}.html";
        var fullPath = Path.Combine(outputFolder, fileName);

        var items = BuildVerbaleItems(doc, state);
        var html  = BuildHtml(doc, items, inspectorName);
        // Encoding.UTF8 writes a byte-order mark, which agrees with the charset meta tag that
        // BuildHtml emits.
        File.WriteAllText(fullPath, html, Encoding.UTF8);
        return fullPath;
    }

    // ── Costruzione dati ──────────────────────────────────────────────────────

    private static List<VerbaleItem> BuildVerbaleItems(
        ChecklistDocument doc,
        Dictionary<string, WbsNodeState> state)
    {
        var result = new List<VerbaleItem>();
        foreach (var sec in doc.Sections)
            foreach (var item in sec.Items)
            {
                // The key must match how the state dictionary was filled: section id, a pipe, then
                // item id, e.g. "S1|I7". A missing key leaves st null.
                var key = sec.SectionId + "|" + item.Id;
                state.TryGetValue(key, out var st);
                // With no state, 0 is cast, so the item gets whichever CompletionState member has
                // the value 0.
                var comp = (CompletionState)(st?.Completion ?? 0);
                // The exclusion reason becomes the item's note. It shows in the report only for
                // non-conformant items with non-blank text.
                var note = st?.ExclusionReason ?? string.Empty;
                // The section's PhaseName is stored as SectionName. This is what the phase table
                // and the NC headers show, not SectionId.
                result.Add(new VerbaleItem(item, comp, note, sec.PhaseName, sec.LevelName));
            }
        return result;
    }

    // ── Costruzione HTML ──────────────────────────────────────────────────────

    private static string BuildHtml(
        ChecklistDocument doc,
        List<VerbaleItem> items,
        string? inspectorName)
    {
        // DateTime.Now is read once, so the header date, time and footer all show the same moment.
        // It is read separately from Export's file-name timestamp, so near a minute boundary the
        // two can differ.
        var now = DateTime.Now;
        // Totale is the item count, not the sum of the four cards that follow.
        var total = items.Count;
        var ok    = items.Count(i => i.Completion == CompletionState.Complete);
        var nc    = items.Count(i => i.Completion == CompletionState.NonConformant);
        var part  = items.Count(i => i.Completion == CompletionState.Partial);
        var pend  = items.Count(i => i.Completion == CompletionState.Pending);
        // OrderByDescending is a stable sort, so non-conformities with equal severity keep
        // checklist order. The NC 01, NC 02 numbering below follows this order.
        var ncItems = items.Where(i => i.Completion == CompletionState.NonConformant)
                           .OrderByDescending(i => i.Item.Severity)
                           .ToList();

        var sb = new StringBuilder();
        sb.AppendLine("<!DOCTYPE html><html lang=\"it\"><head>");
        sb.AppendLine("<meta charset=\"UTF-8\">");
        sb.AppendLine("<meta name=\"viewport\" content=\"width=device-width,initial-scale=1\">");
        // Every piece of document text placed in markup goes through H, so characters like < or &
        // in project or item text cannot break the page structure.
        sb.AppendLine($"<title>Verbale di Visita — {H(doc.ProjectName)}</title>");
        // Inlining the CSS keeps the report a single self-contained file that renders the same
        // offline or when copied elsewhere.
        sb.AppendLine($"<style>{VerbaleCSS()}</style>");
        sb.AppendLine("</head><body>");
        sb.AppendLine("<div class=\"page\">");

        // ── Intestazione verbale ──────────────────────────────────────────────
        sb.AppendLine("  <header class=\"verbale-header\">");
        sb.AppendLine("    <div class=\"header-left\">");
        sb.AppendLine("      <div class=\"brand\">EvroTec Safety</div>");
        sb.AppendLine("      <h1>VERBALE DI VISITA DI COORDINAMENTO</h1>");
        sb.AppendLine("      <div class=\"legal-ref\">ai sensi dell'Art. 92 D.Lgs. 81/2008</div>");
        sb.AppendLine("    </div>");
        sb.AppendLine("    <div class=\"header-right\">");
        // The report number is a blank to be filled by hand; nothing here assigns numbers.
        sb.AppendLine("      <div class=\"doc-number\">Verbale n° ___/______</div>");
        // In .NET custom formats, / and : are the culture's date and time separators, so these
        // strings follow the current culture.
        sb.AppendLine($"      <div class=\"doc-date\">Data: {now:dd/MM/yyyy}</div>");
        sb.AppendLine($"      <div class=\"doc-time\">Ora: {now:HH:mm}</div>");
        sb.AppendLine("    </div>");
        sb.AppendLine("  </header>");

        // ── Dati cantiere ─────────────────────────────────────────────────────
        sb.AppendLine("  <section class=\"data-section\">");
        sb.AppendLine("    <h2>DATI DEL CANTIERE</h2>");
        sb.AppendLine("    <div class=\"data-grid\">");
        // Only the project name is filled in; address, client and contractor are always underscore
        // blanks styled as editable.
        sb.AppendLine($"      <div class=\"data-field\"><label>Opera / Cantiere</label><div class=\"field-value\">{H(doc.ProjectName)}</div></div>");
        sb.AppendLine("      <div class=\"data-field\"><label>Indirizzo</label><div class=\"field-value editable\">_______________________________________________</div></div>");
        sb.AppendLine("      <div class=\"data-field\"><label>Committente</label><div class=\"field-value editable\">_______________________________________________</div></div>");
        sb.AppendLine("      <div class=\"data-field\"><label>Impresa appaltatrice</label><div class=\"field-value editable\">_______________________________________________</div></div>");
        sb.AppendLine("    </div>");
        sb.AppendLine("  </section>");

        // ── Soggetti presenti ─────────────────────────────────────────────────
        sb.AppendLine("  <section class=\"data-section\">");
        sb.AppendLine("    <h2>PRESENTI ALLA VISITA</h2>");
        sb.AppendLine("    <table class=\"presenti-table\">");
        sb.AppendLine("      <tr><th>Ruolo</th><th>Nome e Cognome</th><th>Firma</th></tr>");
        // A null inspectorName leaves the coordinator's name cell empty. The other rows always
        // start empty.
        sb.AppendLine($"      <tr><td>Coordinatore Sicurezza (CSP/CSE)</td><td>{H(inspectorName ?? string.Empty)}</td><td class=\"firma-cell\"></td></tr>");
        sb.AppendLine("      <tr><td>Direttore di cantiere / Capo cantiere</td><td></td><td class=\"firma-cell\"></td></tr>");
        sb.AppendLine("      <tr><td>Responsabile sicurezza impresa</td><td></td><td class=\"firma-cell\"></td></tr>");
        sb.AppendLine("      <tr><td>Altro</td><td></td><td class=\"firma-cell\"></td></tr>");
        sb.AppendLine("    </table>");
        sb.AppendLine("  </section>");

        // ── Riepilogo numerico ────────────────────────────────────────────────
        sb.AppendLine("  <section class=\"data-section\">");
        sb.AppendLine("    <h2>RIEPILOGO VERIFICHE</h2>");
        sb.AppendLine("    <div class=\"stats-row\">");
        // Partial and pending items are shown separately from conformant ones, so a visit can show
        // 0 non-conformities without being fully verified.
        sb.AppendLine($"      <div class=\"stat-card stat-total\"><span>{total}</span><label>Totale</label></div>");
        sb.AppendLine($"      <div class=\"stat-card stat-ok\"><span>{ok}</span><label>Conformi</label></div>");
        sb.AppendLine($"      <div class=\"stat-card stat-nc\"><span>{nc}</span><label>Non conformi</label></div>");
        sb.AppendLine($"      <div class=\"stat-card stat-partial\"><span>{part}</span><label>Parziali</label></div>");
        sb.AppendLine($"      <div class=\"stat-card stat-pending\"><span>{pend}</span><label>Da verificare</label></div>");
        sb.AppendLine("    </div>");
        sb.AppendLine("  </section>");

        // ── Dettaglio per fase ────────────────────────────────────────────────
        sb.AppendLine("  <section class=\"data-section\">");
        sb.AppendLine("    <h2>STATO VERIFICHE PER FASE</h2>");
        sb.AppendLine("    <table class=\"phase-table\">");
        sb.AppendLine("      <tr><th>Fase</th><th>Livello</th><th>Conformi</th><th>Non conf.</th><th>Parziali</th><th>Pending</th></tr>");
        // Rows are grouped by phase and level together but sorted by phase name only. GroupBy
        // keeps first-appearance order and OrderBy is stable, so the levels of one phase stay in
        // checklist order.
        foreach (var group in items.GroupBy(i => (i.SectionName, i.LevelName)).OrderBy(g => g.Key.SectionName))
        {
            var gOk   = group.Count(i => i.Completion == CompletionState.Complete);
            var gNc   = group.Count(i => i.Completion == CompletionState.NonConformant);
            var gPart = group.Count(i => i.Completion == CompletionState.Partial);
            var gPend = group.Count(i => i.Completion == CompletionState.Pending);
            // Any non-conformity marks the row red even if other items are fine. The row is green
            // only when every item is Complete. For example, a group of 2 Complete and 1 Partial
            // gets no class.
            var rowCls = gNc > 0 ? "row-nc" : gOk == group.Count() ? "row-ok" : "";
            sb.AppendLine($"      <tr class=\"{rowCls}\">");
            sb.AppendLine($"        <td>{H(group.Key.SectionName)}</td>");
            sb.AppendLine($"        <td>{H(group.Key.LevelName)}</td>");
            sb.AppendLine($"        <td class=\"cell-ok\">{gOk}</td>");
            // The count is bold only when non-zero, so the red column stands out only for phases
            // that need action.
            sb.AppendLine($"        <td class=\"cell-nc\">{(gNc > 0 ? $"<strong>{gNc}</strong>" : "0")}</td>");
            sb.AppendLine($"        <td>{gPart}</td>");
            sb.AppendLine($"        <td class=\"cell-pending\">{gPend}</td>");
            sb.AppendLine("      </tr>");
        }
        sb.AppendLine("    </table>");
        sb.AppendLine("  </section>");

        // ── Non conformità (se presenti) ──────────────────────────────────────
        if (ncItems.Count > 0)
        {
            // This branch runs only when at least one item is NonConformant; otherwise the green
            // banner below replaces the whole section.
            sb.AppendLine("  <section class=\"nc-section\">");
            sb.AppendLine("    <h2>⚠ NON CONFORMITÀ RILEVATE — PRESCRIZIONI</h2>");
            sb.AppendLine($"    <p class=\"nc-count\">Totale non conformità: <strong>{ncItems.Count}</strong></p>");

            // The counter starts at 1 and goes up once per card, so numbers follow the
            // severity-sorted order, not the checklist order.
            int ncNumber = 1;
            foreach (var nci in ncItems)
            {
                // This compares enum values, so members whose underlying value is at least High's
                // get the red left border and all others get orange. The badge text comes from
                // SevLabel, not from this class.
                var sevCls = nci.Item.Severity >= RiskSeverity.High ? "nc-high" : "nc-medium";
                sb.AppendLine($"    <div class=\"nc-item {sevCls}\">");
                sb.AppendLine($"      <div class=\"nc-header\">");
                // D2 pads to two digits: 1 prints as "01", 12 as "12", and 100 as "100".
                sb.AppendLine($"        <span class=\"nc-number\">NC {ncNumber:D2}</span>");
                sb.AppendLine($"        <span class=\"nc-phase\">{H(nci.SectionName)} — {H(nci.LevelName)}</span>");
                sb.AppendLine($"        <span class=\"nc-sev\">{SevLabel(nci.Item.Severity)}</span>");
                sb.AppendLine($"        <span class=\"nc-norm\">{H(nci.Item.NormativeArticle)}</span>");
                sb.AppendLine("      </div>");
                sb.AppendLine($"      <div class=\"nc-text\">{H(nci.Item.CheckText)}</div>");
                // A note made only of whitespace is treated as absent, so no empty "Note:" line
                // appears.
                if (!string.IsNullOrWhiteSpace(nci.Note))
                    sb.AppendLine($"      <div class=\"nc-note\"><strong>Note:</strong> {H(nci.Note)}</div>");
                // This div is always emitted. A null or empty BIM context leaves it empty, because
                // H returns "".
                sb.AppendLine($"      <div class=\"nc-bim\">{H(nci.Item.BimContext)}</div>");

                // Campi da compilare a mano
                sb.AppendLine("      <div class=\"nc-action\">");
                sb.AppendLine("        <label>Prescrizione/Azione correttiva:</label>");
                sb.AppendLine("        <div class=\"action-field editable\">__________________________________________________</div>");
                sb.AppendLine("        <div class=\"deadline-row\">");
                sb.AppendLine("          <span>Scadenza: ___/___/______</span>");
                sb.AppendLine("          <span>Responsabile: _______________________</span>");
                sb.AppendLine("        </div>");
                sb.AppendLine("      </div>");
                sb.AppendLine("    </div>");
                ncNumber++;
            }
            sb.AppendLine("  </section>");
        }
        else
        {
            // The green banner appears only when no item is NonConformant; partial or pending
            // items do not stop it from showing.
            sb.AppendLine("  <section class=\"ok-section\">");
            sb.AppendLine("    <div class=\"ok-banner\">✓ Nessuna non conformità rilevata durante questa visita</div>");
            sb.AppendLine("  </section>");
        }

        // ── Osservazioni generali ─────────────────────────────────────────────
        sb.AppendLine("  <section class=\"data-section\">");
        sb.AppendLine("    <h2>OSSERVAZIONI GENERALI</h2>");
        sb.AppendLine("    <div class=\"obs-field editable\">");
        // The non-breaking spaces and line breaks give the box some height for handwriting,
        // alongside the min-height set in the CSS.
        sb.AppendLine("      &nbsp;<br>&nbsp;<br>&nbsp;<br>&nbsp;");
        sb.AppendLine("    </div>");
        sb.AppendLine("  </section>");

        // ── Prossima visita ───────────────────────────────────────────────────
        sb.AppendLine("  <section class=\"data-section\">");
        sb.AppendLine("    <h2>PROSSIMA VISITA PROGRAMMATA</h2>");
        sb.AppendLine("    <div class=\"data-grid\">");
        sb.AppendLine("      <div class=\"data-field\"><label>Data prevista</label><div class=\"field-value editable\">___/___/______</div></div>");
        sb.AppendLine("      <div class=\"data-field\"><label>Tema/Fase da verificare</label><div class=\"field-value editable\">_______________________________________________</div></div>");
        sb.AppendLine("    </div>");
        sb.AppendLine("  </section>");

        // ── Firme ─────────────────────────────────────────────────────────────
        sb.AppendLine("  <section class=\"signature-section\">");
        sb.AppendLine("    <h2>FIRME</h2>");
        sb.AppendLine("    <div class=\"signature-grid\">");
        sb.AppendLine("      <div class=\"sig-block\"><div class=\"sig-line\"></div><label>Coordinatore Sicurezza</label></div>");
        sb.AppendLine("      <div class=\"sig-block\"><div class=\"sig-line\"></div><label>Direttore / Capo cantiere</label></div>");
        sb.AppendLine("      <div class=\"sig-block\"><div class=\"sig-line\"></div><label>Resp. sicurezza impresa</label></div>");
        sb.AppendLine("    </div>");
        sb.AppendLine("  </section>");

        // ── Footer ────────────────────────────────────────────────────────────
        sb.AppendLine("  <footer>");
        // The corpus version is printed right after a literal "v" and ties the printed report to
        // the rule set it was checked against.
        sb.AppendLine($"    <span>Generato da EvroTec Safety · Corpus normativo v{doc.CorpusVersion}</span>");
        sb.AppendLine($"    <span>{now:dd/MM/yyyy HH:mm}</span>");
        sb.AppendLine("    <span>Il presente verbale ha valore legale ai sensi dell'Art. 92 D.Lgs. 81/2008</span>");
        sb.AppendLine("  </footer>");

        // This closes the .page wrapper that sets the on-screen width and is reset to full width
        // by the print media rules.
        sb.AppendLine("</div>"); // .page
        sb.AppendLine("<script>");
        sb.AppendLine("document.addEventListener('keydown', e => {");
        // The handler checks e.key against lowercase 'p' only. With Shift or Caps Lock the key is
        // 'P', nothing here fires, and the browser's default applies.
        sb.AppendLine("  if (e.ctrlKey && e.key === 'p') { e.preventDefault(); window.print(); }");
        sb.AppendLine("});");
        sb.AppendLine("</script>");
        sb.AppendLine("</body></html>");

        // The result is only the markup; Export decides where it goes and how it is encoded.
        return sb.ToString();
    }

    private static string VerbaleCSS() => """

:root {
  --navy: #1B2D5B; --teal: #006D77; --gold: #C9A84C;
  --high: #C0392B; --medium: #D35400; --low: #1E8449;
  --bg: #F4F6F9; --card: #fff; --border: #DDE1E9; --text: #1A1A2E; --muted: #6B7280;
}
* { box-sizing: border-box; margin: 0; padding: 0; }
body { font-family: 'Segoe UI', sans-serif; background: var(--bg); color: var(--text); font-size: 13px; }
.page { max-width: 900px; margin: 0 auto; padding: 20px 24px; background: var(--card); min-height: 100vh; }

/* Header */
.verbale-header { display: flex; justify-content: space-between; align-items: flex-start;
  border-bottom: 3px solid var(--navy); padding-bottom: 16px; margin-bottom: 20px; }
.brand { font-size: 10px; letter-spacing: 2px; text-transform: uppercase; color: var(--gold); margin-bottom: 4px; }
h1 { font-size: 17px; font-weight: 800; color: var(--navy); letter-spacing: .5px; }
.legal-ref { font-size: 11px; color: var(--muted); margin-top: 3px; }
.header-right { text-align: right; font-size: 12px; color: var(--muted); line-height: 1.8; }
.doc-number { font-weight: 700; color: var(--navy); font-size: 13px; }

/* Sections */
section { margin-bottom: 20px; }
section h2 { font-size: 11px; font-weight: 700; letter-spacing: 1px; text-transform: uppercase;
  color: var(--navy); border-bottom: 1px solid var(--border); padding-bottom: 5px; margin-bottom: 12px; }

/* Data grid */
.data-grid { display: grid; grid-template-columns: 1fr 1fr; gap: 10px; }
.data-field label { font-size: 10px; font-weight: 600; color: var(--muted); text-transform: uppercase; display: block; margin-bottom: 3px; }
.field-value { font-size: 12px; padding: 5px 8px; border-bottom: 1px solid var(--border); min-height: 26px; }
.editable { border-bottom: 1px solid #aaa; }

/* Tables */
.presenti-table, .phase-table { width: 100%; border-collapse: collapse; font-size: 12px; }
.presenti-table th, .phase-table th { background: var(--navy); color: white; padding: 6px 10px; text-align: left; font-size: 11px; }
.presenti-table td, .phase-table td { padding: 7px 10px; border-bottom: 1px solid var(--border); }
.presenti-table tr:nth-child(even), .phase-table tr:nth-child(even) { background: #F8F9FA; }
.firma-cell { width: 120px; border-bottom: 1px solid #aaa !important; }
.cell-ok { color: var(--low); font-weight: 600; }
.cell-nc { color: var(--high); }
.cell-pending { color: var(--muted); }
.row-nc { background: #FEF5F5 !important; }
.row-ok { background: #F0FAF0 !important; }

/* Stats */
.stats-row { display: flex; gap: 12px; flex-wrap: wrap; }
.stat-card { flex: 1; min-width: 80px; text-align: center; padding: 12px 8px; border-radius: 8px; border: 1px solid var(--border); }
.stat-card span { display: block; font-size: 28px; font-weight: 800; }
.stat-card label { font-size: 11px; color: var(--muted); }
.stat-total { border-color: var(--navy); }
.stat-total span { color: var(--navy); }
.stat-ok span { color: var(--low); }
.stat-nc { border-color: var(--high); background: #FEF5F5; }
.stat-nc span { color: var(--high); }
.stat-partial span { color: var(--medium); }
.stat-pending span { color: var(--muted); }

/* Non conformità */
.nc-section { margin-bottom: 20px; }
.nc-section h2 { color: var(--high); border-color: var(--high); }
.nc-count { font-size: 12px; color: var(--muted); margin-bottom: 12px; }
.nc-item { border: 1px solid var(--border); border-radius: 6px; margin-bottom: 12px; overflow: hidden; }
.nc-high { border-left: 4px solid var(--high); }
.nc-medium { border-left: 4px solid var(--medium); }
.nc-header { display: flex; align-items: center; gap: 10px; padding: 8px 12px; background: #FEF5F5; flex-wrap: wrap; }
.nc-number { font-size: 11px; font-weight: 800; color: var(--high); min-width: 36px; }
.nc-phase { font-size: 12px; font-weight: 600; color: var(--navy); }
.nc-sev { font-size: 10px; background: var(--high); color: white; padding: 2px 7px; border-radius: 10px; }
.nc-norm { font-size: 11px; color: var(--teal); margin-left: auto; }
.nc-text { padding: 10px 12px; font-size: 13px; }
.nc-note { padding: 4px 12px 8px; font-size: 12px; color: var(--muted); font-style: italic; }
.nc-bim { padding: 0 12px 8px; font-size: 11px; color: var(--muted); }
.nc-action { background: #FFFBF0; border-top: 1px dashed var(--border); padding: 10px 12px; }
.nc-action label { font-size: 11px; font-weight: 600; color: var(--navy); display: block; margin-bottom: 5px; }
.action-field { border-bottom: 1px solid #aaa; min-height: 24px; margin-bottom: 8px; }
.deadline-row { display: flex; gap: 24px; font-size: 11px; color: var(--muted); }

/* OK banner */
.ok-section { margin-bottom: 20px; }
.ok-banner { background: #EAFAF1; border: 1px solid var(--low); border-radius: 8px; padding: 16px 20px;
  color: var(--low); font-weight: 700; font-size: 14px; text-align: center; }

/* Observations */
.obs-field { border: 1px solid var(--border); border-radius: 6px; min-height: 80px; padding: 8px 12px; font-size: 12px; }

/* Signatures */
.signature-grid { display: grid; grid-template-columns: repeat(3, 1fr); gap: 20px; margin-top: 8px; }
.sig-block { text-align: center; }
.sig-line { border-bottom: 1.5px solid var(--text); margin-bottom: 6px; height: 48px; }
.sig-block label { font-size: 11px; color: var(--muted); }

/* Footer */
footer { border-top: 1px solid var(--border); margin-top: 24px; padding-top: 10px;
  display: flex; justify-content: space-between; font-size: 10px; color: var(--muted); flex-wrap: wrap; gap: 4px; }

/* Print */
@media print {
  body { background: white; }
  .page { padding: 0; max-width: 100%; }
  section { break-inside: avoid; }
  .nc-item { break-inside: avoid; }
  .signature-section { margin-top: 32px; }
  .editable { border-bottom: 1px solid #999; }
}
""";

    // ── Util ──────────────────────────────────────────────────────────────────

    private static string H(string? s)
    {
        // Null and empty input both give "", so callers can pass optional fields directly without
        // null checks.
        if (string.IsNullOrEmpty(s)) return "";
        // '&' must be replaced first; otherwise the entities produced by the later replacements
        // would have their own '&' escaped again, so "<" would come out as "&amp;lt;". Single
        // quotes are not escaped, which is fine only as long as output stays in text content or
        // double-quoted attributes.
        return s.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;");
    }

    /// <summary>
    /// The discard arm covers Low and any other value, so every severity gets a label.
    /// </summary>
    private static string SevLabel(RiskSeverity s) => s switch
    {
        RiskSeverity.Critical => "CRITICO",
        RiskSeverity.High     => "ALTO",
        RiskSeverity.Medium   => "MEDIO",
        _                     => "BASSO"
    };

    /// <summary>
    /// char.IsLetterOrDigit is Unicode-aware, so accented letters survive ("Città" stays "Città"),
    /// while spaces, hyphens and path separators are dropped. At most 30 kept characters are used.
    /// A name with no letters, digits or underscores gives an empty segment, not "Progetto".
    /// </summary>
    private static string Sanitize(string? s) =>
        string.IsNullOrWhiteSpace(s) ? "Progetto" :
        new string(s.Where(c => char.IsLetterOrDigit(c) || c == '_').Take(30).ToArray());
}

/// <summary>Dati di una singola voce del verbale.</summary>
public sealed record VerbaleItem(
    ChecklistItem  Item,
    CompletionState Completion,
    string         Note,
    string         SectionName,
    string         LevelName);
