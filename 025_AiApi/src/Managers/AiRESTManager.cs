/*
 * Sends GET, JSON POST and multipart upload requests to RestUrl through one RestClient, and turns
 * each reply into an AiRestResult subtype chosen by the caller. The client is built lazily from
 * the shared settings and is rebuilt only after AddJWTToken. All three request methods follow the
 * same path: pick a timeout, execute, reject any status other than 200, merge reply cookies into
 * the shared container, then parse the body as JSON or wrap it as a string. One cookie container
 * is handed to the client by InitRestClient, filled by AddCookie and expired by ClearCookies. Ping
 * and DownloadFileAsync are static and ignore the settings.
 */
using AiApi.Definition;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using RestSharp.Authenticators;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Utility;
using Utility.Status;

namespace AiApi.Managers
{
    public class AiRESTManager
    {
        /// <summary>
        /// Shared by the RestClient and by the manual cookie merges below. Replacing it after the
        /// client is built leaves the client holding the old container.
        /// </summary>
        private CookieContainer m_cCookies;
        public CookieContainer Cookies { get { return m_cCookies; } set { m_cCookies = value; } }

        /// <summary>
        /// Returns the cookies the container holds for RestUrl, or null when there is no container
        /// or no RestUrl. A RestUrl that is not an absolute URI throws here.
        /// </summary>
        public CookieCollection CookieCollection
        {
            get
            {
                CookieCollection cResult = null;
                if (Cookies != null)
                {
                    if (!String.IsNullOrEmpty(Settings?.RestUrl))
                    {
                        cResult = Cookies.GetCookies(new Uri(Settings!.RestUrl));
                    }
                }
                return cResult;
            }
        }
        public AiApiClientSettings Settings { get; private set; }

        /// <summary>
        /// Null until the first request. Settings are read only when it is built, so later changes
        /// to RestUrl, UserAgent, EnableCookies or Timeout-independent options take effect only
        /// after AddJWTToken clears it.
        /// </summary>
        private RestClient RestCl;

        public AiRESTManager(AiApiClientSettings cSettings)
        {
            Settings = cSettings;
        }

        private void InitRestClient()
        {
            // The initializer already passes any existing container, even when EnableCookies is
            // false. The block below only makes sure a container exists when cookies are on.
            RestClientOptions cOptions = new RestClientOptions(Settings.RestUrl)
            {
                CookieContainer = Cookies
            };

            if (Settings.EnableCookies)
            {
                if (Cookies == null)
                {
                    Cookies = new CookieContainer();
                }
                cOptions.CookieContainer = Cookies;
            }

            if (!String.IsNullOrEmpty(Settings.JwtToken))
            {
                // JwtAuthenticator sends the token as a bearer Authorization header on each
                // request. An empty token means no authenticator is set.
                cOptions.Authenticator = new JwtAuthenticator(Settings.JwtToken);
            }

            if (!String.IsNullOrEmpty(Settings.UserAgent))
            {
                cOptions.UserAgent = Settings.UserAgent;
            }
            if (Settings.DebugMode)
            {
                Settings.Logger?.Info($"InitRestClient for {Settings.RestUrl}");
            }
            RestCl = new RestClient(cOptions);
        }

        /// <summary>
        /// Stores the token in the shared settings and drops the client. The next request then
        /// rebuilds the client with the new token and with any other settings changed since.
        /// </summary>
        public void AddJWTToken(string csJWTToken)
        {
            Settings.JwtToken = csJWTToken;
            RestCl = null;
        }
        public Result AddCookie(string csName, string csValue, DateTime? cExpires = null)
        {
            if (Cookies == null)
            {
                Cookies = new CookieContainer();
            }
            if (cExpires == null)
            {
                cExpires = DateTime.Now.AddYears(1);
            }
            Uri cUri = new Uri(Settings.RestUrl);
            Cookie cCookie = new Cookie(csName, csValue, "/", cUri.Host)
            {
                Expires = cExpires.Value
            };
            Cookies.Add(cCookie);
            return new Result();
        }

        public void ClearCookies()
        {
            // Without a container, or without a RestUrl to look cookies up by, there is nothing to
            // expire.
            if (Cookies == null || CookieCollection == null)
            {
                return;
            }

            foreach (Cookie cCookie in CookieCollection)
            {
                // The COOKIE_NID cookie is kept. Every other cookie for RestUrl is dated one day
                // back and flagged as expired.
                if (cCookie.Name != AiApiClientSettings.COOKIE_NID)
                {
                    cCookie.Expires = DateTime.Now.Subtract(TimeSpan.FromDays(1));
                    cCookie.Expired = true;
                }
            }
        }

        /// <summary>
        /// csHost must be a full URL, because this client has no base address. The method blocks on
        /// the async call and counts only HTTP 200 as success. The timeout is in seconds and is set
        /// only when positive. Any exception is returned as a Result built from it.
        /// </summary>
        public static Result Ping(String csHost, int nTimeout = -1)
        {
            try
            {
                RestClient cCl = new RestClient();
                RestRequest cRequest = new RestRequest(csHost, Method.Get);
                if (nTimeout > 0)
                {
                    cRequest.Timeout = TimeSpan.FromSeconds(nTimeout);
                }
                RestResponse cResponse = cCl.GetAsync(cRequest).Result;
                if (cResponse.StatusCode == HttpStatusCode.OK)
                {
                    return new Result();
                }
                else
                {
                    return new Result(eStatus.REST_ERROR, $"Ping Host {csHost} failed. Http Status {cResponse.StatusCode}");
                }
            }
            catch (Exception cEx)
            {
                return new Result(cEx);
            }
        }

        /// <summary>
        /// Failures are returned, not thrown. A non-200 reply gives REST_ERROR with the reply body
        /// in the message, and a body that does not parse gives REST_ERROR. Any other exception
        /// gives CALL_FAILED, whereas the POST and upload methods use REST_ERROR for the same case.
        /// </summary>
        public async Task<T> GetAsync<T>(string csRequestPath, ResultType eResultType, int nTimeout = -1) where T : AiRestResult, new()
        {
            T cResult = new T();
            // Started only in debug mode, and read only inside the matching debug blocks.
            Stopwatch cStopWatch = null;
            try
            {
                if (Settings.DebugMode)
                {
                    cStopWatch = Stopwatch.StartNew();
                }

                if (RestCl == null)
                {
                    InitRestClient();
                }

                RestRequest cRequest = new RestRequest(csRequestPath, Method.Get);
                // Timeout precedence, in seconds: a positive nTimeout wins, then a positive
                // Settings.Timeout, otherwise the client default applies. For example, nTimeout -1
                // with Settings.Timeout 30 gives 30 seconds, while 0 and 0 set nothing.
                if (nTimeout > 0)
                {
                    cRequest.Timeout = TimeSpan.FromSeconds(nTimeout);
                }
                else if (Settings.Timeout > 0)
                {
                    cRequest.Timeout = TimeSpan.FromSeconds(Settings.Timeout);
                }
                if (Settings.DebugMode)
                {
                    Settings.Logger?.Info($"Execute get request to {RestCl.Options?.BaseUrl} {csRequestPath}");
                }
                RestResponse cResponse = await RestCl.ExecuteAsync(cRequest);
                if (Settings.DebugMode)
                {
                    cStopWatch.Stop();
                    cResult.ExecutionTime = cStopWatch.ElapsedMilliseconds;
                    Settings.Logger?.Info($"Response: {JsonConvert.SerializeObject(cResponse)}");
                }

                if (cResponse.StatusCode != HttpStatusCode.OK)
                {
                    String csHttpError = $"Request {csRequestPath} failed. Status {cResponse.StatusCode}. {cResponse.StatusDescription}. Response: {cResponse.Content}";
                    if (Settings.DebugMode)
                    {
                        Settings.Logger?.Error(csHttpError);
                    }
                    cResult.Status = eStatus.REST_ERROR;
                    cResult.Error = new Exception(csHttpError);
                    return cResult;
                }

                // Reply cookies go into the shared container only when EnableCookies is on and the
                // reply carries at least one.
                if (Settings.EnableCookies && cResponse.Cookies != null && cResponse.Cookies.Count > 0)
                {
                    if (Cookies == null)
                    {
                        Cookies = new CookieContainer();
                    }

                    Cookies.Add(cResponse.Cookies);
                }

                switch (eResultType)
                {
                    case ResultType.JSON:
                        try
                        {
                            // Parse throws on an empty or non-object body, and the inner catch
                            // turns that into REST_ERROR with the raw body attached.
                            JObject cJSon = JObject.Parse(cResponse.Content);
                            if (cJSon == null)
                            {
                                cResult.Error = new Exception("Rest response empty");
                                cResult.Status = eStatus.REST_ERROR;
                                return cResult;
                            }
                            // A Status field in the reply overrides the status; Newtonsoft accepts
                            // either the enum name or its number. Without that field, the status
                            // stays as new T() left it.
                            if (cJSon["Status"] != null)
                            {
                                cResult.Status = cJSon["Status"].ToObject<eStatus>();
                            }
                            if (cJSon["Error"] != null)
                            {
                                cResult.StatusMessage = cJSon["Error"].ToString();
                            }
                            // On OK the whole object is replaced by one deserialized from the
                            // reply, so ExecutionTime and StatusMessage set above are lost unless
                            // the reply carries them under those names. On any other status, only
                            // Status, StatusMessage and Result are filled.
                            if (cResult.Status == eStatus.OK)
                            {
                                cResult = cJSon.ToObject<T>();
                            }
                            // Assigned on every parsed path, so callers can read fields that the
                            // typed object lacks.
                            cResult.Result = cJSon;
                            if (!string.IsNullOrEmpty(Settings.SourceUrl))
                            {
                                cResult.SourceUrl = Settings.SourceUrl;
                            }
                        }
                        catch (Exception cJEx)
                        {
                            cResult.Error = new Exception("Server reply: " + cResponse.Content, cJEx);
                            cResult.Status = eStatus.REST_ERROR;
                        }
                        break;
                    case ResultType.String:
                        cResult.Status = eStatus.OK;
                        // The raw body is wrapped as a JSON object under the key a; for example,
                        // the body hello becomes {"a":"hello"}. The status is OK whatever the body
                        // contains.
                        cResult.Result = JObject.FromObject(new { a = cResponse.Content });
                        break;
                }
                return cResult;
            }
            catch (Exception cEx)
            {
                cResult.Error = cEx;
                cResult.Status = eStatus.CALL_FAILED;
                return cResult;
            }
        }

        /// <summary>
        /// Serializes the dictionary as indented JSON and sends it through PostJSONAsync. Null
        /// params send an empty body; for example, an entry Text = "hi" is sent as an object with a
        /// Text field.
        /// </summary>
        public async Task<T> PostAsync<T>(string csRequestPath, Dictionary<string, object> @params,
            ResultType eResultType, int nTimeout = -1) where T : AiRestResult, new()
        {
            String csParams = String.Empty;
            if (@params != null)
            {
                csParams = JsonConvert.SerializeObject(@params, Formatting.Indented);
            }

            return await this.PostJSONAsync<T>(csRequestPath, csParams, eResultType, nTimeout);
        }
        /// <summary>
        /// Follows the same order and JSON handling as GetAsync, with three differences. The body
        /// is sent as application/json, the non-200 message omits the reply body, and the reply's
        /// Error field is not copied to StatusMessage. Exceptions outside parsing give REST_ERROR.
        /// </summary>
        public async Task<T> PostJSONAsync<T>(string csRequestPath, String csParams, ResultType eResultType, int nTimeout = -1) where T : AiRestResult, new()
        {
            Stopwatch cStopWatch = null;
            T cResult = new T();
            try
            {
                if (Settings.DebugMode)
                {
                    cStopWatch = Stopwatch.StartNew();
                }

                if (RestCl == null)
                {
                    InitRestClient();
                }
                if (Settings.DebugMode)
                {
                    Settings.Logger?.Info($"Execute JSON post request {RestCl.Options?.BaseUrl} {csRequestPath}");
                }
                RestRequest cRequest = new RestRequest(csRequestPath, Method.Post);
                if (nTimeout > 0)
                {
                    cRequest.Timeout = TimeSpan.FromSeconds(nTimeout);
                }
                else if (Settings.Timeout > 0)
                {
                    cRequest.Timeout = TimeSpan.FromSeconds(Settings.Timeout);
                }
                cRequest.AddHeader("Content-Type", "application/json");
                cRequest.AddStringBody(csParams, "application/json");


                RestResponse cResponse = await RestCl.ExecuteAsync(cRequest);
                if (Settings.DebugMode)
                {
                    cStopWatch.Stop();
                    cResult.ExecutionTime = cStopWatch.ElapsedMilliseconds;
                    Settings.Logger?.Info($"Request: {JsonConvert.SerializeObject(cRequest)}");
                    Settings.Logger?.Info($"Response: {JsonConvert.SerializeObject(cResponse)}");
                }

                if (cResponse.StatusCode != HttpStatusCode.OK)
                {
                    cResult.Status = eStatus.REST_ERROR;
                    cResult.Error = new Exception($"Request {csRequestPath} failed. Status {cResponse.StatusCode}. {cResponse.StatusDescription}");
                    return cResult;
                }

                if (Settings.EnableCookies && cResponse.Cookies != null && cResponse.Cookies.Count > 0)
                {
                    if (Cookies == null)
                    {
                        Cookies = new CookieContainer();
                    }

                    Cookies.Add(cResponse.Cookies);
                }

                switch (eResultType)
                {
                    case ResultType.JSON:
                        try
                        {
                            JObject cJSon = JObject.Parse(cResponse.Content);
                            if (cJSon == null)
                            {
                                cResult.Error = new Exception("Rest response empty");
                                cResult.Status = eStatus.REST_ERROR;
                                return cResult;
                            }
                            if (cJSon["Status"] != null)
                            {
                                cResult.Status = cJSon["Status"].ToObject<eStatus>();
                            }
                            if (cResult.Status == eStatus.OK)
                            {
                                cResult = cJSon.ToObject<T>();
                            }
                            cResult.Result = cJSon;
                            if (!string.IsNullOrEmpty(Settings.SourceUrl))
                            {
                                cResult.SourceUrl = Settings.SourceUrl;
                            }
                        }
                        catch (Exception cJEx)
                        {
                            cResult.Error = new Exception("Server reply: " + cResponse.Content, cJEx);
                            cResult.Status = eStatus.REST_ERROR;
                        }
                        break;
                    case ResultType.String:
                        cResult.Status = eStatus.OK;
                        cResult.Result = JObject.FromObject(new { a = cResponse.Content });
                        break;
                }
                return cResult;
            }
            catch (Exception cEx)
            {
                cResult.Error = cEx;
                cResult.Status = eStatus.REST_ERROR;
                return cResult;
            }
        }
        /// <summary>
        /// Posts one file as multipart form data under paramName, with each non-null cParams entry
        /// added as a form field. Unlike the other request methods, it never deserializes into T:
        /// only Status and the raw Result JSON are set, so typed properties keep their defaults.
        /// </summary>
        public async Task<T> UploadFileAsync<T>(string csRequestPath, byte[] fileData, string fileName, string paramName,
            Dictionary<string, string> cParams = null, ResultType eResultType = ResultType.JSON, int nTimeout = -1) where T : AiRestResult, new()
        {

            Stopwatch cStopWatch = null;
            T cResult = new T();
            try
            {
                if (Settings.DebugMode)
                {
                    cStopWatch = Stopwatch.StartNew();
                }

                if (RestCl == null)
                {
                    InitRestClient();
                }
                if (Settings.DebugMode)
                {
                    Settings.Logger?.Info($"Execute Upload file request {RestCl.Options?.BaseUrl} {csRequestPath}");
                }
                RestRequest cRequest = new RestRequest(csRequestPath, Method.Post);
                cRequest.AddHeader("Content-Type", "multipart/form-data");

                cRequest.AddFile(paramName, fileData, fileName);

                if(cParams != null)
                {
                    foreach (var cParam in cParams)
                    {
                        // Entries with null values are skipped rather than sent as empty fields.
                        if (cParam.Value != null)
                        {
                            cRequest.AddParameter(cParam.Key, cParam.Value);
                        }
                    };
                }

                if (nTimeout > 0)
                {
                    cRequest.Timeout = TimeSpan.FromSeconds(nTimeout);
                }
                else if (Settings.Timeout > 0)
                {
                    cRequest.Timeout = TimeSpan.FromSeconds(Settings.Timeout);
                }

                RestResponse cResponse = await RestCl.ExecuteAsync(cRequest);
                if (Settings.DebugMode)
                {
                    cStopWatch.Stop();
                    cResult.ExecutionTime = cStopWatch.ElapsedMilliseconds;
                    Settings.Logger?.Info($"Response: {JsonConvert.SerializeObject(cResponse)}");
                }

                if (cResponse.StatusCode != HttpStatusCode.OK)
                {
                    cResult.Status = eStatus.REST_ERROR;
                    cResult.Error = new Exception($"Request {csRequestPath} failed. Status {cResponse.StatusCode}. {cResponse.StatusDescription}");
                    return cResult;
                }

                if (Settings.EnableCookies && cResponse.Cookies != null && cResponse.Cookies.Count > 0)
                {
                    if (Cookies == null)
                    {
                        Cookies = new CookieContainer();
                    }

                    Cookies.Add(cResponse.Cookies);
                }

                switch (eResultType)
                {
                    case ResultType.JSON:
                        try
                        {
                            JObject cJSon = JObject.Parse(cResponse.Content);
                            if (cJSon == null)
                            {
                                cResult.Error = new Exception("Rest response empty");
                                cResult.Status = eStatus.REST_ERROR;
                                return cResult;
                            }
                            if (cJSon["Status"] != null)
                            {
                                cResult.Status = cJSon["Status"].ToObject<eStatus>();
                            }
                            cResult.Result = cJSon;
                        }
                        catch (Exception cJEx)
                        {
                            cResult.Error = new Exception("Server reply: " + cResponse.Content, cJEx);
                            cResult.Status = eStatus.REST_ERROR;
                        }
                        break;
                    case ResultType.String:
                        cResult.Status = eStatus.OK;
                        cResult.Result = JObject.FromObject(new { a = cResponse.Content });
                        break;
                }
                return cResult;
            }
            catch (Exception cEx)
            {
                cResult.Error = cEx;
                cResult.Status = eStatus.REST_ERROR;
                return cResult;
            }
        }

        /// <summary>
        /// Uses its own HttpClient with no cookies, token or timeout. An error HTTP status throws
        /// before the file is opened, so an error body is never written to it.
        /// </summary>
        public static async Task<Result> DownloadFileAsync(string csRemoteFilePath, string csLocalFilePath)
        {
            try
            {
                // The remote path must be an absolute URI, otherwise the constructor throws into
                // the catch below.
                Uri uri = new Uri(csRemoteFilePath);

                using HttpClient httpClient = new HttpClient();

                var response = await httpClient.GetAsync(uri);
                response.EnsureSuccessStatusCode();
                // FileMode.Create replaces any existing file at the local path.
                using var fs = new FileStream(csLocalFilePath, FileMode.Create);

                await response.Content.CopyToAsync(fs);

                return new Result();
            }
            catch (Exception cEx)
            {
                // Any failure, whether a bad URI, a non-success status or a file error, is
                // returned as REST_ERROR carrying the exception.
                return new Result(eStatus.REST_ERROR, cEx);
            }
        }
    }
}
