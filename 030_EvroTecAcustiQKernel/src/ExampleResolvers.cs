namespace EvroTec.AcustiQ.Kernel;

/// <summary>
/// Resolver dimostrativi — NON sono la logica di produzione.
/// <para>
/// Non contengono valori di laboratorio reali e non consultano alcun database:
/// usano il dato di laboratorio dell'elemento se presente, altrimenti applicano
/// la sola legge di massa e un rapporto di Kij illustrativo, dichiarati
/// `RwSource.MassLawEstimate` / `KijSource.MassRatioEstimate` — mai spacciati
/// per dato certificato.
/// </para>
/// </summary>
public static class ExampleResolvers
{
    /// <summary>
    /// R1 — Rw lab (dato di stratigrafia, mai derivato qui) + ΔRw dei rivestimenti;
    /// fallback legge di massa solo se non c'è neanche un Rw lab.
    /// </summary>
    public static (double? Rw, RwSource Source) MassLawRwResolver(AcusticElement element, AcusticSolverHost host)
    {
        // The lining bonus is added on both the lab branch and the mass-law branch, so linings
        // always raise the returned Rw.
        double liningBonus = LiningCombiner.CombineDeltaRw(element.Linings);

        if (element.RwLab.HasValue)
        {
            // A missing source hint falls back to the enum's default member, whatever that happens
            // to be.
            var source = LiningCombiner.WorstSource(element.RwSourceHint.GetValueOrDefault(), element.Linings);
            return (element.RwLab.Value + liningBonus, source);
        }

        double m = element.Stratigraphy.SurfaceMassKgM2;
        // Zero or negative mass returns unresolved, because Log10 would give -infinity or NaN.
        if (m <= 0) return (null, RwSource.Unresolved);

        // Example: 200 kg/m² gives 20·2.301 − 12 ≈ 34.0 dB before any lining bonus.
        double massLawRw = (20.0 * Math.Log10(m) - 12.0);
        var worstSource = LiningCombiner.WorstSource(RwSource.MassLawEstimate, element.Linings);
        return (massLawRw + liningBonus, worstSource);
    }

    /// <summary>
    /// R2 — Kij da rapporto di massa tra le due pareti collegate (coefficienti
    /// illustrativi, NON i coefficienti verificati dell'Annesso E).
    /// </summary>
    public static (double? Kij, KijSource Source) MassRatioKijResolver(
        JunctionInput junction, AcusticElement emitting, AcusticElement receiving, AcusticSolverHost host)
    {
        if (junction.KijLab.HasValue)
            return (junction.KijLab.Value, KijSource.Laboratory);

        // The mass-ratio estimate applies only when both elements are TypeA; any other combination
        // without a lab Kij stays unresolved.
        if (!(emitting.Structural == StructuralType.TypeA && receiving.Structural == StructuralType.TypeA))
        {
            return (null, KijSource.Unresolved);
        }

        double m1 = emitting.Stratigraphy.SurfaceMassKgM2;
        double m2 = receiving.Stratigraphy.SurfaceMassKgM2;
        if (m1 <= 0 || m2 <= 0) return (null, KijSource.Unresolved);

        // The absolute value taken below makes the estimate symmetric in which side emits: 100 and
        // 400 kg/m² give |log| ≈ 0.602 in either order.
        double logRatio = Math.Log10(m2 / m1);
        // An unknown junction type falls back to the "Complesso" coefficients instead of failing,
        // and keys match case-sensitively.
        var (kIntercept, kSlope, kMin) = MassRatioKijCoefficients.TryGetValue(junction.JunctionType, out var c)
            ? c
            : MassRatioKijCoefficients["Complesso"];

        // Example for "T" with |log| 0.602: 5 + 15·0.602 ≈ 14.0 dB, above the 3 dB floor.
        double kij = Math.Max(kIntercept + kSlope * Math.Abs(logRatio), kMin);
        return (kij, KijSource.MassRatioEstimate);
    }

    // Kij(dB) = max(I + M·|log₁₀(m₂/m₁)|, Min), rumore aereo.
    // Coefficienti ILLUSTRATIVI NON VERIFICATI contro l'Annesso E della norma.
    private static readonly Dictionary<string, (double Intercept, double Slope, double Min)> MassRatioKijCoefficients = new()
    {
        ["Angolo"] = (8.0, 15.0, 3.0),
        ["T"] = (5.0, 15.0, 3.0),
        ["Croce"] = (3.0, 10.0, 3.0),
        ["Complesso"] = (5.0, 10.0, 3.0),
    };

    /// <summary>
    /// R3 — Restituisce il Ln,w di laboratorio della stratigrafia (`LnEq0WLab`) se
    /// presente; altrimenti il dato resta non risolto, mai un valore finto per
    /// riempire il buco.
    /// </summary>
    public static (double? LnEq0W, RwSource Source) DirectOnlyLnResolver(AcusticElement element, AcusticSolverHost host)
    {
        if (element.LnEq0WLab.HasValue)
            return (element.LnEq0WLab, element.LnSourceHint.GetValueOrDefault());

        return (null, RwSource.Unresolved);
    }

    /// <summary>
    /// R4 — Kdl non modellato: ogni percorso di fiancheggiamento da impatto resta
    /// non risolto, mai silenziato.
    /// </summary>
    public static double? NeverResolvedImpactLateralResolver(ImpactFlankingPath path, AcusticSolverHost host) => null;
}
