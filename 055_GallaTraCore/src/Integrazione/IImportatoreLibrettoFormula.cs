using GallaTra.Core.Enums;

namespace GallaTra.Core.Integrazione;

/// <summary>
/// Punto di estensione del sottoprogetto "convertitore libretto (si/stazione totale)
/// in file formato UTM". Il rilievo appena importato contiene sempre
/// coordinate geografiche (WGS84) - dal libretto empirico o dal rilievo GNSS RTK -
/// convertite in UTM zona 32 N al volo. Fornite per la registrazione temporanea
/// senza creare un file fisico.
/// </summary>
public class PuntoRilievoEsterno
{
    public required string Id { get; init; }
    public required double X { get; init; }
    public required double Y { get; init; }
    public double? Z { get; init; }
    /// <summary>
    /// Defaults to Utm when an importer leaves it unset.
    /// </summary>
    public SistemaCoordinate Sistema { get; init; } = SistemaCoordinate.Utm;
    public int? FusoUtm { get; init; }
    public string? QualitaRilievo { get; init; }
    public string? Descrizione { get; init; }
}

public class RisultatoImportazioneEsterna
{
    /// <summary>
    /// Both lists start empty, so a result never exposes null collections.
    /// </summary>
    public List<PuntoRilievoEsterno> Punti { get; init; } = [];
    public List<string> Avvisi { get; init; } = [];
}

public static class ImportatoreLibrettoEsterno
{
    /// <summary>
    /// Both hooks stay null until the host assigns them. Callers must check each one before
    /// invoking.
    /// </summary>
    public static Func<string, RisultatoImportazioneEsterna>? Importa { get; set; }
    public static Func<RisultatoImportazioneEsterna>? RilievoGiaCaricato { get; set; }
}
