namespace EvroTec.Core.BIM.Commands;

/// <summary>
/// Configurazione della modalità di esplosione.
/// </summary>
public class BimExplodeParams
{
    /// <summary>Modalità di output: 2D, 3D o entrambe.</summary>
    public BimExplodeMode Mode { get; init; }

    /// <summary>True se la modalità include il battente 2D (scorciatoia).</summary>
    public bool Include2D => Mode != BimExplodeMode.Model3D;

    /// <summary>True se la modalità include il solido 3D.</summary>
    public bool Include3D => Mode != BimExplodeMode.View2D;
}
