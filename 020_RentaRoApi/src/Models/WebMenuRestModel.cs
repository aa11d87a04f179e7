using RentaRo.Api.Support;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace RentaRo.Api.Models
{
    /// <summary>
    /// Modello della tabella WebMenu
    /// </summary>
    public class WebMenuRestModel
    {
        #region WebMenu
        /// <summary>
        /// Id
        /// </summary>
        public int Oid { get; set; }
        /// <summary>
        /// Id dell'azienda
        /// </summary>
        public int CompanyOid { get; set; }
        /// <summary>
        /// Nome del tab
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Descrizione del tab
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// Stato  record
        /// </summary>
        public Support.Support.eState State { get; set; }
        /// <summary>
        /// Data istanziazione record
        /// </summary>
        public DateTime Entry { get; set; }
        #endregion

        #region Public References
        /// <summary>
        /// Voci di menu
        /// </summary>
        public List<WebMenuItemRestModel> WebMenuItems { get; set; }
        #endregion
    }

    /// <summary>
    /// Modello di ricerca dati relativi a WebMenu
    /// </summary>
    public class WebMenuRestModelCastOptions : BaseSearchCriteriaRestModel
    {
        /// <summary>
        /// Se vi devono essere caricate le lista dei items associati al menu
        /// </summary>
        public bool LoadWebMenuItems { get; set; }
    }

    /// <summary>
    /// Modello di ricerca dati relativi a WebMenu
    /// </summary>
    public class WebMenuRestModelSearchCriteria : WebMenuRestModelCastOptions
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
        /// Filtra per stato riferimento
        /// </summary>
        public Support.Support.eState? State { get; set; }
    }
}
