/*
 * Converts the geometry inside AutoCAD block definitions into triangle meshes, each paired with an
 * RGB color, for BIM export. TessellateBlock opens each object of a block definition in the
 * caller's transaction and passes it to TessellateEntity. TessellateEntity sends solids to
 * Mesh2dTessellator and builds 3D faces, subdivision meshes and polyface meshes itself as flat
 * position, normal and index arrays. Coordinates are multiplied by unitScale and cast to float,
 * but they stay in the block definition's own coordinate system. The insert reference is used only
 * to resolve ByBlock colors, and unsupported or failing entities produce no mesh.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace MelteRex.Core.BIM.Export;

public static class BlockEntityTessellator
{
    /// <summary>
    /// Tessellate ALL entities inside a block definition (boundary representation).
    /// Returns one mesh per entity, each with its own color.
    /// </summary>
    public static List<EntityMesh> TessellateBlock(
        BlockTableRecord btr,
        Transaction tr,
        BlockReference? insertRef      = null,
        Mesh2dTessellator.Quality quality = Mesh2dTessellator.Quality.High,
        double unitScale               = 1.0)
    {
        // Meshes are appended in the block definition's enumeration order, and each entity adds at
        // most one mesh.
        var results = new List<EntityMesh>();

        foreach (ObjectId oid in btr)
        {
            Entity? entity;
            // An object that cannot be opened is skipped, so one bad object does not abort the
            // whole block. Non-entity objects come back as null through the as cast.
            try
            {
                entity = tr.GetObject(oid, OpenMode.ForRead) as Entity;
            }
            catch
            {
                continue;
            }

            if (entity is null)
                continue;

            // Any exception from a converter drops only this entity. This includes failures
            // opening polyface sub-objects and failures inside Mesh2dTessellator.
            try
            {
                var entityMeshes = TessellateEntity(entity, tr, insertRef, quality, unitScale);
                results.AddRange(entityMeshes);
            }
            catch
            {
                // Skip entities that fail to tessellate
            }
        }

        return results;
    }

    /// <summary>
    /// Dispatches on the entity's runtime type. Unsupported types, nested block references among
    /// them, get an empty list rather than null, so callers can call AddRange without a check.
    /// </summary>
    public static List<EntityMesh> TessellateEntity(
        Entity entity,
        Transaction tr,
        BlockReference? insertRef      = null,
        Mesh2dTessellator.Quality quality = Mesh2dTessellator.Quality.High,
        double unitScale               = 1.0)
    {
        // Solid3d → Mesh2dTessellator
        if (entity is Solid3d solid)
            return TessellateSolid3d(solid, tr, insertRef, quality, unitScale);

        // 3DFace → direct triangles
        if (entity is Face face)
            return TessellateFace(face, tr, insertRef, unitScale);

        // SubDMesh → native triangles
        if (entity is SubDMesh subD)
            return TessellateSubDMesh(subD, tr, insertRef, unitScale);

        // PolyFaceMesh → direct indexed triangles
        if (entity is PolyFaceMesh pfm)
            return TessellatePolyFaceMesh(pfm, tr, insertRef, unitScale);

        // Other entity types are skipped.
        return new List<EntityMesh>();
    }

    // ── Solid3d — reuse existing Mesh2dTessellator ────────────────────────

    private static List<EntityMesh> TessellateSolid3d(
        Solid3d solid, Transaction tr, BlockReference? insertRef,
        Mesh2dTessellator.Quality quality, double unitScale)
    {
        // Building the geometry is left entirely to Mesh2dTessellator, with the same quality and
        // scale. Only the color is resolved here, so a solid yields exactly one mesh whenever this
        // call does not throw.
        var meshData = Mesh2dTessellator.Tessellate(solid, quality, unitScale);
        var color    = ResolveColor(solid, tr, insertRef);
        return new List<EntityMesh> { new(meshData, color) };
    }

    // ── 3DFace — 3 or 4 vertices ───────────────────────────────────────────

    private static List<EntityMesh> TessellateFace(
        Face face, Transaction tr, BlockReference? insertRef,
        double unitScale)
    {
        // All four corners are read. If the fourth coincides with the third, the face is treated
        // as a triangle.
        var p0 = face.GetVertexAt(0);
        var p1 = face.GetVertexAt(1);
        var p2 = face.GetVertexAt(2);
        var p3 = face.GetVertexAt(3);

        var verts = new List<Point3d> { p0, p1, p2 };
        // The 1e-9 tolerance is in drawing units, because it is checked before unitScale is
        // applied.
        bool isTriangle = p2.DistanceTo(p3) < 1e-9;
        if (!isTriangle)
            verts.Add(p3);

        if (verts.Count < 3) return new List<EntityMesh>();

        // Build positions + normals + indices for the face
        MeshAccumulator acc;
        // Positions must be filled before AddTriangle runs, because it reads the corners back from
        // acc.positions to compute the normal.
        acc.positions = new List<float>();
        acc.normals   = new List<float>();
        acc.indices   = new List<int>();

        foreach (var v in verts)
        {
            acc.positions.Add((float)(v.X * unitScale));
            acc.positions.Add((float)(v.Y * unitScale));
            acc.positions.Add((float)(v.Z * unitScale));
        }

        // Fan triangulation
        if (isTriangle)
        {
            AddTriangle(0, 1, 2, ref acc);
        }
        else
        {
            // The quad is split along the 0–2 diagonal. Each AddTriangle call appends three copies
            // of its flat normal, so after both calls there are 18 normal floats against 12
            // position floats, and the surplus six are trimmed next.
            AddTriangle(0, 1, 2, ref acc);
            AddTriangle(0, 2, 3, ref acc);
            // Keep one normal per vertex: vertices 0–2 take the first triangle's normal, vertex 3 the second's.
            acc.normals.RemoveRange(acc.positions.Count, acc.normals.Count - acc.positions.Count);
        }

        // A triangle gives 9 position floats, 9 normal floats and indices 0,1,2. A quad gives 12,
        // 12 and 0,1,2,0,2,3.
        var meshData = new Mesh2dTessellator.MeshData(acc.positions.ToArray(), acc.normals.ToArray(), acc.indices.ToArray());
        var color    = ResolveColor(face, tr, insertRef);
        return new List<EntityMesh> { new(meshData, color) };
    }

    // ── SubDMesh — arbitrary polygon faces → triangles ─────────────────────

    private static List<EntityMesh> TessellateSubDMesh(
        SubDMesh subD, Transaction tr, BlockReference? insertRef,
        double unitScale)
    {
        var vertices  = subD.Vertices;
        var faceArray = subD.FaceArray;

        // An empty vertex list yields no mesh. Otherwise vertices keep their order, so faceArray
        // index i addresses posArray at i*3.
        if (vertices.Count == 0)
            return new List<EntityMesh>();

        // Convert vertices to flat float array
        var posArray = new float[vertices.Count * 3];
        for (int i = 0; i < vertices.Count; i++)
        {
            posArray[i*3]   = (float)(vertices[i].X * unitScale);
            posArray[i*3+1] = (float)(vertices[i].Y * unitScale);
            posArray[i*3+2] = (float)(vertices[i].Z * unitScale);
        }

        // Parse faceArray into triangles
        // Format: count of vertices per face, followed by vertex indices
        var indices = new List<int>();
        // Example: faceArray [4, 10, 11, 12, 13, 3, 5, 6, 7] gives fan triangles (10,11,12),
        // (10,12,13) and (5,6,7), and pos ends at 9.
        int pos = 0;
        while (pos < faceArray.Count)
        {
            int faceVertCount = faceArray[pos++];
            // If a face's declared count runs past the end of the array, parsing stops and keeps
            // the triangles found so far.
            if (pos + faceVertCount > faceArray.Count) break;

            int v0 = faceArray[pos];
            for (int i = 1; i < faceVertCount - 1; i++)
            {
                int v1 = faceArray[pos + i];
                int v2 = faceArray[pos + i + 1];
                // Skip degenerate
                if (v0 != v1 && v1 != v2 && v0 != v2)
                {
                    // A triangle that repeats a vertex index has zero area and is dropped, but the
                    // fan continues with the remaining corners.
                    indices.Add(v0);
                    indices.Add(v1);
                    indices.Add(v2);
                }
            }
            pos += faceVertCount;
        }

        // No mesh is returned when every face was degenerate or the face array was empty.
        if (indices.Count == 0)
            return new List<EntityMesh>();

        // Compute normals (smooth per-vertex, average of adjacent face normals)
        var nArr = new float[vertices.Count * 3];
        // The cross product (b−a)×(c−a) is added without normalizing. Each face therefore counts
        // in proportion to its area, so larger neighbors dominate a vertex's smoothed normal, and
        // the winding order sets its direction.
        for (int i = 0; i < indices.Count / 3; i++)
        {
            int a = indices[i*3], b = indices[i*3+1], c = indices[i*3+2];
            float abx = posArray[b*3] - posArray[a*3];
            float aby = posArray[b*3+1] - posArray[a*3+1];
            float abz = posArray[b*3+2] - posArray[a*3+2];
            float acx = posArray[c*3] - posArray[a*3];
            float acy = posArray[c*3+1] - posArray[a*3+1];
            float acz = posArray[c*3+2] - posArray[a*3+2];
            float nx = aby*acz - abz*acy;
            float ny = abz*acx - abx*acz;
            float nz = abx*acy - aby*acx;
            nArr[a*3] += nx;   nArr[a*3+1] += ny;   nArr[a*3+2] += nz;
            nArr[b*3] += nx;   nArr[b*3+1] += ny;   nArr[b*3+2] += nz;
            nArr[c*3] += nx;   nArr[c*3+1] += ny;   nArr[c*3+2] += nz;
        }

        var nFinal = new float[vertices.Count * 3];
        for (int i = 0; i < vertices.Count; i++)
        {
            float nx = nArr[i*3], ny = nArr[i*3+1], nz = nArr[i*3+2];
            float len = MathF.Sqrt(nx*nx + ny*ny + nz*nz);
            // Vertices used by no triangle, or whose contributions cancel out, fall through to the
            // default.
            if (len > 1e-9f)
            {
                nFinal[i*3]   = nx / len;
                nFinal[i*3+1] = ny / len;
                nFinal[i*3+2] = nz / len;
            }
            else
            {
                nFinal[i*3 + 2] = 1f; // default Z-up
            }
        }

        // Normals are shared per vertex, so creases between faces of the subdivision mesh are
        // shaded smoothly.
        var meshData = new Mesh2dTessellator.MeshData(posArray, nFinal, indices.ToArray());
        var color    = ResolveColor(subD, tr, insertRef);
        return new List<EntityMesh> { new(meshData, color) };
    }

    // ── PolyFaceMesh — direct indexed triangles ────────────────────────────

    private static List<EntityMesh> TessellatePolyFaceMesh(
        PolyFaceMesh pfm, Transaction tr, BlockReference? insertRef,
        double unitScale)
    {
        var tris      = new List<(int, int, int)>();

        // PolyFaceMesh vertex records
        var vertexPositions = new List<Point3d>();
        vertexPositions.Add(Point3d.Origin); // 1-based indexing: index 0 is unused

        // Vertex and face records are both children of the polyface mesh. Vertices are appended in
        // enumeration order, so a 1-based face index maps straight into vertexPositions. Faces are
        // kept only as indices and resolved after the loop.
        foreach (ObjectId oid in pfm)
        {
            // A failure to open a record here is not caught locally. It propagates out of this
            // method and drops the whole polyface mesh.
            var dbObj = tr.GetObject(oid, OpenMode.ForRead);
            if (dbObj is PolyFaceMeshVertex pfmVertex)
            {
                vertexPositions.Add(pfmVertex.Position);
            }
            else if (dbObj is FaceRecord face)
            {
                // Face record: indices of 1–4 vertices (1-based)
                short v0 = face.GetVertexAt(0);
                short v1 = face.GetVertexAt(1);
                short v2 = face.GetVertexAt(2);
                short v3 = face.GetVertexAt(3);

                // In a face record, a negative index marks an invisible edge, so the absolute
                // value gives the vertex. Zero means that corner is unused.
                int a = Math.Abs(v0);
                int b = Math.Abs(v1);
                int c = Math.Abs(v2);
                int d = Math.Abs(v3);

                // Faces with fewer than three used corners are ignored. Example: record (1, -2, 3,
                // 4) gives (1,2,3) and (1,3,4), while (5,6,7,0) or (5,6,7,7) gives only (5,6,7).
                if (a > 0 && b > 0 && c > 0)
                {
                    tris.Add((a, b, c));
                    if (d > 0 && d != c)
                        tris.Add((a, c, d));
                }
            }
        }

        // A count of 1 means only the placeholder was added.
        if (vertexPositions.Count <= 1 || tris.Count == 0)
            return new List<EntityMesh>();

        // Dropping the placeholder shifts every vertex down by one, so vertexPositions[i] lands at
        // posArr[(i−1)*3].
        int nVerts = vertexPositions.Count - 1;
        var posArr = new float[nVerts * 3];
        for (int i = 1; i < vertexPositions.Count; i++)
        {
            var v = vertexPositions[i];
            int idx = (i - 1) * 3;
            posArr[idx]   = (float)(v.X * unitScale);
            posArr[idx+1] = (float)(v.Y * unitScale);
            posArr[idx+2] = (float)(v.Z * unitScale);
        }

        var tidxArr = new int[tris.Count * 3];
        for (int i = 0; i < tris.Count; i++)
        {
            var (a, b, c) = tris[i];
            // The same shift applies to indices. For example, triangle (1,3,4) becomes 0,2,3.
            tidxArr[i*3]   = a - 1;
            tidxArr[i*3+1] = b - 1;
            tidxArr[i*3+2] = c - 1;
        }

        var nFinal = ComputeNormalsWeighted(posArr, tidxArr, nVerts);

        var meshData = new Mesh2dTessellator.MeshData(posArr, nFinal, tidxArr);
        var color    = ResolveColor(pfm, tr, insertRef);
        return new List<EntityMesh> { new(meshData, color) };
    }

    /// <summary>
    /// Uses the same area-weighted averaging as the SubDMesh path. Any triangle with an index
    /// outside 0..nVerts−1 is left out of the accumulation, and vertices that receive no
    /// contribution default to (0,0,1).
    /// </summary>
    private static float[] ComputeNormalsWeighted(float[] pos, int[] idx, int nVerts)
    {
        var n = new float[nVerts * 3];
        for (int i = 0; i < idx.Length / 3; i++)
        {
            int a = idx[i*3], b = idx[i*3+1], c = idx[i*3+2];
            if (a < 0 || b < 0 || c < 0 || a >= nVerts || b >= nVerts || c >= nVerts) continue;
            float abx = pos[b*3] - pos[a*3],   aby = pos[b*3+1] - pos[a*3+1], abz = pos[b*3+2] - pos[a*3+2];
            float acx = pos[c*3] - pos[a*3],   acy = pos[c*3+1] - pos[a*3+1], acz = pos[c*3+2] - pos[a*3+2];
            float nx = aby*acz - abz*acy, ny = abz*acx - abx*acz, nz = abx*acy - aby*acx;
            n[a*3] += nx;   n[a*3+1] += ny;   n[a*3+2] += nz;
            n[b*3] += nx;   n[b*3+1] += ny;   n[b*3+2] += nz;
            n[c*3] += nx;   n[c*3+1] += ny;   n[c*3+2] += nz;
        }
        var result = new float[nVerts * 3];
        for (int i = 0; i < nVerts; i++)
        {
            float nx = n[i*3], ny = n[i*3+1], nz = n[i*3+2];
            float len = MathF.Sqrt(nx*nx + ny*ny + nz*nz);
            if (len > 1e-9f) { result[i*3]=nx/len; result[i*3+1]=ny/len; result[i*3+2]=nz/len; }
            else result[i*3+2] = 1f;
        }
        return result;
    }

    // ── Helpers ────────────────────────────────────────────────────────────

    private static (float, float, float) ComputeNormal(Point3d a, Point3d b, Point3d c)
    {
        // Returns the unit normal of (b−a)×(c−a), so corners seen counter-clockwise give a normal
        // that points toward the viewer. Collinear or coincident corners fall back to (0,0,1).
        float abx = (float)(b.X - a.X);
        float aby = (float)(b.Y - a.Y);
        float abz = (float)(b.Z - a.Z);
        float acx = (float)(c.X - a.X);
        float acy = (float)(c.Y - a.Y);
        float acz = (float)(c.Z - a.Z);

        float nx  = aby * acz - abz * acy;
        float ny  = abz * acx - abx * acz;
        float nz  = abx * acy - aby * acx;

        float len = MathF.Sqrt(nx*nx + ny*ny + nz*nz);
        if (len > 1e-12f) { nx /= len; ny /= len; nz /= len; }
        else { nx = 0; ny = 0; nz = 1; }

        return (nx, ny, nz);
    }

    /// <summary>
    /// Returns an RGB triple for the entity. It falls back to mid grey (128,128,128) whenever the
    /// color cannot be resolved, including on any exception.
    /// </summary>
    internal static (byte R, byte G, byte B) ResolveColor(Entity entity, Transaction tr, BlockReference? insertRef)
    {
        try
        {
            var color = entity.Color;
            switch (color.ColorMethod)
            {
                case ColorMethod.ByLayer:
                {
                    // For ByLayer, the color of the entity's layer record is read through the same
                    // transaction.
                    var ltr = tr.GetObject(entity.LayerId, OpenMode.ForRead) as LayerTableRecord;
                    var c   = ltr?.Color;
                    if (c is not null)
                    {
                        var cv = c.ColorValue;
                        return (cv.R, cv.G, cv.B);
                    }
                    return (128, 128, 128);
                }
                case ColorMethod.ByBlock:
                    // ByBlock takes the insert's own color. Passing null stops the recursion after
                    // one level, so an insert that is itself ByBlock resolves to grey, and ByBlock
                    // without an insert is grey too.
                    if (insertRef is not null)
                        return ResolveColor(insertRef, tr, null);
                    return (128, 128, 128);
                default:
                {
                    // Explicit colors, such as an index color or a true color, are converted
                    // through ColorValue.
                    var cv = color.ColorValue;
                    return (cv.R, cv.G, cv.B);
                }
            }
        }
        catch { return (128, 128, 128); }
    }

    // ── Internal mesh accumulator ───────────────────────────────────────

    [StructLayout(LayoutKind.Auto)]
    private struct MeshAccumulator
    {
        /// <summary>
        /// Flat x,y,z lists. In the quad case, positions and normals line up per vertex only after
        /// TessellateFace trims the extra normals.
        /// </summary>
        public List<float> positions;
        public List<float> normals;
        public List<int>   indices;
    }

    /// <summary>
    /// Computes the flat normal of corners a, b and c from positions already stored, then appends
    /// it three times along with the three indices. It adds no positions, so each call grows the
    /// normals by nine floats whatever the vertices are.
    /// </summary>
    private static void AddTriangle(int a, int b, int c, ref MeshAccumulator acc)
    {
        var va  = new Point3d(acc.positions[a*3], acc.positions[a*3+1], acc.positions[a*3+2]);
        var vb  = new Point3d(acc.positions[b*3], acc.positions[b*3+1], acc.positions[b*3+2]);
        var vc  = new Point3d(acc.positions[c*3], acc.positions[c*3+1], acc.positions[c*3+2]);
        var n   = ComputeNormal(va, vb, vc);
        for (int v = 0; v < 3; v++) acc.normals.AddRange(new[] { n.Item1, n.Item2, n.Item3 });
        acc.indices.Add(a); acc.indices.Add(b); acc.indices.Add(c);
    }

    // ── Public result type ───────────────────────────────────────────────

    public sealed class EntityMesh
    {
        /// <summary>
        /// Mesh and color are fixed at construction, and the internal constructor means instances
        /// are created only within this assembly.
        /// </summary>
        public Mesh2dTessellator.MeshData Mesh { get; }
        public (byte R, byte G, byte B) Color  { get; }
        internal EntityMesh(Mesh2dTessellator.MeshData m, (byte, byte, byte) c)
        { Mesh = m; Color = c; }
    }
}
