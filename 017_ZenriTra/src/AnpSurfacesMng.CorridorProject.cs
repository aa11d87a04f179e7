/*
 * Turns a profile's cross sections into a 3D corridor in the drawing. Each section's projected
 * polyline is stored in section-drawing coordinates, and TransferSectPointOnPlan maps its vertices
 * to plan X,Y with a height; almost every other method depends on it. DrawCorridorProject lofts
 * consecutive sections through DrawSurfaceProjLoft. It then either keeps the united lofts or
 * explodes them into link lines, which it triangulates, groups and saves as a surface model,
 * writing the handles into the profile's XData. DrawCorridor instead joins sub-polylines with
 * equal ANP_SECTION_POLYPROJ tags across neighbouring sections using 3D faces from DrawSurface,
 * with one layer per tag.
 */
using ZenriTra.Properties;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Runtime;
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Windows;

namespace ZenriTra
{
    partial class AnpSurfacesMng
    {

        #region private metodi
        /// <summary>
        /// Builds the projected corridor for one profile. Layer names are the base layer constant
        /// plus "_" and the upper-cased profile name. When bCreateLoftSurface is true, the work
        /// ends after the united loft is drawn. Otherwise the lofts are exploded into link lines
        /// and drawn with their points. The border is added, the lines are triangulated and
        /// grouped, and the group, model and surface handles are written into the profile's XData.
        /// </summary>
        private void DrawCorridorProject(AnpProfile cProfile, List<AnpSection> cSectionsList, short nColorIndex, bool bGetIntersectsPoints, AnpModel cModelCurve, bool bCreateLoftSurface, string csLayerExt, ObjectId cLyrExtId)
        {
            ObjectId idLayer;
            // For a profile named "asse1" this yields LayerCorridor + "_ASSE1". Clearing it
            // afterwards stops a rerun from stacking new entities on old ones.
            string csLayerCorridor = AnpCommon.LayerCorridor + "_" + cProfile.Name.ToUpper();
            AnpLayerMng.Create(csLayerCorridor, true, null, false, out idLayer);
            AnpLayerMng.Clear(csLayerCorridor);

            // disegna in proiezione il corridor

            List<AnpLine> cVincles = new List<AnpLine>();

            // The links, points and border layers follow the same naming rule, each with its own
            // base constant.
            ObjectId idLayerVincoli, idLayerBordoProg, idLayerPunti;
            string csLAyerLinkCorridor = AnpCommon.LayerCorridorVincoli + "_" + cProfile.Name.ToUpper();
            AnpLayerMng.Create(csLAyerLinkCorridor, true, null, false, out idLayerVincoli);
            AnpLayerMng.Clear(csLAyerLinkCorridor);

            string csLayerCorridorPunti = AnpCommon.LayerCorridorPunti + "_" + cProfile.Name.ToUpper();
            AnpLayerMng.Create(csLayerCorridorPunti, true, null, false, out idLayerPunti);
            AnpLayerMng.Clear(csLayerCorridorPunti);

            string csLayerBordoProg = AnpCommon.LayerBordoProg + "_" + cProfile.Name.ToUpper();
            AnpLayerMng.Create(csLayerBordoProg, true, null, false, out idLayerBordoProg);
            // The border layer itself is not cleared; only the entities of the profile's
            // BordoProjGroupId group are cleared.
            AnpGroupMng.ClearGroup(cProfile.BordoProjGroupId);

            List<AnpLine> cVincl;
            // Passing !bCreateLoftSurface makes the helper explode the lofts into lines when no
            // loft surface is wanted. Otherwise it unites them, and cVincl comes back empty.
            DrawSurfaceProjLoft(cProfile, cSectionsList, !bCreateLoftSurface, csLayerCorridor, out cVincl);
            cVincles.AddRange(cVincl);
            if (!bCreateLoftSurface)
            {
                // Without link lines there is nothing to triangulate, so the method returns before
                // any group, model or XData is written.
                if (cVincles.Count == 0)
                {
                    return;
                }


                foreach (AnpLine oLV in cVincles)
                {
                    AnpPromptMng.DrawLine(oLV.PointStart, oLV.PointEnd, csLAyerLinkCorridor);
                }

                List<Point3d> cPoints;
                // The points are taken from the link lines by AnpPolylineMng.GetPoints3dFromLines
                // and drawn as separate point entities on the points layer.
                cPoints = AnpPolylineMng.GetPoints3dFromLines(cVincles);
                foreach (Point3d oLV in cPoints)
                {
                    AnpPromptMng.DrawPoint(oLV, csLayerCorridorPunti);
                }

                List<AcadEntity> cEntitiesList = new List<AcadEntity>();

                /*
                  disegna il bordo della progettazione
                */
                AnpBorder cBordo;
                List<Point3d> cPointsSect2;
                List<Point3d> cPointsSect;
                // Draws the design border on the border layer and appends its entities to
                // cEntitiesList. It also returns two lists of section points.
                cBordo = DrawBorderSectionsProj(cModelCurve, cProfile, cSectionsList, csLayerBordoProg, ref cEntitiesList, true, bGetIntersectsPoints, "", out cPointsSect, out cPointsSect2);
                // When the second point list is empty, the first one takes its place.
                if (cPointsSect2.Count == 0)
                {
                    cPointsSect2 = cPointsSect;
                }

                AnpTerrainMng cSurfMng = new AnpTerrainMng();

                List<AnpBorder> cBordersList = new List<AnpBorder>();

                cPoints.Clear();
                cPointsSect2.Clear();
                // cBordersList starts empty and is passed on to SaveSurface below. cEntitiesList
                // already holds the border entities and is passed by ref.
                cSurfMng.Triangulate(csLayerCorridor, nColorIndex, cPoints, cVincles, cPointsSect2, false, cBordersList, 250, true, ref cEntitiesList, true, false, false);

                // The group gathers every entity collected in cEntitiesList under the profile
                // group name plus "_CORRIDOR".
                AcadGroup oGroup = AnpGroupMng.CreateGroup(cProfile.GroupName + "_CORRIDOR", cEntitiesList);
                long nHandle;
                AnpPromptMng.GetHandleByObjectId((oGroup as AcadObject).ObjectID, out nHandle);
                ObjectId oGroupId = new ObjectId(new IntPtr((oGroup as AcadObject).ObjectID));

                // The group handle is stored as decimal text so the group can be found again from
                // the profile.
                Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_CORRIDORGPID", nHandle.ToString());

                ObjectId objIdCorridor;
                AnpLayerMng.GetLayerObjectId(csLayerCorridor, out objIdCorridor);
                // Tags the corridor layer under the "VIRTUAL" application, with its own name in
                // OTHERSURFACE and an empty OTHERSURFACEDETAIL.
                Program.AnpDocument.Database.SetXData(objIdCorridor, "VIRTUAL", "OTHERSURFACE", csLayerCorridor);

                Program.AnpDocument.Database.SetXData(objIdCorridor, "VIRTUAL", "OTHERSURFACEDETAIL", "");

                string csName = ZenriTra.Properties.AnpCustomResource.lblSurfaceProj + " " + cProfile.Name;
                // These layers make up the saved model: points, links, border and corridor, plus
                // the external layer when one was given.
                List<AnpLayer> cLayers = new List<AnpLayer>();
                cLayers.Add(new AnpLayer(csLayerCorridorPunti, idLayerPunti));
                cLayers.Add(new AnpLayer(csLAyerLinkCorridor, idLayerVincoli));
                cLayers.Add(new AnpLayer(csLayerBordoProg, idLayerBordoProg));
                cLayers.Add(new AnpLayer(csLayerCorridor, idLayer));
                if (cLyrExtId != ObjectId.Null)
                    cLayers.Add(new AnpLayer(csLayerExt, cLyrExtId));

                long nSurfModelHandle = 0;
                // A new model is created when the profile has none or the old one was erased.
                // Otherwise the existing model is overwritten and its handle read back, so
                // nSurfModelHandle holds a handle either way.
                if (cProfile.CorridorModelId.IsNull || cProfile.CorridorModelId.IsErased)
                {
                    AnpModelMng.CreateModel(csName, cLayers, out nSurfModelHandle);
                }
                else
                {
                    AnpModelMng.SaveModel(csName, cLayers, cProfile.CorridorModelId);
                    AnpPromptMng.GetHandleByObjectId(cProfile.CorridorModelId, out nSurfModelHandle);
                }



                Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_CORRIDORMODELID", nSurfModelHandle.ToString());

                // idSurface starts as the profile's current surface and is passed by ref, so its
                // handle is read only after SaveSurface may have replaced it.
                ObjectId idSurface = cProfile.CorridorId;
                cSurfMng.SaveSurface(ref idSurface, csName, -1, csLayerCorridor, cEntitiesList, nSurfModelHandle, nColorIndex, "", 80, false, false, cBordo, cBordersList, true, false, true);
                AnpPromptMng.GetHandleByObjectId(idSurface, out nHandle);
                Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_CORRIDORID", nHandle.ToString());

            }

        }


        /// <summary>
        /// Fills the space between each pair of neighbouring sections with 3D faces. A sub-polyline
        /// in the earlier section is joined to the first one in the later section that carries the
        /// same ANP_SECTION_POLYPROJ value. Each distinct value gets its own layer, whose name is
        /// added to cLayersList.
        /// </summary>
        private void DrawCorridor(AnpProfile cProfile, List<AnpSection> cSectionsList, short nColorIndex, ref List<AcadEntity> cEntitiesList, bool bDrawPolyProj, out List<string> cLayersList)
        {

            cLayersList = new List<string>();

            // GetAllElementsSections returns a table keyed by the section object, holding the ids
            // of that section's entities.
            Hashtable cHtSectionsAll = GetAllElementsSections(cSectionsList);

            // Maps each tag value to its layer name across all section pairs, so the same
            // sub-element lands on one layer along the whole corridor.
            Hashtable cHtElements = new Hashtable();

            Hashtable cHtSubElementsPrevSect = new Hashtable();

            int numElement = 0;

            // Starts at 1 to pair section i-1 with section i; with fewer than two sections nothing
            // is drawn.
            for (int i = 1; i < cSectionsList.Count; i++)
            {
                AnpSection cPrevSection = cSectionsList[i - 1];
                List<ObjectId> cPrevList = (List<ObjectId>)cHtSectionsAll[cPrevSection];

                AnpSection cActSection = cSectionsList[i];
                List<ObjectId> cActList = (List<ObjectId>)cHtSectionsAll[cActSection];

                string csData;

                foreach (ObjectId entId in cPrevList)
                {
                    // The section's main projected polyline is skipped unless bDrawPolyProj asks
                    // for it.
                    if (!bDrawPolyProj)
                    {
                        if (entId == cPrevSection.PolylineProjId)
                        {
                            continue;
                        }
                    }

                    Program.AnpDocument.Database.GetXData(entId, AnpCommon.AppXDataName, "ANP_SECTION_POLYPROJ", out csData);
                    if (!String.IsNullOrEmpty(csData))
                    {
                        // The tag is copied because csData is overwritten by the inner loop's
                        // XData reads before the comparison.
                        string cs = csData;
                        DBObject oEnt;
                        AnpPromptMng.GetEntityById(entId, out oEnt);

                        // nColorIndex is this method's parameter, passed by ref. A colour set for
                        // one sub-element therefore carries over to later ones that do not set
                        // their own.
                        GetSubElementColorIndex(entId, oEnt, ref nColorIndex);

                        string csLayerName = GetSubElementLayerName(cProfile.Name, entId, csData, ref numElement, nColorIndex, ref cHtElements, ref cLayersList);

                        List<Point2d> cPoints = AnpPolylineMng.GetPoints2DFromPolyline(oEnt);
                        if (cPoints.Count == 0)
                        {
                            continue;
                        }

                        // The search stops at the first entity with the same tag, so each entity
                        // of the earlier section is joined to at most one entity of the later
                        // section.
                        foreach (ObjectId oTempId in cActList)
                        {
                            if (!bDrawPolyProj)
                            {
                                if (oTempId == cActSection.PolylineProjId)
                                {
                                    continue;
                                }
                            }

                            Program.AnpDocument.Database.GetXData(oTempId, AnpCommon.AppXDataName, "ANP_SECTION_POLYPROJ", out csData);
                            if (!String.IsNullOrEmpty(csData))
                            {
                                string cs2 = csData;
                                List<Point2d> cPoints2 = AnpPolylineMng.GetPoints2DFromPolyline(oTempId);
                                if (cPoints2.Count == 0)
                                {
                                    continue;
                                }

                                if (cs == cs2)
                                {
                                    DrawSurface(csLayerName, cPoints, cPoints2, cPrevSection, cActSection, ref cEntitiesList, cProfile.Sections.ScaleXDraw, cProfile.Sections.ScaleYDraw);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Changes the colour only for sub-polylines whose ANP_SECTION_POLYPROJNAME XData exists
        /// and is not "POLYPROJ"; all others leave nColorIndex as it is.
        /// </summary>
        private void GetSubElementColorIndex(ObjectId cPolyId, DBObject cPolyEnt, ref short nColorIndex)
        {
            string csName;

            if (Program.AnpDocument.Database.GetXData(cPolyId, AnpCommon.AppXDataName, "ANP_SECTION_POLYPROJNAME", out csName))
            {
                if (csName != "POLYPROJ")
                {
                    nColorIndex = (short)(cPolyEnt as Entity).ColorIndex;
                    // ColorIndex 256 means ByLayer in AutoCAD, which is not a usable layer colour
                    // here, so the fixed index 52 replaces it.
                    if (nColorIndex == 256)
                    {
                        nColorIndex = 52;
                    }

                    string csData;
                    // An explicit colour in XData overrides the entity colour. Convert.ToInt16
                    // throws if the stored text is not a whole number in the Int16 range.
                    if (Program.AnpDocument.Database.GetXData(cPolyId, AnpCommon.AppXDataName, "ANP_SECTION_POLYPROJCOLOR", out csData))
                    {
                        nColorIndex = Convert.ToInt16(csData);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the layer for a tag value, creating it on first sight. Later calls with the same
        /// value get the cached name and create nothing.
        /// </summary>
        private string GetSubElementLayerName(string cProfileName, ObjectId cPolyId, string csData, ref int numElement, short nColorIndex, ref Hashtable cHtElements, ref List<string> cLayersList)
        {
            string cs = AnpCommon.LayerCorridor;
            if (cHtElements.Contains(csData))
            {
                cs = cHtElements[csData].ToString();
            }
            else
            {
                // The counter grows for every new tag, named or not. If a named tag comes first
                // and an unnamed one second, the second gets LayerCorridor + "2", with no
                // underscore.
                numElement = numElement + 1;
                string csName;
                if (Program.AnpDocument.Database.GetXData(cPolyId, AnpCommon.AppXDataName, "ANP_SECTION_POLYPROJNAME", out csName))
                {
                    if (csName == "POLYPROJ")
                    {
                        cs = cs + "_" + cProfileName.ToUpper();
                    }
                    else
                    {
                        // Two tags with the same name map to the same layer name. That name is
                        // then added to cLayersList once for each tag.
                        cs = cs + "_" + csName.ToUpper();
                    }

                }
                else
                {
                    cs = cs + numElement.ToString();
                }
                cHtElements.Add(csData, cs);

                ObjectId idLayer;
                // Create is followed by Modify so that a layer left from an earlier run also takes
                // the current colour.
                AnpLayerMng.Create(cs, true, Color.FromColorIndex(ColorMethod.ByLayer, nColorIndex), false, out idLayer);
                AnpLayerMng.Modify(cs, false, false, Color.FromColorIndex(ColorMethod.ByLayer, nColorIndex));

                cLayersList.Add(cs);
            }
            return cs;
        }

        /// <summary>
        /// Draws a point and a height label for each projected vertex of the selected sections.
        /// Every entity is appended to cEntities.
        /// </summary>
        public void DrawPointsSectionsProj(AnpProfile cProfile, List<AnpSection> cSectionsList, string csLayer, string csLayerQuote, bool bGetBorderPoint, ref List<AcadEntity> cEntities)
        {
            for (int i = 0; i < cSectionsList.Count; i++)
            {
                AnpSection cSection = cSectionsList[i];
                // When bGetBorderPoint is false, the first and last sections and the end vertices
                // of each polyline are skipped. Five sections of four vertices then give sections
                // 1–3 with vertices 1–2, which is six points.
                if (!(!bGetBorderPoint && (i == 0 || i == cSectionsList.Count - 1)))
                {
                    // Sections whose projected polyline is missing or erased contribute nothing.
                    if (cSection.PolylineProjId.IsValid && !cSection.PolylineProjId.IsErased)
                    {
                        List<Point2d> cPointsProj = AnpPolylineMng.GetPointsFromPolyline(cSection.PolylineProjId);

                        List<Point3d> cPoints = new List<Point3d>();
                        for (int y = 0; y < cPointsProj.Count; y++)
                        {
                            if (bGetBorderPoint || !(y == 0 || y == cPointsProj.Count - 1))
                            {
                                Point2d pointPline = cPointsProj[y];

                                Point3d point1 = TransferSectPointOnPlan(pointPline, cSection, cProfile.Sections.ScaleXDraw, cProfile.Sections.ScaleYDraw);

                                AcadPoint oPoint = AnpPromptMng.DrawPoint(point1, csLayer);
                                cEntities.Add(oPoint);
                                cPoints.Add(point1);

                                // The label shows Z rounded to two decimals, so 105.4567 becomes
                                // 105.46.
                                AcadText oText = AnpPromptMng.DrawText(Math.Round(point1.Z, 2).ToString(), point1, 1, csLayerQuote);

                                cEntities.Add(oText);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies the same section and vertex filter as DrawPointsSectionsProj but only collects
        /// the plan points, drawing nothing.
        /// </summary>
        public void GetPointsSectionsProj(AnpProfile cProfile, List<AnpSection> cSectionsList, bool bGetBorderPoint, out List<Point3d> cPointsProj)
        {
            cPointsProj = new List<Point3d>();
            for (int i = 0; i < cSectionsList.Count; i++)
            {
                AnpSection cSection = cSectionsList[i];
                if (!(!bGetBorderPoint && (i == 0 || i == cSectionsList.Count - 1)))
                {
                    if (cSection.PolylineProjId.IsValid && !cSection.PolylineProjId.IsErased)
                    {
                        List<Point2d> cPoints = AnpPolylineMng.GetPointsFromPolyline(cSection.PolylineProjId);

                        for (int y = 0; y < cPoints.Count; y++)
                        {
                            if (bGetBorderPoint || !(y == 0 || y == cPoints.Count - 1))
                            {
                                Point2d pointPline = cPoints[y];
                                Point3d point1 = TransferSectPointOnPlan(pointPline, cSection, cProfile.Sections.ScaleXDraw, cProfile.Sections.ScaleYDraw);
                                cPointsProj.Add(point1);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Pairs inner vertices of one section with vertices of the next by direction, returning
        /// one line per pair found.
        /// </summary>
        private List<AnpLine> GetVincles(List<Point2d> cPointspoly1, List<Point2d> cPointspoly2, AnpSection cSection1, AnpSection cSection2, double dScaleX, double dScaleY)
        {
            List<AnpLine> cLines = new List<AnpLine>();
            List<Point3d> cPointsSect = new List<Point3d>();
            for (int i = 0; i < cPointspoly1.Count; i++)
            {
                Point2d pointPline1 = cPointspoly1[i];
                Point3d point1 = TransferSectPointOnPlan(pointPline1, cSection1, dScaleX, dScaleY);
                cPointsSect.Add(point1);
            }

            List<Point3d> cPointsSect2 = new List<Point3d>();
            for (int i = 0; i < cPointspoly2.Count; i++)
            {
                Point2d pointPline2 = cPointspoly2[i];
                Point3d point2 = TransferSectPointOnPlan(pointPline2, cSection2, dScaleX, dScaleY);
                cPointsSect2.Add(point2);
            }

            // If the second section has no points, no line can be matched.
            if (cPointsSect2.Count == 0)
            {
                return cLines;
            }

            // A reference point derived from section 1's line by AnpUtil.GetLineExtention with 100
            // anchors all angle measurements.
            Point3d cPRifSect1 = AnpUtil.GetLineExtention(cSection1.SectionLine.StartPoint, cSection1.SectionLine.EndPoint, 100);

            // The angle measured between the two axis points around the reference point is the
            // target each pair must match.
            double dAngleSect = AnpUtil.GetAngleFromTwoLine(cSection2.AssePointLine, cSection1.AssePointLine, cPRifSect1);

            for (int i = 0; i < cPointsSect.Count; i++)
            {
                Point3d cPointSort1 = cPointsSect[i];
                // The end vertices of section 1 never get a line, so the result has at most
                // Count-2 lines.
                if (i == 0 || i == cPointsSect.Count - 1)
                {
                    continue;
                }

                Point3d cPointSort2;
                if (GetPointCorrisp(cPointsSect2, cPointSort1, dAngleSect, cPRifSect1, out cPointSort2))
                {
                    AnpLine cLine = new AnpLine(cPointSort1, cPointSort2);
                    cLines.Add(cLine);
                }
            }
            return cLines;
        }

        /// <summary>
        /// Chooses the point of cPointsSect2 whose angle from cPoint1 around cPRif is closest to
        /// dAngle. It returns true only if the difference is below 0.06. For example, with a target
        /// of 0.50 and candidates at 0.52, 0.47 and 0.90, the differences are 0.02, 0.03 and 0.40,
        /// so the first candidate wins and the result is true.
        /// </summary>
        private bool GetPointCorrisp(List<Point3d> cPointsSect2, Point3d cPoint1, double dAngle, Point3d cPRif, out Point3d cP)
        {
            cP = Point3d.Origin;
            // Starting at 3.14 means a candidate differing by that much or more is never chosen.
            // With no choice, cP stays at the origin and the result is false.
            double dAngleMin = 3.14;
            for (int i = 0; i < cPointsSect2.Count; i++)
            {
                Point3d cPoint2 = cPointsSect2[i];
                double dAngle1 = AnpUtil.GetAngleFromTwoLine(cPoint2, cPoint1, cPRif);
                // The strict comparison keeps the earliest candidate when two are equally close.
                if (Math.Abs(dAngle1 - dAngle) < dAngleMin)
                {
                    dAngleMin = Math.Abs(dAngle1 - dAngle);
                    cP = cPoint2;
                }
            }
            if (dAngleMin < 0.06)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Maps a chain of points onto one section's plan and links consecutive points, so n points
        /// give n-1 lines and fewer than two give none.
        /// </summary>
        private List<AnpLine> GetVincles(List<Point3d> cPointspoly1, AnpSection cSection1, double dScaleX, double dScaleY)
        {
            List<AnpLine> cLines = new List<AnpLine>();
            for (int i = 1; i < cPointspoly1.Count; i++)
            {

                Point3d p3_1 = cPointspoly1[i - 1];
                Point3d p3_2 = cPointspoly1[i];

                // Z is dropped because X and Y are read as section-drawing coordinates.
                Point2d p2_1 = new Point2d(p3_1.X, p3_1.Y);
                Point2d p2_2 = new Point2d(p3_2.X, p3_2.Y);

                Point3d point1 = TransferSectPointOnPlan(p2_1, cSection1, dScaleX, dScaleY);
                Point3d point2 = TransferSectPointOnPlan(p2_2, cSection1, dScaleX, dScaleY);
                AnpLine cLine = new AnpLine(point1, point2);
                cLines.Add(cLine);
            }
            return cLines;
        }
        /// <summary>
        /// Rebuilds each section's projected polyline as a temporary 3D polyline and lofts it
        /// against the previous one. It then explodes the lofts into lines when bGetVinclesOnly is
        /// true, or unites them on csLayerName otherwise.
        /// </summary>
        public void DrawSurfaceProjLoft(AnpProfile cProfile, List<AnpSection> cSectionsList, bool bGetVinclesOnly, string csLayerName, out List<AnpLine> cVinclesList)
        {
            cVinclesList = new List<AnpLine>();
            List<ObjectId> cLoftsList = new List<ObjectId>();

            ObjectId idPrevPoly = ObjectId.Null;

            int nSectionCount = cSectionsList.Count;

            // A closed alignment, where the first and last axis points lie within 0.001, gets its
            // last section replaced by the first. This changes the caller's list, but the count
            // stays nSectionCount.
            if (nSectionCount > 1 && cSectionsList[0].AssePointLine.DistanceTo(cSectionsList[nSectionCount - 1].AssePointLine) <= 0.001)
            {
                cSectionsList.RemoveAt(nSectionCount - 1);
                cSectionsList.Add(cSectionsList[0]);
            }

            for (int i = 0; i < nSectionCount; i++)
            {
                AnpSection cSection = cSectionsList[i];
                // A missing polyline resets the chain, so no loft spans the gap across that
                // section.
                if (!cSection.PolylineProjId.IsValid || cSection.PolylineProjId.IsErased)
                {
                    idPrevPoly = ObjectId.Null;
                    continue;
                }

                List<Point2d> cPointsProj = AnpPolylineMng.GetPointsFromPolyline(cSection.PolylineProjId);
                if (cPointsProj.Count > 1)
                {
                    // Reverses the vertices when needed so that X grows from first to last, giving
                    // every loft profile the same direction.
                    if (cPointsProj[0].X > cPointsProj[cPointsProj.Count - 1].X)
                    {
                        cPointsProj = AnpUtil.InvertList(cPointsProj);
                    }
                }

                // converto da path poly in 3d polyline
                List<Point3d> cPointsSect = new List<Point3d>();
                Point2d cPrevPoint = Point2d.Origin;
                for (int g = 0; g < cPointsProj.Count; g++)
                {
                    Point2d pointPline = cPointsProj[g];
                    // When only lines are wanted, a vertex whose X is not past the previous,
                    // already shifted X is moved to that X plus 0.001. For example, X values 5, 5
                    // become 5, 5.001.
                    if (bGetVinclesOnly && pointPline.X <= cPrevPoint.X && g > 0)
                    {
                        pointPline = new Point2d(pointPline.X + 0.001, pointPline.Y);
                    }

                    Point3d point1 = TransferSectPointOnPlan(pointPline, cSection, cProfile.Sections.ScaleXDraw, cProfile.Sections.ScaleYDraw);
                    cPointsSect.Add(point1);
                    cPrevPoint = pointPline;
                }

                // The 3D polyline is drawn with an empty layer name and lasts only until it has
                // been lofted.
                Acad3DPolyline oPolyNew = AnpPromptMng.DrawPolyline3D(cPointsSect, "", false, false);
                ObjectId idPolyNew = new ObjectId(new IntPtr(oPolyNew.ObjectID));

                if (idPrevPoly != ObjectId.Null)
                {
                    ObjectId idLoft = AnpPromptMng.CreateLoftedSurface(idPrevPoly, idPolyNew, csLayerName);
                    cLoftsList.Add(idLoft);
                    // Once used, the previous polyline is deleted; the last one is deleted after
                    // the loop.
                    AnpPromptMng.DeleteEntity(idPrevPoly);
                }
                idPrevPoly = idPolyNew;
            }
            AnpPromptMng.DeleteEntity(idPrevPoly);
            if (bGetVinclesOnly)
            {
                AnpPromptMng.ExplodeLoftedSurface(cLoftsList, csLayerName, out cVinclesList);
            }
            else
            {
                AnpPromptMng.UnionLoftedSurfaces(cLoftsList, csLayerName);


            }
        }

        /// <summary>
        /// Covers the strip between two section polylines with triangular 3D faces, after swapping
        /// so that cPointspoly1 is the longer one. For example, 4 points against 2 gives two faces
        /// for the first segment and one fan face for each of the other two, so four faces in all.
        /// </summary>
        private void DrawSurface(string csLayer, List<Point2d> cPointspoly1, List<Point2d> cPointspoly2, AnpSection cSection1, AnpSection cSection2, ref List<AcadEntity> cEntitiesList, double dScaleX, double dScaleY)
        {

            if (cPointspoly1.Count < cPointspoly2.Count)
            {
                List<Point2d> cTempPline = cPointspoly1;
                cPointspoly1 = cPointspoly2;
                cPointspoly2 = cTempPline;

                AnpSection cTempSection = cSection1;
                cSection1 = cSection2;
                cSection2 = cTempSection;
            }

            DBObject oEnt;
            // If either section's LineId is not a Line entity, nothing is drawn.
            AnpPromptMng.GetEntityById(cSection1.LineId, out oEnt);
            if (!(oEnt is Line))
            {
                return;
            }
            AnpPromptMng.GetEntityById(cSection2.LineId, out oEnt);
            if (!(oEnt is Line))
            {
                return;
            }


            for (int k = 0; k < cPointspoly1.Count - 1; k++)
            {
                Point2d pointPline1 = cPointspoly1[k];
                Point2d pointPline2 = cPointspoly1[k + 1];

                Point3d point1 = TransferSectPointOnPlan(pointPline1, cSection1, dScaleX, dScaleY);
                Point3d point2 = TransferSectPointOnPlan(pointPline2, cSection1, dScaleX, dScaleY);
                if (cPointspoly2.Count > k + 1)
                {
                    Point2d pointPline3 = cPointspoly2[k];
                    Point2d pointPline4 = cPointspoly2[k + 1];

                    Point3d point3 = TransferSectPointOnPlan(pointPline3, cSection2, dScaleX, dScaleY);
                    Point3d point4 = TransferSectPointOnPlan(pointPline4, cSection2, dScaleX, dScaleY);

                    // The fourth corner repeats the first, which makes each 3D face a triangle;
                    // the pair covers the quad p1, p2, p4, p3.
                    Acad3DFace oFace = AnpPromptMng.DrawFace(csLayer, point1, point2, point3, point1);
                    cEntitiesList.Add(oFace);

                    oFace = AnpPromptMng.DrawFace(csLayer, point2, point4, point3, point2);
                    cEntitiesList.Add(oFace);
                      
                }
                else
                {
                    // Past the end of the shorter polyline, the remaining segments are fanned to
                    // its last point.
                    Point2d pointPline3 = cPointspoly2[cPointspoly2.Count - 1];
                    Point3d point3 = TransferSectPointOnPlan(pointPline3, cSection2, dScaleX, dScaleY);
                    Acad3DFace oFace = AnpPromptMng.DrawFace(csLayer, point1, point2, point3, point1);
                    cEntitiesList.Add(oFace);
                }
            }
        }

        /// <summary>
        /// Maps a section-drawing point to the plan. The horizontal offset from AssePointSection.X
        /// is laid along the section line's direction from AssePointLine and scaled by dScaleX. The
        /// height is AssePointLine.Z plus (point Y − AssePointSection.Y) × dScaleY, rounded to
        /// three decimals.
        /// </summary>
        public Point3d TransferSectPointOnPlan(Point2d cPoint1, AnpSection cSection, double dScaleX, double dScaleY)
        {

            bool bY = false;
            bool bX = false;
            // The signs of the direction come from whether X and Y grow from the section line's
            // start to its end.
            if (cSection.SectionLine.StartPoint.X < cSection.SectionLine.EndPoint.X)
            {
                bX = true;
            }
            if (cSection.SectionLine.StartPoint.Y < cSection.SectionLine.EndPoint.Y)
            {
                bY = true;
            }

            Point3d cPrevPoint = cSection.SectionLine.EndPoint;

            double dDistX = (cPoint1.X - cSection.AssePointSection.X);
            double dXEnd = Math.Abs(cPrevPoint.X - cSection.AssePointLine.X);
            double dYEnd = Math.Abs(cPrevPoint.Y - cSection.AssePointLine.Y);
            // The halving cancels when the components are divided by dInc, so only the direction
            // of end minus axis point matters. If the two coincide in plan, dInc is zero and the
            // coordinates become NaN or infinite.
            dXEnd = dXEnd / 2;
            dYEnd = dYEnd / 2;
            double dInc = Math.Sqrt(dXEnd * dXEnd + dYEnd * dYEnd);
            if (bX == false)
            {
                dXEnd = -dXEnd;
            }
            if (bY == false)
            {
                dYEnd = -dYEnd;
            }
            double dX = dXEnd * dDistX / dInc;
            dX = dX * dScaleX;
            // dScaleX scales both plan components because both come from the same horizontal
            // section distance.
            double dY = dYEnd * dDistX / dInc;
            dY = dY * dScaleX;

            // dZ plus dPlanOfPoint1 reduces to (point Y − AssePointSection.Y) × dScaleY;
            // AssePointSectionProj.Y cancels out.
            double dZ = (cSection.AssePointSectionProj.Y - cSection.AssePointSection.Y);
            dZ = dZ * dScaleY;
            double dPlanOfPoint1 = (cPoint1.Y - cSection.AssePointSectionProj.Y);
            dPlanOfPoint1 = dPlanOfPoint1 * dScaleY;
            // For example, take a line from (0,0) to (10,0), an axis point at (4,0,100),
            // AssePointSection at (50,20), the point (53,25) and scales of 1. This gives dDistX 3,
            // a direction of (1,0) and Z 105, so the result is (7,0,105).
            Point3d cPoint2 = new Point3d(cSection.AssePointLine.X + dX, cSection.AssePointLine.Y + dY, cSection.AssePointLine.Z + dZ + dPlanOfPoint1);
            cPoint2 = new Point3d(cPoint2.X, cPoint2.Y, Math.Round(cPoint2.Z, 3));

            return cPoint2;
        }

        /// <summary>
        /// Clears the profile's cut and fill areas group, but only when its id is valid and not
        /// erased.
        /// </summary>
        public void ClearAreeSterroRiporto(AnpProfile cProfile)
        {
            if (cProfile.AreeStRipGroupId.IsValid && !cProfile.AreeStRipGroupId.IsErased)
            {
                AnpGroupMng.ClearGroup(cProfile.AreeStRipGroupId);
            }
        }
        /// <summary>
        /// Same check as ClearAreeSterroRiporto, but the clearing goes through
        /// AnpGroupMng.ClearGroupTr.
        /// </summary>
        public void ClearAreeSterroRiportoTr(AnpProfile cProfile)
        {
            if (cProfile.AreeStRipGroupId.IsValid && !cProfile.AreeStRipGroupId.IsErased)
            {
                AnpGroupMng.ClearGroupTr(cProfile.AreeStRipGroupId);
            }
        }
        #endregion private metodi
    }
}
