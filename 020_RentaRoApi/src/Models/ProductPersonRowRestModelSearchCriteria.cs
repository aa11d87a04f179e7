namespace RentaRo.Api.Models
{
    public class ProductPersonRowRestModelSearchCriteria : BaseSearchCriteriaRestModel
    {
        public int? ProductOid { get; set; }

        public int? PersonOid { get; set; }
    }
}
