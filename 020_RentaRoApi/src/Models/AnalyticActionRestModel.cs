/*
 * Analytic action with image, title, description and action URL, each null by default.
 */
namespace RentaRo.Api.Models
{
	public class AnalyticActionRestModel
	{
		public const string GLOBAL_ACTION = "GA_GetAnalyticActions";

		public string ImageUrl { get; set; } = null;
		public string Title { get; set; } = null;
		public string Description { get; set; } = null;
		public string ActionUrl { get; set; } = null;

	}
}
