namespace EvroTec.Safety;

/// <summary>Normative reference anchored to a specific article of a D.Lgs. / regulation.</summary>
/// <param name="Article">Article label e.g. "D.Lgs. 81/08 art. 111".</param>
/// <param name="Title">Short subject of the article.</param>
/// <param name="TriggerDescription">Plain-language explanation of when this norm applies.</param>
/// <param name="CoveredRisks">SafetyRiskCodes that this norm directly addresses.</param>
public sealed record NormativeRef(
    string Article,
    string Title,
    string TriggerDescription,
    IReadOnlyList<SafetyRiskCode> CoveredRisks);

/// <summary>Maps a BIM entity type to the PSC section it belongs to.</summary>
/// <param name="AllegatoXVSection">e.g. "§2.1.2 analisi e valutazione rischi" or "§2.1.8 sicurezza delle opere".</param>
/// <param name="SectionTitle">Human-readable section title.</param>
public sealed record PscSectionRef(
    string AllegatoXVSection,
    string SectionTitle);

/// <summary>Safety countermeasure profile that attaches to a BIM SafetyEntity element type.</summary>
/// <param name="ElementTypeName">Must match TypeDefinition.Name in the IFC model.</param>
/// <param name="AssociatedPhases">Work phases in which this entity is relevant.</param>
/// <param name="BaselineRisks">Standard risks the entity addresses.</param>
/// <param name="BaselineDpi">Default mandatory DPI for the entity's phases.</param>
/// <param name="BaselineCollective">Default mandatory collective measures.</param>
/// <param name="ApplicableNorms">Normative references.</param>
/// <param name="PscSection">PSC Allegato XV section ownership.</param>
public sealed partial record SafetyEntityProfile(
    string ElementTypeName,
    IReadOnlyList<WorkPhaseType> AssociatedPhases,
    IReadOnlyList<SafetyRiskCode> BaselineRisks,
    IReadOnlyList<DpiType> BaselineDpi,
    IReadOnlyList<CollectiveMeasureType> BaselineCollective,
    IReadOnlyList<NormativeRef> ApplicableNorms,
    PscSectionRef PscSection);
