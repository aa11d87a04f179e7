namespace GallaTra.Core.Models;

/// <summary>Coppia punto storico / punto rilevato usata nel calcolo della trasformazione.</summary>
public class PuntoComune
{
    /// <summary>
    /// Storico and Attuale are init-only, so a pair cannot be given different points after it is
    /// built; only the inclusion fields can change.
    /// </summary>
    public required PuntoStorico Storico { get; init; }
    public required PuntoRilievo Attuale { get; init; }
    /// <summary>
    /// A new pair is included by default; the DTO uses the same default, so a JSON pair without
    /// this field reads back as included.
    /// </summary>
    public bool Incluso { get; set; } = true;

    /// <summary>Motivo dell'esclusione della coppia.</summary>
    public string? MotivoEsclusione { get; set; }
}
