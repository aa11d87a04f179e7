using Newtonsoft.Json;

namespace RentaRo.Api.Models
{
    /// <summary>
    /// Modello della tabella UnitMeasurement
    /// </summary>
    public class UnitMeasurementRestModel
    {
        #region UnitMeasurement
        /// <summary>
        /// Id
        /// </summary>
        public int Oid { get; set; }
        /// <summary>
        /// Stato del collegamento
        /// </summary>
        public Support.Support.eState State { get; set; }
        /// <summary>
        /// Codice
        /// </summary>
        public string Code { get; set; }
        #endregion
    }
}
