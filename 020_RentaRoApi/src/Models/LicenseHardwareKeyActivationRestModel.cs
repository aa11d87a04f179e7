/*
 * Activation of a license on a hardware key, with product name, customer codes, owner reference,
 * state and entry time.
 */
using System;
using RentaRo.Api.Support;
using static RentaRo.Api.Support.Support;

namespace RentaRo.Api.Models
{
    public class LicenseHardwareKeyActivationRestModel
    {
        #region Constructors

        #endregion Constructors

        #region Properties

        public int Oid { get; set; }

        public string LicenseCode { get; set; }

        public string ProductName { get; set; }

        public string HardwareKeyId { get; set; }

        public string CustomerCode { get; set; }

        public string CustomerSerial { get; set; }

        public string TableName { get; set; }

        public int RelatedId { get; set; }

        public eState State { get; set; }

        /// <summary>
        /// Non-nullable, so it reads as DateTime.MinValue when unset.
        /// </summary>
        public DateTime Entry { get; set; }

        #endregion Properties

        #region Foreign Properties

        /// <summary>
        /// Held apart from the customer codes above.
        /// </summary>
        public int CustomerOid { get; set; }

        #endregion Foreign Properties
    }
}
