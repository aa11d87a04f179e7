using RentaRo.Api.Support;
using Newtonsoft.Json;

namespace RentaRo.Api.Models
{
    /// <summary>
    /// Modello della tabella UserGroup
    /// </summary>
    public class UserGroupRestModel
    {
        #region UserGroup
        /// <summary>
        /// Id
        /// </summary>
        public int Oid { get; set; }
        /// <summary>
        /// Denominazione
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Codice
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// Se i gruppi e le iscrizioni sono stati creati in automatica per la generazione di nuovi utenti
        /// </summary>
        public bool IsMapGenerated { get; set; }
        #endregion
    }

    /// <summary>
    /// Modello di ricerca dati relativi a mobileGroup
    /// </summary>
    public class UserGroupRestModelSearchCriteria : BaseSearchCriteriaRestModel
    {
        /// <summary>
        /// Id dell'azienda
        /// </summary>
        public int? CompanyId { get; set; }
        /// <summary>
        /// Stato del record
        /// </summary>
        public Support.Support.eState? State { get; set; }
    }
}
