// Stand-in for AssimpNet: the node tree, material colours and texture slots, and the OBJ export that
// 017_ZenriTra calls (AnpObjManager.BuildScene/PutMeshInScene, AnpOnreRenderExportMng), written from its
// callers. The export writes Wavefront OBJ with its MTL file in managed code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace Assimp
{
    /// <summary>How a texture is mapped onto the mesh.</summary>
    public enum TextureMapping
    {
        FromUV = 0,
        Sphere = 1,
        Cylinder = 2,
        Box = 3,
        Plane = 4,
        Unknown = 5,
    }

    public partial struct TextureSlot
    {
        public TextureMapping Mapping;
    }

    /// <summary>A node of the scene tree: its name, the meshes it shows and its children.</summary>
    public class Node
    {
        public Node()
        {
        }

        public Node(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
        public Node Parent { get; private set; }
        public NodeCollection Children => _children ?? (_children = new NodeCollection(this));
        public List<int> MeshIndices { get; } = new List<int>();
        public bool HasChildren => _children != null && _children.Count > 0;
        public bool HasMeshes => MeshIndices.Count > 0;

        private NodeCollection _children;

        /// <summary>The child nodes of a node; adding a node sets its parent.</summary>
        public class NodeCollection : List<Node>
        {
            private readonly Node _owner;

            internal NodeCollection(Node owner)
            {
                _owner = owner;
            }

            public new void Add(Node node)
            {
                node.Parent = _owner;
                base.Add(node);
            }
        }
    }

    public partial class Scene
    {
        public Node RootNode { get; set; }
    }

    public partial class Material
    {
        public Color4D ColorAmbient { get; set; }
        public Color4D ColorSpecular { get; set; }
        public float Opacity { get; set; } = 1f;

        /// <summary>
        /// Adds the texture slot to the material under its texture type (replacing the slot of
        /// the same index). With onlySetFilePath the existing slot keeps its other settings.
        /// </summary>
        public bool AddMaterialTexture(ref TextureSlot texture, bool onlySetFilePath)
        {
            if (string.IsNullOrEmpty(texture.FilePath))
                return false;
            if (!Slots.TryGetValue(texture.TextureType, out var list))
                Slots[texture.TextureType] = list = new List<TextureSlot>();
            int index = texture.TextureIndex;
            if (index >= 0 && index < list.Count)
            {
                TextureSlot slot = onlySetFilePath ? list[index] : texture;
                slot.FilePath = texture.FilePath;
                list[index] = slot;
            }
            else
            {
                texture.TextureIndex = list.Count;
                list.Add(texture);
            }
            return true;
        }
    }

    public partial class AssimpContext
    {
        /// <summary>Imports with no post-processing step.</summary>
        public Scene ImportFile(string file)
        {
            return ImportFile(file, PostProcessSteps.None);
        }

        /// <summary>
        /// Writes the scene to file in the format formatId; "obj" (Wavefront OBJ plus its MTL
        /// file) is the format written here. Meshes are written per node, depth first from the
        /// root (every mesh once when there is no node tree). False when the format isn't known.
        /// </summary>
        public bool ExportFile(Scene scene, string file, string formatId)
        {
            if (_disposed) throw new ObjectDisposedException(nameof(AssimpContext));
            if (!string.Equals(formatId, "obj", StringComparison.OrdinalIgnoreCase))
                return false;

            var ic = CultureInfo.InvariantCulture;
            string mtlFile = Path.ChangeExtension(file, ".mtl");
            var obj = new StringBuilder();
            obj.AppendLine("mtllib " + Path.GetFileName(mtlFile));

            var order = new List<KeyValuePair<string, int>>();
            if (scene.RootNode != null)
                CollectMeshes(scene.RootNode, order);
            else
                for (int i = 0; i < scene.MeshCount; i++) order.Add(new KeyValuePair<string, int>(scene.Meshes[i].Name, i));

            int vBase = 1, tBase = 1, nBase = 1;
            foreach (var entry in order)
            {
                Mesh mesh = scene.Meshes[entry.Value];
                obj.AppendLine("o " + (entry.Key ?? mesh.Name ?? "mesh" + entry.Value));
                foreach (Vector3D v in mesh.Vertices)
                    obj.AppendLine(string.Format(ic, "v {0} {1} {2}", v.X, v.Y, v.Z));
                List<Vector3D> uv = mesh.TextureCoordinateChannels[0];
                foreach (Vector3D t in uv)
                    obj.AppendLine(string.Format(ic, "vt {0} {1}", t.X, t.Y));
                foreach (Vector3D n in mesh.Normals)
                    obj.AppendLine(string.Format(ic, "vn {0} {1} {2}", n.X, n.Y, n.Z));
                if (mesh.MaterialIndex >= 0 && mesh.MaterialIndex < scene.MaterialCount)
                    obj.AppendLine("usemtl " + MaterialName(scene.Materials[mesh.MaterialIndex], mesh.MaterialIndex));
                bool hasUv = uv.Count == mesh.VertexCount, hasN = mesh.Normals.Count == mesh.VertexCount;
                foreach (Face face in mesh.Faces)
                {
                    obj.Append('f');
                    foreach (int idx in face.Indices)
                    {
                        obj.Append(' ').Append((vBase + idx).ToString(ic));
                        if (hasUv || hasN) obj.Append('/');
                        if (hasUv) obj.Append((tBase + idx).ToString(ic));
                        if (hasN) obj.Append('/').Append((nBase + idx).ToString(ic));
                    }
                    obj.AppendLine();
                }
                vBase += mesh.VertexCount;
                tBase += uv.Count;
                nBase += mesh.Normals.Count;
            }

            var mtl = new StringBuilder();
            for (int i = 0; i < scene.MaterialCount; i++)
            {
                Material m = scene.Materials[i];
                mtl.AppendLine("newmtl " + MaterialName(m, i));
                mtl.AppendLine(string.Format(ic, "Ka {0} {1} {2}", m.ColorAmbient.R, m.ColorAmbient.G, m.ColorAmbient.B));
                mtl.AppendLine(string.Format(ic, "Kd {0} {1} {2}", m.ColorDiffuse.R, m.ColorDiffuse.G, m.ColorDiffuse.B));
                mtl.AppendLine(string.Format(ic, "Ks {0} {1} {2}", m.ColorSpecular.R, m.ColorSpecular.G, m.ColorSpecular.B));
                mtl.AppendLine(string.Format(ic, "d {0}", m.Opacity));
                if (m.HasTextureDiffuse)
                    mtl.AppendLine("map_Kd " + m.TextureDiffuse.FilePath);
            }

            File.WriteAllText(file, obj.ToString());
            File.WriteAllText(mtlFile, mtl.ToString());
            return true;
        }

        private static string MaterialName(Material m, int index)
        {
            return string.IsNullOrEmpty(m.Name) ? "material" + index : m.Name.Replace(' ', '_');
        }

        private static void CollectMeshes(Node node, List<KeyValuePair<string, int>> order)
        {
            foreach (int i in node.MeshIndices)
                order.Add(new KeyValuePair<string, int>(node.Name, i));
            foreach (Node child in node.Children)
                CollectMeshes(child, order);
        }
    }
}
