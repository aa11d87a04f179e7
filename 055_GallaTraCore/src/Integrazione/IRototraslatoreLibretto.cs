/*
 * Settable delegate that takes known points (field-book name, east, north, optional height) and
 * returns a boolean; it stays null until assigned.
 */
namespace GallaTra.Core.Integrazione;

public class PuntoNotoPerRototraslazione
{
    public required string NomePuntoLibretto { get; init; }
    public required double Est { get; init; }
    public required double Nord { get; init; }
    public double? Quota { get; init; }
}

public static class RototraslatoreLibrettoEsterno
{
    public static Func<IReadOnlyList<PuntoNotoPerRototraslazione>, bool>? Rototrasla { get; set; }
}
