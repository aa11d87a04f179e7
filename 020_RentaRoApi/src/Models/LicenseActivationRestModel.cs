/*
 * One license activation: license code and serial, MAC address, license type, nation and customer
 * codes, an owner reference through TableName and RelatedId, state and entry time. The nested
 * eLicenseType is separate from LicenseRestModel.eLicenseType.
 */
using System;
using RentaRo.Api.Support;
using static RentaRo.Api.Support.Support;

namespace RentaRo.Api.Models
{
    public class LicenseActivationRestModel
    {
        #region Constructors

        #endregion Constructors

        #region Properties

        public int Oid { get; set; }

        public string LicenseCode { get; set; }

        public string MacAddress { get; set; }

        public string LicenseSerial { get; set; }

        public eLicenseType LicenseType { get; set; }

        public string NationCode { get; set; }

        public string CustomerCode { get; set; }

        public string CustomerSerial { get; set; }

        public string TableName { get; set; }

        public int RelatedId { get; set; }

        public eState State { get; set; }

        public DateTime Entry { get; set; }

        #region Enum

        /// <summary>
        /// Demo is the first member, so an unset LicenseType reads as Demo.
        /// </summary>
        public enum eLicenseType
        {
            Demo,
            Full,
            Demo_No_Customer
        }

        #endregion Enum

        #endregion Properties

        #region Foreign Properties

        /// <summary>
        /// CustomerOid is held alongside CustomerCode and CustomerSerial; nothing here keeps them
        /// consistent.
        /// </summary>
        public int CustomerOid { get; set; }

        #endregion Foreign Properties
    }
}
