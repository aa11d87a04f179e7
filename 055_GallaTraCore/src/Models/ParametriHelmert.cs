/*
 * Holds a plane similarity transform made of two translations, a scale and a counterclockwise
 * rotation, and can apply it to a point or produce its inverse.
 */
namespace GallaTra.Core.Models;

/// <param name="RotazioneRadianti">Rotazione in radianti, antioraria.</param>
public readonly record struct ParametriHelmert(
    double Tx,
    double Ty,
    double Scala,
    double RotazioneRadianti)
{
    /// <summary>
    /// Converts radians to degrees, so π/2 gives 90.
    /// </summary>
    public double RotazioneGradiSessagesimali => RotazioneRadianti * 180d / Math.PI;

    /// <summary>Applica la trasformazione: p' = T + s·R(θ)·p.</summary>
    public (double X, double Y) Applica(double x, double y)
    {
        var cos = Math.Cos(RotazioneRadianti);
        var sin = Math.Sin(RotazioneRadianti);
        // The point is rotated counterclockwise, then scaled, then translated: with θ = π/2, Scala
        // 1 and zero translation, (1, 0) maps to (0, 1).
        var bX = Tx + Scala * (x * cos - y * sin);
        var bY = Ty + Scala * (x * sin + y * cos);
        return (bX, bY);
    }

    /// <summary>Inversa della trasformazione: p = (p' - T) / (s·R(θ)).</summary>
    public ParametriHelmert Inversa()
    {
        var cos = Math.Cos(RotazioneRadianti);
        var sin = Math.Sin(RotazioneRadianti);
        var invS = 1d / Scala;
        // The inverse translation is −(1/s)·R(−θ)·T, so applying the result after the original
        // transform returns the input point.
        return new ParametriHelmert(
            Tx: -invS * (Tx * cos + Ty * sin),
            Ty: invS * (Tx * sin - Ty * cos),
            Scala: invS,
            RotazioneRadianti: -RotazioneRadianti);
    }
}
