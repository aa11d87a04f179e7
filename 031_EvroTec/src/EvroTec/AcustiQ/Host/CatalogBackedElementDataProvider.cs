using Autodesk.AutoCAD.DatabaseServices;
using EvroTec.AcustiQ.Catalog;
using EvroTec.AcustiQ.Kernel;

namespace EvroTec.AcustiQ.Host;

/// <summary>
/// Collega la porta strutturale astratta
/// (<see cref="IMaterialCatalogDriver"/>, porta configurabile senza binding diretto
/// alla fonte) al formato che il kernel si aspetta in ingresso
/// (<see cref="ElementDataProvider"/>).
/// </summary>
public static class CatalogBackedElementDataProvider
{
    /// <param name="driver">Sorgente strutturale attiva (porta configurabile, mai fonte cablata).</param>
    /// <param name="defaultAssemblyId">
    /// ID sistema fisso usato per ogni elemento quando <paramref name="assemblyResolver"/>
    /// non è fornito.
    /// </param>
    /// <param name="assemblyResolver">
    /// Risolve l'ID sistema corretto per un dato handle elemento.
    /// </param>
    /// <param name="warnings">Avvisi prodotti qui (es. fallback del livello di rigore applicato dalla sorgente).</param>
    public static ElementDataProvider Create(
        IMaterialCatalogDriver driver,
        string? defaultAssemblyId = null,
        AssemblyResolver? assemblyResolver = null,
        List<string>? warnings = null)
    {
        // With no resolver and no default ID, every element resolves to null and ends up counted
        // as without data by the builders.
        assemblyResolver ??= (handle, db) => defaultAssemblyId;

        return new ElementDataProvider((string handle, Database db) =>
        {
            string? assemblyId = assemblyResolver(handle, db);
            if (assemblyId is null)
                return null;

            // An ID the catalogue doesn't know gives null, the same as no ID at all, and no
            // warning is added here.
            CatalogAssembly? assembly = driver.GetAssembly(assemblyId);
            if (assembly is null)
                return null;

            // Fornisce avvisi espliciti quando il problema è nella QUALITÀ del dato,
            // non solo nella sua assenza.
            if (assembly.Rigor == CatalogDataRigor.DescrizioneSintetica)
                warnings?.Add($"Elemento {handle}: stratigrafia da '{assembly.Name}' — {assembly.RwSourceLabel}.");
            // Separate ifs, not else-if; a rigor other than these two values adds no warning.
            if (assembly.Rigor == CatalogDataRigor.DatoTabellare)
                warnings?.Add($"Elemento {handle}: dato da '{assembly.Name}' è solo indice a numero singolo, " +
                              $"senza dati in frequenza né tracciabilità del rapporto di prova (UNI 11175-2) — " +
                              $"preferire una fonte con dati in frequenza quando disponibile.");

            // Layers are copied over in catalogue order, and an assembly without layers gives an
            // empty stratigraphy.
            List<MaterialLayer> layers = assembly.Layers.Select(
                l => new MaterialLayer(l.Name, l.ThicknessM, l.DensityKgM3, l.DynamicStiffnessMNm3)).ToList();

            return new AcusticElement(
                handle,
                new Stratigraphy(layers),
                RwLab: assembly.RwLab,
                RwSourceHint: assembly.RwLab.HasValue
                    ? (assembly.Rigor == CatalogDataRigor.DescrizioneSintetica ? RwSource.UnvalidatedCatalog : RwSource.Catalog)
                    : null,
                Structural: MapStructuralType(assembly.Structural),
                LnEq0WLab: assembly.LnEq0WLab,
                LnSourceHint: assembly.LnEq0WLab.HasValue
                    ? (assembly.Rigor == CatalogDataRigor.DescrizioneSintetica ? RwSource.UnvalidatedCatalog : RwSource.Catalog)
                    : null
            );
        });
    }

    /// <summary>Risolve l'ID sistema di un elemento dato il suo handle.</summary>
    public delegate string? AssemblyResolver(string elementHandle, Database db);

    /// <summary>
    /// Any catalogue type besides TypeA (heavy) and TypeB (lightweight), including values added later, maps
    /// to Unknown.
    /// </summary>
    private static StructuralType MapStructuralType(CatalogStructuralType s) => s switch
    {
        CatalogStructuralType.TypeA => StructuralType.TypeA,
        CatalogStructuralType.TypeB => StructuralType.TypeB,
        _ => StructuralType.Unknown
    };
}
