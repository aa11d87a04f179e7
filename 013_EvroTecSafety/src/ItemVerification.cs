/*
 * Stores one check's outcome, note and timestamp, linked by a string id.
 */
namespace EvroTec.Safety;

public sealed record ItemVerification(
    string ChecklistItemId,
    VerificationOutcome Outcome,
    string Note,
    DateTime Timestamp);
