using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography;

namespace EvroTec.ProDoc.Session;

/// <summary>Tipo di variazione di una sessione.</summary>
public enum SessionChangeKind
{
    Created,
    Updated,
    StateChanged,
    /// <summary>
    /// Deleted is a separate kind of change, so listeners must handle it apart from updates.
    /// </summary>
    Deleted
}

/// <summary>Origine di una riga della lista sessioni ProDoc.</summary>
public enum SessionListEntryKind
{
    NewSession,
    Draft,
    Historical,
    /// <summary>
    /// Unavailable marks a row whose session data could not be used.
    /// </summary>
    Unavailable
}
