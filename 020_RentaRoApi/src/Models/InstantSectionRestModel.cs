using RentaRo.Api.Support;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RentaRo.Api.Models
{
    /// <summary>
    /// A menu section that may nest under a parent section and hold subsections and contents.
    /// </summary>
    public class InstantSectionRestModel : InstantObjectRestModel
    {
        #region Properties

        /// <summary>
        /// Null for a top-level section.
        /// </summary>
        public int? ParentSectionOid { get; set; }

        public string ForeignId { get; set; }

        public List<AttachmentRestModel> Attachments { get; set; } = new List<AttachmentRestModel>();

        /// <summary>
        /// Not serialized; it only drives ShouldSerializeMenu.
        /// </summary>
        [JsonIgnore]
        public bool SmartSerialize;

        /// <summary>
        /// Newtonsoft calls ShouldSerialize&lt;Name&gt; by convention. When SmartSerialize is true,
        /// Menu is left out of the JSON, which keeps the parent menu out of each section's payload.
        /// </summary>
        public bool ShouldSerializeMenu()
        {
            return !SmartSerialize;
        }

        public int Version { get; set; }

        /// <summary>
        /// Separate from the inherited Oid.
        /// </summary>
        public int SectionOid { get; set; }

        public string SectionName { get; set; }

        public string Tag { get; set; }

        public string UnlockCode { get; set; }

        /// <summary>
        /// Defaults to Public, the 0 member.
        /// </summary>
        public eVisibilityType TypeVisibility { get; set; } = eVisibilityType.Public;

        #region Enum

        public enum eVisibilityType
        {
            Public,
            Private
        }

        #endregion Enum

        #endregion Properties

        #region Foreign properties

        /// <summary>
        /// Never null when first built, since a blank menu is created per section; set it to the
        /// real parent where one exists.
        /// </summary>
        public InstanteatRestModel Menu { get; set; } = new InstanteatRestModel();




        /// <summary>
        /// A public field, serialized by Newtonsoft like a property. Every level is written, so
        /// deep trees give deep JSON.
        /// </summary>
        public List<InstantSectionRestModel> SubSections = new List<InstantSectionRestModel>();

        /// <summary>
        /// Stabilisce se l'applicazione possa o meno tradurre i nomi delle sezioni e dei contenuti reversibili nelle sottosezioni.
        /// </summary>
        /// <example>
        /// Il valore True viene attribuito automaticamente a tutti i menu importati dai template. Alcuni menu, come display-it,
        /// includono parole sempre uguali e necessitano questo attributo FALSE per abilitarne la traduzione.
        /// </example>
        public bool AutoTranslationEnabled { get; set; } = true;

        /// <summary>
        /// Contents of this section; empty by default.
        /// </summary>
        public List<InstantContentRestModel> Contents { get; set; } = new List<InstantContentRestModel>();

        #endregion Foreign properties
    }
}
