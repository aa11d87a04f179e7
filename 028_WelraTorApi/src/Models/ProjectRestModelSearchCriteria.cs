/*
 * Filters projects by id, company, TableName, RelatedId, owner and state. Oid and CompanyOid are
 * plain ints that default to 0; the others are nullable.
 */
using WelraTor.Api.Support;

namespace WelraTor.Api.Models
{
    public class ProjectRestModelSearchCriteria : BaseSearchCriteriaRestModel
    {
        #region Properties
        public int Oid { get; set; }
        public int CompanyOid { get; set; }
        public string TableName { get; set; }
        public int? RelatedId { get; set; }
        public int? OwnerOid { get; set; }
        public Support.Support.eState? State { get; set; }
        #endregion
    }
}
