namespace EvroTec.AcustiQ.Catalog;

/// <summary>
/// Presents one unified catalog over N non-mutually-exclusive drivers
/// (e.g. a local user DB + a vendor's own DB), identified externally as
/// "driverKey:localId". GetAll() skips a driver that fails (graceful
/// degradation); GetAssembly() returns null both for an unknown id and for a
/// driver that fails. An unqualified id is looked up in the "local" driver.
/// </summary>
public sealed class CatalogQueryService : IMaterialCatalogDriver
{
    private readonly IReadOnlyDictionary<string, IMaterialCatalogDriver> _driversByKey;

    public CatalogQueryService(IReadOnlyDictionary<string, IMaterialCatalogDriver> driversByKey)
    {
        _driversByKey = driversByKey ?? throw new ArgumentNullException(nameof(driversByKey));
        foreach (var key in _driversByKey.Keys)
        {
            // The colon separates driver key from local id, so a key containing one would split
            // wrongly when a qualified id is parsed back.
            if (key.Contains(':'))
            {
                throw new ArgumentException($"Chiave driver '{key}' contiene ':' — riservato come separatore dell'Id qualificato.");
            }
        }
    }

    public IReadOnlyList<CatalogAssembly> GetAll()
    {
        var all = new List<CatalogAssembly>();
        // Drivers are not mutually exclusive, so two drivers may expose the same local id; the
        // driver-key prefix keeps the merged ids distinct.
        foreach (var (driverKey, driver) in _driversByKey)
        {
            IReadOnlyList<CatalogAssembly> fromDriver;
            try
            {
                fromDriver = driver.GetAll();
            }
            catch
            {
                // A failing driver drops only its own assemblies; the rest of the catalog is still
                // returned.
                continue;
            }

            foreach (var assembly in fromDriver)
            {
                // Every id leaving this service is qualified, e.g. driver "local" with id "A1"
                // becomes "local:A1".
                all.Add(assembly with { Id = Qualify(driverKey, assembly.Id) });
            }
        }
        return all;
    }

    public CatalogAssembly? GetAssembly(string qualifiedId)
    {
        var parsed = TryParseQualifiedId(qualifiedId);
        (string DriverKey, string LocalId) target = parsed ?? ("local", qualifiedId);

        if (!_driversByKey.TryGetValue(target.DriverKey, out var driver))
        {
            return null;
        }

        try
        {
            return driver.GetAssembly(target.LocalId);
        }
        catch
        {
            // Any driver failure is reported the same way as an unknown id.
            return null;
        }
    }

    /// <summary>
    /// With requireImpactData false, every assembly passes; with true, only those carrying a lab Ln
    /// value.
    /// </summary>
    public IReadOnlyList<CatalogAssembly> GetAllFor(bool requireImpactData)
        => GetAll().Where(a => !requireImpactData || a.LnEq0WLab.HasValue).ToList();

    private static string Qualify(string driverKey, string localId) => $"{driverKey}:{localId}";

    private static (string DriverKey, string LocalId)? TryParseQualifiedId(string qualifiedId)
    {
        if (string.IsNullOrEmpty(qualifiedId))
        {
            return null;
        }

        var separatorIndex = qualifiedId.IndexOf(':');
        // A leading or trailing colon, e.g. ":x" or "x:", is not treated as qualified and falls
        // back to the "local" driver with the whole string as id.
        if (separatorIndex <= 0 || separatorIndex == qualifiedId.Length - 1)
        {
            return null;
        }

        // Only the first colon splits, so "vendor:a:b" gives key "vendor" and local id "a:b".
        return (qualifiedId[..separatorIndex], qualifiedId[(separatorIndex + 1)..]);
    }
}
