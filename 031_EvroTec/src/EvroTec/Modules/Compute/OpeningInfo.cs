using System;

namespace EvroTec.Modules.Compute
{
    /// <summary>
    /// DTO per un'apertura (vano finestra/porta) usata nella computazione BIM.
    /// </summary>
    public sealed record OpeningInfo(
        string Handle,
        BimElementType Type,
        double WidthM,            // larghezza apertura in metri
        double HeightM,           // altezza apertura
        double AreaM2,            // area (width * height)
        string ParentWallHandle,  // handle del muro in cui è inserita
        string PrezziarioCode,    // voce di prezziario associata
        string LayerName);        // layer in cui è stata disegnata
}
