/*
 * Place records with a location type and decimal coordinates, plus criteria for looking them up by
 * nation, zip, name, region or province. GeoCityRestModel is partial and is split over two
 * declarations in this file; the second adds only the LocType enum.
 */
using RentaRo.Api.Support;

namespace RentaRo.Api.Models
{
    public partial class GeoCityRestModel
    {
        #region Constructors

        #endregion Constructors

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

        /// <summary>
        /// Latitude and Longitude are decimal, unlike DeviceRestModel, which uses nullable double.
        /// </summary>
        public decimal Latitude { get; set; }

        public decimal Longitude { get; set; }

        public LocType LocationType { get; set; }

        #endregion Properties
    }

    public class GeoCityRestModelSearchCriteria
    {
        #region Constructors

        #endregion Constructors

        #region Properties

        /// <summary>
        /// A plain int, so an unset Oid reads as 0 rather than null.
        /// </summary>
        public int Oid { get; set; }

        public string NationCode{ get; set; }

        public string ZipCode { get; set; }

        public string Name { get; set; }

        public string Region { get; set; }

        public string RegionCode { get; set; }

        public string Province { get; set; }

        public string ProvinceCode { get; set; }

        /// <summary>
        /// Take and From read as 0 when not given.
        /// </summary>
        public int Take { get; set; }

        public int From { get; set; }

        #endregion Properties
    }

    public partial class GeoCityRestModel
    {
        #region Enum

        /// <summary>
        /// City is the first member, so an unset LocationType reads as City.
        /// </summary>
        public enum LocType
        {
            City,
            Province,
            Region,
            Nation
        }

        #endregion Enum
    }
}
