/*
 * Holds a postal address as six strings with explicit camel-case JSON names; MapMobProject stores
 * one inside XData under the ADDRESS_DATA key.
 */
using Newtonsoft.Json;

namespace MapMobData.Net.Models
{
    public class AddressDataModel
    {
        [JsonProperty("address")]
        public string Address { get; set; }

        [JsonProperty("streetNumber")]
        public string StreetNumber { get; set; }

        [JsonProperty("zip")]
        public string Zip { get; set; }

        [JsonProperty("city")]
        public string City { get; set; }

        [JsonProperty("province")]
        public string Province { get; set; }

        [JsonProperty("nation")]
        public string Nation { get; set; }
    }
}
