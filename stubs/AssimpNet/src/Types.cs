// Stand-in for AssimpNet's scene types (Scene, Mesh, Face, Material, TextureSlot, EmbeddedTexture,
// vectors, colours and enums) as far as 009_IxriVo uses them: plain managed copies of what the
// native importer returned.
using System;
using System.Collections.Generic;

namespace Assimp
{
    [Flags]
    public enum PostProcessSteps
    {
        None = 0,
        JoinIdenticalVertices = 0x2,
        Triangulate = 0x8,
        GenerateNormals = 0x20,
        SortByPrimitiveType = 0x8000,
    }

    [Flags]
    public enum PrimitiveType
    {
        Point = 0x1,
        Line = 0x2,
        Triangle = 0x4,
        Polygon = 0x8,
    }

    /// <summary>Material texture slots; Unknown is slot 12 (base colour), as the callers use it.</summary>
    public enum TextureType
    {
        None = 0,
        Diffuse = 1,
        Specular = 2,
        Ambient = 3,
        Emissive = 4,
        Height = 5,
        Normals = 6,
        Shininess = 7,
        Opacity = 8,
        Displacement = 9,
        Lightmap = 10,
        Reflection = 11,
        BaseColor = 12,
        Unknown = 12,
        Metalness = 15,
    }

    public struct Vector3D
    {
        public float X, Y, Z;

        public Vector3D(float x, float y, float z)
        {
            X = x; Y = y; Z = z;
        }
    }

    public struct Color4D
    {
        public float R, G, B, A;

        public Color4D(float r, float g, float b, float a)
        {
            R = r; G = g; B = b; A = a;
        }
    }

    public struct Texel
    {
        public byte B, G, R, A;
    }

    public class Face
    {
        public List<int> Indices { get; } = new List<int>();
        public int IndexCount => Indices.Count;
    }

    public class Mesh
    {
        public string Name { get; set; }
        public PrimitiveType PrimitiveType { get; set; }
        public int MaterialIndex { get; set; }
        public List<Vector3D> Vertices { get; } = new List<Vector3D>();
        public List<Vector3D> Normals { get; } = new List<Vector3D>();
        public List<Face> Faces { get; } = new List<Face>();
        public List<Vector3D>[] TextureCoordinateChannels { get; } = NewChannels<Vector3D>();
        public List<Color4D>[] VertexColorChannels { get; } = NewChannels<Color4D>();

        public int VertexCount => Vertices.Count;
        public int FaceCount => Faces.Count;
        public bool HasNormals => Normals.Count > 0;

        public bool HasTextureCoords(int channel) =>
            channel >= 0 && channel < TextureCoordinateChannels.Length && TextureCoordinateChannels[channel].Count > 0;

        public bool HasVertexColors(int channel) =>
            channel >= 0 && channel < VertexColorChannels.Length && VertexColorChannels[channel].Count > 0;

        private static List<T>[] NewChannels<T>()
        {
            var a = new List<T>[8];
            for (int i = 0; i < a.Length; i++) a[i] = new List<T>();
            return a;
        }
    }

    public partial struct TextureSlot
    {
        public string FilePath;
        public TextureType TextureType;
        public int TextureIndex;
    }

    public partial class Material
    {
        internal readonly Dictionary<TextureType, List<TextureSlot>> Slots = new Dictionary<TextureType, List<TextureSlot>>();

        public string Name { get; set; }
        public bool HasColorDiffuse { get; set; }
        public Color4D ColorDiffuse { get; set; }

        public int GetMaterialTextureCount(TextureType type) =>
            Slots.TryGetValue(type, out var list) ? list.Count : 0;

        public bool GetMaterialTexture(TextureType type, int index, out TextureSlot slot)
        {
            if (Slots.TryGetValue(type, out var list) && index >= 0 && index < list.Count)
            {
                slot = list[index];
                return true;
            }
            slot = default;
            return false;
        }

        public bool HasTextureDiffuse => GetMaterialTextureCount(TextureType.Diffuse) > 0;
        public bool HasTextureAmbient => GetMaterialTextureCount(TextureType.Ambient) > 0;
        public bool HasTextureEmissive => GetMaterialTextureCount(TextureType.Emissive) > 0;
        public TextureSlot TextureDiffuse => First(TextureType.Diffuse);
        public TextureSlot TextureAmbient => First(TextureType.Ambient);
        public TextureSlot TextureEmissive => First(TextureType.Emissive);

        private TextureSlot First(TextureType type)
        {
            GetMaterialTexture(type, 0, out var slot);
            return slot;
        }
    }

    /// <summary>A texture stored inside the model file: compressed (PNG, JPG...) or raw BGRA texels.</summary>
    public class EmbeddedTexture
    {
        public bool IsCompressed { get; set; }
        public byte[] CompressedData { get; set; }
        public string CompressedFormatHint { get; set; }
        public Texel[] NonCompressedData { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public string Filename { get; set; }
    }

    public partial class Scene
    {
        public List<Mesh> Meshes { get; } = new List<Mesh>();
        public List<Material> Materials { get; } = new List<Material>();
        public List<EmbeddedTexture> Textures { get; } = new List<EmbeddedTexture>();

        public int MeshCount => Meshes.Count;
        public int MaterialCount => Materials.Count;
        public int TextureCount => Textures.Count;
        public bool HasMeshes => Meshes.Count > 0;
        public bool HasMaterials => Materials.Count > 0;
        public bool HasTextures => Textures.Count > 0;
    }

    public class AssimpException : Exception
    {
        public AssimpException(string message) : base(message)
        {
        }
    }
}
