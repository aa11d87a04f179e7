using System;
using System.Collections.Generic;
using System.Linq;

namespace Norrimex.Class.Model.ModelloCensuario
{
    /// <summary>
    /// Radice del modello dominio: una pratica Pregeo.
    /// La persistenza nel DWG (JSON) è gestita da <see cref="DwgPersistence"/>.
    /// </summary>
    public sealed class PraticaPregeo
    {
        public Guid Id { get; init; } = Guid.NewGuid();
        public DateTime DataPratica { get; set; } = DateTime.Today;

        /// <summary>
        /// Codice comunale (4 caratteri, es. "A568").
        /// </summary>
        public string? CodiceComunale { get; set; }

        public string? DenominazioneComunale { get; set; }
        public string? Provincia { get; set; }
        public string? Sezione { get; set; }

        /// <summary>
        /// Numero di causale/tipologia pratica Pregeo (es. "103").
        /// </summary>
        public string? Causale { get; set; }
        public string? Tecnico { get; set; }
        public string? AlboTecnico { get; set; }
        public string? NumeroIscrizioneAlbo { get; set; }
        public StatoPratica Stato { get; set; }
        public int VersioneSchema { get; init; } = 1;

        /// <summary>Istante (UTC) dell'ultimo salvataggio; aggiornato da <see cref="DwgPersistence.Save"/>.</summary>
        public DateTime DataUltimoSalvataggio { get; set; } = DateTime.UtcNow;

        /// <summary>
        /// Each entry's Progressivo is its 1-based position in this list, and the Aggiungi methods
        /// rely on Count + 1 staying unused.
        /// </summary>
        public List<OperazioneCatastale> Operazioni { get; init; } = [];

        /// <summary>Anagrafe ditte, indipendente dalle unità censuarie (un soggetto può intestarsi N unità).</summary>
        public Dictionary<string, DittaCatastale> Ditte { get; init; } = new(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Intestazioni delle unità risultanti, indicizzate per Id dell'unità.
        /// </summary>
        public Dictionary<Guid, List<IntestazioneDitta>> Intestazioni { get; init; } = [];

        public Frazionamento AggiungiFrazionamento(IEnumerable<UnitaCatastale> origini, string? note = null)
        {
            // Progressivo is Count + 1 at insertion, e.g. three existing operations give 4; this
            // stays sequential only while removals go through RimuoviOperazione.
            var op = new Frazionamento { ParticelleOrigine = [.. origini], Progressivo = Operazioni.Count + 1, Note = note };
            Operazioni.Add(op);
            return op;
        }

        public Accorpamento AggiungiAccorpamento(
            IEnumerable<UnitaCatastale> origini, UnitaCatastale? risultante = null, string? note = null)
        {
            var op = new Accorpamento { UnitaOrigine = [.. origini], UnitaRisultante = risultante, Progressivo = Operazioni.Count + 1, Note = note };
            Operazioni.Add(op);
            return op;
        }

        public Annessione AggiungiAnnessione(UnitaCatastale fabbricato, UnitaCatastale particella, string? note = null)
        {
            var op = new Annessione { FabbricatoOrigine = fabbricato, ParticellaRicevente = particella, Progressivo = Operazioni.Count + 1, Note = note };
            Operazioni.Add(op);
            return op;
        }

        public Trasformazione AggiungiTrasformazione(UnitaCatastale originale, UnitaCatastale trasformata, string? note = null)
        {
            // Source and target types are copied from the two units at creation time, so later
            // edits to either unit's Tipo do not update them.
            var op = new Trasformazione
            {
                UnitaOriginale = originale,
                UnitaTrasformata = trasformata,
                TipoOrigine = originale.Tipo,
                TipoDestinazione = trasformata.Tipo,
                Progressivo = Operazioni.Count + 1,
                Note = note
            };
            Operazioni.Add(op);
            return op;
        }

        public CambioCodice AggiungiCambioCodice(string csCodiceOriginale, string csCodiceNuovo)
        {
            // Progressivo is Count + 1 at insertion, as for the other operations.
            var op = new CambioCodice { CodiceOriginale = csCodiceOriginale, CodiceNuovo = csCodiceNuovo, Progressivo = Operazioni.Count + 1 };
            Operazioni.Add(op);
            return op;
        }

        public void RimuoviOperazione(Guid operazioneId)
        {
            Operazioni.RemoveAll(o => o.Id == operazioneId);
            // Renumbering closes the gap left by the removal, e.g. removing #2 of 1,2,3 leaves
            // 1,2.
            RinumeraProgressivi();
        }

        public AnValidationResult Valida()
        {
            var result = new AnValidationResult();
            // An empty dossier collects both the missing municipality code and the empty operation
            // list as errors, without returning early.
            if (string.IsNullOrWhiteSpace(CodiceComunale)) result.AddError("Codice comunale obbligatorio.");
            if (Operazioni.Count == 0) result.AddError("Nessuna operazione presente nella pratica.");

            foreach (var op in Operazioni)
            {
                var r = op.Valida();
                if (!r.IsValid || r.HasWarnings)
                {
                    // Each message carries the operation's number and type so the user can find it
                    // in the list.
                    foreach (var e in r.Errors) result.AddError($"Operazione #{op.Progressivo} ({op.Tipo}): {e}");
                    foreach (var w in r.Warnings) result.AddWarning($"Operazione #{op.Progressivo} ({op.Tipo}): {w}");
                }
            }

            // A resulting unit shared by several operations gets one warning per occurrence, since
            // nothing here removes duplicates.
            foreach (var u in Operazioni.SelectMany(o => o.GetRisultanti()).ToList().Where(u => !Intestazioni.ContainsKey(u.Id)))
                result.AddWarning($"Unità {u.Identificativo}: intestazione (ditta) non assegnata.");

            return result;
        }

        /// <summary>Unità soppresse dall'atto, distinte.</summary>
        public IReadOnlyList<UnitaCatastale> GetParticelleSoppresse()
            => Operazioni.SelectMany(o => o.GetOrigini()).Distinct().ToList();

        /// <summary>Unità costituite dall'atto, distinte.</summary>
        public IReadOnlyList<UnitaCatastale> GetUnitaCostituite()
            => Operazioni.SelectMany(o => o.GetRisultanti()).Distinct().ToList();

        /// <summary>Operazioni di uno specifico tipo (es. tutte le <see cref="VariazioneQualita"/>).</summary>
        public IReadOnlyList<T> GetOperazioni<T>() where T : OperazioneCatastale
            => Operazioni.OfType<T>().ToList();

        private void RinumeraProgressivi()
        {
            // Numbers are rewritten from list order, so any Progressivo set by hand is
            // overwritten.
            for (int i = 0; i < Operazioni.Count; i++) Operazioni[i].Progressivo = i + 1;
        }
    }

    /// <summary>
    /// Un soggetto (persona fisica o giuridica) dell'anagrafe ditte.
    /// </summary>
    public sealed class DittaCatastale
    {
        /// <summary>Codice fiscale o sigla identificativa del soggetto.</summary>
        public required string CodiceFiscale { get; init; }

        /// <summary>Cognome (se persona fisica).</summary>
        public string? Cognome { get; set; }
        /// <summary>Nome (se persona fisica).</summary>
        public string? Nome { get; set; }
        /// <summary>Denominazione o Ragione Sociale (se persona giuridica).</summary>
        public string? Denominazione { get; set; }

        /// <summary>True se si tratta di Ente o Società.</summary>
        public bool IsPersonaGiuridica { get; set; }

        /// <summary>
        /// For a natural person with neither surname nor first name this yields an empty string;
        /// only legal persons fall back to the tax code.
        /// </summary>
        public string DisplayName => IsPersonaGiuridica ? (Denominazione ?? CodiceFiscale) : $"{Cognome} {Nome}".Trim();
    }

    /// <summary>
    /// Intestazione di un'unità a un soggetto dell'anagrafe ditte (<see cref="DittaCatastale"/>).
    /// </summary>
    public sealed class IntestazioneDitta
    {
        /// <summary>Codice fiscale o sigla del soggetto.</summary>
        public required string CodiceFiscale { get; init; }

        /// <summary>Tipo di titolarità/diritto (es. "Proprietà", "Usufrutto").</summary>
        public string TipoDiritto { get; set; } = "Proprietà";

        /// <summary>La quota di diritto detenuta (es. "1/1" o "1/2").</summary>
        public string Quota { get; set; } = "1/1";
    }
}
