/*
 * Holds one process-wide price list behind a replaceable provider and answers lookups from two
 * snapshots: a case-insensitive code dictionary and a code-ordered list. RegisterProvider marks
 * the data stale. EnsureLoadedAsync or RefreshAsync then fetch the provider's items under a
 * semaphore, build new collections and assign them, so readers never see a partly filled
 * collection. FindByCode, Search and ComputePrice read only these snapshots and give empty or null
 * results until a load completes. UpdateSingleItem patches one entry, and Reset drops the provider
 * and all cached data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace EvroTec.Modules.Compute
{
    public class PrezziarioManager
    {
        private static IPrezziarioProvider? _provider;
        private static IReadOnlyDictionary<string, PrezziarioItem> _cache = new Dictionary<string, PrezziarioItem>(StringComparer.OrdinalIgnoreCase);
        private static IReadOnlyList<PrezziarioItem> _orderedCache = Array.Empty<PrezziarioItem>();
        private static readonly SemaphoreSlim _refreshLock = new(1, 1);
        /// <summary>
        /// True after a finished refresh or when no provider is set; RegisterProvider and Reset
        /// clear it.
        /// </summary>
        private static bool _loaded;

        public static void RegisterProvider(IPrezziarioProvider provider)
        {
            _provider = provider ?? throw new ArgumentNullException(nameof(provider));
            _loaded   = false;
        }

        public static async Task EnsureLoadedAsync(CancellationToken ct = default)
        {
            // Unlocked fast path; RefreshAsync checks the flag again inside the lock so that
            // concurrent callers do not fetch twice.
            if (_loaded) return;
            await RefreshAsync(false, ct).ConfigureAwait(false);
        }

        public static Task RefreshAsync(CancellationToken ct = default) => RefreshAsync(true, ct);

        private static async Task RefreshAsync(bool force, CancellationToken ct)
        {
            // With no provider, both snapshots are emptied and marked loaded without taking the
            // lock.
            if (_provider == null)
            {
                _cache = new Dictionary<string, PrezziarioItem>(StringComparer.OrdinalIgnoreCase);
                _orderedCache = Array.Empty<PrezziarioItem>();
                _loaded = true;
                return;
            }

            await _refreshLock.WaitAsync(ct).ConfigureAwait(false);
            try
            {
                // A non-forced call returns here if another caller finished loading meanwhile; if
                // the token is already cancelled, it goes on to the fetch instead.
                if (!force && _loaded && !ct.IsCancellationRequested) return;

                // If the provider throws, the catch leaves both snapshots and the flag unchanged,
                // so a later EnsureLoadedAsync tries again.
                var items = await _provider.GetItemsAsync(ct).ConfigureAwait(false);
                var dict  = new Dictionary<string, PrezziarioItem>(items.Count, StringComparer.OrdinalIgnoreCase);
                foreach (var item in items)
                {
                    // Duplicate codes keep the last occurrence. For example, "A01" then "a01"
                    // leaves "a01" in the dictionary, while the ordered list still holds both.
                    if (dict.ContainsKey(item.Code)) LogDuplicateCode(item.Code);
                    dict[item.Code] = item;
                }
                _cache = dict;
                _orderedCache = items.OrderBy(static i => i.Code).ToList();
                _loaded = true;
            }
            catch (Exception) { /* provider non disponibile */ }
            finally { _refreshLock.Release(); }
        }

        public static IReadOnlyList<PrezziarioItem> GetAll() => _orderedCache;

        public static PrezziarioItem? FindByCode(string code)
        {
            if (string.IsNullOrWhiteSpace(code)) return null;
            return _cache.TryGetValue(code, out var item) ? item : null;
        }

        /// <summary>
        /// Applies the system filter first, then a trimmed substring match on code or description.
        /// An empty query returns the first maxResults items in code order.
        /// </summary>
        public static IReadOnlyList<PrezziarioItem> Search(string? query, BimSystem? system = null, int maxResults = 50)
        {
            var working = _orderedCache;

            if (system.HasValue)
                working = working.Where(i => MatchesSystem(i, system.Value)).ToList();

            if (string.IsNullOrWhiteSpace(query))
                return working.Take(maxResults).ToList();

            var q = query.Trim();
            return working
                .Where(i => i.Code.Contains(q, StringComparison.OrdinalIgnoreCase)
                         || i.Description.Contains(q, StringComparison.OrdinalIgnoreCase))
                .Take(maxResults)
                .ToList();
        }

        public static (decimal UnitPrice, decimal TotalPrice) ComputePrice(
            string code, double quantity, decimal? overridePrice = null)
        {
            var item      = FindByCode(code);
            decimal up    = overridePrice ?? item?.UnitPrice ?? 0m;
            // Example: no override, a unit price of 12.50 and a quantity of 3.2 give 40.00. An
            // unknown code with no override gives (0, 0). A NaN or out-of-range quantity makes the
            // decimal cast throw OverflowException.
            decimal total = up * (decimal)quantity;
            return (up, total);
        }

        /// <summary>
        /// Several systems share one prefix, so filtering for HydraulicHotWater also returns items
        /// meant for Drainage.
        /// </summary>
        private static readonly Dictionary<BimSystem, string> WbsSystemPrefixMap = new()
        {
            [BimSystem.Architecture]          = "01",
            [BimSystem.HydraulicHotWater]     = "02",
            [BimSystem.HydraulicColdWater]    = "02",
            [BimSystem.HydraulicRecirculation]= "02",
            [BimSystem.Drainage]              = "02",
            [BimSystem.RainwaterDrainage]     = "02",
            [BimSystem.ElectricalPower]       = "03",
            [BimSystem.ElectricalLighting]    = "03",
            [BimSystem.ElectricalLV]          = "03",
            [BimSystem.ElectricalEarth]       = "03",
            [BimSystem.HvacSupply]            = "04",
            [BimSystem.HvacReturn]            = "04",
            [BimSystem.HvacExhaust]           = "04",
            [BimSystem.HvacRefrigerant]       = "04",
            [BimSystem.GasMethan]             = "05",
            [BimSystem.GasMedicalOxygen]      = "05",
            [BimSystem.GasMedicalVacuum]      = "05",
            [BimSystem.FireSprinkler]         = "06",
            [BimSystem.FireHydrant]           = "06",
        };

        private static bool MatchesSystem(PrezziarioItem item, BimSystem system)
        {
            // Items without a WBS id match every system; a system missing from the map matches
            // only those items.
            if (string.IsNullOrEmpty(item.WbsNodeId)) return true;
            return WbsSystemPrefixMap.TryGetValue(system, out var prefix) &&
                   item.WbsNodeId.StartsWith(prefix, StringComparison.OrdinalIgnoreCase);
        }

        private static void LogDuplicateCode(string code)
        {
        }

        public static void Reset()
        {
            // After Reset, EnsureLoadedAsync finds no provider and marks an empty list as loaded.
            _provider    = null;
            _cache       = new Dictionary<string, PrezziarioItem>(StringComparer.OrdinalIgnoreCase);
            _orderedCache = Array.Empty<PrezziarioItem>();
            _loaded      = false;
        }

        public static void UpdateSingleItem(PrezziarioItem item)
        {
            ArgumentNullException.ThrowIfNull(item);
            // Copies the dictionary and inserts or replaces the entry by code, case-insensitively.
            // The ordered list is then rebuilt from the dictionary, so duplicates that existed
            // only in that list disappear. This runs outside the lock and leaves the provider
            // untouched, so the next forced refresh discards the change.
            var dict = new Dictionary<string, PrezziarioItem>((IDictionary<string, PrezziarioItem>)_cache, StringComparer.OrdinalIgnoreCase)
            {
                [item.Code] = item
            };
            _cache        = dict;
            _orderedCache = dict.Values.OrderBy(i => i.Code).ToList();
        }
    }
}
