/*
 * Filters attributes by license and by name.
 */
namespace RentaRo.Api.Models
{
    public class LicenseAttributeRestModelSearchCriteria : BaseSearchCriteriaRestModel
    {
        public int? LicenseOid { get; set; }

        public string Name { get; set; }
    }
}
