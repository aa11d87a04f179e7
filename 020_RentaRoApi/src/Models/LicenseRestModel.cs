/*
 * A license with customer link, owner reference, state, expiry and entry dates, QR code, type,
 * attributes and activation counts. It also carries a full Customer model and raw XData.
 */
using System;
using System.Collections.Generic;
using RentaRo.Api.Support;
using static RentaRo.Api.Support.Support;
using WelraTor.Api.Models;

namespace RentaRo.Api.Models
{
    public class LicenseRestModel
    {
        #region Constructors

        #endregion Constructors

        #region Properties

        public int Oid { get; set; }

        public string LicenseCode { get; set; }

        public string CustomerCode { get; set; }

        public string CustomerSerial { get; set; }

        public string TableName { get; set; }

        public int RelatedId { get; set; }

        public eState State { get; set; }

        public DateTime? ExpirationDate { get; set; }

        public DateTime Entry { get; set; }

        public string QrCode { get; set; }

        public bool IsDevice { get; set; }

        /// <summary>
        /// Qualified explicitly to this class's enum: Software is its first member and so the
        /// default, unlike the Demo default of the activation enum.
        /// </summary>
        public LicenseRestModel.eLicenseType LicenseType { get; set; }

        /// <summary>
        /// Not initialized, so Attributes is null unless filled.
        /// </summary>
        public List<LicenseAttributeRestModel> Attributes { get; set; }

        /// <summary>
        /// TotalActivations is an int and TotalActivationsComputed a separate string; neither is
        /// derived from the other here.
        /// </summary>
        public int TotalActivations { get; set; }

        public string TotalActivationsComputed { get; set; }

        public int CurrentActivations { get; set; }

        #region Enum

        public enum eLicenseType
        {
            Software,
            Device,
            Cloud,
        }

        #endregion Enum

        #endregion Properties

        #region Foreign Properties

        public int CustomerOid { get; set; }

        public string CustomerDenomination { get; set; }

        /// <summary>
        /// Full customer object alongside CustomerOid and CustomerDenomination; nothing here keeps
        /// them consistent.
        /// </summary>
        public PersonRestModel Customer { get; set; }

        public string XData { get; set; }

        #endregion Foreign Properties
    }
}
