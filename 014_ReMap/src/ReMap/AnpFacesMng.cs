/*
 * Turns AutoCAD 3D faces, polyface meshes and subdivision meshes into flat triangle data (points,
 * vertex indices, normals and UVs) stored in AnpEntity objects, and answers elevation,
 * intersection and slope queries against triangular faces. For a SubDMesh, GetInfoFromMesh takes
 * each face out as a PolyFaceMesh and passes it to the ref-list GetInfoFromPolyFaceMesh. That
 * method explodes the face through GetTrianglesFromPolyFaceMesh and gets each vertex's normal and
 * UV from GetNormalAndUV, which projects the vertex onto a face plane. Many methods lock the
 * active document from Program.Document before touching geometry or the database. The elevation
 * helpers cut a line through a plane built on three face corners and accept a hit only when
 * AnpUtil.PointInTriangle says it lies inside the face; -9999 means no hit.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ReMap
{
    public class AnpFacesMng
    {
        #region Methods

        /// <summary>
        /// Returns null when the document is destroyed or the id is invalid or erased. Otherwise it
        /// looks the object up through the ActiveX database by the id's 64-bit old pointer value,
        /// and the `as` cast yields null when that object is not a 3D face.
        /// </summary>
        static internal Acad3DFace Get3DFaceById(ObjectId id)
        {
            // The destroyed check comes first, so ActiveDocument is not used on a closed document.
            if(Program.Document.DocumentDestroyed) return null;
            if (!id.IsValid || id.IsErased)
                return null;

            var doc = Program.Document.ActiveDocument;
            using (doc.LockDocument())
            {
                var db = Program.Document.ActiveAcadDatabase;
                var face = db.ObjectIdToObject(id.OldIdPtr.ToInt64()) as Acad3DFace;
                return face;
            }
        }
        /// <summary>
        /// Appends to the caller's running lists and advances nIndex, so several calls build one
        /// shared triangle list. Corners are duplicated per triangle rather than shared, so each
        /// emitted vertex gets its own index, normal and UV. For example, starting with nIndex = 0,
        /// one four-cornered face adds six points with indices 0 to 5.
        /// </summary>
        public static void GetInfoFromPolyFaceMesh(PolyFaceMesh cEnt, Plane cPlane, ref int nIndex, ref List<Point3d> cVertexList, ref List<int> cIndexsList, ref List<Vector3d> cNormals, ref List<Vector2d> cUVs)
        {
            // The returned Face objects come from an explode, so they are new objects owned here
            // and are disposed at the end of each pass.
            List<Face> cTriangles;
            GetTrianglesFromPolyFaceMesh(cEnt, out cTriangles);
            foreach (var v in cTriangles)
            {
                Point3d P0 = v.GetVertexAt(0);
                Point3d P1 = v.GetVertexAt(1);
                Point3d P2 = v.GetVertexAt(2);
                // A Face always reports four corners. The code treats P3 equal to P0 as a plain
                // triangle. Any other P3 adds a second triangle P0, P2, P3, splitting the face
                // along its P0–P2 diagonal.
                Point3d P3 = v.GetVertexAt(3);

                cVertexList.Add(P0);
                cIndexsList.Add(nIndex++);
                cVertexList.Add(P1);
                cIndexsList.Add(nIndex++);
                cVertexList.Add(P2);
                cIndexsList.Add(nIndex++);

                Vector3d normal = Vector3d.ZAxis;
                Vector2d uv = new Vector2d();
                // Each out call overwrites the defaults above, and one normal and one UV are added
                // per emitted vertex. This keeps cNormals and cUVs the same length as cVertexList.
                GetNormalAndUV(cPlane, P0, out normal, out uv);
                cNormals.Add(normal);
                cUVs.Add(uv);

                GetNormalAndUV(cPlane, P1, out normal, out uv);
                cNormals.Add(normal);
                cUVs.Add(uv);

                GetNormalAndUV(cPlane, P2, out normal, out uv);
                cNormals.Add(normal);
                cUVs.Add(uv);

                if (P0 != P3)
                {
                    cVertexList.Add(P0);
                    cIndexsList.Add(nIndex++);
                    cVertexList.Add(P2);
                    cIndexsList.Add(nIndex++);
                    cVertexList.Add(P3);
                    cIndexsList.Add(nIndex++);

                    GetNormalAndUV(cPlane, P0, out normal, out uv);
                    cNormals.Add(normal);
                    cUVs.Add(uv);

                    GetNormalAndUV(cPlane, P2, out normal, out uv);
                    cNormals.Add(normal);
                    cUVs.Add(uv);

                    GetNormalAndUV(cPlane, P3, out normal, out uv);
                    cNormals.Add(normal);
                    cUVs.Add(uv);
                }

                v.Dispose();
            }
        }

        /// <summary>
        /// Groups consecutive mesh faces by material and color into separate AnpEntity objects. For
        /// example, faces with materials A, A, B: at i = 2 the material changes, so faces 0 and 1
        /// are flushed as an entity with A. The final entity then holds face 2 with B. A flushed
        /// entity takes its Location from the face that starts the next run, and an empty mesh
        /// still yields one entity with empty lists, material "" and color 0.
        /// </summary>
        public static void GetInfoFromMesh(SubDMesh mesh, out List<AnpEntity> cSubEntities)
        {
            cSubEntities = new List<AnpEntity>();

            var doc = Program.Document.ActiveDocument;
            using (doc.LockDocument())
            {
                var ids = new ObjectId[] { mesh.ObjectId };
                int nFaces = mesh.NumberOfFaces;
                int nLayerColor = AnpPromptMng.GetColorFromLayer(mesh.Layer);
                int nColor = 0;
                string cMaterial = "";
                AnpPromptMng.GetEntityMaterial(mesh, mesh.Layer, nLayerColor, out cMaterial, out nColor);
                // index restarts at zero for every group, so each entity's VertexIndex refers to
                // positions in that entity's own point list.
                int index = 0;
                List<Point3d> cPoints = new List<Point3d>();
                List<int> cIndexs = new List<int>();
                List<Vector3d> cNormals = new List<Vector3d>();
                List<Vector2d> cUVs = new List<Vector2d>();
                string cLastMaterial = "";
                int nLastColor = 0;
                for (int i = 0; i < nFaces; i++)
                {
                    // The subentity id's integer is the face number, so this loop visits faces 0
                    // to nFaces - 1.
                    var sub = new SubentityId(SubentityType.Face, new IntPtr(i));
                    // This plane supplies the normals and UVs for every vertex of the face.
                    var plane = (Plane)mesh.GetFacePlane(sub);
                    var path = new FullSubentityPath(ids, sub);
                    var faceMesh = mesh.GetSubentity(path) as PolyFaceMesh;
                    string cMat;
                    int nColorMat;
                    AnpPromptMng.GetEntityMaterial(faceMesh, mesh.Layer, nLayerColor, out cMat, out nColorMat);
                    // The i > 0 guard keeps the first face from flushing an empty group before
                    // anything has been gathered.
                    if (i > 0 && (cMat != cLastMaterial || nColorMat != nLastColor))
                    {
                        var cPos = AnpPromptMng.GetEntityPosition(faceMesh);
                        // The flushed entity's name concatenates the object id, then the id again
                        // with "_" and the face number, as built on the next lines.
                        var cName = mesh.ObjectId.ToString() + "_" + i.ToString();
                        AnpEntity cSub = new AnpEntity();
                        cSub.Name = mesh.ObjectId.ToString() + cName;
                        cSub.Location = cPos;
                        cSub.TexturePath = cLastMaterial;
                        cSub.Points = cPoints;
                        cSub.VertexIndex = cIndexs;
                        cSub.Normals = cNormals;
                        cSub.UVs = cUVs;
                        cSub.ColorIndex = nLastColor;
                        cSubEntities.Add(cSub);

                        // New lists are created instead of clearing the old ones, because the
                        // entity just added still references the old lists.
                        index = 0;
                        cPoints = new List<Point3d>();
                        cIndexs = new List<int>();
                        cNormals = new List<Vector3d>();
                        cUVs = new List<Vector2d>();
                    }
                    // These are recorded after the flush check so the next face is compared with
                    // this one.
                    cLastMaterial = cMat;
                    nLastColor = nColorMat;
                    GetInfoFromPolyFaceMesh(faceMesh, plane, ref index, ref cPoints, ref cIndexs, ref cNormals, ref cUVs);
                    plane.Dispose();
                    faceMesh.Dispose();
                }

                // The last run is always emitted here, named by the bare object id and positioned
                // from the whole mesh.
                var cPosition = AnpPromptMng.GetEntityPosition(mesh);
                AnpEntity cSubEnt = new AnpEntity();
                cSubEnt.Name = mesh.ObjectId.ToString();
                cSubEnt.Location = cPosition;
                cSubEnt.TexturePath = cLastMaterial;
                cSubEnt.Points = cPoints;
                cSubEnt.VertexIndex = cIndexs;
                cSubEnt.Normals = cNormals;
                cSubEnt.UVs = cUVs;
                cSubEnt.ColorIndex = nLastColor;
                cSubEntities.Add(cSubEnt);
            }
        }

        /// <summary>
        /// Finds the closest point on the plane and uses its surface parameter as the UV, so UVs
        /// are plane coordinates and are not scaled to 0..1. The normal is read at that same
        /// parameter and negated when the plane reports a reversed normal.
        /// </summary>
        static private void GetNormalAndUV(Plane cPlane, Point3d cP1, out Vector3d normal, out Vector2d uv)
        {
            var closest = cPlane.GetClosestPointTo(cP1);
            var par = closest.Parameter;
            normal = closest.GetNormal(par);
            if (cPlane.IsNormalReversed)
                normal = normal.Negate();
            uv = new Vector2d(par.X, par.Y);
        }

        /// <summary>
        /// Reads the mesh's vertex and face records through the caller's transaction, which the
        /// caller owns and must keep open. Points stay shared, and the indices point into cPoints.
        /// Normals and UVs get one entry per non-zero face corner, in face order, so their lengths
        /// follow face corners rather than cPoints. Every vertex's normal and UV comes from the
        /// single plane cPlaneFace.
        /// </summary>
        public static void GetInfoFromPolyFaceMesh(string csName, PolyFaceMesh pfm, Transaction tr, Plane cPlaneFace, out AnpEntity m_cEnt)
        {
            m_cEnt = new AnpEntity();
            List<AnpEntity> cFaces = new List<AnpEntity>();
            List<Point3d> cPoints = new List<Point3d>();
            List<int> cIndexs = new List<int>();
            List<Vector3d> cNormals = new List<Vector3d>();
            List<Vector2d> cUVs = new List<Vector2d>();
            // Enumerating a PolyFaceMesh yields the ids of its vertex records and face records.
            foreach (ObjectId o in pfm)
            {
                DBObject obj = tr.GetObject(o, OpenMode.ForRead);
                if (obj is PolyFaceMeshVertex)
                {
                    PolyFaceMeshVertex v = (PolyFaceMeshVertex)obj;
                    Point3d p = v.Position;
                    cPoints.Add(p);
                }
                else
                    if (obj is FaceRecord)
                {
                    AnpEntity face = new AnpEntity();
                    cFaces.Add(face);
                    FaceRecord f = (FaceRecord)obj;
                    List<int> cCorners = new List<int>();
                    for (short i = 0; i < 4; i++)
                    {
                        short vi = f.GetVertexAt(i);
                        if (vi != 0)
                        {
                            // Face record vertex numbers are 1-based, values of 0 are skipped and
                            // a negative value (hidden edge) is read by its absolute value.
                            // For example, vi = 3 maps to list position 2. Vertex records
                            // must come before the face records that use them, since cPoints is
                            // indexed while the loop is still running.
                            cCorners.Add(Math.Abs(vi) - 1);
                            face.Points.Add(cPoints[Math.Abs(vi) - 1]);

                            Vector3d normal;
                            Vector2d uv;
                            Point3d p = cPoints[Math.Abs(vi) - 1];
                            GetNormalAndUV(cPlaneFace, p, out normal, out uv);

                            cNormals.Add(normal);
                            cUVs.Add(uv);
                        }
                    }
                    // Take(3) gives the first triangle, and a face with fewer than three non-zero
                    // corners adds fewer indices. For example, corners 4, 5, 6, 7 give indices 4,
                    // 5, 6 and then 4, 6, 7.
                    cIndexs.AddRange(cCorners.Take(3));
                    if (cCorners.Count == 4)
                    {
                        cIndexs.Add(cCorners[0]);
                        cIndexs.Add(cCorners[2]);
                        cIndexs.Add(cCorners[3]);
                    }
                }
            }

            SgPoint3d position = AnpPromptMng.GetEntityPosition(pfm);
            string cMat = "";
            int nColor;
            // The material is looked up with an empty layer name and a layer color of 0.
            AnpPromptMng.GetEntityMaterial(pfm, "", 0, out cMat, out nColor);

            m_cEnt.Name = csName;
            m_cEnt.Location = position;
            m_cEnt.TexturePath = cMat;
            m_cEnt.Points = cPoints;
            m_cEnt.VertexIndex = cIndexs;
            m_cEnt.Normals = cNormals;
            m_cEnt.UVs = cUVs;
            m_cEnt.ColorIndex = nColor;
        }

        /// <summary>
        /// Does the same work as the transaction-taking overload, but opens its own lock and
        /// transaction by id. It builds each face's plane from that face's own corners instead of
        /// taking one plane from the caller. Each face record needs at least three non-zero
        /// corners, because the plane reads face.Points[2].
        /// </summary>
        public static void GetInfoFromPolyFaceMesh(ObjectId cPolyMeshId, out AnpEntity m_cEnt)
        {
            m_cEnt = new AnpEntity();
            List<AnpEntity> cFaces = new List<AnpEntity>();
            List<Point3d> cPoints = new List<Point3d>();
            List<int> cIndexs = new List<int>();
            List<Vector3d> cNormals = new List<Vector3d>();
            List<Vector2d> cUVs = new List<Vector2d>();
            var doc = Program.Document.ActiveDocument;
            using (doc.LockDocument())
            {
                Database db = Program.Document.ActiveDatabase;
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    BlockTable bt = (BlockTable)trans.GetObject(db.BlockTableId, OpenMode.ForRead);
                    BlockTableRecord btr = (BlockTableRecord)trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

                    PolyFaceMesh pfm = (PolyFaceMesh)trans.GetObject(cPolyMeshId, OpenMode.ForRead);
                    foreach (ObjectId o in pfm)
                    {
                        DBObject obj = trans.GetObject(o, OpenMode.ForRead);
                        if (obj is PolyFaceMeshVertex)
                        {
                            PolyFaceMeshVertex v = (PolyFaceMeshVertex)obj;
                            Point3d p = v.Position;
                            cPoints.Add(p);
                        }
                        else
                            if (obj is FaceRecord)
                        {
                            AnpEntity face = new AnpEntity();
                            cFaces.Add(face);
                            FaceRecord f = (FaceRecord)obj;
                            List<int> cCorners = new List<int>();
                            for (short i = 0; i < 4; i++)
                            {
                                short vi = f.GetVertexAt(i);
                                if (vi != 0)
                                {
                                    // As in the other overload, corner numbers are 1-based and
                                    // read by absolute value, and each vertex record must come
                                    // before the face records that use it.
                                    cCorners.Add(Math.Abs(vi) - 1);
                                    face.Points.Add(cPoints[Math.Abs(vi) - 1]);
                                }
                            }
                            cIndexs.AddRange(cCorners.Take(3));
                            if (cCorners.Count == 4)
                            {
                                cIndexs.Add(cCorners[0]);
                                cIndexs.Add(cCorners[2]);
                                cIndexs.Add(cCorners[3]);
                            }

                            // The plane is built from corners 0, 2, 1 in that order, not 0, 1, 2.
                            Plane plane = new Plane(face.Points[0], face.Points[2], face.Points[1]);
                            // One normal and UV per face corner is added, so these lists follow
                            // face corners, not cPoints.
                            foreach (var p in face.Points)
                            {
                                Vector3d normal = Vector3d.ZAxis;
                                Vector2d uv = new Vector2d();
                                GetNormalAndUV(plane, p, out normal, out uv);

                                cNormals.Add(normal);
                                cUVs.Add(uv);
                            }
                        }
                    }

                    SgPoint3d position = AnpPromptMng.GetEntityPosition(pfm);
                    string cMat = "";
                    int nColor;
                    AnpPromptMng.GetEntityMaterial(pfm, "", 0, out cMat, out nColor);

                    m_cEnt.Name = cPolyMeshId.ToString();
                    m_cEnt.Location = position;
                    m_cEnt.TexturePath = cMat;
                    m_cEnt.Points = cPoints;
                    m_cEnt.VertexIndex = cIndexs;
                    m_cEnt.Normals = cNormals;
                    m_cEnt.UVs = cUVs;
                    m_cEnt.ColorIndex = nColor;

                    // commit changes to the database
                    trans.Commit();
                }
            }
        }

        /// <summary>
        /// Explodes the polyface into a fresh collection and keeps only the Face results. It
        /// returns false when the explode produces nothing, leaving cTriangles empty. The caller
        /// owns the returned faces and disposes them.
        /// </summary>
        public static bool GetTrianglesFromPolyFaceMesh(PolyFaceMesh cPolyFace, out List<Face> cTriangles)
        {
            var doc = Program.Document.ActiveDocument;
            using (doc.LockDocument())
            {
                cTriangles = new List<Face>();
                DBObjectCollection cExplodes = new DBObjectCollection();
                cPolyFace.Explode(cExplodes);
                if (cExplodes == null || cExplodes.Count == 0)
                    return false;

                foreach (var v in cExplodes)
                {
                    Face f = v as Face;
                    if (f != null)
                    {
                        cTriangles.Add(f);
                    }
                }
                return true;
            }
        }


        /// <summary>
        /// Flattens faces into an unshared triangle list using only each face's first three points.
        /// Normals and UVs are copied only for faces that have them, so those lists can be shorter
        /// than cPoints. Each face needs at least three points, and three normals or UVs whenever
        /// it has any.
        /// </summary>
        public static void GetPointsAndIndexsFromFace3d(List<AnpEntity> cFaces3d, out List<Point3d> cPoints, out List<int> cIndexs, out List<Vector3d> cNormals, out List<Vector2d> cUVs)
        {
            cPoints = new List<Point3d>();
            cIndexs = new List<int>();
            cNormals = new List<Vector3d>();
            cUVs = new List<Vector2d>();
            int nIndex = 0;
            foreach (var face in cFaces3d)
            {
                cPoints.Add(face.Points[0]); cIndexs.Add(nIndex++);
                cPoints.Add(face.Points[1]); cIndexs.Add(nIndex++);
                cPoints.Add(face.Points[2]); cIndexs.Add(nIndex++);

                if (face.Normals.Count > 0)
                {
                    cNormals.Add(face.Normals[0]);
                    cNormals.Add(face.Normals[1]);
                    cNormals.Add(face.Normals[2]);
                }
                if(face.UVs.Count>0)
                {
                    cUVs.Add(face.UVs[0]);
                    cUVs.Add(face.UVs[1]);
                    cUVs.Add(face.UVs[2]);
                }
            }
        }

        /// <summary>
        /// Returns all four corners of a Face. It returns false with an empty list when the object
        /// is not a Face, including when it is null. The elevation and intersection callers read
        /// only the first three corners.
        /// </summary>
        public static bool GetPointsFromFace(DBObject cEntity, out List<Point3d> cTrianglePoints)
        {
            var doc = Program.Document.ActiveDocument;
            using (doc.LockDocument())
            {
                cTrianglePoints = new List<Point3d>();
                Face face = cEntity as Face;
                if (face == null)
                    return false;

                cTrianglePoints.Add(face.GetVertexAt(0));
                cTrianglePoints.Add(face.GetVertexAt(1));
                cTrianglePoints.Add(face.GetVertexAt(2));
                cTrianglePoints.Add(face.GetVertexAt(3));
                return true;
            }
        }

        /// <summary>
        /// The first face giving an elevation of zero or more wins, so a negative elevation counts
        /// the same as a miss. -9999 is returned when no face is hit.
        /// </summary>
        public static double FindElevation(List<AnpEntity> cFaces, Point3d cPoint)
        {
            foreach (var face in cFaces)
            {
                double f = FindElevation(face.Points, cPoint);
                if (f >= 0.0)
                    return f;
            }
            return -9999;
        }

        /// <summary>
        /// Line3d is an unbounded line, so the two points only fix a vertical direction through
        /// cPoint's X and Y. The -5000 and 5000 values do not cap the height range. The plane hit
        /// is then checked against the triangle itself, and only a positive PointInTriangle result
        /// is accepted.
        /// </summary>
        public static double FindElevation(List<Point3d> cFacePnts, Point3d cPoint)
        {
            {
                var doc = Program.Document.ActiveDocument;
                using (doc.LockDocument())
                {
                    //  creo un segmento perpendicolare al punto di controllo passante per esso
                    Line3d line = new Line3d(new Point3d(cPoint.X, cPoint.Y, -5000), new Point3d(cPoint.X, cPoint.Y, 5000));

                    //  creo il piano
                    BoundedPlane plane = new BoundedPlane(cFacePnts[0], cFacePnts[1], cFacePnts[2]);

                    //  verifico l'intersezione
                    Point3d[] intersect = plane.IntersectWith(line);
                    if (intersect == null || intersect.Length == 0) return -9999;
                    for (int i = 0; i < intersect.Length; i++)
                    {
                        int nInTriangle = AnpUtil.PointInTriangle(cFacePnts[0], cFacePnts[1], cFacePnts[2], intersect[i]);
                        if (nInTriangle <= 0)
                            continue;

                        var z = intersect[i].Z;
                        if (z == 0.0) //non dovrebbe accadere, comunque nel dubbio non ritorniamo 0 
                            z = 0.001; //risultato di un errore nel punto cPoint: punto sul lato del Face3d or punto sul vertice del Face3d

                        return z;
                    }
                }
            }

            return -9999;
        }

        /// <summary>
        /// Builds a line from cPointS to cPointE's X and Y at height cPoint.Z - dHeight, where
        /// dHeight = dLength * tan(dAngle), with dAngle in radians and the sign negated when
        /// bIsLeft. For example, dLength 10 and dAngle 0.1 give dHeight about 1.003, so with
        /// cPoint.Z = 50 the end sits at about 48.997, or about 51.003 on the left. A hit must be
        /// inside the triangle and between ps and pe. On false, cPointOut stays at the origin.
        /// </summary>
        public static bool FindElevation(List<Point3d> cFacePnts, Point3d cPoint, Point3d cPointS, Point3d cPointE, double dAngle, bool bIsLeft, double dLength, out Point3d cPointOut)
        {
            cPointOut = Point3d.Origin;
            double dHeight = dLength * Math.Tan(dAngle);
            if (bIsLeft)
                dHeight = -dHeight;

            {
                var doc = Program.Document.ActiveDocument;
                using (doc.LockDocument())
                {
                    Point3d ps = cPointS;
                    Point3d pe = new Point3d(cPointE.X, cPointE.Y, cPoint.Z - dHeight);

                    //  creo il segmento
                    Line3d line = new Line3d(ps, pe);

                    //  creo il piano
                    BoundedPlane plane = new BoundedPlane(cFacePnts[0], cFacePnts[1], cFacePnts[2]);

                    //  verifico l'intersezione
                    Point3d[] intersect = plane.IntersectWith(line);
                    if (intersect == null || intersect.Length == 0)
                        return false;

                    for (int i = 0; i < intersect.Length; i++)
                    {
                        int nInTriangle = AnpUtil.PointInTriangle(cFacePnts[0], cFacePnts[1], cFacePnts[2], intersect[i]);
                        if (nInTriangle <= 0)
                            continue;

                        // The line is unbounded, so this check limits hits to the stretch between
                        // ps and pe.
                        bool bInSegment = AnpUtil.PointInSegment(intersect[i], ps, pe);
                        if (!bInSegment)
                            continue;

                        cPointOut = intersect[i];
                        return true;
                    }
                    return false;
                }
            }
        }

        /// <summary>
        /// Takes the face's corners and passes the first three to the point-list overload. A null
        /// cFace gives an empty list, and the indexing in that overload then throws.
        /// </summary>
        public static double FindElevation(Face cFace, Point3d cPoint)
        {
            {
                var doc = Program.Document.ActiveDocument;
                using (doc.LockDocument())
                {
                    //  creo una lista con i 3 punti del face3d
                    List<Point3d> cFacePnts;
                    GetPointsFromFace(cFace, out cFacePnts);

                    return FindElevation(cFacePnts, cPoint);
                }
            }
        }


        /// <summary>
        /// Intersects cPlane with the unbounded lines through the triangle's three sides. It keeps
        /// each hit that PointInTriangle does not rate 0 and that lies on the segment from
        /// cPointLineStart to cPointLineEnd. Unlike FindElevation, negative PointInTriangle results
        /// are kept here. Any exception is swallowed, leaving whatever was added before it.
        /// </summary>
        public static void GetIntersectPoints(List<Point3d> cFacePnts, Plane cPlane, Point3d cPointLineStart, Point3d cPointLineEnd, out List<Point3d> cPointsIntersectList)
        {
            cPointsIntersectList = new List<Point3d>();
            var doc = Program.Document.ActiveDocument;
            using (doc.LockDocument())
            {
                try
                {
                    List<Point3d> cIntersectList = new List<Point3d>();

                    //  verifico l'intersezione con i lati del 3dface
                    Line3d line = new Line3d(cFacePnts[0], cFacePnts[1]);
                    Point3d[] intersect = cPlane.IntersectWith(line);
                    if (intersect != null)
                        cIntersectList.AddRange(intersect);

                    line = new Line3d(cFacePnts[1], cFacePnts[2]);
                    intersect = cPlane.IntersectWith(line);
                    if (intersect != null)
                        cIntersectList.AddRange(intersect);

                    line = new Line3d(cFacePnts[2], cFacePnts[0]);
                    intersect = cPlane.IntersectWith(line);
                    if (intersect != null)
                        cIntersectList.AddRange(intersect);

                    foreach (var cIntersect in cIntersectList)
                    {
                        //verifico che il punto sia nell'area del 3dface
                        if (AnpUtil.PointInTriangle(cFacePnts[0], cFacePnts[1], cFacePnts[2], cIntersect) == 0)
                            continue;

                        //verifico se il punto si trova nel segmento
                        if (AnpUtil.PointInSegment(cIntersect, cPointLineStart, cPointLineEnd))
                            cPointsIntersectList.Add(cIntersect);
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Wraps the point-list overload for a Face. Any exception is swallowed, and then the
        /// returned list is whatever that overload produced, or empty.
        /// </summary>
        public static void GetIntersectPoints(Face cFace, Plane cPlane, Point3d cPointLineStart, Point3d cPointLineEnd, out List<Point3d> cPointsIntersectList)
        {
            cPointsIntersectList = new List<Point3d>();
            try
            {
                //  creo una lista con i 3 punti del face3d
                List<Point3d> cFacePnts;
                GetPointsFromFace(cFace, out cFacePnts);

                GetIntersectPoints(cFacePnts, cPlane, cPointLineStart, cPointLineEnd, out cPointsIntersectList);
            }
            catch { }
        }

        /// <summary>
        /// Returns the slope of the first three points as a percentage: the tangent of the angle
        /// between their plane's normal and the normal of their projection onto z = 0, times 100.
        /// For example, a face rising 1 unit over 10 horizontally gives an angle of atan(0.1), so y
        /// = 10. The three points must not be collinear in plan view, since the ground plane is
        /// built from their X and Y. The result is clamped to 200 and -200, and the negative bound
        /// applies when the normals are more than a right angle apart. Fewer than three points give
        /// 0.
        /// </summary>
        public static double GetPendenza(List<Point3d> cPoints)
        {
            if (cPoints.Count < 3)
                return 0.0;

            Plane cPlane = new Plane(cPoints[0], cPoints[1], cPoints[2]);
            Plane cPlaneGround = new Plane(new Point3d(cPoints[0].X, cPoints[0].Y, 0), new Point3d(cPoints[1].X, cPoints[1].Y, 0), new Point3d(cPoints[2].X, cPoints[2].Y, 0));
            Vector3d v1 = cPlane.Normal;
            Vector3d v2 = cPlaneGround.Normal;
            double f = v1.GetAngleTo(v2);
            double y = Math.Tan(f) * 100;
            if (y > 200)
                y = 200;
            else if (y < -200)
                y = -200;

            return y;
        }
        #endregion
    }
}
