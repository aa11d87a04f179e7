/*
 * Turns the 3D points of a cross-section into plotted drawing coordinates, finds the plotted
 * position of the section's axis point, and marks that position with a vertical stem and an
 * arrowhead. When DrawSectionAxes reaches the axis, it stores the axis elevation as XData on the
 * block and calls DrawPointAxe to draw the marker. It then passes the plotted point and the marker
 * point to DrawPointAxeProj. GetQuotaAxeProjPoint works the other way: it reads an elevation back
 * from where a vertical line through a profile point crosses the profile's projection polyline.
 * Each method has a Tr twin with the same logic that calls Tr-suffixed helpers, and every drawn or
 * saved entity is appended to the caller's cEntitiesList.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows;
using System.Windows.Controls;

using CoreColor = Autodesk.AutoCAD.Colors.Color;

using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Runtime;

namespace ZenriTra
{
    public partial class AnpSectionsMng : IDisposable
    {
        /// <summary>
        /// Returns true once the axis point has been found and drawn, and false if no point in the
        /// list matches it; in the false case cPDrawQuotaProj stays at the origin. cPointsList
        /// needs at least one point because index 0 is read before the loop. With a single point
        /// the loop never runs and false is returned.
        /// </summary>
        public bool DrawSectionAxes(AnpSection cSection, ObjectId cBlockId, AnpProfile cProfile, List<Point3d> cPointsList, List<Point3d> cPointsProjList,
            Point3d cPointPlot, Point3d cPointAsse,
            ref List<AcadEntity> cEntitiesList,
            List<AnpPoint> cPointsProfileSectList, out Point3d cPDrawQuotaProj
            )
        {
            cPDrawQuotaProj = Point3d.Origin;

            // The plot uses only the color and the two draw scales; the arrow is sized later by
            // Sections.ScaleX instead.
            int nColorIndex = cProfile.Sections.ColorIndex;
            double nFontSize = cProfile.Sections.FontSizeDraw;
            double dScaleY = cProfile.Sections.ScaleYDraw;
            double dScaleX = cProfile.Sections.ScaleXDraw;

            // cPStart is the plotted position of cPointALast. It advances one segment at a time,
            // so each plotted point is the running sum of all earlier segments.
            Point3d cPStart = cPointPlot;
            Point3d cPointAeseDraw = Point3d.Origin;
            Point3d cPointALast = cPointsList[0];
            for (int i = 1; i < cPointsList.Count; i++)
            {
                Point3d cPointA = cPointsList[i];

                // Positive when the section descends, which moves the plotted Y down. For example,
                // going from Z 105 to Z 103 with ScaleYDraw 0.5 gives dDeltaZ 2, and the plotted Y
                // drops by 4.
                double dDeltaZ = cPointALast.Z - cPointA.Z;
                double dDeltaX = 0.0;

                double dQuotaPlot = cPStart.Y - dDeltaZ / dScaleY;

                // The segment length is measured in plan with both Z set to 0, so slope does not
                // stretch the plot's horizontal axis. For example, a 3 by 4 offset in X and Y adds
                // 5 / dScaleX to the plotted X.
                Line cLineCalc = new Line(new Point3d(cPointALast.X, cPointALast.Y, 0),
                    new Point3d(cPointA.X, cPointA.Y, 0));
                double dDist = cLineCalc.Length;
                double dDistPlot = cPStart.X + dDist / dScaleX;
                // The plotted point always has Z 0, because dDeltaX is fixed at 0.
                Point3d cPEnd = new Point3d(dDistPlot, dQuotaPlot, dDeltaX);

                // The axis match uses a 0.02 tolerance on X and Y only; Z is not compared.
                bool bIsSectAsse = (Math.Abs(cPointA.X - cPointAsse.X) < 0.02 && (Math.Abs(cPointA.Y - cPointAsse.Y) < 0.02));
                bool bIsSectAssePrec = (Math.Abs(cPointALast.X - cPointAsse.X) < 0.02 && (Math.Abs(cPointALast.Y - cPointAsse.Y) < 0.02));
                // The second condition covers an axis lying on the first point, which is never the
                // current point of any iteration. It applies only at i == 1, while cPointALast is
                // still cPointsList[0].
                if (bIsSectAsse || (i == 1 && bIsSectAssePrec))
                {
                    double dQuotaAsse = cPointAsse.Z;

                    // The plotted position comes from whichever end of the segment matched: cPEnd
                    // for the current point, cPStart for the first point.
                    if (bIsSectAsse)
                    {
                        cPointAeseDraw = cPEnd;
                    }
                    else
                    {
                        cPointAeseDraw = cPStart;
                    }

                    AnpDocumentData dData = Program.AnpDocument;
                    AnpDatabase cDb = dData.Database;
                    // The elevation is stored as text through Convert.ToString, so its decimal
                    // separator follows the current culture.
                    cDb.SetXData(cBlockId, AnpCommon.AppXDataName, "ANP_SECTION_PNTASSEQUOTA", Convert.ToString(dQuotaAsse));

                    Point3d cPointAsseDraw;
                    // DrawPointAxe draws at the plotted point and returns in cPointAsseDraw where
                    // the marker was actually placed. That point can be raised to meet the
                    // projection polyline.
                    DrawPointAxe(cProfile, cBlockId, cPointAeseDraw, (short)nColorIndex, cProfile.Sections.ScaleX, cPointsProjList, ref cEntitiesList, out cPointAsseDraw);

                    cSection.AssePointSection = cPointAeseDraw;

                    Point3d cPointDrawAsse;
                    // Receives the real axis point, its elevation, the plotted point and the
                    // marker point. Of its outputs, only cPDrawQuotaProj leaves this method.
                    DrawPointAxeProj(cSection, cBlockId, cProfile, cPointsProfileSectList, cPointAsse, dQuotaAsse, cPointAeseDraw, true, cPointAsseDraw,
                        ref cEntitiesList, out cPointDrawAsse, out cPDrawQuotaProj);

                    return true;
                }

                // No match yet, so the current end becomes the start of the next segment.
                cPStart = cPEnd;
                cPointALast = cPointA;
            }

            return false;
        }

        /// <summary>
        /// Same walk and return values as DrawSectionAxes, but the XData, the marker and the
        /// projection go through SetXDataTransaction, DrawPointAxeTr and DrawPointAxeProjTr.
        /// </summary>
        public bool DrawSectionAxesTr(AnpSection cSection, ObjectId cBlockId, AnpProfile cProfile, List<Point3d> cPointsList, List<Point3d> cPointsProjList,
            Point3d cPointPlot, Point3d cPointAsse,
            ref List<AcadEntity> cEntitiesList,
            List<AnpPoint> cPointsProfileSectList, out Point3d cPDrawQuotaProj
            )
        {
            cPDrawQuotaProj = Point3d.Origin;

            int nColorIndex = cProfile.Sections.ColorIndex;
            double nFontSize = cProfile.Sections.FontSizeDraw;
            double dScaleY = cProfile.Sections.ScaleYDraw;
            double dScaleX = cProfile.Sections.ScaleXDraw;

            Point3d cPStart = cPointPlot;
            Point3d cPointAeseDraw = Point3d.Origin;
            Point3d cPointALast = cPointsList[0];
            for (int i = 1; i < cPointsList.Count; i++)
            {
                Point3d cPointA = cPointsList[i];

                double dDeltaZ = cPointALast.Z - cPointA.Z;
                double dDeltaX = 0.0;

                double dQuotaPlot = cPStart.Y - dDeltaZ / dScaleY;

                Line cLineCalc = new Line(new Point3d(cPointALast.X, cPointALast.Y, 0),
                    new Point3d(cPointA.X, cPointA.Y, 0));
                double dDist = cLineCalc.Length;
                double dDistPlot = cPStart.X + dDist / dScaleX;
                Point3d cPEnd = new Point3d(dDistPlot, dQuotaPlot, dDeltaX);

                bool bIsSectAsse = (Math.Abs(cPointA.X - cPointAsse.X) < 0.02 && (Math.Abs(cPointA.Y - cPointAsse.Y) < 0.02));
                bool bIsSectAssePrec = (Math.Abs(cPointALast.X - cPointAsse.X) < 0.02 && (Math.Abs(cPointALast.Y - cPointAsse.Y) < 0.02));
                if (bIsSectAsse || (i == 1 && bIsSectAssePrec))
                {
                    double dQuotaAsse = cPointAsse.Z;

                    if (bIsSectAsse)
                    {
                        cPointAeseDraw = cPEnd;
                    }
                    else
                    {
                        cPointAeseDraw = cPStart;
                    }

                    AnpDocumentData dData = Program.AnpDocument;
                    AnpDatabase cDb = dData.Database;
                    cDb.SetXDataTransaction(cBlockId, AnpCommon.AppXDataName, "ANP_SECTION_PNTASSEQUOTA", Convert.ToString(dQuotaAsse));

                    Point3d cPointAsseDraw;
                    // The output of DrawPointAxeTr feeds DrawPointAxeProjTr, just as in the non-Tr
                    // path, so the two calls must stay in this order.
                    DrawPointAxeTr(cProfile, cBlockId, cPointAeseDraw, (short)nColorIndex, cProfile.Sections.ScaleX, cPointsProjList, ref cEntitiesList, out cPointAsseDraw);

                    cSection.AssePointSection = cPointAeseDraw;

                    Point3d cPDrawAsse;
                    DrawPointAxeProjTr(cSection, cBlockId, cProfile, cPointsProfileSectList, cPointAsse, dQuotaAsse, cPointAeseDraw, true, cPointAsseDraw,
                        ref cEntitiesList, out cPDrawAsse, out cPDrawQuotaProj);

                    return true;
                }

                cPStart = cPEnd;
                cPointALast = cPointA;
            }

            return false;
        }

        /// <summary>
        /// Draws an upward arrow at the plotted axis point on the LayerSezioniAsse layer and saves
        /// two point entities linked to the block. cPointAsseDraw comes out with Z 0 and the input
        /// X. Its Y is either the input Y or a higher crossing with cPointsProjList. nColorIndex is
        /// not read; the layer color comes from cProfile.ColorIndex.
        /// </summary>
        private void DrawPointAxe(AnpProfile cProfile, ObjectId cBlockId, Point3d cPointSectAsse, short nColorIndex, double dScaleX, List<Point3d> cPointsProjList,
            ref List<AcadEntity> cEntitiesList, out Point3d cPointAsseDraw)
        {
            cPointAsseDraw = Point3d.Origin;

            string strLayerSectTemplate = AnpCommon.LayerSezioniAsse;

            ObjectId cLayerSectTemplateId;
            CoreColor cColor = CoreColor.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByColor, cProfile.ColorIndex);
            // The layer is handled before any line is drawn on it; the returned id is not used
            // further.
            AnpLayerMng.Create(strLayerSectTemplate, true, cColor, false, out cLayerSectTemplateId);

            // Despite its name, dAssX holds a Y value: the plotted height at which the marker
            // sits.
            double dAssX = cPointSectAsse.Y;
            // All three points share the input X, so the plane is the vertical plane X = constant
            // through the axis point. The two Y±1000 points also bound the search segment passed
            // to GetIntersectPoints.
            Plane cAxePlane = new Plane(new Point3d(cPointSectAsse.X, cPointSectAsse.Y + 1000.0, cPointSectAsse.Z), new Point3d(cPointSectAsse.X, cPointSectAsse.Y - 1000.0, cPointSectAsse.Z),
                new Point3d(cPointSectAsse.X, cPointSectAsse.Y - 1000.0, cPointSectAsse.Z + 10.0));
            List<Point3d> cPointsAxeProj;
            AnpPolylineMng.GetIntersectPoints(cPointsProjList, cAxePlane, new Point3d(cPointSectAsse.X, cPointSectAsse.Y + 1000.0, cPointSectAsse.Z),
                new Point3d(cPointSectAsse.X, cPointSectAsse.Y - 1000.0, cPointSectAsse.Z), out cPointsAxeProj);
            // Only the first crossing is checked, and it is used only if it lies above the axis
            // point. The marker can therefore move up to the projection polyline but never down.
            if (cPointsAxeProj.Count > 0)
            {
                if (cPointsAxeProj[0].Y > cPointSectAsse.Y)
                    dAssX = cPointsAxeProj[0].Y;
            }
            cPointAsseDraw = new Point3d(cPointSectAsse.X, dAssX, 0);

            AcadLine cLine;
            // With dScaleX 1 and dAssX 100, this stem runs from Y 102 to Y 98. The next two lines
            // go from the tip at 102 to (X±0.5, 101) and form the arrowhead.
            cLine = AnpPromptMng.DrawLine(new Point3d(cPointSectAsse.X, dAssX + 2.0 * dScaleX, cPointSectAsse.Z),
                new Point3d(cPointSectAsse.X, dAssX - 2.0 * dScaleX, cPointSectAsse.Z), strLayerSectTemplate);
            cEntitiesList.Add(cLine as AcadEntity);

            cLine = AnpPromptMng.DrawLine(new Point3d(cPointSectAsse.X, dAssX + 2.0 * dScaleX, cPointSectAsse.Z),
                new Point3d(cPointSectAsse.X + 0.5 * dScaleX, dAssX + 1.0 * dScaleX, cPointSectAsse.Z), strLayerSectTemplate);
            cEntitiesList.Add(cLine as AcadEntity);

            cLine = AnpPromptMng.DrawLine(new Point3d(cPointSectAsse.X, dAssX + 2.0 * dScaleX, cPointSectAsse.Z),
                new Point3d(cPointSectAsse.X - 0.5 * dScaleX, dAssX + 1.0 * dScaleX, cPointSectAsse.Z), strLayerSectTemplate);
            cEntitiesList.Add(cLine as AcadEntity);

            AcadEntity cEntity;
            // Two points are saved under separate XData keys: the plotted section point before any
            // lift, and the marker position after it. Their Y values can differ.
            cEntity = SavePoint(strLayerSectTemplate, cBlockId, cPointSectAsse, "ANP_SECTION_PNTASSEID");
            cEntitiesList.Add(cEntity);

            cEntity = SavePoint(strLayerSectTemplate, cBlockId, cPointAsseDraw, "ANP_SECTION_PNTASSEDRAWID");
            cEntitiesList.Add(cEntity);
        }

        /// <summary>
        /// Same geometry as DrawPointAxe, using CreateTransaction, GetIntersectPointsTr, DrawLineTr
        /// and SavePointTr.
        /// </summary>
        private void DrawPointAxeTr(AnpProfile cProfile, ObjectId cBlockId, Point3d cPointSectAsse, short nColorIndex, double dScaleX, List<Point3d> cPointsProjList,
            ref List<AcadEntity> cEntitiesList, out Point3d cPointAsseDraw)
        {
            cPointAsseDraw = Point3d.Origin;

            string strLayerSectTemplate = AnpCommon.LayerSezioniAsse;

            ObjectId cLayerSectTemplateId;
            CoreColor cColor = CoreColor.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByColor, cProfile.ColorIndex);
            AnpLayerMng.CreateTransaction(strLayerSectTemplate, true, cColor, false, out cLayerSectTemplateId);

            double dAssX = cPointSectAsse.Y;
            Plane cAxePlane = new Plane(new Point3d(cPointSectAsse.X, cPointSectAsse.Y + 1000.0, cPointSectAsse.Z), new Point3d(cPointSectAsse.X, cPointSectAsse.Y - 1000.0, cPointSectAsse.Z),
                new Point3d(cPointSectAsse.X, cPointSectAsse.Y - 1000.0, cPointSectAsse.Z + 10.0));
            List<Point3d> cPointsAxeProj;
            AnpPolylineMng.GetIntersectPointsTr(cPointsProjList, cAxePlane, new Point3d(cPointSectAsse.X, cPointSectAsse.Y + 1000.0, cPointSectAsse.Z),
                new Point3d(cPointSectAsse.X, cPointSectAsse.Y - 1000.0, cPointSectAsse.Z), out cPointsAxeProj);
            if (cPointsAxeProj.Count > 0)
            {
                if (cPointsAxeProj[0].Y > cPointSectAsse.Y)
                    dAssX = cPointsAxeProj[0].Y;
            }
            cPointAsseDraw = new Point3d(cPointSectAsse.X, dAssX, 0);

            AcadLine cLine;
            cLine = AnpPromptMng.DrawLineTr(new Point3d(cPointSectAsse.X, dAssX + 2.0 * dScaleX, cPointSectAsse.Z),
                new Point3d(cPointSectAsse.X, dAssX - 2.0 * dScaleX, cPointSectAsse.Z), strLayerSectTemplate);
            cEntitiesList.Add(cLine as AcadEntity);

            cLine = AnpPromptMng.DrawLineTr(new Point3d(cPointSectAsse.X, dAssX + 2.0 * dScaleX, cPointSectAsse.Z),
                new Point3d(cPointSectAsse.X + 0.5 * dScaleX, dAssX + 1.0 * dScaleX, cPointSectAsse.Z), strLayerSectTemplate);
            cEntitiesList.Add(cLine as AcadEntity);

            cLine = AnpPromptMng.DrawLineTr(new Point3d(cPointSectAsse.X, dAssX + 2.0 * dScaleX, cPointSectAsse.Z),
                new Point3d(cPointSectAsse.X - 0.5 * dScaleX, dAssX + 1.0 * dScaleX, cPointSectAsse.Z), strLayerSectTemplate);
            cEntitiesList.Add(cLine as AcadEntity);

            AcadEntity cEntity;
            cEntity = SavePointTr(strLayerSectTemplate, cBlockId, cPointSectAsse, "ANP_SECTION_PNTASSEID");
            cEntitiesList.Add(cEntity);

            cEntity = SavePointTr(strLayerSectTemplate, cBlockId, cPointAsseDraw, "ANP_SECTION_PNTASSEDRAWID");
            cEntitiesList.Add(cEntity);
        }

        /// <summary>
        /// Finds the elevation at the axis by measuring how far the projection polyline lies above
        /// or below the matching profile point, then converting that drawn height back to elevation
        /// units. Returns false if the polyline cannot be fetched, has no vertices, or is invalid
        /// or erased. It also returns false if there is no crossing and the profile point is not at
        /// the last vertex, or if no profile point matches the axis.
        /// </summary>
        private bool GetQuotaAxeProjPoint(AnpProfile cProfile,
            List<AnpPoint> cPointsProfileSectList, Point3d cPointAsse, out double dQuotaProj)
        {
            dQuotaProj = 0;

            DBObject cEntity;
            // The entity is fetched before the loop, so a missing polyline fails even when no
            // profile point would match.
            if (AnpPromptMng.GetEntityById(cProfile.PolylineProjId, out cEntity) == false)
            {
                return false;
            }

            List<Point3d> cPoints3DList = AnpPolylineMng.GetPoints3DFromPolyline(cEntity.ObjectId);
            if (cPoints3DList.Count == 0)
            {
                return false;
            }
            // The last vertex is kept as a fallback for a profile point sitting at the polyline's
            // end, when the vertical line reports no crossing there.
            Point3d cPointProj = cPoints3DList[cPoints3DList.Count - 1];

            foreach (AnpPoint cPPntSect in cPointsProfileSectList)
            {
                // Matching uses 0.0002, far tighter than the 0.02 of the draw methods. The first
                // match settles the result, because every branch after this point returns from
                // inside the loop.
                if (Math.Abs(cPPntSect.Point.X - cPointAsse.X) > 0.0002) continue;
                if (Math.Abs(cPPntSect.Point.Y - cPointAsse.Y) > 0.0002) continue;

                if (cProfile.PolylineProjId.IsValid == false || cProfile.PolylineProjId.IsErased)
                {
                    return false;
                }

                Line cLineE = new Line(new Point3d(cPPntSect.ProfileSectPoint.X, cPPntSect.ProfileSectPoint.Y + 10000.0, cPPntSect.ProfileSectPoint.Z),
                                        new Point3d(cPPntSect.ProfileSectPoint.X, cPPntSect.ProfileSectPoint.Y - 10000.0, cPPntSect.ProfileSectPoint.Z));

                Point3dCollection cPoints3DCollectionProj = new Point3dCollection();
                Polyline cPolylineProj = cEntity as Polyline;
                if (cPolylineProj != null)
                {
                    // Only Polyline and Polyline2d are intersected. Any other entity type leaves
                    // the collection empty and falls through to the last-vertex check.
                    cPolylineProj.IntersectWith(cLineE, Intersect.OnBothOperands,
                            cPoints3DCollectionProj, IntPtr.Zero, IntPtr.Zero);
                }
                else
                {
                    Polyline2d cPolyline2dProj = cEntity as Polyline2d;
                    if (cPolyline2dProj != null)
                    {
                        cPolyline2dProj.IntersectWith(cLineE, Intersect.OnBothOperands,
                            cPoints3DCollectionProj, IntPtr.Zero, IntPtr.Zero);
                    }
                }

                Point3d cPointIntersectProj = Point3d.Origin;
                // When there are several crossings, only the first one reported is used.
                if (cPoints3DCollectionProj != null && cPoints3DCollectionProj.Count > 0)
                {
                    cPointIntersectProj = cPoints3DCollectionProj[0];
                }
                else if (Math.Abs(cPPntSect.ProfileSectPoint.X - cPointProj.X) >= 0.02)
                {
                    return false;
                }
                else if (Math.Abs(cPPntSect.ProfileSectPoint.Y - cPointProj.Y) >= 0.02)
                {
                    return false;
                }
                else
                {
                    cPointIntersectProj = cPointProj;
                }

                // Inverse of the plotting step: the drawn height times ScaleYDraw gives an
                // elevation difference. For example, crossing Y 52.5, profile point Y 50 and
                // ScaleYDraw 10 give 25, so axis Z 120.30 yields 145.30. This reads
                // cProfile.ScaleYDraw, not Sections.ScaleYDraw.
                double dDeltaZProj = (cPointIntersectProj.Y - cPPntSect.ProfileSectPoint.Y) * cProfile.ScaleYDraw;
                // Math.Round with two digits uses the default midpoint rule, which rounds exact
                // halves to the even digit.
                dQuotaProj = Math.Round(cPointAsse.Z + dDeltaZProj, 2);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same as GetQuotaAxeProjPoint, but fetches the entity and its vertices through the Tr
        /// helpers.
        /// </summary>
        private bool GetQuotaAxeProjPointTr(AnpProfile cProfile,
            List<AnpPoint> cPointsProfileSectList, Point3d cPointAsse, out double dQuotaProj)
        {
            dQuotaProj = 0;

            DBObject cEntity;
            if (AnpPromptMng.GetEntityByIdTr(cProfile.PolylineProjId, out cEntity) == false)
            {
                return false;
            }

            // Vertices are read through the shared static AnpTransactionMng.m_ta rather than a
            // local transaction, so the result depends on what that field holds at call time.
            List<Point3d> cPoints3DList = AnpPolylineMng.GetPoints3DFromPolylineOneTr(AnpTransactionMng.m_ta, cEntity.ObjectId);
            if (cPoints3DList.Count == 0)
            {
                return false;
            }
            Point3d cPointProj = cPoints3DList[cPoints3DList.Count - 1];

            foreach (AnpPoint cPPntSect in cPointsProfileSectList)
            {
                if (Math.Abs(cPPntSect.Point.X - cPointAsse.X) > 0.0002) continue;
                if (Math.Abs(cPPntSect.Point.Y - cPointAsse.Y) > 0.0002) continue;

                if (cProfile.PolylineProjId.IsValid == false || cProfile.PolylineProjId.IsErased)
                {
                    return false;
                }

                Line cLineE = new Line(new Point3d(cPPntSect.ProfileSectPoint.X, cPPntSect.ProfileSectPoint.Y + 10000.0, cPPntSect.ProfileSectPoint.Z),
                                        new Point3d(cPPntSect.ProfileSectPoint.X, cPPntSect.ProfileSectPoint.Y - 10000.0, cPPntSect.ProfileSectPoint.Z));

                Point3dCollection cPoints3DCollectionProj = new Point3dCollection();
                Polyline cPolylineProj = cEntity as Polyline;
                if (cPolylineProj != null)
                {
                    cPolylineProj.IntersectWith(cLineE, Intersect.OnBothOperands,
                            cPoints3DCollectionProj, IntPtr.Zero, IntPtr.Zero);
                }
                else
                {
                    Polyline2d cPolyline2dProj = cEntity as Polyline2d;
                    if (cPolyline2dProj != null)
                    {
                        cPolyline2dProj.IntersectWith(cLineE, Intersect.OnBothOperands,
                            cPoints3DCollectionProj, IntPtr.Zero, IntPtr.Zero);
                    }
                }

                Point3d cPointIntersectProj = Point3d.Origin;
                if (cPoints3DCollectionProj != null && cPoints3DCollectionProj.Count > 0)
                {
                    cPointIntersectProj = cPoints3DCollectionProj[0];
                }
                else if (Math.Abs(cPPntSect.ProfileSectPoint.X - cPointProj.X) >= 0.02)
                {
                    return false;
                }
                else if (Math.Abs(cPPntSect.ProfileSectPoint.Y - cPointProj.Y) >= 0.02)
                {
                    return false;
                }
                else
                {
                    cPointIntersectProj = cPointProj;
                }

                double dDeltaZProj = (cPointIntersectProj.Y - cPPntSect.ProfileSectPoint.Y) * cProfile.ScaleYDraw;
                dQuotaProj = Math.Round(cPointAsse.Z + dDeltaZProj, 2);
                return true;
            }

            return false;
        }
    }
}
