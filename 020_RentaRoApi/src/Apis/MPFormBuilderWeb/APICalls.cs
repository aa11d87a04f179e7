namespace RentaRo.Api.Apis.MPFormBuilderWeb
{
	/// <summary>
	/// Calls to middleware's controllers.
	/// </summary>
	public class APICalls
	{
		#region Form

		/// <summary>
		/// Show the form.
		/// </summary>
		public const string SHOW = "admin/MPFormBuilderWeb/Form/Show";

		/// <summary>
		/// Edit a form.
		/// </summary>
		public const string EDIT = "admin/MPFormBuilderWeb/Form/Edit";

		#endregion Form
	}
}
