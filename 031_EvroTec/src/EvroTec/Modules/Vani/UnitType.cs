namespace EvroTec.Modules.Vani;

/// <summary>Destinazione d'uso di un'unità immobiliare.</summary>
public enum UnitType
{
    Residenziale
}
