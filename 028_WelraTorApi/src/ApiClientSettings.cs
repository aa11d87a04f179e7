/*
 * Settings passed to RESTManager: token, base URL, user agent, debug flag, logger and cookie
 * switch. Every property is virtual, and cookies stay on unless turned off.
 */
namespace WelraTor.Api
{
    public class ApiClientSettings
    {
        public const string COOKIE_NID = "NID";
        public const string DEFAULT_REST_URL = "";
        public const string DEFAULT_USER_AGENT = "WelraTorApi";
        public virtual string JwtToken { get; set; }
        public virtual string RestUrl { get; set; } = DEFAULT_REST_URL;
        public virtual string UserAgent { get; set; } = DEFAULT_USER_AGENT;
        public virtual bool DebugMode { get; set; }
        public virtual log4net.ILog Logger { get; set; }
        public virtual bool EnableCookies { get; set; } = true;
    }
}
