/*
 * Filters for category searches, layered on shared paging and ordering, with flags that ask for
 * parents or children to be fetched.
 */
using RentaRo.Api.Support;

namespace RentaRo.Api.Models
{
    public class CategoryRestModelSearchCriteria : BaseSearchCriteriaRestModel
    {
        public int? Oid { get; set; }

        /// <summary>
        /// Unlike the other id filters, CompanyOid starts at 0 rather than null, so a new criteria
        /// object already carries a company value of zero.
        /// </summary>
        public int? CompanyOid { get; set; } = 0;

        public Support.Support.eState? State { get; set; } = null;

        /// <summary>
        /// Ricerca per Oid del proprietario, si intente il proprietario dell'utente collegato
        /// </summary>
        public int? OwnerOid { get; set; } = null;
        public CategoryRestModel.eVisibility? Visibility { get; set; } = null;

        public int? ParentOid { get; set; }

        public int? LanguageOid { get; set; }

        public string Name { get; set; }

        public CategoryRestModel.eTypology? Typology { get; set; }

        /// <summary>
        /// OnlyParents, FetchParents and FetchChildren are plain bools, so each is false unless
        /// set.
        /// </summary>
        public bool OnlyParents { get; set; }

        /// <summary>
        /// Esegui fetch dei parents
        /// </summary>
        public bool FetchParents { get; set; }

        public bool FetchChildren { get; set; }

        public string GUID { get; set; }

        public bool? MapGenerated { get; set; }

        public int? ShowcaseOid { get; set; }

        public int? PluginType { get; set; }
    }
}
