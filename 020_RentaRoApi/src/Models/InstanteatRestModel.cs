using RentaRo.Api.Support;
using System.Collections.Generic;
using Newtonsoft.Json;
using static RentaRo.Api.Support.Support;

namespace RentaRo.Api.Models
{
    /// <summary>
    /// A menu with its sections, contents, attachments, payment and sharing settings.
    /// </summary>
    public class InstanteatRestModel
    {
        #region Constructors

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Oid dell'utente che lo ha creato.
        /// </summary>
        public int OwnerId { get; set; }
        public int CompanyOid { get; set; }

        /// <summary>
        /// Stabilisce se l'applicazione possa o meno tradurre i nomi delle sezioni e dei contenuti.
        /// </summary>
        /// <example>
        /// Il valore True viene attribuito automaticamente a tutti i menu importati dai template. Alcuni menu, come display-it,
        /// includono parole sempre uguali e necessitano questo attributo FALSE per abilitarne la traduzione.
        /// </example>
        public bool AutoTranslationEnabled { get; set; }

        /// <summary>
        /// Indica l'Oid del menu.
        /// </summary>
        public int MenuOid { get; set; }

        /// <summary>
        /// Title defaults to "Menu" and MenuSort defaults to 1 when not supplied.
        /// </summary>
        public string Title { get; set; } = "Menu";

        public int MenuSort { get; set; } = 1;

        public string MenuName { get; set; }

        public string Description { get; set; }

        public string SplashScreen { get; set; }

        /// <summary>
        /// MediaType and the MenuRestModel enums go over the wire by member order unless converters
        /// say otherwise.
        /// </summary>
        public MediaType SplashScreenType { get; set; }

        /// <summary>
        /// Indica il prezzo del menu
        /// </summary>
        public double MenuPrice { get; set; }

        /// <summary>
        /// Indica la versione del menu.
        /// </summary>
        public int MenuVersion { get; set; }

        /// <summary>
        /// A plain int, not an enum.
        /// </summary>
        public int PluginType { get; set; }

        /// <summary>
        /// Indica l'oid della tabella delle statistiche.
        /// </summary>
        public int StatsId { get; set; }

        /// <summary>
        /// May be null when the menu has no default content.
        /// </summary>
        public InstantContentRestModel DefaultContent { get; set; }

        /// <summary>
        /// Sections, Contents and Attachments start empty so items can be added without a null
        /// check.
        /// </summary>
        public List<InstantSectionRestModel> Sections { get; set; } = new List<InstantSectionRestModel>();

        public List<InstantContentRestModel> Contents { get; set; } = new List<InstantContentRestModel>();

        public List<AttachmentRestModel> Attachments { get; set; } = new List<AttachmentRestModel>();

        public string Options { get; set; } = string.Empty;

        public MenuRestModel.eTypology Typology { get; set; }

        public MenuRestModel.ePaymentMode PaymentMode { get; set; }

        public MenuRestModel.SharedType TypeShared { get; set; }

        /// <summary>
        /// Null means no expiration value is set.
        /// </summary>
        public System.DateTime? Expiration { get; set; }

        /// <summary>
        /// Indica il numero di download eseguiti
        /// </summary>
        public int DownloadCount { get; private set; }

        /// <summary>
        /// A public field excluded from JSON. It only marks intent for callers and is not sent.
        /// </summary>
        [JsonIgnore]
        public bool SmartSerialize;

        /// <summary>
        /// InstantObjectRestModel also declares a SendNotification flag.
        /// </summary>
        public bool SendNotification { get; set; }
        public bool RemoteConnection { get; set; }

        #endregion Properties
    }
}
