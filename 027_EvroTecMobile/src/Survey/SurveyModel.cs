using EvroTec.Mobile.Anls;
using EvroTec.Mobile.Anlz;

namespace EvroTec.Mobile.Survey;

public sealed class SurveyOptions
{
    /// <summary>Per-transcript cap.</summary>
    public int MaxTextBytes { get; set; } = 256 * 1024;
}

public enum SurveyTextRelation
{
    /// <summary>Nested inside the voice memo's own <c>#anlcAttachments</c> (the split transcript).</summary>
    ChildOfMemo,

    /// <summary>Directly on the photo/item (typically a digitised <c>.txt</c> note).</summary>
    Attached,
}

/// <summary>One textual attachment.</summary>
public sealed class SurveyText
{
    public SurveyText(AnlsAttachment attachment, SurveyTextRelation relation)
    {
        Attachment = attachment;
        Relation = relation;
    }

    public AnlsAttachment Attachment { get; }

    public SurveyTextRelation Relation { get; }

    /// <summary>
    /// Content may be non-null even when Problem is set; the writer checks Problem first.
    /// </summary>
    public string? Content { get; internal set; }

    /// <summary>Why the body is not available (missing resource or unreadable text), <c>null</c> when it is.</summary>
    public string? Problem { get; internal set; }

    public bool Truncated { get; internal set; }

    public bool HasContent => !string.IsNullOrWhiteSpace(Content);
}

public sealed class SurveyMemo
{
    public SurveyMemo(AnlsAttachment audio, AnlzResourceState state)
    {
        Audio = audio;
        State = state;
    }

    public AnlsAttachment Audio { get; }

    public AnlzResourceState State { get; }

    public List<SurveyText> Transcripts { get; } = [];
}

/// <summary>
/// One observation: a photo with the attachments it carried; a voice memo owns its transcript as a child.
/// </summary>
public sealed class SurveyObservation
{
    public SurveyObservation(AnlsAttachment photo, string ownerKind, string ownerName, string ownerPath,
        AnlzResourceState photoState, string? photoEntry)
    {
        Photo = photo;
        OwnerKind = ownerKind;
        OwnerName = ownerName;
        OwnerPath = ownerPath;
        PhotoState = photoState;
        PhotoEntry = photoEntry;
    }

    public AnlsAttachment Photo { get; }

    /// <summary>The portable stable identifier of this observation — never its sequence position.</summary>
    public string Uid => Photo.Identifier;

    /// <summary>Display position only (OBS-001…); see <see cref="Uid"/>.</summary>
    public string Label { get; internal set; } = "";

    public string OwnerKind { get; }

    public string OwnerName { get; }

    public string OwnerPath { get; }

    public AnlzResourceState PhotoState { get; }

    public string? PhotoEntry { get; }

    public DateTimeOffset? CapturedAt { get; internal set; }

    public string? BundleImagePath { get; internal set; }

    public string? Sha256 { get; internal set; }

    public List<SurveyMemo> Memos { get; } = [];

    /// <summary>Textual attachments not nested under a memo.</summary>
    public List<SurveyText> Texts { get; } = [];

    public List<AnlsAttachment> OtherAttachments { get; } = [];

    /// <summary>The user's own note on the photo.</summary>
    public string Note => Photo.Note;

    public IEnumerable<SurveyText> AllTexts
    {
        get
        {
            foreach (var memo in Memos)
            {
                foreach (var text in memo.Transcripts)
                {
                    yield return text;
                }
            }

            foreach (var text in Texts)
            {
                yield return text;
            }
        }
    }

    public bool HasNarrative
    {
        get
        {
            if (!string.IsNullOrWhiteSpace(Note))
            {
                return true;
            }

            foreach (var text in AllTexts)
            {
                if (text.HasContent)
                {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Stable gap codes. Content (<c>no_narrative</c>) and per-resource problems are reported distinctly.
    /// </summary>
    public IReadOnlyList<string> Gaps
    {
        get
        {
            var gaps = new List<string>();
            // Any state other than InArchive counts as a missing photo.
            if (PhotoState != AnlzResourceState.InArchive)
            {
                gaps.Add("photo_missing");
            }

            if (!HasNarrative)
            {
                // If there is no narrative but there are memos, the gap is named after the missing
                // transcript rather than the content, so the two cases can be told apart.
                gaps.Add(Memos.Count > 0 ? "memo_without_transcript" : "no_narrative");
            }

            // Each problem code is added at most once per observation, whatever the number of
            // affected texts.
            foreach (var text in AllTexts)
            {
                if (text.Problem != null)
                {
                    gaps.Add("transcript_unreadable");
                    break;
                }
            }

            foreach (var text in AllTexts)
            {
                if (text.Truncated)
                {
                    gaps.Add("transcript_truncated");
                    break;
                }
            }

            return gaps;
        }
    }
}

public sealed class SurveyDocument
{
    public SurveyDocument(MobileContent source, IReadOnlyList<SurveyObservation> observations, IReadOnlyList<string> warnings)
    {
        Source = source;
        Observations = observations;
        Warnings = warnings;
    }

    public MobileContent Source { get; }

    public AnlsProject Root => Source.Document.Project;

    public IReadOnlyList<SurveyObservation> Observations { get; }

    public IReadOnlyList<string> Warnings { get; }
}
