/*
 * Reads a Wavefront OBJ file line by line into an ObjModel. Positions, texture coordinates and
 * normals are appended to flat lists, and each face is fan-triangulated into three-vertex ObjFace
 * entries tagged with the material set by the latest usemtl line. An mtllib line triggers
 * ParseMtl, which fills the model's material dictionary and resolves texture paths through
 * Resolve. Parse is the single entry point, and ParseFace and ParseMtl both write into the model
 * it creates, so file order matters for relative indices and material assignment.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.Geometry;

namespace ObjImporter
{
    /// <summary>Materiale definito in un file MTL.</summary>
    public sealed class ObjMaterial
    {
        public string Name { get; set; } = string.Empty;
        /// <summary>
        /// These defaults are kept when the MTL block omits Ka, Kd or Ks; each array holds three
        /// RGB components, and a matching MTL line replaces the whole array.
        /// </summary>
        public double[] AmbientColor { get; set; } = { 0.2, 0.2, 0.2 };
        public double[] DiffuseColor { get; set; } = { 0.8, 0.8, 0.8 };
        public double[] SpecularColor { get; set; } = { 1, 1, 1 };
        public double SpecularExponent { get; set; } = 10.0;
        public double Opacity { get; set; } = 1.0;
        public int IlluminationModel { get; set; } = 2;
        public string? DiffuseMapPath { get; set; }
        public string? BumpMapPath { get; set; }
        public string? SpecularMapPath { get; set; }
        public string? OpacityMapPath { get; set; }
    }

    // ── ObjFaceVertex ──────────────────────────────────────────────────────────────
    public readonly struct ObjFaceVertex
    {
        /// <summary>
        /// Indices are stored 1-based, as in OBJ, after negative ones are resolved, so indexing the
        /// model lists needs one subtracted; TexCoordIndex and NormalIndex stay 0 when the face
        /// token leaves them out.
        /// </summary>
        public int VertexIndex { get; }
        public int TexCoordIndex { get; }
        public int NormalIndex { get; }

        public ObjFaceVertex(int vi, int vti, int vni)
        {
            VertexIndex = vi;
            TexCoordIndex = vti;
            NormalIndex = vni;
        }
    }

    // ── ObjFace ────────────────────────────────────────────────────────────────────
    public sealed class ObjFace
    {
        /// <summary>
        /// Faces built by ParseFace always hold exactly three vertices.
        /// </summary>
        public List<ObjFaceVertex> Vertices { get; } = new List<ObjFaceVertex>();
        /// <summary>
        /// Empty when no usemtl line came before the face.
        /// </summary>
        public string MaterialName { get; set; } = string.Empty;
    }

    // ── ObjModel ───────────────────────────────────────────────────────────────────
    public sealed class ObjModel
    {
        public List<Point3d> Positions { get; } = new List<Point3d>();
        public List<Point2d> TexCoords { get; } = new List<Point2d>();
        public List<Vector3d> Normals { get; } = new List<Vector3d>();
        public List<ObjFace> Faces { get; } = new List<ObjFace>();
        /// <summary>
        /// Lookup by material name ignores case, so "Steel" and "steel" are one entry.
        /// </summary>
        public Dictionary<string, ObjMaterial> Materials { get; } =
            new Dictionary<string, ObjMaterial>(StringComparer.OrdinalIgnoreCase);
    }

    public sealed class ObjImportOptions
    {
        public string? LayerName { get; set; }
        public double ScaleFactor { get; set; } = 1.0;
        public bool ImportMaterials { get; set; } = true;
        public bool ImportTextures { get; set; } = true;
        public string TargetLayer { get; set; } = "0";
        public bool CreateNewLayer { get; set; } = true;
        public Point3d InsertionPoint { get; set; } = Point3d.Origin;
        public int MaxFacesPerMesh { get; set; } = 500_000;
    }

    public static class ObjParser
    {
        /// <summary>
        /// Used with RemoveEmptyEntries, so runs of spaces or tabs count as one separator.
        /// </summary>
        private static readonly char[] Sep = { ' ', '\t' };
        private static readonly char[] FaceSep = { '/' };

        /// <summary>
        /// Bad numbers make double.Parse or int.Parse throw, and the exception leaves Parse; lines
        /// with too few fields and unhandled keywords such as o, g or s are skipped silently.
        /// </summary>
        public static ObjModel Parse(string objFilePath)
        {
            if (string.IsNullOrWhiteSpace(objFilePath))
                throw new ArgumentException("Path non valido", nameof(objFilePath));
            if (!File.Exists(objFilePath))
                throw new FileNotFoundException($"File OBJ non trovato: {objFilePath}");

            var model = new ObjModel();
            // Both the MTL file and its texture maps are resolved against this folder; "." is used
            // when the path has no directory part.
            string baseDir = Path.GetDirectoryName(objFilePath) ?? ".";
            string currentMaterial = string.Empty;

            foreach (string rawLine in File.ReadLines(objFilePath))
            {
                string line = rawLine.Trim();
                if (line.Length == 0 || line[0] == '#') continue;

                string[] parts = line.Split(Sep, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0) continue;

                switch (parts[0])
                {
                    case "v":
                        if (parts.Length >= 4)
                            model.Positions.Add(new Point3d(D(parts[1]), D(parts[2]), D(parts[3])));
                        break;
                    case "vt":
                        if (parts.Length >= 3)
                            model.TexCoords.Add(new Point2d(D(parts[1]), D(parts[2])));
                        break;
                    case "vn":
                        if (parts.Length >= 4)
                            model.Normals.Add(new Vector3d(D(parts[1]), D(parts[2]), D(parts[3])));
                        break;
                    case "f":
                        if (parts.Length >= 4)
                            ParseFace(parts, currentMaterial, model);
                        break;
                    case "mtllib":
                        if (parts.Length < 2) break;
                        // Rejoining with single spaces keeps file names that contain spaces,
                        // though runs of spaces collapse to one.
                        string mtlPath = Path.Combine(baseDir,
                            string.Join(" ", parts.Skip(1)));
                        // A missing MTL file is ignored; several mtllib lines all merge into the
                        // same dictionary.
                        if (File.Exists(mtlPath))
                            ParseMtl(mtlPath, baseDir, model.Materials);
                        break;
                    case "usemtl":
                        // The name stays in effect for every later face until the next usemtl
                        // line.
                        if (parts.Length >= 2)
                            currentMaterial = string.Join(" ", parts.Skip(1));
                        break;
                }
            }

            return model;
        }

        /// <summary>
        /// Invariant culture keeps "1.5" readable on locales that use a comma as decimal separator.
        /// </summary>
        private static double D(string s) => double.Parse(s, CultureInfo.InvariantCulture);

        /// <summary>
        /// Requires at least three vertex tokens, which Parse checks before calling.
        /// </summary>
        private static void ParseFace(string[] parts, string materialName, ObjModel model)
        {
            var rawVertices = new List<ObjFaceVertex>(parts.Length - 1);

            for (int i = 1; i < parts.Length; i++)
            {
                // Handles "v", "v/vt", "v//vn" and "v/vt/vn"; StringSplitOptions.None keeps the
                // empty middle token of "v//vn" so the normal stays at position 2.
                string[] tokens = parts[i].Split(FaceSep, StringSplitOptions.None);
                int vi = int.Parse(tokens[0], CultureInfo.InvariantCulture);
                int vti = 0;
                int vni = 0;

                // Negative indices count back from the positions read so far: with 10 positions,
                // -1 becomes 10 + (-1) + 1 = 10, the last one.
                if (vi < 0) vi = model.Positions.Count + vi + 1;

                // An empty token, as in "v//vn", leaves the texture index at 0.
                if (tokens.Length > 1 && tokens[1].Length > 0)
                {
                    vti = int.Parse(tokens[1], CultureInfo.InvariantCulture);
                    if (vti < 0) vti = model.TexCoords.Count + vti + 1;
                }

                if (tokens.Length > 2 && tokens[2].Length > 0)
                {
                    vni = int.Parse(tokens[2], CultureInfo.InvariantCulture);
                    if (vni < 0) vni = model.Normals.Count + vni + 1;
                }

                rawVertices.Add(new ObjFaceVertex(vi, vti, vni));
            }

            // Triangolazione ventola di qualsiasi poligono N-vertici
            for (int i = 1; i < rawVertices.Count - 1; i++)
            {
                // Fan triangulation around vertex 0: for a quad a b c d, i runs 1 and 2 and yields
                // (a,b,c) and (a,c,d); N vertices give N−2 triangles, each a separate ObjFace with
                // the same material.
                var face = new ObjFace { MaterialName = materialName };
                face.Vertices.Add(rawVertices[0]);
                face.Vertices.Add(rawVertices[i]);
                face.Vertices.Add(rawVertices[i + 1]);
                model.Faces.Add(face);
            }
        }

        private static void ParseMtl(string mtlPath, string basePath,
                                     Dictionary<string, ObjMaterial> materials)
        {
            // Stays null until the first newmtl, so property lines before it are dropped.
            ObjMaterial? cur = null;

            foreach (string rawLine in File.ReadLines(mtlPath))
            {
                string line = rawLine.Trim();
                if (line.Length == 0 || line[0] == '#') continue;

                string[] parts = line.Split(Sep, StringSplitOptions.RemoveEmptyEntries);
                // Every handled keyword needs a value, and this check makes parts[1] safe to read
                // below.
                if (parts.Length < 2) continue;

                switch (parts[0])
                {
                    case "newmtl":
                        cur = new ObjMaterial { Name = string.Join(" ", parts.Skip(1)) };
                        // A repeated material name replaces the earlier entry, including one from
                        // a previous mtllib.
                        materials[cur.Name] = cur;
                        break;
                    case "Ka":
                        if (parts.Length >= 4 && cur != null)
                            cur.AmbientColor = new[] { D(parts[1]), D(parts[2]), D(parts[3]) };
                        break;
                    case "Kd":
                        if (parts.Length >= 4 && cur != null)
                            cur.DiffuseColor = new[] { D(parts[1]), D(parts[2]), D(parts[3]) };
                        break;
                    case "Ks":
                        if (parts.Length >= 4 && cur != null)
                            cur.SpecularColor = new[] { D(parts[1]), D(parts[2]), D(parts[3]) };
                        break;
                    case "Ns":
                        if (cur != null) cur.SpecularExponent = D(parts[1]);
                        break;
                    case "d":
                        if (cur != null) cur.Opacity = D(parts[1]);
                        break;
                    case "Tr":
                        // Tr holds transparency, so it is stored inverted: Tr 0.25 gives opacity
                        // 0.75; when a block has both d and Tr, the later line wins.
                        if (cur != null) cur.Opacity = 1.0 - D(parts[1]);
                        break;
                    case "illum":
                        if (cur != null)
                            cur.IlluminationModel = int.Parse(parts[1], CultureInfo.InvariantCulture);
                        break;
                    case "map_Kd":
                        // The map path is resolved against the OBJ folder passed in as basePath,
                        // not the MTL file's own folder.
                        if (cur != null)
                            cur.DiffuseMapPath = Resolve(
                                string.Join(" ", parts.Skip(1)), basePath);
                        break;
                    case "map_Ks":
                        if (cur != null)
                            cur.SpecularMapPath = Resolve(
                                string.Join(" ", parts.Skip(1)), basePath);
                        break;
                    case "map_d":
                        if (cur != null)
                            cur.OpacityMapPath = Resolve(
                                string.Join(" ", parts.Skip(1)), basePath);
                        break;
                    case "map_Bump":
                    case "bump":
                        if (cur != null)
                            cur.BumpMapPath = Resolve(
                                string.Join(" ", parts.Skip(1)), basePath);
                        break;
                }
            }
        }

        /// <summary>
        /// Returns an absolute path only when the file exists, otherwise null; an already-rooted
        /// rel is used as it stands because Path.Combine ignores basePath then.
        /// </summary>
        private static string? Resolve(string rel, string basePath)
        {
            if (string.IsNullOrWhiteSpace(rel)) return null;
            string full = Path.GetFullPath(Path.Combine(basePath, rel));
            return File.Exists(full) ? full : null;
        }
    }
}
