namespace EvroTec.AcustiQ.Catalog;

/// <summary>
/// Layer thickness is in metres and density in kg/m³; dynamic stiffness stays null when the source
/// gives no value for it.
/// </summary>
public sealed record CatalogMaterialLayer(
    string Name,
    double ThicknessM,
    double DensityKgM3,
    double? DynamicStiffnessMNm3 = null);

/// <summary>
/// One physical package in a catalog: an ordered set of layers + lab-measured Rw.
/// </summary>
public sealed record CatalogAssembly(
    string Id,
    string Name,
    IReadOnlyList<CatalogMaterialLayer> Layers,
    double? RwLab,
    string RwSourceLabel,
    CatalogDataRigor Rigor,
    string? TestReportReference = null,
    CatalogStructuralType Structural = CatalogStructuralType.Unknown,
    double? LnEq0WLab = null,
    string? LnSourceLabel = null);
