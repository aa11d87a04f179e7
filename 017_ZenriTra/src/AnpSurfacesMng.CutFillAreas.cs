/*
 * Hatches the area between two cross sections, one pair of groups at a time, and builds the paired
 * group lists that this drawing reads. Each group has a SterroRiporto value, and zero means the
 * group is neither kind. DrawAreeSterroRiporto takes the groups at index nIndex of the two
 * sections and reads the first and last point of each. It passes those points through
 * TransferSectPointOnPlan and stores the results in ProfileSectPoint, which every helper reads, so
 * this step must come first. It then picks DrawHatch, DrawAreaSterroRiportoIntermedie,
 * DrawAreaSterroRiportoZero or DrawHathNoOmogenee from the two values and from their neighbours at
 * nIndex-1 and nIndex+1. GetGroupsMix rebuilds both group lists by passing each point list through
 * GetPointsMixTwoSections with the other section. GetLinesAdiacenti merges consecutive lines that
 * have equal values, and CreateLayersVincoliStRip creates the constraint layers in red, yellow or
 * no colour.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Runtime;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenriTra
{
    partial class AnpSurfacesMng
    {
        /// <summary>
        /// Disegna l'hatch dell'area di sterro e riporto
        /// </summary>
        /// <param name="nIndex">Indice del gruppo</param>
        /// <param name="cGroup1">Gruppo di punti area sterro riporto in sezione 1</param>
        /// <param name="cGroup2">Gruppo di punti area sterro riporto in sezione 2</param>
        /// <param name="cGroups1">Gruppi di punti area sterro riporto in sezione 1</param>
        /// <param name="cGroups2">Gruppi di punti area sterro riporto in sezione 2</param>
        /// <param name="cSection1">Sezione 1</param>
        /// <param name="cSection2">Sezione 2</param>
        /// <param name="dScaleX">Scala sezioni X</param>
        /// <param name="dScaleY">Scala sezioni Y</param>
        /// <param name="cEntitiesList">Lista di entità</param>
        public void DrawAreeSterroRiporto(int nIndex, AnpGroupPoints cGroup1, AnpGroupPoints cGroup2, List<AnpGroupPoints> cGroups1, List<AnpGroupPoints> cGroups2, AnpSection cSection1, AnpSection cSection2, double dScaleX, double dScaleY, ref List<AcadEntity> cEntitiesList)
        {
            // When either group is null the method draws nothing and returns without touching
            // cEntitiesList.
            if (cGroup1 != null && cGroup2 != null)
            {
                // The first branch handles two groups with different values. The else branch
                // handles groups with the same value, which make a single four-corner hatch.
                if (cGroup1.SterroRiporto != cGroup2.SterroRiporto)
                {
                    // The first and last points of each group are the corners of the area, so both
                    // Points lists must hold at least one point.
                    AnpPoint cP11 = cGroup1.Points[0];
                    AnpPoint cP12 = cGroup1.Points[cGroup1.Points.Count - 1];
                    AnpPoint cP21 = cGroup2.Points[0];
                    AnpPoint cP22 = cGroup2.Points[cGroup2.Points.Count - 1];

                    // The corners are computed once and stored on the points because every helper
                    // below reads ProfileSectPoint rather than recomputing it. Section 1 corners
                    // use cSection1 and section 2 corners use cSection2.
                    cP11.ProfileSectPoint = TransferSectPointOnPlan(new Point2d(cP11.Point.X, cP11.Point.Y), cSection1, dScaleX, dScaleY);
                    cP12.ProfileSectPoint = TransferSectPointOnPlan(new Point2d(cP12.Point.X, cP12.Point.Y), cSection1, dScaleX, dScaleY);
                    cP21.ProfileSectPoint = TransferSectPointOnPlan(new Point2d(cP21.Point.X, cP21.Point.Y), cSection2, dScaleX, dScaleY);
                    cP22.ProfileSectPoint = TransferSectPointOnPlan(new Point2d(cP22.Point.X, cP22.Point.Y), cSection2, dScaleX, dScaleY);

                    if (cGroup1 != null && cGroup2 != null)
                    {
                        // The values differ here, so at most one of them can be zero. A zero on
                        // either side sends the pair to the routine that handles zeros.
                        if (cGroup1.SterroRiporto == 0 || cGroup2.SterroRiporto == 0)
                        {
                            DrawAreaSterroRiportoZero(nIndex, cGroup1, cGroup2, cGroups1, cGroups2, cP11, cP12, cP21, cP22, ref cEntitiesList);
                        }
                        else
                        {
                            //Punti non uguali
                            if (nIndex != 0 && nIndex < cGroups2.Count - 1)
                            {
                                // This test needs an interior index, which the guard above checks
                                // against cGroups2. cGroups1 is also read at nIndex+1, so it must
                                // be at least as long. If either group has the same value on both
                                // of its own neighbours, the pair is treated as an isolated
                                // mismatch and drawn as a non-homogeneous area.
                                if ((cGroup1.SterroRiporto == cGroups1[nIndex + 1].SterroRiporto && cGroup1.SterroRiporto == cGroups1[nIndex - 1].SterroRiporto)
                                    || (cGroup2.SterroRiporto == cGroups2[nIndex + 1].SterroRiporto && cGroup2.SterroRiporto == cGroups2[nIndex - 1].SterroRiporto))
                                {
                                    // All four corners are passed, together with the two values
                                    // narrowed to short, section 1 first.
                                    DrawHathNoOmogenee(cP11, cP12, cP21, cP22, (short)cGroup1.SterroRiporto, (short)cGroup2.SterroRiporto, ref cEntitiesList);
                                }
                                else
                                {
                                    if (nIndex != 0 && nIndex < cGroups2.Count - 1)
                                    {
                                        // If the neighbouring pair on either side agrees across
                                        // the two sections, the quad is split into triangles that
                                        // can take that neighbour's value. If neither pair agrees,
                                        // the whole quad goes to DrawHathNoOmogenee.
                                        if (cGroups1[nIndex + 1].SterroRiporto == cGroups2[nIndex + 1].SterroRiporto
                                            || cGroups1[nIndex - 1].SterroRiporto == cGroups2[nIndex - 1].SterroRiporto)
                                        {
                                            DrawAreaSterroRiportoIntermedie(nIndex, cGroup1, cGroup2, cGroups1, cGroups2, cP11, cP12, cP21, cP22, ref cEntitiesList);
                                        }
                                        else
                                            DrawHathNoOmogenee(cP11, cP12, cP21, cP22, (short)cGroup1.SterroRiporto, (short)cGroup2.SterroRiporto, ref cEntitiesList);
                                    }
                                    else
                                        DrawHathNoOmogenee(cP11, cP12, cP21, cP22, (short)cGroup1.SterroRiporto, (short)cGroup2.SterroRiporto, ref cEntitiesList);
                                }
                            }
                            else
                                DrawHathNoOmogenee(cP11, cP12, cP21, cP22, (short)cGroup1.SterroRiporto, (short)cGroup2.SterroRiporto, ref cEntitiesList);
                        }
                    }
                }
                else
                {
                    //Punti uguali
                    if (cGroup1.SterroRiporto != 0)
                    {
                        // Both groups have the same non-zero value, so a single hatch with that
                        // value covers the whole band. When both values are zero, nothing is
                        // drawn.
                        int sterroRiporto = cGroup1.SterroRiporto;
                        List<Point3d> points3d = new List<Point3d>();
                        // The corners are visited in the order start 1, end 1, end 2, start 2.
                        // Going out along section 1 and back along section 2 gives a closed
                        // outline that does not cross itself.
                        Point3d corner = TransferSectPointOnPlan(new Point2d(cGroup1.Points[0].Point.X, cGroup1.Points[0].Point.Y), cSection1, dScaleX, dScaleY);
                        points3d.Add(corner);
                        int iLast = cGroup1.Points.Count - 1;
                        corner = TransferSectPointOnPlan(new Point2d(cGroup1.Points[iLast].Point.X, cGroup1.Points[iLast].Point.Y), cSection1, dScaleX, dScaleY);
                        points3d.Add(corner);
                        int iLastP2 = cGroup2.Points.Count - 1;
                        corner = TransferSectPointOnPlan(new Point2d(cGroup2.Points[iLastP2].Point.X, cGroup2.Points[iLastP2].Point.Y), cSection2, dScaleX, dScaleY);
                        points3d.Add(corner);
                        corner = TransferSectPointOnPlan(new Point2d(cGroup2.Points[0].Point.X, cGroup2.Points[0].Point.Y), cSection2, dScaleX, dScaleY);
                        points3d.Add(corner);
                        // DrawHatch receives the plain int value, while the mixed-value calls
                        // above narrow the values to short.
                        DrawHatch(points3d, sterroRiporto, ref cEntitiesList);
                    }
                }
            }
        }

        /// <summary>
        /// Disegna l'area riporto-sterro su gruppi intermedi
        /// </summary>
        /// <param name="nIndex">Indice</param>
        /// <param name="cGroup1">Gruppo 1</param>
        /// <param name="cGroup2">Gruppo 2</param>
        /// <param name="cGroups1">Gruppi 1</param>
        /// <param name="cGroups2">Gruppi 2</param>
        /// <param name="cP11">Punto inizio vincolo sez 1</param>
        /// <param name="cP12">Punto fine vincolo sez 1</param>
        /// <param name="cP21">Punto inizio vincolo sez 2</param>
        /// <param name="cP22">Punto fine vincolo sez 2</param>
        /// <param name="cEntitiesList">Lista entità</param>
        private void DrawAreaSterroRiportoIntermedie(int nIndex, AnpGroupPoints cGroup1, AnpGroupPoints cGroup2, List<AnpGroupPoints> cGroups1, List<AnpGroupPoints> cGroups2, AnpPoint cP11, AnpPoint cP12, AnpPoint cP21, AnpPoint cP22, ref List<AcadEntity> cEntitiesList)
        {
            // The two flags record which diagonal has been used. bFirstPoly means the split runs
            // along the P12–P21 diagonal, and bSecondPoly means it runs along the P11–P22
            // diagonal.
            bool bFirstPoly = false;
            bool bSecondPoly = false;

            // First half: if group 1 continues the value of its previous group, the triangle on
            // section 1 closes at P21, the start of section 2, toward that previous pair.
            if (cGroup1.SterroRiporto != 0 && cGroup1.SterroRiporto == cGroups1[nIndex - 1].SterroRiporto)
            {
                if (cGroups2[nIndex - 1].SterroRiporto != 0 && cGroups1[nIndex - 1].SterroRiporto != cGroups2[nIndex - 1].SterroRiporto)
                {
                    // The previous pair has two different non-zero values. So the triangle P11,
                    // P12, P21 is passed as a quad with P21 repeated and takes the previous pair's
                    // two values.
                    DrawHathNoOmogenee(cP11, cP12, cP21, cP21, (short)cGroups1[nIndex - 1].SterroRiporto, (short)cGroups2[nIndex - 1].SterroRiporto, ref cEntitiesList);
                    bFirstPoly = true;
                }
                else
                {
                    // The previous pair agrees, or section 2's previous value is zero. The
                    // triangle P11, P12, P21 is hatched with group 1's own value.
                    List<Point3d> points3d = new List<Point3d>();
                    points3d.Add(cP11.ProfileSectPoint);
                    points3d.Add(cP12.ProfileSectPoint);
                    points3d.Add(cP21.ProfileSectPoint);
                    DrawHatch(points3d, cGroup1.SterroRiporto, ref cEntitiesList);
                    bFirstPoly = true;
                }
            }
            else if (cGroup1.SterroRiporto != 0)
            {
                // Group 1 does not continue its previous value, so its triangle closes at P22
                // instead. The band is then split along the other diagonal, and bSecondPoly marks
                // that.
                List<Point3d> points3d = new List<Point3d>();
                points3d.Add(cP11.ProfileSectPoint);
                points3d.Add(cP12.ProfileSectPoint);
                points3d.Add(cP22.ProfileSectPoint);
                DrawHatch(points3d, cGroup1.SterroRiporto, ref cEntitiesList);
                bSecondPoly = true;
            }

            // Second half: the triangle on section 2 closes at P12 only while the P11–P22 diagonal
            // is unused. It is drawn when group 2 continues its next group's value.
            if (!bSecondPoly && cGroup2.SterroRiporto != 0 && cGroup2.SterroRiporto == cGroups2[nIndex + 1].SterroRiporto)
            {
                if (cGroups1[nIndex + 1].SterroRiporto != 0 && cGroups1[nIndex + 1].SterroRiporto != cGroups2[nIndex + 1].SterroRiporto)
                {
                    // Mirror of the call above: P12 is repeated, section 2 corners come first, and
                    // the values come from the next pair.
                    DrawHathNoOmogenee(cP21, cP22, cP12, cP12, (short)cGroups2[nIndex + 1].SterroRiporto, (short)cGroups1[nIndex + 1].SterroRiporto, ref cEntitiesList);
                    bSecondPoly = true;
                }
                else
                {
                    // P21, P22, P12 is the triangle that, together with P11, P12, P21, fills the
                    // quad P11, P12, P22, P21.
                    List<Point3d> points3d = new List<Point3d>();
                    points3d.Add(cP21.ProfileSectPoint);
                    points3d.Add(cP22.ProfileSectPoint);
                    points3d.Add(cP12.ProfileSectPoint);
                    DrawHatch(points3d, cGroup2.SterroRiporto, ref cEntitiesList);
                    bSecondPoly = true;
                }
            }
            else if (!bFirstPoly && cGroup2.SterroRiporto != 0)
            {
                // This only runs while the P12–P21 diagonal is unused. For example, if group 1
                // drew P11, P12, P22, this triangle P21, P22, P11 covers the rest of the quad
                // along the same diagonal.
                List<Point3d> points3d = new List<Point3d>();
                points3d.Add(cP21.ProfileSectPoint);
                points3d.Add(cP22.ProfileSectPoint);
                points3d.Add(cP11.ProfileSectPoint);
                DrawHatch(points3d, cGroup2.SterroRiporto, ref cEntitiesList);
                bFirstPoly = true;
            }
        }

        /// <summary>
        /// Disegna l'area di sterro riporto zero
        /// </summary>
        /// <param name="nIndex">Indice dei raggruppamenti</param>
        /// <param name="cGroup1">Raggruppamento area sterro riporto 1</param>
        /// <param name="cGroup2">Raggruppamento area sterro riporto 2</param>
        /// <param name="cGroups1">Raggruppamenti area sterro riporto 1</param>
        /// <param name="cGroups2">Raggruppamenti area sterro riporto 2</param>
        /// <param name="cP11">Punto inizio vincolo 1</param>
        /// <param name="cP12">Punto fine vincolo 1</param>
        /// <param name="cP21">Punto inizio vincolo 2</param>
        /// <param name="cP22">Punto fine vincolo 2</param>
        /// <param name="cEntitiesList">Lista di entità</param>
        private void DrawAreaSterroRiportoZero(int nIndex, AnpGroupPoints cGroup1, AnpGroupPoints cGroup2, List<AnpGroupPoints> cGroups1, List<AnpGroupPoints> cGroups2, AnpPoint cP11, AnpPoint cP12, AnpPoint cP21, AnpPoint cP22, ref List<AcadEntity> cEntitiesList)
        {
            // The caller gives this method only pairs with different values and at least one zero,
            // so sterroRiporto takes the one value that is not zero. The checks below are tried in
            // order, and the first one that matches draws and returns. Reordering them changes
            // which shape a pair receives.
            int sterroRiporto;
            if (cGroup1.SterroRiporto != 0)
                sterroRiporto = cGroup1.SterroRiporto;
            else
                sterroRiporto = cGroup2.SterroRiporto;
            //Gruppo 1: zero con precedente e successivo zero
            if (cGroup1.SterroRiporto == 0)
            {
                // An index at either end counts as having a zero neighbour, so a first or last
                // group can match this test without its out-of-range neighbour ever being read.
                if (nIndex == 0 || cGroups1[nIndex - 1].SterroRiporto == 0)
                {
                    if (nIndex == cGroups1.Count - 1 || cGroups1[nIndex + 1].SterroRiporto == 0)
                    {
                        // Zero on its own side with zero or missing neighbours means the non-zero
                        // section owns the whole quad. It gets the full outline P11, P12, P22,
                        // P21.
                        List<Point3d> points3d = new List<Point3d>();
                        points3d.Add(cP11.ProfileSectPoint);//11
                        points3d.Add(cP12.ProfileSectPoint);//12
                        points3d.Add(cP22.ProfileSectPoint);//22
                        points3d.Add(cP21.ProfileSectPoint);//21
                        DrawHatch(points3d, sterroRiporto, ref cEntitiesList);
                        return;
                    }
                }
            }
            //Gruppo 2: zero con precedente e successivo zero
            if (cGroup2.SterroRiporto == 0)
            {
                // Same test as above for section 2. It reads cGroups2 at nIndex±1, so the two
                // lists are expected to line up by index.
                if (nIndex == 0 || cGroups2[nIndex - 1].SterroRiporto == 0)
                {
                    if (nIndex == cGroups2.Count - 1 || cGroups2[nIndex + 1].SterroRiporto == 0)
                    {
                        List<Point3d> points3d = new List<Point3d>();
                        points3d.Add(cP11.ProfileSectPoint);//11
                        points3d.Add(cP12.ProfileSectPoint);//12
                        points3d.Add(cP22.ProfileSectPoint);//22
                        points3d.Add(cP21.ProfileSectPoint);//21
                        DrawHatch(points3d, sterroRiporto, ref cEntitiesList);
                        return;
                    }
                }
            }
            //Gruppo 1: non zero e successivo non zero
            if (nIndex < cGroups1.Count - 1 && cGroup1.SterroRiporto != 0 && cGroups1[nIndex + 1].SterroRiporto != 0 && cGroups2[nIndex + 1].SterroRiporto != 0)
            {
                // Group 1 is non-zero and both next groups are non-zero. The triangle on section 1
                // closes at P22, toward the next pair.
                if (cGroups1[nIndex + 1].SterroRiporto != cGroups2[nIndex + 1].SterroRiporto)
                {
                    //Poligoni non omogenei successivo
                    DrawHathNoOmogenee(cP11, cP12, cP22, cP22, (short)cGroups1[nIndex + 1].SterroRiporto, (short)cGroups2[nIndex + 1].SterroRiporto, ref cEntitiesList);
                    return;
                }
                else
                {
                    List<Point3d> points3d = new List<Point3d>();
                    points3d.Add(cP11.ProfileSectPoint);//11
                    points3d.Add(cP12.ProfileSectPoint);//12
                    points3d.Add(cP22.ProfileSectPoint);//22
                    DrawHatch(points3d, cGroup1.SterroRiporto, ref cEntitiesList);
                    return;
                }
            }
            //Gruppo 1: non zero e precedente non zero
            if (nIndex > 0 && nIndex < cGroups1.Count - 1 && cGroup1.SterroRiporto != 0 && cGroups1[nIndex - 1].SterroRiporto != 0 && cGroups1[nIndex + 1].SterroRiporto != 0)
            {
                // The test above caught every case where both next groups are non-zero. So in this
                // branch cGroups2[nIndex+1] is zero, and the triangle closes at P21 toward the
                // previous pair instead.
                if (cGroups1[nIndex - 1].SterroRiporto != cGroups2[nIndex - 1].SterroRiporto)
                {
                    //Poligoni non omogenei precedente
                    DrawHathNoOmogenee(cP11, cP12, cP21, cP21, (short)cGroups1[nIndex - 1].SterroRiporto, (short)cGroups2[nIndex - 1].SterroRiporto, ref cEntitiesList);
                    return;
                }
                else
                {
                    List<Point3d> points3d = new List<Point3d>();
                    points3d.Add(cP11.ProfileSectPoint);//11
                    points3d.Add(cP12.ProfileSectPoint);//12
                    points3d.Add(cP21.ProfileSectPoint);//21
                    DrawHatch(points3d, cGroup1.SterroRiporto, ref cEntitiesList);
                    return;
                }
            }

            //Gruppo 1: zero fine, successivo uguale a corrente
            if (cGroup2.SterroRiporto == 0 && ((cGroups1.Count > 1 && nIndex == cGroups2.Count - 1 && cGroups1[nIndex - 1].SterroRiporto == cGroups1[nIndex].SterroRiporto) || (cGroups1.Count > 1 && nIndex == 0 && cGroups1[1].SterroRiporto == cGroups1[nIndex].SterroRiporto)))
            {
                // Group 2 is zero at an end of the lists. Group 1 has the same value as its only
                // neighbour, so the whole quad takes group 1's value. At index 0 the neighbour
                // read is cGroups1[1], and at the last index it is cGroups1[nIndex-1].
                List<Point3d> points3d = new List<Point3d>();
                points3d.Add(cP11.ProfileSectPoint);//11
                points3d.Add(cP12.ProfileSectPoint);//12
                points3d.Add(cP22.ProfileSectPoint);//22
                points3d.Add(cP21.ProfileSectPoint);//21
                DrawHatch(points3d, cGroup1.SterroRiporto, ref cEntitiesList);
                return;
            }
            //Gruppo 1: non zero e precedente zero
            if (cGroup1.SterroRiporto != 0)
            {
                // The end tests use >= here, so an nIndex past the end of cGroups2 is also treated
                // as having no next neighbour.
                if (nIndex == 0 || cGroups2[nIndex - 1].SterroRiporto == 0)
                {
                    if (nIndex >= cGroups2.Count - 1 || cGroups2[nIndex + 1].SterroRiporto == 0)
                    {
                        List<Point3d> points3d = new List<Point3d>();
                        points3d.Add(cP11.ProfileSectPoint);//11
                        points3d.Add(cP12.ProfileSectPoint);//12
                        points3d.Add(cP22.ProfileSectPoint);//22
                        points3d.Add(cP21.ProfileSectPoint);//21
                        DrawHatch(points3d, cGroup1.SterroRiporto, ref cEntitiesList);
                        return;
                    }
                }
            }

            //Gruppo 2: zero fine, successivo uguale a corrente
            if (cGroup1.SterroRiporto == 0 && ((cGroups2.Count > 1 && nIndex == cGroups1.Count - 1 && cGroups2[nIndex - 1].SterroRiporto == cGroups2[nIndex].SterroRiporto) || (cGroups2.Count > 1 && nIndex == 0 && cGroups2[1].SterroRiporto == cGroups2[nIndex].SterroRiporto)))
            {
                // Mirror of the end-of-list rule with the sections swapped. Group 1 is zero, and
                // group 2 has the same value as its only neighbour in cGroups2.
                List<Point3d> points3d = new List<Point3d>();
                points3d.Add(cP11.ProfileSectPoint);//11
                points3d.Add(cP12.ProfileSectPoint);//12
                points3d.Add(cP22.ProfileSectPoint);//22
                points3d.Add(cP21.ProfileSectPoint);//21
                DrawHatch(points3d, cGroup2.SterroRiporto, ref cEntitiesList);
                return;
            }

            //Gruppo 1: zero con precedente e successivo zero o uguali al corrente
            if (cGroup1.SterroRiporto == 0)
            {
                // Group 1 is zero and every neighbour in both lists is zero, missing or equal to
                // sterroRiporto, which here is group 2's value. The inner tests then choose which
                // corner of section 1 the triangle on section 2 reaches.
                if (nIndex == 0 || cGroups1[nIndex - 1].SterroRiporto == sterroRiporto || cGroups1[nIndex - 1].SterroRiporto == 0)
                {
                    if (nIndex == cGroups1.Count - 1 || cGroups1[nIndex + 1].SterroRiporto == sterroRiporto || cGroups1[nIndex + 1].SterroRiporto == 0)
                    {
                        if (nIndex == 0 || cGroups2[nIndex - 1].SterroRiporto == sterroRiporto || cGroups2[nIndex - 1].SterroRiporto == 0)
                        {
                            if (nIndex == cGroups2.Count - 1 || cGroups2[nIndex + 1].SterroRiporto == sterroRiporto || cGroups2[nIndex + 1].SterroRiporto == 0)
                            {
                                // Both next groups are zero, or this is the last index. The
                                // triangle P21, P22, P11 keeps the area away from the P12 side.
                                if (nIndex == cGroups1.Count - 1 || (cGroups1[nIndex + 1].SterroRiporto == 0 && cGroups2[nIndex + 1].SterroRiporto == 0))
                                {
                                    List<Point3d> points3d = new List<Point3d>();
                                    points3d.Add(cP21.ProfileSectPoint);//21
                                    points3d.Add(cP22.ProfileSectPoint);//22
                                    points3d.Add(cP11.ProfileSectPoint);//11
                                    DrawHatch(points3d, cGroup2.SterroRiporto, ref cEntitiesList);
                                    return;
                                }
                                else if (nIndex == 0 || (cGroups1[nIndex - 1].SterroRiporto == 0 && cGroups2[nIndex - 1].SterroRiporto == 0))
                                {
                                    // Both previous groups are zero, or this is index 0. The
                                    // triangle closes at P12 instead.
                                    List<Point3d> points3d = new List<Point3d>();
                                    points3d.Add(cP21.ProfileSectPoint);//21
                                    points3d.Add(cP22.ProfileSectPoint);//22
                                    points3d.Add(cP12.ProfileSectPoint);//12
                                    DrawHatch(points3d, cGroup2.SterroRiporto, ref cEntitiesList);
                                    return;
                                }
                                else
                                {
                                    // Neighbours on both sides carry the value, so the full quad
                                    // is hatched with it.
                                    List<Point3d> points3d = new List<Point3d>();
                                    points3d.Add(cP11.ProfileSectPoint);//11
                                    points3d.Add(cP12.ProfileSectPoint);//12
                                    points3d.Add(cP22.ProfileSectPoint);//22
                                    points3d.Add(cP21.ProfileSectPoint);//21
                                    DrawHatch(points3d, sterroRiporto, ref cEntitiesList);
                                    return;
                                }
                            }
                        }
                    }
                }
            }

            //Gruppo 2: non zero e precedente non zero
            if (nIndex > 0 && cGroup2.SterroRiporto != 0 && cGroups2[nIndex - 1].SterroRiporto != 0)
            {
                // Group 2 and its previous group are both non-zero. The triangle on section 2
                // faces the previous pair, and all four corners go to DrawHathNoOmogenee when that
                // pair is mixed.
                if (cGroups1[nIndex - 1].SterroRiporto != cGroups2[nIndex - 1].SterroRiporto)
                {
                    //Poligoni non omogenei precedente
                    DrawHathNoOmogenee(cP21, cP22, cP12, cP11, (short)cGroups1[nIndex - 1].SterroRiporto, (short)cGroups2[nIndex - 1].SterroRiporto, ref cEntitiesList);
                    return;
                }
                else
                {
                    List<Point3d> points3d = new List<Point3d>();
                    points3d.Add(cP21.ProfileSectPoint);//21
                    points3d.Add(cP22.ProfileSectPoint);//22
                    points3d.Add(cP11.ProfileSectPoint);//11
                    DrawHatch(points3d, cGroup2.SterroRiporto, ref cEntitiesList);
                    return;
                }
            }
            //Gruppo 2: non zero e successivo non zero
            if (nIndex < cGroups2.Count - 1 && cGroup2.SterroRiporto != 0 && cGroups2[nIndex + 1].SterroRiporto != 0)
            {
                // Group 2 and its next group are non-zero. A mixed next pair sends the section 1
                // corners with P22 repeated, and an agreeing pair gives the triangle P21, P22,
                // P12.
                if (cGroups1[nIndex + 1].SterroRiporto != cGroups2[nIndex + 1].SterroRiporto)
                {
                    //Poligoni non omogenei successivo
                    DrawHathNoOmogenee(cP11, cP12, cP22, cP22, (short)cGroups1[nIndex + 1].SterroRiporto, (short)cGroups2[nIndex + 1].SterroRiporto, ref cEntitiesList);
                    return;
                }
                else
                {
                    List<Point3d> points3d = new List<Point3d>();
                    points3d.Add(cP21.ProfileSectPoint);//21
                    points3d.Add(cP22.ProfileSectPoint);//22
                    points3d.Add(cP12.ProfileSectPoint);//12
                    DrawHatch(points3d, cGroup2.SterroRiporto, ref cEntitiesList);
                    return;
                }
            }

            //Gruppo 2: non zero e precedente zero
            if (cGroup2.SterroRiporto != 0)
            {
                // Group 2 is non-zero and both neighbours in cGroups1 are zero or missing, so
                // group 2 owns the whole quad. With >=, an index past the end of cGroups1 counts
                // as having no next neighbour.
                if (nIndex == 0 || cGroups1[nIndex - 1].SterroRiporto == 0)
                {
                    if (nIndex >= cGroups1.Count - 1 || cGroups1[nIndex + 1].SterroRiporto == 0)
                    {
                        List<Point3d> points3d = new List<Point3d>();
                        points3d.Add(cP11.ProfileSectPoint);//11
                        points3d.Add(cP12.ProfileSectPoint);//12
                        points3d.Add(cP22.ProfileSectPoint);//22
                        points3d.Add(cP21.ProfileSectPoint);//21
                        DrawHatch(points3d, cGroup2.SterroRiporto, ref cEntitiesList);
                        return;
                    }
                }
            }

            //Gruppo 1: non zero e precedente uguale
            if (nIndex != 0 && cGroup1.SterroRiporto != 0 && cGroup1.SterroRiporto == cGroups1[nIndex - 1].SterroRiporto)
            {
                // Same split as the first half of DrawAreaSterroRiportoIntermedie. A mixed
                // previous pair gets a degenerate quad, and otherwise the triangle P11, P12, P21
                // takes group 1's value.
                if (cGroups2[nIndex - 1].SterroRiporto != 0 && cGroups1[nIndex - 1].SterroRiporto != cGroups2[nIndex - 1].SterroRiporto)
                {
                    DrawHathNoOmogenee(cP11, cP12, cP21, cP21, (short)cGroups1[nIndex - 1].SterroRiporto, (short)cGroups2[nIndex - 1].SterroRiporto, ref cEntitiesList);
                    return;
                }
                else
                {
                    List<Point3d> points3d = new List<Point3d>();
                    points3d.Add(cP11.ProfileSectPoint);//11
                    points3d.Add(cP12.ProfileSectPoint);//12
                    points3d.Add(cP21.ProfileSectPoint);//21
                    DrawHatch(points3d, cGroup1.SterroRiporto, ref cEntitiesList);
                    return;
                }
            }
            if (nIndex != 0 && cGroup1.SterroRiporto != 0 && cGroup1.SterroRiporto == cGroups1[nIndex - 1].SterroRiporto)
            {
                List<Point3d> points3d = new List<Point3d>();
                points3d.Add(cP11.ProfileSectPoint);//11
                points3d.Add(cP12.ProfileSectPoint);//12
                points3d.Add(cP21.ProfileSectPoint);//21
                DrawHatch(points3d, sterroRiporto, ref cEntitiesList);
                return;
            }
            if (nIndex != 0 && cGroup2.SterroRiporto != 0 && cGroup2.SterroRiporto == cGroups2[nIndex - 1].SterroRiporto)
            {
                List<Point3d> points3d = new List<Point3d>();
                points3d.Add(cP11.ProfileSectPoint);//11
                points3d.Add(cP12.ProfileSectPoint);//12
                points3d.Add(cP21.ProfileSectPoint);//21
                DrawHatch(points3d, sterroRiporto, ref cEntitiesList);
                return;
            }

            //Gruppo 1: zero con successivo non zero
            if (nIndex < cGroups1.Count - 1 && cGroup1.SterroRiporto == 0 && cGroups1[nIndex + 1].SterroRiporto != 0 && cGroups2[nIndex + 1].SterroRiporto != 0)
            {
                // Group 1 is zero but both next groups are non-zero. The triangle on section 1
                // closes at P22, toward that next pair.
                if (cGroups1[nIndex + 1].SterroRiporto != cGroups2[nIndex + 1].SterroRiporto)
                {
                    //Poligoni non omogenei successivo
                    DrawHathNoOmogenee(cP11, cP12, cP22, cP22, (short)cGroups1[nIndex + 1].SterroRiporto, (short)cGroups2[nIndex + 1].SterroRiporto, ref cEntitiesList);
                    return;
                }
                else
                {
                    List<Point3d> points3d = new List<Point3d>();
                    points3d.Add(cP11.ProfileSectPoint);//11
                    points3d.Add(cP12.ProfileSectPoint);//12
                    points3d.Add(cP22.ProfileSectPoint);//22
                    DrawHatch(points3d, cGroup1.SterroRiporto, ref cEntitiesList);
                    return;
                }
            }
            //Gruppo 2: zero con successivo non zero
            if (nIndex < cGroups2.Count - 1 && cGroup2.SterroRiporto == 0 && cGroups2[nIndex + 1].SterroRiporto != 0)
            {
                // Group 2 is zero and its next group is non-zero. A mixed next pair uses the
                // section 1 corners with P22 repeated, and otherwise the triangle P21, P22, P12 is
                // drawn. If none of the tests above match, the method returns without drawing.
                if (cGroups1[nIndex + 1].SterroRiporto != cGroups2[nIndex + 1].SterroRiporto)
                {
                    //Poligoni non omogenei successivo
                    DrawHathNoOmogenee(cP11, cP12, cP22, cP22, (short)cGroups1[nIndex + 1].SterroRiporto, (short)cGroups2[nIndex + 1].SterroRiporto, ref cEntitiesList);
                    return;
                }
                else
                {
                    List<Point3d> points3d = new List<Point3d>();
                    points3d.Add(cP21.ProfileSectPoint);//21
                    points3d.Add(cP22.ProfileSectPoint);//22
                    points3d.Add(cP12.ProfileSectPoint);//12
                    DrawHatch(points3d, cGroup2.SterroRiporto, ref cEntitiesList);
                    return;
                }
            }
        }

        /// <summary>
        /// Rebuilds both group lists in place through the ref parameters, using the section
        /// polylines and dScaleY. The section polylines are read as Polyline2d, and the projection
        /// polylines may be either a Polyline or a Polyline2d.
        /// </summary>
        private void GetGroupsMix(AnpSection cSection1, AnpSection cSection2, double dScaleY, ref List<AnpGroupPoints> cGroups1, ref List<AnpGroupPoints> cGroups2)
        {
            Polyline2d cPol2D_1;
            Polyline2d cPol2D_2;
            Polyline cPolPr2D_1;
            Polyline2d cPol2DPr_2;
            DBObject cDBObject;
            //-------------------------------------
            AnpPromptMng.GetEntityById(cSection1.PolylineSectionId, out cDBObject);
            // The section polyline is used twice: its 3D vertices are needed later to regroup the
            // points, and the polyline itself is passed to GetPointsFromGroups together with
            // dScaleY.
            cPol2D_1 = cDBObject as Polyline2d;
            List<Point3d> points3D1;
            AnpPolylineMng.GetPoints3DFromPolyline2D(cPol2D_1, out points3D1);

            List<AnpPoint> cGroupPoints1;
            GetPointsFromGroups(cGroups1, cPol2D_1, dScaleY, out cGroupPoints1);

            //-------------------------------------
            AnpPromptMng.GetEntityById(cSection2.PolylineSectionId, out cDBObject);
            // Section 2 gets the same treatment, giving its own vertex list and point list.
            cPol2D_2 = cDBObject as Polyline2d;
            List<Point3d> points3D2;
            AnpPolylineMng.GetPoints3DFromPolyline2D(cPol2D_2, out points3D2);

            List<AnpPoint> cGroupPoints2;
            GetPointsFromGroups(cGroups2, cPol2D_2, dScaleY, out cGroupPoints2);

            //-------------------------------------
            AnpPromptMng.GetEntityById(cSection2.PolylineProjId, out cDBObject);
            List<AnpPoint> cGroupPoints1New;
            // The projection entity is tried first as a lightweight Polyline. Otherwise it is cast
            // to Polyline2d so that the matching overload of GetPointsMixTwoSections is called.
            cPolPr2D_1 = cDBObject as Polyline;
            if (cPolPr2D_1 != null)
            {
                cGroupPoints1New = GetPointsMixTwoSections(cGroupPoints1, cGroupPoints2, cSection1, cSection2, cPol2D_2, cPolPr2D_1, dScaleY, false);
            }
            else
            {
                // This passes section 2's section polyline and section 2's projection, with group
                // 1's points as the first list.
                cPol2DPr_2 = cDBObject as Polyline2d;
                cGroupPoints1New = GetPointsMixTwoSections(cGroupPoints1, cGroupPoints2, cSection1, cSection2, cPol2D_2, cPol2DPr_2, dScaleY, false);
            }

            //-------------------------------------
            AnpPromptMng.GetEntityById(cSection1.PolylineProjId, out cDBObject);
            List<AnpPoint> cGroupPoints2New;
            cPolPr2D_1 = cDBObject as Polyline;
            if (cPolPr2D_1 != null)
            {
                cGroupPoints2New = GetPointsMixTwoSections(cGroupPoints2, cGroupPoints1, cSection2, cSection1, cPol2D_1, cPolPr2D_1, dScaleY, false);
            }
            else
            {
                cPol2DPr_2 = cDBObject as Polyline2d;
                cGroupPoints2New = GetPointsMixTwoSections(cGroupPoints2, cGroupPoints1, cSection2, cSection1, cPol2D_1, cPol2DPr_2, dScaleY, false);
            }
            // Each result is built against the polylines of one section. The list built with
            // section 1's polylines is swapped in as group 1 and the other as group 2, so that
            // each is regrouped with the vertices of its own section below.
            cGroupPoints1 = cGroupPoints2New;
            cGroupPoints2 = cGroupPoints1New;
            //-------------------------------------
            GetGroupsFromPoints(cGroupPoints1, points3D1, false, out cGroups1);
            GetGroupsFromPoints(cGroupPoints2, points3D2, false, out cGroups2);

            // When either list is empty there is no last element to inspect, so the method stops
            // here.
            if (cGroups1.Count == 0 || cGroups2.Count == 0)
                return;

            //Rimozione ultimo elemento se entrambi zero
            if (cGroups1[cGroups1.Count - 1].SterroRiporto == 0 && cGroups2[cGroups2.Count - 1].SterroRiporto == 0)
            {
                // One trailing pair with zero on both sides is dropped from both lists together.
                // Dropping it from one list only would change the index alignment used when the
                // lists are read side by side.
                cGroups1.RemoveAt(cGroups1.Count - 1);
                cGroups2.RemoveAt(cGroups2.Count - 1);
            }
        }

        /// <summary>
        /// Disegna le aree di sterro riporto valide con soli vincoli
        /// </summary>
        /// <param name="cProfile">Profilo</param>
        /// <param name="cSectionsList">Sezioni del profilo</param>
        public void DrawAreeSterroInPlanVincoli(AnpProfile cProfile, List<AnpSection> cSectionsList)
        {
        }

        /// <summary>
        /// Restituisce i raggruppamenti di linee adiacenti
        /// </summary>
        /// <param name="cLinesGp1">Gruppi di linee diverse</param>
        /// <returns>Ritorna gruppi di linee adiacenti</returns>
        public List<AnpLine> GetLinesAdiacenti(List<AnpLine> cLinesGp1)
        {
            // A list with zero or one line is returned as the same instance.
            if (cLinesGp1.Count <= 1)
                return cLinesGp1;

            List<AnpLine> cLinesGp1New = new List<AnpLine>();
            // The loop merges left to right. A merged line is written back into slot i, so on the
            // next step it becomes cLine1 and can keep growing. The caller's list is changed in
            // place.
            for (int i = 1; i < cLinesGp1.Count; i++)
            {
                AnpLine cLine1 = cLinesGp1[i - 1];
                AnpLine cLine2 = cLinesGp1[i];

                // Equal values merge into a line from the first line's start to the second line's
                // end. For example, values A, A, B give one line for the two A lines, followed by
                // the B line.
                if (cLine1.SterroRiporto == cLine2.SterroRiporto)
                {
                    AnpLine cLine = new AnpLine(cLine1.PointStart, cLine2.PointEnd);
                    cLine.SterroRiporto = cLine1.SterroRiporto;
                    // A merged line is added to the result only when it reaches the end of the
                    // list. Otherwise it waits in slot i until a different value or the end of the
                    // list closes it.
                    cLinesGp1[i] = cLine;
                    if (i == cLinesGp1.Count - 1)
                        cLinesGp1New.Add(cLine);
                }
                else
                {
                    // A change of value closes the current run. At the last index, the final line
                    // is added as well, so the sequence A, B, C gives A, B, C.
                    cLinesGp1New.Add(cLine1);
                    if (i == cLinesGp1.Count - 1)
                        cLinesGp1New.Add(cLine2);
                }
            }
            // The result is a new list, except in the early return above. Equal values that are
            // not next to each other are not merged.
            return cLinesGp1New;
        }

        /// <summary>
        /// Crea i layers dei vincoli Sterro e Riporto
        /// </summary>
        private void CreateLayersVincoliStRip()
        {
            // Create returns an id for every layer, and each call overwrites the previous one in
            // idLay.
            ObjectId idLay;

            // The colours are converted from System.Drawing colours into AutoCAD colours.
            Autodesk.AutoCAD.Colors.Color cColorRed = Autodesk.AutoCAD.Colors.Color.FromColor(System.Drawing.Color.Red);
            Autodesk.AutoCAD.Colors.Color cColorYellow = Autodesk.AutoCAD.Colors.Color.FromColor(System.Drawing.Color.Yellow);

            string LayerVincInizioRiporto = AnpCommon.LayerVincInizioRiporto;
            string LayerVincInizioSterro = AnpCommon.LayerVincInizioSterro;
            string LayerVincFineRiporto = AnpCommon.LayerVincFineRiporto;
            string LayerVincFineSterro = AnpCommon.LayerVincFineSterro;
            string LayerVincRiporto = AnpCommon.LayerVincRiporto;
            string LayerVincSterro = AnpCommon.LayerVincSterro;
            string LayerVincScambio = AnpCommon.LayerVincScambio;
            string LayerVincZero = AnpCommon.LayerVincZero;

            // The start, end and plain riporto constraint layers are red.
            AnpLayerMng.Create(LayerVincInizioRiporto, true, cColorRed, true, out idLay);
            AnpLayerMng.Create(LayerVincFineRiporto, true, cColorRed, true, out idLay);
            AnpLayerMng.Create(LayerVincRiporto, true, cColorRed, true, out idLay);

            // The start, end and plain sterro constraint layers are yellow.
            AnpLayerMng.Create(LayerVincInizioSterro, true, cColorYellow, true, out idLay);
            AnpLayerMng.Create(LayerVincFineSterro, true, cColorYellow, true, out idLay);
            AnpLayerMng.Create(LayerVincSterro, true, cColorYellow, true, out idLay);

            // The exchange and zero constraint layers receive a null colour, unlike the six
            // coloured layers above.
            AnpLayerMng.Create(LayerVincScambio, true, null, true, out idLay);
            AnpLayerMng.Create(LayerVincZero, true, null, true, out idLay);
        }
    }
}
