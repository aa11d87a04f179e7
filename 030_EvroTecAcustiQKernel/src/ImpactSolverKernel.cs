/*
 * Computes the impact-sound level L'n,w for each verification in an input model. Solve checks the
 * schema version, indexes elements by handle and runs SolveVerification in order, checking for
 * cancellation and reporting progress before each one. Each verification gets the floor's Ln from
 * one injected delegate and lowers it by any linings. It then resolves each flanking path through
 * the other delegate and sums all contributions energetically.
 */
namespace EvroTec.AcustiQ.Kernel;

/// <summary>
/// Risolve un L'n,w completo per ogni verifica, combinando Ln,direct,w con tutti
/// i percorsi laterali attivi in somma energetica logaritmica pura.
/// </summary>
public sealed class ImpactSolverKernel
{
    /// <summary>
    /// Supplies the floor's base Ln and its source; a null value leaves the verification
    /// unresolved.
    /// </summary>
    private readonly LnResolverDelegate _resolveLn;
    /// <summary>
    /// Returns a finished Ln,ij,w for each flanking path, or null to exclude that path.
    /// </summary>
    private readonly ImpactLateralResolverDelegate _resolveLateral;

    public ImpactSolverKernel(LnResolverDelegate resolveLn, ImpactLateralResolverDelegate resolveLateral)
    {
        _resolveLn = resolveLn ?? throw new ArgumentNullException(nameof(resolveLn));
        _resolveLateral = resolveLateral ?? throw new ArgumentNullException(nameof(resolveLateral));
    }

    public ImpactOutputModel Solve(ImpactInputModel input, AcusticSolverHost? host = null)
    {
        host ??= AcusticSolverHost.Null;

        // Checked before any element is indexed, so an unsupported version fails before any result
        // is built.
        if (!AcusticSchemaVersion.IsSupported(input.SchemaVersion))
        {
            throw new NotSupportedException(
                $"ImpactInputModel.SchemaVersion '{input.SchemaVersion}' non supportata da questo Kernel " +
                $"(supportate: {string.Join(", ", AcusticSchemaVersion.Supported)}).");
        }

        // ToDictionary throws if two elements share a handle, so handles must be unique across the
        // model.
        var elementsByHandle = input.Elements.ToDictionary(e => e.Handle);
        var results = new List<ImpactResult>();
        var totalVerifications = input.Verifications.Count;

        for (var i = 0; i < totalVerifications; i++)
        {
            host.Cancellation.ThrowIfCancellationRequested();
            // Progress is the fraction already finished: with 4 verifications it reports 0, 0.25,
            // 0.5 and 0.75, then 1.0 after the loop.
            host.ReportProgress(i / (double)Math.Max(totalVerifications, 1), $"Verifica calpestio {i + 1}/{totalVerifications}");
            results.Add(SolveVerification(input.Verifications[i], elementsByHandle, host));
        }

        host.ReportProgress(1.0, "Completato");
        // Global warnings are always empty here; problems go into each result's own Warnings.
        return new ImpactOutputModel(results, new List<string>(), input.SchemaVersion);
    }

    private ImpactResult SolveVerification(
        ImpactVerification verification,
        IReadOnlyDictionary<string, AcusticElement> elementsByHandle,
        AcusticSolverHost host)
    {
        var warnings = new List<string>();

        // 1. solaio diretto
        if (!elementsByHandle.TryGetValue(verification.FloorElementHandle, out var floor))
        {
            warnings.Add($"Elemento diretto (solaio) '{verification.FloorElementHandle}' non trovato nel modello.");
            // A missing floor ends the verification before any flanking path is resolved.
            return Unresolved(verification, warnings);
        }

        // The returned source describes the base value only; a lining that is not from the
        // laboratory adds a warning and leaves this source unchanged.
        var (lnDirectRaw, lnDirectSource) = _resolveLn(floor, host);
        if (lnDirectRaw is null)
        {
            warnings.Add($"Ln,eq,0,w non risolvibile per il solaio '{verification.FloorElementHandle}' — verifica non calcolabile senza questo dato.");
            return Unresolved(verification, warnings);
        }

        var lnDirect = lnDirectRaw.Value;

        // applica rivestimenti alla trasmissione diretta: ΔLw (anticalpestio) e ΔLd,w (controsoffitto, calpestio)
        if (floor.ImpactLining is not null)
        {
            // Example: Ln 78 dB with ΔLw 25 gives 53, and a ceiling ΔLd,w of 5 then brings it to
            // 48.
            lnDirect -= floor.ImpactLining.DeltaLw;
            if (floor.ImpactLining.Source != RwSource.Laboratory)
            {
                warnings.Add($"ΔLw del rivestimento anticalpestio su '{verification.FloorElementHandle}' non da laboratorio.");
            }
        }
        if (floor.CeilingLining is not null)
        {
            lnDirect -= floor.CeilingLining.DeltaLdW;
            if (floor.CeilingLining.Source != RwSource.Laboratory)
            {
                warnings.Add($"ΔLd,w del controsoffitto su '{verification.FloorElementHandle}' non da laboratorio.");
            }
        }

        // 2. percorsi laterali
        var included = new List<ImpactPathContribution>();
        var excluded = new List<string>();

        foreach (var path in verification.FlankingPaths)
        {
            // A null result puts the path in the excluded list and leaves it out of the sum.
            var lnIjRaw = _resolveLateral(path, host);
            if (lnIjRaw is null)
            {
                excluded.Add($"{path.Type} via giunto {path.JunctionId} ({path.EmittingElementHandle} → {path.ReceivingElementHandle}): Ln,ij,w non disponibile (richiede dato di laboratorio, nessuna stima implementata in questa versione).");
                continue;
            }

            // Every included path is tagged Laboratory, whatever the resolver used.
            included.Add(new ImpactPathContribution(
                path.Type,
                path.JunctionId,
                path.EmittingElementHandle,
                path.ReceivingElementHandle,
                lnIjRaw.Value,
                RwSource.Laboratory));
        }

        // 3. somma energetica: L'n,w = 10·log10(10^(Ln,w/10) + Σ 10^(Ln,ij,w/10))
        var lnPrime = 10.0 * Math.Log10(Math.Pow(10.0, lnDirect / 10.0) +
            included.Sum(i => Math.Pow(10.0, i.LnIjW / 10.0)));

        // In the sum above, a direct 48 dB plus one 48 dB path gives 10·log10(2·10^4.8) ≈ 51.0 dB;
        // with no included paths the sum equals lnDirect. The result counts as resolved only when
        // no path was excluded, but L'n,w is returned either way.
        var isFullyResolved = excluded.Count == 0;
        if (!isFullyResolved)
        {
            warnings.Add($"{excluded.Count} percorso/i laterali esclusi per dato mancante — " +
                         "L'n,w calcolato solo sui percorsi risolti, non rappresenta il valore completo.");
        }

        // LnDirectW is the value after the lining reductions, not the raw value from the resolver.
        return new ImpactResult(
            verification.VanoBelowHandle,
            verification.VanoAboveHandle,
            verification.FloorElementHandle,
            lnDirect,
            lnDirectSource,
            included,
            excluded,
            lnPrime,
            isFullyResolved,
            warnings);
    }

    /// <summary>
    /// Builds a result with null levels, no paths and IsFullyResolved false, carrying only the
    /// warnings gathered so far.
    /// </summary>
    private static ImpactResult Unresolved(ImpactVerification v, List<string> warnings) => new(
        v.VanoBelowHandle,
        v.VanoAboveHandle,
        v.FloorElementHandle,
        null,
        null,
        Array.Empty<ImpactPathContribution>(),
        new List<string>(),
        null,
        false,
        warnings);
}
