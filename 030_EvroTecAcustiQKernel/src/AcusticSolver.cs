/*
 * Reads an acoustic input model from JSON, solves each partition verification in order and writes
 * the results back as JSON. The kernel builds element and junction lookups once per call, then for
 * each verification resolves the direct element's Rw and each flanking path's Rij through the two
 * injected resolvers. It combines them energetically into R'w. Missing data does not stop the run:
 * a partition without a direct Rw comes back unresolved, and a path that cannot be resolved is
 * listed as excluded, with warnings kept per partition. The facade does the only JSON work, and
 * both its overloads share one options instance.
 */
using System.Text.Json;

namespace EvroTec.AcustiQ.Kernel;

/// <summary>
/// Kernel puro del motore acustico.
/// <para>
/// Questa classe non conosce alcuna specificità degli Host: tutto l'accesso a dati
/// esterni passa dai due resolver iniettati nel costruttore.
/// </para>
/// </summary>
public sealed class AcusticSolverKernel
{
    /// <summary>
    /// There is no caching, so the same element may be resolved many times: once as the direct
    /// element and twice per path that names it.
    /// </summary>
    private readonly RwResolverDelegate _resolveRw;
    private readonly KijResolverDelegate _resolveKij;

    /// <summary>
    /// Entrambi i resolver sono obbligatori: il Kernel non fornisce valori
    /// suggeriti o stime di default — l'utente vede esplicitamente che un dato
    /// è stato sostituito con un'ipotesi, mai l'inverso.
    /// </summary>
    public AcusticSolverKernel(RwResolverDelegate resolveRw, KijResolverDelegate resolveKij)
    {
        _resolveRw = resolveRw ?? throw new ArgumentNullException(nameof(resolveRw));
        _resolveKij = resolveKij ?? throw new ArgumentNullException(nameof(resolveKij));
    }

    /// <summary>
    /// Risolve l'intero modello in ingresso e produce l'intero modello di uscita.
    /// <para>
    /// Rifiuta una <see cref="AcusticInputModel.SchemaVersion"/> non supportata:
    /// nessuna assunzione silenziosa di retrocompatibilità.
    /// Un fallimento di risoluzione su una singola partizione o un singolo
    /// percorso di fiancheggiamento non abortisce i restanti: lo esclude e lo
    /// segnala esplicitamente.
    /// </para>
    /// </summary>
    public AcusticOutputModel Solve(AcusticInputModel input, AcusticSolverHost? host = null)
    {
        // Swapping in the Null host lets the loop call Cancellation and ReportProgress without
        // null checks.
        host ??= AcusticSolverHost.Null;
        // The version check runs before any lookup is built, so an unsupported model does no work
        // at all.
        if (!AcusticSchemaVersion.IsSupported(input.SchemaVersion))
            throw new NotSupportedException(
                $"AcusticInputModel.SchemaVersion '{input.SchemaVersion}' non supportata da questo Kernel " +
                $"(supportate: {string.Join(", ", AcusticSchemaVersion.Supported)}). " +
                "Verificare la versione del componente Host/produttore del modello di ingresso.");

        // ToDictionary throws on a duplicate handle or id, so one duplicated key fails the whole
        // Solve rather than a single partition.
        var elementsByHandle = input.Elements.ToDictionary(e => e.Handle);
        var junctionsById = input.Junctions.ToDictionary(j => j.Id);

        var partitions = new List<PartitionResult>();
        var globalWarnings = new List<string>();

        for (int i = 0, n = input.Verifications.Count; i < n; i++)
        {
            // Cancellation is checked only between verifications. The exception propagates, so
            // partitions already computed are lost.
            host.Cancellation.ThrowIfCancellationRequested();
            host.ReportProgress((double)i / Math.Max(n, 1), $"Verifica {i + 1}/{n}");
            partitions.Add(SolveVerification(input.Verifications[i], elementsByHandle, junctionsById, host));
        }

        host.ReportProgress(1.0, "Completato");
        // The output repeats the input's schema version, not a kernel constant.
        return new AcusticOutputModel(partitions, globalWarnings, input.SchemaVersion);
    }

    private PartitionResult SolveVerification(
        PartitionVerification v,
        IReadOnlyDictionary<string, AcusticElement> elementsByHandle,
        IReadOnlyDictionary<string, JunctionInput> junctionsById,
        AcusticSolverHost host)
    {
        var warnings = new List<string>();
        var excluded = new List<string>();

        // If the direct element is missing, no flanking path is evaluated, so the excluded list
        // stays empty.
        if (!elementsByHandle.TryGetValue(v.DirectElementHandle, out var direct))
        {
            warnings.Add($"Elemento diretto '{v.DirectElementHandle}' non trovato nel modello.");
            return Unresolved(v, warnings, excluded);
        }

        // A null Rw means the resolver could not supply a value, whatever source it returns.
        var (rwDirect, rwDirectSource) = _resolveRw(direct, host);
        if (rwDirect is null)
        {
            warnings.Add($"Rw non risolvibile per l'elemento diretto '{v.DirectElementHandle}' — verifica non calcolabile senza questo dato.");
            return Unresolved(v, warnings, excluded);
        }

        // Only these two sources add a warning; any other non-null source passes silently.
        if (rwDirectSource == RwSource.MassLawEstimate)
            warnings.Add($"Rw dell'elemento diretto '{v.DirectElementHandle}' stimato da legge di massa: adeguato per screening, non per relazione certificabile senza validazione.");
        else if (rwDirectSource == RwSource.UnvalidatedCatalog)
            warnings.Add($"Rw dell'elemento diretto '{v.DirectElementHandle}' da catalogo segnaposto non validato: adeguato solo per verifica meccanica dello stack, non per alcun uso reale.");

        var resolvedContributions = new List<PathContribution>();

        foreach (var path in v.FlankingPaths)
        {
            // TryResolvePath writes its source warnings into this same list, so they appear in the
            // partition's warnings.
            var resolved = TryResolvePath(path, elementsByHandle, junctionsById, host, warnings);
            if (resolved is null)
                excluded.Add($"{path.Type} via giunto {path.JunctionId} ({path.EmittingElementHandle} → {path.ReceivingElementHandle}): dato mancante");
            else
                resolvedContributions.Add(resolved);
        }

        // Combinazione energetica (potenza relativa, non dB): ogni contributo pesa
        // 10^(−R/10), la somma resta nel dominio energetico, si riconverte in dB
        // solo alla fine → R'w = −10·log₁₀(Σ 10^(−Rij/10)). Questo NON è una media
        // aritmetica di decibel.
        double powerSum = Math.Pow(10, -rwDirect.Value / 10.0);
        // Worked example: a direct Rw of 50 gives 1e-5, and a path with Rij 55 adds 3.16e-6. The
        // sum is 1.316e-5, so R'w ≈ 48.8 dB.
        foreach (var c in resolvedContributions)
            powerSum += Math.Pow(10, -c.Rij / 10.0);

        // Each contribution only increases powerSum, so R'w never exceeds the direct Rw. Every
        // excluded path leaves R'w higher than it would be with that path included.
        double? rPrimeW = -10.0 * Math.Log10(powerSum);

        // Completeness depends only on excluded paths. Estimated or placeholder sources still
        // count as fully resolved.
        bool isComplete = excluded.Count == 0;
        if (!isComplete)
            warnings.Add($"{excluded.Count} percorso/i di fiancheggiamento esclusi per dato mancante — " +
                         "R'w calcolato solo sui percorsi risolti, non rappresenta il valore completo.");

        return new PartitionResult(
            v.VanoSourceHandle,
            v.VanoReceivingHandle,
            v.DirectElementHandle,
            rwDirect,
            rwDirectSource,
            resolvedContributions,
            excluded,
            rPrimeW,
            isComplete,
            warnings);
    }

    private PathContribution? TryResolvePath(
        FlankingPath path,
        IReadOnlyDictionary<string, AcusticElement> elementsByHandle,
        IReadOnlyDictionary<string, JunctionInput> junctionsById,
        AcusticSolverHost host,
        List<string> warnings)
    {
        // The three lookups short-circuit, so a missing element or junction returns null before
        // any resolver runs. The caller records the exclusion; no warning is added here.
        if (!elementsByHandle.TryGetValue(path.EmittingElementHandle, out var emitting) ||
            !elementsByHandle.TryGetValue(path.ReceivingElementHandle, out var receiving) ||
            !junctionsById.TryGetValue(path.JunctionId, out var junction))
        {
            return null;
        }

        // Both Rw values are resolved before either is checked, so the receiving resolver runs
        // even when the emitting one failed.
        var (rwEmitting, rwEmittingSource) = _resolveRw(emitting, host);
        var (rwReceiving, rwReceivingSource) = _resolveRw(receiving, host);
        if (rwEmitting is null || rwReceiving is null) return null;

        // The Kij resolver is reached only when both Rw values exist.
        var (kij, kijSource) = _resolveKij(junction, emitting, receiving, host);
        if (kij is null) return null;

        // Because of the else-if, the mass-law warning takes precedence. A path with one mass-law
        // Rw and one placeholder-catalog Rw gets only the mass-law warning.
        if (rwEmittingSource == RwSource.MassLawEstimate || rwReceivingSource == RwSource.MassLawEstimate)
            warnings.Add($"Percorso {path.Type} (giunto {path.JunctionId}): almeno un Rw da legge di massa.");
        else if (rwEmittingSource == RwSource.UnvalidatedCatalog || rwReceivingSource == RwSource.UnvalidatedCatalog)
            warnings.Add($"Percorso {path.Type} (giunto {path.JunctionId}): almeno un Rw da catalogo segnaposto non validato.");

        if (kijSource == KijSource.MassRatioEstimate)
            warnings.Add($"Percorso {path.Type} (giunto {path.JunctionId}): Kij stimato da rapporto di massa (formula illustrativa, coefficienti non verificati contro l'Annesso E della UNI EN ISO 12354-1) — adeguato solo per screening.");

        // Rij is the mean of the two Rw values plus Kij. For example, 52 and 48 with Kij 9 give 50
        // + 9 = 59 dB.
        double rij = (rwEmitting.Value + rwReceiving.Value) / 2.0 + kij.Value;

        return new PathContribution(
            path.Type,
            path.JunctionId,
            path.EmittingElementHandle,
            path.ReceivingElementHandle,
            rwEmitting.Value,
            rwReceiving.Value,
            rwEmittingSource,
            rwReceivingSource,
            kij.Value,
            kijSource,
            rij);
    }

    /// <summary>
    /// Both callers reach this before the path loop, so the excluded list passed in is still empty.
    /// </summary>
    private static PartitionResult Unresolved(PartitionVerification v, List<string> warnings, List<string> excluded) =>
        new(v.VanoSourceHandle, v.VanoReceivingHandle, v.DirectElementHandle,
            RDd: null, DirectRwSource: null,
            IncludedPaths: Array.Empty<PathContribution>(),
            ExcludedPaths: excluded,
            RwPrime: null, IsFullyResolved: false, Warnings: warnings);
}

/// <summary>
/// Orchestrazione stream→stream: il contratto pubblico verso ogni Host, anche
/// headless.
/// </summary>
public static class AcusticSolverStreamFacade
{
    /// <summary>
    /// The same camelCase policy applies when reading, so input property names must be camelCase to
    /// bind under the default case-sensitive matching.
    /// </summary>
    private static readonly JsonSerializerOptions JsonOptions = new()
    {
        WriteIndented = true,
        PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
    };

    /// <summary>
    /// The whole input is read and solved before anything is written, so a failure during
    /// deserialization or solving writes nothing to the output.
    /// </summary>
    public static void Solve(
        Stream input,
        Stream output,
        AcusticSolverKernel kernel,
        AcusticSolverHost? host = null)
    {
        // A JSON literal null deserializes to null and is turned into a JsonException here.
        // Malformed JSON already throws from the deserializer.
        var inModel = JsonSerializer.Deserialize<AcusticInputModel>(input, JsonOptions)
            ?? throw new JsonException("Il flusso di ingresso non contiene un AcusticInputModel valido.");

        var outModel = kernel.Solve(inModel, host);
        JsonSerializer.Serialize(output, outModel, JsonOptions);
    }

    /// <summary>
    /// This overload follows the same path as the stream overload but works on strings and returns
    /// the indented JSON text.
    /// </summary>
    public static string Solve(string inputJson, AcusticSolverKernel kernel, AcusticSolverHost? host = null)
    {
        var inModel = JsonSerializer.Deserialize<AcusticInputModel>(inputJson, JsonOptions)
            ?? throw new JsonException("JSON di ingresso non valido.");

        var outModel = kernel.Solve(inModel, host);
        return JsonSerializer.Serialize(outModel, JsonOptions);
    }
}
