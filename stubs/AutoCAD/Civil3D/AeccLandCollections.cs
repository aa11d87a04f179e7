// Stand-in for the AutoCAD API: members that part 054 calls, written from its callers.
// Civil 3D COM (Autodesk.AECC.Interop.Land): the surface collections and surface definition objects.
namespace Autodesk.AECC.Interop.Land
{
    /// <summary>The document's surfaces.</summary>
    public partial interface AeccSurfaces : System.Collections.IEnumerable
    {
        int Count { get; }
        Autodesk.AECC.Interop.Land.AeccTinSurface AddTinSurface(Autodesk.AECC.Interop.Land.AeccTinCreationData pTinCreationData);
    }

    /// <summary>A surface's boundaries (an entity used as outer, hide or data-clip boundary).</summary>
    public partial interface AeccSurfaceBoundaries : System.Collections.IEnumerable
    {
        int Count { get; }
        object Add(object pEntity, string bstrName, Autodesk.AECC.Interop.Land.AeccBoundaryType type, bool bNonDestructive, double dMidOrdinateDistance);
    }

    /// <summary>A TIN surface's definition settings.</summary>
    public partial interface AeccTinSurfaceDefinitionProperties
    {
        bool UseAddPoint { get; set; }
    }

    /// <summary>The point files a TIN surface is built from.</summary>
    public partial interface AeccSurfacePointFiles : System.Collections.IEnumerable
    {
        int Count { get; }
        void Add(string bstrFileName, string bstrFileFormat, bool bExpandExtents, bool bUseAdjustedElevations, bool bConvertToAlternateUnits);
    }

    /// <summary>new AeccTinCreationData() makes an AeccTinCreationDataClass, as the COM co-class does.</summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.Guid("3E4E1C2A-0540-4A53-8F1B-0E2B5C7A9D41")]
    [System.Runtime.InteropServices.CoClass(typeof(Autodesk.AECC.Interop.Land.AeccTinCreationDataClass))]
    public partial interface AeccTinCreationData
    {
    }
}
