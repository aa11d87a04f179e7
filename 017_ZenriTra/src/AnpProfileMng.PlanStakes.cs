/*
 * Builds plan and profile drawing content for a profile: numbered stake labels and vertex markers
 * along a list of points, resampling of a project polyline at the profile stations, section-line
 * intersections that produce the "v"-named vertices the vertex markers look for, a double-bordered
 * frame with tick marks, and a profile drawn from 3D polylines with a distance baseline
 * underneath. Most routines come in pairs: one calls the plain AnpPromptMng/AnpLayerMng helpers,
 * the other a OneTr or Tr helper given an explicit Database and Transaction or the ones held in
 * AnpTransactionMng. Drawing methods other than DrawProfileFrom3dPoly append each created COM
 * entity to a caller-owned list passed by ref. GetPolySections names vertex hits "v1", "v2" and so
 * on, and the vertex pass of DrawPicchettiInPlan selects points whose Name contains "v".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Net;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json.Linq;
using ICSharpCode.SharpZipLib.Zip;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;

namespace ZenriTra
{
    public partial class AnpProfileMng : IDisposable
    {
        /// <summary>
        /// Labels the points of cPointsModelList in plan in two independent passes, each gated by
        /// its own profile flag. Stake labels use the point's 1-based position in the list as their
        /// text, so numbering keeps gaps where points were skipped: with HeightPicchetti 2 and
        /// points at X 0, 1.5 and 3, the labels read 1 and 3. Entities are appended to
        /// cEntitiesList in drawing order: number, point, elevation for each stake.
        /// </summary>
        private void DrawPicchettiInPlan(AnpProfile cProfile, List<AnpPoint> cPointsModelList,
            ref List<Autodesk.AutoCAD.Interop.Common.AcadEntity> cEntitiesList)
        {
            //Direzioni
            if (cProfile.DrawPicchettiPlan == true)
            {
                // VperfiId is overwritten by every Create call and is not read afterwards; only
                // the layer creation matters here, and all three layers get magenta.
                ObjectId VperfiId;
                String LaySez = AnpCommon.LayerPicchettiPlan;
                Autodesk.AutoCAD.Colors.Color col = Autodesk.AutoCAD.Colors.Color.FromColor(System.Drawing.Color.Magenta);
                AnpLayerMng.Create(LaySez, true, col, false, out VperfiId);
                String LaySezQuota = AnpCommon.LayerPicchettiPlan + "_QUOTE";
                AnpLayerMng.Create(LaySezQuota, true, col, false, out VperfiId);
                String LaySezPunti = AnpCommon.LayerPicchettiPlanPunti;
                AnpLayerMng.Create(LaySezPunti, true, col, false, out VperfiId);
                // Holds the last point that received a label; spacing is measured from it, not
                // from the preceding list point, so a run of closely spaced points is thinned
                // until labelled points are at least HeightPicchetti apart in plan.
                AnpPoint cLastPointPicchetto = null;
                // i is 1-based only to produce the label text; the list is read at i - 1. An empty
                // list draws nothing beyond the layers.
                for (int i = 1; i <= cPointsModelList.Count; i++)
                {
                    AnpPoint anpPoint = cPointsModelList[i - 1];
                    // The first point is always labelled, which seeds cLastPointPicchetto for the
                    // spacing test; the else branch draws exactly the same entities once that test
                    // passes.
                    if (cLastPointPicchetto == null)
                    {
                        Autodesk.AutoCAD.Interop.Common.AcadText text = AnpPromptMng.DrawText(i.ToString(), anpPoint.ProfileSectPoint,
                            cProfile.HeightPicchetti, LaySez);
                        cEntitiesList.Add(text as Autodesk.AutoCAD.Interop.Common.AcadEntity);
                        cLastPointPicchetto = anpPoint;
                        Autodesk.AutoCAD.Interop.Common.AcadPoint point = AnpPromptMng.DrawPoint(anpPoint.ProfileSectPoint, LaySezPunti);
                        cEntitiesList.Add(point as Autodesk.AutoCAD.Interop.Common.AcadEntity);
                        // The elevation label sits one text height below the stake number at the
                        // same X and shows Z with two decimals, so Z 123.456 becomes 123.46,
                        // written with the current culture's decimal separator.
                        Point3d pt1PosQuota = new Point3d(anpPoint.ProfileSectPoint.X, anpPoint.ProfileSectPoint.Y - cProfile.HeightPicchetti, anpPoint.ProfileSectPoint.Z);
                        text = AnpPromptMng.DrawText(anpPoint.ProfileSectPoint.Z.ToString("f2"), pt1PosQuota, cProfile.HeightPicchetti, LaySezQuota);
                        cEntitiesList.Add(text as Autodesk.AutoCAD.Interop.Common.AcadEntity);
                    }
                    else
                    {
                        // Uses the text height as the minimum plan distance between labelled
                        // points; a point exactly HeightPicchetti away is still labelled because
                        // the test is strictly less-than.
                        if (AnpUtil.GetDistance2d(anpPoint.ProfileSectPoint, cLastPointPicchetto.ProfileSectPoint) < cProfile.HeightPicchetti)
                        {
                            continue;
                        }
                        else
                        {
                            Autodesk.AutoCAD.Interop.Common.AcadText text = AnpPromptMng.DrawText(i.ToString(), anpPoint.ProfileSectPoint,
                                cProfile.HeightPicchetti, LaySez);
                            cEntitiesList.Add(text as Autodesk.AutoCAD.Interop.Common.AcadEntity);
                            cLastPointPicchetto = anpPoint;
                            Autodesk.AutoCAD.Interop.Common.AcadPoint point = AnpPromptMng.DrawPoint(anpPoint.ProfileSectPoint, LaySezPunti);
                            cEntitiesList.Add(point as Autodesk.AutoCAD.Interop.Common.AcadEntity);
                            Point3d pt1PosQuota = new Point3d(anpPoint.ProfileSectPoint.X, anpPoint.ProfileSectPoint.Y - cProfile.HeightPicchetti, anpPoint.ProfileSectPoint.Z);
                            text = AnpPromptMng.DrawText(anpPoint.ProfileSectPoint.Z.ToString("f2"), pt1PosQuota, cProfile.HeightPicchetti, LaySezQuota);
                            cEntitiesList.Add(text as Autodesk.AutoCAD.Interop.Common.AcadEntity);
                        }
                    }
                }
            }
            //Punti caratteristici (vertici)
            if (cProfile.DrawVerticiPlan == true)
            {
                // The vertex pass ignores stake spacing and labels each point whose Name contains
                // a lowercase "v" (an ordinal, case-sensitive match), writing the name itself
                // rather than the list index. Text and point both go on LayerProfiliVertici,
                // created with a null colour.
                ObjectId VperfiId;
                String LaySez = AnpCommon.LayerProfiliVertici;
                AnpLayerMng.Create(LaySez, true, null, false, out VperfiId);
                String LaySezPunti = AnpCommon.LayerProfiliVertici;
                AnpLayerMng.Create(LaySezPunti, true, null, false, out VperfiId);
                for (int i = 1; i <= cPointsModelList.Count; i++)
                {
                    AnpPoint anpPoint = cPointsModelList[i - 1];
                    if (anpPoint.Name.Contains("v"))
                    {
                        Autodesk.AutoCAD.Interop.Common.AcadText text = AnpPromptMng.DrawText(anpPoint.Name, anpPoint.ProfileSectPoint,
                            cProfile.HeightPicchetti, LaySez);
                        cEntitiesList.Add(text as Autodesk.AutoCAD.Interop.Common.AcadEntity);
                        Autodesk.AutoCAD.Interop.Common.AcadPoint point = AnpPromptMng.DrawPoint(anpPoint.ProfileSectPoint, LaySezPunti);
                        cEntitiesList.Add(point as Autodesk.AutoCAD.Interop.Common.AcadEntity);
                    }
                }
            }
        }

        /// <summary>
        /// Same two passes, spacing rule and label placement as DrawPicchettiInPlan, but every
        /// layer, text and point is created through the given cCurDb and ta. Text calls pass an
        /// extra 0.0 argument and point calls also receive cDoc.
        /// </summary>
        private void DrawPicchettiInPlanOneTr(Document cDoc, Database cCurDb, Transaction ta, AnpProfile cProfile, List<AnpPoint> cPointsModelList,
            ref List<Autodesk.AutoCAD.Interop.Common.AcadEntity> cEntitiesList)
        {
            //Direzioni
            if (cProfile.DrawPicchettiPlan == true)
            {
                ObjectId VperfiId;
                String LaySez = AnpCommon.LayerPicchettiPlan;
                Autodesk.AutoCAD.Colors.Color col = Autodesk.AutoCAD.Colors.Color.FromColor(System.Drawing.Color.Magenta);
                AnpLayerMng.CreateOneTr(cCurDb, ta, LaySez, true, col, false, out VperfiId);
                String LaySezQuota = AnpCommon.LayerPicchettiPlan + "_QUOTE";
                AnpLayerMng.CreateOneTr(cCurDb, ta, LaySezQuota, true, col, false, out VperfiId);
                String LaySezPunti = AnpCommon.LayerPicchettiPlanPunti;
                AnpLayerMng.CreateOneTr(cCurDb, ta, LaySezPunti, true, col, false, out VperfiId);
                AnpPoint cLastPointPicchetto = null;
                for (int i = 1; i <= cPointsModelList.Count; i++)
                {
                    AnpPoint anpPoint = cPointsModelList[i - 1];
                    if (cLastPointPicchetto == null)
                    {
                        Autodesk.AutoCAD.Interop.Common.AcadText text = AnpPromptMng.DrawTextOneTr(cCurDb, ta, i.ToString(), anpPoint.ProfileSectPoint,
                            cProfile.HeightPicchetti, LaySez, 0.0);
                        cEntitiesList.Add(text as Autodesk.AutoCAD.Interop.Common.AcadEntity);
                        cLastPointPicchetto = anpPoint;
                        Autodesk.AutoCAD.Interop.Common.AcadPoint point = AnpPromptMng.DrawPointOneTr(cDoc, cCurDb, ta, anpPoint.ProfileSectPoint, LaySezPunti);
                        cEntitiesList.Add(point as Autodesk.AutoCAD.Interop.Common.AcadEntity);
                        Point3d pt1PosQuota = new Point3d(anpPoint.ProfileSectPoint.X, anpPoint.ProfileSectPoint.Y - cProfile.HeightPicchetti, anpPoint.ProfileSectPoint.Z);
                        text = AnpPromptMng.DrawTextOneTr(cCurDb, ta, anpPoint.ProfileSectPoint.Z.ToString("f2"), pt1PosQuota, cProfile.HeightPicchetti, LaySezQuota, 0.0);
                        cEntitiesList.Add(text as Autodesk.AutoCAD.Interop.Common.AcadEntity);
                    }
                    else
                    {
                        if (AnpUtil.GetDistance2d(anpPoint.ProfileSectPoint, cLastPointPicchetto.ProfileSectPoint) < cProfile.HeightPicchetti)
                        {
                            continue;
                        }
                        else
                        {
                            Autodesk.AutoCAD.Interop.Common.AcadText text = AnpPromptMng.DrawTextOneTr(cCurDb, ta, i.ToString(), anpPoint.ProfileSectPoint,
                                cProfile.HeightPicchetti, LaySez, 0.0);
                            cEntitiesList.Add(text as Autodesk.AutoCAD.Interop.Common.AcadEntity);
                            cLastPointPicchetto = anpPoint;
                            Autodesk.AutoCAD.Interop.Common.AcadPoint point = AnpPromptMng.DrawPointOneTr(cDoc, cCurDb, ta, anpPoint.ProfileSectPoint, LaySezPunti);
                            cEntitiesList.Add(point as Autodesk.AutoCAD.Interop.Common.AcadEntity);
                            Point3d pt1PosQuota = new Point3d(anpPoint.ProfileSectPoint.X, anpPoint.ProfileSectPoint.Y - cProfile.HeightPicchetti, anpPoint.ProfileSectPoint.Z);
                            text = AnpPromptMng.DrawTextOneTr(cCurDb, ta, anpPoint.ProfileSectPoint.Z.ToString("f2"), pt1PosQuota, cProfile.HeightPicchetti, LaySezQuota, 0.0);
                            cEntitiesList.Add(text as Autodesk.AutoCAD.Interop.Common.AcadEntity);
                        }
                    }
                }
            }
            //Punti caratteristici (vertici)
            if (cProfile.DrawVerticiPlan == true)
            {
                ObjectId VperfiId;
                String LaySez = AnpCommon.LayerProfiliVertici;
                AnpLayerMng.CreateOneTr(cCurDb, ta, LaySez, true, null, false, out VperfiId);
                String LaySezPunti = AnpCommon.LayerProfiliVertici;
                AnpLayerMng.CreateOneTr(cCurDb, ta, LaySezPunti, true, null, false, out VperfiId);
                for (int i = 1; i <= cPointsModelList.Count; i++)
                {
                    AnpPoint anpPoint = cPointsModelList[i - 1];
                    if (anpPoint.Name.Contains("v"))
                    {
                        Autodesk.AutoCAD.Interop.Common.AcadText text = AnpPromptMng.DrawTextOneTr(cCurDb, ta, anpPoint.Name, anpPoint.ProfileSectPoint,
                            cProfile.HeightPicchetti, LaySez, 0.0);
                        cEntitiesList.Add(text as Autodesk.AutoCAD.Interop.Common.AcadEntity);
                        Autodesk.AutoCAD.Interop.Common.AcadPoint point = AnpPromptMng.DrawPointOneTr(cDoc, cCurDb, ta, anpPoint.ProfileSectPoint, LaySezPunti);
                        cEntitiesList.Add(point as Autodesk.AutoCAD.Interop.Common.AcadEntity);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the project polyline's 3D vertices, optionally resampled at the profile
        /// stations. It returns false only when the polyline has fewer than two vertices, and
        /// cPointsProjList then still holds what was read. Resampling runs only when
        /// IsIntCampionatura is set and ModelProjHandle is 0; otherwise the raw vertex list is
        /// returned with true.
        /// </summary>
        private bool GetPointsProjCamp(AnpProfile cProfile, ObjectId cPolylineProjId, List<AnpPoint> cAnpPointsProfile,
            out List<Point3d> cPointsProjList)
        {
            // The out parameter is assigned before any return, so the caller gets a list on both
            // the false and the true path.
            cPointsProjList = AnpPolylineMng.GetPoints3DFromPolyline(cPolylineProjId);
            if (cPointsProjList.Count < 2)
            {
                return false;
            }
            //se campionatura progetto, eseguo la campionatura di progetto
            if (cProfile.IsIntCampionatura && cProfile.ModelProjHandle == 0 && cPointsProjList.Count >= 2)
            {
                // Builds the resampled list in profile order: for each profile point, the project
                // polyline's crossing at that station, then the project vertices lying strictly
                // between it and the next station. Example: profile X 0, 10, 20 and project
                // vertices at X 0, 5, 12, 20 give crossing at 0, vertex 5, crossing at 10, vertex
                // 12, crossing at 20.
                List<Point3d> cPointsProjListOut = new List<Point3d>();
                for (int i = 0; i < cAnpPointsProfile.Count; i++)
                {
                    Point3d curPointProfile = cAnpPointsProfile[i].Point;
                    List<Point3d> cPointsPropInt;
                    // Intersects with a vertical 2D segment from Y+1000 to Y-1000 at the profile
                    // point's X, so only a crossing within 1000 units in Y is found; only the
                    // first returned crossing is kept, and a station with no crossing adds
                    // nothing.
                    AnpPolylineMng.GetIntersectPoints2D(cPointsProjList, new Point3d(curPointProfile.X, curPointProfile.Y + 1000, 0.0), new Point3d(curPointProfile.X, curPointProfile.Y - 1000, 0.0), out cPointsPropInt);
                    if (cPointsPropInt.Count > 0)
                    {
                        cPointsProjListOut.Add(cPointsPropInt[0]);
                    }
                    // The last profile point has no next station, so the scan for in-between
                    // vertices stops here.
                    if (i == cAnpPointsProfile.Count - 1)
                    {
                        break;
                    }
                    Point3d nextPointProfile = cAnpPointsProfile[i + 1].Point;
                    for (int j = 0; j < cPointsProjList.Count; j++)
                    {
                        Point3d curPointProj = cPointsProjList[j];
                        // The strict comparisons only pick vertices when profile X increases from
                        // one point to the next; vertices sitting exactly on a station X are left
                        // to the crossing found there, so they are not listed twice.
                        if (curPointProj.X > curPointProfile.X && curPointProj.X < nextPointProfile.X)
                        {
                            cPointsProjListOut.Add(curPointProj);
                        }
                    }
                }
                // Replaces the raw vertex list; if no station produced a crossing or an in-between
                // vertex, the result is empty while the method still returns true.
                cPointsProjList = cPointsProjListOut;
            }
            return true;
        }

        /// <summary>
        /// Same resampling as GetPointsProjCamp, but the vertices are read through
        /// AnpTransactionMng.m_ta and the crossings come from GetIntersectPoints2DTr.
        /// </summary>
        private bool GetPointsProjCampTr(AnpProfile cProfile, ObjectId cPolylineProjId, List<AnpPoint> cAnpPointsProfile,
            out List<Point3d> cPointsProjList)
        {
            cPointsProjList = AnpPolylineMng.GetPoints3DFromPolylineOneTr(AnpTransactionMng.m_ta, cPolylineProjId);
            if (cPointsProjList.Count < 2)
            {
                return false;
            }
            //se campionatura progetto, eseguo la campionatura di progetto
            if (cProfile.IsIntCampionatura && cProfile.ModelProjHandle == 0 && cPointsProjList.Count >= 2)
            {
                List<Point3d> cPointsProjListOut = new List<Point3d>();
                for (int i = 0; i < cAnpPointsProfile.Count; i++)
                {
                    Point3d curPointProfile = cAnpPointsProfile[i].Point;
                    List<Point3d> cPointsPropInt;
                    AnpPolylineMng.GetIntersectPoints2DTr(cPointsProjList, new Point3d(curPointProfile.X, curPointProfile.Y + 1000, 0.0), new Point3d(curPointProfile.X, curPointProfile.Y - 1000, 0.0), out cPointsPropInt);
                    if (cPointsPropInt.Count > 0)
                    {
                        cPointsProjListOut.Add(cPointsPropInt[0]);
                    }
                    if (i == cAnpPointsProfile.Count - 1)
                    {
                        break;
                    }
                    Point3d nextPointProfile = cAnpPointsProfile[i + 1].Point;
                    for (int j = 0; j < cPointsProjList.Count; j++)
                    {
                        Point3d curPointProj = cPointsProjList[j];
                        if (curPointProj.X > curPointProfile.X && curPointProj.X < nextPointProfile.X)
                        {
                            cPointsProjListOut.Add(curPointProj);
                        }
                    }
                }
                cPointsProjList = cPointsProjListOut;
            }
            return true;
        }

        /// <summary>
        /// Intersects a polyline's point list with each section line stored for the profile and
        /// turns each first hit into an AnpPoint. Hits equal to an input vertex become
        /// PROFILEPOINTs named "v1", "v2" and so on; other hits become unnamed MODELPOINTs.
        /// Sections with no hit contribute nothing, so the output can be shorter than the section
        /// list. It returns false, with an empty list, only when the profile has no sections.
        /// </summary>
        private bool GetPolySections(AnpProfile cProfile, List<Point3d> cPointsPolyIn, out List<AnpPoint> cPointsPolyOut)
        {
            cPointsPolyOut = new List<AnpPoint>();
            List<AnpSection> cSectionList;
            // Sections come from Program.AnpDocument.Database for this profile; their list order
            // fixes both the order of the output points and the v numbering.
            Program.AnpDocument.Database.LoadSectionsProfileFromDb(cProfile, out cSectionList);
            if (cSectionList.Count == 0)
            {
                return false;
            }
            // Counts only vertex hits, so names stay consecutive: if sections 1 and 3 hit vertices
            // and section 2 crosses mid-segment, the results are v1, an unnamed point, then v2.
            int iSect = 1;
            for (int i = 0; i < cSectionList.Count; i++)
            {
                AnpSection Sect = cSectionList[i];
                Point3d pt1 = Sect.SectionLine.StartPoint;
                Point3d pt2 = Sect.SectionLine.EndPoint;
                // The third point lies 1000 units straight above pt2, so the plane is the vertical
                // plane through the section line; the cut is then bounded by pt1 and pt2.
                Plane pl = new Plane(pt1, pt2, new Point3d(pt2.X, pt2.Y, pt2.Z + 1000));
                List<Point3d> cPointsOut;
                AnpPolylineMng.GetIntersectPoints(cPointsPolyIn, pl, pt1, pt2, out cPointsOut);
                if (cPointsOut.Count > 0)
                {
                    // List.Contains compares with Point3d equality, so a hit counts as a vertex
                    // only when it equals an input point; any other crossing falls to the
                    // MODELPOINT branch.
                    if (cPointsPolyIn.Contains(cPointsOut[0]))
                    {
                        AnpPoint cAnpPointOut = new AnpPoint("v" + iSect.ToString(), cPointsOut[0], AnpPointType.PROFILEPOINT);
                        cPointsPolyOut.Add(cAnpPointOut);
                        iSect++;
                    }
                    else
                    {
                        // An empty name never matches the "v" filter of the vertex pass in
                        // DrawPicchettiInPlan, so these points get no vertex label there.
                        AnpPoint cAnpPointOut = new AnpPoint("", cPointsOut[0], AnpPointType.MODELPOINT);
                        cPointsPolyOut.Add(cAnpPointOut);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Same as GetPolySections except that the cut uses GetIntersectPointsTr; the sections are
        /// loaded the same way.
        /// </summary>
        private bool GetPolySectionsTr(AnpProfile cProfile, List<Point3d> cPointsPolyIn, out List<AnpPoint> cPointsPolyOut)
        {
            cPointsPolyOut = new List<AnpPoint>();
            List<AnpSection> cSectionList;
            Program.AnpDocument.Database.LoadSectionsProfileFromDb(cProfile, out cSectionList);
            if (cSectionList.Count == 0)
            {
                return false;
            }
            int iSect = 1;
            for (int i = 0; i < cSectionList.Count; i++)
            {
                AnpSection Sect = cSectionList[i];
                Point3d pt1 = Sect.SectionLine.StartPoint;
                Point3d pt2 = Sect.SectionLine.EndPoint;
                Plane pl = new Plane(pt1, pt2, new Point3d(pt2.X, pt2.Y, pt2.Z + 1000));
                List<Point3d> cPointsOut;
                AnpPolylineMng.GetIntersectPointsTr(cPointsPolyIn, pl, pt1, pt2, out cPointsOut);
                if (cPointsOut.Count > 0)
                {
                    if (cPointsPolyIn.Contains(cPointsOut[0]))
                    {
                        AnpPoint cAnpPointOut = new AnpPoint("v" + iSect.ToString(), cPointsOut[0], AnpPointType.PROFILEPOINT);
                        cPointsPolyOut.Add(cAnpPointOut);
                        iSect++;
                    }
                    else
                    {
                        AnpPoint cAnpPointOut = new AnpPoint("", cPointsOut[0], AnpPointType.MODELPOINT);
                        cPointsPolyOut.Add(cAnpPointOut);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Draws a double-bordered frame with tick marks in the border band. The inner rectangle is
        /// inset by one band width dWidthBoxInt on every side. Ticks along the width are spaced
        /// 210*ScaleX apart and ticks along the height 297*ScaleX apart, each as long as the band
        /// is wide.
        /// </summary>
        private void CreateBox(Point3d cPlotPoint, double dHeightBox, double dWidthBox, double dWidthBoxInt, string csLayer, AnpProfile cProfile,
            ref List<Autodesk.AutoCAD.Interop.Common.AcadEntity> cEntitiesList)
        {
            double doff = dWidthBoxInt * 2;
            // Moves the origin down and left by twice the band width; every rectangle and tick
            // below is measured from this shifted point, not the one passed in. The outer
            // rectangle gets height -dHeightBox and width dWidthBox, the inner one -dHeightBox +
            // 2*dWidthBoxInt and dWidthBox - 2*dWidthBoxInt, so W 1000, H 600, band 10 give 980
            // and -580.
            cPlotPoint = new Point3d(cPlotPoint.X - doff, cPlotPoint.Y - doff, 0);
            //contorno esterno
            Autodesk.AutoCAD.Interop.Common.AcadPolyline httpPoly = AnpPromptMng.DrawRect(new Point3d(cPlotPoint.X, cPlotPoint.Y, 0), -dHeightBox, dWidthBox, csLayer);
            cEntitiesList.Add(httpPoly as Autodesk.AutoCAD.Interop.Common.AcadEntity);
            //contorno interno
            httpPoly = AnpPromptMng.DrawRect(new Point3d(cPlotPoint.X + dWidthBoxInt, cPlotPoint.Y + dWidthBoxInt, 0), -dHeightBox + (dWidthBoxInt * 2), dWidthBox - (dWidthBoxInt * 2), csLayer);
            cEntitiesList.Add(httpPoly as Autodesk.AutoCAD.Interop.Common.AcadEntity);
            //righe verticali
            int iNumPoint = (int)dWidthBox / ((int)(210 * cProfile.ScaleX));
            // The tick count truncates (int)dWidthBox before the integer division by
            // (int)(210*ScaleX): with ScaleX 1 and width 1000 that is 1000/210 = 4 ticks at 210,
            // 420, 630 and 840 from the left edge. A ScaleX below 1/210 makes the divisor 0 and
            // throws DivideByZeroException.
            for (int i = 0; i < iNumPoint; i++)
            {
                double posX = cPlotPoint.X + (210 * cProfile.ScaleX) * (i + 1);
                Point3d pt1 = new Point3d(posX, cPlotPoint.Y, 0);
                // Each tick is drawn twice: once rising from the bottom edge into the band, once
                // hanging from the top edge at Y + dHeightBox down into it.
                Point3d pt2 = new Point3d(posX, cPlotPoint.Y + dWidthBoxInt, 0);
                Autodesk.AutoCAD.Interop.Common.AcadLine line = AnpPromptMng.DrawLine(pt1, pt2, csLayer);
                cEntitiesList.Add(line as Autodesk.AutoCAD.Interop.Common.AcadEntity);
                pt1 = new Point3d(posX, cPlotPoint.Y + dHeightBox, 0);
                pt2 = new Point3d(posX, cPlotPoint.Y + dHeightBox - dWidthBoxInt, 0);
                line = AnpPromptMng.DrawLine(pt1, pt2, csLayer);
                cEntitiesList.Add(line as Autodesk.AutoCAD.Interop.Common.AcadEntity);
            }
            // Same counting for the height with spacing 297*ScaleX; these ticks run inward from
            // the right edge at X + dWidthBox and from the left edge at X.
            iNumPoint = (int)dHeightBox / ((int)(297 * cProfile.ScaleX));
            for (int i = 0; i < iNumPoint; i++)
            {
                double posY = cPlotPoint.Y + (i + 1) * (297 * cProfile.ScaleX);
                Point3d pt1 = new Point3d(cPlotPoint.X + dWidthBox, posY, 0);
                Point3d pt2 = new Point3d(cPlotPoint.X + dWidthBox - dWidthBoxInt, posY, 0);
                Autodesk.AutoCAD.Interop.Common.AcadLine line = AnpPromptMng.DrawLine(pt1, pt2, csLayer);
                cEntitiesList.Add(line as Autodesk.AutoCAD.Interop.Common.AcadEntity);
                pt1 = new Point3d(cPlotPoint.X, posY, 0);
                pt2 = new Point3d(cPlotPoint.X + dWidthBoxInt, posY, 0);
                line = AnpPromptMng.DrawLine(pt1, pt2, csLayer);
                cEntitiesList.Add(line as Autodesk.AutoCAD.Interop.Common.AcadEntity);
            }
        }

        /// <summary>
        /// Draws the frame with the Database and Transaction currently held in AnpTransactionMng.
        /// </summary>
        private void CreateBoxTr(Point3d cPlotPoint, double dHeightBox, double dWidthBox, double dWidthBoxInt, string csLayer, AnpProfile cProfile,
            ref List<Autodesk.AutoCAD.Interop.Common.AcadEntity> cEntitiesList)
        {
            CreateBoxOneTr(AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_ta, cPlotPoint, dHeightBox, dWidthBox, dWidthBoxInt, csLayer, cProfile, ref cEntitiesList);
        }

        /// <summary>
        /// Same geometry as CreateBox; the tick lines go through the given cDb and ta, while the
        /// two rectangles use DrawRectOneTr, which receives neither.
        /// </summary>
        private void CreateBoxOneTr(Database cDb, Transaction ta, Point3d cPlotPoint, double dHeightBox, double dWidthBox, double dWidthBoxInt, string csLayer, AnpProfile cProfile,
            ref List<Autodesk.AutoCAD.Interop.Common.AcadEntity> cEntitiesList)
        {
            double doff = dWidthBoxInt * 2;
            cPlotPoint = new Point3d(cPlotPoint.X - doff, cPlotPoint.Y - doff, 0);
            //contorno esterno
            Autodesk.AutoCAD.Interop.Common.AcadPolyline httpPoly = AnpPromptMng.DrawRectOneTr(new Point3d(cPlotPoint.X, cPlotPoint.Y, 0), -dHeightBox, dWidthBox, csLayer);
            cEntitiesList.Add(httpPoly as Autodesk.AutoCAD.Interop.Common.AcadEntity);
            //contorno interno
            httpPoly = AnpPromptMng.DrawRectOneTr(new Point3d(cPlotPoint.X + dWidthBoxInt, cPlotPoint.Y + dWidthBoxInt, 0), -dHeightBox + (dWidthBoxInt * 2), dWidthBox - (dWidthBoxInt * 2), csLayer);
            cEntitiesList.Add(httpPoly as Autodesk.AutoCAD.Interop.Common.AcadEntity);
            //righe verticali
            int iNumPoint = (int)dWidthBox / ((int)(210 * cProfile.ScaleX));
            for (int i = 0; i < iNumPoint; i++)
            {
                double posX = cPlotPoint.X + (210 * cProfile.ScaleX) * (i + 1);
                Point3d pt1 = new Point3d(posX, cPlotPoint.Y, 0);
                Point3d pt2 = new Point3d(posX, cPlotPoint.Y + dWidthBoxInt, 0);
                Autodesk.AutoCAD.Interop.Common.AcadLine line = AnpPromptMng.DrawLineOneTr(cDb, ta, pt1, pt2, csLayer);
                cEntitiesList.Add(line as Autodesk.AutoCAD.Interop.Common.AcadEntity);
                pt1 = new Point3d(posX, cPlotPoint.Y + dHeightBox, 0);
                pt2 = new Point3d(posX, cPlotPoint.Y + dHeightBox - dWidthBoxInt, 0);
                line = AnpPromptMng.DrawLineOneTr(cDb, ta, pt1, pt2, csLayer);
                cEntitiesList.Add(line as Autodesk.AutoCAD.Interop.Common.AcadEntity);
            }
            iNumPoint = (int)dHeightBox / ((int)(297 * cProfile.ScaleX));
            for (int i = 0; i < iNumPoint; i++)
            {
                double posY = cPlotPoint.Y + (i + 1) * (297 * cProfile.ScaleX);
                Point3d pt1 = new Point3d(cPlotPoint.X + dWidthBox, posY, 0);
                Point3d pt2 = new Point3d(cPlotPoint.X + dWidthBox - dWidthBoxInt, posY, 0);
                Autodesk.AutoCAD.Interop.Common.AcadLine line = AnpPromptMng.DrawLineOneTr(cDb, ta, pt1, pt2, csLayer);
                cEntitiesList.Add(line as Autodesk.AutoCAD.Interop.Common.AcadEntity);
                pt1 = new Point3d(cPlotPoint.X, posY, 0);
                pt2 = new Point3d(cPlotPoint.X + dWidthBoxInt, posY, 0);
                line = AnpPromptMng.DrawLineOneTr(cDb, ta, pt1, pt2, csLayer);
                cEntitiesList.Add(line as Autodesk.AutoCAD.Interop.Common.AcadEntity);
            }
        }

        /// <summary>
        /// Returns a flat (Z 0) horizontal segment along the bottom of cExt, extended dOffX past
        /// its left side and dOffXP past its right side; extents X 10..50 at min Y 5 with offsets 2
        /// and 3 give (8,5) to (53,5).
        /// </summary>
        static LineSegment3d FinkBaseGet(double dOffX, double dOffXP, Extents3d cExt)
        {
            Point3d p1 =
                new Point3d(cExt.MinPoint.X - dOffX, cExt.MinPoint.Y, 0.0);
            Point3d p2 =
                new Point3d(cExt.MaxPoint.X + dOffXP, cExt.MinPoint.Y, 0.0);
            return new LineSegment3d(p1, p2);
        }

        /// <summary>
        /// Moves a segment up by dY, or down when dY is negative, keeping its X values and forcing
        /// Z to 0 at both ends.
        /// </summary>
        static LineSegment3d FinkBaseOffsetY(double dY, LineSegment3d cSeg)
        {
            Point3d p1 =
                new Point3d(cSeg.StartPoint.X, cSeg.StartPoint.Y + dY, 0.0);
            Point3d p2 =
                new Point3d(cSeg.EndPoint.X, cSeg.EndPoint.Y + dY, 0.0);
            return new LineSegment3d(p1, p2);
        }

        /// <summary>
        /// Plan distance between two points with Z ignored: (0,0,5) and (3,4,100) give 5.
        /// DrawProfileFrom3dPoly accumulates it as the horizontal station along each 3D polyline.
        /// </summary>
        public static double DistXY(Point3d p1, Point3d p2)
        {
            Point2d pnt1 = new Point2d(p1.X, p1.Y);
            Point2d pnt2 = new Point2d(p2.X, p2.Y);
            return pnt1.GetDistanceTo(pnt2);
        }

        /// <summary>
        /// Draws a longitudinal profile for each 3D polyline in cCtx.Items: X is the cumulative
        /// plan distance from cCtx.PlotPoint.X, Y is elevation relative to the lowest vertex of all
        /// polylines. Every polyline starts again at PlotPoint.X, so they overlay from the same
        /// station. Below them come a baseline, a traverse line for each item with LinkId 10, and
        /// vertical labels of the first polyline's station distances. Entities go straight into the
        /// drawing and are not collected in a list.
        /// </summary>
        public static void DrawProfileFrom3dPoly(AnpProfileCtx cCtx)
        {
            // Drop lines go on ANL_INT_PRZ and traverse lines on ANL_INT_SCS, created with colour
            // numbers 124 and 3; the profiles, the baseline and the distance labels stay on layer
            // "0".
            String sPrLay = "ANL_INT_PRZ";
            ObjectId cPrLay;
            AnpLayerMng.Create(sPrLay, 124, out cPrLay);
            String sScLay = "ANL_INT_SCS";
            ObjectId cScLay;
            AnpLayerMng.Create(sScLay, 3, out cScLay);
            //РАЗМЕРЫ И ИНТЕРВАЛЫ
            double dHeiToRuler = 5;
            // Vertical layout below PlotPoint.Y: the lowest vertex sits 5 units down, the baseline
            // 3 more units down at Y-8, the traverse one unit below that at Y-9, and the distance
            // labels at Y-12.
            double dWidFromRuler = 3;
            //список всех точек полилиний
            List<Point3d> cPointsAllListTemp = new List<Point3d>();
            List<Point3d> cPointsTempList = new List<Point3d>();
            // The first pass only collects every vertex of every polyline to find the global
            // minimum Z; an empty Items collection, or polylines with no vertices, makes Min throw
            // InvalidOperationException.
            foreach (AnpProfileExt pe in cCtx.Items)
            {
                //сохраняем список точек для одной полилинии
                AnpPolylineMng.GetPoints3DFromPolyline3D(pe.ProPoly as Polyline3d, out cPointsTempList);
                //вносим точки в общий список
                cPointsAllListTemp.AddRange(cPointsTempList);
            }
            //находим минимальное значение Z
            double dMinHeiAbsolut = cPointsAllListTemp.Min(o => o.Z) + dHeiToRuler;
            cPointsAllListTemp.Clear();
            // Largest drawn X of any polyline vertex; it sets the right end of the baseline.
            double dMaxOffX = 0;
            //для контроля последней точки дельта Х
            bool bLastPolyEndPoint = false;
            //лист точек полилиний по X
            List<Point3d> cPointsLastTemp = new List<Point3d>();
            // The second pass draws the polylines. bLastPolyEndPoint turns true after the first
            // polyline, so cPointsLastTemp receives only the first polyline's vertices, each
            // stored as drawing X in the X field and distance from that polyline's start in the Y
            // field.
            foreach (AnpProfileExt pe in cCtx.Items)
            {
                //сохраняем список точек
                AnpPolylineMng.GetPoints3DFromPolyline3D(pe.ProPoly as Polyline3d, out cPointsTempList);
                // Both offsets restart from PlotPoint for each polyline, together with the running
                // distance dPoImIntervalX.
                Point3d cOffTemp = cCtx.PlotPoint;
                double dOffX = cOffTemp.X;
                double dOffY = cOffTemp.Y;
                //список точек для рисования полилинии
                List<Point3d> cPointsAllListDraw = new List<Point3d>();
                //интервал расстояния по X от начала участка
                double dPoImIntervalX = 0;
                for (int i = 0; i < cPointsTempList.Count(); i++)
                {
                    Point3d p = cPointsTempList[i];
                    // The plan distance from the previous vertex is added first, so each vertex
                    // sits at its own cumulative distance.
                    if (i != 0)
                    {
                        //по X – Расстояние между двумя точками в плане
                        double dToAdd = DistXY(cPointsTempList[i - 1], cPointsTempList[i]);
                        dOffX = dOffX + dToAdd;
                        dPoImIntervalX = dPoImIntervalX + dToAdd;
                    }
                    // Elevation becomes height above the shifted minimum: with minimum Z 100
                    // (dMinHeiAbsolut 105), PlotPoint.Y 0 and a vertex at Z 112, the drawn Y is
                    // 112 - 105 + 0 = 7, and the lowest vertex lands at -5. Z is set to 0, so the
                    // profile lies in the XY plane.
                    Point3d pnt = new Point3d(dOffX, p.Z - dMinHeiAbsolut + dOffY, 0.0);
                    cPointsAllListDraw.Add(pnt);
                    //– НАРИСОВАТЬ ОТРЕЗОК ИЗ ТОЧКИ ВНИЗ ДО ЛИНЕЙКИ
                    Point3d ptBase2 = new Point3d(pnt.X, cCtx.PlotPoint.Y - dHeiToRuler - dWidFromRuler, 0.0);
                    // Each vertex gets a drop line straight down to the baseline level at
                    // PlotPoint.Y - 8; these lines are not added to any list.
                    AnpPromptMng.DrawLine(pnt, ptBase2, sPrLay);
                    //Текущее Х
                    if (dOffX > dMaxOffX)
                    {
                        dMaxOffX = dOffX;
                    }
                    //добавляем координату в список
                    if (bLastPolyEndPoint == false)
                    {
                        // Keeps the first polyline's vertex X and running plan distance for the
                        // labels printed under the traverse.
                        cPointsLastTemp.Add(new Point3d(dOffX, dPoImIntervalX, 0));
                    }
                }
                bLastPolyEndPoint = true;
                // The flattened profile goes on layer "0" with false as the last argument; a new
                // point list is built for every polyline.
                AnpPromptMng.DrawPolyline3D(cPointsAllListDraw, "0", false);
                cPointsAllListDraw.Clear();
            }
            // The baseline runs from PlotPoint.X to the farthest vertex X over all polylines, 8
            // units below PlotPoint.Y.
            Point3d cRulerBase1 = new Point3d(cCtx.PlotPoint.X, cCtx.PlotPoint.Y - dHeiToRuler - dWidFromRuler, 0);
            Point3d cRulerBase2 = new Point3d(dMaxOffX, cCtx.PlotPoint.Y - dHeiToRuler - dWidFromRuler, 0);
            AnpPromptMng.Add3DPoly(cRulerBase1, cRulerBase2, "0");
            // Traverse lines sit one unit below the baseline.
            double dPosYTra = (cCtx.PlotPoint.Y - dHeiToRuler - dWidFromRuler - 1);
            //НАРИСОВАТЬ ТРАВЕРС
            foreach (AnpProfileExt pe in cCtx.Items)
            {
                //– если является траверсом
                if (pe.LinkId == 10)
                {
                    // Items with LinkId 10 are treated as traverses; their Points are placed as
                    // given relative to PlotPoint, X added to PlotPoint.X and Y to the traverse
                    // level, with no plan-distance accumulation.
                    List<Point3d> cAddList = new List<Point3d>();
                    //– строим список точек со смещением
                    foreach (Point3d pt in pe.Points)
                    {
                        cAddList.Add(new Point3d(cCtx.PlotPoint.X + pt.X, dPosYTra + pt.Y, 0));
                        // dMaxOffX is overwritten, not maximised, so after the loop it holds the X
                        // of the last point in pe.Points; with an empty Points list it keeps its
                        // earlier value and the line below uses that.
                        dMaxOffX = cCtx.PlotPoint.X + pt.X;
                    }
                    AnpPromptMng.Add3DPoly(cAddList, sScLay);
                    cAddList.Clear();
                    // A horizontal line on ANL_INT_SCS from PlotPoint.X to that X is drawn for
                    // each traverse item, so several traverse items each add their own line at the
                    // same Y.
                    AnpPromptMng.Add3DPoly(new Point3d(cCtx.PlotPoint.X, dPosYTra, 0), new Point3d(dMaxOffX, dPosYTra, 0), sScLay);
                }
            }
            // Distance labels go four units below the baseline, at PlotPoint.Y - 12.
            dPosYTra = (cCtx.PlotPoint.Y - dHeiToRuler - dWidFromRuler - 4);
            foreach (Point3d pt in cPointsLastTemp)
            {
                // Prints the stored plan distance from the Y field vertically at the vertex's
                // drawing X, so each first-polyline vertex shows its station value; 0.3 and layer
                // "0" are passed straight to DrawVertText.
                AnpPromptMng.DrawVertText(pt.Y, new Point3d(pt.X, dPosYTra, 0), 0.3, "0");
            }
        }
    }
}
