using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using WelraTor.Api;
using WelraTor.Api.Models;
using WelraTor.Api.Models.MPChatWeb;
using EvroTec.ProDoc.Domain;

namespace EvroTec.ProDoc.Cloud
{
    /// <summary>
    /// Finalization client against the RentaRo API: sign in, then create the project, upload each item
    /// to S3 through its <c>PresignedUploadUrlS3</c> and hand over the generation request that resolves
    /// into the ProDOC document.
    /// </summary>
    public sealed partial class RentaRoProDocClient : IProDocClient
    {
        /// <summary>
        /// Logger shared by all three files of this partial class.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(RentaRoProDocClient));

        /// <summary>Shared HTTP client for the S3 uploads: no client-side request timeout (size-dependent, bounded by the cancellation timeout).</summary>
        private static readonly HttpClient UploadHttp = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

        /// <summary>
        /// Budget for the reachability probe run before a sending: a server that does not even answer
        /// a HEAD within this time is unreachable whatever the size of the batch.
        /// </summary>
        private static readonly TimeSpan ReachabilityTimeout = TimeSpan.FromSeconds(10);

        /// <summary>
        /// Error Code of an S3 XML error body (e.g. "SignatureDoesNotMatch"). Bounded quantifier
        /// (a genuine code is short): no backtracking risk on the error body.
        /// </summary>
        private static readonly Regex S3ErrorCode = new Regex("<Code>([^<]{1,100})</Code>", RegexOptions.CultureInvariant);

        /// <summary>
        /// Counts the first attempt: one sign-in with the saved or prompted credentials, then one
        /// retry with freshly prompted credentials before SignInRejected is thrown.
        /// </summary>
        private const int MaxSignInAttempts = 2;

        private readonly ProDocClientOptions _options;
        private readonly ICredentialStore _credentialStore;
        private readonly ICredentialsProvider _credentialsProvider;

        /// <summary>Builds the client from the environment options, the secure store and the re-prompt provider.</summary>
        public RentaRoProDocClient(ProDocClientOptions options, ICredentialStore credentialStore, ICredentialsProvider credentialsProvider)
        {
            _options = options ?? throw new ArgumentNullException(nameof(options));
            _credentialStore = credentialStore ?? throw new ArgumentNullException(nameof(credentialStore));
            _credentialsProvider = credentialsProvider ?? throw new ArgumentNullException(nameof(credentialsProvider));
            // Checked here so that every later call can rely on a non-empty RestUrl, which is why
            // it is dereferenced with ! afterwards.
            if (string.IsNullOrWhiteSpace(options.RestUrl))
            {
                throw new ArgumentException("RestUrl is required.", nameof(options));
            }
        }

        /// <inheritdoc />
        public async Task<FinalizeResult> FinalizeAsync(
            ProDocSession session,
            Func<SessionItem, string?> resolveItemPath,
            Action<int>? projectCreated,
            IProgress<FinalizeProgress>? progress,
            string? projectName,
            CancellationToken cancellationToken)
        {
            if (session == null) { throw new ArgumentNullException(nameof(session)); }
            if (resolveItemPath == null) { throw new ArgumentNullException(nameof(resolveItemPath)); }

            // An outcome that already carries a project identifier makes a new sending reuse that
            // project instead of creating another one.
            int? projectId = session.Outcome?.ProjectId;
            bool isEdit = session.IsEditSend();

            // RentaRo API client of this sending. Declared outside the try so the finally block can
            // release it on every exit (success, failure or cancellation).
            object? apiHandle = null;
            try
            {
                // Cancellation is checked before any network call, so a request cancelled upfront
                // never prompts for credentials or creates a project.
                cancellationToken.ThrowIfCancellationRequested();

                // Edition: verify consistency BEFORE making any call (chat to correct, document to update).
                string? editChatId = isEdit ? session.Outcome!.ChatIdentifier : null;
                string? editDocumentUrl = isEdit ? session.Outcome!.DocumentUrl : null;
                if (isEdit)
                {
                    // Both values are needed for an edit: the chat identifier targets SaveDataSet
                    // and the stored URL becomes the returned address, since no new one is
                    // produced.
                    if (string.IsNullOrWhiteSpace(editChatId) || string.IsNullOrWhiteSpace(editDocumentUrl))
                    {
                        throw new ProDocCloudException(CloudErrors.InvalidSession());
                    }
                }

                // A change resends the whole selection: the request updates the existing
                // document when the chat identifier matches.
                List<(SessionItem Item, string Path)> items = PrepareItems(session, resolveItemPath);

                // Created only after the local checks, so an invalid session or a missing file
                // fails without touching the network.
                var api = new ApiClient(new ApiClientSettings
                {
                    RestUrl = _options.RestUrl!,
                });
                // Only set once the client exists, so the finally block disposes nothing when
                // validation throws first.
                apiHandle = api;

                progress?.Report(new FinalizeProgress(FinalizeStage.SigningIn, 0, 0));
                // A null token is a valid outcome: the sign-in succeeded but the document will
                // open without automatic sign-in.
                string? token = await SignInAsync(api, cancellationToken).ConfigureAwait(false);

                if (isEdit)
                {
                    Log.Info($"ProDOC session {session.Id}: sending a change ({items.Count} of {session.Items.Count} image(s)).");
                }
                else if (!projectId.HasValue)
                {
                    progress?.Report(new FinalizeProgress(FinalizeStage.CreatingProject, 0, 0));
                    // The project is created on the server before any upload. If a later step
                    // fails it still exists, so its identifier is handed to the caller right away
                    // and also returned with the failure.
                    int created = await CreateProjectAsync(api, session, projectName, cancellationToken).ConfigureAwait(false);
                    projectId = created;
                    Log.Info($"ProDOC session {session.Id}: project {projectId} created.");
                    NotifyProjectCreated(projectCreated, session.Id, projectId.Value);
                }
                else
                {
                    Log.Info($"ProDOC session {session.Id}: reusing project {projectId}.");
                }

                var media = new List<MediaRequest>(items.Count);
                // Uploads are sequential in the sorted order, and the media list keeps that order
                // for the generation request. Progress is 1-based, for example 1 of 3, then 2 of
                // 3, then 3 of 3.
                for (int i = 0; i < items.Count; i++)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    progress?.Report(new FinalizeProgress(FinalizeStage.Uploading, i + 1, items.Count));
                    string publicUrl = await UploadItemAsync(api, items[i].Item, items[i].Path, i + 1, items.Count, cancellationToken).ConfigureAwait(false);
                    media.Add(CreateMedia(items[i].Item, publicUrl));
                }

                // Guarded so the identifier list is only built when debug logging is on.
                if (Log.IsDebugEnabled)
                {
                    Log.Debug($"ProDOC session {session.Id}: {media.Count} media, identifiers {string.Join(", ", media.ConvertAll(m => m.Identifier))}.");
                }
                // Last cancellation point before the generation call, which uses the longer
                // GenerateTimeout.
                cancellationToken.ThrowIfCancellationRequested();
                progress?.Report(new FinalizeProgress(FinalizeStage.Generating, 0, 0));
                (string url, string? chatIdentifier) generated;
                if (isEdit)
                {
                    // SaveDataSet with the session chat identifier updates the existing document;
                    // the ProDOC address already known is kept.
                    await SaveDataSetAsync(api, editChatId!, media, cancellationToken).ConfigureAwait(false);
                    // Any token already in the stored address is stripped, so the token appended
                    // below is never duplicated.
                    string editUrl = ProDocUrl.RemoveTokenParameter(editDocumentUrl!.Trim());
                    generated = (editUrl!, editChatId);
                    Log.Info($"ProDOC session {session.Id}: change saved ({items.Count} image(s)).");
                }
                else
                {
                    generated = await GenerateAsync(api, media, projectId!.Value, session.Name, cancellationToken).ConfigureAwait(false);
                    Log.Info($"ProDOC session {session.Id}: document generated ({items.Count} image(s)).");
                }

                // The token is only added to the address that is opened. The address that is
                // returned and stored stays token-free, so no token is persisted with the session.
                string openUrl = token == null ? generated.url : AppendToken(generated.url, token);
                return FinalizeResult.Succeeded(projectId, generated.url, openUrl, generated.chatIdentifier);
            }
            catch (Exception ex)
            {
                // Every exception, cancellation included, becomes a failed result, so this method
                // never throws after the argument checks. The project identifier is returned even
                // on failure so a created project is not lost.
                ProDocError error = CloudErrors.Classify(ex, cancellationToken);
                if (error.Kind == ProDocErrorKind.Cancelled)
                {
                    Log.Info($"ProDOC session {session.Id}: sending cancelled.");
                }
                else
                {
                    Log.Error($"ProDOC session {session.Id}: sending failed ({error.Kind}): {error.Message}", error.Inner ?? ex);
                }
                return FinalizeResult.Failed(error, projectId);
            }
            finally
            {
                (apiHandle as IDisposable)?.Dispose();
            }
        }

        /// <inheritdoc />
        public async Task<DocumentAccessResult> GetDocumentAccessAsync(string documentUrl, CancellationToken cancellationToken)
        {
            if (string.IsNullOrWhiteSpace(documentUrl)) { throw new ArgumentException("Document URL is required.", nameof(documentUrl)); }
            // The token is removed first so that a fresh token can be appended without duplicating
            // it.
            string cleanUrl = ProDocUrl.RemoveTokenParameter(documentUrl.Trim())!;
            object? apiHandle = null;
            try
            {
                cancellationToken.ThrowIfCancellationRequested();
                // Fast path: a token retained in memory signs the session in without a new sign-in.
                ProDocCredentials? saved = LoadSavedCredentials();
                // A cached token is only used when credentials are also saved, because the cache
                // is keyed by user name.
                if (saved != null && ProDocTokenCache.TryGet(saved.Username, out string? cached))
                {
                    return DocumentAccessResult.Succeeded(AppendToken(cleanUrl, cached!));
                }
                var api = new ApiClient(new ApiClientSettings { RestUrl = _options.RestUrl! });
                apiHandle = api;
                string? token = await SignInAsync(api, cancellationToken).ConfigureAwait(false);
                return DocumentAccessResult.Succeeded(token == null ? cleanUrl : AppendToken(cleanUrl, token));
            }
            catch (Exception ex)
            {
                ProDocError error = CloudErrors.Classify(ex, cancellationToken);
                if (error.Kind != ProDocErrorKind.Cancelled)
                {
                    Log.Error($"ProDOC: cannot prepare the document access ({error.Kind}): {error.Message}", error.Inner ?? ex);
                }
                return DocumentAccessResult.Failed(error);
            }
            finally
            {
                (apiHandle as IDisposable)?.Dispose();
            }
        }

        /// <summary>
        /// Selected items to send, ordered by insertion time.
        /// </summary>
        private static List<(SessionItem Item, string Path)> PrepareItems(ProDocSession session, Func<SessionItem, string?> resolveItemPath)
        {
            // A session with a null or invalid item is rejected as a whole, even when that item is
            // not selected for sending.
            if (session.Items == null || session.Items.Count == 0 || session.Items.Any(i => i == null || !i.IsValid()))
            {
                throw new ProDocCloudException(CloudErrors.InvalidSession());
            }
            List<SessionItem> ordered = new List<SessionItem>(session.GetItemsToSend());
            if (ordered.Count == 0)
            {
                // No image checked: the finalization must not proceed with an empty document.
                throw new ProDocCloudException(CloudErrors.InvalidSession());
            }
            // Sorted by AddedAt, which fixes the order of uploads and of media in the document.
            ordered.Sort((a, b) => a.AddedAt.CompareTo(b.AddedAt));

            var items = new List<(SessionItem, string)>(ordered.Count);
            for (int i = 0; i < ordered.Count; i++)
            {
                SessionItem item = ordered[i];
                string? path = resolveItemPath(item);
                // Every file is checked before anything is sent, so a missing file stops the send
                // before sign-in or project creation. The index reported in the error is 1-based
                // within the selected items.
                if (string.IsNullOrEmpty(path) || !File.Exists(path))
                {
                    throw new ProDocCloudException(CloudErrors.FileUnavailable(i + 1, ordered.Count,
                        new FileNotFoundException($"Item {item.Id} file not found.")));
                }
                items.Add((item, path!));
            }
            return items;
        }

        /// <summary>
        /// Signature: if a credential pair is saved, it is reused; otherwise it is asked to the user,
        /// used for the session and saved only once validated. On a rejected sign-in, one retry with
        /// freshly requested credentials. The server is first checked for reachability with a short
        /// probe, so that an unreachable server is told apart from a rejected sign-in.
        /// </summary>
        private async Task<string?> SignInAsync(ApiClient api, CancellationToken cancellationToken)
        {
            await EnsureServerReachableAsync(cancellationToken).ConfigureAwait(false);
            ProDocCredentials? saved = LoadSavedCredentials();
            bool fromStore = saved != null;
            if (!fromStore)
            {
                Log.Info("ProDOC sign-in: no saved credentials, asking the user.");
            }
            // If the user closes the prompt, AskCredentialsAsync throws a sign-in cancellation, so
            // credentials is never null inside the loop.
            ProDocCredentials? credentials = saved ?? await AskCredentialsAsync(CredentialsRequestReason.Missing, cancellationToken).ConfigureAwait(false);

            for (int attempt = 1; ; attempt++)
            {
                // Copied into a local so the lambda captures this attempt's credentials, not the
                // variable reassigned later.
                ProDocCredentials current = credentials;
                WelraTor.Api.Api.RentaRo.ApiResults.VisitorResult login = await RunApiAsync(
                    () => api.RentaRo.Login(current.Username, current.Password),
                    _options.ApiTimeout,
                    cancellationToken).ConfigureAwait(false);

                if (login != null && login.Status == Utility.Status.eStatus.OK)
                {
                    // Prompted credentials are saved only after the server accepts them, so
                    // rejected credentials never overwrite the store. A save failure is only
                    // logged.
                    if (!fromStore)
                    {
                        SaveCredentials(current);
                    }
                    string? returned = login.Visitor?.JwtToken;
                    if (string.IsNullOrEmpty(returned))
                    {
                        // No token: the drawing simply opens without automatic signing.
                        Log.Warn("ProDOC sign-in succeeded without a token: the document will open without automatic sign-in.");
                        ProDocTokenCache.Clear();
                        return null;
                    }
                    ProDocTokenCache.Store(current.Username, returned); // Avoids a sign-in at the next generation
                    return returned;
                }

                // Failure: "API unreachable" and "credentials rejected" must be told apart. Checking
                // first avoids asking the user to retype valid credentials over a network incident.
                await EnsureServerReachableAsync(cancellationToken).ConfigureAwait(false);

                if (login == null)
                {
                    throw new ProDocCloudException(CloudErrors.InvalidResponse("RentaRo.Login: no response."));
                }
                Log.Warn($"ProDOC sign-in rejected for {current.Username} ({login.Status}), attempt {attempt}.");
                ProDocTokenCache.Clear(); // A rejected sign-in invalidates any token held for this server
                // After one rejection the next credentials come from the prompt, so they will be
                // saved if they succeed.
                fromStore = false;
                if (attempt >= MaxSignInAttempts)
                {
                    throw new ProDocCloudException(CloudErrors.SignInRejected());
                }
                credentials = await AskCredentialsAsync(CredentialsRequestReason.Rejected, cancellationToken).ConfigureAwait(false);
            }
        }

        /// <summary>Requests credentials for a document generation; a refusal (closed dialog) is a ProDOC cancellation.</summary>
        private async Task<ProDocCredentials> AskCredentialsAsync(CredentialsRequestReason reason, CancellationToken cancellationToken)
        {
            ProDocCredentials? provided = await _credentialsProvider.RequestCredentialsAsync(reason, cancellationToken).ConfigureAwait(false);
            // Incomplete credentials are treated like a closed dialog, meaning a cancellation
            // rather than a rejected sign-in.
            if (provided == null || !provided.IsComplete)
            {
                throw new ProDocCloudException(CloudErrors.SignInCancelled());
            }
            return provided;
        }

        private ProDocCredentials? LoadSavedCredentials()
        {
            try
            {
                ProDocCredentials? stored = _credentialStore.Load();
                // Incomplete stored credentials are treated as absent, which leads to a prompt. A
                // store read failure also falls back to prompting.
                return stored != null && stored.IsComplete ? stored : null;
            }
            catch (Exception ex)
            {
                Log.Warn("Cannot read the saved ProDOC credentials.", ex);
                return null;
            }
        }

        private void SaveCredentials(ProDocCredentials credentials)
        {
            try
            {
                _credentialStore.Save(credentials);
            }
            catch (Exception ex)
            {
                Log.Warn("Cannot save the ProDOC credentials.", ex);
            }
        }

        /// <summary>
        /// Cheap probe of the configured REST endpoint. Any HTTP answer (even 404 on the HEAD itself)
        /// proves the server is reachable; only a genuine reachability failure — connection refused,
        /// DNS, or no answer at all within the probe window — raises a timeout or network error.
        /// Deliberately not retried.
        /// </summary>
        private async Task EnsureServerReachableAsync(CancellationToken cancellationToken)
        {
            // An unparsable URL skips the probe, and the sign-in call then reports the error
            // itself.
            if (!Uri.TryCreate(_options.RestUrl, UriKind.Absolute, out Uri? serverUri)) { return; }
            using CancellationTokenSource timeout = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            try
            {
                // The linked source keeps caller cancellation separate from the 10 s probe limit.
                // The filter below turns only the probe limit into a Timeout error.
                timeout.CancelAfter(ReachabilityTimeout);
                using var request = new HttpRequestMessage(HttpMethod.Head, serverUri);
                using HttpResponseMessage response = await UploadHttp.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, timeout.Token).ConfigureAwait(false);
            }
            catch (OperationCanceledException ex) when (!cancellationToken.IsCancellationRequested)
            {
                Log.Warn($"ProDOC: API server not reachable within {ReachabilityTimeout.TotalSeconds:0} s.");
                throw new ProDocCloudException(CloudErrors.Timeout(ex));
            }
            catch (HttpRequestException ex)
            {
                Log.Warn($"ProDOC: API server not reachable ({ex.HttpRequestError}).");
                throw new ProDocCloudException(CloudErrors.Network(ex));
            }
        }

        /// <summary>Notifies the newly created project (performed on the server even if the rest fails).</summary>
        private static void NotifyProjectCreated(Action<int>? projectCreated, Guid sessionId, int projectId)
        {
            if (projectCreated == null) { return; }
            try
            {
                // Errors thrown by the callback are swallowed so that recording the project cannot
                // abort an upload already under way.
                projectCreated.Invoke(projectId);
            }
            catch (Exception ex)
            {
                Log.Warn($"ProDOC session {sessionId}: cannot record project {projectId}.", ex);
            }
        }
    }
}
