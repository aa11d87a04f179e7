/*
 * Describes a cluster inside a cloud, with its URL, a cap on deployments, a driver choice and raw
 * XData and DriverConfig strings.
 */
using RentaRo.Api.Support;
using System;

namespace RentaRo.Api.Models
{
    public class CloudClusterRestModel
    {
        public int Oid { get; set; }

        public string Name { get; set; }

        public string Url { get; set; }

        public int MaxDeployments { get; set; }

        public eDriver Driver { get; set; }

        public int CloudOid { get; set; }

        public string XData { get; set; }

        public string DriverConfig { get; set; }

        public Support.Support.eState State { get; set; }

        public DateTime Entry { get; set; }

        public DateTime Update { get; set; }

        /// <summary>
        /// None is 0, so a cluster whose Driver is never set reads as None.
        /// </summary>
        public enum eDriver
        {
            None = 0,
            PleskRest = 1
        }
    }
}
