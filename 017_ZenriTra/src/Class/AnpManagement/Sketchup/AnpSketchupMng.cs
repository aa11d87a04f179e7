/*
 * Reads a SketchUp file through Skp2OneWrapper and turns it into AutoCAD geometry in two steps
 * that share the static m_cFaceList. GetExtent loads and parses the file, reads every mesh's
 * vertices and per-face-group index lists, then walks the nodes. For each node it moves the linked
 * mesh's triangles into world position and appends them to m_cFaceList as AnpFace objects. Import
 * must run after GetExtent, because it only hands that list to AnpFacesMng, either as a mesh or as
 * a block named after the file.
 */
using System;
using System.Collections.Generic;
using System.Numerics;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra.Class.AnpManagement.Sketchup
{
    /// <summary>
    /// Holds vertex positions and, keyed by face-group index, the index list of each group.
    /// </summary>
    public class Mesh
    {
        public System.Numerics.Vector3[] Vertices;
        /// <summary>
        /// Keys run from 0 to the mesh's Faces count minus 1, and GetExtent looks them up by that
        /// same number.
        /// </summary>
        public Dictionary<int, int[]> Submeshes = new Dictionary<int, int[]>();
    }

    public static class AnpSketchupMng
    {
        /// <summary>
        /// Shared state: GetExtent replaces and fills this list, and Import reads it, so it holds
        /// the faces of the last file loaded.
        /// </summary>
        public static List<AnpFace> m_cFaceList;

        /// <summary>
        /// Builds the geometry from m_cFaceList and does not reread csFilename; it always returns
        /// SU_ERROR_NONE.
        /// </summary>
        public static Skp2OneWrapper.SUResult Import(string csFilename, string csLayer, Point3d cPlotPoint, bool bArrayPath, bool bAsMesh,
            bool bFixErrors = false, bool bUseSkpAutoReOrient = false, bool bUseSecondReOrient = false)
        {
            // The block name is the file name without its folder or extension, so two files with
            // the same name share one block.
            string csBlockName = System.IO.Path.GetFileNameWithoutExtension(csFilename);

            ObjectId cMasterBlkId = ObjectId.Null;

            // 1. Creazione della definizione blocco (Master)
            if (bAsMesh)
            {
                AnpFacesMng.AddFacesToMesh(m_cFaceList, csLayer, cPlotPoint);
            }
            else
            {
                // A block that already exists is reused, so the faces are turned into a block only
                // the first time a given name is imported.
                if (!AnpBlockMng.GetBlock(csBlockName, out cMasterBlkId))
                {
                    AnpFacesMng.AddFacesToBlock(m_cFaceList, csBlockName, csLayer, cPlotPoint, out cMasterBlkId);
                }
                else
                {
                    // Se esiste, inseriamo una nuova istanza posizionata correttamente
                    ObjectId cDummyId;
                    // This only places another reference of the existing block at cPlotPoint.
                    AnpBlockMng.InsertBlkRef(cPlotPoint, cMasterBlkId, csLayer, 0, 1, out cDummyId);
                }
            }

            // When bAsMesh is true, cMasterBlkId is still ObjectId.Null at this point.
            if (bArrayPath)
            {
                AnpFacesMng.ArrayPathBlock(cMasterBlkId);
            }

            return Skp2OneWrapper.SUResult.SU_ERROR_NONE;
        }

        /// <summary>
        /// Despite its name, this returns only a status code; its result is the triangle list left
        /// in m_cFaceList.
        /// </summary>
        public static Skp2OneWrapper.SUResult GetExtent(string csFilename, bool bFixErrors = false, bool bUseSkpAutoReOrient = false, bool bUseSecondReOrient = false)
        {
            // A new list is made before any check, so a failed load leaves it empty rather than
            // holding the previous file's faces.
            m_cFaceList = new List<AnpFace>();

            Skp2OneWrapper.SUResult ecResult;
            // On each early return below, ReleaseSkp2One is not reached.
            ecResult = Skp2OneWrapper.InitSkp2One();
            if (ecResult != Skp2OneWrapper.SUResult.SU_ERROR_NONE)
            {
                return ecResult;
            }

            // These options are set after initialisation and before LoadFile.
            Skp2OneWrapper.FixSKPErrors(bFixErrors);
            Skp2OneWrapper.UseSKPAutoReOrient(bUseSkpAutoReOrient);
            Skp2OneWrapper.UseSecondReOrient(bUseSecondReOrient);

            // Load the SKP file.
            ecResult = Skp2OneWrapper.LoadFile(csFilename);
            if (ecResult != Skp2OneWrapper.SUResult.SU_ERROR_NONE)
            {
                return ecResult;
            }

            // Parse the SKP file.
            ecResult = Skp2OneWrapper.Parse(
                delegate (int nProgress)
                {

                }
                );
            // The progress callback passed to Parse ignores its value.
            if (ecResult != Skp2OneWrapper.SUResult.SU_ERROR_NONE)
            {
                return ecResult;
            }

            ulong ulNodesCount = 0;
            ulong ulMeshesCount = 0;
            ulong ulMaterialsCount = 0;

            ecResult = Skp2OneWrapper.GetNodesCount(ref ulNodesCount);
            if (ecResult != Skp2OneWrapper.SUResult.SU_ERROR_NONE)
            {
                return ecResult;
            }

            ecResult = Skp2OneWrapper.GetMeshesCount(ref ulMeshesCount);
            if (ecResult != Skp2OneWrapper.SUResult.SU_ERROR_NONE)
            {
                return ecResult;
            }

            ecResult = Skp2OneWrapper.GetMaterialsCount(ref ulMaterialsCount);
            if (ecResult != Skp2OneWrapper.SUResult.SU_ERROR_NONE)
            {
                return ecResult;
            }

            // A model missing nodes, meshes or materials counts as invalid, even if some geometry
            // is present.
            if (ulNodesCount == 0 || ulMeshesCount == 0 || ulMaterialsCount == 0)
            {
                return Skp2OneWrapper.SUResult.SU_ERROR_MODEL_INVALID;
            }

            Dictionary<int, Tuple<Skp2OneWrapper.OneMeshInfo, Mesh>> mapMeshesByID = new Dictionary<int, Tuple<Skp2OneWrapper.OneMeshInfo, Mesh>>();
            Dictionary<int, Skp2OneWrapper.OneMaterial> mapMaterialByID = new Dictionary<int, Skp2OneWrapper.OneMaterial>();

            // Meshes that GetMeshAt fails to read are skipped, and nodes that refer to them are
            // skipped later.
            for (ulong i = 0U; i < ulMeshesCount; ++i)
            {
                Skp2OneWrapper.OneMeshInfo oMeshInfo = new Skp2OneWrapper.OneMeshInfo();

                ecResult = Skp2OneWrapper.GetMeshAt(i, ref oMeshInfo);
                if (ecResult == Skp2OneWrapper.SUResult.SU_ERROR_NONE)
                {
                    // One position, normal and UV per vertex, sized from oMeshInfo.Size; only the
                    // positions are kept.
                    System.Numerics.Vector3[] pos = new System.Numerics.Vector3[oMeshInfo.Size];
                    System.Numerics.Vector3[] nor = new System.Numerics.Vector3[oMeshInfo.Size];
                    System.Numerics.Vector2[] uvs = new System.Numerics.Vector2[oMeshInfo.Size];
                    Skp2OneWrapper.FillVertexBuffers(ref oMeshInfo, pos, nor, uvs);

                    Mesh oMesh = new Mesh();
                    oMesh.Vertices = pos;

                    UInt64 ulSubmeshes = (ulong)oMeshInfo.Faces;
                    for (ulong j = 0U; j < ulSubmeshes; ++j)
                    {
                        UInt64 ulIndexCount = 0U;
                        Skp2OneWrapper.GetFaceIndicesCount(ref oMeshInfo, j, ref ulIndexCount);

                        // The wrapper reports the count first, so the array can be sized before it
                        // is filled.
                        int[] indexList = new int[ulIndexCount];
                        Skp2OneWrapper.FillIndicesBuffer(ref oMeshInfo, j, indexList);
                        oMesh.Submeshes.Add((int)j, indexList);
                    }

                    // Mesh ID is the key, and a later mesh with the same ID replaces the earlier
                    // one.
                    mapMeshesByID[oMeshInfo.ID] = new Tuple<Skp2OneWrapper.OneMeshInfo, Mesh>(oMeshInfo, oMesh);
                }
            }

            // Get the materials from the skp.
            Skp2OneWrapper.OneMaterial[] aMaterials = new Skp2OneWrapper.OneMaterial[ulMaterialsCount];
            Skp2OneWrapper.GetMaterials(aMaterials, ulMaterialsCount);
            for (ulong m = 0; m < ulMaterialsCount; ++m)
            {
                Skp2OneWrapper.OneMaterial mat = aMaterials[m];
                mapMaterialByID[mat.ID] = mat;
            }

            // A mesh used by several nodes yields one copy of its triangles for each node.
            for (ulong n = 0U; n < ulNodesCount; ++n)
            {
                Skp2OneWrapper.OneNode oNode = new Skp2OneWrapper.OneNode();

                ecResult = Skp2OneWrapper.GetNodeAt(n, ref oNode);
                if (ecResult == Skp2OneWrapper.SUResult.SU_ERROR_NONE)
                {
                    float[] matrix = oNode.Transform;
                    // Only the translation entries 12 to 14 are divided by this factor; vertex
                    // coordinates and the rotation/scale part are left as read.
                    float fScale = 39.37f; // pollici → metri
                    matrix[12] /= fScale; // x
                    matrix[13] /= fScale; // y
                    matrix[14] /= fScale; // z

                    // Together with the transpose below, this makes row i hold matrix[4i] to
                    // matrix[4i+3], so M41 to M43 take matrix[12] to matrix[14], which
                    // Vector3.Transform adds as the translation.
                    System.Numerics.Matrix4x4 cTrXform = new System.Numerics.Matrix4x4(
                        matrix[0],
                        matrix[4],
                        matrix[8],
                        matrix[12],
                        matrix[1],
                        matrix[5],
                        matrix[9],
                        matrix[13],
                        matrix[2],
                        matrix[6],
                        matrix[10],
                        matrix[14],
                        matrix[3],
                        matrix[7],
                        matrix[11],
                        matrix[15]);

                    cTrXform = System.Numerics.Matrix4x4.Transpose(cTrXform);

                    Tuple<Skp2OneWrapper.OneMeshInfo, Mesh> tuple;
                    // A node whose mesh was not read, or has no mesh, adds no faces.
                    if (!mapMeshesByID.TryGetValue(oNode.MeshID, out tuple))
                    {
                        continue;
                    }
                    Skp2OneWrapper.OneMeshInfo info = tuple.Item1;
                    Mesh mesh = tuple.Item2;

                    UInt64 submeshes = (ulong)info.Faces;
                    for (ulong faceGroup = 0; faceGroup < submeshes; ++faceGroup)
                    {
                        int[] idxArray = mesh.Submeshes[(int)faceGroup];

                        int numIndices = idxArray.Length;

                        // Indices are read three at a time, so each group's list is treated as a
                        // plain triangle list.
                        for (int it = 0; it < numIndices; it += 3)
                        {
                            // Get the 3 vertices of the face.
                            int vIdx1 = idxArray[it];
                            int vIdx2 = idxArray[it + 1];
                            int vIdx3 = idxArray[it + 2];

                            System.Numerics.Vector3 vertex1 = mesh.Vertices[vIdx1];
                            System.Numerics.Vector3 vertex2 = mesh.Vertices[vIdx2];
                            System.Numerics.Vector3 vertex3 = mesh.Vertices[vIdx3];

                            // Each vertex is transformed by the node matrix and converted to a
                            // double-precision AutoCAD point.
                            Point3d pt0 = System.Numerics.Vector3.Transform(vertex1, cTrXform).ToP3();
                            Point3d pt1 = System.Numerics.Vector3.Transform(vertex2, cTrXform).ToP3();
                            Point3d pt2 = System.Numerics.Vector3.Transform(vertex3, cTrXform).ToP3();

                            m_cFaceList.Add(new AnpFace(pt0, pt1, pt2));
                        }
                    }
                }
            }

            // Release happens only after a full successful pass.
            Skp2OneWrapper.ReleaseSkp2One();

            return Skp2OneWrapper.SUResult.SU_ERROR_NONE;
        }

        /// <summary>
        /// Extension method that widens each float component to double, with no change of units.
        /// </summary>
        public static Point3d ToP3(this System.Numerics.Vector3 v)
        {
            return new Autodesk.AutoCAD.Geometry.Point3d(v.X, v.Y, v.Z);
        }
    }

    /// <summary>
    /// Declared in this namespace, so the unqualified Tuple&lt;,&gt; used in GetExtent resolves to
    /// this mutable pair rather than System.Tuple.
    /// </summary>
    public sealed class Tuple<T, K>
    {
        public T Item1 { get; set; }
        public K Item2 { get; set; }
        public Tuple(T item1, K item2)
        {
            Item1 = item1;
            Item2 = item2;
        }
    }
}
