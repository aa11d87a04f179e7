/*
 * Links a supplier person to a product, with a denomination, a cost as a double, an external code
 * and a flag that marks the main supplier.
 */
using WelraTor.Api.Support;

namespace WelraTor.Api.Models
{
    public class SupplierRestModel
    {
        #region Properties
        public int Oid { get; set; }
        public int PersonOid { get; set; }
        public int ProductOid { get; set; }
        public string Denomination { get; set; }
        public double Cost { get; set; }
        public string ExternalCode { get; set; }
        public bool IsMainSupplier { get; set; }
        #endregion
    }
}
