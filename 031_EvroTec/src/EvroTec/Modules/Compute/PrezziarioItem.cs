namespace EvroTec.Modules.Compute;

/// <summary>
/// Voce di prezziario: codice, descrizione, unità di misura, prezzo unitario
/// e nodo WBS opzionale.
/// </summary>
public sealed record PrezziarioItem(
    string Code,
    string Description,
    string UdM,
    decimal UnitPrice,
    string? WbsNodeId = null);
