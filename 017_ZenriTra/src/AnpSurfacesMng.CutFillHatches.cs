/*
 * Turns the group points of consecutive sections into sterro and riporto area outlines and draws
 * them, and builds a border ring around the sections projected on plan. DrawAreeSterroRiportoTotal
 * walks the sections in profile order. For each adjacent pair it resets m_cPolySt and m_cPolyRp,
 * to which DrawHatch appends polygons by type; GetHatchs then closes and edge-merges them, and the
 * result is appended to m_cPolyStTot and m_cPolyRpTot. DrawHatchs unions overlapping areas and
 * draws each one as a closed polyline with an offset hatch. All entities go into one group whose
 * handle is stored as XData on the profile.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;


using Autodesk.AutoCAD.ApplicationServices;
using AcadDb = Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using alg = Autodesk.AutoCAD.Geometry;

using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Runtime;

using Autodesk.AutoCAD.Colors;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Internal.PropertyPanel;

using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Geometry;
using static ZenriTra.AnpSectionsMng;
using System.Runtime.ConstrainedExecution;
using System.Reflection.Emit;
using System.Linq;
using System.ComponentModel.Design;


namespace ZenriTra
{
    partial class AnpSurfacesMng
    {
        /// <summary>
        /// Maps a type and a side to a code: 1 at the start gives 3, 2 at the start gives 4, 1 at
        /// the end gives 5, 2 at the end gives 6, and any other type gives 0. The single &amp; in
        /// the first two tests evaluates both operands but yields the same result as &amp;&amp;.
        /// </summary>
        private int GetSterroRiporto(int nSterroRip, bool bIsStart)
        {

            if (nSterroRip == 1 & bIsStart)
            {          
                    return 3;               
            }
            if (nSterroRip == 2 & bIsStart)
            {               
                    return 4;              
            }
            if (nSterroRip == 1 && !bIsStart)
            {
                    return 5;                
            }
            if (nSterroRip == 2 && !bIsStart)
            {             
                    return 6;              
            }
            return 0;
        }
        /// <summary>
        /// Rebuilds the sterro/riporto area group of a profile from its sections. The old group is
        /// cleared first, then per-pair polygons are collected, merged and drawn, and only after
        /// that is the new group created and its handle saved on the profile.
        /// </summary>
        public void DrawAreeSterroRiportoTotal(AnpProfile cProfile, List<AnpSection> cSectionsList)
        {
            AnpSectionsMng iSectionsMng = new AnpSectionsMng();
            
            List<AcadEntity> cEntitiesList = new List<AcadEntity>();

            // The old group is cleared only when its id is valid and not erased, so a profile with
            // no previous group, or with an erased one, goes straight to the rebuild.
            if (cProfile.AreeStRipGroupId.IsValid)
            {
                if(!cProfile.AreeStRipGroupId.IsErased)
                {
                    AnpGroupMng.ClearGroup(cProfile.AreeStRipGroupId);
                }
            }
           
            Hashtable cOffsetsSections;
            // cOffsetsSections maps each section, used as key, to its list of AnpGroupPoints; only
            // sections that appear as keys take part below, not every item of cSectionsList.
            GetSectionsGroups(cSectionsList, out cOffsetsSections);

            List<AnpSection> cSectionsOrderList = new List<AnpSection>();
            // Hashtable key order is not defined, so the keys are copied into a list and then
            // sorted along the profile's 3D polyline by OrderSections before neighbours are
            // paired.
            foreach (object oKey in cOffsetsSections.Keys)
            {
                cSectionsOrderList.Add(oKey as AnpSection);
            }

            cSectionsOrderList = iSectionsMng.OrderSections(cProfile.GetPoints3DFromPolyline3D(), cSectionsOrderList);

            double dScaleXDraw = cProfile.Sections.ScaleXDraw;
            double dScaleYDraw = cProfile.Sections.ScaleYDraw;

            // Starting at 1 pairs section i-1 (start) with section i (end): N ordered sections
            // give N-1 pairs, and there are none when fewer than two sections are left.
            for (int i = 1; i < cSectionsOrderList.Count; i++)
            {
                AnpSection iSectionStart = cSectionsOrderList[i - 1];
                // A pair is skipped when either section lacks a valid, non-erased projected
                // polyline or has no group points; only that pair is dropped, and the next
                // iteration still pairs the end section with the one after it.
                if (!iSectionStart.PolylineProjId.IsValid) continue;
                if (iSectionStart.PolylineProjId.IsErased) continue;

                AnpSection iSectionEnd = cSectionsOrderList[i];
                if (!iSectionEnd.PolylineProjId.IsValid) continue;
                if (iSectionEnd.PolylineProjId.IsErased) continue;

                 // Both lookups use the section objects themselves as keys, so they return the
                 // lists built for exactly these two sections.
                 List<AnpGroupPoints> iGroupPointsListStart =
                    (List<AnpGroupPoints>)cOffsetsSections[iSectionStart];

                List<AnpGroupPoints> iGroupPointsListEnd =
                        (List<AnpGroupPoints>)cOffsetsSections[iSectionEnd];

                if (iGroupPointsListStart.Count == 0) continue;
                if (iGroupPointsListEnd.Count == 0) continue;

                // GetGroupsMix gets both lists by ref, so the lists and counts used below are
                // whatever it leaves, not necessarily the ones read from the Hashtable.
                GetGroupsMix(iSectionStart, iSectionEnd, dScaleYDraw, ref iGroupPointsListStart, ref iGroupPointsListEnd);

                // The loop runs over the longer list; where one side is shorter its group is
                // passed as null. Example: 3 start groups and 2 end groups give j = 0, 1, 2, with
                // a null end group at j = 2.
                int nMaxListSerie = Math.Max(iGroupPointsListStart.Count, iGroupPointsListEnd.Count);

                // Reset for every pair: DrawHatch appends type 2 polygons to m_cPolySt and all
                // other types to m_cPolyRp, so when GetHatchs runs these lists hold only the
                // current pair's polygons.
                m_cPolySt = new System.Collections.Generic.List<System.Collections.Generic.List<alg.Point3d>>();
                m_cPolyRp = new System.Collections.Generic.List<System.Collections.Generic.List<alg.Point3d>>();

                for (int j = 0; j < nMaxListSerie; j++)
                {
                    AnpGroupPoints iGroupPointsStart = null;
                    AnpGroupPoints iGroupPointsEnd = null;

                    if (j <
                        iGroupPointsListStart.Count)
                    {
                        iGroupPointsStart =
                            iGroupPointsListStart[j];
                    }
                    if (j <
                        iGroupPointsListEnd.Count)
                    {
                        iGroupPointsEnd =
                            iGroupPointsListEnd[j];
                    }

                    // Besides the two current groups, the full lists of both sections are passed
                    // along; drawn entities are appended to cEntitiesList.
                    DrawAreeSterroRiporto(j,
                        iGroupPointsStart, iGroupPointsEnd, iGroupPointsListStart, iGroupPointsListEnd,
                         iSectionStart, iSectionEnd, dScaleXDraw, dScaleYDraw,
                         ref cEntitiesList);
                }

                // GetHatchs closes and merges the pair's polygons. The totals are only appended to
                // in this method, so they gather the areas of all pairs before the union and
                // drawing below.
                this.m_cPolyRpTot.AddRange(GetHatchs(this.m_cPolyRp));
                this.m_cPolyStTot.AddRange(GetHatchs(this.m_cPolySt));
            }
            // Drawing waits until every pair is done, so areas from different pairs can be unioned
            // first. Riporto passes type 1 and sterro type 2, which DrawHatchs uses to choose
            // colour and layer.
            DrawHatchs(this.m_cPolyRpTot, 1, ref cEntitiesList);
            DrawHatchs(this.m_cPolyStTot, 2, ref cEntitiesList);
            // Every boundary polyline and hatch collected in cEntitiesList becomes one group named
            // after the profile's group name plus the _AREE_STERRO_RIPORTO suffix.
            AcadGroup iEntGroup = AnpGroupMng.CreateGroup(cProfile.GroupName + "_AREE_STERRO_RIPORTO", cEntitiesList);
            long lHandle;
            // The group's handle, not its ObjectId, is written as a string into the profile's
            // XData under ANP_PROFILE_AREESTRIPGPID, because a handle persists with the drawing
            // while an ObjectId is valid only for the session.
            AnpPromptMng.GetHandleByObjectId(iEntGroup.ObjectID, out lHandle);
            ObjectId iGroupId = new ObjectId(new IntPtr(iEntGroup.ObjectID));
            Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_AREESTRIPGPID", lHandle.ToString());
        }

        /// <summary>
        /// Merges overlapping areas of one type and draws each result as a closed polyline with an
        /// offset hatch. nSterroRiporto 2 selects the sterro colour and layer, and any other value
        /// the riporto ones. cAreeList is changed in place: merged shapes replace earlier entries
        /// and absorbed entries are removed.
        /// </summary>
        private void DrawHatchs(List<List<Point3d>> cAreeList, short nSterroRiporto, 
            ref List<AcadEntity> cEntitiesList)
        {
            // Union
            for (int i = 0; i < cAreeList.Count; i++)
            {
                List<Point3d> iPoints = cAreeList[i];

                for (int j = i + 1; j < cAreeList.Count; j++)
                {
                    List<Point3d> iPoints2 = cAreeList[j];

                    // A single output polygon means the two areas join into one. The union then
                    // replaces entry i, entry j is removed, and j is decremented so the list that
                    // slid into index j is tried against the grown area. Any other count leaves
                    // both areas untouched.
                    AnpUtil.UnionPolygon(iPoints, iPoints2, out List<List<Point3d>> cInint3ds);
                    if(cInint3ds.Count == 1)
                    {
                        iPoints = cInint3ds[0];
                        cAreeList[i] = iPoints;
                        cAreeList.Remove(iPoints2);
                        j--;
                        continue;
                    }
                }
            }

            // HATCHS
            using (AnpSectionsMng iSectionsMng = new AnpSectionsMng())
            {
                short nColorSterroIndex = AnpCommon.ColorRiportoIndex;
                String csLayerSterro = AnpCommon.LayerRiportoBorder;
                if (nSterroRiporto == 2)
                {
                    nColorSterroIndex = AnpCommon.ColorSterroIndex;
                    csLayerSterro = AnpCommon.LayerSterroBorder;
                }
                for (int i = 0; i < cAreeList.Count; i++)
                {
                    ObjectId iLayerSterroBordId;
                    // Called before DrawPolyline so the layer named csLayerSterro is set up by the
                    // time the polyline is placed on it by name.
                    AnpLayerMng.Create(csLayerSterro, true, null, false, out iLayerSterroBordId);

                    List<Point3d> iPointsPoly = cAreeList[i];

                    // Removes runs of near-duplicate points: after each point j, following points
                    // are dropped while they lie within 0.02 of it in both X and Y. Example:
                    // (0,0), (0.01,0.015), (5,0) becomes (0,0), (5,0).
                    for (int j = 0; j < iPointsPoly.Count; j++)
                    {
                        Point3d iP1 = iPointsPoly[j];
                        // n--, n++ leaves n at j+1 on every pass. The loop therefore keeps
                        // examining the point just after j, which after each RemoveAt is the next
                        // candidate, and stops at the first point farther than 0.02 or at the end
                        // of the list.
                        for (int n = j + 1; n < iPointsPoly.Count; n--, n++)
                        {
                            Point3d iP2 = iPointsPoly[n];
                            if (Math.Abs(iP1.X - iP2.X) > 0.02 ||
                                Math.Abs(iP1.Y - iP2.Y) > 0.02)
                            {
                                break;
                            }
                            iPointsPoly.RemoveAt(n);
                        }
                    }
                    // The first point is appended again so the polyline passed to DrawPolyline
                    // ends where it starts.
                    iPointsPoly.Add(iPointsPoly[0]);
                    AcadPolyline ent3dPolyline = AnpPromptMng.DrawPolyline(iPointsPoly, csLayerSterro, nColorSterroIndex, false);
                    cEntitiesList.Add((AcadEntity)ent3dPolyline);

                    // The hatch is built from the boundary polyline just drawn, with the same type
                    // code, and its entities are added to cEntitiesList next to the boundary.
                    iSectionsMng.DrawOffsetHatch((int)nSterroRiporto,
                        ref cEntitiesList, ent3dPolyline, true);
                }
            }
        }
        /// <summary>
        /// Tells whether cP2 lies on the segment from cP1 to cP3 in plan. Z is dropped, and the
        /// test holds when |P1P2| + |P2P3| exceeds |P1P3| by at most 0.02. Example: P1 (0,0), P2
        /// (1,0), P3 (3,0) gives 1 + 2 - 3 = 0, true; P2 (1,1) gives 1.414 + 2.236 - 3 ≈ 0.65,
        /// false. A collinear cP2 beyond cP3 also fails, since the sum then exceeds the direct
        /// length by twice the overshoot.
        /// </summary>
        private bool PointInLine(Point3d cP1, Point3d cP2, Point3d cP3)
        {
            Line iLine1 = new Line(new Point3d(cP1.X, cP1.Y, 0), new Point3d(cP2.X, cP2.Y, 0));
            Line iLine2 = new Line(new Point3d(cP1.X, cP1.Y, 0), new Point3d(cP3.X, cP3.Y, 0));
            Line iLine3 = new Line(new Point3d(cP2.X, cP2.Y, 0), new Point3d(cP3.X, cP3.Y, 0));

            if (Math.Abs(iLine1.Length + iLine3.Length - iLine2.Length) <= 0.02)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Cleans and merges the polygon point lists in place and returns the same list instance it
        /// was given.
        /// </summary>
        private List<List<Point3d>> GetHatchs(List<List<Point3d>> cPointsList)
        {
            // Every list with two or more points loses repeated points, keeping first occurrences;
            // this also drops a closing point equal to the first. Example: A, B, C, A becomes A,
            // B, C.
            for (int k = 0; k < cPointsList.Count; k++)
            {
                List<Point3d> iPoints = cPointsList[k];
                if (iPoints.Count >= 2)
                {
                    List<Point3d> iPointsDistinct = new List<Point3d>();
                    foreach (Point3d iPointDistinct in iPoints)
                    {
                        if (!iPointsDistinct.Contains(iPointDistinct))
                        {
                            iPointsDistinct.Add(iPointDistinct);
                        }
                    }
                    cPointsList[k] = iPointsDistinct;
                }
            }
            // Lists left with two points or fewer are dropped, and n is decremented so the list
            // that moved into the same index is not skipped. Each remaining list is closed by
            // appending a copy of its first point when the last point differs in X or Y. Example:
            // A, B, C becomes A, B, C, A, while A, B, A, already reduced to A, B, is removed.
            for (int n = 0; n < cPointsList.Count; n++)
            {
                List<Point3d> l = cPointsList[n];
                if (l.Count <= 2)
                {
                    cPointsList.Remove(l);
                    n--;
                    continue;
                }
                if (l[0].X != l[l.Count - 1].X ||
                    l[0].Y != l[l.Count - 1].Y)
                {
                    Point3d p3dClos = new Point3d(l[0].X, l[0].Y, l[0].Z);
                    l.Add(p3dClos);
                }

            }
            List<List<Point3d>> cNewPolysPointsList = new List<List<Point3d>>();
            // Pairwise merge with SideCommon. When polygon j shares a collinear edge with polygon
            // i, the combined ring replaces entry i, entry j is removed and its index revisited,
            // and later polygons are tried against the grown ring. Polygons that never touch stay
            // separate entries.
            for (int i = 0; i < cPointsList.Count; i++)
            {
                List<Point3d> iPoints = cPointsList[i];
                for (int j = i + 1; j < cPointsList.Count; j++)
                {
                    List<Point3d> iPoints2 = cPointsList[j];
                    if (SideCommon(iPoints, iPoints2, false, out List<Point3d> cNewPoly))
                    {
                        iPoints = cNewPoly;
                        cPointsList[i] = cNewPoly;
                        cPointsList.Remove(iPoints2);
                        j--;
                        continue;
                    }
                }
            }
            return cPointsList;
        }
        /// <summary>
        /// Joins two rings that share an edge, or part of one, into a single ring and returns true.
        /// It returns false at once when either ring has two points or fewer, and false when no
        /// pair of edges matches. Edge ends are compared with Point3d ==. The partial-overlap cases
        /// also need the free end to lie on the other edge within the 0.02 of PointInLine. In the
        /// shared-start case the caller's cPoints1 is overwritten at vertex i.
        /// </summary>
        private bool SideCommon(List<Point3d> cPoints1, List<Point3d> cPoints2,
        bool bGetMiddlePoint, out List<Point3d> cNewPoly)
        {
            cNewPoly = new List<Point3d>();
            if (cPoints1.Count <= 2) return false;
            if (cPoints2.Count <= 2) return false;

            for (int i = 1; i < cPoints1.Count; i++)
            {
                Point3d cPoint11 = cPoints1[i - 1];
                Point3d cPoint12 = cPoints1[i];

                for (int j = 1; j < cPoints2.Count; j++)
                {
                    Point3d cPoint21 = cPoints2[j - 1];
                    Point3d cPoint22 = cPoints2[j];

                    // First case: the two edges run the same way, either from a shared start (11
                    // == 21) or to a shared end (12 == 22).
                    if (cPoint11 == cPoint21 || cPoint12 == cPoint22)
                    {
                        // Shared start with different ends: poly 1's end must lie on poly 2's
                        // edge, and vertex i of cPoints1 is then replaced by poly 2's end.
                        if (cPoint11 == cPoint21 && cPoint12 != cPoint22)
                        {
                            if (!PointInLine(cPoint11, cPoint12, cPoint22)) continue;
                            cPoints1[i] = cPoint22;
                        }
                        else if (cPoint12 == cPoint22 && cPoint11 != cPoint21) 
                        {
                            // Shared end with different starts: poly 1's start must lie on poly
                            // 2's edge. When both ends match, no collinearity test is made.
                            if (!PointInLine(cPoint12, cPoint11, cPoint21)) continue;
                        }
                        // The new ring is poly 1 up to vertex i-1, then poly 2 backwards from j-2
                        // down to 0, then backwards from its last point down to j+1, then poly 1
                        // from vertex i on; poly 2's points j-1 and j are left out. Example with i
                        // = 2, j = 3 and six points in poly 2: p1[0], p1[1], p2[1], p2[0], p2[5],
                        // p2[4], p1[2] and the rest of poly 1.
                        for (int k = 0; k < i; k++)
                        {
                            cNewPoly.Add(cPoints1[k]);
                        }

                        for (int k = j - 2; k >= 0; k--)
                        {
                            cNewPoly.Add(cPoints2[k]);
                        }

                        for (int k = cPoints2.Count - 1; k > j; k--)
                        {
                            cNewPoly.Add(cPoints2[k]);
                        }

                        for (int k = i; k < cPoints1.Count; k++)
                        {
                            cNewPoly.Add(cPoints1[k]);
                        }
                        return true;

                    }
                    else
                    {
                        // Second case: the edges run opposite ways, with poly 1's start equal to
                        // poly 2's end or poly 1's end equal to poly 2's start.
                        if (cPoint11 == cPoint22 || cPoint12 == cPoint21)
                        {
                            // These two values trim poly 2's walk below. In the first branch poly
                            // 1's end must lie on poly 2's edge and nJMinimum becomes 0. Otherwise
                            // (12 == 21 and 11 != 22) poly 1's start must lie on it and nJMaximum
                            // becomes 0.
                            int nJMinimum = 1;
                            int nJMaximum = 1;
                            if (cPoint11 == cPoint22 || cPoint12 != cPoint21)
                            {
                                if (!PointInLine(cPoint11, cPoint12, cPoint21)) continue;
                                nJMinimum = 0;
                            }
                            else
                            {
                                if (cPoint12 == cPoint21 && cPoint11 != cPoint22)
                                {
                                    if (!PointInLine(cPoint12, cPoint11, cPoint22)) continue;
                                    nJMaximum = 0;
                                }
                            }
                            cNewPoly = new System.Collections.Generic.List<alg.Point3d>();

                            for (int k = 0; k < i; k++)
                            {
                                cNewPoly.Add(cPoints1[k]);
                            }

                            // Poly 2 is walked forward from j+1 to its end, then from nJMaximum up
                            // to j-nJMinimum-1, before poly 1 resumes at vertex i. Example with i
                            // = 2, j = 3, six points in poly 2 and the first branch (nJMinimum 0,
                            // nJMaximum 1): p1[0], p1[1], p2[4], p2[5], p2[1], p2[2], p1[2] and so
                            // on; p2[0] and p2[3] are skipped.
                            for (int k = j + 1; k < cPoints2.Count; k++)
                            {
                                cNewPoly.Add(cPoints2[k]);
                            }

                            for (int k = nJMaximum; k < j - nJMinimum; k++)
                            {
                                cNewPoly.Add(cPoints2[k]);
                            }

                            for (int k = i; k < cPoints1.Count; k++)
                            {
                                cNewPoly.Add(cPoints1[k]);
                            }
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Uses the same edge matching as SideCommon but different slice bounds around the shared
        /// edge. cPoints1 is likewise overwritten at vertex i in the shared-start case.
        /// </summary>
        private bool SideCommonDraw(List<Point3d> cPoints1, List<Point3d> cPoints2,
        bool bGetMiddlePoint, out List<Point3d> cNewPoly)
        {
            cNewPoly = new List<Point3d>();
            if (cPoints1.Count <= 2) return false;
            if (cPoints2.Count <= 2) return false;

            for (int i = 1; i < cPoints1.Count; i++)
            {
                Point3d cPoint11 = cPoints1[i - 1];
                Point3d cPoint12 = cPoints1[i];

                for (int j = 1; j < cPoints2.Count; j++)
                {
                    Point3d cPoint21 = cPoints2[j - 1];
                    Point3d cPoint22 = cPoints2[j];

                    if (cPoint11 == cPoint21 || cPoint12 == cPoint22)
                    {
                        // Here nJMinimum is 1 only for a shared start with different ends. It
                        // stops the backward walk of poly 2's tail one point earlier, so p2[j+1]
                        // is left out along with p2[j-1] and p2[j]. Example with j = 3 and six
                        // points: the tail yields p2[5] only, instead of p2[5], p2[4].
                        int nJMinimum = 0;
                        if (cPoint11 == cPoint21 && cPoint12 != cPoint22)
                        {
                            if (!PointInLine(cPoint11, cPoint12, cPoint22)) continue;
                            cPoints1[i] = cPoint22;
                            nJMinimum = 1;
                        }
                        else
                        {
                            if (cPoint12 == cPoint22 && cPoint11 != cPoint21)
                            {
                                if (!PointInLine(cPoint12, cPoint11, cPoint21)) continue;
                                nJMinimum = 0;
                            }
                        }

                        for (int k = 0; k < i; k++)
                        {
                            cNewPoly.Add(cPoints1[k]);
                        }

                        for (int k = j - 2; k >= 0; k--)
                        {
                            cNewPoly.Add(cPoints2[k]);
                        }


                        for (int k = cPoints2.Count - 1; k > j + nJMinimum; k--)
                        {
                            cNewPoly.Add(cPoints2[k]);
                        }

                        for (int k = i; k < cPoints1.Count; k++)
                        {
                            cNewPoly.Add(cPoints1[k]);
                        }
                        return true;

                    }
                    else
                    {
                        if (cPoint11 == cPoint22 || cPoint12 == cPoint21)
                        {
                            int nJMinimum = 1;
                            int nJMaximum = 1;
                            if (cPoint11 == cPoint22 || cPoint12 != cPoint21)
                            {
                                if (!PointInLine(cPoint11, cPoint12, cPoint21)) continue;
                                nJMinimum = 0;
                            }
                            else
                            {
                                if (cPoint12 == cPoint21 && cPoint11 != cPoint22)
                                {
                                    if (!PointInLine(cPoint12, cPoint11, cPoint22)) continue;
                                    nJMaximum = 0;
                                }
                            }
                            cNewPoly = new System.Collections.Generic.List<alg.Point3d>();

                            for (int k = 0; k < i; k++)
                            {
                                cNewPoly.Add(cPoints1[k]);
                            }


                            // In the second branch (nJMaximum 0, nJMinimum 1) poly 2 is taken from
                            // j itself and poly 1 resumes at i+1. The shared point p1[i], equal to
                            // p2[j-1], is therefore dropped from the ring and p2[j] is kept. In
                            // the first branch the bounds match SideCommon.
                            for (int k = j + nJMaximum; k < cPoints2.Count; k++)
                            {
                                cNewPoly.Add(cPoints2[k]);
                            }


                            for (int k = nJMaximum; k < j - nJMinimum; k++)
                            {
                                cNewPoly.Add(cPoints2[k]);
                            }

                            for (int k = i + nJMinimum; k < cPoints1.Count; k++)
                            {
                                cNewPoly.Add(cPoints1[k]);
                            }
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Splits the quadrilateral P11, P12, P22, P21 across its middle so its two halves can get
        /// different types. The midpoints of P11-P21 and of P12-P22 cut it into a half beside
        /// P11/P12, typed nSterroRip1, and a half beside P21/P22, typed nSterroRip2. Example: P11
        /// (0,0), P12 (0,2), P21 (10,0), P22 (10,2) give midpoints (5,0) and (5,2), so the halves
        /// span X 0 to 5 and 5 to 10.
        /// </summary>
        private void DrawHathNoOmogenee(AnpPoint cP11, AnpPoint cP12,
            AnpPoint cP21, AnpPoint cP22, short nSterroRip1, short nSterroRip2,
             ref List<AcadEntity> cEntitiesList)
        {

            try
            {
                using (Program.AnpDocument.ActiveDocument.LockDocument())
                {
                    AcadDb.Line iLin1st = new AcadDb.Line(cP11.ProfileSectPoint, cP21.ProfileSectPoint);
                    Double dDistHalf3d = iLin1st.Length / 2;

                    // Returns without queuing anything when P11 and P21 coincide, or below when
                    // P12 and P22 do, because a zero-length line has no midpoint to split at.
                    if (dDistHalf3d == 0) return;

                    alg.Point3d iP3dHalf1 = iLin1st.GetPointAtDist(dDistHalf3d);

                    AcadDb.Line iLin2Rip = new AcadDb.Line(cP12.ProfileSectPoint, cP22.ProfileSectPoint);
                    dDistHalf3d = iLin2Rip.Length / 2;

                    if (dDistHalf3d == 0) return;

                    alg.Point3d iP3dHalf2 = iLin2Rip.GetPointAtDist(dDistHalf3d);

                    // Both halves are queued open; GetHatchs closes them later by appending their
                    // first point.
                    List<Point3d> cPoints = new List<Point3d>();

                    cPoints.Add(cP11.ProfileSectPoint);
                    cPoints.Add(cP12.ProfileSectPoint);
                    cPoints.Add(iP3dHalf2);
                    cPoints.Add(iP3dHalf1);

                    // draw first polygon
                    DrawHatch(cPoints, nSterroRip1, ref cEntitiesList);

                    cPoints = new List<Point3d>();

                    cPoints.Add(iP3dHalf1);
                    cPoints.Add(iP3dHalf2);
                    cPoints.Add(cP22.ProfileSectPoint);
                    cPoints.Add(cP21.ProfileSectPoint);

                    // draw second polygon
                    DrawHatch(cPoints, nSterroRip2, ref cEntitiesList);
                }
            }
            catch (System.Exception e)
            {
                // Any exception is written to the command line and swallowed, so the caller
                // continues. If it happens after the first half was queued, only that half stays
                // in the lists.
                AnpPromptMng.EditorWriteMessage(e.Message);
            }
        }

        /// <summary>
        /// Queues the polygon instead of drawing it: type 2 goes to m_cPolySt and any other type to
        /// m_cPolyRp. The list is added by reference. Drawing happens later, in DrawHatchs.
        /// </summary>
        private void DrawHatch(List<Point3d> cPointsPoly, int nSterroRiporto, ref List<AcadEntity> cEntitiesList)
        {
            try
            {
                using (Program.AnpDocument.ActiveDocument.LockDocument())
                {
                    if (nSterroRiporto == 2)
                    {
                        this.m_cPolySt.Add(cPointsPoly);
                    }
                    else
                    {
                        this.m_cPolyRp.Add(cPointsPoly);
                    }
                }
            }
            catch (System.Exception e)
            {
                AnpPromptMng.EditorWriteMessage(e.Message);
            }
        }
        /// <summary>
        /// Builds a closed border around the projected sections and can draw it as a 3D polyline.
        /// With at least two sections, cPointsBordProg receives the plan ring; cPointsBordTotal is
        /// filled only when bGetModelPoints is set. Returns null for fewer than two sections,
        /// otherwise an AnpBorder holding the drawn polyline's id.
        /// </summary>
        public AnpBorder DrawBorderSectionsProj(AnpModel cModel, AnpProfile cProfile,
        List<AnpSection> cSectionsList, String csLayer,
        ref System.Collections.Generic.List<AcadEntity> cEntitiesList,
        bool bDrawPolyline, bool bGetModelPoints, String csMessage,
        out System.Collections.Generic.List<Point3d> cPointsBordProg,
        out System.Collections.Generic.List<Point3d> cPointsBordTotal)
        {
            cPointsBordTotal = new List<Point3d>();
            cPointsBordProg = new List<Point3d>();
            if(cSectionsList.Count < 2)
            {
                return null;
            }

            System.Collections.Generic.List<alg.Point3d> cPointsBordSectSt = new System.Collections.Generic.List<alg.Point3d>();
            System.Collections.Generic.List<alg.Point3d> cPointsBordSectEn = new System.Collections.Generic.List<alg.Point3d>();
            // For every section with a valid, non-erased projected polyline, collects the plan
            // positions of its first and last points. Sections are taken in the order of
            // cSectionsList as given, with no sorting here.
            for (int i = 0; i < cSectionsList.Count; i++)
            {
                AnpSection cSect = cSectionsList[i];
                if (!cSect.PolylineProjId.IsValid) continue;
                if (cSect.PolylineProjId.IsErased) continue;

                List<Point3d> cPoints3DSect =
                   AnpPolylineMng.GetPoints3DFromPolyline(cSect.PolylineProjId);

                // The points are reversed when the first X exceeds the last, so index 0 is the
                // lower-X end and the start and end lists gather the same side of every section.
                if(cPoints3DSect.Count > 1)
                {
                    if(cPoints3DSect[0].X > cPoints3DSect[cPoints3DSect.Count - 1].X)
                    {
                        cPoints3DSect = AnpUtil.InvertList(cPoints3DSect);
                    }
                }

                // TransferSectPointOnPlan maps a point of the section drawing, given as X and Y,
                // to plan using the profile's section drawing scales.
                alg.Point3d p3dDrawSt = TransferSectPointOnPlan(new alg.Point2d(cPoints3DSect[0].X, 
                                  cPoints3DSect[0].Y), cSect,
                                  cProfile.Sections.ScaleXDraw, cProfile.Sections.ScaleYDraw);
                cPointsBordSectSt.Add(p3dDrawSt);
                alg.Point3d p3dDrawEn = TransferSectPointOnPlan(new alg.Point2d(cPoints3DSect[cPoints3DSect.Count - 1].X, 
                                        cPoints3DSect[cPoints3DSect.Count - 1].Y), cSect,
                                        cProfile.Sections.ScaleXDraw, cProfile.Sections.ScaleYDraw);
                cPointsBordSectEn.Add(p3dDrawEn);
            }

            System.Collections.Generic.List<alg.Point3d> cPointsBordMiddleSt =
                new System.Collections.Generic.List<alg.Point3d>();
            // Takes the full point list of the first usable section only, because the break ends
            // the loop after it; the next loop does the same from the back for the last usable
            // section. With a single usable section both lists hold the same points.
            for (int i = 0; i < cSectionsList.Count; i++)
            {
                AnpSection cSect = cSectionsList[i];
                if (!cSect.PolylineProjId.IsValid) continue;
                if (cSect.PolylineProjId.IsErased) continue;
                List<Point3d> cPoints3DSect =
                   AnpPolylineMng.GetPoints3DFromPolyline(cSect.PolylineProjId);

                if (cPoints3DSect.Count > 1)
                {
                    if (cPoints3DSect[0].X > cPoints3DSect[cPoints3DSect.Count - 1].X)
                    {
                        cPoints3DSect = AnpUtil.InvertList(cPoints3DSect);
                    }
                }
                foreach (alg.Point3d cPoint3DSect in cPoints3DSect)
                {
                    alg.Point3d p3dDraw = TransferSectPointOnPlan(new alg.Point2d(cPoint3DSect.X, cPoint3DSect.Y), cSect,
                        cProfile.Sections.ScaleXDraw, cProfile.Sections.ScaleYDraw);
                    cPointsBordMiddleSt.Add(p3dDraw);
                }
                break;
            }
            System.Collections.Generic.List<alg.Point3d> cPointsBordMiddleEn = new System.Collections.Generic.List<alg.Point3d>();
            for (int i = cSectionsList.Count - 1; i >= 0; i--)
            {
                AnpSection cSect = cSectionsList[i];
                if (!cSect.PolylineProjId.IsValid) continue;
                if (cSect.PolylineProjId.IsErased) continue;
                List<Point3d> cPoints3DSect =
                   AnpPolylineMng.GetPoints3DFromPolyline(cSect.PolylineProjId);

                if (cPoints3DSect.Count > 1)
                {
                    if (cPoints3DSect[0].X > cPoints3DSect[cPoints3DSect.Count - 1].X)
                    {
                        cPoints3DSect = AnpUtil.InvertList(cPoints3DSect);
                    }
                }
                foreach (alg.Point3d cPoint3DSect in cPoints3DSect)
                {
                    alg.Point3d p3dDraw = TransferSectPointOnPlan(new alg.Point2d(cPoint3DSect.X, cPoint3DSect.Y), cSect,
                        cProfile.Sections.ScaleXDraw, cProfile.Sections.ScaleYDraw);
                    cPointsBordMiddleEn.Add(p3dDraw);
                }
                break;
            }

            // The plan-only ring: the first section, the end-side endpoints, the last section
            // reversed, the start-side endpoints reversed, then the first vertex of the first
            // section to close the loop. The two loops skip points already present.
            cPointsBordProg.AddRange(cPointsBordMiddleSt);
            cPointsBordProg.AddRange(cPointsBordSectEn);
            for (int i = cPointsBordMiddleEn.Count - 1; i >= 0; --i)
            {
                if (cPointsBordProg.Contains(cPointsBordMiddleEn[i]) == false)
                {
                    cPointsBordProg.Add(cPointsBordMiddleEn[i]);
                }
            }

            for (int i = cPointsBordSectSt.Count - 1; i >= 0; --i)
            {
                if (cPointsBordProg.Contains(cPointsBordSectSt[i]))
                {
                    continue;
                }
                else
                {
                    cPointsBordProg.Add(cPointsBordSectSt[i]);
                }
            }
            if (cPointsBordMiddleSt.Count > 0)
            {
                cPointsBordProg.Add(cPointsBordMiddleSt[0]);
            }

            // Replaces the plan points with model points through GetProfilePoints, then builds
            // cPointsBordTotal in the same ring order as the plan ring.
            if (bGetModelPoints)
            {
                System.Collections.Generic.List<AnpPoint> cAnpPointsSectMdlSt;
                AnpUtil.GetAnpPoints(cPointsBordSectSt, AnpPointType.MODELPOINT, out cAnpPointsSectMdlSt);

                System.Collections.Generic.List<AnpPoint> cAnpPointsSectMdlEn;
                AnpUtil.GetAnpPoints(cPointsBordSectEn, AnpPointType.MODELPOINT, out cAnpPointsSectMdlEn);
                System.Collections.Generic.List<alg.Point3d> cPointsBordSectStMdl;
                System.Collections.Generic.List<alg.Point3d> cPointsBordSectEnMdl;
                using (AnpProfileMng iProfileMng = new AnpProfileMng())
                {
                    System.Collections.Generic.List<AnpPoint> cSectProjAnpMdlPts;
                    iProfileMng.GetProfilePoints(cProfile, cAnpPointsSectMdlSt, cModel, false,
                        true, csMessage, 1, out cSectProjAnpMdlPts);
                    AnpUtil.GetPoints(cSectProjAnpMdlPts, out cPointsBordSectStMdl);


                    System.Collections.Generic.List<AnpPoint> cSectProjAnpMdlPtsEnd;
                    iProfileMng.GetProfilePoints(cProfile, cAnpPointsSectMdlEn, cModel, false,
                        true, csMessage, 3, out cSectProjAnpMdlPtsEnd);
                    AnpUtil.GetPoints(cSectProjAnpMdlPtsEnd, out cPointsBordSectEnMdl);

                    // When the projection returns one point or none, the plan endpoints are used
                    // instead so that side of the ring still exists; the two middle lists below
                    // have no such fallback.
                    if(cPointsBordSectStMdl.Count <= 1)
                    {
                        cPointsBordSectStMdl = cPointsBordSectSt;
                    }
                    if (cPointsBordSectEnMdl.Count <= 1)
                    {
                        cPointsBordSectEnMdl = cPointsBordSectEn;
                    }

                    System.Collections.Generic.List<AnpPoint> cAnpPointsSectMdlMiddle;
                    AnpUtil.GetAnpPoints(cPointsBordMiddleSt, AnpPointType.MODELPOINT, out cAnpPointsSectMdlMiddle);

                    System.Collections.Generic.List<AnpPoint> cAnpPointsSectMdlMiddleEnd;
                    iProfileMng.GetProfilePoints(cProfile, cAnpPointsSectMdlMiddle, cModel, false,
                        true, csMessage, 1, out cAnpPointsSectMdlMiddleEnd);
                    // cPointsBordMiddleSt is overwritten with its model points here, so the ring
                    // below closes on the first model point, not the plan one.
                    AnpUtil.GetPoints(cAnpPointsSectMdlMiddleEnd, out cPointsBordMiddleSt);

                    System.Collections.Generic.List<AnpPoint> cAnpPointsSectMdlMiddleEn;
                    AnpUtil.GetAnpPoints(cPointsBordMiddleEn, AnpPointType.MODELPOINT, out cAnpPointsSectMdlMiddleEn);

                    System.Collections.Generic.List<AnpPoint> cAnpPointsSectMdlMiddleEnEn;
                    iProfileMng.GetProfilePoints(cProfile, cAnpPointsSectMdlMiddleEn, cModel, false,
                        true, csMessage, 1, out cAnpPointsSectMdlMiddleEnEn);
                    AnpUtil.GetPoints(cAnpPointsSectMdlMiddleEnEn, out cPointsBordMiddleEn);

                    cPointsBordTotal.AddRange(cPointsBordMiddleSt);
                    cPointsBordTotal.AddRange(cPointsBordSectEnMdl);
                }

                for (int i = cPointsBordMiddleEn.Count - 1; i >= 0; --i)
                {
                    if (cPointsBordTotal.Contains(cPointsBordMiddleEn[i]) == false)
                    {
                        cPointsBordTotal.Add(cPointsBordMiddleEn[i]);
                    }
                }

                for (int i = cPointsBordSectStMdl.Count - 1; i >= 0; --i)
                {
                    if (cPointsBordTotal.Contains(cPointsBordSectStMdl[i]) == false)
                    {
                        cPointsBordTotal.Add(cPointsBordSectStMdl[i]);
                    }
                }

                cPointsBordTotal.Add(cPointsBordMiddleSt[0]);
            }

            ObjectId iPolylineBordId = ObjectId.Null;
            // The model ring is drawn when both flags are set, the plan ring when only
            // bDrawPolyline is; the single & on bools gives the same result as &&. With
            // bDrawPolyline false nothing is drawn and the id stays ObjectId.Null.
            if (bDrawPolyline & bGetModelPoints)
            {
                Acad3DPolyline ent3dPolyline = 
                    AnpPromptMng.DrawPolyline3D(cPointsBordTotal, csLayer, false);
                cEntitiesList.Add((AcadEntity)ent3dPolyline);
                iPolylineBordId = new ObjectId(new IntPtr(ent3dPolyline.ObjectID));
            }
            else if (bDrawPolyline && !bGetModelPoints)
            {
                Acad3DPolyline ent3dPolyline =
                    AnpPromptMng.DrawPolyline3D(cPointsBordProg, csLayer, false);
                cEntitiesList.Add((AcadEntity)ent3dPolyline);
                iPolylineBordId = new ObjectId(new IntPtr(ent3dPolyline.ObjectID));
            }
            // The border is returned with empty name strings, type OUT and the polyline's id,
            // which is ObjectId.Null when no polyline was drawn.
            return new AnpBorder("", iPolylineBordId, AnpBorderType.OUT, false, "");
        }
    }
}
