/*
 * Carries which session changed, the drawing it belongs to and the kind of change, all set once by
 * the constructor and read-only afterwards.
 */
namespace EvroTec.ProDoc.Session;

using System;

/// <summary>
/// Payload of <see cref="ISessionService.SessionChanged"/>.
/// </summary>
public sealed class SessionChangedEventArgs : EventArgs
{
    public SessionChangedEventArgs(Guid sessionId, Guid drawingId, SessionChangeKind kind)
    {
        SessionId = sessionId;
        DrawingId = drawingId;
        Kind = kind;
    }

    public Guid SessionId { get; }
    public Guid DrawingId { get; }
    public SessionChangeKind Kind { get; }
}
