/*
 * Describes one named license attribute: its default and current value, its value behavior and
 * reset period, start and end dates, and the ids of its license and of its value record.
 */
using WelraTor.Api.Support;
using System;

namespace WelraTor.Api.Models
{
    public class LicenseAttributeRestModel
    {
        #region Methods
        #endregion
        #region Properties
        public int Oid { get; set; }
        public string Name { get; set; }
        public string DefaultValue { get; set; }
        public eValueBehavior ValueBehavior { get; set; }
        public string CurrentValue { get; set; }
        public int LicenseOid { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// The initializer sets None, which already equals the default 0 value; Day through Year
        /// follow as 1 to 4.
        /// </summary>
        public eResetPeriod ResetPeriod { get; set; } = eResetPeriod.None;
        public int AttributeValueOid { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        #endregion
        public enum eResetPeriod
        {
            None = 0,
            Day,
            Week,
            Month,
            Year
        }

        /// <summary>
        /// Overwrite is 0 and so the default for ValueBehavior; Sum is 1.
        /// </summary>
        public enum eValueBehavior
        {
            Overwrite = 0,
            Sum
        }
    }
}
