using RentaRo.Api;

namespace RentaRo.Api
{
	/// <summary>
	/// Connection options shared by ApiClient and RESTManager.
	/// </summary>
	public class ApiClientSettings
	{
		#region CONST

		public const string COOKIE_NID = "NID";

		public const string DEFAULT_REST_URL = "https://cloud.mapservice.example/";
		public const string DEFAULT_USER_AGENT = "RentaRoApi";

		#endregion



		#region PROPERTIES

		public string JwtToken { get; set; }


		/// <summary>
		/// Debug mode
		/// </summary>
		public bool DebugMode { get; set; }

		/// <summary>
		/// Logger per debug
		/// </summary>
		public log4net.ILog Logger { get; set; }

		/// <summary>
		/// Url REST
		/// </summary>
		public string RestUrl { get; set; } = DEFAULT_REST_URL;

		/// <summary>
		/// User Agent
		/// </summary>
		public string UserAgent { get; set; } = DEFAULT_USER_AGENT;

		/// <summary>
		/// On by default. The constant above names the cookie called NID.
		/// </summary>
		public bool EnableCookies { get; set; } = true;

		#endregion
	}
}
