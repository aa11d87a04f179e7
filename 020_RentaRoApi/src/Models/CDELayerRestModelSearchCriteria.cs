/*
 * Search filters adding only a layer Name to shared paging and ordering.
 */
namespace RentaRo.Api.Models
{
    public class CDELayerRestModelSearchCriteria : BaseSearchCriteriaRestModel
    {
        public string Name { get; set; }
    }
}
