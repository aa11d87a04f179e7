namespace RentaRo.Api.Models
{
    public class PricingBaseRestModelSearchCriteria : BaseSearchCriteriaRestModel
    {
        public int? Oid { get; set; }
    }
}
