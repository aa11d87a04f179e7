/*
 * Fetches the elevation of one latitude/longitude point from the Google Maps Elevation API using
 * an API key, and returns the first result's value, or null for any failure.
 */
using System;
using System.Globalization;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace ZenriTra.Class.Mapping
{
    // Classe che restituisce l'elevazione di un punto (lat, lon)
    public class ElevationService
    {
        /// <summary>
        /// One client per instance, reused for every call.
        /// </summary>
        private readonly HttpClient _client = new HttpClient();
        private readonly string _apiKey;

        public ElevationService(string apiKey)
        {
            _apiKey = apiKey;
        }
        public ElevationService()
        {
            _apiKey = "YOUR_API_KEY";
        }

        /// <summary>
        /// Restituisce l'elevazione di un punto (lat, lon)
        /// </summary>
        public async Task<double?> GetElevationAsync(double lat, double lon)
        {
            try
            {
                // Invariant culture keeps a dot as the decimal separator, so 45.5 is not written
                // as 45,5 under an Italian or similar locale.
                string url = $"https://maps.googleapis.com/maps/api/elevation/json?locations={lat.ToString(CultureInfo.InvariantCulture)},{lon.ToString(CultureInfo.InvariantCulture)}&key={_apiKey}";

                var response = await _client.GetAsync(url);
                // A non-success HTTP status throws here and, like a missing JSON property, ends as
                // null in the catch.
                response.EnsureSuccessStatusCode();

                var json = await response.Content.ReadAsStringAsync();
                using var doc = JsonDocument.Parse(json);

                var root = doc.RootElement;
                // Any status other than OK, or an empty results array, also yields null, so null
                // does not tell the caller which case occurred.
                if (root.GetProperty("status").GetString() != "OK")
                    return null;
                var results = root.GetProperty("results");
                if (results.GetArrayLength() == 0)
                    return null;

                var elev = results[0].GetProperty("elevation").GetDouble();
                return elev;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
