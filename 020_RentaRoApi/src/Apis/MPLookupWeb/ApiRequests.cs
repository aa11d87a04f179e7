namespace RentaRo.Api.Apis.MPLookupWeb
{
	/// <summary>
	/// Request group that ApiClient exposes as MPLookupWeb. No call of this group is made by the
	/// program, so it holds only the client it belongs to.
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
	}
}
