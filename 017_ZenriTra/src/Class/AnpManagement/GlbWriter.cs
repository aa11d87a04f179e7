/*
 * Converts an Assimp scene into a binary glTF 2.0 (.glb) file. Write first gives each mesh a GLB
 * material index, merging materials whose diffuse colours match once rounded to 8 bits per
 * channel. It then writes each mesh's positions, optional normals and triangle indices into one
 * memory buffer, adding a BufView and an Acc for each block and a Prim that links them. BuildJson
 * turns these lists and the colours into the JSON chunk, where every index is a position in those
 * lists, so views, accessors and prims must keep the order in which they were added. Write then
 * frames the JSON and BIN chunks behind the GLB header and overwrites the target file; any
 * exception makes it return false.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Assimp;

namespace ZenriTra.Class.AnpManagement
{
    /// <summary>
    /// Scrive un file .glb (glTF 2.0 binario) con:
    /// - materiali corretti (BASE_COLOR_FACTOR per ogni mesh)
    /// - geometria VEC3 (posizioni) + VEC3 (normali) in bufferView separate
    /// - indici TRIANGLES
    /// - una primitive per mesh, ogni primitive ha il suo materiale
    /// </summary>
    public static class GlbWriter
    {
        // -------------------------------------------------------
        // Struttura per rappresentare una mesh da esportare
        // -------------------------------------------------------
        private struct Prim
        {
            /// <summary>
            /// Index into the accessor list, which is also the index written as POSITION in the
            /// JSON.
            /// </summary>
            public int PosAcc;   // accessor position
            /// <summary>
            /// Stays -1 when the mesh has no normals, and BuildJson then leaves out the NORMAL
            /// attribute.
            /// </summary>
            public int NorAcc;   // accessor normal (-1 se assente)
            /// <summary>
            /// Accessor of the index block, written as the primitive's "indices".
            /// </summary>
            public int IdxAcc;   // accessor indici
            /// <summary>
            /// Index into the deduplicated material list, not the Assimp material index.
            /// </summary>
            public int MatIdx;   // indice materiale
            /// <summary>
            /// Mesh name written to the JSON; Write uses "mesh_" plus the Assimp mesh index when
            /// the name is null.
            /// </summary>
            public string Name;
        }

        // -------------------------------------------------------
        // Punto di ingresso
        // -------------------------------------------------------
        /// <summary>
        /// Scrive la scena Assimp su disco come GLB con colori corretti.
        /// </summary>
        public static bool Write(string csPath, Scene cScene)
        {
            // A failure anywhere, including while creating the output file, is reported only as a
            // false return.
            try
            {
                // ---------------------------------------------------
                // 1. Prepara i materiali (colori)
                // ---------------------------------------------------
                // Dizionario: colore packato (uint) → indice materiale GLB
                // Siccome SketchUp ha pochi colori distinti (3-8 tipicamente)
                // non ha senso duplicare le primitive identiche.
                Dictionary<uint, int>   dicColMap = new Dictionary<uint, int>();
                // Holds one RGBA entry per distinct packed colour, and its position is the
                // material index used in the JSON.
                List<float[]>           lstMats   = new List<float[]>(); // [r,g,b,a]

                // Per ogni mesh assimp, prendi il colore del suo materiale
                int[] arrMeshMatIdx = new int[cScene.MeshCount];
                // Runs over every mesh, including meshes later skipped for having no vertices or
                // triangles, so that arrMeshMatIdx stays indexed by Assimp mesh index.
                for (int m = 0; m < cScene.MeshCount; m++)
                {
                    var csMesh = cScene.Meshes[m];
                    var matAss = cScene.Materials[csMesh.MaterialIndex];
                    var csCol  = matAss.ColorDiffuse;

                    // Example: diffuse (1, 0.5, 0, 1) packs to 0xFF8000FF, and 0.5 and 0.501 both
                    // round to byte 128, so they share one material.
                    uint uPacked = PackColor(csCol.R, csCol.G, csCol.B, csCol.A);

                    if (!dicColMap.TryGetValue(uPacked, out int nGlbMat))
                    {
                        // A new colour gets the next free index: the first distinct colour is 0,
                        // the second is 1, and so on.
                        nGlbMat = lstMats.Count;
                        dicColMap[uPacked] = nGlbMat;
                        lstMats.Add(new float[] { csCol.R, csCol.G, csCol.B, csCol.A });
                    }

                    // Colours that were already seen reuse their existing index, so several meshes
                    // can point to one material.
                    arrMeshMatIdx[m] = nGlbMat;
                }

                // ---------------------------------------------------
                // 2. Costruisci buffer VEC3+VEC3 + indici
                // ---------------------------------------------------
                // Usiamo bufferView separate per posizioni, normali e indici
                // (più semplice e standard di interleaved)

                // Liste parallele per i dati
                List<BufView>   lstViews  = new List<BufView>();
                // BufView and Acc entries are appended in matching order, and the JSON refers to
                // each one by its position in these lists.
                List<Acc>       lstAccs   = new List<Acc>();
                List<Prim>      lstPrims  = new List<Prim>();

                // Scrivi i dati binari in un MemoryStream
                using (MemoryStream msData = new MemoryStream())
                using (BinaryWriter bw = new BinaryWriter(msData))
                {
                    // Each mesh that is kept adds, in this order, a position view and accessor,
                    // then a normal view and accessor if it has normals, then an index view and
                    // accessor.
                    for (int m = 0; m < cScene.MeshCount; m++)
                    {
                        var csMesh = cScene.Meshes[m];
                        // Meshes without vertices produce no primitive, node or buffer data.
                        if (csMesh.VertexCount == 0) continue;

                        // Raccoglie i soli triangoli
                        List<int> lstIdx = new List<int>();
                        for (int f = 0; f < csMesh.FaceCount; f++)
                        {
                            var csFace = csMesh.Faces[f];
                            // Only faces with exactly three indices are kept; points, lines and
                            // polygons with more corners are dropped.
                            if (csFace.IndexCount == 3)
                            {
                                lstIdx.Add(csFace.Indices[0]);
                                lstIdx.Add(csFace.Indices[1]);
                                lstIdx.Add(csFace.Indices[2]);
                            }
                        }
                        // A mesh with no triangles left is skipped after its material was already
                        // counted, so unused materials can still appear in the JSON.
                        if (lstIdx.Count == 0) continue;

                        int nVerts   = csMesh.VertexCount;
                        bool bNormals = csMesh.HasNormals;

                        // --- Posizioni ---
                        // Allinea a 4 byte
                        Pad4(msData);
                        // The byte offset is taken after padding, so every view starts on a 4-byte
                        // boundary.
                        int nPosOff = (int)msData.Position;

                        // Bounds start inverted so that the first vertex sets both min and max.
                        float fMinX = float.MaxValue, fMinY = float.MaxValue, fMinZ = float.MaxValue;
                        float fMaxX = float.MinValue, fMaxY = float.MinValue, fMaxZ = float.MinValue;

                        // Each vertex is written as three 4-byte floats, 12 bytes in all, which
                        // matches the view length nVerts * 12 and the stride of 12.
                        for (int v = 0; v < nVerts; v++)
                        {
                            var vtx = csMesh.Vertices[v];
                            bw.Write(vtx.X); bw.Write(vtx.Y); bw.Write(vtx.Z);
                            if (vtx.X < fMinX) fMinX = vtx.X;
                            if (vtx.X > fMaxX) fMaxX = vtx.X;
                            if (vtx.Y < fMinY) fMinY = vtx.Y;
                            if (vtx.Y > fMaxY) fMaxY = vtx.Y;
                            if (vtx.Z < fMinZ) fMinZ = vtx.Z;
                            if (vtx.Z > fMaxZ) fMaxZ = vtx.Z;
                        }

                        // Reading Count before Add gives the index the new view will have.
                        int nPosViewIdx = lstViews.Count;
                        // Target 34962 is the glTF ARRAY_BUFFER target for vertex attributes.
                        lstViews.Add(new BufView { Offset = nPosOff, Length = nVerts * 12,
                                                   Stride = 12, Target = 34962 });

                        int nPosAccIdx = lstAccs.Count;
                        // CompType 5126 is the glTF FLOAT type, and the glTF spec requires min and
                        // max on POSITION accessors.
                        lstAccs.Add(new Acc
                        {
                            BufViewIdx = nPosViewIdx, ByteOffset = 0,
                            CompType = 5126, Count = nVerts, Type = "VEC3",
                            Min = new float[] { fMinX, fMinY, fMinZ },
                            Max = new float[] { fMaxX, fMaxY, fMaxZ }
                        });

                        // --- Normali ---
                        int nNorAccIdx = -1;
                        // Normals are read at the same indices as positions, so they must have
                        // nVerts entries.
                        if (bNormals)
                        {
                            Pad4(msData);
                            int nNorOff = (int)msData.Position;

                            // Normals use their own view at a fresh aligned offset, not
                            // interleaved with positions.
                            for (int v = 0; v < nVerts; v++)
                            {
                                var nm = csMesh.Normals[v];
                                bw.Write(nm.X); bw.Write(nm.Y); bw.Write(nm.Z);
                            }

                            int nNorViewIdx = lstViews.Count;
                            lstViews.Add(new BufView { Offset = nNorOff, Length = nVerts * 12,
                                                       Stride = 12, Target = 34962 });

                            nNorAccIdx = lstAccs.Count;
                            lstAccs.Add(new Acc
                            {
                                BufViewIdx = nNorViewIdx, ByteOffset = 0,
                                CompType = 5126, Count = nVerts, Type = "VEC3"
                            });
                        }

                        // --- Indici ---
                        Pad4(msData);
                        int nIdxOff = (int)msData.Position;

                        // With at most 65535 vertices the highest index is 65534, which fits in an
                        // unsigned short.
                        bool bUse16 = nVerts <= 65535;
                        for (int i = 0; i < lstIdx.Count; i++)
                        {
                            // Each index is written at 2 or 4 bytes, depending on the width chosen
                            // above.
                            if (bUse16) bw.Write((ushort)lstIdx[i]);
                            else         bw.Write((uint)lstIdx[i]);
                        }

                        // Example: 12 triangles give 36 indices, which take 72 bytes at 16 bits or
                        // 144 bytes at 32 bits.
                        int nIdxByteLen = lstIdx.Count * (bUse16 ? 2 : 4);

                        int nIdxViewIdx = lstViews.Count;
                        // Target 34963 is the glTF ELEMENT_ARRAY_BUFFER target, and a Stride of 0
                        // keeps byteStride out of the JSON.
                        lstViews.Add(new BufView { Offset = nIdxOff, Length = nIdxByteLen,
                                                   Stride = 0, Target = 34963 });

                        int nIdxAccIdx = lstAccs.Count;
                        // CompType 5123 is UNSIGNED_SHORT and 5125 is UNSIGNED_INT, matching the
                        // width written above.
                        lstAccs.Add(new Acc
                        {
                            BufViewIdx = nIdxViewIdx, ByteOffset = 0,
                            CompType = bUse16 ? 5123 : 5125,
                            Count = lstIdx.Count, Type = "SCALAR"
                        });

                        // Prims are appended in mesh order, and BuildJson emits prim i as mesh i
                        // and node i.
                        lstPrims.Add(new Prim
                        {
                            PosAcc = nPosAccIdx,
                            NorAcc = nNorAccIdx,
                            IdxAcc = nIdxAccIdx,
                            MatIdx = arrMeshMatIdx[m],
                            Name   = csMesh.Name ?? "mesh_" + m
                        });
                    }

                    // Pad finale a 4 bytes
                    Pad4(msData);

                    // The buffer length written into the JSON is this array's length, taken after
                    // the final padding.
                    byte[] btBin = msData.ToArray();

                    // ---------------------------------------------------
                    // 3. Genera JSON
                    // ---------------------------------------------------
                    string csJson = BuildJson(lstMats, lstViews, lstAccs, lstPrims, btBin.Length);

                    // ---------------------------------------------------
                    // 4. Assembla GLB
                    // ---------------------------------------------------
                    byte[] btJson    = System.Text.Encoding.UTF8.GetBytes(csJson);
                    // Rounds up to a multiple of 4: a 13-byte JSON gives 16, and the 3 extra bytes
                    // are spaces, which keep the JSON valid.
                    int nJsonPad     = (btJson.Length + 3) & ~3;
                    byte[] btJsonPad = new byte[nJsonPad];
                    Array.Copy(btJson, btJsonPad, btJson.Length);
                    for (int i = btJson.Length; i < nJsonPad; i++)
                        btJsonPad[i] = 0x20;

                    // The BIN chunk is padded with zero bytes; after the Pad4 call above its
                    // length is already a multiple of 4.
                    byte[] btBinPad = new byte[(btBin.Length + 3) & ~3];
                    Array.Copy(btBin, btBinPad, btBin.Length);

                    // Lunghezza totale: header(12) + json chunk(8+len) + bin chunk(8+len)
                    uint uTotal = (uint)(12 + 8 + btJsonPad.Length + 8 + btBinPad.Length);

                    // FileMode.Create overwrites an existing file, so a partial write leaves a
                    // truncated file behind.
                    using (FileStream fs  = new FileStream(csPath, FileMode.Create))
                    using (BinaryWriter bw2 = new BinaryWriter(fs))
                    {
                        // Chunk and header fields are written little-endian by BinaryWriter, as
                        // GLB requires.
                        bw2.Write(0x46546C67u);              // magic "glTF"
                        bw2.Write((uint)2);                  // version
                        bw2.Write(uTotal);                   // length

                        // Each chunk starts with its padded length and then its type.
                        bw2.Write((uint)btJsonPad.Length);
                        bw2.Write(0x4E4F534Au);              // "JSON"
                        bw2.Write(btJsonPad);

                        // The BIN chunk is written even when it is empty, giving a zero-length
                        // chunk for a scene with no usable meshes.
                        bw2.Write((uint)btBinPad.Length);
                        bw2.Write(0x004E4942u);              // "BIN\0"
                        bw2.Write(btBinPad);
                    }
                }

                return true;
            }
            catch (Exception)
            {
                // Exceptions are swallowed without any detail, so callers only see false.
                return false;
            }
        }

        // -------------------------------------------------------
        // JSON builder
        // -------------------------------------------------------
        private static string BuildJson(
            List<float[]> mats,
            List<BufView> views,
            List<Acc>     accs,
            List<Prim>    prims,
            int           bufLen)
        {
            // Invariant culture keeps the decimal point as '.' regardless of the system locale,
            // which JSON needs.
            CultureInfo inv = CultureInfo.InvariantCulture;
            StringBuilder j = new StringBuilder(4096);

            // Builds the JSON by hand, so the order and commas of the appends decide whether it is
            // valid.
            j.Append("{\"asset\":{\"version\":\"2.0\",\"generator\":\"Analist_GlbWriter\"}");

            // ---------------------------------------------------
            // Materials — con baseColorFactor corretto
            // ---------------------------------------------------
            j.Append(",\"materials\":[");
            for (int i = 0; i < mats.Count; i++)
            {
                if (i > 0) j.Append(',');
                float[] c = mats[i];
                // Materials get generated names MAT_0, MAT_1 and so on, because merged colours may
                // come from several source materials.
                j.Append("{\"name\":\"MAT_"); j.Append(i.ToString(inv)); j.Append("\"");
                j.Append(",\"pbrMetallicRoughness\":{");
                j.Append("\"baseColorFactor\":[");
                j.Append(c[0].ToString("F6", inv)); j.Append(',');
                j.Append(c[1].ToString("F6", inv)); j.Append(',');
                j.Append(c[2].ToString("F6", inv)); j.Append(',');
                j.Append(c[3].ToString("F6", inv));
                // Every material is fully rough and non-metallic, so only baseColorFactor varies
                // between them.
                j.Append("],\"metallicFactor\":0.0,\"roughnessFactor\":1.0}}");
            }
            j.Append(']');

            // ---------------------------------------------------
            // Meshes — una per prim per materiale
            // ---------------------------------------------------
            j.Append(",\"meshes\":[");
            // Each prim becomes its own mesh with exactly one primitive.
            for (int i = 0; i < prims.Count; i++)
            {
                if (i > 0) j.Append(',');
                var p = prims[i];
                j.Append("{\"name\":\""); j.Append(EscJson(p.Name)); j.Append("\"");
                j.Append(",\"primitives\":[{");
                j.Append("\"attributes\":{\"POSITION\":"); j.Append(p.PosAcc);
                // The NORMAL attribute is written only when a normal accessor exists.
                if (p.NorAcc >= 0) { j.Append(",\"NORMAL\":"); j.Append(p.NorAcc); }
                j.Append("},\"indices\":"); j.Append(p.IdxAcc);
                j.Append(",\"material\":"); j.Append(p.MatIdx);
                j.Append("}]}");
            }
            j.Append(']');

            // ---------------------------------------------------
            // Nodes — uno per mesh (identity transform)
            // ---------------------------------------------------
            j.Append(",\"nodes\":[");
            // Node i points at mesh i and has no transform, so vertices are used as written.
            for (int i = 0; i < prims.Count; i++)
            {
                if (i > 0) j.Append(',');
                j.Append("{\"mesh\":"); j.Append(i); j.Append('}');
            }
            j.Append(']');

            // ---------------------------------------------------
            // Scene
            // ---------------------------------------------------
            j.Append(",\"scenes\":[{\"nodes\":[");
            // The default scene lists every node, so each mesh is shown.
            for (int i = 0; i < prims.Count; i++)
            {
                if (i > 0) j.Append(',');
                j.Append(i);
            }
            j.Append("]}],\"scene\":0");

            // ---------------------------------------------------
            // Accessors
            // ---------------------------------------------------
            j.Append(",\"accessors\":[");
            // Accessors are written in list order, so their JSON indices match the values stored
            // in the Prim entries.
            for (int i = 0; i < accs.Count; i++)
            {
                if (i > 0) j.Append(',');
                var a = accs[i];
                j.Append("{\"bufferView\":"); j.Append(a.BufViewIdx);
                j.Append(",\"byteOffset\":");  j.Append(a.ByteOffset);
                j.Append(",\"componentType\":"); j.Append(a.CompType);
                j.Append(",\"count\":");        j.Append(a.Count);
                j.Append(",\"type\":\"");       j.Append(a.Type); j.Append('"');
                // Only position accessors carry Min, and BuildJson assumes that Max is set
                // whenever Min is.
                if (a.Min != null)
                {
                    j.Append(",\"min\":[");
                    j.Append(a.Min[0].ToString(inv)); j.Append(',');
                    j.Append(a.Min[1].ToString(inv)); j.Append(',');
                    j.Append(a.Min[2].ToString(inv));
                    j.Append("],\"max\":[");
                    j.Append(a.Max[0].ToString(inv)); j.Append(',');
                    j.Append(a.Max[1].ToString(inv)); j.Append(',');
                    j.Append(a.Max[2].ToString(inv));
                    j.Append(']');
                }
                j.Append('}');
            }
            j.Append(']');

            // ---------------------------------------------------
            // BufferViews
            // ---------------------------------------------------
            j.Append(",\"bufferViews\":[");
            for (int i = 0; i < views.Count; i++)
            {
                if (i > 0) j.Append(',');
                var v = views[i];
                j.Append("{\"buffer\":0,\"byteOffset\":"); j.Append(v.Offset);
                j.Append(",\"byteLength\":"); j.Append(v.Length);
                // byteStride is written only for vertex views; index views have a stride of 0 and
                // leave it out.
                if (v.Stride > 0) { j.Append(",\"byteStride\":"); j.Append(v.Stride); }
                // A Target of 0 would leave the target key out, although every view built by Write
                // has one.
                if (v.Target > 0) { j.Append(",\"target\":");     j.Append(v.Target); }
                j.Append('}');
            }
            j.Append(']');

            // ---------------------------------------------------
            // Buffer
            // ---------------------------------------------------
            j.Append(",\"buffers\":[{\"byteLength\":"); j.Append(bufLen); j.Append("}]}");

            return j.ToString();
        }

        // -------------------------------------------------------
        // Helpers
        // -------------------------------------------------------

        // RGBA → uint (8 bit per canale)
        private static uint PackColor(float r, float g, float b, float a)
        {
            // Puts R in the high byte and A in the low byte, so the uint works as the key for the
            // colour lookup.
            return ((uint)ToByte(r) << 24) | ((uint)ToByte(g) << 16) |
                   ((uint)ToByte(b) <<  8) |  (uint)ToByte(a);
        }

        private static byte ToByte(float f)
        {
            // Out-of-range values are clamped, so 1.2 becomes 255 and -0.1 becomes 0.
            if (f >= 1f) return 255;
            if (f <= 0f) return 0;
            // Adding 0.5 before truncating rounds to the nearest value: 0.5 * 255 + 0.5 = 128.0,
            // which gives 128.
            return (byte)(f * 255f + 0.5f);
        }

        // Allinea il MemoryStream a byte multipli di 4 con zeri
        private static void Pad4(MemoryStream ms)
        {
            // Example: at position 10 the remainder is 2, so two zero bytes are written and the
            // position becomes 12.
            int nMod = (int)(ms.Position % 4);
            if (nMod != 0)
            {
                int nFill = 4 - nMod;
                for (int i = 0; i < nFill; i++) ms.WriteByte(0x00);
            }
        }

        private static string EscJson(string s)
        {
            if (s == null) return "";
            // Backslashes are doubled first, so the backslashes added in front of quotes are not
            // doubled again.
            return s.Replace("\\", "\\\\").Replace("\"", "\\\"");
        }

        // ---- Struct helpers --------------------------------
        private struct Acc
        {
            /// <summary>
            /// Position in the BufView list that this accessor reads from.
            /// </summary>
            public int     BufViewIdx;
            public int     ByteOffset;
            /// <summary>
            /// glTF component type code, either FLOAT or one of the unsigned integer index types.
            /// </summary>
            public int     CompType;
            /// <summary>
            /// Number of elements: vertices for VEC3 accessors, indices for SCALAR ones.
            /// </summary>
            public int     Count;
            public string  Type;
            /// <summary>
            /// Null for normal and index accessors, which makes BuildJson skip min and max.
            /// </summary>
            public float[] Min;
            public float[] Max;
        }

        /// <summary>
        /// One contiguous byte range of the single binary buffer.
        /// </summary>
        private struct BufView
        {
            /// <summary>
            /// Absolute byte offset within the BIN chunk, always a multiple of 4 because Pad4 runs
            /// first.
            /// </summary>
            public int Offset;
            public int Length;
            public int Stride;
            public int Target;
        }
    }
}
