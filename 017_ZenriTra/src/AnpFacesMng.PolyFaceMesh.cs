using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra
{
    public partial class AnpFacesMng
    {
        /// <summary>
        /// Le facce 3d di ogni layer del modello diventano una mesh poligonale sullo stesso layer (vertici senza
        /// ripetizioni). cEntities riporta le mesh create (IsNew) e gli altri oggetti dei layer; con bEraseFaces
        /// le facce di partenza sono cancellate.
        /// </summary>
        public static AnpCommon.Status TrasformFaces3dInPolyFaceMesh(AnpModel cModel, bool bEraseFaces, out List<AnpEntity> cEntities)
        {
            cEntities = new List<AnpEntity>();
            if (cModel == null || Program.AnpDocument.DocumentDestroyed) return AnpCommon.Status.InvalidInput;

            Database db = Program.AnpDocument.ActiveDatabase;
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            using (Transaction ta = db.TransactionManager.StartTransaction())
            {
                BlockTable bt = (BlockTable)ta.GetObject(db.BlockTableId, OpenMode.ForRead);
                BlockTableRecord ms = (BlockTableRecord)ta.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                foreach (AnpLayer cLayer in cModel.Layers)
                {
                    AnpLayerMng.GetEntitiesArrayFromLayer(cLayer.Name, "", out List<ObjectId> cIds);
                    List<Point3d> cVertices = new List<Point3d>();
                    Dictionary<Point3d, int> cIndex = new Dictionary<Point3d, int>();
                    List<short[]> cFaces = new List<short[]>();
                    foreach (ObjectId cId in cIds)
                    {
                        Face cFace = ta.GetObject(cId, OpenMode.ForRead) as Face;
                        if (cFace == null)
                        {
                            cEntities.Add(new AnpEntity(cId, false));
                            continue;
                        }
                        short[] nFace = new short[4];
                        for (short k = 0; k < 4; k++)
                        {
                            Point3d p = cFace.GetVertexAt(k);
                            if (!cIndex.TryGetValue(p, out int n))
                            {
                                n = cVertices.Count + 1;
                                cIndex.Add(p, n);
                                cVertices.Add(p);
                            }
                            nFace[k] = (short)n;
                        }
                        // il quarto vertice ripetuto (faccia triangolare) non entra nel record
                        if (nFace[3] == nFace[2] || nFace[3] == nFace[0]) nFace[3] = 0;
                        cFaces.Add(nFace);
                        if (bEraseFaces)
                        {
                            cFace.UpgradeOpen();
                            cFace.Erase();
                        }
                    }
                    if (cFaces.Count == 0 || cVertices.Count > short.MaxValue) continue;

                    PolyFaceMesh cMesh = new PolyFaceMesh();
                    cMesh.SetDatabaseDefaults();
                    cMesh.Layer = cLayer.Name;
                    ObjectId cMeshId = ms.AppendEntity(cMesh);
                    ta.AddNewlyCreatedDBObject(cMesh, true);
                    foreach (Point3d p in cVertices)
                    {
                        PolyFaceMeshVertex cVertex = new PolyFaceMeshVertex(p);
                        cMesh.AppendVertex(cVertex);
                        ta.AddNewlyCreatedDBObject(cVertex, true);
                    }
                    foreach (short[] f in cFaces)
                    {
                        FaceRecord cRecord = new FaceRecord(f[0], f[1], f[2], f[3]);
                        cMesh.AppendFaceRecord(cRecord);
                        ta.AddNewlyCreatedDBObject(cRecord, true);
                    }
                    cEntities.Add(new AnpEntity(cMeshId, true));
                }
                ta.Commit();
            }
            return AnpCommon.Status.Ok;
        }
    }
}
