/*
 * Filters places by nation, zip, name, region and province fields, with Take and From for paging.
 * Oid is a plain int, so leaving it unset gives 0.
 */
namespace WelraTor.Api.Models
{
    public class GeoCityRestModelSearchCriteria
    {
        #region Properties
        public int Oid { get; set; }
        public string NationCode { get; set; }
        public string ZipCode { get; set; }
        public string Name { get; set; }
        public string Region { get; set; }
        public string RegionCode { get; set; }
        public string Province { get; set; }
        public string ProvinceCode { get; set; }
        public int Take { get; set; }
        public int From { get; set; }
        #endregion
    }
}
