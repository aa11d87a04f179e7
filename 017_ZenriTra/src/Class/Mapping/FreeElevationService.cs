/*
 * Fetches the elevation of a point from the public OpenTopoData EU-DEM 25 m dataset without an API
 * key, returning the first result's elevation, or null when the results array is empty.
 */
using System;
using System.Globalization;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace ZenriTra.Class.Mapping
{
    // Classe che restituisce l'elevazione di un punto (lat, lon), utilizzando "https://api.opentopodata.org/v1/eudem25m?locations={lat},{lon}"
    public class FreeElevationService
    {
        private readonly HttpClient _client = new HttpClient();
        public async Task<double?> GetElevationAsync(double lat, double lon)
        {
            string url = $"https://api.opentopodata.org/v1/eudem25m?locations={lat.ToString(CultureInfo.InvariantCulture)},{lon.ToString(CultureInfo.InvariantCulture)}";

            var response = await _client.GetAsync(url);
            // There is no catch, so HTTP errors, malformed JSON or a missing results or elevation
            // property reach the caller as exceptions.
            response.EnsureSuccessStatusCode();

            var json = await response.Content.ReadAsStringAsync();
            using var doc = JsonDocument.Parse(json);

            var root = doc.RootElement;
            var results = root.GetProperty("results");
            if (results.GetArrayLength() == 0)
                return null;

            var elev = results[0].GetProperty("elevation").GetDouble();
            return elev;
        }
    }
}
