/*
 * Computes cut and fill volumes between a base terrain model and either a projected model or a
 * horizontal plane, inside a border polyline, and draws the resulting triangles in the drawing.
 * Border, grid points and model faces are moved into view-plane coordinates, the faces are trimmed
 * to the border's surroundings, and the heights of both surfaces are sampled into two lookup
 * tables. The area is then triangulated (or the model faces reused), and each face is compared
 * against the projected heights, split where the two surfaces cross. Totals, a report table,
 * optional Word output and extended data on a tracking block are produced at the end.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop.Common;
using ZenriTra.Properties;

using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace ZenriTra
{
    partial class AnpSurfacesMng
    {
        /// <summary>
        /// Returns the ObjectId of the block that carries the volume's extended data, or
        /// ObjectId.Null when the base model has no faces. dVolRiporto, dVolScavo and dArea2D start
        /// at zero and are accumulated face by face; bResult is false only on the empty-model early
        /// exit. With bIsHorizontal the projected surface is the plane at dQuotaHoriz instead of
        /// cModelProj's faces. bCreateModel controls both the layer setup at the start and the
        /// report, messages and extended data at the end.
        /// </summary>
        public ObjectId VolumePrisma(ObjectId cObjectId, string csVolName, string csLayer, ObjectId cPolyBorderId, AnpModel cModel, AnpModel cModelProj,
                                     bool bDrawHatch, bool bDrawHatch3D, bool bNumTriangle, double dPassoX, double dPassoY, bool bViewReport,
                                     bool bIsHorizontal, double dQuotaHoriz, bool bCreateModel,
                                     out double dVolRiporto, out double dVolScavo, out double dArea2D, out bool bResult, bool bWriteMessage = true)
        {
            // Out values are set first so that the early return still hands back zeros and a true
            // result flag.
            dVolRiporto = 0.0;
            dVolScavo = 0.0;
            dArea2D = 0.0;
            bResult = true;
            AnpTerrainMng cAnpTerrainMng = new AnpTerrainMng();
            List<AnpEntity> listFaceModel = null;
            List<AnpEntity> listFaceProj = null;
            List<AcadEntity> listAcadEntityTriang;
            List<AnpLine> listLine;
            List<Point3d> listPoints = new List<Point3d>();
            // Both tables are replaced by GetQuotePoints' out arguments when a border exists; with
            // no border they stay empty and the face loop reads heights from the faces instead.
            Hashtable listQuote = new Hashtable();
            Hashtable listQuoteProj = new Hashtable();
            Matrix3d pMatrixB2DToB3D;
            Matrix3d pMatrixB3DToB2D; ;
            // The B3DToB2D matrix takes border and face points into the active viewport's plane
            // for the planar tests; B2DToB3D takes results back when numbering triangles and
            // measuring the border area.
            AnpUtil.GetViewPortMatrix(out pMatrixB2DToB3D, out pMatrixB3DToB2D);
            if (bCreateModel == true)
            {
                ObjectId retId;
                Autodesk.AutoCAD.Colors.Color color;
                // The fill and cut layers get their own colour indices; the main and text layers
                // get a null colour. Each is cleared right after creation so a rerun does not keep
                // the previous run's entities.
                color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(ColorMethod.ByLayer, AnpCommon.ColorRiportoIndex);
                AnpLayerMng.Create(csLayer + "_RIPORTO", true, color, false, out retId);
                AnpLayerMng.Clear(csLayer + "_RIPORTO", true);
                color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(ColorMethod.ByLayer, AnpCommon.ColorSterroIndex);
                AnpLayerMng.Create(csLayer + "_STERRO", true, color, false, out retId);
                AnpLayerMng.Clear(csLayer + "_STERRO", true);
                AnpLayerMng.Create(csLayer, true, null, false, out retId);
                AnpLayerMng.Clear(csLayer, true);
                AnpLayerMng.Create(csLayer + "_TESTI", true, null, false, out retId);
                AnpLayerMng.Clear(csLayer + "_TESTI", true);
            }
            // The border points are flattened after the transform, so every inside/outside test
            // below works on view-plane X and Y only.
            List<Point3d> listPointBordo = AnpPolylineMng.GetPoints3DFromPolyline(cPolyBorderId);
            //Trasformo i punti in proiezionali utilizzando le coordinate del visport attivo e tolgo la quota
            listPointBordo = AnpPolylineMng.GetPoints3DNoElevation(listPointBordo, pMatrixB3DToB2D);
            //Creo la chache delle quote per il modello di partenza
            DoCalcVolume(cModelProj, cModel);
            //Acquisisco le facce 3d del modello proiettate
            if (bIsHorizontal == true)
            {
                // In horizontal mode no projected faces are read; the empty list survives the
                // filtering below, and the projected heights come from dQuotaHoriz through
                // GetQuotePoints.
                listFaceProj = new List<AnpEntity>();
            }
            else
            {
                AnpModelMng.GetFaces3DFromModel(cModelProj, out listFaceProj);
            }
            AnpUtil.TransformBy(ref listFaceProj, pMatrixB3DToB2D);
            //Acquisisco le facce 3d del modello
            AnpModelMng.GetFaces3DFromModel(cModel, out listFaceModel);
            // Without base faces nothing can be computed: the progress bar is closed here because
            // the normal close at the end is never reached, and the volumes stay zero.
            if (listFaceModel.Count == 0)
            {
                Program.AnpProgressBar.Close();
                //Calcolo volume: terreno non generato
                bResult = false;
                return ObjectId.Null;
            }
            AnpUtil.TransformBy(ref listFaceModel, pMatrixB3DToB2D);
            // An empty border skips grid generation, face trimming and height sampling; the face
            // loop then falls back to the face Z values and dQuotaHoriz.
            if (listPointBordo.Count > 0)
            {
                //Creo la griglia dei punti con il passo impostato
                Point3d maxx = AnpUtil.GetMaxPointX(listPointBordo);
                Point3d maxy = AnpUtil.GetMaxPointY(listPointBordo);
                Point3d minx = AnpUtil.GetMinPointX(listPointBordo);
                Point3d miny = AnpUtil.GetMinPointY(listPointBordo);
                double dLenX = maxx.X - minx.X;
                // The extent is rounded up to the next multiple of the step, e.g. length 23.5 with
                // step 5 leaves rest 3.5 and becomes 25. An exact multiple such as 25 has rest 0
                // and still grows by a full step to 30.
                double dRestoX = dLenX % dPassoX;
                dLenX += dPassoX - dRestoX;
                double dLenY = maxy.Y - miny.Y;
                double dRestoY = dLenY % dPassoY;
                dLenY += dPassoY - dRestoY;
                if (bIsHorizontal == false)
                {
                    // Counts of intervals, not points: with length 25 and step 5 this is 5, and
                    // the inclusive loops below visit 6 columns from minx.X to minx.X + 25.
                    int iXPoint = (int)(dLenX / dPassoX);
                    int iYPoint = (int)(dLenY / dPassoY);
                    double dTmpX;
                    double dTmpY = 0.0;
                    Point3d cPoint3dZero = Point3d.Origin;
                    for (int i = 0; i <= iXPoint; i++)
                    {
                        for (int j = 0; j <= iYPoint; j++)
                        {
                            //Creo i punti nell'intorno con il passo selezionato dall'utente
                            dTmpX = Math.Round(minx.X + (i * dPassoX), 6);
                            // Coordinates are rounded to 6 decimals and get Z 0; only nodes inside
                            // the border polygon are kept, so the grid follows the border's shape
                            // rather than its bounding box.
                            dTmpY = Math.Round(miny.Y + (j * dPassoY), 6);
                            cPoint3dZero = new Point3d(dTmpX, dTmpY, 0);
                            if (AnpUtil.PointInPolygon(cPoint3dZero, listPointBordo))
                            {
                                listPoints.Add(cPoint3dZero);
                            }
                        }
                    }
                }
                else
                {
                    //Il volume è calcolato sogli spigoli del prisma, non deve esistere una quota Z
                    listPoints = AnpFacesMng.GetPointsFromFaces(listFaceModel);
                }
                // These extremes are the same ones computed at the start of the grid block, read
                // again from the unchanged border list.
                Point3d maxxB = AnpUtil.GetMaxPointX(listPointBordo);
                Point3d maxyB = AnpUtil.GetMaxPointY(listPointBordo);
                Point3d minxB = AnpUtil.GetMinPointX(listPointBordo);
                Point3d minyB = AnpUtil.GetMinPointY(listPointBordo);
                // The search box is the border's bounding box widened by 50 drawing units on every
                // side, listed as a closed rectangle from top-left going counter-clockwise.
                List<Point3d> listPointBordoExt = new List<Point3d>();
                listPointBordoExt.Add(new Point3d(minxB.X - 50, maxyB.Y + 50, 0));
                listPointBordoExt.Add(new Point3d(minxB.X - 50, minyB.Y - 50, 0));
                listPointBordoExt.Add(new Point3d(maxxB.X + 50, minyB.Y - 50, 0));
                listPointBordoExt.Add(new Point3d(maxxB.X + 50, maxyB.Y + 50, 0));
                List<AnpEntity> listFace = new List<AnpEntity>();
                // A projected face is kept when any of its first three vertices falls in the
                // widened box. A face larger than the box, with all vertices outside, is still
                // kept if any border point lies inside the face.
                foreach (AnpEntity face in listFaceProj)
                {
                    bool bInBox = false;
                    if (AnpUtil.PointInPolygon(face.Points[0], listPointBordoExt))
                    {
                        bInBox = true;
                    }
                    else if (AnpUtil.PointInPolygon(face.Points[1], listPointBordoExt))
                    {
                        bInBox = true;
                    }
                    else if (AnpUtil.PointInPolygon(face.Points[2], listPointBordoExt))
                    {
                        bInBox = true;
                    }
                    if (bInBox == true)
                    {
                        listFace.Add(face);
                    }
                    else
                    {
                        foreach (Point3d point in listPointBordo)
                        {
                            if (AnpUtil.PointInPolygon(point, face.Points))
                            {
                                listFace.Add(face);
                                // One border point inside the face is enough; the break prevents
                                // adding the same face twice.
                                break;
                            }
                        }
                    }
                }
                // Only the kept faces go on to height sampling, which bounds the work of
                // GetQuotePoints to the border's neighbourhood.
                listFaceProj = listFace;
                listFace = new List<AnpEntity>();
                // Same two-step test as for the projected faces, applied to the base model.
                foreach (AnpEntity face in listFaceModel)
                {
                    bool bInBox = false;
                    if (AnpUtil.PointInPolygon(face.Points[0], listPointBordoExt))
                    {
                        bInBox = true;
                    }
                    else if (AnpUtil.PointInPolygon(face.Points[1], listPointBordoExt))
                    {
                        bInBox = true;
                    }
                    else if (AnpUtil.PointInPolygon(face.Points[2], listPointBordoExt))
                    {
                        bInBox = true;
                    }
                    if (bInBox == true)
                    {
                        listFace.Add(face);
                    }
                    else
                    {
                        foreach (Point3d point in listPointBordo)
                        {
                            if (AnpUtil.PointInPolygon(point, face.Points))
                            {
                                listFace.Add(face);
                                break;
                            }
                        }
                    }
                }
                listFaceModel = listFace;
                // The log is deleted and recreated on each run, so it only holds messages from
                // this calculation; GetQuotePoints writes to it through the reference.
                string csLogErr = AnpCommon.ReportTrianglesErrorPath + "\\log_err_volumi.txt";
                if (File.Exists(csLogErr) == true)
                {
                    File.Delete(csLogErr);
                }
                StreamWriter swLog = new StreamWriter(csLogErr);
                //Acquisisco le quote dei punti della griglia da interno al volume
                GetQuotePoints(maxx, minx, maxy, miny, listFaceModel, listFaceProj, listPoints, listPointBordo, bIsHorizontal, dQuotaHoriz,
                               ref swLog, out listQuote, out listQuoteProj);
                swLog.Close();
            }
            //Triangolo il terreno
            Program.AnpProgressBar.SetProgressBarPrincValue(2);
            listAcadEntityTriang = new List<AcadEntity>();
            listLine = new List<AnpLine>();
            // Consecutive border points become constraint segments: n points give n - 1 segments.
            // A closing segment exists only if the point list repeats its first point at the end.
            for (int i = 1; i < listPointBordo.Count; i++)
            {
                AnpLine cAnpLine = new AnpLine(listPointBordo[i - 1], listPointBordo[i]);
                listLine.Add(cAnpLine);
            }
            // With no border, or in horizontal mode, the trimmed model faces are used as they are;
            // otherwise the faces are rebuilt by triangulating the grid points with the border
            // segments as constraints.
            if (listPointBordo.Count == 0 | bIsHorizontal == true)
            {
                //Se non ci sono spigoli vado calcolare il terreno solo con i punti passo presenti nel poligono di bordo
                listFaceModel = listFaceModel;
            }
            else
            {
                List<List<Point3d>> listRidge = null;
                // The triangulation creates drawing entities collected in listAcadEntityTriang;
                // they are read back as faces, moved to the view plane like the other face lists,
                // and deleted once the loop has finished.
                cAnpTerrainMng.Triangulate("", 1, listPoints, listLine, listPointBordo, false, listRidge, 1000, true, ref listAcadEntityTriang, false, true, false);
                AnpFacesMng.GetFaces3D(listAcadEntityTriang, out listFaceModel);
                AnpUtil.TransformBy(ref listFaceModel, pMatrixB3DToB2D);
            }
            //Creo la tabella per il report word
            System.Data.DataTable cDataTableRpt = new System.Data.DataTable("@table1$");
            cDataTableRpt.Columns.Add("ID");
            cDataTableRpt.Columns.Add("Area");
            cDataTableRpt.Columns.Add("H Media");
            cDataTableRpt.Columns.Add("Sterro");
            cDataTableRpt.Columns.Add("Rip");
            cDataTableRpt.Columns.Add("SterroTot");
            cDataTableRpt.Columns.Add("RipTot");
            cDataTableRpt.Columns.Add("Diff");
            //Calcolo il volume
            Program.AnpProgressBar.SetProgressBarPrincValue(3);
            Program.ProgressBarChanged(AnpCustomResource.msgCalcVolumeInProgr, true, listFaceModel.Count);
            int i1 = 1;
            int dTotalFace = listFaceModel.Count;
            int iStepPrgb = 1;
            // Above 3000 faces the step grows with the count, e.g. 7500 faces give 7500 / 3000 =
            // 2; the value is handed to DrawTriangle along with the face total.
            if (dTotalFace > 3000)
            {
                iStepPrgb = dTotalFace / 3000;
            }
            Autodesk.AutoCAD.ApplicationServices.Document cDocUsed = Program.AnpDocument.ActiveDocument;
            // The document lock and the single transaction stay open for the whole loop; every
            // DrawTriangle call writes into model space through the same transaction, and
            // everything is committed together once at the end.
            using (Autodesk.AutoCAD.ApplicationServices.DocumentLock docLock = cDocUsed.LockDocument())
            {
                // get a reference to the current database and start 
                // a new transaction, opening the model space block 
                // table record for write
                Database cDataBase = HostApplicationServices.WorkingDatabase;
                using (Transaction tr = cDataBase.TransactionManager.StartTransaction())
                {
                    BlockTable cBlockTable = (BlockTable)tr.GetObject(cDataBase.BlockTableId, OpenMode.ForWrite);
                    BlockTableRecord cBlockTableRecord = (BlockTableRecord)tr.GetObject(cBlockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                    // A temporary layer derived from the volume layer is created and emptied
                    // before drawing starts.
                    string csLayerTmp = csLayer + "_TMP";
                    ObjectId retId;
                    AnpLayerMng.Create(csLayerTmp, true, null, false, out retId);
                    AnpLayerMng.Clear(csLayerTmp, true);
                    Point3d p3PointA = Point3d.Origin;
                    Point3d p3PointB = Point3d.Origin;
                    Point3d p3PointC = Point3d.Origin;
                    double dBaseA, dBaseB, dBaseC;
                    double dAltA, dAltB, dAltC;
                    double dAlt;
                    Point3d p3PointR = Point3d.Origin;
                    Point3d p3PointS = Point3d.Origin;
                    Point3d p3PointQFacRipXY = Point3d.Origin;
                    Point3d p3PointQFacSterroXY = Point3d.Origin;
                    Point3d p3PointX = Point3d.Origin;
                    foreach (AnpEntity entity in listFaceModel)
                    {
                        try
                        {
                            Program.ProgressBarChanged(AnpCustomResource.msgCalcVolumeInProgr, false, i1);
                            p3PointA = entity.Points[0];
                            p3PointB = entity.Points[1];
                            p3PointC = entity.Points[2];
                            // Without a border the height tables are empty, so the base height is
                            // the face's own Z and the projected height is the horizontal level at
                            // every vertex.
                            if (listPointBordo.Count == 0)
                            {
                                dBaseA = p3PointA.Z;
                                dBaseB = p3PointB.Z;
                                dBaseC = p3PointC.Z;
                                dAltA = dQuotaHoriz;
                                dAltB = dQuotaHoriz;
                                dAltC = dQuotaHoriz;
                            }
                            else
                            {
                                // Each vertex's height is looked up in the sampled tables; the
                                // projected height uses the same planar point, so both surfaces
                                // are compared at identical X and Y.
                                dBaseA = GetNearestZPoint(listQuote, p3PointA);
                                dBaseB = GetNearestZPoint(listQuote, p3PointB);
                                dBaseC = GetNearestZPoint(listQuote, p3PointC);
                                dAltA = GetNearestZPoint(listQuoteProj, p3PointA);
                                dAltB = GetNearestZPoint(listQuoteProj, p3PointB);
                                dAltC = GetNearestZPoint(listQuoteProj, p3PointC);
                            }
                            // -9999.0 means no height was found for a vertex; the face is dropped
                            // entirely and the face total shrinks by one. The counter i1 is not
                            // advanced, so numbering stays consecutive.
                            if (dBaseA == -9999.0 || dBaseB == -9999.0 || dBaseC == -9999.0 ||
                                dAltA == -9999.0 || dAltB == -9999.0 || dAltC == -9999.0)
                            {
                                dTotalFace--;
                                continue;
                            }
                            // The vertices are lifted onto the base surface; from here the
                            // triangle lies on the base model and the differences below measure
                            // the projected surface against it.
                            p3PointA = new Point3d(p3PointA.X, p3PointA.Y, dBaseA);
                            p3PointB = new Point3d(p3PointB.X, p3PointB.Y, dBaseB);
                            p3PointC = new Point3d(p3PointC.X, p3PointC.Y, dBaseC);
                            // Positive means the projected surface is above the base at that
                            // vertex, negative below, zero on it.
                            double dAltAA = dAltA - dBaseA;
                            double dAltBB = dAltB - dBaseB;
                            double dAltCC = dAltC - dBaseC;
                            // Vertex A is on one side and B and C are on the other side or on the
                            // surface. R on edge AB and S on edge AC are where the difference
                            // crosses zero, so the face is cut into triangle A-R-S and
                            // quadrilateral R-B-C-S, itself split into C-R-S and B-C-R.
                            if ((dAltAA < 0 && dAltBB >= 0 && dAltCC >= 0) || (dAltAA > 0 && dAltBB <= 0 && dAltCC <= 0))
                            {
                                p3PointR = GetCrossPoint(new Point3d(p3PointA.X, p3PointA.Y, dBaseA),
                                                         new Point3d(p3PointB.X, p3PointB.Y, dBaseB),
                                                         dAltAA, dAltBB);
                                p3PointS = GetCrossPoint(new Point3d(p3PointA.X, p3PointA.Y, dBaseA),
                                                         new Point3d(p3PointC.X, p3PointC.Y, dBaseC),
                                                         dAltAA, dAltCC);
                                // Each part's height is the mean of its vertex differences, with
                                // zero at R and S. E.g. AA = -3, BB = 2, CC = 4 gives -1 for
                                // A-R-S, 4/3 for C-R-S and (2 + 4) / 3 = 2 for B-C-R, so each part
                                // has a single sign.
                                dAlt = dAltAA / 3;
                                DrawTriangle(csLayer, i1, p3PointA, p3PointR, p3PointS, dAlt, ref dVolScavo, ref dVolRiporto, ref cDataTableRpt,
                                             bDrawHatch, bDrawHatch3D, iStepPrgb, dTotalFace, tr, cBlockTableRecord);
                                dAlt = dAltCC / 3;
                                DrawTriangle(csLayer, i1, p3PointC, p3PointR, p3PointS, dAlt, ref dVolScavo, ref dVolRiporto, ref cDataTableRpt,
                                             bDrawHatch, bDrawHatch3D, iStepPrgb, dTotalFace, tr, cBlockTableRecord);
                                dAlt = (dAltBB + dAltCC) / 3;
                                DrawTriangle(csLayer, i1, p3PointB, p3PointC, p3PointR, dAlt, ref dVolScavo, ref dVolRiporto, ref cDataTableRpt,
                                             bDrawHatch, bDrawHatch3D, iStepPrgb, dTotalFace, tr, cBlockTableRecord);
                            }
                            else if ((dAltBB < 0 && dAltAA >= 0 && dAltCC >= 0) || (dAltBB > 0 && dAltAA <= 0 && dAltCC <= 0))
                            {
                                p3PointR = GetCrossPoint(new Point3d(p3PointB.X, p3PointB.Y, dBaseB),
                                                         new Point3d(p3PointA.X, p3PointA.Y, dBaseA),
                                                         dAltBB, dAltAA);
                                p3PointS = GetCrossPoint(new Point3d(p3PointB.X, p3PointB.Y, dBaseB),
                                                         new Point3d(p3PointC.X, p3PointC.Y, dBaseC),
                                                         dAltBB, dAltCC);
                                dAlt = dAltBB / 3;
                                DrawTriangle(csLayer, i1, p3PointB, p3PointR, p3PointS, dAlt, ref dVolScavo, ref dVolRiporto, ref cDataTableRpt,
                                             bDrawHatch, bDrawHatch3D, iStepPrgb, dTotalFace, tr, cBlockTableRecord);
                                dAlt = dAltCC / 3;
                                DrawTriangle(csLayer, i1, p3PointC, p3PointR, p3PointS, dAlt, ref dVolScavo, ref dVolRiporto, ref cDataTableRpt,
                                             bDrawHatch, bDrawHatch3D, iStepPrgb, dTotalFace, tr, cBlockTableRecord);
                                dAlt = (dAltAA + dAltCC) / 3;
                                DrawTriangle(csLayer, i1, p3PointA, p3PointC, p3PointR, dAlt, ref dVolScavo, ref dVolRiporto, ref cDataTableRpt,
                                             bDrawHatch, bDrawHatch3D, iStepPrgb, dTotalFace, tr, cBlockTableRecord);
                            }
                            else if ((dAltCC < 0 && dAltBB >= 0 && dAltAA >= 0) || (dAltCC > 0 && dAltBB <= 0 && dAltAA <= 0))
                            {
                                p3PointR = GetCrossPoint(new Point3d(p3PointC.X, p3PointC.Y, dBaseC),
                                                         new Point3d(p3PointA.X, p3PointA.Y, dBaseA),
                                                         dAltCC, dAltAA);
                                p3PointS = GetCrossPoint(new Point3d(p3PointC.X, p3PointC.Y, dBaseC),
                                                         new Point3d(p3PointB.X, p3PointB.Y, dBaseB),
                                                         dAltCC, dAltBB);
                                dAlt = dAltCC / 3;
                                DrawTriangle(csLayer, i1, p3PointC, p3PointR, p3PointS, dAlt, ref dVolScavo, ref dVolRiporto, ref cDataTableRpt,
                                             bDrawHatch, bDrawHatch3D, iStepPrgb, dTotalFace, tr, cBlockTableRecord);
                                dAlt = dAltBB / 3;
                                DrawTriangle(csLayer, i1, p3PointB, p3PointR, p3PointS, dAlt, ref dVolScavo, ref dVolRiporto, ref cDataTableRpt,
                                             bDrawHatch, bDrawHatch3D, iStepPrgb, dTotalFace, tr, cBlockTableRecord);
                                dAlt = (dAltAA + dAltBB) / 3;
                                DrawTriangle(csLayer, i1, p3PointA, p3PointB, p3PointR, dAlt, ref dVolScavo, ref dVolRiporto, ref cDataTableRpt,
                                             bDrawHatch, bDrawHatch3D, iStepPrgb, dTotalFace, tr, cBlockTableRecord);
                            }
                            else
                            {
                                // No sign change, for example all differences of one sign, all
                                // zero, or one zero and two of the same sign: the whole face is
                                // treated as one prism with the mean of the three differences.
                                dAlt = (dAltAA + dAltBB + dAltCC) / 3;
                                DrawTriangle(csLayer, i1, p3PointA, p3PointB, p3PointC, dAlt, ref dVolScavo, ref dVolRiporto, ref cDataTableRpt,
                                             bDrawHatch, bDrawHatch3D, iStepPrgb, dTotalFace, tr, cBlockTableRecord);
                            }
                            if (bNumTriangle == true)
                            {
                                // The face is numbered in the plane at Z 0: its outline is drawn
                                // closed by repeating the first point, taken back to 3D with
                                // B2DToB3D.
                                p3PointQFacRipXY = new Point3d(p3PointA.X, p3PointA.Y, 0);
                                p3PointQFacSterroXY = new Point3d(p3PointB.X, p3PointB.Y, 0);
                                p3PointX = new Point3d(p3PointC.X, p3PointC.Y, 0);
                                AnpPromptMng.DrawFace(csLayer, p3PointQFacRipXY.TransformBy(pMatrixB2DToB3D),
                                                      p3PointQFacSterroXY.TransformBy(pMatrixB2DToB3D),
                                                      p3PointX.TransformBy(pMatrixB2DToB3D),
                                                      p3PointQFacRipXY.TransformBy(pMatrixB2DToB3D));
                                p3PointR = AnpUtil.GetBaricentro(p3PointQFacRipXY, p3PointQFacSterroXY, p3PointX);
                                // The label sits at the face centroid shifted by 0.3 in X and Y,
                                // with size 0.7, on the text layer created at the start.
                                p3PointR = new Point3d(p3PointR.X - 0.3, p3PointR.Y - 0.3, 0);
                                AnpPromptMng.DrawText(i1.ToString(), p3PointR.TransformBy(pMatrixB2DToB3D), 0.7, csLayer + "_TESTI");
                            }
                            // The planar area is summed only for faces that got through the height
                            // checks and the drawing calls.
                            dArea2D += entity.GetArea2D();
                            i1++;
                        }
                        catch (System.Exception err)
                        {
                            string csErrMessage = err.Message;
                        }
                    }
                    tr.Commit();
                }
            }
            Program.AnpProgressBar.SetProgressBarPrincValue(3);
            // The temporary triangulation entities are removed; they are only created when the
            // triangulation branch ran, otherwise the list is empty.
            AnpPromptMng.DeleteEntities(listAcadEntityTriang);
            DataSet cDataSetCalc = new DataSet();
            cDataSetCalc.Tables.Add(cDataTableRpt);
            double dAreaPoly = 0.0;
            // The border area comes from a temporary polyline drawn through the border points
            // taken back to 3D, read and then deleted. With fewer than two points the area stays
            // 0.
            if (listPointBordo.Count > 1)
            {
                AnpUtil.TransformBy(ref listPointBordo, pMatrixB2DToB3D);
                AcadPolyline cAcadPolyline;
                cAcadPolyline = AnpPromptMng.DrawPolyline(listPointBordo, "", false);
                dAreaPoly = cAcadPolyline.Area;
                AnpPromptMng.DeleteEntity(cAcadPolyline.ObjectID);
            }

            if (bCreateModel == true)
            {
                if (bViewReport == true)
                {
                    //Scrivo i risultati in Word
                    ExecANWord(cDataSetCalc, cModelProj.Name, dAreaPoly, dVolRiporto, dVolScavo);
                }
                // The last message shows the sum of the fill and cut totals, each rounded to 3
                // decimals for display.
                double dVolTot = dVolRiporto + dVolScavo;
                if (bWriteMessage == true)
                {
                    AnpPromptMng.EditorWriteMessage(AnpCustomResource.msgRiporto2 + Math.Round(dVolRiporto, 3).ToString());
                    AnpPromptMng.EditorWriteMessage(AnpCustomResource.msgScavo + Math.Round(dVolScavo, 3).ToString());
                    AnpPromptMng.EditorWriteMessage(AnpCustomResource.msgEccedenza2 + Math.Round(dVolTot, 3).ToString());
                }
                long cValue;
                // A new block is created when the given id is null, erased or invalid. Its name
                // combines the upper-cased volume name with a random number from 0 to 9,999,999 to
                // keep names apart.
                if (cObjectId == ObjectId.Null || cObjectId.IsErased == true || cObjectId.IsValid == false)
                {
                    Random rnd = new Random();
                    int iVal = rnd.Next(10000000);
                    ObjectId cObjectIdTmp = ObjectId.Null;

                    AnpBlockMng.CreateBlock("ANP_VOLUME_" + csVolName.ToUpper() + "_" + iVal.ToString(), out cObjectIdTmp, out cValue);
                    cObjectId = cObjectIdTmp;
                }
                // Every setting of the run is stored on the block as extended data under the
                // application name: volume name, border handle, grid steps, model handles, the
                // on/off flags as "1" or "0" and the base level.
                Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_NAME", csVolName);
                AnpPromptMng.GetHandleByObjectId(cPolyBorderId, out cValue);
                Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_POLYID", cValue.ToString());
                Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_PASSOX", dPassoX.ToString());
                Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_PASSOY", dPassoY.ToString());
                Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_MODELHANDLE", cModel.Handle.ToString());
                // The projected model handle is written only when a projected model is given.
                if (cModelProj != null)
                {
                    Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_MODELPROJHANDLE", cModelProj.Handle.ToString());
                }
                if (bDrawHatch == true)
                {
                    Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_DRAWAREE", "1");
                }
                else
                {
                    Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_DRAWAREE", "0");
                }
                if (bNumTriangle == true)
                {
                    Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_DRAWTRIANGLES", "1");
                }
                else
                {
                    Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_DRAWTRIANGLES", "0");
                }
                if (bViewReport == true)
                {
                    Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_PRINTRPT", "1");
                }
                else
                {
                    Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_PRINTRPT", "0");
                }
                if (bIsHorizontal == true)
                {
                    Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_ISHORIZ", "1");
                }
                else
                {
                    Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_ISHORIZ", "0");
                }
                Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName, "ANP_VOLUME_QUOTABASE", dQuotaHoriz.ToString());
            }
            // The progress bar is closed here on the normal path; the empty-model exit closes it
            // itself.
            Program.AnpProgressBar.Close();
            return cObjectId;
        }
    }
}
