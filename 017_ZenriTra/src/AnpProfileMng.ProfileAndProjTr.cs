/*
 * Draws a longitudinal terrain profile and its projection line into the AutoCAD drawing, together
 * with the bands, an optional print box and XData that describe how the profile was drawn.
 * DrawProfileFromPoly3dOneTr works inside a database and transaction passed in by the caller and
 * can reuse an existing projection polyline. DrawProfileAndProjTr samples terrain from one model,
 * builds the projection from a second model, and uses the document, database and transaction held
 * in AnpTransactionMng's static fields. Both methods collect every created COM entity in one list,
 * pass it by ref through the helper drawing methods, and finally turn it into one group named
 * cProfile.GroupName. The scale points cPoint1ScalaH and cPoint2ScalaH also travel by ref through
 * the info, band and section helpers, and their final values place the print box.
 */
using System;
using System.Windows;
using System.Resources;
using System.Collections.Generic;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Colors;
using ZenriTra.Properties;
using Exception = System.Exception;
using Color = Autodesk.AutoCAD.Colors.Color;
using ZenriTra;
using db = Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Newtonsoft.Json;
using System.Windows.Media;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Internal.Calculator;


namespace ZenriTra
{
    public partial class AnpProfileMng : IDisposable
    {

        #region DRAW PROFILE
        /// <summary>
        /// Redraws a profile from an already sampled point list inside the given transaction ta.
        /// cPointPlot is where the profile origin is plotted and cFirstPoint is where the name is
        /// written in plan. With bDrawProj false the projection is not rebuilt: the polyline stored
        /// in cProfile.PolylineProjId is read back and reused, so it is expected to refer to a live
        /// polyline. The group handle and the profile settings end up as XData on the block in
        /// cProfile.ObjectId.
        /// </summary>
        public void DrawProfileFromPoly3dOneTr(Document cDoc, Database cCurDB, Transaction ta, AnpProfile cProfile, Point3d cPointPlot, List<AnpPoint> cPointsModelList, bool bDrawProj, bool bInvert, bool bIsFromPoly3d, Point3d cFirstPoint)
        {
            // Fewer than two points cannot form a profile line, so the method returns before
            // touching the drawing or the profile.
            if (cPointsModelList.Count < 2)
            {
                return;
            }
            if (bInvert)
            {
                // The reversed list replaces only the local reference, and every later step uses
                // it, including the start elevation of the projection.
                cPointsModelList = AnpUtil.InvertList(cPointsModelList);
            }
            cProfile.ClearGroup();
            string csLayerProfili = AnpCommon.LayerProfili;
            // ACI 3 colours the terrain layer, and the same index is handed on to
            // DrawProfilePrincOneTr.
            int nColorIndex = 3;
            short nPolylineWidthProfile = 1;
            string csLayerProfiliProj = AnpCommon.LayerProfiliProj;
            Color cColor;

            ObjectId oLayerId;
            // The four profile layers are created in the same transaction before anything is drawn
            // on them; oLayerId is overwritten each time and not read afterwards.
            AnpLayerMng.CreateOneTr(cCurDB, ta,csLayerProfili, true, null, false, out oLayerId);
            // Here the projection layer always gets ACI 255; cProfile.ColorProjIndex is only
            // written to XData further down.
            cColor = Color.FromColorIndex(ColorMethod.ByAci, (short)255);
            AnpLayerMng.CreateOneTr(cCurDB, ta, csLayerProfiliProj, true, cColor, false, out oLayerId);
            string csLayerProfiliTerr = AnpCommon.LayerProfiliTerr;
            cColor = Color.FromColorIndex(ColorMethod.ByAci, (short)nColorIndex);
            AnpLayerMng.CreateOneTr(cCurDB, ta, csLayerProfiliTerr, true, cColor, false, out oLayerId);
            string csLayerProfiliPendenze = AnpCommon.LayerProfiliPendenze;
            AnpLayerMng.CreateOneTr(cCurDB, ta,csLayerProfiliPendenze, true, null, false, out oLayerId);

            List<AcadEntity> lOAcadEntity = new List<AcadEntity>();

            // A profile without a live block (null, invalid or erased id) gets a new block to
            // carry its XData. The random suffix runs from 0 to 9999999, so a profile named p1 may
            // get ANP_PROFILE_P1_482911; a clash with an earlier block of the same name becomes
            // unlikely but not impossible.
            if (cProfile.ObjectId.IsNull || !cProfile.ObjectId.IsValid || cProfile.ObjectId.IsErased)
            {
                int nRandom = new Random().Next(10000000);
                ObjectId oBlockId = ObjectId.Null;
                long nBlockHandle;
                AnpBlockMng.CreateBlockOneTr(cCurDB, ta, "ANP_PROFILE_" + cProfile.Name.ToUpper() + "_" + nRandom.ToString(), out oBlockId, out nBlockHandle);
                cProfile.ObjectId = oBlockId;
            }

            // A zero-length line at the plot origin marks the profile's reference point, and its
            // handle is saved later as ANP_PROFILE_PNT.
            AcadLine cLinePoint = AnpPromptMng.DrawLineOneTr(cCurDB, ta, cPointPlot, cPointPlot, csLayerProfili);
            lOAcadEntity.Add(cLinePoint);


            // Converts the COM ObjectID into a managed ObjectId so the handle can be read once
            // drawing is done.
            ObjectId oLinePointId = new ObjectId(new IntPtr(cLinePoint.ObjectID));

            #region PROFILO TRACCIATO

            // Only profiles traced from a 3D polyline move that polyline onto the trace layer,
            // coloured with the profile's own ACI, and label it with the upper-case profile name.
            if (bIsFromPoly3d)
            {
                string csLayerProfiliTracc = AnpCommon.LayerProfiliTracc;
                Color cColorProf = Color.FromColorIndex(ColorMethod.ByAci, (short)cProfile.ColorIndex);
                AnpLayerMng.CreateOneTr(cCurDB, ta,csLayerProfiliTracc, true, cColorProf, false, out oLayerId);
                AnpPromptMng.SetLayerEntityOneTr(ta, cProfile.PolylineId, csLayerProfiliTracc);

                // Text height scales with the plan scale, e.g. a font height of 2.5 at plan scale
                // 200 gives 500 drawing units.
                double dTxtHeight = cProfile.Sections.FontHeightTracce * cProfile.Sections.ScalePlanimetria;
                AcadText AText = AnpPromptMng.DrawTextOneTr(cCurDB, ta, cProfile.Name.ToUpper(), cFirstPoint, dTxtHeight, csLayerProfiliTracc, 0);
                lOAcadEntity.Add(AText);

            }
            #endregion

            #region PROFILO PRINCIPALE
            List<AnpPoint> cPointsProfiloList;
            List<double> lDHierght;
            double XTerrMin;
            double XTerrMax;
            ObjectId oPolyProfileId;
            // Plots the terrain profile and returns the plotted points, the lDHierght list, the
            // XTerrMin/XTerrMax values and the profile polyline id; all later band and box
            // placement is derived from these outputs.
            DrawProfilePrincOneTr(cProfile, csLayerProfili, csLayerProfiliTerr, cPointsModelList, cPointPlot, nColorIndex, cProfile.FontSizeDraw,
                cProfile.ScaleYDraw, cProfile.ScaleXDraw, ref lOAcadEntity, out cPointsProfiloList, out lDHierght, out XTerrMin,
                out XTerrMax, out oPolyProfileId);
            cProfile.PolylineProfileId = oPolyProfileId;
            #endregion

            #region PROFILO PROIEZIONE
            // The projection starts from the elevation of the first model point, taken after any
            // inversion.
            double dZstartProfileProj = cPointsModelList[0].Point.Z;
            List<Point3d> plProjPoints3d = null;
            ObjectId oPlineProj = ObjectId.Null;
            if (bDrawProj)
            {
                // The old projection polyline is deleted before the new one is drawn, so a redraw
                // does not leave two projections.
                AnpPromptMng.DeleteEntityOneTr(ta,cProfile.PolylineProjId);
                DrawPolylineProjOneTr(cCurDB, ta,cProfile, csLayerProfiliProj, cPointsModelList, cPointPlot, dZstartProfileProj,
                    cProfile.ScaleYDraw, cProfile.ScaleXDraw, out plProjPoints3d, out oPlineProj);
                cProfile.PolylineProjId = oPlineProj;
            }
            else
            {
                // When the stored projection is reused, its vertices are read back and the
                // polyline is moved to the projection layer, so plProjPoints3d comes from the
                // drawing and not from the model points.
                oPlineProj = cProfile.PolylineProjId;
                plProjPoints3d = AnpPolylineMng.GetPoints3DFromPolylineOneTr(ta,oPlineProj);
                AnpPromptMng.SetLayerEntityOneTr(ta,oPlineProj, csLayerProfiliProj);
            }


            #endregion

            #region INFO
            List<Point3d> lPointTot;
            // The min and max X of the plotted profile bound the horizontal extent of the info
            // bands; unlike DrawProfileAndProjTr, the projection vertices are not included.
            AnpUtil.GetPoints(cPointsProfiloList, out lPointTot);
            Point3d cMaxPointX = AnpUtil.GetMaxPointX(lPointTot);
            Point3d cMinPointX = AnpUtil.GetMinPointX(lPointTot);

            Point3d cPoint1ScalaH;
            Point3d cPoint2ScalaH;
            double dMaxProfileLength; // lunghezza massima (metrica) di tutto il profilo
            // ObjectId.Null is passed where DrawProfileAndProjTr passes its projection polyline;
            // the scale points and dMaxProfileLength produced here feed every later step.
            DrawProfileInfoOneTr(cDoc, cCurDB, ta, cProfile, csLayerProfili, cPointsProfiloList, lDHierght, ObjectId.Null, ref lOAcadEntity,
                cProfile.FontSizeDraw, cProfile.HeightFincheDraw, XTerrMax, XTerrMin, out cPoint1ScalaH, out cPoint2ScalaH,
                out dMaxProfileLength, cMinPointX.X, cMaxPointX.X);
            #endregion

            // Projection annotations need at least two vertices, and the scale points may be moved
            // by ref inside this call.
            if (plProjPoints3d.Count > 1)
            {
                List<double> lDHierghtProj;
                List<double> lDAlfadegProj;
                List<double> lDZPendProj;
                // The last plotted point is passed as the end of the profile for the projection
                // annotations.
                Point3d cEndProfilePlot = cPointsProfiloList[cPointsProfiloList.Count - 1].Point;
                DrawProfileProjInfoOneTr(cDoc, cCurDB, ta, cProfile, csLayerProfiliProj, plProjPoints3d, cPointsModelList[0].Point.Z,
                    cPointPlot, cEndProfilePlot, dMaxProfileLength, nPolylineWidthProfile, ref cPoint1ScalaH,
                    ref cPoint2ScalaH, ref lOAcadEntity, out lDHierghtProj, out lDAlfadegProj, out lDZPendProj);
            }

            #region EXTRA FINCHE
            // The extra bands are drawn after the projection info, so they see the scale points as
            // updated by the earlier calls.
            DrawOtherFincheOneTr(cCurDB, ta, cProfile, csLayerProfili, cPointsProfiloList, lDHierght, oPlineProj,
                ref lOAcadEntity, cProfile.FontSizeDraw, cProfile.HeightFincheDraw, XTerrMax, XTerrMin, ref cPoint1ScalaH,
                ref cPoint2ScalaH, cMinPointX.X, cMaxPointX.X);
            #endregion

            if (cProfile.CreateBox)
            {
                // The print box sits above XTerrMin by 5 plus an offset times ScaleX. The offset
                // is 5 by default, 100 with the summary table and 40 with slope bands, and the
                // last two apply only if a live projection polyline exists. E.g. with the table,
                // ScaleX 2 and XTerrMin 300, the box corner is at Y = 300 + 5 + 200 = 505.
                double dHeightAdd = 5.0;
                if (cProfile.DrawTableRiepilogo && oPlineProj.IsValid && !oPlineProj.IsErased)
                {
                    dHeightAdd = 100.0;
                }
                else if (cProfile.ProfiloPendenze && oPlineProj.IsValid && !oPlineProj.IsErased)
                {
                    dHeightAdd = 40.0;
                }
                double dLowerX = cPoint1ScalaH.X;
                Point3d cP1New = new Point3d(dLowerX,
                    XTerrMin + 5.0 + (dHeightAdd * cProfile.ScaleX),
                    0.0);

                // Sheet size and margin are given at unit scale and multiplied by ScaleX, e.g. a
                // 420 x 297 sheet at ScaleX 2 becomes 840 x 594.
                double dHeight = cProfile.FoglioHeight * cProfile.ScaleX;
                double dWidth = cProfile.FoglioWidth * cProfile.ScaleX;
                double dOffset = 5.0 * cProfile.ScaleX;
                CreateBoxOneTr(cCurDB, ta, cP1New, dHeight, dWidth, dOffset, csLayerProfili, cProfile, ref lOAcadEntity);
            }
            //0 - AcadGroup FILTER FOR GROUP NAME
            AcadGroup cGroup = AnpGroupMng.CreateGroupOneTr(cCurDB, ta, cProfile.GroupName, false, lOAcadEntity);

            //1 - ObjectId
            ObjectId oIdGroup = new ObjectId(new IntPtr(cGroup.ObjectID));


            //2 - GET HANDLE
            string csGroupXData = oIdGroup.Handle.Value.ToString();

            //3 - CREATE XDATA
            Program.AnpDocument.Database.SetXDataTransaction(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_AGID", csGroupXData);
            // The group handle was written just above as a decimal string under ANP_PROFILE_AGID.
            // These XData writes go through Program.AnpDocument's database helper rather than
            // through ta, and all target the block in cProfile.ObjectId. ISFROMFILE and
            // PROFILEDRAW are fixed at 1, and STREB at 0, in this method.
            Program.AnpDocument.Database.SetXDataTransaction(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_ISFROMFILE", "1");
            long nHandle;
            // The reference line's handle is stored so the plot origin can be located again from
            // the block's XData.
            AnpPromptMng.GetHandleByObjectId(oLinePointId, out nHandle);
            Program.AnpDocument.Database.SetXDataTransaction(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_PNT", nHandle.ToString());
            AnpPromptMng.GetHandleByObjectId(oPolyProfileId, out nHandle);
            Program.AnpDocument.Database.SetXDataTransaction(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_PLPROFILEID", nHandle.ToString());
            Program.AnpDocument.Database.SetXDataTransaction(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_NAME", cProfile.Name);
            Program.AnpDocument.Database.SetXDataTransaction(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_COLOR", cProfile.ColorIndex.ToString());
            Program.AnpDocument.Database.SetXDataTransaction(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_COLORPROJ", cProfile.ColorProjIndex.ToString());
            Program.AnpDocument.Database.SetXDataTransaction(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_STREB", "0");
            Program.AnpDocument.Database.SetXDataTransaction(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_SCALAX", cProfile.ScaleX.ToString());
            Program.AnpDocument.Database.SetXDataTransaction(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_SCALAY", cProfile.ScaleY.ToString());
            Program.AnpDocument.Database.SetXDataTransaction(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_FONTSZ", cProfile.FontSize.ToString());
            Program.AnpDocument.Database.SetXDataTransaction(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_HFINCHE", cProfile.HeightFinche.ToString());
            Program.AnpDocument.Database.SetXDataTransaction(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_LTITLEFINCHE", cProfile.LenghtTitleFinche.ToString());
            Program.AnpDocument.Database.SetXDataTransaction(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_PROFILEDRAW", "1");
            // The projection keys are written only when the profile's projection id is live. The
            // handle is read from oPlineProj, which equals cProfile.PolylineProjId after either
            // branch above, and the draw scale is also stamped on the projection polyline itself.
            if (!cProfile.PolylineProjId.IsNull && cProfile.PolylineProjId.IsValid && !cProfile.PolylineProjId.IsErased)
            {
                long nHandlePlProj;
                AnpPromptMng.GetHandleByObjectId(oPlineProj, out nHandlePlProj);
                Program.AnpDocument.Database.SetXDataTransaction(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_PLPROJID", nHandlePlProj.ToString());
                Program.AnpDocument.Database.SetXDataTransaction(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_SECTSSTREB", "1");
                Program.AnpDocument.Database.SetXDataTransaction(oPlineProj, AnpCommon.AppXDataName, "ANP_PROFILE_PLPROJSCALE", cProfile.ScaleYDraw.ToString());
            }
            // Flags are stored as the strings 1 and 0 under fixed keys, with both values written
            // explicitly.
            if (cProfile.CreateBox)
            {
                Program.AnpDocument.Database.SetXDataTransaction(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_CREATEBOX", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXDataTransaction(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_CREATEBOX", "0");
            }
            if (cProfile.NumeraPicchetti)
            {
                Program.AnpDocument.Database.SetXDataTransaction(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_NUMPICCHETTI", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXDataTransaction(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_NUMPICCHETTI", "0");
            }
            if (cProfile.DrawPicchettiPlan)
            {
                Program.AnpDocument.Database.SetXDataTransaction(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_PICCHETTIPLAN", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXDataTransaction(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_PICCHETTIPLAN", "0");
            }
            if (cProfile.DrawPicchettiPlan)
            {
                Program.AnpDocument.Database.SetXDataTransaction(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_VERTICIPLAN", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXDataTransaction(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_VERTICIPLAN", "0");
            }
            if (cProfile.DrawPicchettiProj)
            {
                Program.AnpDocument.Database.SetXDataTransaction(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_PICCHETTIPROJ", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXDataTransaction(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_PICCHETTIPROJ", "0");
            }
            // ProjOnTerrain is stored under its own key, separate from ANP_PROFILE_PICCHETTIPROJ.
            if (cProfile.ProjOnTerrain)
            {
                Program.AnpDocument.Database.SetXDataTransaction(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_PROJONTERRAIN", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXDataTransaction(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_PROJONTERRAIN", "0");
            }
            // Sheet, ProgrRif, sampling and HeightPicchetti values complete the XData record.
            Program.AnpDocument.Database.SetXDataTransaction(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_FOGLIOINDEX", cProfile.FoglioIndex.ToString());
            Program.AnpDocument.Database.SetXDataTransaction(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_FOGLIOW", cProfile.FoglioWidth.ToString());
            Program.AnpDocument.Database.SetXDataTransaction(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_FOGLIOH", cProfile.FoglioHeight.ToString());
            Program.AnpDocument.Database.SetXDataTransaction(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_PROGRRIF", cProfile.ProgrRif.ToString());
            Program.AnpDocument.Database.SetXDataTransaction(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_CAMPIONAMENTO", cProfile.Campionatura.ToString());
            Program.AnpDocument.Database.SetXDataTransaction(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_HEIGHTPICCH", cProfile.HeightPicchetti.ToString());
        }



        /// <summary>
        /// Samples the terrain along cPointsList on cModel and draws the profile and a projection
        /// built from cModelProj. It then adds bands, the DrawHatchSterroRiportoTr hatches,
        /// sections, an optional summary table and a print box, groups everything and zooms to it.
        /// It works through AnpTransactionMng.m_cDoc, m_cCurDB and m_ta, so a transaction must
        /// already be open there. Returns false when fewer than two points are given, sampling or
        /// the 2D polyline fails, nothing is plotted, or an exception occurs.
        /// </summary>
        public bool DrawProfileAndProjTr(AnpProfile cProfile, AnpModel cModel, AnpModel cModelProj, List<AnpPoint> cPointsList, Point3d cPointPlot,
            string csProfileName, int nColorIndex, short nColorProjIndex, bool bGetAxePoints, ref ObjectId cScadGrId, out ObjectId cPointRefId,
            out List<AnpPoint> cPointsSectionsList, out ObjectId cPolyProfileId, out ObjectId cPolylineProjId, out ObjectId cPolyline2DId, ref List<string> cTxtExport)
        {
            // Every out value gets a default first, so the early returns and the catch leave them
            // defined; cPolyline2DId starts as the profile's current 2D polyline.
            cPointRefId = ObjectId.Null;
            cPolyProfileId = ObjectId.Null;
            cPolyline2DId = cProfile.Polyline2DId;
            cPolylineProjId = ObjectId.Null;
            cPointsSectionsList = new List<AnpPoint>();
            try
            {
                // The old projection polyline is deleted before the point count is checked, so it
                // is gone even when the method then returns false.
                AnpPromptMng.DeleteEntityTr(cProfile.PolylineProjId);
                if (cPointsList.Count < 2)
                {
                    return false;
                }
                // A projection model handle of 0 is filled from cModelProj; a non-zero handle is
                // kept.
                if (cProfile.ModelProjHandle == 0 && cModelProj != null)
                {
                    cProfile.ModelProjHandle = cModelProj.Handle;
                }

                // The points are copied into new AnpPoint objects carrying name, position, type,
                // Picchetto and ProfileSectPoint, so the sampling below works on the copies.
                // cPointsList itself is used later for the label, the projection and the plan
                // picchetti.
                List<AnpPoint> cPointsListCopy = new List<AnpPoint>();
                foreach (AnpPoint cPnt in cPointsList)
                {
                    AnpPoint cAnpPoint = new AnpPoint(cPnt.Name, cPnt.Point, cPnt.PointType);
                    cAnpPoint.Picchetto = cPnt.Picchetto;
                    cAnpPoint.ProfileSectPoint = cPnt.ProfileSectPoint;
                    cPointsListCopy.Add(cAnpPoint);
                }

                List<AnpPoint> newPntList = null;
                List<AnpPoint> profSect = null;
                bool bVertNoInters = false;
                // When IsIntCampionatura is false, newPntList comes straight from
                // GetProfilePointsTr.
                if (!cProfile.IsIntCampionatura)
                {
                    if (!GetProfilePointsTr(cProfile, cPointsListCopy, cModel, true, false, "Creating Profile...", 1, out newPntList, out profSect, out bVertNoInters))
                    {
                        return false;
                    }
                }
                else
                {
                    // With IsIntCampionatura set, the same call runs first; its profSect points
                    // are then split at the Campionatura step, and each new point gets its
                    // elevation from the model's 3D faces.
                    if (!GetProfilePointsTr(cProfile, cPointsListCopy, cModel, true, false, "Creating Profile...", 1, out newPntList, out profSect, out bVertNoInters))
                    {
                        return false;
                    }
                    List<Point3d> lPointProf;
                    AnpUtil.GetPoints(profSect, out lPointProf);
                    List<AnpPoint> lNewGesturePoints;
                    AnpPolylineMng.SplitPoly2DArray(cProfile.Campionatura, lPointProf, out lNewGesturePoints);

                    List<AnpEntity> lAnpFaces;
                    AnpModelMng.GetFaces3DFromModelTransaction(cModel, out lAnpFaces);
                    newPntList = new List<AnpPoint>();
                    foreach (AnpPoint item in lNewGesturePoints)
                    {
                        double dZ = AnpFacesMng.FindElevation(lAnpFaces, item.Point);
                        // An elevation of -9999 or below is treated as no elevation and the point
                        // is dropped, so newPntList can be shorter than lNewGesturePoints.
                        if (dZ <= -9999)
                        {
                            continue;
                        }
                        item.Point = new Point3d(item.Point.X, item.Point.Y, dZ);
                        // Kept points are re-tagged as MODELPOINT and take the model elevation.
                        item.PointType = AnpPointType.MODELPOINT;
                        newPntList.Add(item);
                    }
                }


                ObjectId oLyrProfiliId;
                string csLayerProfili = AnpCommon.LayerProfili;
                // Unlike DrawProfileFromPoly3dOneTr, the projection layer takes nColorProjIndex
                // here.
                AnpLayerMng.CreateTransaction(csLayerProfili, true, null, false, out oLyrProfiliId);
                string csLayerProfiliProj = AnpCommon.LayerProfiliProj;
                Color cColor = Color.FromColorIndex(ColorMethod.ByAci, nColorProjIndex);
                AnpLayerMng.CreateTransaction(csLayerProfiliProj, true, cColor, false, out oLyrProfiliId);
                string csLayerProfiliTerr = AnpCommon.LayerProfiliTerr;
                cColor = Color.FromColorIndex(ColorMethod.ByAci, (short)nColorIndex);
                AnpLayerMng.CreateTransaction(csLayerProfiliTerr, true, cColor, false, out oLyrProfiliId);
                string csLayerProfiliPendenze = AnpCommon.LayerProfiliPendenze;
                AnpLayerMng.CreateTransaction(csLayerProfiliPendenze, true, null, false, out oLyrProfiliId);
                List<AcadEntity> lOAcadEntity = new List<AcadEntity>();

                // With DrawProfileSections set, the sampled terrain is replaced by the points from
                // GetPolySectionsTr only when that call succeeds; on failure the sampled points
                // stay.
                if (cProfile.DrawProfileSections)
                {
                    List<Point3d> plTerrain;
                    AnpUtil.GetPoints(newPntList, out plTerrain);
                    
                    List<AnpPoint> lAnpPntsTerr;
                    if (GetPolySectionsTr(cProfile, plTerrain, out lAnpPntsTerr))
                    {
                        newPntList = lAnpPntsTerr;
                    }
                }

                string csLayerProfiliTracc = AnpCommon.LayerProfiliTracc;

                // The name label goes at the first input point, and its own XData key
                // ANP_PROFILE_TEXTNAME ties the text back to the profile name.
                if (cPointsList.Count > 0)
                {
                    double dTxtHeight = cProfile.Sections.FontHeightTracce * cProfile.Sections.ScalePlanimetria;
                    AcadText AText = AnpPromptMng.DrawTextOneTr(AnpTransactionMng.m_cCurDB,AnpTransactionMng.m_ta, csProfileName.ToUpper(), cPointsList[0].Point, dTxtHeight, csLayerProfiliTracc, 0);
                    lOAcadEntity.Add(AText);
                    ObjectId oTxtId = new ObjectId(new IntPtr(AText.ObjectID));
                    Program.AnpDocument.Database.SetXDataTransaction(oTxtId, AnpCommon.AppXDataName, "ANP_PROFILE_TEXTNAME", cProfile.Name);
                }
                List<Point3d> p3dPoints;
                AnpUtil.GetPoints(newPntList, out p3dPoints);
                string csLayerProfiliTracc2D = AnpCommon.LayerProfiliTracc2D;

                // The plan trace is replaced by deleting the old 2D polyline and drawing a new one
                // through the sampled terrain. If drawing fails, the method returns false with the
                // old polyline already deleted.
                AnpLayerMng.CreateTransaction(csLayerProfiliTracc2D, true, null, true, out oLyrProfiliId);
                AnpPromptMng.DeleteEntityTr(cProfile.Polyline2DId);
                if (AnpPromptMng.DrawPolylineTransaction(p3dPoints, csLayerProfiliTracc2D, out cPolyline2DId) != AnpCommon.Status.Ok)
                {
                    return false;
                }
                cProfile.Polyline2DId = cPolyline2DId;
                // bVertNoInters only triggers a message, and drawing continues.
                if (bVertNoInters)
                {
                    AnpPromptMng.EditorWriteMessage(AnpCustomResource.msgVertNoInters);
                }

                // A zero-length line marks the plot origin, and its id is returned as cPointRefId.
                AcadLine cLinePoint = AnpPromptMng.DrawLineOneTr(AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_ta, cPointPlot, cPointPlot, csLayerProfili);
                lOAcadEntity.Add(cLinePoint);
                cPointRefId = new ObjectId(new IntPtr(cLinePoint.ObjectID));

                #region PROFILO PRINCIPALE
                List<AnpPoint> lPointsPlot;
                List<double> lDHierght;
                double XTerrMin;
                double XTerrMax;

                // Later steps index lPointsPlot[0] and newPntList[0], so an empty plotted list
                // ends the method with false.
                DrawProfilePrincOneTr(cProfile, csLayerProfili, csLayerProfiliTerr, newPntList, cPointPlot, nColorIndex, cProfile.FontSizeDraw,
                    cProfile.ScaleYDraw, cProfile.ScaleXDraw, ref lOAcadEntity, out lPointsPlot, out lDHierght, out XTerrMin,
                    out XTerrMax, out cPolyProfileId);
                cProfile.PolylineProfileId = cPolyProfileId;

                if (lPointsPlot.Count == 0)
                {
                    return false;
                }
                #endregion

                #region PROFILO PROIEZIONE
                // Progress updates are interleaved with the drawing steps and do not change what
                // is drawn.
                Program.ProgressBarChanged(AnpCustomResource.msgPBDrawProfile, false, 1);



                // Builds the projection polyline from cModelProj using the original input points,
                // the sampled terrain, the first plotted point and the first terrain point; the
                // new polyline id comes back in cPolylineProjId.
                DrawProfileProjFromModelTr(cPointPlot, cProfile, cModelProj, cPointsList,
                            newPntList, lPointsPlot[0].Point,
                            cProfile.ScaleYDraw, cProfile.ScaleXDraw, csLayerProfiliProj,
                            nColorProjIndex, bGetAxePoints, newPntList[0], ref lOAcadEntity
                            , out cPolylineProjId);



                Program.ProgressBarChanged(AnpCustomResource.msgPBDrawProfile, true, 4);
                #endregion

                #region INFO
                // Here the X range covers the projection vertices as well as the plotted profile,
                // so the bands span whichever line reaches further.
                List<Point3d> lPointTot = AnpPolylineMng.GetPoints3DFromPolyline(cPolylineProjId);
                List<Point3d> lPointPlot;
                AnpUtil.GetPoints(lPointsPlot, out lPointPlot);
                lPointTot.AddRange(lPointPlot);
                Point3d cMaxPointX = AnpUtil.GetMaxPointX(lPointTot);
                Point3d cMinPointX = AnpUtil.GetMinPointX(lPointTot);

                Point3d cPoint1ScalaH;
                Point3d cPoint2ScalaH;
                double dMaxProfileLength; // lunghezza massima (metrica) di tutto il profilo
                // Unlike in DrawProfileFromPoly3dOneTr, the projection polyline is passed here;
                // the scale points and dMaxProfileLength produced by this call drive the later
                // placements.
                DrawProfileInfoOneTr(AnpTransactionMng.m_cDoc, AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_ta,
                    cProfile, csLayerProfili, lPointsPlot, lDHierght, cPolylineProjId, ref lOAcadEntity,
                    cProfile.FontSizeDraw, cProfile.HeightFincheDraw, XTerrMax, XTerrMin, out cPoint1ScalaH, out cPoint2ScalaH,
                    out dMaxProfileLength, cMinPointX.X, cMaxPointX.X);
                #endregion
                Program.ProgressBarChanged(AnpCustomResource.msgPBDrawProfile, false, 1);
                #region DETTAGLI PROFILO PROIEZIONE

                List<Point3d> lPointsProj3d;
                // Samples points along the projection polyline for the plotted profile;
                // lPointsProj3d is used by the detail bands and again by the projection
                // annotations.
                GetPointsProjCampTr(cProfile, cPolylineProjId, lPointsPlot, out lPointsProj3d);

                List<double> lDHierghtProj;
                List<Point3d> lPointsProjDetails;
                // XTerrMin is passed by ref and may be changed here, and the table and box below
                // read the updated value. lPointsProjDetails is then used with the plotted profile
                // points for the hatches and the sections.
                DrawProfileProjDetailsTr(cProfile, csLayerProfiliProj, csLayerProfiliPendenze, cPolylineProjId, lPointsPlot, cProfile.FontSizeDraw, cProfile.ScaleYDraw, ref lOAcadEntity,
                    cProfile.ProfiloPendenze, ref XTerrMin, out lDHierghtProj, out lPointsProjDetails, lPointsProj3d);
                #endregion
                Program.ProgressBarChanged(AnpCustomResource.msgPBDrawProfile, false, 2);
                #region STERRAMENTO/RIPORTO
                List<Point3d> lPointProfilo;
                AnpUtil.GetPoints(lPointsPlot, out lPointProfilo);

                AnpSectionsMng cAnpSectionsMng = new AnpSectionsMng();
                List<AnpGroupPoints> lGroupPts;
                double dArStr;
                double dArRip;
                // Hatches between the plotted profile and the projection details are added to the
                // shared entity list, with DrawAreeStRp passed in as a flag.
                cAnpSectionsMng.DrawHatchSterroRiportoTr(cProfile.Name, lPointProfilo, lPointsProjDetails, ref lOAcadEntity, cProfile.DrawAreeStRp, out lGroupPts, out dArStr, out dArRip);
                #endregion
                Program.ProgressBarChanged(AnpCustomResource.msgPBDrawProfile, false, 3);
                #region EXTRA FINCHE
                DrawOtherFincheOneTr(AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_ta, cProfile, csLayerProfili, lPointsPlot, lDHierght, cPolylineProjId,
                    ref lOAcadEntity, cProfile.FontSizeDraw, cProfile.HeightFincheDraw, XTerrMax, XTerrMin, ref cPoint1ScalaH,
                    ref cPoint2ScalaH, cMinPointX.X, cMaxPointX.X);
                #endregion
                #region PICCHETTI PROIEZIONE

                // These lists start empty, so the summary table still receives lists when no live
                // projection exists and the annotation block below is skipped.
                List<double> lDZPendProj = new List<double>();
                List<double> lDAlfadegPend = new List<double>();
                List<double> lDAreeStRp = new List<double>();
                // cEndProfilePlot takes the first plotted point and cLineProfileRef the last; both
                // go to DrawProfileProjInfoOneTr, and cEndProfilePlot also goes to the sections.
                Point3d cEndProfilePlot = lPointsPlot[0].Point;
                Point3d cLineProfileRef = lPointsPlot[lPointsPlot.Count - 1].Point;
                // The first terrain elevation is passed as the reference Z for the projection
                // annotations and the sections.
                double dAverageZBeforeProfile = newPntList[0].Point.Z;
                // Projection annotations and plan picchetti are drawn only when the projection
                // polyline is live. Two of the three lists filled here feed the summary table, and
                // lDAlfadegPend and lDAreeStRp feed the plan picchetti.
                if (cPolylineProjId.IsValid && !cPolylineProjId.IsErased)
                {
                    DrawProfileProjInfoOneTr(AnpTransactionMng.m_cDoc, AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_ta, cProfile, csLayerProfiliProj, lPointsProj3d, dAverageZBeforeProfile,
                        cEndProfilePlot, cLineProfileRef, dMaxProfileLength, nColorProjIndex, ref cPoint1ScalaH,
                        ref cPoint2ScalaH, ref lOAcadEntity, out lDZPendProj, out lDAlfadegPend, out lDAreeStRp);

                   
                    DrawPicchettiProjInPlanTr(cProfile, cPointsList, lDAlfadegPend, lDAreeStRp, ref lOAcadEntity);
                }
                #endregion
                #region PROFILO SEZIONI
                
                // Sections are drawn into the profile and may move the scale points; this call
                // fills cPointsSectionsList and adds lines to cTxtExport.
                DrawSectiosInProfileTr(cProfile, ref lOAcadEntity, ref cPoint1ScalaH, ref cPoint2ScalaH, cProfile.ScaleYDraw, lPointsPlot, lPointsProjDetails, 
                    newPntList[0].Point.Z, cEndProfilePlot, out cPointsSectionsList, ref cTxtExport);
                #endregion
                #region TABLE RIEPILOGO
                // The scale point X values are captured after the sections, so the table and the
                // box use their final positions.
                double dPoint1ScalaHX = cPoint1ScalaH.X;
                double dPoint2ScalaHX = cPoint2ScalaH.X;
                if (cProfile.DrawTableRiepilogo)
                {
                    DrawTableRiepilogoTr(cProfile, csLayerProfili, cPolylineProjId, lDZPendProj, lDAlfadegPend, cProfile.FontSizeDraw, dPoint2ScalaHX,
                        XTerrMin, csProfileName, ref lOAcadEntity);
                }
                #endregion


                if (cProfile.CreateBox)
                {
                    string csLayerBoxStampa = AnpCommon.LayerProfiliBoxStampa;
                    cColor = Color.FromColorIndex(ColorMethod.ByAci, (short)3);
                    // The box gets its own layer in ACI 3 here, whereas DrawProfileFromPoly3dOneTr
                    // draws it on the main profile layer.
                    AnpLayerMng.CreateTransaction(csLayerBoxStampa, true, cColor, false, out oLyrProfiliId);
                    // This uses the same offset rule as DrawProfileFromPoly3dOneTr: 5, 40 or 100
                    // times ScaleX above XTerrMin plus 5, depending on the table, the slope bands
                    // and a live projection.
                    double dHeightAdd = 5.0;
                    if (cProfile.DrawTableRiepilogo && cPolylineProjId.IsValid && !cPolylineProjId.IsErased)
                    {
                        dHeightAdd = 100.0;
                    }
                    else if (cProfile.ProfiloPendenze && cPolylineProjId.IsValid && !cPolylineProjId.IsErased)
                    {
                        dHeightAdd = 40.0;
                    }
                    Point3d cP1New = new Point3d(dPoint1ScalaHX,
                        XTerrMin + 5.0 + (dHeightAdd * cProfile.ScaleX),
                        0.0);

                    double dHeight = cProfile.FoglioHeight * cProfile.ScaleX;
                    double dWidth = cProfile.FoglioWidth * cProfile.ScaleX;
                    double dOffset = 5.0 * cProfile.ScaleX;
                    CreateBoxTr(cP1New, dHeight, dWidth, dOffset, csLayerBoxStampa,cProfile, ref lOAcadEntity);
                }

                //SALVATAGGIO PUNTI DI SCALA
                AcadPoint cPntH1 = AnpPromptMng.DrawPointTr(cPoint1ScalaH);
                // Both scale points are drawn as point entities, kept on the profile object, and
                // saved by handle under ANP_PROFILE_POINTH1 and ANP_PROFILE_POINTH2.
                cProfile.PointH1 = cPoint1ScalaH;
                long nHandle;
                AnpPromptMng.GetHandleByObjectIdTr(cPntH1.ObjectID,out nHandle);
                Program.AnpDocument.Database.SetXDataTransaction(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_POINTH1", nHandle.ToString());
                lOAcadEntity.Add(cPntH1 as AcadEntity);

                AcadPoint cPntH2 = AnpPromptMng.DrawPointTr(cPoint2ScalaH);
                cProfile.PointH2 = cPoint2ScalaH;
                AnpPromptMng.GetHandleByObjectIdTr(cPntH2.ObjectID, out nHandle);
                Program.AnpDocument.Database.SetXDataTransaction(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_POINTH2", nHandle.ToString());
                lOAcadEntity.Add(cPntH2 as AcadEntity);

                // The group is built last so it contains every entity collected above, including
                // the scale points; its id is handed back through cScadGrId.
                AcadGroup cGroup = AnpGroupMng.CreateGroupTransaction(cProfile.GroupName, lOAcadEntity);
                cScadGrId = new ObjectId(new IntPtr(cGroup.ObjectID));

                // The view is zoomed to the full drawing first and then to the profile polyline,
                // with 40 passed to ZoomToEntity.
                AnpPromptMng.ZoomExtents();
                AnpPromptMng.ZoomToEntity(cPolyProfileId, 40);
                Program.ProgressBarChanged(AnpCustomResource.msgPBDrawProfile, false, 4);
                Program.AnpProgressBar.SetProgressBarPrincValue(6);
            }
            catch (Exception ex)
            {
                // A failure is only reported on the command line; the method returns false, and
                // the out values keep whatever was assigned before the error.
                AnpPromptMng.EditorWriteMessage(ex.Message);
                return false;
            }
            return true;
        }

        #endregion

    }
}
