using System.Collections.Generic;

namespace EvroTec.AcustiQ.Catalog
{
    /// <summary>
    /// Livello di tracciabilit&#224; del dato acustico di una voce di catalogo.
    /// </summary>
    public enum CatalogDataRigor
    {
        /// <summary>
        /// Values rise with traceability, from placeholder (0) up to declaration-of-performance
        /// data (4).
        /// </summary>
        Segnaposto = 0,
        DescrizioneSintetica = 1,
        DatoTabellare = 2,
        RapportoDiProva = 3,
        DatoDaDoP = 4,
    }

    /// <summary>
    /// Classificazione della struttura opaca. <see cref="Unknown"/> &#232; il
    /// default per i dati senza metadata sufficiente.
    /// </summary>
    public enum CatalogStructuralType
    {
        TypeA = 0,
        TypeB = 1,
        /// <summary>
        /// Listed last with value 2, so default(CatalogStructuralType) is TypeA, not Unknown; the
        /// record parameters name Unknown explicitly.
        /// </summary>
        Unknown = 2,
    }

    /// <summary>
    /// Strato di materiale di una voce di catalogo.
    /// </summary>
    public readonly record struct CatalogMaterialLayer(
        string Name,
        double ThicknessM,
        double DensityKgM3,
        double? DynamicStiffnessMNm3 = null);

    /// <summary>
    /// Voce di catalogo: una struttura composta pi&#249; le informazioni acustiche
    /// (Rw, Ln) con la relativa fonte e il livello di tracciabilit&#224;.
    /// </summary>
    public sealed record CatalogAssembly(
        string Id,
        string Name,
        IReadOnlyList<CatalogMaterialLayer> Layers,
        double? RwLab,
        string RwSourceLabel,
        CatalogDataRigor Rigor = CatalogDataRigor.Segnaposto,
        string? TestReportReference = null,
        CatalogStructuralType Structural = CatalogStructuralType.Unknown,
        double? LnEq0WLab = null,
        string? LnSourceLabel = null);

    /// <summary>
    /// Read-only contract; writing is offered only by the local driver's UpsertAssembly.
    /// </summary>
    public interface IMaterialCatalogDriver
    {
        CatalogAssembly? GetAssembly(string assemblyId);
        IReadOnlyList<CatalogAssembly> GetAll();
    }
}
