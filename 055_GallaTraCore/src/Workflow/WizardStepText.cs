/*
 * Supplies the title and Italian help text for each wizard step, keyed by WizardStep in a single
 * static read-only table. The table is built once, when the class is first used, and is only read
 * afterwards. A caller holding the engine's StepCorrente looks up its pair here. Every step that
 * SequenzaCorrente can return, on the standard, MappaImpianto and ante-'88 paths, has an entry.
 */
namespace GallaTra.Core.Workflow;

/// <summary>
/// Testi di aiuto per ciascuno step del wizard, scritti per un tecnico che
/// non usa il software ogni giorno: cosa fare, perché, e cosa scegliere in
/// caso di dubbio. Definiti nel Core per essere riutilizzabili.
/// </summary>
public static class WizardStepText
{
    /// <summary>
    /// The field is exposed as IReadOnlyDictionary, so its declared type offers lookups only.
    /// Reading Testi[step] for a step with no entry throws KeyNotFoundException, while TryGetValue
    /// returns false instead. That matters if a WizardStep is added to a sequence without a text
    /// here. The named tuple elements let callers write Testi[step].Titolo and Testi[step].Testo.
    /// </summary>
    public static readonly IReadOnlyDictionary<WizardStep, (string Titolo, string Testo)> Testi =
        new Dictionary<WizardStep, (string Titolo, string Testo)>
        {
            // Entries use the indexer initializer, which calls the dictionary's setter, so a step
            // listed twice would not throw; the later text would silently replace the earlier one.
            // Lookup is by key, so the order of entries here does not follow the wizard order.
            // Some texts describe the steps around them. For example, ImportDatiStorici refers to
            // the choice made at SceltaTipo, and OrientamentoImmagineImpianto says the historical
            // points come at the next step, which is PuntiAppoggio in SequenzaMappaImpianto.
            // VerificaCaposaldoAnte1988 describes the switch made by CadiAFallbackMappaImpianto.
            // These texts must be kept in step with the engine's sequences.
            [WizardStep.SceltaTipo] =
                ("Che tipo di pratica è?",
                 "Indica da dove parte la ricostruzione del confine: un vecchio frazionamento con misure " +
                 "da un caposaldo (prima del 1988), un libretto con i Punti Fiduciali (dal 1988 in poi), " +
                 "oppure solo la mappa d'impianto. Se non sei sicuro, scegli il frazionamento più recente " +
                 "che hai a disposizione."),

            [WizardStep.ImportDatiStorici] =
                ("Carica i dati storici",
                 "Importa il documento di partenza scelto al passo precedente. Il programma ti guiderà " +
                 "in un modo diverso a seconda del tipo: file del libretto, inserimento delle misure dello " +
                 "schema cartaceo, oppure coordinate della mappa d'impianto."),

            [WizardStep.VerificaCaposaldoAnte1988] =
                ("Il caposaldo esiste ancora?",
                 "Prima di proseguire, verifica sul terreno se il riferimento usato nel vecchio " +
                 "frazionamento (es. lo spigolo del fabbricato citato nello schema) è ancora presente " +
                 "e non è stato alterato. Se sì, conferma: le misure storiche saranno applicate " +
                 "direttamente. Se no, il programma passerà automaticamente alla ricostruzione dalla " +
                 "mappa d'impianto."),

            [WizardStep.OrientamentoImmagineImpianto] =
                ("Immagine della mappa d'impianto (facoltativo)",
                 "Se disponi di una scansione della mappa d'impianto, caricala: verrà inserita nel disegno come " +
                 "riferimento. Indica poi sul disegno alcuni punti di cui conosci le coordinate storiche riportate " +
                 "sulla mappa (almeno 4, idealmente 9, distribuiti sulla mappa) per orientarla correttamente, " +
                 "secondo il metodo della Circolare Agenzia del Territorio n. 39391/2008. Questi punti servono solo " +
                 "a posizionare correttamente l'immagine: i punti storici veri e propri del caso si inseriscono " +
                 "al passo successivo. Puoi anche saltare questo passo."),

            [WizardStep.PuntiAppoggio] =
                ("Punti di appoggio",
                 "Indica sulla mappa — ora orientata — i punti di appoggio che userai per inquadrare il nuovo " +
                 "rilievo: clicca sul disegno per ciascuno, poi indica quota, descrizione e codice se li conosci " +
                 "(nessuno dei tre è obbligatorio). Questi punti, insieme a quelli eventualmente già importati da " +
                 "CSV, saranno confrontati più avanti con il rilievo GNSS di oggi per calcolare la trasformazione " +
                 "finale. Passo facoltativo: puoi saltarlo se il CSV importato è già completo."),

            [WizardStep.ImportRilievoAttuale] =
                ("Carica il rilievo di oggi",
                 "Importa il rilievo GNSS (o celerimetrico) appena eseguito sul terreno, " +
                 "in UTM o in coordinate geografiche WGS84."),

            [WizardStep.AbbinamentoPuntiComuni] =
                ("Abbina i punti comuni",
                 "Indica quali punti del rilievo di oggi corrispondono agli stessi punti presenti " +
                 "nei dati storici. Il programma propone un abbinamento automatico: controllalo e " +
                 "correggilo se necessario."),

            [WizardStep.ControlloScarti] =
                ("Controlla gli scarti",
                 "Qui vedi, per ogni punto abbinato, di quanto la posizione storica trasformata si " +
                 "discosta da quella misurata oggi. I punti segnalati come possibile anomalia si " +
                 "discostano più del normale: puoi escluderli togliendo la spunta 'Incluso' se " +
                 "ritieni che siano stati spostati o mal identificati."),

            [WizardStep.ConfineRipristinato] =
                ("Confine ripristinato",
                 "Il programma applica la trasformazione calcolata al confine storico e lo sovrappone " +
                 "al disegno attuale. Verifica che la linea proposta sia coerente con lo stato dei " +
                 "luoghi prima di generare la relazione."),

            [WizardStep.DefinizionePicchetti] =
                ("Definizione picchetti",
                 "Non esiste un confine storico da ripristinare: individua direttamente sul disegno — ormai " +
                 "georeferenziato e col libretto rototraslato sugli abbinamenti — i punti da materializzare sul " +
                 "terreno. Clicca ciascun punto picchetto (id con radice \"PI\"), poi scegli in che sistema di " +
                 "coordinate esportarli, da soli o insieme a tutto il libretto."),

            [WizardStep.RelazioneTecnica] =
                ("Genera la relazione",
                 "Viene creato automaticamente il documento Word con fonti, metodo, scarti, punti " +
                 "esclusi e risultato finale, pronto per essere personalizzato e firmato."),

            [WizardStep.Completato] =
                ("Pratica completata",
                 "Il confine è stato ripristinato e la relazione è stata generata."),
        };
}
