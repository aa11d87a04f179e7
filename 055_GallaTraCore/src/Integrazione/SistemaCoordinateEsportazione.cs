namespace GallaTra.Core.Integrazione;

/// <summary>
/// Sistema di coordinate scelto per l'esportazione. Da cablare in un progetto Wpf/Win32
/// con fase di conversione coordinate.
/// </summary>
public enum SistemaCoordinateEsportazione
{
    /// <summary>
    /// Declared in the Integrazione namespace, not Enums, despite its folder.
    /// </summary>
    Locale,
    GaussBoaga,
    Utm,
    Wgs84Geografiche
}
