/*
 * Filters hardware key bindings with the same set of filters as the hardware key activation
 * criteria. The ids and state are nullable, so absent differs from 0, and CustomerCriteria nests
 * person filters for the customer.
 */
using WelraTor.Api.Support;

namespace WelraTor.Api.Models
{
    public class LicenseHardwareKeyRestModelSearchCriteria : BaseSearchCriteriaRestModel
    {
        #region Constructors
        public LicenseHardwareKeyRestModelSearchCriteria() { }
        #endregion

        #region Properties
        public int? Oid { get; set; }
        public int? CustomerOid { get; set; }
        public PersonRestModelSearchCriteria CustomerCriteria { get; set; }
        public string LicenseCode { get; set; }
        public string CustomerCode { get; set; }
        public string CustomerSerial { get; set; }
        public string HardwareKeyId { get; set; }
        public string TableName { get; set; }
        public int? RelatedId { get; set; }
        public Support.Support.eState? State { get; set; }
        #endregion


    }
}
