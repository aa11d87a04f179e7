/*
 * Maps a BIM element type name to a fixed SafetyEntityProfile that bundles work phases, risk
 * codes, DPI items, collective measures, normative references and a PSC section reference. A set
 * of NormativeRef fields is built first, and the profile entries then reuse them. The whole table
 * is built once during static initialization and nothing here modifies it afterwards, so Get and
 * KnownElementTypes need no setup call. Lookups ignore case, and a name with no entry yields
 * SafetyEntityProfile.Default instead of an error.
 */
using System;
using System.Collections.Generic;

namespace EvroTec.Safety;

/// <summary>
/// Statically compiled lookup table mapping BimEntity element_type names to
/// their safety profiles.
/// </summary>
public static class SafetyProfiles
{
    // Corpus metadata
    public const string CorpusVersion = "1.0.0";
    /// <summary>
    /// Both corpus metadata values are public const strings that no lookup in this class reads.
    /// Because they are const, other assemblies copy the value into themselves when they compile,
    /// so a change made here only reaches them after they are rebuilt.
    /// </summary>
    public const string LastValidationDate = "2025-01-01";

    // ── Reference regulations ─────────────────────────────────────────────────
    private static readonly NormativeRef _nArt90   = new("Art. 90",    "Obblighi del committente o del responsabile dei lavori", "Sempre applicabile a qualsiasi lavorazione in cantiere",
        Array.Empty<SafetyRiskCode>());
    /// <summary>
    /// These reference fields must stay declared above _profiles. Static field initializers run in
    /// textual order, so a reference declared after the table would still hold its default value
    /// when the profile arrays are built.
    /// </summary>
    private static readonly NormativeRef _nArt96   = new("Art. 96",    "Obblighi dei datori di lavoro",                          "Sempre applicabile a qualsiasi lavorazione in cantiere",
        Array.Empty<SafetyRiskCode>());
    /// <summary>
    /// Art. 90, Art. 96 and Art. 75-77 carry empty risk arrays, so they are tied to no
    /// SafetyRiskCode. Art. 90 and Art. 96 are listed in every profile, and Art. 75-77 in every
    /// profile except Landing and Room.
    /// </summary>
    private static readonly NormativeRef _nArt75   = new("Art. 75-77", "Obbligo di uso dei DPI",                                "Obbligatorio quando i rischi non possono essere eliminati con misure collettive",
        Array.Empty<SafetyRiskCode>());
    /// <summary>
    /// A profile's references are written by hand and are not derived from its risk codes. For
    /// example, Art. 122 is listed by every profile except Room, including Wall and Ceiling, whose
    /// risk lists contain none of its three R01 codes.
    /// </summary>
    private static readonly NormativeRef _nArt122  = new("Art. 122",   "Ponteggi e opere provvisionali — montaggio e uso",       "Lavori in quota superiori a 2.0 m",
        new[] { SafetyRiskCode.R01_Low, SafetyRiskCode.R01_High, SafetyRiskCode.R01_Edge });
    /// <summary>
    /// Art. 136 is listed by exactly the four profiles whose risks include R03_Formwork: Floor,
    /// Pillar, Column and Vault. No profile lists the second code, R03_FormworkCritical, among its
    /// risks.
    /// </summary>
    private static readonly NormativeRef _nArt136  = new("Art. 136",   "Casseforme, armature, centine e strutture provvisionali", "Casseforme con altezza di getto > 3.0 m",
        new[] { SafetyRiskCode.R03_Formwork, SafetyRiskCode.R03_FormworkCritical });
    /// <summary>
    /// Art. 148 is listed only by Roof and RoofFalda. Both of those profiles include R01_Roof and
    /// R11_FallingObjects, the two codes this reference links.
    /// </summary>
    private static readonly NormativeRef _nArt148  = new("Art. 148",   "Demolizioni e lavori su coperture",                      "Qualsiasi lavoro su copertura, indipendentemente dalla pendenza",
        new[] { SafetyRiskCode.R01_Roof, SafetyRiskCode.R11_FallingObjects });
    /// <summary>
    /// This reference links only R08_Manual, which the Wall, Ceiling, Stair and Landing profiles
    /// list among their risks.
    /// </summary>
    private static readonly NormativeRef _nArt168  = new("Art. 168-171", "Movimentazione manuale dei carichi",                   "Carichi > 25 kg o postura scorretta",
        new[] { SafetyRiskCode.R08_Manual });
    /// <summary>
    /// Numeric thresholds in the condition texts, such as 2.0 m, 3.0 m, 25 kg or 30 m³ with 2
    /// openings, are plain text. Nothing in this class compares them with entity geometry. D.M.
    /// 177/2011 is listed only by the Room profile.
    /// </summary>
    private static readonly NormativeRef _nDm177   = new("D.M. 177/2011", "Procedure sicurezza spazi confinati",                  "Volume < 30 m³ con meno di 2 aperture adeguate",
        new[] { SafetyRiskCode.R09_Confined });
    /// <summary>
    /// Art. 221-232 is listed by Wall, Ceiling and Room, the three profiles with an R07 risk. The
    /// table below uses index initializers, so a repeated key, including one that differs only in
    /// case, silently replaces the earlier entry instead of throwing during type initialization.
    /// </summary>
    private static readonly NormativeRef _nArt221  = new("Art. 221-232", "Protezione da agenti chimici",                         "Presenza di polveri, vapori o sostanze pericolose",
        new[] { SafetyRiskCode.R07_Dust, SafetyRiskCode.R07_Chemical });

    // ── Profile table ─────────────────────────────────────────────────────────
    private static readonly IReadOnlyDictionary<string, SafetyEntityProfile> _profiles =
        new Dictionary<string, SafetyEntityProfile>(StringComparer.OrdinalIgnoreCase)
        {
            // ── Walls ──────────────────────────────────────────────────────────
            ["Wall"] = new SafetyEntityProfile(
                "Wall",
                new[] { WorkPhaseType.MuraturaEsterna, WorkPhaseType.MuraturaInterna },
                new[] { SafetyRiskCode.R07_Dust, SafetyRiskCode.R08_Manual, SafetyRiskCode.R11_FallingObjects },
                new[] { DpiType.CascoProtettivo, DpiType.ScarpeAntinfortunistiche, DpiType.GuantiProtezione, DpiType.MascheraFiltroP2 },
                new[] { CollectiveMeasureType.DelimitazioneArea },
                new[] { _nArt90, _nArt96, _nArt75, _nArt122, _nArt221 },
                new PscSectionRef("§2.1.2 lett. b", "Descrizione delle lavorazioni")),

            // ── Floors / slabs ─────────────────────────────────────────────────
            ["Floor"] = new SafetyEntityProfile(
                "Floor",
                new[] { WorkPhaseType.StrutturaOrizzontale, WorkPhaseType.Solai },
                new[] { SafetyRiskCode.R01_Edge, SafetyRiskCode.R03_Formwork, SafetyRiskCode.R05_Lifting, SafetyRiskCode.R11_FallingObjects },
                new[] { DpiType.CascoProtettivo, DpiType.ScarpeAntinfortunistiche, DpiType.ImbragaturaSicurezza },
                new[] { CollectiveMeasureType.ParapettoProvvisorio, CollectiveMeasureType.ReteProtezioneOrizzontale },
                new[] { _nArt90, _nArt96, _nArt75, _nArt122, _nArt136 },
                new PscSectionRef("§2.1.2 lett. b", "Lavori su solai")),

            // ── Ceilings ───────────────────────────────────────────────────────
            ["Ceiling"] = new SafetyEntityProfile(
                "Ceiling",
                new[] { WorkPhaseType.FinitureInterne },
                new[] { SafetyRiskCode.R07_Dust, SafetyRiskCode.R08_Manual },
                new[] { DpiType.CascoProtettivo, DpiType.ScarpeAntinfortunistiche, DpiType.OcchialiProtezione, DpiType.MascheraFiltroP2 },
                new[] { CollectiveMeasureType.PianoDiCalpestioProvvisorio },
                new[] { _nArt90, _nArt96, _nArt75, _nArt122, _nArt221 },
                new PscSectionRef("§2.1.2 lett. b", "Lavori su soffitti")),

            // ── Stairs ─────────────────────────────────────────────────────────
            ["Stair"] = new SafetyEntityProfile(
                "Stair",
                new[] { WorkPhaseType.StrutturaVerticale, WorkPhaseType.FinitureInterne },
                new[] { SafetyRiskCode.R01_Low, SafetyRiskCode.R11_FallingObjects, SafetyRiskCode.R08_Manual },
                new[] { DpiType.CascoProtettivo, DpiType.ScarpeAntinfortunistiche, DpiType.ImbragaturaSicurezza },
                new[] { CollectiveMeasureType.ParapettoProvvisorio, CollectiveMeasureType.ScalaConformeD81 },
                new[] { _nArt90, _nArt96, _nArt75, _nArt122 },
                new PscSectionRef("§2.1.2 lett. b", "Realizzazione scale")),

            // ── Landings ───────────────────────────────────────────────────────
            ["Landing"] = new SafetyEntityProfile(
                "Landing",
                new[] { WorkPhaseType.StrutturaVerticale },
                new[] { SafetyRiskCode.R01_Edge, SafetyRiskCode.R08_Manual },
                new[] { DpiType.CascoProtettivo, DpiType.ScarpeAntinfortunistiche },
                new[] { CollectiveMeasureType.ParapettoProvvisorio },
                new[] { _nArt90, _nArt96, _nArt122 },
                new PscSectionRef("§2.1.2 lett. b", "Realizzazione pianerottoli")),

            // ── Pillars / columns ──────────────────────────────────────────────
            ["Pillar"] = new SafetyEntityProfile(
                "Pillar",
                new[] { WorkPhaseType.StrutturaVerticale },
                new[] { SafetyRiskCode.R03_Formwork, SafetyRiskCode.R05_Lifting, SafetyRiskCode.R11_FallingObjects },
                new[] { DpiType.CascoProtettivo, DpiType.ScarpeAntinfortunistiche, DpiType.GuantiProtezione, DpiType.ImbragaturaSicurezza },
                new[] { CollectiveMeasureType.PianoDiCalpestioProvvisorio },
                new[] { _nArt90, _nArt96, _nArt75, _nArt122, _nArt136 },
                new PscSectionRef("§2.1.2 lett. b", "Strutture verticali — pilastri")),

            ["Column"] = new SafetyEntityProfile(
                "Column",
                new[] { WorkPhaseType.StrutturaVerticale },
                new[] { SafetyRiskCode.R03_Formwork, SafetyRiskCode.R05_Lifting, SafetyRiskCode.R11_FallingObjects },
                new[] { DpiType.CascoProtettivo, DpiType.ScarpeAntinfortunistiche, DpiType.GuantiProtezione, DpiType.ImbragaturaSicurezza },
                new[] { CollectiveMeasureType.PianoDiCalpestioProvvisorio },
                new[] { _nArt90, _nArt96, _nArt75, _nArt122, _nArt136 },
                new PscSectionRef("§2.1.2 lett. b", "Strutture verticali — colonne")),

            // ── Roofs ──────────────────────────────────────────────────────────
            ["Roof"] = new SafetyEntityProfile(
                "Roof",
                new[] { WorkPhaseType.Copertura },
                new[] { SafetyRiskCode.R01_Roof, SafetyRiskCode.R01_Edge, SafetyRiskCode.R11_FallingObjects },
                new[] { DpiType.CascoProtettivo, DpiType.ScarpeAntinfortunistiche, DpiType.ImbragaturaSicurezza, DpiType.LineaVitaTemporanea },
                new[] { CollectiveMeasureType.ParapettoProvvisorio, CollectiveMeasureType.PonteggioFacciata },
                new[] { _nArt90, _nArt96, _nArt75, _nArt122, _nArt148 },
                new PscSectionRef("§2.1.2 lett. b", "Lavori di copertura")),

            ["RoofFalda"] = new SafetyEntityProfile(
                "RoofFalda",
                new[] { WorkPhaseType.Copertura },
                new[] { SafetyRiskCode.R01_Roof, SafetyRiskCode.R01_Edge, SafetyRiskCode.R11_FallingObjects },
                new[] { DpiType.CascoProtettivo, DpiType.ScarpeAntinfortunistiche, DpiType.ImbragaturaSicurezza, DpiType.LineaVitaTemporanea },
                new[] { CollectiveMeasureType.ParapettoProvvisorio, CollectiveMeasureType.PonteggioFacciata, CollectiveMeasureType.LineaVita },
                new[] { _nArt90, _nArt96, _nArt75, _nArt122, _nArt148 },
                new PscSectionRef("§2.1.2 lett. b", "Lavori su falda inclinata")),

            // ── Vaults ─────────────────────────────────────────────────────────
            ["Vault"] = new SafetyEntityProfile(
                "Vault",
                new[] { WorkPhaseType.StrutturaOrizzontale },
                new[] { SafetyRiskCode.R03_Formwork, SafetyRiskCode.R05_Lifting, SafetyRiskCode.R11_FallingObjects },
                new[] { DpiType.CascoProtettivo, DpiType.ScarpeAntinfortunistiche, DpiType.GuantiProtezione, DpiType.ImbragaturaSicurezza },
                new[] { CollectiveMeasureType.PianoDiCalpestioProvvisorio, CollectiveMeasureType.ReteProtezioneOrizzontale },
                new[] { _nArt90, _nArt96, _nArt75, _nArt122, _nArt136 },
                new PscSectionRef("§2.1.2 lett. b", "Strutture voltate")),

            // ── Railings ───────────────────────────────────────────────────────
            ["Railing"] = new SafetyEntityProfile(
                "Railing",
                new[] { WorkPhaseType.FinitureInterne, WorkPhaseType.MuraturaEsterna },
                new[] { SafetyRiskCode.R01_Low, SafetyRiskCode.R11_FallingObjects },
                new[] { DpiType.CascoProtettivo, DpiType.ScarpeAntinfortunistiche, DpiType.ImbragaturaSicurezza },
                new[] { CollectiveMeasureType.ParapettoProvvisorio },
                new[] { _nArt90, _nArt96, _nArt75, _nArt122 },
                new PscSectionRef("§2.1.2 lett. b", "Posa parapetti e corrimani")),

            // ── Rooms / interior spaces ────────────────────────────────────────
            ["Room"] = new SafetyEntityProfile(
                "Room",
                new[] { WorkPhaseType.FinitureInterne },
                new[] { SafetyRiskCode.R07_Dust, SafetyRiskCode.R07_Chemical },
                new[] { DpiType.CascoProtettivo, DpiType.ScarpeAntinfortunistiche, DpiType.MascheraFiltroP2 },
                Array.Empty<CollectiveMeasureType>(),
                new[] { _nArt90, _nArt96, _nArt221, _nDm177 },
                new PscSectionRef("§2.1.2 lett. b", "Lavori in ambienti interni")),
        };

    // ── Public API ────────────────────────────────────────────────────────────
    /// <summary>
    /// Returns the safety profile for the given BimEntity element_type name.
    /// Falls back to <see cref="SafetyEntityProfile.Default"/> if not found.
    /// </summary>
    public static SafetyEntityProfile Get(string elementTypeName)
    {
        // The lookup uses the OrdinalIgnoreCase comparer, so "roof" and "ROOF" both find the Roof
        // entry, while "Roof " with a trailing space or "Roofs" miss and return Default. A null
        // name makes the dictionary throw ArgumentNullException. An unknown name is not reported,
        // so a caller that must tell a fallback from a real match has to check the name against
        // KnownElementTypes first.
        if (!_profiles.TryGetValue(elementTypeName, out var profile))
            return SafetyEntityProfile.Default;
        // The value returned is the entry stored in the table, so repeated calls with the same
        // name, in any letter case, return the same profile entry.
        return profile;
    }

    /// <summary>All registered element type names (read-only).</summary>
    public static IEnumerable<string> KnownElementTypes => _profiles.Keys;
}
