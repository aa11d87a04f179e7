/*
 * Describes a cloud with its URL, a raw XData string, a state and a nested remote-access
 * Configuration.
 */
using System;

namespace RentaRo.Api.Models
{
    public class CloudRestModel
    {
        public int Oid { get; set; }

        public string Name { get; set; }

        public string Url { get; set; }

        public string XData { get; set; }

        public CloudRestModel.eCloudType CloudType { get; set; }

        public Support.Support.eState State { get; set; }

        public DateTime Entry { get; set; }

        public DateTime Update { get; set; }

        public CloudConfigurationRestModel Configuration { get; set; }

        /// <summary>
        /// Shared is 0, the value CloudType takes when never assigned.
        /// </summary>
        public enum eCloudType
        {
            Shared = 0,
            Dedicated = 1,
            Clustered = 2
        }
    }
}
