/*
 * Provides AutoCAD commands to list, choose, create and delete named plot profiles kept in the
 * drawing database through PlotProfileRepository. Each command first reads the profiles in a short
 * transaction, then talks to the user through the Editor. Any change is then written in a separate
 * transaction under a document lock. The name "DEFAULT" is handled specially: it is the fallback
 * active name, it cannot be used for a new profile and it is never offered for deletion. The
 * prompt helpers return null or a -1 enum value on Esc, so a command can stop before anything is
 * saved.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using System.Text;

namespace EvroTec.Core.BIM.Commands;

/// <summary>
/// Comandi AutoCAD per la gestione dei profili di plot 2D.
/// </summary>
public class BimPlotProfileCommands
{
	/// <summary>
	/// Comando AutoCAD: <c>BIM_PLOT_PROFILE_LIST</c> — Elenca tutti i profili disponibili.
	/// </summary>
	[CommandMethod("BIM_PLOT_PROFILE_LIST")]
	public void ProfileList()
	{
		// Each command works on whichever drawing is active when it runs.
		Document  doc  = Application.DocumentManager.MdiActiveDocument;
		Database  db   = doc.Database;
		Editor    ed   = doc.Editor;

		List<PlotProfile> profiles;
		string            activeName;

		// Only reads are made here, and the transaction is committed rather than left to abort on
		// dispose.
		using (Transaction tr = db.TransactionManager.StartTransaction())
		{
			profiles   = PlotProfileRepository.GetAll(db, tr);
			// When no active profile is stored, "DEFAULT" is used for marking, so a profile
			// literally named DEFAULT is then flagged as active.
			activeName = PlotProfileRepository.GetActive(db, tr)?.Name ?? "DEFAULT";
			tr.Commit();
		}

		StringBuilder sb = new();
		sb.AppendLine("\n╔══════════════════════════════════════════════════════");
		sb.AppendLine("║  BIM_PLOT — Profili disponibili");
		sb.AppendLine("╠══════════════════════════════════════════════════════");

		foreach (PlotProfile p in profiles)
		{
			// The comparison ignores case, so a stored active name "docfa" still marks the profile
			// "DOCFA".
			string marker = string.Equals(p.Name, activeName, StringComparison.OrdinalIgnoreCase)
				? " ◄ ATTIVO"
				: "";

			sb.AppendLine($"║  [{p.Name}]{marker}");
			// Suffix profiles show their suffix; every other output mode shows the mapping count
			// and the fallback suffix instead.
			sb.AppendLine($"║    Output  : {p.OutputMode}{(p.OutputMode == PlotOutputMode.Suffix ? $" (suffisso: '{p.Suffix}')" : $" ({p.LayerMap.Count} mapping, fallback: '{p.FallbackSuffix}')")}");
			sb.AppendLine($"║    Colore  : {DescribeColorMode(p.ColorMode)}");

			if (!string.IsNullOrEmpty(p.Description))
				sb.AppendLine($"║    Note    : {p.Description}");

			// The individual mappings are printed only for Mapped profiles with at least one
			// entry; an empty map shows just "0 mapping" on the line above.
			if (p.OutputMode == PlotOutputMode.Mapped && p.LayerMap.Count > 0)
			{
				sb.AppendLine("║    Mapping layer:");
				foreach (var (pattern, destLayer) in p.LayerMap)
					sb.AppendLine($"║      '{pattern}' → '{destLayer}'");
			}

			sb.AppendLine("║  ─────────────────────────────────────────────");
		}

		sb.AppendLine("╚══════════════════════════════════════════════════════");
		sb.AppendLine("  Usa BIM_PLOT_PROFILE_SET per cambiare il profilo attivo.");
		ed.WriteMessage(sb.ToString());
	}

	/// <summary>
	/// Comando AutoCAD: <c>BIM_PLOT_PROFILE_SET</c> — Seleziona il profilo attivo.
	/// </summary>
	[CommandMethod("BIM_PLOT_PROFILE_SET")]
	public void ProfileSet()
	{
		Document doc = Application.DocumentManager.MdiActiveDocument;
		Database db  = doc.Database;
		Editor   ed  = doc.Editor;

		List<PlotProfile> profiles;
		using (Transaction tr = db.TransactionManager.StartTransaction())
		{
			profiles = PlotProfileRepository.GetAll(db, tr);
			tr.Commit();
		}

		// Returns before building the keyword prompt, which would otherwise offer no choices.
		if (profiles.Count == 0)
		{
			ed.WriteMessage("\n[BIM_PLOT_PROFILE_SET] Nessun profilo disponibile. Usa BIM_PLOT_PROFILE_ADD per crearne uno.");
			return;
		}

		string currentActive = GetActiveProfileName(db);

		// The prompt lists the names joined by "/" and shows the current active name as the
		// default, e.g. "Profilo attivo [DEFAULT/DOCFA] <DEFAULT>: ".
		PromptKeywordOptions opts = new($"\nProfilo attivo [{string.Join("/", GetProfileNames(profiles))}]" +
			$" <{currentActive}>: ")
		{
			AllowNone = true,
		};

		// Each profile name is registered as a keyword, so the Editor accepts only those names.
		foreach (PlotProfile p in profiles)
			opts.Keywords.Add(p.Name);

		PromptResult result = ed.GetKeywords(opts);
		if (result.Status == PromptStatus.Cancel) return;

		// Pressing Enter keeps the current active name, which is then written again below.
		string selectedName = result.Status == PromptStatus.None
			? currentActive
			: result.StringResult;

		// If the active name is the "DEFAULT" fallback and no profile has that name, pressing
		// Enter ends here with "not found".
		PlotProfile? selected = profiles.Find(p =>
			string.Equals(p.Name, selectedName, StringComparison.OrdinalIgnoreCase));

		if (selected is null)
		{
			ed.WriteMessage($"\n[BIM_PLOT_PROFILE_SET] Profilo '{selectedName}' non trovato.");
			return;
		}

		// Writing to the database requires the document lock, which is taken before the
		// transaction is opened.
		using (doc.LockDocument())
		using (Transaction tr = db.TransactionManager.StartTransaction())
		{
			PlotProfileRepository.SetActive(db, tr, selectedName);
			tr.Commit();
		}

		ed.WriteMessage($"\n[BIM_PLOT_PROFILE_SET] ✓ Profilo attivo: '{selectedName}'. " +
			"Il prossimo BIM_PLOT o BIM_PLOT_UPDATE userà questo profilo.");
	}

	/// <summary>
	/// Comando AutoCAD: <c>BIM_PLOT_PROFILE_ADD</c> — Crea un nuovo profilo in modalità guidata.
	/// </summary>
	[CommandMethod("BIM_PLOT_PROFILE_ADD")]
	public void ProfileAdd()
	{
		Document doc = Application.DocumentManager.MdiActiveDocument;
		Database db  = doc.Database;
		Editor   ed  = doc.Editor;

		ed.WriteMessage("\n[BIM_PLOT_PROFILE_ADD] Creazione nuovo profilo.");
		ed.WriteMessage("\n  Premi ESC in qualsiasi momento per annullare.\n");

		// Nome profilo
		string name = PromptString(ed, "Nome profilo (es. STRUTTURALE, DOCFA): ", "");
		// A null result means Esc, so the command ends before any profile is built.
		if (name is null) return;
		// DEFAULT is rejected in any letter case.
		if (string.Equals(name, "DEFAULT", StringComparison.OrdinalIgnoreCase))
		{
			ed.WriteMessage("\n  Il nome DEFAULT è riservato. Scegli un altro nome.");
			return;
		}

		// Descrizione
		string desc = PromptString(ed, "Descrizione (opzionale, Invio per saltare): ", "");
		if (desc is null) return;

		// Tipo colore
		PlotColorMode colorMode = PromptColorMode(ed);
		// -1 is the helper's Esc value, which lies outside the named enum values.
		if (colorMode == (PlotColorMode)(-1)) return;

		// Tipo output
		PlotOutputMode outputMode = PromptOutputMode(ed);
		if (outputMode == (PlotOutputMode)(-1)) return;

		// The builder collects the fields, and Build runs only after every prompt has succeeded,
		// so Esc at any step leaves the database untouched.
		PlotProfile.ProfileBuilder builder = PlotProfile.Builder
			.WithName(name)
			.WithDescription(desc)
			.WithColorMode(colorMode)
			.WithOutputMode(outputMode);

		if (outputMode == PlotOutputMode.Suffix)
		{
			string suffix = PromptString(ed, "Suffisso layer (es. '_CAT', Invio = nessun suffisso): ", "");
			if (suffix is null) return;
			builder.WithSuffix(suffix);
		}
		else
		{
			// Mapping layer
			ed.WriteMessage("\n  Inserisci i mapping layer (pattern wildcard → layer destinazione).");
			ed.WriteMessage("\n  Esempi: '*WALL*' → 'MURI',  '*FLOOR*' → 'PAVIMENTO'");
			ed.WriteMessage("\n  Premi Invio su un pattern vuoto per terminare i mapping.\n");

			int mappingCount = 0;
			// A blank pattern ends the loop. A pattern with a blank destination is dropped without
			// being counted, so the next prompt repeats the same number. For example,
			// "*WALL*"→"MURI", then "*X*"→"", then "" gives one mapping, and "#2" is asked twice.
			while (true)
			{
				string pattern = PromptString(ed, $"  Pattern #{mappingCount + 1} (Invio per terminare): ", "");
				if (pattern is null) return;
				if (string.IsNullOrWhiteSpace(pattern)) break;

				string dest = PromptString(ed, $"  Layer destinazione per '{pattern}': ", "");
				if (dest is null) return;
				if (!string.IsNullOrWhiteSpace(dest))
				{
					// Trimmed values are stored, even though the prompt echoed the untrimmed
					// pattern.
					builder.MapLayer(pattern.Trim(), dest.Trim());
					mappingCount++;
				}
			}

			// The fallback suffix is asked for even when no mapping was entered.
			string fallback = PromptString(ed, "Suffisso fallback se nessun pattern fa match (Invio = nessuno): ", "");
			if (fallback is null) return;
			builder.WithFallbackSuffix(fallback);
		}

		PlotProfile profile = builder.Build();

		using (doc.LockDocument())
		using (Transaction tr = db.TransactionManager.StartTransaction())
		{
			// The new profile is only saved and does not become active, which is why the message
			// below points to BIM_PLOT_PROFILE_SET.
			PlotProfileRepository.Save(db, tr, profile);
			tr.Commit();
		}

		ed.WriteMessage($"\n[BIM_PLOT_PROFILE_ADD] ✓ Profilo '{name}' creato.");
		ed.WriteMessage("\n  Usa BIM_PLOT_PROFILE_SET per renderlo attivo.");
	}

	/// <summary>
	/// Comando AutoCAD: <c>BIM_PLOT_PROFILE_DELETE</c> — Elimina un profilo non-default.
	/// </summary>
	[CommandMethod("BIM_PLOT_PROFILE_DELETE")]
	public void ProfileDelete()
	{
		Document doc = Application.DocumentManager.MdiActiveDocument;
		Database db  = doc.Database;
		Editor   ed  = doc.Editor;

		List<PlotProfile> profiles;
		using (Transaction tr = db.TransactionManager.StartTransaction())
		{
			profiles = PlotProfileRepository.GetAll(db, tr);
			tr.Commit();
		}

		// DEFAULT, in any letter case, is left out of the choices, so it can never be picked for
		// deletion.
		List<PlotProfile> deletable = profiles.FindAll(p =>
			!string.Equals(p.Name, "DEFAULT", StringComparison.OrdinalIgnoreCase));

		if (deletable.Count == 0)
		{
			ed.WriteMessage("\n[BIM_PLOT_PROFILE_DELETE] Nessun profilo eliminabile (DEFAULT non può essere eliminato).");
			return;
		}

		// Because AllowNone is false, Enter selects nothing; only a listed name or Esc ends the
		// prompt.
		PromptKeywordOptions opts = new($"\nProfilo da eliminare [{string.Join("/", GetProfileNames(deletable))}]: ")
		{
			AllowNone = false,
		};

		foreach (PlotProfile p in deletable)
			opts.Keywords.Add(p.Name);

		PromptResult result = ed.GetKeywords(opts);
		// Any status other than OK, such as Esc, exits without a message.
		if (result.Status != PromptStatus.OK) return;

		string toDelete = result.StringResult;

		// Conferma
		PromptKeywordOptions confirm = new($"\nConferma eliminazione profilo '{toDelete}' [Si/No] <No>: ");
		confirm.Keywords.Add("Si");
		confirm.Keywords.Add("No");
		confirm.AllowNone = true;

		PromptResult confirmResult = ed.GetKeywords(confirm);
		// The default answer is No: Enter, Esc or any answer other than "Si" cancels the deletion.
		if (confirmResult.Status == PromptStatus.None || !string.Equals(confirmResult.StringResult, "Si", StringComparison.OrdinalIgnoreCase))
		{
			ed.WriteMessage("\n[BIM_PLOT_PROFILE_DELETE] Operazione annullata.");
			return;
		}

		using (doc.LockDocument())
		using (Transaction tr = db.TransactionManager.StartTransaction())
		{
			// Delete reports false when the name is not found; the transaction is committed in
			// both cases, and the message is chosen afterwards.
			bool deleted = PlotProfileRepository.Delete(db, tr, toDelete);
			tr.Commit();
			ed.WriteMessage(deleted
				? $"\n[BIM_PLOT_PROFILE_DELETE] ✓ Profilo '{toDelete}' eliminato."
				: $"\n[BIM_PLOT_PROFILE_DELETE] Profilo '{toDelete}' non trovato.");
		}
	}

	// ── Helper ─────────────────────────────────────────────────────────────

	private static string? PromptString(Editor ed, string message, string defaultVal)
	{
		// Spaces are allowed so that names and descriptions can contain them.
		PromptStringOptions opts = new(message)
		{
			AllowSpaces  = true,
			DefaultValue = defaultVal ?? ""
		};
		PromptResult result = ed.GetString(opts);
		// Cancel maps to null, the signal every caller checks. Enter and a null StringResult both
		// fall back to the default, so a result that is not cancelled is never null.
		if (result.Status == PromptStatus.Cancel) return null;
		if (result.Status == PromptStatus.None) return defaultVal ?? "";
		return result.StringResult ?? defaultVal ?? "";
	}

	/// <summary>
	/// Prompta il tipo di risoluzione colore.
	/// </summary>
	private static PlotColorMode PromptColorMode(Editor ed)
	{
		// Pressing Enter selects Resolved, as the angle brackets in the prompt show.
		PromptKeywordOptions opts = new("\nModalità colore [Resolved/ByBlock/Preserve] <Resolved>: ");
		opts.Keywords.Add("Resolved");
		opts.Keywords.Add("ByBlock");
		opts.Keywords.Add("Preserve");
		opts.AllowNone = true;

		PromptResult result = ed.GetKeywords(opts);
		if (result.Status == PromptStatus.Cancel) return (PlotColorMode)(-1);

		string mode = result.Status == PromptStatus.None ? "Resolved" : result.StringResult;
		ed.WriteMessage($"\n  → ColorMode: {mode}");

		// Any keyword not matched here also falls through to Resolved.
		return mode switch
		{
			"ByBlock"  => PlotColorMode.ByBlock,
			"Preserve" => PlotColorMode.Preserve,
			_          => PlotColorMode.Resolved,
		};
	}

	/// <summary>
	/// Prompta il tipo di strategia output.
	/// </summary>
	private static PlotOutputMode PromptOutputMode(Editor ed)
	{
		PromptKeywordOptions opts = new("\nModalità layer [Suffix/Mapped] <Suffix>: ");
		opts.Keywords.Add("Suffix");
		opts.Keywords.Add("Mapped");
		opts.AllowNone = true;

		PromptResult result = ed.GetKeywords(opts);
		if (result.Status == PromptStatus.Cancel) return (PlotOutputMode)(-1);

		string mode = result.Status == PromptStatus.None ? "Suffix" : result.StringResult;
		ed.WriteMessage($"\n  → OutputMode: {mode}");

		// The comparison ignores case, and anything other than "Mapped" gives Suffix.
		return string.Equals(mode, "Mapped", StringComparison.OrdinalIgnoreCase)
			? PlotOutputMode.Mapped
			: PlotOutputMode.Suffix;
	}

	/// <summary>
	/// Opens its own transaction and returns "DEFAULT" when no active profile is stored.
	/// </summary>
	private static string GetActiveProfileName(Database db)
	{
		using (Transaction tr = db.TransactionManager.StartTransaction())
		{
			string? name = PlotProfileRepository.GetActive(db, tr)?.Name;
			tr.Commit();
			return name ?? "DEFAULT";
		}
	}

	/// <summary>
	/// Yields the names lazily; string.Join consumes them to build the keyword list in the prompt.
	/// </summary>
	private static IEnumerable<string> GetProfileNames(List<PlotProfile> profiles)
	{
		foreach (PlotProfile p in profiles)
			yield return p.Name;
	}

	/// <summary>
	/// Values not listed here, including the -1 Esc value, are printed with their enum text.
	/// </summary>
	private static string DescribeColorMode(PlotColorMode mode) =>
		mode switch
		{
			PlotColorMode.Resolved => "Resolved — colore/linetype/spessore congelati dal layer BIM",
			PlotColorMode.ByBlock  => "ByBlock  — colore dal BlockReference (monocromatico)",
			PlotColorMode.Preserve => "Preserve — proprietà ByLayer nel blocco",
			_ => mode.ToString(),
		};
}
