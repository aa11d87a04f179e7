namespace RentaRo.Api.Models
{
    public class ProductRestModelSearchCriteria : BaseSearchCriteriaRestModel
    {
        public int? Oid { get; set; }

        public string Code { get; set; }

        public Support.Support.eState? State { get; set; } = null;
    }
}
