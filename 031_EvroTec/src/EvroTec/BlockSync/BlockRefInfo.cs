namespace EvroTec.BlockSync;

/// <summary>Riferimento a un blocco, raggruppato in una cella.</summary>
/// <param name="Target">Nome del blocco cui punta il riferimento (il nome visualizzabile ove disponibile).</param>
/// <param name="Display">Nome mostrato per il modello (vuoto se coincide con <paramref name="Target"/>).</param>
/// <param name="Handle">Handle in esadecimale.</param>
public sealed record BlockRefInfo(string Target, string Display, string Handle);
