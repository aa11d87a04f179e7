using Newtonsoft.Json;
using System.Collections.Generic;

namespace RentaRo.Api.Models
{
    /// <summary>
    /// Modello della tabella SlotLK
    /// </summary>
    public class SlotLKRestModel
    {
        #region SlotLK
        /// <summary>
        /// Fixed base address for slot links; it is a constant, so changing it needs a rebuild and
        /// does not alter links already stored in Link.
        /// </summary>
        public const string BASE_URL = "http://lookup.example/web/MPLookupWeb/Res/r";

        /// <summary>
        /// Id
        /// </summary>
        public int Oid { get; set; }
        /// <summary>
        /// Numero di slot. Se null identifica l'intera transazione
        /// </summary>
        public int Slot { get; set; }
        /// <summary>
        /// Slot Link
        /// </summary>
        public string Link { get; set; }
        /// <summary>
        /// Se l'url e' stato assegnato ad una cliente
        /// </summary>
        public bool IsAllocated { get; set; }
        /// <summary>
        /// BaseUrl
        /// </summary>
        public string BaseUrl { get; set; }
        /// <summary>
        /// Numero di slot da generare
        /// </summary>
        public int? SlotToGenerate { get; set; }
        /// <summary>
        /// Progressivo del link
        /// </summary>
        public string Note { get; set; }
        /// <summary>
        /// Riferimenti al record Allocation (MobileManager)
        /// </summary>
        public List<AllocationLKModel> Allocations { get; set; }
        /// <summary>
        /// Riferimenti al record Transaction (MobileManager)
        /// </summary>
        public TransactionLKRestModel Transaction { get; set; } = new TransactionLKRestModel();
        #endregion
    }
}
