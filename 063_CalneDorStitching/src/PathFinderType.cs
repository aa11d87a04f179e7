
/*
 * Selects how paths are found, either Linear or SpanningTree.
 */
namespace CalneDor.Stitching
{
    public enum PathFinderType
    {
        Linear,
        SpanningTree
    };
}
