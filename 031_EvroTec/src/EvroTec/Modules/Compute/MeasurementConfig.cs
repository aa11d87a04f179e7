namespace EvroTec.Modules.Compute;

/// <summary>
/// Resolved measurement configuration: the active profile plus any per-scope overrides.
/// </summary>
/// <param name="ProfileId">Active profile identifier (e.g. "ITA", "UK_NRM2").</param>
/// <param name="GlobalRulesOverride">Optional rules that override the profile globally.</param>
/// <param name="ProjectRulesOverride">Optional rules that override the profile for a project.</param>
/// <param name="CurrencyOverride">Optional currency override; <c>null</c> means use the profile's default currency.</param>
public sealed record MeasurementConfig(
    string ProfileId,
    MeasurementRules GlobalRulesOverride,
    MeasurementRules ProjectRulesOverride,
    CurrencyCode? CurrencyOverride = null);
