/*
 * Immutable records for a layer stack and for lining corrections; a stratigraphy's surface mass is
 * the sum of each layer's thickness times density.
 */
namespace EvroTec.AcustiQ.Kernel;

public sealed record MaterialLayer(
    string Name,
    double ThicknessM,
    double DensityKgM3,
    double? DynamicStiffnessMNm3 = null);
public sealed record Stratigraphy(IReadOnlyList<MaterialLayer> Layers)
{
    /// <summary>
    /// Example: 0.1 m at 1800 kg/m³ plus 0.0125 m at 800 kg/m³ gives 180 + 10 = 190 kg/m²; an empty
    /// list gives 0.
    /// </summary>
    public double SurfaceMassKgM2 => Layers.Sum(l => l.ThicknessM * l.DensityKgM3);
}

public sealed record LiningLayer(double DeltaRw, RwSource Source);
public sealed record ImpactLining(double DeltaLw, RwSource Source);

public sealed record CeilingLining(double DeltaLdW, RwSource Source);
