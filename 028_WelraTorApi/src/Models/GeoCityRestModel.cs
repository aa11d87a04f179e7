/*
 * Describes a place by zip code, name, province, region and nation, with their codes and decimal
 * coordinates. LocationType tells which of those levels the entry stands for.
 */
namespace WelraTor.Api.Models
{
    public class GeoCityRestModel
    {
        #region Properties
        public int Oid { get; set; }
        public string ZipCode { get; set; }
        public string Name { get; set; }
        public string Province { get; set; }
        public string ProvinceCode { get; set; }
        public string Region { get; set; }
        public string RegionCode { get; set; }
        public string NationCode { get; set; }
        public string Nation { get; set; }
        public decimal Latitude { get; set; }
        public decimal Longitude { get; set; }
        public LocType LocationType { get; set; }

        #endregion

        /// <summary>
        /// The members number implicitly from City = 0, so Province is 1, Region 2 and Nation 3.
        /// Inserting a member would shift every number after it.
        /// </summary>
        public enum LocType
        {
            City = 0,
            Province,
            Region,
            Nation,
        }
    }
}
