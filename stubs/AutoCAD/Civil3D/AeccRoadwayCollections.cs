// Stand-in for the AutoCAD API: members that part 054 calls, written from its callers.
// Civil 3D COM (Autodesk.AECC.Interop.Roadway): corridor, link and point collections.
namespace Autodesk.AECC.Interop.Roadway
{
    /// <summary>The document's corridors.</summary>
    public partial interface AeccCorridors : System.Collections.IEnumerable
    {
        int Count { get; }
    }

    /// <summary>The calculated links of an applied assembly.</summary>
    public partial interface AeccCalculatedLinks : System.Collections.IEnumerable
    {
        int Count { get; }
    }

    /// <summary>The calculated points of a link.</summary>
    public partial interface AeccCalculatedPoints : System.Collections.IEnumerable
    {
        int Count { get; }
    }

    /// <summary>A subassembly as applied at a station: its definition in the drawing.</summary>
    public partial interface AeccAppliedSubassembly
    {
        Autodesk.AECC.Interop.Roadway.AeccSubassembly SubassemblyDbEntity { get; }
    }

    public partial interface AeccBaselineRegions
    {
        int Count { get; }
    }
}
