/*
 * Stores the vertex, index, material and colour arrays of a mesh and computes its overall bounds.
 * It splits the triangles into fixed-size consecutive chunks, each with its own bounds and tree. A
 * plane section visits every chunk, skips those whose box misses the plane or the region, and lets
 * the others append segments to one shared list. Build must run before IntersectPlane, and Dispose
 * replaces the arrays with empty ones.
 */
using System.Numerics;
using IxriVo.Core;

namespace IxriVo.Core;

/// <summary>
/// Mesh triangolare con intersezione rapida mesh ↔ piano.
/// 
/// Ottimizzazioni:
/// - Chunking a 300K triangoli per chunk
/// - BVH interno per ogni chunk (traversal sub-lineare)
/// - Segments: lista con capacità pre-allocata
/// </summary>
public sealed class TriangleMesh : IDisposable
{
    public MeshVertex[] Vertices { get; private set; } = Array.Empty<MeshVertex>();
    public int[] Indices { get; private set; } = Array.Empty<int>();
    public int[] TriangleMaterialIndices { get; private set; } = Array.Empty<int>();
    public ObjLoader.ObjMaterial[] Materials { get; private set; } = Array.Empty<ObjLoader.ObjMaterial>();
    public byte[]? VertexColorsRgba { get; private set; }
    public AABB Bounds { get; private set; }
    public int TriangleCount => Indices.Length / 3;
    public int VertexCount => Vertices.Length;
    public const int DefaultChunkSize = 300000;

    public List<TriangleChunk> Chunks { get; } = new();
    private bool _disposed;

    public void Build(MeshVertex[] vertices, int[] indices,
        int[]? triMaterialIndices = null,
        ObjLoader.ObjMaterial[]? materials = null,
        byte[]? vertexColorsRgba = null,
        int chunkSize = DefaultChunkSize)
    {
        // The caller's arrays are kept as given; chunks read them later through these properties.
        Vertices = vertices;
        Indices = indices;
        TriangleMaterialIndices = triMaterialIndices ?? Array.Empty<int>();
        Materials = materials ?? Array.Empty<ObjLoader.ObjMaterial>();
        VertexColorsRgba = vertexColorsRgba;

        var bounds = AABB.Empty;
        for (int i = 0; i < vertices.Length; i++)
            bounds.Expand(vertices[i].Position);
        Bounds = bounds;

        Chunks.Clear();
        int triCount = indices.Length / 3;
        // Ceiling division: 650000 triangles with a chunk size of 300000 give 3 chunks of 300000,
        // 300000 and 50000. Math.Max keeps one chunk even for an empty mesh, with a count of zero.
        int chunkCount = Math.Max(1, (triCount + chunkSize - 1) / chunkSize);
        for (int c = 0; c < chunkCount; c++)
        {
            int start = c * chunkSize;
            int end = Math.Min(start + chunkSize, triCount);
            int count = end - start;
            var chunk = new TriangleChunk { StartTriangle = start, TriangleCount = count };
            // Bound per chunk
            var chunkBounds = AABB.Empty;
            for (int t = start; t < end; t++)
            {
                int i0 = indices[t * 3], i1 = indices[t * 3 + 1], i2 = indices[t * 3 + 2];
                chunkBounds.Expand(vertices[i0].Position);
                chunkBounds.Expand(vertices[i1].Position);
                chunkBounds.Expand(vertices[i2].Position);
            }
            chunk.Bounds = chunkBounds;
            // Each chunk builds its tree only over its own triangle range, reading the shared
            // arrays.
            chunk.BuildBvh(vertices, indices);
            Chunks.Add(chunk);
        }
    }

    /// <summary>
    /// Intersezione mesh ↔ piano: BVH traversal per chunk che supera il test AABB.
    /// </summary>
    public List<IntersectionSegment> IntersectPlane(GeoPlane plane, ReadOnlySpan<Vector4> boxPlanes,
        CancellationToken ct = default)
    {
        // A single list collects segments from every chunk; its initial capacity of 4096 only
        // limits early regrowth.
        var results = new List<IntersectionSegment>(4096);
        var n = plane.Normal;
        var d = plane.D;

        foreach (var chunk in Chunks)
        {
            ct.ThrowIfCancellationRequested();
            // This repeats at chunk level the box tests the tree applies per node, so a whole
            // chunk can be skipped at once.
            if (!chunk.Bounds.IntersectsPlane(n, d)) continue;
            if (boxPlanes.Length > 0 && !chunk.Bounds.InsideAllPlanes(boxPlanes)) continue;

            chunk.CollectIntersections(Vertices, Indices, plane, boxPlanes, results, ct);
        }
        return results;
    }

    public void Dispose()
    {
        if (!_disposed)
        {
            // The flag makes a second Dispose a no-op. Afterwards the counts read as zero, while
            // Bounds keeps its last value.
            _disposed = true;
            Chunks.Clear();
            Vertices = Array.Empty<MeshVertex>();
            Indices = Array.Empty<int>();
            TriangleMaterialIndices = Array.Empty<int>();
            Materials = Array.Empty<ObjLoader.ObjMaterial>();
            VertexColorsRgba = null;
        }
    }
}
