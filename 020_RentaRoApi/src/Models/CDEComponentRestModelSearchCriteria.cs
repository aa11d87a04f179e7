/*
 * Search filters adding only a component Name to shared paging and ordering.
 */
namespace RentaRo.Api.Models
{
    public class CDEComponentRestModelSearchCriteria : BaseSearchCriteriaRestModel
    {
        public string Name { get; set; }
    }
}
