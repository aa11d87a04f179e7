namespace MelteRex.Core.BIM.Dimensioning;

/// <summary>Tipo di entità BIM quotata.</summary>
public enum BimEntityKind
{
    Wall,
    Opening,
    Column,
    Pillar,
    Floor,
    Grid
}

/// <summary>Direzione di una catena di quote.</summary>
public enum DimDirection
{
    Horizontal,
    Vertical
}

/// <summary>
/// Livelli della gerarchia di quote (combinabili), un bit per livello: L1 globale, L3 segmenti,
/// L4 aperture (il valore salvato predefinito è 13 = L1|L3|L4).
/// </summary>
[Flags]
public enum DimHierarchy
{
    None     = 0,
    Global   = 1,
    Segments = 4,
    Openings = 8,
    Default  = Global | Segments | Openings
}

/// <summary>Precisione dell'estrazione delle quote 3D.</summary>
public enum Dim3DPrecision
{
    Fast,
    Exact
}

/// <summary>Sorgente della geometria per le quote 3D.</summary>
public enum Dim3DSource
{
    Auto
}
