/*
 * Links an activity, a category and a person, each null by default, with a plugin type that
 * defaults to zero.
 */
using WelraTor.Api.Models;
namespace RentaRo.Api.Models
{
	public class ActivityCategoryRestModel
	{
		public int Oid { get; set; }
		public ActivityRestModel Activity { get; set; } = null;
		public CategoryRestModel Category { get; set; } = null;
		public PersonRestModel Person { get; set; } = null;

		public int PluginType { get; set; } = 0;
	}
}
