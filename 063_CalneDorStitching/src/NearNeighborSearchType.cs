/*
 * Chooses the near-neighbour search strategy, either Linear or KdTree.
 */
namespace CalneDor.Stitching
{
    public enum NearNeighborSearchType
    {
        Linear,
        KdTree
    };
}
