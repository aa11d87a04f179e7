namespace EvroTec.Safety;

public sealed partial record SafetyEntityProfile
{
    /// <summary>Fallback profile for SafetyEntity elements with unrecognised type name.</summary>
    public static readonly SafetyEntityProfile Default = new(
        ElementTypeName: "Unknown",
        AssociatedPhases: [],
        BaselineRisks: [],
        BaselineDpi: [DpiType.CascoProtettivo, DpiType.ScarpeAntinfortunistiche],
        BaselineCollective: [],
        ApplicableNorms: [],
        PscSection: new PscSectionRef("§2.1.2", "Analisi e valutazione dei rischi"));
}
