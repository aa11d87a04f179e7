/*
 * Records the activation of a license on a hardware key: the license code, product name and key
 * id, the customer codes and Oid, the TableName and RelatedId it is tied to, a state and the entry
 * time.
 */
using WelraTor.Api.Support;
using System;

namespace WelraTor.Api.Models
{
    public class LicenseHardwareKeyActivationRestModel
    {
        #region Methods

        #endregion

        #region Properties
        public int Oid { get; set; }
        public string LicenseCode { get; set; }
        public string ProductName { get; set; }
        public string HardwareKeyId { get; set; }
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
