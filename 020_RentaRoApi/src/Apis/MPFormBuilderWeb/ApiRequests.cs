using Utility;

namespace RentaRo.Api.Apis.MPFormBuilderWeb
{
	/// <summary>
	/// Api call to middleware's controllers and the results.
	/// </summary>
	public class ApiRequests
	{
		#region Properties

		ApiClient m_cApiClient;

		#endregion Properties

		#region Constructors

		public ApiRequests( ApiClient cApiClient )
		{
			m_cApiClient = cApiClient;
		}

		#endregion Constructors

		#region Methods

		#region Form

		/// <summary>
		/// Generates the ShowWeb URL.
		/// </summary>
		/// <param name="nOid">The form's unique key.</param>
		/// <param name="nDataOid">The form data's unique key.</param>
		/// <param name="bEmbedded">TRUE to hide the Form Builder controls.</param>
		/// <returns>the URL.</returns>
		public static string GenerateShowUrl( int nOid, int nDataOid, bool bEmbedded )
		{
			// bool.ToString() gives "True" or "False" with a capital letter. The values are plain
			// integers, so no URL escaping is needed. Example: nOid 5, nDataOid 0, bEmbedded true
			// gives "admin/MPFormBuilderWeb/Form/Show?nOid=5&nDataOid=0&embedded=True".
			string csResult = APICalls.SHOW + "?nOid=" + nOid
										+ "&nDataOid=" + nDataOid
										+ "&embedded=" + bEmbedded.ToString();
			return csResult;
		}

		/// <summary>
		/// Generates the Edit URL.
		/// </summary>
		/// <param name="nOid">The form's unique key.</param>
		/// <param name="bEmbedded">TRUE to hide the Form Builder controls.</param>
		/// <returns>the URL.</returns>
		public static string GenerateEditUrl( int nOid, bool bEmbedded )
		{
			// The path is relative, with no host, so the caller must join it to the middleware's
			// base address.
			string csResult = APICalls.EDIT + "?nOid=" + nOid
										+ "&embedded=" + bEmbedded.ToString();
			return csResult;
		}

		#endregion Form

		#endregion Methods
	}
}
