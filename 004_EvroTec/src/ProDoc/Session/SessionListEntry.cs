/*
 * Builds the rows of the session dropdown and their display text. Rows come from three factories:
 * a fixed new-session row, a wrapped session, or an unavailable row holding only an id and load
 * status. DisplayText chooses a label by kind. SessionTexts looks each text up by key and falls
 * back to built-in English when the lookup returns null or the localized template fails to format.
 */
namespace EvroTec.ProDoc.Session;

using System;
using System.Globalization;
using EvroTec.ProDoc.Domain;
using EvroTec.ProDoc.Storage;
using Autodesk.AutoCAD.ApplicationServices.Core;

// SessionListEntryKind: the fuller enum (NewSession, Draft, Historical, Unavailable) is in ProDocSessionStore.cs.

/// <summary>
/// One entry of the session dropdown. "New session" is a fixed
/// entry; the rest wrap a <see cref="ProDocSession"/>.
/// </summary>
public sealed class SessionListEntry
{
    /// <summary>
    /// The constructor is private, so entries are made only through the factories below. Properties
    /// a factory doesn't set keep their defaults; for example, an Unavailable entry has Name "" and
    /// ItemCount 0.
    /// </summary>
    private SessionListEntry(SessionListEntryKind kind, Guid? sessionId)
    {
        Kind = kind;
        SessionId = sessionId;
    }

    public SessionListEntryKind Kind { get; }
    public Guid? SessionId { get; }
    public string Name { get; private init; } = "";
    public SessionState? State { get; private init; }
    public int ItemCount { get; private init; }
    public DateTime? CreatedAt { get; private init; }
    public DateTime? FinalizedAt { get; private init; }
    public SessionLoadStatus? UnavailableReason { get; private init; }

    /// <summary>True for every entry that is not unavailable.</summary>
    public bool IsAvailable => Kind != SessionListEntryKind.Unavailable;

    /// <summary>Display text for dropdown binding.</summary>
    public string DisplayText => Kind switch
    {
        SessionListEntryKind.NewSession => SessionTexts.NewSession,
        SessionListEntryKind.Unavailable => SessionTexts.Unavailable(SessionId ?? Guid.Empty, UnavailableReason),
        _ => Name,
    };

    public override string ToString() => DisplayText;

    internal static SessionListEntry NewSession() => new(SessionListEntryKind.NewSession, null);

    /// <summary>
    /// A draft gives a Draft entry, any other state a Historical entry; both keep name and details.
    /// </summary>
    internal static SessionListEntry FromSession(ProDocSession session) => new(
        session.IsDraft() ? SessionListEntryKind.Draft : SessionListEntryKind.Historical,
        session.Id)
    {
        Name = session.Name,
        State = session.State,
        ItemCount = session.Items.Count,
        CreatedAt = session.CreatedAt,
        FinalizedAt = session.FinalizedAt,
    };

    /// <summary>
    /// Only the id and reason are kept, because DisplayText ignores Name for this kind and builds
    /// its label from these two values.
    /// </summary>
    internal static SessionListEntry Unavailable(Guid sessionId, SessionLoadStatus reason) => new(
        SessionListEntryKind.Unavailable,
        sessionId)
    {
        UnavailableReason = reason,
    };
}

/// <summary>Localized texts with built-in fallbacks.</summary>
internal static class SessionTexts
{
    public static string NewSession => Get("Session_New", "New session");

    public static string DefaultName(DateTime createdAt)
    {
        // Takes the active document's file name without its extension, or "Doc" when no document
        // is active; for example, a document named Hall.dwg gives "Hall".
        var docName = Application.DocumentManager.MdiActiveDocument is { } doc
            ? System.IO.Path.GetFileNameWithoutExtension(doc.Name)
            : "Doc";
        // The creation time uses the current culture's short date and short time pattern, and the
        // fallback template puts it after the document name.
        return Format("Session_DefaultNameFormat", "{0} {1}", docName, createdAt.ToString("g", CultureInfo.CurrentCulture));
    }

    public static string CopyName(string sourceName) => Format("Session_CopyNameFormat", "{0} (copy)", sourceName);

    public static string Unavailable(Guid sessionId, SessionLoadStatus? reason)
    {
        // Labels the session by the first 8 hex digits of its id in "N" format, which has no
        // hyphens.
        var label = sessionId.ToString("N")[..8];
        // Any other reason, including null, falls through to the not-available text.
        return reason switch
        {
            SessionLoadStatus.Unreadable => Format("Session_UnreadableFormat", "Session {0} (unreadable)", label),
            SessionLoadStatus.UnsupportedVersion => Format(
                "Session_NewerVersionFormat",
                "Session {0} (requires a newer version)",
                label),
            _ => Format("Session_UnavailableFormat", "Session {0} (not available on this PC)", label),
        };
    }

    /// <summary>
    /// A null from ProDocTexts means there is no localized text for the key, so the built-in
    /// English fallback is used.
    /// </summary>
    private static string Get(string key, string fallback) =>
        ProDocTexts.GetString(key) ?? fallback;

    private static string Format(string key, string fallback, object arg)
    {
        var template = Get(key, fallback);
        // A localized template with bad placeholders throws FormatException, so formatting is
        // retried with the fallback template and a broken translation still yields text.
        try { return string.Format(CultureInfo.CurrentCulture, template, arg); }
        catch (FormatException) { return string.Format(CultureInfo.CurrentCulture, fallback, arg); }
    }

    /// <summary>
    /// Works like the one-argument overload, with the same lookup and retry, for templates with two
    /// placeholders.
    /// </summary>
    private static string Format(string key, string fallback, object arg0, object arg1)
    {
        var template = Get(key, fallback);
        try { return string.Format(CultureInfo.CurrentCulture, template, arg0, arg1); }
        catch (FormatException) { return string.Format(CultureInfo.CurrentCulture, fallback, arg0, arg1); }
    }
}
