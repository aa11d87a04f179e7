using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows;
using ZenriTra.Properties;

using acad = Autodesk.AutoCAD.ApplicationServices.Core.Application;

using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Interop.Common;

namespace ZenriTra
    {
    /// <summary>
    /// Classe per la gestione dei profili
    /// </summary>
    public partial class AnpProfileMng : IDisposable
        {
        #region Property...
        public string LastError { get; set; }
        #endregion

        /// <summary>
        /// Disegna la fognatura sotto al profilo del terreno
        /// </summary>
        /// <param name="cProfile"></param>
        /// <returns></returns>
        public bool DrawProfileFognatura(AnpProfile cProfile)
            {
            // ottiene i punti dalle polyline
            List<Point3d> listPtFogn = AnpPolylineMng.GetPoints3DFromPolyline(cProfile.PolylineFognaturaId);
            // At least two points are needed to form one segment for the bands.
            if (listPtFogn.Count < 2) return false;

            // reimposta il profilo nella stessa forma della polyline fognatura
            List<AnpPoint> anpProfilePointF;
            AnpUtil.GetAnpPoints(listPtFogn, AnpPointType.PROFILEPOINT, out anpProfilePointF);
            ObjectId Identifier_out;
            Color colQuot = Color.FromColorIndex(ColorMethod.ByColor, 1);
            //disegna o ricrea i layer
            string strLayerFogn = AnpCommon.LayerProfiliFognBase;
            AnpLayerMng.Create(strLayerFogn, true, null, false, out Identifier_out);
            string strLayerFogQuot = AnpCommon.LayerProfiliFognQuot;
            AnpLayerMng.Create(strLayerFogQuot, true, colQuot, false, out Identifier_out);
            string strLayerVert = AnpCommon.LayerProfiliVertici;
            AnpLayerMng.Create(strLayerVert, true, colQuot, false, out Identifier_out);

            // parametri grafici
            double dH = cProfile.HeightFincheDraw;                     // profilo - altezza carattere principale
            // The secondary height is the band height divided by 12.5; for example, 25 gives 2.
            double dH2 = dH / 12.5;                                    // profilo - altezza carattere secondaria
            double dTxtH = cProfile.FontSizeDraw;                      // profilo - altezza carattere principale
            double dTxtH2 = ((cProfile.FontSize + 0.2) * cProfile.ScaleX);// profilo - altezza carattere secondaria
            double colCerchio = 0.7 * dH2;                            // profilo - diametro cerchi
            Point3d cPtMinY = cProfile.PointH1;                        // punto minimo sull'asse delle y sinistra
            Point3d cPtMinY2 = cProfile.PointH2;                       // punto minimo sull'asse delle y destra
            double dScaleYDraw = cProfile.ScaleYDraw;                  // scala verticale caricata nel disegno
            double dScaleXDraw = cProfile.ScaleX;                      // scala orizzontale caricata nel disegno
            List<AcadEntity> listItem = new List<AcadEntity>();        // elenco degli oggetti creati per il raggruppamento

            //disegna linea destra
            int i;
            i = 2;
            // The left line drops 19 secondary heights plus two band heights; with dH 25 and dH2 2
            // that is 38 + 50 = 88 units.
            Point3d cPtEnd = new Point3d(cPtMinY.X, cPtMinY.Y - (19 * dH2) - (dH * i), 0);
            AcadLine rLine = AnpPromptMng.DrawLine(cPtMinY, cPtEnd, strLayerFogn);
            listItem.Add(rLine as AcadEntity);

            //ottiene i vettori x/y i
            List<double> listDist = new List<double>();
            for (int j = 1; j < listPtFogn.Count; j++)
                {
                Point3d cPt0 = listPtFogn[j - 1];
                Point3d cPt1 = listPtFogn[j];
                // Only horizontal distances are used, one per segment, so listDist has one entry
                // fewer than the points.
                double dX = Math.Abs(cPt1.X - cPt0.X);
                listDist.Add(dX);
                }

            //Pozzetti ---------------------------------------- 
            DrawFincaPozzetti(anpProfilePointF, listDist, dH, dH2, dTxtH, dTxtH2, colCerchio, strLayerFogn, strLayerFogQuot, cProfile.NumeraPicchetti, ref cPtMinY, ref cPtMinY2, ref listItem);

            //distanze parziali ----------------------------------------
            DrawFincaDistParziali(anpProfilePointF, listDist, dH, dH2, dTxtH, dTxtH2, colCerchio, strLayerFogn, strLayerFogQuot, strLayerVert, cProfile.ScaleXDraw, ref cPtMinY, ref cPtMinY2, ref listItem, false);

            //distanze progressive ----------------------------------------
            double dProgrRif = cProfile.ProgrRif;
            double dQuotaRif = cProfile.QuotaRif;
            Point3d cPointQuotaRif = cProfile.PointQuotaRif;
            DrawFincaDistProgressive(anpProfilePointF, listDist, dH, dH2, dTxtH, dTxtH2, colCerchio, strLayerFogn, strLayerFogQuot, strLayerVert, dProgrRif, ref cPtMinY, ref cPtMinY2, ref listItem, false);


            //quote asse altimetrico ----------------------------------------
            DrawFincaQuoteProgetto(listPtFogn, listDist, dH, dH2, dTxtH, dTxtH2, colCerchio, strLayerFogn, strLayerFogQuot, ref cPtMinY, ref cPtMinY2, ref listItem,
                                   dScaleYDraw, dScaleXDraw, dQuotaRif, cPointQuotaRif, AnpCustomResource.msgQuote);

            //pendenze % ---------------------------------------- 
            DrawFincaPendenze(listPtFogn, listDist, dH, dH2, dTxtH, dTxtH2, colCerchio, strLayerFogn, strLayerFogQuot, cProfile.ScaleXDraw, cProfile.ScaleYDraw, ref cPtMinY, ref cPtMinY2, ref listItem, false, AnpCustomResource.msgSlopes);

            return true;
            }


        /// <summary>
        /// Determina se una polilinea è all'interno del profilo
        /// </summary>
        /// <param name="cProfile"></param>
        /// <param name="cPolyId"></param>
        /// <returns></returns>
        public static bool IsPolylineInProfile(AnpProfile cProfile, ObjectId cPolyId)
            {
            List<Point3d> profilePoints = AnpPolylineMng.GetPoints3DFromPolyline(cProfile.PolylineProfileId);
            // An empty profile polyline means no polyline counts as inside.
            if (profilePoints.Count == 0) return false;
            Point3d pt1 = AnpUtil.GetMaxPointX(profilePoints);
            Point3d pt2 = AnpUtil.GetMinPointX(profilePoints);
            Point3d pt3 = AnpUtil.GetMaxPointY(profilePoints);
            Point3d pt4 = AnpUtil.GetMinPointY(profilePoints);

            List<Point3d> cPointPolyA = AnpPolylineMng.GetPoints3DFromPolyline(cPolyId);
            // At least two vertices are needed so that the first and last points are distinct
            // entries.
            if (cPointPolyA.Count < 2) return false;

            // Margins of 30 in X and 500 in Y widen the profile's bounding box. Only the first and
            // last vertices are checked, so inner vertices may lie outside. Example: profile X
            // from 0 to 100 accepts endpoint X from -30 to 130.
            double dPrecisX = 30;
            double dPrecisY = 500;
            double dMaxX = pt1.X + dPrecisX;
            double dMinX = pt2.X - dPrecisX;
            double dMaxY = pt3.Y + dPrecisY;
            double dMinY = pt4.Y - dPrecisY;

            if (cPointPolyA[0].X < dMinX || cPointPolyA[0].X > dMaxX) return false;
            if (cPointPolyA[cPointPolyA.Count - 1].X < dMinX || cPointPolyA[cPointPolyA.Count - 1].X > dMaxX) return false;
            if (cPointPolyA[0].Y < dMinY || cPointPolyA[0].Y > dMaxY) return false;
            if (cPointPolyA[cPointPolyA.Count - 1].Y < dMinY || cPointPolyA[cPointPolyA.Count - 1].Y > dMaxY) return false;

            return true;
            }


        /// <summary>
        /// Ridisegna la polilinea del layer specificato con la scala indicata
        /// Dopo l'esecuzione riconfigurare l'id passato come parametro reference
        /// </summary>
        /// <param name="cPolylineProjId"></param>
        /// <param name="dScaleYDraw"></param>
        /// <returns></returns>
        public bool DrawPolyProjScale(ref ObjectId cPolylineProjId, double dScaleYDraw)
            {
            // Returns false, without drawing, for an invalid or erased id.
            if (cPolylineProjId.IsValid && !cPolylineProjId.IsErased)
                {
                //ottiene i punti in coda e il layer
                List<Point3d> listPtPolyGround = AnpPolylineMng.GetPoints3DFromPolyline(cPolylineProjId);
                if (listPtPolyGround.Count == 0) return false;
                string strLay;
                AnpLayerMng.GetLayerByEntity(cPolylineProjId, out strLay);
                //imposta la scala verticale
                double dElevY = listPtPolyGround[0].Y;
                double dScaleYItem = 1;
                string strValue;
                // A polyline without the stored scale in its XData is left untouched and the
                // method returns false.
                if (Program.AnpDocument.Database.GetXData(cPolylineProjId, AnpCommon.AppXDataName, "ANP_PROFILE_PLPROJSCALE", out strValue))
                    dScaleYItem = AnpCommon.ConvertToDouble(strValue);
                else
                    return false;
                //verifica disegno non necessario
                if (dScaleYItem == dScaleYDraw)
                    return false;

                //disegna il profilo con la scala impostata
                for (int i = 0; i < listPtPolyGround.Count; i++)
                    {
                    Point3d cPtRif = listPtPolyGround[i];
                    double kDif = cPtRif.Y - dElevY;
                    // Worked example: first vertex Y 100, a vertex at Y 110, stored scale 2, new
                    // scale 4 gives kDif = 10 * 2 / 4 = 5, so the new Y is 105. The first vertex
                    // always keeps its Y because its kDif is 0.
                    kDif = kDif * dScaleYItem / dScaleYDraw;
                    double newY = dElevY + kDif;
                    listPtPolyGround[i] = new Point3d(cPtRif.X, newY, cPtRif.Z);
                    }
                //cancella la polilinea
                AnpPromptMng.DeleteEntity(cPolylineProjId);
                //reimposta la polilinea sul profilo
                AcadPolyline rPoly = AnpPromptMng.DrawPolyline(listPtPolyGround, strLay);
                // The old entity has been erased, so the caller must go on with the new id written
                // back through the ref parameter.
                cPolylineProjId = new ObjectId(new IntPtr(rPoly.ObjectID));
                return true;
                }
            else
                return false;
            }

        /// <summary>
        /// Ridisegna la polilinea del layer specificato con la scala indicata
        /// Dopo l'esecuzione riconfigurare l'id passato come parametro reference
        /// </summary>
        /// <param name="cPolylineProjId"></param>
        /// <param name="dScaleYDraw"></param>
        /// <returns></returns>
        public bool DrawPolyProjScaleTr(ref ObjectId cPolylineProjId, double dScaleYDraw)
            {
            if (cPolylineProjId.IsValid && !cPolylineProjId.IsErased)
                {
                //ottiene i punti in coda e il layer
                List<Point3d> pPoints = AnpPolylineMng.GetPoints3DFromPolylineOneTr(AnpTransactionMng.m_ta, cPolylineProjId);
                if (pPoints.Count == 0) return false;
                string strLay;
                AnpLayerMng.GetLayerByEntityTr(cPolylineProjId, out strLay);
                //imposta la scala verticale
                double dElevY = pPoints[0].Y;
                double dScaleYItem = 1;
                string strValue;
                if (Program.AnpDocument.Database.GetXDataTransaction(cPolylineProjId, AnpCommon.AppXDataName, "ANP_PROFILE_PLPROJSCALE", out strValue))
                    dScaleYItem = AnpCommon.ConvertToDouble(strValue);
                else
                    return false;
                //verifica disegno non necessario
                if (dScaleYItem == dScaleYDraw)
                    return false;

                //disegna il profilo con la scala impostata
                for (int i = 0; i < pPoints.Count; i++)
                    {
                    Point3d cPtRif = pPoints[i];
                    double kDif = cPtRif.Y - dElevY;
                    // Same rescale as the method above, with the same example: 10 * 2 / 4 = 5.
                    // Here the erase and the redraw both happen inside the current transaction.
                    kDif = kDif * dScaleYItem / dScaleYDraw;
                    double newY = dElevY + kDif;
                    pPoints[i] = new Point3d(cPtRif.X, newY, cPtRif.Z);
                    }
                //cancella la polilinea
                AnpPromptMng.DeleteEntityTr(cPolylineProjId);
                //reimposta la polilinea sul profilo
                AnpPromptMng.DrawPolylineTransaction(pPoints, strLay, out cPolylineProjId);
                return true;
                }
            else
                return false;
            }


        /// <summary>
        /// Disegna una polilinea indicata interattivamente dall'utente
        /// e ne restituisce l'id
        /// </summary>
        /// <param name="cPolyId"></param>
        /// <returns></returns>
        public bool DrawPolyProj(out ObjectId cPolyId)
            {
            cPolyId = ObjectId.Null;
            try
                {
                Database db = acad.DocumentManager.MdiActiveDocument.Editor.Document.Database;

                PolyDrawJig pPolyDraw = new PolyDrawJig();
                if (!pPolyDraw.DoIt())
                    return false; // nessun risultato

                // A single picked point cannot form a polyline.
                if (pPolyDraw.Coordinates.Count <= 1) return false;

                List<Point3d> cPointA = new List<Point3d>();

                for (int i = 0; i < pPolyDraw.Coordinates.Count; i++)
                    {
                    Point3d cPoint = new Point3d(pPolyDraw.Coordinates[i].X, pPolyDraw.Coordinates[i].Y, pPolyDraw.Coordinates[i].Z);
                    cPointA.Add(cPoint);
                    }

                // Drawn with an empty layer name.
                AcadPolyline rPoly = AnpPromptMng.DrawPolyline(cPointA, "");
                cPolyId = new ObjectId(new IntPtr(rPoly.ObjectID));
                return true;
                }
            catch
                {
                // Any exception gives false with a Null id.
                return false;
                }
            }

        /// <summary>
        /// Disegna un profilo già salvato come gruppo spostandolo nel punto indicato
        /// </summary>
        /// <param name="cProfile"></param>
        /// <param name="cPointPlot"></param>
        /// <param name="dHeight"></param>
        internal static void DrawprofiloSpezzato(AnpProfile cProfile, Point3d cPointPlot, double dHeight)
            {
            // Every copy is offset by its distance from the saved plot point, so the group keeps
            // its shape at cPointPlot.
            Point3d ptPlotPoint = cProfile.PlotPoint;
            using (Program.AnpDocument.ActiveDocument.LockDocument())
                {
                //sposta gli oggetti nel punto indicato e disegna lo stesso profilo
                List<AcadEntity> listItem = new List<AcadEntity>();

                List<ObjectId> listEnts;
                AnpGroupMng.GetGroupEnties(cProfile.GroupId, out listEnts);

                //recupera il vettore utile allo spostamento
                Point3d cPtInFogn = Point3d.Origin;
                Point3d cPtOutFogn = Point3d.Origin;
                double dInValue = 0;

                AcadText rTxt = null;
                foreach (ObjectId objEnt in listEnts)
                    {
                    //ottiene un oggetto dal database
                    DBObject cObj;
                    AnpPromptMng.GetEntityById(objEnt, out cObj);
                    //è un testo
                    if (cObj is DBText)
                        {
                        string strValue;
                        // Texts tagged ANP_PROFILE_TEXTNAME are not copied.
                        if (!Program.AnpDocument.Database.GetXData(cObj.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_TEXTNAME", out strValue))
                            {
                            //disegna il testo
                            DBText cDbT = cObj as DBText;
                            double dX = cPointPlot.X + (cDbT.Position.X - ptPlotPoint.X);
                            double dY = cPointPlot.Y + (cDbT.Position.Y - ptPlotPoint.Y);
                            AcadText rT = AnpPromptMng.DrawText(cDbT.TextString, new Point3d(dX, dY, 0), cDbT.Height, cDbT.Layer);
                            rT.Rotation = cDbT.Rotation;
                            listItem.Add(rT as AcadEntity);
                            // se il testo è quota riferimento lo memorizza
                            if (Program.AnpDocument.Database.GetXData(cObj.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_QUOTARIF", out strValue))
                                {
                                AnpCommon.ConvertToDouble(strValue);
                                // The copied reference-elevation text is remembered and passed on
                                // to the broken-profile drawing.
                                rTxt = rT;
                                }
                            }
                        }
                    // se è una linea in fognatura
                    if (cObj is Line)
                        {
                        Line ln = cObj as Line;
                        // Zero-length lines are skipped.
                        if (ln.StartPoint != ln.EndPoint)
                            {
                            Point3d cPt0 = new Point3d(cPointPlot.X + (ln.StartPoint.X - ptPlotPoint.X), cPointPlot.Y + (ln.StartPoint.Y - ptPlotPoint.Y), 0);
                            Point3d cPt1 = new Point3d(cPointPlot.X + (ln.EndPoint.X - ptPlotPoint.X), cPointPlot.Y + (ln.EndPoint.Y - ptPlotPoint.Y), 0);
                            AcadLine acadLine1 = AnpPromptMng.DrawLine(cPt0, cPt1, ln.Layer);
                            listItem.Add(acadLine1 as AcadEntity);

                            string strValue;
                            // For the line tagged ANP_PROFILE_LINESTART, the original end point
                            // and the copied end point are both kept. If several lines carry the
                            // tag, the last one wins.
                            if (Program.AnpDocument.Database.GetXData(ln.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_LINESTART", out strValue))
                                {
                                cPtOutFogn = ln.EndPoint;
                                dInValue = AnpCommon.ConvertToDouble(strValue);
                                cPtInFogn = cPt1;
                                }
                            }
                        }

                    } // fine  foreach loop

                //se trova i punti rif disegna la fognatura altrimenti messaggo
                if (cPtInFogn == Point3d.Origin ||
                    cProfile.PolylineProfileId == ObjectId.Null ||
                    cProfile.PolylineProfileId.IsErased)
                    {
                    foreach (AcadEntity cItem in listItem)
                        AnpPromptMng.DeleteEntity(cItem.ObjectID);
                    System.Windows.Forms.MessageBox.Show(AnpCustomResource.msgProfileRedraw);
                    return;
                    }
                // se esiste la fognatura procede al disegno
                double dH2 = cProfile.HeightFincheDraw / 12.5;  // profilo - altezza carattere secondaria
                double dScaleYDraw = cProfile.ScaleYDraw;       // scala verticale caricata nel disegno

                //disegna fognatura passando i punti senza offset
                string strLayer = AnpCommon.LayerProfiliTerr;
                List<Point3d> pFogn = AnpPolylineMng.GetPoints3DFromPolyline(cProfile.PolylineProfileId);
                string strLayerProj = AnpCommon.LayerProfiliProj;
                List<Point3d> pProj = AnpPolylineMng.GetPoints3DFromPolyline(cProfile.PolylineProjId);

                // The start value only works while every profile point lies below it.
                double dMinY = 99999999;
                foreach (Point3d cPt in pFogn)
                    {
                    if (cPt.Y < dMinY) dMinY = cPt.Y;
                    }
                // Vertical gap between the lowest profile point and the original start line end;
                // it shifts the start point.
                double dDif = dMinY - cPtOutFogn.Y;

                //traslazione per simulare punti puliti
                cPtInFogn = new Point3d(cPtInFogn.X, cPtInFogn.Y + dDif, 0);
                // disegna con offset in 0,0
                List<List<Point3d>> pRefOut;
                List<List<Point3d>> pRefIn;
                AnpPolylineMng.DrawProfiloSpezzato(dHeight, cPtInFogn, dInValue, pFogn, strLayer, dDif, dH2, dScaleYDraw, rTxt, pProj, strLayerProj, out pRefIn, out pRefOut);
                //ora deve trovare le intersezioni basta correggere le linee estreme
                foreach (AcadEntity item in listItem)
                    {
                    if (item is AcadLine)
                        {
                        AcadLine lnEnt = item as AcadLine;
                        double[] pSt = lnEnt.StartPoint as double[];
                        double[] pEn = lnEnt.EndPoint as double[];
                        // Only vertical copied lines are adjusted. Their start Y moves to the
                        // first intersection with an output polyline whose X range contains the
                        // line, and their end point stays the same.
                        if (pSt[0] == pEn[0])
                            {
                            Point3d pQuotaOut = new Point3d(pSt[0], pSt[1], 0);
                            Point3d pQuotaIn = new Point3d(pEn[0], pEn[1], 0);
                            foreach (List<Point3d> pOut in pRefOut)
                                {
                                // Assumes the output polylines' vertices run in increasing X.
                                if (pOut[0].X <= pSt[0] && pOut[pOut.Count - 1].X >= pSt[0])
                                    {
                                    List<Point3d> pRefArg = new List<Point3d>();
                                    AnpPolylineMng.GetIntersectPoints2D(pOut, pQuotaOut, pQuotaIn, out pRefArg);
                                    if (pRefArg.Count > 0)
                                        {
                                        lnEnt.StartPoint = new double[] { pSt[0], pRefArg[0].Y, 0 };
                                        break;
                                        }
                                    }
                                } //fine in

                            }
                        } // fine ciclo if linea
                    } // fine ciclo foreach
                } // fine lock document
            return;
            }

        #region Sezioni Import...
        // per la gestione dell'import delle sezioni dal rilievo

        /// <summary>
        /// Carica tutti i dxf presenti nella cartella indicata
        /// </summary>
        /// <param name="csFolder"></param>
        /// <param name="dH"></param>
        private static void LoadDxfFromFolder(string csFolder, out double dH)
            {
            #region ...
            //recupera gli spazi xy tra i disegni
            double dSpanX = Settings.Default.g_SpanSecX;
            // Keeps the tallest section height in this folder; it stays 0 when no file is
            // inserted.
            dH = 0; // altezza delle sezioni
            //carica tutti i dxf nella cartella impostata
            foreach (string file in Directory.GetFiles(csFolder, "*.dxf", SearchOption.TopDirectoryOnly))
                {
                List<long> iList;
                ObjectId BIdIns;
                Extents3d extMax;
                // LocalPos is static state shared with the caller. Each insertion moves it right,
                // so the order of calls decides where each drawing lands.
                if (AnpDatabase.DxfInsert2(Path.GetFileName(file), file, null, "0",
                                           LocalPos,
                                           out iList,
                                           out BIdIns,
                                           false, out extMax))
                    {
                    double dX = extMax.MaxPoint.X - extMax.MinPoint.X;
                    double dY = extMax.MaxPoint.Y - extMax.MinPoint.Y;
                    if (dY > dH) dH = dY;
                    // The step is one and a half times the drawing width before rounding.
                    dX = dX + dX / 2;
                    // arrotonda la distanza di spostamento
                    double rest = dX % dSpanX;
                    // Rounds the step up to the next multiple of dSpanX above dX. Example: a
                    // drawing 10 wide gives dX = 15; with span 4, rest is 3, so the step is 16. A
                    // dX that is already a multiple still gains one full span, so 16 becomes 20.
                    dX = dX - rest + dSpanX;
                    LocalPos = new Point3d(LocalPos.X + dX, LocalPos.Y, 0);
                    }
                } // fine caricamento dxf              
            #endregion
            }

        /// <summary>
        /// Carica tutti i disegni dxf presenti nella cartella.
        /// Nella cartella ci possono essere altre cartelle di livello (che verranno elevate) 
        /// che contengono dei dxf
        /// </summary>
        /// <param name="csFolder"></param>
        public static void LoadSectionsFromFolder(string csFolder)
            {
            #region ...

            //indica il punto in cui disegnare le sezioni
            if (AnpPromptMng.SelectPoint(out LocalPos, "\n" + AnpCustomResource.msgSelPoinPlot) != 0)
                return;

            //recupera gli spazi xy tra i disegni
            double dSpanY = Settings.Default.g_SpanSecY;
            // Starting X that every row returns to.
            double dOrigX = LocalPos.X;

            //disegna tutte le sottocartelle dxf
            string[] subItems = Directory.GetDirectories(csFolder);
            double dH;
            //disegna i dxf impostati nella cartella 0 
            LoadDxfFromFolder(csFolder, out dH);
            if (dH > 0)
                LocalPos = new Point3d(dOrigX, LocalPos.Y - (dH + dSpanY), 0);
            //carica i DXF dalle sottocartelle di 1° livello
            foreach (string item in subItems)
                {
                //inserisce una didascalia
                AnpPromptMng.DrawText("Sections " + Path.GetFileName(item), new Point3d(dOrigX - 30, LocalPos.Y, 0), 1, "");
                LoadDxfFromFolder(item, out dH);
                //abbassa il punto con l'altezza massima     
                LocalPos = new Point3d(dOrigX, LocalPos.Y - (dH + dSpanY), 0);
                } // fine sub dir
            #endregion
            }
        #endregion

        #region Inersezioni
        /// <summary>
        /// Ritorna la collection di intersezioni con la curva
        /// </summary>
        /// <param name="p"></param>
        /// <param name="cur"></param>
        /// <returns></returns>
        public static Point3dCollection IntersectWith(Plane p, Curve cur)
            {
            Point3dCollection pts = new Point3dCollection();
            // The curve is projected onto the plane along its normal. The original curve is then
            // intersected with that projection, extended both ways. If the projection is null, an
            // empty collection is returned.
            Curve3d crv = (cur.GetGeCurve().GetProjectedEntity(p, p.Normal) as Curve3d);
            if (crv != null)
                {
                // The temporary curve is disposed here; the returned collection belongs to the
                // caller.
                using (Curve c = Curve.CreateFromGeCurve(crv))
                    {
                    cur.IntersectWith(c, Intersect.ExtendBoth, pts, System.IntPtr.Zero, System.IntPtr.Zero);
                    }
                }

            return pts;
            }

        /// <summary>
        /// Ritorna l'array di intersezioni con la curva
        /// </summary>
        /// <param name="cObjects"></param>
        /// <param name="cPlane"></param>
        /// <returns></returns>
        public static List<Point3d> PlaneIntersectEnts(List<ObjectId> cObjects, Plane cPlane)
            {
            List<Point3d> cArray = new List<Point3d>();
            foreach (ObjectId objEnt in cObjects)
                {
                DBObject cObj;
                AnpPromptMng.GetEntityById(objEnt, out cObj);
                // Only curves are processed, and their points are read as polyline vertices.
                // Intersections from every entity are gathered into one list.
                if (cObj as Curve != null)
                    PlaneIntersectPoints(AnpPolylineMng.GetPoints3DFromPolyline(objEnt), cPlane, ref cArray);
                }
            return cArray;
            }

        /// <summary>
        /// Intersezioni piane calcolate tra il piano e le linee della polilinea A
        /// </summary>
        /// <param name="cPointsA"></param>
        /// <param name="cPlane"></param>
        /// <param name="cInt1"></param>
        /// <returns></returns>
        private static bool PlaneIntersectPoints(List<Point3d> cPointsA, Plane cPlane, ref Point3d cInt1)
            {
            for (int i = 1; i < cPointsA.Count; i++)
                {
                Point3d p0 = cPointsA[i - 1];
                Point3d p1 = cPointsA[i];
                LineSegment3d lineA = new LineSegment3d(p0, p1);
                Point3d[] iTemp = cPlane.IntersectWith(lineA);
                // Only the first point of the first intersecting segment is kept; the segment is
                // disposed on both paths.
                if (iTemp != null && iTemp.Count() > 0)
                    {
                    cInt1 = iTemp[0];
                    lineA.Dispose();
                    return true;
                    }
                lineA.Dispose();
                }

            return false;
            }

        /// <summary>
        /// Intersezioni piane calcolate tra il piano e le linee della polilinea A
        /// </summary>
        /// <param name="cPointsA"></param>
        /// <param name="cPlane"></param>
        /// <param name="cArray"></param>
        /// <returns></returns>
        private static bool PlaneIntersectPoints(List<Point3d> cPointsA, Plane cPlane, ref List<Point3d> cArray)
            {
            for (int i = 1; i < cPointsA.Count; i++)
                {
                Point3d p0 = cPointsA[i - 1];
                Point3d p1 = cPointsA[i];
                LineSegment3d lineA = new LineSegment3d(p0, p1);
                Point3d[] iTemp = cPlane.IntersectWith(lineA);
                // Every intersection of every segment is appended, so a vertex lying on the plane
                // can appear twice.
                if (iTemp != null)
                    {
                    foreach (Point3d pTmp in iTemp)
                        {
                        cArray.Add(pTmp);
                        }
                    }
                lineA.Dispose();
                }

            // True also when cArray already held points before the call.
            return (cArray.Count > 0);
            }
        #endregion
        }
    }
