/*
 * Works between pairs of cross sections: it merges points of one section into another by their
 * offset from each section's axis, splits triangles at points where the level difference changes
 * sign, builds a triangle strip between two sections' point lists, and draws 3D polylines and
 * lines joining matching projection vertices across consecutive sections. The mixing methods tag
 * each projected point with SterroRiporto 0, 1 or 2 and a scaled DiffQuota. GetCrossingPoint and
 * GetDistanceCrossingPoint use DiffQuota to place a crossing, and GetCrossingPoint also reads
 * ProfileSectPoint. GetSurfaceTrianglesFromSections is the step that fills ProfileSectPoint, so it
 * has to run before GetCrossingPoint is used on those points.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra
{

    internal partial class AnpSurfacesMng
    {
        /// <summary>
        /// Restituisce la lista dei punti contenente tutti i punti della proiezione modello originale e proiettati 
        /// presenti nel secondo gruppo di sezioni mantenendo l'ordine rispetto una singola sezione
        /// </summary>
        List<AnpPoint> GetPointsMixTwoSections(List<AnpPoint> cPointsSection1, List<AnpPoint> cPointsSection2, AnpSection cSection1
            , AnpSection cSection2, Polyline2d cPolySect, Polyline2d cPolyProjSect, double dScectScaleY, bool bIsSurface)
        {
            // An empty second list is returned unchanged; this guard is also needed because the
            // fallback branches below index the first and last elements of this list.
            if (cPointsSection2.Count == 0)
            {
                return cPointsSection2;
            }


            // Walks the first section in order, but index 0 is skipped and only SECTIONPOINT
            // entries are handled. The first point of section 1 and all model points are never
            // carried over.
            for (int i = 0; i < cPointsSection1.Count; i++)
            {
                AnpPoint cP = cPointsSection1[i];
                if (i != 0)
                {
                    if (cP.PointType == AnpPointType.SECTIONPOINT)
                    {
                        // dDelta is the point's horizontal offset from section 1's axis, and it is
                        // reapplied at section 2's axis. Example: point X 105 and axis X 100 give
                        // dDelta 5; a section 2 axis at (300, 50) gives a vertical probe at X 305
                        // running from Y -950 to Y 1050.
                        double dDelta = cP.Point.X - cSection1.AssePointSection.X;
                        Point3d cAssePoint = cSection2.AssePointSection;
                        // The probe is a temporary Line, never added to the database, that is used
                        // only as an intersection operand. Its end Z takes the source point's Z
                        // while its start Z is 0.
                        Line cLineInt = new Line(new Point3d(cAssePoint.X + dDelta, cAssePoint.Y - 1000, 0),
                                                    new Point3d(cAssePoint.X + dDelta, cAssePoint.Y + 1000, cP.Point.Z));
                        Point3dCollection cIntPoints = new Point3dCollection();
                        // Only the first intersection is used, so if the section polyline crosses
                        // the probe more than once, the remaining hits are ignored.
                        cPolySect.IntersectWith(cLineInt, Intersect.OnBothOperands, cIntPoints, (IntPtr)0, (IntPtr)0);
                        if (cIntPoints != null && cIntPoints.Count > 0)
                        {
                            AnpPoint cPointSection = new AnpPoint("", cIntPoints[0], AnpPointType.SECTIONPOINT);

                            // A fresh collection is needed here, because IntersectWith appends to
                            // the collection it is given and reusing the old one would leave the
                            // section hit at index 0.
                            cIntPoints = new Point3dCollection();
                            cPolyProjSect.IntersectWith(cLineInt, Intersect.OnBothOperands, cIntPoints, (IntPtr)0, (IntPtr)0);
                            if (cIntPoints != null && cIntPoints.Count > 0)
                            {
                                AnpPoint cPProjSection = new AnpPoint("", cIntPoints[0], AnpPointType.MODELPOINT);
                                // Classifies the projected point against the section point. A Y
                                // gap under 0.02 gives 0, a section point lying below the
                                // projection gives 1, and anything else gives 2.
                                if (Math.Abs(cPointSection.Point.Y - cIntPoints[0].Y) < 0.02)
                                {
                                    cPProjSection.SterroRiporto = 0;
                                }
                                else if (cPointSection.Point.Y < cIntPoints[0].Y)
                                {
                                    cPProjSection.SterroRiporto = 1;
                                }
                                else
                                {
                                    cPProjSection.SterroRiporto = 2;
                                }

                                // The sign follows the projection minus the section, scaled by
                                // dScectScaleY. Example: projection Y 12.5, section Y 12.0 and
                                // scale 10 give DiffQuota 5.0, and SterroRiporto is 1 because the
                                // section is lower.
                                cPProjSection.DiffQuota = (cPProjSection.Point.Y - cPointSection.Point.Y) * dScectScaleY;

                                // AddOrderPoint returns the list to keep using, so every call is
                                // reassigned to cPointsSection2.
                                cPointsSection2 = AnpPolylineMng.AddOrderPoint(cPointsSection2, cPProjSection);

                                // When the target is not a surface, the section point is also
                                // inserted and the projected point is passed to AddOrderPoint a
                                // second time, so it can end up on both sides of the section
                                // point.
                                if (!bIsSurface)
                                {
                                    cPointsSection2 = AnpPolylineMng.AddOrderPoint(cPointsSection2, cPointSection);
                                    cPointsSection2 = AnpPolylineMng.AddOrderPoint(cPointsSection2, cPProjSection);
                                }
                            }
                            else
                            {
                                // The section was hit but the projection was not. If the last
                                // point of the list lies left of the section hit, or this is the
                                // last source point, the last element is passed in again.
                                if (cPointsSection2[cPointsSection2.Count - 1].Point.X < cPointSection.Point.X
                                    || i == (cPointsSection1.Count - 1))
                                {
                                    cPointsSection2 = AnpPolylineMng.AddOrderPoint(cPointsSection2,
                                        cPointsSection2[cPointsSection2.Count - 1]);
                                }
                                else if (cPointsSection2[0].Point.X > cPointSection.Point.X
                                    || i == 0)
                                {
                                    // If instead the first point lies right of the section hit,
                                    // the first element is passed in again. Otherwise the bare
                                    // section point is inserted with no projection data.
                                    cPointsSection2 = AnpPolylineMng.AddOrderPoint(cPointsSection2,
                                        cPointsSection2[0]);
                                }
                                else
                                {
                                    cPointsSection2 = AnpPolylineMng.AddOrderPoint(cPointsSection2, cPointSection);

                                }
                            }
                        }
                        else
                        {
                            // The section polyline was not hit at all. The first element is
                            // repeated when it lies at or right of the probe X, and the last
                            // element is repeated otherwise.
                            if (cPointsSection2[0].Point.X >= cAssePoint.X + dDelta)
                            {
                                cPointsSection2 = AnpPolylineMng.AddOrderPoint(cPointsSection2, cPointsSection2[0]);
                            }
                            else
                            {
                                cPointsSection2 = AnpPolylineMng.AddOrderPoint(cPointsSection2,
                                        cPointsSection2[cPointsSection2.Count - 1]);
                            }
                        }

                    }
                }

            }

            // The list returned here may be a different instance from the one passed in, depending
            // on what AddOrderPoint returns.
            return cPointsSection2;

        }

        /// <summary>
        /// Restituisce la lista dei punti contenente tutti i punti della proiezione modello originale e proiettati 
        /// presenti nel secondo gruppo di sezioni mantenendo l'ordine rispetto una singola sezione
        /// </summary>
        List<AnpPoint> GetPointsMixTwoSections(List<AnpPoint> cPointsSection1, List<AnpPoint> cPointsSection2, AnpSection cSection1
            , AnpSection cSection2, Polyline2d cPolySect, Polyline cPolyProjSect, double dScectScaleY, bool bIsSurface)
        {
            // Same algorithm as the overload above. The only difference is that the projection is
            // a lightweight Polyline instead of a Polyline2d, so any change to the classification
            // or ordering rules has to be made in both methods.
            if (cPointsSection2.Count == 0)
            {
                return cPointsSection2;
            }


            for (int i = 0; i < cPointsSection1.Count; i++)
            {
                AnpPoint cP = cPointsSection1[i];
                if (i != 0)
                {
                    if (cP.PointType == AnpPointType.SECTIONPOINT)
                    {
                        double dDelta = cP.Point.X - cSection1.AssePointSection.X;
                        Point3d cAssePoint = cSection2.AssePointSection;
                        Line cLineInt = new Line(new Point3d(cAssePoint.X + dDelta, cAssePoint.Y - 1000, 0),
                                                    new Point3d(cAssePoint.X + dDelta, cAssePoint.Y + 1000, cP.Point.Z));
                        Point3dCollection cIntPoints = new Point3dCollection();
                        cPolySect.IntersectWith(cLineInt, Intersect.OnBothOperands, cIntPoints, (IntPtr)0, (IntPtr)0);
                        if (cIntPoints != null && cIntPoints.Count > 0)
                        {
                            AnpPoint cPointSection = new AnpPoint("", cIntPoints[0], AnpPointType.SECTIONPOINT);

                            cIntPoints = new Point3dCollection();
                            // As in the other overload, only the first projection hit is used, and
                            // the SterroRiporto thresholds and DiffQuota scaling that follow must
                            // stay identical.
                            cPolyProjSect.IntersectWith(cLineInt, Intersect.OnBothOperands, cIntPoints, (IntPtr)0, (IntPtr)0);
                            if (cIntPoints != null && cIntPoints.Count > 0)
                            {
                                AnpPoint cPProjSection = new AnpPoint("", cIntPoints[0], AnpPointType.MODELPOINT);
                                if (Math.Abs(cPointSection.Point.Y - cIntPoints[0].Y) < 0.02)
                                {
                                    cPProjSection.SterroRiporto = 0;
                                }
                                else if (cPointSection.Point.Y < cIntPoints[0].Y)
                                {
                                    cPProjSection.SterroRiporto = 1;
                                }
                                else
                                {
                                    cPProjSection.SterroRiporto = 2;
                                }

                                cPProjSection.DiffQuota = (cPProjSection.Point.Y - cPointSection.Point.Y) * dScectScaleY;

                                cPointsSection2 = AnpPolylineMng.AddOrderPoint(cPointsSection2, cPProjSection);

                                if (!bIsSurface)
                                {
                                    cPointsSection2 = AnpPolylineMng.AddOrderPoint(cPointsSection2, cPointSection);
                                    cPointsSection2 = AnpPolylineMng.AddOrderPoint(cPointsSection2, cPProjSection);
                                }
                            }
                            else
                            {
                                // Without a projection hit, the first or last element is repeated,
                                // or the bare section point is inserted, by the same X comparisons
                                // as in the Polyline2d overload.
                                if (cPointsSection2[cPointsSection2.Count - 1].Point.X < cPointSection.Point.X
                                    || i == (cPointsSection1.Count - 1))
                                {
                                    cPointsSection2 = AnpPolylineMng.AddOrderPoint(cPointsSection2,
                                        cPointsSection2[cPointsSection2.Count - 1]);
                                }
                                else if (cPointsSection2[0].Point.X > cPointSection.Point.X
                                    || i == 0)
                                {
                                    cPointsSection2 = AnpPolylineMng.AddOrderPoint(cPointsSection2,
                                        cPointsSection2[0]);
                                }
                                else
                                {
                                    cPointsSection2 = AnpPolylineMng.AddOrderPoint(cPointsSection2, cPointSection);

                                }
                            }

                        }
                        else
                        {
                            if (cPointsSection2[0].Point.X >= cAssePoint.X + dDelta)
                            {
                                cPointsSection2 = AnpPolylineMng.AddOrderPoint(cPointsSection2, cPointsSection2[0]);
                            }
                            else
                            {
                                cPointsSection2 = AnpPolylineMng.AddOrderPoint(cPointsSection2,
                                        cPointsSection2[cPointsSection2.Count - 1]);
                            }
                        }

                    }
                }

            }

            return cPointsSection2;

        }

        /// <summary>
        /// Splits a triangle that two crossing points cut into three pieces. The piece at vertex 1
        /// and the piece touching vertex 3 are kept only when that vertex has SterroRiporto 1 or 2,
        /// taking that value. The piece (v3, v2, c1) is always kept: it gets 1 if either of its
        /// vertices is 1, and 2 in every other case. The result holds 1 to 3 triangles.
        /// </summary>
        List<AnpTriangle> CreateTrianglesCrossingPoint(AnpPoint cVertex1, AnpPoint cVertex2, AnpPoint cVertex3
            , Point3d cCrossPoint1, Point3d cCrossPoint2)
        {
            List<AnpTriangle> cTrianglesOut = new List<AnpTriangle>();
            // Each crossing point is wrapped in a new AnpPoint built only from coordinates, so any
            // SterroRiporto or DiffQuota on these points is whatever that constructor sets.
            AnpPoint cNewPoint1 = new AnpPoint(cCrossPoint1);
            AnpPoint cNewPoint2 = new AnpPoint(cCrossPoint2);

            AnpTriangle cNewTri = new AnpTriangle(cVertex1, cNewPoint1, cNewPoint2);
            if (cVertex1.SterroRiporto == 1)
            {
                cNewTri.SterroRiporto = 1;
                cTrianglesOut.Add(cNewTri);
            }
            else if (cVertex1.SterroRiporto == 2)
            {
                cNewTri.SterroRiporto = 2;
                cTrianglesOut.Add(cNewTri);
            }

            // Triangle on vertex 3's side of the cut. If vertex 3 has SterroRiporto 0, this piece
            // is dropped.
            cNewTri = new AnpTriangle(cNewPoint1, cVertex3, cNewPoint2);
            if (cVertex3.SterroRiporto == 1)
            {
                cNewTri.SterroRiporto = 1;
                cTrianglesOut.Add(cNewTri);
            }
            else if (cVertex3.SterroRiporto == 2)
            {
                cNewTri.SterroRiporto = 2;
                cTrianglesOut.Add(cNewTri);
            }

            cNewTri = new AnpTriangle(cVertex3, cVertex2, cNewPoint1);
            // 1 takes priority over 2. When both vertices are 0, the final else still tags the
            // piece 2 and adds it.
            if (cVertex2.SterroRiporto == 1 || cVertex3.SterroRiporto == 1)
            {
                cNewTri.SterroRiporto = 1;
                cTrianglesOut.Add(cNewTri);
            }
            else if (cVertex2.SterroRiporto == 2 || cVertex3.SterroRiporto == 2)
            {
                cNewTri.SterroRiporto = 2;
                cTrianglesOut.Add(cNewTri);
            }
            else
            {
                cNewTri.SterroRiporto = 2;
                cTrianglesOut.Add(cNewTri);
            }


            return cTrianglesOut;
        }

        /// <summary>
        /// Single-crossing split into (v1, v3, c) and (v3, v2, c). Both triangles are always
        /// returned, each tagged 1 if either of its original vertices is 1 and tagged 2 otherwise,
        /// including when both are 0.
        /// </summary>
        List<AnpTriangle> CreateTrianglesCrossingPoint(AnpPoint cVertex1, AnpPoint cVertex2, AnpPoint cVertex3
            , Point3d cCrossPoint1)
        {
            List<AnpTriangle> cTrianglesOut = new List<AnpTriangle>();
            AnpPoint cNewPoint1 = new AnpPoint(cCrossPoint1);

            AnpTriangle cNewTri = new AnpTriangle(cVertex1, cVertex3, cNewPoint1);
            if (cVertex1.SterroRiporto == 1 || cVertex3.SterroRiporto == 1)
            {
                cNewTri.SterroRiporto = 1;
                cTrianglesOut.Add(cNewTri);
            }
            else if (cVertex1.SterroRiporto == 2 || cVertex3.SterroRiporto == 2)
            {
                cNewTri.SterroRiporto = 2;
                cTrianglesOut.Add(cNewTri);
            }
            else
            {
                cNewTri.SterroRiporto = 2;
                cTrianglesOut.Add(cNewTri);
            }

            cNewTri = new AnpTriangle(cVertex3, cVertex2, cNewPoint1);
            if (cVertex2.SterroRiporto == 1 || cVertex3.SterroRiporto == 1)
            {
                cNewTri.SterroRiporto = 1;
                cTrianglesOut.Add(cNewTri);
            }
            else if (cVertex2.SterroRiporto == 2 || cVertex3.SterroRiporto == 2)
            {
                cNewTri.SterroRiporto = 2;
                cTrianglesOut.Add(cNewTri);
            }
            else
            {
                cNewTri.SterroRiporto = 2;
                cTrianglesOut.Add(cNewTri);
            }

            return cTrianglesOut;
        }

        /// <summary>
        /// Linear interpolation of where a value changes sign along a segment of length dLength:
        /// |a1|·L/(|a1|+|a2|). Example: areas 3 and -1 over length 8 give 3·8/4 = 6. The result is
        /// capped at dLength. If both areas are 0, the division gives NaN, which passes the cap and
        /// is returned.
        /// </summary>
        private double GetDistanceCrossingPoint(double dArea1, double dArea2, double dLength)
        {
            double dAreaTot = Math.Abs(dArea1) + Math.Abs(dArea2);
            double dDistance = (dArea1 * dLength) / dAreaTot;
            if (dDistance > dLength)
                dDistance = dLength;

            return Math.Abs(dDistance);
        }

        /// <summary>
        /// Same interpolation as above, driven by the two points' DiffQuota values. Example:
        /// DiffQuota 2 and -3 over 10 give 4.
        /// </summary>
        private double GetDistanceCrossingPoint(AnpPoint cPoint1, AnpPoint cPoint2, double dLength)
        {
            double dAreaTot = Math.Abs(cPoint1.DiffQuota) + Math.Abs(cPoint2.DiffQuota);
            double dDistance = (cPoint1.DiffQuota * dLength) / dAreaTot;
            if (dDistance > dLength)
                dDistance = dLength;

            return Math.Abs(dDistance);
        }

        /// <summary>
        /// Places the crossing on the segment between the two ProfileSectPoint values, at the
        /// fraction DiffQuota1/(|DiffQuota1|+|DiffQuota2|) of its 3D length, so both points must
        /// already have ProfileSectPoint set. Example: (0,0,0) with DiffQuota 2 and (10,0,0) with
        /// DiffQuota -3 give length 10 and portion 4, so the result is (4,0,0).
        /// </summary>
        private Point3d GetCrossingPoint(AnpPoint cPoint1, AnpPoint cPoint2)
        {
            Line cLine = new Line(cPoint1.ProfileSectPoint, cPoint2.ProfileSectPoint);
            double Distanza = cLine.Length;
            double PortionDeltaZ = (cPoint1.DiffQuota /
                (Math.Abs(cPoint1.DiffQuota) + Math.Abs(cPoint2.DiffQuota))) * Distanza;


            // The sine and cosine are taken against the 3D length, and their signs are discarded
            // just below. The direction toward point 2 is restored afterwards by comparing
            // coordinates.
            double sin = (cPoint1.ProfileSectPoint.Y - cPoint2.ProfileSectPoint.Y) / Distanza;

            double Dy = PortionDeltaZ * sin;

            Dy = Math.Abs(Dy);

            double cos = (cPoint1.ProfileSectPoint.X - cPoint2.ProfileSectPoint.X) / Distanza;

            double Dx = PortionDeltaZ * cos;

            Dx = Math.Abs(Dx);

            if (cPoint1.ProfileSectPoint.X > cPoint2.ProfileSectPoint.X)
            {
                Dx = -Dx;
            }

            if (cPoint1.ProfileSectPoint.Y > cPoint2.ProfileSectPoint.Y)
            {
                Dy = -Dy;
            }

            // The Z step is the slope over the 3D length times the planar distance actually moved,
            // and it is signed so that the point moves toward point 2's Z.
            double tan = (cPoint1.ProfileSectPoint.Z - cPoint2.ProfileSectPoint.Z) /
                Distanza;
            Line cLine2 = new Line(cPoint1.ProfileSectPoint, new Point3d
                (cPoint1.ProfileSectPoint.X + Dx
                , cPoint1.ProfileSectPoint.Y + Dy, cPoint1.ProfileSectPoint.Z));
            double DistanzaCurrent = cLine2.Length;
            double Dz = Math.Abs(DistanzaCurrent * tan);
            if (cPoint1.ProfileSectPoint.Z > cPoint2.ProfileSectPoint.Z)
            {
                Dz = -Dz;
            }

            return new Point3d(cPoint1.ProfileSectPoint.X + Dx, cPoint1.ProfileSectPoint.Y +
                   Dy, cPoint1.ProfileSectPoint.Z + Dz);

        }

        /// <summary>
        /// Builds triangles between two ordered point lists, one per section. The output is empty
        /// if either list is empty or if either section's LineId does not resolve to a Line. As a
        /// side effect, every point it visits gets its ProfileSectPoint assigned from
        /// TransferSectPointOnPlan.
        /// </summary>
        private void GetSurfaceTrianglesFromSections(
            List<AnpPoint> cPointspoly1,
            List<AnpPoint> cPointspoly2,
            AnpSection cSection1,
            AnpSection cSection2,
            double dScaleX,
            double dScaleY,
            out List<AnpTriangle> cTriangles)
        {
            // Inizializzazione della lista dei triangoli di output
            cTriangles = new List<AnpTriangle>();

            // The out list is already assigned at this point, so callers always receive a list,
            // even when the method returns early.
            if (cPointspoly1.Count == 0 || cPointspoly2.Count == 0)
                return;

            // Assicuriamoci che cPointspoly1 sia il percorso con più punti
            if (cPointspoly1.Count < cPointspoly2.Count)
            {
                // Scambiamo percorsi e sezioni per massimizzare i punti iterati.
                var tempPolyLine = cPointspoly1;
                // The sections are swapped together with the lists so that each point list keeps
                // being transferred with its own section.
                cPointspoly1 = cPointspoly2;
                cPointspoly2 = tempPolyLine;

                var tempSection = cSection1;
                cSection1 = cSection2;
                cSection2 = tempSection;
            }

            DBObject cObjLine1;
            AnpPromptMng.GetEntityById(cSection1.LineId, out cObjLine1);
            Line cLine1 = cObjLine1 as Line;
            if (cLine1 == null)
                return; // errore di lettura linea 1

            DBObject cObjLine2;
            AnpPromptMng.GetEntityById(cSection2.LineId, out cObjLine2);
            Line cLine2 = cObjLine2 as Line;
            if (cLine2 == null)
                return; // errore di lettura linea 2

            // Iterazione sui punti delle polilinee
            for (int i = 0; i < cPointspoly1.Count - 1; i++)
            {
                // Punti corrente su cPoints1
                AnpPoint cPt1Start = cPointspoly1[i];
                // Each iteration handles the segment i to i+1 of the longer list. The end point is
                // transferred again as the next iteration's start, which gives the same
                // ProfileSectPoint twice.
                AnpPoint cPt1End = cPointspoly1[i + 1];

                // Conversione da Point3d a Point2d
                Point2d cPt1StartOrigin = new Point2d(cPt1Start.Point.X, cPt1Start.Point.Y);
                Point2d cPt1EndOrigin = new Point2d(cPt1End.Point.X, cPt1End.Point.Y);

                // Calcolo punti corrispondenti sul piano del profilo per cPoints1
                Point3d cPt1StartProfile = TransferSectPointOnPlan(cPt1StartOrigin, cSection1,
                    dScaleX, dScaleY);
                cPt1Start.ProfileSectPoint = cPt1StartProfile;

                Point3d cPt1EndProfile = TransferSectPointOnPlan(cPt1EndOrigin, cSection1,
                    dScaleX, dScaleY);
                cPt1End.ProfileSectPoint = cPt1EndProfile;

                // While the shorter list still has a matching segment, the quad is split into
                // (a_i, a_i+1, b_i) and (a_i+1, b_i, b_i+1). Example: 5 and 3 points give quads at
                // i = 0 and 1, then fans at i = 2 and 3, which is 6 triangles.
                if (cPointspoly2.Count > i + 1)
                {
                    // Punti corrente su cPoints2
                    AnpPoint cPt2Start = cPointspoly2[i];
                    AnpPoint cPt2End = cPointspoly2[i + 1];

                    // Conversione da Point3d a Point2d
                    Point2d cPt2StartOrigin = new Point2d(cPt2Start.Point.X, cPt2Start.Point.Y);
                    Point2d cPt2EndOrigin = new Point2d(cPt2End.Point.X, cPt2End.Point.Y);

                    // Calcolo punti corrispondenti sul piano del profilo per cPoints2
                    Point3d cPt2StartProfile = TransferSectPointOnPlan(cPt2StartOrigin, cSection2,
                        dScaleX, dScaleY);
                    cPt2Start.ProfileSectPoint = cPt2StartProfile;

                    Point3d cPt2EndProfile = TransferSectPointOnPlan(cPt2EndOrigin, cSection2,
                        dScaleX, dScaleY);
                    cPt2End.ProfileSectPoint = cPt2EndProfile;

                    // Creazione dei triangoli tra i punti calcolati
                    AnpTriangle triangle = new AnpTriangle(cPt1Start, cPt1End, cPt2Start);
                    cTriangles.Add(triangle);

                    triangle = new AnpTriangle(cPt1End, cPt2Start, cPt2End);
                    cTriangles.Add(triangle);
                }
                else
                {
                    // Past the end of the shorter list, each remaining segment fans to its last
                    // point, so all trailing triangles share that one vertex.
                    AnpPoint cPt2Start = cPointspoly2[cPointspoly2.Count - 1];
                    // Conversione da Point3d a Point2d
                    Point2d cPt2StartOrigin = new Point2d(cPt2Start.Point.X, cPt2Start.Point.Y);

                    // Calcolo punti corrispondenti sul piano del profilo per cPoints2
                    Point3d cPt2StartProfile = TransferSectPointOnPlan(cPt2StartOrigin, cSection2,
                        dScaleX, dScaleY);
                    cPt2Start.ProfileSectPoint = cPt2StartProfile;


                    // Creazione dei triangoli tra i punti calcolati
                    AnpTriangle triangle = new AnpTriangle(cPt1Start, cPt1End, cPt2Start);
                    cTriangles.Add(triangle);

                }


            }

        }

        /// <summary>
        /// For each pair of consecutive sections, joins projection polylines that carry the same
        /// ANP_SECTION_POLYPROJ value vertex by vertex. Each vertex index becomes one 3D polyline
        /// through the transferred points of every section, and these polylines are drawn and
        /// appended to cEntitiesList.
        /// </summary>
        public void ExtractFutureLines(AnpProfile cProfile, List<AnpSection> cSectionsList, ref List<Autodesk.AutoCAD.Interop.Common.AcadEntity> cEntitiesList)
        {
            string cLayerName = AnpCommon.LayerCorridor;

            string sHandle;
            // Maps each AnpSection object to the ids of polylines whose ANP_SECTION_SECTION XData
            // equals the section's handle string. Every section gets an entry, even an empty one,
            // so the lookups below always find a list.
            Hashtable cPolylinesProjHandle = new Hashtable();
            foreach (AnpSection cSection in cSectionsList)
            {
                if (!cPolylinesProjHandle.ContainsKey(cSection))
                {
                    cPolylinesProjHandle.Add(cSection, new List<ObjectId>());
                }
            }
            ObjectId[] idArray;
            AnpPromptMng.GetEntitiesIdByType("LWPOLYLINE,POLYLINE", out idArray);
            foreach (ObjectId cPolyId in idArray)
            {
                if (Program.AnpDocument.Database.GetXData(cPolyId, AnpCommon.AppXDataName, "ANP_SECTION_SECTION",
                    out sHandle))
                {
                    foreach (AnpSection cSection in cSectionsList)
                    {
                        // A polyline is attached only to the first section whose handle matches.
                        if (cSection.Handle.ToString() == sHandle)
                        {
                            ((List<ObjectId>)cPolylinesProjHandle[cSection]).Add(cPolyId);
                            break;
                        }
                    }
                }
            }

            Hashtable cPoints = new Hashtable();
            Hashtable cPoints2 = new Hashtable();
            // Pairs run in list order (0-1, 1-2, and so on), so each chain follows the order of
            // cSectionsList.
            for (int i = 1; i < cSectionsList.Count; i++)
            {
                AnpSection cSection1 = cSectionsList[i - 1];
                List<ObjectId> cPolylines1 = (List<ObjectId>)cPolylinesProjHandle[cSection1];
                AnpSection cSection2 = cSectionsList[i];
                List<ObjectId> cPolylines2 = (List<ObjectId>)cPolylinesProjHandle[cSection2];
                foreach (ObjectId cPolyId1 in cPolylines1)
                {
                    Program.AnpDocument.Database.GetXData(cPolyId1, AnpCommon.AppXDataName, "ANP_SECTION_POLYPROJ",
                    out sHandle);
                    // sHandle now holds the projection value of the first polyline, not a section
                    // handle, and it is the key prefix used in cPoints.
                    if (!string.IsNullOrEmpty(sHandle))
                    {
                        string cPolyNum1 = sHandle;
                        DBObject cObj1;
                        AnpPromptMng.GetEntityById(cPolyId1, out cObj1);
                        string sPolyColor1;
                        if (Program.AnpDocument.Database.GetXData(cPolyId1, AnpCommon.AppXDataName, "ANP_SECTION_POLYPROJCOLOR",
                    out sPolyColor1))
                        {
                            Convert.ToInt32(sPolyColor1);
                        }

                        // Only lightweight polylines and 2D polylines are read; any other entity
                        // is skipped.
                        List<Point2d> cPoints1 = new List<Point2d>();
                        if (cObj1 as Polyline != null)
                        {
                            cPoints1 = AnpPolylineMng.GetPointsFromPolyline(cObj1 as Polyline);
                        }
                        else if (cObj1 as Polyline2d != null)
                        {
                            AnpPolylineMng.GetPointsFromPolyline2D(cObj1 as Polyline2d, out cPoints1);
                        }
                        else
                            continue;

                        foreach (ObjectId cPolyId2 in cPolylines2)
                        {
                            string cPolyNum2;
                            Program.AnpDocument.Database.GetXData(cPolyId2, AnpCommon.AppXDataName, "ANP_SECTION_POLYPROJ",
                   out cPolyNum2);
                            if (!string.IsNullOrEmpty(cPolyNum2))
                            {
                                string cPolyNum3 = cPolyNum2;
                                AnpPromptMng.GetEntityById(cPolyId2, out cObj1);
                                List<Point2d> cPoints3 = new List<Point2d>();
                                if (cObj1 as Polyline != null)
                                {
                                    cPoints3 = AnpPolylineMng.GetPointsFromPolyline(cObj1 as Polyline);
                                }
                                else if (cObj1 as Polyline2d != null)
                                {
                                    AnpPolylineMng.GetPointsFromPolyline2D(cObj1 as Polyline2d, out cPoints3);
                                }
                                else
                                    continue;

                                // Only the first polyline in section 2 that has the same
                                // projection value is used, and the break after the vertex loop
                                // stops the search. Vertices are matched by index up to the
                                // shorter count.
                                if (cPolyNum1 == cPolyNum3)
                                {
                                    for (int j = 0; j < cPoints1.Count; j++)
                                    {
                                        if (cPoints3.Count <= j)
                                        {
                                            break;
                                        }
                                        Point2d cVertex1 = cPoints1[j];
                                        Point2d cVertex2 = cPoints3[j];

                                        List<Point3d> cPList3d1 = new List<Point3d>();
                                        // The key "value_j" collects the j-th vertex across all
                                        // sections. Because consecutive pairs share a section, the
                                        // Contains checks keep a shared section's point from being
                                        // added twice.
                                        if (cPoints.Contains(sHandle + "_" + j.ToString()))
                                        {
                                            cPList3d1 = (List<Point3d>)cPoints[sHandle + "_" + j.ToString()];
                                        }

                                        Point3d cP3d1 = this.TransferSectPointOnPlan(cVertex1, cSection1,
                                            cProfile.Sections.ScaleXDraw, cProfile.Sections.ScaleYDraw);
                                        Point3d cP3d2 = this.TransferSectPointOnPlan(cVertex2, cSection2,
                                            cProfile.Sections.ScaleXDraw, cProfile.Sections.ScaleYDraw);

                                        if (!cPList3d1.Contains(cP3d1))
                                        {
                                            cPList3d1.Add(cP3d1);
                                        }
                                        if (!cPList3d1.Contains(cP3d2))
                                        {
                                            cPList3d1.Add(cP3d2);
                                        }

                                        cPoints[sHandle + "_" + j.ToString()] = cPList3d1;

                                    }
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // The output layer is created in red before drawing. Each collected chain becomes one
            // 3D polyline on it, in the order its points were added.
            string sLayer = AnpCommon.LayerCorridorVincoli;
            ObjectId idobj;
            AnpLayerMng.Create(sLayer, true, Autodesk.AutoCAD.Colors.Color.FromRgb(255, 0, 0), false, out idobj);

            foreach (var item in cPoints.Keys)
            {
                Autodesk.AutoCAD.Interop.Common.Acad3DPolyline cPolylineProj3d = AnpPromptMng
                .DrawPolyline3D(((List<Point3d>)cPoints[item]), sLayer, false);
                cEntitiesList.Add(cPolylineProj3d as Autodesk.AutoCAD.Interop.Common.AcadEntity);


            }
        }

        /// <summary>
        /// Draws the lines returned by DrawSurfaceProjLoft, called with true on a separate
        /// AnpSurfacesMng instance, onto a per-profile layer named from LayerCorridorVincoli plus
        /// the upper-cased profile name, and appends each drawn line to cEntitiesList.
        /// </summary>
        public void ExtractVincoliProject(AnpProfile cProfile, List<AnpSection> cSectionsList, ref List<Autodesk.AutoCAD.Interop.Common.AcadEntity> cEntitiesList)
        {
            string cLayerName = AnpCommon.LayerCorridorVincoli + "_" + cProfile.Name.ToUpper();
            ObjectId idobj;
            // A null color is passed, so the layer color is whatever AnpLayerMng.Create applies in
            // that case.
            AnpLayerMng.Create(cLayerName, true, (Autodesk.AutoCAD.Colors.Color)null, false, out idobj);


            List<AnpLine> cLinesOut = new List<AnpLine>();

            AnpSurfacesMng cSurfacesMng = new AnpSurfacesMng();
            cSurfacesMng.DrawSurfaceProjLoft(cProfile, cSectionsList, true, cLayerName,
                out cLinesOut);

            AnpLine cLine;
            for (int l = 0; l < cLinesOut.Count; l++)
            {
                cLine = cLinesOut[l];
                Autodesk.AutoCAD.Interop.Common.AcadLine cAcadline = AnpPromptMng.DrawLine(cLine.PointStart,
                    cLine.PointEnd, cLayerName);
                cEntitiesList.Add(cAcadline as Autodesk.AutoCAD.Interop.Common.AcadEntity);
            }
        }

        /// <summary>
        /// Compares only X and Y, ignoring Z, within 0.001. Example: (1, 2, 5) against (1.0005, 2)
        /// is 0.0005 apart, so it returns true.
        /// </summary>
        private bool IsClosed(Point3d p1, Point2d p2)
        {
            Point2d p3 = new Point2d(p1.X, p1.Y);
            if (p3.GetDistanceTo(p2) <= 0.001)
                return true;

            return false;
        }

    }
}
