namespace WelraTor.Api.Models
{
    /// <summary>
    /// Category filter; fields left null do not filter.
    /// </summary>
    public class CategoryRestModelSearchCriteria : BaseSearchCriteriaRestModel
    {

        public CategoryRestModelSearchCriteria() { }


        public int? Oid { get; set; }
        public WelraTor.Api.Support.Support.eState? State { get; set; }
        public int? OwnerOid { get; set; }
        public CategoryRestModel.eVisibility? Visibility { get; set; }
        public int? ParentOid { get; set; }
        public int? LanguageOid { get; set; }        
        public string Name { get; set; }
        /// <summary>
        /// Se CompanyOid == 0 ritorna solo le categorie di sistema, è l'attributo di default
        /// </summary>
        public int? CompanyOid { get; set; } = 0;
        public CategoryRestModel.eTypology? Typology { get; set; }

        /// <summary>
        /// estrai solo le radici
        /// </summary>
        public bool OnlyParents { get; set; }

        /// <summary>
        /// ritorna il risultato del parent come in un attributo padre
        /// </summary>
        public bool FetchParents { get; set; }

        /// <summary>
        /// ritorna le categorie appartenenti ai figli
        /// </summary>
        public bool FetchChildren { get; set; }
        public string GUID { get; set; }
        public bool? MapGenerated { get; set; }
        public int? ShowcaseOid { get; set; }
        public int? PluginType { get; set; }
    }
}
