namespace GallaTra.Core.Enums;

/// <summary>
/// Utm is not the zero value, which is why PuntoRilievoEsterno sets it explicitly.
/// </summary>
public enum SistemaCoordinate
{
    /// <summary>Arbitrario - disegno con roto-traslazione (fonti a 20-30, 40-45 o 47-48)</summary>
    LocaleArbitrario,
    /// <summary>Sistema UTM della georeferenziazione recepita o catasto geografico informatizzato</summary>
    Utm,
    /// <summary>Fonti letteralezze (43, 40) calcolate in formula - geografiche, da passare in Gauss-Boaga per inserirsi in un sistema intermedio UTM per mappe bis</summary>
    Wgs84Geografiche
}
