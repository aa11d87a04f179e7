/*
 * Holds a project: its name and location, publication flag, note, customer, owner and company ids,
 * plugin type, state, the TableName and RelatedId it is tied to, and its entry and update times.
 */
using System;

namespace WelraTor.Api.Models
{
    public class ProjectRestModel
    {
        #region Methods
        /// <summary>
        /// An Oid of 0 or below counts as new; for example, a default instance with Oid 0 returns
        /// true.
        /// </summary>
        public bool IsNew()
        {
            return Oid < 1;
        }
        #endregion
        #region Properties
        public int Oid { get; set; }
        public DateTime Entry { get; set; }
        public DateTime Update { get; set; }
        public string Name { get; set; }
        public string City { get; set; }
        public string Province { get; set; }
        public string Cap { get; set; }
        public string Address { get; set; }
        public bool IsPublished { get; set; }
        public string Note { get; set; }
        public int CustomerOid { get; set; }
        public int PluginType { get; set; }
        public int OwnerOid { get; set; }
        public string OwnerDenomination { get; set; }
        public int CompanyOid { get; set; }
        /// <summary>
        /// State here is a plain int, not the Support.Support.eState that
        /// ProjectRestModelSearchCriteria filters on.
        /// </summary>
        public int State { get; set; }
        public string TableName { get; set; }
        public int RelatedId { get; set; }
        #endregion
    }
}
