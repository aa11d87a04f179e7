using System.Threading;

namespace IxriVo.Core;

/// <summary>
/// Caricatore OBJ (con materiali MTL) e tipi del risultato condivisi da tutti i loader.
/// </summary>
public static class ObjLoader
{
    public sealed class ObjMaterial
    {
        public string Name { get; set; } = "";
        /// <summary>Texture diffusa, percorso assoluto; null se il materiale non ne ha.</summary>
        public string? TexturePath { get; set; }
    }

    public sealed class ObjLoadResult
    {
        public MeshVertex[] Vertices { get; set; } = Array.Empty<MeshVertex>();
        public int[] Indices { get; set; } = Array.Empty<int>();
        public ObjMaterial[] Materials { get; set; } = Array.Empty<ObjMaterial>();
        /// <summary>Indice materiale per triangolo.</summary>
        public int[] TriangleMaterialIndices { get; set; } = Array.Empty<int>();
        /// <summary>RGBA per vertice (4 byte ciascuno), null se il file non ha colori.</summary>
        public byte[]? VertexColorsRgba { get; set; }
    }

    private static readonly string[] ImageExtensions = { ".jpg", ".jpeg", ".png", ".tif", ".tiff", ".bmp", ".tga" };

    /// <summary>Carica un OBJ: lettura a blocchi con lo <see cref="StreamingObjLoader"/>.</summary>
    public static ObjLoadResult Load(string path, IProgress<float>? progress = null, CancellationToken ct = default)
        => StreamingObjLoader.Load(path, progress, ct);

    /// <summary>
    /// Legge un file MTL: nome materiale → texture diffusa (map_Kd), risolta rispetto alla
    /// cartella dell'MTL. Le texture che non si trovano sono omesse; MTL assente → mappa vuota.
    /// </summary>
    internal static Dictionary<string, string> ParseMtlFileInternal(string mtlPath)
    {
        var map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        if (!File.Exists(mtlPath)) return map;

        string folder = Path.GetDirectoryName(mtlPath) ?? ".";
        string? current = null;
        foreach (var raw in File.ReadLines(mtlPath))
        {
            var line = raw.Trim();
            if (line.StartsWith("newmtl", StringComparison.OrdinalIgnoreCase))
            {
                current = line.Length > 6 ? line.Substring(6).Trim() : "";
            }
            else if (current != null && line.StartsWith("map_Kd", StringComparison.OrdinalIgnoreCase))
            {
                // Options (-s, -o, -bm ... with their values) come before the file name, which
                // may contain spaces: the name is what follows the last option value.
                var tokens = line.Substring(6).Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                int i = 0;
                while (i < tokens.Length && tokens[i].StartsWith("-"))
                {
                    i++;
                    while (i < tokens.Length - 1 && double.TryParse(tokens[i], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out _)) i++;
                }
                if (i >= tokens.Length) continue;
                string file = string.Join(" ", tokens, i, tokens.Length - i).Replace('\\', Path.DirectorySeparatorChar);
                string? resolved = ResolveTexture(folder, file);
                if (resolved != null) map[current] = resolved;
            }
        }
        return map;
    }

    /// <summary>
    /// Texture accanto al modello quando l'MTL non ne dà: prima un'immagine con lo stesso nome
    /// del file, poi la prima immagine della cartella (in ordine di nome).
    /// </summary>
    internal static string? FindFallbackTextureInternal(string folder, string objPath)
    {
        if (!Directory.Exists(folder)) return null;
        string baseName = Path.GetFileNameWithoutExtension(objPath);
        foreach (var ext in ImageExtensions)
        {
            string candidate = Path.Combine(folder, baseName + ext);
            if (File.Exists(candidate)) return Path.GetFullPath(candidate);
        }
        return Directory.GetFiles(folder)
            .Where(f => ImageExtensions.Contains(Path.GetExtension(f).ToLowerInvariant()))
            .OrderBy(f => f, StringComparer.OrdinalIgnoreCase)
            .Select(Path.GetFullPath)
            .FirstOrDefault();
    }

    private static string? ResolveTexture(string folder, string file)
    {
        string full = Path.IsPathRooted(file) ? file : Path.Combine(folder, file);
        if (File.Exists(full)) return Path.GetFullPath(full);
        // Exporters often write absolute paths of another machine: the bare name is tried beside
        // the MTL.
        string local = Path.Combine(folder, Path.GetFileName(file));
        return File.Exists(local) ? Path.GetFullPath(local) : null;
    }
}

/// <summary>Unisce i risultati dei file di una sequenza in un'unica mesh.</summary>
public static class ObjLoadResultMerger
{
    public static ObjLoader.ObjLoadResult Merge(ObjLoader.ObjLoadResult[] parts)
    {
        int vTotal = 0, iTotal = 0, mTotal = 0;
        bool anyColors = false;
        foreach (var p in parts)
        {
            vTotal += p.Vertices.Length;
            iTotal += p.Indices.Length;
            mTotal += p.Materials.Length;
            anyColors |= p.VertexColorsRgba != null;
        }

        var vertices = new MeshVertex[vTotal];
        var indices = new int[iTotal];
        var triMat = new int[iTotal / 3];
        var materials = new ObjLoader.ObjMaterial[mTotal];
        // Parts without colours get opaque white, so the colour buffer stays one entry per vertex.
        byte[]? colors = anyColors ? Enumerable.Repeat((byte)255, vTotal * 4).ToArray() : null;

        int vBase = 0, iBase = 0, mBase = 0;
        foreach (var p in parts)
        {
            Array.Copy(p.Vertices, 0, vertices, vBase, p.Vertices.Length);
            for (int i = 0; i < p.Indices.Length; i++) indices[iBase + i] = p.Indices[i] + vBase;
            int tris = p.Indices.Length / 3;
            for (int t = 0; t < tris; t++)
                triMat[iBase / 3 + t] = (t < p.TriangleMaterialIndices.Length ? p.TriangleMaterialIndices[t] : 0) + mBase;
            Array.Copy(p.Materials, 0, materials, mBase, p.Materials.Length);
            if (colors != null && p.VertexColorsRgba != null)
                Array.Copy(p.VertexColorsRgba, 0, colors, vBase * 4, Math.Min(p.VertexColorsRgba.Length, p.Vertices.Length * 4));

            vBase += p.Vertices.Length;
            iBase += p.Indices.Length;
            mBase += p.Materials.Length;
        }

        return new ObjLoader.ObjLoadResult
        {
            Vertices = vertices,
            Indices = indices,
            Materials = materials,
            TriangleMaterialIndices = triMat,
            VertexColorsRgba = colors,
        };
    }
}
