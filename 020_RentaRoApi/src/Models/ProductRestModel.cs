using System.Collections.Generic;

namespace RentaRo.Api.Models
{
    /// <summary>
    /// Modello della tabella Product
    /// </summary>
    public class ProductRestModel
    {
        #region Properties

        public int Oid { get; set; }

        public string Code { get; set; }

        public string Name { get; set; }

        public Support.Support.eState State { get; set; }

        public List<AttachmentRestModel> Attachments { get; set; } = new List<AttachmentRestModel>();

        #endregion

        /// <summary>
        /// Dati estesi del prodotto (GetProductExt)
        /// </summary>
        public class ProductExtData
        {
            public int ProductOid { get; set; }

            public string XData { get; set; }
        }
    }
}
