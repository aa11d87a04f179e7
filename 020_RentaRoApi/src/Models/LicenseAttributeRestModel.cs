/*
 * One named license attribute with a default value, a current value, a rule for applying new
 * values, a reset period and an optional validity window.
 */
using RentaRo.Api.Support;
using System;
using static RentaRo.Api.Support.Support;

namespace RentaRo.Api.Models
{
    public class LicenseAttributeRestModel
    {
        public string Name { get; set; }

        public string DefaultValue { get; set; }

        /// <summary>
        /// Overwrite is the first member, so it is the default behavior.
        /// </summary>
        public eValueBehavior ValueBehavior { get; set; }

        public string CurrentValue { get; set; }

        public int LicenseOid { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// None is the first member, so an unset ResetPeriod reads as None.
        /// </summary>
        public eResetPeriod ResetPeriod { get; set; }

        public int Oid { get; set; }

        public int AttributeValueOid { get; set; }

        /// <summary>
        /// StartDate and EndDate are nullable, so either end of the window may be open.
        /// </summary>
        public DateTime? StartDate { get; set; }

        public DateTime? EndDate { get; set; }

        #region Enum

        public enum eResetPeriod
        {
            None,
            Day,
            Week,
            Month,
            Year,
        }
        public enum eValueBehavior
        {
            Overwrite,
            Sum
        }

        #endregion Enum
    }
}
