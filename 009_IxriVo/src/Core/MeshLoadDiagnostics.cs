/*
 * Builds a plain-text report on how Assimp reads one mesh file and writes it next to that file,
 * returning the report's path. RunDiagnostic walks a fixed order of sections: file info, import,
 * embedded textures, materials and their texture slots, mesh-to-material links, an extraction test
 * per material, and a summary. The helpers do the narrow jobs: CheckTextureSlot lists every
 * texture of one type, IdentifyFormat names compressed bytes by their leading signature, and
 * TryResolveOnDisk searches for external texture files. Each early exit still writes what has been
 * gathered so far, so the caller always gets a report path back unless writing the report itself
 * throws.
 */
using System.IO;
using System.Text;
using Assimp;
using StbImageSharp;

namespace IxriVo.Core;

/// <summary>
/// Diagnostic tool for testing Assimp mesh loading and embedded texture extraction.
/// Produces a text report showing exactly what Assimp finds in the file.
/// </summary>
public static class MeshLoadDiagnostics
{
    /// <summary>
    /// Run full diagnostic on a mesh file. Returns path to the diagnostic report.
    /// </summary>
    public static string RunDiagnostic(string filePath)
    {
        var sb = new StringBuilder(4096);
        // The report goes beside the mesh with a suffix added to the full name, so "ship.fbx"
        // gives "ship.fbx.diagnostic.txt"; WriteAllText replaces any earlier report at that path.
        var reportPath = filePath + ".diagnostic.txt";

        sb.AppendLine("╔══════════════════════════════════════════════════════════╗");
        sb.AppendLine("║        IxriVo — Mesh Texture Diagnostic Report       ║");
        sb.AppendLine("╚══════════════════════════════════════════════════════════╝");
        sb.AppendLine();

        // ── 1. File info ──
        sb.AppendLine("▸ FILE INFO");
        sb.AppendLine($"  Path:      {filePath}");
        sb.AppendLine($"  Exists:    {File.Exists(filePath)}");
        // A missing file ends the run here with only the header and path written, since FileInfo
        // and the importer need a real file.
        if (!File.Exists(filePath))
        {
            sb.AppendLine("  ✖ File not found. Aborting.");
            File.WriteAllText(reportPath, sb.ToString());
            return reportPath;
        }

        var fi = new FileInfo(filePath);
        // Size is shown twice: exact bytes, and megabytes to one decimal, so 5,242,880 bytes
        // prints as "5,242,880 bytes (5.0 MB)".
        sb.AppendLine($"  Size:      {fi.Length:N0} bytes ({fi.Length / (1024.0 * 1024.0):F1} MB)");
        sb.AppendLine($"  Extension: {fi.Extension}");
        sb.AppendLine($"  Directory: {fi.DirectoryName}");
        sb.AppendLine();

        // ── 2. Assimp import ──
        sb.AppendLine("▸ ASSIMP IMPORT");
        Scene? scene = null;
        try
        {
            using var importer = new AssimpContext();
            // These flags change what the later sections report: Triangulate makes face counts
            // triangle counts, JoinIdenticalVertices merges duplicate vertices before VertexCount
            // is read, and SortByPrimitiveType can split one source mesh into several by primitive
            // type.
            scene = importer.ImportFile(filePath,
                PostProcessSteps.Triangulate |
                PostProcessSteps.GenerateNormals |
                PostProcessSteps.JoinIdenticalVertices |
                PostProcessSteps.SortByPrimitiveType);

            if (scene is null)
            {
                sb.AppendLine("  ✖ Assimp returned null scene.");
                File.WriteAllText(reportPath, sb.ToString());
                return reportPath;
            }

            sb.AppendLine($"  HasMeshes:     {scene.HasMeshes} (count: {scene.MeshCount})");
            sb.AppendLine($"  HasMaterials:  {scene.HasMaterials} (count: {scene.MaterialCount})");
            sb.AppendLine($"  HasTextures:   {scene.HasTextures} (count: {scene.TextureCount})");
            sb.AppendLine();

            // ── 3. Embedded textures ──
            if (scene.HasTextures)
            {
                sb.AppendLine("▸ EMBEDDED TEXTURES (scene.Textures[])");
                for (int i = 0; i < scene.TextureCount; i++)
                {
                    var et = scene.Textures[i];
                    sb.AppendLine($"  [{i}] IsCompressed:  {et.IsCompressed}");
                    sb.AppendLine($"       FormatHint:    \"{et.CompressedFormatHint}\"");
                    sb.AppendLine($"       Width×Height:  {et.Width}×{et.Height}");

                    if (et.IsCompressed)
                    {
                        // CompressedData may be null, so its length falls back to 0 and the
                        // magic-byte line is skipped.
                        var dataLen = et.CompressedData?.Length ?? 0;
                        sb.AppendLine($"       CompressedLen: {dataLen:N0} bytes");
                        if (dataLen >= 4)
                        {
                            var data = et.CompressedData!;
                            // The first four bytes are printed in hex beside the name
                            // IdentifyFormat gives; IdentifyFormat wants at least 8 bytes before
                            // it reports PNG, so a 4 to 7 byte buffer shows "unknown" for that
                            // case.
                            sb.AppendLine($"       MagicBytes:    {data[0]:X2} {data[1]:X2} {data[2]:X2} {data[3]:X2}  ({IdentifyFormat(data)})");
                        }
                    }
                    else
                    {
                        sb.AppendLine($"       TexelCount:    {et.NonCompressedData?.Length ?? 0}");
                    }
                }
                sb.AppendLine();
            }
            else
            {
                sb.AppendLine("▸ EMBEDDED TEXTURES: none");
                sb.AppendLine();
            }

            // ── 4. Materials & texture slots ──
            sb.AppendLine("▸ MATERIALS");
            for (int i = 0; i < scene.MaterialCount; i++)
            {
                var mat = scene.Materials[i];
                sb.AppendLine($"  [{i}] Name: \"{mat.Name}\"");
                sb.AppendLine($"       HasTextureDiffuse:  {mat.HasTextureDiffuse}");
                if (mat.HasTextureDiffuse)
                    sb.AppendLine($"       TextureDiffuse.FilePath: \"{mat.TextureDiffuse.FilePath}\"");

                sb.AppendLine($"       HasTextureAmbient:  {mat.HasTextureAmbient}");
                if (mat.HasTextureAmbient)
                    sb.AppendLine($"       TextureAmbient.FilePath: \"{mat.TextureAmbient.FilePath}\"");

                sb.AppendLine($"       HasTextureEmissive: {mat.HasTextureEmissive}");
                if (mat.HasTextureEmissive)
                    sb.AppendLine($"       TextureEmissive.FilePath: \"{mat.TextureEmissive.FilePath}\"");

                sb.AppendLine($"       HasColorDiffuse:    {mat.HasColorDiffuse}");
                if (mat.HasColorDiffuse)
                    sb.AppendLine($"       ColorDiffuse:       ({mat.ColorDiffuse.R:F2}, {mat.ColorDiffuse.G:F2}, {mat.ColorDiffuse.B:F2}, {mat.ColorDiffuse.A:F2})");

                // Check ALL texture types
                sb.AppendLine("       --- All texture slots ---");
                // These calls ask the material directly for each type, so they list textures that
                // the convenience properties above leave out, such as a second diffuse texture or
                // PBR slots; a type with no textures prints nothing.
                CheckTextureSlot(sb, mat, TextureType.Diffuse, "Diffuse");
                CheckTextureSlot(sb, mat, TextureType.Ambient, "Ambient");
                CheckTextureSlot(sb, mat, TextureType.Emissive, "Emissive");
                CheckTextureSlot(sb, mat, TextureType.Normals, "Normals");
                CheckTextureSlot(sb, mat, TextureType.Shininess, "Shininess");
                CheckTextureSlot(sb, mat, TextureType.Opacity, "Opacity");
                CheckTextureSlot(sb, mat, TextureType.Height, "Height");
                CheckTextureSlot(sb, mat, TextureType.Specular, "Specular");
                CheckTextureSlot(sb, mat, TextureType.Reflection, "Reflection");
                CheckTextureSlot(sb, mat, TextureType.Unknown, "Unknown");
                CheckTextureSlot(sb, mat, TextureType.BaseColor, "BaseColor (PBR)");
                CheckTextureSlot(sb, mat, TextureType.Metalness, "MetalnessRoughness (PBR)");

                sb.AppendLine();
            }

            // ── 5. Mesh → material mapping ──
            sb.AppendLine("▸ MESH → MATERIAL MAPPING");
            for (int i = 0; i < scene.MeshCount; i++)
            {
                var mesh = scene.Meshes[i];
                sb.AppendLine($"  Mesh[{i}]: verts={mesh.VertexCount}, " +
                              $"faces={mesh.FaceCount}, " +
                              $"hasUV={mesh.HasTextureCoords(0)}, " +
                              $"materialIndex={mesh.MaterialIndex}, " +
                              $"primitiveType={mesh.PrimitiveType}");
            }
            sb.AppendLine();

            // ── 6. Try extracting embedded texture ──
            sb.AppendLine("▸ TEXTURE EXTRACTION TEST");
            // A bare file name gives an empty directory rather than null, so later Path.Combine
            // calls resolve against the current working directory; "." is used only when
            // GetDirectoryName returns null.
            var dir = Path.GetDirectoryName(filePath) ?? ".";
            for (int matIdx = 0; matIdx < scene.MaterialCount; matIdx++)
            {
                var mat = scene.Materials[matIdx];
                string? rawPath = null;
                string source = "none";

                // Only one texture is tested per material, chosen in priority order: Diffuse, then
                // Ambient, then the first BaseColor texture; a material with none of these reports
                // "none" and is skipped.
                if (mat.HasTextureDiffuse)
                {
                    rawPath = mat.TextureDiffuse.FilePath;
                    source = "Diffuse";
                }
                else if (mat.HasTextureAmbient)
                {
                    rawPath = mat.TextureAmbient.FilePath;
                    source = "Ambient";
                }
                else if (mat.GetMaterialTextureCount(TextureType.BaseColor) > 0)
                {
                    mat.GetMaterialTexture(TextureType.BaseColor, 0, out var slot);
                    rawPath = slot.FilePath;
                    source = "BaseColor (PBR)";
                }

                sb.AppendLine($"  Material[{matIdx}] \"{mat.Name}\":");
                sb.AppendLine($"    Source slot: {source}");
                sb.AppendLine($"    Raw path:   \"{rawPath}\"");

                if (string.IsNullOrEmpty(rawPath))
                {
                    sb.AppendLine($"    Result:     ✖ No texture path from Assimp");
                    continue;
                }

                // A path starting with "*" is an index into scene.Textures rather than a file
                // name, for example "*3" refers to the fourth embedded texture.
                bool isEmbedded = rawPath.StartsWith("*");

                if (isEmbedded)
                {
                    sb.AppendLine($"    Embedded:   yes (reference \"{rawPath}\")");
                    // Parsing starts after the "*"; a lone "*" fails to parse, and "*-1" or an
                    // index past TextureCount fails the range check, so all of these fall through
                    // to the error line.
                    if (int.TryParse(rawPath.AsSpan(1), out int idx) && scene.HasTextures &&
                        idx >= 0 && idx < scene.TextureCount)
                    {
                        var et = scene.Textures[idx];
                        sb.AppendLine($"    Compressed: {et.IsCompressed}");
                        // For uncompressed textures this prints 0, because only the compressed
                        // byte array is measured here.
                        sb.AppendLine($"    DataSize:   {(et.IsCompressed ? et.CompressedData?.Length ?? 0 : 0)} bytes");

                        string ext2 = string.IsNullOrWhiteSpace(et.CompressedFormatHint)
                            ? "png" : et.CompressedFormatHint.Trim().ToLowerInvariant();
                        string baseName = Path.GetFileNameWithoutExtension(filePath);
                        string extractedName = $"{baseName}_tex{idx}.{ext2}";
                        string extractDir = Path.Combine(dir, ".promesh_textures");
                        string extractedPath = Path.Combine(extractDir, extractedName);

                        sb.AppendLine($"    ExtractTo:  \"{extractedPath}\"");

                        try
                        {
                            // CreateDirectory does nothing if the folder exists, and WriteAllBytes
                            // below overwrites any earlier extraction with the same name.
                            Directory.CreateDirectory(extractDir);
                            // Only compressed data is written, as-is; uncompressed texel data is
                            // never encoded to an image file.
                            if (et.IsCompressed && et.CompressedData is { Length: > 0 })
                            {
                                File.WriteAllBytes(extractedPath, et.CompressedData);
                                sb.AppendLine($"    Written:    ✔ {new FileInfo(extractedPath).Length:N0} bytes");

                                // Verify: can StbImageSharp decode it?
                                try
                                {
                                    using var fs = File.OpenRead(extractedPath);
                                    // Decoding the written file checks that the bytes form an
                                    // image StbImageSharp can read; the result is used only for
                                    // its size, and a decode error is recorded in the report
                                    // rather than stopping the loop.
                                    var img = ImageResult.FromStream(fs, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
                                    sb.AppendLine($"    StbImage:   ✔ {img.Width}×{img.Height} RGBA");
                                }
                                catch (Exception ex)
                                {
                                    sb.AppendLine($"    StbImage:   ✖ FAILED: {ex.Message}");
                                }
                            }
                            else
                            {
                                sb.AppendLine($"    Written:    ✖ No compressed data to write");
                            }
                        }
                        catch (Exception ex)
                        {
                            // This catches failures from creating the folder or writing the bytes,
                            // so one bad material does not end the extraction test for the rest.
                            sb.AppendLine($"    Written:    ✖ FAILED: {ex.Message}");
                        }
                    }
                    else
                    {
                        sb.AppendLine($"    Embedded:   ✖ Could not parse index or scene has no textures");
                    }
                }
                else
                {
                    // External file — check if it exists
                    sb.AppendLine($"    Embedded:   no (external file)");
                    // A null result means none of the three candidate locations held a file.
                    var resolved = TryResolveOnDisk(dir, rawPath);
                    sb.AppendLine($"    Resolved:   \"{resolved}\"");
                    sb.AppendLine($"    Exists:     {(resolved != null ? "✔" : "✖")}");
                }
            }
            sb.AppendLine();

            // ── 7. Summary ──
            sb.AppendLine("▸ SUMMARY");
            // The summary re-reads every material instead of reusing the extraction loop, because
            // that loop stops at the first usable slot and so never learns whether BaseColor
            // exists beside Diffuse.
            bool hasEmbedded = scene.HasTextures && scene.TextureCount > 0;
            bool anyDiffuse = false;
            bool anyPbr = false;
            for (int i = 0; i < scene.MaterialCount; i++)
            {
                if (scene.Materials[i].HasTextureDiffuse) anyDiffuse = true;
                if (scene.Materials[i].GetMaterialTextureCount(TextureType.BaseColor) > 0) anyPbr = true;
            }

            sb.AppendLine($"  Embedded textures in file:       {(hasEmbedded ? "YES" : "NO")}");
            sb.AppendLine($"  Any material has Diffuse slot:   {(anyDiffuse ? "YES" : "NO")}");
            sb.AppendLine($"  Any material has BaseColor slot: {(anyPbr ? "YES" : "NO")}");

            // This warning fires only when BaseColor textures are present and no material has a
            // Diffuse texture.
            if (!anyDiffuse && anyPbr)
            {
                sb.AppendLine();
                sb.AppendLine("  ⚠ LIKELY ISSUE: This file uses PBR BaseColor slot, not Diffuse.");
                sb.AppendLine("    AssimpMeshLoader checks HasTextureDiffuse which is FALSE for this file.");
                sb.AppendLine("    Fix: also check PbrBaseColor in the material loop.");
            }

            // This warning covers embedded textures that no material reaches through either
            // Diffuse or BaseColor.
            if (!anyDiffuse && !anyPbr && hasEmbedded)
            {
                sb.AppendLine();
                sb.AppendLine("  ⚠ LIKELY ISSUE: File has embedded textures but Assimp doesn't");
                sb.AppendLine("    map them to any known texture slot. Check Assimp version.");
            }
        }
        catch (Exception ex)
        {
            // An exception anywhere from import to summary ends the remaining sections, but lines
            // already appended stay in the report and the type, message and stack trace are added
            // after them.
            sb.AppendLine($"  ✖ EXCEPTION: {ex.GetType().Name}: {ex.Message}");
            sb.AppendLine($"    {ex.StackTrace}");
        }

        sb.AppendLine();
        // The timestamp uses local time.
        sb.AppendLine($"Report generated: {DateTime.Now:yyyy-MM-dd HH:mm:ss}");

        File.WriteAllText(reportPath, sb.ToString());
        return reportPath;
    }

    /// <summary>
    /// Appends one line per texture of the given type, indexed within that type, for example
    /// "Normals[0]" and "Normals[1]"; a count of zero appends nothing.
    /// </summary>
    private static void CheckTextureSlot(StringBuilder sb, Material mat,
        TextureType type, string label)
    {
        int count = mat.GetMaterialTextureCount(type);
        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                mat.GetMaterialTexture(type, i, out var slot);
                sb.AppendLine($"       {label}[{i}]: \"{slot.FilePath}\"");
            }
        }
    }

    /// <summary>
    /// Signatures are checked in a fixed order and the first match wins, each with its own minimum
    /// length; anything unmatched or too short returns "unknown".
    /// </summary>
    private static string IdentifyFormat(byte[] data)
    {
        if (data.Length >= 8 && data[0] == 0x89 && data[1] == 0x50 && data[2] == 0x4E && data[3] == 0x47)
            return "PNG";
        if (data.Length >= 2 && data[0] == 0xFF && data[1] == 0xD8)
            return "JPEG";
        if (data.Length >= 4 && data[0] == 0x52 && data[1] == 0x49 && data[2] == 0x46 && data[3] == 0x46)
            return "WEBP/RIFF";
        if (data.Length >= 4 && data[0] == 0x44 && data[1] == 0x44 && data[2] == 0x53 && data[3] == 0x20)
            return "DDS";
        if (data.Length >= 12 && data[0] == 0xAB && data[1] == 0x4B && data[2] == 0x54 && data[3] == 0x58)
            return "KTX/KTX2";
        return "unknown";
    }

    /// <summary>
    /// Tries three places in order: the raw path itself if rooted, the raw path under the mesh
    /// directory, then just the file name in the mesh directory; for "../tex/wood.png" under "/m"
    /// that is "/m/../tex/wood.png" then "/m/wood.png".
    /// </summary>
    private static string? TryResolveOnDisk(string dir, string rawPath)
    {
        if (Path.IsPathRooted(rawPath) && File.Exists(rawPath))
            return rawPath;

        // A rooted rawPath that was not found above makes Path.Combine return rawPath unchanged,
        // so this check repeats the first and still fails.
        var combined = Path.Combine(dir, rawPath);
        if (File.Exists(combined))
            return combined;

        // Strip leading ../ or .\
        var name = Path.GetFileName(rawPath);
        // Keeping only the file name drops any folders and leading "../" in the stored path, which
        // finds textures copied flat beside the mesh.
        combined = Path.Combine(dir, name);
        if (File.Exists(combined))
            return combined;

        return null;
    }
}
