/*
 * Describes a deployment tied to a user, a person, a cloud and a cluster. Most of these links are
 * held both as an Oid and as a nested model that may be left null.
 */
using System;
using WelraTor.Api.Models;

namespace RentaRo.Api.Models
{
    public class CloudDeploymentRestModel
    {
        public int Oid { get; set; }

        public string Name { get; set; }

        public string Alias { get; set; }

        public eDeploymentState DeploymentState { get; set; }

        public DateTime Entry { get; set; }

        public DateTime Update { get; set; }

        public string Url { get; set; }

        public string XData { get; set; }

        public int UserOid { get; set; }

        public int PersonOid { get; set; }

        public PersonRestModel Person { get; set; }

        public int CloudOid { get; set; }

        public CloudRestModel Cloud { get; set; }
    
        public int CloudClusterOid { get; set; }

        public CloudClusterRestModel CloudCluster { get; set; }

        /// <summary>
        /// NotPublished is 0, so a new deployment starts in that state unless set. The other states
        /// are Pending, Published, Deactivated, Failed and Deleted.
        /// </summary>
        public enum eDeploymentState
        {
            NotPublished = 0,
            Pending = 1,
            Published = 2,
            Deactivated = 3,
            Failed = 4,
            Deleted = 5
        }
    }
}
