/*
 * Looks up ground elevation for one coordinate through the Google Maps Elevation API, blocking the
 * caller until the HTTP request finishes. Results are cached under a "latitude,longitude" string
 * key, so a repeated coordinate skips the network. A four-slot semaphore limits how many requests
 * all threads sharing one instance can run at once. Every failure path returns false instead of
 * throwing. Dispose releases the client and the semaphore.
 */
using System;
using System.Collections.Concurrent;
using System.Net.Http;
using System.Text.Json;
using System.Threading;

namespace ZenriTra.Class.Service
{
    /// <summary>
    /// Провайдер рельефа на базе Google Maps Elevation API.
    /// Обладает ограничением параллелизма и кэшированием.
    /// </summary>
    public sealed class GoogleElevationProvider : IElevationProvider, IDisposable
    {
        private readonly string _apiKey;
        private readonly HttpClient _http;
        private readonly ConcurrentDictionary<string, double> _cache = new ConcurrentDictionary<string, double>();
        private readonly SemaphoreSlim _gate = new SemaphoreSlim(4); // простые ограничения параллелизма

        public GoogleElevationProvider(string apiKey, HttpMessageHandler handler = null)
        {
            _apiKey = apiKey ?? throw new ArgumentNullException(nameof(apiKey));
            // Passing false for disposeHandler leaves a supplied handler owned by the caller;
            // disposing this client does not dispose it.
            _http = handler != null ? new HttpClient(handler, false) : new HttpClient();
            _http.Timeout = TimeSpan.FromSeconds(5);
        }

        public bool TryGetElevation(double latitude, double longitude, out double elevationMeters)
        {
            elevationMeters = 0;
            var key = $"{latitude},{longitude}";
            // A cache hit returns before the semaphore is taken. On a miss TryGetValue sets
            // elevationMeters to 0, so every false return below reports 0.
            if (_cache.TryGetValue(key, out elevationMeters)) return true;

            try
            {
                var url = $"https://maps.googleapis.com/maps/api/elevation/json?locations={latitude.ToString(System.Globalization.CultureInfo.InvariantCulture)},{longitude.ToString(System.Globalization.CultureInfo.InvariantCulture)}&key={_apiKey}";

                // A fifth concurrent caller blocks here until one of the four slots is released.
                _gate.Wait();
                try
                {
                    var resp = _http.GetAsync(url).GetAwaiter().GetResult();
                    if (!resp.IsSuccessStatusCode) return false;
                    var json = resp.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    using var doc = JsonDocument.Parse(json);
                    if (!doc.RootElement.TryGetProperty("status", out var status) || status.GetString() != "OK") return false;
                    if (!doc.RootElement.TryGetProperty("results", out var results) || results.GetArrayLength() < 1) return false;
                    var first = results[0];
                    var elev = first.GetProperty("elevation").GetDouble();
                    // The indexer overwrites an existing entry, so two threads that fetch the same
                    // key at once both succeed, and the later write wins.
                    _cache[key] = elev;
                    elevationMeters = elev;
                    return true;
                }
                finally
                {
                    _gate.Release();
                }
            }
            catch
            {
                // A timeout after five seconds, a JSON parse error or a missing "elevation"
                // property all end up here as false.
                return false;
            }
        }

        public void Dispose()
        {
            _http?.Dispose();
            _gate?.Dispose();
        }
    }
}
