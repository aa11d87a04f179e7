/*
 * Holds a company record as settable properties plus two computed members: IsNew reads Oid, and
 * TimeZone resolves TimeZoneId against the operating system's time zone list on each read.
 * Attachments and Categories start as empty lists, so a new instance can be added to without a
 * null check.
 */
using WelraTor.Api.Support;
using System;
using System.Collections.Generic;

namespace WelraTor.Api.Models
{
    public class CompanyRestModel
    {
        #region Methods
        /// <summary>
        /// Returns true when Oid is 0 or negative. A freshly built instance has the default Oid of
        /// 0 and so returns true; any Oid of 1 or more counts as existing.
        /// </summary>
        public bool IsNew()
        {
            return Oid < 1;
        }
        #endregion
        #region Properties
        public List<AttachmentRestModel> Attachments { get; set; } = new List<AttachmentRestModel>();
        public List<CategoryRestModel> Categories { get; set; } = new List<CategoryRestModel>();
        public int Oid { get; set; }
        public string Denomination { get; set; }
        public string VatPrefix { get; set; }
        public string City { get; set; }
        public string Province { get; set; }
        public string ZipCode { get; set; }
        public string TaxCode { get; set; }
        public string VAT { get; set; }
        public string Telephone { get; set; }
        public string Mobile { get; set; }
        public string Fax { get; set; }
        public Support.Support.eState State { get; set; }
        public DateTime Entry { get; set; }
        public string Email { get; set; }
        public string Address { get; set; }
        public string Code { get; set; }
        public PersonRestModel.eTypeLegal TypeLegal { get; set; }
        public TimeZoneInfo TimeZone
        {
            get
            {
                // A null or empty TimeZoneId yields null without a lookup. A non-empty id the
                // system does not know makes FindSystemTimeZoneById throw
                // TimeZoneNotFoundException. Nothing is cached, so the lookup repeats on every
                // read.
                if (!string.IsNullOrEmpty(TimeZoneId))
                {
                    return TimeZoneInfo.FindSystemTimeZoneById(TimeZoneId);
                }
                return null;
            }
        }
        public string TimeZoneId { get; set; }
        public string Name { get; set; }
        public string ManagerTitle { get; set; }
        public string ManagerName { get; set; }
        public string ManagerSurname { get; set; }
        public string Nation { get; set; }
        public string NationCode { get; set; }
        public string CivicNumber { get; set; }
        public string Pec { get; set; }
        public string Description { get; set; }
        public string Serial { get; set; }
        public double? CassaPerc { get; set; }
        public int? CassaTipo { get; set; }
        public int? BankId { get; set; }
        public bool IsMapGenerated { get; set; }
        #endregion
    }
}
