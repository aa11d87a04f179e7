using CloudServices;
using EvroTec.ProDoc.Cloud;
using EvroTec.ProDoc.Domain;

namespace EvroTec.ProDoc.Tests;

/// <summary>Sending a session to the ProDoc cloud stand-in (stubs/CloudServices) on 127.0.0.1.</summary>
public sealed class UploadTests : IDisposable
{
    private const string User = "anna@example.org", Password = "prodoc";
    private readonly StandInServer _server = new StandInServer();

    public UploadTests()
    {
        _server.AddUser(User, Password);
        _server.Start();
        ProDocTokenCache.Clear();
    }

    public void Dispose() => _server.Dispose();

    private RentaRoProDocClient Client(ICredentialStore store)
        => new(new ProDocClientOptions { RestUrl = _server.BaseUrl }, store, new NoPrompt());

    [Fact]
    public async Task Finalize_UploadsTheImagesAndReturnsTheDocument()
    {
        string dir = Disegno.NewFolder();
        string png = Disegno.WritePng(dir, 32, 24);
        var session = new ProDocSession { Name = "Villa", Items = { new SessionItem { FileName = "items/x.png", Intent = "rendering" } } };
        int? created = null;
        var stages = new List<FinalizeStage>();

        FinalizeResult result = await Client(new MemoryStore(new ProDocCredentials(User, Password)))
            .FinalizeAsync(session, _ => png, id => created = id, new SyncProgress(p => stages.Add(p.Stage)), "Villa", CancellationToken.None);

        Assert.True(result.IsSuccess, result.Error?.Message);
        Assert.True(created > 0);
        Assert.Equal(created, result.Outcome.ProjectId);
        Assert.False(string.IsNullOrEmpty(result.Outcome.DocumentUrl));
        Assert.False(ProDocUrl.ContainsTokenParameter(result.Outcome.DocumentUrl));
        Assert.Equal(new[] { FinalizeStage.SigningIn, FinalizeStage.CreatingProject, FinalizeStage.Uploading, FinalizeStage.Generating }, stages.ToArray());
    }

    [Fact]
    public async Task Finalize_WithWrongPasswordAndNoPrompt_FailsAsCancelledSignIn()
    {
        string png = Disegno.WritePng(Disegno.NewFolder(), 8, 8);
        var session = new ProDocSession { Items = { new SessionItem { FileName = "items/x.png", Intent = "x" } } };

        FinalizeResult result = await Client(new MemoryStore(new ProDocCredentials(User, "wrong")))
            .FinalizeAsync(session, _ => png, null, null, null, CancellationToken.None);

        Assert.False(result.IsSuccess);
        Assert.Equal(ProDocErrorKind.Cancelled, result.Error!.Kind);
        Assert.Null(result.Outcome.ProjectId);
    }

    [Fact]
    public async Task Finalize_WithAMissingImage_FailsBeforeTheNetwork()
    {
        var session = new ProDocSession { Items = { new SessionItem { FileName = "items/x.png", Intent = "x" } } };
        var store = new MemoryStore(null);

        FinalizeResult result = await Client(store)
            .FinalizeAsync(session, _ => Path.Combine(Disegno.NewFolder(), "gone.png"), null, null, null, CancellationToken.None);

        Assert.Equal(ProDocErrorKind.Upload, result.Error!.Kind);
        Assert.Equal(0, store.Loads);
    }

    private sealed class MemoryStore(ProDocCredentials? saved) : ICredentialStore
    {
        public int Loads;
        public ProDocCredentials? Load() { Loads++; return saved; }
        public void Save(ProDocCredentials credentials) => saved = credentials;
        public void Clear() => saved = null;
    }

    /// <summary>A user who closes the credentials form.</summary>
    private sealed class NoPrompt : ICredentialsProvider
    {
        public Task<ProDocCredentials> RequestCredentialsAsync(CredentialsRequestReason reason, CancellationToken cancellationToken)
            => Task.FromResult<ProDocCredentials>(null!);
    }

    private sealed class SyncProgress(Action<FinalizeProgress> report) : IProgress<FinalizeProgress>
    {
        public void Report(FinalizeProgress value) => report(value);
    }
}
