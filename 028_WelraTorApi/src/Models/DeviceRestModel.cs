/*
 * Describes a device with its identity, optional position, user agent, access times, project and
 * layer ids, type and state. The coordinates are nullable doubles, so a missing position stays
 * null rather than reading as 0,0. FirstAccess and LastAccess are non-nullable and read
 * DateTime.MinValue until set.
 */
using WelraTor.Api.Support;
using System;

namespace WelraTor.Api.Models
{
    public class DeviceRestModel
    {
        #region Methods
        #endregion
        #region Properties
        // Public Attributes
        public int Oid { get; set; }
        public string Identifier { get; set; }
        public string Name { get; set; }
        public string Serial { get; set; }
        //Custom Attributes
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
        public double? Altitude { get; set; }
        public string UserAgent { get; set; }
        public string Location { get; set; }
        public DateTime FirstAccess { get; set; }
        public DateTime LastAccess { get; set; }
        public int ProjectOid { get; set; }
        public int LayerOid { get; set; }
        public eDeviceType Type { get; set; }
        public Support.Support.eState State { get; set; }
        #endregion

        /// <summary>
        /// Type defaults to Undefined, the 0 member; the other members carry the fixed numbers 1 to
        /// 6.
        /// </summary>
        public enum eDeviceType
        {
            Undefined = 0,
            Radon = 1,
            Temperature = 2,
            Humidity = 3,
            Instanteat = 4,
            Browser = 5,
            App = 6,
        }
    }
}
