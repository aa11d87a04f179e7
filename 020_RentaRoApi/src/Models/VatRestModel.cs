using Newtonsoft.Json;
using RentaRo.Api.Support;

namespace RentaRo.Api.Models
{
    /// <summary>
    /// Modello della tabella Vat
    /// </summary>
    public class VatRestModel
    {
        #region Vat
        /// <summary>
        /// Id
        /// </summary>
        public int Oid { get; set; }
        /// <summary>
        /// Codice natura che giustifica l'uso di determinata aliquota
        /// </summary>
        public int? NaturaType { get; set; }
        /// <summary>
        /// Codice dell'aliquota
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// Descrizione dell'aliquota
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// Se l'aliquota può essere utilizzata in ricevute
        /// </summary>
        public bool FC { get; set; }
        /// <summary>
        /// Se l'imposta puo' essere detratta integralmente
        /// </summary>
        public bool NotDeductible { get; set; }
        /// <summary>
        /// Valore dell'aliquota
        /// </summary>
        public double Value { get; set; }
        /// <summary>
        /// Stato del record
        /// </summary>
        public Support.Support.eState State { get; set; }
        /// <summary>
        /// Aliquota di default
        /// </summary>
        public bool IsDefault { get; set; }
        #endregion
    }
}
