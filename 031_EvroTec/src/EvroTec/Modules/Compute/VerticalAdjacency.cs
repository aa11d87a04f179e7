namespace EvroTec.Modules.Compute;

/// <summary>
/// BI-199 — Informazioni di <b>adiacenza verticale</b> tra due Vani sovrapposti in Z.
/// "Sotto" è <see cref="VanoBelow"/>, "sopra" è <see cref="VanoAbove"/>. Gli handle di
/// solaio e soffitto identificano le entità che separano i due Vani.
/// <para>
/// File puro: zero tipi AutoCAD/IFC.
/// </para>
/// </summary>
public sealed record VerticalAdjacency(
    string VanoBelow,
    string VanoAbove,
    string FloorHandle,
    string CeilingHandle,
    bool IsFloorResolved);
