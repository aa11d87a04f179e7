using System.Text;
using System.Text.Json;

namespace IxriVo.Core;

/// <summary>
/// Estrae le texture base-colour di un file glTF (.glb binario o .gltf con buffer esterni o
/// data URI) quando l'import non le ha riportate. Ogni immagine è scritta una volta in outputDir.
/// </summary>
public static class GlbTextureExtractor
{
    private const uint GlbMagic = 0x46546C67;  // "glTF"
    private const uint ChunkJson = 0x4E4F534A; // "JSON"
    private const uint ChunkBin = 0x004E4942;  // "BIN\0"

    /// <summary>Coppie (indice materiale glTF, percorso dell'immagine scritta).</summary>
    public static List<(int MaterialIndex, string TexturePath)> Extract(string path, string outputDir, StringBuilder? diag = null)
    {
        var result = new List<(int, string)>();
        try
        {
            string json;
            byte[]? bin = null;
            byte[] file = File.ReadAllBytes(path);
            if (file.Length >= 12 && BitConverter.ToUInt32(file, 0) == GlbMagic)
            {
                json = "";
                int pos = 12;
                while (pos + 8 <= file.Length)
                {
                    int len = BitConverter.ToInt32(file, pos);
                    uint type = BitConverter.ToUInt32(file, pos + 4);
                    if (len < 0 || pos + 8 + len > file.Length) break;
                    if (type == ChunkJson) json = Encoding.UTF8.GetString(file, pos + 8, len);
                    else if (type == ChunkBin) { bin = new byte[len]; Array.Copy(file, pos + 8, bin, 0, len); }
                    pos += 8 + len;
                }
            }
            else
                json = Encoding.UTF8.GetString(file);

            using var doc = JsonDocument.Parse(json);
            var root = doc.RootElement;
            if (!root.TryGetProperty("materials", out var materials)) return result;
            string srcDir = Path.GetDirectoryName(path) ?? ".";
            Directory.CreateDirectory(outputDir);
            var written = new Dictionary<int, string>();

            int m = 0;
            foreach (var mat in materials.EnumerateArray())
            {
                int matIdx = m++;
                if (!mat.TryGetProperty("pbrMetallicRoughness", out var pbr) ||
                    !pbr.TryGetProperty("baseColorTexture", out var bct) ||
                    !bct.TryGetProperty("index", out var texIndexEl))
                    continue;
                int imgIdx = root.GetProperty("textures")[texIndexEl.GetInt32()].GetProperty("source").GetInt32();
                if (!written.TryGetValue(imgIdx, out var outPath))
                {
                    var img = root.GetProperty("images")[imgIdx];
                    byte[]? data = ReadImage(root, img, bin, srcDir);
                    if (data == null) { diag?.AppendLine($"  glTF image[{imgIdx}]: no data"); continue; }
                    string ext = IsPng(data) ? ".png" : ".jpg";
                    outPath = Path.Combine(outputDir, $"{Path.GetFileNameWithoutExtension(path)}_img{imgIdx}{ext}");
                    File.WriteAllBytes(outPath, data);
                    written[imgIdx] = outPath;
                    diag?.AppendLine($"  glTF image[{imgIdx}] → \"{outPath}\" ({data.Length} bytes)");
                }
                result.Add((matIdx, outPath));
            }
        }
        catch (Exception ex)
        {
            diag?.AppendLine($"  GlbTextureExtractor error: {ex.Message}");
        }
        return result;
    }

    private static byte[]? ReadImage(JsonElement root, JsonElement img, byte[]? glbBin, string srcDir)
    {
        if (img.TryGetProperty("bufferView", out var bvEl))
        {
            var bv = root.GetProperty("bufferViews")[bvEl.GetInt32()];
            int bufIdx = bv.GetProperty("buffer").GetInt32();
            int offset = bv.TryGetProperty("byteOffset", out var o) ? o.GetInt32() : 0;
            int length = bv.GetProperty("byteLength").GetInt32();
            var buffer = root.GetProperty("buffers")[bufIdx];
            // In a .glb the first buffer without uri is the BIN chunk.
            byte[]? data = buffer.TryGetProperty("uri", out var uri) ? ReadUri(uri.GetString()!, srcDir) : glbBin;
            if (data == null || offset + length > data.Length) return null;
            var slice = new byte[length];
            Array.Copy(data, offset, slice, 0, length);
            return slice;
        }
        return img.TryGetProperty("uri", out var imgUri) ? ReadUri(imgUri.GetString()!, srcDir) : null;
    }

    private static byte[]? ReadUri(string uri, string srcDir)
    {
        if (uri.StartsWith("data:", StringComparison.OrdinalIgnoreCase))
        {
            int comma = uri.IndexOf(',');
            return comma < 0 ? null : Convert.FromBase64String(uri.Substring(comma + 1));
        }
        string file = Path.Combine(srcDir, Uri.UnescapeDataString(uri));
        return File.Exists(file) ? File.ReadAllBytes(file) : null;
    }

    private static bool IsPng(byte[] d) => d.Length > 4 && d[0] == 0x89 && d[1] == 0x50 && d[2] == 0x4E && d[3] == 0x47;
}
