namespace RentaRo.Api.Models
{
    public class ProductDownloadLinkRestModelSearchCriteria : BaseSearchCriteriaRestModel
    {
        public int? ProductOid { get; set; }
    }
}
