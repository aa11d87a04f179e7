/*
 * Works out cut (sterro, value 2) and fill (riporto, value 1) along a cross section by comparing a
 * model polyline with a project polyline, and hatches the resulting regions.
 * DrawHatchSterroRiportoTr cleans up the project points, then splits the model points into groups
 * at their intersections with the project line. It classifies each group, adds its area to the
 * matching total, and can hatch it through DrawOffsetHatchTr. All three DrawOffsetHatch variants
 * pick the layer and colour the same way, shrink the configured offset to fit the region, and
 * hatch the smaller of the two offset curves, falling back to the region itself. The Tr methods
 * use the shared AnpTransactionMng transaction and database, so that transaction must be open when
 * they are called.
 */
using ZenriTra.Properties;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenriTra
{
    public partial class AnpSectionsMng : IDisposable
    {
        #region Public methods
        /// <summary>
        /// Calcolo sterro/rip per sezione tramite intersezione triangoli
        /// </summary>
        public void DrawHatchSterroRiportoTr(string cSectionName, List<Point3d> cPointsModelList, List<Point3d> cPointsProjList, ref List<AcadEntity> cEntitiesList, bool bDrawHatch, out List<AnpGroupPoints> cGroupsSterroRiporto, out double dAreaSterro, out double dAreaRiporto)
        {
            dAreaSterro = 0.0;
            dAreaRiporto = 0.0;
            cGroupsSterroRiporto = new List<AnpGroupPoints>();
            // The outputs are set before this check, so with fewer than two points in either list
            // the caller still gets zero areas and an empty group list.
            if (cPointsModelList.Count < 2 || cPointsProjList.Count < 2)
                return;
            double dMinX = cPointsModelList[0].X;
            // Only a message is written when the model starts more than 0.02 to the right of the
            // project; the calculation still goes on.
            if (dMinX > cPointsProjList[0].X + 0.02)
            {
                AnpPromptMng.EditorWriteMessage(AnpCustomResource.msgErrDraw + cSectionName + AnpCustomResource.msgErrDraw2);
            }
            double dMaxX = cPointsModelList[cPointsModelList.Count - 1].X;
            // When both lines end within 0.02 of each other, the project end is pushed 0.005 past
            // the model end. For example, a model ending at 50.00 and a project ending at 49.99
            // give a project end of 50.005. The caller's list is changed in place.
            if (Math.Abs(dMaxX - cPointsProjList[cPointsProjList.Count - 1].X) < 0.02)
            {
                cPointsProjList[cPointsProjList.Count - 1] = new Point3d(cPointsModelList[cPointsModelList.Count - 1].X + 0.005, cPointsProjList[cPointsProjList.Count - 1].Y, cPointsProjList[cPointsProjList.Count - 1].Z);
            }
            // Breaks vertical project segments by moving the later point 0.005 right. Each point
            // is compared with its already moved predecessor, so of three points at X 12.0 only
            // the second moves, to 12.005.
            for (int t = 1; t < cPointsProjList.Count; t++)
            {
                if (Math.Abs(cPointsProjList[t - 1].X - cPointsProjList[t].X) <= 0.00001)
                {
                    cPointsProjList[t] = new Point3d(cPointsProjList[t].X + 0.005, cPointsProjList[t].Y, cPointsProjList[t].Z);
                }
            }
            // Snaps each project point onto the first model point, in model order, lying within
            // 0.03 in both X and Y. Shared vertices then compare exactly equal in the intersection
            // step.
            for (int i = 0; i < cPointsProjList.Count; i++)
            {
                Point3d cTestPoint = cPointsProjList[i];
                foreach (Point3d p in cPointsModelList)
                {
                    if (Math.Abs(cTestPoint.X - p.X) <= 0.03 && Math.Abs(cTestPoint.Y - p.Y) <= 0.03)
                    {
                        cPointsProjList[i] = p;
                        break;
                    }
                }
            }
            AnpPolylineMng.GetIntersectPointsTr(cPointsModelList, cPointsProjList, true, out List<Point3d> cIntersectPoints);

            // With no crossing between the two lines there is nothing to split, so the method
            // reports the section and returns zero areas.
            if (cIntersectPoints.Count == 0)
            {
                AnpPromptMng.EditorWriteMessage(AnpCustomResource.msgErrDraw + cSectionName + AnpCustomResource.msgErrDraw2);
                return;
            }
            List<AnpPoint> cPointsModel = new List<AnpPoint>();
            List<AnpPoint> cPointsProject = new List<AnpPoint>();
            // Model and project points are both tagged MODELPOINT and the intersections
            // SECTIONPOINT; the loop below uses SECTIONPOINT entries in cPointsModel as group
            // boundaries.
            AnpUtil.GetAnpPoints(cPointsModelList, AnpPointType.MODELPOINT, out cPointsModel);
            AnpUtil.GetAnpPoints(cPointsProjList, AnpPointType.MODELPOINT, out cPointsProject);
            AnpUtil.GetAnpPoints(cIntersectPoints, AnpPointType.SECTIONPOINT, out List<AnpPoint> cIntersectPointsAnp);
            GetPolyAndIntersectionPoints(cPointsModel, cIntersectPointsAnp, false, out cPointsModel);
            GetPolyAndIntersectionPoints(cPointsProject, cIntersectPointsAnp, false, out cPointsProject);

            List<Point3d> cPointsListDraw = new List<Point3d>();
            List<Point3d> cPointsListProjection = new List<Point3d>();
            double dMinXPoint = AnpUtil.GetMinPointX(cPointsProjList).X;
            Point3d cSectPoint = cPointsModel[0].Point;
            for (int i = 1; i < cPointsModel.Count; i++)
            {
                if (cPointsModel[i].Point.X < dMinXPoint ||
                    Math.Abs(cPointsModel[i].Point.X - dMinXPoint) <= 0.02)
                {
                    cSectPoint = cPointsModel[i].Point;
                }
            }
            AnpPoint cStartSectPoint = new AnpPoint("", cSectPoint, AnpPointType.SECTIONPOINT);
            var bIntersectStart = false;
            // Points before the first SECTIONPOINT are ignored. Each later SECTIONPOINT closes the
            // group that began at the previous one, so n boundaries give at most n-1 groups.
            for (int i = 0; i < cPointsModel.Count; i++)
            {
                AnpPoint cCurrentPoint = cPointsModel[i];
                if (bIntersectStart)
                {
                    cPointsListDraw.Add(cCurrentPoint.Point);
                    if (cCurrentPoint.PointType == AnpPointType.SECTIONPOINT)
                    {
                        AnpPoint cPointConfrInt = cCurrentPoint;
                        // Collects the project points lying between the two boundary points, as
                        // both plain points and AnpPoints.
                        List<Point3d> cPointsList = AnpUtil.FindPointsInterval(cStartSectPoint.Point, cPointConfrInt.Point, cPointsProject, out List<AnpPoint> cPointsAnpList);
                        // This overload's result is the starting classification; when it is 0, the
                        // chord test below decides.
                        int nSterroRiporto = GetSterroRiportoValue(cStartSectPoint, cPointConfrInt, cPointsListDraw, cPointsModel, cPointsProject, cPointsModelList, cPointsProjList, cPointsListProjection, cPointsList, cPointsAnpList, i, true);
                        List<AnpPoint> cPointsSterroRiportoList = new List<AnpPoint>();
                        cPointsSterroRiportoList.Add(cStartSectPoint);
                        double dApproximation = (double)Settings.Default.g_apprAree;
                        foreach (Point3d p in cPointsList)
                        {
                            // Compares the chord between the two boundaries with a vertical line
                            // through each project point. With boundaries (0,10) and (10,10) and a
                            // project point (5,8), dValue is 2. If that exceeds both 0.001 and
                            // g_apprAree, the group becomes 2; a chord below the point gives 1.
                            // Once set, the value is not tested again for later points.
                            if (nSterroRiporto == 0)
                            {
                                Line2d cLine1 = new Line2d(new Point2d(p.X, p.Y + 1000), new Point2d(p.X, p.Y - 1000));
                                Line2d cLine2 = new Line2d(new Point2d(cStartSectPoint.Point.X, cStartSectPoint.Point.Y), new Point2d(cPointConfrInt.Point.X, cPointConfrInt.Point.Y));
                                Point2d[] cInt = cLine2.IntersectWith(cLine1);
                                if (cInt.Length != 0)
                                {
                                    double dValue = cInt[0].Y - p.Y;
                                    if (dValue > 0.001 &&
                                        Math.Abs(dValue) > dApproximation)
                                    {
                                        nSterroRiporto = 2;
                                    }
                                    else if (dValue < -0.001 &&
                                        Math.Abs(dValue) > dApproximation)
                                    {
                                        nSterroRiporto = 1;
                                    }
                                }
                            }
                            // Each project point gets the value current when it is reached, so
                            // points before the first decisive one keep 0.
                            AnpPoint cNewPoint = new AnpPoint("", p, AnpPointType.PROFILEPOINT);
                            cNewPoint.SterroRiporto = nSterroRiporto;
                            cPointsSterroRiportoList.Add(cNewPoint);
                        }
                        cPointsSterroRiportoList.Add(cPointConfrInt);
                        bool bSkipGroup = false;
                        // A group with no project points whose boundaries are within 0.2 of each
                        // other in both X and Y is too small to record or measure.
                        if (cPointsSterroRiportoList.Count == 2)
                        {
                            if (Math.Abs(cPointsSterroRiportoList[0].Point.X - cPointsSterroRiportoList[1].Point.X) < 0.2 &&
                                Math.Abs(cPointsSterroRiportoList[0].Point.Y - cPointsSterroRiportoList[1].Point.Y) < 0.2)
                            {
                                cCurrentPoint = new AnpPoint(cCurrentPoint.Name, cCurrentPoint.Point, AnpPointType.PROFILEPOINT);
                                bSkipGroup = true;
                            }
                        }
                        if (!bSkipGroup)
                        {
                            cGroupsSterroRiporto.Add(new AnpGroupPoints(nSterroRiporto, cPointsSterroRiportoList));
                            // The polyline is built from the model points gathered since the
                            // previous boundary, and its area is added to a total. A group still
                            // at 0 is counted as riporto.
                            ObjectId cPolyId = AnpPromptMng.AddPolylineTr(cPointsListDraw, "", true, out double dArea);
                            if (nSterroRiporto == 2)
                            {
                                dAreaSterro += dArea;
                            }
                            else
                            {
                                dAreaRiporto += dArea;
                            }
                            // Hatching needs both the caller's flag and a decided value; the
                            // temporary polyline is deleted either way.
                            if (bDrawHatch && nSterroRiporto != 0)
                            {
                                DrawOffsetHatchTr(nSterroRiporto, ref cEntitiesList, cPolyId, false);
                            }
                            AnpPromptMng.DeleteEntityTr(cPolyId);
                        }
                        // The closing boundary becomes the first point of the next group, so
                        // neighbouring groups share that point.
                        cPointsListDraw = new List<Point3d>();
                        cStartSectPoint = cCurrentPoint;
                        cPointsListDraw.Add(cStartSectPoint.Point);
                        nSterroRiporto = 0;
                        cPointsListProjection = new List<Point3d>();
                        cStartSectPoint = cPointConfrInt;
                    }
                    else
                    {
                        // Non-boundary points are gathered for the classification call and cleared
                        // at each boundary.
                        cPointsListProjection.Add(cCurrentPoint.Point);
                    }
                }
                else if (cCurrentPoint.PointType == AnpPointType.SECTIONPOINT)
                {
                    // The first boundary starts the first group.
                    cStartSectPoint = new AnpPoint("", cCurrentPoint.Point, AnpPointType.SECTIONPOINT);
                    cPointsListDraw.Add(cCurrentPoint.Point);
                    bIntersectStart = true;
                }
            }

            if (cGroupsSterroRiporto.Count == 0)
            {
                return;
            }
            // Only reached when at least one group was recorded; the joined list replaces the
            // caller's output.
            GetJoinGroups(cGroupsSterroRiporto, out cGroupsSterroRiporto);
        }
        /// <summary>
        /// Returns the points where the line meets a Polyline, Polyline2d or Polyline3d, limited to
        /// both segments (OnBothOperands). Any other entity type returns null.
        /// </summary>
        public static Point3dCollection IntersectWith(ObjectId cPolyId, Line cLineConfr)
        {
            AnpPromptMng.GetEntityById(cPolyId, out DBObject cDbObject);

            Polyline cPoly3dTest1 = cDbObject as Polyline;
            Polyline2d cPoly3dTest2 = cDbObject as Polyline2d;
            Polyline3d cPoly3dTest3 = cDbObject as Polyline3d;

            if (cPoly3dTest1 != null)
            {
                Point3dCollection cPointsIntersection1 = new Point3dCollection();
                cPoly3dTest1.IntersectWith(cLineConfr, Intersect.OnBothOperands, cPointsIntersection1, new IntPtr(0), new IntPtr(0));
                return cPointsIntersection1;
            }
            else if (cPoly3dTest2 != null)
            {
                Point3dCollection cPointsIntersection2 = new Point3dCollection();
                cPoly3dTest2.IntersectWith(cLineConfr, Intersect.OnBothOperands, cPointsIntersection2, new IntPtr(0), new IntPtr(0));
                return cPointsIntersection2;
            }
            else if (cPoly3dTest3 != null)
            {
                Point3dCollection cPointsIntersection3 = new Point3dCollection();
                cPoly3dTest3.IntersectWith(cLineConfr, Intersect.OnBothOperands, cPointsIntersection3, new IntPtr(0), new IntPtr(0));
                return cPointsIntersection3;
            }
            return null;
        }
        /// <summary>
        /// Hatches a COM polyline region, preferably inside an inward offset of it, while holding
        /// the active document lock.
        /// </summary>
        public void DrawOffsetHatch(int nSterroRiporto, ref List<AcadEntity> cEntitiesList, AcadPolyline cPoly, bool bMoveToBottom)
        {
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            {
                // Value 2 selects the sterro layer and colour; any other value, including 0,
                // selects riporto.
                string cLayerName = AnpCommon.LayerRiporto;
                short nColor = AnpCommon.ColorRiportoIndex;
                if (nSterroRiporto == 2)
                {
                    nColor = AnpCommon.ColorSterroIndex;
                    cLayerName = AnpCommon.LayerSterro;
                }
                Color cColor = Color.FromColorIndex(ColorMethod.ByColor, nColor);
                AnpLayerMng.Create(cLayerName, true, cColor, false, out ObjectId cLayerId);
                double dOffset = (double)Settings.Default.g_offsetAree;
                // Turns the COM ObjectID into a managed ObjectId so the managed point and
                // intersection helpers can read the same entity.
                ObjectId cPolyId = new ObjectId(new IntPtr(cPoly.ObjectID));
                List<Point3d> cPointsList = AnpPolylineMng.GetPoints3DFromPolyline(cPolyId);
                // Shrinks the offset to fit the region's narrowest vertical span. A vertical line
                // through each vertex is intersected with the region, and when it crosses exactly
                // twice, a span not above the current offset sets it to half the span minus 0.02.
                // For example, an offset of 0.5 and a span of 0.4 give 0.18. Later vertices are
                // compared with the shrunk value.
                foreach (Point3d p in cPointsList)
                {
                    Line cLine = new Line(new Point3d(p.X, p.Y + 1000, 0), new Point3d(p.X, p.Y - 1000, 0));
                    Point3dCollection cIntersectPoints = AnpPolylineMng.IntersectWith(cPolyId, cLine);
                    if (cIntersectPoints.Count == 2)
                    {
                        double dDistance = Math.Abs(cIntersectPoints[0].Y - cIntersectPoints[1].Y);
                        if (dDistance <= dOffset)
                        {
                            dOffset = dDistance / 2 - 0.02;
                        }
                    }
                }
                AcadPolyline cPoly1 = null;
                AcadPolyline cPoly2 = null;
                try
                {
                    // Offsetting by a negative and a positive distance gives one curve on each
                    // side. A failed cast to object[] throws and lands in the catch.
                    object[] cPolysOffset = cPoly.Offset(-dOffset) as object[];
                    if (cPolysOffset.Length != 0)
                    {
                        cPoly1 = cPolysOffset[0] as AcadPolyline;
                    }
                    cPolysOffset = cPoly.Offset(dOffset) as object[];
                    if (cPolysOffset.Length != 0)
                    {
                        cPoly2 = cPolysOffset[0] as AcadPolyline;
                    }
                    ObjectId cPolyId1;
                    // Without both offsets, the original polyline is hatched instead.
                    if (cPoly1 == null || cPoly2 == null)
                    {
                        cPolyId1 = new ObjectId(new IntPtr(cPoly.ObjectID));
                        AcadHatch cHatch = AnpPromptMng.DrawHatch(cPolyId1, cLayerName, false, bMoveToBottom);
                        cEntitiesList.Add(cHatch);
                        return;
                    }
                    else
                    {
                        // The offset with the smaller area is the one inside the region, so it
                        // becomes the hatch boundary.
                        if (cPoly1.Area > cPoly2.Area)
                        {
                            cPolyId1 = new ObjectId(new IntPtr(cPoly2.ObjectID));
                        }
                        else
                        {
                            cPolyId1 = new ObjectId(new IntPtr(cPoly1.ObjectID));
                        }
                        AcadHatch cHatch = AnpPromptMng.DrawHatch(cPolyId1, cLayerName, false, bMoveToBottom);
                        cEntitiesList.Add(cHatch);
                        // Both offset polylines are erased once the hatch is drawn; only the hatch
                        // remains.
                        cPoly1.Erase();
                        cPoly2.Erase();
                    }
                }
                catch
                {
                    // On any failure, whichever offsets exist are erased and the original polyline
                    // is hatched, so a hatch is still added to the list.
                    if (cPoly1 != null)
                    {
                        cPoly1.Erase();
                    }
                    if (cPoly2 != null)
                    {
                        cPoly2.Erase();
                    }
                    ObjectId cPolyId1 = new ObjectId(new IntPtr(cPoly.ObjectID));
                    AcadHatch cHatchErr = AnpPromptMng.DrawHatch(cPolyId1, cLayerName, false, bMoveToBottom);
                    cEntitiesList.Add(cHatchErr);
                }
            }
        }
        /// <summary>
        /// Same steps as the COM variant, but on a managed polyline. GetOffsetCurves returns curves
        /// not yet in the database.
        /// </summary>
        public void DrawOffsetHatch(int nSterroRiporto, ref List<AcadEntity> cEntitiesList, ObjectId cPolyId, bool bMoveToBottom)
        {
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            {
                string cLayerName = AnpCommon.LayerRiporto;
                short nColor = AnpCommon.ColorRiportoIndex;
                if (nSterroRiporto == 2)
                {
                    nColor = AnpCommon.ColorSterroIndex;
                    cLayerName = AnpCommon.LayerSterro;
                }
                Color cColor = Color.FromColorIndex(ColorMethod.ByColor, nColor);
                AnpLayerMng.Create(cLayerName, true, cColor, false, out ObjectId cLayerId);
                double dOffset = (double)Settings.Default.g_offsetAree;
                List<Point3d> cPointsList = AnpPolylineMng.GetPoints3DFromPolyline(cPolyId);

                foreach (Point3d p in cPointsList)
                {
                    Line cLine = new Line(new Point3d(p.X, p.Y + 1000, 0), new Point3d(p.X, p.Y - 1000, 0));
                    Point3dCollection cIntersectPoints = AnpPolylineMng.IntersectWith(cPolyId, cLine);
                    if (cIntersectPoints.Count == 2)
                    {
                        double dDistance = Math.Abs(cIntersectPoints[0].Y - cIntersectPoints[1].Y);
                        if (dDistance <= dOffset)
                        {
                            dOffset = dDistance / 2 - 0.02;
                        }
                    }
                }
                Polyline cPoly1 = null;
                Polyline cPoly2 = null;
                try
                {
                    AnpPromptMng.GetEntityById(cPolyId, out DBObject cDbObject);

                    // If the entity is not a Polyline, the null reference throws and the catch
                    // hatches the original entity.
                    Polyline cPoly3d = cDbObject as Polyline;
                    DBObjectCollection cPolysOffset = cPoly3d.GetOffsetCurves(-dOffset);
                    if (cPolysOffset.Count > 0)
                    {
                        cPoly1 = cPolysOffset[0] as Polyline;
                    }
                    cPolysOffset = cPoly3d.GetOffsetCurves(dOffset);
                    if (cPolysOffset.Count > 0)
                    {
                        cPoly2 = cPolysOffset[0] as Polyline;
                    }
                    Polyline cPolyTest;
                    if (cPoly1 == null || cPoly2 == null)
                    {
                        AcadHatch cHatch = AnpPromptMng.DrawHatch(cPolyId, cLayerName, false, bMoveToBottom);
                        cEntitiesList.Add(cHatch);
                        return;
                    }
                    else
                    {
                        if (cPoly1.Area > cPoly2.Area)
                        {
                            cPolyTest = cPoly2;
                        }
                        else
                        {
                            cPolyTest = cPoly1;
                        }
                        // The chosen offset curve is added to the database only long enough to
                        // draw the hatch, then deleted; both in-memory curves are disposed.
                        AnpPromptMng.AddEntityToDatabase(cPolyTest, "", out ObjectId cNewPolyId);
                        AcadHatch cHatch = AnpPromptMng.DrawHatch(cNewPolyId, cLayerName, false, bMoveToBottom);
                        cEntitiesList.Add(cHatch);
                        AnpPromptMng.DeleteEntity(cNewPolyId);
                        cPoly1.Dispose();
                        cPoly2.Dispose();
                    }
                }
                catch
                {
                    // On failure the original polyline is hatched, so the caller still gets one
                    // hatch.
                    AcadHatch cHatchErr = AnpPromptMng.DrawHatch(cPolyId, cLayerName, false, bMoveToBottom);
                    cEntitiesList.Add(cHatchErr);
                }
            }
        }
        /// <summary>
        /// Transaction variant: it takes no document lock and uses AnpTransactionMng.m_ta and
        /// m_cCurDB, so the shared transaction must be open before it is called.
        /// </summary>
        public void DrawOffsetHatchTr(int nSterroRiporto, ref List<AcadEntity> cEntitiesList, ObjectId cPolyId, bool bMoveToBottom)
        {
            string cLayerName = AnpCommon.LayerRiporto;
            short nColor = AnpCommon.ColorRiportoIndex;
            if (nSterroRiporto == 2)
            {
                nColor = AnpCommon.ColorSterroIndex;
                cLayerName = AnpCommon.LayerSterro;
            }
            Color cColor = Color.FromColorIndex(ColorMethod.ByColor, nColor);
            AnpLayerMng.CreateTransaction(cLayerName, true, cColor, false, out ObjectId cLayerId);
            double dOffset = (double)Settings.Default.g_offsetAree;
            // Reads the vertices through the shared transaction; the offset is then shrunk exactly
            // as in the other variants.
            List<Point3d> cPointsList = AnpPolylineMng.GetPoints3DFromPolylineOneTr(AnpTransactionMng.m_ta, cPolyId);
            foreach (Point3d p in cPointsList)
            {
                Line cLine = new Line(new Point3d(p.X, p.Y + 1000, 0), new Point3d(p.X, p.Y - 1000, 0));
                Point3dCollection cIntersectPoints = AnpPolylineMng.IntersectWith(cPolyId, cLine);
                if (cIntersectPoints.Count == 2)
                {
                    double dDistance = Math.Abs(cIntersectPoints[0].Y - cIntersectPoints[1].Y);
                    if (dDistance <= dOffset)
                    {
                        dOffset = dDistance / 2 - 0.02;
                    }
                }
            }
            Polyline cPoly1 = null;
            Polyline cPoly2 = null;
            try
            {
                AnpPromptMng.GetEntityByIdTr(cPolyId, out DBObject cDbObject);

                Polyline cPoly3d = cDbObject as Polyline;
                DBObjectCollection cPolysOffset = (cPoly3d as Curve).GetOffsetCurves(-dOffset);
                if (cPolysOffset.Count > 0)
                {
                    cPoly1 = cPolysOffset[0] as Polyline;
                }
                cPolysOffset = (cPoly3d as Curve).GetOffsetCurves(dOffset);
                if (cPolysOffset.Count > 0)
                {
                    cPoly2 = cPolysOffset[0] as Polyline;
                }
                Polyline cPolyTest;
                if (cPoly1 == null || cPoly2 == null)
                {
                    AcadHatch cHatch = AnpPromptMng.DrawHatchOneTr(AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_ta, cPolyId, cLayerName, false, bMoveToBottom);
                    cEntitiesList.Add(cHatch);
                    return;
                }
                else
                {
                    if (cPoly1.Area > cPoly2.Area)
                    {
                        cPolyTest = cPoly2;
                    }
                    else
                    {
                        cPolyTest = cPoly1;
                    }
                    // The inner offset joins the database inside the open transaction, is hatched,
                    // and is deleted again before the in-memory curves are disposed.
                    AnpPromptMng.AddEntityToDatabaseTr(cPolyTest, "", out ObjectId cNewPolyId);
                    AcadHatch cHatch = AnpPromptMng.DrawHatchOneTr(AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_ta, cNewPolyId, cLayerName, false, bMoveToBottom);
                    cEntitiesList.Add(cHatch);
                    AnpPromptMng.DeleteEntityTr(cNewPolyId);
                    cPoly1.Dispose();
                    cPoly2.Dispose();
                }
            }
            catch
            {
                // Any failure falls back to hatching the original polyline within the same
                // transaction.
                AcadHatch cHatchErr = AnpPromptMng.DrawHatchOneTr(AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_ta, cPolyId, cLayerName, false, bMoveToBottom);
                cEntitiesList.Add(cHatchErr);
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Returns nValue when the test point lies below the chord between the two group points,
        /// and the opposite value when it lies above. It returns 0 when the vertical line misses
        /// the chord or the gap is within g_apprAree.
        /// </summary>
        private int GetSterroRiportoValue(AnpPoint cPointGroupStart, AnpPoint cPointGroupEnd, Point3d cPointConfr, int nValue)
        {
            double dApproximation = (double)Settings.Default.g_apprAree;
            int nSterroRiporto = 0;
            Line3d cLine1 = new Line3d(cPointGroupStart.Point, cPointGroupEnd.Point);
            Line3d cLine2 = new Line3d(new Point3d(cPointConfr.X, cPointConfr.Y + 1000, 0), new Point3d(cPointConfr.X, cPointConfr.Y - 1000, 0));
            Point3d[] cInt = cLine1.IntersectWith(cLine2);
            // The vertical line lies at Z 0, so a chord with nonzero Z may not meet it; that case,
            // like a gap smaller than g_apprAree, returns 0.
            if (cInt == null || cInt.Length == 0 || Math.Abs(cInt[0].Y - cPointConfr.Y) < dApproximation)
            {
                return 0;
            }
            // The two triangles (start, end, start-1000) and (end-1000, end, start-1000) together
            // cover the strip 1000 units deep below the chord. With a chord from (0,10) to
            // (10,10), the point (5,8) lies inside the first triangle, so a result of 1 or more
            // from PointInTriangle there keeps nValue.
            Point3d cPointTest = new Point3d(cPointGroupStart.Point.X, cPointGroupStart.Point.Y - 1000, cPointGroupStart.Point.Z);
            if (AnpUtil.PointInTriangle(cPointGroupStart.Point, cPointGroupEnd.Point, cPointTest, cPointConfr) >= 1)
            {
                nSterroRiporto = nValue;
            }
            else if (AnpUtil.PointInTriangle(new Point3d(cPointGroupEnd.Point.X, cPointGroupEnd.Point.Y - 1000, cPointGroupEnd.Point.Z), cPointGroupEnd.Point, cPointTest, cPointConfr) >= 1)
            {
                nSterroRiporto = nValue;
            }
            else
            {
                // A point outside both triangles gets the other value: 1 becomes 2, and any other
                // nValue becomes 1.
                if (nValue == 1)
                {
                    nSterroRiporto = 2;
                }
                else
                {
                    nSterroRiporto = 1;
                }
            }
            return nSterroRiporto;
        }
        #endregion
    }
}
