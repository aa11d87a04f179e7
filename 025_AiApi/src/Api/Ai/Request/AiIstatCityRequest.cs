/*
 * Asks for city figures by city name and year. The City object is excluded when the request is
 * serialized with System.Text.Json. ItalianCity holds one string per code or name field, and its
 * snake_case property names are the JSON keys it binds to.
 */
using System.Text.Json.Serialization;

namespace AiApi.Api.Ai.Request
{
    public class AiIstatCityRequest
    {
        public string? CityName { get; set; }
        [JsonIgnore]
        public ItalianCity? City { get; set; } 
        /// <summary>
        /// Plain int, so a missing year is 0.
        /// </summary>
        public int Year { get; set; }
    }

    public class  ItalianCity
    {
        public string codice_regione { get; set; }
        public string codice_provincia { get; set; }
        public string progressivo_comune { get; set; }
        public string codice_comune_alfanumerico { get; set; }
        public string denominazione_italiana_straniera { get; set; }
        public string denominazione_italiano { get; set; }
        public string denominazione_altra_lingua { get; set; }
        public string codice_ripartizione_geografica { get; set; }
        public string ripartizione_geografica { get; set; }
        public string denominazione_regione { get; set; }
        public string codice_nuts2_2021 { get; set; }
        public string codice_nuts2_2024 { get; set; }

    }
}
