using GallaTra.Core.Enums;
using GallaTra.Core.Integrazione;
using GallaTra.Core.Models;
using GallaTra.Core.Transform;
using GallaTra.Core.Validation;

namespace GallaTra.Core.Workflow;

/// <summary>
/// Motore a stati del wizard di riconfinamento: orchestra il passaggio da un
/// <see cref="WizardStep"/> al successivo secondo la sequenza del caso e
/// coordina il calcolo della trasformazione e del confine ripristinato.
/// L'interfaccia dell'utente chiama metodi qui definiti, senza accedere
/// direttamente alle trasformazioni.
/// </summary>
public class RiconfinamentoWizardEngine
{
    /// <summary>
    /// The case is owned by the caller and mutated in place: the skip, fallback and boundary
    /// methods clear and refill its lists.
    /// </summary>
    public CasoRiconfinamento Caso { get; }
    /// <summary>
    /// Every new engine starts at SceltaTipo. A saved session is restored only through
    /// RipristinaStato.
    /// </summary>
    public WizardStep StepCorrente { get; private set; } = WizardStep.SceltaTipo;

    /// <summary>Il caposaldo del frazionamento ante-'88 individuato dall'utente.</summary>
    public PuntoStorico? CaposaldoAnte1988 { get; set; }

    /// <summary>Motivo della caduta in fallback, citato nella relazione tecnica.</summary>
    public string? FallbackMotivo { get; private set; }

    // ------------------------------------------------------------------
    // Percorso immagine del metodo CAT 39391/2008 (solo ramo MappaImpianto)
    // ------------------------------------------------------------------

    /// <summary>Handle/riferimento dell'immagine della mappa d'impianto caricata in wizard, o <c>null</c> se l'utente l'ha saltata.</summary>
    public string? ImmagineHandle { get; set; }

    /// <summary>Nome del file immagine esterno caricato in wizard, o <c>null</c> se non caricata.</summary>
    public string? ImmagineNomeFile { get; set; }

    /// <summary>True se l'immagine caricata in wizard aveva un world file: l'orientamento fit è pre-compilato.</summary>
    public bool ImmagineGeoreferenziataDaWorldFile { get; set; }

    /// <summary>Misure lineari dello schema del frazionamento ante-'88.</summary>
    public List<MisuraLineare> MisureAnte1988 { get; } = new();

    /// <summary>
    /// The scale denominator of the plant map image, e.g. 2000 for 1:2000.
    /// OrientamentoMappaValidator rejects values of zero or below.
    /// </summary>
    public double DenominatoreScalaImmagine { get; set; } = 2000;
    public double DistanzaCrocicchiImmagine { get; set; } = 100;
    /// <summary>
    /// Control points used only to orient the image. They are kept apart from Caso.PuntiComuni, so
    /// they never enter the Helmert fit.
    /// </summary>
    public List<PuntoComune> PuntiControlloImmagine { get; } = new();

    /// <summary>Progressivo suggerito per il prossimo punto di controllo immagine (l'utente può correggerlo sulla griglia di riconciliazione).</summary>
    public int ContatorePuntiImmagine { get; set; } = 1;

    /// <summary>Progressivo suggerito per il prossimo punto di appoggio, indipendente dal progressivo dei punti di controllo.</summary>
    public int ContatorePuntiAppoggio { get; set; } = 1;

    /// <summary>Progressivo suggerito per il prossimo picchetto: numerazione propria dei nuovi vertici da materializzare, indipendente sia da quella dei punti di controllo sia da quella dei punti di appoggio.</summary>
    public int ContatorePicchetti { get; set; } = 1;

    /// <summary>
    /// No step is computed here. The step sequence is derived from Caso on every call, so later
    /// changes to Caso.Tipo or to the fallback flag take effect at once.
    /// </summary>
    public RiconfinamentoWizardEngine(CasoRiconfinamento caso)
    {
        Caso = caso;
    }

    /// <summary>Ripristina lo step corrente a valore di sessione salvata: salta il controllo di completezza di <see cref="VaiAlProssimoStep"/>.</summary>
    public void RipristinaStato(WizardStep step, string? fallbackMotivo)
    {
        // The step is not checked against SequenzaCorrente. If it is not in the sequence,
        // VaiAlProssimoStep returns false and TornaAlloStepPrecedente also returns false (index -1
        // is not greater than 0) until a valid step is set.
        StepCorrente = step;
        FallbackMotivo = fallbackMotivo;
    }

    /// <summary>
    /// Sequenza degli step validi per il flusso del caso corrente: dipende
    /// dal tipo di riconfinamento e dall'eventuale caduta-in-fallback.
    /// </summary>
    public IReadOnlyList<WizardStep> SequenzaCorrente()
    {
        // Arm order matters. The Ante1988 arm with the fallback flag must come before the plain
        // Ante1988 arm, or a fallen-back case would keep the caposaldo flow. The MappaImpianto
        // sequence ends at ControlloScarti with no Completato, so advancing stops there.
        return Caso switch
        {
            { Tipo: TipoRiconfinamento.MappaImpianto } => SequenzaMappaImpianto(),
            { Tipo: TipoRiconfinamento.FrazionamentoAnte1988, CadutoAFallbackImpianto: true } =>
                SequenzaMappaImpianto(),
            { Tipo: TipoRiconfinamento.FrazionamentoAnte1988 } =>
                [
                    WizardStep.SceltaTipo,
                    WizardStep.ImportDatiStorici,
                    WizardStep.VerificaCaposaldoAnte1988,
                    WizardStep.ConfineRipristinato,
                    WizardStep.RelazioneTecnica,
                    WizardStep.Completato,
                ],
            { CadutoAFallbackImpianto: true } => SequenzaMappaImpianto(),
            _ => SequenzaStandard(),
        };
    }

    /// <summary>
    /// Flusso specifico della MappaImpianto, comune sia al caso nativo sia alla
    /// caduta del frazionamento ante-'88: SceltaTipo → OrientamentoImmagineImpianto →
    /// PuntiAppoggio → ImportRilievoAttuale → AbbinamentoPuntiComuni → DefinizionePicchetti → ControlloScarti.
    /// OrientamentoImmagineImpianto è un passo facoltativo, scavalcabile via
    /// <see cref="VaiAlProssimoStep"/>: l'immagine della mappa CAT 39391/2008 non
    /// è obbligatoria.
    /// PuntiAppoggio è anch'esso facoltativo: l'utente può portare un CSV giá
    /// compilato (i punti entrano direttamente nel catalogo) o aggiungere i
    /// punti qui sulla mappa orientata, prima del rilievo GNSS di oggi.
    /// </summary>
    private static WizardStep[] SequenzaMappaImpianto() =>
    [
        WizardStep.SceltaTipo,
        WizardStep.OrientamentoImmagineImpianto,
        WizardStep.PuntiAppoggio,
        WizardStep.ImportRilievoAttuale,
        WizardStep.AbbinamentoPuntiComuni,
        WizardStep.DefinizionePicchetti,
        WizardStep.ControlloScarti,
    ];

    /// <summary>
    /// This is the flow for every type not matched above, with no fallback. It is the only shown
    /// sequence containing both ImportDatiStorici and ImportRilievoAttuale.
    /// </summary>
    private static WizardStep[] SequenzaStandard() =>
    [
        WizardStep.SceltaTipo,
        WizardStep.ImportDatiStorici,
        WizardStep.ImportRilievoAttuale,
        WizardStep.AbbinamentoPuntiComuni,
        WizardStep.DefinizionePicchetti,
        WizardStep.ControlloScarti,
        WizardStep.Completato,
    ];

    /// <summary>Avanza allo step successivo della sequenza corrente.</summary>
    public bool VaiAlProssimoStep()
    {
        var sequenza = SequenzaCorrente();
        // IndexOf returns -1 when the current step is missing from the sequence, for example after
        // a fallback or a restore. That case is treated like being on the last step: no move.
        int indiceCorrente = sequenza.ToList().IndexOf(StepCorrente);
        if (indiceCorrente < 0 || indiceCorrente >= sequenza.Count - 1)
            return false;

        // The bounds check above guarantees that indiceCorrente + 1 is a valid index.
        StepCorrente = sequenza[indiceCorrente + 1];

        // Se il rilievo attuale risulta già disponibile da un libretto
        // importato da esterno, salta direttamente il passo di import —
        // l'utente può tornarci esplicitamente con TornaAlloStepPrecedente.
        SaltaImportRilievoSeGiaDisponibile();
        // Returns true even when the automatic skip moved past one more step. Callers should read
        // StepCorrente rather than assume a single step.
        return true;
    }

    public bool TornaAlloStepPrecedente()
    {
        var sequenza = SequenzaCorrente();
        int indiceCorrente = sequenza.ToList().IndexOf(StepCorrente);
        // Going back never triggers the import skip, so the user can reach ImportRilievoAttuale
        // again.
        if (indiceCorrente <= 0)
            return false;

        StepCorrente = sequenza[indiceCorrente - 1];
        return true;
    }

    /// <summary>
    /// Allinea lo step corrente dopo un ripristino di sessione, applicando le
    /// stesse regole "automatiche" di <see cref="VaiAlProssimoStep"/> (salta
    /// ImportRilievo se già disponibile). Da richiamare dalla GUI subito dopo
    /// <see cref="RipristinaStato"/>.
    /// </summary>
    public void AllineaDopoRipristino() => SaltaImportRilievoSeGiaDisponibile();

    /// <summary>
    /// Inquadramento dei punti del caso: punti del rilievo + confine ripristinato
    /// negli altri casi, punti storici e picchetti su MappaImpianto/caduta.
    /// Margine adattivo all'estensione (min 5 m). Null se il caso non ha punti.
    /// </summary>
    public (double MinX, double MinY, double MaxX, double MaxY)? EstensioneRilievo(
        double margineFrazione = 0.25, double margineMinimoMetri = 5)
    {
        // The points framed depend on the flow: stored points and picchetti for the map flow or
        // fallback, survey points and the restored boundary otherwise.
        var xs = new List<double>();
        var ys = new List<double>();

        if (Caso.Tipo == TipoRiconfinamento.MappaImpianto || Caso.CadutoAFallbackImpianto)
        {
            foreach (var p in Caso.PuntiStorici)
            {
                xs.Add(p.X);
                ys.Add(p.Y);
            }
            foreach (var p in Caso.Picchetti)
            {
                xs.Add(p.X);
                ys.Add(p.Y);
            }
        }
        else
        {
            foreach (var p in Caso.PuntiRilievo)
            {
                xs.Add(p.X);
                ys.Add(p.Y);
            }
            foreach (var (x, y) in Caso.ConfineRipristinato)
            {
                xs.Add(x);
                ys.Add(y);
            }
        }

        // With no points there is nothing to frame, so null is returned instead of calling Min on
        // an empty list, which would throw.
        if (xs.Count == 0)
            return null;

        double minX = xs.Min(), maxX = xs.Max(), minY = ys.Min(), maxY = ys.Max();
        // The margin is a fraction of the span, floored at the minimum. A span of 100 m with 0.25
        // gives 25 m. A span of 10 m gives max(2.5, 5) = 5 m. A single point gets 5 m on each
        // side.
        double margineX = Math.Max((maxX - minX) * margineFrazione, margineMinimoMetri);
        double margineY = Math.Max((maxY - minY) * margineFrazione, margineMinimoMetri);
        return (minX - margineX, minY - margineY, maxX + margineX, maxY + margineY);
    }

    private void SaltaImportRilievoSeGiaDisponibile()
    {
        // Only acts while the current step is the import step. The Ante1988 sequence has no such
        // step, so it never skips there.
        if (StepCorrente != WizardStep.ImportRilievoAttuale)
            return;

        // Provider registrato dall'applicazione ospite: restituisce il
        // rilievo già caricato da un libretto esterno, o null.
        var registrazione = ImportatoreLibrettoEsterno.RilievoGiaCaricato?.Invoke();

        // A provider that is missing, returns null or returns no points leaves the step in place,
        // so the user imports manually.
        if (registrazione is null || registrazione.Punti.Count == 0)
            return;

        // Any survey already on the case is replaced, not merged, by the external booklet's
        // points.
        Caso.PuntiRilievo.Clear();
        Caso.PuntiRilievo.AddRange(registrazione.Punti.Select(p => new PuntoRilievo
        {
            Id = p.Id,
            X = p.X,
            Y = p.Y,
            Z = p.Z,
            Sistema = p.Sistema,
            FusoUtm = p.FusoUtm,
            QualitaRilievo = p.QualitaRilievo,
            Descrizione = p.Descrizione,
        }));

        // The index is looked up again, because the current step has just become
        // ImportRilievoAttuale. The skip moves exactly one step.
        var sequenza = SequenzaCorrente();
        int indice = sequenza.ToList().IndexOf(StepCorrente);
        if (indice >= 0 && indice < sequenza.Count - 1)
            StepCorrente = sequenza[indice + 1];
    }

    /// <summary>
    /// Cade in fallback alla MappaImpianto quando il confine storico non è
    /// ricostruibile con i soli dati avuti (Domanda 7).
    /// </summary>
    public void CadiAFallbackMappaImpianto(string motivo)
    {
        // The flag is set before the step, so SequenzaCorrente already returns the map sequence,
        // which contains OrientamentoImmagineImpianto.
        Caso.CadutoAFallbackImpianto = true;
        FallbackMotivo = motivo;
        StepCorrente = WizardStep.OrientamentoImmagineImpianto;
    }

    /// <summary>Calcola la trasformazione di Helmert sui punti comuni correnti e la salva sul caso.</summary>
    public RisultatoRototraslazione RicalcolaTrasformazione()
    {
        // Overwrites the previous result even when the new one is indeterminate.
        // CalcolaConfineRipristinato then refuses to run.
        var risultato = HelmertSolver.Risolvi(Caso.PuntiComuni);
        Caso.UltimoRisultato = risultato;
        return risultato;
    }

    /// <summary>
    /// Calcola il confine ripristinato sovrapponibile all'attuale: trasforma
    /// i vertici del confine storico con la trasformazione corrente.
    /// </summary>
    public void CalcolaConfineRipristinato()
    {
        // Cleared first, so a throw below leaves an empty boundary rather than stale vertices.
        Caso.ConfineRipristinato.Clear();

        // Frazionamento: i punti storici sono già i vertici del confine
        // calcolati dal caposaldo, senza rototraslazione.
        if (Caso.Tipo == TipoRiconfinamento.FrazionamentoAnte1988 && !Caso.CadutoAFallbackImpianto)
        {
            foreach (var p in Caso.PuntiStorici)
                Caso.ConfineRipristinato.Add((p.X, p.Y));
            return;
        }

        // The same condition as VerificaPerConfineRipristinato. Calling that validator first
        // avoids this exception.
        if (Caso.UltimoRisultato is null || Caso.UltimoRisultato.Indeterminato)
            throw new InvalidOperationException(
                "Serve prima una trasformazione valida (almeno 2 punti comuni inclusi).");

        ParametriHelmert par = Caso.UltimoRisultato.Parametri;

        // Segments share endpoints. DistinctBy keeps the first occurrence of each Id, in segment
        // order, so each vertex is transformed once.
        var vertici = Caso.ConfineStorico
            .SelectMany(seg => new[] { seg.Item1, seg.Item2 })
            .DistinctBy(p => p.Id)
            .ToList();

        foreach (var v in vertici)
        {
            var (rx, ry) = par.Applica(v.X, v.Y);
            Caso.ConfineRipristinato.Add((rx, ry));
        }
    }
}
