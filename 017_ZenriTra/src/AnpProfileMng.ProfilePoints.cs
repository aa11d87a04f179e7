/*
 * Builds a terrain profile from a plan trace of stake points and a selected model, and can draw it
 * as a polyline in profile space. Each trace is first split into straight sections between
 * consecutive vertices that are not section points. AnpSectionsMng then returns, per section, the
 * points where that section meets the model, or DrawProfileProjFromModelTr samples elevations from
 * the model's 3D faces. GetProfilePoints and GetProfilePointsTr merge the trace vertices with
 * those points into an ordered list and report whether the model shortened the trace. GetPicchetti
 * and GetPicchettiTr copy elevations and XData from matching DBPoint entities onto the stakes
 * first, and AddVertex labels the vertices as "v" points.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Runtime;
using System.Linq;

namespace ZenriTra
{
public partial class AnpProfileMng : IDisposable
{

    /// <summary>
    /// Produces the model points along the trace, maps each to profile coordinates, and draws a
    /// polyline through them on csLayer, returning its id in cPolyProjId. The horizontal axis is
    /// plan distance divided by dScaleX. The vertical axis is elevation difference divided by
    /// dScaleY, both measured from cPointProfileStart, which stands for cPointModelStart.
    /// </summary>
    private void DrawProfileProjFromModelTr(Point3d cPointPlot, AnpProfile cProfile, AnpModel cModelProj,
      List<AnpPoint> cPointsList, List<AnpPoint> cPointsProfile, Point3d cPointProfileStart, double dScaleY, double dScaleX,
      string csLayer, short nColorIndex, bool bGetAxePoints, AnpPoint cPointModelStart, ref List<AcadEntity> cEntitiesList,
      out ObjectId cPolyProjId)
    {
        // cPolyProjId stays Null when fewer than two model points are found, and also when no
        // profile polyline is drawn.
        cPolyProjId = ObjectId.Null;

        List<Point3d> cPointProfModelList = new List<Point3d>();
        Point3d cPointLast = cPointsList[0].Point;
        List<AnpSection> cSectionsList = new List<AnpSection>();

        // Section points do not split the trace: each section runs from the last kept vertex to
        // the next non-section vertex, while index 0 always serves as the first start. The index i
        // is wrapped into an ObjectId to give each AnpSection its own identity.
        for (int i = 1; i < cPointsList.Count; i++)
            if (cPointsList[i].PointType != AnpPointType.SECTIONPOINT)
            {
                Point3d cPointAct = cPointsList[i].Point;
                AnpSection cSection = new AnpSection(new ObjectId(new IntPtr(i)));
                Line cLineSect = new Line(cPointLast, cPointAct);
                cSection.SectionLine = cLineSect;
                cSectionsList.Add(cSection);
                cPointLast = cPointAct;
            }

        // Two sources for the model points: section intersections with the model, or, when
        // IsIntCampionatura is set, elevations sampled from the model's faces along the trace.
        if (!cProfile.IsIntCampionatura)
        {
            AnpSectionsMng cSectionsMng = new AnpSectionsMng();

            Hashtable cSegmentsPoints;
            // When this call fails, cPointProfModelList stays empty and the method returns at the
            // count check below without drawing.
            if (AnpSectionsMng.GetSectionsPointsTr(cProfile, cModelProj, ref cSectionsList,
                "Creazione Profilo di Progetto in corso...", 3, false,
                true, true, out cSegmentsPoints))
            {
                for (int i = 0; i < cSectionsList.Count; i++)
                {
                    AnpSection cSection = cSectionsList[i];

                    // Only the start of the first section is added here. Every later section
                    // starts at the end of the one before, and that point is already added by the
                    // end-point step.
                    if (i == 0 & bGetAxePoints)
                    {
                        Point3d cP = cSection.SectionLine.StartPoint;
                        // A zero Z marks a vertex that has no elevation, so it is kept out of the
                        // profile.
                        if (cP.Z != 0)
                            cPointProfModelList.Add(cSection.SectionLine.StartPoint);
                    }

                    // The foreach needs a list for every section. A missing key yields null, and
                    // iterating it throws.
                    List<Point3d> cPointsFaceInt = (List<Point3d>)cSegmentsPoints[cSection];
                    foreach (Point3d cPt in cPointsFaceInt)
                    {
                        // The inner loop body runs at most once. Each intersection point is added
                        // once when cPointsProfile holds two or more points, and none are added
                        // otherwise.
                        for (int j = 1; j < cPointsProfile.Count; j++)
                        {
                            cPointProfModelList.Add(cPt);
                            break;
                        }
                    }

                    if (bGetAxePoints)
                    {
                        Point3d cP = cSection.SectionLine.EndPoint;
                        if (cP.Z != 0)
                            cPointProfModelList.Add(cSection.SectionLine.EndPoint);
                    }
                }
            }
        }
        else
        {
            List<Point3d> cPtsSec3d;
            // Splits the 2D trace into points spaced by cProfile.Campionatura, then finds an
            // elevation for each one from the model's 3D faces.
            AnpUtil.GetPoints(cPointsList, out cPtsSec3d);

            List<AnpPoint> cAnpPtsIntList;
            AnpPolylineMng.SplitPoly2DArray(cProfile.Campionatura, cPtsSec3d, out cAnpPtsIntList);

            List<AnpEntity> cEntsList;
            AnpModelMng.GetFaces3DFromModelTransaction(cModelProj, out cEntsList);

            cPointProfModelList = new List<Point3d>();
            foreach (AnpPoint cPt in cAnpPtsIntList)
            {
                double dElev = AnpFacesMng.FindElevation(cEntsList, cPt.Point);
                // Sampled points whose FindElevation result is not above -9999 are left out of the
                // profile.
                if (dElev > -9999)
                {
                    Point3d cPtFace = new Point3d(cPt.Point.X, cPt.Point.Y, dElev);
                    cPointProfModelList.Add(cPtFace);
                }
            }
        }

        {
            // When section drawing is on and GetPolySectionsTr succeeds, its points replace the
            // whole list gathered above.
            if (cProfile.DrawProfileSections)
            {
                List<AnpPoint> cAnpProfSecList;
                if (this.GetPolySectionsTr(cProfile, cPointProfModelList, out cAnpProfSecList))
                    AnpUtil.GetPoints(cAnpProfSecList, out cPointProfModelList);
            }

            // At least two points are needed for both the start mapping and the polyline.
            if (cPointProfModelList.Count < 2)
                return;

            // Controllo se il polilinea del modello è 
            // percorso in senso contrario...
            int nInversion = 1;
            // Only the first trace segment holding any model or profile point decides the
            // direction. Points on that segment are gathered from both lists, put in travel order,
            // and the first one is tested.
            for (int i = 1; i < cPointsList.Count; i++)
            {
                List<Point3d> cFacesPointsInSegment = new List<Point3d>();
                Point3d cPt1 = cPointsList[i - 1].Point;
                Point3d cPt2 = cPointsList[i].Point;
                foreach (Point3d cPt in cPointProfModelList)
                    if (AnpUtil.PointInSegmentAndVertex(cPt, cPt1, cPt2))
                        cFacesPointsInSegment.Add(cPt);

                foreach (AnpPoint cAnpPt in cPointsProfile)
                    if (AnpUtil.PointInSegmentAndVertex(cAnpPt.Point, cPt1, cPt2))
                        cFacesPointsInSegment.Add(cAnpPt.Point);

                if (cFacesPointsInSegment.Count > 0)
                {
                    // Segments wider than 0.5 in X are ordered by X. Near-vertical ones are
                    // ordered by Y, because X barely changes along them.
                    if (Math.Abs(cPt1.X - cPt2.X) > 0.5)
                        cFacesPointsInSegment.Sort((p1, p2) => p1.X.CompareTo(p2.X));
                    else
                        cFacesPointsInSegment.Sort((p1, p2) => p1.Y.CompareTo(p2.Y));

                    bool bReverse = false;
                    // The sort is ascending, so a segment running toward smaller X, within 0.02,
                    // is reversed into travel order. For example, cPt1.X = 10 and cPt2.X = 4 sets
                    // bReverse to true.
                    if (cPt1.X > cPt2.X - 0.02)
                        bReverse = true;

                    List<Point3d> cPointsProfReversed = new List<Point3d>();
                    if (bReverse)
                    {
                        for (int j = cFacesPointsInSegment.Count - 1; j >= 0; j--)
                            cPointsProfReversed.Add(cFacesPointsInSegment[j]);

                        cFacesPointsInSegment = cPointsProfReversed;
                    }

                    // If the first point in travel order is a model point rather than a profile
                    // point, nInversion becomes -1. The first profile point is then placed to the
                    // left of cPointProfileStart.
                    foreach (Point3d cPtM in cPointProfModelList)
                        if (cFacesPointsInSegment[0] == cPtM)
                        {
                            nInversion = -1;
                            break;
                        }

                    // The loop stops after the first segment that holds points, whether or not the
                    // direction was inverted.
                    break;
                }
            }

            // Calcolo il primo punto del profilo...

            Point3d cPointStart = cPointProfModelList[0];
            // Worked example: cPointModelStart.Z = 12, first model Z = 10 and dScaleY = 0.1 give a
            // difference of 2 and y = cPointProfileStart.Y - 20. A higher start therefore puts the
            // first point lower.
            double dElevProfileStart = cPointModelStart.Point.Z - cPointStart.Z;
            double y = cPointProfileStart.Y - dElevProfileStart / dScaleY;

            double dDist = new Line(
                new Point3d(cPointModelStart.Point.X, cPointModelStart.Point.Y, 0),
                new Point3d(cPointStart.X, cPointStart.Y, 0)).Length;
            // A plan distance of 5 with dScaleX = 1 gives x = start.X + 5, or start.X - 5 when
            // nInversion is -1. Only this first point uses nInversion.
            double x = cPointProfileStart.X + dDist / dScaleX * nInversion;

            double za = 0;

            Point3d cPointProfileLast = new Point3d(x, y, za);

            List<Point3d> cPointsProfileList = new List<Point3d>();
            cPointsProfileList.Add(cPointProfileLast);

            for (int i = 1; i < cPointProfModelList.Count; i++)
            {
                Point3d cPoint = cPointProfModelList[i];
                // Points with the same plan X and Y as the last kept point are skipped.
                // cPointStart only advances when a point is added, so every distance is measured
                // from the last point drawn.
                if (cPointStart.X != cPoint.X || cPointStart.Y != cPoint.Y)
                {
                    // Each step keeps the sign of the elevation change: a rise from Z = 10 to Z =
                    // 11 with dScaleY = 0.1 raises y by 10. X always grows by the plan distance
                    // divided by dScaleX.
                    dElevProfileStart = cPointStart.Z - cPoint.Z;
                    y = cPointProfileLast.Y - dElevProfileStart / dScaleY;

                    dDist = new Line(new Point3d(cPointStart.X, cPointStart.Y, 0), new Point3d(cPoint.X, cPoint.Y, 0)).Length;
                    x = cPointProfileLast.X + dDist / dScaleX;
                    za = 0;

                    Point3d cPointProf = new Point3d(x, y, za);

                    cPointProfileLast = cPointProf;
                    cPointsProfileList.Add(cPointProf);
                    cPointStart = cPoint;
                }
            }

            // The polyline is drawn only when there is a segment, that is, two or more points.
            if (cPointsProfileList.Count > 1)
            {
                cPolyProjId = AnpPromptMng.DrawPolylineTransaction(cPointsProfileList, csLayer, false, 0);
            }
        }
    }

    /// <summary>
    /// Gives each stake in cPointsList the Z and the code, name and comment XData of any DBPoint on
    /// the model's layers within 0.02 in both X and Y. It collects all objects first and scans them
    /// afterwards. It returns cPointsList itself after ReplaceCodes.
    /// </summary>
    private List<AnpPoint> GetPicchetti(List<AnpPoint> cPointsList, AnpModel cModelSel)
    {
        List<bool> cPicchettoBool = new List<bool>();

        for (int i = 0; i < cPointsList.Count; i++)
            cPicchettoBool.Add(false);

        // Every object read from the layers is kept here until the matching pass below, so all
        // points of all layers are held at once.
        List<DBObject> cPointsObjList = new List<DBObject>();

        foreach (AnpLayer cModelLayer in cModelSel.Layers)
        {
            ObjectId[] cModelIds;
            AnpLayerMng.GetEntIdArrayFromLayer(cModelLayer.Name, "POINT", out cModelIds);
            // The progress bar is reset for each layer with that layer's entity count, and
            // advanced every 10000 entities.
            Program.ProgressBarChanged(Properties.AnpCustomResource.msgReadPointsInProgr, true, cModelIds.Length);

            int n = 0;
            foreach (ObjectId cId in cModelIds)
            {
                DBObject cObject;
                AnpPromptMng.GetEntityById(cId, out cObject);
                cPointsObjList.Add(cObject);

                if (++n % 10000 == 0)
                    Program.ProgressBarChanged2(Properties.AnpCustomResource.msgReadPointsInProgr, false, n);
            }
        }

        foreach (DBObject cObj in cPointsObjList)
        {
            DBPoint cPointFace = cObj as DBPoint;
            if (cPointFace != null)
            {
                for (int i = 0; i < cPointsList.Count; i++)
                {
                    AnpPoint cAnpPoint = cPointsList[i];
                    // The match is a square window of ±0.02 in plan, with Z ignored. When several
                    // DBPoints fall inside the window, the last one scanned sets the Z and XData.
                    if (Math.Abs(cAnpPoint.Point.X - cPointFace.Position.X) < 2e-2)
                        if (Math.Abs(cAnpPoint.Point.Y - cPointFace.Position.Y) < 2e-2)
                        {
                            // The elevation comes from the DBPoint, while the stake keeps its own
                            // X and Y.
                            cAnpPoint.Point = new Point3d(cAnpPoint.Point.X, cAnpPoint.Point.Y, cPointFace.Position.Z);
                            cPicchettoBool[i] = true;

                            string sValue;
                            if (Program.AnpDocument.Database.GetXData(cObj.ObjectId, AnpCommon.AppXDataName,
                                "ANP_POINT_CODE", out sValue))
                                cAnpPoint.Codice = sValue;

                            if (Program.AnpDocument.Database.GetXData(cObj.ObjectId, AnpCommon.AppXDataName,
                                "ANP_POINT_NAME", out sValue))
                                cAnpPoint.Name = sValue;

                            if (Program.AnpDocument.Database.GetXData(cObj.ObjectId, AnpCommon.AppXDataName,
                                "ANP_POINT_TEXTCOMM", out sValue))
                                cAnpPoint.Commento = sValue;

                            // The NORRIMEX XData is read last, so when present it overrides the
                            // name, and also the code and comment, set from the application's own
                            // XData.
                            if (Program.AnpDocument.Database.GetXData(cObj.ObjectId, "NORRIMEX",
                                "AN_POINT_NAME", out sValue))
                                cAnpPoint.Name = sValue;

                            if (Program.AnpDocument.Database.GetXData(cObj.ObjectId, "NORRIMEX",
                                "AN_POINT_COMM", out sValue))
                            {
                                cAnpPoint.Codice = sValue;
                                cAnpPoint.Commento = sValue;
                            }
                        }
                }
                // Each DBPoint is disposed once all stakes have been compared with it.
                cPointFace.Dispose();
            }
        }

        // Se non ha trovato il punto imposto la sua elevazione a zero
        for (int i = 0; i < cPointsList.Count; i++)
        {
            // A zero Z is the marker AddVertex reads as no elevation, so a stake without a
            // matching DBPoint cannot be added from its own Z there.
            if (!cPicchettoBool[i])
            {
                AnpPoint cAnpPoint = cPointsList[i];
                cAnpPoint.Point = new Point3d(cAnpPoint.Point.X, cAnpPoint.Point.Y, 0);
            }
        }

        AnpPointsMng cAnpPointsMng = new AnpPointsMng();
        // Codes are replaced after every elevation and XData value has been set.
        cAnpPointsMng.ReplaceCodes(ref cPointsList);

        return cPointsList;
    }

    /// <summary>
    /// Does the same matching as GetPicchetti, but compares each object against the stakes as soon
    /// as GetEntityByIdTr reads it, without collecting the objects or disposing them afterwards.
    /// </summary>
    private List<AnpPoint> GetPicchettiTr(List<AnpPoint> cPointsList, AnpModel cModelSel)
    {
        List<bool> cPicchettoBool = new List<bool>();
        for (int i = 0; i < cPointsList.Count; i++)
            cPicchettoBool.Add(false);

        List<DBObject> cPointsObjList = new List<DBObject>();
        foreach (AnpLayer cModelLayer in cModelSel.Layers)
        {
            ObjectId[] cModelIds;
            AnpLayerMng.GetEntIdArrayFromLayerTr(cModelLayer.Name, "POINT", out cModelIds);
            Program.ProgressBarChanged(Properties.AnpCustomResource.msgReadPointsInProgr, true, cModelIds.Length);

            int n = 0;
            foreach (ObjectId cId in cModelIds)
            {
                DBObject cObject;
                AnpPromptMng.GetEntityByIdTr(cId, out cObject);
                // Objects that are not DBPoints are skipped and do not advance the progress
                // counter.
                DBPoint cPointFace = cObject as DBPoint;

                if (cPointFace != null)
                {
                    for (int i = 0; i < cPointsList.Count; i++)
                    {
                        AnpPoint cAnpPoint = cPointsList[i];
                        if (Math.Abs(cAnpPoint.Point.X - cPointFace.Position.X) < 2e-2)
                            if (Math.Abs(cAnpPoint.Point.Y - cPointFace.Position.Y) < 2e-2)
                            {
                                cAnpPoint.Point = new Point3d(cAnpPoint.Point.X, cAnpPoint.Point.Y, cPointFace.Position.Z);
                                cPicchettoBool[i] = true;

                                string sValue;
                                // The name here is read after the comment, but the NORRIMEX values
                                // are still read last and override the application's own XData.
                                if (Program.AnpDocument.Database.GetXData(cObject.ObjectId, AnpCommon.AppXDataName,
                                    "ANP_POINT_CODE", out sValue))
                                    cAnpPoint.Codice = sValue;

                                if (Program.AnpDocument.Database.GetXData(cObject.ObjectId, AnpCommon.AppXDataName,
                                    "ANP_POINT_TEXTCOMM", out sValue))
                                    cAnpPoint.Commento = sValue;

                                if (Program.AnpDocument.Database.GetXData(cObject.ObjectId, AnpCommon.AppXDataName,
                                    "ANP_POINT_NAME", out sValue))
                                    cAnpPoint.Name = sValue;

                                if (Program.AnpDocument.Database.GetXData(cObject.ObjectId, "NORRIMEX",
                                    "AN_POINT_NAME", out sValue))
                                    cAnpPoint.Name = sValue;

                                if (Program.AnpDocument.Database.GetXData(cObject.ObjectId, "NORRIMEX",
                                    "AN_POINT_COMM", out sValue))
                                {
                                    cAnpPoint.Codice = sValue;
                                    cAnpPoint.Commento = sValue;
                                }
                            }

                        // Se non è stato trovato il punto imposto la elev a zero
                        if (!cPicchettoBool[i])
                        {
                            cAnpPoint.Point = new Point3d(cAnpPoint.Point.X, cAnpPoint.Point.Y, 0);
                        }
                    }

                    if (++n % 10000 == 0)
                        Program.ProgressBarChanged2(Properties.AnpCustomResource.msgReadPointsInProgr, false, n);
                }
            }
        }

        AnpPointsMng cAnpPointsMng = new AnpPointsMng();
        cAnpPointsMng.ReplaceCodes(ref cPointsList);

        return cPointsList;
    }

    /// <summary>
    /// A short form of GetProfilePoints that discards the adjusted trace and the trace-changed
    /// flag.
    /// </summary>
    public bool GetProfilePoints(AnpProfile cProfile, List<AnpPoint> cPointsList,
      AnpModel cModel, bool bGetFaceInt, bool bGetSectionsPoints, string csProgressText,
      int nProgressNum, out List<AnpPoint> cPointsModelList)
    {
        bool bTraceIsChanged;
        List<AnpPoint> cPointsTracciatoNew;
        return this.GetProfilePoints(cProfile, cPointsList, cModel, bGetFaceInt, bGetSectionsPoints, csProgressText, nProgressNum, out cPointsModelList, out cPointsTracciatoNew, out bTraceIsChanged);
    }

    /// <summary>
    /// Builds the ordered profile point list for a trace: named "v" vertices plus unnamed model
    /// intersections between them. It also returns the trace rebuilt from where the model actually
    /// starts and ends on each segment, with bTraceIsChanged set when that differs from the input
    /// by more than 0.001.
    /// </summary>
    public bool GetProfilePoints(AnpProfile cProfile, List<AnpPoint> cPointsList,
      AnpModel cModel, bool bGetFaceInt, bool bGetSectionsPoints, string csProgressText,
      int nProgressNum, out List<AnpPoint> cPointsModelList, out List<AnpPoint> cPointsTracciatoNew, out bool bTraceIsChanged)
    {
        bTraceIsChanged = false;
        cPointsTracciatoNew = new List<AnpPoint>();

        AnpSectionsMng cSectionsMng = new AnpSectionsMng();
        cPointsModelList = new List<AnpPoint>();

        // With fewer than two points there is no segment to profile.
        if (cPointsList.Count < 2)
        {
            return false;
        }

        List<AnpPoint> cPointsListProf = cPointsList;


        // Unless section points are requested, the stakes first take their elevations from
        // matching DBPoints, so AddVertex can use their Z.
        if (!bGetSectionsPoints)
            cPointsListProf = GetPicchetti(cPointsListProf, cModel);

        Point3d cPointLast = cPointsListProf[0].Point;
        List<AnpSection> cSectionsList = new List<AnpSection>();

        // Same section building as in DrawProfileProjFromModelTr: section points are skipped, and
        // each section is keyed by its index.
        for (int i = 1; i < cPointsListProf.Count; i++)
            if (cPointsListProf[i].PointType != AnpPointType.SECTIONPOINT)
            {
                Point3d cPointAct = cPointsListProf[i].Point;
                AnpSection cSection = new AnpSection(new ObjectId(new IntPtr(i)));
                Line cLineSect = new Line(cPointLast, cPointAct);
                cSection.SectionLine = cLineSect;
                cSectionsList.Add(cSection);
                cPointLast = cPointAct;
            }

        Hashtable cSegmentsPoints;
        // On failure the out lists stay empty and the method returns false.
        if (!AnpSectionsMng.GetSectionsPoints(cProfile, cModel, ref cSectionsList,
            csProgressText, nProgressNum, bGetSectionsPoints,
            bGetFaceInt, true, out cSegmentsPoints))
            return false;

        cPointLast = cPointsListProf[0].Point;
        // nNumber is the vertex's position among non-section vertices and names it (v1 for the
        // start, then v2, v3 and so on), whether or not AddVertex adds it. nNumVertex counts the
        // vertices actually appended.
        int nNumber = 2;
        int nNumVertex = 1;
        int nSectNum = 0;

        // The start vertex is handled before the loop, because each segment below only adds its
        // intersections and its end vertex.
        if (AddVertex(cPointLast, 1, nNumVertex, cPointsListProf[0].Name, cPointsListProf[0].Commento,
          cSectionsList, cSegmentsPoints, ref cPointsModelList))
            nNumVertex++;

        int nStartIndex = 0;
        for (int i = 1; i < cPointsListProf.Count; i++)
            if (cPointsListProf[i].PointType != AnpPointType.SECTIONPOINT)
            {
                Point3d cPointAct = cPointsListProf[i].Point;
                string sCommento = cPointsListProf[i].Commento;
                string sPointName = cPointsListProf[i].Name;

                // nSectNum follows the loop's non-section vertices one for one, so it stays
                // aligned with cSectionsList.
                AnpSection cSection = cSectionsList[nSectNum];
                List<Point3d> cSegmentPointsList = (List<Point3d>)cSegmentsPoints[cSection];
                nSectNum++;

                // Intersections exactly equal in X, Y and Z to either end of the segment are
                // skipped, because AddVertex handles the ends. Near-equal points are not caught by
                // this exact test.
                foreach (Point3d cPointInt in cSegmentPointsList)
                    if (cPointInt.X == cPointLast.X && cPointInt.Y == cPointLast.Y
                      && cPointInt.Z == cPointLast.Z)
                    { }
                    else if (cPointInt.X == cPointAct.X && cPointInt.Y == cPointAct.Y && cPointInt.Z == cPointAct.Z)
                    { }
                    else
                    {
                        AnpPoint cPointNew = new AnpPoint("", cPointInt, AnpPointType.MODELPOINT);
                        cPointsModelList.Add(cPointNew);

                        AnpUtil.AddAnpPoint(cPointNew, ref cPointsModelList);
                    }

                // The end vertex either relabels a model point within 0.002 or is appended after
                // this segment's intersections.
                if (AddVertex(cPointAct, nNumber, nNumVertex, sPointName, sCommento, cSectionsList, cSegmentsPoints, ref cPointsModelList))
                    nNumVertex++;


                // nStartIndex marks where this segment's entries begin. The checks run only if the
                // segment added something, and such a segment then adds one or two points to the
                // adjusted trace.
                if (cPointsModelList.Count - nStartIndex > 0)
                {
                    // The start counts as unchanged when the segment's first new entry, or the
                    // last entry of the previous segment, lies within 0.001 of the segment start
                    // in X and Y.
                    if ((Math.Abs(cPointsModelList[nStartIndex].X - cPointLast.X) <= 0.001
                        && Math.Abs(cPointsModelList[nStartIndex].Y - cPointLast.Y) <= 0.001)
                        || (nStartIndex > 0
                        && Math.Abs(cPointsModelList[nStartIndex - 1].X - cPointLast.X) <= 0.001
                        && Math.Abs(cPointsModelList[nStartIndex - 1].Y - cPointLast.Y) <= 0.001))
                    {
                        // The original first stake is added only once, on the first segment. Later
                        // segments share their start with the previous segment's end.
                        if (i == 1)
                            cPointsTracciatoNew.Add(cPointsListProf[0]);
                    }
                    else
                    {
                        // Worked example: segment (0,0)–(10,0), where the model first appears at
                        // (0.5,0). That point is 0.5 away from the start, so the trace is marked
                        // changed and (0.5,0) becomes the new start.
                        bTraceIsChanged = true;
                        cPointsTracciatoNew.Add(cPointsModelList[nStartIndex]);
                    }

                    // The last entry of this segment is compared with the segment's end. If the
                    // model ends at (9,0) on a segment ending at (10,0), then (9,0) replaces the
                    // stake in the adjusted trace.
                    if (Math.Abs(cPointsModelList[cPointsModelList.Count - 1].X - cPointAct.X) > 0.001
                        || Math.Abs(cPointsModelList[cPointsModelList.Count - 1].Y - cPointAct.Y) > 0.001)
                    {
                        bTraceIsChanged = true;
                        cPointsTracciatoNew.Add(cPointsModelList[cPointsModelList.Count - 1]);
                    }
                    else cPointsTracciatoNew.Add(cPointsListProf[i]);
                }

                // The next segment's entries start after everything added so far, including this
                // end vertex.
                nStartIndex = cPointsModelList.Count;

                cPointLast = cPointsListProf[i].Point;
                nNumber++;
            }

        // Distinct keeps the first of any entries the comparer treats as equal, so the earlier
        // label and type survive.
        cPointsModelList = cPointsModelList.Distinct(new AnpPointDistanceToComparer()).ToList();

        // On a closed trace, the start point is appended again as a plain model point after the
        // Distinct pass, so that pass cannot drop it as a repeat of the first point.
        if (cPointsList[0].Point == cPointsList[cPointsList.Count - 1].Point)
        {
            AnpPoint cPtNew = new AnpPoint("", cPointsList[0].Point, AnpPointType.MODELPOINT);
            cPointsModelList.Add(cPtNew);
            cPointsTracciatoNew.Add(cPtNew);
        }

        List<AnpPoint> cPointsListRet = new List<AnpPoint>();
        // Drops consecutive points within 1e-4 on all three axes. The first point of the first
        // differing pair is kept, so the run always begins at the starting vertex.
        for (int i = 1; i < cPointsModelList.Count; i++)
        {
            AnpPoint cPointAnp1 = cPointsModelList[i - 1];
            AnpPoint cPointAnp2 = cPointsModelList[i];

            if (Math.Abs(cPointAnp1.Point.X - cPointAnp2.Point.X) <= 1e-4)
                if (Math.Abs(cPointAnp1.Point.Y - cPointAnp2.Point.Y) <= 1e-4)
                    if (Math.Abs(cPointAnp1.Point.Z - cPointAnp2.Point.Z) <= 1e-4)
                        continue;

            if (cPointsListRet.Count == 0)
                cPointsListRet.Add(cPointAnp1);

            cPointsListRet.Add(cPointAnp2);
        }

        cPointsModelList = cPointsListRet;


        // A result with fewer than two distinct points, for example when every entry collapsed in
        // the filter above, is reported as failure.
        if (cPointsModelList.Count < 2)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Repeats the steps of GetProfilePoints, but reads stake elevations through GetPicchettiTr and
    /// intersections through GetSectionsPointsTr.
    /// </summary>
    public bool GetProfilePointsTr(AnpProfile cProfile, List<AnpPoint> cPointsList,
      AnpModel cModel, bool bGetFaceInt, bool bGetSectionsPoints, string csProgressText,
      int nProgressNum, out List<AnpPoint> cPointsModelList, out List<AnpPoint> cPointsTracciatoNew, out bool bTraceIsChanged)
    {
        bTraceIsChanged = false;
        cPointsTracciatoNew = new List<AnpPoint>();

        AnpSectionsMng cSectionsMng = new AnpSectionsMng();
        cPointsModelList = new List<AnpPoint>();

        if (cPointsList.Count < 2)
        {
            return false;
        }

        List<AnpPoint> cPointsListProf = cPointsList;
        // Stake elevations are read only when section points are not requested.
        if (!bGetSectionsPoints)
            cPointsListProf = GetPicchettiTr(cPointsListProf, cModel);

        Point3d cPointLast = cPointsListProf[0].Point;
        List<AnpSection> cSectionsList = new List<AnpSection>();

        for (int i = 1; i < cPointsListProf.Count; i++)
            if (cPointsListProf[i].PointType != AnpPointType.SECTIONPOINT)
            {
                Point3d cPointAct = cPointsListProf[i].Point;
                AnpSection cSection = new AnpSection(new ObjectId(new IntPtr(i)));
                Line cLineSect = new Line(cPointLast, cPointAct);
                cSection.SectionLine = cLineSect;
                cSectionsList.Add(cSection);
                cPointLast = cPointAct;
            }

        Hashtable cSegmentsPoints;
        if (!AnpSectionsMng.GetSectionsPointsTr(cProfile, cModel, ref cSectionsList,
            csProgressText, nProgressNum, bGetSectionsPoints, 
            bGetFaceInt, true, out cSegmentsPoints))
            return false;

        cPointLast = cPointsListProf[0].Point;
        int nNumber = 2;
        int nNumVertex = 1;
        int nSectNum = 0;

        if (AddVertex(cPointLast, 1, nNumVertex, cPointsListProf[0].Name, cPointsListProf[0].Commento,
          cSectionsList, cSegmentsPoints, ref cPointsModelList))
            nNumVertex++;

        int nStartIndex = 0;
        for (int i = 1; i < cPointsListProf.Count; i++)
            if (cPointsListProf[i].PointType != AnpPointType.SECTIONPOINT)
            {
                Point3d cPointAct = cPointsListProf[i].Point;
                string sCommento = cPointsListProf[i].Commento;
                string sPointName = cPointsListProf[i].Name;

                // The section index advances only for non-section vertices, matching how
                // cSectionsList was built.
                AnpSection cSection = cSectionsList[nSectNum];
                List<Point3d> cSegmentPointsList = (List<Point3d>)cSegmentsPoints[cSection];
                nSectNum++;

                foreach (Point3d cPointInt in cSegmentPointsList)
                    if (cPointInt.X == cPointLast.X && cPointInt.Y == cPointLast.Y
                      && cPointInt.Z == cPointLast.Z)
                    { }
                    else if (cPointInt.X == cPointAct.X && cPointInt.Y == cPointAct.Y && cPointInt.Z == cPointAct.Z)
                    { }
                    else
                    {
                        AnpPoint cPointNew = new AnpPoint("", cPointInt, AnpPointType.MODELPOINT);
                        cPointsModelList.Add(cPointNew);

                        AnpUtil.AddAnpPoint(cPointNew, ref cPointsModelList);
                    }

                if (AddVertex(cPointAct, nNumber, nNumVertex, sPointName, sCommento, 
                  cSectionsList, cSegmentsPoints, ref cPointsModelList))
                    nNumVertex++;


                if (cPointsModelList.Count - nStartIndex > 0)
                {
                    if ((Math.Abs(cPointsModelList[nStartIndex].X - cPointLast.X) <= 0.001
                        && Math.Abs(cPointsModelList[nStartIndex].Y - cPointLast.Y) <= 0.001)
                        || (nStartIndex > 0
                        && Math.Abs(cPointsModelList[nStartIndex - 1].X - cPointLast.X) <= 0.001
                        && Math.Abs(cPointsModelList[nStartIndex - 1].Y - cPointLast.Y) <= 0.001))
                    {
                        if (i == 1)
                            cPointsTracciatoNew.Add(cPointsListProf[0]);
                    }
                    else
                    {
                        bTraceIsChanged = true;
                        cPointsTracciatoNew.Add(cPointsModelList[nStartIndex]);
                    }

                    if (Math.Abs(cPointsModelList[cPointsModelList.Count - 1].X - cPointAct.X) > 0.001
                        || Math.Abs(cPointsModelList[cPointsModelList.Count - 1].Y - cPointAct.Y) > 0.001)
                    {
                        bTraceIsChanged = true;
                        cPointsTracciatoNew.Add(cPointsModelList[cPointsModelList.Count - 1]);
                    }
                    else cPointsTracciatoNew.Add(cPointsListProf[i]);
                }

                nStartIndex = cPointsModelList.Count;

                cPointLast = cPointsListProf[i].Point;
                nNumber++;
            }


        // From here on, the closing, filtering and minimum-count steps are the same as in
        // GetProfilePoints.
        cPointsModelList = cPointsModelList.Distinct(new AnpPointDistanceToComparer()).ToList();

        if (cPointsList[0].Point == cPointsList[cPointsList.Count - 1].Point)
        {
            AnpPoint cPtNew = new AnpPoint("", cPointsList[0].Point, AnpPointType.MODELPOINT);
            cPointsModelList.Add(cPtNew);
            cPointsTracciatoNew.Add(cPtNew);
        }

        List<AnpPoint> cPointsListRet = new List<AnpPoint>();
        for (int i = 1; i < cPointsModelList.Count; i++)
        {
            AnpPoint cPointAnp1 = cPointsModelList[i - 1];
            AnpPoint cPointAnp2 = cPointsModelList[i];

            if (Math.Abs(cPointAnp1.Point.X - cPointAnp2.Point.X) <= 1e-4)
                if (Math.Abs(cPointAnp1.Point.Y - cPointAnp2.Point.Y) <= 1e-4)
                    if (Math.Abs(cPointAnp1.Point.Z - cPointAnp2.Point.Z) <= 1e-4)
                        continue;

            if (cPointsListRet.Count == 0)
                cPointsListRet.Add(cPointAnp1);

            cPointsListRet.Add(cPointAnp2);
        }

        cPointsModelList = cPointsListRet;


        if (cPointsModelList.Count < 2)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Places a trace vertex in cPointsModelList as a PROFILEPOINT named "v"+numVertex, carrying
    /// the stake name and comment. It returns true only when a new entry is appended, which is how
    /// callers count added vertices. The numPicchetto argument is not read.
    /// </summary>
    private bool AddVertex(Point3d cPoint, int numVertex, int numPicchetto,
      string csPointName, string csCommento,
      List<AnpSection> cSectionsList, Hashtable cSegmentsPoints,
      ref List<AnpPoint> cPointsModelList)
    {
        // First choice: a model point already within 0.002 in X and Y takes over the vertex label.
        // No entry is added, so this returns false even though the vertex is present.
        for (int i = 0; i < cPointsModelList.Count; i++)
        {
            AnpPoint cPointModel = cPointsModelList[i];
            if (Math.Abs(cPoint.X - cPointModel.Point.X) <= 0.002)
                if (Math.Abs(cPoint.Y - cPointModel.Point.Y) <= 0.002)
                {
                    cPointModel.Name = "v" + numVertex.ToString();
                    cPointModel.PointType = AnpPointType.PROFILEPOINT;
                    cPointModel.Picchetto = csPointName;
                    cPointModel.Commento = csCommento;

                    cPointsModelList[i] = cPointModel;
                    return false;
                }
        }

        // Second choice: the first intersection of any section within 0.02 that has a nonzero Z
        // lends its elevation. All sections are searched, not only those next to the vertex.
        foreach (AnpSection cSection in cSectionsList)
        {
            List<Point3d> cSegmentPointsList = (List<Point3d>)cSegmentsPoints[cSection];

            if (cSegmentPointsList != null)
                foreach (Point3d cPointInt in cSegmentPointsList)
                    if (Math.Abs(cPointInt.X - cPoint.X) < 0.02
                      && Math.Abs(cPointInt.Y - cPoint.Y) < 0.02 && cPointInt.Z != 0)
                    {
                        // Worked example: vertex (10,5,0) with intersection (10.01,5,3.2) gives a
                        // new point (10,5,3.2). The vertex keeps its own X and Y.
                        AnpPoint cAPoint = new AnpPoint
                          ("v" + numVertex.ToString(),
                          new Point3d(cPoint.X, cPoint.Y, cPointInt.Z),
                          AnpPointType.PROFILEPOINT);

                        cAPoint.Picchetto = csPointName;
                        cAPoint.Commento = csCommento;
                        cPointsModelList.Add(cAPoint);
                        return true;
                    }
        }

        // Last choice: the vertex's own Z, for example taken from a stake by GetPicchetti. A zero
        // Z is treated as missing.
        if (cPoint.Z != 0)
        {
            AnpPoint cAPoint = new AnpPoint("v" + numVertex.ToString(), cPoint,
              AnpPointType.PROFILEPOINT);

            cAPoint.Picchetto = csPointName;
            cAPoint.Commento = csCommento;
            cPointsModelList.Add(cAPoint);

            return true;
        }

        // A vertex with no model point nearby and no elevation is left out of the profile
        // entirely.
        return false;
    }
}

}
