/*
 * Builds a terrain profile and a design profile in the active AutoCAD drawing from two models
 * sampled along a path of plan points. DrawProfileAndProj copies the path and gets terrain
 * elevations, either per vertex through GetProfilePoints or at a fixed sampling interval on the
 * model's 3D faces. It then creates the layers and draws the name text and the 2D path. After that
 * it calls the drawing helpers in a fixed order, because each one consumes the terrain points,
 * lengths and Y extents that the earlier ones return. DrawProfileProjFromModel computes the design
 * line from the design model, anchored to the first drawn terrain point. Every drawn entity is
 * collected in the shared cEntitiesList and grouped at the end, while cProfile receives the new
 * polyline ids and the H1/H2 reference points.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ZenriTra.Properties;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;

namespace ZenriTra
{
    public partial class AnpProfileMng : IDisposable
    {

        /// <summary>
        /// Create Profile and Profile Proj. Draw profile From model.
        /// </summary>
        /// <param name="cProfile">anp profile</param>
        /// <param name="cModel">anp model</param>
        /// <param name="cModelProj">anp model proj</param>
        /// <param name="cPointsList">list points of line of profile</param>
        /// <param name="cPointPlot">point where draw profile</param>
        /// <param name="csProfileName">profile name</param>
        /// <param name="nColorIndex">terrain color</param>
        /// <param name="nColorProjIndex">proj color</param>
        /// <param name="bGetAxePoints">get axe points when profile proj is drawn</param>
        public bool DrawProfileAndProj(AnpProfile cProfile, AnpModel cModel, AnpModel cModelProj,
                List<AnpPoint> cPointsList, Point3d cPointPlot, String csProfileName, int nColorIndex,
                short nColorProjIndex, bool bGetAxePoints,
                ref ObjectId cScadGrId, out ObjectId cPointRefId, out List<AnpPoint> cPointsSectionsList,
                out ObjectId cPolyProfileId,
                out ObjectId cPolylineProjId, out ObjectId cPolyline2DId, ref List<string> cTxtExport)
        {
            // Out parameters are set before any early return, so a false result still leaves the
            // caller with Null ids and an empty section list.
            cPointRefId = ObjectId.Null;
            cPolyProfileId = ObjectId.Null;
            // Starts as the profile's existing 2D polyline id and is replaced only if the new 2D
            // polyline is drawn successfully.
            cPolyline2DId = cProfile.Polyline2DId;

            // The previous design polyline is deleted before any check, so even a call that
            // returns false leaves no stale design line.
            AnpPromptMng.DeleteEntity(cProfile.PolylineProjId);
            cPolylineProjId = ObjectId.Null;

            cPointsSectionsList = new List<AnpPoint>();

            // A path needs at least two points to form a segment; with fewer, nothing is drawn
            // apart from the deletion above.
            if (cPointsList.Count < 2)
                return false;

            // A handle of 0 is treated as unset; an existing design model handle is never
            // overwritten here.
            if (cProfile.ModelProjHandle == 0 && cModelProj != null)
                cProfile.ModelProjHandle = cModelProj.Handle;

            // The path points are copied into new AnpPoint objects, so changes made to the working
            // list do not reach the objects in cPointsList, which is used again later for the name
            // text and the design profile.
            List<AnpPoint> cPointsList2 = new List<AnpPoint>();
            foreach (AnpPoint cPoint in cPointsList)
            {
                AnpPoint cNewPoint = new AnpPoint(cPoint.Name, cPoint.Point, cPoint.PointType);
                cNewPoint.Picchetto = cPoint.Picchetto;
                cNewPoint.ProfileSectPoint = cPoint.ProfileSectPoint;
                cPointsList2.Add(cNewPoint);
            }
            // Filled by GetProfilePoints; in the interval branch it is the point list that is
            // resampled.
            List<AnpPoint> cVertNoIntersList = null;
            bool bVertNoIntersect = false;
            List<AnpPoint> cProfilePoints;
            // carica solo i punti se campionatura per vertici
            if (!cProfile.IsIntCampionatura)
            {
                // Vertex sampling: the profile points returned by GetProfilePoints are used as
                // they are.
                if (
                        !GetProfilePoints(cProfile, cPointsList2, cModel, true, false,
                                "Creating Profile...", 1, out cProfilePoints, out cVertNoIntersList,
                                out bVertNoIntersect))
                    return false;
            }
            else
            {
                // Interval sampling still calls GetProfilePoints, but its cProfilePoints is
                // replaced below; only cVertNoIntersList and bVertNoIntersect are kept from it.
                if (
                        !GetProfilePoints(cProfile, cPointsList2, cModel, true, false,
                                "Creating Profile...", 1, out cProfilePoints, out cVertNoIntersList,
                                out bVertNoIntersect))
                    return false;

                List<Point3d> cTmpPointsList;
                AnpUtil.GetPoints(cVertNoIntersList, out cTmpPointsList);
                List<AnpPoint> cNewSectionPointsList;
                // Divides the path into plan points spaced by the Campionatura interval.
                AnpPolylineMng.SplitPoly2DArray(cProfile.Campionatura, cTmpPointsList, out cNewSectionPointsList);
                // elimino punti nel vuoto
                List<AnpEntity> cFaces;
                AnpModelMng.GetFaces3DFromModel(cModel, out cFaces);
                cProfilePoints = new List<AnpPoint>();
                foreach (AnpPoint cPoint in cNewSectionPointsList)
                {
                    // FindElevation results at or below -9999 are taken to mean no face lies under
                    // the point; such points are dropped, so the profile simply joins the
                    // neighbouring sampled points.
                    double dQuota = AnpFacesMng.FindElevation(cFaces, cPoint.Point);
                    if (!(dQuota <= -9999))
                    {
                        // Each kept point takes the face elevation as Z and is marked as a model
                        // point.
                        cPoint.Point = new Point3d(cPoint.Point.X, cPoint.Point.Y, dQuota);
                        cPoint.PointType = AnpPointType.MODELPOINT;
                        cProfilePoints.Add(cPoint);
                    }
                }
            }

            // All profile layers are created before drawing, so every entity below has its layer;
            // only the design and terrain layers get explicit colours from the parameters.
            string csLayer = AnpCommon.LayerProfili;
            ObjectId cObjLayerId1;
            AnpLayerMng.Create(csLayer, true, null, false, out cObjLayerId1);
            string csLayerProj = AnpCommon.LayerProfiliProj;
            Color cLayerColor1 = Color.FromColorIndex(ColorMethod.ByColor, nColorProjIndex);
            AnpLayerMng.Create(csLayerProj, true, cLayerColor1, false, out cObjLayerId1);
            string csLayerProfileTerr = AnpCommon.LayerProfiliTerr;
            cLayerColor1 = Color.FromColorIndex(ColorMethod.ByColor, (short)nColorIndex);
            AnpLayerMng.Create(csLayerProfileTerr, true, cLayerColor1, false, out cObjLayerId1);
            string csLayerPolyPendenze = AnpCommon.LayerProfiliPendenze;
            AnpLayerMng.Create(csLayerPolyPendenze, true, null, false, out cObjLayerId1);

            List<AcadEntity> cEntitiesList = new List<AcadEntity>();

            // disegna sui punti profilo le quote del terreno modificate
            if (cProfile.DrawProfileSections)
            {
                // GetPolySections may replace the profile points; if it returns false the sampled
                // points are kept.
                List<Point3d> ptArray = default;
                AnpUtil.GetPoints(cProfilePoints, out ptArray);
                if (GetPolySections(cProfile, ptArray, out List<AnpPoint> newSectionPointsList))
                    cProfilePoints = newSectionPointsList;
            }

            // Profili tracce 
            string csLayerProfileInfo = AnpCommon.LayerProfiliTracc;
            if (cPointsList.Count > 0)
            {
                // Text height is the trace font height times the plan scale, e.g. 2.5 and 100 give
                // 250.
                double dTxtHeight = cProfile.Sections.FontHeightTracce * cProfile.Sections.ScalePlanimetria;
                AcadText text = AnpPromptMng.DrawText(csProfileName.ToUpper(), cPointsList[0].Point,
                        dTxtHeight,
                        csLayerProfileInfo);
                cEntitiesList.Add((AcadEntity)text);

                // aggiungo xdata
                ObjectId cTextId = new ObjectId(new IntPtr(text.ObjectID));
                Program.AnpDocument.Database.SetXData(cTextId, AnpCommon.AppXDataName,
                        "ANP_PROFILE_TEXTNAME", cProfile.Name);
                
            }
            // 2D
            List<Point3d> cTmpPoints;
            AnpUtil.GetPoints(cProfilePoints, out cTmpPoints);
            string csLayer2D = AnpCommon.LayerProfiliTracc2D;
            AnpLayerMng.Create(csLayer2D, true, null, true, out cObjLayerId1);
            // The old 2D path is deleted before the new one is drawn; if drawing fails the method
            // returns false and the profile keeps its old id.
            AnpPromptMng.DeleteEntity(cProfile.Polyline2DId);
            if (AnpPromptMng.DrawPolyline(cTmpPoints, csLayer2D, out cPolyline2DId) != AnpCommon.Status.Ok)
                return false;
            cProfile.Polyline2DId = cPolyline2DId;
            // Reports when some path vertices found no intersection with the model.
            if (bVertNoIntersect)
                AnpPromptMng.EditorWriteMessage(AnpCustomResource.msgVertNoInters);

            // A zero-length line marks the plot origin; its id is returned to the caller as
            // cPointRefId.
            AcadLine cPointPlot2dLine = AnpPromptMng.DrawLine(cPointPlot, cPointPlot, csLayer);
            cEntitiesList.Add((AcadEntity)cPointPlot2dLine);

            cPointRefId = new ObjectId(new IntPtr(cPointPlot2dLine.ObjectID));

            //DrawProfile
            List<AnpPoint> cPointsTerrList;
            List<double> cTopoDistanceList;
            double dLenProfileGr;
            double dLenProfileDecRiporto;

            // Draws the terrain profile at cPointPlot using the X/Y draw scales and returns the
            // drawn terrain points, the topographic distances and two lengths that later steps use
            // to place rows, table and box.
            DrawProfilePrinc(cProfile, csLayer, csLayerProfileTerr, cProfilePoints, cPointPlot,
                    nColorIndex, cProfile.FontSizeDraw, cProfile.ScaleYDraw, cProfile.ScaleXDraw,
                    ref cEntitiesList, out cPointsTerrList, out cTopoDistanceList, out dLenProfileGr,
                    out dLenProfileDecRiporto, out cPolyProfileId);
            cProfile.PolylineProfileId = cPolyProfileId;
            // With no drawn terrain points the method stops; the entities already drawn are not
            // grouped.
            if (cPointsTerrList.Count == 0)
                return false;

            Program.ProgressBarChanged(AnpCustomResource.msgPBDrawProfile, false, 1);
            //Progetto da modello
            DrawProfileProjFromModel(cPointPlot, cProfile, cModelProj, cPointsList, cProfilePoints,
                cPointsTerrList[0].Point, cProfile.ScaleYDraw, cProfile.ScaleXDraw, csLayerProj,
                nColorProjIndex, bGetAxePoints, cProfilePoints[0], ref cEntitiesList, out cPolylineProjId);
            Program.ProgressBarChanged(AnpCustomResource.msgPBDrawProfile, true, 4);
            
            //info profilo
            List<Point3d> cPolylineProjPoints = AnpPolylineMng.GetPoints3DFromPolyline(cPolylineProjId);
            AnpUtil.GetPoints(cPointsTerrList, out List<Point3d> cPointsTerrArray);
            cPolylineProjPoints.AddRange(cPointsTerrArray);
            // punto massimo
            Point3d cPointMaxX = AnpUtil.GetMaxPointX(cPolylineProjPoints);
            // punto minimo
            Point3d cPointMinX = AnpUtil.GetMinPointX(cPolylineProjPoints);

            // The min/max Y points returned here are passed by ref to later steps, which may
            // extend them before they are used for the box and the reference points.
            DrawProfileInfo(cProfile, csLayer, cPointsTerrList, cTopoDistanceList, cPolylineProjId, ref cEntitiesList,
                cProfile.FontSizeDraw, cProfile.HeightFincheDraw, dLenProfileDecRiporto, dLenProfileGr,
                out Point3d cPointMinY, out Point3d cPointMaxY, out double dDistMH, cPointMinX.X, cPointMaxX.X);
            Program.ProgressBarChanged(AnpCustomResource.msgPBDrawProfile, false, 1);
            
            List<Point3d> cPointCampionList;
            // The sampled design points feed both the slope details and the design info rows
            // below.
            GetPointsProjCamp(cProfile, cPolylineProjId, cPointsTerrList, out cPointCampionList);
            // pendenze e sterri e riporti
            DrawProfileProjDetails(cProfile, csLayerProj, csLayerPolyPendenze, cPolylineProjId,
                    cPointsTerrList, cProfile.FontSizeDraw, cProfile.ScaleYDraw,
                    ref cEntitiesList, cProfile.ProfiloPendenze, ref dLenProfileGr,
                    out List<double> cCatetiList, out List<Point3d> cProjPointsList, cPointCampionList);
            Program.ProgressBarChanged(AnpCustomResource.msgPBDrawProfile, false, 2);
            // aree sterri
            List<Point3d> cPoint3dPlanimList;
            // Cut and fill hatches are computed from the drawn terrain points and the design
            // points that DrawProfileProjDetails returned.
            AnpUtil.GetPoints(cPointsTerrList, out cPoint3dPlanimList);
            AnpSectionsMng anpSectMng = new AnpSectionsMng();
            anpSectMng.DrawHatchSterroRiporto(cProfile.Name,
                    cPoint3dPlanimList, cProjPointsList,
                    ref cEntitiesList, cProfile.DrawAreeStRp,
                    out List<AnpGroupPoints> cAnpGroupArea, out double dAreaSt, out double dAreaRp);
            Program.ProgressBarChanged(AnpCustomResource.msgPBDrawProfile, false, 3);
            //Altri quote e finesta
            DrawOtherFinche(cProfile, csLayer, cPointsTerrList, cTopoDistanceList, cPolylineProjId, ref cEntitiesList,
                cProfile.FontSizeDraw, cProfile.HeightFincheDraw, dLenProfileDecRiporto, dLenProfileGr,
                ref cPointMinY, ref cPointMaxY, cPointMinX.X, cPointMaxX.X);
            
            // The lists are reset, so when no design polyline exists the summary table receives
            // empty lists.
            List<double> cLatoList = new List<double>();
            cCatetiList = new List<double>();
            cTopoDistanceList = new List<double>();
            // profilo di progetto
            Point3d cFirstPoint = cPointsTerrList[0].Point;
            Point3d cLastPoint = cPointsTerrList[cPointsTerrList.Count - 1].Point;
            // Taken from the Z of the first sampled profile point, not computed as a minimum over
            // the points.
            double dQuotaMin = cProfilePoints[0].Point.Z;
            // Design info and design stakes in the plan are drawn only when a design polyline
            // exists; DrawProfileProjFromModel leaves the id Null when it has fewer than two
            // points.
            if (cPolylineProjId.IsValid && !cPolylineProjId.IsErased)
            {
                DrawProfileProjInfo(cProfile, csLayerProj, cPointCampionList, dQuotaMin, cFirstPoint, cLastPoint,
                    dDistMH, nColorProjIndex, ref cPointMinY, ref cPointMaxY, ref cEntitiesList,
                    out cCatetiList, out cLatoList, out cTopoDistanceList);

                // disegna i picchetti del profilo di progetto nella planimetria
                DrawPicchettiProjInPlan(cProfile, cPointsList, cLatoList, cTopoDistanceList, ref cEntitiesList);
            }

            // Fills cPointsSectionsList for the caller and appends section text to cTxtExport.
            DrawSectiosInProfile(cProfile, ref cEntitiesList, ref cPointMinY, ref cPointMaxY, cProfile.ScaleYDraw,
                    cPointsTerrList,
                    cProjPointsList, cProfilePoints[0].Point.Z, cFirstPoint,
                    out cPointsSectionsList, ref cTxtExport);

            // Read only after every step above has had the chance to extend the min and max Y
            // points.
            double dPointMinY = cPointMinY.Y;
            double dPointMinX = cPointMinY.X;
            double dPointMaxX = cPointMaxY.X;

            // TABELLA RIEPILOGO
            if (cProfile.DrawTableRiepilogo)
                DrawTableRiepilogo(cProfile, csLayer, cPolylineProjId, cCatetiList, cLatoList,
                    cProfile.FontSizeDraw, dPointMaxX, dLenProfileGr, csProfileName, ref cEntitiesList);

            //BOX pagina PLOT
            if (cProfile.CreateBox)
            {
                string csLayerBoxStampa = AnpCommon.LayerProfiliBoxStampa;
                Color cLayerColor = Color.FromColorIndex(ColorMethod.ByColor, 3);
                AnpLayerMng.Create(csLayerBoxStampa, true, cLayerColor, false, out cObjLayerId1);
                // The vertical gap above the profile depends on what is drawn: 100 with the table
                // and a design line, 40 with slopes and a design line, otherwise 5, multiplied by
                // ScaleX. For example, ScaleX 2 with the table gives Y = dLenProfileGr + 5 + 200.
                double dExtraSpace = 5;
                if (cProfile.DrawTableRiepilogo && cPolylineProjId.IsValid && !cPolylineProjId.IsErased)
                    dExtraSpace = 100;

                else if (cProfile.ProfiloPendenze && cPolylineProjId.IsValid &&
                        !cPolylineProjId.IsErased)
                    dExtraSpace = 40;

                Point3d cPointBox = new Point3d(dPointMinX, dLenProfileGr + 5 + dExtraSpace * cProfile.ScaleX, 0);

                // Sheet height, width and margin are scaled by ScaleX, the same factor used for
                // the box origin offset.
                double dH = cProfile.FoglioHeight * cProfile.ScaleX;
                double dL = cProfile.FoglioWidth * cProfile.ScaleX;
                double dMargineExtra = 5 * cProfile.ScaleX;
                CreateBox(cPointBox, dH, dL, dMargineExtra, csLayerBoxStampa, cProfile, ref cEntitiesList);
            }
            
            // salva i punti di riferimento profilo
            AcadPoint cProfPointH1 = AnpPromptMng.DrawPoint(cPointMinY);
            cProfile.PointH1 = cPointMinY;
            AnpPromptMng.GetHandleByObjectId(cProfPointH1.ObjectID, out long lHandle);
            Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName,
                    "ANP_PROFILE_POINTH1", lHandle.ToString());
            cEntitiesList.Add(cProfPointH1 as AcadEntity);
            
            AcadPoint cProfPointH2 = AnpPromptMng.DrawPoint(cPointMaxY);
            cProfile.PointH2 = cPointMaxY;
            AnpPromptMng.GetHandleByObjectId(cProfPointH2.ObjectID, out lHandle);
            Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName,
                    "ANP_PROFILE_POINTH2", lHandle.ToString());
            cEntitiesList.Add(cProfPointH2 as AcadEntity);

            // Grouping is the last step, so every entity added to cEntitiesList above is included in the
            // profile group.
            AcadGroup cAcadGroup = AnpGroupMng.CreateGroup(cProfile.GroupName, cEntitiesList);
            // The group id is returned through the ref parameter.
            cScadGrId = new ObjectId(new IntPtr(cAcadGroup.ObjectID));
            
            // Zooms to the whole drawing first, then to the terrain profile polyline.
            AnpPromptMng.ZoomExtents();
            AnpPromptMng.ZoomToEntity(cPolyProfileId, 40);

            Program.ProgressBarChanged(AnpCustomResource.msgPBDrawProfile, false, 4);
            Program.AnpProgressBar.SetProgressBarPrincValue(6);
            return true;
        }

        /// <summary>
        /// creazione profilo di progetto da modello
        /// </summary>
        private void DrawProfileProjFromModel(Point3d cPointPlot, AnpProfile cProfile, AnpModel cModelProj,
                List<AnpPoint> cPointsList, List<AnpPoint> cPointsProfile, Point3d cPointProfileStart,
                double dScaleY, double dScaleX, String csLayer, short nColorIndex, bool bGetAxePoints,
                AnpPoint cPointModelStart, ref List<AcadEntity> cEntitiesList, out ObjectId cPolyProjId)
        {
            // Stays Null if fewer than two design points are found.
            cPolyProjId = ObjectId.Null;
            // proietto i punti all'interno del segmento
            List<Point3d> cPointsModelList = new List<Point3d>();

            // Builds one section line per path segment, skipping SECTIONPOINT points so a segment
            // spans across them. For example, A, S, B with S a section point gives a single
            // section A–B. Each section gets an ObjectId built from the loop index i.
            Point3d cStart = cPointsList[0].Point;
            List<AnpSection> cSectionList = new List<AnpSection>();
            for (int i = 1; i < cPointsList.Count; i++)
            {
                if (cPointsList[i].PointType == AnpPointType.SECTIONPOINT)
                    continue;

                Point3d cEnd = cPointsList[i].Point;
                AnpSection cSection = new AnpSection(new ObjectId(new IntPtr(i)));
                Line cNewSectLine = new Line(cStart, cEnd);
                cSection.SectionLine = cNewSectLine;
                cSectionList.Add(cSection);
                cStart = cEnd;
            }

            // estraggo i punti dei profili delle sezioni inserite
            if (!cProfile.IsIntCampionatura)
            {
                AnpSectionsMng anpSectionsMng = new AnpSectionsMng();
                // Fills a hash keyed by section with the design model points found along each
                // line; if this fails, the point list stays empty and the method returns at the
                // count check.
                if (AnpSectionsMng.GetSectionsPoints(cProfile,
                        cModelProj, ref cSectionList,
                        "Creazione Profilo di Progetto in corso...", 3,
                        false, true, true, out Hashtable cSectionPointsHash))
                {
                    // per ogni sezione salvo i punti
                    for (int i = 0; i < cSectionList.Count; i++)
                    {
                        AnpSection cSection = cSectionList[i];
                        // se è la prima
                        if (i == 0 & bGetAxePoints)
                        {
                            // e ha il punto iniziale con quota
                            if (((Curve)cSection.SectionLine).StartPoint.Z != 0)
                            {
                                cPointsModelList.Add(((Curve)cSection.SectionLine).StartPoint);
                            }
                        }

                        // salvo punti trovati della sezione
                        List<Point3d> cPointsSectionList =
                            (List<Point3d>)cSectionPointsHash[cSection];
                        // The inner loop body runs at most once: each section point is added once
                        // when cPointsProfile has two or more entries, and none are added
                        // otherwise.
                        foreach (Point3d cPoint in cPointsSectionList)
                        {
                            for (int j = 1; j < cPointsProfile.Count; j++)
                            {
                                // mi prelevo l'altezza del punto trovato
                                cPointsModelList.Add(cPoint);
                                break;
                            }
                        }

                        // Each section adds its end point, which is the next section's start, so
                        // shared vertices appear once.
                        if (bGetAxePoints)
                        {
                            if (((Curve)cSection.SectionLine).EndPoint.Z != 0)
                            {
                                cPointsModelList.Add(((Curve)cSection.SectionLine).EndPoint);
                            }
                        }
                    }
                }
            }
            else
            {
                // Interval sampling resamples the original path points, not the terrain's
                // cVertNoIntersList, and reads elevations from the design model's faces.
                List<Point3d> cTmpPoints;
                AnpUtil.GetPoints(cPointsList, out cTmpPoints);
                List<AnpPoint> cNewSectionPointsList;
                AnpPolylineMng.SplitPoly2DArray(cProfile.Campionatura, cTmpPoints, out cNewSectionPointsList);
                // elimino punti nel vuoto
                List<AnpEntity> cFaces;
                AnpModelMng.GetFaces3DFromModel(cModelProj, out cFaces);
                cPointsModelList = new List<Point3d>();
                foreach (AnpPoint cPoint in cNewSectionPointsList)
                {
                    double dQuota = AnpFacesMng.FindElevation(cFaces, cPoint.Point);
                    if (!(dQuota <= -9999))
                    {
                        cPointsModelList.Add(new Point3d(cPoint.Point.X, cPoint.Point.Y, dQuota));
                    }
                }
            }

            // disegna sui punti profilo le quote del modello
            if (cProfile.DrawProfileSections && GetPolySections(cProfile, cPointsModelList, out List<AnpPoint> cSectPointsList))
                AnpUtil.GetPoints(cSectPointsList, out cPointsModelList);

            // At least two points are needed to draw a line.
            if (cPointsModelList.Count < 2)
                return;

            // Only the first path segment that contains any points is examined. The model and
            // profile points on it are sorted along the dominant axis (X when the segment's X span
            // exceeds 0.5, otherwise Y) and reversed if the segment runs backward. If the first
            // point in travel order is a design model point, the first design point is placed with
            // direzione = -1.
            int direzione = 1;
            // cerca se i punti del modello sono in ordine inverso rispetto al tracciato
            for (int i = 1; i < cPointsList.Count; i++)
            {
                List<Point3d> cProjPointsList = new List<Point3d>();

                Point3d cStartLine = cPointsList[i - 1].Point;
                Point3d cEndLine = cPointsList[i].Point;

                foreach (Point3d cPoint in cPointsModelList)
                {
                    if (AnpUtil.PointInSegmentAndVertex(cPoint, cStartLine, cEndLine))
                        cProjPointsList.Add(cPoint);
                }

                // aggiungo punti del profilo
                foreach (AnpPoint cPoint in cPointsProfile)
                {
                    if (AnpUtil.PointInSegmentAndVertex(cPoint.Point, cStartLine, cEndLine))
                        cProjPointsList.Add(cPoint.Point);
                }

                if (cProjPointsList.Count == 0)
                    continue;

                // se il segmento non è nord-sud
                if (Math.Abs(cStartLine.X - cEndLine.X) > 0.5)
                {
                    cProjPointsList.Sort((p1, p2) => p1.X.CompareTo(p2.X));
                }
                else
                {
                    cProjPointsList.Sort((p1, p2) => p1.Y.CompareTo(p2.Y));
                }

                bool bSwap = false;
                // Segments running toward decreasing X, or nearly vertical and running toward
                // decreasing Y, have their sorted points reversed so that the list follows the
                // path from start to end.
                if (Math.Abs(cStartLine.X - cEndLine.X) > 0.5)
                    bSwap = cStartLine.X > cEndLine.X;
                else
                    bSwap = cStartLine.Y > cEndLine.Y;

                if (bSwap)
                {
                    List<Point3d> cAnpPointsSwap = new List<Point3d>();
                    for (int k = cProjPointsList.Count - 1; k >= 0; k--)
                    {
                        cAnpPointsSwap.Add(cProjPointsList[k]);
                    }

                    cProjPointsList = cAnpPointsSwap;
                }

                foreach (Point3d cPoint in cPointsModelList)
                {
                    if (cProjPointsList[0] == cPoint)
                    {
                        direzione = -1;
                        break;
                    }
                }

                break;
            }

            // profilo modello, aggiungo solo i punti del profilo di progetto visibili
            Point3d cPrevPointPlot = cPointsModelList[0];
            double dDeltaZ = cPointModelStart.Point.Z - cPrevPointPlot.Z;
            double dQuotaPunto = cPointProfileStart.Y - (dDeltaZ / dScaleY);
            double dDeltaX = new Line(new Point3d(cPointModelStart.Point.X, cPointModelStart.Point.Y, 0),
                    new Point3d(cPrevPointPlot.X, cPrevPointPlot.Y, 0)).Length;
            double dCoordX = cPointProfileStart.X + ((dDeltaX / dScaleX) * direzione);
            double dCoordZ = 0;
            Point3d cNewPoint = new Point3d(dCoordX, dQuotaPunto, dCoordZ);
            // creo la lista dei punti del profilo
            List<Point3d> cPointsProfList = new List<Point3d>();

            cPointsProfList.Add(cNewPoint);
            // inserisco i punti del modello
            for (int k = 1; k < cPointsModelList.Count; k++)
            {
                Point3d cModelPoint = cPointsModelList[k];
                if (cPrevPointPlot.X == cModelPoint.X && cPrevPointPlot.Y == cModelPoint.Y)
                    continue;

                dDeltaZ = cPrevPointPlot.Z - cModelPoint.Z;
                dQuotaPunto = cNewPoint.Y - (dDeltaZ / dScaleY);
                dDeltaX = new Line(new Point3d(cPrevPointPlot.X, cPrevPointPlot.Y, 0),
                        new Point3d(cModelPoint.X, cModelPoint.Y, 0)).Length;
                dCoordX = cNewPoint.X + (dDeltaX / dScaleX);
                dCoordZ = 0;
                Point3d cResPoint = new Point3d(dCoordX, dQuotaPunto, dCoordZ);
                cNewPoint = cResPoint;
                cPointsProfList.Add(cResPoint);
                cPrevPointPlot = cModelPoint;
            }


            // The COM polyline's ObjectID is wrapped as a managed ObjectId and returned as the
            // design polyline id.
            if (cPointsProfList.Count > 1)
            {
                // disegno profilo progetto da modello
                AcadPolyline cPolyline = AnpPromptMng.DrawPolyline(cPointsProfList, csLayer, nColorIndex, false);
                cPolyProjId = new ObjectId(new IntPtr(cPolyline.ObjectID));
            }
        }
    }
}
