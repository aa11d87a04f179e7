/*
 * Gathers what is known about the current visitor: identity, device and authentication state,
 * company, session, groups, admin flag, access list, tokens, position and notification topic. Two
 * members are computed rather than stored: TimeZone resolves TimeZoneId through the system time
 * zone list on every read, and Logged derives from Type.
 */
using WelraTor.Api.Support;
using System;
using System.Collections.Generic;

namespace WelraTor.Api.Models
{
    public class MPVisitorRestModel
    {
        #region Properties
        public int Oid { get; set; }
        public eVisitorType Type { get; set; }
        public string Title { get; set; }
        public string Name { get; set; }
        public string Surname { get; set; }
        public string Nickname { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string Denomination { get; set; }
        public string Email { get; set; }
        public string TaxCode { get; set; }
        public string LicSerial { get; set; }
        public AddressRestModel Address { get; set; }
        public TimeZoneInfo TimeZone
        {
            get
            {
                // A null or empty TimeZoneId gives null. An id the system does not recognize makes
                // FindSystemTimeZoneById throw TimeZoneNotFoundException.
                if (!string.IsNullOrEmpty(TimeZoneId))
                {
                    return TimeZoneInfo.FindSystemTimeZoneById(TimeZoneId);
                }
                return null;
            }
        }
        public string TimeZoneId { get; set; }
        /// <summary>
        /// Gender is nullable here, so an unknown gender stays null instead of reading as Male, the
        /// 0 member.
        /// </summary>
        public PersonRestModel.eGenderPerson? Gender { get; set; }
        public int NationOid { get; set; }
        public bool IsMobileConfirmed { get; set; }
        public int DeviceOid { get; set; }
        public DeviceRestModel.eDeviceType DeviceType { get; set; }
        public int DeviceHolderOid { get; set; }
        public DeviceHolderRestModel.eAuthenticationState AuthState { get; set; }
        public int CompanyOid { get; set; }
        public string SessionId { get; set; }
        public string Company { get; set; }
        public string DeviceIdentifier { get; set; }
        public List<int> Groups { get; set; }
        public bool IsAdmin { get; set; }
        public List<AclLightRestModel> Acl { get; set; }
        public string Token { get; set; }
        public string JwtToken { get; set; }
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
        public double? Altitude { get; set; }
        /// <summary>
        /// Confirmed starts true, so a visitor counts as confirmed unless a caller sets it to
        /// false.
        /// </summary>
        public bool Confirmed { get; set; } = true;
        public string NotificationTopic { get; set; }
        public bool IsTwoFactorAuth { get; set; }
        public bool Logged
        {
            get
            {
                // Only Guest yields false; User and Person yield true. Because User is the 0
                // member, a new instance with no Type set reports Logged as true.
                if(Type == eVisitorType.Guest)
                {
                    return false;
                }
                return true;
            }
        }

        #endregion
        #region Properties
        public enum ProfileLevel
        {
            Base = 0,
            Standard,
            Profile1,
            Profile2,
        }

        public enum eVisitorType
        {
            User = 0,
            Person,
            Guest,
        }
        #endregion
    }
}
