/*
 * Adds company filters to BaseSearchCriteriaRestModel. Oid and State are nullable, so an absent
 * filter differs from 0. CategoryOid is a plain int that defaults to 0, and CategorySearchCriteria
 * nests category filters.
 */
using WelraTor.Api.Support;

namespace WelraTor.Api.Models
{
    public class CompanyRestModelSearchCriteria : BaseSearchCriteriaRestModel
    {
        #region Constructors
        public CompanyRestModelSearchCriteria() { }
        #endregion

        #region Properties
        public int? Oid { get; set; }
        public Support.Support.eState? State { get; set; }
        public string Name { get; set; }
        public string City { get; set; }
        public string Province { get; set; }
        public string Nation { get; set; }
        public int CategoryOid { get; set; }
        public CategoryRestModelSearchCriteria CategorySearchCriteria { get; set; }
        #endregion
    }
}
