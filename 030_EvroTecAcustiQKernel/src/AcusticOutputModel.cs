using System.Collections.Generic;

namespace EvroTec.AcustiQ.Kernel;

/// <summary>
/// Un percorso sonoro tra collegamenti, fuori dal percorso diretto ("tutto il resto").
/// Tipo e giunzione sono portati esplicitamente qui, insieme a Rw, Kij e alle rispettive fonti.
/// </summary>
public sealed record PathContribution(
    PathType Type,
    string JunctionId,
    string EmittingElementHandle,
    string ReceivingElementHandle,
    double RwEmitting,
    double RwReceiving,
    RwSource RwSourceEmitting,
    RwSource RwSourceReceiving,
    double Kij,
    KijSource KijSourceUsed,
    double Rij
);

/// <summary>
/// Risultato per una coppia di vani adiacenti (una "vanoSource↔vanoReceiver"). Tutti i campi di
/// natura numerica opzionali (<see langword="null"/>) mantengono lo stesso significato documentato
/// a monte: <c>RwPrime</c> nullo = nessuna combinazione calcolabile neanche per approssimazione
/// parziale. <c>DirectRwSource</c> è opzionale, visto che qui il percorso diretto può essere
/// genuinamente assente.
/// </summary>
public sealed record PartitionResult(
    string VanoSourceHandle,
    string VanoReceivingHandle,
    string DirectElementHandle,
    double? RDd,
    RwSource? DirectRwSource,
    IReadOnlyList<PathContribution> IncludedPaths,
    IReadOnlyList<string> ExcludedPaths,
    double? RwPrime,
    bool IsFullyResolved,
    IReadOnlyList<string> Warnings
);

/// <summary>
/// Risultato dell'intero calcolo. <c>SchemaVersion</c> identifica esplicitamente il formato prodotto.
/// <c>GlobalWarnings</c> raccoglie gli avvisi non legati a una singola coppia di vani.
/// </summary>
public sealed record AcusticOutputModel(
    IReadOnlyList<PartitionResult> Results,
    IReadOnlyList<string> GlobalWarnings,
    string SchemaVersion = AcusticSchemaVersion.Current
);
