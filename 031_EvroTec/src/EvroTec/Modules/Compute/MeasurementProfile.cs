using System;
using System.Collections.Generic;
using System.Linq;

namespace EvroTec.Modules.Compute;

/// <summary>
/// Describes a complete measurement and pricing regime for a specific market.
/// Profiles are pure configuration — no IO, no state, no dependencies on external packages.
/// </summary>
/// <param name="Id">Stable string identifier (e.g. "ITA").</param>
/// <param name="DisplayName">Human-readable name shown in the EvroTec UI.</param>
/// <param name="Units">Base unit system: Metric or Imperial.</param>
/// <param name="Currency">Default currency for financial output.</param>
/// <param name="Rules">Measurement rules that apply when this profile is active.</param>
public sealed record MeasurementProfile(
    string Id,
    string DisplayName,
    UnitSystem Units,
    CurrencyCode Currency,
    MeasurementRules Rules)
{
    /// <summary>
    /// Returns a copy of this profile with the given rules in place of its own.
    /// </summary>
    public MeasurementProfile WithRules(MeasurementRules overriddenRules)
        => this with { Rules = overriddenRules };

    // ─────────────────────────────────────────────
    // Built-in profiles
    // ─────────────────────────────────────────────

    /// <summary>
    /// Italian / EU infrastructure: DEI / regional price-list (prezzario) conventions.
    /// Includes 2% safety costs and 10% IVA; no preliminaries or contingency by default.
    /// </summary>
    public static readonly MeasurementProfile Italy = new(
        Id: "ITA",
        DisplayName: "Italia – DEI / Prezziari regionali",
        Units: UnitSystem.Metric,
        Currency: CurrencyCode.EUR,
        Rules: new MeasurementRules(
            DeductOpeningsInWalls: false,
            OpeningDeductionThresholdM2: 0.5,
            WallMeasureUnit: WallUdM.M3,
            IncludePreliminaries: false,
            PreliminaryPercent: 0.0,
            IncludeContingency: false,
            ContingencyPercent: 0.0,
            IncludeSicurezza: true,   // Italian norm: 2% safety costs
            SicurezzaPercent: 2.0,
            IncludeIva: true,         // Italian norm: 10% IVA
            IvaPercent: 10.0));

    /// <summary>
    /// UK construction: RICS NRM2 / Bill of Quantities conventions.
    /// Typically includes preliminaries (12%) and contingency (5%); no safety-cost or IVA line.
    /// Walls measured in m² (RICS NRM2 convention for general construction).
    /// </summary>
    public static readonly MeasurementProfile UK_NRM2 = new(
        Id: "UK_NRM2",
        DisplayName: "UK – RICS NRM2 / Bill of Quantities",
        Units: UnitSystem.Metric,
        Currency: CurrencyCode.GBP,
        Rules: new MeasurementRules(
            DeductOpeningsInWalls: true,
            OpeningDeductionThresholdM2: 0.5,
            WallMeasureUnit: WallUdM.M2,
            IncludePreliminaries: true,
            PreliminaryPercent: 12.0,
            IncludeContingency: true,
            ContingencyPercent: 5.0,
            IncludeSicurezza: false,
            SicurezzaPercent: 2.0,
            IncludeIva: false,
            IvaPercent: 10.0));

    /// <summary>
    /// US construction: CSI MasterFormat conventions.
    /// Typically includes general conditions (10%) and contingency (10%); uses imperial units.
    /// Walls measured in SF (CSI MasterFormat standard).
    /// </summary>
    public static readonly MeasurementProfile CSI = new(
        Id: "CSI",
        DisplayName: "USA – CSI MasterFormat",
        Units: UnitSystem.Imperial,
        Currency: CurrencyCode.USD,
        Rules: new MeasurementRules(
            DeductOpeningsInWalls: false,
            OpeningDeductionThresholdM2: 0.5,
            WallMeasureUnit: WallUdM.M2,
            IncludePreliminaries: true,
            PreliminaryPercent: 10.0,
            IncludeContingency: true,
            ContingencyPercent: 10.0,
            IncludeSicurezza: false,
            SicurezzaPercent: 2.0,
            IncludeIva: false,
            IvaPercent: 10.0));

    /// <summary>
    /// German construction: VOB / STLB-Bau conventions.
    /// No standard preliminaries or contingency lines; walls measured in m².
    /// </summary>
    public static readonly MeasurementProfile DE_VOB = new(
        Id: "DE_VOB",
        DisplayName: "Deutschland – VOB / STLB-Bau",
        Units: UnitSystem.Metric,
        Currency: CurrencyCode.EUR,
        Rules: new MeasurementRules(
            DeductOpeningsInWalls: true,
            OpeningDeductionThresholdM2: 0.25,
            WallMeasureUnit: WallUdM.M2,
            IncludePreliminaries: false,
            PreliminaryPercent: 0.0,
            IncludeContingency: false,
            ContingencyPercent: 0.0,
            IncludeSicurezza: false,
            SicurezzaPercent: 2.0,
            IncludeIva: false,
            IvaPercent: 10.0));

    /// <summary>
    /// Read-only lookup of all built-in profiles, keyed by <see cref="MeasurementProfile.Id"/>.
    /// </summary>
    public static readonly IReadOnlyDictionary<string, MeasurementProfile> BuiltIn =
        new[] { Italy, UK_NRM2, CSI, DE_VOB }
            .ToDictionary(p => p.Id, StringComparer.OrdinalIgnoreCase);
}
