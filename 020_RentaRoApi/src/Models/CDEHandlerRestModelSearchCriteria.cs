/*
 * Handler search filters by Name and by ItemOid, which is non-nullable and starts at 0.
 */
namespace RentaRo.Api.Models
{
    public class CDEHandlerRestModelSearchCriteria : BaseSearchCriteriaRestModel
    {
        public string Name { get; set; }

        public int ItemOid { get; set; }
    }
}
