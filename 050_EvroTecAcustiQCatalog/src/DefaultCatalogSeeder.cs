/*
 * Fills an empty local catalog with four fixed placeholder assemblies: three walls and one floor.
 * SeedIfEmpty checks the driver's full list first and writes nothing if any assembly exists.
 * Calling it again after seeding, or on a catalog the user has filled, therefore has no effect.
 * Otherwise each assembly from the lazily built sequence is passed to UpsertAssembly in turn.
 */
namespace EvroTec.AcustiQ.Catalog;

/// <summary>
/// First-run seed for the local user catalog: a small set of clearly-labeled
/// PLACEHOLDER assemblies (Rigor=Segnaposto, unvalidated Rw) so the plumbing
/// can be verified against a live local DB. NOT a vendor catalog, NOT meant to be
/// acoustically accurate.
/// </summary>
public static class DefaultCatalogSeeder
{
    /// <summary>
    /// Used as every seeded Rw and Ln source label, so all placeholder values carry the same
    /// unvalidated marker.
    /// </summary>
    private const string UNVALIDATED_LABEL = "Catalogo di default — NON VALIDATO, solo per verifica meccanica dello stack";

    public static void SeedIfEmpty(LocalDbMaterialCatalogDriver driver)
    {
        // Any existing entry, seeded or not, blocks seeding; the emptiness check and the later
        // writes are separate driver calls.
        if (driver.GetAll().Count > 0)
        {
            return;
        }

        foreach (var assembly in BuildDefaultAssemblies())
        {
            driver.UpsertAssembly(assembly);
        }
    }

    private static IEnumerable<CatalogAssembly> BuildDefaultAssemblies()
    {
        // Thickness is in metres and density in kg/m³, so each board here gives 0.0125 × 900 =
        // 11.25 kg/m²; this light wall is the only seed marked TypeB.
        yield return new CatalogAssembly(
            Id: "DEFAULT_WALL_LIGHT",
            Name: "DEFAULT — Parete leggera (segnaposto)",
            Layers: new[]
            {
                new CatalogMaterialLayer("Lastra in cartongesso", 0.0125, 900.0),
                new CatalogMaterialLayer("Intercapedine d'aria", 0.05, 1.2),
                new CatalogMaterialLayer("Lastra in cartongesso", 0.0125, 900.0)
            },
            RwLab: 35.0,
            RwSourceLabel: UNVALIDATED_LABEL,
            Rigor: CatalogDataRigor.Segnaposto,
            Structural: CatalogStructuralType.TypeB);

        yield return new CatalogAssembly(
            Id: "DEFAULT_WALL_MEDIUM",
            Name: "DEFAULT — Parete in laterizio forato (segnaposto)",
            Layers: new[]
            {
                new CatalogMaterialLayer("Intonaco", 0.015, 1400.0),
                new CatalogMaterialLayer("Laterizio forato", 0.080, 800.0),
                new CatalogMaterialLayer("Intonaco", 0.015, 1400.0)
            },
            RwLab: 43.0,
            RwSourceLabel: UNVALIDATED_LABEL,
            Rigor: CatalogDataRigor.Segnaposto,
            Structural: CatalogStructuralType.TypeA);

        yield return new CatalogAssembly(
            Id: "DEFAULT_WALL_HEAVY",
            Name: "DEFAULT — Parete in laterizio pieno (segnaposto)",
            Layers: new[]
            {
                new CatalogMaterialLayer("Intonaco", 0.015, 1400.0),
                new CatalogMaterialLayer("Laterizio pieno", 0.250, 1800.0),
                new CatalogMaterialLayer("Intonaco", 0.015, 1400.0)
            },
            RwLab: 52.0,
            RwSourceLabel: UNVALIDATED_LABEL,
            Rigor: CatalogDataRigor.Segnaposto,
            Structural: CatalogStructuralType.TypeA);

        // The floor is the only seed with an impact value; LnEq0WLab and LnSourceLabel stay null
        // on the three walls.
        yield return new CatalogAssembly(
            Id: "DEFAULT_FLOOR_GENERIC",
            Name: "DEFAULT — Solaio laterocemento generico (segnaposto)",
            Layers: new[]
            {
                new CatalogMaterialLayer("Pavimento", 0.020, 1800.0),
                new CatalogMaterialLayer("Massetto", 0.050, 1800.0),
                new CatalogMaterialLayer("Solaio laterocemento", 0.240, 1200.0),
                new CatalogMaterialLayer("Intonaco", 0.015, 1400.0)
            },
            RwLab: 50.0,
            RwSourceLabel: UNVALIDATED_LABEL,
            Rigor: CatalogDataRigor.Segnaposto,
            Structural: CatalogStructuralType.TypeA,
            LnEq0WLab: 78.0,
            LnSourceLabel: UNVALIDATED_LABEL);
    }
}
