/*
 * Records one license activation: the license code and serial, the MAC address, the license type,
 * the customer codes and Oid, the TableName and RelatedId it belongs to, a state and the entry
 * time.
 */
using WelraTor.Api.Support;
using System;

namespace WelraTor.Api.Models
{
    public class LicenseActivationRestModel
    {
        #region Methods

        #endregion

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
        public Support.Support.eState State { get; set; }
        public DateTime Entry { get; set; }
        public int CustomerOid { get; set; }

        #endregion

        /// <summary>
        /// Demo is 0, Full takes 1 implicitly, and Demo_No_Customer is pinned to 2. This enum is
        /// separate from LicenseRestModel.eLicenseType, which uses the same numbers for different
        /// members.
        /// </summary>
        public enum eLicenseType
        {
            Demo = 0,
            Full,
            Demo_No_Customer = 2
        }
    }
}
