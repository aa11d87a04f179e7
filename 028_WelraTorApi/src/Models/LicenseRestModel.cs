/*
 * Describes a license with its code and type, attributes, activation counts, customer data, the
 * TableName and RelatedId it is tied to, a state, dates, a QR code string and XData. The customer
 * appears three ways: CustomerOid, CustomerDenomination and the optional Customer object.
 * Attributes starts null, not empty.
 */
using WelraTor.Api.Support;
using System;
using System.Collections.Generic;

namespace WelraTor.Api.Models
{
    public class LicenseRestModel
    {
        #region Properties
        // Public Attributes
        public int Oid { get; set; }
        public string LicenseCode { get; set; }
        public eLicenseType LicenseType { get; set; }
        public List<LicenseAttributeRestModel> Attributes { get; set; }
        /// <summary>
        /// TotalActivations is a number and TotalActivationsComputed a separate string; nothing
        /// here links them, so each is set on its own.
        /// </summary>
        public int TotalActivations { get; set; }
        public string TotalActivationsComputed { get; set; }
        public int CurrentActivations { get; set; }
        public string CustomerCode { get; set; }
        public string CustomerSerial { get; set; }
        public string TableName { get; set; }
        public int RelatedId { get; set; }
        public Support.Support.eState State { get; set; }
        public DateTime? ExpirationDate { get; set; }
        public DateTime Entry { get; set; }
        public string QrCode { get; set; }
        public bool IsDevice { get; set; }
        public int CustomerOid { get; set; }
        public string CustomerDenomination { get; set; }
        public PersonRestModel Customer { get; set; }
        public string XData { get; set; }

        #endregion

        /// <summary>
        /// Software is 0 and the default; Device and Cloud follow as 1 and 2.
        /// </summary>
        public enum eLicenseType
        {
            Software = 0,
            Device,
            Cloud
        }
    }
}
