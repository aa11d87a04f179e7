/*
 * Extends registration data with a user's record id, names, time zone, phone, group data,
 * confirmation flags, token and companies. It also reports whether the record is new.
 */
using System;
using System.Collections.Generic;

namespace WelraTor.Api.Models
{
    /// <summary>
    /// Definizione del model del singolo Record
    /// </summary>
    public class UserRestModel : RegisterRestModel
    {
        #region public property

        public Int32 Oid { get; set; }

        public string Title { get; set; }
        public string Name { get; set; }
        public string Surname { get; set; }
        /// <summary>
        /// Resolved again on every read from TimeZoneId. A null or empty id gives null, and an id
        /// the system does not know makes FindSystemTimeZoneById throw TimeZoneNotFoundException.
        /// </summary>
        public TimeZoneInfo TimeZone => string.IsNullOrEmpty(TimeZoneId) ? null : TimeZoneInfo.FindSystemTimeZoneById(TimeZoneId);
        public string TimeZoneId { get; set; }
        public string Phone { get; set; }
        public bool IsMapGenerated { get; set; }
        /// <summary>
        /// Group ids and names are single strings, not lists.
        /// </summary>
        public string GroupOids { get; set; }
        public string GroupNames { get; set; }
        public bool? IsAccountConfirmed { get; set; }
        public string Token { get; set; }
        public bool? IsMobileConfirmed { get; set; }

        public List<CompanyRestModel> Companies { get; set; } = new List<CompanyRestModel>();



        #endregion

        #region public function

        /// <summary>
        /// New means Oid is zero or negative. For example, a freshly built model with the default
        /// Oid of 0 counts as new.
        /// </summary>
        public bool IsNew() => Oid < 1;

        #endregion
    }
}
