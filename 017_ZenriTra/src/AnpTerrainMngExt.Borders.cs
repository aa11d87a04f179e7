/*
 * Builds a triangulated terrain surface from drawing entities and writes any problems it finds to
 * a report file. It also maps a polyline drawn in a profile view back onto the plan, and builds
 * constraint segments across a border polygon. CreateSurfaceWithBorders opens the shared `writer`
 * field and gathers points from point entities, circle centres and block insertions, or from the
 * exploded points of flagged blocks. It collects polyline and line segments as constraints and
 * snaps their ends to nearby points, then removes XY duplicates and hands everything to
 * Triangulate. The Add… helpers append one '@@'-separated record to that writer, and only when it
 * is not null.
 */
using System;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using ZenriTra.Properties;

namespace ZenriTra
{
    internal partial class AnpTerrainMngExt
    {
        /// <summary>
        /// Returns false as soon as the progress bar reports a cancel; otherwise it returns
        /// Triangulate's result. When nFiltro is above 1, only every nFiltro-th point entity is
        /// kept. The counter is incremented before the test, so with nFiltro = 3 the first and
        /// second points are skipped and the third is kept. cEntitiesList is always replaced by a
        /// new list, so items the caller passes in are lost.
        /// </summary>
        public bool CreateSurfaceWithBorders(string csLayerName, System.Int16 nColorIndex,
                                             AnpModel cModel,
                                             ObjectId cGroupId, AnpBorder cBorder, List<AnpBorder> cBordersHide,
                                             double dMaxLato, bool bVerifyIntersect, ref List<Autodesk.AutoCAD.Interop.Common.AcadEntity> cEntitiesList,
                                             string csFileRptName, List<Point3d> cPointsExtra,
                                             Int32 nFiltro = 0)
        {
            // The report name is appended to a fixed folder, and any earlier report with that name
            // is deleted. The new StreamWriter goes into the `writer` field, which every Add…
            // helper below writes through.
            string fn = AnpCommon.ReportTrianglesErrorPath + "\\" + csFileRptName;
            if (System.IO.File.Exists(fn) == true) System.IO.File.Delete(fn);
            writer = new StreamWriter(fn);

            cEntitiesList = new List<Autodesk.AutoCAD.Interop.Common.AcadEntity>();
            AnpLayerMng.Clear(csLayerName,true);
            List<ObjectId> cPointsId = new List<ObjectId>();
            List<ObjectId> cBlocksId = new List<ObjectId>();
            List<ObjectId> cCirclesId = new List<ObjectId>();
            List<ObjectId> cPolyId = new List<ObjectId>();
            List<ObjectId> cLinesId = new List<ObjectId>();
            ObjectId[] cEntIdPoints;

            // For each model layer, entity ids are sorted into five lists by entity type name.
            // Both spellings are passed for block references and for polylines, and each layer
            // advances the progress bar by one step.
            List<AnpLayer> cLayers = cModel.Layers;
            Program.ProgressBarChanged(AnpCustomResource.m_msgReadEntitiesProgr, true, cLayers.Count);
            int nCount = 0;
            foreach (AnpLayer cLayer in cLayers)
            {
                AnpLayerMng.GetEntIdArrayFromLayer(cLayer.Name, "POINT", out cEntIdPoints);
                cPointsId.AddRange(cEntIdPoints);

                AnpLayerMng.GetEntIdArrayFromLayer(cLayer.Name, "BLOCKREFERENCE,INSERT", out cEntIdPoints);
                cBlocksId.AddRange(cEntIdPoints);

                AnpLayerMng.GetEntIdArrayFromLayer(cLayer.Name, "CIRCLE", out cEntIdPoints);
                cCirclesId.AddRange(cEntIdPoints);

                AnpLayerMng.GetEntIdArrayFromLayer(cLayer.Name, "POLYLINE,LWPOLYLINE", out cEntIdPoints);
                cPolyId.AddRange(cEntIdPoints);

                AnpLayerMng.GetEntIdArrayFromLayer(cLayer.Name, "LINE", out cEntIdPoints);
                cLinesId.AddRange(cEntIdPoints);

                Program.ProgressBarChanged2(AnpCustomResource.m_msgReadEntitiesProgr,false, nCount++);
            }

            //LEGGO I BORDI
            List<Point3d> cPointsBorder = new List<Point3d>();
            // The border vertices are read only when the border polyline still exists. Whether any
            // border vertices were read also decides whether zero-elevation warnings are issued in
            // the three loops below.
            if (cBorder != null)
            {
                if (cBorder.PolyId.IsValid == true && cBorder.PolyId.IsErased == false)
                {
                    cPointsBorder = AnpPolylineMng.GetPoints3DFromPolyline(cBorder.PolyId);
                }
            }
            if (cPointsBorder.Count > 0)
            {
                // A closed polyline repeats its first vertex at the end, so the copy is dropped to
                // keep each polygon vertex unique.
                if (cPointsBorder[0] == cPointsBorder[cPointsBorder.Count - 1])
                {
                    cPointsBorder.RemoveAt(cPointsBorder.Count - 1);
                }
            }

            //LEGGO I PUNTI
            Program.ProgressBarChanged(AnpCustomResource.msgReadPointsInProgr, true, cPointsId.Count);
            nCount = 0;
            List<Point3d> cPoints = new List<Point3d>();
            foreach (ObjectId cId in cPointsId)
            {
                // A cancel closes the report and returns at once. Points already gathered are
                // discarded, and nothing is triangulated.
                if (Program.AnpProgressBar.CancelExecute == true) { writer.Close(); return false; }

                // The progress bar is updated once every 10000 entities, at the 1st, 10001st and
                // so on, because the test runs on the value before the increment.
                if(nCount++ %10000 == 0) Program.ProgressBarChanged2(AnpCustomResource.msgReadPointsInProgr, false, nCount);

                if (nFiltro > 1 && (nCount % nFiltro) != 0) continue;
                AnpPromptMng.GetEntityById(cId, out DBObject cEnt);
                DBPoint cPoint = cEnt as DBPoint;
                // A zero Z is only a warning, and only when there is no border. The point is still
                // added.
                if (cPoint.Position.Z == 0 && cPointsBorder.Count == 0)
                {
                    AddWarningPoint(cPoint.Position, AnpCustomResource.msgPuntoQuotaZero);
                }
                cPoints.Add(cPoint.Position);
            }
            // The extra points are appended after filtering, so nFiltro does not thin them, and
            // they get no zero-elevation check.
            cPoints.AddRange(cPointsExtra);

            //LEGGO I CERCHI
            Program.ProgressBarChanged(AnpCustomResource.m_msgReadEntitiesProgr, true, cBlocksId.Count);
            nCount = 0;
            foreach (ObjectId cId in cCirclesId)
            {
                if (Program.AnpProgressBar.CancelExecute == true) { writer.Close(); return false; }

                if (nCount++ %10000 == 0) Program.ProgressBarChanged2(AnpCustomResource.m_msgReadEntitiesProgr, false, nCount);

                AnpPromptMng.GetEntityById(cId, out DBObject cEnt);
                Circle cCircle = cEnt as Circle;
                if (cCircle.Center.Z == 0 && cPointsBorder.Count == 0)
                {
                    AddWarningPoint(cCircle.Center, AnpCustomResource.msgPuntoQuotaZero);
                }
                cPoints.Add(cCircle.Center);
            }

            //LEGGO I BLOCCHI
            Program.ProgressBarChanged(AnpCustomResource.m_msgReadEntitiesProgr, true, cBlocksId.Count);
            nCount = 0;
            foreach (ObjectId cId in cBlocksId)
            {
                if (Program.AnpProgressBar.CancelExecute == true) { writer.Close(); return false; }

                if(nCount++%10000 == 0) Program.ProgressBarChanged2(AnpCustomResource.msgLetturaBlocchiInCorso, false, nCount);

                AnpPromptMng.GetEntityById(cId, out DBObject cEnt);
                BlockReference cBlock = cEnt as BlockReference;
                string cs;
                // A block whose ANP_BLOCK_ISLIDAR XData equals "1" is exploded, and only the
                // DBPoint children it contains are taken as survey points. Any other block
                // contributes just its insertion point.
                if (Program.AnpDocument.Database.GetXData(cId, AnpCommon.AppXDataName, "ANP_BLOCK_ISLIDAR",out cs) == true && cs == "1")
                {
                    DBObjectCollection cEntities = new DBObjectCollection();
                    cBlock.Explode(cEntities);
                    // The filter counter restarts at zero for each flagged block, so nFiltro thins
                    // the points within each block separately.
                    nCount = 0;
                    foreach (Object cObj in cEntities)
                    {
                        if (cObj is DBPoint)
                        {
                            nCount++;
                            if (nFiltro <= 1 || (nCount % nFiltro) == 0) cPoints.Add((cObj as DBPoint).Position);
                        }
                    }
                    cEntities.Dispose();
                }
                else
                {
                    if (cBlock.Position.Z == 0 && cPointsBorder.Count == 0)
                    {
                        AddWarningPoint(cBlock.Position, AnpCustomResource.msgPuntoQuotaZero);
                    }
                    cPoints.Add(cBlock.Position);
                }
            }

            Program.ProgressBarChanged(AnpCustomResource.m_msgReadEntitiesProgr, true, cPoints.Count);
            nCount = 0;
            List<AnpLine> cLines = new List<AnpLine>();
            bool bBorderIn = false;

            //VINCOLI
            Program.ProgressBarChanged(AnpCustomResource.msgReadVinclesInProgr, true, cPolyId.Count);
            nCount = 0;
            foreach (ObjectId cId in cPolyId)
            {
                if (Program.AnpProgressBar.CancelExecute == true) { writer.Close(); return false; }

                if(nCount++%10000 == 0) Program.ProgressBarChanged2(AnpCustomResource.msgReadVinclesInProgr, false, nCount);

                bool bClosed = false, b2D = false;
                // Polylines with fewer than two vertices are ignored. A 2D polyline is recorded as
                // an error at its first vertex, but its segments are still used as constraints.
                List<Point3d> cPointsPoly = AnpPolylineMng.GetPoints3DFromPolyline(cId, ref bClosed, out b2D);
                if (cPointsPoly.Count >= 2)
                {
                    if (b2D == true) AddErrorPoly(cPointsPoly[0], AnpCustomResource.msgPolilinea2D);
                    if (cBorder != null)
                    {
                        // bBorderIn records whether the border polyline lies on one of the model
                        // layers and was therefore read as a constraint.
                        if (cId == cBorder.PolyId) bBorderIn = true;
                    }
                    AnpPolylineMng.GetLinesFromPolyline(cPointsPoly, bClosed, out List<AnpLine> cLinesPoly, cId);
                    foreach (AnpLine cLineP in cLinesPoly)
                    {
                        cLines.Add(cLineP);
                    }
                }
            }
            // A border that was not found among the layer polylines is flagged with IsPoly2D.
            if (cBorder != null && bBorderIn == false)
            {
                cBorder.IsPoly2D = true;
            }

            Program.ProgressBarChanged(AnpCustomResource.msgReadVinclesInProgr, true, cLinesId.Count);
            nCount = 0;
            foreach (ObjectId cId in cLinesId)
            {
                if (Program.AnpProgressBar.CancelExecute == true) { writer.Close(); return false; }
                if(nCount++%10000 == 0) Program.ProgressBarChanged2(AnpCustomResource.msgReadVinclesInProgr, false, nCount);
                AnpPromptMng.GetEntityById(cId, out DBObject cEnt);
                Line cLine = cEnt as Line;
                // Plain lines become two-point constraints without the 2D check that polylines
                // get.
                AnpLine cLine2 = new AnpLine(cLine.StartPoint, cLine.EndPoint);
                cLines.Add(cLine2);
            }

            // Each hidden border is kept as its vertex list so that its segments can be added as
            // constraints after the snapping step.
            List<List<Point3d>> cTracksForNoBorder = new List<List<Point3d>>();
            if(cBordersHide != null)
            {
                foreach(AnpBorder cBorderAj in cBordersHide)
                {
                    List<Point3d> cPointsTrack = AnpPolylineMng.GetPoints3DFromPolyline(cBorderAj.PolyId);
                    cTracksForNoBorder.Add(cPointsTrack);
                }
            }

            List<AnpLine> cLineBorder = new List<AnpLine>();
            if (cPointsBorder.Count > 0)
            {
                cLineBorder = new List<AnpLine>();
                foreach (AnpLine cLineP in cLines)
                {
                    if (AnpUtil.PointInPolygon2(cLineP.PointStart, cPointsBorder) == true ||
                        AnpUtil.PointOnPolygon(cLineP.PointStart, cPointsBorder) == true ||
                        AnpUtil.PointInPolygon2(cLineP.PointEnd, cPointsBorder) == true ||
                        AnpUtil.PointOnPolygon(cLineP.PointEnd, cPointsBorder) == true )
                    {
                        cLineBorder.Add(cLineP);
                    }
                }
            }

            //VINCOLI2
            cLineBorder = new List<AnpLine>();
            // Each constraint endpoint is snapped to the survey points through FindPointInGroup. A
            // result of 2 for both ends means no point lies within 0.02 in XY of either end, and
            // that case raises a warning.
            foreach (AnpLine cLineP in cLines)
            {
                Point3d cPointStart = cLineP.PointStart;
                Point3d cPointEnd = cLineP.PointEnd;
                int n1 = FindPointInGroup(ref cPointStart, cPoints);
                int n2 = FindPointInGroup(ref cPointEnd, cPoints);
                if (n1 > 1 && n2 > 1)
                {
                    AddWarningLine(cLineP.PointStart, cLineP.PointEnd, AnpCustomResource.msgVincVert);
                }
                // The zero test looks at the snapped coordinates, while the warning prints the
                // original ones.
                if (cPointStart.Z == 0 || cPointEnd.Z == 0)
                {
                    AddWarningLine(cLineP.PointStart, cLineP.PointEnd, AnpCustomResource.msgTieZero);
                }
                cLineBorder.Add(new AnpLine(cPointStart, cPointEnd));
            }
            // From here on cLines holds only the snapped copies; the unsnapped segments read above
            // are no longer used.
            cLines = cLineBorder;

            // Hidden-border segments are added only when both of their vertices have a non-zero Z.
            // They skip snapping and warnings, and a track with one vertex or none adds nothing.
            foreach (List<Point3d> cPointsTrack in cTracksForNoBorder)
            {
                if(cPointsTrack.Count == 0) continue;
                for(int n = 1; n < cPointsTrack.Count; n++)
                {
                    Point3d cPStart = cPointsTrack[n - 1];
                    Point3d cPEnd = cPointsTrack[n];
                    if(cPStart.Z != 0 && cPEnd.Z != 0)
                    {
                        AnpLine cLine = new AnpLine(cPStart, cPEnd);
                        cLines.Add(cLine);
                    }
                }
            }

            // Duplicates are removed only after the constraints have been snapped against the full
            // point list, so a snap can land on a point that this call then drops.
            AnpUtil.DeleteDoublePointsXY(ref cPoints);
            Program.AnpProgressBar.SetProgressBarPrincValue(1);

            // The flag is false only while Triangulate runs and is set back to true afterwards. An
            // early return from the cancel checks leaves it unchanged and closes the writer.
            m_bGetEntitiesTriangle = false;
            //CREO IL TIN
            cEntitiesList = new List<Autodesk.AutoCAD.Interop.Common.AcadEntity>();
            bool bRis = Triangulate(csLayerName, nColorIndex, cPoints, cLines, cBorder, cBordersHide, dMaxLato, bVerifyIntersect, ref cEntitiesList);
            m_bGetEntitiesTriangle = true;
            // The writer is closed here but still held by the field. Later Add… calls therefore
            // still pass the null check.
            if (writer != null) writer.Close();
            return bRis;
        }

        private void AddErrorPoint(Point3d cP, string csDescr)
        {
            string csCoord = Math.Round(cP.X, 2).ToString() + ", " +
                Math.Round(cP.Y, 2).ToString() + ", " +
                Math.Round(cP.Z, 2).ToString();
            if (writer != null)
                writer.WriteLine("PUNTO" + "@@" +
                                 "(" +
                                 Math.Round(cP.X, 2).ToString() + "," +
                                 Math.Round(cP.Y, 2).ToString() + "," +
                                 Math.Round(cP.Z, 2).ToString() + ")" + "@@" +
                                 csDescr + "@@" + csCoord);
        }

        /// <summary>
        /// Same layout as AddErrorPoint, under the tag VINCOLO3. CreateSurfaceWithBorders uses it
        /// to mark the first vertex of a 2D polyline.
        /// </summary>
        private void AddErrorPoly(Point3d cP, string csDescr)
        {
            string csCoord = Math.Round(cP.X, 2).ToString() + ", " +
                Math.Round(cP.Y, 2).ToString() + ", " +
                Math.Round(cP.Z, 2).ToString();
            if (writer != null)
                writer.WriteLine("VINCOLO3" + "@@" +
                                 "(" +
                                 Math.Round(cP.X, 2).ToString() + "," +
                                 Math.Round(cP.Y, 2).ToString() + "," +
                                 Math.Round(cP.Z, 2).ToString() + ")" + "@@" +
                                 csDescr + "@@" + csCoord);
        }

        /// <summary>
        /// Tag PUNTO2. Unlike AddErrorPoint, the bracketed coordinates are separated by ", ".
        /// </summary>
        private void AddWarningPoint(Point3d cP, string csDescr)
        {
            string csCoord = Math.Round(cP.X, 2).ToString() + ", " +
                Math.Round(cP.Y, 2).ToString() + ", " +
                Math.Round(cP.Z, 2).ToString();
            if (writer != null)
                writer.WriteLine("PUNTO2" + "@@" +
                                 "(" +
                                 Math.Round(cP.X, 2).ToString() + ", " +
                                 Math.Round(cP.Y, 2).ToString() + ", " +
                                 Math.Round(cP.Z, 2).ToString() + ")" + "@@" +csDescr + "@@" + csCoord);
        }

        /// <summary>
        /// Tag VINCOLO. The second field holds both endpoints in brackets, and the last field
        /// repeats the start point as the record's position.
        /// </summary>
        private void AddErrorLine(Point3d cPStart, Point3d cPEnd, string csDescr)
        {
            if (writer != null)
            {
                string csCoordS = Math.Round(cPStart.X, 2).ToString() + ", " + Math.Round(cPStart.Y, 2).ToString() + ", " +
                    Math.Round(cPStart.Z, 2).ToString();
                string csCoordE = Math.Round(cPEnd.X, 2).ToString() + ", " + Math.Round(cPEnd.Y, 2).ToString() + ", " +
                    Math.Round(cPEnd.Z, 2).ToString();
                writer.WriteLine("VINCOLO" + "@@" +
                                 "(" + csCoordS + ") (" + csCoordE + ")" + "@@" + csDescr + "@@" + csCoordS);
            }
        }

        /// <summary>
        /// Same as the three-argument overload, except that the last field holds cPInt, for example
        /// an intersection, instead of the start point.
        /// </summary>
        private void AddErrorLine(Point3d cPStart, Point3d cPEnd, string csDescr, Point3d cPInt)
        {
            if (writer != null)
            {
                string csCoordS = Math.Round(cPStart.X, 2).ToString() + ", " + Math.Round(cPStart.Y, 2).ToString() + ", " +
                    Math.Round(cPStart.Z, 2).ToString();
                string csCoordE = Math.Round(cPEnd.X, 2).ToString() + ", " + Math.Round(cPEnd.Y, 2).ToString() + ", " +
                    Math.Round(cPEnd.Z, 2).ToString();
                string csCoordI = Math.Round(cPInt.X, 2).ToString() + ", " + Math.Round(cPInt.Y, 2).ToString() + ", " +
                    Math.Round(cPInt.Z, 2).ToString();
                writer.WriteLine("VINCOLO" + "@@" +
                                 "(" + csCoordS + ") (" + csCoordE + ")" + "@@" + csDescr + "@@" + csCoordI);
            }
        }

        /// <summary>
        /// Tag VINCOLO2, used for constraint warnings such as an unmatched segment or an endpoint
        /// with zero elevation.
        /// </summary>
        private void AddWarningLine(Point3d cPStart, Point3d cPEnd, string csDescr)
        {
            if (writer != null)
            {
                string csCoordS = Math.Round(cPStart.X, 2).ToString() + ", " + Math.Round(cPStart.Y, 2).ToString() + ", " +
                    Math.Round(cPStart.Z, 2).ToString();
                string csCoordE = Math.Round(cPEnd.X, 2).ToString() + ", " + Math.Round(cPEnd.Y, 2).ToString() + ", " +
                    Math.Round(cPEnd.Z, 2).ToString();
                writer.WriteLine("VINCOLO2" + "@@" +
                                 "(" + csCoordS + ") (" + csCoordE + ")" + "@@" + csDescr + "@@" + csCoordS);
            }
        }

        /// <summary>
        /// Tag TRIANGOLO, with the same layout as the line records.
        /// </summary>
        private void AddErrorTriangle(Point3d cPStart, Point3d cPEnd, string csDescr)
        {
            if (writer != null)
            {
                string csCoordS = Math.Round(cPStart.X, 2).ToString() + ", " + Math.Round(cPStart.Y, 2).ToString() + ", " + 
                    Math.Round(cPStart.Z, 2).ToString();
                string csCoordE = Math.Round(cPEnd.X, 2).ToString() + ", " + Math.Round(cPEnd.Y, 2).ToString() + ", " + 
                    Math.Round(cPEnd.Z, 2).ToString();
                writer.WriteLine("TRIANGOLO" + "@@" +
                                 "(" + csCoordS + ") (" + csCoordE +  ")" + "@@" + csDescr + "@@" + csCoordS);
            }
        }

        /// <summary>
        /// Scans the points in list order and stops at the first one within 0.02 of cPoint in both
        /// X and Y. It returns 0 when Z also lies within 0.02, and returns 2 when no point is that
        /// close. It returns 1 when only Z differs, and then cPoint takes that point's coordinates.
        /// For example, (10, 5, 3) against (10.01, 5, 3.5) becomes (10.01, 5, 3.5).
        /// </summary>
        private int FindPointInGroup(ref Point3d cPoint, List<Point3d> cPoints)
        {
            foreach(Point3d p in cPoints)
            {
                if (Math.Abs(p.X - cPoint.X) < 0.02 && Math.Abs(p.Y - cPoint.Y) < 0.02)
                {
                    if(Math.Abs(p.Z - cPoint.Z) < 0.02)
                    {
                        return 0;
                    }
                    else
                    {
                        cPoint = p;
                        return 1;
                    }
                }
            }
            return 2;
        }

        /// <summary>
        /// Turns the profile's projection polyline into 3D plan points. Its drawn Y gives the
        /// elevation and its drawn X gives the distance along the 2D plan polyline. It returns
        /// false with a message when the trace, the profile polyline or the 2D polyline is missing,
        /// and returns false silently when the projection polyline is empty or profile points
        /// cannot be computed.
        /// </summary>
        public bool ProjectProfileProjInTerrain(
                                     AnpProfile cProfile,
                                     AnpModel cModel,
                                     double dDistSplit,
                                     out List<Point3d> cPointsOut)
        {
            cPointsOut = new List<Point3d>();
            List<Point3d> cPointsTrac = AnpPolylineMng.GetPoints3DFromPolyline(cProfile.PolylineId);
            if (cPointsTrac.Count == 0)
            {
                MessageBox.Show(AnpCustomResource.msgPolyTraccNotFound);
                return false;
            }
            List<AnpPoint> cVertexs = new List<AnpPoint>();
            // The vertices are named "v1", "v2" and so on, counting from 1.
            for (int n = 1; n <= cPointsTrac.Count; n++)
            {
                Point3d cP = cPointsTrac[n - 1];
                AnpPoint cPoint = new AnpPoint("v" + n.ToString(), cP, AnpPointType.PROFILEPOINT);
                cVertexs.Add(cPoint);
            }
            AnpProfileMng cProfileMng = new AnpProfileMng();
            List<AnpPoint> cVRes;
            if (cProfileMng.GetProfilePoints(cProfile, cVertexs, cModel,
                                         true, false, AnpCustomResource.msgPBCreaProfileC, 1, out cVRes) == false)
            {
                return false;
            }
            // Only the Z of the first returned point is used. Paired with the first vertex of the
            // profile polyline, it is the reference for turning drawn Y into elevation.
            double dDraftQuot = cVRes[0].Point.Z;

            List<Point3d> cPointsProfile = AnpPolylineMng.GetPoints3DFromPolyline(cProfile.PolylineProfileId);
            if(cPointsProfile.Count == 0)
            {
                MessageBox.Show(AnpCustomResource.msgPolyProfileNotFound);
                return false;
            }
            Point3d cPDraft = cPointsProfile[0];
            List<Point3d> cPointsProj = AnpPolylineMng.GetPoints3DFromPolyline(cProfile.PolylineProjId);
            if (cPointsProj.Count == 0)
            {
                return false;
            }
            List<AnpPoint> cPolyArray;
            // The projection polyline is resampled with dDistSplit, and cPointsProj is replaced by
            // the coordinates of the resampled points.
            AnpPolylineMng.SplitPoly2DArray(dDistSplit, cPointsProj, true, out cPolyArray);
            AnpUtil.GetPoints(cPolyArray, out cPointsProj);

            List<double> dQuotTer = new List<double>();
            for (int n = 0; n < cPointsProj.Count; n++)
            {
                Point3d cP = cPointsProj[n];
                // For example, with the reference vertex at Y = 50, dDraftQuot = 200 and
                // ScaleYDraw = 0.1, a drawn Y of 60 gives an elevation of 200 + 10 × 0.1 = 201.
                double dQuot = dDraftQuot + (cP.Y - cPDraft.Y) * cProfile.ScaleYDraw;
                dQuotTer.Add(dQuot);
            }

            Point3d cPF = cPointsProj[0];
            // The first distance and the later steps all multiply the X offset by ScaleXDraw.
            double dDist1 = (cPF.X - cPDraft.X) * cProfile.ScaleXDraw;
            List<double> dStartDists = new List<double>();
            dStartDists.Add(dDist1);

            // The steps telescope, so each stored distance equals (X − reference X) × ScaleXDraw.
            // With the reference at X = 100, a scale of 1 and points at X = 130 and X = 145, the
            // distances are 30 and 45.
            for (int n = 1; n < cPointsProj.Count; n++)
            {
                Point3d cP = cPointsProj[n];
                double dDist = (cP.X - cPF.X) * cProfile.ScaleXDraw;
                dDist1 += dDist;
                dStartDists.Add(dDist1);
                cPF = cP;
            }

            AnpPromptMng.GetEntityById(cProfile.Polyline2DId, out DBObject cEnt1);
            if(cEnt1 == null)
            {
                MessageBox.Show(AnpCustomResource.msgPolyTraccNotFound);
                return false;
            }

            Polyline2d cPoly = cEnt1 as Polyline2d;
            for (int n = 0; n < cPointsProj.Count; n++)
            {
                double dQuota = dQuotTer[n];
                double dDist = dStartDists[n];
                // Distances within 0.01 of either end snap to the first or last trace vertex,
                // which keeps GetPointAtDist inside the curve's length. Only the plan XY is taken
                // from the curve, and the elevation always comes from the profile.
                if(dDist <= 0.01)
                {
                    cPointsOut.Add(new Point3d(cPointsTrac[0].X, cPointsTrac[0].Y, dQuota));
                }
                else if(dDist >= (cPoly.Length - 0.01))
                {
                    cPointsOut.Add(new Point3d(cPointsTrac[cPointsTrac.Count - 1].X, cPointsTrac[cPointsTrac.Count - 1].Y, dQuota));
                }
                else
                {
                    Point3d cPTer = cPoly.GetPointAtDist(dDist);
                    cPointsOut.Add(new Point3d(cPTer.X, cPTer.Y, dQuota));
                }
            }
            return true;
        }

        /// <summary>
        /// Replaces Program.AnpProgressBar with its own bar and closes it on both return paths. The
        /// three output lists stay parallel: cPointsS[i] and cPointsE[i] are the ends of
        /// cVincles[i], and a vertex whose cut finds fewer than two border crossings adds nothing.
        /// With fewer than two track vertices, it returns true with empty lists.
        /// </summary>
        private bool GetIntersectPointsPolyBorder(List<Point3d> cPointsTracciato,
                                                List<Point3d> cPointsBorder, List<AnpEntity> cFacesModel, double dAngle,
                                                out List<AnpLine> cVincles, out List<Point3d> cPointsS, out List<Point3d> cPointsE)
        {
            cVincles = new List<AnpLine>();
            cPointsS = new List<Point3d>();
            cPointsE = new List<Point3d>();
            
            Program.AnpProgressBar = new AnpProgressBar(AnpCustomResource.msgCreazSurface, AnpCustomResource.msgCreazSurfaceInProgr,
                                          true, 1, cPointsTracciato.Count);
            Program.AnpProgressBar.Show(Program.MainPalette);
            // Every segment adds its constraint at its first vertex; on the last pass the final
            // vertex adds its own too, across the last segment taken backwards.
            for (int n = 1; n < cPointsTracciato.Count; n++)
            {
                if (n < cPointsTracciato.Count)
                {
                    if (Program.AnpProgressBar.CancelExecute == true)
                    {
                        Program.AnpProgressBar.Close();
                        return false;
                    }
                    Program.ProgressBarChanged(AnpCustomResource.msgCreazSurfaceInProgr, false, n);

                    AddVincle(cFacesModel, cPointsBorder, cPointsTracciato[n - 1], cPointsTracciato[n], dAngle, ref cVincles, ref cPointsS, ref cPointsE);

                    if (n == cPointsTracciato.Count - 1)
                    {
                        AddVincle(cFacesModel, cPointsBorder, cPointsTracciato[n], cPointsTracciato[n - 1], dAngle, ref cVincles, ref cPointsS, ref cPointsE);
                    }
                }
            }
            Program.AnpProgressBar.Close();
            return true;
        }

        /// <summary>
        /// Builds a cut through cPointTrac1 across the segment toward cPointTrac2, using the two
        /// 1000 length arguments, at the elevation of cPointTrac1. It then intersects the cut with
        /// the border and uses the first two crossings.
        /// </summary>
        private void AddVincle(List<AnpEntity> cFacesModel, List<Point3d> cPointsBorder, Point3d cPointTrac1, Point3d cPointTrac2, double dAngle,
                               ref List<AnpLine> cVincles, ref List<Point3d> cPointsS, ref List<Point3d> cPointsE)
        {
            AnpUtil.GetPerpendicolare(cPointTrac1, cPointTrac1, cPointTrac2, 1000, 1000, out Point3d cP1, out Point3d cP2);
            cP1 = new Point3d(cP1.X, cP1.Y, cPointTrac1.Z);
            cP2 = new Point3d(cP2.X, cP2.Y, cPointTrac1.Z);
            AnpPolylineMng.GetIntersectPoints(cPointsBorder, new List<Point3d> { cP1, cP2 }, out List<Point3d> cPointsInt);
            if (cPointsInt.Count >= 2)
            {
                // The crossings are flattened to Z = 0 before their border elevations are looked
                // up. A result of -9999 means no elevation was found, and then the default offset
                // of 0.1 is kept.
                Point3d cPS = new Point3d(cPointsInt[0].X, cPointsInt[0].Y, 0);
                double dQS = FindElevation(cPS, cPointsBorder);
                Point3d cPE = new Point3d(cPointsInt[1].X, cPointsInt[1].Y, 0);
                double dQE = FindElevation(cPE, cPointsBorder);

                double dDist1 = 0.1;
                double dDist2 = 0.1;
                if (dQS != -9999)
                {
                    // The offset is the height difference times the tangent of dAngle, which
                    // Math.Tan takes in radians. For example, a border at 105, a trace at 100 and
                    // dAngle = π/4 give 5 × 1 = 5, so cP1 sits 5 units in from the first crossing.
                    dDist1 = Math.Abs(dQS - cPointTrac1.Z) * Math.Tan(dAngle);
                }
                if (dQE != -9999)
                {
                    dDist2 = Math.Abs(dQE - cPointTrac2.Z) * Math.Tan(dAngle);
                }
                Line cLine = new Line(cPointsInt[0], cPointsInt[1]);
                // When the offset reaches the crossing length, the endpoint is placed at the
                // border crossing.
                if (cLine.Length > dDist1)
                {
                    cP1 = cLine.GetPointAtDist(dDist1);
                }
                else
                {
                    cP1 = cPointsInt[0];
                }
                if (cLine.Length > dDist2)
                {
                    // The end offset is measured back from the second crossing, so both ends move
                    // inward along the crossing line.
                    cP2 = cLine.GetPointAtDist(cLine.Length - dDist2);
                }
                else
                {
                    cP2 = cPointsInt[1];
                }
                AnpLine cLineV = new AnpLine(cP1, cP2);
                cVincles.Add(cLineV);

                cPointsS.Add(cP1);
                cPointsE.Add(cP2);
            }

        }
    }
}
