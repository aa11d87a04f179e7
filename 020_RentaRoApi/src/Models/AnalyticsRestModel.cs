/*
 * Holds a script name constant and a static script string shared process-wide.
 */
using RentaRo.Api.Support;

namespace RentaRo.Api.Models
{
	public class AnalyticsRestModel
	{
		public const string ANALYTIC_WEB_SCRIPT = "AnalyticsWebScript";
	
		
		public static string CloudAnalyticsScript
		{
			get;
			set;
		}
	}
}
