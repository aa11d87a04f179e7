/*
 * Describes a device as seen by the API: identifiers, optional coordinates, user agent, access
 * times, project and layer links, a device type and a state. The class holds no logic;
 * DeviceHolderRestModel refers to its nested type enum.
 */
using RentaRo.Api.Support;
using System;
using System.Dynamic;
using static RentaRo.Api.Support.Support;

namespace RentaRo.Api.Models
{
    public class DeviceRestModel
    {
        #region Constructors

        #endregion

        #region Properties

        public int Oid { get; set; }

        public string Identifier { get; set; }

        public string Name { get; set; }

        public string Serial { get; set; }

        /// <summary>
        /// Coordinates are nullable, so a device without a position differs from one at zero.
        /// </summary>
        public double? Latitude { get; set; }

        public double? Longitude { get; set; }

        public double? Altitude { get; set; }

        public string UserAgent { get; set; }

        public string Location { get; set; }

        /// <summary>
        /// FirstAccess and LastAccess are non-nullable and read as DateTime.MinValue until set.
        /// </summary>
        public DateTime FirstAccess { get; set; }

        public DateTime LastAccess { get; set; }

        public int ProjectOid { get; set; }

        public int LayerOid { get; set; }

        public eDeviceType Type { get; set; }

        public eState State { get; set; }

        #region Enum

        /// <summary>
        /// Undefined is the first member, so an unset Type reads as Undefined.
        /// </summary>
        public enum eDeviceType
        {
            Undefined,
            Radon,
            Temperature,
            Humidity,
            Instanteat,
            Browser,
            App
        }

        #endregion Enum

        #endregion
    }
}
