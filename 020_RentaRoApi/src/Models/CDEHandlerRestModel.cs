using System.Net;

namespace RentaRo.Api.Models
{
    /// <summary>
    /// Questo oggetto memorizza informazioni sui vari Handler.
    /// </summary>
    public class CDEHandlerRestModel
    {
        /// <summary>
        /// Oid (id unico)
        /// </summary>
        public int Oid { get; set; }

        /// <summary>
        /// Nome del tipo di operazione
        /// </summary>
        public string Operation { get; set; }

        /// <summary>
        /// Status
        /// </summary>
        public string StatusHandler { get; set; }

        /// <summary>
        /// Related Id dell'Item
        /// </summary>
        public int ComponentOid { get; set; }

        public int ItemOid { get; set; }
        public int LayerOid { get; set; }

        /// <summary>
        /// The status defaults to OK until a handler sets another one.
        /// </summary>
        public HttpStatusCode HttpStatusCode { get; set; } = HttpStatusCode.OK;        
    }
}
