/*
 * Two load flags for licenses, both true unless a caller turns them off.
 */
using RentaRo.Api.Support;

namespace RentaRo.Api.Models
{
    public class LicenseRestModelCastOptions : BaseSearchCriteriaRestModel
    {
        public bool LoadAttributes { get; set; } = true;
        public bool LoadAttributeValues { get; set; } = true;
    }
}
