/*
 * Groups one visit's verifications under its id, time, profile and inspector.
 */
namespace EvroTec.Safety;

public sealed record SafetyVisitEntry(
    string VisitId,
    DateTime VisitTimestamp,
    string ProfileName,
    string InspectorName,
    IReadOnlyList<ItemVerification> Verifications);
