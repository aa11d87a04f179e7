/*
 * Combines activity and category criteria under one Oid, with Take and From paging values that
 * default to zero.
 */
using RentaRo.Api.Support;

namespace RentaRo.Api.Models
{
	public class ActivityCategoryRestModelSearchCriteria
	{
		public int Oid { get; set; }
		public ActivityRestModelSearchCriteria ActivityCriteria { get; set; }
		public CategoryRestModelSearchCriteria CategoryCriteria { get; set; }
		public int Take { get; set; } = 0;
		public int From { get; set; } = 0;
	}
}
