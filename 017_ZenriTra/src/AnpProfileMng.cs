/*
 * Builds a longitudinal terrain profile in the AutoCAD drawing from a list of plan points. It
 * samples the terrain elevations and draws the plan trace polyline. It then draws the elevation
 * profile with its data rows, the overlaid project line, the cut and fill hatches and the
 * sections, and optionally a summary table and a print box. DrawProfile and DrawProfileTr run the
 * same sequence of steps; the Tr variant calls the transaction-based helpers, passes the shared
 * AnpTransactionMng document, database and transaction, and reads elevations through SurfaceMngr.
 * Both collect the drawn entities in one list that becomes a group, and store the extent points as
 * XData handles on the profile object. GetPolyProjOnTerrain merges the profile stations into the
 * project point list and then thins that list by a minimum spacing setting.
 */
using System;
using ZenriTra.Properties;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Interop.Common;
using System.Collections.Generic;

namespace ZenriTra
{
    public partial class AnpProfileMng : IDisposable
    {
        /// <summary>
        /// Returns false when fewer than two plan points are given, when sampling the profile
        /// points fails, or when no sampled point survives. Otherwise it draws everything and
        /// returns true. Later steps depend on the outputs of earlier ones, so the order of the
        /// calls matters: processed points, H values and extent points flow from each step into the
        /// next.
        /// </summary>
        public bool DrawProfile(AnpProfile cProfile, AnpModel cModel, List<AnpPoint> cPointstList,
            ObjectId cPolylineProjId, Point3d cPointPlot, string csProfileName, int nColorIndex,
            short nColorProjIndex, short nColorSect, double dScaleX, double dScaleY, ref ObjectId cScadGrId, 
            out ObjectId cPointRefId, out List<AnpPoint> cPointsSectionsList, out ObjectId cPolyProfileId, 
            out ObjectId cPolyline2DId, ref List<string> cTxtExport)
        {
            // Out parameters are set before any early return. On failure the caller gets Null ids
            // and an empty section list, while cPolyline2DId still holds the profile's existing 2D
            // polyline id.
            cPointRefId = ObjectId.Null;
            cPolyProfileId = ObjectId.Null;
            cPolyline2DId = cProfile.Polyline2DId;
            cPointsSectionsList = new List<AnpPoint>();
            // With zero or one plan point there is no trace to profile, so nothing is drawn.
            if (cPointstList.Count < 2) { return false; }

#region Get profile points on terrrain / model
            List<AnpPoint> cAnpPointsProfile;
            List<AnpPoint> cAnpPointsModel = null;
            // GetProfilePoints can set this flag; after the 2D polyline is drawn it makes the
            // method print msgVertNoInters to the editor.
            bool bVertiInters = false;
            // Terrain points come either from GetProfilePoints along the trace or, when
            // IsIntCampionatura is set, from the points that SplitPoly2DArray returns for
            // cProfile.Campionatura, which are then given elevations from the model faces.
            if (!cProfile.IsIntCampionatura)
            {
                // If this fails the method returns before it creates any layer or entity of its
                // own.
                if (!GetProfilePoints(cProfile, cPointstList, cModel,
                 true, false,
                  AnpCustomResource.msgPBCreaProfileC, 1,
                   out cAnpPointsProfile, out cAnpPointsModel, out bVertiInters))
                { return false; }
            }
            else
            {
                List<Point3d> cCampPointList;
                AnpUtil.GetPoints(cPointstList, out cCampPointList);
                List<AnpPoint> cAnpPLDistCamp;
                // The plan points are first turned into plain Point3d values, because that is the
                // form SplitPoly2DArray takes.
                AnpPolylineMng.SplitPoly2DArray(cProfile.Campionatura, cCampPointList, out cAnpPLDistCamp);

                List<AnpEntity> cFacesMod;
                AnpModelMng.GetFaces3DFromModel(cModel, out cFacesMod);

                cAnpPointsProfile = new List<AnpPoint>();
                foreach (AnpPoint cAnpPoint in cAnpPLDistCamp)
                {
                    // A value not above -9999.0 is taken to mean that no face lies under the
                    // point, so the point is dropped. The profile then holds only the points with
                    // a model elevation, and it can be empty.
                    double dZ = AnpFacesMng.FindElevation(cFacesMod, cAnpPoint.Point);
                    if (dZ > -9999.0)
                    {
                        // The point object from the split list is changed in place: X and Y are
                        // kept, Z becomes the face elevation, and the point is marked as a model
                        // point.
                        cAnpPoint.Point = new Point3d(cAnpPoint.Point.X, cAnpPoint.Point.Y, dZ);
                        cAnpPoint.PointType = AnpPointType.MODELPOINT;
                        cAnpPointsProfile.Add(cAnpPoint);
                    }
                }
            }
#endregion

#region Draw geometric profile
            // Starts the profile progress bar with 6 steps; the later calls pass steps 1 to 6 in
            // order.
            Program.ProgressBarChanged(AnpCustomResource.msgPBDrawProfile, true, 6);

            //create layer
            string csLayerProfili = AnpCommon.LayerProfili;
            ObjectId cIdDimPlan;
            // The layers are created before any drawing so that each entity can be placed on its
            // layer by name. The same out variable receives each new layer id in turn.
            AnpLayerMng.Create(csLayerProfili, true, null, false, out cIdDimPlan);

            string csLayerProfiliProj = AnpCommon.LayerProfiliProj;
            // The project layer takes its colour from nColorProjIndex, and the terrain layer takes
            // its colour from nColorIndex, which is narrowed to short for the colour index.
            Color cColor = Color.FromColorIndex(ColorMethod.ByColor, nColorProjIndex);
            AnpLayerMng.Create(csLayerProfiliProj, true, cColor, false, out cIdDimPlan);

            string csLayerProfiliTerr = AnpCommon.LayerProfiliTerr;
            cColor = Color.FromColorIndex(ColorMethod.ByColor, (short)nColorIndex);
            AnpLayerMng.Create(csLayerProfiliTerr, true, cColor, false, out cIdDimPlan);

            string csLayerProfiliPendenze = AnpCommon.LayerProfiliPendenze;
            AnpLayerMng.Create(csLayerProfiliPendenze, false, null, false, out cIdDimPlan);

            List<AcadEntity> cAcadEntList = new List<AcadEntity>();

            //Draw nome traccia in plan
            string csLayerProfiliTracce = AnpCommon.LayerProfiliTracc;
            // The profile name is written only for profiles that are not tracciato profiles, and
            // only when a first point exists, because the text is placed there. Its height is
            // FontHeightTracce times ScalePlanimetria; for example, 2 × 0.5 gives 1.0 drawing
            // units.
            if (!cProfile.IsTracciatoProfile && cAnpPointsProfile.Count > 0)
            {
                double dxh = cProfile.Sections.FontHeightTracce * cProfile.Sections.ScalePlanimetria;
                AcadText cTextName = AnpPromptMng.DrawText(csProfileName.ToUpper(), cAnpPointsProfile[0].Point, dxh, csLayerProfiliTracce);
                cAcadEntList.Add((AcadEntity)cTextName);
                ObjectId cTextProfId = new ObjectId((IntPtr)cTextName.ObjectID);
                // The text is tagged ANP_PROFILE_TEXTNAME with the profile name, so it can be
                // linked back to its profile through XData.
                Program.AnpDocument.Database.SetXData(cTextProfId, AnpCommon.AppXDataName, "ANP_PROFILE_TEXTNAME", cProfile.Name);
            }

            //create polyline / 3d profile (in plan)
            List<Point3d> cPointsList;
            AnpUtil.GetPoints(cAnpPointsProfile, out cPointsList);
            // If every sampled point was dropped, the method returns false here. By this point the
            // layers, and possibly the name text, have already been created.
            if (cPointsList.Count == 0) { return false; }

            string csLayerProfiliTrac2D = AnpCommon.LayerProfiliTracc2D;
            AnpLayerMng.Create(csLayerProfiliTrac2D, true, null, true, out cIdDimPlan);

            //create polyline / 2D profile (in plan)
            AnpPromptMng.DeleteEntity(cProfile.Polyline2DId);
            // The previous 2D polyline of the profile is deleted first, so that each profile keeps
            // exactly one; the new one is drawn through the sampled points and its id is stored on
            // the profile and returned.
            AcadPolyline cPolyline = AnpPromptMng.DrawPolyline(cPointsList, csLayerProfiliTrac2D, false, 0);
            cPolyline2DId = new ObjectId((IntPtr)cPolyline.ObjectID);
            cProfile.Polyline2DId = cPolyline2DId;
            if (bVertiInters) { AnpPromptMng.EditorWriteMessage(AnpCustomResource.msgVertNoInters); }
            // For a tracciato profile, the new 2D polyline also becomes the profile's main
            // polyline.
            if (cProfile.IsTracciatoProfile) { cProfile.PolylineId = cPolyline2DId; }

            //draw point of reference
            AcadLine cPointRef = AnpPromptMng.DrawLine(cPointPlot, cPointPlot, csLayerProfili);
            // The zero-length line at cPointPlot marks where the profile drawing is placed; its id
            // is returned through cPointRefId.
            cAcadEntList.Add((AcadEntity)cPointRef);
            cPointRefId = new ObjectId((IntPtr)cPointRef.ObjectID);

            //draw profile geometry (polyline => h)
            DrawProfilePrinc(cProfile, csLayerProfili, csLayerProfiliTerr, cAnpPointsProfile, cPointPlot,
                nColorIndex, cProfile.FontSizeDraw, dScaleY, dScaleX, ref cAcadEntList,
                out List<AnpPoint> cPointsProc, out List<double> cHValuesList, out double dMinHColl,
                out double dMaxHColl, out cPolyProfileId);
            // DrawProfilePrinc returned the processed points, the H values and the minimum and
            // maximum H, which all later steps read. Its profile polyline id is stored on the
            // profile and is also used for the final zoom.
            cProfile.PolylineProfileId = cPolyProfileId;

            double dFirstZ = 0;
            // dFirstZ stays 0 when there are no processed points; otherwise it is the Z of the
            // first point's ProfileSectPoint, and it is passed to the project, section and overlay
            // drawing steps.
            if (cPointsProc.Count > 0) { dFirstZ = cPointsProc[0].ProfileSectPoint.Z; }

            Program.ProgressBarChanged(AnpCustomResource.msgPBDrawProfile, false, 1);

            List<Point3d> cPointsProjList = AnpPolylineMng.GetPoints3DFromPolyline(cPolylineProjId);
            AnpUtil.GetPoints(cPointsProc, out List<Point3d> cPointsProfProjList);
            cPointsProjList.AddRange(cPointsProfProjList);
            Point3d cPointMaxX = AnpUtil.GetMaxPointX(cPointsProjList);
            // The X range covers both the project polyline points and the processed profile
            // points, so the data rows span whichever reaches further. For example, project X
            // 0–120 and profile X 5–100 give a minimum of 0 and a maximum of 120.
            Point3d cPointMinX = AnpUtil.GetMinPointX(cPointsProjList);

            //draw del profilo (troncone profilo, array di prog e h)
            DrawProfileInfo(cProfile, csLayerProfili, cPointsProc, cHValuesList, cPolylineProjId, ref cAcadEntList,
                cProfile.FontSizeDraw, cProfile.HeightFincheDraw, dMaxHColl, dMinHColl,
                out Point3d cExt1, out Point3d cExt2, out double dMinH,
                cPointMinX.X, cPointMaxX.X);

            // DrawProfileInfo produced cExt1, cExt2 and dMinH. The two extent points are then
            // passed by ref to the later drawing calls, which can move them, and their final
            // values place the grid points, the summary table and the print box.
            Program.ProgressBarChanged(AnpCustomResource.msgPBDrawProfile, false, 2);

            //get Points2D from Campionatura, PolyProj, Terrain
            GetPointsProjCamp(cProfile, cPolylineProjId, cPointsProc, out List<Point3d> cPointsProj2DList);
            // GetPointsProjCamp filled cPointsProj2DList; when ProjOnTerrain is set,
            // GetPolyProjOnTerrain replaces that list with the project points merged with the
            // profile stations and thinned by the minimum spacing.
            if (cProfile.ProjOnTerrain)
            {
                GetPolyProjOnTerrain(cPointsProc, cPolylineProjId, ref cPointsProj2DList);
            }

            //draw delle finche dal tronco profilo
            DrawOtherFinche(cProfile, csLayerProfili, cPointsProc, cHValuesList,
                cPolylineProjId, ref cAcadEntList, cProfile.FontSizeDraw, cProfile.HeightFincheDraw,
                dMaxHColl, dMinHColl, ref cExt1, ref cExt2, cPointMinX.X, cPointMaxX.X);
#endregion

#region Draw geometric project
            //draw polyline profilo di progetto in sovrapposizione
            DrawProfileProjDetails(cProfile, csLayerProfiliProj, csLayerProfiliPendenze, cPolylineProjId,
                cPointsProc, cProfile.FontSizeDraw, dScaleY, ref cAcadEntList, cProfile.ProfiloPendenze,
                ref dMinHColl, out List<double> cPendenzeList, out List<Point3d> cPointsProfProjList2D,
                cPointsProj2DList);

            // DrawProfileProjDetails returned cPointsProfProjList2D, which the hatch and section
            // steps use as the project line; dMinHColl is passed by ref, so the value the summary
            // table later reads can differ from the one DrawProfilePrinc returned.
            Program.ProgressBarChanged(AnpCustomResource.msgPBDrawProfile, false, 3);
            #endregion

#region Draw hatch "A. Scavo" e "A. Riporto"
            // Terrain points and project points are given to the hatch step as two Point3d lists;
            // DrawAreeStRp is passed along with them.
            AnpUtil.GetPoints(cPointsProc, out List<Point3d> cPointsProfProsSectList);

            AnpSectionsMng cSectionsMng = new AnpSectionsMng();
            cSectionsMng.DrawHatchSterroRiporto(cProfile.Name, cPointsProfProsSectList, cPointsProfProjList2D,
                ref cAcadEntList, cProfile.DrawAreeStRp, out List<AnpGroupPoints> cAreeSterro,
                out double dAreaSterro, out double dAreaRip);

            // The cut and fill groups and areas returned by the hatch step are not read again in
            // this method.
            Program.ProgressBarChanged(AnpCustomResource.msgPBDrawProfile, false, 4);
#endregion

#region Draw information
            // The first and last processed points give the origin and the terminus that bound the
            // project, section and overlay drawings.
            Point3d cOriginProfile = cPointsProc[0].Point;
            List<double> cLengthProfList = new List<double>();
            List<double> cLengthPolysList = new List<double>();
            List<double> cRotationList = new List<double>();

            Point3d cTerminus = cPointsProc[cPointsProc.Count - 1].Point;
            // The project details and the stakes in plan are drawn only while the project polyline
            // id is valid and not erased. Otherwise the length and rotation lists stay empty, and
            // the summary table receives them empty.
            if (cPolylineProjId.IsValid && !cPolylineProjId.IsErased) 
            {
                //draw current project profile (polyline 3D) for details 
                //"Length Profile", "Length polys", "Angle Rotation"
                DrawProfileProjInfo(cProfile, csLayerProfiliProj, cPointsProj2DList, dFirstZ, cOriginProfile,
                cTerminus, dMinH, nColorProjIndex, ref cExt1, ref cExt2,
                ref cAcadEntList, out cLengthProfList, out cLengthPolysList, out cRotationList);

                //Draw picchetti in plan
                DrawPicchettiProjInPlan(cProfile, cPointstList, cLengthPolysList, cRotationList, ref cAcadEntList);
            }

            //Draw tronchi "scavi" / "riporti"
            DrawSectiosInProfile(cProfile, ref cAcadEntList, ref cExt1, ref cExt2,
                dScaleY, cPointsProc, cPointsProfProjList2D, dFirstZ, cOriginProfile, 
                out cPointsSectionsList, ref cTxtExport);

            //draw other polylines in overlapping
            foreach (ObjectId cId in cProfile.OtherPolylinesProj)
            {
                //the color of polyline (id = cId) is set, to prevent light yellow color for the polylines
                AnpPromptMng.SetColorEntity(cId, 6);

                // Each extra polyline is recoloured to index 6 first, and its overlay is drawn
                // only when it has at least two points, the least a line segment needs.
                List<Point3d> cPointsProjList2 = AnpPolylineMng.GetPoints3DFromPolyline(cId);
                if (cPointsProjList2.Count > 1)
                {
                    DrawOtherProfileProjInfo(cProfile, csLayerProfiliProj, cPointsProjList2, dFirstZ, cOriginProfile,
                    cTerminus, dMinH, nColorProjIndex, ref cExt1, ref cExt2, ref cAcadEntList);
                }
            }

            Program.ProgressBarChanged(AnpCustomResource.msgPBDrawProfile, false, 5);

            //draw table summury info
            double dExtGrid1 = cExt1.Y;
            // The extents are read only after every ref update, so the table and the print box use
            // the final grid bounds.
            double dExtGridVert = cExt1.X;
            double dExtGridVert2 = cExt2.X;
            // The summary table is placed from the right grid edge dExtGridVert2 and from
            // dMinHColl.
            if (cProfile.DrawTableRiepilogo)
            {
                DrawTableRiepilogo(cProfile, csLayerProfili, cPolylineProjId, cLengthProfList, cLengthPolysList,
                cProfile.FontSizeDraw, dExtGridVert2, dMinHColl, csProfileName,
                ref cAcadEntList);
            }
            #endregion

#region Draw end
            AnpPromptMng.Regen();

            // For the print box, the sheet size is scaled by ScaleX. For example, FoglioHeight 297
            // and FoglioWidth 420 at ScaleX 2 give a box 594 high and 840 wide, with a header
            // offset of 10. The box starts at cExt1.
            if (cProfile.CreateBox)
            {
                const short nColorLine = 3;
                string csLayerBox = AnpCommon.LayerProfiliBoxStampa;
                cColor = Color.FromColorIndex(ColorMethod.ByColor, nColorLine);
                AnpLayerMng.Create(csLayerBox, true, cColor, false, out cIdDimPlan);

                double dHeight = cProfile.FoglioHeight * cProfile.ScaleX;
                double dWidth = cProfile.FoglioWidth * cProfile.ScaleX;
                double dOffsetHeader = 5.0 * cProfile.ScaleX;

                Point3d cStart = new Point3d(dExtGridVert, dExtGrid1, 0);

                CreateBox(cStart, dHeight, dWidth, dOffsetHeader, csLayerBox, cProfile, ref cAcadEntList);
            }

            Program.ProgressBarChanged(AnpCustomResource.msgPBDrawProfile, false, 6);
            // Sets the main progress bar to 4 after the 6 profile steps are done.
            Program.AnpProgressBar.SetProgressBarPrincValue(4);

            // Points are drawn at cExt1 and cExt2, and the same positions are stored on the
            // profile. Their handles are written as text under ANP_PROFILE_POINTH1 and
            // ANP_PROFILE_POINTH2 on the profile object, so the grid corners can be found again
            // from the drawing.
            AcadPoint cAcadPoint = AnpPromptMng.DrawPoint(cExt1);
            cProfile.PointH1 = cExt1;
            AnpPromptMng.GetHandleByObjectId(cAcadPoint.ObjectID, out long lHandle);
            Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_POINTH1", lHandle.ToString());
            cAcadEntList.Add(cAcadPoint as AcadEntity);

            cAcadPoint = AnpPromptMng.DrawPoint(cExt2);
            cProfile.PointH2 = cExt2;
            AnpPromptMng.GetHandleByObjectId(cAcadPoint.ObjectID, out lHandle);
            Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_POINTH2", lHandle.ToString());
            cAcadEntList.Add(cAcadPoint as AcadEntity);

            // The collected entities become one group named after the profile, and its id
            // overwrites cScadGrId. The 2D plan polyline drawn earlier is not added to this list.
            AcadGroup cAcadGroup = AnpGroupMng.CreateGroup(cProfile.GroupName, cAcadEntList);
            cScadGrId = new ObjectId((IntPtr)cAcadGroup.ObjectID);

            // After zooming to the drawing extents, the view zooms to the profile polyline, with
            // 40 passed to ZoomToEntity.
            AnpPromptMng.ZoomExtents();
            AnpPromptMng.ZoomToEntity(cPolyProfileId, 40);

            AnpUtil.Flush();
            #endregion

            return true;
        }

        /// <summary>
        /// Runs the same sequence of steps as DrawProfile, with the same outputs and the same early
        /// returns. Elevations come from SurfaceMngr, and drawing goes through the Tr, OneTr and
        /// CreateTransaction helpers. Because several calls pass AnpTransactionMng.m_cDoc, m_cCurDB
        /// and m_ta, those shared fields must hold the current document, database and transaction
        /// when this method runs.
        /// </summary>
        public bool DrawProfileTr(AnpProfile cProfile, AnpModel cModel, List<AnpPoint> cPointstList,
            ObjectId cPolylineProjId, Point3d cPointPlot, string csProfileName, int nColorIndex,
            short nColorProjIndex, short nColorSect, double dScaleX, double dScaleY, ref ObjectId cScadGrId,
            out ObjectId cPointRefId, out List<AnpPoint> cPointsSectionsList, out ObjectId cPolyProfileId,
            out ObjectId cPolyline2DId, ref List<string> cTxtExport)
        {
            cPointRefId = ObjectId.Null;
            cPolyProfileId = ObjectId.Null;
            cPolyline2DId = cProfile.Polyline2DId;
            cPointsSectionsList = new List<AnpPoint>();
            // Needs at least two plan points, as in DrawProfile.
            if (cPointstList.Count < 2) { return false; }

            #region Get profile points on terrrain / model
            List<AnpPoint> cAnpPointsProfile;
            List<AnpPoint> cAnpPointsModel = null;
            bool bVertiInters = false;
            if (!cProfile.IsIntCampionatura)
            {
                // If GetProfilePointsTr fails, the method returns before it creates any layer or
                // entity of its own.
                if (!GetProfilePointsTr(cProfile, cPointstList, cModel,
                 true, false,
                  AnpCustomResource.msgPBCreaProfileC, 1,
                   out cAnpPointsProfile, out cAnpPointsModel, out bVertiInters))
                { return false; }
            }
            else
            {
                List<Point3d> cCampPointList;
                AnpUtil.GetPoints(cPointstList, out cCampPointList);
                List<AnpPoint> cAnpPLDistCamp;
                AnpPolylineMng.SplitPoly2DArray(cProfile.Campionatura, cCampPointList, out cAnpPLDistCamp);

                // InitFadeFromModel must run before CheckPoint is called in the loop, and
                // StopFadeFromModel follows the loop so that the two calls stay paired.
                SurfaceMngr.AnpSurfaceMngr.InitFadeFromModel(cModel);
                cAnpPointsProfile = new List<AnpPoint>();
                foreach (AnpPoint cAnpPoint in cAnpPLDistCamp)
                {
                    // CheckPoint returning false drops the point; when it returns true, dZ
                    // replaces the point's Z and the point is marked as a model point, changed in
                    // place as in DrawProfile.
                    bool bCheck = SurfaceMngr.AnpSurfaceMngr.CheckPoint(cAnpPoint.Point, out double dZ);
                    if (bCheck)
                    {
                        
                        cAnpPoint.Point = new Point3d(cAnpPoint.Point.X, cAnpPoint.Point.Y, dZ);
                        cAnpPoint.PointType = AnpPointType.MODELPOINT;
                        cAnpPointsProfile.Add(cAnpPoint);
                    }
                }
                SurfaceMngr.AnpSurfaceMngr.StopFadeFromModel();
            }
            #endregion

            #region Draw geometric profile
            Program.ProgressBarChanged(AnpCustomResource.msgPBDrawProfile, true, 6);

            //create layer
            string csLayerProfili = AnpCommon.LayerProfili;
            // Layers are created through the transaction variant, with the same names, colours and
            // flags as in DrawProfile.
            AnpLayerMng.CreateTransaction(csLayerProfili, true, null, false, out ObjectId cIdDimPlan);

            string csLayerProfiliProj = AnpCommon.LayerProfiliProj;
            Color cColor = Color.FromColorIndex(ColorMethod.ByColor, nColorProjIndex);
            AnpLayerMng.CreateTransaction(csLayerProfiliProj, true, cColor, false, out cIdDimPlan);

            string csLayerProfiliTerr = AnpCommon.LayerProfiliTerr;
            cColor = Color.FromColorIndex(ColorMethod.ByColor, (short)nColorIndex);
            AnpLayerMng.CreateTransaction(csLayerProfiliTerr, true, cColor, false, out cIdDimPlan);

            string csLayerProfiliPendenze = AnpCommon.LayerProfiliPendenze;
            AnpLayerMng.CreateTransaction(csLayerProfiliPendenze, false, null, false, out cIdDimPlan);

            List<AcadEntity> cAcadEntList = new List<AcadEntity>();

            //Draw nome traccia in plan
            string csLayerProfiliTracce = AnpCommon.LayerProfiliTracc;
            // The name text is written under the same condition and at the same height as in
            // DrawProfile, but through DrawTextTr and SetXDataTransaction.
            if (!cProfile.IsTracciatoProfile && cAnpPointsProfile.Count > 0)
            {
                double dxh = cProfile.Sections.FontHeightTracce * cProfile.Sections.ScalePlanimetria;
                AcadText cTextName = AnpPromptMng.DrawTextTr(csProfileName.ToUpper(), cAnpPointsProfile[0].Point, dxh, csLayerProfiliTracce);
                cAcadEntList.Add((AcadEntity)cTextName);
                ObjectId cTextProfId = new ObjectId((IntPtr)cTextName.ObjectID);
                Program.AnpDocument.Database.SetXDataTransaction(cTextProfId, AnpCommon.AppXDataName, "ANP_PROFILE_TEXTNAME", cProfile.Name);
            }

            //create polyline / 3d profile (in plan)
            List<Point3d> cPointsList;
            AnpUtil.GetPoints(cAnpPointsProfile, out cPointsList);
            // Returns false when no point received an elevation; the layers, and possibly the name
            // text, already exist by then.
            if (cPointsList.Count == 0) { return false; }

            string csLayerProfiliTrac2D = AnpCommon.LayerProfiliTracc2D;
            AnpLayerMng.CreateTransaction(csLayerProfiliTrac2D, true, null, true, out cIdDimPlan);

            //create polyline / 2D profile (in plan)
            AnpPromptMng.DeleteEntityTr(cProfile.Polyline2DId);
            // The old 2D polyline is deleted first; the new one is drawn with DrawPolylineOneTr
            // and its id is stored on the profile.
            AcadPolyline cPolyline = AnpPromptMng.DrawPolylineOneTr(cPointsList, csLayerProfiliTrac2D, false, 0);

            cPolyline2DId = new ObjectId((IntPtr)cPolyline.ObjectID);
            cProfile.Polyline2DId = cPolyline2DId;
            if (bVertiInters) { AnpPromptMng.EditorWriteMessage(AnpCustomResource.msgVertNoInters); }
            if (cProfile.IsTracciatoProfile) { cProfile.PolylineId = cPolyline2DId; }

            //draw point of reference
            AcadLine cPointRef = AnpPromptMng.DrawLineTr(cPointPlot, cPointPlot, csLayerProfili);
            cAcadEntList.Add((AcadEntity)cPointRef);
            cPointRefId = new ObjectId((IntPtr)cPointRef.ObjectID);

            //draw profile geometry (polyline => h)
            DrawProfilePrincOneTr(cProfile, csLayerProfili, csLayerProfiliTerr, cAnpPointsProfile, cPointPlot,
                nColorIndex, cProfile.FontSizeDraw, dScaleY, dScaleX, ref cAcadEntList,
                out List<AnpPoint> cPointsProc, out List<double> cHValuesList, out double dMinHColl,
                out double dMaxHColl, out cPolyProfileId);
            // DrawProfilePrincOneTr provides the processed points, the H values and the H range
            // that the rest of the method reads.
            cProfile.PolylineProfileId = cPolyProfileId;

            double dFirstZ = 0;
            if (cPointsProc.Count > 0) { dFirstZ = cPointsProc[0].ProfileSectPoint.Z; }

            Program.ProgressBarChanged(AnpCustomResource.msgPBDrawProfile, false, 1);

            // The project polyline is read through the shared transaction m_ta and then joined
            // with the processed profile points to find the X range.
            List<Point3d> cPointsProjList = AnpPolylineMng.GetPoints3DFromPolylineOneTr(AnpTransactionMng.m_ta, cPolylineProjId);
            AnpUtil.GetPoints(cPointsProc, out List<Point3d> cPointsProfProjList);
            cPointsProjList.AddRange(cPointsProfProjList);
            Point3d cPointMaxX = AnpUtil.GetMaxPointX(cPointsProjList);
            Point3d cPointMinX = AnpUtil.GetMinPointX(cPointsProjList);

            //draw del profilo (troncone profilo, array di prog e h)
            DrawProfileInfoOneTr(AnpTransactionMng.m_cDoc, AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_ta,
                cProfile, csLayerProfili, cPointsProc, cHValuesList, cPolylineProjId, ref cAcadEntList,
                cProfile.FontSizeDraw, cProfile.HeightFincheDraw, dMaxHColl, dMinHColl,
                out Point3d cExt1, out Point3d cExt2, out double dMinH,
                cPointMinX.X, cPointMaxX.X);

            // DrawProfileInfoOneTr received the shared document, database and transaction, and it
            // produced cExt1, cExt2 and dMinH, which later steps update by ref.
            Program.ProgressBarChanged(AnpCustomResource.msgPBDrawProfile, false, 2);

            //get Points2D from Campionatura, PolyProj, Terrain
            GetPointsProjCampTr(cProfile, cPolylineProjId, cPointsProc, out List<Point3d> cPointsProj2DList);
            // GetPolyProjOnTerrain is the same non-transaction helper that DrawProfile uses; it
            // only works on point lists and the project polyline id.
            if (cProfile.ProjOnTerrain)
            {
                GetPolyProjOnTerrain(cPointsProc, cPolylineProjId, ref cPointsProj2DList);
            }

            //draw delle finche dal tronco profilo
            DrawOtherFincheOneTr(AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_ta, 
                cProfile, csLayerProfili, cPointsProc, cHValuesList,
                cPolylineProjId, ref cAcadEntList, cProfile.FontSizeDraw, cProfile.HeightFincheDraw,
                dMaxHColl, dMinHColl, ref cExt1, ref cExt2, cPointMinX.X, cPointMaxX.X);
            #endregion

            #region Draw geometric project
            //draw polyline profilo di progetto in sovrapposizione
            DrawProfileProjDetailsTr(cProfile, csLayerProfiliProj, csLayerProfiliPendenze, cPolylineProjId,
                cPointsProc, cProfile.FontSizeDraw, dScaleY, ref cAcadEntList, cProfile.ProfiloPendenze,
                ref dMinHColl, out List<double> cPendenzeList, out List<Point3d> cPointsProfProjList2D,
                cPointsProj2DList);

            // DrawProfileProjDetailsTr returned the project line for the hatch and section steps
            // and may have changed dMinHColl.
            Program.ProgressBarChanged(AnpCustomResource.msgPBDrawProfile, false, 3);
            #endregion

            #region Draw hatch "A. Scavo" e "A. Riporto"
            AnpUtil.GetPoints(cPointsProc, out List<Point3d> cPointsProfProsSectList);

            AnpSectionsMng cSectionsMng = new AnpSectionsMng();
            cSectionsMng.DrawHatchSterroRiportoTr(cProfile.Name, cPointsProfProsSectList, cPointsProfProjList2D,
                ref cAcadEntList, cProfile.DrawAreeStRp, out List<AnpGroupPoints> cAreeSterro,
                out double dAreaSterro, out double dAreaRip);

            Program.ProgressBarChanged(AnpCustomResource.msgPBDrawProfile, false, 4);
            #endregion

            #region Draw information
            // The origin and terminus are the first and last processed points, as in DrawProfile.
            Point3d cOriginProfile = cPointsProc[0].Point;
            List<double> cLengthProfList = new List<double>();
            List<double> cLengthPolysList = new List<double>();
            List<double> cRotationList = new List<double>();

            Point3d cTerminus = cPointsProc[cPointsProc.Count - 1].Point;
            // The project details and the stakes are drawn only for a valid, non-erased project
            // polyline; otherwise the length and rotation lists passed to the table stay empty.
            if (cPolylineProjId.IsValid && !cPolylineProjId.IsErased)
            {
                //draw current project profile (polyline 3D) for details 
                //"Length Profile", "Length polys", "Angle Rotation"
                DrawProfileProjInfoOneTr(AnpTransactionMng.m_cDoc, AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_ta,
                cProfile, csLayerProfiliProj, cPointsProj2DList, dFirstZ, cOriginProfile,
                cTerminus, dMinH, nColorProjIndex, ref cExt1, ref cExt2,
                ref cAcadEntList, out cLengthProfList, out cLengthPolysList, out cRotationList);

                //Draw picchetti in plan
                DrawPicchettiProjInPlanTr(cProfile, cPointstList, cLengthPolysList, cRotationList, ref cAcadEntList);
            }

            //Draw tronchi "scavi" / "riporti"
            DrawSectiosInProfileTr(cProfile, ref cAcadEntList, ref cExt1, ref cExt2,
                dScaleY, cPointsProc, cPointsProfProjList2D, dFirstZ, cOriginProfile,
                out cPointsSectionsList, ref cTxtExport);

            //draw other polylines in overlapping
            foreach (ObjectId cId in cProfile.OtherPolylinesProj)
            {
                //the color of polyline (id = cId) is set, to prevent light yellow color for the polylines
                AnpPromptMng.SetColorEntity(cId, 6);

                // Extra polylines are read through m_ta, and each overlay is drawn only when the
                // polyline has at least two points.
                List<Point3d> cPointsProjList2 = AnpPolylineMng.GetPoints3DFromPolylineOneTr(AnpTransactionMng.m_ta, cId);
                if (cPointsProjList2.Count > 1)
                {
                    DrawOtherProfileProjInfoTr(cProfile, csLayerProfiliProj, cPointsProjList2, dFirstZ, cOriginProfile,
                    cTerminus, dMinH, nColorProjIndex, ref cExt1, ref cExt2, ref cAcadEntList);
                }
            }

            Program.ProgressBarChanged(AnpCustomResource.msgPBDrawProfile, false, 5);

            //draw table summury info
            double dExtGrid1 = cExt1.Y;
            // The extents are read after all ref updates, so the table and the print box use the
            // final grid bounds.
            double dExtGridVert = cExt1.X;
            double dExtGridVert2 = cExt2.X;
            if (cProfile.DrawTableRiepilogo)
            {
                DrawTableRiepilogoTr(cProfile, csLayerProfili, cPolylineProjId, cLengthProfList, cLengthPolysList,
                cProfile.FontSizeDraw, dExtGridVert2, dMinHColl, csProfileName,
                ref cAcadEntList);
            }
            #endregion

            #region Draw end
            AnpPromptMng.Regen();

            if (cProfile.CreateBox)
            {
                const short nColorLine = 3;
                string csLayerBox = AnpCommon.LayerProfiliBoxStampa;
                cColor = Color.FromColorIndex(ColorMethod.ByColor, nColorLine);
                AnpLayerMng.CreateTransaction(csLayerBox, true, cColor, false, out cIdDimPlan);

                // The print box size is the sheet size times ScaleX, with a header offset of 5 ×
                // ScaleX, as in DrawProfile.
                double dHeight = cProfile.FoglioHeight * cProfile.ScaleX;
                double dWidth = cProfile.FoglioWidth * cProfile.ScaleX;
                double dOffsetHeader = 5.0 * cProfile.ScaleX;

                Point3d cStart = new Point3d(dExtGridVert, dExtGrid1, 0);

                CreateBoxTr(cStart, dHeight, dWidth, dOffsetHeader, csLayerBox, cProfile, ref cAcadEntList);
            }

            Program.ProgressBarChanged(AnpCustomResource.msgPBDrawProfile, false, 6);
            Program.AnpProgressBar.SetProgressBarPrincValue(4);

            // The extent points and the XData handles are stored as in DrawProfile, using the
            // transaction variants.
            AcadPoint cAcadPoint = AnpPromptMng.DrawPointTr(cExt1);
            cProfile.PointH1 = cExt1;
            AnpPromptMng.GetHandleByObjectIdTr(cAcadPoint.ObjectID, out long lHandle);
            Program.AnpDocument.Database.SetXDataTransaction(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_POINTH1", lHandle.ToString());
            cAcadEntList.Add(cAcadPoint as AcadEntity);

            cAcadPoint = AnpPromptMng.DrawPointTr(cExt2);
            cProfile.PointH2 = cExt2;
            AnpPromptMng.GetHandleByObjectIdTr(cAcadPoint.ObjectID, out lHandle);
            Program.AnpDocument.Database.SetXDataTransaction(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_POINTH2", lHandle.ToString());
            cAcadEntList.Add(cAcadPoint as AcadEntity);

            // The group is created in the transaction from the collected entities, and its id
            // overwrites cScadGrId.
            AcadGroup cAcadGroup = AnpGroupMng.CreateGroupTransaction(cProfile.GroupName, cAcadEntList);
            cScadGrId = new ObjectId((IntPtr)cAcadGroup.ObjectID);

            AnpPromptMng.ZoomExtents();
            AnpPromptMng.ZoomToEntity(cPolyProfileId, 40);

            AnpUtil.Flush();
            #endregion

            return true;
        }

        //Calcola poly della proj sul terreno
        private void GetPolyProjOnTerrain(List<AnpPoint> cAnpPointsProfile, ObjectId cPolylineProjId, ref List<Point3d> cPointsProjList)
        {
            // Each project point is wrapped with the name "p". The thinning step below always
            // keeps names starting with "p", so the project vertices themselves are never dropped.
            List<AnpPoint> cAllPointsProj = new List<AnpPoint>();
            foreach (Point3d cPoint in cPointsProjList)
            {
                AnpPoint cNewPoint = new AnpPoint(cPoint);
                cNewPoint.Name = "p";
                cAllPointsProj.Add(cNewPoint);
            }
            // For each profile station, the line used has constant X and runs from Y − 1000 to Y +
            // 1000 at Z 0. A project polyline lying outside that band gives no intersection, and
            // the station is skipped.
            foreach (AnpPoint cPointProf in cAnpPointsProfile)
            {
                Point3d cPointProfile = cPointProf.Point;
                Line cLineVert = new Line(new Point3d(cPointProfile.X, cPointProfile.Y - 1000, 0),
                    new Point3d(cPointProfile.X, cPointProfile.Y + 1000, 0));

                Point3dCollection cPoints = AnpPolylineMng.IntersectWith(cPolylineProjId, cLineVert);
                if (cPoints == null || cPoints.Count == 0) { continue; }

                // Only the first intersection is used. It is inserted between the first pair of
                // neighbours whose ProfileSectPoint X values bracket it strictly. For example, X
                // 0, 10, 20 with an intersection at 15 becomes 0, 10, 15, 20. An X that equals an
                // existing value, or lies outside the range, is not inserted.
                Point3d cPoint = cPoints[0];
                for (int i = 1; i < cAllPointsProj.Count; i++)
                {
                    Point3d cPrec = cAllPointsProj[i - 1].ProfileSectPoint;
                    Point3d cCur = cAllPointsProj[i].ProfileSectPoint;
                    if (cPrec.X < cPoint.X && cCur.X > cPoint.X)
                    {
                        AnpPoint cNewPoint = new AnpPoint(cPoint);
                        // The inserted point takes the profile point's name, so names starting
                        // with "v" are still recognised during thinning.
                        cNewPoint.Name = cPointProf.Name;
                        cAllPointsProj.Insert(i, cNewPoint);
                        break;
                    }
                }
            }

            // The minimum spacing of the data rows comes from the settings; a value of zero or
            // less skips thinning and keeps every merged point.
            double dMinDistFinche = (double)Settings.Default.g_dDistMinFinche;
            if (dMinDistFinche > 0)
            {
                List<Point3d> cPointsProj = new List<Point3d>();
                // The first point is always kept. dTmpSum adds up the X gaps since the last reset,
                // and a point is kept when that sum reaches the minimum, when it is the last
                // point, or when its name starts with "v" or "p".
                cPointsProj.Add(cAllPointsProj[0].ProfileSectPoint);
                double dTmpSum = 0;
                for (int i = 1; i < cAllPointsProj.Count; i++)
                {
                    Point3d cPrec = cAllPointsProj[i - 1].ProfileSectPoint;
                    AnpPoint ant_cAnpPoint = cAllPointsProj[i];
                    Point3d cCur = ant_cAnpPoint.ProfileSectPoint;
                    double dDist = cCur.X - cPrec.X;
                    dTmpSum += dDist;
                    if (dTmpSum >= dMinDistFinche || i == cAllPointsProj.Count - 1 || ant_cAnpPoint.Name.StartsWith("v") || ant_cAnpPoint.Name.StartsWith("p"))
                    {
                        cPointsProj.Add(cCur);
                        // Keeping a "p" point resets the sum only if the minimum was reached. For
                        // example, with a minimum of 5 and X 0(p), 3(p), 6(a): at 3 the sum is 3,
                        // so the point is kept with no reset; at 6 the sum is 6, so the point is
                        // kept and the sum resets.
                        if (!ant_cAnpPoint.Name.StartsWith("p") || dTmpSum >= dMinDistFinche)
                        {
                            dTmpSum = 0;
                        }
                    }
                }
                // The thinned list replaces the caller's list through the ref parameter.
                cPointsProjList = cPointsProj;
                return;
            }

            // Without thinning, the output is every merged point in order, taken from its
            // ProfileSectPoint.
            cPointsProjList = new List<Point3d>();
            foreach (AnpPoint cPoint in cAllPointsProj)
            {
                cPointsProjList.Add(cPoint.ProfileSectPoint);
            }
        }
    }
}
