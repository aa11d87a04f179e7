/*
 * Builds a terrain from scattered points, breaklines, an optional outer border and hole polygons,
 * using the Fade25DNet triangulator, and draws the resulting triangles into model space.
 * TriangulateF first moves all input into the current UCS frame when viewpoint processing is on.
 * It then merges every vertex into one deduplicated point set, registers the constraint, border
 * and hole segments, and triangulates. Each triangle whose barycenter lies inside a hole polygon
 * is dropped. The rest become either single faces inserted in one transaction or one polyface mesh
 * built from collected vertex and index lists. When the class flag m_bGetEntitiesTriangle is set,
 * the created entities are handed back through cEntitiesList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Interop.Common;
using AutoCAD = Autodesk.AutoCAD.Interop;
using System.Security.Cryptography;
using ZenriTra.Properties;

namespace ZenriTra
{
    #region AnpTerrainMng
    /// <summary>
    /// Class that implements terrain Modeller. W_INTERPOLATION_WHITOUT_OCTREE
    /// </summary>
    internal partial class AnpTerrainMng
    { 
        /// <summary>
        /// Create a Terrain using Triangulation. W_INTERPOLATION_WHITOUT_OCTREE
        /// </summary>
        /// <param name="csLayerName"></param>
        /// <param name="nColorIndex"></param>
        /// <param name="cPoints"></param>
        /// <param name="cLinesEx"></param>
        /// <param name="cPointsBorder"></param>
        /// <param name="bIsBorder2d"></param>
        /// <param name="cPolysHidesEX"></param>
        /// <param name="dMaxLato"></param>
        /// <param name="bVerifyIntersect"></param>
        /// <param name="bProcessViewPoint"></param>
        /// <param name="bDrawDirect"></param>
        /// <param name="bNoPeel"></param>
        /// <returns></returns>
        public AnpCommon.Status TriangulateF(string csLayerName, short nColorIndex, 
            List<Point3d> cPoints, List<AnpLine> cLinesEx, List<Point3d> cPointsBorder,
            bool bIsBorder2d,
            List<List<Point3d>> cPolysHidesEX,
            double dMaxLato, bool bVerifyIntersect, ref List<AcadEntity> cEntitiesList,
            bool bProcessViewPoint = true, bool bDrawDirect = false, bool bNoPeel = false)
        {
            //Verify if there are Points to create the Terrain
            if (cPoints == null)
                cPoints = new List<Point3d>();

            // With neither points nor lines there is nothing to triangulate, so the progress bar
            // is closed and InvalidInput is returned before any document access.
            if (cPoints.Count == 0 && cLinesEx.Count == 0)
            {
                Program.AnpProgressBar.Close();
                return AnpCommon.Status.InvalidInput;
            }

            // Null border and hole lists become empty lists, so the later loops and Count checks
            // need no null tests.
            if (cPointsBorder == null)
                cPointsBorder = new List<Point3d>();
            if (cPolysHidesEX == null)
                cPolysHidesEX = new List<List<Point3d>>();

            // All three matrices start as identity, so with bProcessViewPoint false and
            // bDrawDirect false no coordinate is transformed anywhere in the method.
            Matrix3d PCSToWCS = Matrix3d.Identity;
            Matrix3d DrawViewpoint = Matrix3d.Identity;
            Matrix3d PCSToViewpoint = Matrix3d.Identity;

            // PCSToWCS is the current UCS-to-world matrix, and its inverse maps world input into
            // UCS coordinates, so the triangulation and the hole tests below work in UCS
            // coordinates.
            if (bProcessViewPoint == true)
            {
                PCSToWCS = Application.DocumentManager.MdiActiveDocument.Editor.CurrentUserCoordinateSystem;
                PCSToViewpoint = PCSToWCS.Inverse();
            }

            // Faces are drawn through DrawViewpoint. With bDrawDirect it is the current UCS even
            // when bProcessViewPoint is false, so untransformed input is still placed as
            // UCS-relative coordinates. Otherwise it equals PCSToWCS, which maps the triangles
            // back to world. The polyface path uses PCSToWCS in either case.
            if (bDrawDirect == true)
                DrawViewpoint = Application.DocumentManager.MdiActiveDocument.Editor.CurrentUserCoordinateSystem;
            else
                DrawViewpoint = PCSToWCS;


            //Convierte las Coord del Mundo a las Coord del CurUCS
            AnpUtil.TransformBy(ref cPoints, PCSToViewpoint);

            // Each breakline is transformed into the same frame as the points before it is
            // collected; the lines later supply both vertices and constraint segments.
            List<AnpLine> cAllLines = new List<AnpLine>();
            foreach (AnpLine cAnpLine in cLinesEx)
            {
                cAnpLine.TrasformBy(PCSToViewpoint);
                cAllLines.Add(cAnpLine);
            }

            // Hole polygons are rebuilt point by point into new lists in the UCS frame, so the
            // caller's point lists are left unchanged.
            List<List<Point3d>> cPolysHidesTemp = new List<List<Point3d>>();
            List<Point3d> cPolyHide;
            foreach (List<Point3d> cPolyHideEx in cPolysHidesEX)
            {
                cPolyHide = new List<Point3d>();
                foreach (Point3d cPoint in cPolyHideEx)
                {
                    cPolyHide.Add(cPoint.TransformBy(PCSToViewpoint));
                }
                cPolysHidesTemp.Add(cPolyHide);
            }

            // Border points are transformed and then deduplicated, so a first point repeated at
            // the end does not add a zero-length closing segment.
            AnpUtil.TransformBy(ref cPointsBorder, PCSToViewpoint);
            cPointsBorder = cPointsBorder.Distinct().ToList();

            // This setting chooses the output: false inserts one face per triangle, true collects
            // vertices for a single polyface mesh.
            bool bDrawPolyGonMesh = Settings.Default.g_bCreatePolyFace;

            // On the polyface path, cPtsPolyGonMesh holds three vertices per kept triangle. The
            // three index lists hold the 1-based positions of each triangle's first, second and
            // third vertex.
            List<ObjectId> cEntitiesToGroup = new List<ObjectId>();
            List<Point3d> cPtsPolyGonMesh = new List<Point3d>();
            List<int> cVertexPLyMesh = new List<int>();
            List<int> cVertexPLyMesh2 = new List<int>();
            List<int> cVertexPLyMesh3 = new List<int>();
            Document cActiveDocument = Application.DocumentManager.MdiActiveDocument;
            // The document stays locked for the whole run because layers and model space are
            // written. Exceptions that the inner handlers do not catch end up in the outer catch
            // and give Error.
            using (DocumentLock cLockDoc = cActiveDocument.LockDocument())
            {
                try
                {
                    ObjectId idLayerRed;
                    // The layer is created only when it is missing, with nColorIndex as its color.
                    if (AnpLayerMng.Exist(csLayerName) == false)
                    {
                        AnpLayerMng.Create(csLayerName, true, Color.FromColorIndex(ColorMethod.ByLayer, nColorIndex), false, out idLayerRed);
                        AnpLayerMng.Modify(csLayerName, false, false, Color.FromColorIndex(ColorMethod.ByLayer, nColorIndex), true); // Fuerza todas las propiedades necesarias para hacer un Hatch.
                    }

                    //Script de Triangulacion
                    cAllLines = cAllLines.OrderBy(o => o.GetLenght()).ToList();

                    //Make All the Points in the Selection                    
                    foreach (AnpLine cLine in cAllLines)
                    {
                        // Breakline endpoints are added to the point set so every constraint
                        // segment starts and ends at an inserted vertex.
                        cPoints.Add(cLine.PointStart);
                        cPoints.Add(cLine.PointEnd);
                    }

                    //Make All points of the Polygon
                    foreach (Point3d cPointBorder in cPointsBorder)
                    {
                        cPoints.Add(cPointBorder);
                    }

                    //Insert All the holes
                    foreach (List<Point3d> cPolyHider in cPolysHidesTemp)
                    {
                        foreach (Point3d cPointHold in cPolyHider)
                            cPoints.Add(cPointHold);
                    }

                    // One Distinct over the merged set removes points shared between input points,
                    // line ends, border and holes, so each vertex is sent to the triangulator
                    // once.
                    cPoints = cPoints.Distinct().ToList();

                    //Triangulation Object
                    Fade25DNet.Fade25DNet.TrCreate();

                    //Make All pointsw
                    foreach (Point3d cPoint in cPoints)
                    {
                        // All of the following calls work on the triangulation object opened by
                        // TrCreate: vertices first, then constraint, border and hole segments, and
                        // TrTriangulate last.
                        Fade25DNet.Fade25DNet.TrSetPoint(cPoint.X, cPoint.Y, cPoint.Z);
                    }

                    //Make the constraint segments
                    foreach (AnpLine cLine in cAllLines)
                    {
                        // Breaklines go in as constraint segments in the length order set above,
                        // shortest first.
                        Fade25DNet.Fade25DNet.TrSetVincleSeg(cLine.PointStart.X, cLine.PointStart.Y, cLine.PointStart.Z, cLine.PointEnd.X, cLine.PointEnd.Y, cLine.PointEnd.Z);
                    }

                    // cPolyline3d stays null when there is no border; later only its reference is
                    // checked, to tell whether border input was given.
                    Polyline3d cPolyline3d = null;
                    // A border needs at least four distinct points; with three or fewer no border
                    // segment is set.
                    if (cPointsBorder.Count > 3)
                    {
                        // The Polyline3d is built closed and is never added to the database. It
                        // serves only for the Closed check and is disposed right after.
                        Point3dCollection cPts3dColl = new Point3dCollection(cPointsBorder.ToArray());
                        cPolyline3d = new Polyline3d(Poly3dType.SimplePoly, cPts3dColl, true);
                        //Make the Polygon Border
                        if (cPolyline3d.Closed)
                        {
                            Point3d cPoint4d = new Point3d();
                            Point3d cPoint4d2 = new Point3d();
                            // Consecutive points give n-1 segments, and the segment after the loop
                            // closes the ring. For four points that is 0-1, 1-2, 2-3, then 3-0.
                            for (int nCount = 0; nCount < cPts3dColl.Count - 1; nCount++)
                            {
                                cPoint4d = cPts3dColl[nCount];
                                cPoint4d2 = cPts3dColl[nCount + 1];

                                Fade25DNet.Fade25DNet.TrSetBorderSeg(cPoint4d.X, cPoint4d.Y, cPoint4d.Z, cPoint4d2.X, cPoint4d2.Y, cPoint4d2.Z);
                            }
                            cPoint4d = cPts3dColl[cPts3dColl.Count - 1];
                            cPoint4d2 = cPts3dColl[0];
                            Fade25DNet.Fade25DNet.TrSetBorderSeg(cPoint4d.X, cPoint4d.Y, cPoint4d.Z, cPoint4d2.X, cPoint4d2.Y, cPoint4d2.Z);
                        }
                        cPolyline3d.Dispose();
                    }

                    //Make the Holes
                    int nCountPolys = 0;
                    Polyline3d cPolyLine3d2;
                    foreach (List<Point3d> cPolyHideTemp in cPolysHidesTemp)
                    {
                        // Holes with three or fewer points send no segments to the triangulator,
                        // though they still take part in the barycenter test below.
                        if (cPolyHideTemp.Count > 3)
                        {
                            Point3dCollection cPts3dColl = new Point3dCollection(cPolyHideTemp.ToArray());
                            cPolyLine3d2 = new Polyline3d(Poly3dType.SimplePoly, cPts3dColl, true);

                            Point3d cPoint_1;
                            Point3d cPoint_2;
                            // Each consecutive pair gives one hole segment, so a list of n points
                            // yields n-1 segments. TrAddHoleSeg is then called once after each
                            // hole's segments.
                            for (int nCount = 0; nCount < cPts3dColl.Count - 1; nCount++)
                            {
                                cPoint_1 = cPts3dColl[nCount];
                                cPoint_2 = cPts3dColl[nCount + 1];

                                //Set the Polyline
                                Fade25DNet.Fade25DNet.TrSetHoleSeg(cPoint_1.X, cPoint_1.Y, cPoint_1.Z, cPoint_2.X, cPoint_2.Y, cPoint_2.Z);
                            }
                            Fade25DNet.Fade25DNet.TrAddHoleSeg();
                        }
                        nCountPolys++;
                    }

                    Fade25DNet.Fade25DNet.TrSetGenerateMesh(false);
                    // Do the Triangulation
                    if (Fade25DNet.Fade25DNet.TrTriangulate() != Fade25DNet.Status.SUCCESS)
                    {
                        // A failed triangulation throws here, and the outer catch turns it into an
                        // editor message and an Error result.
                        throw new Exception("Incorrect Mesh");
                    }

                    // nCount3 is the triangle count before hole filtering; it bounds the loop and
                    // sets the progress bar range.
                    int nCount3 = Fade25DNet.Fade25DNet.TrGetTrianglesCount();

                    #region For Optimization of verify if a Triangle is in a polyHide
                    // One bounding rectangle per hole, taken from the hole's minimum and maximum X
                    // and Y, in the same order as cPolysHidesTemp so index nCountHide picks both.
                    List<AnpRectangle> cPolyHideRectangle = new List<AnpRectangle>();
                    for (int nCountTri = 0; nCountTri < cPolysHidesTemp.Count; nCountTri++)
                    {
                        List<Point3d> cPolyHide2 = cPolysHidesTemp[nCountTri];
                        double dMax_x = AnpUtil.GetMaxPointX(cPolyHide2).X;
                        double dMin_x = AnpUtil.GetMinPointX(cPolyHide2).X;
                        double dMax_y = AnpUtil.GetMaxPointY(cPolyHide2).Y;
                        double dMin_y = AnpUtil.GetMinPointY(cPolyHide2).Y;

                        cPolyHideRectangle.Add(new AnpRectangle(dMax_x, dMin_x, dMax_y, dMin_y));
                    }
                    #endregion

                    //Generate Mesh or Faces
                    if (bDrawPolyGonMesh == false)
                    {
                        // Progress is shown per triangle only in face mode; with the polyface
                        // setting the bar is not reset here.
                        Program.ProgressBarChanged(AnpCustomResource.msgDrawTrianglesInProgr, true, nCount3); // W_INTERPOLATION_WHITOUT_OCTREE
                    }

                    // The coordinate variables are reused as ref outputs for every triangle read.
                    int nCountFaces = 0;
                    double dX1 = 0, dY1 = 0, dZ1 = 0;
                    double dX2 = 0, dY2 = 0, dZ2 = 0;
                    double dX3 = 0, dY3 = 0, dZ3 = 0;
                    // One transaction covers all inserted faces. It is committed after the loop
                    // and on cancel, but not when an insert fails or an exception occurs.
                    using (Transaction cTransaction = cActiveDocument.Database.TransactionManager.StartTransaction())
                    {
                        using (BlockTable cBlockTable = (BlockTable)cTransaction.GetObject(cActiveDocument.Database.BlockTableId, OpenMode.ForWrite))
                        {
                            using (BlockTableRecord cBlockTableRecord = (BlockTableRecord)cTransaction.GetObject(cBlockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite))
                            {
                                // lbl is the running 1-based vertex number for the polyface index
                                // lists and grows by three per kept triangle.
                                int lbl = 0;
                                try
                                {
                                    for (int nCountTri = 0; nCountTri < nCount3; nCountTri++) //Taking the Triangles
                                    {
                                        // Cancel is checked before each triangle. The transaction
                                        // is committed first, so faces already inserted stay in
                                        // the drawing even though Error is returned.
                                        if (Program.AnpProgressBar.CancelExecute == true)
                                        {
                                            cTransaction.Commit();
                                            Program.AnpProgressBar.Close(); // If cancel.
                                            return AnpCommon.Status.Error;
                                        }

                                        if (bDrawPolyGonMesh == false)
                                        {
                                            Program.ProgressBarChanged2(AnpCustomResource.msgDrawTrianglesInProgr, false, nCountTri);
                                        }

                                        // Vertices 0, 1 and 2 of triangle nCountTri are read into
                                        // the shared coordinates and copied into points right
                                        // away, because the next call overwrites them.
                                        Fade25DNet.Fade25DNet.TrGetVtxTriangleAt(nCountTri, 0, ref dX1, ref dY1, ref dZ1);
                                        Point3d cPoint_1_clossProduct = new Point3d(dX1, dY1, dZ1);
                                        Fade25DNet.Fade25DNet.TrGetVtxTriangleAt(nCountTri, 1, ref dX2, ref dY2, ref dZ2);
                                        Point3d cPoint_2_clossProduct = new Point3d(dX2, dY2, dZ2);
                                        Fade25DNet.Fade25DNet.TrGetVtxTriangleAt(nCountTri, 2, ref dX3, ref dY3, ref dZ3);
                                        Point3d cPoint_3_clossProduct = new Point3d(dX3, dY3, dZ3);

                                        Point3d cPtBaricentro = new Point3d();
                                        // The barycenter is computed only when a border or holes
                                        // exist; otherwise it stays at the origin and the hole
                                        // loop below has nothing to check.
                                        if (cPolyline3d != null || cPolysHidesTemp.Count > 0)
                                        {
                                            cPtBaricentro = AnpUtil.GetBaricentro(cPoint_1_clossProduct, cPoint_2_clossProduct, cPoint_3_clossProduct);
                                        }

                                        Point2d cPoint2d_1 = new Point2d(cPoint_1_clossProduct.X, cPoint_1_clossProduct.Y);
                                        Point2d cPoint2d_2 = new Point2d(cPoint_2_clossProduct.X, cPoint_2_clossProduct.Y);
                                        Point2d cPoint2d_3 = new Point2d(cPoint_3_clossProduct.X, cPoint_3_clossProduct.Y);

                                        bool bContinue = false;
                                        List<Point3d> cPolyHildeToCheck = new List<Point3d>();
                                        cPolyHildeToCheck.Add(cPoint_1_clossProduct);
                                        cPolyHildeToCheck.Add(cPoint_2_clossProduct);
                                        cPolyHildeToCheck.Add(cPoint_3_clossProduct);
                                        cPolyHildeToCheck.Add(cPoint_1_clossProduct);

                                        // A triangle is dropped as soon as its barycenter falls
                                        // inside any hole polygon; empty hole lists are skipped.
                                        for (int nCountHide = 0; nCountHide < cPolysHidesTemp.Count; nCountHide++)
                                        {
                                            List<Point3d> cPolyHide2 = cPolysHidesTemp[nCountHide];
                                            if (cPolyHide2.Count == 0)
                                                continue;

                                            AnpRectangle cAnpRecPoly = cPolyHideRectangle[nCountHide];

                                            // Example: for a square hole from (0,0) to (10,10),
                                            // the triangle (1,1),(4,1),(1,4) has barycenter (2,2).
                                            // If PointInPolygon2 reports it inside, bContinue is
                                            // set and no face is made; a triangle with barycenter
                                            // (12,2) would be kept.
                                            if (AnpUtil.PointInPolygon2(cPtBaricentro, cPolyHide2))
                                            {
                                                bContinue = true;
                                                break;
                                            }
                                        }

                                        if (bContinue == false)
                                        {
                                            if (bDrawPolyGonMesh == false)
                                            {
                                                ObjectId ObjIdFace;
                                                // Face corners are passed in the order 2, 3, 1, each
                                                // mapped by DrawViewpoint. This is a rotation of 1,
                                                // 2, 3, so the triangle's winding is unchanged.
                                                if (AnpFacesMng.InsertFace(cPoint_2_clossProduct.TransformBy(DrawViewpoint),
                                                                           cPoint_3_clossProduct.TransformBy(DrawViewpoint),
                                                                           cPoint_1_clossProduct.TransformBy(DrawViewpoint),
                                                                           csLayerName, cActiveDocument.Database, cBlockTableRecord,
                                                                           out ObjIdFace) == false)
                                                {
                                                    // A failed insert closes the progress bar and
                                                    // returns Error without committing, so the faces
                                                    // from this pass are discarded.
                                                    Program.AnpProgressBar.Close();
                                                    return AnpCommon.Status.Error;
                                                }
                                                // Face ids are kept for the optional export step
                                                // that runs after this transaction.
                                                cEntitiesToGroup.Add(ObjIdFace);
                                            }
                                            else
                                            {
                                                // IsPointLeft decides the winding: the vertices go
                                                // in as 1,2,3 or 1,3,2, so each triangle is stored
                                                // in the orientation that test selects. They are
                                                // mapped with PCSToWCS, not DrawViewpoint.
                                                if (AnpUtil.IsPointLeft(cPoint_1_clossProduct, cPoint_2_clossProduct, cPoint_3_clossProduct))
                                                {
                                                    cPtsPolyGonMesh.Add(cPoint_1_clossProduct.TransformBy(PCSToWCS));
                                                    cPtsPolyGonMesh.Add(cPoint_2_clossProduct.TransformBy(PCSToWCS));
                                                    cPtsPolyGonMesh.Add(cPoint_3_clossProduct.TransformBy(PCSToWCS));
                                                }
                                                else
                                                {
                                                    cPtsPolyGonMesh.Add(cPoint_1_clossProduct.TransformBy(PCSToWCS));
                                                    cPtsPolyGonMesh.Add(cPoint_3_clossProduct.TransformBy(PCSToWCS));
                                                    cPtsPolyGonMesh.Add(cPoint_2_clossProduct.TransformBy(PCSToWCS));
                                                }

                                                // Each kept triangle gets three new vertices and no
                                                // vertex is shared. The k-th kept triangle, counting
                                                // from 0, gets indices 3k+1, 3k+2 and 3k+3, so the
                                                // second one gets 4, 5 and 6.
                                                cVertexPLyMesh.Add(++lbl);
                                                cVertexPLyMesh2.Add(++lbl);
                                                cVertexPLyMesh3.Add(++lbl);
                                            }
                                            nCountFaces++;
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // A failure part way through is reported and the method
                                    // returns before Commit, so faces from this pass are not kept.
                                    AnpPromptMng.EditorWriteMessage(ex.Message);
                                    Program.AnpProgressBar.Close();
                                    return AnpCommon.Status.Error;
                                }
                            }
                        }
                        // Reached only after every triangle has been processed with no cancel and
                        // no failure.
                        cTransaction.Commit();
                    }

                    // The polyface mesh is drawn after the face transaction has been committed,
                    // from the collected world-space vertices and index lists.
                    if (bDrawPolyGonMesh == true)
                    {
                        AcadPolyfaceMesh cPoliFaceMesh = AnpPromptMng.DrawPolyFaceMesh(cPtsPolyGonMesh, cVertexPLyMesh, cVertexPLyMesh2, cVertexPLyMesh3, csLayerName); //W_INTERPOLATION_WHITOUT_OCTREE  
                        if (m_bGetEntitiesTriangle == true)
                            cEntitiesList.Add(cPoliFaceMesh as AcadEntity);
                    }



                    // A second lock on the active document covers reading back the faces and
                    // resetting the layer.
                    Document cDocumentActive = Application.DocumentManager.MdiActiveDocument;
                    using (DocumentLock cLockDoc2 = cDocumentActive.LockDocument())  // W_INTERPOLATION_WHITOUT_OCTREE
                    {
                        try
                        {
                            // Only face mode fills cEntitiesToGroup, so in polyface mode this loop
                            // adds nothing and only the mesh added above is returned.
                            if (m_bGetEntitiesTriangle == true)
                            {
                                //Export the Faces
                                using (Transaction cTransaction = cDocumentActive.Database.TransactionManager.StartTransaction())
                                {
                                    int nTotalTri = cEntitiesToGroup.Count;
                                    Program.ProgressBarChanged(AnpCustomResource.m_msgReadEntitiesProgr, true, nTotalTri); //Only for UI in W_INTERPOLATION_WHITOUT_OCTREE
                                    int nCount = 0;
                                    foreach (ObjectId cIdFace in cEntitiesToGroup)
                                    {
                                        // Below 10000 faces the bar updates for every face. From
                                        // 10000 on, nCount is incremented and the bar updates on
                                        // every 1000th face, e.g. at 1000, 2000 and so on.
                                        if (nTotalTri < 10000 || (++nCount) % 1000 == 0)
                                        {
                                            Program.ProgressBarChanged2(AnpCustomResource.m_msgReadEntitiesProgr + " (" + nCount.ToString() + AnpCustomResource.lblOf + nTotalTri.ToString() + ")", false, nCount); //Only for UI in W_INTERPOLATION_WHITOUT_OCTREE
                                        }
                                        // Each face is opened in this transaction, its COM object
                                        // is appended to the caller's list, and the managed
                                        // wrapper is then disposed.
                                        DBObject cTr;
                                        AnpPromptMng.GetEntityById(cIdFace, cTransaction, out cTr);
                                        cEntitiesList.Add(cTr.AcadObject as AcadEntity);
                                        cTr.Dispose();
                                    }
                                    cEntitiesToGroup = null;
                                    cTransaction.Commit();
                                }
                            }

                            //Unlock The Layer
                            AnpLayerMng.Modify(csLayerName, false, false, Color.FromColorIndex(ColorMethod.ByLayer, nColorIndex), false);
                            // Ok is returned only after the export, when enabled, and the layer
                            // reset have both completed.
                            return AnpCommon.Status.Ok;
                        }
                        catch (Exception ex)
                        {
                            // Errors from the export or the layer reset are shown with
                            // AnpMessageError and give Error.
                            AnpCommon.AnpMessageError(ex.Message);
                            return AnpCommon.Status.Error;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Catches failures from layer setup, triangulation (including the Incorrect
                    // Mesh exception) and polyface drawing, writes the message to the editor and
                    // closes the progress bar.
                    AnpPromptMng.EditorWriteMessage(ex.Message);
                    Program.AnpProgressBar.Close();
                    return AnpCommon.Status.Error;
                }
            }
        }
    }
    #endregion
}
