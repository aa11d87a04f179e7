namespace EvroTec.ProDoc.Session;

using System;

/// <summary>
/// Payload of <see cref="ISessionService.SessionsChanged"/>.
/// </summary>
public sealed class SessionsChangedEventArgs : EventArgs
{
    /// <summary>
    /// Raised for a change to a drawing's session list as a whole; only the drawing is identified,
    /// so handlers reload that drawing's sessions.
    /// </summary>
    public SessionsChangedEventArgs(Guid drawingId) => DrawingId = drawingId;

    public Guid DrawingId { get; }
}
