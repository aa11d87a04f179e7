namespace EvroTec.ProDoc.Session;

using EvroTec.ProDoc.Domain;

/// Result of a duplication.
public enum DuplicateStatus { Succeeded, DrawingUnavailable }

/// <summary>
/// Outcome of <see cref="ISessionService.DuplicateSessionAsync"/>.
/// </summary>
public sealed record DuplicateResult(DuplicateStatus Status, ProDocSession? Session = null, int SkippedItems = 0);
