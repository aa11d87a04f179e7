namespace WelraTor.Api
{
    /// <summary>
    /// Connection options read by RESTManager when the client is constructed.
    /// </summary>
    public class ApiClientSettings
    {
        public const string COOKIE_NID = "NID";
        /// <summary>
        /// An empty default means RestUrl has to be set by the caller before any request can reach
        /// a server.
        /// </summary>
        public const string DEFAULT_REST_URL = "";
        public const string DEFAULT_USER_AGENT = "WelraTorApi";
        public string JwtToken { get; set; }
        public string RestUrl { get; set; } = DEFAULT_REST_URL;
        public string UserAgent { get; set; } = DEFAULT_USER_AGENT;
        public bool DebugMode { get; set; }
        public log4net.ILog Logger { get; set; }
        public bool EnableCookies { get; set; } = true;
    }
}
