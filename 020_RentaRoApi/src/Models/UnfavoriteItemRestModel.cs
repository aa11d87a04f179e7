using RentaRo.Api.Support;
using Newtonsoft.Json;
using System;

namespace RentaRo.Api.Models
{
    /// <summary>
    /// Modello di dati
    /// </summary>
    public class UnfavoriteItemRestModel
    {
        #region Configuration
        /// <summary>
        /// Id
        /// </summary>
        public int Oid { get; set; }
        /// <summary>
        /// Nome della tabella di riferimento
        /// </summary>
        public string TableName { get; set; }
        /// <summary>
        /// Id del record riferimento
        /// </summary>
        public int RelatedId { get; set; }
        /// <summary>
        /// Utente che vuole salvare il riferimento
        /// </summary>
        public int UserOid { get; set; }
        /// <summary>
        /// Persona che vuole salvare il riferimento
        /// </summary>
        public int PersonOid { get; set; }
        /// <summary>
        /// Il collegamento viene eliminato se la data e' antecende a DateTime.Now
        /// </summary>
        public DateTime? Entry { get; set; }
        #endregion
    }    
  
    /// <summary>
    /// Modello di ricerca dati relativi a UnfavoriteItem
    /// </summary>
    public class UnfavoriteItemRestModelSearchCriteria : CastOptions
    {
        /// <summary>
        /// Utente che ha da creato il log
        /// </summary>
        public int? UserOid { get; set; }
        /// <summary>
        /// Persona alla quale e' associata l'attivita'
        /// </summary>
        public int? PersonOid { get; set; }
        /// <summary>
        /// Tabella di riferimento
        /// </summary>
        public string TableName { get; set; }
        /// <summary>
        /// Id del record di riferimento
        /// </summary>
        public int? RelatedId { get; set; }
        /// <summary>
        /// Data Da
        /// </summary>
        public DateTime? EntryFrom { get; set; }
        /// <summary>
        /// Data A
        /// </summary>
        public DateTime? EntryTo { get; set; }
        /// <summary>
        /// Ottiene o imposta il id da ricercare
        /// </summary>
        public int? Oid { get; set; }
        /// <summary>
        /// Take
        /// </summary>
        public int Take { get; set; }
        /// <summary>
        /// From
        /// </summary>
        public int From { get; set; }
    }
}
