namespace Norrimex.Class.Model.ModelloCensuario
{
    /// <summary>
    /// Rappresenta la chiave catastale logica:
    /// Foglio / Numero / Subalterno oppure Foglio / Numero.
    /// </summary>
    public sealed record IdentificativoCatastale
    {
        /// <summary>
        /// Codice comunale catastale, es. "B899".
        /// </summary>
        public required string CodiceComunale { get; init; }

        /// <summary>
        /// Sezione censuaria: vuota per comuni senza sezioni.
        /// </summary>
        public required string Sezione { get; init; }

        /// <summary>
        /// Numero del foglio di mappa, es. "12".
        /// </summary>
        public required string Foglio { get; init; }

        /// <summary>
        /// Numero del mappale/particella, es. "345".
        /// </summary>
        public required string Numero { get; init; }

        /// <summary>
        /// Subalterno per i fabbricati; null/vuoto per i terreni.
        /// </summary>
        public string? Subalterno { get; init; }

        /// <summary>
        /// Chiave compatta per lookup, esistenza e relazioni logiche.
        /// Non sostituisce i campi strutturati: codice comunale, sezione,
        /// foglio, numero e subalterno restano distinti nel record.
        /// </summary>
        public string ChiaveCompatta => string.IsNullOrEmpty(Subalterno)
            ? $"F{Foglio}/{Numero}"
            : $"F{Foglio}/{Numero}/{Subalterno}";

        /// <summary>
        /// Only foglio, numero and subalterno appear. Identifiers from different comuni or sezioni
        /// can print identically while still being unequal as records.
        /// </summary>
        public override string ToString() => ChiaveCompatta;
    }

    /// <summary>
    /// Dati del Censuario Terreni per una particella.
    /// </summary>
    public sealed class DatiCensuariTerreni
    {
        /// <summary>Descrizione testuale della Qualità (tabella 'Qualita').</summary>
        public string? Qualita { get; set; }

        /// <summary>Codice numerico della Qualità.</summary>
        public string? QualitaCode { get; set; }

        /// <summary>Classe economica, es. "3", "U" (urbana).</summary>
        public string? Classe { get; set; }

        /// <summary>Superficie catastale in Ettari (Ha).</summary>
        public decimal? SuperficieCatastaleHa { get; set; }

        /// <summary>Reddito Agrario in Euro.</summary>
        public decimal? RedditoAgrario { get; set; }

        /// <summary>Reddito Dominicale in Euro.</summary>
        public decimal? RedditoDominicale { get; set; }

        /// <summary>
        /// Superficie in mq derivata dalla canonica Ettari, per confronti geometrici.
        /// </summary>
        [System.Text.Json.Serialization.JsonIgnore]
        public decimal? SuperficieMq => SuperficieCatastaleHa * 10_000m;
    }
    /// <summary>
    /// Dati del Censuario Fabbricati per una unità immobiliare urbana.
    /// </summary>
    public sealed class DatiCensuriFabbricati
    {
        /// <summary>Categoria catastale, es. "A/2", "C/1".</summary>
        public string? Categoria { get; set; }

        /// <summary>Classe economica, es. "1", "3", "U".</summary>
        public string? Classe { get; set; }

        /// <summary>Consistenza numerica, es. 120 (mq residenziale), 50 (mc garage).</summary>
        public decimal? Consistenza { get; set; }

        /// <summary>
        /// Unità di misura della consistenza:
        /// "mq" per residenziale, "mc" per C/2..C/6 e D, "vani" per vecchi catasti.
        /// </summary>
        public string? UnitaMisura { get; set; }

        /// <summary>
        /// Rendita catastale in Euro.
        /// </summary>
        public decimal? RenditaCatastale { get; set; }

        /// <summary>
        /// Superficie catastale in mq.
        /// </summary>
        public decimal? SuperficieCatastale { get; set; }

        /// <summary>Piano al quale si trova l'unità immobiliare.</summary>
        public int? Piano { get; set; }

        /// <summary>Numerazione interna dell'edificio (se presente).</summary>
        public string? Interno { get; set; }
    }
    /// <summary>
    /// Rappresenta una unità terreni e/o fabbricati.
    /// </summary>
    public class UnitaCatastale
    {
        /// <summary>Identificativo logico interno.</summary>
        public Guid Id { get; init; } = Guid.NewGuid();

        /// <summary>Identificativo scalare composto da codice, foglio, numero, sub.</summary>
        public required IdentificativoCatastale Identificativo { get; init; }

        /// <summary>Natura censuaria: terreni o fabbricati.</summary>
        public required TipoUnita Tipo { get; init; }

        /// <summary>Meta-dati del censuario terreni (popolato solo per Tipo == Terreni).</summary>
        public DatiCensuariTerreni? CensuarioTerreni { get; set; }

        /// <summary>Meta-dati del censuario fabbricati (popolato solo per Tipo == Fabbricato).</summary>
        public DatiCensuriFabbricati? CensuarioFabbricati { get; set; }

        /// <summary>Note operative inserite dal tecnico.</summary>
        public string? Note { get; set; }

        /// <summary>
        /// Traccia la particella madre quando l'unita e derivata da un frazionamento.
        /// </summary>
        public string? ParticellaMadre { get; set; }

        /// <summary>
        /// Handle AutoCAD dell'entita associata alla unita.
        /// </summary>
        public long? AcadHandle { get; set; }

        /// <summary>
        /// For example, "[Terreni] F12/345".
        /// </summary>
        public override string ToString() => $"[{Tipo}] {Identificativo}";
    }
    /// <summary>
    /// Contratto base estensibile delle operazioni catastali.
    /// Le classi concrete possono archiviare più unità tramite strutture interne.
    /// Il serializzatore deve usare i tipi derivati corretti.
    /// </summary>
    [System.Text.Json.Serialization.JsonDerivedType(typeof(Frazionamento), "Frazionamento")]
    [System.Text.Json.Serialization.JsonDerivedType(typeof(Accorpamento), "Accorpamento")]
    [System.Text.Json.Serialization.JsonDerivedType(typeof(Annessione), "Annessione")]
    [System.Text.Json.Serialization.JsonDerivedType(typeof(Trasformazione), "Trasformazione")]
    [System.Text.Json.Serialization.JsonDerivedType(typeof(CambioCodice), "CambioCodice")]
    public abstract class OperazioneCatastale
    {
        /// <summary>
        /// Identificativo stabile dell'operazione, separato dal progressivo operativo.
        /// </summary>
        public Guid Id { get; init; } = Guid.NewGuid();

        /// <summary>Tipo dell'operazione.</summary>
        public abstract TipoOperazione Tipo { get; }

        /// <summary>Unità originarie prima della modifica.</summary>
        public abstract IReadOnlyList<UnitaCatastale> GetOrigini();

        /// <summary>Unità risultanti dopo la modifica.</summary>
        public abstract IReadOnlyList<UnitaCatastale> GetRisultanti();

        /// <summary>Esegue la validazione e restituisce avvisi ed errori.</summary>
        public abstract AnValidationResult Valida();

        /// <summary>Stato operativo.</summary>
        public StatoOperazione Stato { get; set; }

        /// <summary>
        /// Indica se si tratta di un'operazione di supporto.
        /// </summary>
        public bool EOperazioneDiSupporto { get; set; }

        /// <summary>
        /// Data di creazione dell'operazione.
        /// </summary>
        public DateTime DataCreazione { get; init; } = DateTime.UtcNow;

        /// <summary>
        /// Data dell'ultima modifica dell'operazione.
        /// </summary>
        public DateTime DataUltimaModifica { get; set; } = DateTime.UtcNow;

        /// <summary>Numero progressivo dell'operazione nel guscio di lavoro.</summary>
        public int Progressivo { get; set; } = 0;

        /// <summary>Note operative libere.</summary>
        public string Note { get; set; } = string.Empty;

        /// <summary>
        /// Identificativo del gruppo di consolidamento a cui appartiene l'operazione.
        /// </summary>
        public string GruppoConsolidamento { get; set; } = string.Empty;
    }
    /// <summary>
    /// Una particella origine viene soppressa e generata in più particelle derivate.
    /// 1 input → N output (N ≥ 2)
    /// Alberi: 1 → N
    /// </summary>
    public sealed class Frazionamento : OperazioneCatastale
    {
        /// <summary>
        /// The unit type and its Tipo value are fixed together. The JSON discriminator is given
        /// separately on the base class.
        /// </summary>
        public override TipoOperazione Tipo => TipoOperazione.Frazionamento;

        /// <summary>Particelle di mappa soppresse dall'operazione.</summary>
        public List<UnitaCatastale> ParticelleOrigine { get; init; } = new();

        /// <summary>Nuove particelle di mappa generate dalla suddivisione.</summary>
        public List<UnitaCatastale> ParticelleDerivate { get; init; } = new();

        /// <summary>
        /// Indica se mantenere la porzione residua.
        /// </summary>
        public bool MantieniResiduo { get; set; } = true;

        public override IReadOnlyList<UnitaCatastale> GetOrigini() => ParticelleOrigine;

        public override IReadOnlyList<UnitaCatastale> GetRisultanti() => ParticelleDerivate;

        /// <summary>
        /// Errors and warnings accumulate; nothing stops at the first problem. An empty result
        /// means the operation passed.
        /// </summary>
        public override AnValidationResult Valida()
        {
            var r = new AnValidationResult();

            // Several origins are accepted here, even though the summary describes a single
            // origin.
            if (ParticelleOrigine.Count == 0)
                r.AddError("Nessuna particella di origine specificata.");

            if (ParticelleDerivate.Count < 2)
                r.AddError("Il frazionamento richiede almeno 2 particelle derivate.");

            // Tutte le origine devono essere terreni
            if (ParticelleOrigine.Any(p => p.Tipo != TipoUnita.Particella))
                r.AddError("Il frazionamento opera solo su particelle terreni.");

            // Sanity check superfici: somma derivate ≈ somma origini
            var superficieOrigine = ParticelleOrigine.Sum(p => p.CensuarioTerreni?.SuperficieCatastaleHa ?? 0m);
            // A missing census record or missing area counts as 0 Ha in the sum.
            var superficieDerivate = ParticelleDerivate.Sum(p => p.CensuarioTerreni?.SuperficieCatastaleHa ?? 0m);

            // The areas are compared exactly, as decimals. The check is skipped when either side
            // totals 0, so an operation with no areas filled in raises no warning. For example,
            // 0.1000 against 0.0999 warns.
            if (superficieOrigine > 0 && superficieDerivate > 0 && superficieOrigine != superficieDerivate)
                r.AddWarning($"Incongruenza superfici: origine={superficieOrigine:F4} Ha, derivate={superficieDerivate:F4} Ha.");

            // Qualità da compilare nelle particelle derivate
            foreach (var d in ParticelleDerivate.Where(d => d.CensuarioTerreni?.Qualita == null))
                r.AddWarning($"Particella derivata {d.Identificativo}: qualità non compilata.");

            return r;
        }
    }
    /// <summary>
    /// N particelle vengono fuse in una sola. 
    /// N input → 1 output (N ≥ 2)
    /// Alberi: N → 1
    /// </summary>
    public sealed class Accorpamento : OperazioneCatastale
    {
        /// <summary>
        /// For an accorpamento, Tipo is always Accorpamento.
        /// </summary>
        public override TipoOperazione Tipo => TipoOperazione.Accorpamento;

        public List<UnitaCatastale> UnitaOrigine { get; init; } = new();

        public UnitaCatastale? UnitaRisultante { get; set; }

        public override IReadOnlyList<UnitaCatastale> GetOrigini() => UnitaOrigine;

        /// <summary>
        /// Returns an empty list rather than null while no result is set.
        /// </summary>
        public override IReadOnlyList<UnitaCatastale> GetRisultanti() =>
            UnitaRisultante is null ? Array.Empty<UnitaCatastale>() : new[] { UnitaRisultante };

        public override AnValidationResult Valida()
        {
            var r = new AnValidationResult();

            // Counts below 2 are errors, but validation still continues, so one call reports every
            // problem.
            if (UnitaOrigine.Count < 2)
                r.AddError("L'accorpamento richiede almeno 2 unità di origine.");

            if (UnitaRisultante is null)
                r.AddError("Unità risultante non definita.");

            // An empty origin list yields no types. Then FirstOrDefault returns the enum's default
            // value, and the area check below depends on what that value is.
            var tipi = UnitaOrigine.Select(u => u.Tipo).Distinct().ToList();
            if (tipi.Count > 1)
                r.AddError("L'accorpamento richiede unità dello stesso tipo (tutte Particelle o tutte Fabbricati).");

            // Sanity: superficie risultante ≈ somma origini (solo terreni)
            if (tipi.FirstOrDefault() == TipoUnita.Particella && UnitaRisultante is not null)
            {
                // A missing area counts as 0. The warning needs both sides to be positive and
                // unequal; for example, 0.5 + 0.3 against 0.9 warns.
                var sumOrigini = UnitaOrigine.Sum(u => u.CensuarioTerreni?.SuperficieCatastaleHa ?? 0m);
                var risult = UnitaRisultante.CensuarioTerreni?.SuperficieCatastaleHa ?? 0m;
                if (sumOrigini > 0 && risult > 0 && sumOrigini != risult)
                    r.AddWarning($"Superficie risultante ({risult:F4}) ≠ somma origini ({sumOrigini:F4}).");
            }

            return r;
        }
    }
    /// <summary>
    /// Un fabbricato viene inglobato nel suolo di una particella terreni.
    /// Operazione asimmetrica: 1 fabbricato + 1 particella → 1 particella modificata.
    /// </summary>
    public sealed class Annessione : OperazioneCatastale
    {
        public override TipoOperazione Tipo => TipoOperazione.Annessione;

        /// <summary>Fabbricato annesso.</summary>
        public UnitaCatastale? FabbricatoOrigine { get; set; }

        /// <summary>Particella ricevente.</summary>
        public UnitaCatastale? ParticellaRicevente { get; set; }

        /// <summary>Particella risultante dall'annessione.</summary>
        public UnitaCatastale? UnitaRisultante { get; set; }

        /// <summary>
        /// True se anche il manufatto (unità censuaria fabbricati) va soppresso.
        /// False se rimane in forma di "manufatto annesso" alla particella.
        /// </summary>
        public bool SoppressioneCompletaFabbricato { get; set; } = true;

        /// <summary>
        /// The fabbricato comes first, then the receiving parcel. Units that are null are left out,
        /// so the list may hold 0, 1 or 2 units.
        /// </summary>
        public override IReadOnlyList<UnitaCatastale> GetOrigini()
        {
            var lista = new List<UnitaCatastale>();
            if (FabbricatoOrigine is not null) lista.Add(FabbricatoOrigine);
            if (ParticellaRicevente is not null) lista.Add(ParticellaRicevente);
            return lista;
        }

        public override IReadOnlyList<UnitaCatastale> GetRisultanti() =>
            UnitaRisultante is null ? Array.Empty<UnitaCatastale>() : new[] { UnitaRisultante };

        public override AnValidationResult Valida()
        {
            var r = new AnValidationResult();

            // Null and wrong-type cases are reported as separate errors, so each message names a
            // single cause.
            if (FabbricatoOrigine is null)
                r.AddError("Fabbricato di origine non specificato.");
            else if (FabbricatoOrigine.Tipo != TipoUnita.Fabbricato)
                r.AddError("L'unità di origine deve essere un Fabbricato.");

            if (ParticellaRicevente is null)
                r.AddError("Particella ricevente non specificata.");
            else if (ParticellaRicevente.Tipo != TipoUnita.Particella)
                r.AddError("L'unità ricevente deve essere una Particella.");

            // The result's type is not checked, only that a result exists.
            if (UnitaRisultante is null)
                r.AddError("Unità risultante non definita.");

            return r;
        }
    }
    /// <summary>
    /// Un tipo di unità diventa un altro tipo.
    /// Esempi: fondo rurale → ente urbano, particella → fabbricato urbano, EU → fabbricato promiscuo.
    /// </summary>
    public sealed class Trasformazione : OperazioneCatastale
    {
        public override TipoOperazione Tipo => TipoOperazione.Trasformazione;

        /// <summary>Unità prima della trasformazione.</summary>
        public UnitaCatastale? UnitaOriginale { get; set; }

        /// <summary>Unità dopo la trasformazione.</summary>
        public UnitaCatastale? UnitaTrasformata { get; set; }

        /// <summary>Tipo originale.</summary>
        public TipoUnita TipoOrigine { get; set; }

        /// <summary>Tipo destinazione.</summary>
        public TipoUnita TipoDestinazione { get; set; }

        /// <summary>
        /// Zero or one unit, never null.
        /// </summary>
        public override IReadOnlyList<UnitaCatastale> GetOrigini() =>
            UnitaOriginale is null ? Array.Empty<UnitaCatastale>() : new[] { UnitaOriginale };

        public override IReadOnlyList<UnitaCatastale> GetRisultanti() =>
            UnitaTrasformata is null ? Array.Empty<UnitaCatastale>() : new[] { UnitaTrasformata };

        /// <summary>
        /// TipoOrigine and TipoDestinazione are not consulted; only the two units' own Tipo values
        /// are compared.
        /// </summary>
        public override AnValidationResult Valida()
        {
            var r = new AnValidationResult();

            if (UnitaOriginale is null)
                r.AddError("Unità originale non specificata.");
            if (UnitaTrasformata is null)
                r.AddError("Unità trasformata non specificata.");

            // The type and number checks run only when both units are present, to avoid
            // dereferencing null.
            if (UnitaOriginale is not null && UnitaTrasformata is not null)
            {
                if (UnitaOriginale.Tipo == UnitaTrasformata.Tipo)
                    r.AddError("Il tipo originale e quello trasformato coincidono.");

                // Il numero dovrebbe restare coerente, salvo casi specifici
                if (UnitaOriginale.Identificativo.Numero != UnitaTrasformata.Identificativo.Numero)
                    r.AddWarning("Il numero catastale è cambiato durante la trasformazione.");
            }

            return r;
        }
    }
    /// <summary>
    /// Cambiamento di codifica senza alterazioni della geometria o del titolo.
    /// Usato per adeguamenti catastali (es. ridefinizione di numerazione).
    /// </summary>
    public sealed class CambioCodice : OperazioneCatastale
    {
        public override TipoOperazione Tipo => TipoOperazione.CambioCodice;

        public string? CodiceOriginale { get; set; }
        public string? CodiceNuovo { get; set; }

        public override IReadOnlyList<UnitaCatastale>? GetOrigini() => null;
        public override IReadOnlyList<UnitaCatastale>? GetRisultanti() => null;
        public override AnValidationResult? Valida() => null;
    }
}
