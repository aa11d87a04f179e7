/*
 * Places a remarkable point on a section: it snaps a picked plan point onto the section line,
 * derives the matching point in the drawn section profile, and draws both points with text labels.
 * ResolvePointOnPlanimetrySection must run first, because it sets SectionLinePoint and PointName,
 * which ResolvePointOnSection and RemarkablePointSectionDraw read; ResolvePointOnSection in turn
 * sets ProfilePoint. Drawing stores the section handle and the label and profile point ids as
 * extended data on the plan point, then subscribes to that point's Modified event. Moving the
 * point later re-checks it against the section line and shifts its label. Failures come back as an
 * Error status with the message in the static LastError.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ZenriTra.Properties;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop.Common;
using Core = Autodesk.AutoCAD.ApplicationServices.Core;

namespace ZenriTra
{
    public class AnpSectionRemarkablePointContext
    {
        /// <summary>
        /// Static, so every instance shares it: it holds the message of the most recent failure
        /// from any instance, and the methods here do not clear it on success.
        /// </summary>
        public static string LastError;

        public string PointName { get; set; }
        /// <summary>
        /// Set only by ResolvePointOnSection; it stays 0 until that method succeeds.
        /// </summary>
        public double DistFromOrigin { get; private set; }
        public Point3d SelectedPoint { get; set; }
        public Point3d SectionLinePoint { get; set; }
        public Point3d ProfilePoint { get; set; }
        public AnpSection Section { get; set; }

        /// <summary>
        /// Measures the straight distance from the section line's start to SelectedPoint and takes
        /// the point at that distance along the line. For a line from (0,0,0) to (10,0,0), a pick
        /// at (4,0,0) gives distance 4 and point (4,0,0), which matches the pick and is kept. A
        /// pick at (4,3,0) gives distance 5 and point (5,0,0), which does not match, so the
        /// perpendicular lookup is used instead. Any exception, including one from the naming step,
        /// becomes Error with LastError set.
        /// </summary>
        public AnpCommon.Status ResolvePointOnPlanimetrySection()
        {
            try
            {
                Line line = Section.SectionLine;
                Line sectionLineVector = new Line(line.StartPoint, SelectedPoint);
                double dist = sectionLineVector.Length;

                Point3d pointOnSectionLine = line.GetPointAtDist(dist);
                if (pointOnSectionLine == SelectedPoint)
                    SectionLinePoint = pointOnSectionLine;
                else
                {
                    // A failed perpendicular lookup is turned into an exception, so the single
                    // catch below records the message and returns Error.
                    if (AnpPromptMng.GetPerpendicularPointOnLine(line, SelectedPoint, out Point3d pPoint) != AnpCommon.Status.Ok)
                    {
                        LastError = "The selected Point cannot belong to the Section " + Section.Name + " !";
                        throw new Exception(LastError);
                    }

                    SectionLinePoint = pPoint;
                }

                // Naming runs only after the point has resolved; it scans the labels present in
                // the drawing at this moment.
                GetRemarkablePointName(out string name);
                PointName = name;

                return AnpCommon.Status.Ok;
            }
            catch (Exception ex)
            {
                LastError = ex.Message;
                return AnpCommon.Status.Error;
            }
        }

        /// <summary>
        /// Needs SectionLinePoint from ResolvePointOnPlanimetrySection. It intersects a shortened
        /// copy of the section, from the section line's start to SectionLinePoint, with the
        /// profile's model. It then turns the resulting 3D ground points into section drawing
        /// coordinates, and the last converted point becomes ProfilePoint.
        /// </summary>
        public AnpCommon.Status ResolvePointOnSection()
        {
            try
            {
                // get Section Points
                if (!Program.AnpDocument.Database.GetModel(Section.Profile.ModelHandle, out AnpModel model))
                {
                    LastError = "ProjectRemarkablePointSection error: INVALID Model";
                    return AnpCommon.Status.Error;
                }

                // new section with 0 catasta
                AnpSection newCatasta = new AnpSection(Section.Name, Section.AssePointLine, Section.SectionLine.StartPoint, SectionLinePoint);
                // Because the copy ends at SectionLinePoint, the intersection points cover only
                // the stretch of section up to the remarkable point.
                List<AnpSection> listNewCatasta = new List<AnpSection> { newCatasta };

                // get points intersect with model
                if (!AnpSectionsMng.GetSectionsPoints(null,
                    model,
                    ref listNewCatasta,
                    AnpCustomResource.msgPBCreaSectionsC,
                    2,
                    Section.ProcessAssepointLine,
                    true, 
                    false,
                    out Hashtable htPointsIntersect))
                {
                    LastError = "ProjectRemarkablePointSection error: error on get Section Points ";
                    return AnpCommon.Status.Error;
                }

                // Results are keyed by the AnpSection instance passed in, so the lookup uses
                // newCatasta itself. A missing key gives null, which is reported as no
                // intersection.
                List<Point3d> pPointCatasta = (List<Point3d>)htPointsIntersect[newCatasta];
                if (pPointCatasta == null || pPointCatasta.Count <= 0)
                {
                    LastError = "ProjectRemarkablePointSection error: no Point Intersect with model ";
                    return AnpCommon.Status.Error;
                }

                // Drawing coordinates start at the section's PointRef, and each scale divides a
                // real distance to give a drawing length.
                Point3d refPoint = Section.PointRef;
                // set scale
                double scaleX = Section.Profile.Sections.ScaleXDraw;
                double scaleY = Section.Profile.Sections.ScaleYDraw;

                double dMinY = refPoint.Y;
                Point3d pointRef = refPoint;
                double dMaxY = pointRef.Y;
                List<Point3d> sectionPoints = new List<Point3d>();
                sectionPoints.Add(pointRef);

                List<double> dDistList = new List<double>();
                List<Point3d> originalPoints = new List<Point3d>();

                Point3d ptOldGrd = pPointCatasta[0];
                originalPoints.Add(ptOldGrd);

                // Each step adds the plan (XY) distance between consecutive ground points, divided
                // by scaleX, to X. It moves Y by their height change divided by scaleY, starting
                // from the previous drawn point. For example, with PointRef (100,50), scaleX 1,
                // scaleY 0.5 and ground points (0,0,10) then (3,4,12): the plan distance of 5
                // gives X 105, and the rise of 2 gives Y 50 + 2/0.5 = 54.
                for (int i = 1; i < pPointCatasta.Count; i++)
                {
                    Point3d ptNewGrd = pPointCatasta[i];
                    double dDeltaQuota = ptOldGrd.Z - ptNewGrd.Z;
                    double dNewY = pointRef.Y - dDeltaQuota / scaleY;

                    Point3d planimetricPoint = new Point3d(ptOldGrd.X, ptOldGrd.Y, 0);
                    Point3d newPoint = new Point3d(ptNewGrd.X, ptNewGrd.Y, 0);
                    double dPlanimetricDist = new Line(planimetricPoint, newPoint).Length;

                    double dNewX = pointRef.X + dPlanimetricDist / scaleX;
                    double dDQuota = 0;

                    Point3d newOldPoly = new Point3d(dNewX, dNewY, dDQuota);
                    pointRef = newOldPoly;

                    if (newOldPoly.Y < dMinY) dMinY = newOldPoly.Y;
                    if (newOldPoly.Y > dMaxY) dMaxY = newOldPoly.Y;

                    sectionPoints.Add(newOldPoly);
                    dDistList.Add(dPlanimetricDist);
                    originalPoints.Add(ptNewGrd);

                    ptOldGrd = ptNewGrd;
                }

                if (sectionPoints == null || sectionPoints.Count <= 0)
                {
                    LastError = "ProjectRemarkablePointSection error: no Point Intersect with model ";
                    return AnpCommon.Status.Error;
                }

                // With a single intersection point, ProfilePoint is PointRef itself and
                // DistFromOrigin is 0. DistFromOrigin is the straight 3D distance from PointRef,
                // not the length along the profile. In the example above it is sqrt(5^2 + 4^2),
                // about 6.40, when PointRef has Z 0.
                ProfilePoint = sectionPoints[sectionPoints.Count - 1];
                DistFromOrigin = sectionPoints[0].DistanceTo(ProfilePoint);
                return AnpCommon.Status.Ok;
            }
            catch (Exception ex)
            {
                LastError = ex.Message;
                return AnpCommon.Status.Error;
            }
        }


        /// <summary>
        /// In one transaction, adds a point at SectionLinePoint and one at ProfilePoint to model
        /// space and labels each with PointName. It records the section handle, the label ids and
        /// the profile point id on the plan point's extended data. Returns Error without touching
        /// LastError when the document is already destroyed.
        /// </summary>
        public AnpCommon.Status RemarkablePointSectionDraw(string csLayer, string csLayerText)
        {
            try
            {
                if (Program.AnpDocument.DocumentDestroyed)
                    return AnpCommon.Status.Error;

                Document doc = Core.Application.DocumentManager.MdiActiveDocument;
                using (doc.LockDocument())
                {
                    Database db = doc.Database;
                    using (Transaction tr = db.TransactionManager.StartTransaction())
                    {
                        using (BlockTable bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable)
                        using (BlockTableRecord ms = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord)
                        using (DBPoint point = new DBPoint(SectionLinePoint))
                        {
                            // The static flag is lowered while the point and its extended data are
                            // written, so Modified handlers ignore these edits. Because it is
                            // static, this mutes the handlers of every instance, and it is raised
                            // again only after the commit.
                            m_bMovepoint = false;

                            // A null or empty layer name leaves the point's layer as it is.
                            if (!string.IsNullOrEmpty(csLayer))
                                point.Layer = csLayer;

                            ms.AppendEntity(point);
                            tr.AddNewlyCreatedDBObject(point, true);

                            long iHandle = 0;
                            // The section's handle is stored rather than its ObjectId; the move
                            // handler turns it back into an ObjectId.
                            AnpPromptMng.GetHandleByObjectId(Section.ObjectId, out iHandle);

                            // set AnpCommon.AppXDataName data since it was still not entered
                            Program.AnpDocument.Database.SetXData(point.ObjectId, AnpCommon.AppXDataName, "REMARKABLE_POINT_SECTION", iHandle.ToString());

                            // The label is placed 0.2 units to the right of the point, the same
                            // offset the move handler reapplies.
                            Point3d pointText = new Point3d(SectionLinePoint.X + 0.2, SectionLinePoint.Y, SectionLinePoint.Z);
                            AcadText aText = AnpPromptMng.DrawText(PointName, pointText, 0.3, csLayerText);
                            Program.AnpDocument.Database.SetXData(point.ObjectId, AnpCommon.AppXDataName, "REMARKABLE_POINT_TEXT", aText.ObjectID.ToString());


                            using (DBPoint pPointModelProfile = new DBPoint(ProfilePoint))
                            {
                                // The profile point gets no extended data of its own; its id and
                                // its label's id are recorded on the plan point.
                                ms.AppendEntity(pPointModelProfile);
                                tr.AddNewlyCreatedDBObject(pPointModelProfile, true);

                                // set AnpCommon.AppXDataName data since it was still not entered
                                Program.AnpDocument.Database.SetXData(point.ObjectId, AnpCommon.AppXDataName, "REMARKABLE_PROFILE_POINT_SECTION", pPointModelProfile.ObjectId.ToString());

                                Point3d pPointText = new Point3d(ProfilePoint.X + 0.2, ProfilePoint.Y, ProfilePoint.Z);
                                AcadText pText = AnpPromptMng.DrawText(PointName, pPointText, 0.3, csLayerText);

                                Program.AnpDocument.Database.SetXData(point.ObjectId, AnpCommon.AppXDataName, "REMARKABLE_PROFILE_POINT_TEXT", pText.ObjectID.ToString());
                            }

                            // The subscription is made after all writes, so the handler reacts
                            // only to later edits of this point, such as the user moving it.
                            point.Modified += RemarkablePointSectionMove;
                        }

                        tr.Commit();
                    }
                }

                m_bMovepoint = true;

                return AnpCommon.Status.Ok;
            }

            catch (Exception ex)
            {
                LastError = ex.Message;
                return AnpCommon.Status.Error;
            }
        }

        /// <summary>
        /// Handles every modification of a subscribed plan point while the static flag is up. It
        /// re-resolves the point's new position against this instance's Section. If the point still
        /// lies on the section line, it moves the label stored under REMARKABLE_POINT_TEXT to 0.2
        /// units right of the point. The profile point and its label are not moved here.
        /// </summary>
        private void RemarkablePointSectionMove(object sender, EventArgs e)
        {
            if (!m_bMovepoint) return;

            DBPoint selectedPoint = sender as DBPoint;
            if (selectedPoint == null) return;

            // get Handle Section from AppXDataName
            string csHandleSection;
            Program.AnpDocument.Database.GetXData(selectedPoint.ObjectId, AnpCommon.AppXDataName, "REMARKABLE_POINT_SECTION", out csHandleSection);
            // Points without the section key, or with an empty value for it, are ignored.
            if (string.IsNullOrEmpty(csHandleSection)) return;

            // get ObjectId Section from Handle Section
            AnpPromptMng.GetObjectIdByHandle(Convert.ToInt64(csHandleSection), out ObjectId idSection);

            // Load section from database
            if (!Program.AnpDocument.Database.LoadSectionsFromDb(out List<AnpSection> sections)) return;
            AnpSection section = sections.Single(s => s.ObjectId.ToString() == idSection.ToString());

            // The temporary context uses this instance's Section. Resolving also recomputes a
            // name, which is then discarded.
            AnpSectionRemarkablePointContext pPointContext = new AnpSectionRemarkablePointContext { Section = Section };

            pPointContext.SelectedPoint = new Point3d(selectedPoint.Position.X, selectedPoint.Position.Y, selectedPoint.Position.Z);
            if (pPointContext.ResolvePointOnPlanimetrySection() != AnpCommon.Status.Ok) return;

            // If resolving had to project the position onto the line, the point was moved off the
            // section line: the user is alerted and the point stays where it was moved.
            if (pPointContext.SelectedPoint != pPointContext.SectionLinePoint)
            {
                Core.Application.ShowAlertDialog("Please, choose a point on Section Line!!");
                return;
            }

            // Get Handle Text from AppXDataName
            string csHandleText;
            Program.AnpDocument.Database.GetXData(selectedPoint.ObjectId, AnpCommon.AppXDataName, "REMARKABLE_POINT_TEXT", out csHandleText);

            Point3d pointText = new Point3d(selectedPoint.Position.X + 0.2, selectedPoint.Position.Y, selectedPoint.Position.Z);
            AnpPromptMng.GetEntityById(Convert.ToInt64(csHandleText), out DBObject objText);
            AnpPromptMng.SetTextPositionEX(objText.ObjectId, pointText);
        }


        /// <summary>
        /// Returns the first free name of the form Section.Name + "_MS_" + n, counting n from 1,
        /// among DBText labels already linked to points of this section. For a section S1 with
        /// labels S1_MS_1 and S1_MS_3, the loop tries 1 (taken), then picks S1_MS_2: gaps are
        /// reused rather than taking the highest number plus one. A handle string Convert.ToInt64
        /// cannot parse throws into the caller's catch.
        /// </summary>
        private bool GetRemarkablePointName(out string csPointName)
        {
            int i = 1;
            csPointName = Section.Name + "_MS_" + i;

            AnpPromptMng.GetEntitiesIdByTypeXData("POINT", AnpCommon.AppXDataName, "REMARKABLE_POINT_TEXT", out ObjectId[] selIds);
            List<string> repeatedRemarkableText = new List<string>();
            foreach (var idPoint in selIds)
            {
                Program.AnpDocument.Database.GetXData(idPoint, AnpCommon.AppXDataName, "REMARKABLE_POINT_SECTION", out string sHandleSection);
                AnpPromptMng.GetObjectIdByHandle(Convert.ToInt64(sHandleSection), out ObjectId idSection);

                // Points linked to other sections are skipped; the ids are compared through their
                // string form.
                if (idSection.ToString() != Section.ObjectId.ToString()) continue;

                Program.AnpDocument.Database.GetXData(idPoint, AnpCommon.AppXDataName, "REMARKABLE_POINT_TEXT", out string sHandleText);
                long lHandleText = Convert.ToInt64(sHandleText);
                AnpPromptMng.GetObjectIdByHandle(lHandleText, out ObjectId idText);
                AnpPromptMng.GetEntityById(lHandleText, out DBObject obj);

                // Labels that no longer resolve, or are not DBText, are left out and so do not
                // reserve their number.
                if (obj == null) continue;
                DBText dbText = obj as DBText;
                if (dbText == null) continue;

                repeatedRemarkableText.Add(dbText.TextString);
            }

            // When the section has no labels, the initial name with 1 is returned.
            if (repeatedRemarkableText.Count <= 0)
                return true;

            bool bFind = false;
            while (true)
            {
                bFind = false;
                csPointName = Section.Name + "_MS_" + i;

                foreach (string txt in repeatedRemarkableText)
                {
                    if (txt == csPointName)
                        bFind = true;
                }

                if (bFind == false)
                    break;

                i++;
            }

            return true;
        }

        /// <summary>
        /// Static gate read by RemarkablePointSectionMove; all instances share it, so lowering it
        /// in one draw call mutes every subscribed handler.
        /// </summary>
        static bool m_bMovepoint = true;

        /// <summary>
        /// Draws a circle of radius 0.3 centred on SectionLinePoint, plus horizontal and vertical
        /// strokes 0.6 long through its centre. The strokes are placed at Z 0 whatever the point's
        /// Z, while the circle uses the point as given.
        /// </summary>
        internal void DrawPointOnPlanimetrySection()
        {
            AnpPromptMng.DrawCircle(SectionLinePoint, 0.3);

            Point3d ref1 = new Point3d(SectionLinePoint.X - 0.3, SectionLinePoint.Y, 0);
            Point3d ref2 = new Point3d(SectionLinePoint.X + 0.3, SectionLinePoint.Y, 0);
            AnpPromptMng.DrawLine(ref1, ref2);

            ref1 = new Point3d(SectionLinePoint.X, SectionLinePoint.Y + 0.3    , 0);
            ref2 = new Point3d(SectionLinePoint.X, SectionLinePoint.Y - 0.3, 0);
            AnpPromptMng.DrawLine(ref1, ref2);
        }

        /// <summary>
        /// Same marker, centred on ProfilePoint; before ResolvePointOnSection has run, that point
        /// is still at the origin.
        /// </summary>
        internal void DrawPointOnSection()
        {
            AnpPromptMng.DrawCircle(ProfilePoint, 0.3);

            Point3d ref1 = new Point3d(ProfilePoint.X - 0.3, ProfilePoint.Y, 0);
            Point3d ref2 = new Point3d(ProfilePoint.X + 0.3, ProfilePoint.Y, 0);
            AnpPromptMng.DrawLine(ref1, ref2);

            ref1 = new Point3d(ProfilePoint.X, ProfilePoint.Y + 0.3, 0);
            ref2 = new Point3d(ProfilePoint.X, ProfilePoint.Y - 0.3, 0);
            AnpPromptMng.DrawLine(ref1, ref2);
        }
    }
}
