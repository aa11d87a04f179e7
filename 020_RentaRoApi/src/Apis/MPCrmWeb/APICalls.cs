namespace RentaRo.Api.Apis.MPCrmWeb
{
	/// <summary>
	/// Calls to middleware's controllers.
	/// </summary>
	public class APICalls
	{
		#region Activities

		/// <summary>
		/// Get the list of activities.
		/// </summary>
		public const string ACTIVITIES_GET = "admin/MPCrmWeb/Activity/GetActivities";

		/// <summary>
		/// Save an activity.
		/// </summary>
		public const string ACTIVITY_SAVE = "admin/MPCrmWeb/Activity/SaveActivity";

		/// <summary>
		/// Delete an activity.
		/// </summary>
		public const string ACTIVITY_DELETE = "admin/MPCrmWeb/Activity/Delete";

		#endregion Activities
	}
}
