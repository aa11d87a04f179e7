/*
 * Computes the earth volume between a terrain model and either a second projection model or a
 * horizontal plane, over the area enclosed by a border polyline, and draws and reports the result.
 * VolumePrisma2 samples grid points inside the border, or takes the model's own vertices in the
 * horizontal case, gets both heights at those points from GetQuotePoints2, triangulates, and walks
 * the resulting faces. Each face is split along the zero line of the height difference through
 * GetCrossPoint, and every piece goes to DrawTriangle. DrawTriangle adds the piece's signed volume
 * to the fill or cut total passed by ref, optionally hatches it and writes a report row. The
 * finished table and totals feed ExecANWord, which writes them as XML for an external report
 * program, and the volume's inputs are stored as XData on a block.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop.Common;

namespace ZenriTra
{
    partial class AnpSurfacesMng
    {
        /// <summary>
        /// Returns the ObjectId of the block that carries the volume's XData, or ObjectId.Null with
        /// bResult false when cModel yields no faces. dVolRiporto collects positive volumes
        /// (projection above the terrain) and dVolScavo negative ones, so dVolScavo is zero or
        /// less. With bCreateModel false no layers, messages, report or XData are produced and
        /// cObjectId is returned unchanged. The progress bar kept in Program.AnpProgressBar is
        /// closed on both return paths.
        /// </summary>
        public ObjectId VolumePrisma2(ObjectId cObjectId, string csVolName, string csLayer, ObjectId cPolyBorderId,
            AnpModel cModel, AnpModel cModelProj,
            bool bDrawHatch, bool bDrawHatch3D, bool bNumTriangle,
            double dPassoX, double dPassoY,
            bool bViewReport, bool bIsHorizontal,
            double dQuotaHoriz, bool bCreateModel,
            out double dVolRiporto, out double dVolScavo,
            out double dArea2D, out bool bResult)
        {
            // The out parameters need values before the early return below; the two volume totals
            // are then accumulated by DrawTriangle through ref.
            dVolRiporto = 0;
            dVolScavo = 0;
            dArea2D = 0;
            List<Point3d> lstTriangulationPoints = new List<Point3d>();
            // Both tables are replaced by the out values of GetQuotePoints2 and read per face
            // vertex: htQuoteZ for the terrain height, htQuoteZPRJ for the projection height. They
            // stay empty when the border has no points.
            Hashtable htQuoteZ = new Hashtable();
            Hashtable htQuoteZPRJ = new Hashtable();
            bResult = true;

            Program.AnpProgressBar = new AnpProgressBar(Properties.AnpCustomResource.msgCalcVol,
                Properties.AnpCustomResource.msgCalcVolInProgr, true, 3, 1);
            Program.AnpProgressBar.Show(Program.MainPalette);

            // Each of the four layers is created and then passed to AnpLayerMng.Clear before
            // anything of this run is drawn on it.
            if (bCreateModel)
            {
                //creo un layer per disegnare i riporti
                ObjectId cId;
                Autodesk.AutoCAD.Colors.Color cRiportoCol = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByLayer, AnpCommon.ColorRiportoIndex);
                AnpLayerMng.Create(csLayer + "_RIPORTO", true, cRiportoCol, false, out cId);
                AnpLayerMng.Clear(csLayer + "_RIPORTO", true);

                //creo un layer per disegnare gli sterri
                Autodesk.AutoCAD.Colors.Color cSterroCol = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByLayer, AnpCommon.ColorSterroIndex);
                AnpLayerMng.Create(csLayer + "_STERRO", true, cSterroCol, false, out cId);
                AnpLayerMng.Clear(csLayer + "_STERRO", true);

                //layer per i bordi
                AnpLayerMng.Create(csLayer, true, null, false, out cId);
                AnpLayerMng.Clear(csLayer, true);

                //layer per i testi
                AnpLayerMng.Create(csLayer + "_TESTI", true, null, false, out cId);
                AnpLayerMng.Clear(csLayer + "_TESTI", true);
            }

            // The border vertices are flattened to Z = 0 because the inside tests, the grid points
            // and the bounding box all work in plan.
            List<Point3d> polypts = AnpPolylineMng.GetPoints3DFromPolyline(cPolyBorderId);
            polypts = AnpPolylineMng.GetPoints3DNoElevation(polypts);
            List<AnpEntity> lstEntitiesPRJ = null;
            // In the horizontal case no projection faces are read; the projection level comes from
            // dQuotaHoriz instead.
            if (bIsHorizontal)
            {
                //il modello da portare a quota è il piano orizzontale
                lstEntitiesPRJ = new List<AnpEntity>();
            }
            else
            {
                AnpModelMng.GetFaces3DFromModel(cModelProj, out lstEntitiesPRJ);
            }

            List<AnpEntity> lstEntities;
            AnpModelMng.GetFaces3DFromModel(cModel, out lstEntities);

            // Without terrain faces nothing can be measured, so the progress bar is closed and the
            // call fails before any drawing.
            if (lstEntities.Count == 0)
            {
                Program.AnpProgressBar.Close();
                bResult = false;
                return ObjectId.Null;
            }

            if (polypts.Count > 0)
            {
                //creo i punti necessari per la triangolazione (1),
                //tenendo conto degli interassi definiti per il dtm
                Point3d pMaxX = AnpUtil.GetMaxPointX(polypts);
                Point3d pMaxY = AnpUtil.GetMaxPointY(polypts);
                Point3d pMinX = AnpUtil.GetMinPointX(polypts);
                Point3d pMinY = AnpUtil.GetMinPointY(polypts);

                // Widths are rounded up to a whole number of steps, and an exact multiple still
                // gains one full step. Example: width 23 with step 5 gives 23 % 5 = 3 and 23 + 2 =
                // 25; width 20 gives 20 % 5 = 0 and 20 + 5 = 25.
                double dDifX = pMaxX.X - pMinX.X;
                double dResult = dDifX % dPassoX;
                dDifX = dDifX + (dPassoX - dResult);

                double dDifY = pMaxY.Y - pMinY.Y;
                dResult = dDifY % dPassoY;
                dDifY = dDifY + (dPassoY - dResult);

                if (!bIsHorizontal)
                {
                    // Both loops run inclusive up to the count, so a width rounded to 25 with step
                    // 5 yields 6 columns at offsets 0, 5, ..., 25 from the minimum X.
                    int nNumInterX = (int)(dDifX / dPassoX);
                    int nNumInterY = (int)(dDifY / dPassoY);

                    for (int nCountX = 0; nCountX <= nNumInterX; nCountX++)
                    {
                        for (int nCountY = 0; nCountY <= nNumInterY; nCountY++)
                        {

                            double dNewX = Math.Round(pMinX.X + (nCountX * dPassoX), 6);
                            double dNewY = Math.Round(pMinY.Y + (nCountY * dPassoY), 6);
                            Point3d pResult = new Point3d(dNewX, dNewY, 0);
                            // Only grid nodes inside the border or on its edge are kept, at Z = 0;
                            // their heights are filled in later from the height tables.
                            if (AnpUtil.PointInPolygon(pResult, polypts) || AnpUtil.PointOnPolygon(pResult, polypts))
                            {
                                //nel nuovo algoritmo uso direttamente i punti 
                                //della mesh, senza quota, poi le quote me le tiro via
                                //con Trace
                                lstTriangulationPoints.Add(new Point3d(dNewX, dNewY, 0));
                            }
                        }
                    }
                }
                else
                {
                    // A horizontal volume does not retriangulate cModel, so the vertices of its
                    // faces are the points whose heights are looked up.
                    lstTriangulationPoints = AnpFacesMng.GetPointsFromFaces(lstEntities);
                }

                // These are the same extremes as above; they build a box 50 drawing units larger
                // than the border on every side.
                Point3d pMax = AnpUtil.GetMaxPointX(polypts);
                Point3d pMayY = AnpUtil.GetMaxPointY(polypts);
                Point3d pMin = AnpUtil.GetMinPointX(polypts);
                Point3d pMinY2 = AnpUtil.GetMinPointY(polypts);

                List<Point3d> boxePoly = new List<Point3d>();
                boxePoly.Add(new Point3d(pMin.X - 50, pMayY.Y + 50, 0));
                boxePoly.Add(new Point3d(pMin.X - 50, pMinY2.Y - 50, 0));
                boxePoly.Add(new Point3d(pMax.X + 50, pMinY2.Y - 50, 0));
                boxePoly.Add(new Point3d(pMax.X + 50, pMayY.Y + 50, 0));

                // A projection face is kept when one of its first three vertices lies in the box,
                // or else when some border vertex lies inside the face; the second test keeps
                // large faces that cover the border while all their corners lie outside the box.
                // Faces meeting neither test are dropped before the height lookup.
                List<AnpEntity> lstStillInside2 = new List<AnpEntity>();
                foreach (AnpEntity f in lstEntitiesPRJ)
                {
                    bool bInBox = false;
                    if (AnpUtil.PointInPolygon(f.Points[0], boxePoly))
                    {
                        bInBox = true; ;
                    }
                    else if (AnpUtil.PointInPolygon(f.Points[1], boxePoly))
                    {
                        bInBox = true; ;
                    }
                    else if (AnpUtil.PointInPolygon(f.Points[2], boxePoly))
                    {
                        bInBox = true; ;
                    }

                    if (bInBox)
                    {
                        lstStillInside2.Add(f);
                    }
                    else
                    {
                        foreach (Point3d p in polypts)
                        {
                            if (AnpUtil.PointInPolygon(p, f.Points))
                            {
                                lstStillInside2.Add(f);
                                break;
                            }
                        }
                    }
                }
                lstEntitiesPRJ = lstStillInside2;

                lstStillInside2 = new List<AnpEntity>();
                // Same two-step filter for the faces of cModel.
                foreach (AnpEntity f in lstEntities)
                {
                    bool bInBox = false;
                    if (AnpUtil.PointInPolygon(f.Points[0], boxePoly))
                    {
                        bInBox = true;
                    }
                    else if (AnpUtil.PointInPolygon(f.Points[1], boxePoly))
                    {
                        bInBox = true;
                    }
                    else if (AnpUtil.PointInPolygon(f.Points[2], boxePoly))
                    {
                        bInBox = true;
                    }

                    if (bInBox)
                    {
                        lstStillInside2.Add(f);
                    }
                    else
                    {
                        foreach (Point3d p in polypts)
                        {
                            if (AnpUtil.PointInPolygon(p, f.Points))
                            {
                                lstStillInside2.Add(f);
                                break;
                            }
                        }
                    }
                }
                lstEntities = lstStillInside2;

                // The error log is removed and rewritten on each run; GetQuotePoints2 receives the
                // open writer, and it is closed right after that call.
                string csErrTrianglesPath = AnpCommon.ReportTrianglesErrorPath + "\\" + "log_err_volumi.txt";
                if (File.Exists(csErrTrianglesPath))
                {
                    File.Delete(csErrTrianglesPath);
                }
                StreamWriter swTrianglesErr = new StreamWriter(csErrTrianglesPath);

                // Receives the extremes, both filtered face lists, the points and the horizontal
                // settings, and returns the two height tables read in the face loop below.
                GetQuotePoints2(pMax, pMin, pMayY, pMinY2, lstEntities, lstEntitiesPRJ, lstTriangulationPoints, polypts,
                    bIsHorizontal, dQuotaHoriz, ref swTrianglesErr, out htQuoteZ, out htQuoteZPRJ);

                swTrianglesErr.Close();
            }

            Program.AnpProgressBar.SetProgressBarPrincValue(2);
            List<AcadEntity> lstFaces = new List<AcadEntity>();
            List<AnpLine> lstLines = new List<AnpLine>();

            // The border becomes segments between consecutive vertices; a closing segment exists
            // only if the last vertex repeats the first.
            for (int i = 1; i < polypts.Count; i++)
            {
                AnpLine cLine = new AnpLine(polypts[i - 1], polypts[i]);
                lstLines.Add(cLine);
            }

            List<AnpEntity> lstFaces3D;
            // With no border or a horizontal volume the terrain faces are used as they are.
            // Otherwise the grid points are triangulated within the border segments, and the
            // triangles returned in lstFaces are converted to face data and deleted after the
            // loop.
            if (polypts.Count == 0 | bIsHorizontal)
            {
                lstFaces3D = lstEntities;
            }
            else
            {
                List<List<Point3d>> lstBreakLines = null;
                AnpTerrainMng cAnpTerrain = new AnpTerrainMng();
                cAnpTerrain.Triangulate("", (short)1,
                    lstTriangulationPoints, lstLines,
                    polypts, false, lstBreakLines,
                    1000, true, ref lstFaces, true, false, false);
                AnpFacesMng.GetFaces3D(lstFaces, out lstFaces3D);
            }

            //creazione report
            System.Data.DataTable cTableRpt = new System.Data.DataTable("@table1$");
            // DrawTriangle fills these eight columns by position: 0 ID, 1 area, 2 mean height, 3
            // and 4 cut or fill of the piece, 5 and 6 running totals, 7 their sum.
            cTableRpt.Columns.Add("ID");
            cTableRpt.Columns.Add("Area");
            cTableRpt.Columns.Add("H Media");
            cTableRpt.Columns.Add("Sterro");
            cTableRpt.Columns.Add("Rip");
            cTableRpt.Columns.Add("SterroTot");
            cTableRpt.Columns.Add("RipTot");
            cTableRpt.Columns.Add("Diff");

            Program.AnpProgressBar.SetProgressBarPrincValue(3);
            Program.ProgressBarChanged(Properties.AnpCustomResource.msgCalcVolumeInProgr, true, lstFaces3D.Count);

            int nIndex = 1;
            int nTotFaces = lstFaces3D.Count;
            // nFattSc thins the report when there are many faces: 7500 faces give 7500 / 3000 = 2,
            // and DrawTriangle then keeps small-volume rows only on every second index. At 3000
            // faces or fewer it stays 1.
            int nFattSc = 1;
            if (nTotFaces > 3000)
            {
                nFattSc = nTotFaces / 3000;
            }

            Document doc = Program.AnpDocument.ActiveDocument;
            Matrix3d mtrPaperviewToDwg;
            Matrix3d mtrDwgToPaperView;
            // Face vertices are moved by mtrDwgToPaperView before the lookup, so the height tables
            // are read with the transformed coordinates.
            AnpUtil.GetViewPortMatrix(out mtrPaperviewToDwg, out mtrDwgToPaperView);

            // The document lock and one transaction cover all hatches created by DrawTriangle;
            // they become permanent with the Commit after the loop.
            using (DocumentLock docLock = doc.LockDocument())
            {
                Database acCurDb = HostApplicationServices.WorkingDatabase;
                using (Transaction trans = acCurDb.TransactionManager.StartTransaction())
                {
                    BlockTable acBlkTbl;
                    acBlkTbl = (BlockTable)trans.GetObject(acCurDb.BlockTableId, OpenMode.ForWrite);
                    BlockTableRecord btr = (BlockTableRecord)trans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

                    foreach (AnpEntity f in lstFaces3D)
                    {
                        // Any exception within a face, such as a vertex missing from a height
                        // table, drops that face silently, leaving nIndex, dArea2D and nTotFaces
                        // as they were.
                        try
                        {

                            Program.ProgressBarChanged(Properties.AnpCustomResource.msgCalcVolumeInProgr,false, nIndex);
                            Point3d cP1 = f.Points[0];
                            Point3d cP2 = f.Points[1];
                            Point3d cP3 = f.Points[2];

                            cP1 = cP1.TransformBy(mtrDwgToPaperView);
                            cP2 = cP2.TransformBy(mtrDwgToPaperView);
                            cP3 = cP3.TransformBy(mtrDwgToPaperView);

                            double dZ1;
                            double dZ2;
                            double dZ3;
                            double dProj1;
                            double dProj2;
                            double dProj3;
                            // Without a border the height tables are empty, so the face's own Z
                            // serves as terrain height.
                            if (polypts.Count == 0)
                            {
                                dZ1 = cP1.Z;
                                dZ2 = cP2.Z;
                                dZ3 = cP3.Z;

                                //non ho polilinea delimitante, quindi è un volume orizzontale
                                dProj1 = dQuotaHoriz;
                                dProj2 = dQuotaHoriz;
                                dProj3 = dQuotaHoriz;
                            }
                            else
                            {
                                dZ1 = (double)htQuoteZ[cP1];
                                dZ2 = (double)htQuoteZ[cP2];
                                dZ3 = (double)htQuoteZ[cP3];

                                dProj1 = (double)htQuoteZPRJ[cP1];
                                dProj2 = (double)htQuoteZPRJ[cP2];
                                dProj3 = (double)htQuoteZPRJ[cP3];
                            }

                            // -9999 marks a vertex without a height. The face is skipped and
                            // nTotFaces lowered because nIndex does not advance, so the last face
                            // processed still has nIndex equal to nTotFaces and DrawTriangle keeps
                            // its rows. Example: 10 faces with face 4 skipped give nTotFaces 9,
                            // and the last face gets index 9.
                            if (dZ1 == -9999 || dZ2 == -9999 || dZ3 == -9999 ||
                                dProj1 == -9999 || dProj2 == -9999 || dProj3 == -9999)
                            {
                                nTotFaces--;
                                continue;
                            }

                            // Vertices take the terrain height; each difference dProj - dZ is
                            // positive where the projection lies above the terrain (fill) and
                            // negative where it lies below (cut).
                            cP1 = new Point3d(cP1.X, cP1.Y, dZ1);
                            cP2 = new Point3d(cP2.X, cP2.Y, dZ2);
                            cP3 = new Point3d(cP3.X, cP3.Y, dZ3);

                            //verifico se ho trovato un riporto solo in 1 vertice o solo in 2 vertici
                            if (((dProj1 - dZ1 < 0) && (dProj2 - dZ2 >= 0) && (dProj3 - dZ3 >= 0)) ||
                                ((dProj1 - dZ1 > 0) && (dProj2 - dZ2 <= 0) && (dProj3 - dZ3 <= 0)))
                            {
                                // cP12 and cP13 are the zero points on the edges leaving vertex 1.
                                // The face splits into triangle cP1, cP12, cP13 on one side and
                                // the quadrilateral cP12, cP2, cP3, cP13, cut into two triangles,
                                // on the other. With differences -3, 1, 2 the three mean heights
                                // are -1, 2/3 and 1.
                                Point3d cP12 = GetCrossPoint(new Point3d(cP1.X, cP1.Y, dZ1), new Point3d(cP2.X, cP2.Y, dZ2), (dProj1 - dZ1), (dProj2 - dZ2));
                                Point3d cP13 = GetCrossPoint(new Point3d(cP1.X, cP1.Y, dZ1), new Point3d(cP3.X, cP3.Y, dZ3), (dProj1 - dZ1), (dProj3 - dZ3));

                                // The cut points have height 0, so each sub-triangle's mean height
                                // is the sum of its real vertex heights divided by 3. DrawTriangle
                                // adds to dVolScavo and dVolRiporto through ref.
                                DrawTriangle(csLayer, nIndex, cP1, cP12, cP13, (dProj1 - dZ1) / 3,
                                    ref dVolScavo, ref dVolRiporto, ref cTableRpt, bDrawHatch, bDrawHatch3D, nFattSc, nTotFaces, trans, btr);
                                DrawTriangle(csLayer, nIndex, cP3, cP12, cP13, (dProj3 - dZ3) / 3,
                                    ref dVolScavo, ref dVolRiporto, ref cTableRpt, bDrawHatch, bDrawHatch3D, nFattSc, nTotFaces, trans, btr);
                                DrawTriangle(csLayer, nIndex, cP2, cP3, cP12, ((dProj2 - dZ2) + (dProj3 - dZ3)) / 3,
                                    ref dVolScavo, ref dVolRiporto, ref cTableRpt, bDrawHatch, bDrawHatch3D, nFattSc, nTotFaces, trans, btr);
                            }
                            else if (((dProj2 - dZ2 < 0) && (dProj1 - dZ1 >= 0) && (dProj3 - dZ3 >= 0)) ||
                            ((dProj2 - dZ2 > 0) && (dProj1 - dZ1 <= 0) && (dProj3 - dZ3 <= 0)))
                            {
                                // Same split around vertex 2, the only vertex on its side.
                                Point3d cP21 = GetCrossPoint(new Point3d(cP2.X, cP2.Y, dZ2), new Point3d(cP1.X, cP1.Y, dZ1), (dProj2 - dZ2), (dProj1 - dZ1));
                                Point3d cP23 = GetCrossPoint(new Point3d(cP2.X, cP2.Y, dZ2), new Point3d(cP3.X, cP3.Y, dZ3), (dProj2 - dZ2), (dProj3 - dZ3));

                                DrawTriangle(csLayer, nIndex, cP2, cP21, cP23, (dProj2 - dZ2) / 3,
                                    ref dVolScavo, ref dVolRiporto, ref cTableRpt, bDrawHatch, bDrawHatch3D, nFattSc, nTotFaces, trans, btr);
                                DrawTriangle(csLayer, nIndex, cP3, cP21, cP23, (dProj3 - dZ3) / 3,
                                    ref dVolScavo, ref dVolRiporto, ref cTableRpt, bDrawHatch, bDrawHatch3D, nFattSc, nTotFaces, trans, btr);
                                DrawTriangle(csLayer, nIndex, cP1, cP3, cP21, ((dProj1 - dZ1) + (dProj3 - dZ3)) / 3,
                                    ref dVolScavo, ref dVolRiporto, ref cTableRpt, bDrawHatch, bDrawHatch3D, nFattSc, nTotFaces, trans, btr);
                            }
                            else if ((dProj3 - dZ3 < 0) && (dProj2 - dZ2 >= 0) && (dProj1 - dZ1 >= 0) ||
                            ((dProj3 - dZ3 > 0) && (dProj2 - dZ2 <= 0) && (dProj1 - dZ1 <= 0)))
                            {
                                // Same split around vertex 3, the only vertex on its side.
                                Point3d cP31 = GetCrossPoint(new Point3d(cP3.X, cP3.Y, dZ3), new Point3d(cP1.X, cP1.Y, dZ1), (dProj3 - dZ3), (dProj1 - dZ1));
                                Point3d cP32 = GetCrossPoint(new Point3d(cP3.X, cP3.Y, dZ3), new Point3d(cP2.X, cP2.Y, dZ2), (dProj3 - dZ3), (dProj2 - dZ2));

                                DrawTriangle(csLayer, nIndex, cP3, cP31, cP32, (dProj3 - dZ3) / 3,
                                    ref dVolScavo, ref dVolRiporto, ref cTableRpt, bDrawHatch, bDrawHatch3D, nFattSc, nTotFaces, trans, btr);
                                DrawTriangle(csLayer, nIndex, cP2, cP31, cP32, (dProj2 - dZ2) / 3,
                                    ref dVolScavo, ref dVolRiporto, ref cTableRpt, bDrawHatch, bDrawHatch3D, nFattSc, nTotFaces, trans, btr);
                                DrawTriangle(csLayer, nIndex, cP1, cP2, cP31, ((dProj1 - dZ1) + (dProj2 - dZ2)) / 3,
                                    ref dVolScavo, ref dVolRiporto, ref cTableRpt, bDrawHatch, bDrawHatch3D, nFattSc, nTotFaces, trans, btr);
                            }
                            else
                            {
                                //altrimenti almeno 2 vertici sull'asse e quindi 
                                //faccio un punto più rappresentativo della quota
                                DrawTriangle(csLayer, nIndex, cP1, cP2, cP3, ((dProj1 - dZ1) + (dProj2 - dZ2) + (dProj3 - dZ3)) / 3,
                                    ref dVolScavo, ref dVolRiporto, ref cTableRpt, bDrawHatch, bDrawHatch3D, nFattSc, nTotFaces, trans, btr);
                            }

                            // The numbered outline is drawn flat at Z = 0 on csLayer, and its
                            // label goes near the centroid, shifted 0.3 left and down, with text
                            // height 0.7.
                            if (bNumTriangle)
                            {
                                Point3d p1 = new Point3d(cP1.X, cP1.Y, 0);
                                Point3d p2 = new Point3d(cP2.X, cP2.Y, 0);
                                Point3d p3 = new Point3d(cP3.X, cP3.Y, 0);

                                AnpPromptMng.DrawFace(csLayer, p1, p2, p3, p1);
                                Point3d cPText = AnpUtil.GetBaricentro(p1, p2, p3);
                                cPText = new Point3d(cPText.X - 0.3, cPText.Y - 0.3, 0);
                                AnpPromptMng.DrawText(nIndex.ToString(), cPText, 0.7, csLayer + "_TESTI");
                            }
                            // The plan area comes from the whole face, not from its pieces, and is
                            // summed only for faces that reach this line.
                            dArea2D += f.GetArea2D();
                            nIndex++;
                        }

                        catch { }
                    }
                    trans.Commit();
                }

            }

            // The triangles created by the triangulation are removed from the drawing once all
            // volumes are computed; the list is empty when no triangulation ran.
            Program.AnpProgressBar.SetProgressBarPrincValue(3);
            foreach (AcadEntity f in lstFaces)
            {
                AnpPromptMng.DeleteEntity(f.ObjectID);
            }

            //creo il report
            DataSet ds = new DataSet();
            ds.Tables.Add(cTableRpt);

            double dExistingArea = 0;
            // A temporary polyline gives the enclosed area from AutoCAD and is deleted at once;
            // with fewer than two border points the area stays 0.
            if (polypts.Count > 1)
            {
                Autodesk.AutoCAD.Interop.Common.AcadPolyline plExisting = AnpPromptMng.DrawPolyline(polypts, "", false);
                dExistingArea = plExisting.Area;
                AnpPromptMng.DeleteEntity(plExisting.ObjectID);
            }

            if (bCreateModel)
            {
                //generazione del report excel\word
                if (bViewReport)
                {
                    // The report is titled with the projection model's name when one is given,
                    // otherwise with csVolName.
                    ExecANWord(ds, cModelProj != null ? cModelProj.Name : csVolName, dExistingArea, dVolRiporto, dVolScavo);
                }

                AnpPromptMng.EditorWriteMessage(Properties.AnpCustomResource.msgRiporto2 + Math.Round(dVolRiporto, 3).ToString());
                AnpPromptMng.EditorWriteMessage(Properties.AnpCustomResource.msgScavo + Math.Round(dVolScavo, 3).ToString());
                // dVolScavo is negative, so this sum is fill minus the size of the cut. Example:
                // fill 120 and cut -80 give 40.
                double dNet = dVolRiporto + dVolScavo;
                AnpPromptMng.EditorWriteMessage(Properties.AnpCustomResource.msgEccedenza2 + Math.Round(dNet, 3).ToString());

                // A new block is created when no usable one was passed; the random suffix below
                // 10,000,000 separates blocks of volumes sharing a name.
                if (cObjectId == ObjectId.Null || cObjectId.IsErased || !cObjectId.IsValid)
                {
                    Random cRandom = new Random();
                    int nRandom = cRandom.Next(10000000);
                    ObjectId cBlockObjId = ObjectId.Null;
                    long dHandle;
                    AnpBlockMng.CreateBlock("ANP_VOLUME_" + csVolName.ToUpper() + "_" + nRandom.ToString(), out cBlockObjId, out dHandle);
                    cObjectId = cBlockObjId;
                }

                // The XData records the inputs of this calculation: name, border handle, grid
                // steps, model handles, flags as "1" or "0" and the base level. Numbers are
                // written with ToString, so their format follows the current culture.
                Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_NAME", csVolName);
                long dAddress;
                // The border is stored by its handle, obtained from its ObjectId.
                AnpPromptMng.GetHandleByObjectId(cPolyBorderId, out dAddress);
                Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_POLYID", dAddress.ToString());
                Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_PASSOX", dPassoX.ToString());
                Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_PASSOY", dPassoY.ToString());
                Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_MODELHANDLE", cModel.Handle.ToString());
                // Without a projection model the key ANP_VOLUME_MODELPROJHANDLE is not written.
                if (cModelProj != null)
                {
                    Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_MODELPROJHANDLE", cModelProj.Handle.ToString());
                }
                if (bDrawHatch)
                {
                    Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_DRAWAREE", "1");
                }
                else
                {
                    Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_DRAWAREE", "0");
                }
                if (bNumTriangle)
                {
                    Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_DRAWTRIANGLES", "1");
                }
                else
                {
                    Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_DRAWTRIANGLES", "0");
                }
                if (bViewReport)
                {
                    Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_PRINTRPT", "1");
                }
                else
                {
                    Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_PRINTRPT", "0");
                }

                if (bIsHorizontal)
                {
                    Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_ISHORIZ", "1");
                }
                else
                {
                    Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_ISHORIZ", "0");
                }
                Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_QUOTABASE", dQuotaHoriz.ToString());
            }

            Program.AnpProgressBar.Close();
            return cObjectId;
        }

        /// <summary>
        /// Writes the report table and the summary values as XML into the local BeldaLio
        /// folder, then starts the external report program with the template path. It returns
        /// silently if that program is missing. Any failure is shown as an error message and does
        /// not propagate.
        /// </summary>
        private void ExecANWord(DataSet cDS, string csName, double dArea, double dRiporto, double dSterro)
        {
            string csWordPath = "";
            // The executable path depends on whether the host is the OEM application; if that file
            // is absent the method returns before writing anything.
            if (!Program.AnpDocument.IsAutocadOEMApplication)
            {
                csWordPath = AnpCommon.ANTextWordPathAcad;
            }
            else
            {
                csWordPath = AnpCommon.ANTextWordPath;
            }
            if (!File.Exists(csWordPath))
            {
                return;
            }

            try
            {
                // Both XML files go to the BeldaLio folder under the local folder, created when
                // missing.
                if (!Directory.Exists(AnpCommon.LocalFolderPath + "\\BeldaLio"))
                {
                    Directory.CreateDirectory(AnpCommon.LocalFolderPath + "\\BeldaLio");
                }

                string csXMLTablePath = AnpCommon.LocalFolderPath + "\\BeldaLio" + "\\Tables.xml";
                if (File.Exists(csXMLTablePath))
                {
                    File.Delete(csXMLTablePath);
                }

                // Tables.xml holds the report rows as written by DataSet.WriteXml, under the table
                // name "@table1$".
                cDS.WriteXml(csXMLTablePath);

                //creo il documento Xml e ci aggiungo tutti i dati necessari a trovare le tabelle da esportare
                System.Xml.XmlDocument oXML = new System.Xml.XmlDocument();

                System.Xml.XmlDeclaration oXmlDeclaration = oXML.CreateXmlDeclaration("1.0", "utf-8", null);

                System.Xml.XmlElement oRoot;
                // values.xml has the root ANLSXML with one NAME element per value: the attribute
                // holds the placeholder, the text holds the value. The area gets " mq" and volumes
                // " mc", each rounded to 3 decimals.
                oRoot = oXML.CreateElement("ANLSXML");

                oXML.InsertBefore(oXmlDeclaration, oXML.DocumentElement);
                oXML.AppendChild(oRoot);

                System.Xml.XmlElement oNodeName;
                oNodeName = oXML.CreateElement("NAME");
                oNodeName.SetAttribute("value", "@Nome$");
                oRoot.AppendChild(oNodeName);
                System.Xml.XmlText oNode1Val = oXML.CreateTextNode(csName);
                oNodeName.AppendChild(oNode1Val);

                oNodeName = oXML.CreateElement("NAME");
                oNodeName.SetAttribute("value", "@AreaTotale$");
                oRoot.AppendChild(oNodeName);
                oNode1Val = oXML.CreateTextNode(Math.Round(dArea, 3).ToString() + " mq");
                oNodeName.AppendChild(oNode1Val);

                // The cut and fill totals are each written twice, under two placeholder names with
                // the same text.
                oNodeName = oXML.CreateElement("NAME");
                oNodeName.SetAttribute("value", "@ScavoT$");
                oRoot.AppendChild(oNodeName);
                oNode1Val = oXML.CreateTextNode(Math.Round(dSterro, 3).ToString() + " mc");
                oNodeName.AppendChild(oNode1Val);

                oNodeName = oXML.CreateElement("NAME");
                oNodeName.SetAttribute("value", "@ScavoT2$");
                oRoot.AppendChild(oNodeName);
                oNode1Val = oXML.CreateTextNode(Math.Round(dSterro, 3).ToString() + " mc");
                oNodeName.AppendChild(oNode1Val);

                oNodeName = oXML.CreateElement("NAME");
                oNodeName.SetAttribute("value", "@RipT$");
                oRoot.AppendChild(oNodeName);
                oNode1Val = oXML.CreateTextNode(Math.Round(dRiporto, 3).ToString() + " mc");
                oNodeName.AppendChild(oNode1Val);

                oNodeName = oXML.CreateElement("NAME");
                oNodeName.SetAttribute("value", "@RipT2$");
                oRoot.AppendChild(oNodeName);
                oNode1Val = oXML.CreateTextNode(Math.Round(dRiporto, 3).ToString() + " mc");
                oNodeName.AppendChild(oNode1Val);

                // The cut total arrives negative, so @Total$ is the net balance, not the sum of
                // both sizes.
                double dTotal = dRiporto + dSterro;
                oNodeName = oXML.CreateElement("NAME");
                oNodeName.SetAttribute("value", "@Total$");
                oRoot.AppendChild(oNodeName);
                oNode1Val = oXML.CreateTextNode(Math.Round(dTotal, 3).ToString() + " mc");
                oNodeName.AppendChild(oNode1Val);

                oNodeName = oXML.CreateElement("NAME");
                oNodeName.SetAttribute("value", "@Total2$");
                oRoot.AppendChild(oNodeName);
                oNode1Val = oXML.CreateTextNode(Math.Round(dTotal, 3).ToString() + " mc");
                oNodeName.AppendChild(oNode1Val);

                string csLogFilePath = AnpCommon.LocalFolderPath + "\\BeldaLio" + "\\values.xml";
                if (File.Exists(csLogFilePath))
                {
                    File.Delete(csLogFilePath);
                }
                oXML.Save(csLogFilePath);

                // DoEvents lets the window process pending messages before the external program
                // starts.
                System.Windows.Forms.Application.DoEvents();
                string csTemplatePath = AnpCommon.TemplateVolPrismaPath;

                System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo();
                info.FileName = csWordPath;
                // The template path is quoted so a path with spaces stays one argument.
                info.Arguments = "\"" + csTemplatePath + "\"";

                // The using only releases the Process object; the method does not wait for the
                // report program to finish.
                using (System.Diagnostics.Process process = System.Diagnostics.Process.Start(info))
                {
                }

            }
            catch (Exception ex)
            {
                // Failures while writing the XML or starting the program end here as an error
                // message.
                AnpCommon.AnpMessageError(ex.Message);
            }
        }

        /// <summary>
        /// Returns the plan position on segment cP1–cP2 where the height difference, taken as
        /// linear between dh1 at cP1 and dh2 at cP2, reaches zero; Z is 0 so the point adds nothing
        /// to a piece's mean height. Callers pass differences of opposite sign or with one zero, so
        /// dh2 - dh1 is not zero there.
        /// </summary>
        private Point3d GetCrossPoint(Point3d cP1, Point3d cP2, double dh1, double dh2)
        {
            Line cLine = new Line(cP1, cP2);
            double dLen = cLine.Length;

            // dRatio is the share of the way from cP2 toward cP1. Example: dh1 = 2 and dh2 = -1
            // give -1 / (-1 - 2) = 1/3, a third of the way from cP2.
            double dRatio = dh2 / (dh2 - dh1);

            double dX = cP2.X + (dRatio * (cP1.X - cP2.X));
            double dY = cP2.Y + (dRatio * (cP1.Y - cP2.Y));
            double dZ = 0;

            return new Point3d(dX, dY, dZ);
        }

        /// <summary>
        /// Adds the piece's signed volume, area times dH, to dScavo when negative or to dRiporto
        /// otherwise (zero counts as fill), and builds a report row with the piece and running
        /// totals. It hatches on the _STERRO or _RIPORTO layer when bDrawHatch is set and the
        /// volume exceeds 0.1 in size, and draws a 3D face on the same layer with bDrawHatch3D. The
        /// row is added only when the filter at the end lets it through.
        /// </summary>
        private void DrawTriangle(string csLayer, int index, Point3d cP1, Point3d cP2, Point3d cP3,
            double dH, ref double dScavo, ref double dRiporto, ref System.Data.DataTable cTableRpt, bool bDrawHatch, bool bDrawHatch3D,
            int nFattSc, int numberFacesTot, Transaction trans, BlockTableRecord btr)
        {
            double dArea = AnpUtil.GetArea(cP1, cP2, cP3);
            double dVol = dArea * dH;

            System.Data.DataRow dr = cTableRpt.NewRow();
            dr[0] = index.ToString();
            dr[1] = Math.Round(dArea, 3).ToString();
            dr[2] = Math.Round(Math.Abs(dH), 3).ToString();

            // The hatch needs a closed boundary, so a temporary polyline is drawn, hatched inside
            // the caller's transaction and deleted again; its COM ObjectID is wrapped into a
            // managed ObjectId for that.
            if (bDrawHatch && Math.Abs(dVol) > 0.1)
            {
                ObjectId curObjId = ObjectId.Null; ;
                Autodesk.AutoCAD.Interop.Common.AcadPolyline cPoly = AnpPromptMng.DrawPolyline(new List<Point3d>() { cP1, cP2, cP3 }, "", false);
                cPoly.Closed = true;
                curObjId = new ObjectId(new IntPtr(cPoly.ObjectID));
                
                if (dVol < -0.1)
                {
                    AnpPromptMng.DrawHatch(curObjId, csLayer + "_STERRO",true, trans, btr);
                }
                else if (dVol > 0.1)
                {
                    AnpPromptMng.DrawHatch(curObjId, csLayer + "_RIPORTO", true, trans, btr);
                }
                AnpPromptMng.DeleteEntity(curObjId);
            }

            // Column 3 carries cut and column 4 fill; the other one stays empty.
            if (dVol < 0)
            {
                dScavo = dScavo + dVol;
                dr[4] = "";
                dr[3] = Math.Round(dVol, 3).ToString();

                if (bDrawHatch3D)
                {
                    AnpPromptMng.DrawFace(csLayer + "_STERRO", cP1, cP2, cP3, cP1);
                }
            }
            else
            {
                dRiporto = dRiporto + dVol;
                dr[4] = Math.Round(dVol, 3).ToString();
                dr[3] = "";

                if (bDrawHatch3D)
                {
                    AnpPromptMng.DrawFace(csLayer + "_RIPORTO", cP1, cP2, cP3, cP1);
                }
            }

            // Running totals are updated on every call, so a row shows totals that include pieces
            // whose rows were skipped.
            dr[5] = Math.Round(dScavo, 3).ToString();
            dr[6] = Math.Round(dRiporto, 3).ToString();

            double dDif = dScavo + dRiporto;
            dr[7] = Math.Round(dDif, 3).ToString();

            // Rows of the last face are always kept. Others are dropped when the index is not a
            // multiple of nFattSc and the volume is under 20, or when the volume is under 0.1.
            // Example with nFattSc 2: index 5 and volume 3 is dropped, index 6 and volume 3 is
            // kept, index 6 and volume 0.05 is dropped.
            if (index != numberFacesTot)
            {
                if (index % nFattSc != 0 && Math.Abs(dVol) < 20d)
                {
                    return;
                }
                else if (Math.Abs(dVol) < 0.1)
                {
                    return;
                }
            }

            cTableRpt.Rows.Add(dr);

        }
    }
}
