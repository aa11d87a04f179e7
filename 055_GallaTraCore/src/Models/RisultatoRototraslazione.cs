namespace GallaTra.Core.Models;

public class RisultatoRototraslazione
{
    public required ParametriHelmert Parametri { get; init; }

    /// <summary>Deviazione standard dell'unità di peso a posteriori.</summary>
    public double Sigma0 { get; init; }
    /// <summary>
    /// Scarti can include excluded points, marked with Incluso set to false.
    /// </summary>
    public required IReadOnlyList<ScartoPunto> Scarti { get; init; }
    public int NumeroPuntiUsati { get; init; }
    /// <summary>
    /// Fewer than 2 points used, including zero, marks the transform as not determined, since one
    /// pair cannot fix both rotation and scale.
    /// </summary>
    public bool Indeterminato => NumeroPuntiUsati < 2;
}

public class ScartoPunto
{
    public required string IdPunto { get; init; }
    public double Dx { get; init; }
    public double Dy { get; init; }
    /// <summary>
    /// For example Dx=3 and Dy=4 give a planar residual of 5.
    /// </summary>
    public double ScartoPlanimetrico => Math.Sqrt(Dx * Dx + Dy * Dy);

    /// <summary>Scarto normalizzato.</summary>
    public double ScartoNormalizzato { get; init; }

    public bool Incluso { get; init; }

    /// <summary>Outlier sospetto: punto incluso con scarto normalizzato oltre 2.5 in valore assoluto.</summary>
    public bool EOutlierSospetto => Incluso && Math.Abs(ScartoNormalizzato) > 2.5d;
}
