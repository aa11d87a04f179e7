/*
 * Search criteria for ACL entries, where each nullable filter stays unset unless assigned.
 */
using RentaRo.Api.Support;


namespace RentaRo.Api.Models
{
	public class AclRestModelSearchCriteria: BaseSearchCriteriaRestModel
	{

		public AclRestModelSearchCriteria(): base()
		{
		}

		public int? Oid { get; set; }

		public bool? CanExecute { get; set; }

		public string PluginName { get; set; }

	}
}
