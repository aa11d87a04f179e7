/*
 * Draws profile drawings in the active drawing from either a selected 3D polyline or a delimited
 * text file of point names, distances and elevations. The file reader and the modify path produce
 * points whose X is the distance from the first point and whose Z is the elevation; the polyline
 * path passes vertices converted by AnpUtil.GetAnpPoints. All three hand their list to the
 * DrawProfileFromPoly3d overload that takes points, which draws the profile, its bands, a
 * projection polyline and an optional frame, groups the entities and writes their handles and the
 * profile settings as xdata on the profile's block. DrawSectionFrom3dPoly is a separate static
 * path that maps a 3D polyline's vertices through an Abacus plane to a 2D check polyline with
 * segments drawn beneath it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System.Windows.Forms;
using Autodesk.AutoCAD.PlottingServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Interop.Common;
using ZenriTra.Properties;

namespace ZenriTra
{
    public partial class AnpProfileMng : IDisposable
    {
        #region draw section from polyline 3d
        /// <summary>
        /// Returns false on cancel at either prompt, or when any step in the drawing block throws,
        /// and true once the check polyline and three segments are drawn. When cCtx is null or asks
        /// for input, the user picks the polyline and base point and both scales stay at 100;
        /// otherwise polyline, point and scales all come from the context.
        /// </summary>
        public static bool DrawSectionFrom3dPoly(AnpProfileCtx cCtx)
        {
            Entity ent;
            Point3d oPlotPoint; //base di riferimento
            // The two defaults are equal, so on the interactive path the ratio computed below is 1
            // and Y is not stretched.
            double dScaleX = 100; //scala in DX
            double dScaleY = 100; //scala in DY

            if (cCtx == null || cCtx.AskInfo)
            {
                //INPUT POLYLINE 3D
                int nRetEntity;
                // Loops until a Polyline3d is picked: a result of 1, or a picked entity that fails
                // the Polyline3d cast (a lightweight or 2D polyline passes the type filter),
                // prints a message and asks again, while 2 cancels the command.
                while (true)
                {
                    nRetEntity = AnpPromptMng.SelectEntity(out ent, "LWPOLYLINE,POLYLINE", AnpCustomResource.msgSelPolyline, "");
                    if (nRetEntity == 1)
                    {
                        Program.AnpDocument.ActiveEditor.WriteMessage(AnpCustomResource.msgFoundZero);
                    }
                    else if (nRetEntity == 2)
                    {
                        return false; //Return Cancel
                    }
                    else
                    {
                        //ok
                        if (ent as Polyline3d == null)
                        {
                            Program.AnpDocument.ActiveEditor.WriteMessage(AnpCustomResource.msgFoundZero);
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                //INPUT ORIGINE DI PARTENZA
                nRetEntity = AnpPromptMng.SelectPoint(out oPlotPoint, "\n" + AnpCustomResource.msgSelPoinPlot);
                // Any non-zero result from the point prompt is treated as a cancel.
                if (nRetEntity != 0)
                {
                    return false; //Return Cancel
                }
                // Z is dropped so the plotted drawing lies on the XY plane whatever elevation was
                // snapped.
                oPlotPoint = new Point3d(oPlotPoint.X, oPlotPoint.Y, 0);
            }
            else
            {
                ent = cCtx.PolyEntity;
                oPlotPoint = cCtx.PlotPoint;
                dScaleX = cCtx.ScaleX;
                dScaleY = cCtx.ScaleY;
            }

            try
            {
                //LISTA DEI PUNTI DELLA POLILINEA 3D
                List<AnpPoint> oPoints;
                // Two lists are read from the same polyline: the fitted AnpPoint list only defines
                // the plane through its first and last points, while the raw vertex list is what
                // gets plotted. An empty fitted list makes the index below throw, which the catch
                // turns into false.
                AnpPolylineMng.FitPointsFromPolyline3D(ent as Polyline3d, out oPoints);
                List<Point3d> oPoints3D;
                AnpPolylineMng.GetPoints3DFromPolyline3D(ent as Polyline3d, out oPoints3D);
                //CALCOLI
                int lastInd = oPoints.Count - 1;
                //DETERMINAZIONE DEL PIANO
                Point3d oBaseP = new Point3d(oPoints[0].X, oPoints[0].Y, 0);
                // Both plane points lose their Z, so the plane is fixed by the horizontal
                // direction from the first to the last fitted point.
                Point3d oDirP = new Point3d(oPoints[lastInd].X, oPoints[lastInd].Y, 0);
                ZenriTra.Class.Abacus oPlane = new ZenriTra.Class.Abacus();
                oPlane.Base = oBaseP;
                oPlane.Direction = oDirP;
                oPlane.Plot = oPlotPoint;
                oPlane.CreatePlane(oBaseP, oDirP);
                //CONVERSIONE DEI PUNTI 3D
                int nInd = 1;
                Point3d baseDist = Point3d.Origin;
                double scaleRatio = 1;
                // scaleRatio multiplies every plotted Y; for example ScaleX 100 and ScaleY 10 give
                // 10, exaggerating heights tenfold. A zero ScaleY leaves the ratio at 1 instead of
                // dividing by zero.
                if (dScaleY != 0)
                {
                    scaleRatio = dScaleX / dScaleY;
                }
                List<AnpPoint> oPointsPlot = new List<AnpPoint>();
                foreach (Point3d oPt in oPoints3D)
                {
                    Point3d oPKX;
                    Point3d oPFinal;
                    double dY;
                    // Only oPFinal is used from PlaneSolve; its X and scaled Y become the plotted
                    // coordinates.
                    oPlane.PlaneSolve(oPt, out oPKX, out oPFinal, out dY);

                    oPFinal = new Point3d(oPFinal.X, oPFinal.Y * scaleRatio, 0);
                    // The first vertex becomes the offset base, so the plot always starts exactly
                    // at oPlotPoint. For example, first oPFinal (12, 5) and plot point (100, 200):
                    // a later oPFinal (20, 8) is drawn at (108, 203).
                    if (nInd == 1)
                    {
                        baseDist = oPFinal;
                    }
                    double dx = oPFinal.X - baseDist.X + oPlotPoint.X;
                    double dy = oPFinal.Y - baseDist.Y + oPlotPoint.Y;
                    AnpPoint oAnpPt = new AnpPoint();
                    oAnpPt.Point = new Point3d(dx, dy, 0);
                    // Points are named 1, 2, 3 and so on in vertex order and keep their original
                    // 3D vertex in PointLocal.
                    oAnpPt.Name = nInd.ToString();
                    oAnpPt.PointLocal = oPt;

                    oPointsPlot.Add(oAnpPt);
                    nInd++;
                }
                //DISEGNO LA POLILINEA DI VERIFICA
                AnpPromptMng.DrawPolyline(oPointsPlot, "0", false, 0);
                // The extents of the plotted points are what FinkBaseGet uses to place the first
                // segment.
                Extents3d ext = AnpPromptMng.PointsExtension(oPointsPlot);
                //DISEGNO LE BASI
                LineSegment3d oSeg = FinkBaseGet(10, 1, ext);
                // Each drawn segment is the previous one passed again to FinkBaseOffsetY with the
                // same -3, so the offsets accumulate instead of each starting from the segment
                // FinkBaseGet returned.
                double offsetY = -3;
                oSeg = FinkBaseOffsetY(offsetY, oSeg);
                AnpPromptMng.DrawSegment(oSeg, "0");
                oSeg = FinkBaseOffsetY(offsetY, oSeg);
                AnpPromptMng.DrawSegment(oSeg, "0");
                oSeg = FinkBaseOffsetY(offsetY, oSeg);
                AnpPromptMng.DrawSegment(oSeg, "0");
            }
            catch (Exception ex)
            {
                // Any failure reaches the caller only as false; nothing is written to the editor.
                _ = ex.Message;
                return false;
            }

            return true;
        }
        #endregion

        #region draw profile from Poly3d
        /// <summary>
        /// Draws a profile straight from the vertices of the polyline cPoly3dId. An empty vertex
        /// list returns false before anything is drawn. The first vertex anchors the title text,
        /// and after drawing the source polyline's handle is stored in the profile block's xdata
        /// under ANP_PROFILE_PLID, linking the profile to its source.
        /// </summary>
        public bool DrawProfileFromPoly3d(AnpProfile cProfile, ObjectId cPoly3dId, Point3d cPointPlot, bool bInvert)
        {
            List<Point3d> oPoints3D = AnpPolylineMng.GetPoints3DFromPolyline(cPoly3dId);
            if (oPoints3D.Count == 0)
            {
                return false;
            }
            List<AnpPoint> pointsModelList;
            AnpUtil.GetAnpPoints(oPoints3D, AnpPointType.MODELPOINT, out pointsModelList);
            // bDrawProj false means the projection polyline already stored on the profile is
            // reused rather than redrawn; bIsFromPoly3d true adds the title text at the first
            // vertex.
            DrawProfileFromPoly3d(cProfile, cPointPlot, pointsModelList, false, bInvert, true, oPoints3D[0]);
            AnpPromptMng.Regen();

            //salvo in xdata
            string Poly3dId = cPoly3dId.Handle.Value.ToString();
            Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_PLID", Poly3dId);

            return true;
        }
        /// <summary>
        /// Same flow as DrawProfileFromPoly3d, but vertex reading and drawing are passed the
        /// transaction, document and database held in AnpTransactionMng's static fields, and the
        /// xdata is written with SetXDataTransaction.
        /// </summary>
        public bool DrawProfileFromPoly3dOneTr(AnpProfile cProfile, ObjectId cPoly3dId, Point3d cPointPlot, bool bInvert)
        {
            List<Point3d> oPoints3D = AnpPolylineMng.GetPoints3DFromPolylineOneTr(AnpTransactionMng.m_ta, cPoly3dId);
            if (oPoints3D.Count == 0)
            {
                return false;
            }
            List<AnpPoint> pointsModelList;
            AnpUtil.GetAnpPoints(oPoints3D, AnpPointType.MODELPOINT, out pointsModelList);
            DrawProfileFromPoly3dOneTr(
                                        AnpTransactionMng.m_cDoc,
                                        AnpTransactionMng.m_cCurDB,
                                        AnpTransactionMng.m_ta,
                                        cProfile,
                                        cPointPlot,
                                        pointsModelList,
                                        false,
                                        bInvert,
                                        true,
                                        oPoints3D[0]
                                        );
            AnpPromptMng.Regen();

            //salvo in xdata
            string Poly3dId = cPoly3dId.Handle.Value.ToString();
            Program.AnpDocument.Database.SetXDataTransaction(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_PLID", Poly3dId);

            return true;
        }

        #endregion

        #region draw profile from file, modify profile from file

        /// <summary>
        /// Builds the point list from a text file when bIsModify is false, or from the profile's
        /// existing drawn polyline when it is true, in which case csFilePath, csSep and nFileFormat
        /// are not read. Returns false if the file is missing or no valid point came out, otherwise
        /// draws the profile and returns true.
        /// </summary>
        public bool DrawProfileFromFile(AnpProfile cProfile, string csFilePath, char csSep, Point3d cPointPlot, bool bInvert,
                                        bool bIsModify, double dScaleYDrawPrec, int nFileFormat, double dQuotaRifPrec)
        {
            if (bIsModify == false)
            {
                if (File.Exists(csFilePath) == false)
                {
                    return false;
                }
            }
            // Only the modify path can set this, and only when the stored projection polyline has
            // as many vertices as the profile polyline; it then decides whether the projection is
            // redrawn.
            bool bGetPointsProj = false;
            //CORPO DEL PROFILO
            List<AnpPoint> pointsModelList = new List<AnpPoint>();
            if (bIsModify == false)
            {
                double dProgr = 0;
                // Each line is split on csSep into name, distance and one or two value columns.
                // Lines with fewer than three fields, or a distance or elevation that does not
                // parse, add no point and do not advance nInd.
                StreamReader Reader = new StreamReader(csFilePath);
                int nInd = 0;
                while (Reader.Peek() >= 0)
                {
                    String sLine = Reader.ReadLine();
                    string[] sWords = sLine.Split(csSep);
                    if (sWords.Length >= 3)
                    {
                        String sPtName = sWords[0];
                        double dValX;
                        bool isDouble;
                        isDouble = AnpCommon.ConvertToDouble(sWords[1], out dValX);
                        if (isDouble == true)
                        {
                            if (nInd == 0)
                            {
                                //Il primo progressivo viene impostato come base di riferimento
                                cProfile.ProgrRif = dValX;
                            }
                            else
                            {
                                // Formats 1 and 3 read the distance as an absolute progressive
                                // measured from ProgrRif; other formats read it as an increment
                                // from the previous point and add it up. For example distances
                                // 100, 120, 150 give 0, 20, 50 in formats 1 and 3, and 0, 120, 270
                                // otherwise. In the incremental formats a line whose distance
                                // parses but whose elevation does not still advances the running
                                // total.
                                if (nFileFormat == 1 || nFileFormat == 3)
                                {
                                    dProgr = dValX - cProfile.ProgrRif;
                                }
                                else
                                {
                                    dProgr = dProgr + dValX;
                                }
                            }
                            double dValY;
                            // Formats 2 and 3 take the elevation from the fourth field when it
                            // exists and fall back to the third; every other format uses the
                            // third.
                            if (nFileFormat == 2 || nFileFormat == 3)
                            {
                                if (sWords.Length >= 4)
                                {
                                    isDouble = AnpCommon.ConvertToDouble(sWords[3], out dValY);
                                }
                                else
                                {
                                    isDouble = AnpCommon.ConvertToDouble(sWords[2], out dValY);
                                }
                            }
                            else
                            {
                                isDouble = AnpCommon.ConvertToDouble(sWords[2], out dValY);
                            }
                            if (isDouble == true)
                            {
                                // The point keeps the progressive in X, 0 in Y and the elevation
                                // in Z, the same layout GetProgressiveFromProfile produces.
                                Point3d oModelCurrPoint = new Point3d(dProgr,
                                                                        0,
                                                                        dValY);
                                AnpPoint anpPt = new AnpPoint(sPtName, oModelCurrPoint, AnpPointType.PROFILEPOINT);
                                pointsModelList.Add(anpPt);
                                nInd++;
                            }
                        }
                    }
                }
                Reader.Close();
            }
            else
            {
                // In modify mode the points come from the drawn profile polyline, and
                // bGetPointsProj reports whether a matching projection polyline was found.
                pointsModelList = GetProgressiveFromProfile(cProfile, dScaleYDrawPrec, dQuotaRifPrec, ref bGetPointsProj);
            }
            if (pointsModelList.Count == 0)
            {
                return false;
            }
            //DISEGNO IL DIAGRAMMA
            DrawProfileFromPoly3d(cProfile, cPointPlot, pointsModelList, bGetPointsProj, bInvert, false, Point3d.Origin);

            return true;
        }
        /// <summary>
        /// Turns an already drawn profile back into model points: each vertex of the profile
        /// polyline gets a progressive equal to its X distance from the first vertex and an
        /// elevation of dQuotaRifPrec plus its Y offset from the profile's reference point times
        /// dScaleYDrawPrec. For example reference Y 500, dQuotaRifPrec 120, scale 0.1 and a vertex
        /// at Y 530 give elevation 123. Reads happen under a document lock, and a polyline without
        /// vertices gives an empty list.
        /// </summary>
        public List<AnpPoint> GetProgressiveFromProfile(AnpProfile cProfile, double dScaleYDrawPrec, double dQuotaRifPrec, ref bool bGetPointsProj)
        {
            Document oDoc = Program.AnpDocument.ActiveDocument;
            using (oDoc.LockDocument())
            {
                bGetPointsProj = false;
                List<AnpPoint> pointsModelList = new List<AnpPoint>();
                List<Point3d> oPoints3DTerr = AnpPolylineMng.GetPoints3DFromPolyline(cProfile.PolylineProfileId);
                if (oPoints3DTerr.Count == 0)
                {
                    return pointsModelList;
                }
                //DRAW
                double dQuotaRif = dQuotaRifPrec;
                double dProgr0 = 0;
                Point3d oQuotaRifPoint = cProfile.PointQuotaRif;
                double dScaleYDraw = cProfile.ScaleYDraw;

                List<Point3d> oPoints3DProj = null;
                // Projection elevations are read only when the stored projection id is set, valid,
                // not erased and its polyline has exactly one vertex per profile vertex, because
                // the two lists are paired by index below.
                if (cProfile.PolylineProjId != ObjectId.Null)
                {
                    if (cProfile.PolylineProjId.IsValid == true)
                    {
                        if (cProfile.PolylineProjId.IsErased == false)
                        {
                            oPoints3DProj = AnpPolylineMng.GetPoints3DFromPolyline(cProfile.PolylineProjId);
                            if (oPoints3DProj.Count == oPoints3DTerr.Count)
                            {
                                bGetPointsProj = true;
                            }
                        }
                    }
                }

                for (int nInd = 0; nInd < oPoints3DTerr.Count; nInd++)
                {
                    Point3d oModelCurrPoint = oPoints3DTerr[nInd];
                    if (nInd == 0)
                    {
                        dProgr0 = oModelCurrPoint.X;
                    }
                    //Do per buono l'andamento lineare in DY, quindi non approssimo in questa fase
                    double dQuota = dQuotaRif + (oModelCurrPoint.Y - oQuotaRifPoint.Y) * dScaleYDrawPrec;
                    double dProgr = oModelCurrPoint.X - dProgr0;
                    AnpPoint anpPt = new AnpPoint((nInd + 1).ToString(), new Point3d(dProgr, 0, dQuota), AnpPointType.PROFILEPOINT);
                    pointsModelList.Add(anpPt);

                    // The projection vertex at the same index goes through the same conversion and
                    // is stored in QuotaProj.
                    if (bGetPointsProj)
                    {
                        Point3d oModelCurrPoint2 = oPoints3DProj[nInd];
                        double dQuotaProjPrec = dQuotaRif + (oModelCurrPoint2.Y - oQuotaRifPoint.Y) * dScaleYDrawPrec;
                        anpPt.QuotaProj = dQuotaProjPrec;
                    }
                }
                return pointsModelList;
            }
        }

        #endregion
        #region draw profile
        /// <summary>
        /// Drawing routine shared by the polyline and file paths; with fewer than two points it
        /// returns without changing anything. It clears the profile's group, ensures the layers,
        /// creates the profile block if the stored id is unusable, draws the main profile and its
        /// bands, then either redraws the projection polyline or reuses the stored one, draws the
        /// projection bands and the optional frame, groups every collected entity and writes all
        /// handles and settings to the block's xdata.
        /// </summary>
        public void DrawProfileFromPoly3d(AnpProfile cProfile, Point3d cPointPlot, List<AnpPoint> cPointsModelList, bool bDrawProj, bool bInvert, bool bIsFromPoly3d, Point3d cFirstPoint)
        {
            if (cPointsModelList.Count < 2)
            {
                return;
            }

            // Only the local list reference is reassigned; after inversion its first point
            // supplies the base elevation used for the projection.
            if (bInvert)
            {
                cPointsModelList = AnpUtil.InvertList(cPointsModelList);
            }

            //PULISCO IL GRUPPO
            cProfile.ClearGroup();

            //CREO I LAYER NECESSARI
            string lyName = AnpCommon.LayerProfili;
            ObjectId oLayTerrId;
            AnpLayerMng.Create(lyName, true, null, false, out oLayTerrId);
            // idColorRif colours the terrain layer and is also passed to DrawProfilePrinc; idColor
            // colours the projection layer and is passed to DrawProfileProjInfo.
            short idColorRif = 3;
            short idColor = 1;
            //Layer proiezione
            string lyProj = AnpCommon.LayerProfiliProj;
            Color newColor = Autodesk.AutoCAD.Colors.Color.FromColorIndex(ColorMethod.ByColor, idColor);
            AnpLayerMng.Create(lyProj, true, newColor, false, out oLayTerrId);
            //Layer terreno
            string lyTerrName = AnpCommon.LayerProfiliTerr;
            newColor = Autodesk.AutoCAD.Colors.Color.FromColorIndex(ColorMethod.ByColor, idColorRif);
            AnpLayerMng.Create(lyTerrName, true, newColor, false, out oLayTerrId);
            //Layer pendenze
            AnpLayerMng.Create(AnpCommon.LayerProfiliPendenze, true, null, false, out oLayTerrId);

            // gEnts collects the COM entities drawn here and by every helper that receives it by
            // ref, and becomes the profile group at the end.
            List<AcadEntity> gEnts = new List<AcadEntity>();

            // A null, invalid or erased profile object gets a new block named from the upper-cased
            // profile name plus a random number below 10,000,000, so two profiles with the same
            // name are unlikely to share a block name.
            if (cProfile.ObjectId.IsNull || !cProfile.ObjectId.IsValid || cProfile.ObjectId.IsErased)
            {
                int nRandSuffix = new Random().Next(10000000);
                ObjectId oBlockId = ObjectId.Null;
                long lBlockHandle;
                AnpBlockMng.CreateBlock("ANP_PROFILE_" + cProfile.Name.ToUpper() + "_" + nRandSuffix.ToString(), out oBlockId, out lBlockHandle);
                cProfile.ObjectId = oBlockId;
            }

            // A zero-length line at the plot point marks the origin; its handle is saved as
            // ANP_PROFILE_PNT at the end.
            AcadLine Pt = AnpPromptMng.DrawLine(cPointPlot, cPointPlot, AnpCommon.LayerProfili);
            gEnts.Add((AcadEntity)Pt);
            // The COM ObjectID is a pointer-sized value, so it is wrapped in an IntPtr to obtain a
            // managed ObjectId.
            ObjectId oPrPointId = new ObjectId(new IntPtr(Pt.ObjectID));

            // Only the polyline path adds a title: the source polyline is moved to the
            // LayerProfiliTracc layer, which takes the profile's colour index, and the upper-cased
            // name is written at the first vertex with height FontHeightTracce times
            // ScalePlanimetria.
            if (bIsFromPoly3d)
            {
                //INSERIMENTO TITOLO
                string lyTracce = AnpCommon.LayerProfiliTracc;
                newColor = Autodesk.AutoCAD.Colors.Color.FromColorIndex(ColorMethod.ByColor, cProfile.ColorIndex);
                AnpLayerMng.Create(lyTracce, true, newColor, false, out oLayTerrId);
                AnpPromptMng.SetLayerEntity(cProfile.PolylineId, lyTracce);
                double dHT = cProfile.Sections.FontHeightTracce * cProfile.Sections.ScalePlanimetria;
                AcadText mainText = AnpPromptMng.DrawText(
                    cProfile.Name.ToUpper(),
                    cFirstPoint,
                    dHT,
                    lyTracce);
                gEnts.Add((AcadEntity)mainText);
            }

            List<AnpPoint> pointsPlotList;
            List<double> finchePlotList;
            double plotMinY;
            double plotMaxY;
            ObjectId oPlProfileId;
            // DrawProfilePrinc draws the main profile and returns the plotted points,
            // finchePlotList, the plotted Y range and the id of the new profile polyline, which
            // becomes the profile's PolylineProfileId.
            DrawProfilePrinc(cProfile, lyName, lyTerrName, cPointsModelList, cPointPlot, idColorRif,
                cProfile.FontSizeDraw, cProfile.ScaleYDraw, cProfile.ScaleXDraw,
                ref gEnts, out pointsPlotList, out finchePlotList,
                out plotMinY, out plotMaxY, out oPlProfileId);
            cProfile.PolylineProfileId = oPlProfileId;
            Autodesk.AutoCAD.Geometry.Point3d oModelFirstPr = cPointsModelList[0].Point;
            // This elevation of the first model point, taken after any inversion, is the base
            // elevation handed to DrawPolylineProj.
            double dFirstQuotaPrec = oModelFirstPr.Z;
            List<Point3d> points3DPlotProj = null;
            ObjectId oPlProjId = ObjectId.Null;

            // With bDrawProj the old projection polyline is deleted and redrawn from the model
            // points; otherwise the stored one is read back and only moved onto the projection
            // layer.
            if (bDrawProj == true)
            {
                //cancello la vecchia proiezione
                AnpPromptMng.DeleteEntity(cProfile.PolylineProjId);
                DrawPolylineProj(cProfile, lyProj, cPointsModelList, cPointPlot, dFirstQuotaPrec,
                    cProfile.ScaleYDraw, cProfile.ScaleXDraw, out points3DPlotProj, out oPlProjId);
                cProfile.PolylineProjId = oPlProjId;
            }
            else
            {
                oPlProjId = cProfile.PolylineProjId;
                points3DPlotProj = AnpPolylineMng.GetPoints3DFromPolyline(oPlProjId);
                AnpPromptMng.SetLayerEntity(oPlProjId, lyProj);
            }

            //TESTO FINCHE
            List<Point3d> plotPoints;
            // The smallest and largest plotted X are passed to DrawProfileInfo and DrawOtherFinche
            // as their horizontal limits.
            AnpUtil.GetPoints(pointsPlotList, out plotPoints);
            Point3d plotMaxX = AnpUtil.GetMaxPointX(plotPoints);
            Point3d plotMinX = AnpUtil.GetMinPointX(plotPoints);

            Point3d PointPlotStart;
            Point3d PointPlotEnd;
            double PointPlotStartY;
            // No projection id is given here; the start point, end point and start Y it returns
            // are what the projection and extra-band calls below continue from by ref.
            DrawProfileInfo(cProfile,
                lyName, pointsPlotList, finchePlotList, ObjectId.Null, ref gEnts, cProfile.FontSizeDraw, cProfile.HeightFincheDraw,
                plotMaxY, plotMinY,
                out PointPlotStart, out PointPlotEnd, out PointPlotStartY, plotMinX.X, plotMaxX.X);

            // Projection bands are drawn only when the projection polyline has at least two
            // vertices.
            if (points3DPlotProj.Count > 1)
            {
                Point3d oModelLastPt = pointsPlotList[pointsPlotList.Count - 1].Point;
                DrawProfileProjInfo(
                    cProfile,
                    lyProj,
                    points3DPlotProj,
                    cPointsModelList[0].Point.Z,
                    cPointPlot,
                    oModelLastPt,
                    PointPlotStartY,
                    idColor,
                    ref PointPlotStart,
                    ref PointPlotEnd,
                    ref gEnts,
                    out List<double> dAlphaArr,
                    out List<double> dDeltaY,
                    out List<double> dPhi);
            }
            //ALTRE FINCHE SE ERANO PREVISTE NEL CSV
            DrawOtherFinche(cProfile, lyName, pointsPlotList, finchePlotList, oPlProjId, ref gEnts, cProfile.FontSizeDraw, cProfile.HeightFincheDraw,
                plotMaxY, plotMinY, ref PointPlotStart, ref PointPlotEnd, plotMinX.X, plotMaxX.X);
            //CORNICE
            if (cProfile.CreateBox)
            {
                // The frame's anchor sits 5 above plotMinY plus an allowance scaled by ScaleX: 5
                // by default, 100 when DrawTableRiepilogo is set and 40 when ProfiloPendenze is
                // set, the two larger values applying only with a valid, non-erased projection
                // polyline. For example ScaleX 2 with DrawTableRiepilogo gives plotMinY + 5 + 200.
                double dAltTabHF = 5;
                if (cProfile.DrawTableRiepilogo == true && oPlProjId.IsValid == true && oPlProjId.IsErased == false)
                {
                    dAltTabHF = 100;
                }
                else if (cProfile.ProfiloPendenze == true && oPlProjId.IsValid == true && oPlProjId.IsErased == false)
                {
                    dAltTabHF = 40;
                }
                double dAttacco = PointPlotStart.X;
                Point3d cPtFi = new Point3d(dAttacco, plotMinY + 5 + dAltTabHF * cProfile.ScaleX, 0);
                // Sheet height, width and the 5-unit margin are all multiplied by ScaleX, so the
                // frame keeps its proportions at any scale.
                double dH = cProfile.FoglioHeight * cProfile.ScaleX;
                double dW = cProfile.FoglioWidth * cProfile.ScaleX;
                double dCornice = 5 * cProfile.ScaleX;
                CreateBox(cPtFi, dH, dW, dCornice, lyName, cProfile, ref gEnts);
            }

            //CREAZIONE DELL'INTERO GRUPPO
            AcadGroup oGrp = AnpGroupMng.CreateGroup(cProfile.GroupName, gEnts);
            ObjectId gId = new ObjectId(new IntPtr(oGrp.ObjectID));
            string strGrpId = gId.Handle.Value.ToString();

            //AGGIORNO NEL DATABASE
            Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_AGID", strGrpId);
            // ANP_PROFILE_ISFROMFILE is written as 1 on every call, whether the points came from a
            // file or from a polyline.
            Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_ISFROMFILE", "1");
            long lHandle1;
            AnpPromptMng.GetHandleByObjectId(oPrPointId, out lHandle1);
            Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_PNT", lHandle1.ToString());
            long lHandle2;
            AnpPromptMng.GetHandleByObjectId(oPlProfileId, out lHandle2);
            Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_PLPROFILEID", lHandle2.ToString());
            //... AGGIORNO ALTRI DATI X PERDERE MENO TEMPO IN FUTURO
            Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_NAME", cProfile.Name);
            Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_COLOR", cProfile.ColorIndex.ToString());
            Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_COLORPROJ", cProfile.ColorProjIndex.ToString());
            Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_STREB", "0");
            Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_SCALAX", cProfile.ScaleX.ToString());
            Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_SCALAY", cProfile.ScaleY.ToString());
            Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_FONTSZ", cProfile.FontSize.ToString());
            Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_HFINCHE", cProfile.HeightFinche.ToString());
            Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_LTITLEFINCHE", cProfile.LenghtTitleFinche.ToString());
            Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_PROFILEDRAW", "1");
            // The projection handle and draw scale are stored only for a valid, non-erased
            // projection; the scale goes on the projection polyline itself rather than on the
            // profile block.
            if (cProfile.PolylineProjId.IsValid == true && cProfile.PolylineProjId.IsErased == false)
            {
                long lHandle;
                AnpPromptMng.GetHandleByObjectId(oPlProjId, out lHandle);
                Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_PLPROJID", lHandle.ToString());
                Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_SECTSSTREB", "1");
                Program.AnpDocument.Database.SetXData(oPlProjId, AnpCommon.AppXDataName, "ANP_PROFILE_PLPROJSCALE", cProfile.ScaleYDraw.ToString());
            }
            if (cProfile.CreateBox == true)
            {
                Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_CREATEBOX", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_CREATEBOX", "0");
            }

            if (cProfile.NumeraPicchetti)
            {
                Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_NUMPICCHETTI", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_NUMPICCHETTI", "0");
            }

            if (cProfile.DrawPicchettiPlan)
            {
                Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_PICCHETTIPLAN", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_PICCHETTIPLAN", "0");
            }
            if (cProfile.DrawPicchettiPlan)
            {
                Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_VERTICIPLAN", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_VERTICIPLAN", "0");
            }
            if (cProfile.DrawPicchettiProj)
            {
                Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_PICCHETTIPROJ", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_PICCHETTIPROJ", "0");
            }
            // ProjOnTerrain is stored under its own key, separate from ANP_PROFILE_PICCHETTIPROJ.
            if (cProfile.ProjOnTerrain)
            {
                Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_PROJONTERRAIN", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_PROJONTERRAIN", "0");
            }
            Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_FOGLIOINDEX", cProfile.FoglioIndex.ToString());
            Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_FOGLIOW", cProfile.FoglioWidth.ToString());
            Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_FOGLIOH", cProfile.FoglioHeight.ToString());
            // ProgrRif is set only by the file reader, so the polyline and modify paths write
            // whatever value the profile already held.
            Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_PROGRRIF", cProfile.ProgrRif.ToString());
            Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_CAMPIONAMENTO", cProfile.Campionatura.ToString());
            Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_HEIGHTPICCH", cProfile.HeightPicchetti.ToString());
        }
        #endregion
    }
}
