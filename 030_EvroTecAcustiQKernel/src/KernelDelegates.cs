using System.Text.Json.Serialization;

namespace EvroTec.AcustiQ.Kernel;

/// <summary>
/// Origine di uno Rw risolto. Rappresenta la gerarchia "laboratorio → catalogo → stima → ignoto",
/// resa esplicita nel risultato del Kernel invece di nasconderla.
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
public enum RwSource
{
    /// <summary>
    /// Declaration order is the reliability ranking: WorstSource compares the values with &gt;, so
    /// inserting or reordering members changes which source counts as worse.
    /// </summary>
    Laboratory,
    Catalog,
    UnvalidatedCatalog,
    MassLawEstimate,
    Unresolved
}

[JsonConverter(typeof(JsonStringEnumConverter))]
public enum KijSource
{
    Laboratory,
    MassRatioEstimate,
    Unresolved
}

/// <summary>
/// Risolve Rw per un elemento. L'host fornisce l'implementazione concreta (tipicamente una catena di
/// provider: dato di laboratorio caricato → catalogo → stima da massa → null/indeterminato).
/// Restituire null significa "non disponibile".
/// </summary>
public delegate (double? value, RwSource source) RwResolverDelegate(
    AcusticElement element,
    AcusticSolverHost host);

/// <summary>
/// Risolve Ln,eq,0,w per l'elemento trasmissivo diretto (caso base del calpestio).
/// </summary>
public delegate (double? value, RwSource source) LnResolverDelegate(
    AcusticElement element,
    AcusticSolverHost host);

/// <summary>
/// Risolve Kij per una combinazione giunto + coppia emettitore/ricevitore. Come <see cref="RwResolverDelegate"/>
/// rappresenta la gerarchia laboratorio → stima → ignoto, resa esplicita nel risultato.
/// </summary>
public delegate (double? value, KijSource source) KijResolverDelegate(
    JunctionInput junction,
    AcusticElement emittingElement,
    AcusticElement receivingElement,
    AcusticSolverHost host);

/// <summary>
/// Risolve Ln,ij,w per una specifica coppia emettitore → ricevitore su un percorso indiretto
/// (F->f, F->d, f->F). Il valore restituito è già il Ln,ij,w finito del percorso.
/// Restituire null = dato non disponibile → percorso escluso e segnalato nel risultato.
/// Il Dd diretto è già coperto da <see cref="LnResolverDelegate"/> e non passa di qui.
/// </summary>
public delegate double? ImpactLateralResolverDelegate(
    ImpactFlankingPath path,
    AcusticSolverHost host);
