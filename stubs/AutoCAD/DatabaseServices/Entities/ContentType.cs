// Stand-in for the AutoCAD API: members that part 031 calls, written from its callers.

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>Content of a multileader or multileader style.</summary>
    public enum ContentType
    {
        NoneContent = 0,
        BlockContent = 1,
        MTextContent = 2,
        ToleranceContent = 3
    }
}
