/*
 * Brings survey points in from an external total station program, writes point lists out as text,
 * thins dense point groups and offers small plan-geometry helpers. Import runs the configured
 * executable, waits for it, then reads the coordinate file it left and registers the points as a
 * layer, model, block and group tagged with XData. Decimation starts from the prompting
 * DecimaPunti overload, which collects a rectangle and two thresholds and passes them to the area
 * overload. That overload moves removed points' entities to a hidden layer, replaces the group's
 * point list and draws a report table through DrawTablePointsDec and AddLinePointsDec. Progress
 * goes through the shared Program.AnpProgressBar, and drawing work goes through
 * Program.AnpDocument.
 */
using AnReportsPlug;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Runtime;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;


namespace ZenriTra
{
    partial class AnpPointsMng
    {
        /// <summary>
        /// Exchanges the elements at indexes s and t in place.
        /// </summary>
        private static void swap(ref List<Point3d> arr, Int32 s, Int32 t)
        {
            Point3d aux = arr[s];
            arr[s] = arr[t];
            arr[t] = aux;
        }
        /// <summary>
        /// Compares the bearings from p1 to p2 and from p1 to p3, as measured by findAngle. It
        /// returns true when the bearing to p2 lies counterclockwise of the bearing to p3 by more
        /// than 0 and at most 180 degrees, with wrap-around past 360 handled by the difference
        /// tests. For example, p1 = (0,0), p2 = (0,1) and p3 = (1,0) give 180 and 90, so the result
        /// is true. Equal bearings give false.
        /// </summary>
        public static bool CCW(Point3d p1, Point3d p2, Point3d p3)
        {
            double angle1 = findAngle(p1.X, p1.Y, p2.X, p2.Y);
            double angle2 = findAngle(p1.X, p1.Y, p3.X, p3.Y);

            if (angle1 > angle2)
            {
                if (angle1 - angle2 > 180)
                    return false;
                else
                    return true;
            }
            else if (angle1 < angle2)
            {
                if (angle2 - angle1 > 180)
                    return true;
                else
                    return false;
            }
            return false;
        }
        /// <summary>
        /// Returns a bearing in degrees within [0, 360), counted counterclockwise from the downward
        /// (negative Y) direction: +X gives 90, +Y gives 180 and -X gives 270. Coincident points
        /// give 0.
        /// </summary>
        public static double findAngle(double x1, double y1, double x2, double y2)
        {
            double dx = (x2 - x1);
            double dy = (y2 - y1);

            if (dx == 0 && dy == 0)
            {
                return 0;
            }

            // Converts to degrees using 180 / 3.141592. When dx is 0 the division gives plus or
            // minus infinity, and Atan maps that to plus or minus 90.
            double ret = Math.Atan(dy / dx) * (180 / 3.141592);

            // Offsets Atan's (-90, 90) range by quadrant. For example, dx = -1 and dy = 1 gives
            // Atan = -45, and 270 - 45 = 225.
            if (dx >= 0 && dy >= 0)
            {
                ret = 90 + ret;
            }
            else if (dx >= 0 && dy < 0)
            {
                ret = 90 + ret;
            }
            else if (dx < 0 && dy > 0)
            {
                ret = 270 + ret;
            }
            else if (dx < 0 && dy <= 0)
            {
                ret = 270 + ret;
            }

            return ret;
        }
        /// <summary>
        /// Finds a convex hull by gift wrapping in plan (X/Y only). The walk starts at the leftmost
        /// point and repeatedly picks the candidate that has no other unused candidate to its
        /// right. It ends when it comes back to the start, and writes the hull points to cPointsOut
        /// in walk order.
        /// </summary>
        public void convexHull(List<Point3d> X, bool onEdge, bool bDraw, ref List<Point3d> cPointsOut)
        {
            cPointsOut = new List<Point3d>();

            int n = X.Count;
            int p = 0;
            bool[] used = new bool[n];
            int endpoint;
            List<int> hullOrder = new List<int>();

            // A point with the smallest X always lies on the hull. With ties, the earliest index
            // is kept.
            for (int i = 1; i < n; i++)
            {
                if (X[i].X < X[p].X)
                {
                    p = i;
                }
            }
            // The start point is not marked used, so it stays a candidate and the walk can close
            // on it.
            endpoint = p;
            do
            {
                hullOrder.Add(p);
                int r = -1;
                double longdist = 0;

                // Only unused points other than p are candidates. The first of them seeds r.
                for (int i = 0; i < n; i++)
                {
                    if (i != p && !used[i])
                    {
                        if (r == -1)
                        {
                            r = i;
                        }

                        // The turn test is the cross product of the offsets from p, and the
                        // distance is the squared plan distance from p.
                        double f = (X[r].X - X[p].X) * (X[i].Y - X[p].Y) - (X[r].Y - X[p].Y) * (X[i].X - X[p].X);
                        double dist = (X[i].X - X[p].X) * (X[i].X - X[p].X) + (X[i].Y - X[p].Y) * (X[i].Y - X[p].Y);

                        // A negative cross product means i lies right of the line p→r, so i
                        // becomes the new choice.
                        if (f < 0)
                        {
                            r = i;
                            longdist = dist;
                        }
                        else if (f == 0)
                        {
                            // Collinear candidates replace the current choice when they are nearer
                            // (onEdge) or farther (otherwise) than longdist.
                            if (onEdge && dist < longdist)
                            {
                                longdist = dist;
                                r = i;
                            }
                            else if (!onEdge && dist > longdist)
                            {
                                longdist = dist;
                                r = i;
                            }
                        }
                    }
                }
                p = r;
                // Marking the chosen point keeps it from being picked again. The start point is
                // marked only when the walk returns to it, which ends the loop.
                used[p] = true;

            } while (endpoint != p);

            // The output follows walk order, so the drawn polyline joins the hull points in turn.
            foreach (int i in hullOrder) 
            {
                if (used[i]) 
                {
                    cPointsOut.Add(X[i]);
                }
            }

            if (bDraw)
            {
                AnpPromptMng.DrawPolyline3D(cPointsOut, "", false);
            }
        }

        /// <summary>
        /// Importazione da file di punti misurati da Total Station.
        /// </summary>
        internal void ImportPointsFromTotalStation(String csGroupName, bool bIsFromFile)
        {
            // Check sul file eseguibile.
            String TotalStationExePath = AnpCommon.TotalStationExePath;
            // With no executable path configured, the import ends silently. A configured but
            // missing file produces a message.
            if (String.IsNullOrEmpty(TotalStationExePath)) 
            {
                return;
            }
            if (!File.Exists(TotalStationExePath)) 
            {
                MessageBox.Show(ZenriTra.Properties.AnpCustomResource.msgNotFind + TotalStationExePath + ZenriTra.Properties.AnpCustomResource.msgNotFind, "");
                return;
            }

            // Clean file
            if (File.Exists(AnpCommon.CoordFilePath))
                File.Delete(AnpCommon.CoordFilePath);

            if (File.Exists(AnpCommon.CoordWgs84FilePath))
                File.Delete(AnpCommon.CoordWgs84FilePath);

            // Esecuzione
            String args = "";
            if (bIsFromFile)
                args = " " + '"' + "IMPORTPROJ" + '"';

            // Create process with arguments 
            ProcessStartInfo p = new ProcessStartInfo();
            p.FileName = TotalStationExePath;
            // The quoted local folder path is the first argument. The quoted IMPORTPROJ switch is
            // appended only when bIsFromFile is set.
            p.Arguments = '"' + AnpCommon.LocalMelbelixFolderPath + '"' + args;

            // Start process 
            using (Process proc = Process.Start(p)) 
            {
                // Blocks until the external program closes, so its output files are complete
                // before they are read.
                proc.WaitForExit();
            }

            string LayerName = AnpCommon.LayerPunti + "_" + csGroupName;

            List<AcadEntity> cEntitiesOut = new List<AcadEntity>();
            List<AnpPoint> cPointsOut = new List<AnpPoint>();

            String fileXYZ = "";
            // The WGS84 coordinate file takes precedence over the plain coordinate file. If
            // neither exists, nothing is created.
            if (File.Exists(AnpCommon.CoordWgs84FilePath))
                fileXYZ = AnpCommon.CoordWgs84FilePath;
            else if (File.Exists(AnpCommon.CoordFilePath))
                fileXYZ = AnpCommon.CoordFilePath;
            else
                return;

            List<Point3d> oHullPoints = new List<Point3d>();
            // Reads the file with the "PENZD" layout string and the '|' separator onto the group's
            // layer, filling cEntitiesOut with the drawn entities and cPointsOut with the point
            // data.
            ImportFile(LayerName, fileXYZ, "PENZD", '|', csGroupName, 1, 1000, true, false, oHullPoints, 1, out _, ref cEntitiesOut, ref cPointsOut, out _);

            AnpLayerMng.GetLayerFromName(LayerName, out AnpLayer cLayer);

            List<AnpLayer> vLayers = new List<AnpLayer>();
            vLayers.Add(cLayer);
            AnpModelMng.CreateModel(csGroupName, vLayers);

            // A random suffix from 0 to 999 makes it likely that repeated imports of the same
            // group name get distinct block names, though a repeat of the same suffix is still
            // possible.
            int nRnd = new Random().Next(1000);

            ObjectId cIdBlock;
            if (AnpBlockMng.CreateBlock("ANP_GROUPPOINTS_" + csGroupName + "_" + nRnd.ToString(), out cIdBlock))
            {
                AnpGroupPoints cGrPointsOut = new AnpGroupPoints(cIdBlock, csGroupName);
                cGrPointsOut.Points = cPointsOut;
                Program.AnpDocument.Database.GroupPointsList.Add(cGrPointsOut);
            }

            AnpGroupMng.CreateGroup(csGroupName, cEntitiesOut);

            // The block's XData records the group name and, below, the group's handle, so the
            // group can be reached from the block.
            Program.AnpDocument.Database.SetXData(
                                cIdBlock,
                                AnpCommon.AppXDataName,
                                "ANP_GROUPPOINTS_NAME",
                                csGroupName);

            AcadGroup oAcadGroup = AnpGroupMng.CreateGroup(csGroupName, cEntitiesOut);
            ObjectId cIdGroup = new ObjectId(new IntPtr(oAcadGroup.ObjectID));
            string csGroupHandle = cIdGroup.Handle.Value.ToString();

            Program.AnpDocument.Database.SetXData(
                                cIdBlock,
                                AnpCommon.AppXDataName,
                                "ANP_GROUPPOINTS_GPID",
                                csGroupHandle);

            Program.AnpDocument.Database.SetXData(
                                cIdBlock,
                                AnpCommon.AppXDataName,
                                "ANP_GROUPPOINTS_HTEXT",
                                "1");

            Program.AnpDocument.Database.SetXData(
                                cIdBlock,
                                AnpCommon.AppXDataName,
                                "ANP_GROUPPOINTS_STEXT",
                                "1");

            Program.AnpDocument.Database.SetXData(
                                cIdBlock,
                                AnpCommon.AppXDataName,
                                "ANP_GROUPPOINTS_COLORINDEX",
                                "1");

            Program.AnpDocument.Database.SetXData(
                                cIdBlock,
                                AnpCommon.AppXDataName,
                                "ANP_GROUPPOINTS_DRAWNOMI",
                                "1");

            Program.AnpDocument.Database.SetXData(
                                cIdBlock,
                                AnpCommon.AppXDataName,
                                "ANP_GROUPPOINTS_DRAWQUOTE",
                                "0");
        }

        /// <summary>
        /// Salvataggio dei punti su file.
        /// </summary>
        internal static void SaveFileXYZ(List<AnpPoint> cPointsList, String csFilePath, bool bWGS = false)
        {
            // For WGS output, a zone with a nonzero SRID must be loaded. The transformation from
            // that SRID to WGS84 is set up once, before any line is written.
            if (bWGS)
            {
                int nSrid;
                if (!AnpPromptMng.ZoneLoad(out nSrid, true) || nSrid == 0)
                {
                    MessageBox.Show("It is not possible to proceed. Try to define a valid ZONE.");
                    return;
                }

                AnpPromptMng.ExportSetEnvironment(nSrid, AnpPromptMng.WGS84_EPSG);
            }

            TextWriter oSw = new StreamWriter(csFilePath);
            String cs = "";
            foreach (AnpPoint cPoint in cPointsList)
            {
                cs = "";
                // Each field is added only when present, so the number of columns can differ from
                // line to line. For example, name P1 at (10, 20, 5) with no comment or code writes
                // "P1,10.000,20.000,5.000" in a culture using '.' as its decimal separator.
                if (!String.IsNullOrEmpty(cPoint.Name))
                {
                    cs = cPoint.Name + ",";
                }

                if (bWGS)
                {
                    double dx;
                    double dy;
                    // The transformed Y is written before the transformed X, each with 7 decimals,
                    // while Z keeps 3 decimals.
                    AnGdalNet.AnGdalNet.ApplyTrasform(cPoint.Point.X, cPoint.Point.Y, out dx, out dy);

                    cs = cs + dy.ToString("n7") + ",";
                    cs = cs + dx.ToString("n7") + ",";
                    cs += cPoint.Point.Z.ToString("n3");
                }
                else
                {
                    cs = cs + cPoint.Point.X.ToString("n3") + ",";
                    cs = cs + cPoint.Point.Y.ToString("n3") + ",";
                    cs += cPoint.Point.Z.ToString("n3");
                }
                if (!String.IsNullOrEmpty(cPoint.Commento))
                {
                    cs = cs + "," + cPoint.Commento;
                }
                if (!String.IsNullOrEmpty(cPoint.Codice))
                {
                    cs = cs + "," + cPoint.Codice;
                }

                oSw.WriteLine(cs);
            }
            oSw.Close();
        }

        internal static bool ExportUserFormat(List<AnpPoint> cPoints, String csFilePath)
        {
            // The separator comes from the user's settings. An empty value aborts with false, and
            // any value longer than one character is replaced by a single space.
            String csSep = Settings.Default.g_csFormatoInputSep;
            if (String.IsNullOrEmpty(csSep))
            {
                return false;
            }
            if (csSep.Length > 1)
            {
                csSep = " ";
            }
            // Column names are the comma-separated entries of the settings string. Each row
            // follows their order.
            String[] cCol = Settings.Default.g_csFormatoInputColonne.Split(',');
            if (cCol.Length == 0)
            {
                return false;
            }
            bool gArrot = Settings.Default.g_bFormatoArrot;
            int gCifre = Settings.Default.g_nFormatoCifre;
            String ct = "";
            foreach (AnpPoint cPoint in cPoints)
            {
                String d = "";
                // Recognised names are Nome, Est, Nord, Quota and Commento. Any other entry writes
                // an empty field, and every field, including the last, is followed by the
                // separator. For example, columns "Nome,Est,Quota" with separator ";" and rounding
                // to 2 digits turn P1 at (10.5, 20, 3.456) into "P1;10.50;3.46;".
                foreach (String c in cCol)
                {
                    if (c == "Nome")
                    {
                        d += cPoint.Name + csSep;
                    }
                    else if (c == "Est")
                    {
                        if (gArrot)
                        {
                            // With rounding on, the "f" format with gCifre digits fixes the number
                            // of decimals. Otherwise the default ToString output is used.
                            d += cPoint.Point.X.ToString("f" + gCifre.ToString()) + csSep;
                        }
                        else
                        {
                            d += cPoint.Point.X.ToString() + csSep;
                        }
                    }
                    else if (c == "Nord")
                    {
                        if (gArrot)
                        {
                            d += cPoint.Point.Y.ToString("f" + gCifre.ToString()) + csSep;
                        }
                        else
                        {
                            d += cPoint.Point.Y.ToString() + csSep;
                        }
                    }
                    else if (c == "Quota")
                    {
                        if (gArrot)
                        {
                            d += cPoint.Point.Z.ToString("f" + gCifre.ToString()) + csSep;
                        }
                        else
                        {
                            d += cPoint.Point.Z.ToString() + csSep;
                        }
                    }
                    else if (c == "Commento")
                    {
                        d += cPoint.Commento + csSep;
                    }
                    else
                    {
                        d += csSep;
                    }
                }
                ct = ct + d + "\r\n";
            }
            // The whole text is built in memory and written in one call.
            TextWriter oSw = new StreamWriter(csFilePath);
            oSw.Write(ct);
            oSw.Flush();
            oSw.Close();
            return true;
        }

        #region Decimazione
        /// <summary>
        /// Decimazione singola del punto.
        /// </summary>
        internal static void DecimaPunti(AnpGroupPoints cGrPoints)
        {
            // The group's points are refreshed from its layer before the user is asked for the
            // area.
            AnpPointsMng cPointMng = new AnpPointsMng();
            cPointMng.GetPointsFromLayer(ref cGrPoints);

            Point3d cPoint1;
            int nRes = AnpPromptMng.SelectPoint(out cPoint1, ZenriTra.Properties.AnpCustomResource.msgDaPunto);
            // A nonzero result from either corner prompt cancels the operation.
            if (nRes != 0)
            {
                return;
            }

            Point3d cPoint2;
            nRes = AnpPromptMng.SelectCorner(ZenriTra.Properties.AnpCustomResource.msgAPunto, cPoint1, out cPoint2);
            if (nRes != 0)
            {
                return;
            }

            double dDistMin;
            // Both thresholds default to 0.25. Only a positive result from GetValue cancels.
            nRes = AnpPromptMng.GetValue(0.25, out dDistMin, ZenriTra.Properties.AnpCustomResource.msgDistMin);
            if (nRes > 0)
            {
                return;
            }

            double dDiffQuota;
            nRes = AnpPromptMng.GetValue(0.25, out dDiffQuota, ZenriTra.Properties.AnpCustomResource.msgDifferenzaQuota);
            if (nRes > 0)
            {
                return;
            }

            // The area overload takes the elevation difference before the minimum distance.
            DecimaPunti(cGrPoints, cPoint1, cPoint2, dDiffQuota, dDistMin);
        }

        /// <summary>
        /// Collects, once each, every point that has a later point in the list within dDistMin in
        /// both X and Y (inclusive). Z is ignored. For example, A(0,0), B(0.1,0) and C(5,5) with
        /// dDistMin 0.25 give [A], because only the earlier point of each close pair is collected.
        /// The comparison is quadratic in the number of points.
        /// </summary>
        internal static void GetPointsNear(AnpGroupPoints cGrPoints, double dDistMin, out List<AnpPoint> cPointsDel)
        {
            cPointsDel = new List<AnpPoint>();

            List<AnpPoint> cPoints = new List<AnpPoint>();
            // Works on a copy, so the group's own list is only read.
            cPoints.AddRange(cGrPoints.Points);
            int nPoints = cPoints.Count;

            Program.AnpProgressBar = new AnpProgressBar(ZenriTra.Properties.AnpCustomResource.msgAnalisiPunti, "", true, 1, nPoints);
            Program.AnpProgressBar.Show(Program.MainPalette);

            for (int i = 0; i < nPoints; i++)
            {
                AnpPoint cP = cPoints[i];

                Program.ProgressBarChanged(ZenriTra.Properties.AnpCustomResource.msgPunto + i.ToString() + ZenriTra.Properties.AnpCustomResource.m_msgOf +
                                                       nPoints.ToString(), true, i);

                for (int j = i + 1; j < cPoints.Count; j++)
                {
                    AnpPoint cPOG = cPoints[j];
                    if (cPOG == cP)
                    {
                        continue;
                    }
                    if (Math.Abs(cP.Point.X - cPOG.Point.X) > dDistMin)
                    {
                        continue;
                    }
                    if (Math.Abs(cP.Point.Y - cPOG.Point.Y) > dDistMin)
                    {
                        continue;
                    }

                    // Checks for an earlier insertion by scanning cPointsDel, so a point close to
                    // several later points is added once.
                    if ((from p in cPointsDel where p == cP select p).Count() == 0)
                    {
                        cPointsDel.Add(cP);
                    }
                }
            }

            Program.AnpProgressBar.Close();
        }

        /// <summary>
        /// Decimazione multipla dei punti per area.
        /// </summary>
        internal static void DecimaPunti(AnpGroupPoints cGrPoints, Point3d cPoint1, Point3d cPoint2, double dDiffQuota, double dDistMin)
        {
            ObjectId TempLayerId;
            // Removed points are moved to this hidden layer rather than erased.
            String LayerDelete = AnpCommon.LayerPunti + "_" + cGrPoints.Name.ToUpper() + Properties.AnpCustomResource.LayerHidden;
            AnpLayerMng.Create(LayerDelete, true, null, true, out TempLayerId);
            AnpLayerMng.Modify(LayerDelete, false, false, null, true);

            // The two corners may be given in any order. Min and max values normalise them into a
            // rectangle.
            double minX = Math.Min(cPoint1.X, cPoint2.X);
            double maxX = Math.Max(cPoint1.X, cPoint2.X);
            double minY = Math.Min(cPoint1.Y, cPoint2.Y);
            double maxY = Math.Max(cPoint1.Y, cPoint2.Y);

            double w = maxX - minX;
            double h = maxY - minY;

            // The area is split into 20-unit cells. Cell counts are rounded up with a minimum of 1.
            // For example, a width of 45 gives 3 columns covering 60 units, so the grid covers
            // the whole area.
            double dDSize = 20;

            int ix = (int)Math.Ceiling(w / dDSize);
            if (ix == 0) ix = 1;
            int iy = (int)Math.Ceiling(h / dDSize);
            if (iy == 0) iy = 1;

            List<AnpPoint> cPoints = cGrPoints.Points;

            // Leaves before the progress bar and undo mark are created. The hidden layer has
            // already been made at this point.
            if (cPoints.Count == 0)
                return;

            Program.AnpProgressBar = new AnpProgressBar(ZenriTra.Properties.AnpCustomResource.msgDecimPunti, "", true, 1, ix);
            Program.AnpProgressBar.Show(Program.MainPalette);
            Program.ProgressBarChanged(ZenriTra.Properties.AnpCustomResource.msgDecimPuntiRun, true, ix);

            Program.AnpDocument.ActiveAcadDocument.StartUndoMark();

            // Counts points before duplicate removal, so the reported figures include exact
            // duplicates.
            int dPointStart = cPoints.Count;
            bool bOnlyCalc = false;
            // Only the first point is checked. A null ObjectId there means the points have no
            // drawing entities, so no entities are moved and the group is redrawn at the end.
            if (cPoints[0].ObjectId == ObjectId.Null)
                bOnlyCalc = true;

            using (Program.AnpDocument.ActiveDocument.LockDocument())
            {

                List<AnpPoint> cDecimatePoints = new List<AnpPoint>();

                // REMOVE DUPLICATE
                var customComparer = new AnpPointDistMinComparer();
                customComparer.m_dDiffQuota = 0.001;
                customComparer.m_dDistMin = 0.001;
                // Keeps one point from each set that the comparer treats as equal within 0.001.
                // Distinct keeps the first occurrence.
                cPoints = cGrPoints.Points.Distinct(customComparer).ToList();

                // CHECK DROP POINTS TO DELETE
                List<AnpPoint> cDropPoints = cGrPoints.Points.Except(cPoints, new AnpPointObjectIdToComparer()).ToList();
                foreach (AnpPoint cDP in cDropPoints)
                {
                    if (!bOnlyCalc)
                    {
                        AnpPromptMng.SetLayerEntity(cDP.ObjectId, LayerDelete);
                    }
                }

                for (int i = 0; i < ix; i++)
                {
                    Program.ProgressBarChanged(ZenriTra.Properties.AnpCustomResource.msgLetturaPunti, false, i);
                    // Columns run from minX to the right, and rows run from maxY downward. Each
                    // cell spans dDSize in both directions.
                    double x1 = minX + (dDSize * i);
                    for (int j = 0; j < iy; j++)
                    {
                        double y1 = maxY - (dDSize * j);

                        // Crea rettangolo
                        List<Point3d> cBufferPline = new List<Point3d>();

                        // The cell's corners in order: bottom-left, bottom-right, top-right,
                        // top-left.
                        Point3d cPS1 = new Point3d(x1, y1 - dDSize, 0);
                        Point3d cPS2 = new Point3d(x1 + dDSize, y1 - dDSize, 0);
                        Point3d cPS3 = new Point3d(x1 + dDSize, y1, 0);
                        Point3d cPS4 = new Point3d(x1, y1, 0);

                        cBufferPline.Add(cPS1);
                        cBufferPline.Add(cPS2);
                        cBufferPline.Add(cPS3);
                        cBufferPline.Add(cPS4);

                        List<AnpPoint> cNotInBufferPoints = new List<AnpPoint>();
                        List<AnpPoint> cInBufferPoints = new List<AnpPoint>();

                        // Controlla quali punti sono dentro
                        foreach (AnpPoint cApp in cPoints)
                        {
                            if (AnpUtil.PointInPolygon(cApp.Point, cBufferPline))
                            {
                                cInBufferPoints.Add(cApp);
                            }
                            else
                            {
                                cNotInBufferPoints.Add(cApp);
                            }
                        }
                        // Points claimed by a cell leave the working list, so each point is
                        // handled by at most one cell and later cells scan fewer points. Any point
                        // that no cell claims is kept unchanged.
                        cPoints = cNotInBufferPoints;

                        if (cInBufferPoints.Count == 0)
                        {
                            continue;
                        }

                        // For each remaining point, every other point within dDiffQuota in Z and
                        // strictly within dDistMin in X and Y is removed. The test is symmetric,
                        // so any survivor close to an earlier survivor was already removed, and
                        // removals only happen after index k. For example, with 0.25/0.25,
                        // A(0,0,0), B(0.1,0.1,0.1) and C(0.2,0,0) keep only A.
                        for (int k = 0; k < cInBufferPoints.Count; k++)
                        {
                            List<AnpPoint> cDeletePointsList;
                            cDeletePointsList = new List<AnpPoint>();

                            AnpPoint cAppToCheck = cInBufferPoints[k];
                            for (int kk = 0; kk < cInBufferPoints.Count; kk++)
                            {
                                AnpPoint cAppCheck = cInBufferPoints[kk];
                                if (cAppCheck == cAppToCheck)
                                    continue;

                                if (Math.Abs(cAppToCheck.Point.Z - cAppCheck.Point.Z) < dDiffQuota)
                                {
                                    if (Math.Abs(cAppToCheck.Point.X - cAppCheck.Point.X) < dDistMin)
                                    {
                                        if (Math.Abs(cAppToCheck.Point.Y - cAppCheck.Point.Y) < dDistMin)
                                        {
                                            cDeletePointsList.Add(cAppCheck);
                                        }
                                    }
                                }
                            }
                            // Cancella tutti i punti che rientrano nelle misure date rispetto al cAppToCheck
                            foreach (AnpPoint cDP in cDeletePointsList)
                            {
                                cInBufferPoints.Remove(cDP);
                                if (!bOnlyCalc)
                                {
                                    AnpPromptMng.SetLayerEntity(cDP.ObjectId, LayerDelete);
                                }
                            }
                        }

                        // What survives in the cell is kept. Points outside every cell are
                        // appended after the loops.
                        cDecimatePoints.AddRange(cInBufferPoints);
                    }
                }

                cDecimatePoints.AddRange(cPoints);
                // The group's point list is replaced by the survivors.
                cGrPoints.Points = cDecimatePoints;
                cPoints.Clear();

                if (bOnlyCalc)
                {
                    // Points without entities are drawn again from the reduced list.
                    ReDrawPoints(cGrPoints, cDecimatePoints);
                }
                
                // Points dropped as exact duplicates or by the thresholds count as hidden. For
                // example, 200 points reduced to 150 gives 50 hidden and 25 %.
                int nPointsDel = dPointStart - cDecimatePoints.Count;
                // Integer conversion truncates, so 1 hidden point out of 3 gives 33.
                int nPerc = (int)(((double)nPointsDel / (double)dPointStart) * 100);

                // The report table is placed at the first picked corner.
                DrawTablePointsDec(cGrPoints.Name, cPoint1, dDistMin, dDiffQuota, nPointsDel, nPerc);

                AnpPromptMng.EditorWriteMessage(ZenriTra.Properties.AnpCustomResource.msgPuntiNascosti + nPointsDel.ToString());
                AnpPromptMng.EditorWriteMessage(ZenriTra.Properties.AnpCustomResource.msgPercDec + nPerc.ToString() + " %");
            }

            // The undo mark spans all layer moves, so a single undo restores them. It closes after
            // the document lock is released.
            Program.AnpDocument.ActiveAcadDocument.EndUndoMark();
            Program.AnpProgressBar.Close();
        }

        /// <summary>
        /// Returns, in their original order, the points of cPointsFind that are == to no point in
        /// cPointsDel. Repeated entries in cPointsFind are each kept. The work grows with the
        /// product of the two counts.
        /// </summary>
        private static List<AnpPoint> GetExceptPoints(List<AnpPoint> cPointsFind, List<AnpPoint> cPointsDel)
        {
            List<AnpPoint> cOut = new List<AnpPoint>();
            foreach (AnpPoint cPoint in cPointsFind)
            {
                Boolean bFind = false;
                foreach (AnpPoint cP in cPointsDel)
                {
                    if (cPoint == cP)
                    {
                        bFind = true;
                        break;
                    }
                }
                if (!bFind)
                    cOut.Add(cPoint);
            }
            return cOut;
        }

        private static void DrawTablePointsDec(String csGroupName, Point3d cPointPlot, double dDistMin, double dDiffQuota, int nPointsDel, int nPerc)
        {
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            {
                // Works on the active document's model space, opened for write inside a
                // transaction that is committed at the end.
                Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
                using (Transaction transaction = db.TransactionManager.StartTransaction())
                {
                    BlockTable table = (BlockTable)transaction.GetObject(db.BlockTableId, OpenMode.ForRead);
                    BlockTableRecord btr = (BlockTableRecord)transaction.GetObject(table[BlockTableRecord.ModelSpace],
                                                                                                OpenMode.ForWrite);
                    // All report text uses color index 1 with the ByLayer color method.
                    Color cOrange = Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByLayer, 1);

                    double dHeightText = 1.7;

                    int nCols = 2;
                    int nRows = 5;
                    // Title row and four rows of title and value.
                    Table cT = AnpPromptMng.InsertTable(cPointPlot, "", nRows, nCols,
                                                                2, 25, btr, db);

                    // Right-aligns the rows of the type of row 1 and widens the title column to
                    // 50.
                    RowType cRT = cT.RowType(1);
                    cT.SetAlignment(CellAlignment.MiddleRight, (int) cRT);
                    cT.SetColumnWidth(0, 50);

                    // The title cell is centred with text height 3, taller than the 1.7 used for
                    // the other rows.
                    cT.SetAlignment(0, 0, CellAlignment.MiddleCenter);
                    cT.SetContentColor(0, 0, cOrange);
                    cT.SetTextHeight(0, 0, 3);
                    cT.SetMargin(0, 0, CellMargins.Top, 1);
                    cT.SetMargin(0, 0, CellMargins.Bottom, 1);
                    cT.SetValue(0, 0, ZenriTra.Properties.AnpCustomResource.msgDecimationReport + csGroupName);

                    // Distances are written with two decimals. For example, 0.25 becomes "0.25".
                    AddLinePointsDec(cT, cOrange, dHeightText, ZenriTra.Properties.AnpCustomResource.msgMinimumDist, dDistMin.ToString("f2"), 1);
                    AddLinePointsDec(cT, cOrange, dHeightText, ZenriTra.Properties.AnpCustomResource.msgElevDif, dDiffQuota.ToString("f2"), 2);
                    AddLinePointsDec(cT, cOrange, dHeightText, ZenriTra.Properties.AnpCustomResource.msgNumPointHidden, nPointsDel.ToString(), 3);
                    AddLinePointsDec(cT, cOrange, dHeightText, ZenriTra.Properties.AnpCustomResource.msgDecPerc, nPerc.ToString() + " %", 4);

                    transaction.Commit();
                }
            }
        }

        /// <summary>
        /// Fills one table row: the title left-aligned in column 0 and the value centred in column
        /// 1, both with the same color, text height and 1-unit top and bottom margins. nRow must be
        /// an existing row, 1 to 4 in the report table.
        /// </summary>
        private static void AddLinePointsDec(Table cT, Color cColorR, double dHeightText, String csTitle, String csValue, int nRow)
        {
            cT.SetAlignment(nRow, 0, CellAlignment.MiddleLeft);
            cT.SetContentColor(nRow, 0, cColorR);
            cT.SetTextHeight(nRow, 0, dHeightText);
            cT.SetMargin(nRow, 0, CellMargins.Top, 1);
            cT.SetMargin(nRow, 0, CellMargins.Bottom, 1);
            cT.SetValue(nRow, 0, csTitle);

            cT.SetAlignment(nRow, 1, CellAlignment.MiddleCenter);
            cT.SetContentColor(nRow, 1, cColorR);
            cT.SetTextHeight(nRow, 1, dHeightText);
            cT.SetMargin(nRow, 1, CellMargins.Top, 1);
            cT.SetMargin(nRow, 1, CellMargins.Bottom, 1);
            cT.SetValue(nRow, 1, csValue);
        }
        #endregion

        /// <summary>
        /// Reads each id as a DBPoint and returns the positions in the same order as the ids.
        /// Returns true whenever it finishes.
        /// </summary>
        public static bool GetPoints(List<ObjectId> cIds, out List<Point3d> cOutPoints)
        {
            cOutPoints = new List<Point3d>();
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            using (doc.LockDocument())
            {
                using (Transaction transaction = doc.Database.TransactionManager.StartTransaction())
                {
                    foreach (ObjectId z in cIds)
                    {
                        DBPoint cP = transaction.GetObject(z, OpenMode.ForRead) as DBPoint;
                        cOutPoints.Add(cP.Position);
                    }

                    transaction.Commit();
                }
            }

            return true;
        }

        /// <summary>
        /// Builds a new list, leaving the input unchanged. For example, Z 10 with offset -1.5
        /// becomes 8.5.
        /// </summary>
        public static List<Point3d> ApplyOffsetZ(List<Point3d> cOutPoints, double cOffset)
        {
            List<Point3d> cOut = new List<Point3d>();
            foreach (Point3d cP in cOutPoints)
            {
                Point3d cPP = new Point3d(cP.X, cP.Y, cP.Z + cOffset);
                cOut.Add(cPP);
            }
            return cOut;
        }

        /// <summary>
        /// Returns the arithmetic mean of the points, or the origin for an empty list. For example,
        /// (0,0,0) and (2,4,6) give (1,2,3).
        /// </summary>
        public static Point3d GetBary(List<Point3d> cOutPoints)
        {
            if (cOutPoints.Count == 0)
                return Point3d.Origin;

            double dX = 0;
            double dY = 0;
            double dZ = 0;
            for (int i = 0; i < cOutPoints.Count; i++)
            {
                dX += cOutPoints[i].X;
                dY += cOutPoints[i].Y;
                dZ += cOutPoints[i].Z;
            }
            dX = dX / cOutPoints.Count;
            dY = dY / cOutPoints.Count;
            dZ = dZ / cOutPoints.Count;

            return new Point3d(dX, dY, dZ);
        }

    }
}
