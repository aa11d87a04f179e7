using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using WelraTor.Api;
using static WelraTor.Api.Api.RentaRo.ApiResults;
using static WelraTor.Api.Api.MPAttachmentWeb.ApiResults;
using static WelraTor.Api.Api.MPProDocWeb.ApiResults;
using static WelraTor.Api.Api.MPProjectWeb.ApiResults;
using WelraTor.Api.Models;
using WelraTor.Api.Models.MPChatWeb;
using EvroTec.ProDoc.Domain;

namespace EvroTec.ProDoc.Cloud
{
    /// <summary>
    /// Calls of the RentaRo API required to turn a session into a ProDOC document. A business error
    /// reported by the API is normalized here into a known error.
    /// </summary>
    public sealed partial class RentaRoProDocClient
    {
        /// <summary>Reads and classifies an S3 error response body; empty string when no code is identifiable.</summary>
        private static async Task<string> ReadS3ErrorCodeAsync(HttpResponseMessage response, CancellationToken cancellationToken)
        {
            try
            {
                // Any failure while reading the body yields an empty code, so the caller's HTTP
                // status error still surfaces.
                string body = await response.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                Match match = S3ErrorCode.Match(body);
                return match.Success ? match.Groups[1].Value.Trim() : "";
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>Creates the RentaRo project of the session from its name and returns its identifier.</summary>
        private async Task<int> CreateProjectAsync(ApiClient api, ProDocSession session, string? projectName, CancellationToken cancellationToken)
        {
            // Name precedence: the explicit project name, then the session name, then a name built
            // from the current local time. Each is trimmed.
            string name = !string.IsNullOrWhiteSpace(projectName)
                ? projectName!.Trim()
                : string.IsNullOrWhiteSpace(session.Name)
                ? ProDocProjectName.FromDrawing(null, DateTime.Now)
                : session.Name.Trim();
            var model = new ProjectRestModel { Name = name, Note = name };

            ProjectResult result = await RunApiAsync(
                () => api.MPProjectWeb.Save(model),
                _options.ApiTimeout,
                cancellationToken).ConfigureAwait(false);

            if (result == null) { throw new ProDocCloudException(CloudErrors.InvalidResponse("MPProjectWeb.Save: no response.")); }
            if (result.Status != Utility.Status.eStatus.OK)
            {
                string message = result.Error?.Message ?? result.Status.ToString();
                throw new ProDocCloudException(CloudErrors.Project(message));
            }
            if (result.Project == null) { throw new ProDocCloudException(CloudErrors.InvalidResponse("MPProjectWeb.Save: project missing.")); }
            int id = result.Project.Oid;
            // A non-positive identifier is rejected, so callers can rely on a valid project
            // identifier.
            if (id <= 0)
            {
                throw new ProDocCloudException(CloudErrors.InvalidResponse($"MPProjectWeb.Save: invalid identifier {id}."));
            }
            return id;
        }

        /// <summary>
        /// Uploads an item through RentaRo to S3 and returns the public URL sent in the generation
        /// request: the presigned URL identifies the object, the file is sent with the item content
        /// type through a PUT request, and the public URL is the presigned URL without its query string.
        /// </summary>
        private async Task<string> UploadItemAsync(ApiClient api, SessionItem item, string path, int index, int count, CancellationToken cancellationToken)
        {
            string fileName = Path.GetFileName(path);
            PresignedUploadUrlS3Result result = await RunApiAsync(
                () => api.MPAttachmentWeb.PresignedUploadUrlS3(
                    fileName,
                    _options.ProductCode,
                    null,
                    false),
                _options.ApiTimeout,
                cancellationToken).ConfigureAwait(false);

            if (result == null || result.Status != Utility.Status.eStatus.OK)
            {
                throw new ProDocCloudException(CloudErrors.Upload(index, count, "presigned URL: " + (result?.Status.ToString() ?? "no response"), true));
            }
            string? url = result.Response?.Url;
            if (string.IsNullOrEmpty(url) || !Uri.TryCreate(url, UriKind.Absolute, out Uri? target))
            {
                throw new ProDocCloudException(CloudErrors.InvalidResponse("PresignedUploadUrlS3: URL missing or invalid."));
            }
            string contentDisposition = result.Response!.ContentDisposition;
            // A fallback header is used when RentaRo returns none, so the object is still served as
            // an attachment named after the file.
            if (string.IsNullOrEmpty(contentDisposition))
            {
                contentDisposition = $"attachment; filename=\"{fileName}\"";
            }

            FileStream stream;
            try
            {
                // Opening the file is a separate step so that IO or access errors are reported as
                // an unavailable file rather than as an upload failure.
                stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read, 81920, FileOptions.SequentialScan | FileOptions.Asynchronous);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                throw new ProDocCloudException(CloudErrors.FileUnavailable(index, count, ex));
            }
            using (stream)
            using (var timeout = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken))
            {
                // The upload limit is per item and linked to the caller's token. The filter below
                // tells a timeout apart from a user cancellation.
                timeout.CancelAfter(_options.UploadTimeout);
                try
                {
                    // PUT of the raw bytes to the presigned S3 address: content type of the item,
                    // x-amz-acl public-read and the Content-Disposition header returned by RentaRo.
                    using var request = new HttpRequestMessage(HttpMethod.Put, target);
                    request.Content = new StreamContent(stream);
                    request.Content.Headers.ContentType = new MediaTypeHeaderValue(item.ContentType);
                    // AddWithoutValidation: preserves the quotes of filename="..." (Add would
                    // normalize the value).
                    request.Content.Headers.TryAddWithoutValidation("Content-Disposition", contentDisposition);
                    request.Headers.TryAddWithoutValidation("x-amz-acl", "public-read");

                    using HttpResponseMessage response = await UploadHttp.SendAsync(request, timeout.Token).ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                    {
                        string code = await ReadS3ErrorCodeAsync(response, timeout.Token).ConfigureAwait(false);
                        int statusCode = (int)response.StatusCode;
                        Log.Warn($"ProDOC upload of item {item.Id} ({item.ContentType}) rejected: HTTP {statusCode} {code}.");
                        // A signature mismatch is marked as not retryable. Every other S3
                        // rejection is retryable.
                        bool retryable = !string.Equals(code, "SignatureDoesNotMatch", StringComparison.Ordinal);
                        string detail = code.Length > 0 ? $"HTTP {statusCode} {code}" : $"HTTP {statusCode}";
                        throw new ProDocCloudException(CloudErrors.Upload(index, count, detail, retryable));
                    }
                }
                catch (OperationCanceledException ex) when (!cancellationToken.IsCancellationRequested)
                {
                    throw new ProDocCloudException(CloudErrors.Timeout(ex));
                }
                catch (HttpRequestException ex)
                {
                    // An HTTP error with a status code counts as a retryable upload failure. One
                    // without a status code is a network failure.
                    ProDocError error = ex.StatusCode.HasValue
                        ? CloudErrors.Upload(index, count, $"HTTP {(int)ex.StatusCode.Value}", true, ex)
                        : CloudErrors.Network(ex);
                    throw new ProDocCloudException(error);
                }
            }
            // The public download URL is the presigned URL without its query string.
            return target.Scheme + "://" + target.Authority + target.AbsolutePath;
        }

        /// <summary>
        /// Generates the ProDOC document from the already-uploaded media and returns, on success,
        /// the ProDOC address and the chat identifier of the now-updatable session.
        /// </summary>
        private async Task<(string url, string? chatIdentifier)> GenerateAsync(ApiClient api, System.Collections.Generic.List<MediaRequest> media, int projectId, string? chatName, CancellationToken cancellationToken)
        {
            var request = new GenerateDocumentRequest();
            foreach (MediaRequest item in media)
            {
                request.Media.Add(item);
            }
            request.ProjectIdentifier = projectId;
            request.ChatName = chatName;

            ChatResult result = await RunApiAsync(
                () => api.MPProDocWeb.Init(request),
                _options.GenerateTimeout,
                cancellationToken).ConfigureAwait(false);

            if (result == null) { throw new ProDocCloudException(CloudErrors.InvalidResponse("MPChatWeb.Init: no response.")); }
            if (result.Status != Utility.Status.eStatus.OK)
            {
                string message = result.Error?.Message ?? result.Status.ToString();
                throw new ProDocCloudException(CloudErrors.Server(message));
            }

            ChatRestModel? chat = result.Chat;
            string? url = chat?.ShowUrl;
            if (chat == null || string.IsNullOrWhiteSpace(url))
            {
                throw new ProDocCloudException(CloudErrors.InvalidResponse("MPChatWeb.Init: ShowUrl missing."));
            }
            // The identifier is trimmed, and blank is mapped to null, so no blank identifier is
            // ever stored.
            string? chatIdentifier = string.IsNullOrWhiteSpace(chat.Identifier) ? null : chat.Identifier!.Trim();
            if (chatIdentifier == null)
            {
                // Without identifier, no update will be possible later: the drawing will record a single generation,
                // and a subsequent session will fall back on creation (silent duplication, hence this note).
                Log.Warn("MPChatWeb.Init returned no chat identifier: the session will not be editable.");
            }
            // The stored address never carries a token. The token is only added later to the
            // address that is opened.
            return (ProDocUrl.RemoveTokenParameter(url.Trim())!, chatIdentifier);
        }

        /// <summary>
        /// Updates a generated document: the same chat identifier through SaveDataSet regenerates the
        /// document from the media list.
        /// </summary>
        private async Task SaveDataSetAsync(ApiClient api, string chatIdentifier, System.Collections.Generic.List<MediaRequest> media, CancellationToken cancellationToken)
        {
            var request = new ChatMessageRequest
            {
                History = new ChatHistoryRequest { ChatId = chatIdentifier },
            };
            foreach (MediaRequest item in media)
            {
                request.Media.Add(item);
            }

            ChatResult result = await RunApiAsync(
                () => api.MPProDocWeb.SaveDataSet(request),
                _options.GenerateTimeout,
                cancellationToken).ConfigureAwait(false);

            if (result == null) { throw new ProDocCloudException(CloudErrors.InvalidResponse("MPChatWeb.SaveDataSet: no response.")); }
            if (result.Status != Utility.Status.eStatus.OK)
            {
                string message = result.Error?.Message ?? result.Status.ToString();
                throw new ProDocCloudException(CloudErrors.Server(message));
            }
        }

        /// <summary>Generation media: the RentaRo identifier is the session item identifier (a Guid).</summary>
        private static MediaRequest CreateMedia(SessionItem item, string publicUrl)
        {
            return new MediaRequest
            {
                Content = publicUrl,
                ContentType = item.ContentType,
                MediaSourceType = eMediaSourceType.DEFAULT,
                MediaType = WelraTor.Api.Models.Request.eMediaType.Unknown,
                Description = item.Intent,
                Identifier = item.Id.ToString(),
            };
        }

        /// <summary>
        /// Adds the <c>_tk</c> parameter to the ProDOC drawing address: the drawing opened with this
        /// URL is signed in automatically.
        /// </summary>
        private static string AppendToken(string url, string token)
        {
            int pound = url.IndexOf('#');
            string fragment = pound >= 0 ? url.Substring(pound) : "";
            string baseUrl = pound >= 0 ? url.Substring(0, pound) : url;
            string separator = baseUrl.Contains('?') ? "&" : "?";
            // The token is escaped so that characters like + or = cannot break the query.
            return baseUrl + separator + "_tk" + "=" + Uri.EscapeDataString(token) + fragment;
        }
    }
}
