using Newtonsoft.Json;

namespace RentaRo.Api.Models
{
    /// <summary>
    /// Modello della tabella Supplier
    /// </summary>
    public class SupplierRestModel
    {
        #region Supplier
        /// <summary>
        /// Id
        /// </summary>
        public int Oid { get; set; }
        /// <summary>
        /// Id del cliente
        /// </summary>
        public int PersonOid { get; set; }
        /// <summary>
        /// Id del prodotto
        /// </summary>
        public int ProductOid { get; set; }
        /// <summary>
        /// Denominazione fornitore
        /// </summary>
        public string Denomination { get; set; }
        /// <summary>
        /// Costo applicato dal fornitore
        /// </summary>
        public double Cost { get; set; }
        /// <summary>
        /// Codice esterno SWT
        /// </summary>
        public string ExternalCode { get; set; }
        /// <summary>
        /// Se e' o meno il fornitore principale
        /// </summary>
        public bool IsMainSupplier { get; set; }
        #endregion
    }
}
