/*
 * Describes a tracked visitor: session, visitor kind and id, IP, screen resolution, user agent,
 * visit count, and first and last action dates. It also holds city, address, coordinates, entry
 * time and device.
 */
using System;

namespace WelraTor.Api.Models
{
    /// <summary>
    /// Definizione del model del singolo Record
    /// </summary>
    public class VisitorRestModel
    {
        public Int32 Oid { get; set; }
        public string VisitorSession { get; set; }
        public eVisitorType VisitorType { get; set; }
        public Int32 VisitorOid { get; set; }
        public string IpAddress { get; set; }
        public string ScreenResolution { get; set; }
        public string UserAgent { get; set; }
        public Int32 VisitsCount { get; set; }
        public DateTime FirstActionDate { get; set; }
        public DateTime LastActionDate { get; set; }
        public GeoCityRestModel GeoCity { get; set; }
        public string Address { get; set; }
        /// <summary>
        /// Latitude and Longitude are nullable, so a visitor without coordinates carries null
        /// instead of 0.
        /// </summary>
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
        public DateTime Entry { get; set; }
        public DeviceRestModel Device { get; set; }

        #region Property
        /// <summary>
        /// Every member has an explicit number, so reordering them does not change the stored or
        /// serialized values.
        /// </summary>
        public enum eVisitorType
        {
            User = 0,
            Person = 1,
            Guest = 2
        }
        #endregion
    }
}
