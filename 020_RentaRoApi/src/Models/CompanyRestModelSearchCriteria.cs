/*
 * Filters companies by Oid, state, name, place and category, on top of whatever
 * BaseSearchCriteriaRestModel supplies; the nullable members stay null when unused.
 */
using RentaRo.Api.Support;
using static RentaRo.Api.Support.Support;

namespace RentaRo.Api.Models
{
    public class CompanyRestModelSearchCriteria : BaseSearchCriteriaRestModel
    {
        #region Constructors

        public CompanyRestModelSearchCriteria() : base()
        {
        }

        #endregion Constructors

        #region Properties

        public int? Oid { get; set; }

        public eState? State { get; set; }

        public string Name { get; set; }

        public string City { get; set; }

        public string Province { get; set; }

        public string Nation { get; set; }

        /// <summary>
        /// Plain int with a default of 0; nested CategorySearchCriteria defaults to null, so a
        /// category filter must be supplied through one or the other.
        /// </summary>
        public int CategoryOid { get; set; } = 0;
        public CategoryRestModelSearchCriteria CategorySearchCriteria { get; set; } = null;

        #endregion Properties
    }
}
