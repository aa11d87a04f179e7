/*
 * Turns one element's geometry into a safety result. It looks up a baseline profile by element
 * type name, computes the top elevation, and classifies fall height, roof slope and confinement.
 * Condition-driven additions are then layered onto the profile's baseline risks, protective
 * equipment, collective measures and norm references. The derived risk list feeds both the
 * equipment builder and the severity calculation, so it is built first. The class holds no state,
 * and each builder returns a new read-only list, so calls do not affect one another.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvroTec.Safety;

/// <summary>
/// Valuta un'entità BIM contro le regole SSL del D.Lgs 81/2008 e produce
/// un <see cref="SafetyRuleResult"/> classificato con misure da applicare.
/// Operazioni pure — nessuna dipendenza Revit.
/// </summary>
public sealed class SafetyRuleEngine
{
    /// <summary>
    /// Valuta l'entità e restituisce analisi SSL completa.
    /// </summary>
    public SafetyRuleResult Evaluate(BimEntityGeometry geometry)
    {
        // The type-name checks below call methods on ElementTypeName, so that name must be
        // non-null as well.
        if (geometry is null) throw new ArgumentNullException(nameof(geometry));

        // The profile supplies every baseline list and the phase list; each later step only adds
        // to or swaps entries in those baselines.
        var profile = SafetyProfiles.Get(geometry.ElementTypeName);
        // A column based at 7.5 m and 3.0 m tall reaches 10.5 m, which is above 10.0 and so
        // VeryHigh. The bounds are inclusive, so exactly 2.0 m stays None and exactly 4.0 m is
        // Low.
        var heightAbove = geometry.BaseElevationM + geometry.EntityHeightM;

        // — Classificazioni base
        var fallClass = ClassifyFallHeight(heightAbove);
        // Only names starting with "Roof" (any case) get a roof class. Slope bounds are inclusive:
        // 5° is Flat, 15° Gentle, 30° Inclined, and only values above 30° are SteepSloped.
        var roofClass = IsRoofType(geometry.ElementTypeName)
            ? ClassifyRoofRisk(geometry.SlopeDegrees)
            : RoofRiskClass.NotApplicable;
        // 24 m³ with 1 opening is confined; 24 m³ with 2 openings is not. A zero or negative
        // volume is never confined, and non-Room types never are.
        var isConfined = IsRoomType(geometry.ElementTypeName) && IsConfinedSpace(geometry.VolumeM3, geometry.OpeningsCount);

        // — Costruzione liste attive
        var activeRisks = BuildActiveRisks(profile.BaselineRisks, geometry.ElementTypeName,
            heightAbove, fallClass, roofClass, geometry.AreaM2, geometry.EntityHeightM, isConfined);

        // Must run after BuildActiveRisks, because dust and chemical codes in activeRisks add
        // masks.
        var requiredDpi = BuildRequiredDpi(profile.BaselineDpi, fallClass, roofClass, isConfined, activeRisks);
        var requiredCollective = BuildRequiredCollective(profile.BaselineCollective, fallClass, roofClass, geometry.AreaM2);
        // Gets the element's own height rather than the top elevation, because the formwork norm
        // is tested against element height.
        var triggeredNorms = BuildTriggeredNorms(profile.ApplicableNorms, fallClass, roofClass, isConfined, geometry.EntityHeightM, activeRisks);
        // Fall and roof classes are passed directly, so severity does not depend on which R01
        // codes ended up in the list.
        var severity = CalculateSeverity(fallClass, roofClass, isConfined, activeRisks);

        // Fase lavorativa primaria associata all'entità
        var workPhase = profile.AssociatedPhases.Count > 0
            ? profile.AssociatedPhases[0] : WorkPhaseType.StrutturaVerticale;

        // — Context BIM
        var bimCtx = BuildBimContext(geometry, heightAbove, roofClass, isConfined);

        // Height and area are rounded only for the result. Classification used the unrounded
        // values, so a top of 10.004 m is reported as 10.00 m but is still classed VeryHigh.
        return new SafetyRuleResult(
            EntityHandle: geometry.EntityHandle,
            ElementTypeName: geometry.ElementTypeName,
            LevelName: geometry.LevelName,
            HeightAboveGroundM: Math.Round(heightAbove, 2),
            FallClass: fallClass,
            RoofClass: roofClass,
            SlopeDegrees: geometry.SlopeDegrees,
            AreaM2: Math.Round(geometry.AreaM2, 2),
            IsConfinedSpace: isConfined,
            Severity: severity,
            PrimaryPhase: workPhase,
            ActiveRisks: activeRisks,
            RequiredDpi: requiredDpi,
            RequiredCollective: requiredCollective,
            TriggeredNorms: triggeredNorms,
            BimContextDescription: bimCtx);
    }

    // ── Classificatori ───────────────────────────────────────────────────────

    /// <summary>Classifica la quota di sommità in classe di rischio caduta.</summary>
    public static FallHeightClass ClassifyFallHeight(double heightAboveGroundM) => heightAboveGroundM switch
    {
        <= 2.0 => FallHeightClass.None,
        <= 4.0 => FallHeightClass.Low,
        <= 10.0 => FallHeightClass.High,
        _ => FallHeightClass.VeryHigh
    };

    /// <summary>Classifica il rischio in base alla pendenza.</summary>
    public static RoofRiskClass ClassifyRoofRisk(double slopeDegrees) => slopeDegrees switch
    {
        <= SafetyThresholds.RoofGentleSlopeDeg => RoofRiskClass.Flat,
        <= SafetyThresholds.RoofInclinedSlopeDeg => RoofRiskClass.Gentle,
        <= SafetyThresholds.RoofSteepSlopeDeg => RoofRiskClass.Inclined,
        _ => RoofRiskClass.SteepSloped
    };

    /// <remarks>Vani &lt; 30 m³ con ≤ 1 apertura sono classificati confinati per D.M. 177/2011.</remarks>
    public static bool IsConfinedSpace(double volumeM3, int openingsCount)
        => volumeM3 > 0 && volumeM3 < SafetyThresholds.ConfinedSpaceMaxVolumeM3
        && openingsCount < SafetyThresholds.ConfinedSpaceMinOpenings;

    // ── Build listing ─────────────────────────────────────────────────────────

    private static IReadOnlyList<SafetyRiskCode> BuildActiveRisks(
        IReadOnlyList<SafetyRiskCode> baselineRisks,
        string typeName,
        double heightAboveGround,
        FallHeightClass fallClass,
        RoofRiskClass roofClass,
        double areaM2,
        double entityHeightM,
        bool isConfinedSpace)
    {
        // Seeding a set from the baseline collapses duplicates and lets the steps below add or
        // remove codes freely.
        var set = new HashSet<SafetyRiskCode>(baselineRisks);

        // Rischio altezza aggiuntivo in quota
        switch (fallClass)
        {
            case FallHeightClass.Low: set.Add(SafetyRiskCode.R01_Low); break;
            case FallHeightClass.High:
            case FallHeightClass.VeryHigh:
                // Above 4 m the high-fall code replaces the low one, so a baseline R01_Low
                // disappears. FallHeightClass.None leaves the baseline untouched.
                set.Remove(SafetyRiskCode.R01_Low);
                set.Add(SafetyRiskCode.R01_High);
                break;
        }

        // Flat and Gentle roofs add no roof code here, although they still have a roof class.
        if (roofClass is RoofRiskClass.Inclined or RoofRiskClass.SteepSloped)
            set.Add(SafetyRiskCode.R01_Roof);

        // Pilastri alti → rischio cassaforma critico
        if (IsPillarType(typeName))
        {
            // At 6 m or more the critical code replaces the plain formwork code. From 3 m up to 6
            // m only R03_Formwork is added, so a 4.5 m column gets R03_Formwork. Below 3 m the
            // baseline is kept as is.
            if (entityHeightM >= SafetyThresholds.FormworkCriticalHeightM)
            {
                set.Remove(SafetyRiskCode.R03_Formwork);
                set.Add(SafetyRiskCode.R03_FormworkCritical);
            }
            else if (entityHeightM >= SafetyThresholds.FormworkProjectRequiredHeightM)
                set.Add(SafetyRiskCode.R03_Formwork);
        }

        // Solai grandi → sollevamento carichi
        if (IsFloorType(typeName) && areaM2 > SafetyThresholds.FloorAreaMechanizedLiftingM2)
            set.Add(SafetyRiskCode.R05_Lifting);

        // Spazi confinati
        if (isConfinedSpace)
            set.Add(SafetyRiskCode.R09_Confined);

        // The sort is by name text, not declaration order. R01 codes come out as Edge, High, Low,
        // Roof, and the output order does not depend on set iteration order.
        return set.OrderBy(r => r.ToString()).ToList().AsReadOnly();
    }

    private static IReadOnlyList<DpiType> BuildRequiredDpi(
        IReadOnlyList<DpiType> baselineDpi,
        FallHeightClass fallClass,
        RoofRiskClass roofClass,
        bool isConfinedSpace,
        IReadOnlyList<SafetyRiskCode> activeRisks)
    {
        // R07 dust and chemical codes can only reach the checks below through the baseline, since
        // BuildActiveRisks never adds them.
        var set = new HashSet<DpiType>(baselineDpi);

        // DPI caduta in quota
        if (fallClass >= FallHeightClass.Low)
            set.Add(DpiType.ImbragaturaSicurezza);

        // Relies on declaration order (None < Low < High < VeryHigh): any class above None gets a
        // temporary lifeline as well as the harness added just above.
        if (fallClass >= FallHeightClass.Low)
            set.Add(DpiType.LineaVitaTemporanea);

        // Steep roofs get a permanent lifeline and inclined roofs a temporary one, both with a
        // harness. Flat and Gentle roofs add nothing. Repeated adds are harmless because of the
        // set.
        if (roofClass == RoofRiskClass.SteepSloped)
        {
            set.Add(DpiType.LineaVitaPermanente);
            set.Add(DpiType.ImbragaturaSicurezza);
        }
        else if (roofClass == RoofRiskClass.Inclined)
        {
            set.Add(DpiType.LineaVitaTemporanea);
            set.Add(DpiType.ImbragaturaSicurezza);
        }

        // DPI spazi confinati
        if (isConfinedSpace)
        {
            // A confined space gets the P3 mask and a harness even at ground level.
            set.Add(DpiType.MascheraFiltroP3);
            set.Add(DpiType.ImbragaturaSicurezza);
        }

        // DPI modeste
        if (activeRisks.Contains(SafetyRiskCode.R07_Dust))
            set.Add(DpiType.MascheraFiltroP2);
        if (activeRisks.Contains(SafetyRiskCode.R07_Chemical))
            set.Add(DpiType.MascheraChimica);

        // Sorted by name, matching the order used for risks.
        return set.OrderBy(d => d.ToString()).ToList().AsReadOnly();
    }

    private static IReadOnlyList<CollectiveMeasureType> BuildRequiredCollective(
        IReadOnlyList<CollectiveMeasureType> baselineCollective,
        FallHeightClass fallClass,
        RoofRiskClass roofClass,
        double areaM2)
    {
        var set = new HashSet<CollectiveMeasureType>(baselineCollective);

        // Low adds a temporary guardrail. High adds a facade scaffold and a horizontal net.
        // VeryHigh adds both of those plus the scaffold with hoist. None adds nothing.
        switch (fallClass)
        {
            case FallHeightClass.Low:
                set.Add(CollectiveMeasureType.ParapettoProvvisorio);
                break;
            case FallHeightClass.High:
                set.Add(CollectiveMeasureType.PonteggioFacciata);
                set.Add(CollectiveMeasureType.ReteProtezioneOrizzontale);
                break;
            case FallHeightClass.VeryHigh:
                set.Add(CollectiveMeasureType.PonteggioFacciata);
                set.Add(CollectiveMeasureType.PonteggioConMontacarichi);
                set.Add(CollectiveMeasureType.ReteProtezioneOrizzontale);
                break;
        }

        // The ordinal comparison covers both Inclined and SteepSloped.
        if (roofClass >= RoofRiskClass.Inclined)
            set.Add(CollectiveMeasureType.LineaVita);

        // This test reads area alone, without the floor-type check used for R05_Lifting, so a 60
        // m² roof also gets the horizontal net.
        if (areaM2 > SafetyThresholds.FloorAreaMechanizedLiftingM2)
            set.Add(CollectiveMeasureType.ReteProtezioneOrizzontale);

        return set.OrderBy(c => c.ToString()).ToList().AsReadOnly();
    }

    /// <summary>Produce la lista di riferimenti normativi attivati dalle condizioni rilevate.</summary>
    private static IReadOnlyList<NormativeRef> BuildTriggeredNorms(
        IReadOnlyList<NormativeRef> profileNorms,
        FallHeightClass fallClass,
        RoofRiskClass roofClass,
        bool isConfinedSpace,
        double entityHeightM,
        IReadOnlyList<SafetyRiskCode> activeRisks)
    {
        // Profile references come first, in their own order, and triggered ones are appended after
        // them.
        var triggered = new List<NormativeRef>(profileNorms);

        // Art. 122 — opere in quota
        if (fallClass > FallHeightClass.None)
        {
            // A reference is added only when no entry has exactly this Article text; a profile
            // entry with the same article keeps its own wording.
            if (!triggered.Any(n => n.Article == "Art. 122"))
                triggered.Add(new NormativeRef(
                    "Art. 122",
                    "Ponteggi e opere provvisionali",
                    $"Quota sommità {fallClass}: misure anticaduta obbligatorie",
                    new[] { SafetyRiskCode.R01_Low, SafetyRiskCode.R01_High }));
        }

        // Art. 148 — coperture
        if (roofClass != RoofRiskClass.NotApplicable)
        {
            // Any roof class triggers Art. 148, including Flat, whereas R01_Roof needs Inclined or
            // steeper.
            if (!triggered.Any(n => n.Article == "Art. 148"))
                triggered.Add(new NormativeRef(
                    "Art. 148",
                    "Lavori su coperture",
                    $"Copertura {roofClass}: misure specifiche obbligatorie",
                    new[] { SafetyRiskCode.R01_Roof }));
        }

        // Art. 136 — casseforme
        if (entityHeightM >= SafetyThresholds.FormworkProjectRequiredHeightM)
        {
            // Uses element height for every type, not only pillars. A 4.2 m wall yields "Altezza
            // cassaforma 4.2 m > 3 m".
            if (!triggered.Any(n => n.Article == "Art. 136"))
                triggered.Add(new NormativeRef(
                    "Art. 136",
                    "Casseforme, armature e centine",
                    $"Altezza cassaforma {entityHeightM:F1} m > {SafetyThresholds.FormworkProjectRequiredHeightM} m",
                    new[] { SafetyRiskCode.R03_Formwork, SafetyRiskCode.R03_FormworkCritical }));
        }

        // D.M. 177/2011 — spazi confinati
        if (isConfinedSpace)
        {
            if (!triggered.Any(n => n.Article == "D.M. 177/2011"))
                triggered.Add(new NormativeRef(
                    "D.M. 177/2011",
                    "Qualificazione imprese — spazi confinati",
                    "Ambiente con volume < 30 m³ e aperture insufficienti",
                    new[] { SafetyRiskCode.R09_Confined }));
        }

        // Returns a read-only wrapper over the local list.
        return triggered.AsReadOnly();
    }

    /// <summary>
    /// Checks run in order and the first match wins, so confinement or a steep roof outranks every
    /// other condition.
    /// </summary>
    private static RiskSeverity CalculateSeverity(
        FallHeightClass fallClass,
        RoofRiskClass roofClass,
        bool isConfinedSpace,
        IReadOnlyList<SafetyRiskCode> activeRisks)
    {
        // Criticità massima: spazi confinati, accesso tetto molto ripido
        if (isConfinedSpace || roofClass == RoofRiskClass.SteepSloped)
            return RiskSeverity.Critical;

        if (fallClass >= FallHeightClass.High || roofClass == RoofRiskClass.Inclined)
            return RiskSeverity.High;

        // A column of 6 m or more with a base at or above 0 already returns High on fall class.
        // This check matters for baseline codes or negative bases: a base at −3 m with 6.5 m
        // height has its top at 3.5 m, which is Low.
        if (activeRisks.Contains(SafetyRiskCode.R03_FormworkCritical))
            return RiskSeverity.High;

        if (fallClass == FallHeightClass.Low || roofClass == RoofRiskClass.Gentle
            || activeRisks.Contains(SafetyRiskCode.R03_Formwork))
            return RiskSeverity.Medium;

        // Reached, for example, by a flat roof topping out at 2 m with no formwork codes.
        return RiskSeverity.Low;
    }

    // ── Type categorization ──────────────────────────────────────────────────

    private static bool IsRoofType(string typeName) =>
        typeName.StartsWith("Roof", StringComparison.OrdinalIgnoreCase);
    /// <summary>
    /// Needs an exact whole-name match, unlike the prefix match used for roofs.
    /// </summary>
    private static bool IsFloorType(string typeName) =>
        typeName.Equals("Floor", StringComparison.OrdinalIgnoreCase)
        || typeName.Equals("Ceiling", StringComparison.OrdinalIgnoreCase);
    private static bool IsPillarType(string typeName) =>
        typeName.Equals("Pillar", StringComparison.OrdinalIgnoreCase)
        || typeName.Equals("Column", StringComparison.OrdinalIgnoreCase);
    private static bool IsRoomType(string typeName) =>
        typeName.Equals("Room", StringComparison.OrdinalIgnoreCase);

    // ── BIM Context ──────────────────────────────────────────────────────────

    private static string BuildBimContext(
        BimEntityGeometry geo,
        double heightAboveGround,
        RoofRiskClass roofClass,
        bool isConfinedSpace)
    {
        // The level and top elevation (two decimals) always appear; the other parts are optional.
        var parts = new List<string>
        {
            $"Livello: {geo.LevelName}",
            $"Quota sommità: {heightAboveGround:F2} m"
        };

        // Area is shown in whole m², and only when positive. Length is likewise omitted when zero.
        if (geo.AreaM2 > 0) parts.Add($"Superficie: {geo.AreaM2:F0} m²");
        if (geo.LengthM > 0) parts.Add($"Lunghezza: {geo.LengthM:F2} ml");
        // A 0° roof omits the slope part even though it has a roof class.
        if (roofClass != RoofRiskClass.NotApplicable && geo.SlopeDegrees > 0)
            parts.Add($"Pendenza: {geo.SlopeDegrees:F1}° ({roofClass})");
        if (isConfinedSpace)
            parts.Add($"Volume: {geo.VolumeM3:F1} m³ — SPAZIO CONFINATO (D.M. 177/2011)");

        // Joined with a middle dot, for example "Livello: L1 · Quota sommità: 3.50 m".
        return string.Join(" · ", parts);
    }
}
