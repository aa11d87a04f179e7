using System.Globalization;
using System.Numerics;
using System.Text;
using IxriVo.Core;
using Xunit;

namespace IxriVo.Tests;

/// <summary>
/// What ATSECTLOADOBJ loads and what a section rebuild cuts: the loaders, the sequence merge, the
/// mesh ↔ plane intersection and the chaining of the cut into loops with holes.
/// </summary>
public class MeshTests : IDisposable
{
    private readonly string _dir = Path.Combine(Path.GetTempPath(), "ixrivo-" + Guid.NewGuid().ToString("N"));

    public MeshTests() => Directory.CreateDirectory(_dir);

    public void Dispose() => Directory.Delete(_dir, true);

    /// <summary>A square tube (outer 0..10, hole 3..7, height 0..4) as quads, with a textured material.</summary>
    private string WriteTube(string name, float dx = 0)
    {
        var sb = new StringBuilder("mtllib tube.mtl\nusemtl Cemento\n");
        var rings = new List<(float, float)[]>
        {
            new[] { (0f, 0f), (10f, 0f), (10f, 10f), (0f, 10f) },
            new[] { (3f, 3f), (3f, 7f), (7f, 7f), (7f, 3f) },
        };
        int v = 1;
        foreach (var ring in rings)
        {
            foreach (var z in new[] { 0f, 4f })
                foreach (var (x, y) in ring)
                    sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "v {0} {1} {2}", x + dx, y, z));
            for (int i = 0; i < 4; i++)
            {
                int a = v + i, b = v + (i + 1) % 4;
                sb.AppendLine($"f {a} {b} {b + 4} {a + 4}");
            }
            v += 8;
        }
        File.WriteAllText(Path.Combine(_dir, "tube.mtl"), "newmtl Cemento\nmap_Kd -s 1 1 1 cemento.png\n");
        File.WriteAllBytes(Path.Combine(_dir, "cemento.png"), new byte[] { 0x89, 0x50, 0x4E, 0x47 });
        string path = Path.Combine(_dir, name);
        File.WriteAllText(path, sb.ToString());
        return path;
    }

    private static TriangleMesh Build(ObjLoader.ObjLoadResult r)
    {
        var mesh = new TriangleMesh();
        mesh.Build(r.Vertices, r.Indices, r.TriangleMaterialIndices, r.Materials, r.VertexColorsRgba, 300000);
        return mesh;
    }

    [Fact]
    public void Loaders_ReadTheObjWithItsMtlTexture()
    {
        string path = WriteTube("tube.obj");

        var viaAssimp = AssimpMeshLoader.Load(path, null, default, _dir);
        var viaObj = ObjLoader.Load(path);

        foreach (var r in new[] { viaAssimp, viaObj })
        {
            Assert.Equal(16, r.Indices.Length / 3);
            Assert.Equal(16, r.TriangleMaterialIndices.Length);
            var mat = r.Materials[r.TriangleMaterialIndices[0]];
            Assert.Equal("Cemento", mat.Name);
            Assert.Equal(Path.Combine(_dir, "cemento.png"), mat.TexturePath);
        }
        var mesh = Build(viaObj);
        Assert.Equal(new Vector3(10, 10, 4), mesh.Bounds.Size);
    }

    [Fact]
    public void Sequence_IsDetectedAndMergedWithOffsetIndices()
    {
        string first = WriteTube("SAT_01.obj");
        WriteTube("SAT_02.obj", 20);
        WriteTube("SAT_1.obj", 40); // other digit count: not part of the sequence

        var files = MeshSequenceDetector.TryDetect(first)!;
        Assert.Equal(new[] { "SAT_01.obj", "SAT_02.obj" }, files.Select(Path.GetFileName));
        Assert.Null(MeshSequenceDetector.TryDetect(Path.Combine(_dir, "SAT_1.obj")));

        var parts = files.Select(f => ObjLoader.Load(f)).ToArray();
        var merged = ObjLoadResultMerger.Merge(parts);
        Assert.Equal(parts[0].Vertices.Length * 2, merged.Vertices.Length);
        Assert.Equal(parts[0].Vertices.Length, merged.Indices.Skip(parts[0].Indices.Length).Min());
        Assert.Equal(parts[0].Materials.Length + parts[1].TriangleMaterialIndices.Last(), merged.TriangleMaterialIndices.Last());
        Assert.Equal(new Vector3(30, 10, 4), Build(merged).Bounds.Size);
    }

    [Fact]
    public void PlaneSection_GivesAnOuterLoopAndAHole()
    {
        var mesh = Build(ObjLoader.Load(WriteTube("tube.obj")));
        var plane = new GeoPlane(Vector3.UnitZ, new Vector3(0, 0, 2));

        var segments = mesh.IntersectPlane(plane, Array.Empty<Vector4>());
        Assert.Equal(16, segments.Count);

        var slice = MeshSlicer.BuildLoops(segments, plane);
        Assert.Equal(2, slice.Loops.Count);
        int outer = slice.Loops.FindIndex(l => l.IsOuter);
        var hole = slice.Loops.Single(l => !l.IsOuter);
        Assert.Equal(outer, hole.ParentIndex);
        Assert.Equal(100, slice.Loops[outer].SignedArea, 3);
        Assert.Equal(-16, hole.SignedArea, 3);
        Assert.Equal(2, slice.PlaneToWorld.M43, 3);
    }

    [Fact]
    public void BoxClipping_KeepsOnlySegmentsInsideTheBox()
    {
        var mesh = Build(ObjLoader.Load(WriteTube("tube.obj")));
        var plane = new GeoPlane(Vector3.UnitZ, new Vector3(0, 0, 2));
        // Inward planes of the box x,y in [-1, 5], z in [0, 4]: it holds the corner (0,0) of the
        // outer wall and the corner (3,3) of the hole.
        Vector4 P(Vector3 n, float d) => new(n.X, n.Y, n.Z, d);
        var box = new[] { P(Vector3.UnitX, 1), P(-Vector3.UnitX, 5), P(Vector3.UnitY, 1), P(-Vector3.UnitY, 5), P(Vector3.UnitZ, 0), P(-Vector3.UnitZ, 4) };

        var segments = mesh.IntersectPlane(plane, box);
        Assert.NotEmpty(segments);
        Assert.True(segments.Count < 16);
        Assert.All(segments, s => Assert.True(Math.Min(s.A.X, s.B.X) <= 5 && Math.Min(s.A.Y, s.B.Y) <= 5));
    }

    [Fact]
    public void GltfTextures_AreExtractedPerMaterial()
    {
        string png = Convert.ToBase64String(new byte[] { 0x89, 0x50, 0x4E, 0x47, 1, 2 });
        string gltf = "{\"materials\":[{\"name\":\"a\"},{\"pbrMetallicRoughness\":{\"baseColorTexture\":{\"index\":0}}}]," +
                      "\"textures\":[{\"source\":0}],\"images\":[{\"uri\":\"data:image/png;base64," + png + "\"}]}";
        string path = Path.Combine(_dir, "m.gltf");
        File.WriteAllText(path, gltf);

        var found = GlbTextureExtractor.Extract(path, Path.Combine(_dir, "tex"));

        var (mat, tex) = Assert.Single(found);
        Assert.Equal(1, mat);
        Assert.Equal(Convert.FromBase64String(png), File.ReadAllBytes(tex));
        Assert.EndsWith(".png", tex);
    }
}
