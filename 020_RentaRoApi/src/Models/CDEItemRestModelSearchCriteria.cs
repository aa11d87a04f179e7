using System.Collections.Generic;

using RentaRo.Api.Support;
namespace RentaRo.Api.Models
{
    public class CDEItemRestModelSearchCriteria : BaseSearchCriteriaRestModel
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public string TypeClass { get; set; }

        public string Extension { get; set; }

        public string MimeType { get; set; }

        /// <summary>
        /// Oid al folder padre
        /// </summary>
        public int? FolderOid { get; set; } = null;

        public int? ItemOid { get; set; } = null;

        /// <summary>
        /// Ricerca per oid del progetto
        /// </summary>
        public int? ProjectOid { get; set; } = null;

        /// <summary>
        /// Oid dei folder padre. Potrebbero essercene più di uno in caso di folder condivisi
        /// </summary>
        public List<int> Folders { get; set; } = null;

        /// <summary>
        /// Oid degli elementi associati nel caso di elementi composti da più file o elementi con tutti i file processati
        /// </summary>
        public List<int> Items { get; set; } = null;

        /// <summary>
        /// Menu di navigazione folders verso il basso
        /// </summary>
        public List<string> ExternalIds { get; set; } = null;

        /// <summary>
        /// This field cannot be null, so the default enum member is always applied as a filter.
        /// </summary>
        public Support.Support.eState State { get; set; } 

        public bool? IsFillable { get; set; } = null;

        public bool? IsEditable { get; set; } = null;

        /// <summary>
        /// Defaults to true, so hidden items are left out unless the filter is set to null or
        /// false.
        /// </summary>
        public bool? IsVisible { get; set; } = true;

        public string SearchFullText { get; set; }
    }
}
