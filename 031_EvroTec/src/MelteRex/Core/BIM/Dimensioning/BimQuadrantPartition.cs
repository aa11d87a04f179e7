namespace MelteRex.Core.BIM.Dimensioning;

/// <summary>
/// Coppia di catene Near/Far per la modalità quadrante.
/// </summary>
internal sealed record BimQuadrantPartition(
    System.Collections.Generic.List<BimProjectionPoint> NearPts,
    System.Collections.Generic.List<BimProjectionPoint> FarPts);
