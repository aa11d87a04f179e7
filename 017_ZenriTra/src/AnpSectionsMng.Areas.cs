/*
 * Computes and draws cut and fill areas between each section's ground polyline and its project
 * polyline, totals earthwork volumes, and provides geometry helpers that place points in a
 * section's vertical plane. GetDrawSections filters the sections stored for a profile down to
 * those ready to draw. DrawAreeStRptInSections walks the project and ground vertices from left to
 * right and cuts the band between them into triangles and quadrilaterals. DrawArea draws each
 * piece and labels it, and every piece ends up in one group whose handle is saved as XData on the
 * profile. Build and the remarkable point methods drive prompts and then project picked points
 * onto the section line, the model and the section drawing.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Colors;
using ZenriTra.Properties;

namespace ZenriTra
{
    public partial class AnpSectionsMng : IDisposable
    {
        #region public methods   
        /// <summary>
        /// Returns false only when the database holds no sections for the profile; it returns true
        /// even if every section is filtered out, so callers must also check the count of
        /// cSectionsDraw. A PointRef equal to the origin is treated as not yet placed. bIsProject
        /// also requires a project polyline id that is set, valid and not erased, and bIsAsseProj
        /// requires a placed axis point.
        /// </summary>
        bool GetDrawSections(AnpProfile cProfile, bool bIsProject, bool bIsAsseProj, out List<AnpSection> cSectionsDraw)
        {
            // Assigned before the early return so the out list is never null, even when false is
            // returned.
            cSectionsDraw = new List<AnpSection>();
            
            Program.AnpDocument.Database.LoadSectionsProfileFromDb(cProfile, out List<AnpSection> cSections);
            if (cSections.Count == 0)
                return false;
            foreach (AnpSection cSection in cSections)
            {
                if (cSection.PointRef == Point3d.Origin)
                    continue;
                if(bIsProject == true)
                {
                    // The checks run in order: unset id first, then invalid, then erased, and any
                    // one of them drops the section.
                    if (cSection.PolylineProjId == ObjectId.Null)
                        continue;
                    if (!cSection.PolylineProjId.IsValid)
                        continue;
                    if (cSection.PolylineProjId.IsErased)
                        continue;
                }
                if (bIsAsseProj == true)
                {
                    if(cSection.AssePointSectionProj == Point3d.Origin)
                        continue;
                }

                cSectionsDraw.Add(cSection);
            }
            return true;
        }
        /// <summary>
        /// Volumes are totalled per group and then added to the overall totals. A SterroRiporto of
        /// 2 goes to sterro and any other value goes to riporto.
        /// </summary>
        public void CalcolaVolumiTotali(List<AnpVolumiGroup> cVolumiGroups, out Double nSterroTot, out Double nRiportoTot, out Double dEccedenza)
        {
            nSterroTot = 0;
            nRiportoTot = 0;
            foreach (AnpVolumiGroup cGroup in cVolumiGroups)
            {
                List<AnpVolume> cVolumeList = cGroup.Volumi;
                Double dSterroGroup = 0;
                Double dRiportoGroup = 0;
                foreach (AnpVolume cVolume in cVolumeList)
                {
                    // A volume is skipped only when both end areas round to zero at two decimals.
                    // For example, Area1 = 0.004 and Area2 = 0.003 both round to 0.00, so
                    // GetVolume is never called for it.
                    if (Math.Round(cVolume.Area1, 2) != 0 || Math.Round(cVolume.Area2, 2) != 0)
                    {
                        Double nVolumne = cVolume.GetVolume();
                        if (cVolume.SterroRiporto == 2)
                            dSterroGroup += nVolumne;
                        else
                            dRiportoGroup += nVolumne;
                    }
                }
                nSterroTot += dSterroGroup;
                nRiportoTot += dRiportoGroup;
            }
            // The excess is the plain sum of the two totals, so its sign follows whatever signs
            // GetVolume gives to each kind of volume.
            dEccedenza = nSterroTot + nRiportoTot;
        }

        /// <summary>
        /// The outline polyline is always drawn and collected, but labels appear only for a
        /// non-zero area. nIndex advances only when labels are drawn, so zero-area pieces take no
        /// number. The area is converted with both scales: for example, 0.5 drawing units with
        /// dScaleX = 2 and dScaleY = 5 is labelled "A: 5.00".
        /// </summary>
        internal static void DrawArea(List<Point3d> cPointsArea, string cSctName, double dScaleX, double dScaleY, string csLayer, ref int nIndex, ref List<AcadEntity> cEntitiesList)
        {
            AcadPolyline cAcadPolyline = AnpPromptMng.DrawPolyline(cPointsArea, csLayer, false);
            cEntitiesList.Add(cAcadPolyline);

            double dAreaMin = AnpPolylineMng.GetArea(cPointsArea);
            
            if (dAreaMin == 0)
                return;
            dAreaMin = dAreaMin * dScaleX * dScaleY;
            Point3d cPointBar = AnpUtil.GetBaricentro(cPointsArea);
            // The name label sits 0.2 above the centroid, and the area label sits on the centroid.
            // Both use text height 0.1.
            AcadText cAcadText = AnpPromptMng.DrawText("N: " + cSctName + "-" + nIndex++, new Point3d(cPointBar.X, cPointBar.Y + 0.2, 0.0), 0.1, csLayer);
            cEntitiesList.Add(cAcadText);
            cAcadText = AnpPromptMng.DrawText("A: " + dAreaMin.ToString("f2"), cPointBar, 0.10, csLayer);
            cEntitiesList.Add(cAcadText);
        }
        /// <summary>
        /// For each project segment A→B1, D is where a vertical through A meets the ground. Each
        /// ground vertex C between A.X and B1.X is then projected vertically onto the project line
        /// to give B. The strip A-B-C-D becomes a triangle when A and B coincide, two triangles
        /// when AB crosses DC, and a quadrilateral otherwise. The strip then advances with D=C and
        /// A=B. When C passes B1.X, the strip is closed at the vertical through B1 instead.
        /// </summary>
        internal static void DrawAreeStRptInSections(AnpProfile cProfile, List<AnpSection> cSectionsList)
        {
            List<AcadEntity> cEntitiesList = new List<AcadEntity>();
            ObjectId cLayerId;
            var color = Autodesk.AutoCAD.Colors.Color.FromColor(System.Drawing.Color.Blue);
            string lName = AnpCommon.LayerSezioniAree;
            // The areas layer is created in blue, and every outline and label is drawn on it.
            AnpLayerMng.Create(lName, true, color, false, out cLayerId);

            // The profile's existing areas group is cleared before new entities are collected for
            // the group created at the end.
            AnpGroupMng.ClearGroup(cProfile.Sections.SezAreeGroupId);
            double dScaleX = cProfile.Sections.ScaleXDraw;
            double dScaleY = cProfile.Sections.ScaleYDraw;
            foreach (AnpSection cSection in cSectionsList)
            {
                // Ground points come from the section polyline and project points from the project
                // polyline; both are needed to bound each area.
                List<Point3d> sectPtsSection = AnpPolylineMng.GetPoints3DFromPolyline(cSection.PolylineSectionId);
                // A section with fewer than two points is skipped; the other sections are still
                // drawn and grouped.
                if (sectPtsSection.Count < 2)
                    continue;
                List<Point3d> sectPtsProject = AnpPolylineMng.GetPoints3DFromPolyline(cSection.PolylineProjId);
                if (sectPtsProject.Count < 2)
                    continue;
                double dX1 = sectPtsProject[0].X;
                double dY1 = sectPtsProject[0].Y;
                Point3d cPointA;
                // Punto A
                Point3d cPointB;
                // Punto B
                Point3d cPointC;
                // Punto C
                Point3d cPointD;
                // Punto D
                List<Point3d> cPointsIntersect;
                // lista punti intersezione
                int nIndex = 1;
                for (int i = 0; i < sectPtsProject.Count - 1; i++)
                {
                    cPointA = sectPtsProject[i];
                    // Project vertices left of the first ground vertex are skipped, because a
                    // vertical through them would not reach the ground.
                    if (cPointA.X < sectPtsSection[0].X)
                        continue;
                    Point3d cPointB1 = sectPtsProject[i + 1];
                    // The vertical probe runs 1000 units below and above A, so ground further away
                    // than that is not found. The first intersection returned becomes D.
                    AnpPolylineMng.GetIntersectPoints2D(sectPtsSection, new Point3d(cPointA.X, cPointA.Y - 1000, 0), new Point3d(cPointA.X, cPointA.Y + 1000, 0), out cPointsIntersect);
                    if (cPointsIntersect == null || cPointsIntersect.Count == 0)
                        continue;
                    cPointD = cPointsIntersect[0];
                    for (int j = 0; j < sectPtsSection.Count; j++)
                    {
                        bool bEndSeg = false;
                        cPointC = sectPtsSection[j];
                        // Ground vertices at or left of the current A belong to strips already
                        // drawn.
                        if (cPointC.X <= cPointA.X)
                            continue;
                        if (cPointC.X > cPointB1.X)
                        {
                            // The strip ends at the project vertex B1: C is replaced by the ground
                            // point under B1, and bEndSeg stops the inner loop after this piece.
                            AnpPolylineMng.GetIntersectPoints2D(sectPtsSection, new Point3d(cPointB1.X, cPointB1.Y - 1000, 0), new Point3d(cPointB1.X, cPointB1.Y + 1000, 0), out cPointsIntersect);
                            bEndSeg = true;
                            cPointB = cPointB1;
                            cPointC = cPointsIntersect[0];
                        }
                        else
                        {
                            // C lies inside the segment, so the matching project point B is found
                            // by a vertical through C on the project polyline.
                            AnpPolylineMng.GetIntersectPoints2D(sectPtsProject, new Point3d(cPointC.X, cPointC.Y - 1000, 0), new Point3d(cPointC.X, cPointC.Y + 1000, 0), out cPointsIntersect);
                            cPointB = cPointsIntersect[0];
                        }
                        // Within 0.001 in both X and Y, A and B count as one point, and the strip
                        // collapses to the triangle A-C-D.
                        if (Math.Abs(cPointA.X - cPointB.X) <= 0.001 && Math.Abs(cPointA.Y - cPointB.Y) <= 0.001)
                        {
                            List<Point3d> cPointsArea = new List<Point3d>() { cPointA, cPointC, cPointD, cPointA };
                            DrawArea(cPointsArea, cSection.Name, dScaleX, dScaleY, lName, ref nIndex, ref cEntitiesList);
                        }
                        else if (AnpUtil.LineSegmentIntersects(cPointA, cPointB, cPointD, cPointC))
                        {
                            // c'è intersezione tra i segmenti
                            Point3d cPointI;
                            AnpUtil.LineIntersection(cPointA, cPointB, cPointD, cPointC, true, out cPointI);
                            List<Point3d> cPointsArea = new List<Point3d>();
                            // If the crossing is exactly at A, the first triangle would have no
                            // area and is not drawn.
                            if (cPointA != cPointI)
                            {
                                // area 1
                                cPointsArea.Add(cPointA);
                                cPointsArea.Add(cPointD);
                                cPointsArea.Add(cPointI);
                                cPointsArea.Add(cPointA);
                                DrawArea(cPointsArea, cSection.Name, dScaleX, dScaleY, lName, ref nIndex, ref cEntitiesList);
                            }
                            // area 2
                            cPointsArea = new List<Point3d>();
                            cPointsArea.Add(cPointC);
                            cPointsArea.Add(cPointB);
                            cPointsArea.Add(cPointI);
                            cPointsArea.Add(cPointC);
                            DrawArea(cPointsArea, cSection.Name, dScaleX, dScaleY, lName, ref nIndex, ref cEntitiesList);
                        }
                        else
                        {
                            // area D
                            List<Point3d> cPointsArea = new List<Point3d>() { cPointA, cPointB, cPointC, cPointD, cPointA };
                            DrawArea(cPointsArea, cSection.Name, dScaleX, dScaleY, lName, ref nIndex, ref cEntitiesList);
                        }
                        // The right edge of this piece becomes the left edge of the next piece in
                        // the same segment.
                        cPointD = cPointC;
                        cPointA = cPointB;
                        // After the piece closed at B1, control returns to the outer loop for the
                        // next project segment.
                        if (bEndSeg)
                            break;
                    }
                }
            }
            // Entities from all sections of the profile are gathered into one group named after
            // the profile.
            AcadGroup cAcadGroup = AnpGroupMng.CreateGroup(cProfile.Name + "SEZIONI_AREE", cEntitiesList);
            // The COM ObjectID is turned into a managed ObjectId so that its handle can be read.
            // The handle's numeric value is stored as a decimal string in the profile XData under
            // ANP_PROFILE_SEZAREEID.
            ObjectId cGroupId = new ObjectId(new System.IntPtr(cAcadGroup.ObjectID));
            string groupHandle = cGroupId.Handle.Value.ToString();
            Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_SEZAREEID", groupHandle);
        }

        // new point on plane for terrain Section
        public static bool TryGetPointOnPlane(
        Point3d P1,
        Point3d P2,
        Point3d P3,
        double OX,
        double OY,
        out Point3d P4,
        out Plane planePA)
        {
            // On a false return, P4 stays at the origin and planePA stays null.
            P4 = Point3d.Origin;
            planePA = null;
            // 1. Build the two in-plane axis directions
            Vector3d dirX = P2 - P1;           // first axis  (X)
            // ux runs from P1 to P2, and uy is un × ux. With P1(0,0,0), P2(1,0,0) and P3(1,0,10),
            // the normal is (0,-10,0), un is (0,-1,0) and uy is (0,0,1). OY therefore moves P4
            // straight up, and P4 = (OX,0,OY).
            Vector3d v13 = P3 - P1;           // points 1→3, lying in the plane

            // The 1e-12 threshold rejects P1 and P2 being the same point.
            if (dirX.Length < 1e-12)
                return false; // degenerate input

            // 2. Get the plane normal via cross product
            Vector3d normal = dirX.CrossProduct(v13);
            // A near-zero cross product means P3 lies on the line P1–P2, so there is no unique
            // plane.
            if (normal.Length < 1e-12)
                return false; // P1, P2, P3 are collinear

            // 3. Normalise the first direction and build the second orthonormal axis
            Vector3d ux = dirX.GetNormal();
            Vector3d un = normal.GetNormal();
            // un × ux is already unit length when the two are perpendicular; normalising again
            // only trims rounding.
            Vector3d uy = un.CrossProduct(ux).GetNormal(); // orthogonal to ux, lies in plane

            // Plane
            planePA = new Plane(P1, un);
            // 4. Offset in the plane coordinate system
            P4 = P1 + ux * OX + uy * OY;
            return true;
        }
        // new point on a perpendicular to a line in XY plane
        public static Point3d GetPointOnAlignment(Point3d origin, Point3d orientation, double offsetX, double offsetY)
        {
            // 1. Forward direction (along X of the element)
            Vector3d dirX = orientation - origin;

            // project into XY plane
            dirX = new Vector3d(dirX.X, dirX.Y, 0.0).GetNormal();

            // 2. Perpendicular direction (90° counter-clockwise rotation in XY)
            Vector3d dirY = new Vector3d(-dirX.Y, dirX.X, 0.0); // already normalized

            // 3. Apply offsets
            return origin + dirX * offsetX + dirY * offsetY;
        }
        /// <summary>
        /// Z is dropped before normalising, so the result is horizontal. For origin (0,0) and
        /// orientation (1,0), the left normal is (0,1,0) and the right normal is (0,-1,0).
        /// </summary>
        public static Vector3d GetNormalVectorXY(Point3d origin, Point3d orientation, bool rightSide = false)
        {
            // 1. Forward direction (along X of the element), projected into XY plane
            Vector3d dirX = orientation - origin;
            dirX = new Vector3d(dirX.X, dirX.Y, 0.0).GetNormal();

            return rightSide
                       ? new Vector3d(dirX.Y, -dirX.X, 0.0)   // right side (90° clockwise)
                       : new Vector3d(-dirX.Y, dirX.X, 0.0);  // left side (90° counter-clockwise)
        }
        // Prolunga la sezione
        public bool Build(AnpSection cSection)
        {
            // Cancelling either prompt returns false, and any exception is kept in LastError and
            // also returns false.
            try
            {
                if (!AnpPromptMng.SelectPolyline(out Entity cPolyline, Properties.AnpCustomResource.msgSelectClosedPolyline))
                    return false;
                if (!AnpPromptMng.GetDoubleValue(ZenriTra.Properties.AnpCustomResource.msgGetLen, out Double dExtents))
                    return false;

                List<Point3d> sectPts = AnpPolylineMng.GetPoints3DFromPolyline(cSection.PolylineSectionId);
                List<Point3d> polygonPts = AnpPolylineMng.GetPoints3DFromPolyline(cPolyline.ObjectId);
                List<Point3d> profilePts = AnpPolylineMng.GetPoints3DFromPolyline(cSection.Polylinen3dTracciatoId);
                // The polygon's reference vertex is the one with the smallest X, with ties broken
                // by the smallest Y. Its offset from the first ground point in the section drawing
                // is then reused in world space.
                Point3d cPointMin = polygonPts.OrderBy(p => p.X).ThenBy(p => p.Y).First();

                double offX = cPointMin.X - sectPts[0].X;
                double offY = cPointMin.Y - sectPts[0].Y;

                Point3d cPoint4;
                // point on plane
                Point3d pt0 = profilePts[0];
                // pt1 takes pt0's Z so the plane's X axis is horizontal along the alignment. pt2,
                // 10 units above pt1, makes the plane vertical, so offY becomes a height, as in
                // the TryGetPointOnPlane trace.
                Point3d pt1 = new Point3d(profilePts[1].X, profilePts[1].Y, profilePts[0].Z);
                Point3d pt2 = new Point3d(profilePts[1].X, profilePts[1].Y, profilePts[0].Z + 10.0);
                Plane planePA;
                // The bool result is not checked; in the degenerate case cPoint4 stays at the
                // origin.
                TryGetPointOnPlane(pt0, pt1, pt2, offX, offY, out cPoint4, out planePA);
                // vector on Alignment
                Vector3d normalVector = GetNormalVectorXY(pt0, pt1);
                // The polygon is extruded from cPoint4 by dExtents along the left horizontal
                // normal of the first alignment segment.
                AnpPolylineMng.ExtrudeAlongPath(cPolyline, cPoint4, normalVector, dExtents);
                return true;
            }
            catch (System.Exception ex)
            {
                LastError = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// A SelectPoint result above zero returns Ok, so a cancelled pick is not reported as an
        /// error. Otherwise the context is resolved on the plan and then on the section, and it is
        /// drawn only if both steps succeed. Failures are rethrown and end up in LastError with
        /// Error returned.
        /// </summary>
        public AnpCommon.Status RemarkablePointSectionSet(AnpSection cSection)
        {
            try
            {
                AnpSectionRemarkablePointContext cRPointContext = new AnpSectionRemarkablePointContext();
                cRPointContext.Section = cSection;
                Point3d cPoint;
                if (AnpPromptMng.SelectPoint(out cPoint, ZenriTra.Properties.AnpCustomResource.msgSelect + " " + ZenriTra.Properties.AnpCustomResource.lblPoint) > 0)
                    return AnpCommon.Status.Ok;

                // The picked point's Z is dropped so that it matches the plan section.
                cRPointContext.SelectedPoint = new Point3d(cPoint.X, cPoint.Y, 0);
                if (cRPointContext.ResolvePointOnPlanimetrySection() != AnpCommon.Status.Ok)
                    throw (new System.Exception(AnpSectionRemarkablePointContext.LastError));
                if (cRPointContext.ResolvePointOnSection() != AnpCommon.Status.Ok)
                    throw (new System.Exception(AnpSectionRemarkablePointContext.LastError));

                // Points and texts get their own layers, named after the section with the suffixes
                // _MS_POINT and _MS_TEXT.
                string lName = cSection.Name + "_MS_POINT";
                AnpLayerMng.Create(lName, out ObjectId pointLayerId);
                string lName1 = cSection.Name + "_MS_TEXT";
                AnpLayerMng.Create(lName1, out ObjectId textLayerId);
                
                if (cRPointContext.RemarkablePointSectionDraw(lName, lName1) != AnpCommon.Status.Ok)
                    throw (new System.Exception(LastError));
                return AnpCommon.Status.Ok;
            }
            catch (System.Exception ex)
            {
                LastError = ex.Message;
                return AnpCommon.Status.Error;
            }
        }

        #endregion

        #region private methods   
        /// <summary>
        /// The distance from the section line's start to the picked point is measured, and the
        /// point at that distance along the line is compared with the pick. For a line along X from
        /// (0,0) and a pick at (3,4), the distance is 5 and the point found is (5,0), which differs
        /// from the pick, so the perpendicular projection (3,0) is used. Exceptions, including a
        /// failed projection, become Error.
        /// </summary>
        AnpCommon.Status RemarkablePointSectionPointsGet(AnpSectionRemarkablePointContext cRPointContext, AnpSection cSection)
        {
            try
            {
                var cSectionLine = cSection.SectionLine;
                var cLine = new Line(cSectionLine.StartPoint, cRPointContext.SelectedPoint);
                double dLnSelected = cLine.Length;
                Point3d cIntersect = cSectionLine.GetPointAtDist(dLnSelected);

                if (cIntersect == cRPointContext.SelectedPoint)
                {
                    // point is on the line
                    cRPointContext.SectionLinePoint = cIntersect;
                }
                else
                {
                    // point is not on the line: project perpendicular
                    Point3d projectedPoint;
                    if (AnpPromptMng.GetPerpendicularPointOnLine(cSectionLine, cRPointContext.SelectedPoint, out projectedPoint) != AnpCommon.Status.Ok)
                    {
                        LastError = "The selected Point cannot belong to the Section " + cSection.Name + " !";
                        throw (new System.Exception(LastError));
                    }
                    cRPointContext.SectionLinePoint = projectedPoint;
                }
                return AnpCommon.Status.Ok;
            }
            catch (System.Exception ex)
            {
                LastError = ex.Message;
                return AnpCommon.Status.Error;
            }
        }
        /// <summary>
        /// A temporary section from the axis point to SectionLinePoint is sampled on the model, and
        /// its 3D points are turned into section drawing coordinates that start at the section's
        /// PointRef. The last drawing point is stored as ProfilePoint, and its distance along the
        /// section polyline is returned. A null context or a missing model returns Error before any
        /// sampling.
        /// </summary>
        public AnpCommon.Status RemarkablePointGetDistance(AnpSectionRemarkablePointContext cRPointContext, out double dDistance)
        {
            dDistance = 0;
            try
            {
                Point3d cPoint0;
                if (cRPointContext != null)
                    cPoint0 = cRPointContext.SectionLinePoint;
                else
                {
                    LastError = "ProjectRemarkablePointSection error: INVALID INPUT";
                    return AnpCommon.Status.Error;
                }
                if (!Program.AnpDocument.Database.GetModel(cRPointContext.Section.Profile.ModelHandle, out AnpModel cModel))
                {
                    LastError = "ProjectRemarkablePointSection error: INVALID Model";
                    return AnpCommon.Status.Error;
                }
                // Ending the temporary section at SectionLinePoint makes its last sampled point
                // the remarkable point.
                AnpSection cSection = new AnpSection(cRPointContext.Section.Name, cRPointContext.Section.AssePointLine, cRPointContext.Section.SectionLine.StartPoint, cRPointContext.SectionLinePoint);
                
                List<AnpSection> lstSections = new List<AnpSection>();
                lstSections.Add(cSection);
                if (!GetSectionsPoints(null, cModel, ref lstSections, ZenriTra.Properties.AnpCustomResource.msgPBCreaSectionsC, 2, cRPointContext.Section.ProcessAssepointLine, true, false, out Hashtable hSectionsPointsAll))
                {
                    LastError = "ProjectRemarkablePointSection error: error on get Section Points ";
                    return AnpCommon.Status.Error;
                }

                // The hashtable is keyed by the temporary section object itself, so lookup uses
                // that same instance.
                List<Point3d> sectPts = (List<Point3d>)hSectionsPointsAll[cSection];
                if (sectPts == null || sectPts.Count <= 0)
                {
                    LastError = "ProjectRemarkablePointSection error: no Point Intersect with model ";
                    return AnpCommon.Status.Error;
                }
                Point3d cPointA = cRPointContext.Section.PointRef;
                double dScaleX = cRPointContext.Section.Profile.Sections.ScaleXDraw;
                double dScaleY = cRPointContext.Section.Profile.Sections.ScaleYDraw;
                Double dYMin = cPointA.Y;
                Point3d cPointMin1 = cPointA;
                double dYUltimo = cPointMin1.Y;
                List<Point3d> profilePts = new List<Point3d> { cPointMin1 };
                List<double> modelDistances = new List<double>();
                List<Point3d> sectPtsCopy = new List<Point3d>();
                Point3d cPointPrec = sectPts[0];
                sectPtsCopy.Add(cPointPrec);
                // Each step adds the horizontal distance divided by ScaleX to x, and raises y by
                // the rise in Z divided by ScaleY. For example, from PointRef (100,50) and points
                // (0,0,10) then (3,4,12), dln is 5 and dDz is -2. With ScaleX 1 and ScaleY 0.1,
                // the next point is (105,70).
                for (int i = 1; i < sectPts.Count; i++)
                {
                    Point3d cPointI = sectPts[i];
                    Double dDz = cPointPrec.Z - cPointI.Z;
                    double deltaY = cPointMin1.Y - dDz / dScaleY;
                    double dln = (new Line(new Point3d(cPointPrec.X, cPointPrec.Y, 0), new Point3d(cPointI.X, cPointI.Y, 0))).Length;
                    double x = cPointMin1.X + dln / dScaleX;
                    double z = 0.0;
                    Point3d cPointU = new Point3d(x, deltaY, z);
                    cPointMin1 = cPointU;
                    if (cPointU.Y < dYMin)
                        dYMin = cPointU.Y;
                    if (cPointU.Y > dYUltimo)
                        dYUltimo = cPointU.Y;
                    profilePts.Add(cPointU);
                    modelDistances.Add(dln);
                    sectPtsCopy.Add(cPointI);
                    cPointPrec = cPointI;
                }
                if (profilePts == null || profilePts.Count <= 0)
                {
                    LastError = "ProjectRemarkablePointSection error: no Point Intersect with model ";
                    return AnpCommon.Status.Error;
                }
                // The final drawing point corresponds to the end of the temporary section, which
                // is the remarkable point.
                cRPointContext.ProfilePoint = profilePts[profilePts.Count - 1];
                AnpPolylineMng.GetDistFromOrigin(cRPointContext.Section.PolylineSectionId, cRPointContext.ProfilePoint, out dDistance);
                return AnpCommon.Status.Ok;
            }
            catch (System.Exception ex)
            {
                LastError = ex.Message;
                return AnpCommon.Status.Error;
            }
        }
        #endregion
    }
}
