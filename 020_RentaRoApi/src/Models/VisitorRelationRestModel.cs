using Newtonsoft.Json;
using System;

namespace RentaRo.Api.Models
{
    /// <summary>
    /// Modello della tabella VisitorRelation
    /// </summary>
    public class VisitorRelationRestModel
    {
        #region VisitorRelation
        /// <summary>
        /// Id
        /// </summary>
        public int Oid { get; set; }
        /// <summary>
        /// ID di sessione dell'utente
        /// </summary>
        public string SessionId { get; set; }
        /// <summary>
        /// Nome della tabella di riferimento
        /// </summary>
        public string TableName { get; set; }
        /// <summary>
        /// Id del record riferimento
        /// </summary>
        public int RelatedId { get; set; }
        /// <summary>
        /// Tipologia di visitatore
        /// </summary>
        public NotificationRestModel.eHolderType HolderType { get; set; }
        /// <summary>
        /// Data di creazione
        /// </summary>
        public DateTime Entry { get; set; }
        /// <summary>
        /// Persona alla quale e' associata l'attivita'
        /// </summary>
        public int PersonOid { get; set; }
        /// <summary>
        /// Utente che ha aperto la sessione
        /// </summary>
        public int UserOid { get; set; } = 0;
        /// <summary>
        /// Device
        /// </summary>
        public int DeviceOid { get; set; }
        #endregion
    }

    /// <summary>
    /// Modello di ricerca dati relativi a VisitorRelation
    /// </summary>
    public class VisitorRelationRestModelSearchCriteria : BaseSearchCriteriaRestModel
    {
        /// <summary>
        /// Ottiene o imposta il id da ricercare
        /// </summary>
        public int? Oid { get; set; }
        /// <summary>
        /// Ottien o imposta l'oid della persona da ricercare
        /// </summary>
        public int? PersonOid { get; set; }
        /// <summary>
        /// Ottien o imposta l'oid dell'utente da ricercare
        /// </summary>
        public int? UserOid { get; set; }
        /// <summary>
        /// Ottiene o imposta l'oid del DeviceOid da ricercare
        /// </summary>
        public int? DeviceOid { get; set; }
        /// <summary>
        /// Ottiene o imposta il nome della tabella da ricercare
        /// </summary>
        public string TableName { get; set; }
        /// <summary>
        /// Ottiene il ID di sessione dell'utente
        /// </summary>
        public string SessionId { get; set; }
        /// <summary>
        /// Ottiene o imposta l'id del record della tabella riferimento da ricercare
        /// </summary>
        public int? RelatedId { get; set; }
        /// <summary>
        /// Ottiene o imposta la data di inizio da ricercare
        /// </summary>
        public DateTime? EntryFrom { get; set; }
        /// <summary>
        /// Ottiene o imposta la data di fine da ricercare
        /// </summary>
        public DateTime? EntryTo { get; set; }
    }
}
