using RentaRo.Api.Support;
using static RentaRo.Api.Support.Support;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RentaRo.Api.Models
{
    /// <summary>
    /// Content inside a menu section, with attachments and a thumbnail.
    /// </summary>
    public class InstantContentRestModel : InstantObjectRestModel
    {
        #region Properties

        /// <summary>
        /// Oid del menu padre.
        /// </summary>
        public int MenuOid { get; set; }

        /// <summary>
        /// Oid del content padre.
        /// </summary>
        public int SectionOid { get; set; }

        /// <summary>
        /// Indica se è stato importato come categoria l'Oid della categoria.
        /// Indica se è stato importato come cartella l'Oid della cartella.
        /// </summary>
        public string ForeignId { get; set; }

        /// <summary>
        /// Options dei contents
        /// </summary>
        public string Options { get; set; }

        /// <summary>
        /// TableName and RelatedId point the content at another row.
        /// </summary>
        public string TableName { get; set; }
        public int RelatedId { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// Initialized to an empty list; a JSON null still replaces it with null.
        /// </summary>
        public List<AttachmentRestModel> Attachments { get; set; } = new List<AttachmentRestModel>();

        public AttachmentRestModel Thumbnail { get; set; }

        /// <summary>
        /// Defaults to false; AutoTranslationEnabled defaults to true.
        /// </summary>
        public bool IsDefaultContent { get; set; } = false;

        public bool AutoTranslationEnabled { get; set; } = true;

        #endregion Properties
    }
}
