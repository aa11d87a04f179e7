/*
 * Sends HTTP requests to the base URL from ApiClientSettings through one lazily created RestSharp
 * client, and turns each reply into a RestResult subtype. GetAsync, PostJSONAsync (which PostAsync
 * feeds with serialized parameters) and UploadFileAsync follow the same flow. Each builds the
 * client on first use, sends, rejects any status other than 200, and merges response cookies when
 * cookies are enabled. Each then either parses the body as JSON, copying its Status field, or
 * wraps the raw text under a Res key. The cookie container is shared state: it is handed to the
 * client when the client is built, and AddCookie and replies also add to it. Ping,
 * DownloadFileAsync and GetBase64FromUrlAsync are static and use their own clients, independent of
 * the settings.
 */
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using RestSharp.Authenticators;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Utility.Status;

namespace WelraTor.Api.Managers
{
    /// <summary>
    /// Standard request helper, request webservice generally response in JSON file
    /// </summary>
    public class RESTManager
    {
        #region Members

        /// <summary>
        /// This container stays null until cookies are enabled, a cookie is added, or one is
        /// assigned through Cookies.
        /// </summary>
        private CookieContainer m_cCookies = null;

        #endregion

        #region Properties

        /// <summary>
        /// Container of Cookies
        /// </summary>
        public CookieContainer Cookies { 
            get => m_cCookies; 
            set => m_cCookies = value; 
        }

        /// <summary>
        /// Collection of Cookies from the defined Cookies container & url
        /// </summary>
        public CookieCollection CookieCollection 
        { 
            
            get
            {
                // Returns null when there is no container or no base URL, so callers must check
                // for it. Otherwise only the cookies matching the base URL are returned, not the
                // whole container.
                if (Cookies != null)
                    if (!string.IsNullOrEmpty(this.Settings?.RestUrl))
                        return Cookies.GetCookies(new Uri(this.Settings.RestUrl));
                return null;
            }
        }

        /// <summary>
        /// The settings for the request manager
        /// </summary>
        public ApiClientSettings Settings { get; private set; }

        /// <summary>
        /// Client used for HTTP requests to the server
        /// </summary>
        private RestClient RestCl;

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="cSettings">The settings for the request manager</param>
        public RESTManager(ApiClientSettings cSettings)
        {
            // The RestSharp client is not built here but on the first request. A container
            // assigned to Cookies before that request is passed to the client, while one assigned
            // afterwards is not seen by the client already built.
            this.Settings = cSettings;
        }

        private void InitRestClient()
        {
            // An existing container is passed even when cookies are disabled; the branch below
            // only adds creating one when none exists.
            var cClientOptions = new RestClientOptions(new Uri(this.Settings.RestUrl))
            {
                CookieContainer = this.Cookies,
            };
            if (this.Settings.EnableCookies)
            {
                if (Cookies == null)
                    Cookies = new CookieContainer();
                cClientOptions.CookieContainer = this.Cookies;
            }
            // With a non-empty token, every request from this client carries it as a bearer
            // Authorization header.
            if (!string.IsNullOrEmpty(this.Settings.JwtToken))
                cClientOptions.Authenticator = new RestSharp.Authenticators.JwtAuthenticator(this.Settings.JwtToken);
            if (!string.IsNullOrEmpty(this.Settings.UserAgent))
                cClientOptions.UserAgent = this.Settings.UserAgent;
            if (this.Settings.DebugMode)
                this.Settings.Logger?.Info($"InitRestClient for {this.Settings.RestUrl}");

            // The client is built once and reused, so a token, user agent or URL changed in
            // Settings later has no effect on it.
            RestCl = new RestClient(cClientOptions);
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Add a cookie to the cookie container
        /// </summary>
        /// <param name="csName">Name of the cookie</param>
        /// <param name="csValue">Value of the cookie</param>
        /// <param name="cExpires">Expires of the cookie. Default expires in 1 year.</param>
        /// <returns></returns>
        public Result AddCookie(string csName, string csValue, DateTime? cExpires = null)
        {
            // Creating the container here lets cookies added before the first request reach the
            // RestSharp client, which takes the current container when it is built.
            if (Cookies == null)
                Cookies = new CookieContainer();
            if (cExpires == null)
                cExpires = DateTime.Now.AddYears(1);

            // This throws if RestUrl is null or not an absolute URI. The cookie is scoped to that
            // host with path "/".
            var cUriSite = new Uri(this.Settings.RestUrl);

            // The cast is safe here because a null expiry was replaced just above with one year
            // from now.
            var cCookie = new Cookie(csName, csValue, "/", cUriSite.Host)
                {
                    Expires = (DateTime)cExpires
                };
            Cookies.Add(cCookie);
            return new Result();
        }

        /// <summary>
        /// Clear cookies
        /// </summary>
        public void ClearCookies()
        {
            // CookieCollection returns only the cookies for the base URL, so cookies stored for
            // other hosts are not touched.
            if (Cookies == null || CookieCollection == null)
                return;
            foreach(Cookie cCookie in CookieCollection)
            {
                // Cookies named "NID" are skipped; every other matching cookie gets an expiry one
                // day in the past and is flagged as expired.
                if (cCookie.Name != "NID")
                {
                    cCookie.Expires = DateTime.Now.Subtract(TimeSpan.FromDays(1));
                    cCookie.Expired = true;
                }
            }
        }

        /// <summary>
        /// Ping the host
        /// </summary>
        /// <param name="csHost">Host to ping</param>
        /// <param name="nTimeout">Timeout in seconds</param>
        /// <returns></returns>
        public static Result Ping(string csHost, int nTimeout = -1)
        {
            try
            {
                // This is a bare client with no base URL, so csHost must be a full absolute URL.
                RestClient cRestCl = new RestClient();
                RestRequest cRequest = new RestRequest(csHost);
                // A zero or negative nTimeout, including the default -1, leaves the RestSharp
                // default timeout in place.
                if (nTimeout > 0)
                    cRequest.Timeout = TimeSpan.FromSeconds(nTimeout);
                // Blocks the calling thread until the response arrives.
                RestResponse cResponse = cRestCl.GetAsync(cRequest).Result;
                // Only 200 counts as reachable; for example, a 204 or 301 reply produces an Error
                // result with that status in the message.
                if (cResponse.StatusCode == HttpStatusCode.OK)
                    return new Result();
                return new Result(eStatus.Error, $"Ping Host {csHost} failed. Http Status {cResponse.StatusCode}");
            }
            catch (Exception ex)
            {
                return new Result(ex);
            }
        }

        /// <summary>
        /// Execute a HTTP GET request
        /// </summary>
        /// <typeparam name="T">Result type</typeparam>
        /// <param name="csRequestPath">Request path</param>
        /// <param name="eResultType">The expected result type. Default JSON.</param>
        /// <param name="nTimeout">Timeout in seconds</param>
        /// <param name="cHeaders">Additional headers</param>
        /// <returns></returns>
        public async Task<T> GetAsync<T>(string csRequestPath, ResultType eResultType, int nTimeout = -1, Dictionary<string, string> cHeaders = null) where T : RestResult, new()
        {
            // The new() constraint lets a result object exist before sending, so every path,
            // including the outer catch, can fill and return it.
            T cResult = new T();

            Stopwatch cStopWatch = null;

            try
            {
                // The stopwatch exists only in debug mode, and the timing code after the response
                // is guarded by the same flag.
                if (this.Settings.DebugMode)
                    cStopWatch = Stopwatch.StartNew();

                // The first request of any kind (GET, POST or upload) builds the shared client.
                if (RestCl == null)
                {
                    this.InitRestClient();
                }
                var cRequest = new RestRequest(csRequestPath);
                if (nTimeout > 0)
                    cRequest.Timeout = TimeSpan.FromSeconds(nTimeout);
                // Caller headers are added as given for this request only; they do not change the
                // client.
                if (cHeaders != null && cHeaders.Any())
                {
                    foreach (var cHeader in cHeaders)
                        cRequest.AddHeader(cHeader.Key, cHeader.Value);
                }
                if (this.Settings.DebugMode)
                    this.Settings.Logger?.Info($"Execute get request to {RestCl.Options?.BaseUrl} {csRequestPath}");

                // The response object holds the status code, headers, cookies and body text read
                // below.
                var cResponse = await RestCl.ExecuteAsync(cRequest);

                if (this.Settings.DebugMode)
                {
                    cStopWatch.Stop();
                    cResult.ExecutionTime = cStopWatch.ElapsedMilliseconds;
                    this.Settings.Logger?.Info($"Response: {JsonConvert.SerializeObject(cResponse)}");
                }

                // Only 200 passes; for example, a 201 or 204 reply is treated as an error. The
                // response body is put into the message so that server error text is kept.
                if (cResponse.StatusCode != HttpStatusCode.OK)
                {
                    var csError = $"Request {csRequestPath} failed. Status {cResponse.StatusCode}. {cResponse.StatusDescription}. Response: {cResponse.Content}";
                    if (this.Settings.DebugMode)
                        this.Settings.Logger?.Error(csError);
                    cResult.Status = eStatus.Error;
                    cResult.Error = new Exception(csError);
                    return cResult;
                }

                // Cookies are merged only after the status check, so a failed request adds none.
                // Nothing is merged when EnableCookies is off, even if a container exists.
                if (this.Settings.EnableCookies && cResponse.Cookies != null && cResponse.Cookies.Count > 0)//Read and add cookies
                {
                    if (Cookies == null)
                        Cookies = new CookieContainer();
                    Cookies.Add(cResponse.Cookies);
                }

                switch (eResultType)
                {
                    case ResultType.JSON:
                        try // For valid json request handle Status & Result for simplified access
                        {
                            // JObject.Parse throws for empty, non-JSON or array bodies. The inner
                            // catch turns that into Error with the raw body in the message.
                            var cResultData = JObject.Parse(cResponse.Content);
                            if (cResultData == null)
                            {
                                cResult.Error = new Exception("Rest response empty");
                                cResult.Status = eStatus.Error;
                                return cResult;
                            }
                            // A top-level Status field overrides the status the T constructor set.
                            // For example, a body with "Status" set to an error value makes the
                            // whole call report that error even though the HTTP status was 200.
                            if (cResultData["Status"] != null)
                                cResult.Status = cResultData["Status"].ToObject<eStatus>();
                            // The whole parsed object is kept so that callers can read their own
                            // nodes, such as "Chat" or "Project".
                            cResult.Result = cResultData;
                        }
                        catch (Exception ex)//no valid json request only store in Response with default Status value
                        {
                            cResult.Error = new Exception("Server reply: " + cResponse.Content, ex);
                            cResult.Status = eStatus.Error;
                        }
                        break;
                    // Text replies count as OK whatever they contain; for example, the body
                    // "hello" becomes a Result of {"Res":"hello"}.
                    case ResultType.String:// for any other request store Response in Results Response
                        cResult.Status = eStatus.OK;
                        cResult.Result = JObject.FromObject(new { Res = cResponse.Content });
                        break;
                }
            }
            catch (Exception ex)
            {
                cResult.Error = ex;
                // Exceptions in GetAsync give InternalServerError, while PostJSONAsync and
                // UploadFileAsync set Error for the same case.
                cResult.Status = eStatus.InternalServerError;
            }
            return cResult;
        }

        /// <summary>
        /// Execute a HTTP POST request
        /// </summary>
        /// <typeparam name="T">Result type</typeparam>
        /// <param name="csRequestPath">Request path</param>
        /// <param name="params">Request params</param>
        /// <param name="eResultType">The expected result type. Default JSON.</param>
        /// <param name="nTimeout">Timeout in seconds</param>
        public async Task<T> PostAsync<T>(string csRequestPath, Dictionary<string, object> @params, ResultType eResultType, int nTimeout = -1) where T : RestResult, new()
        {
            // A null dictionary posts an empty string body. Otherwise the dictionary is serialized
            // as indented JSON and handed to PostJSONAsync without headers.
            var csParams = string.Empty;
            if (@params != null)
                csParams = JsonConvert.SerializeObject(@params, Formatting.Indented);
            return await PostJSONAsync<T>(csRequestPath, csParams, eResultType, nTimeout);
        }

        /// <summary>
        /// Execute a HTTP POST request
        /// </summary>
        /// <typeparam name="T">Result type</typeparam>
        /// <param name="csRequestPath">Request path</param>
        /// <param name="csParams">Request params as JSON</param>
        /// <param name="eResultType">The expected result type. Default JSON.</param>
        /// <param name="nTimeout">Timeout in seconds</param>
        /// <param name="cHeaders">Additional headers</param>
        /// <returns></returns>
        public async Task<T> PostJSONAsync<T>(string csRequestPath, string csParams, ResultType eResultType, int nTimeout = -1, Dictionary<string, string> cHeaders = null) where T : RestResult, new()
        {
            Stopwatch cStopWatch = null;

            T cResult = new T();

            try
            {
                if (this.Settings.DebugMode)
                    cStopWatch = Stopwatch.StartNew();
                
                if (RestCl == null)
                {
                    this.InitRestClient();
                }

                if (this.Settings.DebugMode)
                    this.Settings.Logger?.Info($"Execute JSON post request {RestCl.Options?.BaseUrl} {csRequestPath}");
                var cRequest = new RestRequest(csRequestPath, Method.Post);
                if (nTimeout > 0)
                    cRequest.Timeout = TimeSpan.FromSeconds(nTimeout);

                // Tracks whether the caller supplied its own content type, compared in lower case,
                // so that the default application/json header is only added when none was given.
                bool bContentType = true;
                if (cHeaders != null && cHeaders.Any())
                {
                    foreach (var cHeader in cHeaders)
                    {
                        if (cHeader.Key.ToLower() == "content-type")
                            bContentType = false;

                        cRequest.AddHeader(cHeader.Key, cHeader.Value);
                    }
                }

                if (bContentType)
                    cRequest.AddHeader("Content-Type", "application/json");

                // The body string is sent as given, with no check that it is valid JSON.
                cRequest.AddStringBody(csParams, "application/json");

                var cResponse = await RestCl.ExecuteAsync(cRequest);

                if (this.Settings.DebugMode)
                {
                    cStopWatch.Stop();
                    cResult.ExecutionTime = cStopWatch.ElapsedMilliseconds;
                    // In debug mode the serialized request is logged as well as the response, so
                    // logs include the posted body.
                    this.Settings.Logger?.Info($"Request: {JsonConvert.SerializeObject(cRequest)}");
                    this.Settings.Logger?.Info($"Response: {JsonConvert.SerializeObject(cResponse)}");
                }

                // Unlike GetAsync, the error message here leaves out the response body and is not
                // logged.
                if (cResponse.StatusCode != HttpStatusCode.OK)
                {
                    cResult.Status = eStatus.Error;
                    cResult.Error = new Exception($"Request {csRequestPath} failed. Status {cResponse.StatusCode}. {cResponse.StatusDescription}");
                    return cResult;
                }

                if (this.Settings.EnableCookies && cResponse.Cookies != null && cResponse.Cookies.Count > 0)//Read and add cookies
                {
                    if (Cookies == null)
                        Cookies = new CookieContainer();
                    Cookies.Add(cResponse.Cookies);
                }

                switch (eResultType)
                {
                    case ResultType.JSON:
                        try // For valid json request handle Status & Result for simplified access
                        {
                            var cResultData = JObject.Parse(cResponse.Content);
                            if (cResultData == null)
                            {
                                cResult.Error = new Exception("Rest response empty");
                                cResult.Status = eStatus.Error;
                                return cResult;
                            }
                            if (cResultData["Status"] != null)
                                cResult.Status = cResultData["Status"].ToObject<eStatus>();
                            cResult.Result = cResultData;
                        }
                        catch (Exception ex)//no valid json request only store in Response with default Status value
                        {
                            cResult.Error = new Exception("Server reply: " + cResponse.Content, ex);
                            cResult.Status = eStatus.Error;
                        }
                        break;
                    case ResultType.String:// for any other request store Response in Results Response
                        cResult.Status = eStatus.OK;
                        cResult.Result = JObject.FromObject(new { Res = cResponse.Content });
                        break;
                }
            }
            catch (Exception ex)
            {
                cResult.Error = ex;
                cResult.Status = eStatus.Error;
            }
            return cResult;  
        }

        /// <summary>
        /// Upload File to server as html "multipart/form-data"
        /// </summary>
        /// <param name="csRequestPath"></param>
        /// <param name="fileData"></param>
        /// <param name="fileName"></param>
        /// <param name="paramName"></param>
        /// <param name="cParams"></param>
        /// <param name="eResultType"></param>
        /// <param name="nTimeout"></param>
        /// <returns></returns>
        public async Task<T> UploadFileAsync<T>(string csRequestPath, byte[] fileData, string fileName, string paramName, Dictionary<string,string> cParams = null, ResultType eResultType = ResultType.JSON, int nTimeout = -1) where T : RestResult, new()
        {
            Stopwatch cStopWatch = null;

            T cResult = new T();
            try
            {
                if (this.Settings.DebugMode)
                    cStopWatch = Stopwatch.StartNew();

                if (RestCl == null)
                {
                    this.InitRestClient();
                }

                if (this.Settings.DebugMode)
                    this.Settings.Logger?.Info($"Execute Upload file request {RestCl.Options?.BaseUrl} {csRequestPath}");
                var cRequest = new RestRequest(csRequestPath, Method.Post);
                // The file bytes are attached under paramName with fileName as the part's file
                // name.
                cRequest.AddHeader("Content-Type", "multipart/form-data");
                cRequest.AddFile(paramName, fileData, fileName);
                if (cParams != null)
                {
                    foreach (var para in cParams)
                    {
                        // Entries with null values are skipped, and the rest are sent as encoded
                        // form parameters alongside the file.
                        if (para.Value != null)
                            cRequest.AddParameter(para.Key, para.Value, encode:true);
                    }
                }
                if (nTimeout > 0)
                    cRequest.Timeout = TimeSpan.FromSeconds(nTimeout);
                // After this call the status check, cookie merge and result parsing follow the
                // same rules as PostJSONAsync.
                var cResponse = await RestCl.ExecuteAsync(cRequest);


                if (this.Settings.DebugMode)
                {
                    cStopWatch.Stop();
                    cResult.ExecutionTime = cStopWatch.ElapsedMilliseconds;
                    this.Settings.Logger?.Info($"Response: {JsonConvert.SerializeObject(cResponse)}");
                }

                if (cResponse.StatusCode != HttpStatusCode.OK)
                {
                    cResult.Status = eStatus.Error;
                    cResult.Error = new Exception($"Request {csRequestPath} failed. Status {cResponse.StatusCode}. {cResponse.StatusDescription}");
                    return cResult;
                }

                if (this.Settings.EnableCookies && cResponse.Cookies != null && cResponse.Cookies.Count > 0)//Read and add cookies
                {
                    if (Cookies == null)
                        Cookies = new CookieContainer();
                    Cookies.Add(cResponse.Cookies);
                }

                switch (eResultType)
                {
                    case ResultType.JSON:
                        try // For valid json request handle Status & Result for simplified access
                        {
                            var cResultData = JObject.Parse(cResponse.Content);
                            if (cResultData == null)
                            {
                                cResult.Error = new Exception("Rest response empty");
                                cResult.Status = eStatus.Error;
                                return cResult;
                            }
                            if (cResultData["Status"] != null)
                                cResult.Status = cResultData["Status"].ToObject<eStatus>();
                            cResult.Result = cResultData;
                        }
                        catch (Exception ex)//no valid json request only store in Response with default Status value
                        {
                            cResult.Error = new Exception("Server reply: " + cResponse.Content, ex);
                            cResult.Status = eStatus.Error;
                        }
                        break;
                    case ResultType.String:// for any other request store Response in Results Response
                        cResult.Status = eStatus.OK;
                        cResult.Result = JObject.FromObject(new { Res = cResponse.Content });
                        break;
                }
            }
            catch (Exception ex)
            {
                cResult.Error = ex;
                cResult.Status = eStatus.Error;
            }
            return cResult;
        }

        /// <summary>
        /// Download file
        /// </summary>
        /// <param name="csRemoteFilePath">Remote file</param>
        /// <param name="csLocalFilePath">Local file</param>
        /// <returns>Result</returns>
        public static async Task<Result> DownloadFileAsync(string csRemoteFilePath, string csLocalFilePath)
        {
            try
            {
                // A separate HttpClient is used, not the configured RestSharp client, so no base
                // URL, cookies or token are applied. csRemoteFilePath must therefore be absolute.
                var cUri = new Uri(csRemoteFilePath);

                using (HttpClient client = new HttpClient())
                {
                    var GetCall = await client.GetAsync(cUri);
                    // Throws for non-success status codes before the local file is opened, so a
                    // failed download leaves no new or overwritten file.
                    GetCall.EnsureSuccessStatusCode();
                    // FileMode.Create replaces any existing file at csLocalFilePath.
                    using (Stream fileToWriteTo = new FileStream(csLocalFilePath, FileMode.Create))
                    {
                        await GetCall.Content.CopyToAsync(fileToWriteTo);
                    }
                }

                return new Result();
            }
            catch (Exception ex)
            {
                return new Result(eStatus.Error, ex);
            }
        }

        /// <summary>
        /// Get Binary of a Url.
        /// </summary>
        /// <param name="csUrl"></param>
        /// <returns>Base64 result with the data of the url</returns>
        public static async Task<Base64Result> GetBase64FromUrlAsync(string csUrl)
        {
            StringBuilder cBase64Data = new StringBuilder();
            try
            {
                var cUri = new Uri(csUrl);
                using (HttpClient client = new HttpClient())
                {
                    // The whole response is read into memory before encoding; for example, the
                    // bytes 0x4D 0x61 0x6E encode to "TWFu".
                    var cData = await client.GetByteArrayAsync(cUri);
                    cBase64Data.Append(System.Convert.ToBase64String(cData));
                }
                return new Base64Result(eStatus.OK, cBase64Data);
            }
            catch (Exception ex)
            {
                // On failure, such as an invalid URL or a non-success status, the result carries
                // the exception instead of data.
                return new Base64Result(eStatus.Error, ex);
            }
        }

        #endregion Methods
    }
}
