/*
 * Converts between AutoCAD geometry and Assimp scenes in both directions. For export, BuildScene
 * makes an empty scene with a root node. PutMeshInScene then takes each triangulated mesh, adds it
 * with flat normals, planar texture coordinates and one material, and hangs a child node for it
 * under that root. For import, LoadObj and LoadObjTr read an OBJ file through Assimp and sort its
 * meshes by material index. They gather each run of equal material into a LayeredMeshPart with its
 * own layer and colour, then draw every part's triangles. The extension methods at the end convert
 * vectors and points between the two libraries, optionally swapping Y and Z, scaling and
 * offsetting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Newtonsoft.Json;
using Autodesk.AutoCAD.Geometry;
using Assimp;

namespace ZenriTra.Class.AnpManagement
{
    public static class AnpObjManager
    {
        /// <summary>
        /// Radianos para grados (unidad de ángulo múltiplo)
        /// </summary>
        public static double RAD2DEG = 57.29578049;

        /// <summary>
        /// Crea la escena que contendrá los Meshes
        /// </summary>
        /// <param name="csSceneName"></param>
        /// <returns></returns>
        public static Scene BuildScene(string csSceneName = "AN_ROOT_SCENE_NODE")
        {
            Scene sceneRet = new Scene();

            // The root node is named by the caller, so several scenes can be built with different
            // root names; PutMeshInScene attaches every mesh node under this root.
            Node sceneRoot = new Node(csSceneName);
            sceneRet.RootNode = sceneRoot;

            return sceneRet;
        }

        /// <summary>
        /// Agrega una malla cruda dentro de un objeto de la clases Node de Assimp y dentro de una escena
        /// </summary>
        /// <param name="cScene"></param>
        /// <param name="cRawMesh"></param>
        public static void PutMeshInScene(Scene cScene, AnpMeshObj cRawMesh, ref Point3d cOrigin)
        {
            // Each triangle gets three new vertices of its own, with no sharing between triangles.
            // So vertex j, normal j and lPoints[j] always describe the same corner, and the
            // texture loop below relies on that alignment.
            Assimp.Mesh oMesh = new Assimp.Mesh(); // objeto malla
            int iIndex = 0; //indice en el que se agregará el vertice al listado que sera indicado en la cara de la malla, en este caso siempre se agregan tres vertices por triangulo
            // The caller's cOrigin is overwritten with the world origin on entry.
            cOrigin = Autodesk.AutoCAD.Geometry.Point3d.Origin;
            List<Autodesk.AutoCAD.Geometry.Point3d> lPoints = new List<Point3d>();
            Vector3d cZaxis = Vector3d.ZAxis;

            #region Seccion para linearizar caras, normalizar coordenadas y texturas
            Assimp.Vector3D oCrossAssimp; // Vector cruz de Assimp
            foreach (Autodesk.AutoCAD.DatabaseServices.Face cFace in cRawMesh.Triangles)
            {
                Autodesk.AutoCAD.Geometry.Point3d p1, p2, p3;
                Autodesk.AutoCAD.Geometry.Vector3d cVa, cVb, _cNormal;

                p1 = cFace.GetVertexAt(0);
                p2 = cFace.GetVertexAt(1);
                p3 = cFace.GetVertexAt(2);

                lPoints.Add(p1);
                lPoints.Add(p2);
                lPoints.Add(p3);

                cVa = p3 - p1;
                cVb = p2 - p1;

                // (p2 - p1) × (p3 - p1) gives a normal that follows the right-hand rule for the
                // vertex order p1, p2, p3. It is normalised and stored once per corner, which
                // gives flat shading per face.
                _cNormal = cVb.CrossProduct(cVa);
                Assimp.Vector3D cTnormal = _cNormal.GetNormal().ToAssimpV3();

                oMesh.Normals.Add(cTnormal);
                oMesh.Normals.Add(cTnormal);
                oMesh.Normals.Add(cTnormal);

                oMesh.Vertices.Add(p1.ToAssimpV3());
                oMesh.Vertices.Add(p2.ToAssimpV3());
                oMesh.Vertices.Add(p3.ToAssimpV3());

                Assimp.Face cFaceAssimp = new Assimp.Face();
                // Indices point at the three vertices just appended, so after n triangles iIndex
                // is 3n. For example, the second triangle uses 3, 4 and 5.
                cFaceAssimp.Indices.Add(iIndex);
                cFaceAssimp.Indices.Add(iIndex + 1);
                cFaceAssimp.Indices.Add(iIndex + 2);
                oMesh.Faces.Add(cFaceAssimp);

                iIndex += 3;
            }
            // retoque a tope de superfices
            double dMinX = lPoints.Min(p => p.X),
                dMaxX = lPoints.Max(p => p.X),
                dMinY = lPoints.Min(p => p.Y),
                dMaxY = lPoints.Max(p => p.Y),
                dMinZ = lPoints.Min(p => p.Z),
                dMaxZ = lPoints.Max(p => p.Z);

            // The bounds are taken over every corner of every triangle. With an empty Triangles
            // collection, Min throws InvalidOperationException, which this method does not catch.
            List<Assimp.Vector3D> cText = oMesh.TextureCoordinateChannels[0];
            Assimp.Vector3D dVector;
            Autodesk.AutoCAD.Geometry.Vector3d cAuVect;
            double dVx, dVy, dAngTerr;
            int count = lPoints.Count;
            for (int j = 0; j < count; j++)
            {
                // Planar mapping: U is X divided by the largest X, and V is normally Y divided by
                // the largest Y. For example, with max X 20, max Y 8 and max Z 12, the point (10,
                // 4, 3) gets U 0.5 and V 0.5.
                dVx = (lPoints[j].X / dMaxX);
                dVy = (lPoints[j].Y / dMaxY);
                oCrossAssimp = oMesh.Normals[j];
                cAuVect = oCrossAssimp.ToAnV3();
                // GetAngleTo returns radians in [0, π]. The result is converted to degrees so it
                // can be compared with the 89–91 window below.
                dAngTerr = Math.Abs((cAuVect.GetAngleTo(cZaxis) * RAD2DEG));

                // A normal within a degree of perpendicular to Z marks a vertical face, such as a
                // wall. There V is taken from height instead: the same point (10, 4, 3) gets V = 3
                // / 12 = 0.25.
                if (dAngTerr >= 89 && dAngTerr <= 91)
                {
                    dVy = (lPoints[j].Z / dMaxZ);
                }
                dVector = new Assimp.Vector3D((float)dVx, (float)dVy, 0);
                cText.Add(dVector);
            }
            #endregion

            // MeshCount is read before the mesh is added, so the suffix is this mesh's own index.
            // For example, the third mesh on layer "A" is named "G_A_2".
            oMesh.Name = "G_" + cRawMesh.Layer.Name + "_" + cScene.MeshCount.ToString();
            // MaterialCount is also read before adding, so the index points at the material added
            // a few lines below. These two additions must stay in this order and stay paired.
            oMesh.MaterialIndex = cScene.MaterialCount;
            cScene.Meshes.Add(oMesh);

            Assimp.Material cMaterial = _getMaterialFromMesh(cRawMesh.MeshColor, oMesh);
            cScene.Materials.Add(cMaterial);

            // GetNode uses MeshCount - 1, so it has to run after the mesh has been added to the
            // scene.
            Node nMeshNode = GetNode(oMesh, cScene);
            cScene.RootNode.Children.Add(nMeshNode);
        }

        /// <summary>
        /// Carga un archivo Obj y lo procesa convirtiendolo en multiples entidades Mesh en modelo
        /// si estan agrupadas o taggeadas como una o si no tienen tag se generan por cada segmento
        /// </summary>
        public static AnpCommon.Status LoadObj(string csObjFilename, bool dZup, double dScale, Autodesk.AutoCAD.Geometry.Point3d cPointPlot,
                                              out string csErrorMessage, string csLayer = "")
        {
            csErrorMessage = "Success";
            // Triangulate splits polygons into triangles, and SortByPrimitiveType splits meshes
            // that mix points, lines and faces.
            const uint uiPostprocessFlags = (uint)(PostProcessSteps.Triangulate | PostProcessSteps.SortByPrimitiveType);

            //1. Validacion de archivo
            if (string.IsNullOrWhiteSpace(csObjFilename) || !File.Exists(csObjFilename))
            {
                // On this early return csErrorMessage still reads "Success"; only the status shows
                // the failure.
                return AnpCommon.Status.InvalidInput;
            }

            var name = Path.GetFileNameWithoutExtension(csObjFilename);

            try
            {
                Assimp.Scene scene = null;
                using (AssimpContext importer = new AssimpContext())
                {
                    //2. Importacion de un archivo Obj con assimp
                    scene = importer.ImportFile(csObjFilename, (PostProcessSteps)uiPostprocessFlags);

                    if (scene != null && scene.HasMeshes)
                    {  //3. Si se importa la escena, se ordenan lo segmentos en funcion de su material
                        //3.1 Segmentos ordenados ascendente ---- esto asegura que cuando cambie el material de en la lista sea un submodelo nuevo con material diferente
                        var orderedMeshes = scene.Meshes.OrderBy(mesh => mesh.MaterialIndex).ToList();

                        //3.2 creando modelo en AutoCAD.
                        List<LayeredMeshPart> vcListMeshPart = new List<LayeredMeshPart>();
                        if (orderedMeshes != null)
                        {
                            // Starting from Int32.MinValue means the first mesh always opens a new
                            // part. Because the list is sorted, each later change of MaterialIndex
                            // starts a new part, for example indices 0,0,1,1,1 give two parts.
                            int changeIndex = Int32.MinValue;
                            LayeredMeshPart oModelPart = null;
                            foreach (Mesh mesh in orderedMeshes)
                            {
                                if (mesh.MaterialIndex != changeIndex)
                                {
                                    changeIndex = mesh.MaterialIndex;
                                    oModelPart = new LayeredMeshPart();
                                    vcListMeshPart.Add(oModelPart);
                                    oModelPart.ModelName = name;
                                    string layerName = name + "_default";
                                    Assimp.Color4D _color4d = new Assimp.Color4D(0.6f, 0.6f, 0.6f, 1);

                                    try
                                    {
                                        // An out-of-range material index throws here and is
                                        // swallowed. The part then keeps the "<name>_default"
                                        // layer and the 0.6 grey.
                                        Assimp.Material _ = scene.Materials?[changeIndex];
                                        layerName = name + "_" + _?.Name;

                                        if (_ != null)
                                        {
                                            _color4d = _.ColorDiffuse;
                                        }
                                    }
                                    catch (Exception) { }
                                    finally
                                    {
                                        // Each channel is clamped: 1 or more gives 255, 0 or less
                                        // gives 0, and anything between is multiplied by 256 and
                                        // truncated. For example, 0.5 gives 128 and the default
                                        // 0.6 gives 153.
                                        byte r = (_color4d.R < 1d ? (_color4d.R > 0d ? ((byte)(_color4d.R * 256f)) : ((byte)0)) : ((byte)255));
                                        byte g = (_color4d.G < 1d ? (_color4d.G > 0d ? ((byte)(_color4d.G * 256f)) : ((byte)0)) : ((byte)255));
                                        byte b = (_color4d.B < 1d ? (_color4d.B > 0d ? ((byte)(_color4d.B * 256f)) : ((byte)0)) : ((byte)255));
                                        var bgr = Autodesk.AutoCAD.Colors.Color.FromRgb(r, g, b);
                                        //crear capa con  el cambio de material y meter la pieza dentro
                                        ObjectId objId = ObjectId.Null;
                                        // A layer is created only when no target layer was passed
                                        // in. With csLayer set, no layer is created and the part's
                                        // Layer id is left unset.
                                        if (string.IsNullOrEmpty(csLayer) == true)
                                        {
                                            AnpLayerMng.Create(layerName, true, bgr, false, out objId);
                                            oModelPart.Layer = objId;
                                            oModelPart.LayerName = layerName;
                                        }
                                        else
                                        {
                                            oModelPart.LayerName = csLayer;
                                        }
                                    }
                                }
                                // Every mesh is added to the part opened by the most recent
                                // material change, with the Y/Z swap, scale and offset applied by
                                // PutMesh.
                                oModelPart.PutMesh(mesh, dZup, dScale, cPointPlot);
                            }

                            // Drawing starts only after all meshes are grouped, so each part is
                            // drawn once with all of its triangles.
                            for (int t = 0; t < vcListMeshPart.Count; t++)
                            {
                                var Model = vcListMeshPart[t];
                                var listOfAllTriangles = Model.GetRawPoints();
                                if (string.IsNullOrEmpty(csLayer) == true)
                                {
                                    AnpPromptMng.DrawFaces(Model.LayerName, listOfAllTriangles);
                                }
                                else
                                {
                                    AnpPromptMng.DrawFaces(csLayer, listOfAllTriangles);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception in import, layer creation or drawing ends up here. The status
                // becomes Error and the message carries both the text and the stack trace.
                csErrorMessage = "Message: " + ex.Message + " #StackTrace: " + ex.StackTrace;
                return AnpCommon.Status.Error;
            }

            // Ok is also returned when Assimp yields a scene with no meshes, in which case nothing
            // is drawn.
            return AnpCommon.Status.Ok;
        }
        /// <summary>
        /// Carga un archivo Obj y lo procesa convirtiendolo en multiples entidades Mesh en modelo
        /// si estan agrupadas o taggeadas como una o si no tienen tag se generan por cada segmento
        /// </summary>
        public static AnpCommon.Status LoadObjTr(string csObjFilename, bool dZup, double dScale, Autodesk.AutoCAD.Geometry.Point3d cPointPlot,
                                                 out string csErrorMessage, string csLayer = "")
        {
            // Follows the same steps as LoadObj. The differences are that the drawing layer is
            // resolved once per part and faces are drawn through DrawFacesTr.
            csErrorMessage = "Success";
            const uint uiPostprocessFlags = (uint)(PostProcessSteps.Triangulate | PostProcessSteps.SortByPrimitiveType);

            //1. Validacion de archivo
            if (string.IsNullOrWhiteSpace(csObjFilename) || !File.Exists(csObjFilename))
            {
                return AnpCommon.Status.InvalidInput;
            }

            var name = Path.GetFileNameWithoutExtension(csObjFilename);

            try
            {
                Assimp.Scene scene = null;
                using (AssimpContext importer = new AssimpContext())
                {
                    //2. Importacion de un archivo Obj con assimp
                    scene = importer.ImportFile(csObjFilename, (PostProcessSteps)uiPostprocessFlags);

                    if (scene != null && scene.HasMeshes)
                    {  //3. Si se importa la escena, se ordenan lo segmentos en funcion de su material
                        //3.1 Segmentos ordenados ascendente ---- esto asegura que cuando cambie el material de en la lista sea un submodelo nuevo con material diferente
                        var orderedMeshes = scene.Meshes.OrderBy(mesh => mesh.MaterialIndex).ToList();

                        //3.2 creando modelo en AutoCAD.
                        List<LayeredMeshPart> vcListMeshPart = new List<LayeredMeshPart>();
                        if (orderedMeshes != null)
                        {
                            int changeIndex = Int32.MinValue;
                            LayeredMeshPart oModelPart = null;
                            foreach (Mesh mesh in orderedMeshes)
                            {
                                if (mesh.MaterialIndex != changeIndex)
                                {
                                    changeIndex = mesh.MaterialIndex;
                                    oModelPart = new LayeredMeshPart();
                                    vcListMeshPart.Add(oModelPart);
                                    oModelPart.ModelName = name;
                                    string layerName = name + "_default";
                                    Assimp.Color4D _color4d = new Assimp.Color4D(0.6f, 0.6f, 0.6f, 1);

                                    try
                                    {
                                        Assimp.Material _ = scene.Materials?[changeIndex];
                                        layerName = name + "_" + _?.Name;

                                        if (_ != null)
                                        {
                                            _color4d = _.ColorDiffuse;
                                        }
                                    }
                                    catch (Exception) { }
                                    finally
                                    {
                                        byte r = (_color4d.R < 1d ? (_color4d.R > 0d ? ((byte)(_color4d.R * 256f)) : ((byte)0)) : ((byte)255));
                                        byte g = (_color4d.G < 1d ? (_color4d.G > 0d ? ((byte)(_color4d.G * 256f)) : ((byte)0)) : ((byte)255));
                                        byte b = (_color4d.B < 1d ? (_color4d.B > 0d ? ((byte)(_color4d.B * 256f)) : ((byte)0)) : ((byte)255));
                                        var bgr = Autodesk.AutoCAD.Colors.Color.FromRgb(r, g, b);
                                        //crear capa con  el cambio de material y meter la pieza dentro
                                        ObjectId objId = ObjectId.Null;
                                        if (string.IsNullOrEmpty(csLayer) == true)
                                        {
                                            AnpLayerMng.Create(layerName, true, bgr, false, out objId);
                                            oModelPart.Layer = objId;
                                            oModelPart.LayerName = layerName;
                                        }
                                        else
                                        {
                                            oModelPart.LayerName = csLayer;
                                        }
                                    }
                                }
                                oModelPart.PutMesh(mesh, dZup, dScale, cPointPlot);
                            }

                            for (int t = 0; t < vcListMeshPart.Count; t++)
                            {
                                var Model = vcListMeshPart[t];
                                // An explicit csLayer takes precedence over the per-material layer
                                // name.
                                string drawLayer = csLayer;
                                if (string.IsNullOrEmpty(drawLayer) == true)
                                {
                                    drawLayer = Model.LayerName;
                                }

                                var listOfAllTriangles = Model.GetRawPoints();
                                AnpPromptMng.DrawFacesTr(drawLayer, listOfAllTriangles);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                csErrorMessage = "Message: " + ex.Message + " #StackTrace: " + ex.StackTrace;
                return AnpCommon.Status.Error;
            }

            return AnpCommon.Status.Ok;
        }

        /// <summary>
        /// Crea un nodo de un segmento y lo enraiza a la escena
        /// </summary>
        /// <param name="cM"></param>
        /// <param name="cScene"></param>
        /// <returns></returns>
        public static Node GetNode(Mesh cM, Scene cScene)
        {
            // The node is named after the mesh with an "N_" prefix and refers to the last mesh in
            // the scene. It is correct only when called right after that mesh was added.
            Node nMeshNode = new Node("N_" + cM.Name);
            nMeshNode.MeshIndices.Add(cScene.MeshCount - 1);
            return nMeshNode;
        }

        #region "Seccion de operadores de conversión de Assimp a Acad o viceversa, y otros necesarios"
        /// <summary>
        /// Conversions copy components one to one; converting to Assimp casts each double to float
        /// and so loses precision.
        /// </summary>
        public static Autodesk.AutoCAD.Geometry.Vector3d ToAnV3(this Assimp.Vector3D v)
        {
            return new Autodesk.AutoCAD.Geometry.Vector3d(v.X, v.Y, v.Z);
        }

        public static Autodesk.AutoCAD.Geometry.Vector3d ToAnV3(this Autodesk.AutoCAD.Geometry.Point3d v)
        {
            return new Autodesk.AutoCAD.Geometry.Vector3d(v.X, v.Y, v.Z);
        }

        public static Assimp.Vector3D ToAssimpV3(this Autodesk.AutoCAD.Geometry.Vector3d v)
        {
            return new Assimp.Vector3D((float)v.X, (float)v.Y, (float)v.Z);
        }

        public static Assimp.Vector3D ToAssimpV3(this Autodesk.AutoCAD.Geometry.Point3d v)
        {
            return new Assimp.Vector3D((float)v.X, (float)v.Y, (float)v.Z);
        }

        public static Autodesk.AutoCAD.Geometry.Point3d ToP3(this Assimp.Vector3D v)
        {
            return new Autodesk.AutoCAD.Geometry.Point3d(v.X, v.Y, v.Z);
        }

        /// <summary>
        /// With bZup the source Y and Z are swapped to go from a Y-up to a Z-up system, and every
        /// component is multiplied by dScale. For example, (1, 2, 3) at scale 2 gives (2, 6, 4).
        /// </summary>
        public static Autodesk.AutoCAD.Geometry.Point3d ToP3(this Assimp.Vector3D v, bool bZup, double dScale)
        {
            if (bZup)
            {
                return new Autodesk.AutoCAD.Geometry.Point3d(v.X * dScale, v.Z * dScale, v.Y * dScale);
            }
            else
            {
                return new Autodesk.AutoCAD.Geometry.Point3d(v.X * dScale, v.Y * dScale, v.Z * dScale);
            }
        }

        public static Autodesk.AutoCAD.Geometry.Point3d ToP3(this Assimp.Vector3D v, bool bZup, double dScale, Autodesk.AutoCAD.Geometry.Point3d cPointPlot)
        {
            var _v = v.ToP3(bZup, dScale);
            // The offset is added after scaling and swapping. Continuing the example, cPointPlot
            // (10, 0, 0) moves (2, 6, 4) to (12, 6, 4).
            return new Autodesk.AutoCAD.Geometry.Point3d(_v.X + cPointPlot.X, _v.Y + cPointPlot.Y, _v.Z + cPointPlot.Z);
        }
        #endregion "Seccion de operadores de conversión de Assimp a Acad o viceversa, y otros necesarios"

        /// <summary>
        /// Si el segmento tiene un color adortado (Material), se crea un material Assimp con el mismo color
        /// </summary>
        /// <param name="cColorMesh"></param>
        /// <param name="cAMesh"></param>
        /// <returns></returns>
        private static Assimp.Material _getMaterialFromMesh(AnpColor cColorMesh, Mesh cAMesh)
        {
            Assimp.Material cMatAssimp = new Assimp.Material();
            cMatAssimp.Name = "MAT_" + cAMesh.Name;
            // The 0–255 channels are divided by 255 to get Assimp's 0–1 range, so 255 becomes 1.0
            // and 128 becomes about 0.502.
            cMatAssimp.ColorDiffuse = new Color4D((float)cColorMesh.Color.R / 255,
                                                  (float)cColorMesh.Color.G / 255,
                                                  (float)cColorMesh.Color.B / 255,
                                                  (float)cColorMesh.Color.A / 255);

            // Opacity mirrors the diffuse alpha, and ambient is fixed at opaque white whatever the
            // mesh colour.
            cMatAssimp.Opacity = cMatAssimp.ColorDiffuse.A;
            cMatAssimp.ColorAmbient = new Color4D(1, 1, 1, 1);
            return cMatAssimp;
        }
    }
}
