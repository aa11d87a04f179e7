/*
 * Outcome codes for starting an edit of a session and for duplicating one.
 */
namespace EvroTec.ProDoc.Session;

public enum BeginEditStatus
{
    Started,
    NotFound,
    NotCompleted,
    NotEditable
}

public enum DuplicateStatus
{
    Created,
    DraftExists,
    SourceNotFound,
    SourceNotHistorical,
    SourceBeingEdited
}
