/*
 * Draws a cross section of a road profile into the current drawing from a list of 3D intersection
 * points. Each entry point places a zero-length reference marker, a 3D trace polyline, the main
 * section, the projection polyline, the axes, the cut/fill hatch and the info block, in that
 * order. The order matters because each step consumes outputs of the earlier ones: local points,
 * the lowest elevation and cPoint3dQ1 from the main section, then the projection vertices. The Tr
 * methods use the transaction-based helpers, while DrawSectionAndProj uses the plain ones.
 * DrawSectionFromPolyline converts a plain polyline into intersection points and delegates to
 * DrawSectionAndProj. Entities are collected into groups and linked to each other through handle
 * strings stored as XData.
 */
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Runtime;
using System;
using System.Collections.Generic;

namespace ZenriTra
{
    /// <summary>
    /// Partial class per DrawSectionAndProj e DrawSectionAndProjTr
    /// </summary>
    public partial class AnpSectionsMng
    {
        #region DrawSectionAndProjTr

        /// <summary>
        /// Disegna la sezione e la proiezione usando DatabaseServices
        /// </summary>
        public bool DrawSectionAndProjTr(
            AnpSection cSection,
            List<Point3d> cPointsIntersect,
            List<Point3d> cPointsProjIntersect,
            AnpProfile cProfile,
            Point3d cPointPlot,
            bool bDrawPointRef,
            List<AnpPoint> cPointsProfileSectList,
            bool bDrawHatch,
            out double nBordoXMax,
            out double nBordoYMax,
            ref List<string> cTxtExport)
        {
            // Both out values are assigned before the early return. nBordoYMax starts at -999999
            // and is later overwritten by DrawSectionPrincTr. Only an empty point list is rejected
            // here, yet the first intersection point and the first local point are indexed below
            // without further checks.
            nBordoXMax = 0;
            nBordoYMax = -999999;
            if (cPointsIntersect.Count == 0) return false;

            // Collects every entity that ends up in the section group; the helper methods below
            // append to it through ref.
            List<AcadEntity> oListObjs = new List<AcadEntity>();
            AcadLine cLine;
            Point3d cAssePointLine = cSection.AssePointLine;

            // Three layers are requested inside the current transaction: the section layer with no
            // color, the projection layer colored from the profile's ColorProjIndex, and the
            // terrain layer.
            string cLayerNameSect = AnpCommon.LayerSezioni;
            ObjectId oNewLayout;
            AnpLayerMng.CreateTransaction(cLayerNameSect, true, null, false, out oNewLayout);

            string cLayerNameSectProj = AnpCommon.LayerSezioniProj;
            AnpLayerMng.CreateTransaction(cLayerNameSectProj, true,
                Color.FromColorIndex(ColorMethod.ByColor, cProfile.ColorProjIndex), false, out oNewLayout);

            string cLayerNameSectTer = AnpCommon.LayerSezioniTerr;
            AnpLayerMng.CreateTransaction(cLayerNameSectTer, true, null, false, out oNewLayout);

            // A line from the plot point to itself works as a point marker. Its handle is stored
            // on the profile when bDrawPointRef is set, and on the block reference as
            // ANP_SECTION_PNTID in every case.
            cLine = AnpPromptMng.DrawLineTr(cPointPlot, cPointPlot, cLayerNameSect);
            oListObjs.Add(cLine);

            if (bDrawPointRef)
            {
                // Only in this case does the profile get a back-link to the marker, under
                // ANP_PROFILE_SECTPNTID.
                AnpPromptMng.GetHandleByObjectIdTr(cLine.ObjectID, out long nPntId);
                Program.AnpDocument.Database.SetXDataTransaction(
                    cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_SECTPNTID", nPntId.ToString());
            }

            // The block name combines the profile name with the handle of the section line. For
            // example, profile "P1" and handle 4711 give "ANP_SECTION_P1_4711".
            AnpPromptMng.GetHandleByObjectIdTransaction(cSection.LineId, out long nLineId);
            ObjectId idBlkReference;
            AnpBlockMng.CreateBlockTr("ANP_SECTION_" + cProfile.Name + "_" + nLineId.ToString(),
                out idBlkReference, out long nNewBlockNameId);

            // The block stores the profile handle so the section can be traced back to its
            // profile.
            Program.AnpDocument.Database.SetXDataTransaction(
                idBlkReference, AnpCommon.AppXDataName, "ANP_SECTION_BLKID", cProfile.Handle.ToString());

            AnpPromptMng.GetHandleByObjectIdTr(cLine.ObjectID, out long nRefId);
            Program.AnpDocument.Database.SetXDataTransaction(
                idBlkReference, AnpCommon.AppXDataName, "ANP_SECTION_PNTID", nRefId.ToString());

            // The baseline elevation starts as the lowest elevation among the intersection points.
            // The next statement lowers it further if the axes projection reaches below that.
            double nQuotaMinMarginY = AnpUtil.GetQuotaMin(cPointsIntersect);

            // Ottiene e considera la quota minima della proiezione sugli assi
            if (GetQuotaAxeProjPointTr(cProfile, cPointsProfileSectList, cAssePointLine, out double nQuotaMinAssiProj))
                if (nQuotaMinAssiProj < nQuotaMinMarginY) nQuotaMinMarginY = nQuotaMinAssiProj;

            // The plot point is raised by the drop from the first point to the baseline, times the
            // vertical drawing scale. For example, first Z 105, baseline 100 and ScaleYDraw 10
            // move Y up by 50.
            cPointPlot = new Point3d(cPointPlot.X,
                cPointPlot.Y + ((cPointsIntersect[0].Z - nQuotaMinMarginY) * cProfile.Sections.ScaleYDraw),
                cPointPlot.Z);

            string cLayerNameSectTra = AnpCommon.LayerSezioniTracciato;
            AnpLayerMng.CreateTransaction(cLayerNameSectTra, true, null, true, out oNewLayout);
            // The intersection points are drawn as a 3D polyline on the trace layer. The call can
            // return null, so the handle is stored only when a polyline was made.
            Acad3DPolyline? cNewPoly3D = AnpPromptMng.DrawPolyline3DTr(cPointsIntersect, cLayerNameSectTra, true, 0);

            if (cNewPoly3D != null)
            {
                AnpPromptMng.GetHandleByObjectIdTr(cNewPoly3D.ObjectID, out long nPolyTrId);
                Program.AnpDocument.Database.SetXDataTransaction(
                    idBlkReference, AnpCommon.AppXDataName, "ANP_SECTION_POLYTRACC3DID", nPolyTrId.ToString());
            }

            // The main section must be drawn first. It yields the local points, distances,
            // nBordoYMax, nQuotaMin, vertices, section polyline id and cPoint3dQ1, which every
            // later step uses.
            DrawSectionPrincTr(cSection, cLayerNameSect, cLayerNameSectTer, idBlkReference, cProfile,
                cPointsIntersect, cPointPlot, cAssePointLine,
                ref oListObjs, cPointsProfileSectList,
                out List<Point3d> cPointsLocal,
                out List<double> cDistPoints,
                out nBordoYMax, out double nQuotaMin,
                out List<Point3d> cPointsVertices,
                out ObjectId idPolySection,
                out Point3d cPoint3dQ1);

            // The projection is anchored on the plot point and on the first intersection and local
            // points. Note the Y scale is passed before the X scale.
            bool bOkDraw = DrawSectionProjFromModelTr(cPointPlot, cPointsLocal,
                cPointsIntersect[0], cPointsProjIntersect, cPointsLocal[0],
                cProfile.Sections.ScaleYDraw, cProfile.Sections.ScaleXDraw,
                cLayerNameSectProj, cProfile.ColorProjIndex, cSection.SectionLine,
                cAssePointLine, cPoint3dQ1, ref oListObjs, out ObjectId oPolyProjSectId);

            // The projection id is kept on the section even when bOkDraw is false. Its handle is
            // written to the section's XData only on success.
            cSection.PolylineProjId = oPolyProjSectId;

            if (bOkDraw)
            {
                AnpPromptMng.GetHandleByObjectIdTransaction(oPolyProjSectId, out long nPolyProjId);
                Program.AnpDocument.Database.SetXDataTransaction(
                    cSection.ObjectId, AnpCommon.AppXDataName, "ANP_SECTION_PLPROJID", nPolyProjId.ToString());
            }

            // Limiti sezione
            List<Point3d> cPointsLocalVerticesProj = AnpPolylineMng.GetPoints3DFromPolylineOneTr(AnpTransactionMng.m_ta, oPolyProjSectId);

            // The projection vertices were just read back from the drawing. If the projection dips
            // below the section's lowest elevation, the baseline moves down by the gap times
            // ScaleYDraw. For example, nQuotaMin 100, projection minimum 98.5 and scale 10 lower
            // the margin by 15 and set nQuotaMin to 98.5.
            if (cPointsLocalVerticesProj.Count > 0)
            {
                cPoint3dQ1 = AnpUtil.GetMinPointY(cPointsLocalVerticesProj);
                if (cPoint3dQ1.Y < nQuotaMin)
                {
                    nQuotaMinMarginY -= (nQuotaMin - cPoint3dQ1.Y) * cProfile.Sections.ScaleYDraw;
                    nQuotaMin = cPoint3dQ1.Y;
                }
            }

            // The axes need the projection vertices, so they are drawn only after the projection
            // has been read back.
            DrawSectionAxesTr(cSection, idBlkReference, cProfile, cPointsIntersect, cPointsLocalVerticesProj,
                cPointPlot, cAssePointLine, ref oListObjs, cPointsProfileSectList, out Point3d cPointQMin);

            // The hatch compares the local section points with the projection vertices and returns
            // the raw cut (sterro) and fill (riporto) areas.
            DrawHatchSterroRiportoTr(cSection.Name, cPointsLocal, cPointsLocalVerticesProj, ref oListObjs,
                bDrawHatch, out List<AnpGroupPoints> cGroupPointsHatch,
                out double nAreaSterro, out double nAreaRiporto);

            // The cut area is negated, and both areas are multiplied by ScaleXDraw times
            // ScaleYDraw. For example, a raw cut of -0.5 with scales 1 and 10 becomes 5.
            nAreaSterro = -nAreaSterro * cProfile.Sections.ScaleXDraw * cProfile.Sections.ScaleYDraw;
            nAreaRiporto = nAreaRiporto * cProfile.Sections.ScaleXDraw * cProfile.Sections.ScaleYDraw;
            bool bHatchValid = bDrawHatch && oPolyProjSectId.IsValid && !oPolyProjSectId.IsErased;

            // The info block receives the final baseline values and the converted areas. It sets
            // nBordoXMax and adds export lines to cTxtExport.
            DrawSectionInfoTr(cSection, cProfile, cSection.Name,
                cLayerNameSect, cLayerNameSectProj,
                idBlkReference, cPointsVertices, cPointsLocal, cDistPoints,
                cAssePointLine, ref oListObjs,
                cProfile.Sections.FontSizeDraw, cProfile.Sections.HeightFincheDraw,
                cProfile.ColorProjIndex, nQuotaMin, nBordoYMax, out nBordoXMax,
                nQuotaMinMarginY, cPointsLocalVerticesProj, oPolyProjSectId,
                true, nAreaSterro, nAreaRiporto, Point3d.Origin, ref cTxtExport);

            // The footprint is drawn from the profile's section settings: whether to create the
            // terrain footprint and whether to draw the elevation differences.
            DrawSectionIngombroTr(cProfile, cSection,
                cProfile.Sections.CreateIngTerreno, cProfile.Sections.DrawDiffQuoteIng,
                ref oListObjs);

            // Picchetti
            List<AcadEntity> cListObjsPicchettiPlan = new List<AcadEntity>();
            // Stakes in plan go to their own list, so they form a separate group instead of
            // joining the section group.
            DrawPicchettiInPlanTr(cProfile, cPointsIntersect, ref cListObjsPicchettiPlan);

            // A still-valid section group is reused by appending the new entities to it. Otherwise
            // a group named GroupName_SECT_Name is created, and its XData points back to the
            // profile handle. The ObjectId is rebuilt from the COM ObjectID through an IntPtr.
            ObjectId idGp = cSection.GroupId;
            if (!idGp.IsValid || idGp.IsErased)
            {
                AcadGroup cGp = AnpGroupMng.CreateGroupTransaction(
                    cProfile.GroupName + "_SECT_" + cSection.Name, oListObjs);
                idGp = new ObjectId(new IntPtr(cGp.ObjectID));
                Program.AnpDocument.Database.SetXDataTransaction(idGp, AnpCommon.AppXDataName,
                    "ANP_PROFILE_SECTGPID", cProfile.Handle.ToString());
            }
            else
            {
                AnpGroupMng.AddItems(idGp, oListObjs);
            }

            // The stakes group follows the same reuse-or-create rule. Only a newly created group
            // has its handle written on the block, as ANP_PROFILE_SECTPICCHGPID.
            if (!cSection.PicchettiGroupId.IsValid || cSection.PicchettiGroupId.IsErased)
            {
                AcadGroup cGpPicch = AnpGroupMng.CreateGroupTransaction(
                    cProfile.GroupName + "_SECT_PICCHETTI_" + cSection.Name + "_" + cSection.Handle.ToString(),
                    cListObjsPicchettiPlan);
                ObjectId idGPPicc = new ObjectId(new IntPtr(cGpPicch.ObjectID));
                Program.AnpDocument.Database.SetXDataTransaction(
                    idBlkReference, AnpCommon.AppXDataName, "ANP_PROFILE_SECTPICCHGPID",
                    idGPPicc.Handle.Value.ToString());
            }
            else
            {
                AnpGroupMng.AddItems(cSection.PicchettiGroupId, cListObjsPicchettiPlan);
            }

            // The section group handle is written on the block in both branches above.
            AnpPromptMng.GetHandleByObjectIdTransaction(idGp, out long nGpId);
            Program.AnpDocument.Database.SetXDataTransaction(
                idBlkReference, AnpCommon.AppXDataName, "ANP_SECTION_GPID", nGpId.ToString());

            // The section polyline handle is stored only when DrawSectionPrincTr returned a live
            // entity.
            if (idPolySection.IsValid && !idPolySection.IsErased)
            {
                AnpPromptMng.GetHandleByObjectIdTransaction(idPolySection, out long idLocal);
                Program.AnpDocument.Database.SetXDataTransaction(
                    idBlkReference, AnpCommon.AppXDataName, "ANP_SECTION_PLSECTIONID", idLocal.ToString());
            }

            // Subassemblies come last, placed with the block reference and both drawing scales.
            DrawSubAssembliesTr(cLayerNameSect, cSection.LineId, idBlkReference,
                cProfile.Sections.ScaleXDraw, cProfile.Sections.ScaleYDraw, cSection, cProfile);

            // The method reaches true whenever it gets here, even if the projection was not drawn.
            return true;
        }

        #endregion

        #region DrawSectionAndProj (DBSERVICES)

        /// <summary>
        /// Disegna la sezione e la proiezione usando DatabaseServices
        /// </summary>
        public bool DrawSectionAndProj(
            AnpProfile cProfile,
            ref AnpSection cSection,
            List<Point3d> cPointsIntersect,
            List<Point3d> cPointsProjIntersect,
            double dScaleXDraw,
            double dScaleYDraw,
            double dFontSizeDraw,
            double dHeightFincheDraw,
            bool bDrawHatch,
            ref List<string> cTxtExport)
        {
            // The previous groups are cleared and the old trace polyline deleted before the point
            // count check. A call with fewer than two points therefore still erases the earlier
            // drawing, then returns false.
            AnpGroupMng.ClearGroup(cSection.GroupId);
            AnpGroupMng.ClearGroup(cSection.PicchettiGroupId);
            AnpPromptMng.DeleteEntity(cSection.Polylinen3dTracciatoId);

            if (cPointsIntersect.Count < 2) return false;

            Point3d cAssePointLine = cSection.AssePointLine;
            double nBordoXMax = 0;
            double nBordoYMax = -999999;
            double nQuotaMinMarginY;

            List<AcadEntity> oListObjs = new List<AcadEntity>();
            List<AnpPoint> cPointsProfileSectList = new List<AnpPoint>();

            // Color indices are fixed here: 1 for the projection layer and the info, 3 for the
            // terrain and trace layers. The profile's ColorProjIndex is not used in this method.
            short nColorIndexSect = 1;
            short nColorIndexSectTer = 3;

            string cLayerNameSect = AnpCommon.LayerSezioni;
            AnpLayerMng.Create(cLayerNameSect, true, null, false, out ObjectId oNewLayout);

            string cLayerNameSectProj = AnpCommon.LayerSezioniProj;
            AnpLayerMng.Create(cLayerNameSectProj, true,
                Color.FromColorIndex(ColorMethod.ByColor, nColorIndexSect), false, out oNewLayout);

            string cLayerNameSectTer = AnpCommon.LayerSezioniTerr;
            AnpLayerMng.Create(cLayerNameSectTer, true,
                Color.FromColorIndex(ColorMethod.ByColor, nColorIndexSectTer), false, out oNewLayout);

            string cLayerNameSectTracc = AnpCommon.LayerSezioniTracceName;
            AnpLayerMng.Create(cLayerNameSectTracc, true,
                Color.FromColorIndex(ColorMethod.ByColor, 3), false, out oNewLayout);

            // The plot point is the section's stored reference point. The marker id is kept in
            // PointRefId, which DrawSectionFromPolyline reads afterwards.
            Point3d cPointPlot = cSection.PointRef;
            AcadLine cLine = AnpPromptMng.DrawLine(cPointPlot, cPointPlot, cLayerNameSect);
            cSection.PointRefId = new ObjectId(new IntPtr(cLine.ObjectID));
            oListObjs.Add(cLine);

            // Unlike the first overload, the baseline gets no axes-projection adjustment and the
            // plot point is not shifted.
            nQuotaMinMarginY = AnpUtil.GetQuotaMin(cPointsIntersect);

            string cLayerNameSectTra = AnpCommon.LayerSezioniTracciato;
            AnpLayerMng.Create(cLayerNameSectTra, true, null, true, out oNewLayout);
            // The polyline result is dereferenced directly. Its handle goes into the section
            // object's XData as ANP_SECTION_POLYTRACC3DID.
            AnpPromptMng.GetHandleByObjectId(
                AnpPromptMng.DrawPolyline3D(cPointsIntersect, cLayerNameSectTra, true).ObjectID,
                out long nId);

            Program.AnpDocument.Database.SetXData(cSection.ObjectId, AnpCommon.AppXDataName,
                "ANP_SECTION_POLYTRACC3DID", nId.ToString());

            // The section's own ObjectId takes the place of the block id for all helpers. The
            // profile point list is passed in empty.
            DrawSectionPrinc(cSection, cLayerNameSect, cLayerNameSectTer, cSection.ObjectId, cProfile,
                cPointsIntersect, cPointPlot, cAssePointLine, ref oListObjs, cPointsProfileSectList,
                out List<Point3d> cPointsLocal, out List<double> cDistPoints,
                out nBordoYMax, out double nQuotaMin,
                out List<Point3d> cPointsVertices, out ObjectId idPolySection,
                out Point3d cPoint3dQ1);
            cSection.PolylineSectionId = idPolySection;

            // The projection uses the scales passed as parameters. The baseline correction and the
            // area conversion below use the profile's Sections scales instead.
            DrawSectionProjFromModel(cPointPlot, cPointsLocal,
                cPointsIntersect[0], cPointsProjIntersect, cPointsLocal[0],
                dScaleYDraw, dScaleXDraw,
                cLayerNameSectProj, nColorIndexSect, cSection.SectionLine,
                cAssePointLine, cPoint3dQ1, ref oListObjs,
                out ObjectId oPolyProjSectId);
            cSection.PolylineProjId = oPolyProjSectId;

            List<Point3d> cPointsLocalVerticesProj = AnpPolylineMng.GetPoints3DFromPolyline(oPolyProjSectId);

            if (cPointsLocalVerticesProj.Count > 0)
            {
                cPoint3dQ1 = AnpUtil.GetMinPointY(cPointsLocalVerticesProj);
                if (cPoint3dQ1.Y < nQuotaMin)
                {
                    nQuotaMinMarginY -= (nQuotaMin - cPoint3dQ1.Y) * cProfile.Sections.ScaleYDraw;
                    nQuotaMin = cPoint3dQ1.Y;
                }
            }

            DrawSectionAxes(cSection, cSection.ObjectId, cProfile, cPointsIntersect, cPointsLocalVerticesProj,
                cPointPlot, cAssePointLine, ref oListObjs, cPointsProfileSectList,
                out Point3d cPointQMin);

            DrawHatchSterroRiporto(cSection.Name, cPointsLocal, cPointsLocalVerticesProj,
                ref oListObjs, bDrawHatch,
                out List<AnpGroupPoints> cGroupPointsHatch,
                out double nAreaSterro, out double nAreaRiporto);

            nAreaSterro = -nAreaSterro * cProfile.Sections.ScaleXDraw * cProfile.Sections.ScaleYDraw;
            nAreaRiporto = nAreaRiporto * cProfile.Sections.ScaleXDraw * cProfile.Sections.ScaleYDraw;
            bool bHatchValid = bDrawHatch && oPolyProjSectId.IsValid && !oPolyProjSectId.IsErased;

            DrawSectionInfo(cSection, cProfile, cSection.Name,
                cLayerNameSect, cLayerNameSectProj,
                cSection.ObjectId, cPointsVertices, cPointsLocal, cDistPoints,
                cAssePointLine, ref oListObjs,
                dFontSizeDraw, dHeightFincheDraw,
                nColorIndexSect, nQuotaMin, nBordoYMax, out nBordoXMax,
                nQuotaMinMarginY, cPointsLocalVerticesProj, oPolyProjSectId,
                true, nAreaSterro, nAreaRiporto, Point3d.Origin, ref cTxtExport);

            // A new group is named SEZIONE_Name_n, with n a random value from 0 to 999. Its id is
            // written back through the ref section, so the next call clears it at the start.
            ObjectId idGp = cSection.GroupId;
            if (!idGp.IsValid || idGp.IsErased)
            {
                AcadGroup cGp = AnpGroupMng.CreateGroup("SEZIONE_" + cSection.Name + "_" +
                    new Random().Next(1000).ToString(), oListObjs);
                idGp = new ObjectId(new IntPtr(cGp.ObjectID));
                cSection.GroupId = idGp;
            }
            else
            {
                AnpGroupMng.AddItems(idGp, oListObjs);
            }

            return true;
        }

        #endregion

        #region DrawSectionAndProjTr (sezione singola)

        /// <summary>
        /// Disegna la sezione e la proiezione all'interno della transazione corrente
        /// </summary>
        public bool DrawSectionAndProjTr(
            AnpProfile cProfile,
            ref AnpSection cSection,
            List<Point3d> cPointsIntersect,
            List<Point3d> cPointsProjIntersect,
            double dScaleXDraw,
            double dScaleYDraw,
            double dFontSizeDraw,
            double dHeightFincheDraw,
            bool bDrawHatch,
            ref List<string> cTxtExport)
        {
            // Repeats DrawSectionAndProj step by step, but through the transaction-based helpers.
            // The old entities are again removed before the count check.
            AnpGroupMng.ClearGroupTransaction(cSection.GroupId);
            AnpGroupMng.ClearGroupTransaction(cSection.PicchettiGroupId);
            AnpPromptMng.DeleteEntityTr(cSection.Polylinen3dTracciatoId);

            if (cPointsIntersect.Count < 2) return false;

            Point3d cAssePointLine = cSection.AssePointLine;
            double nBordoXMax = 0;
            double nBordoYMax = -999999;
            double nQuotaMinMarginY;

            List<AcadEntity> oListObjs = new List<AcadEntity>();
            List<AnpPoint> cPointsProfileSectList = new List<AnpPoint>();

            short nColorIndexSect = 1;
            short nColorIndexSectTer = 3;

            string cLayerNameSect = AnpCommon.LayerSezioni;
            AnpLayerMng.CreateTransaction(cLayerNameSect, true, null, false, out ObjectId oNewLayout);

            string cLayerNameSectProj = AnpCommon.LayerSezioniProj;
            AnpLayerMng.CreateTransaction(cLayerNameSectProj, true,
                Color.FromColorIndex(ColorMethod.ByColor, nColorIndexSect), false, out oNewLayout);

            string cLayerNameSectTer = AnpCommon.LayerSezioniTerr;
            AnpLayerMng.CreateTransaction(cLayerNameSectTer, true,
                Color.FromColorIndex(ColorMethod.ByColor, nColorIndexSectTer), false, out oNewLayout);

            string cLayerNameSectTracc = AnpCommon.LayerSezioniTracceName;
            AnpLayerMng.CreateTransaction(cLayerNameSectTracc, true,
                Color.FromColorIndex(ColorMethod.ByColor, 3), false, out oNewLayout);

            // The marker id is stored on the section, as in the non-transaction version.
            Point3d cPointPlot = cSection.PointRef;
            AcadLine cLine = AnpPromptMng.DrawLineTr(cPointPlot, cPointPlot, cLayerNameSect);
            cSection.PointRefId = new ObjectId(new IntPtr(cLine.ObjectID));
            oListObjs.Add(cLine);

            nQuotaMinMarginY = AnpUtil.GetQuotaMin(cPointsIntersect);

            string cLayerNameSectTra = AnpCommon.LayerSezioniTracciato;
            AnpLayerMng.CreateTransaction(cLayerNameSectTra, true, null, true, out oNewLayout);
            // The trace polyline is drawn with the extra 0 argument, and its handle is saved on
            // the section object.
            AnpPromptMng.GetHandleByObjectIdTr(
                AnpPromptMng.DrawPolyline3DTr(cPointsIntersect, cLayerNameSectTra, true, 0).ObjectID,
                out long nId);

            Program.AnpDocument.Database.SetXDataTransaction(cSection.ObjectId, AnpCommon.AppXDataName,
                "ANP_SECTION_POLYTRACC3DID", nId.ToString());

            DrawSectionPrincTr(cSection, cLayerNameSect, cLayerNameSectTer, cSection.ObjectId, cProfile,
                cPointsIntersect, cPointPlot, cAssePointLine, ref oListObjs, cPointsProfileSectList,
                out List<Point3d> cPointsLocal, out List<double> cDistPoints,
                out nBordoYMax, out double nQuotaMin,
                out List<Point3d> cPointsVertices, out ObjectId idPolySection,
                out Point3d cPoint3dQ1);
            cSection.PolylineSectionId = idPolySection;

            // The projection result is not checked here. Only its id is stored on the section.
            DrawSectionProjFromModelTr(cPointPlot, cPointsLocal,
                cPointsIntersect[0], cPointsProjIntersect, cPointsLocal[0],
                dScaleYDraw, dScaleXDraw,
                cLayerNameSectProj, nColorIndexSect, cSection.SectionLine,
                cAssePointLine, cPoint3dQ1, ref oListObjs,
                out ObjectId oPolyProjSectId);
            cSection.PolylineProjId = oPolyProjSectId;

            List<Point3d> cPointsLocalVerticesProj = AnpPolylineMng.GetPoints3DFromPolylineTr(oPolyProjSectId);

            // The same baseline correction as in the other overloads, driven by the projection's
            // lowest vertex.
            if (cPointsLocalVerticesProj.Count > 0)
            {
                cPoint3dQ1 = AnpUtil.GetMinPointY(cPointsLocalVerticesProj);
                if (cPoint3dQ1.Y < nQuotaMin)
                {
                    nQuotaMinMarginY -= (nQuotaMin - cPoint3dQ1.Y) * cProfile.Sections.ScaleYDraw;
                    nQuotaMin = cPoint3dQ1.Y;
                }
            }

            DrawSectionAxesTr(cSection, cSection.ObjectId, cProfile, cPointsIntersect, cPointsLocalVerticesProj,
                cPointPlot, cAssePointLine, ref oListObjs, cPointsProfileSectList,
                out Point3d cPointQMin);

            DrawHatchSterroRiportoTr(cSection.Name, cPointsLocal, cPointsLocalVerticesProj,
                ref oListObjs, bDrawHatch,
                out List<AnpGroupPoints> cGroupPointsHatch,
                out double nAreaSterro, out double nAreaRiporto);

            nAreaSterro = -nAreaSterro * cProfile.Sections.ScaleXDraw * cProfile.Sections.ScaleYDraw;
            nAreaRiporto = nAreaRiporto * cProfile.Sections.ScaleXDraw * cProfile.Sections.ScaleYDraw;
            bool bHatchValid = bDrawHatch && oPolyProjSectId.IsValid && !oPolyProjSectId.IsErased;

            DrawSectionInfoTr(cSection, cProfile, cSection.Name,
                cLayerNameSect, cLayerNameSectProj,
                cSection.ObjectId, cPointsVertices, cPointsLocal, cDistPoints,
                cAssePointLine, ref oListObjs,
                dFontSizeDraw, dHeightFincheDraw,
                nColorIndexSect, nQuotaMin, nBordoYMax, out nBordoXMax,
                nQuotaMinMarginY, cPointsLocalVerticesProj, oPolyProjSectId,
                true, nAreaSterro, nAreaRiporto, Point3d.Origin, ref cTxtExport);

            // A new group uses the same random-suffix naming as DrawSectionAndProj, and its id is
            // saved back on the section.
            ObjectId idGp = cSection.GroupId;
            if (!idGp.IsValid || idGp.IsErased)
            {
                AcadGroup cGp = AnpGroupMng.CreateGroupTransaction("SEZIONE_" + cSection.Name + "_" +
                    new Random().Next(1000).ToString(), oListObjs);
                idGp = new ObjectId(new IntPtr(cGp.ObjectID));
                cSection.GroupId = idGp;
            }
            else
            {
                AnpGroupMng.AddItems(idGp, oListObjs);
            }

            return true;
        }

        #endregion

        #region DrawSectionFromPolyline

        /// <summary>
        /// Disegna sezione/proiezione a partire da polilinee singole
        /// </summary>
        public bool DrawSectionFromPolyline(
            ObjectId cPolyId, double dQuotaFirst,
            AnpProfile cProfile, AnpSection cSection,
            ref List<string> cTxtExport)
        {
            // The polyline needs at least two vertices. A shorter one returns false and is left in
            // the drawing.
            List<Point3d> cPointsIntersect = AnpPolylineMng.GetPoints3DFromPolyline(cPolyId);
            if (cPointsIntersect.Count <= 1) return false;

            // The source polyline is erased once its vertices have been read.
            AnpPromptMng.DeleteEntity(cPolyId);

            // The first vertex becomes the section's reference point. It also serves as the plot
            // origin inside DrawSectionAndProj.
            Point3d cPointRif = cPointsIntersect[0];
            cSection.PointRef = cPointRif;

            // A section without a live object gets a new block, named with a random 0 to 999
            // suffix. Its reference then carries the section's XData.
            if (!cSection.ObjectId.IsValid || cSection.ObjectId.IsErased)
            {
                AnpBlockMng.CreateBlock("ANP_SSECTION_" + cSection.Name + "_" + new Random().Next(1000).ToString(),
                    out ObjectId idBlkRef, out _);
                cSection.ObjectId = idBlkRef;
            }

            // The axis point holds half the X span, not the absolute midpoint. For example, first
            // X 10 and last X 50 give (20, 0, 0).
            double cX1 = cPointsIntersect[0].X;
            double cX2 = cPointsIntersect[cPointsIntersect.Count - 1].X;
            cSection.AssePointLine = new Point3d((cX2 - cX1) / 2, 0, 0);

            List<Point3d> cIntersects = new List<Point3d>();
            List<Point3d> cIntersectProj = new List<Point3d>();
            // Each vertex is mapped to (X, 0, Y - refY + dQuotaFirst), so the polyline's vertical
            // drawing offset becomes elevation. For example, refY 200, vertex Y 203 and
            // dQuotaFirst 100 give Z 103.
            for (int i = 0; i < cPointsIntersect.Count; i++)
            {
                Point3d p = cPointsIntersect[i];
                double nNewY = p.Y - cPointRif.Y + dQuotaFirst;
                p = new Point3d(p.X, 0, nNewY);
                cIntersects.Add(p);
            }

            // The section is drawn with X scale 1, the profile's Y scale and hatching on, and with
            // no projection points. The return value is ignored.
            DrawSectionAndProj(cProfile, ref cSection, cIntersects, cIntersectProj,
                1, cProfile.Sections.ScaleYDraw,
                cProfile.Sections.FontSizeDraw, cProfile.Sections.HeightFincheDraw,
                true, ref cTxtExport);

            // The XData written below links the drawn section back to its settings and entities.
            Program.AnpDocument.Database.SetXData(cSection.ObjectId, AnpCommon.AppXDataName, "ANP_SECTION_NAME", cSection.Name);

            ObjectId idSgp = cSection.GroupId;
            // Reads the group id that DrawSectionAndProj stored on the section and saves its
            // handle under ANP_SECTION_AGID.
            string cGpHandle = idSgp.Handle.Value.ToString();
            Program.AnpDocument.Database.SetXData(cSection.ObjectId, AnpCommon.AppXDataName, "ANP_SECTION_AGID", cGpHandle);

            // Uses the marker id and the section polyline id that DrawSectionAndProj set on the
            // section.
            AnpPromptMng.GetHandleByObjectId(cSection.PointRefId, out long nIdPoint);
            Program.AnpDocument.Database.SetXData(cSection.ObjectId, AnpCommon.AppXDataName, "ANP_SECTION_PNTID", nIdPoint.ToString());

            AnpPromptMng.GetHandleByObjectId(cSection.PolylineSectionId, out long nIdPlineSect);
            Program.AnpDocument.Database.SetXData(cSection.ObjectId, AnpCommon.AppXDataName, "ANP_SECTION_PLSECTIONID", nIdPlineSect.ToString());

            // The profile's scale, font and height settings and the reference elevation are stored
            // as text with default ToString formatting.
            Program.AnpDocument.Database.SetXData(cSection.ObjectId, AnpCommon.AppXDataName, "ANP_SECTION_SCALEX", cProfile.Sections.ScaleX.ToString());
            Program.AnpDocument.Database.SetXData(cSection.ObjectId, AnpCommon.AppXDataName, "ANP_SECTION_SCALEY", cProfile.Sections.ScaleY.ToString());
            Program.AnpDocument.Database.SetXData(cSection.ObjectId, AnpCommon.AppXDataName, "ANP_SECTION_FONT", cProfile.Sections.FontSize.ToString());
            Program.AnpDocument.Database.SetXData(cSection.ObjectId, AnpCommon.AppXDataName, "ANP_SECTION_HFINCHE", cProfile.Sections.HeightFinche.ToString());
            Program.AnpDocument.Database.SetXData(cSection.ObjectId, AnpCommon.AppXDataName, "ANP_SECTION_QUOTARIF", cSection.QuotaRif.ToString());

            // Marks the section as built from a polyline, and stores the start elevation used in
            // the vertex mapping.
            Program.AnpDocument.Database.SetXData(cSection.ObjectId, AnpCommon.AppXDataName, "ANP_SECTION_FROMPOLY", "1");
            Program.AnpDocument.Database.SetXData(cSection.ObjectId, AnpCommon.AppXDataName, "ANP_SECTION_QUOTASTART", dQuotaFirst.ToString());

            return true;
        }

        #endregion
    }
}
