/*
 * Filters license activations by id, customer, codes, owner, state, type and date ranges.
 * CustomerCriteria allows a nested person filter in addition to CustomerOid.
 */
using System;
using RentaRo.Api.Support;
using static RentaRo.Api.Support.Support;
using static RentaRo.Api.Models.LicenseActivationRestModel;
using WelraTor.Api.Models;

namespace RentaRo.Api.Models
{
    public class LicenseActivationRestModelSearchCriteria : BaseSearchCriteriaRestModel
    {
        #region Properties

        public int? Oid { get; set; }

        public int? CustomerOid { get; set; }

        /// <summary>
        /// Nested person criteria; null unless a caller sets it.
        /// </summary>
        public PersonRestModelSearchCriteria CustomerCriteria { get; set; }

        public string LicenseCode { get; set; }

        public string LicenseSerial { get; set; }

        public string CustomerCode { get; set; }

        public string CustomerSerial { get; set; }

        public string TableName { get; set; }

        public int? RelatedId { get; set; }

        public eState? State { get; set; }

        /// <summary>
        /// Through the using static import, this is LicenseActivationRestModel.eLicenseType (Demo,
        /// Full, Demo_No_Customer), not the enum in LicenseRestModel.
        /// </summary>
        public eLicenseType? LicenseType { get; set; }

        /// <summary>
        /// Each From or To bound is nullable and can be set on its own.
        /// </summary>
        public DateTime? ExpirationDateFrom { get; set; }
        public DateTime? ExpirationDateTo { get; set; }
        public DateTime? EntryFrom { get; set; }
        public DateTime? EntryTo { get; set; }

        #endregion Properties
    }
}
