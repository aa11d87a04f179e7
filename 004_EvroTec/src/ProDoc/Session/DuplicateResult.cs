namespace EvroTec.ProDoc.Session;

using EvroTec.ProDoc.Domain;

// DuplicateStatus: the fuller enum, the one the callers use, is in ProDocSessionService.cs.

/// <summary>
/// Outcome of <see cref="ISessionService.DuplicateSessionAsync"/>.
/// </summary>
public sealed record DuplicateResult(DuplicateStatus Status, ProDocSession? Session = null, int SkippedItems = 0);
