namespace EvroTec.ProDoc.Domain;

/// <summary>
/// Problema di validazione della sessione prima dell'invio.
/// </summary>
public enum SessionValidationIssue
{
    NotDraft,
    NoItems,
    ItemWithoutIntent,
    /// <summary>
    /// Raised when the session has nothing new to send.
    /// </summary>
    NoChanges
}
