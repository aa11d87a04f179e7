/*
 * Builds the cross-section drawing of one profile section and keeps the section's project polyline
 * in step with it. DrawSectionAndProj creates the layers, a reference line, a block definition and
 * a 3D trace polyline. It then calls the other drawing methods of this partial class in turn,
 * because later ones consume the plotted points, projection polyline and elevations that earlier
 * ones return. DrawPolyProj rebuilds an existing project polyline: it mirrors, snaps or extends
 * its points, redraws it, and moves its XData onto the new entity. Entities are tied together by
 * handles stored as XData on the section, profile, block definition and group objects.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Interop.Common;
using System;
using System.Collections.Generic;

namespace ZenriTra
{
    public partial class AnpSectionsMng : IDisposable
    {
        /// <summary>
        /// Returns an empty cPointsProjList, and draws nothing, when there are no profile points or
        /// the section's project polyline is invalid or erased. Otherwise cPointsProjList ends as
        /// the points of the redrawn polyline, and cSection.PolylineProjId points to that new
        /// entity.
        /// </summary>
        private void DrawPolyProj(string csLayerProj, ObjectId cPolyModelId, ref AnpSection cSection, AnpProfile cProfile, List<Point3d> cPointsProfileList, Point3d cPointSectAsseNew, out List<Point3d> cPointsProjList)
        {
            cPointsProjList = new List<Point3d>();
            if (cPointsProfileList.Count < 1)
                return;

            ObjectId cPolyId = cSection.PolylineProjId;
            if (cPolyId.IsValid && !cPolyId.IsErased)
            {
                //Poly progetto
                cPointsProjList = AnpPolylineMng.GetPoints3DFromPolyline(cPolyId);
                // A non-empty ANP_SECTION_POLYPROJ value skips all point adjustment below, so the
                // polyline is redrawn with exactly the points read from it.
                Program.AnpDocument.Database.GetXData(cPolyId, AnpCommon.AppXDataName, "ANP_SECTION_POLYPROJ", out string xDataStr);
                if (string.IsNullOrEmpty(xDataStr))
                {
                    // An inverted section is mirrored about its axis. Otherwise the points are
                    // snapped to the model polyline and completed with the profile points.
                    if (cSection.Invert)
                    {
                        if (cPointsProjList.Count > 0)
                        {
                            double nDeltaX;
                            Point3d cNewPoint;
                            List<Point3d> cPointsProjListTmp = new List<Point3d>();

                            // Mirroring needs both the old and the new axis point. If either is
                            // the origin, the old polyline is deleted and the method returns
                            // without drawing a replacement, leaving cPointsProjList with the
                            // points read above.
                            if (cSection.AssePointSection == Point3d.Origin || cPointSectAsseNew == Point3d.Origin)
                            {
                                AnpPromptMng.DeleteEntity(cPolyId);
                                return;
                            }

                            // Each X is mirrored as newAxisX - (X - oldAxisX), and Z is flattened
                            // to 0. For example, old axis X=100, new axis X=500 and point X=110
                            // give 490. Walking the list backwards turns an ascending list back
                            // into ascending order after the mirror.
                            nDeltaX = cSection.AssePointSection.X;
                            for (int i = cPointsProjList.Count - 1; i >= 0; i--)
                            {
                                Point3d cPointPicch = cPointsProjList[i];
                                double nNewX = (cPointSectAsseNew.X - (cPointPicch.X - nDeltaX));
                                cNewPoint = new Point3d(nNewX, cPointPicch.Y, 0.0);
                                cPointsProjListTmp.Add(cNewPoint);
                            }
                            cPointsProjList = cPointsProjListTmp;
                        }
                    }
                    else
                    {
                        if (cPointsProjList.Count > 0)
                        {
                            // Sorts the points left to right before snapping, so the first and
                            // last indexes are the outer ends.
                            if (cPointsProjList[0].X > cPointsProjList[cPointsProjList.Count - 1].X)
                            {
                                cPointsProjList = AnpUtil.InvertList(cPointsProjList);
                            }
                        }
                        // Snap tolerance on Y, read from the g_apprPolyProj setting.
                        double nDist1 = (double)Settings.Default.g_apprPolyProj;
                        for (int i = 0; i < cPointsProjList.Count; i++)
                        {
                            Point3d cPoint = cPointsProjList[i];
                            Line cLine = new Line(new Point3d(cPoint.X, cPoint.Y - 1000.0, cPoint.Z), new Point3d(cPoint.X, cPoint.Y + 1000.0, cPoint.Z));
                            Point3dCollection cIntPnts = AnpPolylineMng.IntersectWith(cPolyModelId, cLine);
                            if (cIntPnts != null && cIntPnts.Count > 0 && !cPointsProjList.Contains(cIntPnts[0]))
                            {
                                double nDistTolQP = nDist1;
                                // End points get 0.02 of extra tolerance. With a tolerance of 0.05
                                // and a point at Y=10.00, an intersection at Y=10.06 replaces an
                                // end point but not an interior one.
                                if (i == 0 || i == cPointsProjList.Count - 1)
                                    nDistTolQP += 0.02;
                                if (Math.Abs(cIntPnts[0].Y - cPoint.Y) <= nDistTolQP)
                                    cPointsProjList[i] = cIntPnts[0];
                            }
                        }

                        // Each profile point not matched by a projection point within 0.02 on X, Y
                        // and Z is tested against the old project polyline. It is inserted in X
                        // order only if that polyline passes within nDist1 vertically, with no
                        // end-point allowance here.
                        foreach (Point3d cPoint in cPointsProfileList)
                        {
                            bool bFound = false;
                            foreach (Point3d cPointPl in cPointsProjList)
                            {
                                if (Math.Abs(cPointPl.X - cPoint.X) < 0.02 && Math.Abs(cPointPl.Y - cPoint.Y) < 0.02 && Math.Abs(cPointPl.Z - cPoint.Z) < 0.02)
                                {
                                    bFound = true;
                                    break;
                                }
                            }

                            if (!bFound)
                            {
                                Line cLine = new Line(new Point3d(cPoint.X, cPoint.Y - 1000.0, cPoint.Z), new Point3d(cPoint.X, cPoint.Y + 1000.0, cPoint.Z));
                                Point3dCollection cIntPnts = AnpPolylineMng.IntersectWith(cPolyId, cLine);
                                if (cIntPnts != null && cIntPnts.Count > 0)
                                {
                                    if (Math.Abs(cIntPnts[0].Y - cPoint.Y) <= nDist1)
                                    {
                                        //Da aggiungere
                                        cPointsProjList = AnpPolylineMng.AddOrderPoint(cPointsProjList, cPoint);
                                    }
                                }
                            }
                        }

                        // The insertions can leave the list descending, so it is reversed again to
                        // keep X ascending for the redraw.
                        if (cPointsProjList[0].X > cPointsProjList[cPointsProjList.Count - 1].X)
                        {
                            List<Point3d> cPointsProjListTmp = new List<Point3d>();
                            for (int i = cPointsProjList.Count - 1; i >= 0; i--)
                                cPointsProjListTmp.Add(cPointsProjList[i]);
                            cPointsProjList = cPointsProjListTmp;
                        }
                    }
                }

                // The new 2D polyline replaces the old one, and its handle is recorded on the
                // section under ANP_SECTION_PLPROJID.
                AcadPolyline cPolyLine = AnpPromptMng.DrawPolyline(cPointsProjList, csLayerProj, false, 0.0);
                AnpPromptMng.GetHandleByObjectId(cPolyLine.ObjectID, out long nHandle);
                Program.AnpDocument.Database.SetXData(cSection.ObjectId, AnpCommon.AppXDataName, "ANP_SECTION_PLPROJID",
                    nHandle.ToString());
                // The COM ObjectID is turned into a managed ObjectId through IntPtr so that XData
                // can be written to the new entity.
                ObjectId cPolyModelIdNew = new ObjectId(new IntPtr(cPolyLine.ObjectID));
                // Stores the vertical draw scale and the current Y of the section's projected axis
                // point on the new polyline.
                Program.AnpDocument.Database.SetXData(cPolyModelIdNew, AnpCommon.AppXDataName, "ANP_SECTION_PLPROJSCALE", cProfile.Sections.ScaleYDraw.ToString());
                Program.AnpDocument.Database.SetXData(cPolyModelIdNew, AnpCommon.AppXDataName, "ANP_SECTION_POINTPROJPREC", cSection.AssePointSectionProj.Y.ToString());
                // Each listed key is copied from the old polyline only when it exists there, so
                // missing keys stay absent on the new one.
                if (Program.AnpDocument.Database.GetXData(cPolyId, AnpCommon.AppXDataName, "ANP_SECTION_PLGRADSTART", out xDataStr))
                    Program.AnpDocument.Database.SetXData(cPolyModelIdNew, AnpCommon.AppXDataName, "ANP_SECTION_PLGRADSTART", xDataStr);
                if (Program.AnpDocument.Database.GetXData(cPolyId, AnpCommon.AppXDataName, "ANP_SECTION_PLGRADEND", out xDataStr))
                    Program.AnpDocument.Database.SetXData(cPolyModelIdNew, AnpCommon.AppXDataName, "ANP_SECTION_PLGRADEND", xDataStr);
                if (Program.AnpDocument.Database.GetXData(cPolyId, AnpCommon.AppXDataName, "ANP_SECTION_PLPROJDIFF", out xDataStr))
                    Program.AnpDocument.Database.SetXData(cPolyModelIdNew, AnpCommon.AppXDataName, "ANP_SECTION_PLPROJDIFF", xDataStr);
                if (Program.AnpDocument.Database.GetXData(cPolyId, AnpCommon.AppXDataName, "ANP_SECTION_PLPROJXDIFF", out xDataStr))
                    Program.AnpDocument.Database.SetXData(cPolyModelIdNew, AnpCommon.AppXDataName, "ANP_SECTION_PLPROJXDIFF", xDataStr);
                if (Program.AnpDocument.Database.GetXData(cPolyId, AnpCommon.AppXDataName, "ANP_SECTION_SECTION", out xDataStr))
                    Program.AnpDocument.Database.SetXData(cPolyModelIdNew, AnpCommon.AppXDataName, "ANP_SECTION_SECTION", xDataStr);
                if (Program.AnpDocument.Database.GetXData(cPolyId, AnpCommon.AppXDataName, "ANP_SECTION_SECTIONDF", out xDataStr))
                    Program.AnpDocument.Database.SetXData(cPolyModelIdNew, AnpCommon.AppXDataName, "ANP_SECTION_SECTIONDF", xDataStr);
                if (Program.AnpDocument.Database.GetXData(cPolyId, AnpCommon.AppXDataName, "ANP_SECTION_POLYPROJ", out xDataStr))
                    Program.AnpDocument.Database.SetXData(cPolyModelIdNew, AnpCommon.AppXDataName, "ANP_SECTION_POLYPROJ", xDataStr);
                if (Program.AnpDocument.Database.GetXData(cPolyId, AnpCommon.AppXDataName, "ANP_SECTION_POLYPROJSCX", out xDataStr))
                    Program.AnpDocument.Database.SetXData(cPolyModelIdNew, AnpCommon.AppXDataName, "ANP_SECTION_POLYPROJSCX", xDataStr);
                if (Program.AnpDocument.Database.GetXData(cPolyId, AnpCommon.AppXDataName, "ANP_SECTION_POLYPROJSCY", out xDataStr))
                    Program.AnpDocument.Database.SetXData(cPolyModelIdNew, AnpCommon.AppXDataName, "ANP_SECTION_POLYPROJSCY", xDataStr);
                if (Program.AnpDocument.Database.GetXData(cPolyId, AnpCommon.AppXDataName, "ANP_SECTION_POLYPROJPNTS", out xDataStr))
                    Program.AnpDocument.Database.SetXData(cPolyModelIdNew, AnpCommon.AppXDataName, "ANP_SECTION_POLYPROJPNTS", xDataStr);
                // The old polyline is deleted only after every XData read from it, since all the
                // copies above read through cPolyId.
                AnpPromptMng.DeleteEntity(cPolyId);
                cPolyId = new ObjectId(new IntPtr(cPolyLine.ObjectID));
                cSection.PolylineProjId = cPolyId;
            }
        }

        /// <summary>
        /// Returns false, with nBordoXMax 0 and nBordoYMax -999999, when there are no intersection
        /// points. Otherwise it draws everything and returns true, with both borders set by the
        /// drawing calls.
        /// </summary>
        public bool DrawSectionAndProj(AnpSection cSection,
            List<Point3d> cPointsIntersect, List<Point3d> cPointsProjIntersect,
            AnpProfile cProfile,
            Point3d cPointPlot,
            bool bDrawPointRef,
            List<AnpPoint> cPointsProfileSectList,
            bool bDrawHatch,
            out double nBordoXMax,
            out double nBordoYMax,
            ref List<string> cTxtExport)
        {
            nBordoXMax = 0;
            nBordoYMax = -999999;

            if (cPointsIntersect.Count == 0)
                return false;

            List<AcadEntity> cEntities = new List<AcadEntity>();

            Point3d cPointSect = cSection.AssePointLine;
            System.String csLayerSect = AnpCommon.LayerSezioni;
            ObjectId cLayerSectId;
            AnpLayerMng.Create(csLayerSect, true, null, false, out cLayerSectId);
            System.String csLayerSectProj = AnpCommon.LayerSezioniProj;
            // Only the projection layer is given a colour, from ColorProjIndex. The section and
            // terrain layers are created without one.
            Autodesk.AutoCAD.Colors.Color cColorProj = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByColor, cProfile.ColorProjIndex);
            AnpLayerMng.Create(csLayerSectProj, true, cColorProj, false, out cLayerSectId);
            System.String csLayerSectTerr = AnpCommon.LayerSezioniTerr;
            Autodesk.AutoCAD.Colors.Color cColor = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByColor, cProfile.ColorIndex);
            AnpLayerMng.Create(csLayerSectTerr, true, null, false, out cLayerSectId);

            // A zero-length line at the plot point serves as the section's reference point. Its
            // handle always goes into the block definition as ANP_SECTION_PNTID, and into the
            // profile only when bDrawPointRef is set.
            AcadLine cLine = AnpPromptMng.DrawLine(cPointPlot, cPointPlot, csLayerSect);
            cEntities.Add((AcadEntity)cLine);

            if (bDrawPointRef)
            {
                AnpPromptMng.GetHandleByObjectId(cLine.ObjectID, out long nHandle);
                Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_SECTPNTID",
                    nHandle.ToString());
            }

            AnpPromptMng.GetHandleByObjectId(cSection.LineId, out long nBlockId);
            // The block name joins the profile name with the section line's handle, so profile
            // "P1" and handle 1234 give "ANP_SECTION_P1_1234". The block definition then carries
            // the profile handle as ANP_SECTION_BLKID.
            AnpBlockMng.CreateBlock("ANP_SECTION_" + cProfile.Name + "_" + nBlockId.ToString(), out ObjectId cBlockDefId, out long nBlockHandle);
            Program.AnpDocument.Database.SetXData(cBlockDefId, AnpCommon.AppXDataName, "ANP_SECTION_BLKID",
                cProfile.Handle.ToString());
            AnpPromptMng.GetHandleByObjectId(cLine.ObjectID, out long nLineHandle);
            Program.AnpDocument.Database.SetXData(cBlockDefId, AnpCommon.AppXDataName, "ANP_SECTION_PNTID",
                nLineHandle.ToString());

            // The lowest elevation is the minimum Z of the intersection points, lowered further
            // when the project elevation at the axis is found and is lower.
            double nQuotaMin = AnpUtil.GetQuotaMin(cPointsIntersect), nQuotaMinAxeProj;
            if (GetQuotaAxeProjPoint(cProfile, cPointsProfileSectList, cPointSect, out nQuotaMinAxeProj))
            { 
                if (nQuotaMinAxeProj < nQuotaMin)
                    nQuotaMin = nQuotaMinAxeProj;
            }

            // The plot origin moves up by the first point's height above that minimum, scaled. For
            // example, Z=105, minimum 100 and ScaleYDraw 10 give +50, so the lowest point plots at
            // the original Y.
            cPointPlot = new Point3d(cPointPlot.X, cPointPlot.Y + (cPointsIntersect[0].Z - nQuotaMin) * cProfile.Sections.ScaleYDraw, cPointPlot.Z);

            System.String csLayerSectTrac = AnpCommon.LayerSezioniTracciato;
            AnpLayerMng.Create(csLayerSectTrac, true, null, true, out cLayerSectId);
            // The 3D trace polyline through the intersection points is linked to the block
            // definition only if it was drawn.
            Acad3DPolyline cPolyLine = AnpPromptMng.DrawPolyline3D(cPointsIntersect, csLayerSectTrac, true);
            if (cPolyLine != null)
            {
                AnpPromptMng.GetHandleByObjectId(cPolyLine.ObjectID, out long nLinePolyId);
                Program.AnpDocument.Database.SetXData(cBlockDefId, AnpCommon.AppXDataName, "ANP_SECTION_POLYTRACC3DID",
                    nLinePolyId.ToString());
            }

            // Draws the terrain section. Its outputs (plotted points, lowest included elevation,
            // terrain polyline and lowest terrain plot point) feed every later drawing call, so it
            // must run first.
            DrawSectionPrinc(cSection, csLayerSect, csLayerSectTerr, cBlockDefId, cProfile, cPointsIntersect, cPointPlot, cPointSect, ref cEntities, cPointsProfileSectList,
                out List<Point3d> cPointsPlot, out List<double> cPointsPlotY, out nBordoYMax, out double nMinQuotInclude, out List<Point3d> cTerrainPlotPnts, out ObjectId cPolyTerrainSectionId, out Point3d cTerrainPlotPntMin);

            ObjectId cPolyIdProj;
            bool bDrawProj = DrawSectionProjFromModel(cPointPlot, cPointsPlot, cPointsIntersect[0], cPointsProjIntersect,
                    cPointsPlot[0], cProfile.Sections.ScaleYDraw, cProfile.Sections.ScaleXDraw, csLayerSectProj, cProfile.ColorProjIndex, cSection.SectionLine,
                    cPointSect, cTerrainPlotPntMin, ref cEntities, out cPolyIdProj);
            // The project polyline id is stored on the section even when nothing was drawn, but
            // its handle goes into XData only when bDrawProj is true.
            cSection.PolylineProjId = cPolyIdProj;
            if (bDrawProj)
            {
                AnpPromptMng.GetHandleByObjectId(cPolyIdProj, out long nHandle);
                Program.AnpDocument.Database.SetXData(cSection.ObjectId, AnpCommon.AppXDataName, "ANP_SECTION_PLPROJID", nHandle.ToString());
            }

            //Trova min Y proj
            List<Point3d> cPointsPlotProj = AnpPolylineMng.GetPoints3DFromPolyline(cPolyIdProj);
            // When the projection dips below the lowest included elevation, nQuotaMin is lowered
            // by that gap times ScaleYDraw. With nMinQuotInclude 20, a projection minimum of 15
            // and scale 10, nQuotaMin drops by 50 and nMinQuotInclude becomes 15.
            if (cPointsPlotProj.Count > 0)
            {
                Point3d cPoint = AnpUtil.GetMinPointY(cPointsPlotProj);
                double nQuotaMinProj = cPoint.Y;
                if (nQuotaMinProj < nMinQuotInclude)
                {
                    nQuotaMin -= (nMinQuotInclude - nQuotaMinProj) * cProfile.Sections.ScaleYDraw;
                    nMinQuotInclude = nQuotaMinProj;
                }
            }

            DrawSectionAxes(cSection, cBlockDefId, cProfile, cPointsIntersect, cPointsPlotProj, cPointPlot, cPointSect, ref cEntities, cPointsProfileSectList,
                out Point3d cRefPickNormalPlot);

            // Hatches the areas between the terrain and projection outlines. It returns the groups
            // and the two area values used in the section info.
            DrawHatchSterroRiporto(cSection.Name, cPointsPlot, cPointsPlotProj, ref cEntities, bDrawHatch,
                out List<AnpGroupPoints> cGroups, out double nLenIng, out double nLenRipor);

            // The two values are scaled by ScaleXDraw*ScaleYDraw, and the cut value's sign is
            // flipped. A returned nLenIng of -2.0 with scales 1 and 10 becomes 20.
            nLenIng = -nLenIng * cProfile.Sections.ScaleXDraw * cProfile.Sections.ScaleYDraw;
            nLenRipor = nLenRipor * cProfile.Sections.ScaleXDraw * cProfile.Sections.ScaleYDraw;

            DrawSectionInfo(cSection, cProfile, cSection.Name, csLayerSect, csLayerSectProj, cBlockDefId, cTerrainPlotPnts, cPointsPlot, cPointsPlotY, cPointSect, ref cEntities, cProfile.Sections.FontSizeDraw, cProfile.Sections.HeightFincheDraw,
                cProfile.ColorProjIndex, nMinQuotInclude, nBordoYMax, out nBordoXMax, nQuotaMin, cPointsPlotProj, cPolyIdProj, true, nLenIng, nLenRipor, Point3d.Origin, ref cTxtExport);

            DrawSectionIngombro(cProfile, cSection, cProfile.Sections.CreateIngTerreno, cProfile.Sections.DrawDiffQuoteIng, ref cEntities);

            // Stakes drawn in plan go into their own list, so they form a separate group from the
            // section entities.
            List<AcadEntity> cEntitiesPicchetti = new List<AcadEntity>();
            DrawPicchettiInPlan(cProfile, cPointsIntersect, ref cEntitiesPicchetti);

            AcadGroup cGroup;
            ObjectId cGroupId = cSection.GroupId;
            // A new group named like "<GroupName>_SECT_<section name>" is created when the section
            // has no valid group. Otherwise the new entities are appended to the existing group.
            if (!cGroupId.IsValid || cGroupId.IsErased)
            {
                cGroup = AnpGroupMng.CreateGroup(cProfile.GroupName + "_SECT_" + cSection.Name, cEntities);
                cGroupId = new ObjectId(new IntPtr(cGroup.ObjectID));
                Program.AnpDocument.Database.SetXData(cGroupId, AnpCommon.AppXDataName, "ANP_PROFILE_SECTGPID",
                   cProfile.Handle.ToString());
            }
            else
            {
                AnpGroupMng.AddItems(cGroupId, cEntities);
            }

            ObjectId cGroupPicchettiId = cSection.PicchettiGroupId;
            if (!cGroupPicchettiId.IsValid || cGroupPicchettiId.IsErased)
            {
                // The stake group name also includes the section handle. Its handle is written to
                // the block definition only when the group is created here, not when items are
                // appended.
                AcadGroup cGroupPicchetti = AnpGroupMng.CreateGroup(cProfile.GroupName + "_SECT_PICCHETTI_" + cSection.Name + "_" + cSection.Handle, cEntitiesPicchetti);
                ObjectId cGroupPicchettiIdNew = new ObjectId(new IntPtr(cGroupPicchetti.ObjectID));
                Program.AnpDocument.Database.SetXData(cBlockDefId, AnpCommon.AppXDataName, "ANP_PROFILE_SECTPICCHGPID",
                       cGroupPicchettiIdNew.Handle.Value.ToString());
            }
            else
            {
                AnpGroupMng.AddItems(cSection.PicchettiGroupId, cEntitiesPicchetti);
            }

            // The section group's handle is written to the block definition on every call, whether
            // the group was created or reused.
            AnpPromptMng.GetHandleByObjectId(cGroupId, out long nHandleGroup);
            Program.AnpDocument.Database.SetXData(cBlockDefId, AnpCommon.AppXDataName, "ANP_SECTION_GPID",
               nHandleGroup.ToString());

            // The terrain section polyline is linked to the block definition only when
            // DrawSectionPrinc returned a valid, non-erased id.
            if (cPolyTerrainSectionId.IsValid && !cPolyTerrainSectionId.IsErased)
            {
                AnpPromptMng.GetHandleByObjectId(cPolyTerrainSectionId, out long nHandle);
                Program.AnpDocument.Database.SetXData(cBlockDefId, AnpCommon.AppXDataName, "ANP_SECTION_PLSECTIONID",
                    nHandle.ToString());
            }

            // Sub-assemblies are drawn last, using the section line and the block definition
            // created above.
            DrawSubAssemblies(csLayerSect, cSection.LineId, cBlockDefId, cProfile.Sections.ScaleXDraw,
                cProfile.Sections.ScaleYDraw, cSection, cProfile);

            return true;
        }
    }
}
