namespace RentaRo.Api.Apis.MPCloudWeb
{
	/// <summary>
	/// Calls to middleware's controllers.
	/// </summary>
	public class APICalls
	{
		#region Cloud

		/// <summary>
		/// Get the remote access for a certain cloud.
		/// </summary>
		public const string CLOUD_REMOTE_ACCESS = "admin/MPCloudWeb/Cloud/RemoteAccess";

		/// <summary>
		/// Get the list of clouds.
		/// </summary>
		public const string CLOUDS_GET = "admin/MPCloudWeb/Cloud/Index";

		#endregion Cloud

		#region Deployment

		/// <summary>
		/// Get the url of a deployment.
		/// </summary>
		public const string DEPLOYMENTS_GET = "admin/MPCloudWeb/Deployment/Index";

		/// <summary>
		/// Get the url of a deployment by license's oid
		/// </summary>
		public const string DEPLOYMENT_GET_URL_BY_LICENSE_OID = "admin/MPCloudWeb/Deployment/GetUrl";

		#endregion Deployment
	}
}
