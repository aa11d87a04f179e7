/*
 * Converts AutoCAD meshes to solids and tessellates solids or surfaces into triangles with
 * per-vertex normals and UVs for export. ConvertToSolid works by itself, adding the new solid to
 * the current space. GetFacesFromSolid walks each boundary-representation face and meshes it with
 * a node spacing scaled by the entity's extents. It computes normals and UVs for each triangle
 * through FaceNormals and GetFaceNormalAndUV, then hands the collected faces to AnpFacesMng to
 * build one vertex/index set. Every entry point locks the active document before it touches the
 * database or geometry.
 */
using System.Collections.Generic;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;

using Autodesk.AutoCAD.BoundaryRepresentation;
using Autodesk.AutoCAD.Geometry;

namespace ReMap
{
    class AnSolid3dMng
    {
        /// <summary>
        /// Returns ObjectId.Null when meshId is not a SubDMesh or when the conversion throws.
        /// Otherwise it returns the id of the new solid, which is appended to the current space.
        /// </summary>
        public static ObjectId ConvertToSolid(ObjectId meshId)
        {
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            Database acCurDb = acDoc.Database;
            Editor acEditor = acDoc.Editor;
            // The document lock is held for the whole transaction so that other commands cannot
            // change the database while the mesh is opened and the solid is added.
            using (acDoc.LockDocument())
            {
                using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
                {
                    ObjectId result = ObjectId.Null;

                    DBObject acBlkTblRecObj = acTrans.GetObject(meshId, OpenMode.ForRead);
                    SubDMesh mesh = acBlkTblRecObj as SubDMesh;
                    if (mesh != null)
                    {
                        // Upgraded to write mode before ConvertToSolid.
                        mesh.UpgradeOpen();
                        Solid3d solid = null;
                        try { solid = mesh.ConvertToSolid(true, true); }
                        catch { return ObjectId.Null; }

                        // CurrentSpaceId puts the solid in whichever space is active (model or a
                        // paper layout), not always in model space.
                        BlockTableRecord btr = (BlockTableRecord)acTrans.GetObject(acCurDb.CurrentSpaceId, OpenMode.ForWrite, false);
                        result = btr.AppendEntity(solid);
                        // The solid must be registered with the transaction after AppendEntity so
                        // that the commit makes it part of the database.
                        acTrans.AddNewlyCreatedDBObject(solid, true);
                    }

                    // This also commits when the object was not a mesh; in that case nothing was
                    // changed and result is still Null.
                    acTrans.Commit();

                    return result;
                }
            }
        }

        /// <summary>
        /// Fills the normal and UV for each of a triangle's three corners by projecting each point
        /// onto cSurface. The outputs are zeroed first so that they have values even if a
        /// projection fails.
        /// </summary>
        public static void FaceNormals(Autodesk.AutoCAD.BoundaryRepresentation.Face face, Autodesk.AutoCAD.Geometry.Surface cSurface, Point3d cPoint1, Point3d cPoint2, Point3d cPoint3,
                                      out Vector3d cNormal1, out Vector3d cNormal2, out Vector3d cNormal3,
                                      out Vector2d cUV1, out Vector2d cUV2, out Vector2d cUV3)
        {
            cNormal1 = new Vector3d();
            cNormal2 = new Vector3d();
            cNormal3 = new Vector3d();

            cUV1 = new Vector2d();
            cUV2 = new Vector2d();
            cUV3 = new Vector2d();

            Autodesk.AutoCAD.ApplicationServices.Document acDoc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            using (acDoc.LockDocument())
            {
                GetFaceNormalAndUV(cSurface, cPoint1, out cNormal1, out cUV1);
                GetFaceNormalAndUV(cSurface, cPoint2, out cNormal2, out cUV2);
                GetFaceNormalAndUV(cSurface, cPoint3, out cNormal3, out cUV3);
            }
        }

        /// <summary>
        /// Projects point onto cSurface and takes the surface parameter (u,v) of the closest point
        /// as the UV and the surface normal there as the normal. When the surface is flagged
        /// IsNormalReversed, the normal is negated so that it follows the face's orientation and
        /// not the underlying surface's. Any exception is swallowed, which leaves both outputs as
        /// zero vectors.
        /// </summary>
        private static void GetFaceNormalAndUV(Autodesk.AutoCAD.Geometry.Surface cSurface, Point3d point,
                                              out Vector3d normal, out Vector2d uv)
        {
            normal = new Vector3d();
            uv = new Vector2d();

            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            using (acDoc.LockDocument())
            {
                try
                {
                    PointOnSurface paramPtOnSurf = cSurface.GetClosestPointTo(point);
                    Point2d param = paramPtOnSurf.Parameter;
                    uv = new Vector2d(param.X, param.Y);

                    normal = paramPtOnSurf.GetNormal(param);
                    if (cSurface.IsNormalReversed) normal = normal.Negate();
                }
                catch { }
            }
        }

        /// <summary>
        /// Returns false, leaving cSubEntity empty, unless cSolidObj is a Solid3d or a database
        /// Surface. Otherwise it fills cSubEntity with name, location, texture, color and the
        /// combined mesh and returns true. nPrec sets tessellation density, with higher values
        /// giving finer triangles.
        /// </summary>
        public static bool GetFacesFromSolid(DBObject cSolidObj, string csSolidName, uint nPrec, out AnpEntity cSubEntity)
        {
            cSubEntity = new AnpEntity();
            List<AnpEntity> result = new List<AnpEntity>();

            // A precision of zero would divide by zero in the node spacing below, so it is raised
            // to 1.
            if (nPrec == 0) nPrec = 1;

            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            Database acCurDb = acDoc.Database;
            Editor acEditor = acDoc.Editor;

            using (acDoc.LockDocument())
            {
                if (!(cSolidObj is Solid3d) && !(cSolidObj is Autodesk.AutoCAD.DatabaseServices.Surface)) return false;

                // The using block disposes cSolidObj (through acEnt) when it ends, so callers must
                // not use that object after this call.
                using (Entity acEnt = cSolidObj as Entity)
                {
                    //calcolo la lunghezza della diagonale che parte dal punto minimo al punto massimo
                    double diag = acEnt.GeometricExtents.MinPoint.GetVectorTo(acEnt.GeometricExtents.MaxPoint).Length;

                    int nFaceCount = 0;
                    // Each face is meshed on its own with its own Mesh2dFilter. Face, surface,
                    // element and node objects are disposed as soon as their data has been read.
                    using (Autodesk.AutoCAD.BoundaryRepresentation.Brep acBrepObj = new Autodesk.AutoCAD.BoundaryRepresentation.Brep(acEnt))
                    {
                        //retrieve the number of faces
                        using (Autodesk.AutoCAD.BoundaryRepresentation.BrepFaceEnumerator acBrepFaceEnum = acBrepObj.Faces.GetEnumerator())
                        {
                            while (acBrepFaceEnum.MoveNext())
                            {
                                Autodesk.AutoCAD.BoundaryRepresentation.Face acFace = acBrepFaceEnum.Current;
                                Autodesk.AutoCAD.Geometry.Surface cSurface = acFace.Surface;
                                {
                                    using (Mesh2dControl meshControl = new Mesh2dControl())
                                    {
                                        //imposto il numero massimo di subdivision = 10.000*nPrec
                                        meshControl.MaxNodeSpacing = diag / (double)nPrec;
                                        meshControl.MaxSubdivisions = 10000 * nPrec;
                                        using (Mesh2dFilter acMeshFilter = new Mesh2dFilter())
                                        {
                                            acMeshFilter.Insert(acFace, meshControl);
                                            using (Autodesk.AutoCAD.BoundaryRepresentation.Mesh2d acMesh2d = new Autodesk.AutoCAD.BoundaryRepresentation.Mesh2d(acMeshFilter))
                                            {
                                                using (Mesh2dElement2dEnumerator acElemEnum = acMesh2d.Element2ds.GetEnumerator())
                                                {
                                                    //loop on facets
                                                    while (acElemEnum.MoveNext())
                                                    {
                                                        Autodesk.AutoCAD.BoundaryRepresentation.Element2d acElem = acElemEnum.Current;
                                                        nFaceCount++;

                                                        List<Point3d> points0 = new List<Point3d>();
                                                        using (Element2dNodeEnumerator acNodeElem = acElem.Nodes.GetEnumerator())
                                                        {
                                                            while (acNodeElem.MoveNext())
                                                            {
                                                                Node cNode = acNodeElem.Current;
                                                                points0.Add(cNode.Point);
                                                                cNode.Dispose();
                                                            }
                                                        }
                                                        acElem.Dispose();

                                                        List<Point3d> points1 = new List<Point3d>();
                                                        // A four-node element whose last node differs from
                                                        // the first is a quad. It is split into triangles
                                                        // (0,1,2) and (0,2,3); points1 holds the second one.
                                                        if (points0.Count == 4 && points0[0] != points0[3])
                                                        {
                                                            points1.Add(points0[0]);
                                                            points1.Add(points0[2]);
                                                            points1.Add(points0[3]);
                                                        }

                                                        //add first triangle
                                                        AnpEntity cAnpEntity = new AnpEntity();
                                                        cAnpEntity.EntityType = AnpEntityType.FACE;
                                                        // points0 keeps all nodes of the element, so for a
                                                        // quad this entity carries four points while its
                                                        // normals and UVs cover only the first three.
                                                        cAnpEntity.Points = points0;
                                                        result.Add(cAnpEntity);

                                                        Vector3d normal1;
                                                        Vector3d normal2;
                                                        Vector3d normal3;

                                                        Vector2d uv1;
                                                        Vector2d uv2;
                                                        Vector2d uv3;

                                                        // The corners passed are nodes 0, 1 and 2, matching
                                                        // the first triangle.
                                                        FaceNormals(acFace, cSurface, points0[0], points0[1], points0[2], out normal1, out normal2, out normal3, out uv1, out uv2, out uv3);

                                                        List<Vector3d> normals0 = new List<Vector3d>();
                                                        normals0.Add(normal1);
                                                        normals0.Add(normal2);
                                                        normals0.Add(normal3);
                                                        cAnpEntity.Normals = normals0;

                                                        List<Vector2d> uvs0 = new List<Vector2d>();
                                                        uvs0.Add(uv1);
                                                        uvs0.Add(uv2);
                                                        uvs0.Add(uv3);
                                                        cAnpEntity.UVs = uvs0;

                                                        //add second triangle (for the surface)
                                                        if (points1.Count > 0)
                                                        {
                                                            AnpEntity cAnpEntity1 = new AnpEntity();
                                                            cAnpEntity1.EntityType = AnpEntityType.FACE;
                                                            cAnpEntity1.Points = points1;
                                                            result.Add(cAnpEntity1);
                                                            // Only node 3 needs a new projection; nodes 0 and 2
                                                            // reuse normal1/uv1 and normal3/uv3 from the first
                                                            // triangle. normal2 and uv2 are overwritten here,
                                                            // and the lists below are ordered 0, 2, 3 to match
                                                            // points1.
                                                            GetFaceNormalAndUV(cSurface, points1[2], out normal2, out uv2);

                                                            List<Vector3d> normals1 = new List<Vector3d>();
                                                            normals1.Add(normal1);
                                                            normals1.Add(normal3);
                                                            normals1.Add(normal2);
                                                            cAnpEntity1.Normals = normals1;

                                                            List<Vector2d> uvs1 = new List<Vector2d>();
                                                            uvs1.Add(uv1);
                                                            uvs1.Add(uv3);
                                                            uvs1.Add(uv2);
                                                            cAnpEntity1.UVs = uvs1;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                cSurface.Dispose();
                                acFace.Dispose();
                            }
                        }
                    }

                    List<Point3d> points = new List<Point3d>();
                    List<int> indexs = new List<int>();
                    List<Vector3d> normals = new List<Vector3d>();
                    List<Vector2d> uvs = new List<Vector2d>();

                    // The per-triangle entities gathered from all faces are passed in together.
                    // The returned point, index, normal and UV lists become the mesh data of the
                    // output entity.
                    AnpFacesMng.GetPointsAndIndexsFromFace3d(result, out points, out indexs, out normals, out uvs);

                    SgPoint3d cSgPoint3d = AnpPromptMng.GetEntityPosition(acEnt);

                    string csTexturePath = ""; int nColorIndex;
                    // Called with an empty path and 0, which stand for no override, so texture and
                    // color come from the entity itself.
                    AnpPromptMng.GetEntityMaterial(acEnt, "", 0, out csTexturePath, out nColorIndex);

                    cSubEntity.Name = csSolidName;
                    cSubEntity.Location = cSgPoint3d;
                    cSubEntity.TexturePath = csTexturePath;
                    cSubEntity.Points = points;
                    cSubEntity.VertexIndex = indexs;
                    cSubEntity.Normals = normals;
                    cSubEntity.UVs = uvs;
                    cSubEntity.ColorIndex = nColorIndex;
                }
            }
            return true;
        }
    }
}
