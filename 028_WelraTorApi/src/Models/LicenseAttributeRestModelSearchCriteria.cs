/*
 * Narrows license attributes by an optional license id and a name, adding these two filters to
 * BaseSearchCriteriaRestModel.
 */
using WelraTor.Api.Support;

namespace WelraTor.Api.Models
{
    public class LicenseAttributeRestModelSearchCriteria : BaseSearchCriteriaRestModel
    {
        #region Constructors
        public LicenseAttributeRestModelSearchCriteria() { }
        #endregion

        #region Properties
        public int? LicenseOid { get; set; }
        public string Name { get; set; }
        #endregion
    }
}
