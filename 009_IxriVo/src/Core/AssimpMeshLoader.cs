using Assimp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Threading;

namespace IxriVo.Core
{
    // Load 3D Model Using Assimp with DEEP DIAGNOSTICS
    /// <summary>
    /// Loads any Assimp-supported model (FBX, OBJ, DAE, 3DS, PLY, STL, glTF, …) into
    /// the renderer's native types so the rest of the engine — textures, BVH, intersection
    /// math — does not need to know which format the source was.
    ///
    /// The vertices of all triangle meshes are merged into one buffer and the
    /// material of every triangle is tracked.
    /// </summary>
    public static class AssimpMeshLoader
    {
        /// <summary>
        /// Loads a mesh from any Assimp-supported file and writes the contents into freshly
        /// allocated arrays plus a list of <see cref="ObjLoader.ObjMaterial"/> entries.
        /// </summary>
        /// <param name="path">Absolute path to the model file.</param>
        /// <param name="progress">Receives a 0..1 progress value while parsing / merging.</param>
        /// <param name="ct">Cooperative cancellation token.</param>
        /// <param name="textureOutputDir">
        /// Directory where embedded / extracted textures should go.
        /// Should be the project's <c>textures\</c> sub-folder for the active DWG.
        /// Falls back to the model's source directory when null.
        /// </param>
        public static ObjLoader.ObjLoadResult Load(
            string path,
            IProgress<float>? progress = null,
            CancellationToken ct = default,
            string? textureOutputDir   = null)
        {
            if (!File.Exists(path))
                throw new FileNotFoundException("File not found.", path);

            // The directory that embedded texture files are written to.
            string objDir = Path.GetDirectoryName(path) ?? ".";
            // Extracted embedded textures go to the project folder when given, otherwise next to
            // the model; external texture lookups still always search objDir.
            string texDir = textureOutputDir ?? objDir;

            string ext = Path.GetExtension(path);
            // glTF stores V with the origin at the top, so only these two extensions get their V
            // coordinate flipped during the merge.
            bool isGltf = ext.Equals(".glb", StringComparison.OrdinalIgnoreCase)
                       || ext.Equals(".gltf", StringComparison.OrdinalIgnoreCase);

            // ── Diagnostic log (written to disk after load) ─────────────────
            var diag = new System.Text.StringBuilder(2048);
            diag.AppendLine($"IxriVo Texture Diagnostic — {DateTime.Now:yyyy-MM-dd HH:mm:ss}");
            diag.AppendLine($"File: {path}  Size: {new FileInfo(path).Length:N0} bytes  Ext: {ext}");
            diag.AppendLine($"textureOutputDir (from DWG): \"{textureOutputDir ?? "(null)"}\"");
            diag.AppendLine($"objDir (source file dir):    \"{objDir}\"");
            diag.AppendLine($"texDir (resolved):           \"{texDir}\"");
            diag.AppendLine();

            progress?.Report(0.05f);

            var importer = new AssimpContext();

            try
            {
                // ── Post-processing steps ──
                //   Triangulate            – fan-triangulate non-triangle faces
                //   GenerateNormals        – compute normals if the file omitted them
                //   JoinIdenticalVertices  – build an indexed mesh
                //   SortByPrimitiveType    – split meshes so each holds one primitive type
                var importFlags = PostProcessSteps.Triangulate
                                | PostProcessSteps.GenerateNormals
                                | PostProcessSteps.JoinIdenticalVertices
                                | PostProcessSteps.SortByPrimitiveType;

                // SortByPrimitiveType can leave point or line meshes in the scene; the merge loop
                // skips anything not marked Triangle.
                Scene scene = importer.ImportFile(path, importFlags);
                if (scene == null || !scene.HasMeshes)
                    throw new InvalidOperationException("Assimp failed to load mesh or file is empty.");

                // ── Log embedded textures ───────────────────────────────────────
                diag.AppendLine($"Assimp: meshes={scene.MeshCount}  materials={scene.MaterialCount}  embeddedTextures={scene.TextureCount}");
                if (scene.HasTextures)
                    for (int i = 0; i < scene.TextureCount; i++)
                    {
                        var et = scene.Textures[i];
                        int sz2 = et.IsCompressed ? (et.CompressedData?.Length ?? 0) : 0;
                        string hint2 = et.CompressedFormatHint ?? "(null)";
                        // The first four bytes of compressed data are logged so the real image
                        // format can be checked against the format hint.
                        string magic2 = et.IsCompressed && et.CompressedData?.Length >= 4
                            ? $"{et.CompressedData[0]:X2} {et.CompressedData[1]:X2} {et.CompressedData[2]:X2} {et.CompressedData[3]:X2}"
                            : "n/a";
                        diag.AppendLine($"  EmbeddedTex[{i}]: compressed={et.IsCompressed}  hint=\"{hint2}\"  bytes={sz2}  magic={magic2}  size={et.Width}x{et.Height}");
                    }
                diag.AppendLine();

                ct.ThrowIfCancellationRequested();
                progress?.Report(0.3f);

                // ── Materials ───────────────────────────────────────────────────
                var materials = new List<ObjLoader.ObjMaterial>();
                // Maps Assimp material index to position in the materials list; they are equal
                // here since every material is added, but the triangle lookup goes through this
                // map.
                var matIndexMap = new Dictionary<int, int>();

                for (int m = 0; m < scene.MaterialCount; m++)
                {
                    Material asM = scene.Materials[m];
                    // Stays null when no slot resolves, and a null texture path is what the glTF
                    // fallback below tests for.
                    string texPath = null;
                    string materialName = asM.Name ?? $"Material_{m}";

                    diag.AppendLine($"Material[{m}] \"{materialName}\":");
                    LogSlot(diag, asM, TextureType.Diffuse, "Diffuse");
                    LogSlot(diag, asM, TextureType.Ambient, "Ambient");
                    LogSlot(diag, asM, TextureType.Emissive, "Emissive");
                    LogSlot(diag, asM, TextureType.Specular, "Specular");
                    LogSlot(diag, asM, TextureType.Normals, "Normals");
                    // Also log the raw slot 12 so we can see what Assimp put there.
                    LogSlot(diag, asM, TextureType.Unknown, "Unknown");
                    // FBX files that use a standard FBX Surface shader often get
                    // their diffuse map exported into slot 12 (base colour).
                    // We must query it explicitly because it is NOT exposed via
                    // HasTextureDiffuse or HasTextureAmbient.
                    LogSlot(diag, asM, TextureType.Unknown, "BaseColor(12)");
                    // NormalCamera (13) and other PBR slots seen on some FBX exports.
                    LogSlot(diag, asM, (TextureType)13, "NormalCamera(13)");
                    LogSlot(diag, asM, (TextureType)14, "EmissionColor(14)");
                    LogSlot(diag, asM, (TextureType)15, "Metalness(15)");
                    LogSlot(diag, asM, (TextureType)16, "DiffuseRoughness(16)");
                    LogSlot(diag, asM, (TextureType)17, "AmbientOcclusion(17)");

                    // Resolve diffuse → ambient → base colour → emissive (in priority order).
                    // All paths are stripped of MTL options (-s, -o, -clamp, …)
                    // and resolved via ResolveTexturePath with fallbacks:
                    //   1. Absolute path (if rooted and exists)
                    //   2. Relative to OBJ directory
                    //   3. Basename only in OBJ directory
                    //   4. Basename with any common image extension in OBJ directory
                    //
                    // Also checks for *N references (embedded textures inside
                    // the model file, e.g. FBX or glTF).
                    string resolvedPath     = null;
                    string resolveSource    = "none";

                    // Each slot first tries an on-disk path, then a "*N" embedded reference; the
                    // first slot to produce a path wins and later slots are skipped.
                    if (asM.HasTextureDiffuse)
                    {
                        string raw = asM.TextureDiffuse.FilePath;
                        resolvedPath = ResolveTexturePath(objDir, raw);
                        if (resolvedPath == null)
                            resolvedPath = TryExtractEmbeddedTexture(scene, raw, texDir, path);
                        if (resolvedPath != null)
                            resolveSource = $"Diffuse (\"{raw}\")";
                    }

                    // If diffuse did not resolve, try ambient as a fallback.
                    if (resolvedPath == null && asM.HasTextureAmbient)
                    {
                        string raw = asM.TextureAmbient.FilePath;
                        resolvedPath = ResolveTexturePath(objDir, raw);
                        if (resolvedPath == null)
                            resolvedPath = TryExtractEmbeddedTexture(scene, raw, texDir, path);
                        if (resolvedPath != null)
                            resolveSource = $"Ambient (\"{raw}\")";
                    }

                    // The base colour map lives in slot 12, which is not covered by
                    // the HasTexture* shortcuts.
                    // GetMaterialTexture returns a bool so we must declare an out variable.
                    if (resolvedPath == null
                        && asM.GetMaterialTextureCount(TextureType.Unknown) > 0)
                    {
                        // Only the first texture in slot 12 is considered; additional ones are
                        // logged but never used.
                        asM.GetMaterialTexture(TextureType.Unknown, 0, out TextureSlot baseSlot);
                        if (!string.IsNullOrEmpty(baseSlot.FilePath))
                        {
                            string raw = baseSlot.FilePath;
                            resolvedPath = ResolveTexturePath(objDir, raw);
                            if (resolvedPath == null)
                                resolvedPath = TryExtractEmbeddedTexture(scene, raw, texDir, path);
                            if (resolvedPath != null)
                                resolveSource = $"BaseColor(12) (\"{raw}\")";
                        }
                    }

                    if (resolvedPath == null && asM.HasTextureEmissive)
                    {
                        string raw = asM.TextureEmissive.FilePath;
                        resolvedPath = ResolveTexturePath(objDir, raw);
                        if (resolvedPath == null)
                            resolvedPath = TryExtractEmbeddedTexture(scene, raw, texDir, path);
                        if (resolvedPath != null)
                            resolveSource = $"Emissive (\"{raw}\")";
                    }

                    texPath = resolvedPath;
                    diag.AppendLine($"  → RESULT: texPath={texPath ?? "NULL"}  foundVia={resolveSource}");
                    if (texPath != null)
                        diag.AppendLine($"  → File exists: {File.Exists(texPath)}  size: {(File.Exists(texPath) ? new FileInfo(texPath).Length : 0)} bytes");
                    diag.AppendLine();

                    matIndexMap[m] = materials.Count;
                    materials.Add(new ObjLoader.ObjMaterial { Name = materialName, TexturePath = texPath });
                }

                // ── glTF-embedded fallback ──
                // Assimp sometimes labels an image as "*0" and silently drops it
                // during import.  When no material got a texture from a .glb/.gltf
                // file, attempt the manual extraction.
                if (materials.All(m => m.TexturePath == null))
                {
                    if (ext.Equals(".glb", StringComparison.OrdinalIgnoreCase) ||
                        ext.Equals(".gltf", StringComparison.OrdinalIgnoreCase))
                    {
                        diag.AppendLine("Assimp found 0 textures → trying GlbTextureExtractor fallback...");
                        var glbTextures = GlbTextureExtractor.Extract(path, texDir, diag);
                        diag.AppendLine($"GlbTextureExtractor returned {glbTextures.Count} texture(s).");
                        foreach (var (matIdx, texPath) in glbTextures)
                        {
                            diag.AppendLine($"  glTF mat[{matIdx}] → \"{texPath}\"  exists={File.Exists(texPath)}");
                            // Entries with an out-of-range material index or a missing file are
                            // ignored rather than growing the materials list.
                            if (matIdx >= 0 && matIdx < materials.Count && File.Exists(texPath))
                            {
                                // A new ObjMaterial is stored instead of mutating the element in
                                // place, keeping the name and replacing only the texture path.
                                materials[matIdx] = new ObjLoader.ObjMaterial
                                {
                                    Name = materials[matIdx].Name,
                                    TexturePath = texPath
                                };
                            }
                        }
                    }
                }

                // ── Merge meshes ──
                int totalVerts = 0, totalTris = 0;
                bool anyVertColors = false;
                // The buffers are sized over every mesh, including non-triangle ones that the
                // second loop skips; the arrays are trimmed afterwards.
                for (int md = 0; md < scene.MeshCount; md++)
                {
                    var tM = scene.Meshes[md];
                    totalVerts += tM.VertexCount;
                    totalTris += tM.FaceCount;
                    if (tM.HasVertexColors(0)) anyVertColors = true;
                }
                diag.AppendLine($"Mesh merge: totalVerts={totalVerts}  totalTris={totalTris}  hasVertexColors={anyVertColors}");

                var output = new MeshVertex[totalVerts];
                var ind = new int[totalTris * 3];
                var triMat = new int[totalTris];
                // RGBA bytes, four per vertex; left null when no mesh has a colour channel, so
                // callers must handle a null array.
                byte[] vertColors = anyVertColors ? new byte[totalVerts * 4] : null;

                int vi = 0, ii = 0, ti = 0;
                for (int md = 0; md < scene.MeshCount; md++)
                {
                    ct.ThrowIfCancellationRequested();
                    var tM = scene.Meshes[md];
                    if (tM.PrimitiveType != PrimitiveType.Triangle) continue;

                    // A material index missing from the map falls back to material 0.
                    int matIdx = matIndexMap.GetValueOrDefault(tM.MaterialIndex, 0);

                    bool hasTexCoords = tM.HasTextureCoords(0);
                    bool hasNormals = tM.HasNormals;
                    bool hasVertColors = tM.HasVertexColors(0);

                    var uvs = hasTexCoords ? tM.TextureCoordinateChannels[0] : null;
                    var vertCols = hasVertColors ? tM.VertexColorChannels[0] : null;

                    for (int v = 0; v < tM.VertexCount; v++)
                    {
                        var tp = tM.Vertices[v];
                        // A mesh without normals gets +Z for every vertex, although
                        // GenerateNormals normally fills them in.
                        var tn = hasNormals ? tM.Normals[v] : new Vector3D(0, 0, 1);

                        float u = 0f, vc = 0f;
                        if (uvs != null)
                        {
                            u = uvs[v].X;
                            // For glTF, a V of 0.25 becomes 0.75 so textures match the
                            // bottom-origin convention used elsewhere.
                            vc = isGltf ? 1f - uvs[v].Y : uvs[v].Y;
                        }

                        output[vi + v] = new MeshVertex
                        {
                            Position = new Vector3(tp.X, tp.Y, tp.Z),
                            Normal = new Vector3(tn.X, tn.Y, tn.Z),
                            UV = new Vector2(u, vc),
                        };

                        // ── Vertex colours ──
                        // Always write 255 for every vertex even when the mesh has none
                        // so the vertColors array has no holes.
                        if (vertColors != null)
                        {
                            int cb = (vi + v) * 4;
                            if (vertCols != null)
                            {
                                var c = vertCols[v];
                                // Float channels are rounded to nearest and clamped; for example R
                                // = 0.5 gives (int)(127.5 + 0.5) = 128, and values above 1
                                // saturate at 255.
                                vertColors[cb] = (byte)Math.Clamp((int)((c.R * 255f) + 0.5f), 0, 255);
                                vertColors[cb + 1] = (byte)Math.Clamp((int)((c.G * 255f) + 0.5f), 0, 255);
                                vertColors[cb + 2] = (byte)Math.Clamp((int)((c.B * 255f) + 0.5f), 0, 255);
                                vertColors[cb + 3] = (byte)Math.Clamp((int)((c.A * 255f) + 0.5f), 0, 255);
                            }
                            else
                            {
                                // Meshes without colours inside a scene that has some get opaque
                                // white, so every merged vertex holds defined bytes.
                                vertColors[cb] = 255;
                                vertColors[cb + 1] = 255;
                                vertColors[cb + 2] = 255;
                                vertColors[cb + 3] = 255;
                            }
                        }
                    }

                    foreach (var face in tM.Faces)
                    {
                        // Faces that still are not triangles are dropped, leaving unused tail
                        // entries in ind and triMat.
                        if (face.IndexCount == 3)
                        {
                            // Face indices are local to their mesh and are offset by vi, the first
                            // vertex slot of this mesh in the merged buffer.
                            ind[ii++] = vi + face.Indices[0];
                            ind[ii++] = vi + face.Indices[1];
                            ind[ii++] = vi + face.Indices[2];
                            triMat[ti++] = matIdx;
                        }
                    }
                    // vi advances only for triangle meshes, so skipped meshes leave unused vertex
                    // slots at the end that the resize removes.
                    vi += tM.VertexCount;

                    // Progress moves from 0.3 to 0.9 across meshes; with 4 meshes the second
                    // reports 0.3 + 0.6 × 0.5 = 0.6.
                    float pct = 0.3f + 0.6f * ((md + 1) / (float)scene.MeshCount);
                    progress?.Report(pct);
                }

                // Resize if any other non-triangle faces were skipped
                if (ii < ind.Length) Array.Resize(ref ind, ii);
                // triMat must stay the same length as ind / 3, one material per triangle.
                if (ti < triMat.Length) Array.Resize(ref triMat, ti);
                if (vi < output.Length)
                {
                    Array.Resize(ref output, vi);
                    // The colour array is trimmed together with the vertex array so it stays
                    // exactly four bytes per vertex.
                    if (vertColors != null)
                        Array.Resize(ref vertColors, vi * 4);
                }

                progress?.Report(1f);

                // ── Final summary ──
                var matsWithTex = materials.Count(m => m.TexturePath != null);
                diag.AppendLine($"FINAL: {materials.Count} materials, {matsWithTex} with texture path, vertexColors={vertColors != null}");
                for (int m = 0; m < materials.Count; m++)
                    diag.AppendLine($"  mat[{m}] \"{materials[m].Name}\" → {materials[m].TexturePath ?? "NULL"}");

                // ── Write diagnostic log to disk ──
                try
                {
                    // The log is written next to the model file itself, not into the diagnostics
                    // folder; a write failure does not fail the load.
                    File.WriteAllText(path + ".diagnostic.txt", diag.ToString());
                }
                catch { /* non-fatal */ }

                return new ObjLoader.ObjLoadResult
                {
                    Vertices = output,
                    Indices = ind,
                    Materials = materials.ToArray(),
                    TriangleMaterialIndices = triMat,
                    VertexColorsRgba = vertColors
                };
            }
            finally
            {
                // Disposes the native importer on every path, including cancellation and import
                // errors.
                importer?.Dispose();
            }
        }

        // ────────────────────────────────────────────────────────────────────────
        //  Diagnostic helpers
        // ────────────────────────────────────────────────────────────────────────

        /// <summary>Appends every texture path of the given material slot to the log.</summary>
        private static void LogSlot(System.Text.StringBuilder log, Material mat, TextureType type, string label)
        {
            int count = mat.GetMaterialTextureCount(type);
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    mat.GetMaterialTexture(type, i, out TextureSlot slot);
                    log.AppendLine($"  slot {label}[{i}]: \"{slot.FilePath}\"");
                }
            }
        }

        /// <summary>
        /// Attempts to extract an Assimp-embedded texture from the model.
        /// Assimp stores embedded textures as "*N" in material path slots where N
        /// is the zero-based index into scene.Textures.
        /// GLB/GLTF embedded textures may be compressed (PNG/JPEG) or raw RGBA texels.
        /// </summary>
        private static string TryExtractEmbeddedTexture(
            Scene scene, string filePath, string sourceDir, string sourcePath)
        {
            // Only "*N" references name embedded textures; anything else returns null so the
            // caller keeps its own result.
            if (string.IsNullOrEmpty(filePath) || filePath[0] != '*') return null;
            if (!int.TryParse(filePath.AsSpan(1), out int texIdx)) return null;
            if (!scene.HasTextures || texIdx < 0 || texIdx >= scene.TextureCount) return null;

            var et = scene.Textures[texIdx];

            // ── Compressed embedded texture (PNG / JPEG) ──
            if (et.IsCompressed)
            {
                byte[] data = et.CompressedData;
                if (data != null && data.Length > 0)
                {
                    // A missing format hint defaults to png; the hint otherwise becomes the file
                    // extension as is.
                    string ext2 = string.IsNullOrWhiteSpace(et.CompressedFormatHint)
                        ? "png"
                        : et.CompressedFormatHint.Trim().ToLowerInvariant();

                    string baseName = Path.GetFileNameWithoutExtension(sourcePath);
                    // Naming by model name and texture index means repeated loads of the same
                    // model reuse the same file.
                    string texFile = $"{baseName}_tex{texIdx}.{ext2}";

                    // Write into the texture folder
                    string outPath = PickOutputPath(sourceDir, texFile);

                    // An existing non-empty file is reused without comparing contents, so a
                    // changed model with the same name keeps the old texture.
                    if (File.Exists(outPath) && new FileInfo(outPath).Length > 0)
                        return outPath;

                    try
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(outPath)!);
                        File.WriteAllBytes(outPath, et.CompressedData);
                        return outPath;
                    }
                    catch { /* try temp below */ }

                    // Final fallback: write to %TEMP%
                    return TryWriteToTemp(texFile, data);
                }
            }

            // ── Raw (non-compressed) embedded texels ──
            if (!et.IsCompressed)
            {
                var texels = et.NonCompressedData;
                if (texels != null && texels.Length > 0 && et.Width > 0 && et.Height > 0)
                {
                    string baseName = Path.GetFileNameWithoutExtension(sourcePath);
                    string texFile = $"{baseName}_tex{texIdx}.png";

                    // Raw texels are always encoded as PNG, whatever the source format.
                    string outPath = PickOutputPath(sourceDir, texFile);

                    if (File.Exists(outPath) && new FileInfo(outPath).Length > 0)
                        return outPath;

                    try
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(outPath)!);
                        WriteTexelsAsPng(et, outPath);
                        return outPath;
                    }
                    catch { return null; }
                }
            }

            return null;
        }

        /// <summary>Returns the best output path for an extracted texture file.</summary>
        private static string PickOutputPath(string texDir, string fileName)
        {
            // texDir is always the project textures folder — create it if needed.
            Directory.CreateDirectory(texDir);
            return Path.Combine(texDir, fileName);
        }

        /// <summary>Writes <paramref name="data"/> to %TEMP%\ProMesh\textures\<paramref name="fileName"/>.</summary>
        private static string TryWriteToTemp(string fileName, byte[] data)
        {
            try
            {
                string tempDir = Path.Combine(Path.GetTempPath(), "ProMesh", "textures");
                Directory.CreateDirectory(tempDir);
                string outPath = Path.Combine(tempDir, fileName);
                File.WriteAllBytes(outPath, data);
                return outPath;
            }
            catch { return null; }
        }

        /// <summary>Writes raw BGRA texels as a PNG file using System.Drawing.Bitmap.</summary>
        private static void WriteTexelsAsPng(EmbeddedTexture tex, string outPath)
        {
            using var bmp = new System.Drawing.Bitmap(
                tex.Width, tex.Height,
                System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            var texels = tex.NonCompressedData;
            for (int y = 0; y < tex.Height; y++)
                for (int x = 0; x < tex.Width; x++)
                {
                    // Texels are read row by row, with the row width as stride and row 0 as the
                    // image's top.
                    var t = texels[y * tex.Width + x];
                    bmp.SetPixel(x, y, System.Drawing.Color.FromArgb(
                        (int)t.A, (int)t.R, (int)t.G, (int)t.B));
                }
            bmp.Save(outPath, System.Drawing.Imaging.ImageFormat.Png);
        }

        /// <summary>
        /// Resolves a texture path the way user-expects it:
        /// strips MTL options, tries absolute → relative → basename → common extensions.
        /// </summary>
        private static string ResolveTexturePath(string objDir, string rawPath)
        {
            if (string.IsNullOrWhiteSpace(rawPath)) return null;
            // "*N" references are left to TryExtractEmbeddedTexture, so a disk file with that name
            // is never looked for.
            if (rawPath[0] == '*') return null; // embedded texture, skip

            string cleaned = StripMtlOptions(rawPath);
            if (string.IsNullOrWhiteSpace(cleaned)) return null;

            // 1. absolute path as-is
            if (Path.IsPathRooted(cleaned) && File.Exists(cleaned))
                return cleaned;

            // 2. relative to OBJ directory
            string candidate = Path.Combine(objDir, cleaned);
            // GetFullPath normalises ".." segments from the relative path so the returned path is
            // absolute.
            if (File.Exists(candidate)) return Path.GetFullPath(candidate);

            // 3. basename only
            string baseName = Path.GetFileName(cleaned);
            candidate = Path.Combine(objDir, baseName);
            if (File.Exists(candidate)) return Path.GetFullPath(candidate);

            // 4. basename with common image extensions
            string nameNoExt = Path.GetFileNameWithoutExtension(baseName);
            // Extensions are tried in this order, so a .jpg beats a .png of the same name.
            string[] exts = { ".jpg", ".jpeg", ".png", ".tiff", ".tif", ".bmp", ".tga" };
            foreach (var ext in exts)
            {
                candidate = Path.Combine(objDir, nameNoExt + ext);
                if (File.Exists(candidate)) return Path.GetFullPath(candidate);
            }

            return null;
        }

        /// <summary>Strips MTL options (-s 0.5, -o 1 0 0, -clamp on) from path fragments.</summary>
        private static string StripMtlOptions(string raw)
        {
            ReadOnlySpan<char> span = raw.Trim().AsSpan();
            // MTL options start with '-' followed by a letter (s, o, t, k, clamp, etc.)
            for (; ; )
            {
                // Only a leading "-x" followed by a space counts as an option; a path starting
                // with '-' and no space is returned unchanged.
                if (span.Length < 2 || span[0] != '-') break;
                int space = span.IndexOf(' ');
                if (space < 0) break;
                var trimmed = span[(space + 1)..].TrimStart();
                // Skip numeric params after the option (keep skipping digits/dots/minus)
                while (trimmed.Length > 0 && (char.IsDigit(trimmed[0]) || trimmed[0] == '.' || trimmed[0] == '-' || trimmed[0] == '+'))
                {
                    int spaceNum = trimmed.IndexOf(' ');
                    // An option whose numbers run to the end of the string leaves nothing, and the
                    // caller treats that as no path.
                    if (spaceNum < 0) { trimmed = ReadOnlySpan<char>.Empty; break; }
                    trimmed = trimmed[(spaceNum + 1)..].TrimStart();
                }
                span = trimmed;
            }
            return span.ToString();
        }
    }
}
