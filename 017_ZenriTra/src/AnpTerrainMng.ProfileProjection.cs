/*
 * Writes diagnostic records to a shared writer and projects profile drawings onto terrain,
 * alignments and border polygons in the AutoCAD drawing. The AddError and AddWarning helpers each
 * format one record with "@@" separators, and they write nothing while writer is null.
 * ProjectProfileProjInTerrain and ProjectPolyProjOnProfileAlignament turn points drawn in a
 * profile view into plan points by reading elevation from the drawing's Y and the along-alignment
 * distance from its X. GetIntersectPointsPolyBorder, AddVincle and FindElevation build constraint
 * lines across a border polygon, one per alignment vertex. DrawFaces, CutPolyOnModel and
 * ProjectPolyOnModel write triangular faces into model space or drape a border onto the model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Colors;
using System.IO;

namespace ZenriTra
{
    partial class AnpTerrainMng
    {
        /// <summary>
        /// Writes one PUNTO record: the tag, the point in parentheses, the description, then the
        /// same point again as the last field.
        /// </summary>
        void AddErrorPoint(Point3d cP, string csDescr)
        {
            // Each coordinate is rounded to two decimals and turned into text with the current
            // culture, so the decimal separator follows the thread's culture settings.
            string csTemp1 = Math.Round(cP.X, 2).ToString() + ", " +
                            Math.Round(cP.Y, 2).ToString() + ", " +
                            Math.Round(cP.Z, 2).ToString();
            // With no writer open the call does nothing, so these helpers can be called whether or
            // not logging is on.
            if (writer != null)
                writer.WriteLine("PUNTO" + "@@" + "(" + Math.Round(cP.X, 2).ToString() + "," + Math.Round(cP.Y, 2).ToString() + "," + Math.Round(cP.Z, 2).ToString() + ")" + "@@" + csDescr + "@@" + csTemp1);
        }

        /// <summary>
        /// Same layout as AddErrorPoint but tagged VINCOLO3, so a reader of the log can tell a
        /// constraint point from a plain point.
        /// </summary>
        void AddErrorPoly(Point3d cP, string csDescr)
        {
            string csTemp1 = Math.Round(cP.X, 2).ToString() + ", " +
                            Math.Round(cP.Y, 2).ToString() + ", " +
                            Math.Round(cP.Z, 2).ToString();
            if (writer != null)
                writer.WriteLine("VINCOLO3" + "@@" + "(" + Math.Round(cP.X, 2).ToString() + "," + Math.Round(cP.Y, 2).ToString() + "," + Math.Round(cP.Z, 2).ToString() + ")" + "@@" + csDescr + "@@" + csTemp1);
        }

        /// <summary>
        /// Warning version of AddErrorPoint, tagged PUNTO2.
        /// </summary>
        void AddWarningPoint(Point3d cP, string csDescr)
        {
            string csTemp1 = Math.Round(cP.X, 2).ToString() + ", " +
                            Math.Round(cP.Y, 2).ToString() + ", " +
                            Math.Round(cP.Z, 2).ToString();
            // Unlike the other point records, the coordinates inside the parentheses here are
            // separated by a comma and a space.
            if (writer != null)
                writer.WriteLine("PUNTO2" + "@@" + "(" + Math.Round(cP.X, 2).ToString() + ", " + Math.Round(cP.Y, 2).ToString() + ", " + Math.Round(cP.Z, 2).ToString() + ")" + "@@" + csDescr + "@@" + csTemp1);
        }

        /// <summary>
        /// Writes a VINCOLO record for a segment: both ends in parentheses, the description, then
        /// the start point as the reference position.
        /// </summary>
        void AddErrorLine(Point3d cPStart, Point3d cPEnd, string csDescr)
        {
            if (writer != null)
            {
                string csTemp1 = Math.Round(cPStart.X, 2).ToString() + ", " +
                            Math.Round(cPStart.Y, 2).ToString() + ", " +
                            Math.Round(cPStart.Z, 2).ToString();
                string csTemp2 = Math.Round(cPEnd.X, 2).ToString() + ", " +
                                Math.Round(cPEnd.Y, 2).ToString() + ", " +
                                Math.Round(cPEnd.Z, 2).ToString();
                // For example, a segment from (1, 2, 3) to (4, 5, 6) gives "VINCOLO@@(1, 2, 3) (4,
                // 5, 6)@@text@@1, 2, 3".
                writer.WriteLine("VINCOLO" + "@@" + "(" + csTemp1 + ") (" + csTemp2 + ")" + "@@" + csDescr + "@@" + csTemp1);
            }
        }

        /// <summary>
        /// Overload that writes the same VINCOLO record, but with cPInt as the last field instead
        /// of the start point, so the log points at the given position on the segment.
        /// </summary>
        void AddErrorLine(Point3d cPStart, Point3d cPEnd, string csDescr, Point3d cPInt)
        {
            if (writer != null)
            {
                string csTemp1 = Math.Round(cPStart.X, 2).ToString() + ", " +
                            Math.Round(cPStart.Y, 2).ToString() + ", " +
                            Math.Round(cPStart.Z, 2).ToString();
                string csTemp2 = Math.Round(cPEnd.X, 2).ToString() + ", " +
                                Math.Round(cPEnd.Y, 2).ToString() + ", " +
                                Math.Round(cPEnd.Z, 2).ToString();
                string csTemp = Math.Round(cPInt.X, 2).ToString() + ", " +
                                Math.Round(cPInt.Y, 2).ToString() + ", " +
                                Math.Round(cPInt.Z, 2).ToString();
                // The last field is the cPInt coordinate text, not csTemp1.
                writer.WriteLine("VINCOLO" + "@@" + "(" + csTemp1 + ") (" + csTemp2 + ")" + "@@" + csDescr + "@@" + csTemp);
            }
        }

        /// <summary>
        /// Warning version of the segment record, tagged VINCOLO2, with the start point as the
        /// reference position.
        /// </summary>
        void AddWarningLine(Point3d cPStart, Point3d cPEnd, string csDescr)
        {
            if (writer != null)
            {
                string csTemp1 = Math.Round(cPStart.X, 2).ToString() + ", " +
                            Math.Round(cPStart.Y, 2).ToString() + ", " +
                            Math.Round(cPStart.Z, 2).ToString();
                string csTemp2 = Math.Round(cPEnd.X, 2).ToString() + ", " +
                                Math.Round(cPEnd.Y, 2).ToString() + ", " +
                                Math.Round(cPEnd.Z, 2).ToString();
                writer.WriteLine("VINCOLO2" + "@@" + "(" + csTemp1 + ") (" + csTemp2 + ")" + "@@" + csDescr + "@@" + csTemp1);
            }
        }

        /// <summary>
        /// Writes a TRIANGOLO record with only the two given points in parentheses and the start
        /// point as the reference position.
        /// </summary>
        void AddErrorTriangle(Point3d cPStart, Point3d cPEnd, string csDescr)
        {
            if (writer != null)
            {
                string csTemp1 = Math.Round(cPStart.X, 2).ToString() + ", " +
                            Math.Round(cPStart.Y, 2).ToString() + ", " +
                            Math.Round(cPStart.Z, 2).ToString();
                string csTemp2 = Math.Round(cPEnd.X, 2).ToString() + ", " +
                                Math.Round(cPEnd.Y, 2).ToString() + ", " +
                                Math.Round(cPEnd.Z, 2).ToString();
                writer.WriteLine("TRIANGOLO" + "@@" + "(" + csTemp1 + ") (" + csTemp2 + ")" + "@@" + csDescr + "@@" + csTemp1);
            }
        }

        /// <summary>
        /// Looks for cPoint in cPoints with a tolerance of 0.020 on each axis. It returns 0 when a
        /// point matches in X, Y and Z, 1 when one matches only in plan (cPoint is then replaced by
        /// that list point), and 2 when no point matches in plan.
        /// </summary>
        private int FindPointInGroup(ref Point3d cPoint, List<Point3d> cPoints)
        {
            double dX = cPoint.X;
            double dY = cPoint.Y;
            double dZ = cPoint.Z;

            foreach (Point3d tP in cPoints)
            {
                // The first point in list order that falls within 0.020 in both X and Y decides
                // the result, even if a later point would match more closely.
                if (Math.Abs(tP.X - cPoint.X) < 0.020 && Math.Abs(tP.Y - cPoint.Y) < 0.020)
                {
                    if (Math.Abs(tP.Z - cPoint.Z) < 0.020)
                        return 0;
                    else
                    {
                        // Through the ref parameter the caller gets the stored point, Z included.
                        // For example, cPoint (10, 10, 5) next to a stored (10.01, 10, 7) becomes
                        // (10.01, 10, 7).
                        cPoint = tP;
                        return 1;
                    }


                }
            }
            // Returned for an empty list as well.
            return 2;
        }

        /// <summary>
        /// Converts the projection polyline drawn in the profile view into 3D plan points.
        /// Elevation comes from each point's Y relative to the profile polyline's first vertex.
        /// Plan position comes from the cumulative scaled X distance, measured along Polyline2DId.
        /// Returns false, after a message where one is shown, when a needed polyline is missing or
        /// the profile points cannot be computed. cPointsOut then holds whatever was added before
        /// the failure.
        /// </summary>
        public bool ProjectProfileProjInTerrain(AnpProfile cProfile, AnpModel cModel, double dDistSplit, out List<Point3d> cPointsOut)
        {
            cPointsOut = new List<Point3d>();

            //Cerco il polyline del tracciato
            List<Point3d> cPointsTraccia = AnpPolylineMng.GetPoints3DFromPolyline(cProfile.PolylineId);
            if (cPointsTraccia.Count == 0)
            {
                System.Windows.Forms.MessageBox.Show(Properties.AnpCustomResource.msgPolyTraccNotFound);
                return false;
            }
            //Creo i punti alineamento del profilo
            List<AnpPoint> cPointsP = new List<AnpPoint>();
            // Each alignment vertex becomes a profile point named v1, v2, … in vertex order.
            for (int iP = 1; iP <= cPointsTraccia.Count; iP++)
            {
                Point3d cTemp = cPointsTraccia[iP - 1];
                AnpPoint cP = new AnpPoint("v" + iP.ToString(), cTemp, AnpPointType.PROFILEPOINT);
                cPointsP.Add(cP);
            }
            List<AnpPoint> cPointsOut1;
            AnpProfileMng cMng = new AnpProfileMng();
            // GetProfilePoints computes the profile points of the alignment on cModel. Only the
            // elevation of its first result is used below, as the datum for the profile drawing.
            if (!cMng.GetProfilePoints(cProfile, cPointsP, cModel, true, false, Properties.AnpCustomResource.msgPBCreaProfileC, 1, out cPointsOut1))
                return false;
            // This elevation is what the profile polyline's first vertex stands for in the
            // drawing.
            double dEleDatui = cPointsOut1[0].Point.Z;

            //Cerco il polyline del profilo
            double dElevazione = dEleDatui;
            List<Point3d> cPointsProf = AnpPolylineMng.GetPoints3DFromPolyline(cProfile.PolylineProfileId);
            if (cPointsProf.Count == 0)
            {
                System.Windows.Forms.MessageBox.Show(Properties.AnpCustomResource.msgPolyProfileNotFound);
                return false;
            }
            // The profile polyline's first vertex is the drawing origin: its Y matches dEleDatui
            // and its X matches progressive zero.
            Point3d cProfRif = cPointsProf[0];

            //Calcolo i punti di proiezione
            List<Point3d> cPointsProj = AnpPolylineMng.GetPoints3DFromPolyline(cProfile.PolylineProjId);
            // An empty projection polyline returns false without a message.
            if (cPointsProj.Count == 0) return false;
            //Lo splitto e lo converto in punti 3D elevati
            List<AnpPoint> cPoints;
            // The projection polyline is split at intervals of dDistSplit, and the resulting
            // points replace cPointsProj, so every later list follows the split points.
            AnpPolylineMng.SplitPoly2DArray(dDistSplit, cPointsProj, true, out cPoints);
            AnpUtil.GetPoints(cPoints, out cPointsProj);
            //Calcolo le distanze tra gli elementi
            List<double> dDists = new List<double>();
            for (int iC = 1; iC < cPointsProj.Count; iC++)
            {
                Point3d cP1 = cPointsProj[iC - 1];
                Point3d cP2 = cPointsProj[iC];
                double dDist = cP2.X - cP1.X;
                dDists.Add(dDist);
            }
            List<double> daElevazioni = new List<double>();
            for (int iP = 0; iP < cPointsProj.Count; iP++)
            {
                Point3d cPoint = cPointsProj[iP];
                double dEleTrac = 0;
                if (iP > 0)
                    dEleTrac = dDists[iP - 1];

                // Drawing height above the reference vertex is scaled back to elevation. For
                // example, datum 100, reference Y 50, point Y 53 and ScaleYDraw 10 give 100 + 3 ×
                // 10 = 130.
                double dEleNew = dElevazione + (cPoint.Y - cProfRif.Y) * cProfile.ScaleYDraw;
                daElevazioni.Add(dEleNew);

            }

            Point3d cP0 = cPointsProj[0];
            // Progressive of the first split point, measured from the reference vertex's X. For
            // example, reference X 20, first X 25 and scale 2 give 10.
            double dProgressivaIniziale = (cP0.X - cProfRif.X) * cProfile.ScaleXDraw;

            List<double> dProgressive = new List<double>();
            dProgressive.Add(dProgressivaIniziale);
            for (int iP = 1; iP < cPointsProj.Count; iP++)
            {
                Point3d cPoint = cPointsProj[iP];
                double dDistTrac = dDists[iP - 1];

                // Each step adds the X difference multiplied by ScaleXDraw, as the starting
                // progressive above does. For example, with a scale of 2, a 10 unit X
                // step adds 20 here.
                double dProg = (cPoint.X - cP0.X) * cProfile.ScaleXDraw;
                dProgressivaIniziale += dProg;
                dProgressive.Add(dProgressivaIniziale);
                // Moving cP0 forward makes each step measure from the previous split point, so the
                // running total keeps the true cumulative progressive.
                cP0 = cPoint;
            }

            DBObject cPoly2DObj;
            AnpPromptMng.GetEntityById(cProfile.Polyline2DId, out cPoly2DObj);
            if (cPoly2DObj == null)
            {
                System.Windows.Forms.MessageBox.Show(Properties.AnpCustomResource.msgPolyTraccNotFound);
                return false;
            }
            // The progressives are measured along this 2D polyline, while the clamped ends below
            // come from the vertices of PolylineId.
            Polyline2d cPoly2D = cPoly2DObj as Polyline2d;
            for (int iP = 0; iP < cPointsProj.Count; iP++)
            {
                double dEle = daElevazioni[iP];
                double dProg = dProgressive[iP];

                // Progressives within 0.010 of either end snap to the first or last alignment
                // vertex, so GetPointAtDist is only called on distances inside the polyline.
                // Negative progressives also snap to the start.
                if (dProg <= 0.010)
                {
                    cPointsOut.Add(new Point3d(cPointsTraccia[0].X, cPointsTraccia[0].Y, dEle));
                }
                else if (dProg >= cPoly2D.Length - 0.010)
                {
                    cPointsOut.Add(new Point3d(cPointsTraccia[cPointsTraccia.Count - 1].X, cPointsTraccia[cPointsTraccia.Count - 1].Y, dEle));
                }
                else
                {
                    // Only the plan position is taken from the polyline. Z is replaced by the
                    // elevation computed from the drawing.
                    Point3d cPointIns = cPoly2D.GetPointAtDist(dProg);
                    cPointsOut.Add(new Point3d(cPointIns.X, cPointIns.Y, dEle));
                }
            }
            return true;
        }

        /// <summary>
        /// Builds one constraint line across the border polygon for every vertex of
        /// cPointsTracciato. Each segment is passed to AddVincle forward, and the last segment is
        /// passed backwards as well. Start and end points go to cPointsS and cPointsE in the same
        /// order as cVincles. Returns false only when the user cancels.
        /// </summary>
        private bool GetIntersectPointsPolyBorder(List<Point3d> cPointsTracciato, List<Point3d> cPointsBorder, List<AnpEntity> cFacesModel, double dAngle, out List<AnpLine> cVincles, out List<Point3d> cPointsS, out List<Point3d> cPointsE)
        {
            cVincles = new List<AnpLine>();
            cPointsS = new List<Point3d>();
            cPointsE = new List<Point3d>();
            // The progress bar is stored on Program and sized to the vertex count. It is closed on
            // both the cancel path and the normal path.
            Program.AnpProgressBar = new AnpProgressBar(Properties.AnpCustomResource.msgCreazSurface, Properties.AnpCustomResource.msgCreazSurfaceInProgr, true, 1, cPointsTracciato.Count);
            Program.AnpProgressBar.Show(Program.MainPalette);

            for (int iP = 1; iP < cPointsTracciato.Count; iP++)
            {
                // Every segment adds its constraint at its first vertex; on the last pass the final
                // vertex adds its own too, across the last segment taken backwards.
                if (iP < cPointsTracciato.Count)
                {
                    if (Program.AnpProgressBar.CancelExecute)
                    {
                        Program.AnpProgressBar.Close();
                        // On cancel, the three output lists keep the constraints added so far.
                        return false;
                    }
                    Program.ProgressBarChanged(Properties.AnpCustomResource.msgCreazSurfaceInProgr, false, iP);

                    AddVincle(cFacesModel, cPointsBorder, cPointsTracciato[iP - 1], cPointsTracciato[iP], dAngle, ref cVincles, ref cPointsS, ref cPointsE);

                    if (iP == cPointsTracciato.Count - 1)
                    {
                        AddVincle(cFacesModel, cPointsBorder, cPointsTracciato[iP], cPointsTracciato[iP - 1], dAngle, ref cVincles, ref cPointsS, ref cPointsE);
                    }
                }
            }

            Program.AnpProgressBar.Close();
            return true;
        }

        /// <summary>
        /// Adds a constraint line for the segment from cPointTrac1 to cPointTrac2. The line runs
        /// between the first two places where a cutting line through cPointTrac1 crosses the
        /// border. Each end is pulled inward by |border elevation − segment-end elevation| ×
        /// tan(dAngle), or by 0.10 when the border elevation is unknown. If fewer than two
        /// crossings are found, nothing is added.
        /// </summary>
        private void AddVincle(List<AnpEntity> cFacesModel, List<Point3d> cPointsBorder, Point3d cPointTrac1, Point3d cPointTrac2, double dAngle, ref List<AnpLine> cVincles, ref List<Point3d> cPointsS, ref List<Point3d> cPointsE)
        {
            Point3d cPOut1; Point3d cPOut2;

            // The two points returned by AnpUtil.GetPerpendicolare, built from the segment with
            // the arguments 1000 and 1000, become the cutting line tested against the border.
            AnpUtil.GetPerpendicolare(cPointTrac1, cPointTrac1, cPointTrac2, 1000, 1000, out cPOut1, out cPOut2);
            // Both cutting points take cPointTrac1's elevation, and the intersection below is
            // computed from these points.
            cPOut1 = new Point3d(cPOut1.X, cPOut1.Y, cPointTrac1.Z);
            cPOut2 = new Point3d(cPOut2.X, cPOut2.Y, cPointTrac1.Z);

            List<Point3d> cPointsInter;
            AnpPolylineMng.GetIntersectPoints(cPointsBorder, new List<Point3d> { cPOut1, cPOut2 }, out cPointsInter);

            // Only the first two intersections are used, in the order GetIntersectPoints returns
            // them. Any further crossings are ignored.
            if (cPointsInter.Count >= 2)
            {
                Point3d cTemp1 = new Point3d(cPointsInter[0].X, cPointsInter[0].Y, 0);
                // The intersection is flattened to Z 0 before lookup. FindElevation returns -9999
                // when it finds no border segment containing the point.
                double dEle1 = FindElevation(cTemp1, cPointsBorder);
                Point3d cTemp2 = new Point3d(cPointsInter[1].X, cPointsInter[1].Y, 0);
                double dEle2 = FindElevation(cTemp2, cPointsBorder);
                double dPctDist1 = 0.10;
                double dPctDist2 = 0.10;
                if (dEle1 != -9999)
                {
                    // dAngle is passed to Math.Tan, so it is in radians. For example, border
                    // elevation 105, segment elevation 100 and an angle of π/4 give an inset of 5
                    // × 1 = 5.
                    dPctDist1 = Math.Abs(dEle1 - cPointTrac1.Z) * Math.Tan(dAngle);
                }

                if (dEle2 != -9999)
                {
                    // The second inset uses cPointTrac2's elevation, so each end of the chord
                    // compares the border with the nearer segment end.
                    dPctDist2 = Math.Abs(dEle2 - cPointTrac2.Z) * Math.Tan(dAngle);
                }
                // This temporary Line measures the chord and places points on it. It is never
                // added to the database.
                Line ln = new Line(cPointsInter[0], cPointsInter[1]);
                // Each end is inset only when the chord is longer than that inset. Otherwise the
                // end is placed at the border intersection.
                if (ln.Length > dPctDist1)
                {
                    cPOut1 = ln.GetPointAtDist(dPctDist1);
                }
                else
                {
                    cPOut1 = cPointsInter[0];
                }
                if (ln.Length > dPctDist2)
                {
                    // The second inset is measured back from the far end. For example, a chord of
                    // 30 with an inset of 5 puts the end at distance 25.
                    cPOut2 = ln.GetPointAtDist(ln.Length - dPctDist2);
                }
                else
                {
                    cPOut2 = cPointsInter[1];
                }
                AnpLine cVinc = new AnpLine(cPOut1, cPOut2);
                cVincles.Add(cVinc);
                cPointsS.Add(cPOut1);
                cPointsE.Add(cPOut2);
            }
        }

        /// <summary>
        /// Finds the border elevation at cPoint by linear interpolation along the first border
        /// segment that AnpUtil.PointInSegment reports as containing the point. Returns -9999.0
        /// when no segment contains it or when an exception is thrown.
        /// </summary>
        private double FindElevation(Point3d cPoint, List<Point3d> cPointsBorder)
        {
            try
            {
                int iCountPB = cPointsBorder.Count;
                for (int iP = 1; iP < iCountPB; iP++)
                {
                    // Segments are tested in vertex order. The border is not closed here, so a
                    // segment from the last vertex back to the first is only tested if the list
                    // repeats the first vertex.
                    if (AnpUtil.PointInSegment(cPoint, cPointsBorder[iP - 1], cPointsBorder[iP]))
                    {
                        Point3d cV0 = new Point3d(cPointsBorder[iP - 1].X, cPointsBorder[iP - 1].Y, 0);
                        Point3d cV1 = new Point3d(cPointsBorder[iP].X, cPointsBorder[iP].Y, 0);
                        Line cLine = new Line(cV0, cV1);
                        Point3d cTemp = new Point3d(cPoint.X, cPoint.Y, 0);
                        double dDist = cTemp.DistanceTo(cV0);
                        // A zero-length segment cannot be interpolated, so the mean of its two
                        // elevations is returned.
                        if (cLine.Length == 0) return ((cPointsBorder[iP].Z + cPointsBorder[iP - 1].Z) / 2);
                        double dDz = cPointsBorder[iP].Z - cPointsBorder[iP - 1].Z;
                        // The ratio uses plan distances only. For example, a segment from Z 10 to
                        // Z 20 with plan length 10, and a point 4 from its start, gives 10 + 4 ×
                        // 10 / 10 = 14.
                        double dDzTo = (dDist * dDz) / cLine.Length;
                        return cPointsBorder[iP - 1].Z + dDzTo;
                    }

                }
            }
            catch
            {
                // Any exception, such as one raised while building the Line, is turned into the
                // same -9999.0 sentinel that callers test for.
                return -9999.0;
            }
            return -9999.0;

        }




        /// <summary>
        /// Takes a polyline drawn over the profile view and builds a 3D polyline on the alignment.
        /// At each profile vertex's X it reads the height of the drawn polyline and turns it into
        /// an elevation. X relative to the first profile vertex becomes the distance along the
        /// flattened alignment. It draws the result on csLayer, labels elevations on csLayer_QUOTE
        /// and zooms to it. Returns false only when the profile or alignment polyline is missing.
        /// </summary>
        internal bool ProjectPolyProjOnProfileAlignament(AnpProfile cProfile, ObjectId cPolyProjId, string csLayer)
        {
            List<Point3d> cPointsProj = AnpPolylineMng.GetPoints3DFromPolyline(cPolyProjId);

            //Cerco il polyline del tracciato
            List<Point3d> cPointsProfile = AnpPolylineMng.GetPoints3DFromPolyline(cProfile.PolylineProfileId);
            if (cPointsProfile.Count == 0)
            {
                System.Windows.Forms.MessageBox.Show(Properties.AnpCustomResource.msgPolyTerrainNotFound);
                return false;
            }
            //La polyline del tracciato 3D pu√≤ avere vertici doppi perch√® nel punto la quota √® leggermente diversa.
            //Rimuovo i vertici doppi
            AnpUtil.DeleteDoublePoints(ref cPointsProfile);



            List<Point3d> cPointsAlig;
            // Profiles loaded from a file take their alignment from PolylineId. Otherwise the
            // alignment is read from Polyline2DId.
            if (!cProfile.IsFromFile)
                cPointsAlig = AnpPolylineMng.GetPoints3DFromPolyline(cProfile.Polyline2DId);
            else
                cPointsAlig = AnpPolylineMng.GetPoints3DFromPolyline(cProfile.PolylineId);

            if (cPointsAlig.Count == 0)
            {
                System.Windows.Forms.MessageBox.Show(Properties.AnpCustomResource.msgPolyAlignNotFound);
                return false;
            }
            //Rimuovo i vertici doppi
            AnpUtil.DeleteDoublePoints(ref cPointsAlig);
            //Converto il tracciato in poliline 2D
            cPointsAlig = AnpPolylineMng.GetPoints3DNoElevation(cPointsAlig);
            // This polyline is built from the flattened vertices, so its Length and GetPointAtDist
            // work in plan only.
            Polyline cPolyTrac = AnpPolylineMng.GetPolyline(cPointsAlig);
            double dElevazione = cProfile.QuotaRif;
            Point3d cProfFirstPoint = cProfile.PointQuotaRif;
            //Ricavo il punto di riferimento iniziale
            Point3d cP0 = cPointsProfile[0];
            // This is the offset of the profile's first vertex from the reference point. For
            // example, first vertex Y 50 and reference Y 30 give 20.
            double dScaleFactorY = cP0.Y - cProfFirstPoint.Y;
            //Calcolo i punti da inserire
            List<Point3d> cPoints = new List<Point3d>();
            for (int iP = 0; iP < cPointsProfile.Count; iP++)
            {

                Point3d cPoint = cPointsProfile[iP];
                List<Point3d> cPointsRays = new List<Point3d>();
                // The vertical ray spans 10000 drawing units on each side of the vertex, so any
                // part of the projection polyline within that range at this X is crossed. X is
                // rounded to four decimals.
                cPointsRays.Add(new Point3d(Math.Round(cPoint.X, 4), cPoint.Y - 10000.0, 0.0));
                cPointsRays.Add(new Point3d(Math.Round(cPoint.X, 4), cPoint.Y + 10000.0, 0.0));
                List<Point3d> cPointsInt;
                AnpPolylineMng.GetIntersectPoints(cPointsProj, cPointsRays, out cPointsInt);
                if (cPointsInt.Count > 0)
                {
                    // If the drawn polyline crosses the ray more than once, only the first
                    // intersection returned is used.
                    Point3d cPointInt = cPointsInt[0];
                    // The P0.Y terms cancel out, leaving QuotaRif + (intersection Y − reference Y)
                    // × ScaleYDraw. For example, QuotaRif 200, reference Y 30, intersection Y 34
                    // and ScaleYDraw 10 give 240.
                    double dZ = dElevazione + (cPointInt.Y - cP0.Y + dScaleFactorY) * cProfile.ScaleYDraw;
                    double dDist = Math.Round(cPointInt.X - cP0.X, 4);
                    // Drawing X is taken as plan distance with no ScaleXDraw factor. Profile
                    // vertices that fall before the alignment start or past its end produce no
                    // point.
                    if (dDist >= 0 && dDist <= cPolyTrac.Length)
                    {
                        Point3d cPointOnTrac = cPolyTrac.GetPointAtDist(dDist);
                        cPointInt = new Point3d(cPointOnTrac.X, cPointOnTrac.Y, dZ);
                        cPoints.Add(cPointInt);
                    }
                }
            }
            // The helper polyline is disposed here once all distances have been resolved.
            cPolyTrac.Dispose();
            string csLayerText = "";
            // When csLayer is empty, no layers are created and csLayerText stays empty, so both
            // the polyline and the labels go to that empty layer name.
            if (!string.IsNullOrEmpty(csLayer))
            {
                ObjectId cId;
                Color cColor = Color.FromColor(System.Drawing.Color.Red);
                AnpLayerMng.Create(csLayer, true, cColor, false, out cId);

                csLayerText = csLayer + "_QUOTE";
                AnpLayerMng.Create(csLayerText, true, cColor, false, out cId);
            }

            // The polyline comes back as a COM object, and its ObjectID is wrapped into a managed
            // ObjectId so it can be zoomed to.
            Acad3DPolyline cPoly = AnpPromptMng.DrawPolyline3D(cPoints, csLayer, false);
            ObjectId cPolyId = new ObjectId(new System.IntPtr(cPoly.ObjectID));

            // Starting at 9999 makes the first point always get a label. After that, a label is
            // placed once the plan path since the last label reaches 2.0. For example, with
            // vertices 0.8 apart, every third vertex after the first is labelled.
            double dDistance = 9999.0;
            Point2d cPointTemp = Point2d.Origin;
            foreach (Point3d cPoint in cPoints)
            {
                Point2d cPO = new Point2d(cPoint.X, cPoint.Y);
                // A previous point lying exactly at the plan origin counts as no previous point,
                // so no distance is added for that step.
                if (cPointTemp != Point2d.Origin)
                {
                    dDistance += cPointTemp.GetDistanceTo(cPO);
                }
                if (dDistance >= 2.0)
                {
                    AnpPromptMng.DrawText(cPoint.Z.ToString("f2"), cPoint, 0.7, csLayerText);
                    dDistance = 0.0;
                }
                cPointTemp = cPO;
            }
            // Zooms to the new polyline, passing 10 as the last argument.
            AnpPromptMng.ZoomToEntity(cPolyId, 10);
            return true;
        }

        /// <summary>
        /// Inserts every entity in cFacesTrn into model space as a face on csLayer, using the
        /// entity's first three points, inside one locked transaction. Returns false after writing
        /// the exception message when anything throws. The uncommitted transaction is then
        /// disposed, so none of the faces stay.
        /// </summary>
        public static bool DrawFaces(List<AnpEntity> cFacesTrn, string csLayer)
        {
            try
            {
                Document doc = Program.AnpDocument.ActiveDocument;
                using (doc.LockDocument())
                {
                    Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;

                    using (Transaction pTrans = db.TransactionManager.StartTransaction())
                    {
                        BlockTable pBlkTbl = (BlockTable)pTrans.GetObject(db.BlockTableId, OpenMode.ForWrite);
                        BlockTableRecord pBlkTblRd = (BlockTableRecord) pTrans.GetObject(pBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

                        int iCount = cFacesTrn.Count();
                        for (int iP = 0; iP < iCount; iP++)
                        {
                            AnpEntity cEntity = cFacesTrn[iP];
                            Face cNewFace;
                            // Each entity must hold at least three points. A fourth point, if any,
                            // is not used.
                            AnpFacesMng.InsertFace(cEntity.Points[0], cEntity.Points[1], cEntity.Points[2], csLayer, doc.Database, pBlkTblRd, out cNewFace);

                        }
                        // All faces are committed together, so one failed insert leaves none of
                        // them in the drawing.
                        pTrans.Commit();
                    }
                }
                return true;
            }
            catch (System.Exception ex)
            {
                AnpPromptMng.WriteMessage(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Copies the model's triangular faces that lie within the border polygon onto csLayer.
        /// Faces with all three vertices inside are copied as they are. Faces with one or two
        /// vertices outside are clipped to the border, re-triangulated and given elevations from
        /// the model again. Faces with every vertex outside are dropped. All inserts happen in one
        /// transaction, and the method returns true once it commits.
        /// </summary>
        public static bool CutPolyOnModel(List<Point3d> cPointsBorder, AnpModel cModel, string csLayer)
        {
            List<AnpEntity> cFaces;
            List<AnpEntity> cFacesClip = new List<AnpEntity>();
            AnpModelMng.GetFaces3DFromModel(cModel, out cFaces);

            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;

                using (Transaction pTrans = db.TransactionManager.StartTransaction())
                {
                    BlockTable pBlkTbl = (BlockTable)pTrans.GetObject(db.BlockTableId, OpenMode.ForWrite);
                    BlockTableRecord pBlkTblRd = (BlockTableRecord) pTrans.GetObject(pBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                    for (int iF = 0; iF < cFaces.Count; iF++)
                    {
                        AnpEntity cFace = cFaces[iF];
                        int iCount = 0;
                        // Only entities of type FACE are considered. Any other entity type from
                        // the model is skipped.
                        if (cFace.EntityType == AnpEntityType.FACE)
                        {
                            if (!AnpUtil.PointInPolygonEx(cFace.Points[0], cPointsBorder))
                            {
                                iCount += 1;
                            }
                            if (!AnpUtil.PointInPolygonEx(cFace.Points[1], cPointsBorder))
                            {
                                iCount += 1;
                            }
                            if (!AnpUtil.PointInPolygonEx(cFace.Points[2], cPointsBorder))
                            {
                                iCount += 1;
                            }

                            // iCount is the number of vertices outside the border. For example,
                            // one vertex outside gives iCount 1, so the face goes to the clipping
                            // list.
                            if (iCount != 3)
                            {
                                if (iCount == 0)
                                {
                                    Face cNewFace;
                                    AnpFacesMng.InsertFace(cFace.Points[0], cFace.Points[1], cFace.Points[2], csLayer, doc.Database, pBlkTblRd, out cNewFace);
                                }
                                else
                                {
                                    //Taglio
                                    cFacesClip.Add(cFace);

                                }
                            }
                        }
                    }
                    Region cRegion;
                    // The border region is built once and cloned for each face, because
                    // BooleanOperation changes the region it is called on.
                    AnpSurfacesMng.CreateRegion(cPointsBorder, out cRegion);
                    foreach (AnpEntity cFace in cFacesClip)
                    {
                        Region cReg;
                        
                        // Faces whose points do not form a region are skipped with nothing
                        // inserted.
                        if (AnpSurfacesMng.CreateRegion(cFace.Points, out cReg))
                        {
                            Region cRegNew = cRegion.Clone() as Region;
                            cRegNew.BooleanOperation(BooleanOperationType.BoolIntersect, cReg);
                            // The face region is disposed after the intersection. The clone holds
                            // the clipped area.
                            cReg.Dispose();
                            List<AnpEntity> cFacesClipped;
                            if (AnpSurfacesMng.TriangulateRegion(cRegNew, out cFacesClipped))
                            {
                                int iCountFaces = cFacesClipped.Count();
                                for (int iP = 0; iP < iCountFaces; iP++)
                                {
                                    AnpEntity cEntity = cFacesClipped[iP];
                                    // The clipped triangles come back without usable elevations,
                                    // so each vertex takes its Z from the full face list of the
                                    // model, including faces that were dropped or copied.
                                    double dZ0 = AnpFacesMng.FindElevation(cFaces, cEntity.Points[0]);
                                    double dZ1 = AnpFacesMng.FindElevation(cFaces, cEntity.Points[1]);
                                    double dZ2 = AnpFacesMng.FindElevation(cFaces, cEntity.Points[2]);
                                    Point3d cP0 = new Point3d(cEntity.Points[0].X, cEntity.Points[0].Y, dZ0);
                                    Point3d cP1 = new Point3d(cEntity.Points[1].X, cEntity.Points[1].Y, dZ1);
                                    Point3d cP2 = new Point3d(cEntity.Points[2].X, cEntity.Points[2].Y, dZ2);
                                    Face cNewFace;
                                    AnpFacesMng.InsertFace(cP0, cP1, cP2, csLayer, doc.Database, pBlkTblRd, out cNewFace);

                                }
                            }
                        }
                        
                    }
                    // The shared border region is disposed after every clipped face has been
                    // handled, before the commit.
                    cRegion.Dispose();
                    pTrans.Commit();
                }
            }
            return true;
        }

        /// <summary>
        /// Drapes the border vertices onto the model. Each vertex is flattened to Z 0 and named v1,
        /// v2, … in order, and GetProfilePoints is asked for profile points on cModel. Those points
        /// are returned as plain Point3d values. Returns false when GetProfilePoints fails, leaving
        /// cPointsOut empty.
        /// </summary>
        public static bool ProjectPolyOnModel(AnpProfile cProfile,List<Point3d> cPointsBorder, AnpModel cModel, out List<Point3d> cPointsOut)
        {
            cPointsOut = new List<Point3d>();
            List<AnpPoint> cPoints = new List<AnpPoint>();

            for (int iP = 1; iP <= cPointsBorder.Count; iP++)
            {
                Point3d cTemp = cPointsBorder[iP - 1];
                // The Z is dropped so that only the plan position reaches GetProfilePoints.
                AnpPoint cP = new AnpPoint("v" + iP.ToString(), new Point3d(cTemp.X, cTemp.Y, 0), AnpPointType.PROFILEPOINT);
                cPoints.Add(cP);

            }
            List<AnpPoint> cPointsOut1;
            AnpProfileMng cMng = new AnpProfileMng();
            if (!cMng.GetProfilePoints(cProfile, cPoints, cModel, true, false, Properties.AnpCustomResource.msgPBCreaProfileC, 1, out cPointsOut1))
                return false;
            // cPointsOut is replaced by the points converted from GetProfilePoints' result, so its
            // count follows that result rather than the border's vertex count.
            AnpUtil.GetPoints(cPointsOut1, out cPointsOut);
            int iCount = cPointsOut.Count();
            return true;
        }
    }
}
