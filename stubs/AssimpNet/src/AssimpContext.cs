// Stand-in for AssimpNet's AssimpContext: ImportFile runs the native importer (libassimp) and copies
// the scene it returns into managed objects, then releases the native scene.
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Assimp
{
    public partial class AssimpContext : IDisposable
    {
        private const string Lib = "libassimp.so.5";

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr aiImportFile([MarshalAs(UnmanagedType.LPStr)] string file, uint flags);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        private static extern void aiReleaseImport(IntPtr scene);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr aiGetErrorString();

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        private static extern uint aiGetMaterialTextureCount(IntPtr mat, int type);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        private static extern int aiGetMaterialTexture(IntPtr mat, int type, uint index, IntPtr path,
            IntPtr mapping, IntPtr uvindex, IntPtr blend, IntPtr op, IntPtr mapmode, IntPtr flags);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        private static extern int aiGetMaterialString(IntPtr mat, [MarshalAs(UnmanagedType.LPStr)] string key, uint type, uint index, IntPtr str);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        private static extern int aiGetMaterialColor(IntPtr mat, [MarshalAs(UnmanagedType.LPStr)] string key, uint type, uint index, out Color4D color);

        // aiString: a 32-bit length followed by 1024 bytes of UTF-8 text.
        private const int AiStringSize = 4 + 1024;

        // Native layouts (64-bit): offsets into aiScene, aiMesh, aiFace and aiTexture.
        private const int SceneNumMeshes = 16, SceneMeshes = 24, SceneNumMaterials = 32, SceneMaterials = 40,
                          SceneNumTextures = 64, SceneTextures = 72;
        private const int MeshPrimitiveTypes = 0, MeshNumVertices = 4, MeshNumFaces = 8, MeshVertices = 16, MeshNormals = 24,
                          MeshColors = 48, MeshTextureCoords = 112, MeshFaces = 208, MeshMaterialIndex = 232, MeshName = 236;
        private const int TexWidth = 0, TexHeight = 4, TexFormatHint = 8, TexData = 24, TexFilename = 32;

        private static readonly TextureType[] SlotTypes =
        {
            TextureType.Diffuse, TextureType.Specular, TextureType.Ambient, TextureType.Emissive, TextureType.Height,
            TextureType.Normals, TextureType.Shininess, TextureType.Opacity, TextureType.Displacement,
            TextureType.Lightmap, TextureType.Reflection, TextureType.BaseColor, TextureType.Metalness,
        };

        private bool _disposed;

        public Scene ImportFile(string file, PostProcessSteps postProcessFlags)
        {
            if (_disposed) throw new ObjectDisposedException(nameof(AssimpContext));
            if (IntPtr.Size != 8) throw new PlatformNotSupportedException("The native importer is used on 64-bit processes only.");

            IntPtr native = aiImportFile(file, (uint)postProcessFlags);
            if (native == IntPtr.Zero)
                throw new AssimpException("Error importing file: " + Marshal.PtrToStringAnsi(aiGetErrorString()));
            try
            {
                return ReadScene(native);
            }
            finally
            {
                aiReleaseImport(native);
            }
        }

        public void Dispose()
        {
            _disposed = true;
        }

        private static Scene ReadScene(IntPtr s)
        {
            var scene = new Scene();
            int numMeshes = Marshal.ReadInt32(s, SceneNumMeshes);
            IntPtr meshes = Marshal.ReadIntPtr(s, SceneMeshes);
            for (int i = 0; i < numMeshes; i++)
                scene.Meshes.Add(ReadMesh(Marshal.ReadIntPtr(meshes, i * IntPtr.Size)));

            int numMaterials = Marshal.ReadInt32(s, SceneNumMaterials);
            IntPtr materials = Marshal.ReadIntPtr(s, SceneMaterials);
            for (int i = 0; i < numMaterials; i++)
                scene.Materials.Add(ReadMaterial(Marshal.ReadIntPtr(materials, i * IntPtr.Size)));

            int numTextures = Marshal.ReadInt32(s, SceneNumTextures);
            IntPtr textures = Marshal.ReadIntPtr(s, SceneTextures);
            for (int i = 0; i < numTextures; i++)
                scene.Textures.Add(ReadTexture(Marshal.ReadIntPtr(textures, i * IntPtr.Size)));
            return scene;
        }

        private static unsafe Mesh ReadMesh(IntPtr m)
        {
            var mesh = new Mesh
            {
                // Only the primitive kinds: newer libassimp also sets an n-gon encoding bit (0x10).
                PrimitiveType = (PrimitiveType)(Marshal.ReadInt32(m, MeshPrimitiveTypes) & 0xF),
                MaterialIndex = Marshal.ReadInt32(m, MeshMaterialIndex),
                Name = ReadAiString(m + MeshName),
            };
            int nv = Marshal.ReadInt32(m, MeshNumVertices);
            int nf = Marshal.ReadInt32(m, MeshNumFaces);

            ReadVectors((Vector3D*)Marshal.ReadIntPtr(m, MeshVertices), nv, mesh.Vertices);
            ReadVectors((Vector3D*)Marshal.ReadIntPtr(m, MeshNormals), nv, mesh.Normals);
            for (int c = 0; c < 8; c++)
            {
                ReadVectors((Vector3D*)Marshal.ReadIntPtr(m, MeshTextureCoords + c * 8), nv, mesh.TextureCoordinateChannels[c]);
                var colors = (Color4D*)Marshal.ReadIntPtr(m, MeshColors + c * 8);
                if (colors != null)
                    for (int v = 0; v < nv; v++) mesh.VertexColorChannels[c].Add(colors[v]);
            }

            byte* faces = (byte*)Marshal.ReadIntPtr(m, MeshFaces);
            for (int f = 0; f < nf && faces != null; f++)
            {
                byte* face = faces + f * 16;
                int n = *(int*)face;
                uint* idx = *(uint**)(face + 8);
                var managed = new Face();
                for (int k = 0; k < n; k++) managed.Indices.Add((int)idx[k]);
                mesh.Faces.Add(managed);
            }
            return mesh;
        }

        private static unsafe void ReadVectors(Vector3D* p, int n, System.Collections.Generic.List<Vector3D> into)
        {
            if (p == null) return;
            for (int i = 0; i < n; i++) into.Add(p[i]);
        }

        private static Material ReadMaterial(IntPtr mat)
        {
            var m = new Material();
            IntPtr str = Marshal.AllocHGlobal(AiStringSize);
            try
            {
                if (aiGetMaterialString(mat, "?mat.name", 0, 0, str) == 0)
                    m.Name = ReadAiString(str);
                if (aiGetMaterialColor(mat, "$clr.diffuse", 0, 0, out Color4D diffuse) == 0)
                {
                    m.HasColorDiffuse = true;
                    m.ColorDiffuse = diffuse;
                }
                foreach (var type in SlotTypes)
                {
                    uint count = aiGetMaterialTextureCount(mat, (int)type);
                    for (uint i = 0; i < count; i++)
                    {
                        if (aiGetMaterialTexture(mat, (int)type, i, str, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero) != 0)
                            continue;
                        if (!m.Slots.TryGetValue(type, out var list))
                            m.Slots[type] = list = new System.Collections.Generic.List<TextureSlot>();
                        list.Add(new TextureSlot { FilePath = ReadAiString(str), TextureType = type, TextureIndex = (int)i });
                    }
                }
            }
            finally
            {
                Marshal.FreeHGlobal(str);
            }
            return m;
        }

        private static unsafe EmbeddedTexture ReadTexture(IntPtr t)
        {
            int width = Marshal.ReadInt32(t, TexWidth);
            int height = Marshal.ReadInt32(t, TexHeight);
            var hint = new byte[9];
            Marshal.Copy(t + TexFormatHint, hint, 0, 9);
            IntPtr data = Marshal.ReadIntPtr(t, TexData);
            var tex = new EmbeddedTexture
            {
                CompressedFormatHint = Encoding.ASCII.GetString(hint).TrimEnd('\0'),
                Filename = ReadAiString(t + TexFilename),
            };
            // A height of 0 means compressed data of mWidth bytes (PNG, JPG...); otherwise
            // width × height BGRA texels.
            if (height == 0)
            {
                tex.IsCompressed = true;
                tex.CompressedData = new byte[width];
                if (width > 0) Marshal.Copy(data, tex.CompressedData, 0, width);
            }
            else
            {
                tex.Width = width;
                tex.Height = height;
                tex.NonCompressedData = new Texel[width * height];
                Texel* p = (Texel*)data;
                for (int i = 0; i < tex.NonCompressedData.Length; i++) tex.NonCompressedData[i] = p[i];
            }
            return tex;
        }

        private static string ReadAiString(IntPtr s)
        {
            int len = Marshal.ReadInt32(s);
            if (len <= 0 || len > 1024) return string.Empty;
            var bytes = new byte[len];
            Marshal.Copy(s + 4, bytes, 0, len);
            return Encoding.UTF8.GetString(bytes);
        }
    }
}
