using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace EvroTec.Safety
{
	public sealed class RtfChecklistExporter : IChecklistExporter
	{
		public ExportFormat Format => ExportFormat.Rtf;

		// Colori RTF (indice RGB in \colortbl)
		// Nota: indice 0 è riservato (default), quindi i nostri parti da 1
		private const int ColBlack = 1;
		/// <summary>
		/// Each value must match the position of its entry in BuildColorTable; reordering either
		/// one silently changes the printed colours.
		/// </summary>
		private const int ColGray = 2;
		private const int ColRed = 3;
		private const int ColOrange = 4;
		private const int ColGreen = 5;
		private const int ColBlue = 6;
		private const int ColWhite = 7;

		/// <summary>
		/// projectName only affects the file name; the header still prints doc.ProjectName.
		/// </summary>
		public string Export(
			ChecklistDocument doc,
			string outputFolder = null,
			string projectName = null)
		{
			if (doc == null) throw new ArgumentNullException(nameof(doc));

			// Falls back to the user's Documents folder; CreateDirectory does nothing if the
			// folder already exists.
			outputFolder ??= Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
			Directory.CreateDirectory(outputFolder);

			// Example: "Torre A/B" loses the '/' and becomes "Torre_AB", giving
			// Checklist_Sicurezza_Torre_AB_ followed by the yyyy-MM-dd date. A second export for
			// the same project on the same day overwrites the first file.
			string safeProject = SanitizeFileName(projectName ?? doc.ProjectName);
			string dateStr = doc.GeneratedAt.ToString("yyyy-MM-dd");
			string fileName = $"Checklist_Sicurezza_{safeProject}_{dateStr}.rtf";
			string fullPath = Path.Combine(outputFolder, fileName);

			// Text from EscapeRtf and literals such as "—" or accented letters may still hold
			// non-ASCII chars; without EncodeNonAscii, Encoding.ASCII would write them as '?'.
			string content = EncodeNonAscii(BuildRtf(doc));
			File.WriteAllText(fullPath, content, Encoding.ASCII);
			return fullPath;
		}

		// ════════════════════════════════════════════════════════
		//  BUILD RTF
		// ════════════════════════════════════════════════════════

		private static string BuildRtf(ChecklistDocument doc)
		{
			var sb = new StringBuilder();

			sb.Append(@"{\rtf1\ansi\ansicpg1252\deff0");
			sb.Append(@"{\fonttbl{\f0\fswiss\fcharset0 Calibri;}{\f1\fmodern\fcharset0 Consolas;}}");
			sb.AppendLine(BuildColorTable());
			// Sizes are in twips (1440 per inch): 15840 x 12240 is an 11 x 8.5 inch landscape page
			// with 1-inch margins.
			sb.Append(@"\widowctrl\wpaper15840\wpaperh12240\margl1440\margr1440\margt1440\margb1440");
			sb.AppendLine();

			AppendHeader(sb, doc);

			foreach (var section in doc.Sections)
				AppendSection(sb, section);

			AppendDpiSummary(sb, doc);
			AppendNormativeSummary(sb, doc);
			AppendFooter(sb, doc);

			// Closes the group opened by {\rtf1, so it must come last.
			sb.Append('}');
			return sb.ToString();
		}

		private static string BuildColorTable()
		{
			// The leading ";" is the empty default entry 0, so the first RGB triple becomes index
			// 1.
			return @"{\colortbl ;" +
				   @"\red0\green0\blue0;" +      // 1: Black
				   @"\red100\green100\blue100;" + // 2: Gray60
				   @"\red192\green0\blue0;" +      // 3: Red
				   @"\red200\green100\blue0;" +    // 4: Orange
				   @"\red0\green128\blue0;" +      // 5: Green
				   @"\red0\green70\blue127;" +     // 6: Blue
				   @"\red255\green255\blue255;" +  // 7: White
				   @"}";
		}

		// ════════════════════════════════════════════════════════
		//  SEZIONI
		// ════════════════════════════════════════════════════════

		private static void AppendHeader(StringBuilder sb, ChecklistDocument doc)
		{
			sb.AppendLine(@"\pard\sb240\sa120\qc");
			// \fs takes half-points, so \fs36 is 18 pt. The trailing \cf resets the colour to
			// black inside the group.
			sb.AppendLine(Rtf(@"\f0\fs36\b\cf" + ColBlue + @" CHECKLIST SICUREZZA CANTIERE\b0\cf" + ColBlack));
			sb.AppendLine(@"\par");

			// The project line is left out when the name is blank.
			if (!string.IsNullOrWhiteSpace(doc.ProjectName))
			{
				sb.AppendLine(@"\pard\sb0\sa60\qc");
				sb.AppendLine(Rtf(@"\f0\fs24\b " + EscapeRtf(doc.ProjectName) + @"\b0"));
				sb.AppendLine(@"\par");
			}

			sb.AppendLine(@"\pard\sb0\sa60\qc");
			sb.AppendLine(Rtf($@"\f0\fs18\cf{ColGray} " +
				$"Generata il {doc.GeneratedAt:dd/MM/yyyy} alle {doc.GeneratedAt:HH:mm}  |  " +
				$"Corpus normativo v{doc.CorpusVersion}  |  " +
				$"{doc.TotalItems} voci  |  {doc.HighRiskItems} ALTO rischio" +
				$@"\cf{ColBlack}"));
			sb.AppendLine(@"\par");

			AppendRule(sb);
			sb.AppendLine(@"\pard\sb120\sa60\ql");
			sb.AppendLine(Rtf($@"\f0\fs18\b Legenda severità:\b0   " +
				$@"\cf{ColRed}\b \u9632? CRITICO / ALTO\b0\cf{ColBlack}   " +
				$@"\cf{ColOrange}\b \u9632? MEDIO\b0\cf{ColBlack}   " +
				$@"\cf{ColGreen}\b \u9632? BASSO\b0\cf{ColBlack}"));
			sb.AppendLine(@"\par");
			AppendRule(sb);
		}

		private static void AppendSection(StringBuilder sb, ChecklistSection section)
		{
			sb.AppendLine(@"\pard\sb240\sa60\ql");
			string sevLabel = SeverityLabel(section.MaxSeverity);
			int sevColor = SeverityColor(section.MaxSeverity);

			sb.AppendLine(Rtf($@"\f0\fs22\b\cf{ColBlue} {EscapeRtf(section.PhaseName)}\cf{ColBlack}  —  " +
							  $@"\cf{ColGray}\fs18 {EscapeRtf(section.LevelName)}\cf{ColBlack}\b0\fs18"));
			sb.AppendLine(@"\par");

			sb.AppendLine(@"\pard\sb0\sa40\ql");
			var meta = new List<string>();
			// Only positive values are shown; if both are zero the metadata paragraph is left out
			// entirely.
			if (section.MaxHeightM > 0) meta.Add($"Quota max: {section.MaxHeightM:F2} m");
			if (section.TotalAreaM2 > 0) meta.Add($"Superficie: {section.TotalAreaM2:F0} m²");
			if (meta.Count > 0)
			{
				sb.AppendLine(Rtf($@"\f0\fs16\cf{ColGray} {string.Join("  |  ", meta)}\cf{ColBlack}"));
				sb.AppendLine(@"\par");
			}

			sb.AppendLine(Rtf($@"\f0\fs18\cf{sevColor}\b [{sevLabel}]\b0\cf{ColBlack}  " +
							  $@"\cf{ColGray} {section.Items.Count} verifiche — " +
							  $@"Norme: {string.Join(", ", section.NormativeArticles)}\cf{ColBlack}"));
			sb.AppendLine(@"\par");

			// Items are ordered by descending numeric enum value. OrderByDescending is stable, so
			// items with equal severity keep their source order.
			foreach (var item in section.Items.OrderByDescending(i => i.Severity))
				AppendItem(sb, item);

			// Collective measures print through ToString, so they show their enum or type names.
			if (section.AggregatedCollective.Count > 0)
			{
				sb.AppendLine(@"\pard\sb80\sa40\ql\li360");
				sb.AppendLine(Rtf($@"\f0\fs16\cf{ColGray}\i Misure collettive: {string.Join(", ", section.AggregatedCollective.Select(c => c.ToString()))}\i0\cf{ColBlack}"));
				sb.AppendLine(@"\par");
			}

			AppendRule(sb);
		}

		private static void AppendItem(StringBuilder sb, ChecklistItem item)
		{
			int sevColor = SeverityColor(item.Severity);
			string sevCode = SeverityCode(item.Severity);

			// \li360\fi-360 makes a hanging indent: the checkbox starts at the margin and wrapped
			// lines align 360 twips in.
			sb.AppendLine(@"\pard\sb60\sa0\ql\li360\fi-360");
			// Checkbox + testo
			sb.AppendLine(Rtf($@"\f0\fs18  \u9633?  \cf{sevColor}\b [{sevCode}]\b0\cf{ColBlack}  {EscapeRtf(item.CheckText)}"));
			sb.AppendLine(@"\par");

			// \li720 indents details and notes one step further than the checkbox text.
			sb.AppendLine(@"\pard\sb0\sa40\ql\li720");
			var details = new List<string>();
			if (!string.IsNullOrEmpty(item.NormativeArticle)) details.Add("Norma: " + item.NormativeArticle);
			if (item.RequiredDpi.Count > 0) details.Add("DPI: " + string.Join(", ", item.RequiredDpi.Select(DpiShortName)));
			if (!string.IsNullOrEmpty(item.BimContext)) details.Add("BIM: " + item.BimContext);

			// A details line is written only if at least one of norm, DPI or BIM context is
			// present; the Note line always follows.
			if (details.Count > 0)
			{
				sb.AppendLine(Rtf($@"\f0\fs14\cf{ColGray} {EscapeRtf(string.Join("   ", details))}\cf{ColBlack}"));
				sb.AppendLine(@"\par");
			}

			// Riga note per l'ispettore
			sb.AppendLine(@"\pard\sb0\sa60\ql\li720");
			sb.AppendLine(Rtf($@"\f0\fs14\cf{ColGray} Note: _______________________________________________\cf{ColBlack}"));
			sb.AppendLine(@"\par");
		}

		private static void AppendDpiSummary(StringBuilder sb, ChecklistDocument doc)
		{
			// With no DPI at all, the whole summary and its rule are skipped.
			if (doc.AllDpi.Count == 0) return;

			sb.AppendLine(@"\pard\sb240\sa80\ql");
			sb.AppendLine(Rtf($@"\f0\fs20\b\cf{ColBlue} RIEPILOGO DPI COMPLESSIVO\cf{ColBlack}\b0"));
			sb.AppendLine(@"\par");

			foreach (var dpi in doc.AllDpi)
			{
				// Each DPI gets its own checkbox paragraph, using the long name with its standard
				// reference.
				sb.AppendLine(@"\pard\sb40\sa0\ql\li360\fi-360");
				sb.AppendLine(Rtf(@"\f0\fs18  \u9633?  " + EscapeRtf(DpiDisplayName(dpi))));
				sb.AppendLine(@"\par");
			}

			AppendRule(sb);
		}

		private static void AppendNormativeSummary(StringBuilder sb, ChecklistDocument doc)
		{
			// Skipped when no articles are listed; otherwise all of them go on one line separated
			// by " · ".
			if (doc.AllNormativeArticles.Count == 0) return;

			sb.AppendLine(@"\pard\sb120\sa60\ql");
			sb.AppendLine(Rtf($@"\f0\fs18\b\cf{ColBlue} ARTICOLI NORMATIVI ATTIVI\b0\cf{ColBlack}   " +
							  $@"\fs16\cf{ColGray}{string.Join("  ·  ", doc.AllNormativeArticles)}\cf{ColBlack}"));
			sb.AppendLine(@"\par");
			AppendRule(sb);
		}

		private static void AppendFooter(StringBuilder sb, ChecklistDocument doc)
		{
			sb.AppendLine(@"\pard\sb120\sa60\qc");
			sb.AppendLine(Rtf($@"\f0\fs14\cf{ColGray}\i " +
				$"Documento generato automaticamente da EvroTec Safety · " +
				$"Corpus normativo v{doc.CorpusVersion} · " +
				$"Verificare con CSP qualificato prima dell'uso operativo." +
				$@"\i0\cf{ColBlack}"));
			sb.AppendLine(@"\par");
			sb.AppendLine(@"\pard\sb0\sa60\qc");
			sb.AppendLine(Rtf($@"\f0\fs14\cf{ColGray}\i " +
				$"Generata il {doc.GeneratedAt:dd/MM/yyyy HH:mm} · " +
				$"Ogni voce ha ID univoco (es. {doc.Sections.FirstOrDefault()?.Items.FirstOrDefault()?.Id ?? "CH_XXX_RISKCODE_001"}) per i verbali di visita." +
				$@"\i0\cf{ColBlack}"));
			sb.AppendLine(@"\par");
		}

		// Separatore decorativo full-width: usare SOLO per sezioni/riepilogo, mai tra una voce e l'altra
		private static void AppendRule(StringBuilder sb)
		{
			// The rule is the bottom border (\brdrb single, 10 twips wide, 20 twips gap) of an
			// empty paragraph, which the \par on the next line ends.
			sb.AppendLine(@"\pard\sb60\sa60");
			sb.AppendLine(@"\brdrb\brdrs\brdrw10\brsp20 \par");
		}

		// ════════════════════════════════════════════════════════
		//  HELPERS
		// ════════════════════════════════════════════════════════

		private static string Rtf(string content) => @"{" + content + @"}";

		/// <summary>
		/// Backslash must be replaced first; otherwise the backslashes added by the later
		/// replacements would be doubled. Example: "{a}" becomes "\{a\}". Null or empty input gives
		/// "".
		/// </summary>
		private static string EscapeRtf(string s)
		{
			if (string.IsNullOrEmpty(s)) return string.Empty;
			return s
				.Replace(@"\", @"\\")
				.Replace("{", @"\{")
				.Replace("}", @"\}")
				.Replace("°", @"\u176?")
				.Replace("²", @"\u178?")
				.Replace("³", @"\u179?")
				.Replace("→", @"\u8594?")
				.Replace("≥", @"\u8805?")
				.Replace("≤", @"\u8804?");
		}

		private static string EncodeNonAscii(string s)
		{
			var sb = new StringBuilder(s.Length);
			foreach (char c in s)
			{
				if (c < 128) sb.Append(c);
				else sb.Append(@"\u").Append((short)c).Append('?');
			}
			return sb.ToString();
		}

		/// <summary>
		/// Critical and High share red; Low and any other value fall to green.
		/// </summary>
		private static int SeverityColor(RiskSeverity s) => s switch
		{
			RiskSeverity.Critical => ColRed,
			RiskSeverity.High => ColRed,
			RiskSeverity.Medium => ColOrange,
			_ => ColGreen,
		};

		private static string SeverityLabel(RiskSeverity s) => s switch
		{
			RiskSeverity.Critical => "CRITICO",
			RiskSeverity.High => "ALTO",
			RiskSeverity.Medium => "MEDIO",
			_ => "BASSO",
		};

		private static string SeverityCode(RiskSeverity s) => s switch
		{
			RiskSeverity.Critical => "CRI",
			RiskSeverity.High => "ALT",
			RiskSeverity.Medium => "MED",
			_ => "BAS",
		};

		/// <summary>
		/// Values with no case, such as GuantiAntivibrazioni, print their enum name.
		/// </summary>
		private static string DpiShortName(DpiType d) => d switch
		{
			DpiType.CascoProtettivo => "Casco",
			DpiType.ScarpeAntinfortunistiche => "Scarpe S3",
			DpiType.GuantiProtezione => "Guanti",
			DpiType.ImbragaturaSicurezza => "Imbragatura",
			DpiType.LineaVitaTemporanea => "Fune vita",
			DpiType.LineaVitaPermanente => "Linea vita EN795",
			DpiType.MascheraFiltroP2 => "Maschera P2",
			DpiType.MascheraFiltroP3 => "Maschera P3",
			DpiType.MascheraChimica => "Maschera chimica",
			DpiType.ProtezioniFoniche => "Cuffie",
			DpiType.OcchialiProtezione => "Occhiali",
			DpiType.VesteDiSegnalazione => "Gilet",
			_ => d.ToString(),
		};

		/// <summary>
		/// Long form used in the DPI summary, with the EN standard for each item.
		/// </summary>
		private static string DpiDisplayName(DpiType d) => d switch
		{
			DpiType.CascoProtettivo => "Casco protettivo (EN 397)",
			DpiType.ScarpeAntinfortunistiche => "Scarpe antinfortunistiche S3 (EN ISO 20345)",
			DpiType.GuantiProtezione => "Guanti da lavoro (EN 388)",
			DpiType.ImbragaturaSicurezza => "Imbragatura anticaduta (EN 361)",
			DpiType.LineaVitaTemporanea => "Fune di trattenuta (EN 354+355)",
			DpiType.LineaVitaPermanente => "Linea vita permanente (EN 795)",
			DpiType.MascheraFiltroP2 => "Maschera filtrante P2 (EN 149) — polveri",
			DpiType.MascheraFiltroP3 => "Maschera filtrante P3 (EN 149) — ambienti confinati",
			DpiType.MascheraChimica => "Semimaschera con filtro (EN 14387) — agenti chimici",
			DpiType.ProtezioniFoniche => "Protezioni auricolari (EN 352)",
			DpiType.OcchialiProtezione => "Occhiali di protezione (EN 166)",
			DpiType.VesteDiSegnalazione => "Indumento alta visibilità (EN ISO 20471)",
			DpiType.GuantiAntivibrazioni => "Guanti antivibrazioni (EN ISO 10819)",
			_ => d.ToString(),
		};

		/// <summary>
		/// Keeps letters, digits, '_', '-' and spaces, cuts to 40 chars, trims, then turns spaces
		/// into '_'. A name with only symbols, e.g. "///", passes the blank check but ends as an
		/// empty string, not "Progetto".
		/// </summary>
		private static string SanitizeFileName(string name)
		{
			if (string.IsNullOrWhiteSpace(name)) return "Progetto";
			return new string(name.Where(c => char.IsLetterOrDigit(c) || c == '_' || c == '-' || c == ' ')
								  .Take(40).ToArray()).Trim().Replace(' ', '_');
		}
	}
}
