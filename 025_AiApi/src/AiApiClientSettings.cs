/*
 * Settings shared by the client and its REST manager. A Timeout of zero or less sets no explicit
 * request timeout, and an empty SourceUrl is never stamped on results.
 */
using log4net;

namespace AiApi
{
    public class AiApiClientSettings
    {
        public const string COOKIE_NID = "NID";
        public const string DEFAULT_REST_URL = "https://ai.beltelin.example/";

        public bool DebugMode { get; set; }
        public ILog Logger { get; set; }
        public string UserAgent { get; set; }
        public string JwtToken { get; set; }

        public string RestUrl { get; set; } = DEFAULT_REST_URL;
        public string SourceUrl { get; set; } = string.Empty;
        public bool EnableCookies { get; set; } = true;
        public int Timeout { get; set; } = -1;
    }
}
