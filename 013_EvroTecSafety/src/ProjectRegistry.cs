namespace EvroTec.Safety;

/// <summary>
/// Anagrafica cantiere.
/// </summary>
public sealed record ProjectRegistry(
    string Committente,
    string ResponsabileLavori,
    string CoordinatoreProgettazione,
    string CoordinatoreEsecuzione,
    string IndirizzoOpera,
    string ComuneOpera,
    DateTime? DataPrevistaInizio,
    DateTime? DataPrevistaFine,
    decimal? ImportoLavoriEuro);
