using RentaRo.Api.Support;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace RentaRo.Api.Models
{
    /// <summary>
    /// Modello della tabella WebMenuItem
    /// </summary>
    public class WebMenuItemRestModel
    {
        #region Configuration

        /// <summary>
        /// Values are set explicitly because they are stored and exchanged as numbers; renumbering
        /// or reordering would remap existing menu items.
        /// </summary>
        public enum eTypology
        {
            /// <summary>
            /// Internal link built from SiteName, AreaName, ControllerName, ActionName and Params.
            /// </summary>
            INTERNAL = 0,
            /// <summary>
            /// External or absolute address taken from Link.
            /// </summary>
            URL = 1,
            /// <summary>
            /// Page reached through Alias, passed as a parameter to the site page.
            /// </summary>
            ALIAS = 2,
            /// <summary>
            /// Visual divider with no target; the link fields are not meant for it.
            /// </summary>
            SEPARATOR = 3
        }

        #endregion

        #region WebMenuItem

        /// <summary>
        /// Id
        /// </summary>
        public int Oid { get; set; }
        /// <summary>
        /// Etichetta voce di menu
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// Alias da passare in override all'url come parametro se l'url corrisponde ad una pagina della WebSite link = Pages/Overview?isFileFromAlias=true&Alias=${Alias}
        /// </summary>
        public string Alias { get; set; }
        /// <summary>
        /// Url di collegamento, puo essere un url statico/assoluto ma di comodo o reperibile come collegamento esterno
        /// </summary>
        public string Link { get; set; }
        /// <summary>
        /// Tipologia di collegamento: Collegamento interno, esterno, con alias, separatore
        /// </summary>
        public eTypology Typology { get; set; }
        /// <summary>
        /// Nome del Site nel quale e' stato richiamata l'azione (Dictionary del Web.config)
        /// </summary>
        public string SiteName { get; set; }
        /// <summary>
        /// Nome dell'area 
        /// </summary>
        public string AreaName { get; set; }
        /// <summary>
        /// Nome del controller a cui appartiene l'azione
        /// </summary>
        public string ControllerName { get; set; }
        /// <summary>
        /// Metodo chiamato
        /// </summary>
        public string ActionName { get; set; }
        /// <summary>
        /// Nome del modello di dati da ricercare nei parametri PageRouteData per l'output del controller -> View
        /// </summary>
        public string TypeIdentifier { get; set; }
        /// <summary>
        /// Parametri da passare al controller/action in formato JSON. ES: {"parOne":"11", "parTwo":"HelloWord"}
        /// </summary>
        public string Params { get; set; }
        /// <summary>
        /// Se si naviga in home
        /// </summary>
        public bool IsHome { get; set; }
        /// <summary>
        /// Sort
        /// </summary>
        public int Sort { get; set; }
        /// <summary>
        /// Livello della voce di menu
        /// </summary>
        public int Level { get; set; } = 0;
        /// <summary>
        /// Creato il giorno 
        /// </summary>
        public DateTime Entry { get; set; }
        /// <summary>
        /// Stato del collegamento
        /// </summary>
        public Support.Support.eState State { get; set; }
        /// <summary>
        /// Id dell'azienda proprietaria del menu
        /// </summary>
        public int CompanyOid { get; set; }
        /// <summary>
        /// Id del tab proprietario del menu
        /// </summary>
        public int WebMenuOid { get; set; }
        /// <summary>
        /// VoceMenu padre della voce
        /// </summary>
        public int ParentOid { get; set; }
        /// <summary>
        /// Traduzione di riferimento per la lingua
        /// </summary>
        public int LanguageOid { get; set; }

        #endregion

        #region Output

        /// <summary>
        /// Output-only tree of sub-items, null unless the item is assembled into a hierarchy; the
        /// stored parent link is ParentOid, not this list.
        /// </summary>
        public List<WebMenuItemRestModel> Children { get; set; }

        #endregion
    }

    /// <summary>
    /// Modello di ricerca dati relativi a WebMenuItem
    /// </summary>
    public class WebMenuItemRestModelSearchCriteria : BaseSearchCriteriaRestModel
    {
        /// <summary>
        /// Ottiene o imposta il id da ricercare
        /// </summary>
        public int? Oid { get; set; }
        /// <summary>
        /// Alias da passare in override all'url come parametro se l'url corrisponde ad una pagina della WebSite link = Pages/Overview?isFileFromAlias=true&Alias=${Alias}
        /// </summary>
        public string Alias { get; set; }
        /// <summary>
        /// Se si naviga in home
        /// </summary>
        public bool? IsHome { get; set; }
        /// <summary>
        /// Id dell'azienda proprietaria del Tab
        /// </summary>
        public int? CompanyOid { get; set; }
        /// <summary>
        /// Id del tab proprietario della voce
        /// </summary>
        public int? WebMenuOid { get; set; }
        /// <summary>
        /// Id della lingua
        /// </summary>
        public int? LanguageOid { get; set; }
        /// <summary>
        /// VoceMenu padre della voce
        /// </summary>
        public int? ParentOid { get; set; }
        /// <summary>
        /// Filtra per stato riferimento
        /// </summary>
        public Support.Support.eState? State { get; set; }
    }
}
