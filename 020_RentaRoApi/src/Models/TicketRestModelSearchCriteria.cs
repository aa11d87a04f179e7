/*
 * Activity search criteria extended with project and optional company Oid filters.
 */
namespace RentaRo.Api.Models
{
	public class TicketRestModelSearchCriteria : ActivityRestModelSearchCriteria
	{
		public int ProjectOid { get; set; }

		public int? CompanyOid { get; set; }
	}
}
