/*
 * Filters hardware key activations by id, customer, codes, key id, owner and state.
 */
using RentaRo.Api.Support;
using static RentaRo.Api.Support.Support;
using WelraTor.Api.Models;

namespace RentaRo.Api.Models
{
    public class LicenseHardwareKeyActivationRestModelSearchCriteria : BaseSearchCriteriaRestModel
    {
        #region Constructors

        #endregion Constructors

        #region Properties

        public int? Oid { get; set; }

        public int? CustomerOid { get; set; }

        /// <summary>
        /// Optional nested person filter; null by default.
        /// </summary>
        public PersonRestModelSearchCriteria CustomerCriteria { get; set; }

        public string LicenseCode { get; set; }

        public string CustomerCode { get; set; }

        public string CustomerSerial { get; set; }

        public string HardwareKeyId { get; set; }

        public string TableName { get; set; }

        public int? RelatedId { get; set; }

        public eState? State { get; set; }
        #endregion Properties
    }
}
