/*
 * Saves a survey case and its wizard engine to JSON and restores them. Serializza copies the
 * CasoRiconfinamento held by the engine, plus the engine's own step, image and counter fields,
 * into a flat tree of DTO classes and writes it with shared options. Deserializza reads that tree
 * back, rebuilds the case, wraps it in a new RiconfinamentoWizardEngine and reapplies the engine
 * fields. Points are copied by value everywhere except the historical boundary, which is stored as
 * pairs of point Ids and re-linked to the reloaded historical points.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using GallaTra.Core.Enums;
using GallaTra.Core.Models;
using GallaTra.Core.Workflow;

namespace GallaTra.Core.Persistence;

/// <summary>Snapshot serializzabile della pratica viva: caso + stato del wizard.</summary>
public class CasoPersistitoDto
{
    /// <summary>
    /// Empty-string defaults keep these non-null when the JSON omits them, which matters because
    /// Deserializza passes them to required members of the case.
    /// </summary>
    public string Committente { get; set; } = "";
    public string Particelle { get; set; } = "";
    public TipoRiconfinamento Tipo { get; set; }
    public bool CadutoAFallbackImpianto { get; set; }
    /// <summary>
    /// Deserializza always copies this value, so JSON without it yields DateTime's default rather
    /// than the model's current-time default.
    /// </summary>
    public DateTime DataLavorazione { get; set; }
    public string? TecnicoIncaricato { get; set; }

    public List<PuntoStoricoDto> PuntiStorici { get; set; } = [];
    public List<PuntoRilievoDto> PuntiRilievo { get; set; } = [];
    public List<PuntoComuneDto> PuntiComuni { get; set; } = [];
    public List<SegmentoDto> ConfineStorico { get; set; } = [];
    public List<CoordinataDto> ConfineRipristinato { get; set; } = [];
    /// <summary>
    /// Stakes are stored as full copies and come back as new objects that are independent of
    /// PuntiStorici.
    /// </summary>
    public List<PuntoStoricoDto> Picchetti { get; set; } = [];

    // Stato del wizard.
    public WizardStep StepCorrente { get; set; }
    /// <summary>
    /// This is null when no reference point is set, and both directions skip mapping it in that
    /// case.
    /// </summary>
    public PuntoStoricoDto? CaposaldoAnte1988 { get; set; }
    public List<MisuraLineareDto> MisureAnte1988 { get; set; } = [];
    public string? FallbackMotivo { get; set; }
    public string? ImmagineHandle { get; set; }
    public string? ImmagineNomeFile { get; set; }
    public bool ImmagineGeoreferenziataDaWorldFile { get; set; }
    public double DenominatoreScalaImmagine { get; set; }
    public double DistanzaCrocicchiImmagine { get; set; }
    /// <summary>
    /// Uses the same full-copy shape as PuntiComuni.
    /// </summary>
    public List<PuntoComuneDto> PuntiControlloImmagine { get; set; } = [];
    /// <summary>
    /// These counters are copied back verbatim on reload.
    /// </summary>
    public int ContatorePuntiImmagine { get; set; }
    public int ContatorePuntiAppoggio { get; set; }
    public int ContatorePicchetti { get; set; }
}

public class PuntoStoricoDto
{
    public string Id { get; set; } = "";
    public double X { get; set; }
    public double Y { get; set; }
    public double? Z { get; set; }
    public string? NumeroPF { get; set; }
    public string? Descrizione { get; set; }
    public bool Confermato { get; set; }
    public int? CodiceAttendibilita { get; set; }
    public string? Codice { get; set; }
    public TipoRiconfinamento FonteOrigine { get; set; }
    public bool DisegnatoEsternamente { get; set; }
}

public class PuntoRilievoDto
{
    public string Id { get; set; } = "";
    public double X { get; set; }
    public double Y { get; set; }
    public double? Z { get; set; }
    public SistemaCoordinate Sistema { get; set; }
    public int? FusoUtm { get; set; }
    public string? QualitaRilievo { get; set; }
    public string? Descrizione { get; set; }
}

public class PuntoComuneDto
{
    /// <summary>
    /// Because of these default instances, a pair missing either side reloads with an empty Id and
    /// zero coordinates instead of failing.
    /// </summary>
    public PuntoStoricoDto Storico { get; set; } = new();
    public PuntoRilievoDto Attuale { get; set; } = new();
    /// <summary>
    /// The true default matches the model, so pairs written without this flag reload as included.
    /// </summary>
    public bool Incluso { get; set; } = true;
    public string? MotivoEsclusione { get; set; }
}

public class SegmentoDto
{
    /// <summary>ID del vertice iniziale; viene riagganciato al punto storico in fase di reload.</summary>
    public string DaId { get; set; } = "";
    /// <summary>
    /// This is the end vertex Id. On reload, a segment is dropped unless both of its Ids match a
    /// historical point.
    /// </summary>
    public string AId { get; set; } = "";
}

public class CoordinataDto
{
    /// <summary>
    /// One vertex of the restored boundary, kept as a bare coordinate pair.
    /// </summary>
    public double X { get; set; }
    public double Y { get; set; }
}

public class MisuraLineareDto
{
    public string IdPuntoConfine { get; set; } = "";
    public double DistanzaMetri { get; set; }
    public double? AzimutGradi { get; set; }
}

public static class CasoRiconfinamentoJsonSerializer
{
    /// <summary>
    /// The same options serve both directions. Enums are written by member name, so renaming a
    /// member of TipoRiconfinamento, SistemaCoordinate or WizardStep makes previously saved JSON
    /// fail to read. Output has no indentation.
    /// </summary>
    private static readonly JsonSerializerOptions Opzioni = new()
    {
        WriteIndented = false,
        Converters = { new JsonStringEnumConverter() },
    };

    public static string Serializza(RiconfinamentoWizardEngine engine)
    {
        // The case and the engine's own state go into one DTO, so a single JSON string restores
        // the whole wizard session.
        var c = engine.Caso;
        // PuntiComuni embed full copies of their historical and surveyed points, so after reload
        // they are distinct objects from the entries in PuntiStorici and PuntiRilievo. Only
        // ConfineStorico is reduced to Ids.
        var dto = new CasoPersistitoDto
        {
            Committente = c.Committente,
            Particelle = c.Particelle,
            Tipo = c.Tipo,
            CadutoAFallbackImpianto = c.CadutoAFallbackImpianto,
            PuntiStorici = c.PuntiStorici.Select(MappaStorico).ToList(),
            PuntiRilievo = c.PuntiRilievo.Select(MappaRilievo).ToList(),
            PuntiComuni = c.PuntiComuni.Select(MappaComune).ToList(),
            ConfineStorico = c.ConfineStorico
                .Select(s => new SegmentoDto { DaId = s.da.Id, AId = s.a.Id })
                .ToList(),
            ConfineRipristinato = c.ConfineRipristinato
                .Select(p => new CoordinataDto { X = p.x, Y = p.y })
                .ToList(),
            Picchetti = c.Picchetti.Select(MappaStorico).ToList(),
            DataLavorazione = c.DataLavorazione,
            TecnicoIncaricato = c.TecnicoIncaricato,
            StepCorrente = engine.StepCorrente,
            CaposaldoAnte1988 = engine.CaposaldoAnte1988 is null
                ? null
                : MappaStorico(engine.CaposaldoAnte1988),
            MisureAnte1988 = engine.MisureAnte1988
                .Select(m => new MisuraLineareDto
                {
                    IdPuntoConfine = m.IdPuntoConfine,
                    DistanzaMetri = m.DistanzaMetri,
                    AzimutGradi = m.AzimutGradi,
                })
                .ToList(),
            FallbackMotivo = engine.FallbackMotivo,
            PuntiControlloImmagine = engine.PuntiControlloImmagine.Select(MappaComune).ToList(),
            ImmagineHandle = engine.ImmagineHandle,
            ImmagineNomeFile = engine.ImmagineNomeFile,
            ImmagineGeoreferenziataDaWorldFile = engine.ImmagineGeoreferenziataDaWorldFile,
            DenominatoreScalaImmagine = engine.DenominatoreScalaImmagine,
            DistanzaCrocicchiImmagine = engine.DistanzaCrocicchiImmagine,
            ContatorePuntiImmagine = engine.ContatorePuntiImmagine,
            ContatorePuntiAppoggio = engine.ContatorePuntiAppoggio,
            ContatorePicchetti = engine.ContatorePicchetti,
        };
        return JsonSerializer.Serialize(dto, Opzioni);
    }

    public static RiconfinamentoWizardEngine Deserializza(string json)
    {
        // A JSON literal null makes Deserialize return null and triggers this exception. Malformed
        // text makes the serializer itself throw.
        var dto = JsonSerializer.Deserialize<CasoPersistitoDto>(json, Opzioni)
            ?? throw new InvalidOperationException("JSON della pratica non valido o vuoto.");

        // Only scalar fields are set here; the loops below fill the getter-only lists.
        var caso = new CasoRiconfinamento
        {
            Committente = dto.Committente,
            Particelle = dto.Particelle,
            Tipo = dto.Tipo,
            CadutoAFallbackImpianto = dto.CadutoAFallbackImpianto,
            DataLavorazione = dto.DataLavorazione,
            TecnicoIncaricato = dto.TecnicoIncaricato,
        };

        // The Id index must be complete before the segment loop runs. If an Id appears twice, both
        // points stay in the list but the index keeps the later one, so segments attach to it.
        var indiceStorici = new Dictionary<string, PuntoStorico>();
        foreach (var dtoP in dto.PuntiStorici)
        {
            var p = SmontaStorico(dtoP);
            caso.PuntiStorici.Add(p);
            indiceStorici[p.Id] = p;
        }
        foreach (var dtoP in dto.PuntiRilievo)
            caso.PuntiRilievo.Add(SmontaRilievo(dtoP));
        foreach (var dtoP in dto.PuntiComuni)
            caso.PuntiComuni.Add(SmontaComune(dtoP));

        // Segments whose Ids are not among the historical points are skipped without error,
        // including Ids that exist only among the stakes.
        foreach (var dtoS in dto.ConfineStorico)
        {
            if (indiceStorici.TryGetValue(dtoS.DaId, out var da)
                && indiceStorici.TryGetValue(dtoS.AId, out var a))
                caso.ConfineStorico.Add((da, a));
        }
        foreach (var dtoP in dto.ConfineRipristinato)
            caso.ConfineRipristinato.Add((dtoP.X, dtoP.Y));
        // Stakes get fresh objects even when their Id matches a historical point.
        foreach (var dtoP in dto.Picchetti)
            caso.Picchetti.Add(SmontaStorico(dtoP));

        // The new engine wraps the rebuilt case. Step and fallback reason go through
        // RipristinaStato, and every other engine field is assigned after that call.
        var engine = new RiconfinamentoWizardEngine(caso);
        engine.RipristinaStato(dto.StepCorrente, dto.FallbackMotivo);

        // The reference point is rebuilt as a standalone point, not looked up in the index.
        if (dto.CaposaldoAnte1988 is not null)
            engine.CaposaldoAnte1988 = SmontaStorico(dto.CaposaldoAnte1988);
        // These measurements are appended to the collection the new engine already holds.
        foreach (var m in dto.MisureAnte1988)
            engine.MisureAnte1988.Add(
                new MisuraLineare(m.IdPuntoConfine, m.DistanzaMetri, m.AzimutGradi));
        foreach (var dtoPc in dto.PuntiControlloImmagine)
            engine.PuntiControlloImmagine.Add(SmontaComune(dtoPc));

        // Image and counter fields are copied back as saved, with no validation. Absent numbers
        // come back as zero and absent strings as null.
        engine.ImmagineHandle = dto.ImmagineHandle;
        engine.ImmagineNomeFile = dto.ImmagineNomeFile;
        engine.ImmagineGeoreferenziataDaWorldFile = dto.ImmagineGeoreferenziataDaWorldFile;
        engine.DenominatoreScalaImmagine = dto.DenominatoreScalaImmagine;
        engine.DistanzaCrocicchiImmagine = dto.DistanzaCrocicchiImmagine;
        engine.ContatorePuntiImmagine = dto.ContatorePuntiImmagine;
        engine.ContatorePuntiAppoggio = dto.ContatorePuntiAppoggio;
        engine.ContatorePicchetti = dto.ContatorePicchetti;

        return engine;
    }

    // --- Mapping dominio <-> DTO ---

    private static PuntoStoricoDto MappaStorico(PuntoStorico p) => new()
    {
        Id = p.Id,
        X = p.X,
        Y = p.Y,
        Z = p.Z,
        NumeroPF = p.NumeroPF,
        Descrizione = p.Descrizione,
        Confermato = p.Confermato,
        CodiceAttendibilita = p.CodiceAttendibilita,
        Codice = p.Codice,
        FonteOrigine = p.FonteOrigine,
        DisegnatoEsternamente = p.DisegnatoEsternamente,
    };

    /// <summary>
    /// Each mapper pair copies every field one to one. A property added to a point model must be
    /// added to its DTO and to both mappers, or it is lost on save.
    /// </summary>
    private static PuntoStorico SmontaStorico(PuntoStoricoDto p) => new()
    {
        Id = p.Id,
        X = p.X,
        Y = p.Y,
        Z = p.Z,
        NumeroPF = p.NumeroPF,
        Descrizione = p.Descrizione,
        Confermato = p.Confermato,
        CodiceAttendibilita = p.CodiceAttendibilita,
        Codice = p.Codice,
        FonteOrigine = p.FonteOrigine,
        DisegnatoEsternamente = p.DisegnatoEsternamente,
    };

    /// <summary>
    /// Mirrors SmontaRilievo; Sistema round-trips as its member name.
    /// </summary>
    private static PuntoRilievoDto MappaRilievo(PuntoRilievo p) => new()
    {
        Id = p.Id,
        X = p.X,
        Y = p.Y,
        Z = p.Z,
        Sistema = p.Sistema,
        FusoUtm = p.FusoUtm,
        QualitaRilievo = p.QualitaRilievo,
        Descrizione = p.Descrizione,
    };

    private static PuntoRilievo SmontaRilievo(PuntoRilievoDto p) => new()
    {
        Id = p.Id,
        X = p.X,
        Y = p.Y,
        Z = p.Z,
        Sistema = p.Sistema,
        FusoUtm = p.FusoUtm,
        QualitaRilievo = p.QualitaRilievo,
        Descrizione = p.Descrizione,
    };

    private static PuntoComuneDto MappaComune(PuntoComune pc) => new()
    {
        Storico = MappaStorico(pc.Storico),
        Attuale = MappaRilievo(pc.Attuale),
        Incluso = pc.Incluso,
        MotivoEsclusione = pc.MotivoEsclusione,
    };

    /// <summary>
    /// Builds new point objects for both sides of the pair, using the same mappers as the top-level
    /// lists.
    /// </summary>
    private static PuntoComune SmontaComune(PuntoComuneDto dto) => new()
    {
        Storico = SmontaStorico(dto.Storico),
        Attuale = SmontaRilievo(dto.Attuale),
        Incluso = dto.Incluso,
        MotivoEsclusione = dto.MotivoEsclusione,
    };
}
