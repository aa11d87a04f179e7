/*
 * Stores an NTRIP profile: connection fields are plain properties, and a MountPointDataModel is
 * kept inside the inherited XData string under MOUNTPOINT_DATA_XDATA_KEY. The MountPointData
 * getter reads that entry into a private cache, and the setter replaces the cache and rewrites the
 * entry through UpdateXData.
 */
using VelriLix;

using MapMobData.Net.Models;
using MapMobData.Net.VA;

using Newtonsoft.Json;

namespace MapMobData.Net.Entities
{
    public class DbNtripProfile : DbBase
    {
        public const string MOUNTPOINT_DATA_XDATA_KEY = "MOUNTPOINT_DATA";

        public enum eNtripType
        {
            CLIENT,
            SERVER,
        }

        public const string NTRIP_FILE_EXTENSION = "ntrip";

        private MountPointDataModel mMountPointData = null;

        public string Name { get; set; } = string.Empty;
        public string Host { get; set; } = string.Empty;
        public string Port { get; set; } = string.Empty;
        public string Mountpoint { get; set; } = string.Empty;
        public string Username { get; set; } = string.Empty;
        public string Password { get; set; } = string.Empty;
        public DbNtripProfile()
        {
            EntityName = "ntripProfile";
        }

        public eNtripType NtripType { get; set; } 

        /// <summary>
        /// Left out of JSON; the value reaches a serialized profile only through the XData string.
        /// </summary>
        [JsonIgnore]
        public MountPointDataModel MountPointData
        {
            get
            {
                // A read happens only while the cache is null, so if the entry is absent every get
                // repeats the lookup.
                if (mMountPointData == null)
                {
                    VelriLix.XData.Get(XData, MOUNTPOINT_DATA_XDATA_KEY, out mMountPointData);
                }
                return mMountPointData;
            }
            set
            {
                this.mMountPointData = value;
                this.UpdateXData(ref mMountPointData, MOUNTPOINT_DATA_XDATA_KEY);
            }
        }
    }
}
