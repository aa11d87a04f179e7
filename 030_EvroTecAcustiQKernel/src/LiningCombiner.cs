namespace EvroTec.AcustiQ.Kernel;

/// <summary>
/// Combina il ΔRw di più rivestimenti su un unico giunto con la regola "main lining":
/// ΔR_w,1 + ΔR_w,2/2, dove ΔR_w,1 è il rivestimento con ΔRw maggiore e ΔR_w,2 il successivo.
/// </summary>
public static class LiningCombiner
{
    /// <returns>ΔRw combinato dei rivestimenti attivi su un giunto.</returns>
    public static double CombineDeltaRw(IReadOnlyList<LiningLayer> linings)
    {
        // No linings yields a delta of 0, so the Rw is left unchanged.
        if (linings is null || linings.Count == 0)
        {
            return 0.0;
        }

        if (linings.Count == 1)
        {
            return linings[0].DeltaRw;
        }

        // Main lining = quello con ΔRw maggiore; il secondo contribuisce con metà del suo termine.
        var ordered = linings.Select(l => l.DeltaRw).OrderByDescending(v => v).ToList();
        return ordered[0] + ordered[1] / 2.0;
    }

    /// <summary>
    /// Fonte "peggiore" tra quella base del dato Rw e quella dei rivestimenti combinati:
    /// un rivestimento non da laboratorio abbassa l'affidabilità del risultato finale.
    /// </summary>
    public static RwSource WorstSource(RwSource baseSource, IReadOnlyList<LiningLayer> linings)
    {
        // A null or empty list returns baseSource unchanged; the result is never better than
        // baseSource.
        var worst = baseSource;
        if (linings is not null)
        {
            foreach (var l in linings)
            {
                // This relies on the enum's numeric order, where a higher value means less
                // reliable.
                if (l.Source > worst)
                {
                    worst = l.Source;
                }
            }
        }
        return worst;
    }
}
