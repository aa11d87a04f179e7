/*
 * Samples elevations on two triangulated surfaces, a model one and a project one, at a set of plan
 * points, and builds flat surfaces and named prism volumes. The two sampling methods lay a grid of
 * 20-unit square cells over the extents. For each cell they keep the faces GetGroupEntities
 * returns and the points lying in or on the cell, then look each point up on those faces. Points
 * no cell can resolve are written to the writer and recorded with -9999, and border points are
 * sampled last against the full face lists, with results returned through two Hashtables keyed by
 * plan point. The surface builders flatten outlines to one elevation before triangulating, and
 * VolumePrismaEX names a new volume, computes it through VolumePrisma and stores its results as
 * XData.
 */
using ZenriTra.Properties;
using System;
using System.Collections;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices; 
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Interop.Common;
using System.IO;

namespace ZenriTra
{
    partial class AnpSurfacesMng
    {

        /// <summary>
        /// Fills cPointsModelHt and cPointsProjHt with the elevation of each point of cPointsList
        /// and cPointsBorder on the model and project faces, and draws the sampled points as 3D
        /// points on two layers. With bIsHorizontal set, every project elevation is dQuotaHoriz and
        /// the project faces are never queried.
        /// </summary>
        private void GetQuotePointsTr(Point3d cPXMax, 
                Point3d cPXMin, Point3d cPYMax, Point3d cPYMin,
                List<AnpEntity> cFacesModelList, List<AnpEntity> cFacesProjList,
                List<Point3d> cPointsList,
                List<Point3d> cPointsBorder, bool bIsHorizontal, double dQuotaHoriz, ref StreamWriter writer, out Hashtable cPointsModelHt, out Hashtable cPointsProjHt)
        {
            cPointsModelHt = new Hashtable();
            cPointsProjHt = new Hashtable();
            List<Point3d> oPointsModel = new List<Point3d>();
            List<Point3d> oPointsProj = new List<Point3d>();

            // Cell side in drawing units; smaller cells mean fewer faces per lookup but more cells
            // to build.
            double dCellSide = 20;
            double dDiffX = cPXMax.X - cPXMin.X; ;
            double dDiffY = cPYMax.Y - cPYMin.Y;
            // One cell is added past the floor so the grid reaches or passes the max edge: a width
            // of 45 gives (int)2.25 + 1 = 3 cells spanning 0 to 60 from cPXMin.X, and a width of
            // exactly 40 also gives 3 cells, the last lying beyond the extents.
            int nXCount = (int)(dDiffX / dCellSide) + 1;
            int nYCount = (int)(dDiffY / dCellSide) + 1;
            // The progress maximum is larger than the cell count: a 3 by 3 grid sets 16 while the
            // loop below reports 1 to 9.
            Program.AnpProgressBar.InizializeProgressBar(AnpCustomResource.msgReadQuoteProgr, (nXCount + 1) * (nYCount + 1));


            // Face subsets and point lists share one key, the 1-based cell counter nProg, so the
            // second phase reads all three tables with the same key.
            Hashtable oEntitiesModelHt = new Hashtable();
            Hashtable oEntitiesProjHt = new Hashtable();
            //creo quadrati intersezione
                Hashtable oPointsHt = new Hashtable();
            double dX1, dX2, dY1;
            double dY2 = 0;

            int nProg = 0;

            for (int m = 0; m < nXCount; m++)
            {
                for (int n = 0; n < nYCount; n++)
                {
                    nProg++;
                    Program.ProgressBarChanged(AnpCustomResource.msgReadQuoteProgr, false, nProg);

                    dX1 = cPXMin.X + (m * dCellSide); dX2 = cPXMin.X + ((m + 1) * dCellSide);
                    // dY1 and dY2 are the lower and upper Y of the cell.
                    dY1 = cPYMin.Y + (n * dCellSide); dY2 = cPYMin.Y + ((n + 1) * dCellSide);
                    // Closed ring of five vertices at Z 0, the first repeated at the end; it
                    // filters faces through GetGroupEntities and serves as the polygon for the
                    // point tests.
                    List<Point3d> oPointsQuadro = new List<Point3d>();
                    oPointsQuadro.Add(new Point3d(dX1, dY1, 0));
                    oPointsQuadro.Add(new Point3d(dX2, dY1, 0));
                    oPointsQuadro.Add(new Point3d(dX2, dY2, 0));
                    oPointsQuadro.Add(new Point3d(dX1, dY2, 0));
                    oPointsQuadro.Add(new Point3d(dX1, dY1, 0));
                    List<AnpEntity> oFaceModelList;
                    // Only the faces returned for this cell are searched later, so each point is
                    // matched against a small subset instead of the whole surface.
                    GetGroupEntities(cFacesModelList, oPointsQuadro, out oFaceModelList);
                    oEntitiesModelHt.Add(nProg, oFaceModelList);



                    List<AnpEntity> oFaceProjList;
                    GetGroupEntities(cFacesProjList, oPointsQuadro, out oFaceProjList);
                    oEntitiesProjHt.Add(nProg, oFaceProjList);

                    //cerco punti interni al quadrato
                    List<Point3d> cPointsIn = new List<Point3d>();
                    // A point on a shared edge or corner passes the on-polygon test in up to four
                    // cells and is listed in each of them.
                    foreach (Point3d oPt in cPointsList)
                    {
                        if (AnpUtil.PointInPolygon(oPt, oPointsQuadro))
                            cPointsIn.Add(oPt);
                        else if (AnpUtil.PointOnPolygon(oPt, oPointsQuadro))
                            cPointsIn.Add(oPt);
                    }
                    oPointsHt.Add(nProg, cPointsIn);

                }
            }

            Program.AnpProgressBar.SetProgressBarPrincValue(1);
            Program.ProgressBarChanged(AnpCustomResource.msgReadPointsInProgr, true, oPointsHt.Keys.Count);

            List<Point3d> outFacesNullModelPt = new List<Point3d>();
            List<Point3d> outFacesNullProjPt = new List<Point3d>();
            int nProgPrinc = 0;
            double dRes = 0;
            // Keys come back in Hashtable order, not insertion order; this affects only which cell
            // first looks up a point shared by several cells.
            foreach (int nProgFace in oPointsHt.Keys)
            {
                Program.ProgressBarChanged(AnpCustomResource.msgReadPointsInProgr, false, nProgPrinc++);
                List<Point3d> cPointsZ = (List<Point3d>)oPointsHt[nProgFace];

                List<AnpEntity> oFaceModelList = (List<AnpEntity>)oEntitiesModelHt[nProgFace];
                List<AnpEntity> oFaceProjList = (List<AnpEntity>)oEntitiesProjHt[nProgFace];
                foreach (Point3d oPoint in cPointsZ)
                {
                    // A point already stored by an earlier cell is skipped, so shared-edge points
                    // are resolved once.
                    if (!cPointsModelHt.Contains(oPoint))
                    {
                        dRes = AnpFacesMng.FindElevation(oFaceModelList, oPoint);
                        // -9999 is treated as no elevation: the point is queued in
                        // outFacesNullModelPt instead of stored, so a later cell sharing it can
                        // still look it up with its own faces and store a real value.
                        if (dRes == -9999 && !outFacesNullModelPt.Contains(oPoint))
                            outFacesNullModelPt.Add(oPoint);
                        else
                        {
                            cPointsModelHt.Add(oPoint, dRes);
                            oPointsModel.Add(new Point3d(oPoint.X, oPoint.Y, dRes));
                        }
                    }

                    if (!cPointsProjHt.Contains(oPoint))
                    {
                        // A horizontal project surface needs no lookup; every point gets the fixed
                        // dQuotaHoriz.
                        if (bIsHorizontal)
                            dRes = dQuotaHoriz;
                        else
                            dRes = AnpFacesMng.FindElevation(oFaceProjList, oPoint);

                        if (dRes == -9999 && !outFacesNullProjPt.Contains(oPoint))
                            outFacesNullProjPt.Add(oPoint);
                        else
                        {
                            cPointsProjHt.Add(oPoint, dRes);
                            oPointsProj.Add(new Point3d(oPoint.X, oPoint.Y, dRes));
                        }
                    }
                }
            }

            // Handles points queued as unresolved on the model surface.
            Program.ProgressBarChanged(AnpCustomResource.msgReadPointsInProgr + "...terreno", true, outFacesNullModelPt.Count);
            int nProgSec = 0;
            string csData = string.Empty;
            foreach (Point3d oPoint in outFacesNullModelPt)
            {
                Program.ProgressBarChanged(AnpCustomResource.msgReadPointsInProgr + "...terreno", false, nProgSec);

                csData = Math.Round(oPoint.X, 2).ToString() + ", " + Math.Round(oPoint.Y, 2).ToString() + ", " + Math.Round(oPoint.Z, 2).ToString();
                // Points that got an elevation from another cell after being queued are already in
                // the table and skipped, so only points no cell resolved are stored with -9999 and
                // reported.
                if (!cPointsModelHt.Contains(oPoint))
                {
                    cPointsModelHt.Add(oPoint, -9999);
                    // Each report line joins four fields with @@: the tag PUNTO, the plan position
                    // rounded to two decimals with Z written as 0.0, the terrain message, and the
                    // point's default string form; 12.346 appears as 12.35, formatted with the
                    // current culture.
                    writer.WriteLine("PUNTO@@" + "(" + Math.Round(oPoint.X, 2).ToString() + "," + Math.Round(oPoint.Y, 2).ToString() + ",0.0)" + "@@Punto a Quota non definita sulla superficie del terreno@@" + oPoint);
                }

            }

            Program.ProgressBarChanged(AnpCustomResource.msgReadPointsInProgr + "...progetto", true, outFacesNullProjPt.Count);
            nProgSec = 0;
            foreach (Point3d oPoint in outFacesNullProjPt)
            {
                Program.ProgressBarChanged(AnpCustomResource.msgReadPointsInProgr + "...progetto", false, nProgSec);

                csData = Math.Round(oPoint.X, 2).ToString() + ", " + Math.Round(oPoint.Y, 2).ToString() + ", " + Math.Round(oPoint.Z, 2).ToString();
                // Same rule as the model loop: a point stored since it was queued is not reported.
                if (!cPointsProjHt.Contains(oPoint))
                {
                    cPointsProjHt.Add(oPoint, -9999);
                    // The project line differs from the model line only in its message text.
                    writer.WriteLine("PUNTO@@" + "(" + Math.Round(oPoint.X, 2).ToString() + "," + Math.Round(oPoint.Y, 2).ToString() + ",0.0)" + "@@Punto a Quota non definita sulla superficie di progetto@@" + oPoint);
                }

            }

            Program.ProgressBarChanged(AnpCustomResource.msgReadPointsInProgr + "...contorno", true, cPointsBorder.Count);
            int nProgEdge = 0;
            double dDEMElevation = 0;
            // Border points are not binned into cells, so they are looked up against the full face
            // lists; a border point that also appears in cPointsList keeps the value found for it
            // earlier.
            foreach (Point3d oPoint in cPointsBorder)
            {
                Program.ProgressBarChanged(AnpCustomResource.msgReadPointsInProgr + "...contorno " + nProgEdge + "/" + cPointsBorder.Count, false, nProgEdge);


                if (!cPointsModelHt.Contains(oPoint))
                {
                    dDEMElevation = AnpFacesMng.FindElevation(cFacesModelList, oPoint);

                    // The result is stored and drawn as returned, without the -9999 test used for
                    // grid points, and nothing is written to the report.
                    cPointsModelHt.Add(oPoint, dDEMElevation);
                    oPointsModel.Add(new Point3d(oPoint.X, oPoint.Y, dDEMElevation));
                }



                if (!cPointsProjHt.Contains(oPoint))
                {
                    // As for grid points, a horizontal project surface uses dQuotaHoriz instead of
                    // a lookup.
                    if (bIsHorizontal)
                    {
                        dDEMElevation = dQuotaHoriz;
                    }
                    else
                    {
                        dDEMElevation = AnpFacesMng.FindElevation(cFacesProjList, oPoint);
                    }

                    cPointsProjHt.Add(oPoint, dDEMElevation);
                    oPointsProj.Add(new Point3d(oPoint.X, oPoint.Y, dDEMElevation));
                }
            }
            // The viewport matrix is handed to DrawPointsTr with each point list.
            AnpUtil.GetViewPortMatrix(out Matrix3d mat, out Matrix3d inverseMat);
            // Both layers are created before drawing so DrawPointsTr can place the model and
            // project points on them by name.
            AnpLayerMng.CreateTransaction("AN_POINTS_HASH_MODEL", out ObjectId layID);
            AnpLayerMng.CreateTransaction("AN_POINTS_HASH_PROJECT", out layID);
            // oPointsModel and oPointsProj hold the stored plan positions with the sampled
            // elevation as Z.
            AnpPointsMng.DrawPointsTr(oPointsModel, "AN_POINTS_HASH_MODEL", mat);
            AnpPointsMng.DrawPointsTr(oPointsProj, "AN_POINTS_HASH_PROJECT", mat);

        }

        /// <summary>
        /// Same grid binning, queueing and border pass as GetQuotePointsTr, but using
        /// FindElevation2, building no 3D point lists, drawing nothing, and sending no progress
        /// updates after the per-cell phase.
        /// </summary>
        private void GetQuotePoints2(Point3d cPXMax, Point3d cPXMin, Point3d cPYMax, Point3d cPYMin, List<AnpEntity> cFacesModelList, List<AnpEntity> cFacesProjList, List<Point3d> cPointsList,
            List<Point3d> cPointsBorder, bool bIsHorizontal, double dQuotaHoriz, ref StreamWriter writer, out Hashtable cPointsModelHt, out Hashtable cPointsProjHt)
        {
            cPointsModelHt = new Hashtable();
            cPointsProjHt = new Hashtable();
            double dCellSide = 20;
            double dDiffX = cPXMax.X - cPXMin.X; ;
            double dDiffY = cPYMax.Y - cPYMin.Y;
            //numero quadrati intersezione
            int nXCount = (int)(dDiffX / dCellSide) + 1;
            int nYCount = (int)(dDiffY / dCellSide) + 1;
            Program.AnpProgressBar.InizializeProgressBar(AnpCustomResource.msgReadQuoteProgr, (nXCount + 1) * (nYCount + 1));
            Hashtable oEntitiesModelHt = new Hashtable();
            Hashtable oEntitiesProjHt = new Hashtable();
            //creo quadrati intersezione
            Hashtable oPointsHt = new Hashtable();
            double dX1, dX2, dY1;
            double dY2 = 0;
            int nProg = 0;
            for (int m = 0; m < nXCount; m++)
            {
                for (int n = 0; n < nYCount; n++)
                {
                    nProg++;
                    Program.ProgressBarChanged(AnpCustomResource.msgReadQuoteProgr, false, nProg);

                    dX1 = cPXMin.X + (m * dCellSide); dX2 = cPXMin.X + ((m + 1) * dCellSide);
                    dY1 = cPYMin.Y + (n * dCellSide); dY2 = cPYMin.Y + ((n + 1) * dCellSide);
                    List<Point3d> oPointsQuadro = new List<Point3d>();
                    oPointsQuadro.Add(new Point3d(dX1, dY1, 0));
                    oPointsQuadro.Add(new Point3d(dX2, dY1, 0));
                    oPointsQuadro.Add(new Point3d(dX2, dY2, 0));
                    oPointsQuadro.Add(new Point3d(dX1, dY2, 0));
                    oPointsQuadro.Add(new Point3d(dX1, dY1, 0));
                    List<AnpEntity> oFaceModelList;
                    GetGroupEntities(cFacesModelList, oPointsQuadro, out oFaceModelList);
                    oEntitiesModelHt.Add(nProg, oFaceModelList);
                    List<AnpEntity> oFaceProjList;
                    GetGroupEntities(cFacesProjList, oPointsQuadro, out oFaceProjList);
                    oEntitiesProjHt.Add(nProg, oFaceProjList);

                    //cerco punti interni al quadrato
                    List<Point3d> cPointsIn = new List<Point3d>();
                    foreach (Point3d oPt in cPointsList)
                    {
                        if (AnpUtil.PointInPolygon(oPt, oPointsQuadro))
                            cPointsIn.Add(oPt);
                        else if (AnpUtil.PointOnPolygon(oPt, oPointsQuadro))
                            cPointsIn.Add(oPt);
                    }
                    oPointsHt.Add(nProg, cPointsIn);
                }
            }

            // Sets the main progress value to 2, where GetQuotePointsTr sets 1.
            Program.AnpProgressBar.SetProgressBarPrincValue(2);
            Program.ProgressBarChanged(AnpCustomResource.msgReadQuoteProgr, true, oPointsHt.Keys.Count);
            List<Point3d> outFacesNullModelPt = new List<Point3d>();
            List<Point3d> outFacesNullProjPt = new List<Point3d>();
            int nProgPrinc = 0;
            foreach (int nProgFace in oPointsHt.Keys)
            {
                Program.ProgressBarChanged(AnpCustomResource.msgReadQuoteProgr, false, nProgPrinc++);

                List<Point3d> cPointsZ = (List<Point3d>)oPointsHt[nProgFace];
                List<AnpEntity> oFaceModelList = (List<AnpEntity>)oEntitiesModelHt[nProgFace];
                List<AnpEntity> oFaceProjList = (List<AnpEntity>)oEntitiesProjHt[nProgFace];
                double dRes = 0;
                foreach (Point3d oPoint in cPointsZ)
                {
                    // A point already resolved by an earlier cell is skipped.
                    if (!cPointsModelHt.Contains(oPoint))
                    {
                        dRes = AnpFacesMng.FindElevation2(oFaceModelList, oPoint);
                        // A -9999 result is queued instead of stored, so a neighbouring cell
                        // sharing the point can still resolve it.
                        if (dRes == -9999 && !outFacesNullModelPt.Contains(oPoint))
                            outFacesNullModelPt.Add(oPoint);
                        else
                            cPointsModelHt.Add(oPoint, dRes);
                    }

                    if (!cPointsProjHt.Contains(oPoint))
                    {
                        // A horizontal project surface takes dQuotaHoriz for every point.
                        if (bIsHorizontal)
                            dRes = dQuotaHoriz;
                        else
                            dRes = AnpFacesMng.FindElevation2(oFaceProjList, oPoint);

                        if (dRes == -9999 && !outFacesNullProjPt.Contains(oPoint))
                            outFacesNullProjPt.Add(oPoint);
                        else
                            cPointsProjHt.Add(oPoint, dRes);
                    }
                }
            }

            //Gestione punti fuori tin
            foreach (Point3d oPoint in outFacesNullModelPt)
            {
                string csData = Math.Round(oPoint.X, 2).ToString() + ", " + Math.Round(oPoint.Y, 2).ToString() + ", " + Math.Round(oPoint.Z, 2).ToString();
                // Only points that no cell resolved are stored with -9999 and written to the
                // report.
                if (!cPointsModelHt.Contains(oPoint))
                {
                    cPointsModelHt.Add(oPoint, -9999);
                    writer.WriteLine("PUNTO@@" + "(" + Math.Round(oPoint.X, 2).ToString() + "," + Math.Round(oPoint.Y, 2).ToString() + ",0.0)" + "@@Punto a Quota non definita sulla superficie del terreno@@" + oPoint);
                }
            }

            foreach (Point3d oPoint in outFacesNullProjPt)
            {
                string csData = Math.Round(oPoint.X, 2).ToString() + ", " + Math.Round(oPoint.Y, 2).ToString() + ", " + Math.Round(oPoint.Z, 2).ToString();
                // Same check for the project surface, reported with its own message.
                if (!cPointsProjHt.Contains(oPoint))
                {
                    cPointsProjHt.Add(oPoint, -9999);
                    writer.WriteLine("PUNTO@@" + "(" + Math.Round(oPoint.X, 2).ToString() + "," + Math.Round(oPoint.Y, 2).ToString() + ",0.0)" + "@@Punto a Quota non definita sulla superficie di progetto@@" + oPoint);
                }
            }

            // Border points are looked up on the full face lists and stored as returned; a point
            // already sampled from cPointsList keeps its earlier value.
            foreach (Point3d oPoint in cPointsBorder)
            {
                double dDEMElevation = 0;


                if (!cPointsModelHt.Contains(oPoint))
                {
                    dDEMElevation = AnpFacesMng.FindElevation2(cFacesModelList, oPoint);
                    cPointsModelHt.Add(oPoint, dDEMElevation);
                }


                if (!cPointsProjHt.Contains(oPoint))
                {
                    if (bIsHorizontal)
                        dDEMElevation = dQuotaHoriz;
                    else
                        dDEMElevation = AnpFacesMng.FindElevation2(cFacesProjList, oPoint);

                    cPointsProjHt.Add(oPoint, dDEMElevation);
                }
            }
        }



        /// <summary>
        /// Moves every line to elevation dQuota and triangulates the flat set inside a transaction.
        /// Each line contributes both endpoints, so a vertex shared by consecutive lines appears
        /// twice in oPoints.
        /// </summary>
        public static void CreateSurfaceFromPoly2D(List<AnpLine> cLinesIn, double dQuota, string csLayer, short nColorIndex)
        {
            List<AnpLine> oLinesOut = new List<AnpLine>();
            List<Point3d> oPoints = new List<Point3d>();
            for (int n = 0; n < cLinesIn.Count; n++)
            {
                AnpLine oLine = cLinesIn[n];
                Point3d oP1 = new Point3d(oLine.PointStart.X, oLine.PointStart.Y, dQuota);
                Point3d oP2 = new Point3d(oLine.PointEnd.X, oLine.PointEnd.Y, dQuota);
                AnpLine oNLine = new AnpLine(oP1, oP2);
                oLinesOut.Add(oNLine);
                oPoints.Add(oP1);
                oPoints.Add(oP2);
            }

            List<AcadEntity> oLastFaces = new List<AcadEntity>();
            AnpTerrainMng oTinM = new AnpTerrainMng();
            try
            {
                // StopTransaction runs only if TriangulateTr returns normally; any exception rolls
                // the transaction back and is swallowed, so the caller gets no sign of failure.
                AnpTransactionMng.StartTransaction();
                oTinM.TriangulateTr(
                    csLayer, nColorIndex, oPoints, oLinesOut, null, false, null,
                    1000, true, ref oLastFaces, true, false, true);

                AnpTransactionMng.StopTransaction();
            }
            catch (Exception)
            {
                AnpTransactionMng.RollbackTransaction();
            }
        }

        /// <summary>
        /// Reads the polyline vertices, strips their elevation, lifts copies to dQuota and
        /// triangulates them with the segments between consecutive copies. Unlike the line-list
        /// overload it calls Triangulate outside any transaction and lets exceptions propagate.
        /// </summary>
        public static void CreateSurfaceFromPoly2D(ObjectId cPolyId, double dQuota, string csLayer, short nColorIndex)
        {
            // The elevation-free vertices in cPointsBorder are also passed to Triangulate
            // alongside the lifted points.
            List<Point3d> cPointsBorder = AnpPolylineMng.GetPoints3DFromPolyline(cPolyId);
            cPointsBorder = AnpPolylineMng.GetPoints3DNoElevation(cPointsBorder);
        

            List<Point3d> oPoints = new List<Point3d>();
            foreach (Point3d oPoint in cPointsBorder)
            {
                Point3d oPBorder = new Point3d(oPoint.X, oPoint.Y, dQuota);
                oPoints.Add(oPBorder);
            }

            List<AnpLine> cLinesV = new List<AnpLine>();
            // n vertices give n - 1 segments, so 4 vertices give 3; a closing segment from the
            // last vertex to the first exists only if the vertex list ends with the first point
            // again.
            for (int n = 1; n < oPoints.Count; n++)
            {
                AnpLine oLine = new AnpLine(oPoints[n - 1], oPoints[n]);
                cLinesV.Add(oLine);
            }

            List<AcadEntity> oLastFaces = new List<AcadEntity>();


            List<List<Point3d>> cIslands = null;
            AnpTerrainMng oTinM = new AnpTerrainMng();
            oTinM.Triangulate(
                csLayer, nColorIndex, oPoints, cLinesV, cPointsBorder, false, cIslands,
                1000, true, ref oLastFaces, true, false, false);
        }

        /// <summary>
        /// Triangulates the outline points with TriangulateEx, which fills cLastFaces, and draws
        /// those faces on csLayer; the points keep their own Z.
        /// </summary>
        public static void CreateSurfaceFromPoly(List<Point3d> cPointsBorder, string csLayer)
        {
            List<AnpLine> cLinesV = new List<AnpLine>();
            for (int n = 1; n < cPointsBorder.Count; n++)
            {
                AnpLine oLine = new AnpLine(cPointsBorder[n - 1], cPointsBorder[n]);
                cLinesV.Add(oLine);
            }

            List<AnpEntity> cLastFaces = new List<AnpEntity>();
            // TriangulateEx receives only the points; its first two arguments are null.
            AnpTerrainMng.TriangulateEx(null, null, cPointsBorder, ref cLastFaces);

            AnpTerrainMng.DrawFaces(cLastFaces, csLayer);
        }



        /// <summary>
        /// Creates a volume with a unique name, computes it from the border polyline and the two
        /// models through VolumePrisma, tags the resulting entity with XData and returns its
        /// ObjectId. The out values are set first so they are defined before VolumePrisma fills
        /// them.
        /// </summary>
        public ObjectId VolumePrismaEX(string csVolName, string csLayer, ObjectId cPolyBorderId, AnpModel cModel, AnpModel cModelProj, AnpVolumeType cType,
                        out string csVolumeName, out double dVolRiporto, out double dVolScavo, out double dArea2D, out bool bResult)
        {
            csVolumeName = string.Empty;
            dVolRiporto = 0;
            dVolScavo = 0;
            dArea2D = 0;
            bResult = false;

            List<AnpVolumeModel> cVolumes;
            Program.AnpDocument.Database.LoadVolumiFromDb(out cVolumes);
            // The suffix starts at the number of stored volumes and is incremented before each
            // test, so the first candidate is count + 1: with 3 stored volumes and csVolName V it
            // tries V4, then V5, until ExistVolume finds no match.
            int nVolIndex = cVolumes.Count;
            do
            {
                nVolIndex++;
            }
            while (ExistVolume(csVolName + nVolIndex.ToString(), cVolumes));

            csVolumeName = csVolName + nVolIndex.ToString();
            AnpVolumeModel oVolume = new AnpVolumeModel(csVolumeName, cType);

            // The new volume model's ObjectId is passed as VolumePrisma's first argument together
            // with the fixed option values used by this variant.
            ObjectId oVolumeId = VolumePrisma(oVolume.ObjectId, csVolumeName, csLayer, cPolyBorderId, cModel, cModelProj,
                            false, false, false, 1, 1, false, false, 0, true, out dVolRiporto, out dVolScavo, out dArea2D, out bResult, false);

            // Four XData entries under AnpCommon.AppXDataName record the type and the three
            // computed values as strings; double.ToString uses the current culture, so the decimal
            // separator follows the system settings.
            Program.AnpDocument.Database.SetXData(oVolumeId, AnpCommon.AppXDataName, "ANP_VOLUME_TAG", cType.ToString());
            Program.AnpDocument.Database.SetXData(oVolumeId, AnpCommon.AppXDataName, "ANP_VOLUME_RIPORTO", dVolRiporto.ToString());
            Program.AnpDocument.Database.SetXData(oVolumeId, AnpCommon.AppXDataName, "ANP_VOLUME_SCAVO", dVolScavo.ToString());
            Program.AnpDocument.Database.SetXData(oVolumeId, AnpCommon.AppXDataName, "ANP_VOLUME_AREA2D", dArea2D.ToString());

            return oVolumeId;
        }
    }
}
