namespace EvroTec.AcustiQ.Kernel;

/// <summary>
/// Un percorso di fiancheggiamento da impatto su un pavimento galleggiante.
/// </summary>
public sealed record ImpactFlankingPath(
    PathType Type,
    /// <summary>Giunto/connessione attraverso cui il percorso passa.</summary>
    string JunctionId,
    string EmittingElementHandle,
    string ReceivingElementHandle);

/// <summary>
/// Una verifica impact sound per coppia di vani sovrapposti, collegati dal
/// pavimento indicato da <see cref="FloorElementHandle"/>.
/// </summary>
public sealed record ImpactVerification(
    /// <summary>Ambiente sottostante — quello in cui si misura il rumore da impatto.</summary>
    string VanoBelowHandle,
    /// <summary>Ambiente sovrastante — dove si genera l'impatto.</summary>
    string VanoAboveHandle,
    /// <summary>Pavimento condiviso tra i due ambienti (percorso diretto).</summary>
    string FloorElementHandle,
    IReadOnlyList<ImpactFlankingPath> FlankingPaths);

/// <summary>
/// Modello di ingresso puro per la verifica del rumore da impatto: nessun dato
/// Host-specifico entra nel kernel.
/// </summary>
public sealed record ImpactInputModel(
    IReadOnlyList<AcusticElement> Elements,
    IReadOnlyList<ImpactVerification> Verifications,
    string SchemaVersion = "1.0.0");
