/*
 * Project search filter whose nullable members, including every flag and the state, stay unset
 * unless assigned; Token is a single string here, unlike the token list on the project model.
 */
using RentaRo.Api.Support;
using static RentaRo.Api.Support.Support;
using RentaRo.Api.Models;

namespace RentaRo.Api.Net.Models
{
	public class CDEProjectRestModelSearchCriteria: BaseSearchCriteriaRestModel
	{
		public string Name { get; set; }
		public string Description { get; set; }
		public bool? IsTemplate { get; set; }
		public bool? IsArchive { get; set; }
		public Support.Support.eState? State { get; set; }
		public string Token { get; set; }

		public bool? IsPublished { get; set; }

		public bool? IsLight { get; set; }

		public bool? LoadRelationship { get; set; }

		public bool? IsPublic { get; set; }

		public int? OwnerOid { get; set; }

	}
}
