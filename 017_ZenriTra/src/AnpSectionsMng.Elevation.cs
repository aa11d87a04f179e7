/*
 * Computes elevations (quotas) for each section's axis point and for its sampled points, which are
 * kept in a Hashtable keyed by AnpSection with List<Point3d> values; throughout, a Z of exactly 0
 * marks a point with no elevation. GetAssePointSectionsElevation and its transaction-based twin
 * walk the ordered profile vertices and section crossings, and place each section horizontally on
 * the drawn profile. They then read the axis height off the profile polyline and write it to the
 * section, its XData and its point list. The other helpers fill in missing heights in four ways:
 * from neighbours along the section, from terrain entities, by interpolating across the shared
 * vertex of consecutive sections, or by extrapolating a section end. GetSectionPoints and
 * GetQuotaPointFromPolyline collect points by cutting entities with vertical planes. Most of these
 * methods change the point lists in place, so the Hashtable keeps the same list objects.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using ZenriTra;

namespace ZenriTra
{
    public partial class AnpSectionsMng : IDisposable
    {
        /// <summary>
        /// Ordina i punti di ogni sezione lungo l'asse della sezione stessa
        /// e ricalcola la quota del punto sull'asse (interpolazione lineare).
        /// </summary>
        private static void SortSectionsPoints(ref Hashtable cSectionsPoints)
        {
            // Pass 1: ordina per proiezione lungo l'asse della sezione
            foreach (AnpSection key in cSectionsPoints.Keys)
            {
                // Each value must be a List<Point3d>, because the cast throws for any other type.
                // Pass 1 skips lists with fewer than two points, since there is nothing to order.
                List<Autodesk.AutoCAD.Geometry.Point3d> sectPoints =
                    (List<Autodesk.AutoCAD.Geometry.Point3d>)cSectionsPoints[key];
                if (sectPoints.Count < 2) continue;

                Autodesk.AutoCAD.Geometry.Point3d p0 = key.SectionLine.StartPoint;
                Autodesk.AutoCAD.Geometry.Point3d p1 = key.SectionLine.EndPoint;
                double adx = p1.X - p0.X, ady = p1.Y - p0.Y;
                double alen = Math.Sqrt(adx * adx + ady * ady);
                // A section line with almost zero plan length has no direction to project onto, so
                // its points keep their current order.
                if (alen <= 1e-9) continue;

                double ux = adx / alen, uy = ady / alen;
                double ox = p0.X, oy = p0.Y;
                // Sorts by signed distance from the line's start along its plan direction. For a
                // line from (0,0) to (10,0), point (3,5) gets t = 3 and point (-2,1) gets t = -2,
                // so the latter comes first. Z plays no part in the order.
                sectPoints.Sort((p1_, p2_) =>
                {
                    double t1 = (p1_.X - ox) * ux + (p1_.Y - oy) * uy;
                    double t2 = (p2_.X - ox) * ux + (p2_.Y - oy) * uy;
                    return t1.CompareTo(t2);
                });
            }

            // Pass 2: interpola il punto sull'asse (AssePointLine) per distanza dai vicini
            foreach (AnpSection key in cSectionsPoints.Keys)
            {
                List<Autodesk.AutoCAD.Geometry.Point3d> sectPoints =
                    (List<Autodesk.AutoCAD.Geometry.Point3d>)cSectionsPoints[key];

                List <Autodesk.AutoCAD.Geometry.Point3d> rebuiltPoints = new List<Autodesk.AutoCAD.Geometry.Point3d>();

                for (int i = 0; i < sectPoints.Count; i++ )
                {
                    Autodesk.AutoCAD.Geometry.Point3d p = sectPoints[i];
                    // Only the entry equal to the section's axis point is touched. A Z of exactly
                    // 0 there means its elevation is unknown, and it is filled from its sorted
                    // neighbours.
                    if(p == key.AssePointLine)
                    {
                        // When the axis point is first in the list, it takes the Z of the next
                        // point.
                        if (i == 0 && p.Z == 0 && sectPoints.Count > 1)
                        {
                            p = new Autodesk.AutoCAD.Geometry.Point3d(p.X, p.Y, sectPoints[1].Z);
                        }
                        else if (i < sectPoints.Count - 1 && i > 0 && p.Z == 0)
                        {
                            // For an interior axis point, the height is interpolated between the
                            // previous and next points, measured along X, or along Y when both
                            // neighbours share X. Example: previous X=0 Z=10, next X=10 Z=20 and
                            // axis X=4 give d=-10, c1=-4, z=-10 and c2=4; since 10 is not above
                            // 20, the quota is 10+4=14.
                            double dQuota = 0;
                            double d = sectPoints[i - 1].X - sectPoints[i + 1].X;
                            double c1 = sectPoints[i - 1].X - p.X;

                            if (d == 0)
                            {
                                d = sectPoints[i - 1].Y - sectPoints[i + 1].Y;
                                c1 = sectPoints[i - 1].Y - p.Y;
                            }
                            // Neighbours at the same plan position, or an axis point lying on the
                            // previous point, give no ratio; continue then moves straight on to
                            // the next index.
                            if (d == 0 || c1 == 0) continue;
                            double z = sectPoints[i - 1].Z - sectPoints[i + 1].Z;
                            double c2 = Math.Abs(c1 * z / d);

                            dQuota = sectPoints[i - 1].Z + c2;
                            // c2 is an absolute value, so the sign comes from which neighbour is
                            // higher: the code descends from the previous Z when that Z is the
                            // larger one.
                            if (sectPoints[i - 1].Z > sectPoints[i + 1].Z)
                            {
                                dQuota = sectPoints[i - 1].Z - c2;
                            }
                            p = new Autodesk.AutoCAD.Geometry.Point3d(p.X, p.Y, dQuota);
                        }
                        else if (i > 0 && i == sectPoints.Count - 1 && p.Z == 0)
                        {
                            // When the axis point is last in the list, it copies the Z of the
                            // previous point.
                            p = new Autodesk.AutoCAD.Geometry.Point3d(p.X, p.Y, sectPoints[i - 1].Z);
                        }

                        // Written back even when Z was already non-zero, so the section's axis
                        // point always matches its list entry.
                        key.AssePointLine = p;
                    }

                    // Drops points that PointInList reports as already present, so the rebuilt
                    // list holds no duplicates by that test.
                    if(!AnpSectionsMng.PointInList(ref p, ref rebuiltPoints))
                    {
                        rebuiltPoints.Add(p);
                    }
                }

                // The same list object is refilled instead of a new one being stored, so the
                // Hashtable value reference stays unchanged for any caller holding it.
                sectPoints.Clear();
                sectPoints.AddRange(rebuiltPoints);
            }
        }

        /// <summary>
        /// Finds the first profile point whose Name equals the section name and turns its drawing Y
        /// into an elevation. With dQuotaRif 100, point Y 12, reference Y 10 and dScaleY 10,
        /// dQuotaAsse is 100 + 2*10 = 120. Returns false, with dQuotaAsse 0, when no name matches.
        /// </summary>
        private bool FindQuotaAsseSezione(AnpSection cSection, List<AnpPoint> cPointsProfile, double dQuotaRif, double dScaleY, Point3d dPointRif, out double dQuotaAsse)
        {
            dQuotaAsse = 0;
            foreach (AnpPoint p in cPointsProfile)
            {
                if (p.Name == cSection.Name)
                {
                    dQuotaAsse = dQuotaRif + ((p.Point.Y - dPointRif.Y) * dScaleY);

                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Linear search by exact, case-sensitive name. The first match wins, and its list position
        /// is returned so the caller can store the section back at that index. Without a match,
        /// cSection is null and nIndex is -1.
        /// </summary>
        public bool FindSection(string csSectName, List<AnpSection> cSectionsList, out AnpSection cSection, out int nIndex)
        {
            cSection = null;
            nIndex = -1;
            for (int i = 0; i < cSectionsList.Count; i++)
            {
                AnpSection oSezTemp = cSectionsList[i] as AnpSection;
                if (oSezTemp.Name == csSectName)
                {
                    nIndex = i;
                    cSection = oSezTemp;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Calcolo quota asse e punti profilo delle sezioni
        /// usando la polyline profilo ACAD (autocad).
        /// La polyline è complanare al punto di riferimento (pkRif/QuotaRif).
        /// Nessuna consultazione della griglia.
        /// </summary>
        public bool GetAssePointSectionsElevation(AnpProfile cProfile, ref List<AnpSection> cSections, ref Hashtable cSectionsPoints)
        {
            // The document lock wraps every read and write below, including the XData write; the
            // Tr variant relies on an open transaction instead.
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            {
                var profilePoints = AnpPolylineMng.GetPoints3DFromPolyline(cProfile.PolylineProfileId);

                bool validPoint = true;

                // Elevations are read off the drawn profile, so the profile must be drawn and its
                // reference line must still exist.
                if (!cProfile.IsProfileDraw)
                    validPoint = false;
                else if ((!cProfile.PointRefId.IsValid) || (cProfile.PointRefId.IsErased))
                    validPoint = false;

                if (!validPoint)
                    return false;

                if (cSections.Count == 0)
                    return false;

                ObjectId idLayerPoints;
                AnpLayerMng.Create(AnpCommon.LayerProfiliTracce, true, null, false, out idLayerPoints);

                // Stops without touching any section when the current layer cannot be drawn on.
                if (!AnpPromptMng.IsCurrentLayerDrawable())
                    return false;

                int dLayerPoints = (short)cProfile.Sections.ColorIndex;

                AnpSectionsMng cSecPnt = new AnpSectionsMng();
                // pointsTemp mixes profile vertices and section crossings, told apart by
                // PointType; the loop below walks them in list order.
                List<AnpPoint> pointsTemp = cSecPnt.GetPolyAndIntersectPoints(cSections, cProfile, true);

                if (cProfile.PointRefId.IsValid)
                {
                    if (!cProfile.PointRefId.IsErased)
                    {
                        DBObject obj;
                        AnpPromptMng.GetEntityById(cProfile.PointRefId, out obj);
                        Line lineRif = (Line)obj;
                        // The reference line's start point is the plotted origin of the profile,
                        // and horizontal plot positions are accumulated from it.
                        cProfile.PlotPoint = lineRif.StartPoint;
                    }
                }
                Point3d pStartPlotProfile = cProfile.PlotPoint;
                if (pointsTemp.Count < 2)
                {
                    return false;
                }
                AnpPoint p0 = pointsTemp[0];
                AnpPoint p1 = pointsTemp[1];
                AnpPoint pTemp = new AnpPoint("v1", pStartPlotProfile, AnpPointType.PROFILEPOINT);
                pTemp.ProfileSectPoint = p0.Point;

                double dScaleX = cProfile.ScaleX;
                double pkTotal = 0.0;

                // At iteration i, p1 is pointsTemp[i], p0 is the last profile vertex reached, and
                // pStartPlotProfile is that vertex's plotted position. The plan distance from p0
                // to p1, divided by ScaleXDraw, gives the horizontal plot offset. Example: vertex
                // A plotted at X 0, section S 30 units past A and ScaleXDraw 1 put S at X 30, and
                // the next vertex is still measured from A.
                for (int i = 1; i < pointsTemp.Count; i++)
                {
                    #region Sviluppo

                    Point3d p2 = p0.Point;
                    Point3d p3 = p1.Point;

                    double dQuotaXPlot = pStartPlotProfile.Y;

                    // Plan length only: Z values are dropped before measuring.
                    double dTemp1 = new Line(new Point3d(p2.X, p2.Y, 0.0), new Point3d(p3.X, p3.Y, 0.0)).Length;
                    double pxPlot = pStartPlotProfile.X + (dTemp1 / cProfile.ScaleXDraw);
                    double pyPlot = 0.0;

                    Point3d pPlot = new Point3d(pxPlot, dQuotaXPlot, pyPlot);
                    #endregion

                    // Section crossings do not move p0 or the plot origin, so all sections between
                    // two vertices are measured from the same vertex.
                    if (p1.PointType == AnpPointType.SECTIONPOINT)
                    {
                        // The last point of the list gets no elevation lookup, even when it is a
                        // section.
                        if (i < pointsTemp.Count - 1)
                        {
                            // Builds a vertical plane at the plotted X, spanning 10000 units each
                            // way in Y; its crossing with the profile polyline gives the profile
                            // height at that station.
                            Plane p = new Plane(new Point3d(pPlot.X, pPlot.Y - 10000, pPlot.Z), new Point3d(pPlot.X, pPlot.Y + 10000, pPlot.Z), new Point3d(pPlot.X, pPlot.Y + 10000, pPlot.Z + 10000));

                            List<Point3d> intersects;
                            AnpPolylineMng.GetIntersectPoints(profilePoints, p, new Point3d(pPlot.X, pPlot.Y - 10000, pPlot.Z), new Point3d(pPlot.X, pPlot.Y + 10000, pPlot.Z), out intersects);

                            if (intersects.Count > 0)
                            {
                                // If the profile polyline meets the vertical line more than once,
                                // only the first crossing is used.
                                pPlot = intersects[0];
                                //Quota asse
                                double dVarY = (pPlot.Y - cProfile.PointQuotaRif.Y) * cProfile.ScaleYDraw;
                                // Plot Y is turned back into an elevation: QuotaRif 200, reference
                                // Y 50, crossing Y 53 and ScaleYDraw 10 give 200 + 3*10 = 230.
                                double dQuota = cProfile.QuotaRif + dVarY;
                                AnpSection nsect;
                                int nIndex;
                                if (FindSection(p1.Name, cSections, out nsect, out nIndex))
                                {
                                    // Only the Z of the axis point changes; its plan position is
                                    // kept.
                                    Point3d pm = new Point3d(nsect.AssePointLine.X, nsect.AssePointLine.Y, dQuota);
                                    nsect.AssePointLine = pm;
                                    cSections[nIndex] = nsect;
                                    // The elevation is also stored as text in the section's XData,
                                    // formatted by double.ToString in the current culture.
                                    Program.AnpDocument.Database.SetXData(nsect.ObjectId, AnpCommon.AppXDataName, "ANP_SECTION_PNTASSEQUOTA", dQuota.ToString());

                                    // The axis point is added to the section's point list only
                                    // when the section is a key and PointInList does not already
                                    // find it.
                                    if (cSectionsPoints.Contains(nsect))
                                    {
                                        List<Point3d> sectPoints = (List<Point3d>)cSectionsPoints[nsect];

                                        if (!AnpSectionsMng.PointInList(ref pm, ref sectPoints))
                                        {
                                            sectPoints.Add(pm);
                                        }
                                    }
                                }
                            }
                        }

                        // When no crossing was found, pPlot keeps the Y of the current plot
                        // origin, and that position is what gets recorded here.
                        p1.ProfileSectPoint = pPlot;
                        double pkPlot = Math.Round(pkTotal + dTemp1, 2);
                        if (i < pointsTemp.Count - 1)
                        {
                            p1 = pointsTemp[i + 1];
                        }
                    }
                    else
                    {
                        // At a profile vertex, the running distance and the plot origin move
                        // forward, and p0 becomes this vertex so the next distance starts from it.
                        pkTotal += dTemp1;
                        pStartPlotProfile = pPlot;
                        AnpPoint pnt = new AnpPoint(p1.Name, pPlot, p1.PointType);
                        pnt.ProfileSectPoint = p1.Point;
                        if (i < pointsTemp.Count - 1)
                        {
                            p0 = pointsTemp[i];
                            p1 = pointsTemp[i + 1];
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Same computation as GetAssePointSectionsElevation, but reads and writes go through
        /// AnpTransactionMng.m_ta and the Tr helpers, and no document lock is taken, so it is meant
        /// to run inside that transaction.
        /// </summary>
        public bool GetAssePointSectionsElevationTr(AnpProfile cProfile, ref List<AnpSection> cSections, ref Hashtable cSectionsPoints)
        {
            var profilePoints = AnpPolylineMng.GetPoints3DFromPolylineOneTr(AnpTransactionMng.m_ta, cProfile.PolylineProfileId);

            bool validPoint = true;

            if (!cProfile.IsProfileDraw)
                validPoint = false;
            else if ((!cProfile.PointRefId.IsValid) || (cProfile.PointRefId.IsErased))
                validPoint = false;

            if (!validPoint)
                return false;

            if (cSections.Count == 0)
                return false;

            ObjectId idLayerPoints;
            AnpLayerMng.CreateTransaction(AnpCommon.LayerProfiliTracce, true, null, false, out idLayerPoints);

            if (!AnpPromptMng.IsCurrentLayerDrawableTr())
                return false;

            int dLayerPoints = (short)cProfile.Sections.ColorIndex;

            AnpSectionsMng cSecPnt = new AnpSectionsMng();
            List<AnpPoint> pointsTemp = cSecPnt.GetPolyAndIntersectPointsTr(cSections, cProfile, true);

            if (cProfile.PointRefId.IsValid)
            {
                if (!cProfile.PointRefId.IsErased)
                {
                    DBObject obj;
                    AnpPromptMng.GetEntityByIdTr(cProfile.PointRefId, out obj);
                    Line lineRif = (Line)obj;
                    cProfile.PlotPoint = lineRif.StartPoint;
                }
            }
            Point3d pStartPlotProfile = cProfile.PlotPoint;
            if (pointsTemp.Count < 2)
            {
                return false;
            }
            AnpPoint p0 = pointsTemp[0];
            AnpPoint p1 = pointsTemp[1];
            AnpPoint pTemp = new AnpPoint("v1", pStartPlotProfile, AnpPointType.PROFILEPOINT);
            pTemp.ProfileSectPoint = p0.Point;

            double dScaleX = cProfile.ScaleX;
            double pkTotal = 0.0;

            for (int i = 1; i < pointsTemp.Count; i++)
            {
                #region Sviluppo

                Point3d p2 = p0.Point;
                Point3d p3 = p1.Point;

                double dQuotaXPlot = pStartPlotProfile.Y;

                double dTemp1 = new Line(new Point3d(p2.X, p2.Y, 0.0), new Point3d(p3.X, p3.Y, 0.0)).Length;
                double pxPlot = pStartPlotProfile.X + (dTemp1 / cProfile.ScaleXDraw);
                double pyPlot = 0.0;

                Point3d pPlot = new Point3d(pxPlot, dQuotaXPlot, pyPlot);
                #endregion

                if (p1.PointType == AnpPointType.SECTIONPOINT)
                {
                    if (i < pointsTemp.Count - 1)
                    {
                        Plane p = new Plane(new Point3d(pPlot.X, pPlot.Y - 10000, pPlot.Z), new Point3d(pPlot.X, pPlot.Y + 10000, pPlot.Z), new Point3d(pPlot.X, pPlot.Y + 10000, pPlot.Z + 10000));

                        List<Point3d> intersects;
                        AnpPolylineMng.GetIntersectPointsTr(profilePoints, p, new Point3d(pPlot.X, pPlot.Y - 10000, pPlot.Z), new Point3d(pPlot.X, pPlot.Y + 10000, pPlot.Z), out intersects);

                        if (intersects.Count > 0)
                        {
                            pPlot = intersects[0];
                            //Quota asse
                            double dVarY = (pPlot.Y - cProfile.PointQuotaRif.Y) * cProfile.ScaleYDraw;
                            double dQuota = cProfile.QuotaRif + dVarY;
                            AnpSection nsect;
                            int nIndex;
                            if (FindSection(p1.Name, cSections, out nsect, out nIndex))
                            {
                                Point3d pm = new Point3d(nsect.AssePointLine.X, nsect.AssePointLine.Y, dQuota);
                                nsect.AssePointLine = pm;
                                cSections[nIndex] = nsect;
                                // Transaction-based counterpart of the XData write in the locked
                                // variant.
                                Program.AnpDocument.Database.SetXDataTransaction(nsect.ObjectId, AnpCommon.AppXDataName, "ANP_SECTION_PNTASSEQUOTA", dQuota.ToString());

                                if (cSectionsPoints.Contains(nsect))
                                {
                                    List<Point3d> sectPoints = (List<Point3d>)cSectionsPoints[nsect];

                                    if (!AnpSectionsMng.PointInList(ref pm, ref sectPoints))
                                    {
                                        sectPoints.Add(pm);
                                    }
                                }
                            }
                        }
                    }

                    p1.ProfileSectPoint = pPlot;
                    double pkPlot = Math.Round(pkTotal + dTemp1, 2);
                    if (i < pointsTemp.Count - 1)
                    {
                        p1 = pointsTemp[i + 1];
                    }
                }
                else
                {
                    pkTotal += dTemp1;
                    pStartPlotProfile = pPlot;
                    AnpPoint pnt = new AnpPoint(p1.Name, pPlot, p1.PointType);
                    pnt.ProfileSectPoint = p1.Point;
                    if (i < pointsTemp.Count - 1)
                    {
                        p0 = pointsTemp[i];
                        p1 = pointsTemp[i + 1];
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// For each section, intersects the profile's 3D polyline with the vertical plane through
        /// the section line (third point 100000 units above its end) and takes the first crossing
        /// as the axis point. The height comes from AnpFacesMng.FindElevation over cEntitites at
        /// that plan position; a result of -9999 or below leaves Z at 0, the no-elevation marker.
        /// </summary>
        private void GetAssePointSectionsElevationFromTerrain(AnpProfile cProfile, List<AnpSection> cSections, List<AnpEntity> cEntitites, ref Hashtable cSectionsPoints)
        {
            List<Point3d> points = cProfile.GetPoints3DFromPolyline3D();
            List<AnpPoint> pointsss = new List<AnpPoint>();
            if (cProfile != null)
            {
                pointsss = GetPolyAndIntersectPoints(cSections, cProfile, true);
            }

            foreach (AnpSection sect in cSections)
            {
                // The section must be a key of cSectionsPoints; its list is extended in place.
                List<Point3d> sectPoints = (List<Point3d>)cSectionsPoints[sect];

                Plane p = new Plane(sect.SectionLine.StartPoint, sect.SectionLine.EndPoint, new Point3d(sect.SectionLine.EndPoint.X, sect.SectionLine.EndPoint.Y, sect.SectionLine.EndPoint.Z + 100000));
                List<Point3d> intersects;
                AnpPolylineMng.GetIntersectPoints(points, p, sect.SectionLine.StartPoint, sect.SectionLine.EndPoint, out intersects);
                if (intersects.Count > 0)
                {
                    Point3d np = new Point3d(intersects[0].X, intersects[0].Y, 0);
                    double dQut = AnpFacesMng.FindElevation(cEntitites, np);
                    if (dQut > -9999)
                    {
                        np = new Point3d(np.X, np.Y, dQut);
                    }
                    
                    if(!AnpSectionsMng.PointInList(ref np,ref sectPoints))
                    {
                        sectPoints.Add(np);
                    }

                    // The axis point is replaced even when no terrain height was found, in which
                    // case it sits at Z 0.
                    sect.AssePointLine = np;
                }
            }
        }
        /// <summary>
        /// Fills in the height of each junction vertex between consecutive sections by
        /// interpolating by plan distance between the nearest quoted point on each side. Example:
        /// pA at Z 10 lies 4 units before the vertex and pB at Z 16 lies 2 units after it; dAB is 6
        /// and vertZ = 10 + 6*(4/6) = 14.
        /// </summary>
        private static void GetVertexElevation(bool bGetSectionPoints, List<AnpSection> cSections, List<AnpEntity> cEntitiesList, ref Hashtable cSectionsPoints, int numProgressBar, string csProgressMessage)
        {
            // The progress range is set to the section count, though only Count-1 junctions are
            // stepped through.
            Program.AnpProgressBar.SetProgressBarPrincValue(numProgressBar);
            Program.ProgressBarChanged(csProgressMessage, true, cSections.Count);

            // Guard: proceed only when all sections form a continuous path.
            if (!AreSectionsConsecutive(cSections))
                return;

            // Each pair (i, i+1) uses the end of cSection1 as its vertex; AreSectionsConsecutive
            // has checked that this matches the start of cSection2 within 0.001 in X and in Y.
            for (int i = 0; i < cSections.Count - 1; i++)
            {
                Program.ProgressBarChanged(csProgressMessage, false, i);

                AnpSection cSection1 = cSections[i];
                AnpSection cSection2 = cSections[i + 1];

                Point3d cVertex = cSection1.SectionLine.EndPoint;

                List<Point3d> pts1 = cSectionsPoints[cSection1] as List<Point3d>;
                List<Point3d> pts2 = cSectionsPoints[cSection2] as List<Point3d>;

                // Skip the boundary vertex if it already has a computed quota on either side
                if (pts1 != null && pts2 != null
                    && !HasQuotaAt(pts1, cVertex)
                    && !HasQuotaAt(pts2, cVertex)
                    && FindNearestQuotedPoint(pts1, cVertex, out Point3d pA)
                    && FindNearestQuotedPoint(pts2, cVertex, out Point3d pB))
                {
                    double dA  = DistXY(pA, cVertex);
                    double dB  = DistXY(cVertex, pB);
                    double dAB = dA + dB;
                    if (dAB > 1e-9)
                    {
                        double vertZ = pA.Z + (pB.Z - pA.Z) * (dA / dAB);
                        // The new vertex point is added only to the first section's list; the next
                        // section's list is left unchanged.
                        pts1.Add(new Point3d(cVertex.X, cVertex.Y, vertZ));
                    }
                }
            }
        }

        /// <summary>
        /// Verifica che ogni sezione inizi esattamente dove finisce la precedente.
        /// Restituisce false al primo gap trovato (toll in unità di disegno).
        /// </summary>
        private static bool AreSectionsConsecutive(List<AnpSection> cSections, double dTol = 0.001)
        {
            // Fewer than two sections do not count as consecutive, so GetVertexElevation does
            // nothing for a single section. Only X and Y are compared, each within dTol on its
            // own.
            if (cSections == null || cSections.Count < 2)
                return false;
            for (int k = 0; k < cSections.Count - 1; k++)
            {
                Point3d endK   = cSections[k].SectionLine.EndPoint;
                Point3d startK1 = cSections[k + 1].SectionLine.StartPoint;
                if (Math.Abs(endK.X - startK1.X) > dTol || Math.Abs(endK.Y - startK1.Y) > dTol)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Plan distance, ignoring Z; the vertex interpolation and extrapolation helpers use it for
        /// all their distances.
        /// </summary>
        private static double DistXY(Point3d cA, Point3d cB)
        {
            double dx = cB.X - cA.X;
            double dy = cB.Y - cA.Y;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>
        /// Reports whether a point with non-zero Z lies inside a square of half-side dTol around
        /// the vertex. A real elevation of exactly 0 is treated as missing, matching the rest of
        /// this file.
        /// </summary>
        private static bool HasQuotaAt(List<Point3d> cPoints, Point3d cVertex, double dTol = 0.002)
        {
            foreach (Point3d p in cPoints)
            {
                if (p.Z == 0) continue;
                if (Math.Abs(p.X - cVertex.X) <= dTol && Math.Abs(p.Y - cVertex.Y) <= dTol)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the point nearest the vertex by plan distance among those with non-zero Z that
        /// lie more than 0.002 from it, so a point at the vertex never serves as its own neighbour.
        /// On ties, the first point in list order is kept; with no candidate, the method returns
        /// false and Point3d.Origin.
        /// </summary>
        private static bool FindNearestQuotedPoint(List<Point3d> cPoints, Point3d cVertex, out Point3d cResult)
        {
            cResult = Point3d.Origin;
            double best = double.MaxValue;
            bool found = false;
            foreach (Point3d p in cPoints)
            {
                if (p.Z == 0) continue;
                double d = DistXY(p, cVertex);
                if (d <= 0.002) continue;   // esclude tutti i punti al vertice
                if (d < best)
                {
                    best = d;
                    cResult = p;
                    found = true;
                }
            }
            return found;
        }

        /// <summary>
        /// Gives a section's start (bStart true) or end vertex a height by continuing the slope of
        /// its two nearest quoted points. Example: nearest point a at Z 12 lies 3 units from the
        /// vertex and b at Z 10 lies 5 units from a, so vz = 12 + (12-10)*(3/5) = 13.2. Does
        /// nothing when the vertex already has a quota, the list is missing, or fewer than two
        /// points carry a height.
        /// </summary>
        private static void ExtrapolateEndVertex(AnpSection cSection, Hashtable cSectionsPoints, bool bStart)
        {
            var pts = cSectionsPoints[cSection] as List<Point3d>;
            if (pts == null || pts.Count < 2) return;

            var cVertex = bStart ? cSection.SectionLine.StartPoint : cSection.SectionLine.EndPoint;
            if (HasQuotaAt(pts, cVertex)) return;

            var withQuota = new List<Point3d>();
            foreach (var p in pts) if (p.Z != 0) withQuota.Add(p);
            if (withQuota.Count < 2) return;

            withQuota.Sort((p1, p2) => DistXY(p1, cVertex).CompareTo(DistXY(p2, cVertex)));
            var a = withQuota[0]; var b = withQuota[1];
            double seg = DistXY(a, b);
            // Two quoted points at the same plan position give no slope.
            if (seg <= 1e-9) return;

            double t = DistXY(a, cVertex);
            double vz = a.Z + (a.Z - b.Z) * (t / seg);
            pts.Add(new Point3d(cVertex.X, cVertex.Y, vz));
        }

        /// <summary>
        /// Adds each section's start and end point to its own list when that end has Z 0, with no
        /// duplicate check; ends that already carry a height are not added. Every section must
        /// already be a key with a list in cSectionsPoints.
        /// </summary>
        private static void AddVertex(List<AnpSection> cSections, ref Hashtable cSectionsPoints)
        { 
            for (int i = 0; i < cSections.Count; i++)
            {
                AnpSection cSection1 = cSections[i] as AnpSection;

                Point3d pStart = cSection1.SectionLine.StartPoint;
                Point3d pEnd = cSection1.SectionLine.EndPoint;

                if (pStart.Z == 0)
                {
                    var pSectTemp = (List<Point3d>)cSectionsPoints[cSection1];
                    pSectTemp.Add(pStart);
                    // Storing the same list back under its key leaves the table unchanged; the Add
                    // above has already changed the list.
                    cSectionsPoints[cSection1] = pSectTemp;
                }
                if (pEnd.Z == 0)
                {
                    var pSectTemp = (List<Point3d>)cSectionsPoints[cSection1];
                    pSectTemp.Add(pEnd);
                    cSectionsPoints[cSection1] = pSectTemp;
                }
            }
        }
        /// <summary>
        /// Estimates the height at cPStart from entities crossing a vertical plane laid along a
        /// diagonal through it, from (-150,-150) to (+150,+150) relative to the point. Because that
        /// line rises in both X and Y, sorting the collected points by X orders them along it, so
        /// the entries just before and after cPStart are its neighbours on the line.
        /// </summary>
        private static bool GetQuotaPointFromPolyline(Point3d cPStart, List<AnpEntity> cEntitiesList, out Point3d cPOut)
        {
            cPOut = Point3d.Origin;

            int adltaX = 150;
            int adltaY = 150;
            Point3d pDeltaXY = new Point3d(cPStart.X + adltaX, cPStart.Y + adltaY, cPStart.Z);
            Point3d pDeltaX_Y = new Point3d(cPStart.X - adltaX, cPStart.Y - adltaY, cPStart.Z);
            Plane planeAtRif = new Plane(pDeltaXY, pDeltaX_Y, new Point3d(pDeltaX_Y.X, pDeltaX_Y.Y, pDeltaX_Y.Z + 20000));
            List<Point3d> pTemp1 = new List<Point3d>();
            pTemp1.Add(cPStart);

            foreach (AnpEntity entity in cEntitiesList)
            {
                List<Point3d> tempPoints;

                bool isOne = true;
                GetPlaneIntersectPoints(planeAtRif, pDeltaXY, pDeltaX_Y, entity, false, out tempPoints, ref isOne);

                pTemp1.AddRange(tempPoints);
            }

            pTemp1.Sort(delegate (Point3d p1, Point3d p2) { return p1.X.CompareTo(p2.X); });

            for(int i=0;i<pTemp1.Count;i++)
            {
                Point3d pointsTemp = pTemp1[i];
                if (pointsTemp == cPStart)
                {
                    // A point at either end of the sorted list has only one neighbour and gets no
                    // height from this step.
                    if(i > 0 && i < pTemp1.Count -1)
                    {
                        Point3d pbefore = pTemp1[i - 1];
                        Point3d pafter = pTemp1[i + 1];

                        double qscala = new Line(new Point3d(pbefore.X, pbefore.Y, 0), new Point3d(pafter.X, pafter.Y, 0)).Length;
                        double qstart = new Line(new Point3d(pbefore.X, pbefore.Y, 0), new Point3d(pointsTemp.X, pointsTemp.Y, 0)).Length;

                        if (qscala != 0)
                        {
                            double deltaGenQuota = pbefore.Z - pafter.Z;

                            // Linear interpolation by plan distance from the previous neighbour:
                            // before Z 10, after Z 20, qscala 10 and qstart 4 give 10 - (-10*4)/10
                            // = 14.
                            double zq = pbefore.Z - (deltaGenQuota * qstart) / qscala;

                            cPOut = new Point3d(cPStart.X, cPStart.Y, zq);
                            return true;
                        }
                    }
                }
            }

            return false;
        }
        /// <summary>
        /// Collects every crossing of the vertical plane through the section line (third point
        /// 100000 units above the end) with the polylines and 3D faces on the model's layers,
        /// clipped to the section's ends. It also adds the first crossing with the profile's 3D
        /// polyline as the axis point.
        /// </summary>
        public bool GetSectionPoints(AnpProfile cProfile, AnpModel cModelSel, Point3d cPointSezStart, Point3d cPointSezEnd, out List<Point3d> cPointsIntersect, out Point3d cPointAsse)
        {
            cPointAsse = Point3d.Origin;
            cPointsIntersect = new List<Point3d>();

            Plane p = new Plane(cPointSezEnd, cPointSezStart, new Point3d(cPointSezEnd.X, cPointSezEnd.Y, cPointSezEnd.Z + 100000));
            foreach (AnpLayer oLayerSel in cModelSel.Layers)
            {
                ObjectId[] objIdsList;
                AnpLayerMng.GetEntIdArrayFromLayer(oLayerSel.Name, "LWPOLYLINE,POLYLINE,3DFACE", out objIdsList);
                foreach (ObjectId objId in objIdsList)
                {
                    DBObject obj;
                    AnpPromptMng.GetEntityById(objId, out obj);

                    List<Point3d> intersects;
                    GetPlaneIntersectPoints(p, cPointSezStart, cPointSezEnd, obj, true, out intersects);

                    cPointsIntersect.AddRange(intersects);
                }
            }

            List<Point3d> intersectsPoly;
            AnpPolylineMng.GetIntersectPoints(cProfile.GetPoints3DFromPolyline3D(), p, cPointSezStart, cPointSezEnd, out intersectsPoly);

            // Without a profile crossing, cPointAsse stays Point3d.Origin, and the method can
            // still return true if the entities gave two or more points.
            if (intersectsPoly.Count > 0)
            {
                cPointAsse = intersectsPoly[0];
                cPointsIntersect.Add(cPointAsse);
            }

            if (cPointsIntersect.Count < 2)
            {
                return false;
            }
            // RensavikQuickSortPoints does the ordering, and its Output replaces the list.
            RensavikQuickSortPoints quickSort = new RensavikQuickSortPoints(cPointsIntersect);
            quickSort.Sort();
            cPointsIntersect = quickSort.Output;

            List<Point3d> pOutNew = new List<Point3d>();
            // The sorted list is reversed when the section's start has the larger X.
            if(cPointSezStart.X > cPointSezEnd.X)
            {
                for(int i = cPointsIntersect.Count - 1; i >= 0; i--)
                {
                    pOutNew.Add(cPointsIntersect[i]);
                }
                cPointsIntersect = pOutNew;
            }

            return true;
        }
    }
}
