/*
 * Record bundling project geometry, risk profile, work phases, active norms, registry and
 * directives.
 */
namespace EvroTec.Safety;

public sealed record BimSafetyPayload(
    ProjectDescriptor Project,
    RiskProfileSummary RiskProfile,
    IReadOnlyList<WorkPhaseSummary> WorkPhases,
    IReadOnlyList<NormativeRef> AllActiveNorms,
    ProjectRegistry Registry,
    LlmDirectives Directives);
