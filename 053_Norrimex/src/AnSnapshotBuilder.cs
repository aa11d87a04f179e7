namespace Norrimex
{
	using Norrimex.Class.Model.ModelloCensuario;
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Text.Json;

	/// <summary>
	/// Assembla il modello della pratica (operazioni catastali ordinate) e lo valida.
	/// La modalità è ricavata dalla tipologia selezionata: FR/FM costruiscono le operazioni
	/// di frazionamento, tutte le altre tipologie si limitano alla verifica delle operazioni
	/// già presenti.
	///
	/// Diagnostica: ogni invocazione scrive un JSON di dump (se fileDump non è vuoto) con le
	/// aree di estratto e proposta, le operazioni costruite, la validazione e il flag di
	/// successo, e registra l'esito tramite AnProcessStateWriter.
	/// </summary>
	public static class AnSnapshotBuilder
	{
		private sealed class GruppoOperazione
		{
			public List<AnGlobalArea> Origini { get; init; } = new();
			public List<AnGlobalArea> Derivate { get; init; } = new();
		}

		// Dump diagnostico della chiamata, serializzabile senza riferimenti ciclici.
		// Viene scritto su file solo se fileDump non è vuoto.
		private sealed class SnapshotDump
		{
			public DateTime Timestamp { get; init; }
			public bool Successo { get; init; }
			public string ErroreBloccante { get; init; }
			public string TipologiaSelezionata { get; init; }
			public List<AreaDumpInfo> AreeEstratto { get; init; } = new();
			public List<AreaDumpInfo> AreeProposta { get; init; } = new();
			public List<OperazioneCatastale> OperazioniCostruiteInQuestaChiamata { get; init; } = new();
			public List<OperazioneCatastale> OperazioniPraticaCompleta { get; init; } = new();
			public AnteprimaRilevanzaDump AnteprimaRilevanza { get; init; } = new();
			public List<EsitoValidazioneDump> EsitiValidazione { get; init; } = new();
		}

		private sealed class AreaDumpInfo
		{
			public string Name { get; init; }
			public string Particella { get; init; }
			public string PartMadre { get; init; }
			public string Type { get; init; }
			public string Natura { get; init; }
			public string Classe { get; init; }
			public bool Visible { get; init; }
			public bool IsProposta { get; init; }
			public bool IsClosed { get; init; }
			public double SuperficieRealeMq { get; init; }
			public double SuperficieNominaleMq { get; init; }
			public double Perimetro { get; init; }
			public string Baricentro { get; init; }
			public int NumeroVertici { get; init; }
			public List<string> NomiVertici { get; init; } = new();
			public AnDataDumpInfo Qualita { get; init; }
			public List<AnDataDumpInfo> ParticellePropNames { get; init; } = new();
			public List<AreaDumpInfo> AreeAnnesse { get; init; } = new();
		}

		private sealed class AnDataDumpInfo
		{
			public string Name { get; init; }
			public string Value { get; init; }
			public string Value2 { get; init; }
			public string Value3 { get; init; }
		}

		// anteprima delle decisioni di rilevanza catastale: operazioni di supporto,
		// gruppi di consolidamento e operazioni significative equivalenti.
		private sealed class AnteprimaRilevanzaDump
		{
			public int OperazioniTotali { get; init; }
			public int OperazioniTaggateDiSupporto { get; init; }
			public int OperazioniNonTaggate { get; init; }
			public List<string> GruppiConsolidamentoTrovati { get; init; } = new();
			public List<Accorpamento> OperazioniSignificativeSintetizzate { get; init; } = new();
			public string Errore { get; init; }
		}

		private sealed class EsitoValidazioneDump
		{
			public bool IsValid { get; init; }
			public List<string> Errors { get; init; } = new();
			public List<string> Warnings { get; init; } = new();
		}

		private enum ModalitaSnapshot
		{
			Costruzione,
			Verifica
		}

		/// <summary>
		/// Snapshot del modello della pratica + punto di verifica.
		///
		/// Modalità di costruzione (tipologia FR o FM):
		///   costruisce le operazioni di frazionamento raggruppando le aree di proposta per
		///   particella madre, le valida e, se valide, le accoda a operazioniOrdinate.
		///
		/// Modalità di verifica (tutte le altre tipologie e pratiche senza tipologia):
		///   nessuna costruzione, solo la validazione delle operazioni già accodate.
		///
		/// In ogni caso scrive il dump diagnostico e registra l'esito.
		/// </summary>
		/// <param name="cTipologiaSel">Tipologia selezionata in form (AnData.Value = "FR"/"FM"/...)</param>
		/// <param name="cAreeEstrattoList">Aree di tipo ESTRATTO</param>
		/// <param name="cAreePropList">Aree di tipo PROPOSTA</param>
		/// <param name="operazioniOrdinate">Operazioni catastali ordinate da aggiornare in-place</param>
		/// <param name="fileDump">Percorso del JSON di dump; vuoto = nessun file</param>
		/// <returns>true se le operazioni risultano valide, false altrimenti</returns>
		public static bool DoCreateSnapShot(AnData cTipologiaSel, List<AnGlobalArea> cAreeEstrattoList, List<AnGlobalArea> cAreePropList, List<OperazioneCatastale> operazioniOrdinate, string fileDump)
		{
			bool result = false;
			string erroreBloccante = null;
			List<OperazioneCatastale> nuoveOperazioni = new List<OperazioneCatastale>();
			List<AnValidationResult> esitiValidazione = new List<AnValidationResult>();
			try
			{
				// Only "FR" and "FM" (case-insensitive) build operations. A null tipologia, a null
				// Value or any other code falls into verification mode.
				ModalitaSnapshot modalita = RisolviModalita(cTipologiaSel);
				if (modalita == ModalitaSnapshot.Verifica)
				{
					// Verification mode validates every operation already in operazioniOrdinate
					// and never changes the list.
					esitiValidazione = operazioniOrdinate.Select(op => op.Valida()).ToList();

					if (esitiValidazione.Any(e => !e.IsValid))
					{
						erroreBloccante = "Una o più operazioni della pratica non superano la validazione semantica (dettaglio nel dump).";
						return result = false;
					}

					return result = true;
				}

				// This uses the same FR/FM test as RisolviModalita, so after Costruzione has been
				// chosen it returns true and the type is always Frazionamento.
				if (!TryResolveTipoOperazione(cTipologiaSel, out TipoOperazione tipoOperazione))
				{
					erroreBloccante = $"Tipologia '{cTipologiaSel?.Value}' instradata in Costruzione ma non risolvibile in Frazionamento.";
					return result = false;
				}

				// Both extract and proposal areas must be closed with a positive area. The first
				// offending area blocks the whole call before anything is built.
				AnGlobalArea areaInvalida = cAreeEstrattoList.Concat(cAreePropList).FirstOrDefault(a => !a.IsClosed || a.GetArea() <= 0);

				if (areaInvalida != null)
				{
					erroreBloccante = $"Area '{areaInvalida.Particella}' non chiusa o con superficie nulla.";
					return result = false;
				}

				// identità catastale con segnaposto vuoti per codice comunale, sezione e foglio;
				// il numero è preso dalla particella dell'area
				Dictionary<AnGlobalArea, IdentificativoCatastale> mappaIdentita = BuildIdentitaConPlaceholder(cAreeEstrattoList, cAreePropList);

				// partizione delle aree in gruppi origine/risultato tramite PartMadre
				List<GruppoOperazione> gruppi = PartizionaPerOperazione(cAreeEstrattoList, cAreePropList, tipoOperazione);

				// An empty result also covers proposals that all have a blank PartMadre.
				if (gruppi.Count == 0)
				{
					erroreBloccante = "Nessun raggruppamento origine/risultato individuato (PartMadre non corrisponde a nessuna particella dell'estratto).";
					return result = false;
				}

				// Numbering continues after the existing operations, and the pre-increment in the
				// loop starts at Count + 1. With 3 existing operations, the new ones get 4, 5 and
				// so on.
				int progressivo = operazioniOrdinate.Count;

				foreach (GruppoOperazione gruppo in gruppi)
				{
					OperazioneCatastale operazione = CostruisciOperazione(tipoOperazione, gruppo, mappaIdentita, ++progressivo);

					if (operazione == null)
					{
						erroreBloccante = "Impossibile costruire l'operazione catastale per il gruppo corrente.";
						return result = false;
					}

					nuoveOperazioni.Add(operazione);
				}

				// Only the operations built in this call are validated here. The existing ones are
				// not checked again.
				esitiValidazione = nuoveOperazioni.Select(op => op.Valida()).ToList();

				if (esitiValidazione.Any(e => !e.IsValid))
				{
					erroreBloccante = "Una o più operazioni non superano la validazione semantica (dettaglio nel dump).";
					return result = false;
				}

				// All or nothing: the list is extended only when every new operation passes
				// validation. On any failure operazioniOrdinate is left untouched.
				operazioniOrdinate.AddRange(nuoveOperazioni);

				return result = true;
			}
			finally
			{
				// The dump is written on every exit, including validation failures and exceptions.
				// nuoveOperazioni may then hold operations that were never added to
				// operazioniOrdinate.
				ScriviDump(fileDump, result, erroreBloccante, cTipologiaSel, nuoveOperazioni, esitiValidazione, cAreeEstrattoList, cAreePropList, operazioniOrdinate);
				AnProcessStateWriter.Registra(
					"DoCreateSnapShot.Esito",
					new
					{
						success = result,
						erroreBloccante,
						fileDump,
						nuoveOperazioni = nuoveOperazioni.Count,
						operazioniPraticaCompleta = operazioniOrdinate.Count,
					},
					null);
			}
		}

		// ---------- modalità ----------

		private static ModalitaSnapshot RisolviModalita(AnData cTipologiaSel)
		{
			// This is the same check as TryResolveTipoOperazione. Keep the two in step, or
			// Costruzione mode will fail at the type resolution step.
			string value = cTipologiaSel?.Value?.ToString();

			return string.Equals(value, "FR", StringComparison.OrdinalIgnoreCase)
				|| string.Equals(value, "FM", StringComparison.OrdinalIgnoreCase)
				? ModalitaSnapshot.Costruzione
				: ModalitaSnapshot.Verifica;
		}

		private static bool TryResolveTipoOperazione(AnData cTipologiaSel, out TipoOperazione tipo)
		{
			// Assigned before the check because an out parameter must be set on every path,
			// including when the method returns false.
			tipo = TipoOperazione.Frazionamento;

			string value = cTipologiaSel?.Value?.ToString();

			return string.Equals(value, "FR", StringComparison.OrdinalIgnoreCase) || string.Equals(value, "FM", StringComparison.OrdinalIgnoreCase);
		}

		// ---------- identità catastale (segnaposto) ----------

		private static Dictionary<AnGlobalArea, IdentificativoCatastale> BuildIdentitaConPlaceholder(List<AnGlobalArea> estratto, List<AnGlobalArea> proposta)
		{
			// Keys are the area instances, so lookups in ToUnitaCatastale depend on AnGlobalArea
			// equality.
			Dictionary<AnGlobalArea, IdentificativoCatastale> mappa = new Dictionary<AnGlobalArea, IdentificativoCatastale>();

			foreach (AnGlobalArea area in estratto.Concat(proposta))
			{
				mappa[area] = new IdentificativoCatastale
				{
					CodiceComunale = string.Empty,
					Sezione = string.Empty,
					Foglio = string.Empty,
					Numero = area.Particella ?? string.Empty,
					Subalterno = null
				};
			}

			return mappa;
		}

		// ---------- collegamento cronologico ----------

		// matching di PartMadre contro AnGlobalArea.Particella (uguaglianza ordinale)
		private static List<GruppoOperazione> PartizionaPerOperazione(List<AnGlobalArea> estratto, List<AnGlobalArea> proposta, TipoOperazione tipo)
		{
			if (tipo != TipoOperazione.Frazionamento)
			{
				return new List<GruppoOperazione>();
			}

			List<GruppoOperazione> gruppi = new List<GruppoOperazione>();

			// Proposals with a blank PartMadre are skipped. Groups follow the order in which each
			// PartMadre first appears among the proposals.
			foreach (IGrouping<string, AnGlobalArea> gruppoProposta in proposta.Where(p => !string.IsNullOrWhiteSpace(p.PartMadre)).GroupBy(p => p.PartMadre))
			{
				// The match is ordinal and case-sensitive. Every extract area with the same
				// Particella becomes an origin of the group.
				List<AnGlobalArea> origini = estratto.Where(o => o.Particella == gruppoProposta.Key).ToList();

				// A parent with no matching extract parcel is skipped without error. The caller
				// fails only when no group at all is found.
				if (origini.Count == 0)
				{
					continue;
				}

				gruppi.Add(new GruppoOperazione
				{
					Origini = origini,
					Derivate = gruppoProposta.ToList()
				});
			}

			return gruppi;
		}

		// ---------- costruzione dell'operazione ----------

		private static OperazioneCatastale CostruisciOperazione(TipoOperazione tipo, GruppoOperazione gruppo, Dictionary<AnGlobalArea, IdentificativoCatastale> mappaIdentita, int progressivo)
		{
			// Returns null for any type other than Frazionamento, and the caller treats that as a
			// blocking error.
			if (tipo != TipoOperazione.Frazionamento)
			{
				// solo il frazionamento è gestito
				return null;
			}

			return new Frazionamento
			{
				Progressivo = progressivo,
				ParticelleOrigine = gruppo.Origini.Select(a => ToUnitaCatastale(a, mappaIdentita)).ToList(),
				ParticelleDerivate = gruppo.Derivate.Select(a => ToUnitaCatastale(a, mappaIdentita)).ToList()
			};
		}

		private static UnitaCatastale ToUnitaCatastale(AnGlobalArea area, Dictionary<AnGlobalArea, IdentificativoCatastale> mappaIdentita)
		{
			// The fallback builds the same placeholder identity as BuildIdentitaConPlaceholder,
			// but only for areas missing from the map.
			IdentificativoCatastale identificativo = mappaIdentita.TryGetValue(area, out IdentificativoCatastale id) ? id : new IdentificativoCatastale { CodiceComunale = string.Empty, Sezione = string.Empty, Foglio = string.Empty, Numero = area.Particella ?? string.Empty };
			TipoUnita tipo = ResolveTipoUnita(area);
			// superficie nominale se dichiarata, altrimenti reale (mq), convertita in ettari
			double superficieRilevante = area.SuperficieNominale > 0 ? area.SuperficieNominale : area.SuperficieReale;

			return new UnitaCatastale
			{
				Identificativo = identificativo,
				Tipo = tipo,
				ParticellaMadre = area.PartMadre,
				CensuarioTerreni = tipo == TipoUnita.Particella ? new DatiCensuariTerreni
				{
					Classe = area.Classe,
					Qualita = area.Qualita?.Name,
					QualitaCode = area.Qualita?.Value?.ToString(),
					SuperficieCatastaleHa = (decimal)superficieRilevante / 10_000m
				} : null
			};
		}

		// se l'area porta metadati di fabbricato il tipo è Fabbricato, altrimenti Particella
		private static TipoUnita ResolveTipoUnita(AnGlobalArea area)
		{
			// Type takes precedence over Natura. A non-null Type, even an empty one, means Natura
			// is never looked at.
			string marker = (area.Type ?? area.Natura ?? string.Empty).ToLowerInvariant();

			// This is a substring match on the lowercased text, so any marker containing "fabbric"
			// counts as a building.
			return marker.Contains("fabbric") ? TipoUnita.Fabbricato : TipoUnita.Particella;
		}

		// ---------- dump diagnostico ----------

		private static void ScriviDump(string fileDump, bool successo, string erroreBloccante, AnData cTipologiaSel, List<OperazioneCatastale> nuoveOperazioni, List<AnValidationResult> esitiValidazione, List<AnGlobalArea> estratto, List<AnGlobalArea> proposta, List<OperazioneCatastale> operazioniOrdinate)
		{
			// A blank path means no file is written. The state log entry in the caller is still
			// recorded.
			if (string.IsNullOrWhiteSpace(fileDump))
			{
				return;
			}

			try
			{
				// The timestamp is in UTC. The file at fileDump is overwritten on every call.
				SnapshotDump dump = new SnapshotDump
				{
					Timestamp = DateTime.UtcNow,
					Successo = successo,
					ErroreBloccante = erroreBloccante,
					TipologiaSelezionata = cTipologiaSel?.Value?.ToString() ?? cTipologiaSel?.Name,
					AreeEstratto = estratto.Select(a => ToAreaDumpInfo(a)).ToList(),
					AreeProposta = proposta.Select(a => ToAreaDumpInfo(a)).ToList(),
					OperazioniCostruiteInQuestaChiamata = nuoveOperazioni,
					OperazioniPraticaCompleta = operazioniOrdinate,
					AnteprimaRilevanza = AnteprimaRilevanzaCatastale(operazioniOrdinate, estratto),
					EsitiValidazione = esitiValidazione.Select(e => new EsitoValidazioneDump
					{
						IsValid = e.IsValid,
						Errors = e.Errors,
						Warnings = e.Warnings
					}).ToList()
				};

				// Areas are mapped to AreaDumpInfo because they carry annexed areas that can
				// reference each other. Operations are serialized as they are.
				string json = JsonSerializer.Serialize(dump, new JsonSerializerOptions { WriteIndented = true });
				File.WriteAllText(fileDump, json);
			}
			catch
			{
				// la diagnostica non deve mai far fallire lo snapshot
			}
		}

		// anteprima di rilevanza catastale tramite RilevanzaCatastaleResolver; in caso di
		// eccezione restituisce solo il messaggio d'errore
		private static AnteprimaRilevanzaDump AnteprimaRilevanzaCatastale(List<OperazioneCatastale> operazioniOrdinate, List<AnGlobalArea> estratto)
		{
			// The preview is computed over the whole practice, not only the operations built in
			// this call.
			try
			{
				int taggate = operazioniOrdinate.Count(o => o.EOperazioneDiSupporto);
				List<string> gruppiTrovati = operazioniOrdinate
					.Where(o => o.EOperazioneDiSupporto && !string.IsNullOrEmpty(o.GruppoConsolidamento))
					.Select(o => o.GruppoConsolidamento)
					.Distinct(StringComparer.OrdinalIgnoreCase)
					.OrderBy(g => g, StringComparer.OrdinalIgnoreCase)
					.ToList();
				RilevanzaCatastaleResolver resolver = new RilevanzaCatastaleResolver(operazioniOrdinate, estratto);
				// Only operations the resolver marks for suppression are considered, and those
				// without a significant equivalent are dropped.
				List<Accorpamento> sintesi = operazioniOrdinate
					.Where(resolver.DaSopprimere)
					.Select(resolver.SignificativaEquivalente)
					.Where(s => s != null)
					.Cast<Accorpamento>()
					.ToList();

				return new AnteprimaRilevanzaDump
				{
					OperazioniTotali = operazioniOrdinate.Count,
					OperazioniTaggateDiSupporto = taggate,
					OperazioniNonTaggate = operazioniOrdinate.Count - taggate,
					GruppiConsolidamentoTrovati = gruppiTrovati,
					OperazioniSignificativeSintetizzate = sintesi
				};
			}
			catch (Exception ex)
			{
				// On an exception, all the counts stay at zero and only the message is kept.
				return new AnteprimaRilevanzaDump { Errore = ex.Message };
			}
		}

		private static AreaDumpInfo ToAreaDumpInfo(AnGlobalArea area, HashSet<AnGlobalArea> visitati = null)
		{
			if (area == null)
			{
				return null;
			}

			// One set is shared by the whole recursion from a top-level area. An area reached
			// twice through different annexes also gets the placeholder the second time, not only
			// a true cycle.
			visitati ??= new HashSet<AnGlobalArea>();

			// segna le aree già visitate per evitare cicli sulle AreeAnnesse
			if (!visitati.Add(area))
			{
				// The placeholder keeps only Particella and uses Type to flag the omission. The
				// other fields keep their defaults.
				return new AreaDumpInfo { Particella = area.Particella, Type = "(riferimento ciclico, omesso)" };
			}

			return new AreaDumpInfo
			{
				Name = area.Name,
				Particella = area.Particella,
				PartMadre = area.PartMadre,
				Type = area.Type,
				Natura = area.Natura,
				Classe = area.Classe,
				Visible = area.Visible,
				IsProposta = area.IsProposta,
				IsClosed = area.IsClosed,
				SuperficieRealeMq = area.SuperficieReale,
				SuperficieNominaleMq = area.SuperficieNominale,
				Perimetro = area.Perimetro,
				Baricentro = area.Baricentro?.ToString(),
				NumeroVertici = area.PolyPoints?.Count ?? 0,
				NomiVertici = area.PolyPoints?.Select(p => p.Nome).ToList() ?? new List<string>(),
				Qualita = ToAnDataDumpInfo(area.Qualita),
				ParticellePropNames = area.ParticellePropNames?.Select(d => ToAnDataDumpInfo(d)).ToList() ?? new List<AnDataDumpInfo>(),
				AreeAnnesse = area.AreeAnnesse?.Select(a => ToAreaDumpInfo(a, visitati)).ToList() ?? new List<AreaDumpInfo>()
			};
		}

		private static AnDataDumpInfo ToAnDataDumpInfo(AnData d)
		{
			if (d == null)
			{
				return null;
			}

			// Value3 exists only on AnData2. For any other AnData it is null.
			return new AnDataDumpInfo
			{
				Name = d.Name,
				Value = d.Value?.ToString(),
				Value2 = d.Value2?.ToString(),
				Value3 = (d as AnData2)?.Value3?.ToString()
			};
		}
	}
}
