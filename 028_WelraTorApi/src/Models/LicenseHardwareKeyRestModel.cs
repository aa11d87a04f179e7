/*
 * Binds a license code to a hardware key id and a MAC address for one customer, known by code,
 * serial and Oid. It also holds the TableName and RelatedId it is tied to, a state and the entry
 * time.
 */
using WelraTor.Api.Support;
using System;

namespace WelraTor.Api.Models
{
    public class LicenseHardwareKeyRestModel
    {
        #region Methods

        #endregion

        #region Properties
        public int Oid { get; set; }
        public string LicenseCode { get; set; }
        public string HardwareKeyId { get; set; }
        public string MacAddress { get; set; }
        public string CustomerCode { get; set; }
        public string CustomerSerial { get; set; }
        public string TableName { get; set; }
        public int RelatedId { get; set; }
        public Support.Support.eState State { get; set; }
        public DateTime Entry { get; set; }
        public int CustomerOid { get; set; }
        #endregion


    }
}
