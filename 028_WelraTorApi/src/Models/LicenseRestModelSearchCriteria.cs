/*
 * Splits license queries into loading options and filters. LicenseRestModelCastOptions adds two
 * load flags to BaseSearchCriteriaRestModel, and LicenseRestModelSearchCriteria inherits them, so
 * every new search object starts with both flags true unless a caller clears them.
 */
using WelraTor.Api.Support;
using System;
using System.Collections.Generic;

namespace WelraTor.Api.Models
{
    public class LicenseRestModelCastOptions : BaseSearchCriteriaRestModel
    {
        #region Properties
        public bool LoadAttributes { get; set; } = true;
        public bool LoadAttributeValues { get; set; } = true;
        #endregion
    }

    public class LicenseRestModelSearchCriteria : LicenseRestModelCastOptions
    {

        #region Constructors
        public LicenseRestModelSearchCriteria() { }
        #endregion


        #region Properties
        public int? Oid { get; set; }
        public int? CustomerOid { get; set; }
        public PersonRestModelSearchCriteria CustomerCriteria { get; set; }
        public string LicenseCode { get; set; }
        /// <summary>
        /// LicenseCode takes one code and LicenseCodes a list, which stays null unless set. The
        /// other scalar filters are nullable, so absent differs from 0, and the From/To pairs bound
        /// expiration and entry times.
        /// </summary>
        public List<string> LicenseCodes { get; set; }
        public string CustomerCode { get; set; }
        public string CustomerSerial { get; set; }
        public string TableName { get; set; }
        public int? RelatedId { get; set; }
        public Support.Support.eState? State { get; set; }
        public DateTime? ExpirationDateFrom { get; set; }
        public DateTime? ExpirationDateTo { get; set; }
        public DateTime? EntryFrom { get; set; }
        public DateTime? EntryTo { get; set; }
        #endregion
    }
}
