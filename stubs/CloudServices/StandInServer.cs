// Stand-in for the cloud services behind 020_RentaRoApi (RentaRo.Api), 028_WelraTorApi (WelraTor.Api)
// and 025_AiApi (AiApi), which cannot be had here. One small HTTP server on 127.0.0.1 answers the paths
// those clients call with JSON computed from what they send ({"Status": <eStatus name>, ...payload}).
// Sign-in is a plain user list; licence and billing calls always refuse (unpaid, no licence).
// This file: the listener, the request pipeline, sessions and tokens.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CloudServices
{
    /// <summary>One HTTP call as the handlers see it.</summary>
    public sealed class Call
    {
        public string Method;
        public string Path;
        public JObject Body = new JObject();
        public NameValueCollection Query = new NameValueCollection();
        public NameValueCollection Form = new NameValueCollection();
        public byte[] FileData;
        public string FileName;
        public JObject Visitor;
        public string SessionId;
        public string Bearer;
        public HttpListenerResponse Response;

        /// <summary>
        /// The first value named like one of <paramref name="names"/> (case-insensitive), looked up in the
        /// query, the form and the JSON body (top level first, then nested objects).
        /// </summary>
        public JToken Arg(params string[] names)
        {
            foreach (string csName in names)
            {
                string csQuery = Query[csName] ?? Form[csName];
                if (csQuery != null) return new JValue(csQuery);
            }
            var cQueue = new Queue<JObject>();
            cQueue.Enqueue(Body);
            while (cQueue.Count > 0)
            {
                JObject cObj = cQueue.Dequeue();
                foreach (string csName in names)
                {
                    JProperty cProp = cObj.Properties().FirstOrDefault(p => string.Equals(p.Name, csName, StringComparison.OrdinalIgnoreCase));
                    if (cProp != null && cProp.Value.Type != JTokenType.Null) return cProp.Value;
                }
                foreach (JProperty cProp in cObj.Properties())
                    if (cProp.Value is JObject cChild) cQueue.Enqueue(cChild);
            }
            return null;
        }

        public string Str(params string[] names) => Arg(names)?.ToString();

        public int Int(params string[] names)
        {
            JToken cTok = Arg(names);
            return cTok != null && int.TryParse(cTok.ToString(), out int n) ? n : 0;
        }

        public bool Bool(params string[] names)
        {
            JToken cTok = Arg(names);
            return cTok != null && bool.TryParse(cTok.ToString(), out bool b) && b;
        }

        /// <summary>The first object-valued member of the body (the posted model), or the body itself.</summary>
        public JObject Model(params string[] names)
        {
            if (names.Length > 0 && Arg(names) is JObject cNamed) return cNamed;
            return Body.Properties().Select(p => p.Value).OfType<JObject>().FirstOrDefault() ?? Body;
        }

        /// <summary>The first list of numbers in the body, or a single number, as oids.</summary>
        public List<int> Oids(params string[] names)
        {
            JToken cTok = names.Length > 0 ? Arg(names) : null;
            if (cTok == null) cTok = Body.Properties().Select(p => p.Value).FirstOrDefault(v => v.Type == JTokenType.Array || v.Type == JTokenType.Integer);
            if (cTok is JArray cArr) return cArr.Select(t => t.Value<int>()).ToList();
            return cTok != null ? new List<int> { cTok.Value<int>() } : new List<int>();
        }
    }

    public sealed partial class StandInServer : IDisposable
    {
        const string SESSION_COOKIE = "SID";

        readonly HttpListener m_cListener = new HttpListener();
        readonly Dictionary<string, Func<Call, JObject>> m_cRoutes = new Dictionary<string, Func<Call, JObject>>(StringComparer.OrdinalIgnoreCase);
        readonly ConcurrentDictionary<string, string> m_cUsers = new ConcurrentDictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        readonly ConcurrentDictionary<string, JObject> m_cSessions = new ConcurrentDictionary<string, JObject>();
        readonly ConcurrentDictionary<string, JObject> m_cAccessTokens = new ConcurrentDictionary<string, JObject>();
        readonly ConcurrentDictionary<string, byte[]> m_cFiles = new ConcurrentDictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        readonly byte[] m_cJwtSecret = Guid.NewGuid().ToByteArray();
        Task m_cLoop;

        /// <summary>Records kept in memory, by kind.</summary>
        public Store Store { get; } = new Store();

        /// <summary>Base address, e.g. http://127.0.0.1:50123/ (set the clients' RestUrl to it).</summary>
        public string BaseUrl { get; }

        /// <summary>Key the CDE micro-service calls must carry.</summary>
        public string ServiceKey { get; set; } = "cde-service-key";

        /// <summary>Every call answered, as "METHOD path", for the console.</summary>
        public event Action<string> Answered;

        public StandInServer(int nPort = 0)
        {
            if (nPort <= 0) nPort = FreePort();
            BaseUrl = $"http://127.0.0.1:{nPort}/";
            m_cListener.Prefixes.Add(BaseUrl);
            RegisterAccountRoutes();
            RegisterRecordRoutes();
            RegisterAiRoutes();
        }

        static int FreePort()
        {
            var cProbe = new TcpListener(IPAddress.Loopback, 0);
            cProbe.Start();
            int nPort = ((IPEndPoint)cProbe.LocalEndpoint).Port;
            cProbe.Stop();
            return nPort;
        }

        public void AddUser(string csUsername, string csPassword)
        {
            m_cUsers[csUsername] = csPassword;
        }

        public StandInServer Start()
        {
            m_cListener.Start();
            m_cLoop = Task.Run(Loop);
            return this;
        }

        public void Dispose()
        {
            try { m_cListener.Stop(); m_cListener.Close(); } catch (ObjectDisposedException) { }
        }

        void Route(string csPath, Func<Call, JObject> cHandler) => m_cRoutes[csPath] = cHandler;

        async Task Loop()
        {
            while (m_cListener.IsListening)
            {
                HttpListenerContext cContext;
                try { cContext = await m_cListener.GetContextAsync().ConfigureAwait(false); }
                catch (Exception) { return; }
                _ = Task.Run(() => Serve(cContext));
            }
        }

        void Serve(HttpListenerContext cContext)
        {
            HttpListenerRequest cReq = cContext.Request;
            HttpListenerResponse cResp = cContext.Response;
            try
            {
                string csPath = cReq.Url.AbsolutePath.Trim('/');
                Answered?.Invoke($"{cReq.HttpMethod} {csPath}");
                byte[] cRaw;
                using (var cMem = new MemoryStream()) { cReq.InputStream.CopyTo(cMem); cRaw = cMem.ToArray(); }

                if (csPath.StartsWith("files/", StringComparison.OrdinalIgnoreCase))
                {
                    ServeFile(cReq.HttpMethod, csPath.Substring(6), cRaw, cResp);
                    return;
                }

                // The same services are reached with and without the "admin/" and "Site/" areas.
                string csKey = csPath;
                foreach (string csArea in new[] { "admin/", "Site/" })
                    if (csKey.StartsWith(csArea, StringComparison.OrdinalIgnoreCase)) csKey = csKey.Substring(csArea.Length);
                if (!m_cRoutes.TryGetValue(csKey, out var cHandler))
                {
                    Write(cResp, 404, "text/plain", Encoding.UTF8.GetBytes("No such service: " + csPath));
                    return;
                }

                var cCall = new Call { Method = cReq.HttpMethod, Path = csKey, Query = HttpUtility.ParseQueryString(cReq.Url.Query), Response = cResp };
                string csType = cReq.ContentType ?? string.Empty;
                if (csType.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase))
                    ReadMultipart(cRaw, csType, cCall);
                else if (cRaw.Length > 0)
                {
                    JToken cTok = JToken.Parse(Encoding.UTF8.GetString(cRaw));
                    if (cTok is JObject cObj) cCall.Body = cObj;
                }
                Authenticate(cReq, cCall);
                JObject cAnswer = cHandler(cCall);
                if (cAnswer["Status"] == null) cAnswer.AddFirst(new JProperty("Status", "SUCCESS"));
                Write(cResp, 200, "application/json", Encoding.UTF8.GetBytes(cAnswer.ToString(Formatting.None)));
            }
            catch (Exception cEx)
            {
                try { Write(cResp, 500, "text/plain", Encoding.UTF8.GetBytes(cEx.Message)); } catch (Exception) { }
            }
        }

        static void Write(HttpListenerResponse cResp, int nCode, string csType, byte[] cData)
        {
            cResp.StatusCode = nCode;
            cResp.ContentType = csType;
            cResp.ContentLength64 = cData.Length;
            cResp.OutputStream.Write(cData, 0, cData.Length);
            cResp.OutputStream.Close();
        }

        /// <summary>Plain file store standing in for the storage behind presigned URLs and generated documents.</summary>
        void ServeFile(string csMethod, string csName, byte[] cRaw, HttpListenerResponse cResp)
        {
            if (csMethod == "PUT" || csMethod == "POST")
            {
                m_cFiles[csName] = cRaw;
                Write(cResp, 200, "text/plain", new byte[0]);
            }
            else if (m_cFiles.TryGetValue(csName, out byte[] cData))
                Write(cResp, 200, csName.EndsWith(".html") ? "text/html" : "application/octet-stream", cData);
            else
                Write(cResp, 404, "text/plain", Encoding.UTF8.GetBytes("No such file: " + csName));
        }

        public byte[] GetFile(string csName) => m_cFiles.TryGetValue(csName, out byte[] cData) ? cData : null;

        string PutFile(string csName, byte[] cData)
        {
            m_cFiles[csName] = cData;
            return BaseUrl + "files/" + csName;
        }

        static void ReadMultipart(byte[] cRaw, string csType, Call cCall)
        {
            string csBoundary = "--" + csType.Split(';').Select(s => s.Trim()).First(s => s.StartsWith("boundary=")).Substring(9).Trim('"');
            Encoding cLatin = Encoding.GetEncoding("ISO-8859-1");
            string csAll = cLatin.GetString(cRaw);
            foreach (string csPart in csAll.Split(new[] { csBoundary }, StringSplitOptions.None))
            {
                int nSplit = csPart.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                if (nSplit < 0) continue;
                string csHead = csPart.Substring(0, nSplit);
                string csBody = csPart.Substring(nSplit + 4);
                if (csBody.EndsWith("\r\n")) csBody = csBody.Substring(0, csBody.Length - 2);
                string csName = HeaderParam(csHead, "name");
                string csFile = HeaderParam(csHead, "filename");
                if (csFile != null) { cCall.FileName = csFile; cCall.FileData = cLatin.GetBytes(csBody); }
                else if (csName != null) cCall.Form[csName] = Encoding.UTF8.GetString(cLatin.GetBytes(csBody));
            }
        }

        static string HeaderParam(string csHead, string csParam)
        {
            int nAt = csHead.IndexOf("; " + csParam + "=", StringComparison.OrdinalIgnoreCase);
            if (nAt < 0) return null;
            string csRest = csHead.Substring(nAt + csParam.Length + 3);
            if (csRest.StartsWith("\"")) return csRest.Substring(1, csRest.IndexOf('"', 1) - 1);
            int nEnd = csRest.IndexOfAny(new[] { ';', '\r' });
            return nEnd < 0 ? csRest : csRest.Substring(0, nEnd);
        }

        #region Sessions and tokens

        void Authenticate(HttpListenerRequest cReq, Call cCall)
        {
            Cookie cSid = cReq.Cookies[SESSION_COOKIE];
            if (cSid != null && m_cSessions.TryGetValue(cSid.Value, out JObject cVisitor))
            {
                cCall.SessionId = cSid.Value;
                cCall.Visitor = cVisitor;
            }
            string csAuth = cReq.Headers["Authorization"];
            if (csAuth != null && csAuth.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
            {
                cCall.Bearer = csAuth.Substring(7).Trim();
                JObject cClaims = ReadJwt(cCall.Bearer);
                if (cClaims != null && cCall.Visitor == null)
                    cCall.Visitor = Store.Get("Visitor", cClaims.Value<int>("sub"));
            }
        }

        /// <summary>Opens a session for the visitor and sends its cookie.</summary>
        void OpenSession(Call cCall, JObject cVisitor)
        {
            string csSid = Guid.NewGuid().ToString("N");
            cVisitor["SessionId"] = csSid;
            m_cSessions[csSid] = cVisitor;
            cCall.Response.AppendCookie(new Cookie(SESSION_COOKIE, csSid, "/"));
            cCall.Visitor = cVisitor;
            cCall.SessionId = csSid;
        }

        void CloseSession(Call cCall)
        {
            if (cCall.SessionId != null) m_cSessions.TryRemove(cCall.SessionId, out _);
            cCall.Response.AppendCookie(new Cookie(SESSION_COOKIE, string.Empty, "/") { Expires = DateTime.Now.AddDays(-1) });
        }

        static string B64Url(byte[] cData) => Convert.ToBase64String(cData).TrimEnd('=').Replace('+', '-').Replace('/', '_');

        static byte[] FromB64Url(string cs)
        {
            cs = cs.Replace('-', '+').Replace('_', '/');
            return Convert.FromBase64String(cs.PadRight(cs.Length + (4 - cs.Length % 4) % 4, '='));
        }

        /// <summary>Signed HS256 token carrying the claims.</summary>
        string MakeJwt(JObject cClaims)
        {
            string csHead = B64Url(Encoding.UTF8.GetBytes("{\"alg\":\"HS256\",\"typ\":\"JWT\"}"));
            string csBody = B64Url(Encoding.UTF8.GetBytes(cClaims.ToString(Formatting.None)));
            using (var cHmac = new HMACSHA256(m_cJwtSecret))
                return csHead + "." + csBody + "." + B64Url(cHmac.ComputeHash(Encoding.ASCII.GetBytes(csHead + "." + csBody)));
        }

        /// <summary>The claims of a token this server signed and that has not expired, else null.</summary>
        JObject ReadJwt(string csToken)
        {
            string[] cParts = csToken.Split('.');
            if (cParts.Length != 3) return null;
            try
            {
                using (var cHmac = new HMACSHA256(m_cJwtSecret))
                    if (B64Url(cHmac.ComputeHash(Encoding.ASCII.GetBytes(cParts[0] + "." + cParts[1]))) != cParts[2]) return null;
                JObject cClaims = JObject.Parse(Encoding.UTF8.GetString(FromB64Url(cParts[1])));
                return DateTimeOffset.UtcNow.ToUnixTimeSeconds() < cClaims.Value<long>("exp") ? cClaims : null;
            }
            catch (Exception) { return null; }
        }

        #endregion

        #region Answers

        static JObject Ok(params object[] cPairs)
        {
            var cObj = new JObject(new JProperty("Status", "SUCCESS"));
            for (int i = 0; i + 1 < cPairs.Length; i += 2)
                cObj[(string)cPairs[i]] = cPairs[i + 1] == null ? JValue.CreateNull() : JToken.FromObject(cPairs[i + 1]);
            return cObj;
        }

        static JObject Fail(string csStatus, string csMessage) =>
            new JObject(new JProperty("Status", csStatus), new JProperty("Error", csMessage));

        /// <summary>Licence and billing: the stand-in has no licence to give and always refuses.</summary>
        static JObject Refuse(Call cCall) => Fail("ACCESS_DENIED", "Licence service stand-in: no licence is issued here.");

        static JObject NotLogged() => Fail("ACCESS_DENIED", "Not signed in.");

        #endregion
    }
}
