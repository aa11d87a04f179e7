/*
 * Holds one consecutive range of triangles from a shared vertex and index buffer, plus a
 * bounding-volume tree over that range. It uses the tree to collect the segments where a plane
 * cuts those triangles, optionally limited to a convex region given as planes. BuildBvh must run
 * after StartTriangle and TriangleCount are set; until then CollectIntersections returns without
 * adding anything. Traversal skips any node whose box misses the plane or is not accepted by the
 * region test. It then interpolates position and UV along each crossing edge of the remaining
 * triangles.
 */
using System.Numerics;
using System.Runtime.CompilerServices;

namespace IxriVo.Core;

/// <summary>
/// TriangleChunk con albero BVH per intersezione sub-lineare con piano/frustum.
/// 
/// Invece di iterare TUTTI i triangoli del chunk per ogni test,
/// traversa il BVH e scarta interi sotto-rami il cui AABB non
/// interseca il piano o non rientra nel box di taglio.
/// </summary>
public sealed class TriangleChunk
{
    public int StartTriangle { get; set; }
    public int TriangleCount { get; set; }
    public AABB Bounds { get; set; }

    /// <summary>
    /// Stays null until BuildBvh runs.
    /// </summary>
    private BvhNode? _bvhRoot;
    /// <summary>
    /// A node with this many triangles or fewer becomes a leaf.
    /// </summary>
    private const int BvhLeafSize = 16;

    public void BuildBvh(MeshVertex[] vertices, int[] indices)
    {
        int start = StartTriangle;
        int count = TriangleCount;

        // Holds absolute triangle numbers, e.g. start 300000 with count 3 gives 300000..300002.
        // The build reorders this array in place, and leaves refer to ranges of it.
        var triIndices = new int[count];
        for (int i = 0; i < count; i++) triIndices[i] = start + i;

        var centroids = new Vector3[count];
        var triBounds = new AABB[count];
        for (int i = 0; i < count; i++)
        {
            int tri = triIndices[i];
            int i0 = indices[tri * 3], i1 = indices[tri * 3 + 1], i2 = indices[tri * 3 + 2];
            var p0 = vertices[i0].Position;
            var p1 = vertices[i1].Position;
            var p2 = vertices[i2].Position;
            var ab = AABB.Empty;
            ab.Expand(p0); ab.Expand(p1); ab.Expand(p2);
            triBounds[i] = ab;
            // Centroids only decide which side of a split a triangle goes to; node bounds come
            // from the full triangle boxes.
            centroids[i] = (p0 + p1 + p2) / 3.0f;
        }

        // With zero triangles the root becomes an empty leaf, so traversal finds nothing.
        _bvhRoot = BuildNode(triIndices, centroids, triBounds, 0, count);
    }

    /// <summary>
    /// Works on the range [start, start+count) of three parallel arrays and reorders them in step,
    /// so index i in each array always describes the same triangle.
    /// </summary>
    private static BvhNode BuildNode(int[] triIndices, Vector3[] centroids,
        AABB[] triBounds, int start, int count)
    {
        var node = new BvhNode();
        var bound = AABB.Empty;
        for (int i = start; i < start + count; i++) bound.Expand(triBounds[i]);
        node.Bounds = bound;

        // The leaf keeps a reference to the whole shared index array plus its own range, not a
        // copy.
        if (count <= BvhLeafSize)
        {
            node.TriangleStart = start;
            node.TriangleCount = count;
            node.TriangleIndices = triIndices;
            return node;
        }

        // Split asse più lungo sul centro del bound del nodo
        var ext = bound.Size;
        // Ties prefer X, then Y; for example a size of (4,4,2) splits on X.
        int axis = ext.X >= ext.Y && ext.X >= ext.Z ? 0 : ext.Y >= ext.Z ? 1 : 2;
        float mid = axis == 0 ? bound.Center.X : axis == 1 ? bound.Center.Y : bound.Center.Z;

        // Partiziona
        int left = start, right = start + count - 1;
        // Two-pointer partition: a centroid below the midpoint stays and left advances. Otherwise
        // the element is swapped with the right end and right shrinks, while left stays so the
        // swapped-in element is examined next.
        while (left <= right)
        {
            float c = axis == 0 ? centroids[left].X : axis == 1 ? centroids[left].Y : centroids[left].Z;
            if (c < mid) { left++; continue; }

            // swap
            (triIndices[left], triIndices[right]) = (triIndices[right], triIndices[left]);
            (centroids[left], centroids[right]) = (centroids[right], centroids[left]);
            (triBounds[left], triBounds[right]) = (triBounds[right], triBounds[left]);
            right--;
        }

        int leftCount = left - start;
        // If every centroid falls on one side (for example, identical centroids), the range is
        // split in half, e.g. 40 becomes 20 and 20, so each recursion works on a smaller range and
        // ends.
        if (leftCount == 0 || leftCount == count) leftCount = count / 2;

        node.Left = BuildNode(triIndices, centroids, triBounds, start, leftCount);
        node.Right = BuildNode(triIndices, centroids, triBounds, start + leftCount, count - leftCount);
        return node;
    }

    // ── Intersezione ─────────────────────────────────────────────────────────

    public void CollectIntersections(
        MeshVertex[] vertices, int[] indices,
        GeoPlane plane, ReadOnlySpan<Vector4> boxPlanes,
        List<IntersectionSegment> results,
        CancellationToken ct)
    {
        if (_bvhRoot == null) return;
        TraverseCollect(_bvhRoot, vertices, indices, plane, boxPlanes, results, ct);
    }

    private static void TraverseCollect(
        BvhNode node,
        MeshVertex[] vertices, int[] indices,
        GeoPlane plane, ReadOnlySpan<Vector4> boxPlanes,
        List<IntersectionSegment> results,
        CancellationToken ct)
    {
        // Cancellation is checked at every visited node, so a long traversal stops promptly with
        // OperationCanceledException.
        ct.ThrowIfCancellationRequested();

        // Se il BVH node non interseca il piano, ignora tutto il sottoramo
        if (!node.Bounds.IntersectsPlane(plane.Normal, plane.D))
            return;
        // Se il BVH node non rientra nel frustum, ignora
        if (boxPlanes.Length > 0 && !node.Bounds.InsideAllPlanes(boxPlanes))
            return;

        // Foglia: testa ogni triangolo
        if (node.Left == null && node.Right == null && node.TriangleIndices != null)
        {
            // Only this leaf's slice of the shared index array is read.
            for (int i = node.TriangleStart; i < node.TriangleStart + node.TriangleCount; i++)
            {
                int tri = node.TriangleIndices[i];
                IntersectTrianglePlane(vertices, indices, tri, plane, boxPlanes, results);
            }
            return;
        }

        // Interno: traversa entrambi i figli
        if (node.Left != null)
            TraverseCollect(node.Left, vertices, indices, plane, boxPlanes, results, ct);
        if (node.Right != null)
            TraverseCollect(node.Right, vertices, indices, plane, boxPlanes, results, ct);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static void IntersectTrianglePlane(
        MeshVertex[] vertices, int[] indices,
        int triIndex,
        GeoPlane plane, ReadOnlySpan<Vector4> boxPlanes,
        List<IntersectionSegment> results)
    {
        int i0 = indices[triIndex * 3];
        int i1 = indices[triIndex * 3 + 1];
        int i2 = indices[triIndex * 3 + 2];

        ref var v0 = ref vertices[i0];
        ref var v1 = ref vertices[i1];
        ref var v2 = ref vertices[i2];

        float d0 = plane.SignedDistance(v0.Position);
        float d1 = plane.SignedDistance(v1.Position);
        float d2 = plane.SignedDistance(v2.Position);

        // Only strictly positive or negative distances are counted. A triangle lying in the plane
        // or touching it only at vertices therefore yields no segment. Example: distances (1, -1,
        // 0) give one positive and one negative, so the triangle proceeds.
        int pos = (d0 > 0 ? 1 : 0) + (d1 > 0 ? 1 : 0) + (d2 > 0 ? 1 : 0);
        int neg = (d0 < 0 ? 1 : 0) + (d1 < 0 ? 1 : 0) + (d2 < 0 ? 1 : 0);
        if (pos == 0 || neg == 0) return; // vertici tutti dello stesso lato o zero

        Span<Vector3> tmpPts = stackalloc Vector3[2];
        Span<Vector2> tmpUv = stackalloc Vector2[2];
        int count = 0;
        // For distances (1, -1, 0), edge v0–v1 gives its midpoint (t = 0.5). Edge v1–v2 is skipped
        // because neither end is positive. Edge v2–v0 gives v2 itself (t = 0), forming the
        // segment.
        TryEdgeIntersect(v0.Position, v1.Position, v0.UV, v1.UV, d0, d1, tmpPts, tmpUv, ref count);
        TryEdgeIntersect(v1.Position, v2.Position, v1.UV, v2.UV, d1, d2, tmpPts, tmpUv, ref count);
        if (count < 2)
            TryEdgeIntersect(v2.Position, v0.Position, v2.UV, v0.UV, d2, d0, tmpPts, tmpUv, ref count);

        // A segment needs two points; fewer means no crossing was produced.
        if (count < 2) return;

        // The segment is kept when at least one endpoint satisfies every region plane.
        if (boxPlanes.Length > 0 && !IsPointInsideBox(tmpPts[0], boxPlanes) && !IsPointInsideBox(tmpPts[1], boxPlanes))
            return;

        results.Add(new IntersectionSegment
        {
            A = tmpPts[0],
            B = tmpPts[1],
            UvA = tmpUv[0],
            UvB = tmpUv[1],
        });
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static void TryEdgeIntersect(
        Vector3 p0, Vector3 p1, Vector2 uv0, Vector2 uv1,
        float d0, float d1,
        Span<Vector3> pts, Span<Vector2> uvs, ref int count)
    {
        // The first two crossings found are the ones kept.
        if (count >= 2) return;
        // Zero counts as not positive, so a vertex exactly on the plane pairs only with a positive
        // neighbour.
        if ((d0 > 0) == (d1 > 0)) return; // stesso lato
        if (d0 == 0 && d1 == 0) return;
        // Linear interpolation of the signed distance: d0 = 2 and d1 = -6 give t = 2/8 = 0.25. The
        // opposite-side test above keeps d0 - d1 nonzero.
        float t = d0 / (d0 - d1);
        pts[count] = Vector3.Lerp(p0, p1, t);
        uvs[count] = Vector2.Lerp(uv0, uv1, t);
        count++;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static bool IsPointInsideBox(Vector3 point, ReadOnlySpan<Vector4> planes)
    {
        for (int i = 0; i < planes.Length; i++)
        {
            // Each Vector4 is a plane with its normal in XYZ and its offset in W. A point is
            // outside only when the distance is below -1e-5, so points on a boundary still count
            // as inside.
            float dist = Vector3.Dot(new Vector3(planes[i].X, planes[i].Y, planes[i].Z), point) + planes[i].W;
            if (dist < -1e-5f) return false;
        }
        return true;
    }
}
