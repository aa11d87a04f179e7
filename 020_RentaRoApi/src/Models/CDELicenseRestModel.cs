namespace RentaRo.Api.Models
{
    public class CDELicenseRestModel
    {
        /// <summary>
        /// Indicates the memory space
        /// </summary>
        public long TotalSpace { get; set; }

        /// <summary>
        /// Indicates space usage
        /// </summary>
        public long SpaceUsage { get; set; }

        /// <summary>
        /// Indicates usable space
        /// </summary>
        public long SpaceFree { get; set; }

        /// <summary>
        /// Indica il numerto massimo di progetti associabili
        /// </summary>
        public int MaxProject { get; set; }

        /// <summary>
        /// Indicates the number of projects associated with the user
        /// </summary>
        public int ProjectCount { get; set; }

        /// <summary>
        /// Indicates the number of projects available
        /// </summary>
        public int ProjectAvailable { get; set; }

        /// <summary>
        /// Indicate the maximum upload limit
        /// </summary>
        public long LimitUpload { get; set; }
    }
}
