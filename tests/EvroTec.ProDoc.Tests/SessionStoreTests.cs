using EvroTec.ProDoc.Domain;
using EvroTec.ProDoc.Storage;

namespace EvroTec.ProDoc.Tests;

public class SessionStoreTests
{
    [Fact]
    public void SessionBesideTheDrawing_IsSavedWithItsImageAndReadBack()
    {
        string dir = Disegno.NewFolder();
        var store = new SessionStore(SessionPaths.ForDrawing(Path.Combine(dir, "Piano terra.dwg")));
        var session = new ProDocSession { DrawingId = Guid.NewGuid(), Name = "Prova" };
        store.Save(session);

        string capture = Disegno.WritePng(dir, 40, 30);
        ImportedImage image = store.ImportImage(session.Id, capture, ImageImportMode.Move);
        session.Items.Add(new SessionItem { Id = image.ItemId, Source = ItemSource.Capture, FileName = image.FileName, ContentType = image.ContentType, Intent = "rendering" });
        store.Save(session);

        Assert.Equal(Path.Combine(dir, "Piano terra - asset"), store.Paths.Root);
        Assert.False(File.Exists(capture));
        Assert.True(File.Exists(store.GetItemPath(session.Id, session.Items[0])));
        Assert.True(image.HasThumbnail && File.Exists(store.GetThumbnailPath(session.Id, session.Items[0])));
        Assert.Equal(("image/png", 40, 30), (image.ContentType, image.PixelWidth, image.PixelHeight));
        SessionLoadResult loaded = store.Load(session.Id);
        Assert.Equal(SessionLoadStatus.Ok, loaded.Status);
        Assert.Equal(ProDocJson.Serialize(session), ProDocJson.Serialize(loaded.Session!));
        Assert.Single(store.FindDraftsForDrawing(session.DrawingId));
    }

    [Fact]
    public void BrokenOrMissingSessionFiles_AreReportedNotThrown()
    {
        var store = new SessionStore(new SessionPaths(Disegno.NewFolder()));
        Guid id = Guid.NewGuid();
        Assert.Equal(SessionLoadStatus.NotFound, store.Load(id).Status);

        Directory.CreateDirectory(store.Paths.GetSessionDirectory(id));
        File.WriteAllText(store.Paths.GetSessionFile(id), "{ \"schemaVersion\": 1, \"items\": [ { ");
        Assert.Equal(SessionLoadStatus.Unreadable, store.Load(id).Status);

        var newer = new ProDocSession { SchemaVersion = ProDocSession.CurrentSchemaVersion + 1 };
        store.Save(newer);
        Assert.Equal(SessionLoadStatus.UnsupportedVersion, store.Load(newer.Id).Status);
    }

    [Fact]
    public void UnsupportedImage_IsRefusedBeforeAnythingIsCopied()
    {
        string dir = Disegno.NewFolder();
        var store = new SessionStore(new SessionPaths(Path.Combine(dir, "asset")));
        string text = Path.Combine(dir, "note.png");
        File.WriteAllText(text, "not an image");

        Assert.Throws<InvalidDataException>(() => store.ImportImage(Guid.NewGuid(), text, ImageImportMode.Copy));
        Assert.False(Directory.Exists(store.Paths.Root));
    }

    /// <summary>A send cut short: an edit send goes back to editing with the error, a first send fails keeping its project.</summary>
    [Fact]
    public void RecoverInterruptedSessions_EndsEverySessionLeftSending()
    {
        var store = new SessionStore(new SessionPaths(Disegno.NewFolder()));
        var edit = new ProDocSession
        {
            State = SessionState.Sending,
            Outcome = SessionOutcome.Success(7, "https://example.invalid/doc/1", "chat-1"),
            Items = { new SessionItem { FileName = "items/a.png", Intent = "x", SentAt = DateTime.Now } }
        };
        var first = new ProDocSession { State = SessionState.Sending, Outcome = new SessionOutcome { ProjectId = 4242 } };
        var draft = new ProDocSession();
        foreach (var s in new[] { edit, first, draft }) store.Save(s);

        Assert.Equal(2, store.RecoverInterruptedSessions());

        ProDocSession e = store.Load(edit.Id).Session!, f = store.Load(first.Id).Session!;
        Assert.Equal(SessionState.Editing, e.State);
        Assert.NotNull(e.LastEditError);
        Assert.True(e.Outcome!.IsSuccess());
        Assert.Equal(SessionState.Failed, f.State);
        Assert.Equal(4242, f.Outcome!.ProjectId);
        Assert.Equal(SessionState.Draft, store.Load(draft.Id).Session!.State);
    }

    [Fact]
    public void TransferSession_CopiesOnceMovesAndReportsMissingSource()
    {
        string root = Disegno.NewFolder();
        SessionStore a = new(new SessionPaths(Path.Combine(root, "A"))), b = new(new SessionPaths(Path.Combine(root, "B"))), c = new(new SessionPaths(Path.Combine(root, "C")));
        var session = new ProDocSession { Name = "T" };
        a.Save(session);

        Assert.Equal(SessionTransferStatus.Transferred, a.TransferSession(session.Id, b, moveSource: false));
        Assert.Equal(SessionTransferStatus.AlreadyExists, a.TransferSession(session.Id, b, moveSource: false));
        Assert.Equal(SessionTransferStatus.Transferred, a.TransferSession(session.Id, c, moveSource: true));
        Assert.Equal(SessionLoadStatus.NotFound, a.Load(session.Id).Status);
        Assert.Equal(SessionLoadStatus.Ok, c.Load(session.Id).Status);
        Assert.False(Directory.Exists(c.Paths.GetTransferDirectory(session.Id)));
        Assert.Equal(SessionTransferStatus.NotFound, a.TransferSession(session.Id, b, moveSource: true));
    }
}
