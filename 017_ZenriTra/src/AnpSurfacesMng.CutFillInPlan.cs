/*
 * Builds plan-view cut and fill areas between consecutive cross sections of a profile. The
 * sections are first put in order along the profile. Each section's point groups become plan
 * segments carrying a SterroRiporto code. The segment lists of two adjacent sections are cut
 * proportionally and padded until they pair up one to one. Each pair is drawn as two lines and
 * turned into one or two closed point lists, which are appended by class to the shared
 * m_cPolyRpTot or m_cPolyStTot lists. GetAreeSterroInPlan sums those areas after deleting the
 * drawn lines, while DrawAreeSterroInPlan hatches them and groups the collected entities under the
 * profile.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.PlottingServices;
using Autodesk.AutoCAD.Runtime;

namespace ZenriTra
{
    partial class AnpSurfacesMng
    {
        /// <summary>
        /// Handles each adjacent pair of ordered sections in turn: it builds plan segments, cuts
        /// them in matching proportions, equalises their counts, resolves zero codes, then passes
        /// the pairs to AddPolyHatchs. Drawn lines are appended to cEntitiesList and polygons to
        /// the class lists, so both results build up across all pairs. When bClear is set, the
        /// profile's earlier cut/fill group is cleared first.
        /// </summary>
        public void CalculateAreeSterroInPlan(AnpProfile cProfile, List<AnpSection> cSectionsList, bool bClear, ref List<AcadEntity> cEntitiesList)
        {
            AnpSectionsMng cSectionsMng = new AnpSectionsMng();

            // Clearing is attempted only when the stored group id is valid and not erased, so a
            // profile with no earlier group is left untouched.
            if (bClear)
                if (cProfile.AreeStRipGroupId.IsValid)
                    if (!cProfile.AreeStRipGroupId.IsErased)
                        AnpGroupMng.ClearGroup(cProfile.AreeStRipGroupId);

            // Creates the riporto and sterro layers with their configured colour indexes; the
            // name, colour and id variables are reused for the second call.
            string strLayerName = AnpCommon.LayerRiporto;
            ObjectId objectIdLay;
            short nCorIndex = AnpCommon.ColorRiportoIndex;
            Autodesk.AutoCAD.Colors.Color clrColor = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByColor, nCorIndex);
            AnpLayerMng.Create(strLayerName, true, clrColor, false, out objectIdLay);

            strLayerName = AnpCommon.LayerSterro;
            nCorIndex = AnpCommon.ColorSterroIndex;
            clrColor = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByColor, nCorIndex);
            AnpLayerMng.Create(strLayerName, true, clrColor, false, out objectIdLay);

            CreateLayersVincoliStRip();

            Hashtable hsTableGroups;
            // Maps each section to its list of AnpGroupPoints; only the table's keys take part in
            // the pairing below.
            GetSectionsGroups(cSectionsList, out hsTableGroups);

            List<AnpSection> cSectionsIterOrd = new List<AnpSection>();
            foreach (AnpSection cSection in hsTableGroups.Keys)
                cSectionsIterOrd.Add(cSection);

            // Hashtable key order is not defined, so the keys are ordered by OrderSections against
            // the profile's 3D polyline points before adjacent pairs are taken.
            cSectionsIterOrd = cSectionsMng.OrderSections(cProfile.GetPoints3DFromPolyline3D(), cSectionsIterOrd);
            double dScaleX = cProfile.Sections.ScaleXDraw;
            double dScaleY = cProfile.Sections.ScaleYDraw;

            // Pairs start at index 1, so fewer than two ordered sections produce no output; a
            // section whose pair is skipped still takes part in the next pair.
            for (int i = 1; i < cSectionsIterOrd.Count; i++)
            {
                AnpSection cSection1 = cSectionsIterOrd[i-1];
                AnpSection cSection2 = cSectionsIterOrd[i];
                // A pair is skipped when either section has no live projected polyline.
                if (!cSection1.PolylineProjId.IsValid || cSection1.PolylineProjId.IsErased)
                    continue;
                if (!cSection2.PolylineProjId.IsValid || cSection2.PolylineProjId.IsErased)
                    continue;
                List<AnpGroupPoints> cGroups1 = (List<AnpGroupPoints>)hsTableGroups[cSection1];
                List<AnpGroupPoints> cGroups2 = (List<AnpGroupPoints>)hsTableGroups[cSection2];
                // A section with no point groups gives no segments to pair, so the pair is
                // skipped.
                if (cGroups1.Count == 0 || cGroups2.Count == 0)
                    continue;

                // Each group becomes one plan segment; GetLinesAdiacenti then reworks each list
                // before percentages are taken.
                List<AnpLine> cLinesGp1 = GetLinesInPlanFromGroups(cGroups1, cSection1, dScaleX, dScaleY);
                List<AnpLine> cLinesGp2 = GetLinesInPlanFromGroups(cGroups2, cSection2, dScaleX, dScaleY);

                cLinesGp1 = GetLinesAdiacenti(cLinesGp1);
                cLinesGp2 = GetLinesAdiacenti(cLinesGp2);

                // Perc must be set here, because the proportional steps below compare each
                // segment's share of its section's total length.
                GetSegmentsPerc(ref cLinesGp1);
                GetSegmentsPerc(ref cLinesGp2);

                // When both sides have fewer than five segments, signed two- and three-way
                // splitting is used; otherwise each list is cut at the cumulative percentages of
                // the other.
                if (cLinesGp1.Count < 5 && cLinesGp2.Count < 5)
                {
                    GetSegmentsProportional(ref cLinesGp1, ref cLinesGp2);
                    GetSegmentsProportional(ref cLinesGp2, ref cLinesGp1);
                }
                else
                {
                    // Both calls read the original lists, since the results are assigned only
                    // afterwards, so each side is cut against the other's unmodified percentages.
                    GetProjectsSegmentsProportional(cLinesGp1, cLinesGp2, out List<AnpLine> cNewLinesGp1);
                    GetProjectsSegmentsProportional(cLinesGp2, cLinesGp1, out List<AnpLine> cNewLinesGp2);

                    cLinesGp1 = cNewLinesGp1;
                    cLinesGp2 = cNewLinesGp2;
                }

                // The shorter list is passed first so SplitSegments pads or splits it; the flag is
                // true when that shorter list belongs to the first section of the pair.
                if (cLinesGp1.Count < cLinesGp2.Count)
                    SplitSegments(ref cLinesGp1, ref cLinesGp2, true);
                else if (cLinesGp1.Count > cLinesGp2.Count)
                    SplitSegments(ref cLinesGp2, ref cLinesGp1, false);

                if (cLinesGp1.Count == 1 && cLinesGp2.Count == 1)
                {
                    if (cLinesGp1[0].SterroRiporto == 0 || cLinesGp2[0].SterroRiporto == 0)
                    {
                        AnpLine cLine1 = cLinesGp1[0];
                        AnpLine cLine2 = cLinesGp2[0];

                        // With one segment each and a zero code on one side, a zero segment more
                        // than twice as long as the other is cut to its first half and takes the
                        // other's code. For example, lengths 10 and 4 give 5 > 4, so the first
                        // becomes a 5-long segment with the second's code. Otherwise the zero code
                        // is derived from the other side through GetSterroRiporto.
                        if (cLinesGp1[0].SterroRiporto == 0 && (cLine1.GetLenght()/2.0 > cLine2.GetLenght()))
                        {
                            Point3d cNewPoint = new Line(cLine1.PointStart, cLine1.PointEnd).GetPointAtDist(cLine1.GetLenght()/2.0);
                            AnpLine cNewLine = new AnpLine(cLine1.PointStart, cNewPoint);
                            cNewLine.SterroRiporto = cLinesGp2[0].SterroRiporto;
                            cLinesGp1[0] = cNewLine;
                        }
                        else if (cLinesGp2[0].SterroRiporto == 0 && (cLine1.GetLenght() < cLine2.GetLenght()/2.0))
                        {
                            Point3d cNewPoint = new Line(cLine2.PointStart, cLine2.PointEnd).GetPointAtDist(cLine2.GetLenght() / 2.0);
                            AnpLine cNewLine = new AnpLine(cLine2.PointStart, cNewPoint);
                            cNewLine.SterroRiporto = cLinesGp1[0].SterroRiporto;
                            cLinesGp2[0] = cNewLine;
                        }
                        else if (cLinesGp1[0].SterroRiporto == 0)
                            cLinesGp1[0].SterroRiporto = GetSterroRiporto(cLinesGp2[0].SterroRiporto, true);
                        else if (cLinesGp2[0].SterroRiporto == 0)
                            cLinesGp2[0].SterroRiporto = GetSterroRiporto(cLinesGp1[0].SterroRiporto, false);
                    }
                }

                // When counts match, each remaining zero code is derived from the segment at the
                // same index on the other side. The first list is filled first, so when both are
                // zero the second side receives a value derived from the first side's new code.
                if (cLinesGp1.Count == cLinesGp2.Count)
                {
                    for (int j = 0; j < cLinesGp1.Count; j++)
                    {
                        if (cLinesGp1[j].SterroRiporto == 0)
                            cLinesGp1[j].SterroRiporto = GetSterroRiporto(cLinesGp2[j].SterroRiporto, true);

                        if (cLinesGp2[j].SterroRiporto == 0)
                            cLinesGp2[j].SterroRiporto = GetSterroRiporto(cLinesGp1[j].SterroRiporto, false);
                    }
                }           

                AddPolyHatchs(cLinesGp1, cLinesGp2, cSection1, cSection2, dScaleX, dScaleY, ref cEntitiesList);
            }
        }

        /// <summary>
        /// Cuts each segment of the first list where the running Perc total of the second list
        /// falls, so both sides share breakpoints. A shared start index carries over between
        /// segments, so each second-list segment is consumed by one first-list segment at most. New
        /// pieces carry the running total in Perc rather than their own share.
        /// </summary>
        private void GetProjectsSegmentsProportional(List<AnpLine> cLinesGp1, List<AnpLine> cLinesGp2, out List<AnpLine> cNewLinesGp1)
        {
            cNewLinesGp1 = new List<AnpLine>();
            double dPercTotSearch = 0;
            int nLine2IndexStart = 0;
            for (int i = 0; i < cLinesGp1.Count; i++)
            {
                List<AnpLine> cNewLines = new List<AnpLine>();
                AnpLine cLine1 = cLinesGp1[i];
                dPercTotSearch = cLine1.Perc;
                Point3d cPointStart1 = cLine1.PointStart;
                Point3d cPointEnd1 = cLine1.PointEnd;
                Line cLineSect1 = new Line(cPointStart1, cPointEnd1);

                double dLen = cLine1.GetLenght();
                double dPerc = 0;

                // dPerc restarts at zero for each first-list segment and grows with every
                // second-list segment visited, so once it passes the target no later j can
                // qualify.
                for (int j = nLine2IndexStart; j < cLinesGp2.Count; j++)
                {
                    AnpLine cLine2 = cLinesGp2[j];
                    dPerc += cLine2.Perc;    //dPerc deve sempre aumentare perchè se dPercTotSearch è 10 allora deve per forza cercare perc con la somma < 10
                    // The 0.98 factor accepts a running total up to about 2% over the target.
                    // Example: a target of 50 on a 20-long segment, with second Percs 20, 25 and
                    // 40, gives cuts at 20*20/50 = 8 and 45*20/50 = 18. At 85 the last index is
                    // reached, so the piece 8–18 is stretched to end at 20.
                    if (dPerc * 0.98 <= dPercTotSearch)
                    {
                        double dLenFinal = dPerc * dLen / dPercTotSearch;
                        Point3d cPointEnd = cLineSect1.EndPoint;
                        // The cut distance is clamped to the segment, because a total just above
                        // the target gives a distance past its end.
                        if (dLenFinal < cLineSect1.Length)
                            cPointEnd = cLineSect1.GetPointAtDist(dLenFinal);
                        AnpLine cNewLine = new AnpLine(cPointStart1, cPointEnd);
                        cNewLine.SterroRiporto = cLine1.SterroRiporto;
                        // Perc holds the running total, not the piece's own share.
                        cNewLine.Perc = dPerc;
                        cNewLines.Add(cNewLine);
                        cPointStart1 = cPointEnd;
                        nLine2IndexStart++;
                    }
                    else if (j == (cLinesGp2.Count - 1) && cNewLines.Count > 0)
                    {
                        // After overshooting, nothing more happens until the last second-list
                        // index, where the last piece is stretched to the segment's end so no
                        // length is lost.
                        cNewLines[cNewLines.Count - 1].PointEnd = cLine1.PointEnd;
                    }
                    else if (cNewLines.Count == 0)
                    {
                        // When even the first visited segment overshoots, the whole segment is
                        // kept unchanged and the search stops.
                        cNewLines.Add(cLine1);
                        break;
                    }
                }
                cNewLinesGp1.AddRange(cNewLines);
            }
        }


        /// <summary>
        /// Splits a first-list segment into two or three signed pieces when two or three
        /// consecutive second-list segments fit inside its Perc. The second list is walked with an
        /// index that advances by the number of segments matched. The method is called in both
        /// directions: the first call marks the matched second-list segments as signed, so the
        /// reverse call passes them through and only splits what remains unmatched.
        /// </summary>
        private void GetSegmentsProportional(ref List<AnpLine> cLinesGp1, ref List<AnpLine> cLinesGp2)
        {
            List<AnpLine> cNewLinesGp1 = new List<AnpLine>();
            int nLine2IndexStart = 0;
            for (int i = 0; i < cLinesGp1.Count; i++)
            {
                AnpLine cLine1 = cLinesGp1[i];
                // A signed segment is kept and consumes one second-list segment; continue skips
                // the increment at the end of the loop.
                if (cLine1.IsSigned)
                {
                    cNewLinesGp1.Add(cLine1);
                    nLine2IndexStart++;
                    continue;
                }

                // With fewer than two second-list segments left from the index, nothing can be
                // matched, and the segment is kept without advancing the index.
                if (nLine2IndexStart+1 >= cLinesGp2.Count)
                {
                    cNewLinesGp1.Add(cLine1);
                    continue;
                }

                double dPercLine1= cLine1.Perc;
                AnpLine cLine2 = cLinesGp2[nLine2IndexStart];
                AnpLine cLine3 = cLinesGp2[nLine2IndexStart + 1];
                // Only the two-segment sum is rounded to two decimals; the three-segment sum adds
                // the third Perc to that rounded value.
                double dPercMigliori2 = Math.Round(cLine2.Perc + cLine3.Perc, 2);
                AnpLine cLine4 = null;
                double dPercMigliori3 = 0;
                if (cLinesGp2.Count > nLine2IndexStart + 2)
                {
                    cLine4 = cLinesGp2[nLine2IndexStart + 2];
                    dPercMigliori3 = dPercMigliori2 + cLine4.Perc;
                }

                // A three-way split is chosen when 90% of the three-segment sum does not exceed
                // this Perc. Example: Perc 80 on a 40-long segment, with next Percs 20, 30 and 35,
                // gives 85 * 0.9 = 76.5 <= 80, so cuts fall at 20*40/85 ≈ 9.41 and 50*40/85 ≈
                // 23.53.
                if ( (cLine4 != null) && ((dPercMigliori3 * 0.90) <= dPercLine1) )
                {
                    //sistemo il segmento 1 per sigillare exterior boundaries
                    Line cLineSect = new Line(cLine1.PointStart, cLine1.PointEnd);
                    double dLenFinal = cLine2.Perc * cLine1.GetLenght() / dPercMigliori3;
                    Point3d cNewPointEnd = cLineSect.GetPointAtDist(dLenFinal);
                    dLenFinal = (cLine2.Perc + cLine3.Perc) * cLine1.GetLenght() / dPercMigliori3;
                    Point3d cNewPointEnd2 = cLineSect.GetPointAtDist(dLenFinal);

                    AnpLine cNewLine = new AnpLine(cLine1.PointStart, cNewPointEnd);
                    cNewLine.IsSigned = true;
                    cNewLine.SterroRiporto = cLine1.SterroRiporto;
                    // Each piece takes a third of the original Perc, whatever its length.
                    cNewLine.Perc = cLine1.Perc / 3;
                    cNewLinesGp1.Add(cNewLine);

                    AnpLine cNewLine2 = new AnpLine(cNewPointEnd, cNewPointEnd2);
                    cNewLine2.IsSigned = true;
                    cNewLine2.SterroRiporto = cLine1.SterroRiporto;
                    cNewLine2.Perc = cLine1.Perc / 3;
                    cNewLinesGp1.Add(cNewLine2);

                    AnpLine cNewLine3 = new AnpLine(cNewPointEnd2, cLine1.PointEnd);
                    cNewLine3.IsSigned = true;
                    cNewLine3.SterroRiporto = cLine1.SterroRiporto;
                    cNewLine3.Perc = cLine1.Perc / 3;
                    cNewLinesGp1.Add(cNewLine3);
                    // Together with the increment at the end of the loop, this skips three lines of
                    // the second list for a three-way split.
                    nLine2IndexStart += 2;

                    // Marking the three matched segments lets the reverse call pass them through.
                    cLine2.IsSigned = true;
                    cLine3.IsSigned = true;
                    cLine4.IsSigned = true;
                }
                else if ( (dPercMigliori2 <= dPercLine1 && cLine2.Perc <= (dPercLine1 * 0.75)) ||
                    (cLinesGp1.Count == 1 && cLinesGp2.Count == 2 && cLine2.GetLenght() >= cLine1.GetLenght() * 0.70))
                {
                    // A two-way split needs both next Percs to fit in this one, with the first at
                    // most 75% of it. The other route is one segment facing two, where the first
                    // of the two is at least 70% as long. Example: Perc 60 on a 30-long segment,
                    // with next Percs 25 and 30, gives 55 <= 60 and 25 <= 45, so the cut falls at
                    // 25*30/55 ≈ 13.64.
                    Line cLineSect = new Line(cLine1.PointStart, cLine1.PointEnd);
                    double dLenFinal = cLine2.Perc * cLine1.GetLenght() / dPercMigliori2;
                    Point3d cNewPointEnd = cLineSect.GetPointAtDist(dLenFinal);
                    AnpLine cNewLine = new AnpLine(cLine1.PointStart, cNewPointEnd);
                    cNewLine.IsSigned = true;
                    cNewLine.SterroRiporto = cLine1.SterroRiporto;
                    cNewLine.Perc = cLine1.Perc / 2;
                    cNewLinesGp1.Add(cNewLine);

                    AnpLine cNewLine2 = new AnpLine(cNewPointEnd, cLine1.PointEnd);
                    cNewLine2.IsSigned = true;
                    cNewLine2.SterroRiporto = cLine1.SterroRiporto;
                    cNewLine2.Perc = cLine1.Perc / 2;
                    cNewLinesGp1.Add(cNewLine2);
                    nLine2IndexStart++;

                    cLine2.IsSigned = true;
                    cLine3.IsSigned = true;
                }
                else
                {
                    cNewLinesGp1.Add(cLine1);
                }

                // This is the common step. With the earlier additions, the index moves 3, 2 or 1
                // places for a three-way split, a two-way split or an unchanged segment.
                nLine2IndexStart++;
            }
            cLinesGp1 = cNewLinesGp1;
        }

        /// <summary>
        /// Sets each segment's Perc to its percentage of the list's total length; lengths 3 and 1
        /// give 75 and 25.
        /// </summary>
        private void GetSegmentsPerc(ref List<AnpLine> cLinesGp)
        {
            double dLen = 0;
            foreach (AnpLine cLine in cLinesGp)
                dLen += cLine.GetLenght();

            for (int i = 0; i < cLinesGp.Count; i++)
            {
                AnpLine cLine = cLinesGp[i];
                cLine.Perc = cLine.GetLenght() / dLen * 100;
                cLinesGp[i] = cLine;
            }
        }

        /// <summary>
        /// Measures the total fill and cut areas without leaving drawings behind. The calculation
        /// runs without clearing, every line it drew is deleted, and the areas of the point lists
        /// in m_cPolyRpTot and m_cPolyStTot are summed.
        /// </summary>
        public void GetAreeSterroInPlan(AnpProfile cProfile, List<AnpSection> cSectionsList, out double dAreaRipTot, out double dAreaStTot)
        {
            dAreaRipTot = 0;
            dAreaStTot = 0;
            List<AcadEntity> cEntitiesListTot = new List<AcadEntity>();    
            CalculateAreeSterroInPlan(cProfile, cSectionsList, false, ref cEntitiesListTot);
            foreach (AcadEntity cEntity in cEntitiesListTot)
                AnpPromptMng.DeleteEntity(cEntity.ObjectID);
            
            // Each point list becomes a closed polyline whose Area is added; the lists already
            // repeat their first point at the end.
            foreach (List<Point3d> cPrPoints in m_cPolyRpTot)
            {
                Polyline cPolyline = AnpPolylineMng.GetPolyline(cPrPoints);
                cPolyline.Closed = true;
                dAreaRipTot += cPolyline.Area;
            }
            foreach (List<Point3d> cPrPoints in m_cPolyStTot)
            {
                Polyline cPolyline = AnpPolylineMng.GetPolyline(cPrPoints);
                cPolyline.Closed = true;
                dAreaStTot += cPolyline.Area;
            }
        }
        

        /// <summary>
        /// Runs the calculation, then hatches the fill lists with 1 and the cut lists with 2. All
        /// collected entities go into one group named after the profile, and the group's handle is
        /// stored as a string in the profile's XData under ANP_PROFILE_AREESTRIPGPID.
        /// </summary>
        public void DrawAreeSterroInPlan(AnpProfile cProfile, List<AnpSection> cSectionsList, bool bClear)
        {
            AnpSectionsMng cSectionsMng = new AnpSectionsMng();
            List<AcadEntity> cEntitiesList = new List<AcadEntity>();
            CalculateAreeSterroInPlan(cProfile, cSectionsList, bClear, ref cEntitiesList);
            DrawHatchs(m_cPolyRpTot, 1, ref cEntitiesList);
            DrawHatchs(m_cPolyStTot, 2, ref cEntitiesList);

            AcadGroup cGroup = AnpGroupMng.CreateGroup(cProfile.GroupName + "_AREE_STERRO_RIPORTO", cEntitiesList);
            AnpPromptMng.GetHandleByObjectId(cGroup.ObjectID, out long hHandle);
            ObjectId cGroupId = new ObjectId(new IntPtr(cGroup.ObjectID));
            Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_AREESTRIPGPID", hHandle.ToString());
        }

        /// <summary>
        /// Turns each point group of a section into one plan segment. The group's first and last
        /// points give the span along the section, with the last point levelled to the first
        /// point's Y. Both ends are then mapped to plan by TransferSectPointOnPlan using the
        /// drawing scales, and each segment keeps its group's SterroRiporto.
        /// </summary>
        private List<AnpLine> GetLinesInPlanFromGroups(List<AnpGroupPoints> cGroupsPoints, AnpSection cSection, double dScaleX, double dScaleY)
        {
            List<AnpLine> cLinesList = new List<AnpLine>();
            foreach (AnpGroupPoints cgPoints in cGroupsPoints)
            {
                int count = cgPoints.Points.Count;
                // Each group must hold at least one point; with a single point the segment has
                // zero length.
                Point3d cPoint1 = cgPoints.Points[0].Point;
                Point3d cPoint2 = cgPoints.Points[count-1].Point;
                cPoint2 = new Point3d(cPoint2.X, cPoint1.Y, 0);
                cPoint1 = TransferSectPointOnPlan(new Point2d(cPoint1.X, cPoint1.Y), cSection, dScaleX, dScaleY);
                cPoint2 = TransferSectPointOnPlan(new Point2d(cPoint2.X, cPoint2.Y), cSection, dScaleX, dScaleY);

                AnpLine cLine = new AnpLine(cPoint1, cPoint2);
                cLine.SterroRiporto = cgPoints.SterroRiporto;
                cLinesList.Add(cLine);
            }
            return cLinesList;
        }

        /// <summary>
        /// Draws each index pair of segments on its section and adds a closed point list for the
        /// strip between them to the fill or cut list. Only indexes present in both lists are
        /// handled, and the loop returns when the second list runs out.
        /// </summary>
        private void AddPolyHatchs(List<AnpLine> cLinesGp1, List<AnpLine> cLinesGp2, AnpSection cSection1,
            AnpSection cSection2, double dScaleX, double dScaleY, ref List<AcadEntity> cEntitiesList)
        {
            for (int i = 0; i < cLinesGp1.Count; i++)
            {
                if (cLinesGp2.Count <= i)
                    return;
                AnpLine cLine1 = cLinesGp1[i];
                AnpLine cLine2 = cLinesGp2[i];

                Point3d cP11 = cLine1.PointStart;
                Point3d cP12 = cLine1.PointEnd;
                Point3d cP21 = cLine2.PointStart;
                Point3d cP22 = cLine2.PointEnd;

                AcadEntity cOldLine1 = DrawSegment(cSection1, cP11, cP12, cLine1.SterroRiporto) as AcadEntity;
                cEntitiesList.Add(cOldLine1);
                AcadEntity cOldLine2 = DrawSegment(cSection2, cP21, cP22, cLine2.SterroRiporto) as AcadEntity;
                cEntitiesList.Add(cOldLine2);

                // Two zero-code segments produce the drawn lines but no polygon.
                if (cLine1.SterroRiporto == 0 && cLine2.SterroRiporto == 0)
                    { }
                else
                {
                    int nSterroRiporto = 0;
                    // Codes 1, 3 and 5 count as fill (1), any other non-zero code counts as cut
                    // (2), and zero stays 0.
                    switch (cLine1.SterroRiporto)
                    {
                        case 1:
                        case 3:
                        case 5:
                            nSterroRiporto = 1;
                            break;
                        default:
                            if (cLine1.SterroRiporto != 0)
                                nSterroRiporto = 2;
                            break;
                    }

                    int nSterroRiporto2 = 0;
                    switch (cLine2.SterroRiporto)
                    {
                        case 1:
                        case 3:
                        case 5:
                            nSterroRiporto2 = 1;
                            break;
                        default:
                            if (cLine2.SterroRiporto != 0)
                                nSterroRiporto2 = 2;
                            break;
                    }

                    // One polygon covers the strip when both sides have the same class or one side
                    // is zero. Its class comes from the first side, or from the second side when
                    // the first is zero.
                    if (nSterroRiporto == nSterroRiporto2 || cLine1.SterroRiporto == 0 || cLine2.SterroRiporto == 0)
                    {
                        int nIndex = nSterroRiporto;
                        if (nIndex == 0)
                            nIndex = nSterroRiporto2;
                        
                        int nCorIndex = AnpCommon.ColorSterroIndex;
                        if (nIndex == 1)
                            nCorIndex = AnpCommon.ColorRiportoIndex;

                        // The points run along the first segment and back along the second, then
                        // end on the start point to close the ring.
                        List<Point3d> cPolyPoints = new List<Point3d>();
                        cPolyPoints.Add(cP11);
                        cPolyPoints.Add(cP12);
                        cPolyPoints.Add(cP22);
                        cPolyPoints.Add(cP21);
                        cPolyPoints.Add(cP11); //devo chiudere il poligono

                        if (nIndex == 1)
                             m_cPolyRpTot.Add(cPolyPoints);
                        else
                            m_cPolyStTot.Add(cPolyPoints);
                    }
                    else
                    {
                        // A fill side facing a cut side is split along a midline by
                        // AddPolyIntermedie; the direction argument is -1 only for the last index
                        // of a list with more than one segment.
                        if (i < cLinesGp1.Count-1)
                            AddPolyIntermedie(cSection1, cLinesGp1, cLinesGp2, cLine1, cLine2, cP11, cP12, cP21, cP22, i, 1, ref cEntitiesList);
                        else if (i != 0)
                            AddPolyIntermedie(cSection1, cLinesGp1, cLinesGp2, cLine1, cLine2, cP11, cP12, cP21, cP22, i, -1, ref cEntitiesList);
                        else //allora è 0
                            AddPolyIntermedie(cSection1, cLinesGp1, cLinesGp2, cLine1, cLine2, cP11, cP12, cP21, cP22, i, 1, ref cEntitiesList);
                    }
                }
            }
        }


        /// <summary>
        /// Draws one segment on the layer matching its code, 1 to 6, or on the zero layer for any
        /// other code. The line gets a 0.60 mm weight and is tagged in XData with the section's
        /// handle.
        /// </summary>
        private AcadLine DrawSegment(AnpSection cSection, Point3d cP1, Point3d cP2, int nSterroRiporto)
        {
            string strLayerName = AnpCommon.LayerVincZero;

            if (nSterroRiporto == 1)
                strLayerName = AnpCommon.LayerVincRiporto;
            else if (nSterroRiporto == 2)
                strLayerName = AnpCommon.LayerVincSterro;
            else if (nSterroRiporto == 3)
                strLayerName = AnpCommon.LayerVincInizioRiporto;
            else if (nSterroRiporto == 4)
                strLayerName = AnpCommon.LayerVincInizioSterro;
            else if (nSterroRiporto == 5)
                strLayerName = AnpCommon.LayerVincFineRiporto;
            else if (nSterroRiporto == 6)
                strLayerName = AnpCommon.LayerVincFineSterro;

            AcadLine cOldLine = AnpPromptMng.DrawLine(cP1, cP2, strLayerName);
            cOldLine.Lineweight = ACAD_LWEIGHT.acLnWt060;
            ObjectId objectId = new ObjectId(new IntPtr(cOldLine.ObjectID));
            Program.AnpDocument.Database.SetXData(objectId, AnpCommon.AppXDataName, "ANP_LINE_SECTIONHANDLE", cSection.Handle.ToString());
            return cOldLine;
        }

        /// <summary>
        /// Splits the strip between a fill segment and a cut segment along the line joining the
        /// midpoints of its two connecting edges. That divider is drawn on LayerVincScambio, tagged
        /// with the first section's handle and added to the entity list. Each half goes to the list
        /// for the class of the segment on its own side.
        /// </summary>
        private void AddPolyIntermedie(AnpSection cSect1, List<AnpLine> cLinesGp1, List<AnpLine> cLinesGp2, AnpLine cLine1, AnpLine cLine2, Point3d cP11, Point3d cP12, Point3d cP21, Point3d cP22, int j, int nIndex, ref List<AcadEntity> cEntitiesList)
        {
            //riempie l'area fra il punto di mezzo dei due segmenti
            Line lineL1 = new Line(cP11, cP21);
            // Example: P11 at (0,0) and P21 at (0,10) give a first midpoint of (0,5).
            Point3d cPointMid1 = lineL1.GetPointAtDist(lineL1.Length / 2);
            Line lineL2 = new Line(cP12, cP22);
            Point3d cPointMid2 = lineL2.GetPointAtDist(lineL2.Length / 2);
            AcadLine cOldLine = AnpPromptMng.DrawLine(cPointMid1, cPointMid2, AnpCommon.LayerVincScambio);
            cOldLine.Lineweight = ACAD_LWEIGHT.acLnWt060;
            ObjectId objectId = new ObjectId(new IntPtr(cOldLine.ObjectID));
            Program.AnpDocument.Database.SetXData(objectId, AnpCommon.AppXDataName, "ANP_LINE_SECTIONHANDLE", cSect1.Handle.ToString());
            cEntitiesList.Add(cOldLine as AcadEntity);

            List<Point3d> cPolyPoints = new List<Point3d>();
            cPolyPoints.Add(cP11);
            cPolyPoints.Add(cP12);
            cPolyPoints.Add(cPointMid2);
            cPolyPoints.Add(cPointMid1);
            cPolyPoints.Add(cP11); //devo chiudere il poligono
            
            // Codes 1, 3 and 5 send the half to the fill list; any other code sends it to the cut
            // list.
            if (cLine1.SterroRiporto == 1 || cLine1.SterroRiporto == 3 || cLine1.SterroRiporto == 5)
                m_cPolyRpTot.Add(cPolyPoints);
            else
                m_cPolyStTot.Add(cPolyPoints);

            List<Point3d> cPolyPoints2 = new List<Point3d>();
            cPolyPoints2.Add(cPointMid1);
            cPolyPoints2.Add(cPointMid2);
            cPolyPoints2.Add(cP22);
            cPolyPoints2.Add(cP21);
            cPolyPoints2.Add(cPointMid1); //devo chiudere il poligono
            if (cLine2.SterroRiporto == 1 || cLine2.SterroRiporto == 3 || cLine2.SterroRiporto == 5)
                m_cPolyRpTot.Add(cPolyPoints2);
            else
                m_cPolyStTot.Add(cPolyPoints2);

        }

        /// <summary>
        /// Pads or splits the shorter segment list so its count matches the longer one; the shorter
        /// list is passed by ref and replaced or extended. Padding uses zero-length segments at an
        /// end point, which AddPolyHatchs pairs with the extra segments so the strip there narrows
        /// to a point.
        /// </summary>
        private void SplitSegments(ref List<AnpLine> cLinesGp1, ref List<AnpLine> cLinesGp2, bool bIsStart)
        {
            List<AnpLine> cNewLinesGp1 = new List<AnpLine>();
            // With two or more segments, the count difference is made up by inserting zero-length
            // segments, except for the two-against-three case, which is handled first.
            if (cLinesGp1.Count > 1)
            {
                if (cLinesGp1.Count == 2 && cLinesGp2.Count == 3)
                {
                    // A zero first segment is halved, and each half takes a code derived from the
                    // longer list's segment at the same index; the second segment is kept.
                    if (cLinesGp1[0].SterroRiporto == 0)
                    {
                        Line cLine = new Line(cLinesGp1[0].PointStart, cLinesGp1[0].PointEnd);
                        double dLen = cLine.Length / 2;
                        Point3d cPoint = cLine.GetPointAtDist(dLen);
                        
                        AnpLine cNewLine = new AnpLine(cLinesGp1[0].PointStart, cPoint);
                        cNewLine.SterroRiporto = GetSterroRiporto(cLinesGp2[0].SterroRiporto, bIsStart);
                        cNewLinesGp1.Add(cNewLine);

                        cNewLine = new AnpLine(cPoint, cLinesGp1[0].PointEnd);
                        cNewLine.SterroRiporto = GetSterroRiporto(cLinesGp2[1].SterroRiporto, bIsStart);
                        cNewLinesGp1.Add(cNewLine);
                        
                        cNewLinesGp1.Add(cLinesGp1[1]);
                        cLinesGp1 = cNewLinesGp1;
                        return;
                    }
                    else if (cLinesGp1[1].SterroRiporto == 0)
                    {
                        // In the mirror case, the zero second segment is halved against the longer
                        // list's second and third segments.
                        cNewLinesGp1.Add(cLinesGp1[0]);

                        Line cLine = new Line(cLinesGp1[1].PointStart, cLinesGp1[1].PointEnd);
                        double dLen = cLine.Length / 2;
                        Point3d cPoint = cLine.GetPointAtDist(dLen);

                        AnpLine cNewLine = new AnpLine(cLinesGp1[1].PointStart, cPoint);
                        cNewLine.SterroRiporto = GetSterroRiporto(cLinesGp2[1].SterroRiporto, bIsStart);
                        cNewLinesGp1.Add(cNewLine);

                        cNewLine = new AnpLine(cPoint, cLinesGp1[1].PointEnd);
                        cNewLine.SterroRiporto = GetSterroRiporto(cLinesGp2[2].SterroRiporto, bIsStart);
                        cNewLinesGp1.Add(cNewLine);

                        cLinesGp1 = cNewLinesGp1;
                        return;
                    }
                    else
                    {
                        // With no zero segment, a zero-length segment is inserted at the junction
                        // so the middle of the longer list faces a point.
                        cNewLinesGp1.Add(cLinesGp1[0]);
                        cNewLinesGp1.Add(new AnpLine(cLinesGp1[0].PointEnd, cLinesGp1[0].PointEnd));
                        cNewLinesGp1.Add(cLinesGp1[1]);

                        cLinesGp1 = cNewLinesGp1;
                        return;
                    }
                }
                // If the first codes agree or the longer list starts with a zero, padding goes at
                // the end, at the last segment's end point. Otherwise it goes before the first
                // segment, at its start point. Padding segments get code 0.
                if (cLinesGp1[0].SterroRiporto == cLinesGp2[0].SterroRiporto || cLinesGp2[0].SterroRiporto == 0)
                {
                    //aggiungi dopo
                    AnpLine cLine = cLinesGp1[cLinesGp1.Count - 1];
                    int nDiff = cLinesGp2.Count - cLinesGp1.Count;
                    for (int i = 0; i < nDiff; i++)
                    {
                        AnpLine cLineEmp = new AnpLine(cLine.PointEnd, cLine.PointEnd);
                        cLineEmp.SterroRiporto = 0;
                        cLinesGp1.Add(cLineEmp);
                    }
                }
                else
                {
                    //aggiungi prima
                    List<AnpLine> cNewLinesGp = new List<AnpLine>();
                    AnpLine cLine = cLinesGp1[0];
                    int nDiff = cLinesGp2.Count - cLinesGp1.Count;
                    for (int i = 0; i < nDiff; i++)
                    {
                        AnpLine cLineEmp = new AnpLine(cLine.PointStart, cLine.PointStart);
                        cLineEmp.SterroRiporto = 0;
                        cNewLinesGp.Add(cLineEmp);
                    }
                    cNewLinesGp.AddRange(cLinesGp1);
                    cLinesGp1 = cNewLinesGp;
                }
                return;
            }

            AnpLine cLine2 = cLinesGp2[0];
            AnpLine cLine1 = cLinesGp1[0];
            double dLen1 = cLine1.GetLenght();
            double dLen2 = cLine2.GetLenght();

            AnpLine cLine2Last = cLinesGp2[cLinesGp2.Count-1];
            // Because the shorter list has one segment here, this compares the lengths of the
            // longer list's first and last segments.
            double dLenDiff = Math.Abs(cLinesGp2[cLinesGp1.Count-1].GetLenght() - cLine2Last.GetLenght());
            // Padding goes after when the longer list ends in a zero segment shorter than half the
            // length difference and the single segment has a code. For example, lengths 10 and 2
            // give a difference of 8, and 4 > 2 qualifies.
            if (cLinesGp2[cLinesGp2.Count - 1].SterroRiporto == 0 && (dLenDiff / 2) > cLine2Last.GetLenght() && cLinesGp1[0].SterroRiporto != 0)    //aggiungi dopo
            {
                int nDiff = cLinesGp2.Count - cLinesGp1.Count;
                for (int i = 0; i < nDiff; i++)
                {
                    AnpLine cLineEmp = new AnpLine(cLinesGp1[0].PointEnd, cLinesGp1[0].PointEnd);
                    cLinesGp1.Add(cLineEmp);
                }
                return;
            }

            // Padding goes before when the longer list starts with a zero segment, its first and
            // last lengths differ by less than 5 units, and the single segment has a code.
            if (cLinesGp2[0].SterroRiporto == 0 && dLenDiff < 5 && cLinesGp1[0].SterroRiporto != 0)    //aggiungi prima
            {
                int nDiff = cLinesGp2.Count - cLinesGp1.Count;
                for (int i = 0; i < nDiff; i++)
                {
                    AnpLine cLineEmp = new AnpLine(cLinesGp1[0].PointStart, cLinesGp1[0].PointStart);
                    cNewLinesGp1.Add(cLineEmp);
                }
                cNewLinesGp1.Add(cLinesGp1[0]);
                cLinesGp1 = cNewLinesGp1;
                return;
            }

            // Against two segments ending in a zero, one point is appended when the single segment
            // is shorter than the longer list's first segment plus 3 units.
            if (cLinesGp2.Count == 2 && cLinesGp2[cLinesGp2.Count - 1].SterroRiporto == 0 && (cLine1.GetLenght() - 3 < cLinesGp2[0].GetLenght()))
            {
                Point3d cPointDw = cLinesGp1[0].PointEnd;
                cLinesGp1.Add(new AnpLine(cPointDw, cPointDw));
                return;
            }

            // Against two segments starting with a zero, one point is inserted at the front.
            if (cLinesGp2.Count == 2 && cLinesGp2[0].SterroRiporto == 0)
            {
                Point3d cPointUp = cLinesGp1[0].PointStart;
                cLinesGp1.Insert(0, new AnpLine(cPointUp, cPointUp));
                return;
            }

            // In the remaining two-segment case, a point is appended and the longer list's second
            // segment, shared with the caller, has its code set to 0.
            if (cLinesGp2.Count == 2)
            {
                Point3d cPointDw = cLinesGp1[0].PointEnd;
                cLinesGp1.Add(new AnpLine(cPointDw, cPointDw));
                cLinesGp2[1].SterroRiporto = 0;
                return;
            }


            // Against three or more segments, the single segment is cut into as many pieces, each
            // proportional to the length of the matching segment of the longer list.
            double dLenTot = 0;
            for (int i = 0; i < cLinesGp2.Count; i++)
            {
                AnpLine cSegm2 = cLinesGp2[i];
                dLenTot += cSegm2.GetLenght();
            }

            Line cLineSect = new Line(cLinesGp1[0].PointStart, cLinesGp1[0].PointEnd);
            Point3d cPPrec = cLinesGp1[0].PointStart;
            double dIncLen = 0;
            for (int i = 0; i < cLinesGp2.Count; i++)
            {
                double dLenSegm2 = cLinesGp2[i].GetLenght();
                // Example: a 12-long segment against lengths 1, 2 and 3 (total 6) gives cuts at 2,
                // 6 and 12. The last cut is clamped to 11.99, so the last piece ends 0.01 short of
                // the segment end.
                dIncLen += ((cLineSect.Length * dLenSegm2) / dLenTot);
                
                if (dIncLen >= cLineSect.Length)
                    dIncLen = cLineSect.Length - 0.01;

                Point3d cP = cLineSect.GetPointAtDist(dIncLen);
                AnpLine cSegm = new AnpLine(cPPrec, cP);

                // Pieces inherit the single segment's code when it is non-zero; otherwise each
                // takes a code derived from its matching segment.
                if (cLinesGp1[0].SterroRiporto != 0)
                    cSegm.SterroRiporto = cLinesGp1[0].SterroRiporto;
                else
                    cSegm.SterroRiporto = GetSterroRiporto(cLinesGp2[i].SterroRiporto, bIsStart);
                
                cNewLinesGp1.Add(cSegm);
                cPPrec = cP;
            }
            cLinesGp1 = cNewLinesGp1;
        }
    }
}
