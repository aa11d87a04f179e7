/*
 * Computes cut and fill volumes between an excavation surface model and a project surface model,
 * or a fixed horizontal elevation, inside a border polyline, all within one drawing transaction.
 * VolumePrismaTr reads the border and both models' triangular faces and moves them into working
 * coordinates with the world matrix. It builds sample points inside the border and triangulates
 * them into a calculation mesh. Each triangle gets excavation and project heights from the nearest
 * sampled point. Triangles whose height difference changes sign are split along the zero line, and
 * each piece goes to DrawTriangle, which accumulates the volumes and table rows. The transaction
 * opened at the start is committed after the XData is written, or rolled back on an early exit or
 * an exception.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop.Common;
using System.Data;
using ZenriTra.Properties;
using System.Collections;
using System;
using System.Collections.Generic;
using System.IO;

namespace ZenriTra;

    internal partial class AnpSurfacesMng
    {
        #region Metodi

        /// <summary>
        /// Calcola i volumi in Trasparenza
        /// </summary>
        /// <param name="cModel">Modello in Scavo</param>
        /// <param name="cModelProj">Modello in Progetto</param>
        /// <param name="bDrawHatch">Indica se disegnare l'area</param>
        /// <param name="bNumTriangle">Indica se disegnare il numero dei triangoli</param>
        /// <param name="cPolyBorderId">Object Id del rettangolo che delimita il perimetro di calcolo</param>
        /// <param name="dVolRiporto">Volume di riporto</param>
        /// <param name="dVolScavo">Volume di scavo</param>
        /// <param name="dArea2D">Area 2D</param>
        /// <param name="bViewReport">Indica se visualizzare il report di calcolo</param>
        /// <param name="bResult">Esito del calcolo</param>
        /// <param name="csLayer">Nome layer</param>
        /// <param name="csVolName">Nome del volume</param>
        /// <param name="cObjectId">Object Id del blocco anchor del volume</param>
        /// <param name="dPassoX">Passo in X</param>
        /// <param name="dPassoY">Passo in Y</param>
        /// <param name="bDrawHatch3D">Indica se disegnare l'area 3D</param>
        /// <param name="bIsHorizontal">Indica se il calcolo è orizzontale</param>
        /// <param name="dQuotaHoriz">Quota orizzontale</param>
        /// <returns>Object Id del blocco anchor del volume</returns>
        public ObjectId VolumePrismaTr(ObjectId cObjectId, string csVolName, string csLayer, ObjectId cPolyBorderId, AnpModel cModel, AnpModel cModelProj, bool bDrawHatch, bool bDrawHatch3D, bool bNumTriangle, double dPassoX, double dPassoY, bool bViewReport, bool bIsHorizontal, double dQuotaHoriz, bool bCreateModel, out double dVolRiporto, out double dVolScavo, out double dArea2D, out bool bResult, bool bWriteMessage = true)
        {
            // The out parameters are assigned before the try block because C# requires them on
            // every path, including the catch that returns ObjectId.Null.
            dVolRiporto = 0;
            dVolScavo = 0;
            dArea2D = 0.0;
            bResult = false;
            List<Point3d> RefPoints = null;
            ObjectId rObjectId = ObjectId.Null;
            //Quote in progetto nei vertici
            Hashtable colquoteProj = null;
            //Quote in scavo nei vertici
            Hashtable colquotePoints = null;
            // Everything from here runs inside the transaction started below. Any exception not
            // caught per triangle reaches the outer catch, which rolls back every entity and layer
            // change made in this call.
            try
            {
                //Inizio Transazione
                AnpTransactionMng.StartTransaction();
                Matrix3d ucsView,
                    ucsWorld;

                // bResult is set to true here. Only the empty-model exit below sets it back to
                // false.
                dVolRiporto = 0;
                dVolScavo = 0;
                dArea2D = 0;
                bResult = true;
                // RefPoints collects the sample points that are triangulated into the calculation
                // mesh. colquotePoints and colquoteProj are replaced by GetQuotePointsTr when a
                // border exists.
                RefPoints = new List<Point3d>();
                colquotePoints = new Hashtable();
                colquoteProj = new Hashtable();

                // ucsWorld is applied to every geometry read from the drawing in this method.
                // ucsView is applied to the points this method draws back: triangle outlines,
                // labels and the area polyline.
                AnpUtil.GetViewPortMatrix(out ucsView, out ucsWorld);

                // When a model is being created, four layers named from csLayer (the bare name
                // plus the RIPORTO, STERRO and TESTI suffixes) are created and then passed to
                // ClearTr. The first two get the ACI colour indices from AnpCommon.
                if (bCreateModel)
                {
                    //Layer per i disegni di riporto
                    Autodesk.AutoCAD.Colors.Color col = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByAci, AnpCommon.ColorRiportoIndex);
                    AnpLayerMng.CreateTransaction(csLayer + "_" + "RIPORTO", true, col, false, out ObjectId rid);
                    AnpLayerMng.ClearTr(csLayer + "_" + "RIPORTO", true);
                    //Layer per i disegni di sterro
                    col = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByAci, AnpCommon.ColorSterroIndex);
                    AnpLayerMng.CreateTransaction(csLayer + "_" + "STERRO", true, col, false, out rid);
                    AnpLayerMng.ClearTr(csLayer + "_" + "STERRO", true);
                    //Layer di calcolo
                    AnpLayerMng.CreateTransaction(csLayer, true, null, false, out rid);
                    AnpLayerMng.ClearTr(csLayer, true);
                    //Layer testi
                    AnpLayerMng.CreateTransaction(csLayer + "_" + "TESTI", true, null, false, out rid);
                    AnpLayerMng.ClearTr(csLayer + "_" + "TESTI", true);
                }

                //Imposto com PGON ModelSpace
                List<Point3d> poly_pgon = AnpPolylineMng.GetPoints3DFromPolylineTr(cPolyBorderId);
                //Ruoto i punti con UCS vista
                poly_pgon = AnpPolylineMng.GetPoints3DNoElevation(poly_pgon, ucsWorld);

                //Acquisisco i punti di progetto nei vertici delle facce con la distanza più vicina
                DoCalcVolumeTr(cModelProj, cModel);

                //Lettura dei modelli
                List<AnpEntity> facesRefPoints = null;
                // In horizontal mode no project faces are read. GetQuotePointsTr receives
                // dQuotaHoriz instead, and the face filter below has nothing to iterate.
                if (bIsHorizontal)
                {
                    facesRefPoints = new List<AnpEntity>();
                }
                else
                {
                    AnpModelMng.GetFaces3DFromModelTransaction(cModelProj, out facesRefPoints);
                }
                AnpUtil.TransformBy(ref facesRefPoints, ucsWorld);

                AnpModelMng.GetFaces3DFromModelTransaction(cModel, out List<AnpEntity> faces);
                // Without excavation faces there is nothing to measure. The progress bar is closed
                // here because the normal close near the end is never reached, the transaction is
                // rolled back, and ObjectId.Null is returned with bResult false.
                if (faces.Count == 0)
                {
                    Program.AnpProgressBar.Close();
                    AnpTransactionMng.RollbackTransaction();
                    bResult = false;
                    return rObjectId;
                }

                //Ruota i punti ed espande le altezze
                AnpUtil.TransformBy(ref faces, ucsWorld);

                // With an empty border the grid, the face filter and the height tables are all
                // skipped. The loop below then takes heights straight from the face vertices and
                // dQuotaHoriz.
                if (poly_pgon.Count > 0)
                {
                    //Maximum e Minimum sull'area dello scavo/riporto
                    Point3d PmaxX = AnpUtil.GetMaxPointX(poly_pgon);
                    Point3d PmaxY = AnpUtil.GetMaxPointY(poly_pgon);
                    Point3d PminX = AnpUtil.GetMinPointX(poly_pgon);
                    Point3d PminY = AnpUtil.GetMinPointY(poly_pgon);

                    // The extent is rounded up to a multiple of the step, always adding at least
                    // one step. With dPassoX 5, an extent of 23 gives mod 3 and dx 25, while an
                    // extent of 20 gives mod 0 and dx 25.
                    double dx = PmaxX.X - PminX.X;
                    double mod = dx % dPassoX;
                    dx += dPassoX - mod;
                    double dy = PmaxY.Y - PminY.Y;
                    mod = dy % dPassoY;
                    dy += dPassoY - mod;


                    if (!bIsHorizontal)
                    {
                        // The loops run from 0 to the count inclusive, giving count+1 columns and
                        // rows. With dx 25 and step 5 that is six X positions, from PminX.X to
                        // PminX.X+25. Only the nodes that PointInPolygon places inside the border
                        // are kept.
                        int iCountX = (int)(dx / dPassoX);
                        int iCountY = (int)(dy / dPassoY);

                        double xtmp;
                        double ytmp = 0;
                        var P = Point3d.Origin;
                        for (int i = 0; i <= iCountX; i++)
                        {
                            for (int c = 0; c <= iCountY; c++)
                            {
                                xtmp = PminX.X + (i * dPassoX);
                                // Coordinates are rounded to six decimals so that repeated
                                // additions of the step do not leave tiny floating-point offsets
                                // in the sample points.
                                xtmp = Math.Round(xtmp, 6);
                                ytmp = PminY.Y + (c * dPassoY);
                                ytmp = Math.Round(ytmp, 6);
                                P = new Point3d(xtmp, ytmp, 0);
                                if (AnpUtil.PointInPolygon(P, poly_pgon))
                                {
                                    RefPoints.Add(P);
                                }
                            }
                        }
                    }
                    else
                    {
                        // In horizontal mode the samples are the vertices of the excavation faces,
                        // not a regular grid.
                        RefPoints = AnpFacesMng.GetPointsFromFaces(faces);
                    }

                    //Trovo un rettangolo perimetrale per l'area di lavoro
                    Point3d PmaxX_ = AnpUtil.GetMaxPointX(poly_pgon);
                    Point3d PmaxY_ = AnpUtil.GetMaxPointY(poly_pgon);
                    Point3d PminX_ = AnpUtil.GetMinPointX(poly_pgon);
                    Point3d PminY_ = AnpUtil.GetMinPointY(poly_pgon);
                    List<Point3d> pointsRectangle = new List<Point3d>();
                    // The rectangle is the border's bounding box widened by 50 drawing units on
                    // every side. It is used only to pre-select faces near the work area.
                    pointsRectangle.Add(new Point3d(PminX_.X - 50, PmaxY_.Y + 50, 0));
                    pointsRectangle.Add(new Point3d(PminX_.X - 50, PminY_.Y - 50, 0));
                    pointsRectangle.Add(new Point3d(PmaxX_.X + 50, PminY_.Y - 50, 0));
                    pointsRectangle.Add(new Point3d(PmaxX_.X + 50, PmaxY_.Y + 50, 0));

                    List<AnpEntity> facesLst = new List<AnpEntity>();
                    // A project face is kept if any of its first three vertices falls inside the
                    // widened rectangle. Otherwise it is kept if any border vertex lies inside the
                    // face, which catches faces larger than the whole work area.
                    foreach (AnpEntity ent in facesRefPoints)
                    {
                        bool trovato = false;
                        if (AnpUtil.PointInPolygonAI(ent.Points[0], pointsRectangle))
                        {
                            trovato = true;
                        }
                        else if (AnpUtil.PointInPolygonAI(ent.Points[1], pointsRectangle))
                        {
                            trovato = true;
                        }
                        else if (AnpUtil.PointInPolygonAI(ent.Points[2], pointsRectangle))
                        {
                            trovato = true;
                        }

                        if (trovato)
                        {
                            facesLst.Add(ent);
                        }
                        else
                        {
                            foreach (Point3d p1 in poly_pgon)
                            {
                                if (AnpUtil.PointInPolygonAI(p1, ent.Points))
                                {
                                    facesLst.Add(ent);
                                    break;
                                }
                            }
                        }
                    }
                    facesRefPoints = facesLst;

                    facesLst = new List<AnpEntity>();
                    // The excavation faces are filtered with the same two tests, so
                    // GetQuotePointsTr only searches faces near the border.
                    foreach (AnpEntity ent in faces)
                    {
                        bool trovato = false;
                        if (AnpUtil.PointInPolygonAI(ent.Points[0], pointsRectangle))
                        {
                            trovato = true;
                        }
                        else if (AnpUtil.PointInPolygonAI(ent.Points[1], pointsRectangle))
                        {
                            trovato = true;
                        }
                        else if (AnpUtil.PointInPolygonAI(ent.Points[2], pointsRectangle))
                        {
                            trovato = true;
                        }

                        if (trovato)
                        {
                            facesLst.Add(ent);
                        }
                        else
                        {
                            foreach (Point3d p1 in poly_pgon)
                            {
                                if (AnpUtil.PointInPolygonAI(p1, ent.Points))
                                {
                                    facesLst.Add(ent);
                                    break;
                                }
                            }
                        }
                    }
                    faces = facesLst;

                    // Any log from a previous run is deleted. A fresh writer is opened and passed
                    // by ref to GetQuotePointsTr, then closed once that call returns.
                    string path_file = AnpCommon.ReportTrianglesErrorPath + "\\" + "log_err_volumi.txt";
                    if (File.Exists(path_file))
                    {
                        File.Delete(path_file);
                    }
                    StreamWriter fs1 = new StreamWriter(path_file);

                    // GetQuotePointsTr produces two tables: excavation heights (colquotePoints)
                    // and project heights (colquoteProj), both keyed by point. The nearest-point
                    // lookups in the triangle loop read from them.
                    GetQuotePointsTr(PmaxX, PminX, PmaxY, PminY, faces, facesRefPoints, RefPoints, poly_pgon, bIsHorizontal, dQuotaHoriz, ref fs1, out colquotePoints, out colquoteProj);
                    fs1.Close();
                }

                Program.AnpProgressBar.SetProgressBarPrincValue(2);

                List<AcadEntity> entities = new List<AcadEntity>();
                //Ricavo i lati della polilinea        
                List<AnpLine> Lines = new List<AnpLine>();
                // Each consecutive pair of border points becomes a constraint edge for the
                // triangulation. An edge from the last point back to the first exists only if the
                // list itself repeats the first point.
                for (int i = 1; i < poly_pgon.Count; i++)
                {
                    AnpLine line = new AnpLine(poly_pgon[i - 1], poly_pgon[i]);
                    Lines.Add(line);
                }

                //Disegna Mesh
                List<AnpEntity> MeshCalc;

                // The non-short-circuit | evaluates both operands. With no border, or in
                // horizontal mode, the filtered excavation faces serve directly as the calculation
                // mesh.
                if (poly_pgon.Count == 0 | bIsHorizontal)
                {
                    MeshCalc = faces;
                }
                else
                {
                    List<List<Point3d>> excluded_2ndLines = null;
                    double living_cusps = 1000;  // creo oggetto AnpTerrainMng e chiamo la triangolazione
                    AnpTerrainMng terrain = new AnpTerrainMng();
                    // The triangulation draws its result as entities collected in the entities
                    // list. Those entities are read back as faces here and deleted again after the
                    // triangle loop.
                    terrain.TriangulateFadeExTr("", 1, RefPoints, Lines, poly_pgon, false, excluded_2ndLines, living_cusps, true, ref entities, false, true, false);

                    //Ricavo le facce triangolari
                    AnpFacesMng.GetFaces3DTr(entities, out MeshCalc);
                    // Faces are rebuilt from the drawn triangulation entities and moved into
                    // working coordinates like every other geometry in this method.
                    AnpUtil.TransformBy(ref MeshCalc, ucsWorld);
                }

                // The table is passed by ref to every DrawTriangle call. After the loop it is
                // wrapped in a DataSet for the Word report.
                DataTable dt = new DataTable("@table1$");
                dt.Columns.Add("ID");
                dt.Columns.Add("Area");
                dt.Columns.Add("H Media");
                dt.Columns.Add("Sterro");
                dt.Columns.Add("Rip");
                dt.Columns.Add("SterroTot");
                dt.Columns.Add("RipTot");
                dt.Columns.Add("Diff");


                Program.AnpProgressBar.SetProgressBarPrincValue(3);
                Program.ProgressBarChanged(AnpCustomResource.msgCalcVolumeInProgr, true, MeshCalc.Count);

                // count is the 1-based number of the current triangle; it is used for the drawn
                // label and passed to DrawTriangle. max starts at the mesh size and drops by one
                // for each triangle skipped for missing heights.
                int count = 1;
                int max = MeshCalc.Count;
                int modProgressBar = 1;
                // For large meshes the progress step is coarsened. With 9000 triangles,
                // modProgressBar is 9000/3000 = 3; with 3000 or fewer it stays 1.
                if (max > 3000)
                {
                    modProgressBar = max / 3000;
                }
                Database wdb = HostApplicationServices.WorkingDatabase;
                // A temporary layer named csLayer_TMP is created and passed to ClearTr before the
                // triangle loop.
                string tmpLayer = csLayer + "_TMP";
                AnpLayerMng.CreateTransaction(tmpLayer, true, null, false, out ObjectId tlrid);
                AnpLayerMng.ClearTr(tmpLayer, true);

                //Il triangolo è disegnabile    
                Point3d P1 = Point3d.Origin;
                Point3d P2 = Point3d.Origin;
                Point3d P3 = Point3d.Origin;
                // For each mesh triangle the vertices get an excavation height and a project
                // height. The triangle is split where the height difference changes sign, and each
                // piece goes to DrawTriangle with its mean difference.
                foreach (AnpEntity ent in MeshCalc)
                {
                    try
                    {
                        Program.ProgressBarChanged(AnpCustomResource.msgCalcVolumeInProgr, false, count);

                        P1 = ent.Points[0];
                        P2 = ent.Points[1];
                        P3 = ent.Points[2];

                        double H1, H2, H3, Ha1, Ha2, Ha3;

                        // Without a border there are no height tables. The excavation height is
                        // the vertex's own Z and the project height is the fixed dQuotaHoriz.
                        if (poly_pgon.Count == 0)
                        {
                            H1 = P1.Z;
                            H2 = P2.Z;
                            H3 = P3.Z;
                            Ha1 = dQuotaHoriz;
                            Ha2 = dQuotaHoriz;
                            Ha3 = dQuotaHoriz;
                        }
                        else
                        {

                            // Each vertex takes the stored height of the closest sampled point in
                            // each table, not an interpolated surface height.
                            H1 = GetNearestZPoint(colquotePoints, P1);
                            H2 = GetNearestZPoint(colquotePoints, P2);
                            H3 = GetNearestZPoint(colquotePoints, P3);
                            Ha1 = GetNearestZPoint(colquoteProj, P1);
                            Ha2 = GetNearestZPoint(colquoteProj, P2);
                            Ha3 = GetNearestZPoint(colquoteProj, P3);
                        };

                        // If -9999 is returned for any of the six heights, the triangle is
                        // skipped. Because the skip happens before count++, labels and IDs stay
                        // consecutive, and the skipped triangle's area is not added to dArea2D.
                        if (H1 == -9999 || H2 == -9999 || H3 == -9999 || Ha1 == -9999 || Ha2 == -9999 || Ha3 == -9999)
                        {
                            max--;
                            continue;
                        }

                        // The vertices are rebuilt at the excavation height, so any crossing
                        // points computed below lie on the excavation surface.
                        P1 = new Point3d(P1.X, P1.Y, H1);
                        P2 = new Point3d(P2.X, P2.Y, H2);
                        P3 = new Point3d(P3.X, P3.Y, H3);

                        // Each difference is project height minus excavation height. It is
                        // positive where the project surface lies above the excavation surface.
                        double diff1 = Ha1 - H1;
                        double diff2 = Ha2 - H2;
                        double diff3 = Ha3 - H3;

                        Point3d P12, P13, P23;
                        double Hmedia;

                        // This case applies when vertex 1 is strictly on one side of zero and
                        // vertices 2 and 3 are on the other side or exactly zero. For example,
                        // diffs -3, 2, 1 give pieces with mean differences -1, 1/3 and 1. If all
                        // three diffs have the same sign or are zero, no case applies and the
                        // final else handles the triangle whole.
                        if (diff1 < 0 && diff2 >= 0 && diff3 >= 0 || diff1 > 0 && diff2 <= 0 && diff3 <= 0)
                        {
                            // GetCrossPoint computes a point on edge 1-2 and a point on edge 1-3
                            // from the two end differences. These points bound the piece of the
                            // triangle next to vertex 1.
                            P12 = GetCrossPoint(new Point3d(P1.X, P1.Y, H1), new Point3d(P2.X, P2.Y, H2), diff1, diff2);
                            P13 = GetCrossPoint(new Point3d(P1.X, P1.Y, H1), new Point3d(P3.X, P3.Y, H3), diff1, diff3);
                            // Each Hmedia is the mean of the piece's three vertex differences,
                            // with the crossing points counted as 0. That gives diff1/3 for the
                            // corner piece.
                            Hmedia = (diff1 / 3);
                            DrawTriangle(csLayer, count, P1, P12, P13, Hmedia, ref dVolScavo, ref dVolRiporto, ref dt, bDrawHatch, bDrawHatch3D, modProgressBar, max, AnpTransactionMng.m_ta, AnpTransactionMng.m_btr);

                            Hmedia = (diff3 / 3);
                            // The rest of the triangle is a quadrilateral, P12-P2-P3-P13, split
                            // into two triangles. Piece P3,P12,P13 has corner differences diff3, 0
                            // and 0, so its mean is diff3/3.
                            DrawTriangle(csLayer, count, P3, P12, P13, Hmedia, ref dVolScavo, ref dVolRiporto, ref dt, bDrawHatch, bDrawHatch3D, modProgressBar, max, AnpTransactionMng.m_ta, AnpTransactionMng.m_btr);

                            Hmedia = (diff2 + diff3) / 3;
                            // Piece P2,P3,P12 has differences diff2, diff3 and 0, so its mean is
                            // (diff2+diff3)/3.
                            DrawTriangle(csLayer, count, P2, P3, P12, Hmedia, ref dVolScavo, ref dVolRiporto, ref dt, bDrawHatch, bDrawHatch3D, modProgressBar, max, AnpTransactionMng.m_ta, AnpTransactionMng.m_btr);
                        }
                        else if (diff2 < 0 && diff1 >= 0 && diff3 >= 0 || diff2 > 0 && diff1 <= 0 && diff3 <= 0)
                        {
                            // Same split as above, with vertex 2 as the vertex isolated on its own
                            // side of zero and crossing points on edges 2-1 and 2-3.
                            P12 = GetCrossPoint(new Point3d(P2.X, P2.Y, H2), new Point3d(P1.X, P1.Y, H1), diff2, diff1);
                            P23 = GetCrossPoint(new Point3d(P2.X, P2.Y, H2), new Point3d(P3.X, P3.Y, H3), diff2, diff3);
                            Hmedia = diff2 / 3;
                            DrawTriangle(csLayer, count, P2, P12, P23, Hmedia, ref dVolScavo, ref dVolRiporto, ref dt, bDrawHatch, bDrawHatch3D, modProgressBar, max, AnpTransactionMng.m_ta, AnpTransactionMng.m_btr);

                            Hmedia = diff3 / 3;
                            DrawTriangle(csLayer, count, P3, P12, P23, Hmedia, ref dVolScavo, ref dVolRiporto, ref dt, bDrawHatch, bDrawHatch3D, modProgressBar, max, AnpTransactionMng.m_ta, AnpTransactionMng.m_btr);

                            Hmedia = (diff1 + diff3) / 3;
                            DrawTriangle(csLayer, count, P1, P3, P12, Hmedia, ref dVolScavo, ref dVolRiporto, ref dt, bDrawHatch, bDrawHatch3D, modProgressBar, max, AnpTransactionMng.m_ta, AnpTransactionMng.m_btr);
                        }
                        else if (diff3 < 0 && diff1 >= 0 && diff2 >= 0 || diff3 > 0 && diff1 <= 0 && diff2 <= 0)
                        {
                            // Same split with vertex 3 isolated. This case also covers a pair of
                            // vertices on one side, because the third vertex is then the odd one
                            // out.
                            P13 = GetCrossPoint(new Point3d(P3.X, P3.Y, H3), new Point3d(P1.X, P1.Y, H1), diff3, diff1);
                            P23 = GetCrossPoint(new Point3d(P3.X, P3.Y, H3), new Point3d(P2.X, P2.Y, H2), diff3, diff2);
                            Hmedia = diff3 / 3;
                            DrawTriangle(csLayer, count, P3, P13, P23, Hmedia, ref dVolScavo, ref dVolRiporto, ref dt, bDrawHatch, bDrawHatch3D, modProgressBar, max, AnpTransactionMng.m_ta, AnpTransactionMng.m_btr);

                            Hmedia = diff2 / 3;
                            DrawTriangle(csLayer, count, P2, P13, P23, Hmedia, ref dVolScavo, ref dVolRiporto, ref dt, bDrawHatch, bDrawHatch3D, modProgressBar, max, AnpTransactionMng.m_ta, AnpTransactionMng.m_btr);

                            Hmedia = (diff1 + diff2) / 3;
                            DrawTriangle(csLayer, count, P1, P2, P13, Hmedia, ref dVolScavo, ref dVolRiporto, ref dt, bDrawHatch, bDrawHatch3D, modProgressBar, max, AnpTransactionMng.m_ta, AnpTransactionMng.m_btr);
                        }
                        else
                        {
                            // No sign change, including all-zero differences: the whole triangle
                            // is passed on with the plain mean of its three differences.
                            Hmedia = (diff1 + diff2 + diff3) / 3;
                            DrawTriangle(csLayer, count, P1, P2, P3, Hmedia, ref dVolScavo, ref dVolRiporto, ref dt, bDrawHatch, bDrawHatch3D, modProgressBar, max, AnpTransactionMng.m_ta, AnpTransactionMng.m_btr);
                        }

                        // The label uses the original triangle's corners flattened to Z 0. A
                        // closed outline (the first point repeated) is drawn on csLayer, and the
                        // number on the TESTI layer, both transformed back to view coordinates.
                        if (bNumTriangle)
                        {
                            //Disegno l'id del triangolo
                            Point3d tP1 = new Point3d(P1.X, P1.Y, 0);
                            Point3d tP2 = new Point3d(P2.X, P2.Y, 0);
                            Point3d tP3 = new Point3d(P3.X, P3.Y, 0);
                            AnpPromptMng.DrawFacesTransaction(csLayer, tP1.TransformBy(ucsView), tP2.TransformBy(ucsView), tP3.TransformBy(ucsView), tP1.TransformBy(ucsView));
                            Point3d P123no = AnpUtil.GetBaricentro(tP1, tP2, tP3);
                            // The label's insertion point is shifted 0.3 units down and left of
                            // the barycentre, and the text height is 0.7.
                            Point3d P = new Point3d(P123no.X - 0.3, P123no.Y - 0.3, 0);
                            AnpPromptMng.DrawTextTr(count.ToString(), P.TransformBy(ucsView), 0.7, csLayer + "_TESTI", 0.0);
                        }

                        // The 2D area of the whole mesh triangle is added once, regardless of how
                        // many pieces it was split into.
                        dArea2D += ent.GetArea2D();
                        count++;
                    }
                    catch (Exception ex1)
                    {
                        // An exception inside one triangle skips only the rest of that triangle.
                        // count is not advanced and its area is not added, but volumes from any
                        // DrawTriangle calls already made are kept.
                        string err = ex1.Message;
                    }
                }

                Program.AnpProgressBar.SetProgressBarPrincValue(3);
                // The temporary triangulation entities drawn above are removed now that their
                // faces have been processed.
                AnpPromptMng.DeleteEntitiesTr(entities);

                DataSet ds = new DataSet();
                ds.Tables.Add(dt);


                double area = 0;
                // The border area is measured by drawing a temporary polyline in view coordinates,
                // reading its Area and deleting it. The result is only used in the report.
                if (poly_pgon.Count > 1)
                {
                    //Area
                    AnpUtil.TransformBy(ref poly_pgon, ucsView);
                    AcadPolyline Pline = AnpPromptMng.DrawPolylineOneTr(poly_pgon, "", false, 0);
                    area = Pline.Area;
                    // The COM ObjectID of the interop polyline is wrapped back into a managed
                    // ObjectId so the entity can be deleted.
                    AnpPromptMng.DeleteEntityTr(new ObjectId(new IntPtr(Pline.ObjectID)));
                }

                //Rendicontazione
                if (bCreateModel)
                {
                    // The report and the XData metadata are produced only when bCreateModel is
                    // true. Otherwise the transaction is still committed and the incoming
                    // cObjectId is returned unchanged.
                    if (bViewReport)
                    {
                        ExecANWord(ds, cModelProj.Name, area, dVolRiporto, dVolScavo);
                    }

                    //Differenza
                    double diff = dVolRiporto + dVolScavo;
                    // The excess shown to the user is the plain sum of the two accumulated
                    // volumes, each rounded to three decimals for display.
                    if (bWriteMessage)
                    {
                        AnpPromptMng.EditorWriteMessage(AnpCustomResource.msgRiporto2 + Math.Round(dVolRiporto, 3).ToString());
                        AnpPromptMng.EditorWriteMessage(AnpCustomResource.msgScavo + Math.Round(dVolScavo, 3).ToString());
                        AnpPromptMng.EditorWriteMessage(AnpCustomResource.msgEccedenza2 + Math.Round(diff, 3).ToString());
                    }

                    // Inserisco i metadati su oggetto dummy
                    long handle;
                    // If no usable anchor exists (null, erased or invalid id), a new block is
                    // created. Its name is ANP_VOLUME_, the upper-cased volume name and a random
                    // number below 10,000,000; that block becomes the anchor.
                    if (cObjectId == ObjectId.Null || cObjectId.IsErased || !cObjectId.IsValid)
                    {
                        Random rnd = new Random();
                        int i = rnd.Next(10000000);
                        ObjectId blockObjectId;
                        AnpBlockMng.CreateBlockTr("ANP_VOLUME_" + csVolName.ToUpper() + "_" + i.ToString(), out blockObjectId, out long blockHandle);
                        cObjectId = blockObjectId;
                    }
                    // All calculation inputs are written as XData strings on the anchor under the
                    // application name. They are the border handle, both steps, the model handles,
                    // the flags as "1"/"0" and the base elevation. The project handle is written
                    // only when cModelProj is not null.
                    Program.AnpDocument.Database.SetXDataTransaction(cObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_NAME", csVolName);
                    AnpPromptMng.GetHandleByObjectIdTr(cPolyBorderId, out handle);
                    Program.AnpDocument.Database.SetXDataTransaction(cObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_POLYID", handle.ToString());
                    Program.AnpDocument.Database.SetXDataTransaction(cObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_PASSOX", dPassoX.ToString());
                    Program.AnpDocument.Database.SetXDataTransaction(cObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_PASSOY", dPassoY.ToString());
                    Program.AnpDocument.Database.SetXDataTransaction(cObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_MODELHANDLE", cModel.Handle.ToString());
                    if (cModelProj != null)
                    {
                        Program.AnpDocument.Database.SetXDataTransaction(cObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_MODELPROJHANDLE", cModelProj.Handle.ToString());
                    }
                    if (bDrawHatch)
                    {
                        Program.AnpDocument.Database.SetXDataTransaction(cObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_DRAWAREE", "1");
                    }
                    else
                    {
                        Program.AnpDocument.Database.SetXDataTransaction(cObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_DRAWAREE", "0");
                    }
                    if (bNumTriangle)
                    {
                        Program.AnpDocument.Database.SetXDataTransaction(cObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_DRAWTRIANGLES", "1");
                    }
                    else
                    {
                        Program.AnpDocument.Database.SetXDataTransaction(cObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_DRAWTRIANGLES", "0");
                    }
                    if (bViewReport)
                    {
                        Program.AnpDocument.Database.SetXDataTransaction(cObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_PRINTRPT", "1");
                    }
                    else
                    {
                        Program.AnpDocument.Database.SetXDataTransaction(cObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_PRINTRPT", "0");
                    }
                    if (bIsHorizontal)
                    {
                        Program.AnpDocument.Database.SetXDataTransaction(cObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_ISHORIZ", "1");
                    }
                    else
                    {
                        Program.AnpDocument.Database.SetXDataTransaction(cObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_ISHORIZ", "0");
                    }
                    Program.AnpDocument.Database.SetXDataTransaction(cObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_QUOTABASE", dQuotaHoriz.ToString());
                }

                Program.AnpProgressBar.Close();
                // Committing the transaction keeps all drawn hatches, labels, layers and XData.
                // The returned id is either the caller's anchor or the block just created.
                AnpTransactionMng.StopTransaction();
                rObjectId = cObjectId;
            }
            catch (Exception)
            {
                // On any unhandled exception every change made in this call is rolled back, and
                // ObjectId.Null tells the caller that no volume object exists.
                AnpTransactionMng.RollbackTransaction();
                rObjectId = ObjectId.Null;
            }
            return rObjectId;
        }

        /// <summary>
        /// Funzione distanza minore tra un Point3d e una coordinata indicata dentro un Hashtable
        /// </summary>
        /// <param name="cPointsModelHt">Punti con le relative quote</param>
        /// <param name="cP1">Punto di riferimento</param>
        /// <returns>Quota del punto più vicino, -9999 se non disponibile</returns>
        private double GetNearestZPoint(Hashtable cPointsModelHt, Point3d cP1)
        {
            List<Point3d> rList = new List<Point3d>();
            // The table's keys are copied into a list on every call. With six lookups per
            // triangle, each call costs a full pass over the table.
            if (AnpUtil.HashTableToList(cPointsModelHt, out rList) != AnpCommon.Status.Ok)
            {
                return -9999.0;
            }

            if (rList.Count == 0)
            {
                return -9999.0;
            }

            // The scan starts from the first key and replaces the candidate only when a point is
            // strictly closer, so on equal distances the earlier point wins. The returned value is
            // the height stored in the table for that key.
            double dist = rList[0].DistanceTo(cP1);
            double fq = (double)cPointsModelHt[rList[0]];

            foreach (Point3d p in rList)
            {
                double dist1 = p.DistanceTo(cP1);
                if (dist > dist1)
                {
                    dist = dist1;
                    fq = (double)cPointsModelHt[p];
                }
            }
            return fq;
        }

        /// <summary>
        /// Pairs each project face with the excavation surface. It takes the face's barycentre and
        /// finds the excavation elevation under it with FindElevation. When one is found, it adds
        /// face area times (barycentre Z minus that elevation) to a local running volume. The
        /// method returns Error only when the excavation model has no faces.
        /// </summary>
        private AnpCommon.Status DoCalcVolume(AnpModel cModelProj, AnpModel cModel)
        {
            Matrix3d ucsView,
                ucsWorld;
            AnpUtil.GetViewPortMatrix(out ucsView, out ucsWorld);

            //Lettura dei modelli
            List<AnpEntity> facesScavo;
            List<AnpEntity> facesProgetto = null;
            // This variant reads faces with GetFaces3DFromModel, while DoCalcVolumeTr uses
            // GetFaces3DFromModelTransaction. The arithmetic of the two methods is otherwise
            // identical.
            AnpModelMng.GetFaces3DFromModel(cModelProj, out facesProgetto);
            AnpUtil.TransformBy(ref facesProgetto, ucsWorld);

            AnpModelMng.GetFaces3DFromModel(cModel, out facesScavo);
            if (facesScavo.Count == 0)
            {
                return AnpCommon.Status.Error;
            }

            //Ruota i punti
            AnpUtil.TransformBy(ref facesScavo, ucsWorld);

            //Il triangolo è disegnabile    
            Point3d pBary = new Point3d();
            double varCut = 0;
            double volume = 0;
            List<AnpTriangle> triangles = new List<AnpTriangle>();
            int id = 0;
            foreach (AnpEntity ent in facesProgetto)
            {
                id++;
                //trasforma nei triangoli nei vertici
                AnpTriangle trn = null;
                CVGetTriangle(ent, out trn);
                triangles.Add(trn);
                pBary = trn.GetBary();
                // FindElevation returns -9999 when the barycentre finds no excavation elevation,
                // and such faces add nothing to the volume.
                double proj = AnpFacesMng.FindElevation(facesScavo, pBary);
                if (proj != -9999)
                {
                    // varCut is positive where the project barycentre lies above the excavation
                    // surface. For example, area 10 and varCut 0.5 add 5 to the volume.
                    varCut = pBary.Z - proj;
                    double areaTriangle = ent.GetAreaTriangolo();
                    volume += areaTriangle * varCut;
                }
            }
            return AnpCommon.Status.Ok;
        }

        /// <summary>
        /// Same barycentre volume pass as DoCalcVolume, but it reads both models with
        /// GetFaces3DFromModelTransaction. VolumePrismaTr calls it after starting its transaction.
        /// </summary>
        private AnpCommon.Status DoCalcVolumeTr(AnpModel cModelProj, AnpModel cModel)
        {
            Matrix3d ucsView,
                ucsWorld;
            AnpUtil.GetViewPortMatrix(out ucsView, out ucsWorld);

            //Lettura dei modelli
            List<AnpEntity> facesScavo;
            List<AnpEntity> facesProgetto = null;
            AnpModelMng.GetFaces3DFromModelTransaction(cModelProj, out facesProgetto);
            AnpUtil.TransformBy(ref facesProgetto, ucsWorld);

            AnpModelMng.GetFaces3DFromModelTransaction(cModel, out facesScavo);
            if (facesScavo.Count == 0)
            {
                return AnpCommon.Status.Error;
            }

            //Ruota i punti
            AnpUtil.TransformBy(ref facesScavo, ucsWorld);

            //Il triangolo è disegnabile    
            Point3d pBary = new Point3d();
            double varCut = 0;
            double volume = 0;
            List<AnpTriangle> triangles = new List<AnpTriangle>();
            int id = 0;
            foreach (AnpEntity ent in facesProgetto)
            {
                id++;
                //trasforma nei triangoli nei vertici
                AnpTriangle trn = null;
                CVGetTriangle(ent, out trn);
                triangles.Add(trn);
                pBary = trn.GetBary();
                double proj = AnpFacesMng.FindElevation(facesScavo, pBary);
                if (proj != -9999)
                {
                    varCut = pBary.Z - proj;
                    double areaTriangle = ent.GetAreaTriangolo();
                    volume += areaTriangle * varCut;
                }
            }
            return AnpCommon.Status.Ok;
        }

        /// <summary>
        /// Recupera i vertici del triangolo della faccia
        /// </summary>
        /// <param name="cEnt">Faccia di origine</param>
        /// <param name="cTrn">Triangolo risultante</param>
        /// <returns></returns>
        private AnpCommon.Status CVGetTriangle(AnpEntity cEnt, out AnpTriangle cTrn)
        {
            // Only the first three points of the face are used and any further points are ignored.
            // If the face has fewer than three, the missing corners stay null when the triangle is
            // built.
            AnpPoint p1 = null;
            AnpPoint p2 = null;
            AnpPoint p3 = null;

            int i = 0;
            foreach (Point3d p in cEnt.Points)
            {
                // The index i maps each point to one of the three corners. Every corner is created
                // with an empty name and the MODELPOINT type.
                switch (i)
                {
                    case 0:
                        p1 = new AnpPoint(string.Empty, p, AnpPointType.MODELPOINT);
                        break;
                    case 1:
                        p2 = new AnpPoint(string.Empty, p, AnpPointType.MODELPOINT);
                        break;
                    case 2:
                        p3 = new AnpPoint(string.Empty, p, AnpPointType.MODELPOINT);
                        break;
                    default:
                        break;
                }
                i++;
            }
            // The status is always Ok, whatever points the face supplied.
            cTrn = new AnpTriangle(p1, p2, p3);
            return AnpCommon.Status.Ok;
        }
        #endregion
    }
