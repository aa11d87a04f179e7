/*
 * Builds terrain triangle meshes in AutoCAD from points, constraint lines, an outer border and
 * hide polygons, using the Fade25DNet triangulator. TriangulateFadeTr feeds the geometry into the
 * library's Tr* session in a fixed order (create, points, segments, border, holes, triangulate),
 * then reads the triangles back and draws them either as separate faces or as one polyface mesh.
 * TriangulateFadeExTr instead writes deduplicated vertices to a temporary XYZ file, cuts holes
 * through a loaded handle, saves an OBJ file and imports it onto the layer. When bProcessViewPoint
 * is set, both move all input from world coordinates into the current UCS before triangulating.
 * The Triangulate overloads pass their input to TriangulateF and turn its status into a bool, and
 * GetSubTriangle recursively splits large triangles at their barycentre before drawing them
 * through DrawFace.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop.Common;
using ZenriTra.Class.AnpManagement;
using ZenriTra.Class.Utility;

namespace ZenriTra
{
    internal partial class AnpTerrainMng
    {
        #region TriangulateFadeTr
        /// <summary>
        /// Returns InvalidInput when no triangle can be formed, Error on failure, cancel or
        /// exception, and Ok otherwise. Line endpoints become vertices and segments, a border with
        /// more than three distinct points becomes closed boundary segments, and hide polygons
        /// become holes. Any triangle whose barycentre lies inside a hide polygon is also dropped.
        /// Only triangles whose three plan edges are all shorter than dMaxLato are drawn, and face
        /// entities are appended to cEntitiesList when m_bGetEntitiesTriangle is set.
        /// </summary>
        public AnpCommon.Status TriangulateFadeTr(string csLayerName, short nColorIndex,
                                                 List<Point3d> cPoints,
                                                 List<AnpLine> cLinesEx, List<Point3d> cPointsBorder,
                                                 bool bIsBorder2d, List<List<Point3d>> cPolysHidesEX,
                                                 double dMaxLato, bool bVerifyIntersect,
                                                 ref List<AcadEntity> cEntitiesList,
                                                 bool bProcessViewPoint = true, bool bDrawDirect = false,
                                                 bool bNoPeel = false)
        {
            Stopwatch cWatchReizialize = Stopwatch.StartNew();

            // At most two points and no lines cannot give a triangle, so the method stops before
            // creating a layer, closing the progress bar on this exit as on the others.
            if (cPoints.Count <= 2 && cLinesEx.Count == 0)
            {
                Program.AnpProgressBar.Close();
                return AnpCommon.Status.InvalidInput;
            }
            // Null border and hide inputs become empty lists, so the later Count checks and loops
            // need no null tests.
            if (cPointsBorder == null)
            {
                cPointsBorder = new List<Point3d>();
            }
            if (cPolysHidesEX == null)
            {
                cPolysHidesEX = new List<System.Collections.Generic.List<Point3d>>();
            }

            // All three matrices stay identity unless bProcessViewPoint is set, in which case the
            // input stays in world coordinates and the triangulation runs in the world XY plane.
            Matrix3d matModelUSC = Matrix3d.Identity;
            Matrix3d matWorldUSC = Matrix3d.Identity;
            Matrix3d matCurUCS = Matrix3d.Identity;
            if (bProcessViewPoint)
            {
                matModelUSC = Application.DocumentManager.MdiActiveDocument.Editor.CurrentUserCoordinateSystem;
                // The inverse of the UCS matrix maps world points into UCS coordinates, so the
                // triangulation works on the UCS XY plane and uses UCS Z as elevation.
                matCurUCS = matModelUSC.Inverse();
            }
            // matWorldUSC is used only for separate faces; without bDrawDirect they are mapped back
            // with matModelUSC, as the polyface vertices are.
            if (bDrawDirect)
                matWorldUSC = Application.DocumentManager.MdiActiveDocument.Editor.CurrentUserCoordinateSystem;
            else
                matWorldUSC = matModelUSC;

            // From here on every point, line and polygon is in UCS coordinates, and triangle
            // vertices are mapped back only when they are drawn.
            AnpUtil.TransformBy(ref cPoints, matCurUCS);

            List<AnpLine> cLinesUCS = new List<AnpLine>();
            foreach (AnpLine cL in cLinesEx)
            {
                cL.TrasformBy(matCurUCS);
                cLinesUCS.Add(cL);
            }

            // Hide polygons are copied point by point into new lists, so the caller's polygon
            // lists are not transformed.
            List<List<Point3d>> cPolysHidesUCS = new List<List<Point3d>>();
            foreach (List<Point3d> cP in cPolysHidesEX)
            {
                List<Point3d> cPointsUCSHide = new List<Point3d>();
                foreach (Point3d pt in cP)
                {
                    cPointsUCSHide.Add(pt.TransformBy(matCurUCS));
                }
                cPolysHidesUCS.Add(cPointsUCSHide);
            }

            AnpUtil.TransformBy(ref cPointsBorder, matCurUCS);
            // Repeated border points are removed, for example a closing vertex equal to the first,
            // so the explicit closing edge below does not become a zero-length segment.
            cPointsBorder = cPointsBorder.Distinct().ToList();

            List<ObjectId> cTriangleIDs = new System.Collections.Generic.List<ObjectId>();

            bool bIsDrawPolyFaceMesh;
            // The stored setting chooses between one polyface mesh for all triangles and a
            // separate face entity per triangle.
            bIsDrawPolyFaceMesh = Settings.Default.g_bCreatePolyFace;

            // The polyface buffers hold three vertices per kept triangle in cVertices, with their
            // 1-based positions in cVert1, cVert2 and cVert3.
            List<Point3d> cVertices = new System.Collections.Generic.List<Point3d>();
            List<int> cVert1 = new System.Collections.Generic.List<int>();
            List<int> cVert2 = new System.Collections.Generic.List<int>();
            List<int> cVert3 = new System.Collections.Generic.List<int>();
            int nVertCount = 0;

            try
            {
                // Creation of new layer
                ObjectId tr_ID = new ObjectId();
                // tr_ID is reused later as the out id of every inserted face.
                AnpLayerMng.CreateTransaction(csLayerName, true, Color.FromColorIndex(ColorMethod.ByLayer, nColorIndex),
                                                false, out tr_ID);
                // Colorization of layer
                AnpLayerMng.ModifyTransaction(csLayerName, false, false,
                                                Color.FromColorIndex(ColorMethod.ByLayer, nColorIndex), true);

                // Aggiunta estremi dei segmenti ai punti principali
                foreach (AnpLine cL in cLinesUCS)
                {
                    // Line endpoints are added as ordinary vertices too, so every segment end is a
                    // triangulation point.
                    cPoints.Add(cL.PointStart);
                    cPoints.Add(cL.PointEnd);
                }

                // Creazione delle polilinee con la matrice dei triangoli
                Fade25DNet.Fade25DNet.TrCreate();

                // Aggiunta vertici ai punti principali
                foreach (Point3d pt in cPoints)
                {
                    // Each point is sent to the library with its X, Y and Z values.
                    Fade25DNet.Fade25DNet.TrSetPoint(pt.X, pt.Y, pt.Z);
                }
                // Aggiunta segmenti visibili
                foreach (AnpLine cL in cLinesUCS)
                {
                    // Each line is passed as a segment between its two endpoints, which must
                    // already be in UCS coordinates like the points.
                    Fade25DNet.Fade25DNet.TrSetVincleSeg(cL.PointStart.X, cL.PointStart.Y, cL.PointStart.Z,
                                                         cL.PointEnd.X, cL.PointEnd.Y, cL.PointEnd.Z);
                }

                // Creation of polylines

                // Creazione della polilinea esterna di bordo
                Polyline3d pl3dBorder = null;
                // More than three distinct points are needed. For four points A, B, C and D, the
                // loop sends A-B, B-C and C-D, and the code after it adds the closing edge D-A.
                if (cPointsBorder.Count > 3)
                {
                    Point3dCollection cPointsBorderCollection = new Point3dCollection(cPointsBorder.ToArray());
                    pl3dBorder = new Polyline3d(0, cPointsBorderCollection, true);
                    if (pl3dBorder.Closed == true)
                    {
                        Point3d pBorder1 = Point3d.Origin;
                        Point3d pBorder2 = Point3d.Origin;
                        for (int i = 0; i < cPointsBorderCollection.Count - 1; i++)
                        {
                            pBorder1 = cPointsBorderCollection[i];
                            pBorder2 = cPointsBorderCollection[i + 1];
                            Fade25DNet.Fade25DNet.TrSetBorderSeg(pBorder1.X, pBorder1.Y, pBorder1.Z,
                                                                 pBorder2.X, pBorder2.Y, pBorder2.Z);
                        }
                        pBorder1 = cPointsBorderCollection[cPointsBorderCollection.Count - 1];
                        pBorder2 = cPointsBorderCollection[0];
                        Fade25DNet.Fade25DNet.TrSetBorderSeg(pBorder1.X, pBorder1.Y, pBorder1.Z,
                                                                 pBorder2.X, pBorder2.Y, pBorder2.Z);
                    }
                    // The polyline is disposed here, but pl3dBorder keeps its non-null reference,
                    // and the triangle loop uses it only as a flag that a border was given.
                    pl3dBorder.Dispose();
                }

                int nNHide = 0;
                foreach (List<Point3d> vertices in cPolysHidesUCS)
                {
                    // Polygons with three or fewer vertices are not sent as holes, but they still
                    // take part in the barycentre test further down.
                    if (vertices.Count > 3)
                    {
                        Point3dCollection vCollection = new Point3dCollection(vertices.ToArray());
                        Polyline3d pl3dHide = new Polyline3d(0, vCollection, true);
                        Point3d pHide1 = Point3d.Origin;
                        Point3d pHide2 = Point3d.Origin;
                        // Only consecutive vertex pairs are sent, and, unlike the border, no edge
                        // from the last vertex back to the first is added.
                        for (int i = 0; i < vCollection.Count - 1; i++)
                        {
                            pHide1 = vCollection[i];
                            pHide2 = vCollection[i + 1];
                            Fade25DNet.Fade25DNet.TrSetHoleSeg(pHide1.X, pHide1.Y, pHide1.Z,
                                                                pHide2.X, pHide2.Y, pHide2.Z);
                        }
                        // Ends the current polygon's segment set before the next polygon starts.
                        Fade25DNet.Fade25DNet.TrAddHoleSeg();
                    }
                    nNHide += 1;
                }

                // Triangolazione
                Fade25DNet.Fade25DNet.TrSetGenerateMesh(false);
                cWatchReizialize.Stop();
                long nResizeTime = cWatchReizialize.ElapsedMilliseconds;
                Stopwatch cWatch = Stopwatch.StartNew();
                // A failed triangulation throws, and the outer catch reports the message and
                // returns Error.
                if (Fade25DNet.Fade25DNet.TrTriangulate() != Fade25DNet.Status.SUCCESS)
                {
                    throw new Exception("Incorrect Mesh");
                }
                int nTriangles = Fade25DNet.Fade25DNet.TrGetTrianglesCount();
                cWatch.Stop();
                long nTriangulateTime = cWatch.ElapsedMilliseconds;

                // Controllo se i triangoli sono interni ai poligoni di nascondimento
                // Si va a formare oltre l'array di rettangoli di ingombro

                Stopwatch cWatch2 = Stopwatch.StartNew();
                // Per ogni poligono si forma il suo rettangolo di ingombro
                List<AnpRectangle> cRectHides = new System.Collections.Generic.List<AnpRectangle>();
                // Bounding rectangles are built in parallel, one per hide polygon, and the lock is
                // needed because List<T>.Add is not thread-safe.
                Parallel.ForEach(cPolysHidesUCS, vertices =>
                {
                    double dRecPosX = AnpUtil.GetMaxPointX(vertices).X;
                    double dRecNegX = AnpUtil.GetMinPointX(vertices).X;
                    double dRecPosY = AnpUtil.GetMaxPointY(vertices).Y;
                    double dRecNegY = AnpUtil.GetMinPointY(vertices).Y;
                    lock (cRectHides)
                    {
                        cRectHides.Add(new AnpRectangle(dRecPosX, dRecNegX, dRecPosY, dRecNegY));
                    }
                });

                // Creazione delle 3dfaces dei triangoli
                Program.ProgressBarChanged(Properties.AnpCustomResource.msgDrawTrianglesInProgr, true, nTriangles);
                try
                {
                    int nTrianglesDrawn = 0;
                    double dXValue = 0;
                    double dYValue = 0;
                    double dZValue = 0;
                    for (int i = 0; i < nTriangles; i++)
                    {
                        // On cancel, the shared transaction is rolled back, so faces inserted so
                        // far are not committed.
                        if (Program.AnpProgressBar.CancelExecute)
                        {
                            AnpTransactionMng.RollbackTransaction();
                            Program.AnpProgressBar.Close();
                            return AnpCommon.Status.Error;
                        }
                        Program.ProgressBarChanged2(Properties.AnpCustomResource.msgDrawTrianglesInProgr, false, i);
                        // Recupero coordinate triangolo
                        Fade25DNet.Fade25DNet.TrGetVtxTriangleAt(i, 0, ref dXValue, ref dYValue, ref dZValue);
                        Point3d cTriangleP1 = new Point3d(dXValue, dYValue, dZValue);
                        Fade25DNet.Fade25DNet.TrGetVtxTriangleAt(i, 1, ref dXValue, ref dYValue, ref dZValue);
                        Point3d cTriangleP2 = new Point3d(dXValue, dYValue, dZValue);
                        Fade25DNet.Fade25DNet.TrGetVtxTriangleAt(i, 2, ref dXValue, ref dYValue, ref dZValue);
                        Point3d cTriangleP3 = new Point3d(dXValue, dYValue, dZValue);

                        Point3d cPBaricentro = Point3d.Origin; ;
                        // The barycentre is only computed when a border or hide polygon exists.
                        // With no hide polygons the test loop below never runs, so the origin
                        // default is never tested.
                        if (pl3dBorder != null || cPolysHidesUCS.Count > 0)
                        {
                            cPBaricentro = AnpUtil.GetBaricentro(cTriangleP1, cTriangleP2, cTriangleP3);
                        }

                        Point2d cPoint2d1 = new Point2d(cTriangleP1.X, cTriangleP1.Y);
                        Point2d cPoint2d2 = new Point2d(cTriangleP2.X, cTriangleP2.Y);
                        Point2d cPoint2d3 = new Point2d(cTriangleP3.X, cTriangleP3.Y);
                        // Edge lengths are measured in plan (X and Y only) and must all be
                        // strictly below dMaxLato. With dMaxLato 50, a triangle with plan edges
                        // 30, 40 and 50 is dropped because 50 is not below 50.
                        if (cPoint2d1.GetDistanceTo(cPoint2d2) < dMaxLato
                            && cPoint2d1.GetDistanceTo(cPoint2d3) < dMaxLato
                            && cPoint2d2.GetDistanceTo(cPoint2d3) < dMaxLato)
                        {
                            // Verifica di nascondimento   
                            bool bVisible = false;
                            List<Point3d> cTriangleVertices = new List<Point3d>((new Point3d[] {
                                                                            cTriangleP1,
                                                                            cTriangleP2,
                                                                            cTriangleP3,
                                                                            cTriangleP1 }));
                            for (int i2 = 0; i2 < cPolysHidesUCS.Count; i2++)
                            {
                                // Empty polygons are skipped, so an empty entry in the hide list
                                // hides nothing.
                                if (cPolysHidesUCS[i2].Count == 0)
                                    continue;
                                AnpRectangle cRectHide = cRectHides[i2];
                                // Only the barycentre is tested, so a triangle that partly
                                // overlaps a hide polygon is kept when its barycentre lies outside
                                // it.
                                if (AnpUtil.PointInPolygon2(cPBaricentro, cPolysHidesUCS[i2]) == true)
                                {
                                    bVisible = true;
                                    break;
                                }
                            }
                            if (bVisible == false)
                            {
                                if (bIsDrawPolyFaceMesh == false)
                                {
                                    // Separate faces are inserted with vertex order P2, P3, P1 and
                                    // mapped with matWorldUSC. The first failed insert ends the
                                    // whole method with Error.
                                    if (AnpFacesMng.InsertFace(cTriangleP2.TransformBy(matWorldUSC),
                                                             cTriangleP3.TransformBy(matWorldUSC),
                                                             cTriangleP1.TransformBy(matWorldUSC),
                                                             csLayerName, AnpTransactionMng.m_cCurDB,
                                                             AnpTransactionMng.m_btr, out tr_ID) == false)
                                    {
                                        Program.AnpProgressBar.Close();
                                        return AnpCommon.Status.Error;
                                    }
                                    // The face ids are kept so the entities can be read back after
                                    // the loop when m_bGetEntitiesTriangle is set.
                                    cTriangleIDs.Add(tr_ID);
                                }
                                else
                                {
                                    // Antiorario
                                    if (AnpUtil.IsPointLeft(cTriangleP1, cTriangleP2, cTriangleP3) == true)
                                    {
                                        cVertices.Add(cTriangleP1.TransformBy(matModelUSC));
                                        cVertices.Add(cTriangleP2.TransformBy(matModelUSC));
                                        cVertices.Add(cTriangleP3.TransformBy(matModelUSC));

                                    }
                                    else
                                    {
                                        cVertices.Add(cTriangleP1.TransformBy(matModelUSC));
                                        cVertices.Add(cTriangleP3.TransformBy(matModelUSC));
                                        cVertices.Add(cTriangleP2.TransformBy(matModelUSC));
                                    }
                                    // Indices are 1-based and consecutive: the first kept triangle
                                    // gets 1, 2 and 3, and the second gets 4, 5 and 6. Every
                                    // triangle carries its own three vertices, so shared corners
                                    // are stored more than once.
                                    cVert1.Add(nVertCount = nVertCount + 1);
                                    cVert2.Add(nVertCount = nVertCount + 1);
                                    cVert3.Add(nVertCount = nVertCount + 1);
                                }
                                nTrianglesDrawn += 1;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Errors while drawing are reported and the method returns Error.
                    AnpPromptMng.EditorWriteMessage(ex.Message);
                    Program.AnpProgressBar.Close();
                    return AnpCommon.Status.Error;
                }
                cWatch2.Stop();
                long nCreate3DFaceTime = cWatch2.ElapsedMilliseconds;
            }
            catch (Exception ex)
            {
                // This catch covers layer creation, the library calls and the "Incorrect Mesh"
                // failure, and closes the progress bar before returning Error.
                AnpPromptMng.EditorWriteMessage(ex.Message);
                Program.AnpProgressBar.Close();
                return AnpCommon.Status.Error;
            }
            if (bIsDrawPolyFaceMesh == true)
            {
                // The polyface mesh is drawn once, after the loop, from the whole vertex and index
                // buffers.
                AcadPolyfaceMesh acadPolyfaceMesh = AnpPromptMng.DrawPolyFaceMesh(cVertices,
                                                                     cVert1, cVert2, cVert3,
                                                                     csLayerName, null);
                if (m_bGetEntitiesTriangle == true)
                    cEntitiesList.Add(acadPolyfaceMesh as AcadEntity);
            }
            try
            {
                if (m_bGetEntitiesTriangle == true)
                {
                    // In polyface mode no face ids were collected, so only the mesh entity added
                    // above is returned.
                    int nNumTriangles = cTriangleIDs.Count;
                    Program.ProgressBarChanged(Properties.AnpCustomResource.m_msgReadEntitiesProgr, true, nNumTriangles);
                    int nProgressTriangles1 = 0;
                    foreach (ObjectId id in cTriangleIDs)
                    {
                        nProgressTriangles1++;
                        // Progress is updated for every triangle below 10000 faces, and every
                        // 1000th face otherwise. For 25000 faces, the updates come at 1000, 2000
                        // and so on up to 25000.
                        if (nNumTriangles < 10000 || nProgressTriangles1 % 1000 == 0)
                            Program.ProgressBarChanged2(Properties.AnpCustomResource.m_msgReadEntitiesProgr + " (" + nProgressTriangles1 + Properties.AnpCustomResource.lblOf + nNumTriangles + ")", 
                                                        false, nProgressTriangles1);
                        // Each face is opened by id, its COM AcadObject is added to the list, and
                        // the DBObject wrapper is disposed.
                        AnpPromptMng.GetEntityByIdTr(id, out DBObject cDbObject);
                        cEntitiesList.Add(cDbObject.AcadObject as AcadEntity);
                        cDbObject.Dispose();
                    }
                    cTriangleIDs = null;
                }

                // The layer is modified again with the same color, this time with false as the
                // last argument.
                AnpLayerMng.ModifyTransaction(csLayerName, false, false,
                                              Color.FromColorIndex(ColorMethod.ByLayer, nColorIndex), false);
                return AnpCommon.Status.Ok;
            }
            catch (System.Exception ex)
            {
                // Errors here are shown through AnpMessageError rather than the editor prompt.
                AnpCommon.AnpMessageError(ex.Message);
                return AnpCommon.Status.Error;
            }
        }
        #endregion

        #region TriangulateFadeExTr
        /// <summary>
        /// File-based variant with the same input checks and UCS transform as TriangulateFadeTr. It
        /// returns InvalidInput, Ok, or Error when any step throws. The border contributes only its
        /// vertices, not boundary segments, and hide polygons are cut as holes from the loaded
        /// triangulation. The resulting 3DFACE entities are read back from the layer into
        /// cEntitiesList.
        /// </summary>
        public AnpCommon.Status TriangulateFadeExTr(string csLayerName, short nColorIndex,
                                                   List<Point3d> cPoints,
                                                   List<AnpLine> cLinesEx, List<Point3d> cPointsBorder,
                                                   bool bIsBorder2d, List<List<Point3d>> cPolysHidesEX,
                                                   double dMaxLato, bool bVerifyIntersect,
                                                   ref List<AcadEntity> cEntitiesList, bool bProcessViewPoint = true,
                                                   bool bDrawDirect = false, bool bNoPeel = false)
        {
            Stopwatch cWatchReizialize = Stopwatch.StartNew();
            // cPointAll gathers every vertex that goes to the XYZ file, and duplicates are removed
            // before writing.
            List<Point3d> cPointAll = new List<Point3d>();

            if (cPoints.Count <= 2 && cLinesEx.Count == 0)
            {
                Program.AnpProgressBar.Close();
                return AnpCommon.Status.InvalidInput;
            }
            if (cPointsBorder == null)
            {
                cPointsBorder = new List<Point3d>();
            }
            if (cPolysHidesEX == null)
            {
                cPolysHidesEX = new List<System.Collections.Generic.List<Point3d>>();
            }

            Matrix3d matModelUSC = Matrix3d.Identity;
            Matrix3d matWorldUSC = Matrix3d.Identity;
            Matrix3d matCurUCS = Matrix3d.Identity;
            if (bProcessViewPoint)
            {
                matModelUSC = Application.DocumentManager.MdiActiveDocument.Editor.CurrentUserCoordinateSystem;
                matCurUCS = matModelUSC.Inverse();
            }
            // matWorldUSC is set only when bDrawDirect is true, and remains identity otherwise.
            if (bDrawDirect)
                matWorldUSC = Application.DocumentManager.MdiActiveDocument.Editor.CurrentUserCoordinateSystem;

            AnpUtil.TransformBy(ref cPoints, matCurUCS);

            List<AnpLine> cLinesUCS = new List<AnpLine>();
            foreach (AnpLine cL in cLinesEx)
            {
                cL.TrasformBy(matCurUCS);
                cLinesUCS.Add(cL);
            }

            List<System.Collections.Generic.List<Point3d>> cPolysHidesUCS = new List<System.Collections.Generic.List<Point3d>>();
            foreach (List<Point3d> cP in cPolysHidesEX)
            {
                List<Point3d> cPointsUCSHide = new List<Point3d>();
                foreach (Point3d pt in cP)
                {
                    cPointsUCSHide.Add(pt.TransformBy(matCurUCS));
                }
                cPolysHidesUCS.Add(cPointsUCSHide);
            }

            AnpUtil.TransformBy(ref cPointsBorder, matCurUCS);
            cPointsBorder = cPointsBorder.Distinct().ToList();

            List<ObjectId> cTriangleIDs = new List<ObjectId>();

            bool bIsDrawPolyFaceMesh;
            bIsDrawPolyFaceMesh = Settings.Default.g_bCreatePolyFace;

            List<Point3d> cVertices = new List<Point3d>();
            List<int> cVert1 = new System.Collections.Generic.List<int>();
            List<int> cVert2 = new System.Collections.Generic.List<int>();
            List<int> cVert3 = new System.Collections.Generic.List<int>();
            int nVertCount = 0;

            try
            {
                // Creation of new layer
                ObjectId tr_ID = new ObjectId();
                AnpLayerMng.CreateTransaction(csLayerName, true, Color.FromColorIndex(ColorMethod.ByLayer, nColorIndex),
                                                false, out tr_ID);
                // Colorization of layer
                AnpLayerMng.ModifyTransaction(csLayerName, false, false,
                                                Color.FromColorIndex(ColorMethod.ByLayer, nColorIndex), false);

                // Line endpoints end up in cPoints and are added to cPointAll a second time below,
                // and the Point3dComparer deduplication removes the repeats.
                foreach (AnpLine cL in cLinesUCS)
                {
                    cPoints.Add(cL.PointStart);
                    cPoints.Add(cL.PointEnd);
                }
                // Iscrizione geometrie in file xyz
                string csFileNameXyz;
                // GetTempFileName creates a unique empty temporary file and returns its name.
                // Appending ".xyz" gives a separate path, which the StreamWriter then creates.
                csFileNameXyz = Path.GetTempFileName();
                csFileNameXyz = csFileNameXyz + ".xyz";
                foreach (Point3d pt in cPoints)
                {
                    cPointAll.Add(pt);
                }
                foreach (AnpLine cL in cLinesUCS)
                {
                    cPointAll.Add(cL.PointStart);
                    cPointAll.Add(cL.PointEnd);
                }
                // Points border
                if (cPointsBorder.Count > 3)
                {
                    Point3dCollection cPointsBorderCollection = new Point3dCollection(cPointsBorder.ToArray());
                    Polyline3d pl3dBorder = new Polyline3d(0, cPointsBorderCollection, true);
                    if (pl3dBorder.Closed == true)
                    {
                        Point3d pBorder1 = Point3d.Origin;
                        Point3d pBorder2 = Point3d.Origin;
                        for (int i = 0; i < cPointsBorderCollection.Count - 1; i++)
                        {
                            pBorder1 = cPointsBorderCollection[i];
                            pBorder2 = cPointsBorderCollection[i + 1];
                            cPointAll.Add(pBorder1);
                            cPointAll.Add(pBorder2);
                        }
                        pBorder1 = cPointsBorderCollection[cPointsBorderCollection.Count - 1];
                        pBorder2 = cPointsBorderCollection[0];
                        cPointAll.Add(pBorder1);
                        cPointAll.Add(pBorder2);
                    }
                }
                {
                    // Points eliminazione doppioni
                    List<Point3d> cPointAllUnique = cPointAll.Distinct(new Point3dComparer()).ToList();
                    // Iscrizione punti su file xyz
                    using (StreamWriter cSW = new StreamWriter(csFileNameXyz))
                    {
                        foreach (Point3d pt in cPointAllUnique)
                        {
                            // Invariant culture keeps '.' as the decimal separator whatever the
                            // system locale, so a point (1.5, 2, 3.25) is written as "1.5 2 3.25".
                            cSW.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", pt.X, pt.Y, pt.Z));
                        }
                    }

                    // Triangulate
                    UIntPtr uiTrh = Fade25DNet.Fade25DNet.FadeLoadTriangle(csFileNameXyz);
                    // A zero handle means the file could not be loaded, and the thrown exception
                    // becomes an Error return.
                    if (uiTrh == UIntPtr.Zero)
                    {
                        throw new Exception("Error saving Triangle Mesh");
                    }

                    // Processo di nascondimento
                    foreach (List<Point3d> cP in cPolysHidesUCS)
                    {
                        Fade25DNet.Fade25DNet.FadeHoleBegin();
                        foreach (Point3d pt in cP)
                        {
                            Fade25DNet.Fade25DNet.FadeAddVtx(pt.X, pt.Y, pt.Z);
                        }
                        Fade25DNet.Fade25DNet.FadeHoleProcess(uiTrh, null, 0);
                    }
                    cWatchReizialize.Stop();

                    // Iscrizione in file obj
                    string csFileNameObj;
                    csFileNameObj = Path.GetTempFileName();
                    csFileNameObj = csFileNameObj + ".obj";
                    // The triangulation, with its holes cut, is saved to a second temporary path
                    // with an ".obj" extension.
                    Fade25DNet.Fade25DNet.FadeSaveObj(uiTrh, csFileNameObj);

                    // Importazione file
                    string csLayerNameWork = csLayerName;
                    string cErrorMessage = null;
                    // The OBJ is imported onto the target layer at the origin, with 1 as the
                    // numeric argument. A non-Ok status throws with the import's own error
                    // message.
                    if (AnpObjManager.LoadObjTr(csFileNameObj, false, 1, Point3d.Origin,
                                                 out cErrorMessage, csLayerNameWork) != AnpCommon.Status.Ok)
                    {
                        throw new Exception(cErrorMessage);
                    }
                };

                // The entities are taken from the layer by their 3DFACE type rather than from the
                // import result.
                AnpLayerMng.GetEntitiesArrayFromLayerTransaction(csLayerName, "3DFACE", out List<DBObject> triangles);
                foreach (var tria in triangles)
                {
                    var f3d = (tria as Entity);
                    cEntitiesList.Add(f3d.AcadObject as AcadEntity);
                }

                return AnpCommon.Status.Ok;
            }
            catch (Exception ex)
            {
                AnpCommon.AnpMessageError(ex.Message);
                return AnpCommon.Status.Error;
            }
        }
        #endregion

        #region Triangulate
        /// <summary>
        /// Passes all arguments unchanged to TriangulateF and returns true only when it reports Ok.
        /// </summary>
        public bool Triangulate(string csLayerName, short nColorIndex,
                                List<Point3d> cPoints,
                                List<AnpLine> cLinesEx, List<Point3d> cPointsBorder,
                                bool bIsBorder2d, List<System.Collections.Generic.List<Point3d>> cPolysHidesEX,
                                double dMaxLato, bool bVerifyIntersect,
                                ref List<AcadEntity> cEntitiesList, bool bProcessViewPoint = true,
                                bool bDrawDirect = false, bool bNoPeel = false)
        {
            if (TriangulateF(csLayerName, nColorIndex, cPoints,
                            cLinesEx, cPointsBorder,
                            bIsBorder2d, cPolysHidesEX,
                            dMaxLato, bVerifyIntersect,
                            ref cEntitiesList, bProcessViewPoint,
                            bDrawDirect, bNoPeel) == AnpCommon.Status.Ok)
            {
                return true;
            }
            else
            {
                return false;
            }

        }
        /// <summary>
        /// Recursively splits a triangle until at least one plan edge is shorter than dLenght, then
        /// draws it. For an equilateral triangle with side 10 and dLenght 6, the barycentre is
        /// about 5.77 from each corner, so after one split each sub-triangle has an edge below 6
        /// and is drawn, giving three faces.
        /// </summary>
        private void GetSubTriangle(Point3d cP1, Point3d cP2, Point3d cP3, double dLenght,
                                    string csLayerName, Document cDoc, BlockTableRecord btr,
                                    ref List<AcadEntity> cEntitiesList)
        {
            Point2d cPoint2d1 = new Point2d(cP1.X, cP1.Y);
            Point2d cPoint2d2 = new Point2d(cP2.X, cP2.Y);
            Point2d cPoint2d3 = new Point2d(cP3.X, cP3.Y);
            // A split happens only when all three plan edges are at least dLenght, so a triangle
            // with a single short edge is drawn as it is.
            if (cPoint2d1.GetDistanceTo(cPoint2d2) >= dLenght
                && cPoint2d1.GetDistanceTo(cPoint2d3) >= dLenght
                && cPoint2d2.GetDistanceTo(cPoint2d3) >= dLenght)
            {
                // Se triangolo è troppo grande, verifica se suddividere
                Point3d cBaricentro = AnpUtil.GetBaricentro(cP1, cP2, cP3);
                // The barycentre's Z is recomputed by FindElevation from the triangle's three
                // vertices, so the split point lies on the original face.
                double dBaricentroElevated = AnpFacesMng.FindElevation(new List<Point3d>((new Point3d[] {
                                                                        cP1, cP2, cP3 })), cBaricentro);
                cBaricentro = new Point3d(cBaricentro.X, cBaricentro.Y, dBaricentroElevated);

                // Each sub-triangle keeps one original edge and two edges to the barycentre, which
                // is why a further split is still possible when the original edges are long.
                GetSubTriangle(cP1, cP2, cBaricentro, dLenght, csLayerName, cDoc, btr, ref cEntitiesList);
                GetSubTriangle(cP2, cP3, cBaricentro, dLenght, csLayerName, cDoc, btr, ref cEntitiesList);
                GetSubTriangle(cP3, cP1, cBaricentro, dLenght, csLayerName, cDoc, btr, ref cEntitiesList);
            }
            else
            {
                DrawFace(cP1, cP2, cP3,
                        csLayerName, cDoc, btr,
                        ref cEntitiesList);
            }
        }
        private void DrawFace(Point3d cP1, Point3d cP2, Point3d cP3,
                              string csLayerName, Document cDoc, BlockTableRecord btr,
                              ref List<AcadEntity> cEntitiesList)
        {
            // The face is inserted into the given document's database and block record, and its
            // COM object is added to cEntitiesList.
            AnpFacesMng.InsertFace(cP1, cP2, cP3, csLayerName, cDoc.Database, 
                                    btr, out Face rt_Id);
            cEntitiesList.Add((AcadEntity)rt_Id.AcadObject);
        }
        #endregion

        #region Triangulate (AnpBorder)
        /// <summary>
        /// Converts the hide borders into point lists and calls TriangulateF. It returns true only
        /// when that call reports Ok.
        /// </summary>
        public bool Triangulate(string csLayerName, short nColorIndex,
                                List<Point3d> cPoints,
                                List<AnpLine> cLines, List<Point3d> cPointsBorder,
                                bool bIsBorder2d, List<AnpBorder> cBordersHide,
                                double dMaxLato, bool bVerifyIntersect,
                                ref List<AcadEntity> cEntitiesList,
                                bool bProcessViewPoint = true, bool bDrawDirect = false,
                                bool bNoPeel = false)
        {
            List<List<Point3d>> cPolysHidesEX = new List<List<Point3d>>();

            // A null border list gives an empty hide list, which TriangulateF receives as no hide
            // polygons.
            if (cBordersHide != null)
            {
                foreach (AnpBorder cBorder in cBordersHide)
                {
                    // Borders whose polyline id is invalid or erased are skipped instead of being
                    // read.
                    if (cBorder.PolyId.IsValid == true && cBorder.PolyId.IsErased == false)
                    {
                        cPolysHidesEX.Add(AnpPolylineMng.GetPoints3DFromPolyline(cBorder.PolyId));
                    }
                }
            }
            if (TriangulateF(csLayerName, nColorIndex, cPoints, cLines,
                           cPointsBorder,
                           bIsBorder2d, cPolysHidesEX, dMaxLato, bVerifyIntersect,
                           ref cEntitiesList, bProcessViewPoint, bDrawDirect,
                           bNoPeel) != AnpCommon.Status.Ok)
            {
                return false;
            }
            return true;
        }
        #endregion
    }
}
