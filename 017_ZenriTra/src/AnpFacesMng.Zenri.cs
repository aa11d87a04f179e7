using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra
{
    // Operazioni sulle facce 3D che usa solo questa parte (le AnpEntity di ZenriTra); le versioni
    // *Tr/*Transaction leggono nella transazione comune (AnpTransactionMng.m_ta)
    public partial class AnpFacesMng
    {
        //=====================================================================
        // Inserisce la faccia triangolare nel blocco btr, nella transazione in corso sul database
        public static bool InsertFace(Point3d cP1, Point3d cP2, Point3d cP3, string csLayer, Database db, BlockTableRecord btr, out Face cFace)
        {
            cFace = new Face(cP1, cP2, cP3, true, true, true, true);
            if (!string.IsNullOrEmpty(csLayer)) cFace.Layer = csLayer;
            btr.AppendEntity(cFace);
            db.TransactionManager.TopTransaction?.AddNewlyCreatedDBObject(cFace, true);
            return !cFace.ObjectId.IsNull;
        }

        public static bool InsertFace(Point3d cP1, Point3d cP2, Point3d cP3, string csLayer, Database db, BlockTableRecord btr, out ObjectId cFaceId)
        {
            bool bRet = InsertFace(cP1, cP2, cP3, csLayer, db, btr, out Face cFace);
            cFaceId = cFace.ObjectId;
            return bRet;
        }

        //=====================================================================
        // Vertici della faccia; con bTriangle il quarto vertice, se coincide col terzo, non viene riportato
        public static bool GetPointsFromFace(DBObject cEntity, out List<Point3d> cPoints, bool bTriangle)
        {
            cPoints = new List<Point3d>();
            Face face = cEntity as Face;
            if (face == null) return false;

            for (short i = 0; i < 4; i++) cPoints.Add(face.GetVertexAt(i));
            if (bTriangle && cPoints[3].IsEqualTo(cPoints[2])) cPoints.RemoveAt(3);
            return true;
        }

        public static bool GetPointsFromFaceOneTr(DBObject cEntity, out List<Point3d> cPoints)
        {
            return GetPointsFromFace(cEntity, out cPoints, true);
        }

        // Vertici delle facce della PolyFaceMesh, a gruppi di tre per triangolo
        public static bool GetPointsFromPolyFaceMesh(PolyFaceMesh cMesh, out List<Point3d> cPoints)
        {
            cPoints = new List<Point3d>();
            if (cMesh == null || !GetTrianglesFromPolyFaceMesh(cMesh, out List<Face> cTriangles)) return false;
            foreach (Face f in cTriangles)
            {
                cPoints.Add(f.GetVertexAt(0));
                cPoints.Add(f.GetVertexAt(1));
                cPoints.Add(f.GetVertexAt(2));
            }
            return true;
        }

        // Tutti i vertici delle facce, senza ripetizioni
        public static List<Point3d> GetPointsFromFaces(List<AnpEntity> cFaces)
        {
            List<Point3d> cPoints = new List<Point3d>();
            HashSet<Point3d> cSeen = new HashSet<Point3d>();
            foreach (AnpEntity cFace in cFaces)
                foreach (Point3d cP in cFace.Points)
                    if (cSeen.Add(cP)) cPoints.Add(cP);
            return cPoints;
        }

        //=====================================================================
        // Facce 3D (Face) fra gli oggetti dati, come AnpEntity
        public static bool GetFaces3D(List<DBObject> cObjects, out List<AnpEntity> cFacesList)
        {
            cFacesList = new List<AnpEntity>();
            if (cObjects == null) return false;
            foreach (DBObject cObj in cObjects)
            {
                if (!(cObj is Face face) || face.IsErased) continue;
                // i quattro vertici della faccia, come li leggono i chiamanti (Points[3])
                if (!GetPointsFromFace(face, out List<Point3d> cPoints, false)) continue;
                AnpEntity cEnt = new AnpEntity(face.ObjectId, false);
                cEnt.EntityType = AnpEntityType.FACE;
                cEnt.Layer = face.Layer;
                cEnt.Points = cPoints;
                cEnt.Closed = true;
                cFacesList.Add(cEnt);
            }
            return true;
        }

        // Le stesse facce date come entità COM (quelle create dalla triangolazione): aperte per ObjectId
        public static bool GetFaces3D(List<Autodesk.AutoCAD.Interop.Common.AcadEntity> cEntities, out List<AnpEntity> cFacesList)
        {
            List<DBObject> cObjects = new List<DBObject>();
            Database db = Program.AnpDocument.ActiveDatabase;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                foreach (Autodesk.AutoCAD.Interop.Common.AcadEntity cEnt in cEntities ?? new List<Autodesk.AutoCAD.Interop.Common.AcadEntity>())
                    cObjects.Add(tr.GetObject(new ObjectId(new System.IntPtr(cEnt.ObjectID)), OpenMode.ForRead));
                tr.Commit();
            }
            return GetFaces3D(cObjects, out cFacesList);
        }

        public static bool GetFaces3DTr(List<Autodesk.AutoCAD.Interop.Common.AcadEntity> cEntities, out List<AnpEntity> cFacesList)
        {
            return GetFaces3D(cEntities, out cFacesList);
        }

        public static bool GetFaces3DTransaction(List<DBObject> cObjects, out List<AnpEntity> cFacesList)
        {
            return GetFaces3D(cObjects, out cFacesList);
        }

        public static bool GetFaces3DTr(List<DBObject> cObjects, out List<AnpEntity> cFacesList)
        {
            return GetFaces3D(cObjects, out cFacesList);
        }

        // Facce 3D del layer csLayer (bTriangle: vedi GetPointsFromFace)
        public static bool GetFaces3DFromLayer(string csLayer, out List<AnpEntity> cFacesList, bool bTriangle)
        {
            cFacesList = new List<AnpEntity>();
            if (Program.AnpDocument.DocumentDestroyed || string.IsNullOrEmpty(csLayer)) return false;

            Database db = Program.AnpDocument.ActiveDatabase;
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            using (Transaction ta = db.TransactionManager.StartTransaction())
            {
                ReadFacesOfLayer(ta, db, csLayer, bTriangle, cFacesList);
                ta.Commit();
            }
            return true;
        }

        public static bool GetFaces3DFromLayerTransaction(string csLayer, out List<AnpEntity> cFacesList, bool bTriangle)
        {
            cFacesList = new List<AnpEntity>();
            if (Program.AnpDocument.DocumentDestroyed || string.IsNullOrEmpty(csLayer)) return false;
            ReadFacesOfLayer(AnpTransactionMng.m_ta, AnpTransactionMng.m_cCurDB, csLayer, bTriangle, cFacesList);
            return true;
        }

        private static void ReadFacesOfLayer(Transaction ta, Database db, string csLayer, bool bTriangle, List<AnpEntity> cFacesList)
        {
            BlockTable bt = (BlockTable)ta.GetObject(db.BlockTableId, OpenMode.ForRead);
            BlockTableRecord ms = (BlockTableRecord)ta.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead);
            foreach (ObjectId id in ms)
            {
                Face face = ta.GetObject(id, OpenMode.ForRead) as Face;
                if (face == null || face.IsErased || !string.Equals(face.Layer, csLayer, StringComparison.OrdinalIgnoreCase)) continue;
                GetPointsFromFace(face, out List<Point3d> cPoints, bTriangle);
                AnpEntity cEnt = new AnpEntity(id, false);
                cEnt.EntityType = AnpEntityType.FACE;
                cEnt.Layer = face.Layer;
                cEnt.Points = cPoints;
                cEnt.Closed = true;
                cFacesList.Add(cEnt);
            }
        }

        //=====================================================================
        public static double GetQuotaMin(List<AnpEntity> cFaces)
        {
            double dMin = double.MaxValue;
            foreach (AnpEntity cFace in cFaces)
                foreach (Point3d cP in cFace.Points) dMin = Math.Min(dMin, cP.Z);
            return cFaces.Count == 0 ? 0 : dMin;
        }

        public static double GetQuotaMax(List<AnpEntity> cFaces)
        {
            double dMax = double.MinValue;
            foreach (AnpEntity cFace in cFaces)
                foreach (Point3d cP in cFace.Points) dMax = Math.Max(dMax, cP.Z);
            return cFaces.Count == 0 ? 0 : dMax;
        }

        // Area in pianta delle facce
        public static double GetArea2D(List<AnpEntity> cFaces)
        {
            double dArea = 0;
            foreach (AnpEntity cFace in cFaces)
            {
                List<Point3d> p = cFace.Points;
                for (int i = 0; i < p.Count; i++)
                {
                    Point3d a = p[i], b = p[(i + 1) % p.Count];
                    dArea += a.X * b.Y - b.X * a.Y;
                }
            }
            return Math.Abs(dArea) / 2.0;
        }

        // Area reale (3D) delle facce
        public static double GetArea3D(List<AnpEntity> cFaces)
        {
            double dArea = 0;
            foreach (AnpEntity cFace in cFaces)
            {
                List<Point3d> p = cFace.Points;
                for (int i = 1; i + 1 < p.Count; i++)
                    dArea += (p[i] - p[0]).CrossProduct(p[i + 1] - p[0]).Length / 2.0;
            }
            return dArea;
        }

        //=====================================================================
        // Quota del punto: la prima faccia con quota non negativa (come in 014, sulle entità di questa parte)
        public static double FindElevation(List<AnpEntity> cFaces, Point3d cPoint)
        {
            foreach (AnpEntity cFace in cFaces)
            {
                double f = FindElevation(cFace.Points, cPoint);
                if (f >= 0.0)
                    return f;
            }
            return -9999;
        }

        //=====================================================================
        // Quota del punto sulla faccia che lo contiene in pianta (-9999 se nessuna faccia lo contiene),
        // accettando anche quote negative
        public static double FindElevation2(List<AnpEntity> cFaces, Point3d cPoint)
        {
            foreach (AnpEntity cFace in cFaces)
            {
                List<Point3d> p = cFace.Points;
                if (p.Count < 3) continue;
                if (AnpUtil.PointInTriangle(p[0], p[1], p[2], cPoint) == 0) continue;
                // quota sul piano della faccia: n·(P - P0) = 0
                Vector3d n = (p[1] - p[0]).CrossProduct(p[2] - p[0]);
                if (Math.Abs(n.Z) < 1e-12) continue;
                return p[0].Z - (n.X * (cPoint.X - p[0].X) + n.Y * (cPoint.Y - p[0].Y)) / n.Z;
            }
            return -9999;
        }

        public static bool FindElevationTr(List<Point3d> cFacePnts, Point3d cPoint, Point3d cPointS, Point3d cPointE, double dAngle, bool bIsLeft, double dLength, out Point3d cPointOut)
        {
            return FindElevation(cFacePnts, cPoint, cPointS, cPointE, dAngle, bIsLeft, dLength, out cPointOut);
        }

        public static void GetIntersectPointsTr(List<Point3d> cFacePnts, Plane cPlane, Point3d cPointLineStart, Point3d cPointLineEnd, out List<Point3d> cPointsIntersectList)
        {
            GetIntersectPoints(cFacePnts, cPlane, cPointLineStart, cPointLineEnd, out cPointsIntersectList);
        }
    }
}

namespace ZenriTra
{
    public partial class AnpFacesMng
    {
        /// <summary>
        /// Contorno della triangolazione: i lati che appartengono a una sola faccia (con bDraw disegnati anche
        /// come linee nello spazio modello).
        /// </summary>
        public static void ExtractContourn(List<AnpEntity> cFaces, bool bDraw, out List<AnpLine> cLines)
        {
            cLines = new List<AnpLine>();
            Dictionary<string, int> cCount = new Dictionary<string, int>();
            Dictionary<string, AnpLine> cEdges = new Dictionary<string, AnpLine>();
            foreach (AnpEntity cFace in cFaces)
            {
                List<Point3d> p = cFace.Points;
                int n = p.Count > 3 && p[3].IsEqualTo(p[2]) ? 3 : p.Count;
                for (int i = 0; i < n; i++)
                {
                    Point3d a = p[i], b = p[(i + 1) % n];
                    if (a.IsEqualTo(b)) continue;
                    string k1 = EdgeKey(a), k2 = EdgeKey(b);
                    string csKey = string.CompareOrdinal(k1, k2) < 0 ? k1 + "|" + k2 : k2 + "|" + k1;
                    cCount.TryGetValue(csKey, out int c);
                    cCount[csKey] = c + 1;
                    if (c == 0) cEdges[csKey] = new AnpLine(a, b);
                }
            }
            foreach (KeyValuePair<string, int> kv in cCount)
                if (kv.Value == 1) cLines.Add(cEdges[kv.Key]);

            if (bDraw && cLines.Count > 0)
            {
                Database db = Program.AnpDocument.ActiveDatabase;
                using (Program.AnpDocument.ActiveDocument.LockDocument())
                using (Transaction ta = db.TransactionManager.StartTransaction())
                {
                    BlockTable bt = (BlockTable)ta.GetObject(db.BlockTableId, OpenMode.ForRead);
                    BlockTableRecord ms = (BlockTableRecord)ta.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                    foreach (AnpLine l in cLines)
                    {
                        Line cLine = new Line(l.PointStart, l.PointEnd);
                        ms.AppendEntity(cLine);
                        ta.AddNewlyCreatedDBObject(cLine, true);
                    }
                    ta.Commit();
                }
            }
        }

        private static string EdgeKey(Point3d p)
        {
            return Math.Round(p.X, 4).ToString(System.Globalization.CultureInfo.InvariantCulture) + ";" +
                   Math.Round(p.Y, 4).ToString(System.Globalization.CultureInfo.InvariantCulture) + ";" +
                   Math.Round(p.Z, 4).ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Faccia che ha il segmento cP1-cP2 come lato (vertici uguali in pianta) o, se nessuna, che lo contiene in pianta.
        /// </summary>
        public static bool ContainSegment(List<AnpEntity> cFaces, Point3d cP1, Point3d cP2, out AnpEntity cFace)
        {
            cFace = null;
            foreach (AnpEntity f in cFaces)
            {
                if (f.Points.Any(p => SameXY(p, cP1)) && f.Points.Any(p => SameXY(p, cP2)))
                {
                    cFace = f;
                    return true;
                }
            }
            foreach (AnpEntity f in cFaces)
            {
                List<Point3d> p = f.Points;
                if (p.Count < 3) continue;
                if (AnpUtil.PointInTriangle(p[0], p[1], p[2], cP1) != 0 && AnpUtil.PointInTriangle(p[0], p[1], p[2], cP2) != 0)
                {
                    cFace = f;
                    return true;
                }
            }
            return false;
        }

        private static bool SameXY(Point3d a, Point3d b)
        {
            return Math.Abs(a.X - b.X) < 1e-6 && Math.Abs(a.Y - b.Y) < 1e-6;
        }
    }
}

namespace ZenriTra
{
    public partial class AnpFacesMng
    {
        /// <summary>
        /// Facce del modello come mesh per il calcolo dei volumi: vertici senza ripetizioni (PointsTriangles)
        /// e, per ogni triangolo, gli indici dei suoi tre vertici (VertexList1/2/3). Con cBorderId valido
        /// entrano solo i triangoli il cui baricentro cade nel bordo.
        /// </summary>
        public static AnpCommon.Status TrasformFaces3dInPolyFaceMesh(AnpModel cModel, out ZenriTra.Class.VolumeContext cContext, ObjectId cBorderId)
        {
            cContext = null;
            if (cModel == null || !AnpModelMng.GetFaces3DFromModel(cModel, out List<AnpEntity> cFaces)) return AnpCommon.Status.InvalidInput;
            List<Point3d> cBorder = null;
            if (!cBorderId.IsNull && cBorderId.IsValid && !cBorderId.IsErased)
                cBorder = AnpPolylineMng.GetPoints3DFromPolyline(cBorderId);
            cContext = BuildVolumeContext(cFaces, cBorder);
            return AnpCommon.Status.Ok;
        }

        public static AnpCommon.Status TrasformFaces3dInPolyFaceMeshTr(AnpModel cModel, out ZenriTra.Class.VolumeContext cContext)
        {
            cContext = null;
            if (cModel == null || !AnpModelMng.GetFaces3DFromModelTransaction(cModel, out List<AnpEntity> cFaces)) return AnpCommon.Status.InvalidInput;
            cContext = BuildVolumeContext(cFaces, null);
            return AnpCommon.Status.Ok;
        }

        private static ZenriTra.Class.VolumeContext BuildVolumeContext(List<AnpEntity> cFaces, List<Point3d> cBorder)
        {
            ZenriTra.Class.VolumeContext cContext = new ZenriTra.Class.VolumeContext
            {
                PointsTriangles = new List<Point3d>(),
                VertexList1 = new List<int>(),
                VertexList2 = new List<int>(),
                VertexList3 = new List<int>(),
                VetexFileName = "",
                IndexFileName = ""
            };
            Dictionary<Point3d, int> cIndex = new Dictionary<Point3d, int>();
            int IndexOf(Point3d p)
            {
                if (!cIndex.TryGetValue(p, out int i))
                {
                    i = cContext.PointsTriangles.Count;
                    cIndex[p] = i;
                    cContext.PointsTriangles.Add(p);
                }
                return i;
            }

            foreach (AnpEntity cFace in cFaces)
            {
                List<Point3d> p = cFace.Points;
                if (p.Count < 3) continue;
                if (cBorder != null && cBorder.Count > 2 && !AnpUtil.PointInPolygon2(AnpUtil.GetBaricentro(p[0], p[1], p[2]), cBorder)) continue;
                cContext.VertexList1.Add(IndexOf(p[0]));
                cContext.VertexList2.Add(IndexOf(p[1]));
                cContext.VertexList3.Add(IndexOf(p[2]));
                // una faccia a quattro vertici distinti è divisa in due triangoli
                if (p.Count > 3 && !p[3].IsEqualTo(p[2]) && !p[3].IsEqualTo(p[0]))
                {
                    cContext.VertexList1.Add(IndexOf(p[0]));
                    cContext.VertexList2.Add(IndexOf(p[2]));
                    cContext.VertexList3.Add(IndexOf(p[3]));
                }
            }
            return cContext;
        }
    }
}

namespace ZenriTra
{
    public partial class AnpFacesMng
    {
        /// <summary>
        /// Una mesh (SubDMesh) con i triangoli cFaces spostati di cPlotPoint, sul layer csLayer.
        /// </summary>
        public static bool AddFacesToMesh(List<AnpFace> cFaces, string csLayer, Point3d cPlotPoint)
        {
            if (cFaces == null || cFaces.Count == 0 || Program.AnpDocument.DocumentDestroyed) return false;
            Vector3d vMove = cPlotPoint - Point3d.Origin;
            Point3dCollection cVertices = new Point3dCollection();
            Int32Collection cFaceArray = new Int32Collection();
            Dictionary<Point3d, int> cIndex = new Dictionary<Point3d, int>();
            int IndexOf(Point3d p)
            {
                if (!cIndex.TryGetValue(p, out int i))
                {
                    i = cVertices.Count;
                    cIndex[p] = i;
                    cVertices.Add(p + vMove);
                }
                return i;
            }
            foreach (AnpFace f in cFaces)
            {
                cFaceArray.Add(3);
                cFaceArray.Add(IndexOf(f.v1));
                cFaceArray.Add(IndexOf(f.v2));
                cFaceArray.Add(IndexOf(f.v3));
            }

            Database db = Program.AnpDocument.ActiveDatabase;
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            using (Transaction ta = db.TransactionManager.StartTransaction())
            {
                BlockTable bt = (BlockTable)ta.GetObject(db.BlockTableId, OpenMode.ForRead);
                BlockTableRecord ms = (BlockTableRecord)ta.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                SubDMesh cMesh = new SubDMesh();
                cMesh.SetDatabaseDefaults();
                cMesh.SetSubDMesh(cVertices, cFaceArray, 0);
                if (!string.IsNullOrEmpty(csLayer)) cMesh.Layer = csLayer;
                ms.AppendEntity(cMesh);
                ta.AddNewlyCreatedDBObject(cMesh, true);
                ta.Commit();
            }
            return true;
        }

        /// <summary>
        /// Definizione di blocco csBlockName con una faccia 3D per triangolo, inserita in cPlotPoint sul layer csLayer.
        /// </summary>
        public static bool AddFacesToBlock(List<AnpFace> cFaces, string csBlockName, string csLayer, Point3d cPlotPoint, out ObjectId cBlockId)
        {
            cBlockId = ObjectId.Null;
            if (cFaces == null || Program.AnpDocument.DocumentDestroyed) return false;

            Database db = Program.AnpDocument.ActiveDatabase;
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            using (Transaction ta = db.TransactionManager.StartTransaction())
            {
                if (!AnpBlockMng.CreateBlockOneTr(db, ta, csBlockName, out cBlockId, out long _)) return false;
                BlockTableRecord btr = (BlockTableRecord)ta.GetObject(cBlockId, OpenMode.ForWrite);
                foreach (AnpFace f in cFaces)
                {
                    Face cFace = new Face(f.v1, f.v2, f.v3, true, true, true, true);
                    btr.AppendEntity(cFace);
                    ta.AddNewlyCreatedDBObject(cFace, true);
                }
                ta.Commit();
            }
            return AnpBlockMng.InsertBlkRef(cPlotPoint, cBlockId, csLayer, 0, 1, out ObjectId _);
        }
    }
}
