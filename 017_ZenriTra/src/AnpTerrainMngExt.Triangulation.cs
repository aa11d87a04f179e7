/*
 * Builds terrain triangle faces in the active AutoCAD drawing with Triangle.NET from elevation
 * points, breaklines, a border and hole polygons, and filters existing faces against a border
 * polyline. The main Triangulate overload puts holes, scattered points, border segments and
 * breaklines into one InputGeometry, keeping each Z as the first vertex attribute. It triangulates
 * with the sweep-line algorithm and writes each triangle whose plan sides are all under the
 * maximum either as a separate face or into one polyface mesh. The other overload only turns hole
 * borders into point lists and delegates. AN_CheckForIntersection uses AnCheckLineDegen2d and
 * AN_SegIntersect to keep constraint lines that neither overlap nor cross a later line, and
 * CreaSurfaceTriangleBorder lifts border vertices onto existing faces before deleting or
 * collecting those faces.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Interop;

namespace ZenriTra
{
    internal partial class AnpTerrainMngExt
    {
        /// <summary>
        /// Returns false when there are neither points nor lines, on cancel, when a face cannot be
        /// inserted, or on an exception outside the drawing loop. cEntitiesList is filled only when
        /// m_bGetEntitiesTriangle is set.
        /// </summary>
        public bool Triangulate(string csLayerName, Int16 nColorIndex, List<Point3d> cPoints, List<AnpLine> cLines,
              List<Point3d> cPointsBorder, bool bIsBorder2d, List<List<Point3d>> cPolysHides,
              double dMaxLato, bool bVerifyIntersect, ref List<AcadEntity> cEntitiesList)
        {
            // A border or hole polygons alone are not enough to start a triangulation.
            if (cPoints.Count == 0 && cLines.Count == 0)
            return false;

            // Null border and hole lists become empty lists, so the Count reads and loops below
            // need no null checks.
            if (cPointsBorder == null)
                cPointsBorder = new List<Point3d>();


            if (cPolysHides == null)
                cPolysHides = new List<List<Point3d>>();

            // This one setting picks the output mode for the whole run: separate faces or a single
            // polyface mesh.
            bool bCreatePolyFace = ZenriTra.Properties.Settings.Default.g_bCreatePolyFace;

            // Holds the ids of faces inserted one by one, read back at the end; it stays empty in
            // polyface mode.
            List<ObjectId> cElencoNewId = new List<ObjectId>();

            Document acDocument = Program.AnpDocument.ActiveDocument;

            // The lock covers layer setup, triangulation and every transaction below.
            using (DocumentLock docLock = acDocument.LockDocument())
            {
                ObjectId LayerId;

                try
                {
                    // The layer has to exist before faces are inserted on it by name.
                    AnpLayerMng.Create(csLayerName, true, Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByLayer, nColorIndex), false, out LayerId);
                    AnpLayerMng.Modify(csLayerName, false, false, Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByLayer, nColorIndex), true);


                    // Vertices get indices 0, 1, 2… in insertion order, and cIG.Count is the next
                    // free index, which is what all the nPointIndex arithmetic relies on.
                    TriangleNet.Geometry.InputGeometry cIG = new TriangleNet.Geometry.InputGeometry();

                    // define a set of points
                    int i = 0;
                    int nPointCount = cPoints.Count;
                    int nPointIndex = cIG.Count;
                    int j;

                    //per prima cosa inserisco i punti dei poligoni buchi.
                    i++;
                    // i is the boundary marker. It is raised after each hole polygon, after the
                    // scattered points, before the border and before the breaklines, so each group
                    // carries its own marker.
                    for (j = 0; j < cPolysHides.Count; j++)
                    {
                        List<Point3d> cPointsHide = cPolysHides[j];
                        int nCountHide = cPointsHide.Count;

                        // Each hole polygon is taken as closed, with its last point repeating the
                        // first, so the last point is not added. For example, a square given as 5
                        // points adds 4 vertices.
                        for (int l = 0; l < nCountHide - 1; l++)
                        {
                            Point3d cPM = cPointsHide[l];
                            cIG.AddPoint(cPM.X, cPM.Y, i, cPM.Z);
                        }

                        if (nCountHide > 0)
                        {
                            for (int s = 0; s < nCountHide - 1; s++)
                            {
                                // With 4 unique vertices at n..n+3 (nCountHide 5), s = 0..2 links
                                // n→n+1→n+2→n+3, and s = 3 closes n+3 back to n.
                                if (s == nCountHide - 2)
                                    cIG.AddSegment(nPointIndex + nCountHide - 2, nPointIndex, i);
                                else
                                    cIG.AddSegment(nPointIndex + s, nPointIndex + (s + 1), i);
                            }

                            // The barycenter is taken over the unique points only, so the repeated
                            // closing point does not weigh it. AddHole gives Triangle.NET a seed
                            // point: the region around it, bounded by the segments just added, is
                            // left without triangles.
                            List<Point3d> cLisPHide = new List<Point3d>(cPointsHide);
                            cLisPHide.RemoveAt(cLisPHide.Count - 1);
                            Point3d cBari = AnpUtil.GetBaricentro(cLisPHide);
                            cIG.AddHole(cBari.X, cBari.Y);
                        }

                        // The next polygon's indices start after every vertex added so far.
                        nPointIndex = cIG.Count;
                        i++;
                    }


                    // Scattered points get no segments. Their Z travels as the vertex attribute
                    // and is read back from Attributes[0] when faces are built.
                    for (int l = 0; l < nPointCount; l++)
                    {
                        Point3d cPM = cPoints[l];
                        cIG.AddPoint(cPM.X, cPM.Y, i, cPM.Z);
                    }

                    nPointIndex = cIG.Count;


                    // Sorting by ascending length means that in the filter below line j is never
                    // longer than the line k it is compared with.
                    cLines = cLines.OrderBy(o => o.GetLenght()).ToList();


                    //filtro se ci sono linee uguali o che si sovrappongono
                    //e rimuovo i doppioni
                    j = 0;
                    int k = 0;

                    // When line j intersects a later line according to AnpLine.Intersect, line j
                    // (the shorter or equal one) is removed. The removal shifts the list, so
                    // neither j nor k advances: the line now at j is compared with the entries
                    // from position k onward.
                    while (j < cLines.Count)
                    {
                        k = j + 1;

                        while (k < cLines.Count)
                        {
                            AnpLine cLine = cLines[j];
                            AnpLine cLine1 = cLines[k];


                            if (cLine.Intersect(cLine1))
                            {
                                cLines.RemoveAt(j);
                                continue;
                            }

                            k++;
                        }

                        j++;
                    }


                    TriangleNet.Mesh cTerrainMesh = new TriangleNet.Mesh();
                    // Only the input is prepared here; the mesh reads cIG when Triangulate is
                    // called.
                    cTerrainMesh.Behavior.Algorithm = TriangleNet.TriangulationAlgorithm.SweepLine;

                    i++;

                    //AggiungoPunti
                    //Punti del perimetro
                    int nPointBorderCount = cPointsBorder.Count;

                    // Border points are read in pairs: each odd index closes a segment with the
                    // point before it. For example, 4 points give segments 0-1 and 2-3, and with
                    // an odd count the last point stays unconnected. So the list holds segment
                    // ends, not a polyline vertex chain.
                    nPointIndex = cIG.Count;
                    for (int l = 0; l < nPointBorderCount; l++)
                    {
                        Point3d cPB = cPointsBorder[l];
                        cIG.AddPoint(cPB.X, cPB.Y, i, cPB.Z);

                        if (l % 2 == 1)
                            cIG.AddSegment(nPointIndex + l - 1, nPointIndex + l, i);
                    }

                    nPointIndex = cIG.Count;

                    int m = 0;
                    i++;

                    //per le linee breakline
                    foreach (AnpLine cSeg in cLines)
                    {
                        // Both ends of each breakline are added as new vertices, even when they
                        // coincide with scattered points or with ends of other breaklines.
                        cIG.AddPoint(cSeg.PointStart.X, cSeg.PointStart.Y, i, cSeg.PointStart.Z);
                        cIG.AddPoint(cSeg.PointEnd.X, cSeg.PointEnd.Y, i, cSeg.PointEnd.Z);

                        // m grows by 2 per line, so the k-th breakline joins vertices
                        // nPointIndex+2k and nPointIndex+2k+1.
                        cIG.AddSegment(nPointIndex + m, nPointIndex + m + 1, i);

                        m = m + 2;
                    }


                    // Triangle.NET's Convex flag encloses the convex hull with segments. It is
                    // cleared when border segments exist and set when there are no breaklines;
                    // with breaklines and no border it keeps the library default.
                    if (nPointBorderCount > 0)
                        cTerrainMesh.Behavior.Convex = false;
                    else if (cLines.Count == 0)
                        cTerrainMesh.Behavior.Convex = true;


                    //triangula
                    cTerrainMesh.Triangulate(cIG);


                    // The progress total counts every triangle, including those later excluded by
                    // dMaxLato.
                    int nCountTriangoli = cTerrainMesh.Triangles.Count;
                    int nCountTriangoliEscludi = 0;

                    Program.ProgressBarChanged(Properties.AnpCustomResource.msgDrawTrianglesInProgr, true, nCountTriangoli);


                    // Polyface buffers: cPointF is a flat vertex list, and the three index lists
                    // hold one entry per face.
                    List<Point3d> cPointF = new List<Point3d>();
                    List<int> cTPFVertex1 = new List<int>();
                    List<int> cTPFVertex2 = new List<int>();
                    List<int> cTPFVertex3 = new List<int>();
                    int nCount = 0;

                    Transaction acTrans;
                    BlockTable acBlkTbl;
                    BlockTableRecord acBlkTblRec;

                    // The transaction is managed by hand because it is replaced every 15000 faces;
                    // the finally block commits whichever one is current.
                    acTrans = acDocument.Database.TransactionManager.StartTransaction();


                    acBlkTbl = (BlockTable)acTrans.GetObject(acDocument.Database.BlockTableId, OpenMode.ForWrite);
                    acBlkTblRec = (BlockTableRecord)acTrans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite);


                    try
                    {
                        int l = 0;
                        int pp = 0;
                        // pp counts visited triangles for progress, and l counts triangles
                        // actually drawn.
                        foreach (TriangleNet.Data.Triangle cTr in cTerrainMesh.Triangles)
                        {
                            pp++;

                            // On cancel, the finally block commits the transaction, so the faces
                            // drawn so far stay in the drawing even though false is returned.
                            if (Program.AnpProgressBar.CancelExecute)
                            {

                                return false;
                            }


                            // && binds before ||. With 5000 triangles the bar refreshes every 100
                            // triangles; with 50000 it refreshes every 1000.
                            if (nCountTriangoli < 10000 && pp % 100 == 0 || pp % 1000 == 0)
                            {
                                Program.ProgressBarChanged2(Properties.AnpCustomResource.msgDrawTrianglesInProgr, false, pp);
                            }


                            // Z comes from attribute 0, which holds the Z passed to AddPoint for
                            // that vertex.
                            Point3d cP1 = new Point3d(cTr.GetVertex(0).X, cTr.GetVertex(0).Y, cTr.GetVertex(0).Attributes[0]);
                            Point3d cP2 = new Point3d(cTr.GetVertex(1).X, cTr.GetVertex(1).Y, cTr.GetVertex(1).Attributes[0]);
                            Point3d cP3 = new Point3d(cTr.GetVertex(2).X, cTr.GetVertex(2).Y, cTr.GetVertex(2).Attributes[0]);

                            Point3d cBari = Point3d.Origin;

                            if (cPolysHides.Count > 0)
                                cBari = AnpUtil.GetBaricentro(cP1, cP2, cP3);

                            Point2d cP1_2d = new Point2d(cP1.X, cP1.Y);
                            Point2d cP2_2d = new Point2d(cP2.X, cP2.Y);
                            Point2d cP3_2d = new Point2d(cP3.X, cP3.Y);

                            // A triangle is skipped as soon as any plan side reaches dMaxLato. For
                            // example, sides 30, 40 and 50 with dMaxLato 50 are excluded because
                            // 50 >= 50. A dMaxLato of zero or less excludes every triangle.
                            if (cP1_2d.GetDistanceTo(cP2_2d) >= dMaxLato)
                            {
                                nCountTriangoliEscludi++;
                                continue;
                            }
                            else if (cP1_2d.GetDistanceTo(cP3_2d) >= dMaxLato)
                            {
                                nCountTriangoliEscludi++;
                                continue;
                            }
                            else if (cP2_2d.GetDistanceTo(cP3_2d) >= dMaxLato)
                            {
                                nCountTriangoliEscludi++;
                                continue;
                            }


                            if (!bCreatePolyFace)
                            {
                                ObjectId cTriFace;

                                // The vertices are passed rotated (P2, P3, P1). A failed insert
                                // returns false, yet the finally block still commits the faces
                                // drawn so far.
                                if (!AnpFacesMng.InsertFace(cP2, cP3, cP1, csLayerName, acDocument.Database, acBlkTblRec, out cTriFace))
                                    return false;


                                cElencoNewId.Add(cTriFace);

                            }
                            else
                            {
                                // AnpUtil.IsPointLeft decides whether P2 and P3 are swapped, so
                                // each stored triangle follows a winding picked by that test.
                                if (AnpUtil.IsPointLeft(cP1, cP2, cP3))
                                {
                                    cPointF.Add(cP1);
                                    cPointF.Add(cP2);
                                    cPointF.Add(cP3);
                                }
                                else
                                {
                                    cPointF.Add(cP1);
                                    cPointF.Add(cP3);
                                    cPointF.Add(cP2);
                                }

 
                                // Indices are 1-based, and every face gets three fresh ones: the
                                // first face uses 1, 2, 3 and the second uses 4, 5, 6. Shared
                                // vertices are therefore repeated in cPointF.
                                cTPFVertex1.Add(++nCount);
                                cTPFVertex2.Add(++nCount);
                                cTPFVertex3.Add(++nCount);
                            }

                            l++;


                            //uso questo per non salvare la missive file di autodesk troppo grande
                            if (!bCreatePolyFace)
                            {
                                // After the commit, the block table and model space are opened
                                // again because objects obtained through a disposed transaction
                                // cannot be used. For example, 40000 faces commit at 15000 and
                                // 30000, and the rest in finally.
                                if (l != 0 && l % 15000 == 0)
                                {
                                    acTrans.Commit();
                                    acTrans.Dispose();

                                    acTrans = acDocument.Database.TransactionManager.StartTransaction();

                                    acBlkTbl = (BlockTable)acTrans.GetObject(acDocument.Database.BlockTableId, OpenMode.ForWrite);
                                    acBlkTblRec = (BlockTableRecord)acTrans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

                                }
                            }
                        }
                    }
                    catch (System.Exception cEx)
                    {
                        // An exception in the drawing loop is only written to the editor. The
                        // finally block still commits, and the method goes on to return true.
                        AnpPromptMng.EditorWriteMessage(cEx.Message);
                    }
                    finally
                    {
                        acTrans.Commit();
                        acTrans.Dispose();



                        // Runs after the commit on every exit from the loop, including cancel and
                        // early returns.
                        AnpTrianglesMng.TrDispose();
                    }


                    if (bCreatePolyFace)
                    {
                        // The polyface is built only after the drawing transaction has closed,
                        // from the buffers filled in the loop.
                        AcadPolyfaceMesh cPolyFace = AnpPromptMng.DrawPolyFaceMesh(cPointF, cTPFVertex1, cTPFVertex2, cTPFVertex3, csLayerName, null);


                        if (m_bGetEntitiesTriangle)
                            cEntitiesList.Add(cPolyFace as AcadEntity);
                    }


                    if (m_bGetEntitiesTriangle)
                    {

                        // Each stored id is opened in a fresh transaction to hand back its COM
                        // object. The DBObject is disposed once its AcadObject has been taken, and
                        // in polyface mode the list is empty.
                        using (Transaction tr = acDocument.Database.TransactionManager.StartTransaction())
                        {
                            int nCount1 = cElencoNewId.Count;
                            Program.ProgressBarChanged(Properties.AnpCustomResource.m_msgReadEntitiesProgr, true, nCount1);

                            int nInd = 0;

                            foreach (ObjectId cObjId in cElencoNewId)
                            {
                                // For 10000 or more faces the message is refreshed every 1000th
                                // id.
                                if (nCount1 < 10000 || (nInd = nInd + 1) % 1000 == 0)
                                    Program.ProgressBarChanged2(Properties.AnpCustomResource.m_msgReadEntitiesProgr + " (" + nInd.ToString() + Properties.AnpCustomResource.lblOf + nCount1.ToString() + ")", false, nInd);


                                DBObject cOBj;
                                AnpPromptMng.GetEntityById(cObjId, tr, out cOBj);

                                cEntitiesList.Add(cOBj.AcadObject as AcadEntity);
                                cOBj.Dispose();
                            }
                            cElencoNewId = null;
                            tr.Commit();
                        }
                    }



                    // The number of excluded triangles is reported only when at least one was
                    // dropped.
                    if (nCountTriangoliEscludi != 0)
                        AnpPromptMng.EditorWriteMessage(Properties.AnpCustomResource.lblNumeroTriangEsclusi + nCountTriangoliEscludi.ToString());


                    // This repeats the Modify from the start, except that the last argument is now
                    // false.
                    AnpLayerMng.Modify(csLayerName, false, false, Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByLayer, nColorIndex), false);



                    return true;
                }
                catch (System.Exception cEx)
                {
                    // Errors outside the drawing loop show a message box and return false; the
                    // using block still releases the document lock.
                    AnpCommon.AnpMessageError(cEx.Message);

                    return false;
                }

            }
        }



        /// <summary>
        /// Splits at the barycenter only while all three plan sides reach dLenght; otherwise it
        /// draws the triangle. For example, an equilateral side-10 triangle with dLenght 6 splits
        /// once, because each barycenter distance is about 5.77 &lt; 6. The three sub-triangles
        /// each get drawn.
        /// </summary>
        private void GetSubTriangle(Point3d cP1, Point3d cP2, Point3d cP3, double dLenght, string csLayerName, 
                                  Document cDoc, BlockTableRecord btr, ref List<AcadEntity> cEntitiesList)
        {
            Point2d cPDiv1 = new Point2d(cP1.X, cP1.Y);
            Point2d cPDiv2 = new Point2d(cP2.X, cP2.Y);
            Point2d cPDiv3 = new Point2d(cP3.X, cP3.Y);

            if (cPDiv1.GetDistanceTo(cPDiv2) >= dLenght &&
                cPDiv1.GetDistanceTo(cPDiv3) >= dLenght &&
                cPDiv2.GetDistanceTo(cPDiv3) >= dLenght)
            {
                Point3d cBari = AnpUtil.GetBaricentro(cP1, cP2, cP3);
                // The barycenter's Z is replaced by the elevation AnpFacesMng.FindElevation gives
                // for it over the parent triangle.
                double dElevation = AnpFacesMng.FindElevation(new List<Point3d> { cP1, cP2, cP3 }, cBari);
                cBari = new Point3d(cBari.X, cBari.Y, dElevation);


                // The three sub-triangles share the new vertex, and each keeps one edge of the
                // parent.
                GetSubTriangle(cP1, cP2, cBari, dLenght, csLayerName, cDoc, btr, ref cEntitiesList);
                GetSubTriangle(cP2, cP3, cBari, dLenght, csLayerName, cDoc, btr, ref cEntitiesList);

                GetSubTriangle(cP3, cP1, cBari, dLenght, csLayerName, cDoc, btr, ref cEntitiesList);
            }
            else
            {
                DrawFace(cP1, cP2, cP3, csLayerName, cDoc, btr, ref cEntitiesList);
            }
        }


        /// <summary>
        /// Inserts the face with the vertex order unchanged and adds its COM object to the list.
        /// The result of InsertFace is not checked here.
        /// </summary>
        private void DrawFace(Point3d cP1, Point3d cP2, Point3d cP3, string csLayerName, 
                            Document cDoc, BlockTableRecord btr, ref List<AcadEntity> cEntitiesList)
        {
            Face cTriFace;

            AnpFacesMng.InsertFace(cP1, cP2, cP3, csLayerName, cDoc.Database, btr, out cTriFace);

            cEntitiesList.Add((AcadEntity)cTriFace.AcadObject);
        }



        /// <summary>
        /// Turns hole borders into point lists, then runs the main overload with the same remaining
        /// arguments.
        /// </summary>
        public bool Triangulate(string csLayerName, Int16 nColorIndex, List<Point3d> cPoints, List<AnpLine> cLines,
                               List<Point3d> cPointsBorder, bool bIsBorder2d, 
                               List<AnpBorder> cBordersHide,
                               double dMaxLato, bool bVerifyIntersect, ref List<AcadEntity> cEntitiesList)
        {
            List<List<Point3d>> cPolysHides = new List<List<Point3d>>();


            if (cBordersHide != null)
            {
                foreach (AnpBorder cBorder in cBordersHide)
                {
                    // Borders with invalid or erased polyline ids are skipped without notice, and
                    // a null list leaves no holes.
                    if (cBorder.PolyId.IsValid)
                    {
                        if (!cBorder.PolyId.IsErased)
                        {
                            cPolysHides.Add(AnpPolylineMng.GetPoints3DFromPolyline(cBorder.PolyId));
                        }
                    }
                }
            }


            return this.Triangulate(csLayerName, nColorIndex, cPoints, cLines,
                              cPointsBorder, bIsBorder2d, cPolysHides,
                              dMaxLato, bVerifyIntersect, ref cEntitiesList);
         }


        #region "Intersezione Poly a se stesse"

        /// <summary>
        /// Line i is kept only when it is non-degenerate and conflicts with no later line. For
        /// example, if A and B cross, A (i 0) finds B and is dropped. B (i 1) is compared only with
        /// lines after it, so it can still be kept.
        /// </summary>
        private bool AN_CheckForIntersection(List<AnpLine> cLines, out List<AnpLine> cLinesOut)
        {
            cLinesOut = new List<AnpLine>();


            // The three points define the XY plane at Z 0, which is passed on to AN_SegIntersect.
            Point3d cP1 = new Point3d(0, 0, 0);
            Point3d cP2 = new Point3d(10, 0, 0);
            Point3d cP3 = new Point3d(0, 10, 0);

            Plane cProjPlane = new Plane(cP1, cP2, cP3);



            Document acDocument = Program.AnpDocument.ActiveDocument;

            using (DocumentLock docLock = acDocument.LockDocument())
            {

                using (Transaction acTrans = acDocument.Database.TransactionManager.StartTransaction())
                {
                    BlockTable acBlkTbl = (BlockTable)acTrans.GetObject(acDocument.Database.BlockTableId, OpenMode.ForRead);
                    BlockTableRecord acBlkTblRec = (BlockTableRecord)acTrans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

                    try
                    {
                        int nCountLines = cLines.Count;
                        Point3d cPInt;

                        Program.ProgressBarChanged(Properties.AnpCustomResource.msgCreaTrianglesProgr, true, nCountLines);

                        for (int i = 0; i < nCountLines; i++)
                        {
                            Program.ProgressBarChanged(Properties.AnpCustomResource.msgCreaTrianglesProgr, false, i);

                            // On cancel the using block disposes the transaction without a commit
                            // and false is returned.
                            if (Program.AnpProgressBar.CancelExecute)
                            {
                                return false;
                            }

                            AnpLine cAnpLine = cLines[i];
                            // Degenerate lines are dropped without any error entry.
                            if (!AnCheckLineDegen2d(cAnpLine))
                            {
                                int bIntersect = 0;
                                cPInt = Point3d.Origin;
                                // Only later lines are checked, and the search stops at the first
                                // conflict found.
                                for (int j = i + 1; j < nCountLines; j++)
                                {
                                    AnpLine cAnpLine2 = cLines[j];
                                    bIntersect = AN_SegIntersect(cProjPlane, cAnpLine, cAnpLine2, acDocument.Database, acBlkTblRec, out cPInt);

                                    if (bIntersect > 0)
                                        break;
                                }


                                if (bIntersect == 0)
                                {
                                    cLinesOut.Add(cAnpLine);
                                }

                                else
                                {
                                    // Error entries are recorded only when writer is set; the line
                                    // is left out of cLinesOut either way.
                                    if (writer != null)
                                    {
                                        if (bIntersect == 1)
                                        {
                                            AddErrorLine(cAnpLine.PointStart, cAnpLine.PointEnd, Properties.AnpCustomResource.msgSovrVincoli);
                                        }
                                        else
                                        {
                                            AddErrorLine(cAnpLine.PointStart, cAnpLine.PointEnd, Properties.AnpCustomResource.msgIntVincoli, cPInt);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch { }


                    // Any exception in the loop is swallowed, so the lines gathered so far are
                    // returned with true.
                    acTrans.Commit();

                }
            }

            return true;
        }

        /// <summary>
        /// Determina se il segmento pLine è degenere, cioè di lunghezza quasi nulla
        /// </summary>
        private bool AnCheckLineDegen2d(AnpLine pLine)
        {
            // DistanceTo is the 3D distance. For example, (0,0,0)-(0,0,1) has length 1 and is not
            // treated as degenerate.
            Point3d cP1 = pLine.PointStart;

            Point3d cP2 = pLine.PointEnd;

            if (cP1.DistanceTo(cP2) <= 0.0001)
            {
                return true;
            }

            return false;
        }




        /// <summary>
        /// Returns 0 for no conflict, 1 for the same segment in plan with a Z difference at some
        /// end, and 2 for a crossing, with the point in cPointInt.
        /// </summary>
        private int AN_SegIntersect(Plane projPlane, AnpLine pSeg, AnpLine pSeg1,
                                    Database cCurDB, BlockTableRecord btr, out Point3d cPointInt)
        {
            cPointInt = Point3d.Origin;


            // Segments that do not intersect at all are ruled out before the endpoint checks.
            if (!AnpUtil.LineSegmentIntersects(pSeg.PointStart, pSeg.PointEnd, pSeg1.PointStart, pSeg1.PointEnd))
                return 0;



            Point2d cP1 = new Point2d(pSeg.PointStart.X, pSeg.PointStart.Y);
            Point2d cP2 = new Point2d(pSeg.PointEnd.X, pSeg.PointEnd.Y);

            Point2d cP3 = new Point2d(pSeg1.PointStart.X, pSeg1.PointStart.Y);
            Point2d cP4 = new Point2d(pSeg1.PointEnd.X, pSeg1.PointEnd.Y);

            // The tolerance is 0.02 in plan and in Z. For example, (0,0,5)-(10,0,5) against
            // (0.01,0,5)-(10,0.01,7) matches both ends in plan, but the end Z differs by 2, so the
            // result is 1.
            if (cP1.GetDistanceTo(cP3) < 0.02)
            {
                if (cP2.GetDistanceTo(cP4) < 0.02)
                {
                    if (Math.Abs(pSeg.PointStart.Z - pSeg1.PointStart.Z) < 0.02)
                    {
                        if (Math.Abs(pSeg.PointEnd.Z - pSeg1.PointEnd.Z) < 0.02)
                        {
                            return 0;
                        }
                    }

                    return 1;
                }

                // Segments that share only one endpoint just touch, which does not count as a
                // conflict.
                return 0;
            }
            else if (cP1.GetDistanceTo(cP4) < 0.02)
            {
                if (cP2.GetDistanceTo(cP3) < 0.02)
                {
                    if (Math.Abs(pSeg.PointStart.Z - pSeg1.PointEnd.Z) < 0.02)
                    {
                        if (Math.Abs(pSeg.PointEnd.Z - pSeg1.PointStart.Z) < 0.02)
                        {
                            return 0;
                        }
                    }

                    return 1;
                }

                return 0;
            }
            else if (cP2.GetDistanceTo(cP3) < 0.02)
            {
                if (cP1.GetDistanceTo(cP4) < 0.02)
                {
                    if (Math.Abs(pSeg.PointEnd.Z - pSeg1.PointStart.Z) < 0.02)
                    {
                        if (Math.Abs(pSeg.PointStart.Z - pSeg1.PointEnd.Z) < 0.02)
                        {
                            return 0;
                        }
                    }

                    return 1;
                }

                return 0;
            }
            else if (cP2.GetDistanceTo(cP4) < 0.02)
            {
                if (cP1.GetDistanceTo(cP3) < 0.02)
                {
                    if (Math.Abs(pSeg.PointEnd.Z - pSeg1.PointEnd.Z) < 0.02)
                    {
                        if (Math.Abs(pSeg.PointStart.Z - pSeg1.PointStart.Z) < 0.02)
                        {
                            return 0;
                        }
                    }

                    return 1;
                }

                return 0;
            }



            // Only segments that meet away from their ends reach this point; otherwise cPointInt
            // stays at the origin.
            if (AnpUtil.LineIntersection(pSeg.PointStart, pSeg.PointEnd, pSeg1.PointStart, pSeg1.PointEnd, false, out cPointInt))
            {
                return 2;
            }

            return 0;
        }



        #endregion




        /// <summary>
        /// Only the triangle is flattened to Z 0; the polyline is used as given. Any intersection
        /// point gives true.
        /// </summary>
        private bool FaceIntersectBorder(Polyline3d cPoly, Point3d cP1, Point3d cP2, Point3d cP3)
        {
            cP1 = new Point3d(cP1.X, cP1.Y, 0);
            cP2 = new Point3d(cP2.X, cP2.Y, 0);
            cP3 = new Point3d(cP3.X, cP3.Y, 0);


            // The face is built in memory only and never added to the database; its four edges are
            // visible.
            Autodesk.AutoCAD.DatabaseServices.Face cFace = new Face(cP1, cP2, cP3, true, true, true, true);
            Point3dCollection cPCollection = new Point3dCollection();


            // Zero GS markers make the test use the whole entities.
            cPoly.IntersectWith(cFace, Intersect.OnBothOperands, cPCollection, new IntPtr(0), new IntPtr(0));


            if (cPCollection != null)
            {
                if (cPCollection.Count > 0)
                    return true;
            }


            return false;
        }



        /// <summary>
        /// First lifts the border vertices onto the faces, then deletes or collects faces depending
        /// on bHide. It always returns true.
        /// </summary>
        public bool CreaSurfaceTriangleBorder(string csLayerName, Int16 nColorIndex, 
                                             List<AcadEntity> cEntitiesSurfaceList, 
                                             ObjectId cBorderId, 
                                             bool bHide, ref List<AcadEntity> cEntitiesList)
        {
            List<Point3d> cPolyBorder = AnpPolylineMng.GetPoints3DFromPolyline(cBorderId);
            List<AnpEntity> cEntities;

            AnpFacesMng.GetFaces3D(cEntitiesSurfaceList, out cEntities);

            //aggiorna i punti del poligono confine
            for (int j = 0; j < cPolyBorder.Count; j++)
            {
                Point3d cPVertex = cPolyBorder[j];
                double dElevation = AnpFacesMng.FindElevation(cEntities, cPVertex);

                // -9999 means no face gave an elevation, so such vertices keep their own Z.
                if (dElevation != -9999)
                    cPolyBorder[j] = new Point3d(cPVertex.X, cPVertex.Y, dElevation);

            }


            // With bHide, faces whose vertices all lie on or inside the border are deleted, and
            // every other face is collected.
            if (bHide)
            {
                foreach (AnpEntity en in cEntities)
                {
                    bool bIn = true;
                    foreach (Point3d cPoint in en.Points)
                    {
                        Point3d cP = new Point3d(cPoint.X + 0.01, cPoint.Y, cPoint.Z);

                        // Contains compares whole Point3d values, Z included, against the border
                        // vertices lifted above. For a vertex at (100,50) the probes are
                        // (100.01,50.01) and (99.98,50); it counts as inside when either probe
                        // lands inside.
                        if (!cPolyBorder.Contains(cPoint) &&
                            !AnpUtil.PointInPolygon(new Point3d(cPoint.X + 0.01, cPoint.Y + 0.01, cPoint.Z), cPolyBorder) &&
                            !AnpUtil.PointInPolygon(new Point3d(cPoint.X - 0.02, cPoint.Y, cPoint.Z), cPolyBorder))
                        {
                            bIn = false;
                            break;
                        }

                    }


                    if (bIn)
                    {
                        // Deleted faces are not added to cEntitiesList.
                        AnpPromptMng.DeleteEntity(en.ObjectId);
                    }
                    else
                    {
                        DBObject cDB;
                        AnpPromptMng.GetEntityById(en.ObjectId, out cDB);
                        cEntitiesList.Add(cDB.AcadObject as AcadEntity);
                    }
                }
            }
            else
            {
                foreach (AnpEntity en in cEntities)
                {
                    // Without bHide, nothing is deleted. A face is collected when at least one
                    // vertex is inside and IsBorderTriangle rejects it; faces with no vertex
                    // inside are left out.
                    bool bIn = false;
                    foreach (Point3d cPoint in en.Points)
                    {
                        if (AnpUtil.PointInPolygon(cPoint, cPolyBorder))
                        {
                            bIn = true;
                            break;
                        }
                    }


                    if (bIn)
                    {
                        if (!IsBorderTriangle(cPolyBorder, en.Points))
                        {
                            DBObject cDB;
                            AnpPromptMng.GetEntityById(en.ObjectId, out cDB);
                            cEntitiesList.Add(cDB.AcadObject as AcadEntity);
                        }
                    }
                }
            }

            return true;
        }
    }
}
