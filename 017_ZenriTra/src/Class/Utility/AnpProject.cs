/*
 * Runs interactive AutoCAD commands that work on drawing points and on rectangular frame panels.
 * DoProjectOntoPlane and DoAlignPoints first prompt for an axis and a set of POINT entities. They
 * keep the points that lie within a configured distance of a vertical plane or of a segment, let
 * the user confirm them in AnpPointsProjectDlg and then draw them. In project mode the points are
 * joined into polylines by code; in abacus mode they are passed to AbacusProc, which is later
 * inserted as an abacus. DoCreateFrame splits a selected polyline's extents into rows and columns
 * of closed panel polylines tagged with ANP_ABAC_FRAME xdata, and DoRender, DoReport and DoLabel
 * collect the tagged panels inside a chosen boundary and hand them to AbacFrameMng. The F-prefixed
 * fields hold the shared layout state: each layout pass sets FLeft, FPntRif, FElev, FLastW and
 * FCurW before it calls FDraw.
 */
using ZenriTra;
using ZenriTra.Dialogs.Punti;
using ZenriTra.Properties;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace ZenriTra.Class.Utility
{
    /// <summary>
    /// Keeps per-instance state between commands: the frame layout fields and the AbacusProc
    /// instance persist on the object, so values changed by one call carry into the next call on
    /// the same instance.
    /// </summary>
    public class AnpProject
    {
        /// <summary>
        /// Picks which edge DoInsetFrame moves inward: left, right, up and down each inset only
        /// that edge of the extents, while center insets both the top and the bottom edges.
        /// </summary>
        public enum FrameInset
        {
            center = 0,
            left = 1,
            right = 2,
            up = 3,
            down = 4
        }

        /// <summary>
        /// eAbacus sends each numbered projected point to AbacusProc.Process, while eProject joins
        /// the points into polylines according to their code.
        /// </summary>
        public enum Mode
        {
            eAbacus = 0,
            eProject = 1
        }

        /// <summary>
        /// Colour passed when LayerCounturs is created by DoInsetFrame and DoCreateFrame.
        /// </summary>
        private short ColCountur = 111;
        /// <summary>
        /// Points whose code starts with C, ordered by NumPoint; rebuilt by DoProjectOntoPlane and
        /// by DoClassify.
        /// </summary>
        private List<AnpPoint> ContoursPoints;
        /// <summary>
        /// True when panels are laid out from the left edge of the extents toward +X, false when
        /// they run from the right edge toward -X.
        /// </summary>
        private bool FLeft;
        /// <summary>
        /// Far offset, along the frame width from FPntRif, of the panel FDraw draws next; FDraw
        /// adds FSpace to it after drawing.
        /// </summary>
        private double FCurW;
        /// <summary>
        /// Near offset of the panel FDraw draws next, normally the previous value of FCurW.
        /// </summary>
        private double FLastW;
        /// <summary>
        /// Bottom corner on the chosen side of the frame extents; DoInsertBlk also reuses it as the
        /// picked insertion point.
        /// </summary>
        private Point3d FPntRif;
        /// <summary>
        /// Width of the selected polyline's extents less FTolEnd.
        /// </summary>
        private double FrameW;
        private double FrameH;
        /// <summary>
        /// Subtracted from the extents width; this class never assigns it, so it stays zero.
        /// </summary>
        private double FTolEnd;
        /// <summary>
        /// Narrowest remainder FCheckStep accepts before it merges or stretches a panel.
        /// </summary>
        private double FMinPan = 0.35;
        /// <summary>
        /// Height of the bottom and top panel rows; DoCreateFrame overwrites it for low frames and
        /// never restores it.
        /// </summary>
        private double FPanelElev = 1.2;
        /// <summary>
        /// Height of the panel FDraw draws next.
        /// </summary>
        private double FElev = 1.2;
        private double FStep = 1.2;
        private double FStep2 = 0.6;
        /// <summary>
        /// Gap between neighbouring panels; half of it is left at each outer edge of the frame.
        /// </summary>
        private double FSpace = 0.005;
        private string LayerCounturs = "ABAC_POLY";
        private Abacus AbacusProc = new Abacus();
        /// <summary>
        /// Text height for drawn point labels, reloaded from settings at the start of
        /// DoProjectOntoPlane.
        /// </summary>
        private double DrawTextSize = 0.06;

        /// <summary>
        /// Reads the points from GetPointsLibretto and takes the axis from the first two O-coded
        /// points or from two picks. It prompts for POINT entities and a plot point, then keeps the
        /// drawing points near the vertical plane through the axis. Their names and codes come from
        /// the matching GetPointsLibretto points, and each point is converted through
        /// AbacusProc.PlaneSolve. After the dialog is confirmed, the points are drawn per code and
        /// either joined or processed as an abacus. Finally detail polygons are built and the
        /// abacus is inserted at a picked point.
        /// </summary>
        public void DoProjectOntoPlane(Mode eMode)
        {
            DrawTextSize = (double)Settings.Default.g_dSizeTextPrj;

            List<AnpPoint> lstPoints;
            List<AnpPoint> lstPointsPoly1 = new List<AnpPoint>();

            AnpPointsMng.GetPointsLibretto(out lstPoints);
            ContoursPoints = new List<AnpPoint>();
            foreach (AnpPoint cPoint in lstPoints)
            {
                // Only the first character of the upper-cased code is tested, so "c12" and "C12"
                // both count as contour points.
                string sCode = cPoint.Codice.ToUpper();
                if (!string.IsNullOrEmpty(sCode))
                {
                    if (sCode[0] == 'C')
                    {
                        ContoursPoints.Add(cPoint);
                    }
                    if (sCode[0] == 'O')
                    {
                        lstPointsPoly1.Add(cPoint);
                    }
                }
            }
            // Sorting by NumPoint makes the two lowest-numbered O points the axis base and
            // direction.
            ContoursPoints = ContoursPoints.OrderBy((AnpPoint o) => o.NumPoint).ToList();
            lstPointsPoly1 = lstPointsPoly1.OrderBy((AnpPoint o) => o.NumPoint).ToList();

            Point3d P1A = Point3d.Origin;
            Point3d P1b = Point3d.Origin;
            // With fewer than two O-coded points the axis is picked by hand; a SelectPoint result
            // above zero ends the command before anything is drawn.
            if (lstPointsPoly1.Count < 2)
            {
                if (AnpPromptMng.SelectPoint(out P1A, Properties.AnpCustomResource.msgSelPuntoBase) > 0)
                {
                    return;
                }
                AbacusProc.Base = P1A;

                if (AnpPromptMng.SelectPoint(out P1b, P1A, Properties.AnpCustomResource.msgSelSecPuntoAsse) > 0)
                {
                    return;
                }
            }
            else
            {
                P1A = lstPointsPoly1[0].Point;
                AbacusProc.Base = P1A;
                P1b = lstPointsPoly1[1].Point;
            }
            // Direction receives the second axis point itself, not a vector.
            AbacusProc.Direction = P1b;

            ObjectId[] idPoints;
            // The command ends if the POINT selection fails or returns no entities.
            if (!AnpPromptMng.GetEntitiesIdByType("POINT", out idPoints))
            {
                return;
            }
            if (idPoints.Length == 0)
            {
                return;
            }

            Point3d cFrameAttack;
            // cFrameAttack is the location given to AbacusProc.Plot, and it is also marked later
            // with a point on the PLANE layer.
            if (AnpPromptMng.SelectPoint(out cFrameAttack, Properties.AnpCustomResource.m_msgSelnewPointDraw) > 0)
            {
                return;
            }
            AbacusProc.Plot = cFrameAttack;

            // Flattening the axis to Z=0 and raising P2A 10 units above P1A makes the plane
            // vertical through the axis; for example, axis (0,0)-(5,0) gives the plane y=0.
            P1A = new Point3d(P1A.X, P1A.Y, 0.0);
            P1b = new Point3d(P1b.X, P1b.Y, 0.0);
            LineSegment3d lineSegment3d = new LineSegment3d(P1A, P1b);
            Point3d P2A = new Point3d(P1A.X, P1A.Y, P1A.Z + 10.0);
            Plane planeRif = new Plane(P1b, P1A, P2A);
            planeRif.ParameterOf(P1A);
            // squareX is the axis length and squareY is always 10, the height of P2A above P1A.
            double squareX = P1A.DistanceTo(P1b);
            double squareY = P1A.DistanceTo(P2A);

            AbacusProc.Plane = planeRif;
            AbacusProc.PlaneX = squareX;
            AbacusProc.PlaneY = squareY;

            List<Point3d> lstPnts = new List<Point3d>();
            foreach (ObjectId idPoint in idPoints)
            {
                AnpPromptMng.GetEntityById(idPoint, out var dbObj);
                // Entities that are not DBPoint are skipped.
                if (dbObj is DBPoint)
                {
                    DBPoint point = dbObj as DBPoint;
                    lstPnts.Add(new Point3d(point.Position.X, point.Position.Y, point.Position.Z));
                }
            }

            AnpUtil.GetViewPortMatrix(out var xMatrix3d, out var yMatrix3d);

            List<AnpPoint> lstProgettoPoints = new List<AnpPoint>();
            List<AnpPoint> lstProgettoPointsFiltered = new List<AnpPoint>();

            // A setting of 0.01 or less falls back to 0.5, so a setting of 0 keeps points up to
            // 0.5 units from the plane.
            double dMaxDistFromPlane = (double)Properties.Settings.Default.g_dMaxDistPrj;
            if (dMaxDistFromPlane <= 0.01)
            {
                dMaxDistFromPlane = 0.5;
            }

            List<string> sTypesCom = new List<string>();

            foreach (Point3d cStPoint in lstPnts)
            {
                // ClosestPointTo gives the foot of the perpendicular, so dist is the point's
                // distance from the plane and cProjetc lies in the plane.
                Point3d cProjetc = planeRif.ClosestPointTo(cStPoint);
                double dist = cProjetc.DistanceTo(cStPoint);
                if (Math.Abs(dist) <= dMaxDistFromPlane)
                {
                    string sName = string.Empty;
                    string sCom = string.Empty;
                    int nNumPoint = 0;

                    // Every GetPointsLibretto point within 0.001 of the drawing point copies its
                    // name, Codice and NumPoint onto a new projected point. The Find on NumPoint
                    // skips any number already collected, so a number is added only once even when
                    // several drawing points sit on it.
                    foreach (AnpPoint apt in lstPoints)
                    {
                        if (lstProgettoPoints.Find((AnpPoint n) => n.NumPoint == apt.NumPoint) == null)
                        {
                            if (apt.Point.DistanceTo(cStPoint) < 0.001)
                            {
                                sName = apt.Name;
                                sCom = apt.Codice;
                                nNumPoint = apt.NumPoint;

                                if (!string.IsNullOrEmpty(sCom))
                                {
                                    sTypesCom.Add(sCom);
                                }

                                AnpPoint ao = new AnpPoint(sName, cProjetc, AnpPointType.MODELPOINT);
                                ao.PointLocal = cStPoint;
                                ao.DiffQuota = dist;
                                ao.Commento = sCom;
                                ao.NumPoint = nNumPoint;

                                lstProgettoPoints.Add(ao);
                            }
                        }
                    }

                    sName = string.Empty;
                    sCom = string.Empty;
                    nNumPoint = 0;

                    // A drawing point with no GetPointsLibretto point within 0.001 is still kept,
                    // with empty name and code and NumPoint 0.
                    if (lstPoints.Find((AnpPoint o) => o.Point.DistanceTo(cStPoint) < 0.001) == null)
                    {
                        AnpPoint cnewp = new AnpPoint(sName, cProjetc, AnpPointType.MODELPOINT);
                        cnewp.PointLocal = cStPoint;
                        cnewp.DiffQuota = dist;
                        cnewp.Commento = sCom;
                        cnewp.NumPoint = nNumPoint;
                        lstProgettoPoints.Add(cnewp);
                    }
                }
            }
            // Duplicates are removed so each code gets one set of layers and is drawn once.
            sTypesCom = sTypesCom.Distinct().ToList();

            Point3d P1APlane = new Point3d(P1A.X, P1A.Y, 0.0);
            foreach (AnpPoint item in lstProgettoPoints)
            {
                // The projected point is converted by AbacusProc.PlaneSolve; its PlanePoint and
                // Quote outputs become the position and QuotaProj, and the first output is
                // discarded.
                AbacusProc.PlaneSolve(item.Point, out _, out var PlanePoint, out var Quote);

                AnpPoint ao = new AnpPoint(item.Name, PlanePoint, AnpPointType.MODELPOINT);
                ao.PointLocal = item.PointLocal;
                ao.DiffQuota = item.DiffQuota;
                ao.QuotaProj = Quote;
                ao.Commento = item.Commento;
                ao.NumPoint = item.NumPoint;
                lstProgettoPointsFiltered.Add(ao);
            }

            List<AcadEntity> lstDrawPoint = new List<AcadEntity>();
            string sCodeLayer = "PLANE";
            string sCodeLayerNomi = "PLANE_NOMI";
            string sCodeLayerLine = "PLANE_LINE";
            string sCodeLayerCom = "PLANE_COMMENTO";
            string sCodeLayerCod = "PLANE_COD";
            AnpLayerMng.Create(sCodeLayer, 2, out var _);
            AnpLayerMng.Create(sCodeLayerNomi, 3, out var _);
            AnpLayerMng.Create(sCodeLayerLine, 4, out var _);
            AnpLayerMng.Create(sCodeLayerCom, 4, out var _);
            AnpLayerMng.Create(sCodeLayerCod, 4, out var _);

            // The PLANE group holds every point from GetPointsLibretto, not only the projected
            // ones. It is added before the dialog, so it stays even if the user cancels.
            AnpGroupPoints cGrp = new AnpGroupPoints(ObjectId.Null, "PLANE");
            cGrp.Points = lstPoints;
            Program.AnpDocument.Database.GroupPointsList.Add(cGrp);

            AnpPointsProjectDlg cPrjDlg = new AnpPointsProjectDlg(lstProgettoPointsFiltered);
            // Any result other than OK ends the command before any point is drawn.
            if (cPrjDlg.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            List<AnpPoint> lstPointType;
            // Each distinct code is drawn on its own PLANE_<code> layer; the matching _NOMI and
            // _COD layers are created alongside it.
            foreach (string sType in sTypesCom)
            {
                string sNameLayer = "PLANE_" + sType;
                AnpLayerMng.Create(sNameLayer, 3, out var _);
                AnpLayerMng.Create(sNameLayer + "_NOMI", 3, out var _);
                AnpLayerMng.Create(sNameLayer + "_COD", 3, out var _);

                lstPointType = new List<AnpPoint>();
                foreach (AnpPoint cProg in lstProgettoPointsFiltered)
                {
                    if (cProg.Commento == sType)
                    {
                        lstPointType.Add(cProg);
                    }
                }
                AnpPointsMng.DrawPoints(lstPointType, sNameLayer, false, true, true, false, false, DrawTextSize, ref lstDrawPoint);
            }

            // Points with an empty code are drawn on PLANE. Their NumPoint is set to 1 first, so
            // the joining loop below does not skip them as unnumbered.
            lstPointType = new List<AnpPoint>();
            foreach (AnpPoint cPlaneProj in lstProgettoPointsFiltered)
            {
                if (string.IsNullOrEmpty(cPlaneProj.Commento))
                {
                    lstPointType.Add(cPlaneProj);
                    cPlaneProj.NumPoint = 1;
                }
            }

            AnpPointsMng.DrawPoints(lstPointType, sCodeLayer, false, true, true, false, false, DrawTextSize, ref lstDrawPoint);
            AnpPointsMng.DrawPoint(sCodeLayer, cFrameAttack, 0);

            List<Point3d> lstA = new List<Point3d>();
            string sPaCom = string.Empty;
            int nPaCom = 0;
            // The loop walks the points in NumPoint order. lstA holds the pending polyline
            // vertices, sPaCom the code of the pending run, and nPaCom counts the points taken by
            // the "2" and "3" branches.
            lstProgettoPointsFiltered = lstProgettoPointsFiltered.OrderBy((AnpPoint o) => o.NumPoint).ToList();
            foreach (AnpPoint cPlaneProj2 in lstProgettoPointsFiltered)
            {
                // Points still at NumPoint 0 are left out of both joining and abacus processing.
                if (cPlaneProj2.NumPoint == 0)
                {
                    continue;
                }
                if (eMode == Mode.eAbacus)
                {
                    AbacusProc.Process(cPlaneProj2);
                    continue;
                }
                string sCurrCom = cPlaneProj2.Commento;
                // An empty previous code with pending points flushes them as a polyline before the
                // current point is handled, unless the point is the second of a "2" pair.
                if (string.IsNullOrEmpty(sPaCom) && lstA.Count > 0 && sCurrCom != "2")
                {
                    DoPlotPoly(lstA, sCodeLayerLine);
                    lstA.Clear();
                }
                // A point coded "1" is drawn alone on PLANE and never joined.
                if (sCurrCom == "1")
                {
                    DoPlotPoint(cPlaneProj2, sCodeLayer);
                    continue;
                }

                // The first "2" is appended and counted, and the next "2" is appended and
                // immediately drawn, so two consecutive "2" points form one segment; sPaCom is not
                // changed by these branches.
                if (sCurrCom == "2")
                {
                    if (sPaCom != sCurrCom && nPaCom == 0)
                    {
                        lstA.Add(cPlaneProj2.Point);
                        nPaCom++;
                        continue;
                    }
                    else if (nPaCom == 1)
                    {
                        lstA.Add(cPlaneProj2.Point);
                        DoPlotPoly(lstA, sCodeLayerLine);
                        lstA.Clear();
                        nPaCom = 0;
                        continue;
                    }
                }
                // A "3" point is appended and counted only while the pending run already has code
                // "3" and the count is zero. With a count of two, the pending vertices are drawn
                // instead. Any other "3" falls through to the general run handling below.
                if (sCurrCom == "3")
                {
                    if (sPaCom == sCurrCom && nPaCom == 0)
                    {
                        lstA.Add(cPlaneProj2.Point);
                        nPaCom++;
                        continue;
                    }
                    else if (nPaCom == 2)
                    {
                        DoPlotPoly(lstA, sCodeLayerLine);
                        lstA.Clear();
                        nPaCom = 0;
                        continue;
                    }
                }
                // General run handling starts a run at the first non-empty code. A change of code
                // draws the pending run and starts a new one. For example, codes A, A, B draw a
                // two-vertex A polyline when B arrives and leave B pending. Points with an empty
                // code while no run is open are not appended.
                if (string.IsNullOrEmpty(sPaCom))
                {
                    sPaCom = sCurrCom;
                }
                if (!string.IsNullOrEmpty(sPaCom))
                {
                    if (sPaCom != sCurrCom && lstA.Count > 0)
                    {
                        DoPlotPoly(lstA, sCodeLayerLine);
                        lstA.Clear();
                        sPaCom = sCurrCom;
                    }
                    lstA.Add(cPlaneProj2.Point);
                }
            }

            // Draws whatever run is still pending; DoPlotPoly ignores fewer than two vertices.
            DoPlotPoly(lstA, sCodeLayerLine);
            lstA.Clear();

            // Flush and Draw run in both modes, although in project mode Process was never called
            // in this method.
            AbacusProc.Flush();
            AbacusProc.Draw();

            // Each master window becomes a window detail polygon carrying its area and length,
            // moved to its centre and closed.
            foreach (AbacWindow window in AbacusProc.Windows)
            {
                if (window.Master)
                {
                    AbacPolygon abacPolygon = new AbacPolygon(new List<Autodesk.AutoCAD.Geometry.Point3d>(window.Points), AbacPolygon.AbacPolyType.eWindow);
                    abacPolygon.Area = window.Area();
                    abacPolygon.Length = window.Length();
                    abacPolygon.MoveAtCenter();
                    abacPolygon.Close();
                    AbacusProc.DetailPolygons.Add(abacPolygon);
                }
            }
            // Each polygon for which IsPlanar is false is copied as a contour detail polygon, with
            // area and length computed by AnpPolylineMng.
            foreach (AbacPolygon polygon in AbacusProc.Polygons)
            {
                if (!polygon.IsPlanar())
                {
                    AbacPolygon abacContour = new AbacPolygon(polygon.AsList(), AbacPolygon.AbacPolyType.eCountur);
                    abacContour.Area = AnpPolylineMng.GetArea(abacContour.Points);
                    abacContour.Length = AnpPolylineMng.Length(abacContour.AsList());
                    abacContour.MoveAtCenter();
                    AbacusProc.DetailPolygons.Add(abacContour);
                }
            }

            Point3d cPtAba = Point3d.Origin;
            // Any nonzero result ends the command without inserting the abacus, while everything
            // drawn above remains.
            if (AnpPromptMng.SelectPoint(out cPtAba, "\n" + Properties.AnpCustomResource.msgSelPoinPlot) != 0)
            {
                return;
            }
            string name = "Abacos";
            // The inserted abacus is tagged with ANP_ABAC_NAME xdata holding its name.
            AnpAbacMng.AbacAdd(name, cPtAba, AbacusProc, out var idAbac);
            Program.AnpDocument.Database.SetXData(idAbac, AnpCommon.AppXDataName, "ANP_ABAC_NAME", name);
        }

        /// <summary>
        /// Wraps one point in a list so it is drawn with the same flags and text size as the bulk
        /// drawing; the created entities are discarded.
        /// </summary>
        public void DoPlotPoint(AnpPoint cPoint, string csLayer)
        {
            List<AnpPoint> lstPoints = new List<AnpPoint>();
            lstPoints.Add(cPoint);
            List<AcadEntity> lstDrawPoint = new List<AcadEntity>();
            AnpPointsMng.DrawPoints(lstPoints, csLayer, false, true, true, false, false, DrawTextSize, ref lstDrawPoint);
        }

        /// <summary>
        /// Draws nothing for fewer than two vertices. Exactly four vertices give a closed polyline,
        /// such as four rectangle corners; any other count stays open.
        /// </summary>
        public void DoPlotPoly(List<Point3d> cList, string csLayer)
        {
            if (cList.Count < 2)
            {
                return;
            }
            bool closed = false;
            if (cList.Count == 4)
            {
                closed = true;
            }
            AnpPromptMng.DrawPolyline(cList, csLayer, closed);
        }

        /// <summary>
        /// Like DoProjectOntoPlane, but projects onto the flat segment between two picked points.
        /// It keeps points near that segment, places each one on the segment with its original
        /// position in PointLocal, and draws the confirmed points on PLANE_PRJ. No names or codes
        /// are attached.
        /// </summary>
        public void DoAlignPoints()
        {
            Point3d P1A = Point3d.Origin;
            if (AnpPromptMng.SelectPoint(out P1A, AnpCustomResource.msgSelPuntoBase) > 0)
            {
                return;
            }

            Point3d P1b = Point3d.Origin;
            if (AnpPromptMng.SelectPoint(out P1b, P1A, AnpCustomResource.msgSelSecPuntoAsse) > 0)
            {
                return;
            }

            ObjectId[] idPoints;
            if (!AnpPromptMng.GetEntitiesIdByType("POINT", out idPoints))
            {
                return;
            }
            if (idPoints.Length == 0)
            {
                return;
            }

            P1A = new Point3d(P1A.X, P1A.Y, 0.0);
            P1b = new Point3d(P1b.X, P1b.Y, 0.0);
            LineSegment3d lineRif = new LineSegment3d(P1A, P1b);

            List<Point3d> lstPnts = new List<Point3d>();
            foreach (ObjectId idPoint in idPoints)
            {
                AnpPromptMng.GetEntityById(idPoint, out var dbObj);
                if (dbObj is DBPoint)
                {
                    DBPoint point = dbObj as DBPoint;
                    lstPnts.Add(new Point3d(point.Position.X, point.Position.Y, point.Position.Z));
                }
            }

            AnpUtil.GetViewPortMatrix(out var xMatrix3d, out var yMatrix3d);

            List<AnpPoint> lstProgettoPoints = new List<AnpPoint>();
            List<AnpPoint> lstProgettoPointsFiltered = new List<AnpPoint>();

            double dMaxDistFromPlane = (double)Settings.Default.g_dMaxDistPrj;
            if (dMaxDistFromPlane <= 0.01)
            {
                dMaxDistFromPlane = 0.5;
            }

            foreach (Point3d cStPoint in lstPnts)
            {
                // The closest point on a bounded segment is clamped to its ends, so points beyond
                // an end are measured to that end.
                Point3d cProjetc = lineRif.GetClosestPointTo(cStPoint).Point;
                double dist = cProjetc.DistanceTo(cStPoint);
                if (Math.Abs(dist) <= dMaxDistFromPlane)
                {
                    string sName = string.Empty;
                    string sCom = string.Empty;

                    AnpPoint ao = new AnpPoint(sName, cProjetc, AnpPointType.MODELPOINT);
                    ao.PointLocal = cStPoint;
                    ao.DiffQuota = dist;
                    ao.Commento = sCom;

                    lstProgettoPoints.Add(ao);
                }
            }

            foreach (AnpPoint cPoint in lstProgettoPoints)
            {
                // Keeps only points whose X lies between the two picked X values. This assumes the
                // base point has the smaller X: with the base at X=10 and the second point at X=0,
                // no point passes.
                if (cPoint.X < P1A.X || cPoint.X > P1b.X)
                {
                    continue;
                }

                // Z is flattened to 0, so the drawn point sits on the segment at ground level.
                Point3d pnta = new Point3d(cPoint.X, cPoint.Y, 0.0);

                AnpPoint ao = new AnpPoint(cPoint.Name, pnta, AnpPointType.MODELPOINT);
                ao.PointLocal = cPoint.PointLocal;
                ao.DiffQuota = cPoint.DiffQuota;
                ao.Commento = cPoint.Commento;

                lstProgettoPointsFiltered.Add(ao);
            }

            AnpPointsProjectDlg cPrjDlg = new AnpPointsProjectDlg(lstProgettoPointsFiltered);
            // Cancelling the dialog ends the command without drawing.
            if (cPrjDlg.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            string sNameLayer = "PLANE_PRJ";
            AnpLayerMng.Create(sNameLayer, 3, out var _);
            AnpPromptMng.DrawPoints(lstProgettoPointsFiltered, sNameLayer);
        }

        /// <summary>
        /// Rebuilds ContoursPoints from the GetPointsLibretto points whose code starts with C, in
        /// NumPoint order; nothing is drawn.
        /// </summary>
        public void DoClassify()
        {
            AnpPointsMng.GetPointsLibretto(out var lstPoints);
            ContoursPoints = new List<AnpPoint>();
            foreach (AnpPoint cPoint in lstPoints)
            {
                string sCode = cPoint.Codice.ToUpper();
                if (!string.IsNullOrEmpty(sCode) && sCode[0] == 'C')
                {
                    ContoursPoints.Add(cPoint);
                }
            }
            ContoursPoints = ContoursPoints.OrderBy((AnpPoint o) => o.NumPoint).ToList();
        }

        /// <summary>
        /// Moves FLastW to the old FCurW and advances FCurW by one panel, returning false when
        /// nothing more fits. With dModulo 3, fixed thresholds on the remaining width apply: for
        /// FrameW 3.0, FCurW 2.0 and FSpace 0.005, restStep is 0.995. If FStep is not 0.6, the
        /// first matching rule is the 0.95 to 1.0 range, which sets FCurW to 2.6.
        /// </summary>
        private bool FCheckStep(double dModulo)
        {
            if (dModulo == 3.0)
            {
                double restStep = FrameW - (FCurW + FSpace);
                if (restStep <= 0.0)
                {
                    return false;
                }
                if (restStep < 1.2 && FStep == 0.6 && restStep > 0.6)
                {
                    FLastW = FCurW;
                    FCurW += 0.4;
                    return true;
                }
                if (restStep - 0.6 < FMinPan && restStep > 0.6)
                {
                    FLastW = FCurW;
                    FCurW = FrameW - FSpace / 2.0;
                    return true;
                }
                if (restStep + 0.6 < FMinPan)
                {
                    FLastW = FCurW;
                    FCurW = restStep + 0.6;
                    return true;
                }
                if (restStep <= 0.4)
                {
                    FLastW = FCurW;
                    FCurW = restStep + FCurW;
                    return true;
                }
                if (restStep > FMinPan + 0.6 && restStep <= 1.0)
                {
                    FLastW = FCurW;
                    FCurW = 0.6 + FCurW;
                    return true;
                }
                if (restStep > FMinPan + 0.4 && restStep <= 0.8)
                {
                    FLastW = FCurW;
                    FCurW = 0.4 + FCurW;
                    return true;
                }
                if (restStep > 0.4 && restStep <= 0.6)
                {
                    FLastW = FCurW;
                    FCurW = restStep + FCurW + FSpace / 2.0;
                    return true;
                }
                return false;
            }
            // Other moduli advance by FStep/dModulo when it still fits with a gap. For example,
            // with FStep 1.2, dModulo 2, FrameW 3 and FCurW 0, FCurW first gets a half gap of
            // 0.0025 and then becomes 0.6025.
            if (FCurW + FStep / dModulo + FSpace <= FrameW)
            {
                if (FCurW == 0.0)
                {
                    FCurW += FSpace / 2.0;
                }
                FLastW = FCurW;
                FCurW = FStep / dModulo + FCurW;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Stretches the current panel to the frame end, less half a gap, and returns false when
        /// that leaves no width after FLastW.
        /// </summary>
        private bool FCloseStep()
        {
            FLastW = FCurW;
            FCurW = FrameW - FSpace / 2.0;
            if (FCurW <= FLastW)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the point dH above p1A, with Z forced to 0.
        /// </summary>
        private Point3d FGetY(Point3d p1A, double dH)
        {
            return new Point3d(p1A.X, p1A.Y + dH, 0.0);
        }

        /// <summary>
        /// Draws one closed panel rectangle between offsets FLastW and FCurW from cP, toward +X or
        /// -X depending on FLeft, with height FElev. Panels narrower than 0.05 are skipped. After
        /// drawing, FCurW moves past one gap so the next panel starts FSpace further on.
        /// </summary>
        private void FDraw(Point3d cP, int nCount = 0, string csGuid = "")
        {
            double dx = 0.0;
            if (FLeft)
            {
                dx = FLastW;
            }
            else
            {
                dx = 0.0 - FLastW;
            }
            Point3d start = new Point3d(cP.X + dx, cP.Y, 0.0);
            Point3d up = FGetY(start, FElev);
            if (FLeft)
            {
                dx = FCurW;
            }
            else
            {
                dx = 0.0 - FCurW;
            }
            Point3d pnt = new Point3d(cP.X + dx, cP.Y, 0.0);
            Point3d upf = FGetY(pnt, FElev);
            if (start.DistanceTo(pnt) < 0.05)
            {
                return;
            }
            Polyline pln = AnpPromptMng.AddPolyline(new List<Point3d> { start, up, upf, pnt }, "", closed: true);
            // Panels drawn with a row number get ANP_ABAC_FRAME xdata, capped at 3, followed by
            // the barycentre X and Y to one decimal. For example, row 2 with barycentre (10.26,
            // 4.04) gives "2.10.3.4.0"; N1 also adds thousands separators above 999. The GUID tag
            // ties the panel to the call that created it.
            if (nCount != 0)
            {
                Point3d bar = AnpPolylineMng.GetBaryFromPolyline(pln);
                if (nCount > 2)
                {
                    nCount = 3;
                }
                string sPrm = FormattableString.Invariant($"{nCount}.{bar.X:N1}.{bar.Y:N1}");
                Program.AnpDocument.Database.SetXData(pln.ObjectId, AnpCommon.AppXDataName, "ANP_ABAC_FRAME", sPrm);
                Program.AnpDocument.Database.SetXData(pln.ObjectId, AnpCommon.AppXDataName, "ANP_ABAC_FRAME_GUID", csGuid);
            }
            FCurW += FSpace;
        }

        private void FNextStep()
        {
            if (FLeft)
            {
                FPntRif = new Point3d(FPntRif.X + FStep + FSpace, FPntRif.Y, 0.0);
            }
            else
            {
                FPntRif = new Point3d(FPntRif.X - FStep - FSpace, FPntRif.Y, 0.0);
            }
        }

        /// <summary>
        /// Replaces the selected polyline with a closed rectangle built from its extents, with the
        /// chosen edge moved inward by dInset, on the contour layer. The undo mark makes drawing
        /// and deleting undo together. Example: extents (0,0)-(4,3), inset 0.1, up gives a top edge
        /// at 2.9.
        /// </summary>
        public void DoInsetFrame(FrameInset eInset, double dInset)
        {
            if (!AnpPromptMng.SelectPolyline(out var entRef))
            {
                return;
            }
            AnpLayerMng.CreateEmpty(LayerCounturs, ColCountur, bClear: false);

            double dBottom = dInset;
            double dTop = dInset;
            double dRight = dInset;
            double dLeft = dInset;

            // dTop is applied to the bottom edge, dBottom to the top edge, dRight to the left edge
            // and dLeft to the right edge, so each case below zeroes every offset except the one
            // for the named edge.
            if(eInset == FrameInset.center)
            {
                dRight = 0;
                dLeft = 0;
            }
            if (eInset == FrameInset.down)
            {
                double dinset = 0;
                dLeft = dinset;
                dRight = dLeft;
                dBottom = dinset;
            }
            if (eInset == FrameInset.up)
            {
                double dinset = 0;
                dLeft = dinset;
                dRight = dLeft;
                dTop = dinset;
            }
            if (eInset == FrameInset.right)
            {
                double dinset = 0;
                dRight = dinset;
                dTop = dinset;
                dBottom = dinset;
            }
            if (eInset == FrameInset.left)
            {
                double dinset = 0;
                dLeft = dinset;
                dTop = dinset;
                dBottom = dinset;
            }

            Extents3d gem = entRef.GeometricExtents;
            Point3d lb = new Point3d(gem.MinPoint.X + dRight, gem.MinPoint.Y + dTop, 0);
            Point3d lt = new Point3d(gem.MinPoint.X + dRight, gem.MaxPoint.Y - dBottom, 0);
            Point3d rt = new Point3d(gem.MaxPoint.X - dLeft, gem.MaxPoint.Y - dBottom, 0);
            Point3d rb = new Point3d(gem.MaxPoint.X - dLeft, gem.MinPoint.Y + dTop, 0);
            List<Point3d> lp = new List<Point3d>();
            lp.Add(lb);
            lp.Add(lt);
            lp.Add(rt);
            lp.Add(rb);

            Program.AnpDocument.ActiveAcadDocument.StartUndoMark();

            AnpPromptMng.DrawPolyline(lp, LayerCounturs, closed: true);
            AnpPromptMng.DeleteEntity(entRef);

            Program.AnpDocument.ActiveAcadDocument.EndUndoMark();
        }

        /// <summary>
        /// Collects the ANP_ABAC_FRAME-tagged polylines that FDraw wrote, keeps those whose
        /// barycentre lies inside the selected boundary, and renders them with AbacFrameMng onto
        /// ABAC_FRAME_RENDER inside one undo mark.
        /// </summary>
        public void DoRender()
        {
            if (!AnpPromptMng.SelectPolyline(out var entRef))
            {
                return;
            }

            string sLayerAbac = "ABAC_FRAME_RENDER";
            short colLayAbac = 52;
            AnpLayerMng.CreateEmpty(sLayerAbac, colLayAbac, bClear: false);

            Program.AnpDocument.ActiveAcadDocument.StartUndoMark();

            List<Polyline> lstframes = new List<Polyline>();
            AnpPromptMng.GetEntitiesIdByTypeXData("LWPOLYLINE", AnpCommon.AppXDataName, "ANP_ABAC_FRAME", out var idsFrames);
            _= idsFrames.Count();
            AbacFrameMng cMng = new AbacFrameMng();
            foreach (ObjectId id in idsFrames)
            {
                AnpPromptMng.GetEntityById(id, out var dbObj);
                Polyline pln = dbObj as Polyline;
                Point3d bar = AnpPolylineMng.GetBaryFromPolyline(pln);
                if (AnpPolylineMng.Contains(entRef, bar))
                {
                    lstframes.Add(pln);
                    cMng.Add(pln);
                }
            }

            cMng.Render(sLayerAbac);

            Program.AnpDocument.ActiveAcadDocument.EndUndoMark();
        }

        /// <summary>
        /// The CSV path is asked for first, so cancelling the save dialog ends the command before
        /// any selection. The report is written for the panels whose barycentre lies inside the
        /// boundary.
        /// </summary>
        public void DoReport()
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "File Csv (*.csv)|*.csv";
            saveFileDialog.FileName = Path.GetFileNameWithoutExtension(Program.AnpDocument.ActiveDocument.Name);
            if (saveFileDialog.ShowDialog() == DialogResult.Cancel)
            {
                return;
            }

            if (!AnpPromptMng.SelectPolyline(out var entRef))
            {
                return;
            }

            string sLayerAbac = "ABAC_FRAME_RENDER";
            short colLayAbac = 52;
            AnpLayerMng.CreateEmpty(sLayerAbac, colLayAbac, bClear: false);

            Program.AnpDocument.ActiveAcadDocument.StartUndoMark();

            AnpPromptMng.GetEntitiesIdByTypeXData("LWPOLYLINE", AnpCommon.AppXDataName, "ANP_ABAC_FRAME", out var idsFrames);
            _ = idsFrames.Count();
            AbacFrameMng cMng = new AbacFrameMng();
            foreach (ObjectId id in idsFrames)
            {
                AnpPromptMng.GetEntityById(id, out var dbObj);
                Polyline pln = dbObj as Polyline;
                Point3d bar = AnpPolylineMng.GetBaryFromPolyline(pln);
                if (AnpPolylineMng.Contains(entRef, bar))
                {
                    cMng.Add(pln);
                }
            }

            AbacusFramer currClass;
            // Report writes the CSV and returns the framer object that is inserted as "Prospetto"
            // below.
            cMng.Report((saveFileDialog).FileName, entRef as Polyline, out currClass);

            Point3d pntCenter;
            int res = AnpPromptMng.SelectPoint(out pntCenter, AnpCustomResource.m_msgSelnewPointDraw);


            // The CSV is opened through the shell even when the following point prompt was
            // cancelled; in that case only the undo mark is closed and no framer is inserted.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo() { FileName = (saveFileDialog).FileName, UseShellExecute = true });

            if (res > 0)
            {
                Program.AnpDocument.ActiveAcadDocument.EndUndoMark();
                return;
            }

            AnpAbacMng.AbacAddFramer("Prospetto", pntCenter, currClass, out var idPoly);

            Program.AnpDocument.ActiveAcadDocument.EndUndoMark();
        }

        /// <summary>
        /// Asks for a boundary and a prefix. It then removes the existing TEXT entities and the
        /// FR-DBL or FR-SNG block references whose position lies inside the boundary, and passes
        /// the panels found there to cMng.Order with the prefix and label layer.
        /// </summary>
        public void DoLabel()
        {
            if (!AnpPromptMng.SelectPolyline(out var entRef))
            {
                return;
            }

            string sPrefix;
            if (!AnpPromptMng.GetString("\nEnter Prefix:", out sPrefix))
            {
                return;
            }

            Program.AnpDocument.ActiveAcadDocument.StartUndoMark();

            List<Polyline> lstframes = new List<Polyline>();
            AnpPromptMng.GetEntitiesIdByTypeXData("LWPOLYLINE", AnpCommon.AppXDataName, "ANP_ABAC_FRAME", out var idsFrames);
            _= idsFrames.Count();
            AbacFrameMng cMng = new AbacFrameMng();
            foreach (ObjectId id in idsFrames)
            {
                AnpPromptMng.GetEntityById(id, out var dbObj);
                Polyline pln = dbObj as Polyline;
                Point3d bar = AnpPolylineMng.GetBaryFromPolyline(pln);
                if (AnpPolylineMng.Contains(entRef, bar))
                {
                    lstframes.Add(pln);
                    cMng.Add(pln);
                }
            }

            string sLayerLabel = "ABAC_FRAME_LBL";
            short colLayLabel = 115;
            AnpLayerMng.CreateEmpty(sLayerLabel, colLayLabel, bClear: false);

            // Every TEXT entity inside the boundary is deleted, whatever its layer; blocks with
            // other names, such as FR-DBL-L, are left in place.
            AnpPromptMng.GetEntitiesIdByType("TEXT", out var idsText);
            foreach (ObjectId id2 in idsText)
            {
                AnpPromptMng.GetEntityById(id2, out var dbObj2);
                DBText cT = dbObj2 as DBText;
                if (AnpPolylineMng.Contains(entRef, cT.Position))
                {
                    AnpPromptMng.DeleteEntity(dbObj2);
                }
            }

            AnpPromptMng.GetEntitiesIdByType("INSERT", out var idsInserts);
            foreach (ObjectId id3 in idsInserts)
            {
                AnpPromptMng.GetEntityById(id3, out var dbObj3);
                BlockReference cI = dbObj3 as BlockReference;
                if ((cI.Name == "FR-DBL" || cI.Name == "FR-SNG") && AnpPolylineMng.Contains(entRef, cI.Position))
                {
                    AnpPromptMng.DeleteEntity(dbObj3);
                }
            }

            cMng.Order(sPrefix, sLayerLabel);

            Program.AnpDocument.ActiveAcadDocument.EndUndoMark();
        }

        /// <summary>
        /// Splits the selected polyline's extents into rows of panels with column width dStep and
        /// tags every panel with one shared GUID. A dStep of 0 draws a single panel over the whole
        /// frame without asking for a base point.
        /// </summary>
        public void DoCreateFrame(double dStep, double dStep2)
        {
            FStep = dStep;
            FStep2 = dStep2;
            double  minStep = 0.25;
            if (!AnpPromptMng.SelectPolyline(out var entRef))
            {
                return;
            }
            AnpLayerMng.CreateEmpty(LayerCounturs, ColCountur, bClear: false);
            AnpPromptMng.SetLayerEntity(entRef.ObjectId, LayerCounturs);
            FPntRif = Point3d.Origin;
            // The picked point only chooses the side: the extents edge nearer in X becomes
            // FPntRif's X. With dStep 0 the side is decided by the origin's X instead.
            if (dStep > 0.0 && AnpPromptMng.SelectPoint(out FPntRif, AnpCustomResource.msgSelPuntoBase) > 0)
            {
                return;
            }
            Extents3d gem = entRef.GeometricExtents;
            if (Math.Abs(gem.MinPoint.X - FPntRif.X) < Math.Abs(gem.MaxPoint.X - FPntRif.X))
            {
                FLeft = true;
                FPntRif = new Point3d(gem.MinPoint.X, gem.MinPoint.Y, 0.0);
            }
            else
            {
                FLeft = false;
                FPntRif = new Point3d(gem.MaxPoint.X, gem.MinPoint.Y, 0.0);
            }
            FrameW = gem.MaxPoint.X - gem.MinPoint.X - FTolEnd;
            FrameH = gem.MaxPoint.Y - gem.MinPoint.Y;
            int nMaxStep = 4;
            // Example with width 3.0, FStep 1.2 and FSpace 0.005: totW is 3.0025 and curW 1.205,
            // so steps is 2 and restStep 0.5925. That is at least minStep, so lstW becomes [1.205,
            // 1.205, 0.59].
            double totW = FrameW + FSpace / 2.0;
            double curW = FStep + FSpace;
            if (dStep == 0.0)
            {
                curW = totW;
            }
            int steps = (int)Math.Floor(totW / curW);
            double restStep = totW - steps * curW;
            if (dStep == 0.0)
            {
                steps = 1;
            }
            List<double> lstW = new List<double>();
            for (int j = 0; j < steps; j++)
            {
                lstW.Add(curW);
            }
            // A remainder below minStep is added to the last column only when there are at least
            // two columns; with exactly one column it is not added anywhere.
            if (steps == 0)
            {
                lstW.Add(restStep - FSpace / 2.0);
            }
            else if (restStep >= minStep)
            {
                lstW.Add(restStep - FSpace / 2.0);
            }
            else if (steps > 1)
            {
                lstW[steps - 1] += restStep - FSpace / 2.0;
            }
            // Frames no taller than FPanelElev get a single row (nMaxStep 2). Frames up to
            // 2*FPanelElev+0.35 get bottom and top rows (nMaxStep 5). Taller frames get bottom,
            // top and middle rows (nMaxStep 4).
            if (FrameH <= FPanelElev)
            {
                FPanelElev = FrameH - FSpace;
                nMaxStep = 2;
            }
            else if (FrameH <= 2.0 * FPanelElev + 0.35)
            {
                nMaxStep = 5;
            }
            if (dStep == 0.0)
            {
                FPanelElev = FrameH;
            }
            Program.AnpDocument.ActiveAcadDocument.StartUndoMark();
            double sPrev = 0.0;
            Point3d pt1A = FPntRif;
            int nCount = 0;
            string csGuid = System.Guid.NewGuid().ToString();
            // The single panel spans from half a gap to FrameW less half a gap, and is FrameH less
            // one gap tall.
            if (dStep == 0.0)
            {
                nCount = 1;
                FCurW = 0.0;
                FCurW = FSpace / 2.0;
                FLastW = FCurW;
                FCurW = FCurW + lstW[0] - FSpace - FSpace / 2.0;
                FElev = FrameH - FSpace;
                pt1A = FGetY(FPntRif, FSpace / 2.0);
                FDraw(pt1A, nCount, csGuid);
                Program.AnpDocument.ActiveAcadDocument.EndUndoMark();
                return;
            }
            while (true)
            {
                nCount++;
                if (nCount == nMaxStep)
                {
                    break;
                }
                // Row 1 sits half a gap above the base, with height FPanelElev.
                if (nCount == 1)
                {
                    FElev = FPanelElev;
                    pt1A = FGetY(FPntRif, FSpace / 2.0);
                }
                else if (nCount == 2 && nMaxStep == 5)
                {
                    FPanelElev = FrameH - FPanelElev;
                    FElev = FPanelElev;
                    pt1A = FGetY(FPntRif, FrameH - FElev + (sPrev + FSpace / 2.0));
                    FElev -= FSpace / 2.0 + sPrev;
                }
                else if (nCount == 2 && nMaxStep != 5)
                {
                    FElev = FPanelElev;
                    pt1A = FGetY(FPntRif, FrameH - FElev - sPrev / 2.0 - FSpace / 2.0);
                }
                else if (nCount > 1 && nMaxStep == 5)
                {
                    FElev = FrameH - 2.0 * FPanelElev - FSpace / 2.0;
                    pt1A = FGetY(FPntRif, FPanelElev + sPrev + sPrev / 2.0);
                    break;
                }
                else if (nCount == 3)
                {
                    FElev = FrameH - 2.0 * FPanelElev - FSpace + 2.0 * (sPrev / 2.0 + sPrev);
                    pt1A = FGetY(FPntRif, FPanelElev + FSpace / 2.0 + sPrev + sPrev / 2.0);
                }
                FCurW = 0.0;
                FCurW = FSpace / 2.0;
                // With lstW [1.205, 1.205, 0.59] the panels run 0.0025 to 1.2025, 1.2075 to
                // 2.4075, and 2.4125 to 2.9975, because FDraw adds a gap after each one.
                for (int i = 0; i < lstW.Count; i++)
                {
                    FLastW = FCurW;
                    FCurW = FCurW + lstW[i] - FSpace;
                    FDraw(pt1A, nCount, csGuid);
                }
            }
            Program.AnpDocument.ActiveAcadDocument.EndUndoMark();
        }

        /// <summary>
        /// Makes ABAC_POLY, the same name and colour as LayerCounturs and ColCountur, the current
        /// layer, then starts the rectangle command so the user draws a panel outline on it.
        /// </summary>
        public void DoCreatePanel()
        {
            short colLayAbac = 111;
            string sLayerAbac = "ABAC_POLY";
            AnpLayerMng.CreateEmpty(sLayerAbac, colLayAbac, bClear: false);
            AnpLayerMng.SetCurrentLayer(sLayerAbac);
            AnpPromptMng.SendCommand("._rectangle ");
        }

        /// <summary>
        /// value selects the block and its source drawing: 2 is double, 3 and 6 are the left
        /// variant, 4 and 5 are the right variant, and any other value is single. Values 5 and 6
        /// are rotated by π. The loop inserts one block per pick until SelectPoint returns above
        /// zero.
        /// </summary>
        public void DoInsertBlk(int value)
        {
            double rot = 0.0;
            short colLayAbac = 111;
            string sLayerAbac = "ABAC_BLK";
            AnpLayerMng.CreateEmpty(sLayerAbac, colLayAbac, bClear: false);
            List<ObjectId> lstObj;
            string path = "c:\\melbelix group\\framer\\bs.dwg";
            string name = "FR-SNG";
            if (value == 2)
            {
                path = "c:\\melbelix group\\framer\\bd.dwg";
                name = "FR-DBL";
            }
            if (value == 3)
            {
                path = "c:\\melbelix group\\framer\\bl.dwg";
                name = "FR-DBL-L";
            }
            if (value == 4)
            {
                path = "c:\\melbelix group\\framer\\br.dwg";
                name = "FR-DBL-R";
            }
            if (value == 6)
            {
                path = "c:\\melbelix group\\framer\\bl.dwg";
                name = "FR-DBL-L";
                rot = Math.PI;
            }
            if (value == 5)
            {
                path = "c:\\melbelix group\\framer\\br.dwg";
                name = "FR-DBL-R";
                rot = Math.PI;
            }
            while (AnpPromptMng.SelectPoint(out FPntRif, AnpCustomResource.msgSelPuntoBase) <= 0)
            {
                AnpPromptMng.GetEntitiesIdByType("INSERT", out var idsBlk);
                bool bInsert = true;
                foreach (ObjectId id in idsBlk)
                {
                    AnpPromptMng.GetEntityById(id, out var dbObj);
                    BlockReference ent = dbObj as BlockReference;
                    // Only FR-DBL, FR-DBL-2, FR-SNG and FR-SNG-2 references within 0.09 of the
                    // pick are considered, and only the first one found is replaced.
                    if ((ent.Name != "FR-DBL" && ent.Name != "FR-DBL-2" && ent.Name != "FR-SNG"
                        && ent.Name != "FR-SNG-2") || !(ent.Position.DistanceTo(FPntRif) <= 0.09))
                    {
                        continue;
                    }
                    // Picking a block of the same name toggles between the base and -2 variant.
                    // The new name persists for later picks in the same loop.
                    if (ent.Name == name)
                    {
                        if (name == "FR-DBL")
                        {
                            name = "FR-DBL-2";
                            path = "c:\\melbelix group\\framer\\bd-2.dwg";
                        }
                        else if (name == "FR-DBL-2")
                        {
                            name = "FR-DBL";
                            path = "c:\\melbelix group\\framer\\bd.dwg";
                        }
                        else if (name == "FR-SNG")
                        {
                            name = "FR-SNG-2";
                            path = "c:\\melbelix group\\framer\\bs-2.dwg";
                        }
                        else if (name == "FR-SNG-2")
                        {
                            name = "FR-SNG";
                            path = "c:\\melbelix group\\framer\\bs.dwg";
                        }
                    }
                    // The new block snaps to the replaced block's position and, except for the
                    // left and right variants, takes its rotation; the old reference is then
                    // deleted.
                    FPntRif = ent.Position;
                    if (name != "FR-DBL-L" && name != "FR-DBL-R")
                    {
                        rot = ent.Rotation;
                    }
                    AnpPromptMng.DeleteEntity(dbObj);
                    break;
                }
                if (bInsert)
                {
                    AnpBlockMng.InsertBlk(FPntRif, name, path, sLayerAbac, rot, 1.0, leave_explode: false, out var _, out lstObj);
                }
            }
        }
    }
}
