/*
 * License filters built on LicenseRestModelCastOptions, so every criteria object also carries the
 * two load flags, both true by default.
 */
using System;
using System.Collections.Generic;
using RentaRo.Api.Support;
using static RentaRo.Api.Support.Support;
using WelraTor.Api.Models;

namespace RentaRo.Api.Models
{
    public class LicenseRestModelSearchCriteria : LicenseRestModelCastOptions
    {
        #region Constructors

        #endregion Constructors

        #region Properties

        public int? Oid { get; set; }

        public int? CustomerOid { get; set; }

        public PersonRestModelSearchCriteria CustomerCriteria { get; set; }

        public string LicenseCode { get; set; }

        /// <summary>
        /// A list of codes next to the single LicenseCode; it stays null unless set.
        /// </summary>
        public List<string> LicenseCodes { get; set; }

        public string CustomerCode { get; set; }

        public string CustomerSerial { get; set; }

        public string TableName { get; set; }

        public int? RelatedId { get; set; }

        public eState? State { get; set; }

        /// <summary>
        /// Expiry and entry ranges use nullable bounds that can be set one at a time.
        /// </summary>
        public DateTime? ExpirationDateFrom { get; set; }
        public DateTime? ExpirationDateTo { get; set; }

        public DateTime? EntryFrom { get; set; }
        public DateTime? EntryTo { get; set; }

        #endregion Properties
    }
}
