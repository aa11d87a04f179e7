/*
 * Adds license activation filters to BaseSearchCriteriaRestModel. Every scalar filter is nullable,
 * so absent differs from 0, and CustomerCriteria nests person filters for the customer.
 */
using WelraTor.Api.Support;
using System;

namespace WelraTor.Api.Models
{
    public class LicenseActivationRestModelSearchCriteria : BaseSearchCriteriaRestModel
    {
        #region Properties
        public int? Oid { get; set; }
        public int? CustomerOid { get; set; }
        public PersonRestModelSearchCriteria CustomerCriteria { get; set; }
        public string LicenseCode { get; set; }
        public string LicenseSerial { get; set; }
        public string CustomerCode { get; set; }
        public string CustomerSerial { get; set; }
        public string TableName { get; set; }
        public int? RelatedId { get; set; }
        public Support.Support.eState? State { get; set; }
        public LicenseActivationRestModel.eLicenseType? LicenseType { get; set; }
        /// <summary>
        /// Each From/To pair is two independent nullable bounds, one on expiration and one on
        /// entry, so either bound can be left null on its own.
        /// </summary>
        public DateTime? ExpirationDateFrom { get; set; }
        public DateTime? ExpirationDateTo { get; set; }
        public DateTime? EntryFrom { get; set; }
        public DateTime? EntryTo { get; set; }

        #endregion
    }
}
