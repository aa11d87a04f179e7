/*
 * Writes a binary glTF (GLB) file from meshes, their primitives and scene nodes. WriteScene drops
 * primitives with too few position floats, drops meshes left empty and nodes pointing at them, and
 * remaps mesh indices to the kept order. WritePrimitive then packs each primitive's positions,
 * normals and indices into one shared memory buffer and records their offsets. BuildJson turns
 * those offsets into accessors, buffer views, materials and nodes, and WriteGlb wraps the JSON and
 * binary data in GLB chunks. The binary must be written before the JSON, because the JSON needs
 * the offsets and the total buffer length.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace MelteRex.Core.BIM.Export
{
    /// <summary>
    /// Writer GLB con supporto multi-mesh, multi-material e scene hierarchy.
    /// v2: supporta struttura multi-componente (un mesh per componente IFC).
    /// </summary>
    public static class GlbWriter
    {
        /// <summary>
        /// One draw call: flat float arrays holding three components per vertex, plus indices and a
        /// solid color.
        /// </summary>
        public sealed class ScenePrimitive
        {
            // 3 float (X,Y,Z)
            public float[] Positions { get; set; }

            // 3 float (NX,NY,NZ)
            public float[] Normals { get; set; }

            /// <summary>
            /// Indices into this primitive's own vertices; each one is written as a 32-bit unsigned
            /// int.
            /// </summary>
            public int[] Indices { get; set; }

            public (byte R, byte G, byte B) Color { get; set; }

            /// <summary>
            /// glTF primitive mode; 4 is triangle lists, and it also sets the minimum float count
            /// WriteScene requires.
            /// </summary>
            public int Mode { get; set; } = 4;

            /// <summary>
            /// Integer division, so a 10-float array counts as 3 vertices and the trailing float is
            /// never written.
            /// </summary>
            public int VertexCount => Positions.Length / 3;
            public int TriangleCount => Indices.Length / 3;
        }
        public sealed class SceneMesh
        {
            public string Name { get; set; }
            public List<ScenePrimitive> Primitives { get; } = new List<ScenePrimitive>();
        }

        /// <summary>
        /// A node under the generated root; MeshIndex refers to the caller's mesh list before
        /// filtering.
        /// </summary>
        public sealed class SceneNode
        {
            public string Name { get; set; }
            // Row-major [16]
            public double[] Matrix { get; set; }
            /// <summary>
            /// -1 is never a key in the remap, so a node left at the default is dropped by
            /// WriteScene.
            /// </summary>
            public int MeshIndex { get; set; } = -1;
        }

        /// <summary>Scrive GLB con struttura multi-mesh (un mesh per componente IFC).</summary>
        public static void WriteScene(
            string filePath,
            List<SceneMesh> meshes,
            List<SceneNode> nodes,
            bool yUpSwap = true)
        {
            // The original index is kept for the remap. A primitive is kept only if it has 9 floats
            // (one triangle) for mode 4, or 6 floats (one segment) otherwise; a mesh counts only if
            // at least one primitive is kept.
            bool Usable(ScenePrimitive p) => p.Positions?.Length >= (p.Mode == 4 ? 9 : 6);
            // Example: three meshes where mesh 1 keeps no primitive give entries (mesh 0, 0) and
            // (mesh 2, 2), so the remap built below is {0→0, 2→1}.
            var validMeshes = meshes
                .Select((m, i) =>
                {
                    var kept = new SceneMesh { Name = m.Name };
                    kept.Primitives.AddRange(m.Primitives.Where(Usable));
                    return (m: kept, i);
                })
                .Where(x => x.m.Primitives.Count > 0)
                .ToList();

            // Build meshIndex remap: original index -> position in validMeshes
            var meshIndexRemap = new Dictionary<int, int>();
            for (int i = 0; i < validMeshes.Count; i++)
                meshIndexRemap[validMeshes[i].i] = i;

            // Nodes are checked against the kept meshes. A node pointing at a mesh filtered out
            // above is dropped here.
            var validNodes = nodes.Where(n => meshIndexRemap.ContainsKey(n.MeshIndex)).ToList();

            // This also fires when every mesh was filtered out, since then no node can match.
            if (validNodes.Count == 0)
                throw new ArgumentException("Nessun nodo valido nella scena.");

            // Collect materials
            var materialMap  = new Dictionary<uint, int>();
            var materialList = new List<(byte, byte, byte)>();

            // Packs the RGB into one key, so (255,128,0) becomes 0xFF8000; equal colors share one
            // material index, assigned in order of first appearance.
            int GetMat((byte, byte, byte) c)
            {
                uint key = ((uint)c.Item1 << 16) | ((uint)c.Item2 << 8) | c.Item3;
                if (!materialMap.TryGetValue(key, out int idx))
                { idx = materialList.Count; materialMap[key] = idx; materialList.Add(c); }
                return idx;
            }

            // Registers colors before BuildJson runs, so the materials array is complete and
            // getMaterial there only finds existing entries.
            foreach (var m in meshes)
                foreach (var p in m.Primitives)
                    GetMat(p.Color);

            // Build binary buffer: for each mesh -> list of primitives
            using var ms = new MemoryStream();
            using var bw = new BinaryWriter(ms);

            var primDescsAll = new List<List<PrimDesc>>();
            // Primitives are written in kept-mesh order, then primitive order; AccessorBase and
            // BVBase count in exactly this order.
            foreach (var (m, _) in validMeshes)
            {
                var primDescs = new List<PrimDesc>();
                foreach (var prim in m.Primitives)
                    primDescs.Add(WritePrimitive(bw, prim, yUpSwap));
                primDescsAll.Add(primDescs);
            }

            // Flush pushes any writer-buffered bytes into the stream before ToArray copies it;
            // binData.Length becomes the buffer's byteLength.
            bw.Flush();
            var binData = ms.ToArray();

            var json = BuildJson(validMeshes.Select(x => x.m).ToList(), primDescsAll, validNodes,
                                 meshIndexRemap, materialList, GetMat, binData.Length, yUpSwap);
            WriteGlb(filePath, json, binData);
        }

        /// <summary>Overload legacy single-mesh.</summary>
        public static void Write(
            string filePath,
            IEnumerable<ScenePrimitive> primitives,
            bool yUpSwap = true)
        {
            // The null-conditional checks also skip null primitives and null position arrays,
            // which WriteScene's filter would not handle.
            var mesh = new SceneMesh { Name = "Mesh" };
            mesh.Primitives.AddRange(primitives.Where(p => p?.Positions?.Length >= (p?.Mode == 4 ? 9 : 6)));
            if (mesh.Primitives.Count == 0) throw new ArgumentException("Nessuna primitiva valida.");
            var meshes = new List<SceneMesh> { mesh };
            // A single root-level node pointing at mesh 0 with no matrix, so the mesh is placed
            // untransformed.
            var nodes  = new List<SceneNode> { new SceneNode { Name = "Root", MeshIndex = 0 } };
            WriteScene(filePath, meshes, nodes, yUpSwap);
        }

        /// <summary>
        /// Byte offsets and lengths of the three views a primitive occupies in the shared buffer,
        /// plus the position bounds glTF requires on POSITION accessors.
        /// </summary>
        private sealed class PrimDesc
        {
            public int PosOffset, NrmOffset, IdxOffset;
            public int PosBytes, NrmBytes, IdxBytes;
            public int VertexCount, IndexCount;
            public float[] PosMin = new float[3], PosMax = new float[3];
        }

        /// <summary>
        /// Writes positions, then normals, then indices, each aligned to 4 bytes, and returns where
        /// each landed in the shared stream.
        /// </summary>
        private static PrimDesc WritePrimitive(BinaryWriter bw, ScenePrimitive prim, bool yUp)
        {
            int nv = prim.VertexCount, ni = prim.Indices.Length;
            var d = new PrimDesc
            {
                VertexCount = nv, IndexCount = ni,
                PosMin = new float[]{float.MaxValue,float.MaxValue,float.MaxValue},
                PosMax = new float[]{float.MinValue,float.MinValue,float.MinValue}
            };

            // Offsets are absolute positions in the shared stream, and they are written directly
            // as bufferView byteOffsets into buffer 0.
            Align4(bw);
            d.PosOffset = (int)bw.BaseStream.Position;
            for (int v = 0; v < nv; v++)
            {
                float x, y, z;
                // With yUp, (x,y,z) is stored as (x,z,-y); (1,2,3) becomes (1,3,-2). Bounds are
                // tracked after the swap, so they match the stored data.
                if (!yUp) { x = prim.Positions[v*3]; y = prim.Positions[v*3+1]; z = prim.Positions[v*3+2]; }
                else      { x = prim.Positions[v*3]; y = prim.Positions[v*3+2]; z = -prim.Positions[v*3+1]; }
                bw.Write(x); bw.Write(y); bw.Write(z);
                UpdateMinMax(d.PosMin, d.PosMax, x, y, z);
            }
            // Three 4-byte floats per vertex, so 12 bytes each.
            d.PosBytes = nv * 12;

            Align4(bw);
            d.NrmOffset = (int)bw.BaseStream.Position;
            for (int v = 0; v < nv; v++)
            {
                float nx, ny, nz;
                if (!yUp) { nx=prim.Normals[v*3]; ny=prim.Normals[v*3+1]; nz=prim.Normals[v*3+2]; }
                else      { nx=prim.Normals[v*3]; ny=prim.Normals[v*3+2]; nz=-prim.Normals[v*3+1]; }
                bw.Write(nx); bw.Write(ny); bw.Write(nz);
            }
            d.NrmBytes = nv * 12;

            Align4(bw);
            d.IdxOffset = (int)bw.BaseStream.Position;
            // Indices are written unchanged; the normals loop above applies the same axis swap so
            // they stay consistent with the positions.
            foreach (int i in prim.Indices) bw.Write((uint)i);
            d.IdxBytes  = ni * 4;

            return d;
        }

        /// <summary>
        /// Builds the glTF JSON by hand. Node 0 is a generated root whose children are all scene
        /// nodes, and every primitive owns three consecutive accessors and three consecutive buffer
        /// views.
        /// </summary>
        private static string BuildJson(
            List<SceneMesh> meshes,
            List<List<PrimDesc>> primDescs,
            List<SceneNode> nodes,
            Dictionary<int, int> meshIndexRemap,
            List<(byte R, byte G, byte B)> materials,
            Func<(byte, byte, byte), int> getMaterial,
            int bufLen,
            bool yUp)
        {
            var sb = new StringBuilder(4096);
            sb.Append($"{{\"asset\":{{\"version\":\"2.0\",\"generator\":\"EvroTec GLB v2\"}},");
            sb.Append($"\"scene\":0,");
            // Scene nodes start at index 1 because index 0 is the generated root; with 3 nodes the
            // children are [1,2,3].
            var nodeRangeList = Enumerable.Range(1, nodes.Count).ToList();
            sb.Append($"\"scenes\":[{{\"nodes\":[0]}}],");
            sb.Append($"\"nodes\":[");
            sb.Append($"{{\"name\":\"BIM_Root\",\"children\":[{string.Join(",", nodeRangeList)}]}}");
            foreach (var node in nodes)
            {
                sb.Append(',');
                // Nodes whose mesh was dropped were left out in WriteScene, so -1 is not reached.
                int gltfMesh = meshIndexRemap.TryGetValue(node.MeshIndex, out int mi) ? mi : -1;
                sb.Append($"{{\"name\":\"{EscJson(node.Name)}\",\"mesh\":{gltfMesh}");
                // Identity, null or wrong-length matrices are omitted, and glTF then treats the
                // node as untransformed.
                if (node.Matrix != null && !IsIdentity(node.Matrix))
                {
                    sb.Append(",\"matrix\":[");
                    sb.Append(string.Join(",", node.Matrix.Select(v => F(v))));
                    sb.Append("]");
                }
                sb.Append("}");
            }
            sb.Append("],");

            // Mesh objects
            sb.Append("\"meshes\":[");
            for (int mi = 0; mi < meshes.Count; mi++)
            {
                if (mi > 0) sb.Append(',');
                var mesh  = meshes[mi];
                var pdLst = primDescs[mi];
                sb.Append($"{{\"name\":\"{EscJson(mesh.Name)}\",\"primitives\":[");
                for (int pri = 0; pri < pdLst.Count; pri++)
                {
                    if (pri > 0) sb.Append(',');
                    // Example: if mesh 0 has 2 primitives, mesh 1's third primitive (pri 2) gets
                    // accessors 12, 13 and 14.
                    int baseAcc = AccessorBase(primDescs, mi, pri);
                    // Uses the same map filled in WriteScene, so the index matches the position in
                    // the materials array.
                    int matIdx  = getMaterial(mesh.Primitives[pri].Color);
                    int mode    = mesh.Primitives[pri].Mode;
                    sb.Append($"{{\"attributes\":{{\"POSITION\":{baseAcc},\"NORMAL\":{baseAcc+1}}},");
                    sb.Append($"\"indices\":{baseAcc+2},\"material\":{matIdx},\"mode\":{mode}}}");
                }
                sb.Append("]}");
            }
            sb.Append("],");

            // Accessors
            sb.Append("\"accessors\":[");
            bool firstAcc = true;
            // Same traversal order as AccessorBase: position (float VEC3 with min/max), normal
            // (float VEC3), indices (unsigned int SCALAR).
            foreach (var pd_list in primDescs)
            foreach (var pd in pd_list)
            {
                if (!firstAcc) sb.Append(','); firstAcc = false;
                sb.Append($"{{\"bufferView\":{BVBase(primDescs, pd_list, pd, 0)},\"byteOffset\":0,");
                sb.Append($"\"componentType\":5126,\"count\":{pd.VertexCount},\"type\":\"VEC3\",");
                sb.Append($"\"min\":[{F(pd.PosMin[0])},{F(pd.PosMin[1])},{F(pd.PosMin[2])}],");
                sb.Append($"\"max\":[{F(pd.PosMax[0])},{F(pd.PosMax[1])},{F(pd.PosMax[2])}]}}");
                sb.Append($",{{\"bufferView\":{BVBase(primDescs, pd_list, pd, 1)},\"byteOffset\":0,");
                sb.Append($"\"componentType\":5126,\"count\":{pd.VertexCount},\"type\":\"VEC3\"}}");
                sb.Append($",{{\"bufferView\":{BVBase(primDescs, pd_list, pd, 2)},\"byteOffset\":0,");
                sb.Append($"\"componentType\":5125,\"count\":{pd.IndexCount},\"type\":\"SCALAR\"}}");
            }
            sb.Append("],");

            // BufferViews
            sb.Append("\"bufferViews\":[");
            bool firstBv = true;
            // Emitted in the same order as the accessors, so accessor k always points at buffer
            // view k.
            foreach (var pd_list in primDescs)
            foreach (var pd in pd_list)
            {
                if (!firstBv) sb.Append(','); firstBv = false;
                sb.Append($"{{\"buffer\":0,\"byteOffset\":{pd.PosOffset},\"byteLength\":{pd.PosBytes},\"target\":34962}}");
                sb.Append($",{{\"buffer\":0,\"byteOffset\":{pd.NrmOffset},\"byteLength\":{pd.NrmBytes},\"target\":34962}}");
                sb.Append($",{{\"buffer\":0,\"byteOffset\":{pd.IdxOffset},\"byteLength\":{pd.IdxBytes},\"target\":34963}}");
            }
            sb.Append("],");

            // No uri is given, so buffer 0 refers to the GLB's binary chunk.
            sb.Append($"\"buffers\":[{{\"byteLength\":{bufLen}}}],");

            // Materials
            sb.Append("\"materials\":[");
            // Each color becomes an opaque, non-metallic, double-sided material; channels are
            // scaled from 0–255 to 0–1.
            for (int i = 0; i < materials.Count; i++)
            {
                if (i > 0) sb.Append(',');
                var (r, g, b) = materials[i];
                sb.Append($"{{\"pbrMetallicRoughness\":{{");
                sb.Append($"\"baseColorFactor\":[{F(r/255f)},{F(g/255f)},{F(b/255f)},1.0],");
                sb.Append($"\"metallicFactor\":0.0,\"roughnessFactor\":0.8}},\"doubleSided\":true}}");
            }
            sb.Append("]}");
            return sb.ToString();
        }

        /// <summary>Accessor index base per la primitiva (meshIdx, primIdx).</summary>
        private static int AccessorBase(List<List<PrimDesc>> all, int meshIdx, int primIdx)
        {
            // Skips three accessors for every primitive of earlier meshes, then three for each
            // earlier primitive in this mesh.
            int b = 0;
            for (int m = 0; m < meshIdx; m++) b += all[m].Count * 3;
            b += primIdx * 3;
            return b;
        }

        /// <summary>BufferView index per una primitiva.</summary>
        private static int BVBase(List<List<PrimDesc>> all, List<PrimDesc> myList,
                                   PrimDesc p, int offset)
        {
            // Finds the primitive by reference in the flattened order; the result equals
            // AccessorBase plus the offset.
            int flat = 0;
            foreach (var mList in all)
            foreach (var pd in mList)
            {
                if (ReferenceEquals(pd, p)) return flat * 3 + offset;
                flat++;
            }
            return 0;
        }

        private static void Align4(BinaryWriter bw)
        {
            // Pads with zero bytes up to the next multiple of 4; from position 10, r is 2, so two
            // bytes are written and the position becomes 12.
            long r = bw.BaseStream.Position % 4;
            if (r != 0) for (long i = 0; i < 4 - r; i++) bw.Write((byte)0);
        }

        private static void WriteGlb(string path, string json, byte[] bin)
        {
            var jb = Encoding.UTF8.GetBytes(json);
            // Padding up to a multiple of 4: a 101-byte JSON gets 3 bytes, and a 100-byte one gets
            // 0 because of the outer % 4.
            int jp = (4 - jb.Length % 4) % 4;
            int bp = (4 - bin.Length % 4) % 4;
            uint total = (uint)(12 + 8 + jb.Length + jp + 8 + bin.Length + bp);
            using var fs = new FileStream(path, FileMode.Create, FileAccess.Write);
            using var bw = new BinaryWriter(fs);
            // GLB header: magic, version 2, and total length (12-byte header plus an 8-byte header
            // and padded body for each chunk).
            bw.Write(0x46546C67u); bw.Write(2u); bw.Write(total);
            bw.Write((uint)(jb.Length + jp)); bw.Write(0x4E4F534Au); bw.Write(jb);
            // The JSON chunk is padded with spaces so it stays valid JSON, and the binary chunk is
            // padded with zeros.
            for (int i = 0; i < jp; i++) bw.Write((byte)0x20);
            bw.Write((uint)(bin.Length + bp)); bw.Write(0x004E4942u); bw.Write(bin);
            for (int i = 0; i < bp; i++) bw.Write((byte)0);
        }

        /// <summary>
        /// Converte Matrix3d IFC → matrix GLTF [16], column-major, Z-up → Y-up.
        /// </summary>
        public static double[] XformToGltf(Autodesk.AutoCAD.Geometry.Matrix3d m, bool yUp = true)
        {
            // Without yUp, m[row,col] is laid out column by column, so the first four values are
            // column 0.
            if (!yUp)
                return new[]
                {
                    m[0,0], m[1,0], m[2,0], 0.0,
                    m[0,1], m[1,1], m[2,1], 0.0,
                    m[0,2], m[1,2], m[2,2], 0.0,
                    m[0,3], m[1,3], m[2,3], 1.0,
                };
            // Z-up → Y-up
            return new[]
            {
                 m[0,0],  m[2,0], -m[1,0], 0.0,
                 m[0,2],  m[2,2], -m[1,2], 0.0,
                -m[0,1], -m[2,1],  m[1,1], 0.0,
                 m[0,3],  m[2,3], -m[1,3], 1.0,
            };
        }

        /// <summary>
        /// Compares the diagonal positions 0, 5, 10 and 15 against 1 and the rest against 0 within
        /// 1e-9. The layout is symmetric, so row- or column-major order gives the same answer.
        /// </summary>
        private static bool IsIdentity(double[] m)
        {
            if (m == null || m.Length != 16) return true;
            for (int i = 0; i < 16; i++)
            {
                double expected = (i == 0 || i == 5 || i == 10 || i == 15) ? 1.0 : 0.0;
                if (Math.Abs(m[i] - expected) > 1e-9) return false;
            }
            return true;
        }

        /// <summary>
        /// Used by WritePrimitive; min starts at float.MaxValue and max at float.MinValue, so the
        /// first vertex sets both.
        /// </summary>
        private static void UpdateMinMax(float[] min, float[] max, float x, float y, float z)
        {
            if (x < min[0]) min[0] = x; if (x > max[0]) max[0] = x;
            if (y < min[1]) min[1] = y; if (y > max[1]) max[1] = y;
            if (z < min[2]) min[2] = z; if (z > max[2]) max[2] = z;
        }

        /// <summary>
        /// Seven significant digits with invariant culture, so the decimal separator is always a
        /// dot, as JSON requires, whatever the machine locale.
        /// </summary>
        private static string F(double v) => v.ToString("G7", CultureInfo.InvariantCulture);
        private static string F(float v)  => v.ToString("G7", CultureInfo.InvariantCulture);
        /// <summary>
        /// Backslashes are escaped before quotes so the backslashes added for quotes are not
        /// doubled; a null name becomes an empty string.
        /// </summary>
        private static string EscJson(string s) => s?.Replace("\\", "\\\\").Replace("\"", "\\\"") ?? "";
    }
}
