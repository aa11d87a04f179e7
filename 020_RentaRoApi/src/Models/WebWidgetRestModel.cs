using RentaRo.Api.Support;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace RentaRo.Api.Models
{
    /// <summary>
    /// Modello della tabella WebWidget
    /// </summary>
    public class WebWidgetRestModel
    {
        #region Configuration
        /// <summary>
        /// Configurazione di caricamento voci di menu
        /// </summary>
        public enum eAssignment
        {
            /// <summary>
            /// Il widget non deve essere considerto per il caricamento delle voci di menu
            /// </summary>
            NONE,
            /// <summary>
            /// Il widget viene caricato per tutte le pagine type del sito
            /// </summary>
            ALL,
            /// <summary>
            /// Il widget viene caricato per tutte le pagine type associate alle voci di menu collegate
            /// </summary>
            ONLY_SELECTED,
            /// <summary>
            /// Il widget viene caricato per tutte le pagine type non associate alle voci di menu collegate
            /// </summary>
            ONLY_NOT_SELECTED
        }
        #endregion
        #region WebWidget
        /// <summary>
        /// Id
        /// </summary>
        public int Oid { get; set; }
        /// <summary>
        /// Id dell'azienda
        /// </summary>
        public int CompanyOid { get; set; }
        /// <summary>
        /// Id della lingua
        /// </summary>
        public int LanguageOid { get; set; }
        /// <summary>
        /// Id delle voci di menu collegate
        /// </summary>
        public List<int> MenuItemOids { get; set; }
        /// <summary>
        /// Titolo del widget
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// Contenuto del widget
        /// </summary>
        public string Content { get; set; }
        /// <summary>
        /// Nome del dei contenitori dove nel quale vine diviso il contenuto
        /// </summary>
        public string Position { get; set; }
        /// <summary>
        /// Tipologia di widget, nome del file frontend
        /// </summary>
        public string WidgetType { get; set; }
        /// <summary>
        /// Configurazione di caricamento voci di menu
        /// </summary>
        public eAssignment Assignment { get; set; }
        /// <summary>
        /// Parametri da passare alla pagina in formato JSON. ES: {"parOne":"11", "parTwo":"HelloWord"}
        /// </summary>
        public string Params { get; set; }
        /// <summary>
        /// Sort
        /// </summary>
        public int Sort { get; set; }
        /// <summary>
        /// Stato del collegamento
        /// </summary>
        public Support.Support.eState State { get; set; }
        /// <summary>
        /// Creato il giorno 
        /// </summary>
        public DateTime Entry { get; set; }
        #endregion
    }

    /// <summary>
    /// Modello di ricerca dati relativi a WebWidget
    /// </summary>
    public class WebWidgetRestModelSearchCriteria : BaseSearchCriteriaRestModel
    {
        /// <summary>
        /// Ottiene o imposta il id da ricercare
        /// </summary>
        public int? Oid { get; set; }
        /// <summary>
        /// Ottiene o imposta il id della azienda da ricercare
        /// </summary>
        public int? CompanyOid { get; set; }
        /// <summary>
        /// Ottiene o imposta il id della lingua da ricercare
        /// </summary>
        public int? LanguageOid { get; set; }
        /// <summary>
        /// Ottiene o imposta la posizione dove viene inserito il widget
        /// </summary>
        public string Position { get; set; }
        /// <summary>
        /// Ottiene o imposta il tipo di widget, nome del file frontend
        /// </summary>
        public string WidgetType { get; set; }
        /// <summary>
        /// Filtra per stato riferimento
        /// </summary>
        public Support.Support.eState? State { get; set; }
    }
}
