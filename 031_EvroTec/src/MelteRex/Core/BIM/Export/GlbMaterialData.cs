namespace MelteRex.Core.BIM.Export;

/// <summary>
/// Proprietà materiale di base per l'export GLB.
/// </summary>
public sealed class GlbMaterialData
{
    // ---- Dati base materiale ---- //

    /// <summary>Colore RGB in 0-1.</summary>
    public float R { get; init; } = 0.7f;
    public float G { get; init; } = 0.7f;
    public float B { get; init; } = 0.7f;

    /// <summary>Opacità: 1 = opaco totale.</summary>
    public float Alpha { get; init; } = 1f;

    /// <summary>Riflessione metallica 0=non metallico, 1=completamente metallico.</summary>
    public float Metallic { get; init; } = 0f;

    /// <summary>0=liscio/specchiato, 1=duro/opaco.</summary>
    public float Roughness { get; init; } = 0.8f;

    /// <summary>Nome materiale.</summary>
    public string MaterialName { get; init; } = "";

    /// <summary>
    /// Separate from MaterialName, which is empty by default.
    /// </summary>
    public string Name { get; init; } = "MAT_default";

    /// <summary>
    /// Unset values give a light grey, fully opaque, non-metallic and fairly rough material.
    /// </summary>
    public GlbMaterialData() { }

    /// <summary>Default materiale generico (opaco chiaro).</summary>
    public static readonly GlbMaterialData Default = new();
}
