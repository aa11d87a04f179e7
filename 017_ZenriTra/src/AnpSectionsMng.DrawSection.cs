/*
 * Draws one cross section of a profile into the AutoCAD drawing, and does it two ways. DrawSection
 * uses the plain helpers, while DrawSectionTr uses the transaction variants (names ending in Tr or
 * Transaction, plus the static AnpTransactionMng.m_ta). Both run the same steps in the same order:
 * create layers, place a zero-length reference line, create a block named from the profile and
 * section line, and draw the 3D trace. They then call the Princ, Axes, SubAssemblies, hatch, Info,
 * Ingombro and Picchetti drawing methods, and gather the entities into drawing groups. Entities
 * are linked by handles, written as extended-data strings under AnpCommon.AppXDataName on the
 * block, the profile, the group and the section. Values pass from step to step: DrawSectionPrinc
 * yields the moved points and vertical bounds that the hatch and info steps use, and the lowest
 * elevation nQuotaMin is lowered along the way when needed.
 */
using System;
using System.Collections.Generic;
using System.Data.Sql;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Interop.Common;

namespace ZenriTra
{
    public partial class AnpSectionsMng : System.IDisposable
    {

        /// <summary>
        /// Returns false only when cPointsIntersect is empty, and true once every step has run.
        /// nBordoYMax comes from DrawSectionPrinc and nBordoXMax from DrawSectionInfo, so the
        /// caller gets the drawn section's upper and right extents. cTxtExport is passed by ref and
        /// receives the name line here; DrawSectionInfo gets the same list.
        /// </summary>
        public bool DrawSection(AnpSection cSection, List<Autodesk.AutoCAD.Geometry.Point3d> cPointsIntersect, AnpProfile cProfile, AnpModel cModelSel, Autodesk.AutoCAD.Geometry.Point3d cPointPlot, bool bDrawPointRef, List<AnpPoint> cPointsProfileSectList, bool bDrawHatch, out double nBordoXMax, out double nBordoYMax, ref List<string> cTxtExport)
        {
            // The name line is added before the empty-input check, so a call that returns false
            // still leaves this line in cTxtExport.
            cTxtExport.Add("Section Name;" + cSection.Name);
            // gestisce anche l'iniezione di una polyline proj fatta da utente

            nBordoXMax = 0; nBordoYMax = -999999;
            List<AcadEntity> cGroupEntity = new List<AcadEntity>();
            // Both out values are assigned above before this early return, as C# requires. On this
            // path nBordoYMax stays at its -999999 start; otherwise DrawSectionPrinc overwrites
            // it. No layer, block or entity exists yet when this returns.
            if (cPointsIntersect.Count == 0) return false;
            // Taken before cPointPlot is shifted below. It is the section's axis point on its own
            // line, used for the projection-elevation lookup and passed to the Princ, Axes and
            // Info steps.
            Autodesk.AutoCAD.Geometry.Point3d cSectionPointPlot = cSection.AssePointLine;

            // Four layers are created here and a fifth before the trace polyline. The projection
            // and terrain layers take ByColor colours built from the profile's colour indexes; the
            // others get null. Each call overwrites cLayOutId.
            string sLayOut = AnpCommon.LayerSezioni;
            Autodesk.AutoCAD.DatabaseServices.ObjectId cLayOutId;
            AnpLayerMng.Create(sLayOut, true, null, false, out cLayOutId);
            string sLayOut2 = AnpCommon.LayerSezioniProj;
            Autodesk.AutoCAD.Colors.Color cColDefault = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByColor, (short)cProfile.ColorProjIndex);
            AnpLayerMng.Create(sLayOut2, true, cColDefault, false, out cLayOutId);
            string sLayOutTerreno = AnpCommon.LayerSezioniTerr;
            cColDefault = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByColor, (short)cProfile.ColorIndex);
            AnpLayerMng.Create(sLayOutTerreno, true, cColDefault, false, out cLayOutId);
            string sLayOutQuote = AnpCommon.LayerSezioniQuot;
            AnpLayerMng.Create(sLayOutQuote, true, null, false, out cLayOutId);
            // A line whose start and end are both cPointPlot, so it has zero length and acts as a
            // placed reference point. Its handle is stored below on the profile (only when
            // bDrawPointRef) and on the block under ANP_SECTION_PNTID, and the line itself joins
            // the section group.
            Autodesk.AutoCAD.Interop.Common.AcadLine cSectionMove = AnpPromptMng.DrawLine(cPointPlot, cPointPlot, sLayOut);
            cGroupEntity.Add((AcadEntity)cSectionMove);

            if (bDrawPointRef)
            {
                // The handle is read from the new line's ObjectID and written as a string, so the
                // profile can find its reference point again later.
                long nPointRefHand; AnpPromptMng.GetHandleByObjectId(cSectionMove.ObjectID, out nPointRefHand);
                Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_SECTPNTID", nPointRefHand.ToString());
            }
            Autodesk.AutoCAD.DatabaseServices.ObjectId cBlockId; long nHandle;
            long cSectionHandle; AnpPromptMng.GetHandleByObjectId(cSection.LineId, out cSectionHandle);
            // The block name joins the profile name with the section line's handle. Two sections
            // of one profile on different lines therefore get different names, e.g. profile "P1"
            // with line handle 4711 gives ANP_SECTION_P1_4711.
            AnpBlockMng.CreateBlock("ANP_SECTION_" + cProfile.Name + "_" + cSectionHandle.ToString(), out cBlockId, out nHandle);
            // Links the block back to its profile through the profile's handle.
            Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_SECTION_BLKID", cProfile.Handle.ToString());
            long cSectionPntHand; AnpPromptMng.GetHandleByObjectId(cSectionMove.ObjectID, out cSectionPntHand);
            Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_SECTION_PNTID", cSectionPntHand.ToString());

            // GetQuotaMin works on the elevations of the intersection points; the result is the
            // vertical base for the drawing and may be lowered further below.
            double nQuotaMin = AnpUtil.GetQuotaMin(cPointsIntersect);
            // Raises the plot point by the first point's height above the minimum, divided by
            // ScaleYDraw. For example, Y 0, first Z 105, minimum 100 and ScaleYDraw 0.1 give a new
            // Y of 50. X and Z are kept.
            cPointPlot = new Autodesk.AutoCAD.Geometry.Point3d(cPointPlot.X, cPointPlot.Y + ((cPointsIntersect[0].Z - nQuotaMin) / cProfile.Sections.ScaleYDraw), cPointPlot.Z);  //mando il punto di assiale al punto di sezione
            // Only when the profile has a projection polyline: if its elevation at the section
            // axis is below the terrain minimum, it becomes the new minimum. A higher value never
            // raises nQuotaMin, and a failed lookup leaves it unchanged.
            if (!cProfile.PolylineProjId.IsNull)
            {
                double nQuotaAxeProj;
                if (GetQuotaAxeProjPoint(cProfile, cPointsProfileSectList, cSectionPointPlot, out nQuotaAxeProj))
                {
                    if (nQuotaAxeProj < nQuotaMin) nQuotaMin = nQuotaAxeProj;
                }
            }
            // Replaced by the out value from DrawSectionPrinc before it is read.
            double nBordoYMin = 0;
            string sLayOutTracciato = AnpCommon.LayerSezioniTracciato;
            AnpLayerMng.Create(sLayOutTracciato, true, null, true, out cLayOutId);
            // Draws the raw intersection points as a 3D polyline on the trace layer. Its handle is
            // written to the block only when the helper returns an entity; a null result just
            // skips that link.
            Autodesk.AutoCAD.Interop.Common.Acad3DPolyline cSectionProjMove = AnpPromptMng.DrawPolyline3D(cPointsIntersect, sLayOutTracciato, true);
            if (cSectionProjMove != null)
            {
                long cSectionProjId; AnpPromptMng.GetHandleByObjectId(cSectionProjMove.ObjectID, out cSectionProjId);
                Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_SECTION_POLYTRACC3DID", cSectionProjId.ToString());
            }
            List<Autodesk.AutoCAD.Geometry.Point3d> cPntsIntersectMove;
            List<double> cQuotaSect;
            Autodesk.AutoCAD.Geometry.Point3d cSectPlotPoint;
            List<Autodesk.AutoCAD.Geometry.Point3d> cPntsIntersectPrincMove;
            Autodesk.AutoCAD.DatabaseServices.ObjectId cSectionPolyMoveId;
            Autodesk.AutoCAD.Geometry.Point3d cStartPointSectLine;
            // Draws the main terrain section. It returns the moved intersection points, the
            // elevation list, the vertical bounds nBordoYMax and nBordoYMin, and the id of the
            // drawn section polyline, which the hatch, Info and xdata steps below depend on.
            DrawSectionPrinc(cSection, sLayOut, sLayOutTerreno, cBlockId, cProfile, cPointsIntersect, cPointPlot, cSectionPointPlot, ref cGroupEntity, cPointsProfileSectList, out cPntsIntersectMove, out cQuotaSect, out nBordoYMax, out nBordoYMin, out cPntsIntersectPrincMove, out cSectionPolyMoveId, out cSectPlotPoint);
            // Stores the new section polyline id on the section object so later code reading
            // cSection sees it.
            cSection.PolylineSectionId = cSectionPolyMoveId;
            // Captured before DrawSectionAxes runs, so DrawSectionInfo receives this earlier id,
            // while the other steps read cSection.PolylineProjId as it stands at their time.
            Autodesk.AutoCAD.DatabaseServices.ObjectId cSectionPolyProjId = cSection.PolylineProjId;
            List<Autodesk.AutoCAD.Geometry.Point3d> cSectionProjInSection3d = AnpPolylineMng.GetPoints3DFromPolyline(cSection.PolylineProjId);
            // Receives the projection points read just before. It also returns the start point of
            // the section line, which is handed on to DrawSectionInfo.
            DrawSectionAxes(cSection, cBlockId, cProfile, cPointsIntersect, cSectionProjInSection3d, cPointPlot, cSectionPointPlot, ref cGroupEntity, cPointsProfileSectList, out cStartPointSectLine);
            // Read again so every later step uses the polyline that cSection.PolylineProjId refers
            // to once DrawSectionAxes has run, not the list read before it.
            cSectionProjInSection3d = AnpPolylineMng.GetPoints3DFromPolyline(cSection.PolylineProjId);
            if (cSectionProjInSection3d.Count > 0)
            {
                // conroeggio di avere un polilinea nel senso corretto
                Autodesk.AutoCAD.Geometry.Point3d cPntIniz = cSectionProjInSection3d[0];
                Autodesk.AutoCAD.Geometry.Point3d cPntFin = cSectionProjInSection3d[cSectionProjInSection3d.Count - 1];
                // Reverses the list when its first point lies right of its last, so the points run
                // left to right. For example, X values 30, 10 become 10, 30.
                if (cPntIniz.X > cPntFin.X) cSectionProjInSection3d = AnpUtil.InvertList(cSectionProjInSection3d);
            }
            if (cSectionProjInSection3d.Count > 0)
            {
                // Guarded separately because GetMinPointY needs at least one point; with an empty
                // list the bounds stay as DrawSectionPrinc left them.
                Autodesk.AutoCAD.Geometry.Point3d cPntQmin = AnpUtil.GetMinPointY(cSectionProjInSection3d);
                double nQuotaPlotMinNew = cPntQmin.Y;
                // se per qualche motivo la polyline di prog assie è più in basso di tutte le altre quote la metto quota più bassa
                if (nQuotaPlotMinNew < nBordoYMin)
                {
                    // Lowers the base elevation by the drawn gap times ScaleYDraw, then moves the
                    // lower bound down to the projection's lowest Y. For example, nBordoYMin 10,
                    // lowest Y 7 and ScaleYDraw 0.1 reduce nQuotaMin by 0.3 and set nBordoYMin to
                    // 7.
                    nQuotaMin -= (nBordoYMin - nQuotaPlotMinNew) * cProfile.Sections.ScaleYDraw;
                    nBordoYMin = nQuotaPlotMinNew;
                }
            }
            // Moves the section's projection polyline onto the projection layer, whose colour came
            // from ColorProjIndex.
            AnpPromptMng.SetLayerEntity(cSection.PolylineProjId, sLayOut2);
            DrawSubAssemblies(sLayOut, cSection.LineId, cBlockId, cProfile.Sections.ScaleXDraw, cProfile.Sections.ScaleYDraw, cSection, cProfile);
            double MinX = 0.0;
            double MaxX = 0.0;
            List<AnpGroupPoints> cListPointsSterr;
            // Builds the cut and fill hatching from the terrain points and the projection points.
            // When bDrawHatch is false, the call still runs and still returns the horizontal
            // limits.
            DrawHatchSterroRiporto(cSection.Name, cPntsIntersectMove, cSectionProjInSection3d, ref cGroupEntity, bDrawHatch, out cListPointsSterr, out MinX, out MaxX);
            // MinX is negated and both limits are multiplied by ScaleXDraw and ScaleYDraw. For
            // example, MinX 2, MaxX 4, ScaleXDraw 1 and ScaleYDraw 0.5 give -1 and 2.
            MinX = -MinX * cProfile.Sections.ScaleXDraw * cProfile.Sections.ScaleYDraw; MaxX = MaxX * cProfile.Sections.ScaleXDraw * cProfile.Sections.ScaleYDraw;
            // Computed after the hatch step, so it reflects the projection polyline's state at
            // that point.
            bool bIsValidProjSection = cSection.PolylineProjId.IsValid && !cSection.PolylineProjId.IsErased;
            // Draws the labels and grid with the adjusted nQuotaMin and bounds, and sets
            // nBordoXMax, which the caller receives.
            DrawSectionInfo(cSection, cProfile, cSection.Name, sLayOut, sLayOut2, cBlockId, cPntsIntersectPrincMove, cPntsIntersectMove, cQuotaSect, cSectionPointPlot, ref cGroupEntity, cProfile.Sections.FontSizeDraw, cProfile.Sections.HeightFincheDraw, cProfile.ColorProjIndex, nBordoYMin, nBordoYMax, out nBordoXMax, nQuotaMin, cSectionProjInSection3d, cSectionPolyProjId, bIsValidProjSection, MinX, MaxX, cStartPointSectLine, ref cTxtExport);
            DrawSectionIngombro(cProfile, cSection, cProfile.Sections.CreateIngTerreno, cProfile.Sections.DrawDiffQuoteIng, ref cGroupEntity);

            List<AcadEntity> cPicchGroupProf = new List<AcadEntity>();
            // Stake entities drawn in plan go into their own list, so they end up in a separate
            // group from the section drawing.
            DrawPicchettiInPlan(cProfile, cPointsIntersect, ref cPicchGroupProf);
            Autodesk.AutoCAD.DatabaseServices.ObjectId cSectionGroupId = cSection.GroupId;
            // A new group is created when the stored id is invalid or erased; otherwise the new
            // entities are appended to the existing group. Only a newly created group gets the
            // profile handle as xdata.
            if (!cSectionGroupId.IsValid || cSectionGroupId.IsErased) // errore quando canc sezione anche quelli risultano settati oltre che valid ed erased
            {
                // The name combines the profile group name, the section name and the section
                // handle.
                AcadGroup cGrp = AnpGroupMng.CreateGroup(cProfile.GroupName + "_SECT_" + cSection.Name + "_" + cSection.Handle.ToString(), cGroupEntity);
                cSectionGroupId = new Autodesk.AutoCAD.DatabaseServices.ObjectId(new IntPtr(cGrp.ObjectID));
                Program.AnpDocument.Database.SetXData(cSectionGroupId, AnpCommon.AppXDataName, "ANP_PROFILE_SECTGPID", cProfile.Handle.ToString());
            }
            else
            {
                AnpGroupMng.AddItems(cSectionGroupId, cGroupEntity);
            }

            // Same create-or-append rule for the stakes group. Only a new group's handle is
            // written onto the block, and here it is read straight from the ObjectId rather than
            // through GetHandleByObjectId.
            if (!cSection.PicchettiGroupId.IsValid || cSection.PicchettiGroupId.IsErased) // errore quando canc sezione anche quelli risultano settati oltre che valid ed erased
            {
                AcadGroup cGrpPicch = AnpGroupMng.CreateGroup(cProfile.GroupName + "_SECT_PICCHETTI_" + cSection.Name + "_" + cSection.Handle.ToString(), cPicchGroupProf);
                Autodesk.AutoCAD.DatabaseServices.ObjectId cGrpPicchId = new Autodesk.AutoCAD.DatabaseServices.ObjectId(new IntPtr(cGrpPicch.ObjectID));
                Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_SECTPICCHGPID", cGrpPicchId.Handle.Value.ToString());
            }
            else
            {
                AnpGroupMng.AddItems(cSection.PicchettiGroupId, cPicchGroupProf);
            }

            // Runs for both new and existing groups, so the block always refers to the section
            // group that now holds the entities.
            long cSectionGroupHand; AnpPromptMng.GetHandleByObjectId(cSectionGroupId, out cSectionGroupHand);
            Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_SECTION_GPID", cSectionGroupHand.ToString());
            // Written only for a live polyline, so no handle of an erased or missing object is
            // stored.
            if (cSectionPolyMoveId.IsValid && (!cSectionPolyMoveId.IsErased))
            {
                long cSectionPlineId = 0; AnpPromptMng.GetHandleByObjectId(cSectionPolyMoveId, out cSectionPlineId);
                Program.AnpDocument.Database.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_SECTION_PLSECTIONID", cSectionPlineId.ToString());
            }
            if (cSection.PolylineProjId.IsValid && (!cSection.PolylineProjId.IsErased))
            {
                long cSectionPlineProjId; AnpPromptMng.GetHandleByObjectId(cSection.PolylineProjId, out cSectionPlineProjId);
                // Unlike the other links, this handle goes onto the section object, not the block.
                Program.AnpDocument.Database.SetXData(cSection.ObjectId, AnpCommon.AppXDataName, "ANP_SECTION_PLPROJID", cSectionPlineProjId.ToString());
            }
            return true;
        }

        /// <summary>
        /// Transaction-based counterpart of DrawSection, with the same parameters, steps and return
        /// rule. Layers, lines, blocks, xdata and polyline reads go through the transaction
        /// variants, and polyline reads and layer moves use the transaction held in
        /// AnpTransactionMng.m_ta.
        /// </summary>
        public bool DrawSectionTr(AnpSection cSection, List<Autodesk.AutoCAD.Geometry.Point3d> cPointsIntersect, AnpProfile cProfile, AnpModel cModelSel, Autodesk.AutoCAD.Geometry.Point3d cPointPlot, bool bDrawPointRef, List<AnpPoint> cPointsProfileSectList, bool bDrawHatch, out double nBordoXMax, out double nBordoYMax, ref List<string> cTxtExport)
        {
            cTxtExport.Add("Section Name;" + cSection.Name);
            // gestisce anche l'iniezione di una polyline proj fatta da utente

            nBordoXMax = 0; nBordoYMax = -999999;
            List<AcadEntity> cGroupEntity = new List<AcadEntity>();
            // As in DrawSection, this returns before any transaction-based drawing, but after the
            // name line has been added to cTxtExport.
            if (cPointsIntersect.Count == 0) return false;
            Autodesk.AutoCAD.Geometry.Point3d cSectionPointPlot = cSection.AssePointLine;

            string sLayOut = AnpCommon.LayerSezioni;
            Autodesk.AutoCAD.DatabaseServices.ObjectId cLayOutId;
            AnpLayerMng.CreateTransaction(sLayOut, true, null, false, out cLayOutId);
            string sLayOut2 = AnpCommon.LayerSezioniProj;
            Autodesk.AutoCAD.Colors.Color cColDefault = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByColor, (short)cProfile.ColorProjIndex);
            AnpLayerMng.CreateTransaction(sLayOut2, true, cColDefault, false, out cLayOutId);
            string sLayOutTerreno = AnpCommon.LayerSezioniTerr;
            cColDefault = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByColor, (short)cProfile.ColorIndex);
            AnpLayerMng.CreateTransaction(sLayOutTerreno, true, cColDefault, false, out cLayOutId);
            string sLayOutQuote = AnpCommon.LayerSezioniQuot;
            AnpLayerMng.CreateTransaction(sLayOutQuote, true, null, false, out cLayOutId);
            // Zero-length reference line at cPointPlot, drawn through the transaction helper. Its
            // handle is read with GetHandleByObjectIdTr, while the section line's handle below
            // uses GetHandleByObjectIdTransaction.
            Autodesk.AutoCAD.Interop.Common.AcadLine cSectionMove = AnpPromptMng.DrawLineTr(cPointPlot, cPointPlot, sLayOut);
            cGroupEntity.Add((AcadEntity)cSectionMove);

            if (bDrawPointRef)
            {
                long nPointRefHand; AnpPromptMng.GetHandleByObjectIdTr(cSectionMove.ObjectID, out nPointRefHand);
                Program.AnpDocument.Database.SetXDataTransaction(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_SECTPNTID", nPointRefHand.ToString());
            }
            Autodesk.AutoCAD.DatabaseServices.ObjectId cBlockId; long nHandle;
            long cSectionHandle; AnpPromptMng.GetHandleByObjectIdTransaction(cSection.LineId, out cSectionHandle);
            // The block name is built exactly as in DrawSection, so both methods produce the same
            // name for the same profile and section line.
            AnpBlockMng.CreateBlockTr("ANP_SECTION_" + cProfile.Name + "_" + cSectionHandle.ToString(), out cBlockId, out nHandle);
            Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_SECTION_BLKID", cProfile.Handle.ToString());
            long cSectionPntHand; AnpPromptMng.GetHandleByObjectIdTr(cSectionMove.ObjectID, out cSectionPntHand);
            Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_SECTION_PNTID", cSectionPntHand.ToString());

            double nQuotaMin = AnpUtil.GetQuotaMin(cPointsIntersect);
            // Same vertical shift as in DrawSection: the first point's height above the minimum,
            // divided by ScaleYDraw.
            cPointPlot = new Autodesk.AutoCAD.Geometry.Point3d(cPointPlot.X, cPointPlot.Y + ((cPointsIntersect[0].Z - nQuotaMin) / cProfile.Sections.ScaleYDraw), cPointPlot.Z);  //mando il punto di assiale al punto di sezione
            if (!cProfile.PolylineProjId.IsNull)
            {
                double nQuotaAxeProj;
                if (GetQuotaAxeProjPointTr(cProfile, cPointsProfileSectList, cSectionPointPlot, out nQuotaAxeProj))
                {
                    if (nQuotaAxeProj < nQuotaMin) nQuotaMin = nQuotaAxeProj;
                }
            }
            double nBordoYMin = 0;
            string sLayOutTracciato = AnpCommon.LayerSezioniTracciato;
            AnpLayerMng.CreateTransaction(sLayOutTracciato, true, null, true, out cLayOutId);
            // Passes an extra trailing argument of 0 that the non-transaction call does not take.
            Autodesk.AutoCAD.Interop.Common.Acad3DPolyline cSectionProjMove = AnpPromptMng.DrawPolyline3DTr(cPointsIntersect, sLayOutTracciato, true, 0);
            if (cSectionProjMove != null)
            {
                long cSectionProjId; AnpPromptMng.GetHandleByObjectIdTr(cSectionProjMove.ObjectID, out cSectionProjId);
                Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_SECTION_POLYTRACC3DID", cSectionProjId.ToString());
            }
            List<Autodesk.AutoCAD.Geometry.Point3d> cPntsIntersectMove;
            List<double> cQuotaSect;
            Autodesk.AutoCAD.Geometry.Point3d cSectPlotPoint;
            List<Autodesk.AutoCAD.Geometry.Point3d> cPntsIntersectPrincMove;
            Autodesk.AutoCAD.DatabaseServices.ObjectId cSectionPolyMoveId;
            Autodesk.AutoCAD.Geometry.Point3d cStartPointSectLine;
            DrawSectionPrincTr(cSection, sLayOut, sLayOutTerreno, cBlockId, cProfile, cPointsIntersect, cPointPlot, cSectionPointPlot, ref cGroupEntity, cPointsProfileSectList, out cPntsIntersectMove, out cQuotaSect, out nBordoYMax, out nBordoYMin, out cPntsIntersectPrincMove, out cSectionPolyMoveId, out cSectPlotPoint);
            cSection.PolylineSectionId = cSectionPolyMoveId;
            Autodesk.AutoCAD.DatabaseServices.ObjectId cSectionPolyProjId = cSection.PolylineProjId;
            // Reads the polyline points through the shared transaction instead of the plain reader
            // used by DrawSection.
            List<Autodesk.AutoCAD.Geometry.Point3d> cSectionProjInSection3d = AnpPolylineMng.GetPoints3DFromPolylineOneTr(AnpTransactionMng.m_ta, cSection.PolylineProjId);
            DrawSectionAxesTr(cSection, cBlockId, cProfile, cPointsIntersect, cSectionProjInSection3d, cPointPlot, cSectionPointPlot, ref cGroupEntity, cPointsProfileSectList, out cStartPointSectLine);
            // Read again after DrawSectionAxesTr for the same reason as in DrawSection, still
            // through AnpTransactionMng.m_ta.
            cSectionProjInSection3d = AnpPolylineMng.GetPoints3DFromPolylineOneTr(AnpTransactionMng.m_ta, cSection.PolylineProjId);
            if (cSectionProjInSection3d.Count > 0)
            {
                // conroeggio di avere un polilinea nel senso corretto
                Autodesk.AutoCAD.Geometry.Point3d cPntIniz = cSectionProjInSection3d[0];
                Autodesk.AutoCAD.Geometry.Point3d cPntFin = cSectionProjInSection3d[cSectionProjInSection3d.Count - 1];
                if (cPntIniz.X > cPntFin.X) cSectionProjInSection3d = AnpUtil.InvertList(cSectionProjInSection3d);
            }
            if (cSectionProjInSection3d.Count > 0)
            {
                Autodesk.AutoCAD.Geometry.Point3d cPntQmin = AnpUtil.GetMinPointY(cSectionProjInSection3d);
                double nQuotaPlotMinNew = cPntQmin.Y;
                // se per qualche motivo la polyline di prog assie è più in basso di tutte le altre quote la metto quota più bassa
                if (nQuotaPlotMinNew < nBordoYMin)
                {
                    // Same base and bound adjustment as in DrawSection, traced the same way.
                    nQuotaMin -= (nBordoYMin - nQuotaPlotMinNew) * cProfile.Sections.ScaleYDraw;
                    nBordoYMin = nQuotaPlotMinNew;
                }
            }
            AnpPromptMng.SetLayerEntityOneTr(AnpTransactionMng.m_ta, cSection.PolylineProjId, sLayOut2);
            DrawSubAssembliesTr(sLayOut, cSection.LineId, cBlockId, cProfile.Sections.ScaleXDraw, cProfile.Sections.ScaleYDraw, cSection, cProfile);
            double MinX = 0.0;
            double MaxX = 0.0;
            List<AnpGroupPoints> cListPointsSterr;
            DrawHatchSterroRiportoTr(cSection.Name, cPntsIntersectMove, cSectionProjInSection3d, ref cGroupEntity, bDrawHatch, out cListPointsSterr, out MinX, out MaxX);
            // Same negation and scaling of the hatch limits as in DrawSection.
            MinX = -MinX * cProfile.Sections.ScaleXDraw * cProfile.Sections.ScaleYDraw; MaxX = MaxX * cProfile.Sections.ScaleXDraw * cProfile.Sections.ScaleYDraw;
            bool bIsValidProjSection = cSection.PolylineProjId.IsValid && !cSection.PolylineProjId.IsErased;
            DrawSectionInfoTr(cSection, cProfile, cSection.Name, sLayOut, sLayOut2, cBlockId, cPntsIntersectPrincMove, cPntsIntersectMove, cQuotaSect, cSectionPointPlot, ref cGroupEntity, cProfile.Sections.FontSizeDraw, cProfile.Sections.HeightFincheDraw, cProfile.ColorProjIndex, nBordoYMin, nBordoYMax, out nBordoXMax, nQuotaMin, cSectionProjInSection3d, cSectionPolyProjId, bIsValidProjSection, MinX, MaxX, cStartPointSectLine, ref cTxtExport);
            DrawSectionIngombroTr(cProfile, cSection, cProfile.Sections.CreateIngTerreno, cProfile.Sections.DrawDiffQuoteIng, ref cGroupEntity);

            List<AcadEntity> cPicchGroupProf = new List<AcadEntity>();
            DrawPicchettiInPlanTr(cProfile, cPointsIntersect, ref cPicchGroupProf);
            Autodesk.AutoCAD.DatabaseServices.ObjectId cSectionGroupId = cSection.GroupId;
            if (!cSectionGroupId.IsValid || cSectionGroupId.IsErased) // errore quando canc sezione anche quelli risultano settati oltre che valid ed erased
            {
                // The group is created through the transaction helper, but the append branch calls
                // the same AddItems as DrawSection.
                AcadGroup cGrp = AnpGroupMng.CreateGroupTransaction(cProfile.GroupName + "_SECT_" + cSection.Name + "_" + cSection.Handle.ToString(), cGroupEntity);
                cSectionGroupId = new Autodesk.AutoCAD.DatabaseServices.ObjectId(new IntPtr(cGrp.ObjectID));
                Program.AnpDocument.Database.SetXDataTransaction(cSectionGroupId, AnpCommon.AppXDataName, "ANP_PROFILE_SECTGPID", cProfile.Handle.ToString());
            }
            else
            {
                AnpGroupMng.AddItems(cSectionGroupId, cGroupEntity);
            }
            // Stakes group handling matches DrawSection; only a new group's handle is written onto
            // the block.
            if (!cSection.PicchettiGroupId.IsValid || cSection.PicchettiGroupId.IsErased) // errore quando canc sezione anche quelli risultano settati oltre che valid ed erased
            {
                AcadGroup cGrpPicch = AnpGroupMng.CreateGroupTransaction(cProfile.GroupName + "_SECT_PICCHETTI_" + cSection.Name + "_" + cSection.Handle.ToString(), cPicchGroupProf);
                Autodesk.AutoCAD.DatabaseServices.ObjectId cGrpPicchId = new Autodesk.AutoCAD.DatabaseServices.ObjectId(new IntPtr(cGrpPicch.ObjectID));
                Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_PROFILE_SECTPICCHGPID", cGrpPicchId.Handle.Value.ToString());
            }
            else
            {
                AnpGroupMng.AddItems(cSection.PicchettiGroupId, cPicchGroupProf);
            }

            long cSectionGroupHand; AnpPromptMng.GetHandleByObjectIdTransaction(cSectionGroupId, out cSectionGroupHand);
            Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_SECTION_GPID", cSectionGroupHand.ToString());
            if (cSectionPolyMoveId.IsValid && (!cSectionPolyMoveId.IsErased))
            {
                long cSectionPlineId = 0; AnpPromptMng.GetHandleByObjectIdTransaction(cSectionPolyMoveId, out cSectionPlineId);
                Program.AnpDocument.Database.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_SECTION_PLSECTIONID", cSectionPlineId.ToString());
            }
            // As in DrawSection, the projection polyline handle is written onto the section
            // object, and only when the polyline is valid and not erased.
            if (cSection.PolylineProjId.IsValid && (!cSection.PolylineProjId.IsErased))
            {
                long cSectionPlineProjId; AnpPromptMng.GetHandleByObjectIdTransaction(cSection.PolylineProjId, out cSectionPlineProjId);
                Program.AnpDocument.Database.SetXDataTransaction(cSection.ObjectId, AnpCommon.AppXDataName, "ANP_SECTION_PLPROJID", cSectionPlineProjId.ToString());
            }
            return true;
        }
    }
}
