using RentaRo.Api;

namespace RentaRo.Api
{
	/// <summary>
	/// Connection options shared by ApiClient and RESTManager.
	/// </summary>
	public class ApiClientSettings : WelraTor.Api.ApiClientSettings
	{
		#region CONST

		public const string COOKIE_NID = "NID";

		public const string DEFAULT_REST_URL = "https://cloud.mapservice.example/";
		public const string DEFAULT_USER_AGENT = "RentaRoApi";

		#endregion



		#region PROPERTIES

		public override string JwtToken { get; set; }


		/// <summary>
		/// Debug mode
		/// </summary>
		public override bool DebugMode { get; set; }

		/// <summary>
		/// Logger per debug
		/// </summary>
		public override log4net.ILog Logger { get; set; }

		/// <summary>
		/// Url REST
		/// </summary>
		public override string RestUrl { get; set; } = DEFAULT_REST_URL;

		/// <summary>
		/// User Agent
		/// </summary>
		public override string UserAgent { get; set; } = DEFAULT_USER_AGENT;

		/// <summary>
		/// On by default. The constant above names the cookie called NID.
		/// </summary>
		public override bool EnableCookies { get; set; } = true;

		#endregion
	}
}
