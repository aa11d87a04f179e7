/*
 * Deployment search filters by name, alias, URL, state, owner ids, cloud and cluster, with Entry
 * and Update date ranges.
 */
using RentaRo.Api.Support;
using System;
using WelraTor.Api.Models;

namespace RentaRo.Api.Models
{
    public class CloudDeploymentRestModelSearchCriteria : BaseSearchCriteriaRestModel
    {
    
        public string Name { get; set; }

        public string Alias { get; set; }

        public string Url { get; set; }

        public CloudDeploymentRestModel.eDeploymentState? DeploymentState { get; set; } = null;

        public int? UserOid { get; set; } = null;

        public int? PersonOid { get; set; } = null;

        /// <summary>
        /// PersonCriteria nests a full person search, null by default, beside the simpler PersonOid
        /// filter.
        /// </summary>
        public PersonRestModelSearchCriteria PersonCriteria { get; set; } = null;

        public int? CloudOid { get; set; }

        public int? CloudClusterOid { get; set; }

        public DateTime? EntryFrom { get; set; } = null;

        public DateTime? EntryTo { get; set; } = null;

        public DateTime? UpdateFrom { get; set; } = null;

        public DateTime? UpdateTo { get; set; } = null;
    }
}
