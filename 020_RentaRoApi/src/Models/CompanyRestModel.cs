/*
 * Company master data: identity, tax and VAT codes, address, contacts, state and the Cassa values,
 * plus attached files and categories. Two members are computed rather than stored: TimeZone is
 * resolved from TimeZoneId on every read, and IsNew reports whether Oid has been assigned. The
 * attachment and category lists start empty, so code can add items without a null check.
 */
using System;
using System.Collections.Generic;
using RentaRo.Api.Support;
using static RentaRo.Api.Support.Support;
using WelraTor.Api.Models;

namespace RentaRo.Api.Models
{
    public class CompanyRestModel
    {
        #region Constructors

        #endregion Constructors

        #region Properties

        public int Oid { get; set; }

        public string Code { get; set; }

        public PersonRestModel.eTypeLegal TypeLegal { get; set; }

        /// <summary>
        /// Looks up the zone on every read; a null or empty TimeZoneId gives null, while an id the
        /// system does not know makes FindSystemTimeZoneById throw TimeZoneNotFoundException.
        /// </summary>
        public TimeZoneInfo TimeZone => !string.IsNullOrEmpty(TimeZoneId) ? TimeZoneInfo.FindSystemTimeZoneById(TimeZoneId) : null;

        public string TimeZoneId { get; set; }

        public string Denomination { get; set; }

        public string Name { get; set; }

        public string VatPrefix { get; set; }

        public string ManagerTitle { get; set; }

        public string ManagerName { get; set; }

        public string ManagerSurname { get; set; }

        public string Nation { get; set; }

        public string NationCode { get; set; }

        public string CivicNumber { get; set; }

        public string City { get; set; }

        public string Province { get; set; }

        public string ZipCode { get; set; }

        public string Address { get; set; }

        public string TaxCode { get; set; }

        public string VAT { get; set; }

        public string Telephone { get; set; }

        public string Mobile { get; set; }

        public string Fax { get; set; }

        public string Email { get; set; }

        public string Pec { get; set; }

        public string Description { get; set; }

        public string Serial { get; set; }

        public eState State { get; set; }

        /// <summary>
        /// Nullable, so an absent percentage differs from 0.
        /// </summary>
        public System.Nullable<double> CassaPerc { get; set; }

        public System.Nullable<int> CassaTipo { get; set; }

        /// <summary>
        /// Non-nullable, so an unset Entry reads as DateTime.MinValue.
        /// </summary>
        public System.DateTime Entry { get; set; }

        public int? BankId { get; set; }

        public bool IsMapGenerated { get; set; }

        /// <summary>
        /// Any Oid below 1 counts as new: Oid 0 or -3 gives true, while Oid 7 gives false.
        /// </summary>
        public bool IsNew() => Oid < 1;

        #endregion Properties

        #region Foreign properties

        /// <summary>
        /// Starts as an empty list; it is only null if a caller assigns null.
        /// </summary>
        public List<AttachmentRestModel> Attachments { get; set; } = new List<AttachmentRestModel>();

        public List<CategoryRestModel> Categories { get; set; } = new List<CategoryRestModel>();

        #endregion Foreign properties
    }
}
