/*
 * Places cross-section markers on a drawn longitudinal profile and, in bands below it, writes the
 * terrain elevation, the design elevation and their difference at each section. The overload that
 * takes a section list walks the plan alignment points in order and turns each plan distance into
 * a horizontal position on the profile. For each section point it draws a tick and a name/chainage
 * label, writes the profile elevation back onto the section, and returns the placed points. The
 * two overloads that load sections from the database each call a list-taking overload first, then
 * use the X of each returned ProfileSectPoint to cut vertical planes through the terrain polyline
 * and the design points. They move cPointH1 and cPointH2 down one band height for each band they
 * open, so the caller can keep stacking bands beneath. The Tr variant has the same layout but
 * creates layers and entities through AnpTransactionMng's shared database and transaction fields.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop.Common;

namespace ZenriTra
{
    public partial class AnpProfileMng : IDisposable
    {
        #region Section

        /// <summary>
        /// Returns false only when the list-taking overload fails. Otherwise it returns true,
        /// possibly without drawing any band, and cPointsSectionsList is the output of that
        /// overload, in the order the sections were met along the alignment.
        /// </summary>
        public bool DrawSectiosInProfile(AnpProfile cProfile, ref List<AcadEntity> cEntitiesList,
                    ref Point3d cPointH1, ref Point3d cPointH2, double dScaleY, List<AnpPoint> cPointsProfile,
                    List<Point3d> cPointsProj, double dQuotaRif, Point3d cPointProfileStart,
                    out List<AnpPoint> cPointsSectionsList, ref List<string> cTxtExport)
        {
            List<AnpSection> cSections;
            Program.AnpDocument.Database.LoadSectionsProfileFromDb(cProfile, out cSections);
            // This call places the section ticks and also fills cPointsSectionsList, so its output
            // must exist before either band loop below reads ProfileSectPoint.
            if (DrawSectiosInProfile(cProfile, cSections, out cPointsSectionsList, ref cTxtExport) == false)
                return false;
            // Section markers are already drawn at this point, and only the elevation bands depend
            // on these two flags.
            if (cProfile.DrawFincheSections == false && cProfile.DrawProfileSections == false)
                return true;
            //
            Autodesk.AutoCAD.Colors.Color sColor = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByAci, (short)124);
            //
            ObjectId layerId;
            // Layers are created up front because every band line, tick and label below names one
            // of these four layers.
            string layerNameA = AnpCommon.LayerProfiliBase;
            AnpLayerMng.Create(layerNameA, true, null, false, out layerId);
            string layerNameB = AnpCommon.LayerProfiliQuot;
            AnpLayerMng.Create(layerNameB, true, null, false, out layerId);
            string layerNameP = AnpCommon.LayerProfiliProjBase;
            AnpLayerMng.Create(layerNameP, true, null, false, out layerId);
            string layerNameQ = AnpCommon.LayerProfiliProgQuot;
            AnpLayerMng.Create(layerNameQ, true, sColor, false, out layerId);
            //
            List<Point3d> cPointsProfileList;
            AnpUtil.GetPoints(cPointsProfile, out cPointsProfileList);
            //
            double fontSz = cProfile.FontSizeDraw;
            double heightFinche = cProfile.HeightFincheDraw;
            // All band spacing is measured in units of one 12.5th of a band height, for example a
            // band height of 25 gives 2.0, a tick half-length of 1.4 and a label inset of 4.0.
            double ref100mt = heightFinche / 12.5;
            double textSize = (cProfile.FontSize + 0.2) * cProfile.ScaleX;
            double shortLine = 0.7 * ref100mt;
            // lineNumber is the number of band heights the left-hand vertical border spans: 1 with
            // no design points, 2 when profile sections are drawn, otherwise 3.
            int lineNumber = 3;
            if (cPointsProj.Count == 0)
                lineNumber = 1;
            else if (cProfile.DrawProfileSections)
                lineNumber = 2;
            Point3d cPointMin = new Point3d(cPointH1.X, cPointH1.Y - heightFinche * lineNumber, 0.0);

            AcadLine sLine = null;
            AcadText sText = null;
            double lenght = 0.0;
            //      Channel
            if (cProfile.DrawFincheSections)
            {
                // Terrain band: a vertical border down to cPointMin, then H1/H2 move one band down
                // and the band's bottom line and caption are drawn.
                sLine = AnpPromptMng.DrawLine(cPointH1, cPointMin, layerNameA);
                cEntitiesList.Add(sLine as AcadEntity);
                //
                cPointH1 = new Point3d(cPointH1.X, cPointH1.Y - heightFinche, 0.0);
                cPointH2 = new Point3d(cPointH2.X, cPointH2.Y - heightFinche, 0.0);
                sLine = AnpPromptMng.DrawLine(cPointH1, cPointH2, layerNameA);
                cEntitiesList.Add(sLine as AcadEntity);
                sText = AnpPromptMng.DrawText(Properties.AnpCustomResource.msgQuoteSez, new Point3d(cPointH1.X + (2.0 * ref100mt), cPointH1.Y + (heightFinche / 2.0 - fontSz / 2.0), 0.0), textSize, layerNameA);
                cEntitiesList.Add(sText as AcadEntity);
            }
            else if (cPointsProj.Count != 0)
            {
                sLine = AnpPromptMng.DrawLine(cPointH1, cPointMin, layerNameA);
                cEntitiesList.Add(sLine as AcadEntity);
            }
            // One slot per section, indexed like cPointsSectionsList, holding the terrain
            // elevation that the difference band later subtracts. Slots with no terrain
            // intersection keep the array default of 0.
            double[] dTerreno = new double[cPointsSectionsList.Count];
            for (int i = 0; i < cPointsSectionsList.Count; i++)
            {
                Point3d pt = cPointsSectionsList[i].ProfileSectPoint;
                // lenght adds up the horizontal gaps since the last labelled section. For the
                // first section the gap is forced to fontSz + 1, so that section passes the lenght
                // > fontSz test whenever the terrain is hit. Example with fontSz 2: sections at X
                // 10, 11, 13.5 give 3 (labelled, reset), 1 (skipped), then 1 + 2.5 = 3.5
                // (labelled).
                double pt_i_X = pt.X + fontSz + 1.0;
                if (i > 0)
                    pt_i_X = cPointsSectionsList[i - 1].ProfileSectPoint.X;
                //
                lenght += Math.Abs(pt.X - pt_i_X);
                // The three points span a plane through X = pt.X that contains both the Y and the
                // Z directions, so cutting the polyline with it returns the profile point straight
                // above or below the section.
                Plane sPlane = new Plane(new Point3d(pt.X, pt.Y + 1000.0, pt.Z), new Point3d(pt.X, pt.Y - 1000.0, pt.Z), new Point3d(pt.X, pt.Y - 1000.0, pt.Z + 10.0));
                List<Point3d> sPointList;
                AnpPolylineMng.GetIntersectPoints(cPointsProfileList, sPlane, new Point3d(pt.X, pt.Y + 1000.0, pt.Z), new Point3d(pt.X, pt.Y - 1000.0, pt.Z), out sPointList);
                // The drawing Y is converted to a real elevation relative to the profile start.
                // Example: dQuotaRif 100, a Y offset of 20 and dScaleY 0.1 give 102.
                if (sPointList.Count > 0)
                    dTerreno[i] = dQuotaRif + ((sPointList[0].Y - cPointProfileStart.Y) * dScaleY);
                // Sections closer than one font size to the last label are skipped, so the
                // vertical labels do not overlap. The accumulated gap is passed on to
                // DrawVertText.
                if (sPointList.Count > 0 && lenght > fontSz)
                {
                    //      point
                    pt = new Point3d(pt.X, cPointH1.Y + (1.0 * ref100mt), 0.0);

                    double dCurrentValue = dQuotaRif + ((sPointList[0].Y - cPointProfileStart.Y) * dScaleY);
                    // Stores the terrain elevation per section index so the design pass can
                    // subtract it. Sections whose label is skipped here still get their value
                    // stored above.
                    dTerreno[i] = dCurrentValue;
                    //      text
                    if (cProfile.DrawFincheSections)
                    {
                        //      Channel
                        DrawVertText(Math.Round(dCurrentValue, 2), pt, fontSz, lenght, ref cEntitiesList, layerNameB);
                        //      line
                        AcadLine sLineCur = AnpPromptMng.DrawLine(new Point3d(pt.X, cPointH1.Y - shortLine, 0.0), new Point3d(pt.X, cPointH1.Y + shortLine, 0.0), layerNameB);
                        cEntitiesList.Add(sLineCur as AcadEntity);
                        //
                        lenght = 0.0;
                    }
                }
            }
            //////
            if (cPointsProj.Count == 0)
                return true;
            //      proj base line
            cPointH1 = new Point3d(cPointH1.X, cPointH1.Y - heightFinche, 0.0);
            cPointH2 = new Point3d(cPointH2.X, cPointH2.Y - heightFinche, 0.0);
            sLine = AnpPromptMng.DrawLine(cPointH1, cPointH2, layerNameP);
            cEntitiesList.Add(sLine as AcadEntity);
            sText = AnpPromptMng.DrawText(Properties.AnpCustomResource.msgQuoteProg, new Point3d(cPointH1.X + (2.0 * ref100mt), cPointH1.Y + (heightFinche / 2.0 - fontSz / 2.0), 0.0), textSize, layerNameA);
            cEntitiesList.Add(sText as AcadEntity);
            //      proj recs line
            Point3d spH1 = new Point3d(cPointH1.X, cPointH1.Y - heightFinche, 0.0);
            // spH1/spH2 are the base of the difference band, one band below the design band.
            // cPointH1/H2 stay at the design band base until the end of the method.
            Point3d spH2 = new Point3d(cPointH2.X, cPointH2.Y - heightFinche, 0.0);
            sLine = AnpPromptMng.DrawLine(spH1, spH2, layerNameP);
            cEntitiesList.Add(sLine as AcadEntity);
            //      Channel
            sText = AnpPromptMng.DrawText(Properties.AnpCustomResource.msgQuoteDif, new Point3d(spH1.X + (2.0 * ref100mt), spH1.Y + (heightFinche / 2.0 - fontSz / 2.0), 0.0), textSize, layerNameA);
            cEntitiesList.Add(sText as AcadEntity);
            ////
            lenght = 0.0;
            // Second pass over the same sections, intersecting the design point list instead of
            // the terrain points. It reuses the same gap rule so the design and difference labels
            // line up.
            for (int i = 0; i < cPointsSectionsList.Count; i++)
            {
                Point3d pt = cPointsSectionsList[i].ProfileSectPoint;
                double pt_i_X = pt.X + fontSz + 1.0;
                if (i > 0)
                    pt_i_X = cPointsSectionsList[i - 1].ProfileSectPoint.X;
                //
                lenght += Math.Abs(pt.X - pt_i_X);
                Plane sPlane = new Plane(new Point3d(pt.X, pt.Y + 1000.0, pt.Z), new Point3d(pt.X, pt.Y - 1000.0, pt.Z), new Point3d(pt.X, pt.Y - 1000.0, pt.Z + 10.0));
                List<Point3d> sPointList;
                // Only sPointList[0] is used, so the first design crossing found on the vertical
                // plane sets the elevation.
                AnpPolylineMng.GetIntersectPoints(cPointsProj, sPlane, new Point3d(pt.X, pt.Y + 1000.0, pt.Z), new Point3d(pt.X, pt.Y - 1000.0, pt.Z), out sPointList);
                // This check uses its own run counter, reset before the loop. A section can
                // therefore get a design label without a terrain label; the difference still
                // uses the terrain value stored in the first pass.
                if (sPointList.Count > 0 && lenght > fontSz)
                {
                    //      point
                    pt = new Point3d(pt.X, cPointH1.Y + (1.0 * ref100mt), 0.0);

                    // Same conversion as the terrain pass, so the difference below compares values
                    // on the same elevation scale.
                    double dCurrentValue = dQuotaRif + ((sPointList[0].Y - cPointProfileStart.Y) * dScaleY);
                    //      Channel
                    DrawVertText(Math.Round(dCurrentValue, 2), pt, fontSz, lenght, ref cEntitiesList, layerNameQ);
                    //      line
                    AcadLine sLineCur = AnpPromptMng.DrawLine(new Point3d(pt.X, cPointH1.Y - shortLine, 0.0), new Point3d(pt.X, cPointH1.Y + shortLine, 0.0), layerNameB);
                    cEntitiesList.Add(sLineCur as AcadEntity);
                    //
                    dCurrentValue = dCurrentValue - dTerreno[i];
                    // The difference label goes in the lower band at the same X as the design
                    // label, with its own tick across spH1.
                    Point3d ptNew = new Point3d(pt.X, (spH1.Y) + (1.0 * ref100mt), 0.0);
                    DrawVertText(Math.Round(dCurrentValue, 2), ptNew, fontSz, lenght, ref cEntitiesList, layerNameQ);
                    //      line
                    sLineCur = AnpPromptMng.DrawLine(new Point3d(pt.X, spH1.Y - shortLine, 0.0), new Point3d(pt.X, spH1.Y + shortLine, 0.0), layerNameB);
                    cEntitiesList.Add(sLineCur as AcadEntity);
                    //
                    lenght = 0.0;
                }
            }
            //
            cPointH1 = spH1;
            // The caller gets back the base of the lowest band drawn, ready for the next band.
            cPointH2 = spH2;
            //
            return true;
        }
        /// <summary>
        /// Same band layout and spacing rules as DrawSectiosInProfile. Every layer, line and text
        /// goes through AnpTransactionMng.m_cCurDB and m_ta, so those shared fields decide which
        /// database and transaction receive the entities.
        /// </summary>
        public bool DrawSectiosInProfileTr(AnpProfile cProfile, ref List<AcadEntity> cEntitiesList,
                    ref Point3d cPointH1, ref Point3d cPointH2, double dScaleY, List<AnpPoint> cPointsProfile,
                    List<Point3d> cPointsProj, double dQuotaRif, Point3d cPointProfileStart,
                    out List<AnpPoint> cPointsSectionsList, ref List<string> cTxtExport)
        {
            List<AnpSection> cSections;
            Program.AnpDocument.Database.LoadSectionsProfileFromDb(cProfile, out cSections);
            // Unlike the non-Tr version, this calls the Tr list overload, keeping section
            // placement inside the same transaction path.
            if (DrawSectiosInProfileTr(cProfile, cSections, out cPointsSectionsList, ref cTxtExport) == false)
                return false;
            if (cProfile.DrawFincheSections == false && cProfile.DrawProfileSections == false)
                return true;
            //
            Autodesk.AutoCAD.Colors.Color sColor = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByAci, (short)124);
            //
            ObjectId layerId;
            string layerNameA = AnpCommon.LayerProfiliBase;
            // CreateTransaction is used here in place of Create, matching the transaction-based
            // drawing calls below.
            AnpLayerMng.CreateTransaction(layerNameA, true, null, false, out layerId);
            string layerNameB = AnpCommon.LayerProfiliQuot;
            AnpLayerMng.CreateTransaction(layerNameB, true, null, false, out layerId);
            string layerNameP = AnpCommon.LayerProfiliProjBase;
            AnpLayerMng.CreateTransaction(layerNameP, true, null, false, out layerId);
            string layerNameQ = AnpCommon.LayerProfiliProgQuot;
            AnpLayerMng.CreateTransaction(layerNameQ, true, sColor, false, out layerId);
            //
            List<Point3d> cPointsProfileList;
            AnpUtil.GetPoints(cPointsProfile, out cPointsProfileList);
            //
            double fontSz = cProfile.FontSizeDraw;
            double heightFinche = cProfile.HeightFincheDraw;
            double ref100mt = heightFinche / 12.5;
            double textSize = (cProfile.FontSize + 0.2) * cProfile.ScaleX;
            double shortLine = 0.7 * ref100mt;
            int lineNumber = 3;
            if (cPointsProj.Count == 0)
                lineNumber = 1;
            else if (cProfile.DrawProfileSections)
                lineNumber = 2;
            Point3d cPointMin = new Point3d(cPointH1.X, cPointH1.Y - heightFinche * lineNumber, 0.0);

            AcadLine sLine = null;
            AcadText sText = null;
            double lenght = 0.0;
            //      Channel
            if (cProfile.DrawFincheSections)
            {
                // DrawLineOneTr and DrawTextOneTr take the database and transaction explicitly.
                // The text calls also pass 0.0 as a trailing argument.
                sLine = AnpPromptMng.DrawLineOneTr(AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_ta, cPointH1, cPointMin, layerNameA);
                cEntitiesList.Add(sLine as AcadEntity);
                //
                cPointH1 = new Point3d(cPointH1.X, cPointH1.Y - heightFinche, 0.0);
                cPointH2 = new Point3d(cPointH2.X, cPointH2.Y - heightFinche, 0.0);
                sLine = AnpPromptMng.DrawLineOneTr(AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_ta, cPointH1, cPointH2, layerNameA);
                cEntitiesList.Add(sLine as AcadEntity);
                sText = AnpPromptMng.DrawTextOneTr(AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_ta, Properties.AnpCustomResource.msgQuoteSez, new Point3d(cPointH1.X + (2.0 * ref100mt), cPointH1.Y + (heightFinche / 2.0 - fontSz / 2.0), 0.0), textSize, layerNameA, 0.0);
                cEntitiesList.Add(sText as AcadEntity);
            }
            else if (cPointsProj.Count != 0)
            {
                sLine = AnpPromptMng.DrawLineOneTr(AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_ta, cPointH1, cPointMin, layerNameA);
                cEntitiesList.Add(sLine as AcadEntity);
            }
            // Terrain elevations per section index, read back by the difference computation in the
            // second loop.
            double[] dTerreno = new double[cPointsSectionsList.Count];
            for (int i = 0; i < cPointsSectionsList.Count; i++)
            {
                Point3d pt = cPointsSectionsList[i].ProfileSectPoint;
                double pt_i_X = pt.X + fontSz + 1.0;
                if (i > 0)
                    pt_i_X = cPointsSectionsList[i - 1].ProfileSectPoint.X;
                //
                lenght += Math.Abs(pt.X - pt_i_X);
                Plane sPlane = new Plane(new Point3d(pt.X, pt.Y + 1000.0, pt.Z), new Point3d(pt.X, pt.Y - 1000.0, pt.Z), new Point3d(pt.X, pt.Y - 1000.0, pt.Z + 10.0));
                List<Point3d> sPointList;
                // GetIntersectPointsTr is the intersection routine used on this path. The plane is
                // built the same way as in the non-Tr method.
                AnpPolylineMng.GetIntersectPointsTr(cPointsProfileList, sPlane, new Point3d(pt.X, pt.Y + 1000.0, pt.Z), new Point3d(pt.X, pt.Y - 1000.0, pt.Z), out sPointList);
                if (sPointList.Count > 0)
                    dTerreno[i] = dQuotaRif + ((sPointList[0].Y - cPointProfileStart.Y) * dScaleY);
                if (sPointList.Count > 0 && lenght > fontSz)
                {
                    //      point
                    pt = new Point3d(pt.X, cPointH1.Y + (1.0 * ref100mt), 0.0);

                    double dCurrentValue = dQuotaRif + ((sPointList[0].Y - cPointProfileStart.Y) * dScaleY);
                    // A value already stored by the check just above is written again here with
                    // the same result.
                    dTerreno[i] = dCurrentValue;
                    //      text
                    if (cProfile.DrawFincheSections)
                    {
                        //      Channel
                        DrawVertTextOneTr(AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_ta, Math.Round(dCurrentValue, 2), pt, fontSz, lenght, ref cEntitiesList, layerNameB);
                        //      line
                        AcadLine sLineCur = AnpPromptMng.DrawLineOneTr(AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_ta, new Point3d(pt.X, cPointH1.Y - shortLine, 0.0), new Point3d(pt.X, cPointH1.Y + shortLine, 0.0), layerNameB);
                        cEntitiesList.Add(sLineCur as AcadEntity);
                        //
                        lenght = 0.0;
                    }
                }
            }
            //////
            if (cPointsProj.Count == 0)
                return true;
            //      proj base line
            cPointH1 = new Point3d(cPointH1.X, cPointH1.Y - heightFinche, 0.0);
            cPointH2 = new Point3d(cPointH2.X, cPointH2.Y - heightFinche, 0.0);
            sLine = AnpPromptMng.DrawLineOneTr(AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_ta, cPointH1, cPointH2, layerNameP);
            cEntitiesList.Add(sLine as AcadEntity);
            sText = AnpPromptMng.DrawTextOneTr(AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_ta, Properties.AnpCustomResource.msgQuoteProg, new Point3d(cPointH1.X + (2.0 * ref100mt), cPointH1.Y + (heightFinche / 2.0 - fontSz / 2.0), 0.0), textSize, layerNameA, 0.0);
            cEntitiesList.Add(sText as AcadEntity);
            //      proj recs line
            Point3d spH1 = new Point3d(cPointH1.X, cPointH1.Y - heightFinche, 0.0);
            Point3d spH2 = new Point3d(cPointH2.X, cPointH2.Y - heightFinche, 0.0);
            sLine = AnpPromptMng.DrawLineOneTr(AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_ta, spH1, spH2, layerNameP);
            cEntitiesList.Add(sLine as AcadEntity);
            //      Channel
            sText = AnpPromptMng.DrawTextOneTr(AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_ta, Properties.AnpCustomResource.msgQuoteDif, new Point3d(spH1.X + (2.0 * ref100mt), spH1.Y + (heightFinche / 2.0 - fontSz / 2.0), 0.0), textSize, layerNameA, 0.0);
            cEntitiesList.Add(sText as AcadEntity);
            ////
            lenght = 0.0;
            for (int i = 0; i < cPointsSectionsList.Count; i++)
            {
                Point3d pt = cPointsSectionsList[i].ProfileSectPoint;
                double pt_i_X = pt.X + fontSz + 1.0;
                if (i > 0)
                    pt_i_X = cPointsSectionsList[i - 1].ProfileSectPoint.X;
                //
                lenght += Math.Abs(pt.X - pt_i_X);
                Plane sPlane = new Plane(new Point3d(pt.X, pt.Y + 1000.0, pt.Z), new Point3d(pt.X, pt.Y - 1000.0, pt.Z), new Point3d(pt.X, pt.Y - 1000.0, pt.Z + 10.0));
                List<Point3d> sPointList;
                AnpPolylineMng.GetIntersectPointsTr(cPointsProj, sPlane, new Point3d(pt.X, pt.Y + 1000.0, pt.Z), new Point3d(pt.X, pt.Y - 1000.0, pt.Z), out sPointList);
                // The run counter was reset before this loop, so design labels follow their own
                // spacing, independent of which terrain labels were drawn.
                if (sPointList.Count > 0 && lenght > fontSz)
                {
                    //      point
                    pt = new Point3d(pt.X, cPointH1.Y + (1.0 * ref100mt), 0.0);

                    double dCurrentValue = dQuotaRif + ((sPointList[0].Y - cPointProfileStart.Y) * dScaleY);
                    //      Channel
                    DrawVertTextOneTr(AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_ta, Math.Round(dCurrentValue, 2), pt, fontSz, lenght, ref cEntitiesList, layerNameQ);
                    //      line
                    AcadLine sLineCur = AnpPromptMng.DrawLineOneTr(AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_ta, new Point3d(pt.X, cPointH1.Y - shortLine, 0.0), new Point3d(pt.X, cPointH1.Y + shortLine, 0.0), layerNameB);
                    cEntitiesList.Add(sLineCur as AcadEntity);
                    //
                    dCurrentValue = dCurrentValue - dTerreno[i];
                    Point3d ptNew = new Point3d(pt.X, (spH1.Y) + (1.0 * ref100mt), 0.0);
                    DrawVertTextOneTr(AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_ta, Math.Round(dCurrentValue, 2), ptNew, fontSz, lenght, ref cEntitiesList, layerNameQ);
                    //      line
                    sLineCur = AnpPromptMng.DrawLineOneTr(AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_ta, new Point3d(pt.X, spH1.Y - shortLine, 0.0), new Point3d(pt.X, spH1.Y + shortLine, 0.0), layerNameB);
                    cEntitiesList.Add(sLineCur as AcadEntity);
                    //
                    lenght = 0.0;
                }
            }
            //
            cPointH1 = spH1;
            // The bands end at the difference band, and the caller continues from there.
            cPointH2 = spH2;
            //
            return true;
        }
        //
        public bool DrawSectiosInProfile(AnpProfile cProfile, List<AnpSection> cSections, out List<AnpPoint> cPointsSectionsList, ref List<string> cTxtExport)
        {
            // The document is locked for the whole method because it deletes entities, writes
            // XData and adds drawing entities.
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            {
                // Assigned before any return so the out parameter is always set, even on the early
                // false and true exits.
                cPointsSectionsList = new List<AnpPoint>();
                if (cProfile.IsProfileDraw == false || cProfile.PointRefId.IsValid == false || cProfile.PointRefId.IsErased == true)
                    return false;
                // No sections is treated as success with an empty output list, and nothing is
                // deleted or drawn.
                if (cSections.Count == 0)
                    return true;
                //
                AnpModel sModel;
                if (cProfile.GetModel(out sModel) == false)
                    return false;
                ObjectId layerId;
                string layerName = AnpCommon.LayerProfiliTracce;
                AnpLayerMng.Create(layerName, true, null, false, out layerId);
                // Placement stops with false if the current layer cannot be drawn on.
                if (AnpPromptMng.IsCurrentLayerDrawable() == false)
                    return false;
                //
                int iSectColorIndx = cProfile.Sections.ColorIndex;
                //
                List<Point3d> cProfileList = AnpPolylineMng.GetPoints3DFromPolyline(cProfile.PolylineProfileId);
                AnpSectionsMng cSectionMng = new AnpSectionsMng();
                // The returned list mixes alignment points with section crossing points in
                // alignment order. The loop below tells them apart by PointType.
                List<AnpPoint> cIntersectPntsList = cSectionMng.GetPolyAndIntersectPoints(cSections, cProfile, true);
                //
                //      rimozione elementi gruppo
                List<ObjectId> sGrpIdList;
                // Entities in the profile group tagged ANP_PROFILE_SECTELEMENT are earlier section
                // ticks and labels. They are deleted first, so redrawing does not stack
                // duplicates.
                if (AnpGroupMng.GetGroupEnties(cProfile.GroupId, out sGrpIdList))
                {
                    foreach (ObjectId oCurId in sGrpIdList)
                    {
                        string sElemType;
                        if (Program.AnpDocument.Database.GetXData(oCurId, AnpCommon.AppXDataName, "ANP_PROFILE_SECTELEMENT", out sElemType))
                        {
                            AnpPromptMng.DeleteEntity(oCurId);
                        }
                    }
                }
                //
                if (cProfile.PointRefId.IsValid && !cProfile.PointRefId.IsErased)
                {
                    DBObject sPointObj;
                    AnpPromptMng.GetEntityById(cProfile.PointRefId, out sPointObj);
                    // The reference object is cast directly to Line, and its start point becomes
                    // PlotPoint, the origin from which horizontal positions are measured.
                    Line sRif = (Line)sPointObj;
                    cProfile.PlotPoint = sRif.StartPoint;
                }
                Point3d cPointRef = cProfile.PlotPoint;
                //
                if (cIntersectPntsList.Count < 2)
                    return false;
                //
                List<AcadEntity> sEntitiesList = new List<AcadEntity>();
                //
                AnpPoint cPointP1 = cIntersectPntsList[0];
                // P1 is the last alignment vertex reached and P2 the next point after it. P2
                // always equals cIntersectPntsList[n] inside the loop.
                AnpPoint cPointP2 = cIntersectPntsList[1];
                AnpPoint cPointA = new AnpPoint("v1", cPointRef, AnpPointType.PROFILEPOINT);
                cPointA.ProfileSectPoint = cPointP1.Point;
                double fScaleX = cProfile.ScaleX;
                // fLenght is the plan distance accumulated up to P1, and cPointRef is P1's
                // position on the profile drawing.
                double fLenght = 0.0;
                //
                Point3d cPointP1c = Point3d.Origin;
                Point3d cPointP2c = Point3d.Origin;
                double cPointARefY = 0;
                for (int n = 1; n < cIntersectPntsList.Count; n++)
                {
                    cPointP1c = cPointP1.Point;
                    cPointP2c = cPointP2.Point;
                    cPointARefY = cPointRef.Y;

                    // The segment is measured in plan only, with both ends flattened to Z = 0.
                    Line sLine0 = new Line(new Point3d(cPointP1c.X, cPointP1c.Y, 0.0), new Point3d(cPointP2c.X, cPointP2c.Y, 0.0));
                    double fLenLine = sLine0.Length;
                    // The plan distance from P1 is scaled into profile X. Example: cPointRef.X 0,
                    // segment 250, ScaleXDraw 10 gives X 25.
                    double fCotaX = (cPointRef.X) + (fLenLine / cProfile.ScaleXDraw);
                    double fCotaY = 0.0;
                    Point3d cCotaPointB = new Point3d(fCotaX, cPointARefY, fCotaY);
                    //
                    if (cPointP2.PointType == AnpPointType.SECTIONPOINT)
                    {
                        //##### sezione
                        //     rectifica elevazioni
                        if (n < cIntersectPntsList.Count - 1)
                        {
                            //      sector
                            Plane cRectPt = new Plane(new Point3d(cCotaPointB.X, cCotaPointB.Y - 10000.0, cCotaPointB.Z),
                                new Point3d(cCotaPointB.X, cCotaPointB.Y + 10000.0, cCotaPointB.Z),
                                new Point3d(cCotaPointB.X, cCotaPointB.Y + 10000.0, cCotaPointB.Z + 10000.0));
                            // A vertical plane at the section's X is cut through the drawn profile
                            // polyline to find the profile height there. The last point in the
                            // list skips this and keeps the reference Y.
                            List<Point3d> cListPtIntersect;
                            AnpPolylineMng.GetIntersectPoints(cProfileList, cRectPt,
                                new Point3d(cCotaPointB.X, cCotaPointB.Y - 10000.0, cCotaPointB.Z),
                                new Point3d(cCotaPointB.X, cCotaPointB.Y + 10000.0, cCotaPointB.Z),
                                out cListPtIntersect);
                            if (cListPtIntersect.Count > 0)
                            {
                                cCotaPointB = cListPtIntersect[0];
                                // This converts back from drawing units to an elevation by
                                // dividing by ScaleY. Example: 30 units above PointQuotaRif with
                                // ScaleY 10 and QuotaRif 100 gives 103.
                                double dQuotaP = (cCotaPointB.Y - cProfile.PointQuotaRif.Y) / cProfile.ScaleY;
                                double dQuotaV = cProfile.QuotaRif + dQuotaP;
                                // --
                                AnpSection sSec;
                                int iPos;
                                // The computed elevation is stored as the Z of the section's axis
                                // point and also persisted as text XData on the section object.
                                if (cSectionMng.FindSection(cPointP2.Name, cSections, out sSec, out iPos))
                                {
                                    sSec.AssePointLine = new Point3d(sSec.AssePointLine.X, sSec.AssePointLine.Y, dQuotaV);
                                    Program.AnpDocument.Database.SetXData(sSec.ObjectId, AnpCommon.AppXDataName, "ANP_SECTION_PNTASSEQUOTA", dQuotaV.ToString());
                                }
                            }
                        }

                        // The profile position, either on the polyline or at the reference Y, is
                        // what the band loops in the other methods read as ProfileSectPoint.
                        cPointP2.ProfileSectPoint = cCotaPointB;
                        cPointsSectionsList.Add(cPointP2);
                        //     barra                        
                        AcadLine sLine1 = AnpPromptMng.DrawLine(new Point3d(cCotaPointB.X, cCotaPointB.Y + (10.0 * fScaleX), cCotaPointB.Z),
                            new Point3d(cCotaPointB.X, cCotaPointB.Y + (13.5 * fScaleX), cCotaPointB.Z), layerName, cPointP2.ColorIndex);
                        // The tick sits above the profile point, from 10 to 13.5 times ScaleX.
                        // That null is checked only after the Add is an ordering to keep in mind.
                        sEntitiesList.Add(sLine1 as AcadEntity);
                        //##### quota
                        if (sLine1 != null)
                        {
                            // The COM entity's ObjectID is wrapped as a managed ObjectId, so the
                            // XData tag can be written. This tag is what the group cleanup above
                            // looks for on the next run.
                            ObjectId entId = new ObjectId(new IntPtr(sLine1.ObjectID));
                            Program.AnpDocument.Database.SetXData(entId, AnpCommon.AppXDataName, "ANP_PROFILE_SECTELEMENT", "LINE");
                        }

                        // Chainage is the distance to the last vertex plus the distance from it to
                        // this section.
                        double LineSectAssi = Math.Round(fLenght + fLenLine, 2);
                        // The "n2" format follows the current culture, so group and decimal
                        // separators in both the label and the export line depend on it.
                        string lblVal = cPointP2.Name + " / " + LineSectAssi.ToString("n2");
                        cTxtExport.Add(cPointP2.Name + ";" + LineSectAssi.ToString("n2"));
                        AcadText vertTxt = AnpPromptMng.DrawVertText(lblVal, new Point3d(cCotaPointB.X, cCotaPointB.Y + (14.5 * fScaleX), cCotaPointB.Z),
                            cProfile.FontSizeDraw - (0.2 * fScaleX), layerName, cPointP2.ColorIndex);
                        sEntitiesList.Add(vertTxt as AcadEntity);
                        if (vertTxt != null)
                        {
                            ObjectId entId = new ObjectId(new IntPtr(vertTxt.ObjectID));
                            Program.AnpDocument.Database.SetXData(entId, AnpCommon.AppXDataName, "ANP_PROFILE_SECTELEMENT", "TEXT");
                        }
                        //
                        if (n < cIntersectPntsList.Count - 1)
                            cPointP2 = cIntersectPntsList[n + 1];
                    }
                    else
                    {
                        //##### quota
                        fLenght = fLenght + fLenLine;
                        // At an alignment vertex the distance is banked and the profile origin
                        // moves to this vertex, at the reference Y, before the segment pair shifts
                        // forward.
                        cPointRef = cCotaPointB;
                        AnpPoint sPoint = new AnpPoint(cPointP2.Name, cCotaPointB, cPointP2.PointType);
                        sPoint.ProfileSectPoint = cPointP2.Point;
                        if (n < cIntersectPntsList.Count - 1)
                        {
                            cPointP1 = cIntersectPntsList[n];
                            cPointP2 = cIntersectPntsList[n + 1];
                        }
                    }
                }
                //
                AnpGroupMng.AddItems(cProfile.GroupId, sEntitiesList);
                // New ticks and labels join the profile group, so a later call can find and
                // replace them.
                return true;
            }
        }
        #endregion
    } 
}
