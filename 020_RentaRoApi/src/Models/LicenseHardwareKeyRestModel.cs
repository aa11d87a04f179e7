/*
 * A hardware key bound to a license, recording key id, MAC address, customer codes, owner
 * reference, state and entry time.
 */
using System;
using RentaRo.Api.Support;
using static RentaRo.Api.Support.Support;

namespace RentaRo.Api.Models
{
    public class LicenseHardwareKeyRestModel
    {
        #region Constructors

        #endregion Constructors

        #region Properties

        public int Oid { get; set; }

        public string LicenseCode { get; set; }

        public string HardwareKeyId { get; set; }

        /// <summary>
        /// Stored here but not in the activation model.
        /// </summary>
        public string MacAddress { get; set; }

        public string CustomerCode { get; set; }

        public string CustomerSerial { get; set; }

        public string TableName { get; set; }

        public int RelatedId { get; set; }

        public eState State { get; set; }

        /// <summary>
        /// Reads as DateTime.MinValue when unset.
        /// </summary>
        public DateTime Entry { get; set; }

        #endregion Properties

        #region Foreign Properties

        public int CustomerOid { get; set; }

        #endregion Foreign Properties
    }
}
