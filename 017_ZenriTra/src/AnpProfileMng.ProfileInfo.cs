/*
 * Draws the data bands ("finche") that sit under a longitudinal profile in AutoCAD, together with
 * the vertical projection lines, the reference elevation and, for Evvanix profiles, a titled frame
 * above the profile. DrawProfileInfoOneTr works out the reference elevation and the bottom Y of
 * the projection lines. It then calls the other partial-class drawing routines, passing cPointH1
 * and cPointH2 by ref so that each band starts where the previous one ended. DrawOtherFinche and
 * DrawOtherFincheOneTr draw the optional extra bands and the user-defined bands in the same way;
 * the first uses the non-transaction drawing helpers and the second uses the *OneTr helpers with
 * an explicit database and transaction. DrawFincaAndamPlan draws the planimetric-trend band from
 * the alignment's lines and arcs. Every created entity is appended to cEntitiesList.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using System.Resources;
using System.Windows;
using System.Xml.Linq;

using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Acad = Autodesk.AutoCAD.Interop.Common;
using AcadCommon = Autodesk.AutoCAD.Interop.Common;
using acApp = Autodesk.AutoCAD.ApplicationServices.Application;

using System.Windows.Media.Animation;
using Autodesk.AutoCAD.ApplicationServices;

namespace ZenriTra
{
    public partial class AnpProfileMng : IDisposable
    {

        /// <summary>
        /// Disegna le informazioni aggiuntive sinistra del profilo
        /// </summary>
        private void DrawProfileInfoOneTr(Autodesk.AutoCAD.ApplicationServices.Document cDoc, Database cCurDB, Autodesk.AutoCAD.DatabaseServices.Transaction ta, AnpProfile cProfile, string csLayer, List<AnpPoint> cPointsProfile, List<double> cDistParzList, ObjectId cPolylineProjId, ref List<Acad.AcadEntity> cEntitiesList
            , double dFontSize, double dHeightFinche, double nProfileYMin, double nBordoYMax, out Point3d cPointH1, out Point3d cPointH2, out double nYMin, double dFincheXStart, double dFincheXEnd)
        {
            // Text scale for band labels: with FontSize 1.8 and ScaleX 1 this is (1.8 + 0.2) * 1 =
            // 2.0.
            double dFattScFinche = (cProfile.FontSize + 0.2) * cProfile.ScaleX;  // Fattore di scala per finche e profilo (get/set dello slider)            
            // Base unit for band geometry, one twelfth and a half of a band height: with
            // dHeightFinche 25, dFinchePerc is 2 and dFontFinche below is 1.4.
            double dFinchePerc = dHeightFinche / 12.5; // Altezza finche (10% del rettangolo dei dati delle tavole)            
            double dFontFinche= 0.7 * dFinchePerc;

            // Each call makes sure the layer exists inside the current transaction; the returned
            // id is overwritten each time and only the creation side effect is used.
            ObjectId cLayerIdNew;
            string csLayerProiez = AnpCommon.LayerProfiliProiez;
            AnpLayerMng.CreateOneTr(cCurDB, ta, csLayerProiez, true, null, false, out cLayerIdNew);
            string csLayerProfBase = AnpCommon.LayerProfiliBase;
            AnpLayerMng.CreateOneTr(cCurDB, ta, csLayerProfBase, true, null, false, out cLayerIdNew);
            string csLayerProfQuot = AnpCommon.LayerProfiliQuot;
            AnpLayerMng.CreateOneTr(cCurDB, ta, csLayerProfQuot, true, null, false, out cLayerIdNew);
            string csLayerProfVertex = AnpCommon.LayerProfiliVertici;
            AnpLayerMng.CreateOneTr(cCurDB, ta, csLayerProfVertex, true, null, false, out cLayerIdNew);
            string csLayerProfComm = AnpCommon.LayerProfiliCommenti;
            AnpLayerMng.CreateOneTr(cCurDB, ta, csLayerProfComm, true, null, false, out cLayerIdNew);

            //calcolo valore minimo dei profili
            double dMinProfile = AnpProfileMng.GetQuotaMin(cPointsProfile);
            // Vertices of the projected design-model polyline, in drawing coordinates, used to
            // lower the band origin when the model dips below the terrain profile.
            List<Point3d> cPointList = AnpPolylineMng.GetPoints3DFromPolylineOneTr(ta, cPolylineProjId);
            // Only when a design model is attached (handle non-zero) and its polyline has vertices
            // does the lowest model point take part in the minimum.
            if (cProfile.ModelProjHandle != 0 && cPointList.Count > 0)//modello di progetto caricato
            {
                double nLowMinY = AnpUtil.GetMinPointY(cPointList).Y;
                if (nLowMinY < nProfileYMin)
                {
                    // The drawing-unit gap is turned into an elevation gap with ScaleYDraw:
                    // profile bottom at Y 50, model bottom at Y 48, ScaleYDraw 10 lowers
                    // dMinProfile by 20.
                    dMinProfile -= (nProfileYMin - nLowMinY) * cProfile.ScaleYDraw;
                    nProfileYMin = nLowMinY;
                }
            }

            // The stored reference elevation is kept only if it is non-zero and at least nDeltaMin
            // * ScaleYDraw below the lowest elevation; otherwise one is computed from dMinProfile.
            double dValQuotRif = cProfile.QuotaRif;
            // Required clearance in drawing units, 3.5 per unit of ScaleX; multiplied by
            // ScaleYDraw it becomes an elevation gap.
            double nDeltaMin = 3.5 * cProfile.ScaleX;
            if (dValQuotRif > dMinProfile - nDeltaMin * cProfile.ScaleYDraw || dValQuotRif == 0)
            {
                // Example: dMinProfile 100, ScaleX 1, ScaleYDraw 10 gives 100 - 3.5 * 10 = 65.
                double tempVal = dMinProfile - nDeltaMin * cProfile.ScaleYDraw;
                dValQuotRif = tempVal;
                if (dValQuotRif > 0)
                {
                    // Positive values drop their fractional part: 123.7 becomes 123.
                    double dResiduo = dValQuotRif - (int)dValQuotRif;
                    dValQuotRif -= dResiduo;
                }
                else
                {
                    // Negative values go to the next integer below after Ceiling: -4.3 gives -4 -
                    // 1 = -5, and an exact -4.0 also gives -5.
                    dValQuotRif = Math.Ceiling(dValQuotRif) - 1;
                }
            }
            // Distance in drawing units from the lowest profile point down to the reference line:
            // (100 - 65) / 10 = 3.5.
            double dDeltaQuote = (dMinProfile - dValQuotRif) / cProfile.ScaleYDraw;

            //disegno ettometriche profilo
            double dMinDistEtt = (double)Settings.Default.g_dDistMinFinche;
            // A setting of zero or less leaves the point and partial-distance lists unchanged;
            // otherwise GetProfilePoints rebuilds both lists through ref using that minimum
            // distance, and everything below works on the rebuilt lists.
            if (dMinDistEtt > 0)
            {
                GetProfilePoints(dMinDistEtt, ref cPointsProfile, ref cDistParzList);
            }

            // Bottom Y shared by all projection lines and by the top of the bands; it is also
            // returned to the caller through the out parameter.
            nYMin = nProfileYMin - dDeltaQuote;
            for (int i = 0; i < cPointsProfile.Count; i++)
            {
                // Each profile point gets one vertical line down to nYMin.
                AnpPoint cCurrPoint = cPointsProfile[i];
                Point3d cPTochd = cCurrPoint.Point;
                //eseguo il disegno delle linee di quota
                Point3d cPTochdQuota = new Point3d(cPTochd.X, nYMin, 0);
                //eseguo il disegno delle linee di proiezione
                string csLayerPrc = csLayerProiez;
                //se il nodo è uno dei Vertici della funzionale lo disegno su
                //un layer differente
                if (cCurrPoint.Name.StartsWith("v"))
                {
                    // Points whose name starts with a lowercase "v" are vertices of the functional
                    // alignment and go on the vertex layer so they can be styled separately.
                    csLayerPrc = csLayerProfVertex;
                }
                Acad.AcadLine cLine = AnpPromptMng.DrawLineOneTr(cCurDB, ta, cPTochd, cPTochdQuota, csLayerPrc);
                cEntitiesList.Add(cLine as Acad.AcadEntity);

                //sulla linea del 1° punto del profilo viene memorizzata la quota nei dati estesi
                if (i == 0)
                {
                    double dProfileSectPointZ = cCurrPoint.ProfileSectPoint.Z;
                    // The COM line exposes its ObjectID as an integer, which is wrapped back into
                    // a managed ObjectId so XData can be attached.
                    ObjectId tmpLine3 = new ObjectId(new IntPtr(((Acad.IAcadLine)cLine).ObjectID));
                    // The first point's section elevation is stored as text under the key
                    // ANP_PROFILE_LINESTART on the first projection line. This goes through
                    // Program.AnpDocument.Database, not the cCurDB parameter.
                    Program.AnpDocument.Database.SetXData(tmpLine3, AnpCommon.AppXDataName, "ANP_PROFILE_LINESTART", dProfileSectPointZ.ToString());
                }
            }

            // The left end is moved left by LenghtTitleFinche font widths to leave room for band
            // titles; both ends start at nYMin.
            cPointH1 = new Point3d(dFincheXStart - cProfile.LenghtTitleFinche * dFontSize, nYMin, 0);
            cPointH2 = new Point3d(dFincheXEnd, nYMin, 0);

            if (cProfile.IsProfileEvvanix)
            {
                // Evvanix profiles also extend the right end by half the title length, so the
                // frame and bands are closed on both sides.
                cPointH2 = new Point3d(dFincheXEnd + cProfile.LenghtTitleFinche * dFontSize / 2, nYMin, 0);

                // Frame heights above nBordoYMax, multiplied by ScaleX: outer top at 85, inner
                // divider at 58.5, title baseline at 71, which places the title between the two
                // lines.
                double nLenghtYQuadro1 = 85;
                double nLenghtYQuadro2 = 58.5;
                double nLenghtTestoInters = 71;
                #region Disegno quadro nella parte superiore del profilo
                Acad.AcadLine cLineQuadro = AnpPromptMng.DrawLineOneTr(cCurDB, ta, cPointH1, new Point3d(cPointH1.X, nBordoYMax + nLenghtYQuadro1 * cProfile.ScaleX, 0), csLayerProfBase);
                cEntitiesList.Add(cLineQuadro as Acad.AcadEntity);
                cLineQuadro = AnpPromptMng.DrawLineOneTr(cCurDB, ta, cPointH2, new Point3d(cPointH2.X, nBordoYMax + nLenghtYQuadro1 * cProfile.ScaleX, 0), csLayerProfBase);
                cEntitiesList.Add(cLineQuadro as Acad.AcadEntity);
                cLineQuadro = AnpPromptMng.DrawLineOneTr(cCurDB, ta, new Point3d(cPointH1.X, nBordoYMax + nLenghtYQuadro1 * cProfile.ScaleX, 0), new Point3d(cPointH2.X, nBordoYMax + nLenghtYQuadro1 * cProfile.ScaleX, 0), csLayerProfBase);
                cEntitiesList.Add(cLineQuadro as Acad.AcadEntity);

                cLineQuadro = AnpPromptMng.DrawLineOneTr(cCurDB, ta, new Point3d(cPointH1.X, nBordoYMax + nLenghtYQuadro2 * cProfile.ScaleX, 0), new Point3d(cPointH2.X, nBordoYMax + nLenghtYQuadro2 * cProfile.ScaleX, 0), csLayerProfBase);
                cEntitiesList.Add(cLineQuadro as Acad.AcadEntity);

                // The frame title is drawn at 2.2 times the band text scale, indented 2 *
                // dFinchePerc from the left edge.
                AcadCommon.AcadText cTest = AnpPromptMng.DrawTextOneTr(cCurDB, ta, Properties.AnpCustomResource.msgIntersezioni
                                                           , new Point3d(cPointH1.X + 2 * dFinchePerc, nBordoYMax + nLenghtTestoInters * cProfile.ScaleX, 0), dFattScFinche * 2.2, csLayerProfBase);
                cEntitiesList.Add(cTest as Acad.AcadEntity);

                #endregion
            }

            // Left-side profile caption and reference-elevation data are drawn from cPointH1 using
            // the computed dValQuotRif and dMinProfile.
            DrawProfileInfoLeftOneTr(cCurDB, ta, cProfile, cProfile.Description, csLayer, cPointH1, cProfile.ScaleX, cProfile.ScaleY, dFattScFinche, dHeightFinche, dMinProfile, dValQuotRif, nBordoYMax, ref cEntitiesList);

            // Stakes are drawn in plan from the possibly rebuilt point list, so they match the
            // projection lines above.
            DrawPicchettiInPlanOneTr(cDoc, cCurDB, ta, cProfile, cPointsProfile, ref cEntitiesList);

            //Disegno la linea della finca inferiore
            Acad.AcadLine cLine2 = AnpPromptMng.DrawLineOneTr(cCurDB, ta, cPointH1, cPointH2, csLayerProfBase);
            cEntitiesList.Add(cLine2 as Acad.AcadEntity);

            //Disegna altezza finca in base ai finche attivi
            double dAltezzaTerreno = cProfile.Finche.GetAltezzaFincheTerr(dFinchePerc, dHeightFinche);

            // Left border of the terrain bands: it runs from the top line down by the total height
            // returned by GetAltezzaFincheTerr, and is drawn before any band moves cPointH1.
            Point3d cPTop = new Point3d(cPointH1.X, cPointH1.Y - dAltezzaTerreno, 0);

            cLine2 = AnpPromptMng.DrawLineOneTr(cCurDB, ta, cPointH1, cPTop, csLayerProfBase);
            cEntitiesList.Add(cLine2 as Acad.AcadEntity);
            // The Evvanix layout ignores the per-band visibility flags and draws a fixed band set
            // in a fixed order, with a right border as well.
            if (cProfile.IsProfileEvvanix)
            {
                Point3d cPTop2 = new Point3d(cPointH2.X, cPointH2.Y - dAltezzaTerreno, 0);
                cLine2 = AnpPromptMng.DrawLineOneTr(cCurDB, ta, cPointH2, cPTop2, csLayerProfBase);
                cEntitiesList.Add(cLine2 as Acad.AcadEntity);

                // This changes the profile's shared Finche settings, not just a local copy, so
                // later readers of ViewFincaPicchetti see false.
                cProfile.Finche.ViewFincaPicchetti = false;

                #region Disegna Finche
                //Disegna finca picchetti e punti
                DrawFincaPicchettiAndPuntiOneTr(cCurDB, ta, cPointsProfile, cDistParzList, dHeightFinche, dFinchePerc, cProfile.ScaleYDraw, dFontSize, dFattScFinche, dFontFinche,
                                                csLayerProfBase, csLayerProfQuot, csLayerProfVertex, csLayerProfComm,
                                                nYMin, cProfile.NumeraPicchetti, ref cPointH1, ref cPointH2, ref cEntitiesList, cProfile.Finche, true, cProfile.DrawVertexComm);

                //Disegna finca quote terreno
                DrawFincaQuoteTerrenoOneTr(cCurDB, ta, cPointsProfile, cDistParzList, dHeightFinche, dFinchePerc, dFontSize, dFattScFinche, dFontFinche,
                                   csLayerProfBase, csLayerProfQuot, csLayerProfVertex, ref cPointH1, ref cPointH2, ref cEntitiesList, true);

                //Disegna finca Distanze parziali
                DrawFincaDistParzialiOneTr(cCurDB, ta, cPointsProfile, cDistParzList, dHeightFinche, dFinchePerc, dFontSize, dFattScFinche, dFontFinche, csLayerProfBase, csLayerProfQuot, csLayerProfVertex,
                                       cProfile.ScaleXDraw, ref cPointH1, ref cPointH2, ref cEntitiesList, true);

                //Disegna finca Distanze progressive
                DrawFincaDistProgressiveOneTr(cCurDB, ta, cPointsProfile, cDistParzList, dHeightFinche, dFinchePerc, dFontSize, dFattScFinche, dFontFinche,
                                          csLayerProfBase, csLayerProfQuot, csLayerProfVertex, cProfile.ProgrRif, ref cPointH1, ref cPointH2, ref cEntitiesList, true);

                // Extra left border segment of 7 * dFinchePerc below the current position. It uses
                // DrawLine, not the transaction overload used elsewhere in this method.
                double distTerrAltSx = 7 * dFinchePerc;
                cPTop = new Point3d(cPointH1.X, cPointH1.Y - distTerrAltSx, 0);
                cLine2 = AnpPromptMng.DrawLine(cPointH1, cPTop, csLayerProfBase);
                cEntitiesList.Add(cLine2 as Acad.AcadEntity);

                //Disegna finca distanze ettometriche finali
                DrawFincaDistEttometricheOneTr(cCurDB, ta, cPointsProfile, cProfile.ScaleXDraw, cDistParzList, dHeightFinche, dFinchePerc, dFontSize, dFattScFinche, dFontFinche,
                                           csLayerProfBase, csLayerProfQuot, ref cPointH1, ref cPointH2, ref cEntitiesList, true);

                #endregion

            }
            else
            {
                #region Disegna Finche
                //Disegna finca picchetti e punti
                if (cProfile.Finche.ViewFincaPicchetti || cProfile.Finche.ViewFincaPunti)
                {
                    // These calls read the database and transaction from AnpTransactionMng's
                    // static fields instead of cCurDB and ta, so those fields have to hold a
                    // usable open transaction when this branch runs.
                    DrawFincaPicchettiAndPuntiOneTr(AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_ta, cPointsProfile, cDistParzList, dHeightFinche, dFinchePerc, cProfile.ScaleYDraw, dFontSize, dFattScFinche, dFontFinche,
                                                csLayerProfBase, csLayerProfQuot, csLayerProfVertex, csLayerProfComm,
                                                nYMin, cProfile.NumeraPicchetti, ref cPointH1, ref cPointH2, ref cEntitiesList, cProfile.Finche, false, cProfile.DrawVertexComm);
                }

                //Disegna finca Distanze parziali
                if (cProfile.Finche.ViewFincaDistParz)
                {
                    // Standard order when flags are on: stakes/points, partial distances,
                    // progressive distances, then terrain elevations. Any band whose flag is off
                    // is skipped, and the next band starts where the previous one ended.
                    DrawFincaDistParzialiOneTr(AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_ta, cPointsProfile, cDistParzList, dHeightFinche, dFinchePerc, dFontSize, dFattScFinche, dFontFinche,
                                           csLayerProfBase, csLayerProfQuot, csLayerProfVertex, cProfile.ScaleXDraw,
                                           ref cPointH1, ref cPointH2, ref cEntitiesList);
                }

                //Disegna finca Distanze progressive
                if (cProfile.Finche.ViewFincaDistProgr)
                {
                    DrawFincaDistProgressiveOneTr(AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_ta, cPointsProfile, cDistParzList, dHeightFinche, dFinchePerc, dFontSize, dFattScFinche, dFontFinche,
                                              csLayerProfBase, csLayerProfQuot, csLayerProfVertex, cProfile.ProgrRif, ref cPointH1, ref cPointH2, ref cEntitiesList);
                }

                //Disegna finca quote terreno
                if (cProfile.Finche.ViewFincaQuoteTerreno)
                {
                    DrawFincaQuoteTerrenoOneTr(AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_ta, cPointsProfile, cDistParzList, dHeightFinche, dFinchePerc, dFontSize, dFattScFinche, dFontFinche,
                                       csLayerProfBase, csLayerProfQuot, csLayerProfVertex, ref cPointH1, ref cPointH2, ref cEntitiesList);
                }
                #endregion
            }
        }


        /// <summary>
        /// Disegna le finche in base ai valori memorizzati 
        /// </summary>
        private void DrawOtherFinche(AnpProfile cProfile, string csLayer, List<AnpPoint> cPointsProfile, List<double> cDistParzList, ObjectId cPolylineProjId, ref List<Acad.AcadEntity> cEntitiesList
            , double dFontSize, double dHeightFinche, double nProfileYMin, double nBordoYMax, ref Point3d cPointH1, ref Point3d cPointH2, double dFincheXStart, double dFincheXEnd)
        {
            // Same text scale and band unit as in DrawProfileInfoOneTr: (FontSize + 0.2) * ScaleX
            // and dHeightFinche / 12.5.
            double dFattScFinche = (cProfile.FontSize + 0.2) * cProfile.ScaleX;  // Fattore di scala per finche e profilo (get/set dello slider)            
            double dFinchePerc = dHeightFinche / 12.5; // Altezza finche (10% del rettangolo dei dati delle tavole)            
            double dFontFinche = 0.7 * dFinchePerc;

            ObjectId cLayerIdNew;
            string csLayerProiez = AnpCommon.LayerProfiliProiez;
            // This variant uses the non-transaction layer and drawing helpers, unlike
            // DrawOtherFincheOneTr.
            AnpLayerMng.Create(csLayerProiez, true, null, false, out cLayerIdNew);
            string csLayerProfBase = AnpCommon.LayerProfiliBase;
            AnpLayerMng.Create(csLayerProfBase, true, null, false, out cLayerIdNew);
            string csLayerProfQuot = AnpCommon.LayerProfiliQuot;
            AnpLayerMng.Create(csLayerProfQuot, true, null, false, out cLayerIdNew);

            //disegno ettometriche profilo
            double dMinDistEtt = (double)Settings.Default.g_dDistMinFinche;
            // The point lists are rebuilt here by the same rule, through ref, when the minimum
            // distance setting is positive.
            if (dMinDistEtt > 0)
            {
                GetProfilePoints(dMinDistEtt, ref cPointsProfile, ref cDistParzList);
            }

            //altezza finche
            double distTerrAltSx = cProfile.Finche.GetAltezzaOtherFinche(dFinchePerc, dHeightFinche, cProfile.IsTracciatoProfile);
            // The left border height comes from GetAltezzaOtherFinche, which is given
            // IsTracciatoProfile. It is drawn from the incoming cPointH1 before any band shifts
            // it.
            Point3d cPTop = new Point3d(cPointH1.X, cPointH1.Y - distTerrAltSx, 0);
            Acad.AcadLine cLine2 = AnpPromptMng.DrawLine(cPointH1, cPTop, csLayerProfBase);
            cEntitiesList.Add(cLine2 as Acad.AcadEntity);

            // Recupero nodi e punti Proiezione
            List<Point3d> cPointsProiez;
            // Plain Point3d coordinates taken from the profile points, used by the
            // inclined-distance and slope bands.
            AnpUtil.GetPoints(cPointsProfile, out cPointsProiez);
            // The order of these checks sets the stacking order: inclined distances, progressive
            // inclined distances, slopes in percent, slopes in degrees, hectometric distances,
            // planimetric trend, then user-defined bands.
            if (cProfile.Finche.ViewFincaDistanzeIncl)
            {
                DrawFincaDistanzeInclinate(cPointsProiez, cDistParzList, dHeightFinche, dFinchePerc, dFontSize, dFattScFinche, dFontFinche,
                                           csLayerProfBase, csLayerProfQuot, cProfile.ScaleXDraw, cProfile.ScaleYDraw, ref cPointH1, ref cPointH2, ref cEntitiesList);
            }
            if (cProfile.Finche.ViewFincaDistanzeInclProgr)
            {
                DrawFincaDistInclProgr(cPointsProfile, cDistParzList, dHeightFinche, dFinchePerc, dFontSize, dFattScFinche, dFontFinche,
                                       csLayerProfBase, csLayerProfQuot, cProfile.ProgrRif, cProfile.ScaleYDraw, ref cPointH1, ref cPointH2, ref cEntitiesList, false);
            }
            if (cProfile.Finche.ViewFincaPendenze)
            {
                DrawFincaPendenze(cPointsProiez, cDistParzList, dHeightFinche, dFinchePerc, dFontSize, dFattScFinche, dFontFinche,
                                  csLayerProfBase, csLayerProfQuot, cProfile.ScaleXDraw, cProfile.ScaleYDraw, ref cPointH1, ref cPointH2, ref cEntitiesList, false, "Pendenze (%)");
            }
            if (cProfile.Finche.ViewFincaPendenzeGradi)
            {
                // The same routine draws the slope band in degrees when its bool argument is true,
                // with its own caption.
                DrawFincaPendenze(cPointsProiez, cDistParzList, dHeightFinche, dFinchePerc, dFontSize, dFattScFinche, dFontFinche,
                                  csLayerProfBase, csLayerProfQuot, cProfile.ScaleXDraw, cProfile.ScaleYDraw, ref cPointH1, ref cPointH2, ref cEntitiesList, true, "Pendenze (°)");
            }
            if (cProfile.Finche.ViewFincaDistEttometriche)
            {
                DrawFincaDistEttometriche(cPointsProfile, cProfile.ScaleXDraw, cDistParzList, dHeightFinche, dFinchePerc, dFontSize, dFattScFinche, dFontFinche,
                                          csLayerProfBase, csLayerProfQuot, ref cPointH1, ref cPointH2, ref cEntitiesList);
            }

            if (cProfile.IsTracciatoProfile)
            {
                // The planimetric band starts at the X of the first profile point, so the point
                // list must not be empty when IsTracciatoProfile is set, or indexing [0] throws.
                DrawFincaAndamPlan(cProfile, cPointsProfile[0].Point, cDistParzList, dHeightFinche, dFinchePerc, dFontSize, dFattScFinche, dFontFinche,
                                   csLayerProfBase, csLayerProfQuot, ref cPointH1, ref cPointH2, ref cEntitiesList);
            }

            if (cProfile.Finche.FincheNuove.Count > 0)
            {
                // Top Y of the user-defined bands, used afterwards to draw their left (and for
                // Evvanix, right) border in one segment.
                double nYPuntoH2 = cPointH1.Y;
                foreach (string msg in cProfile.Finche.FincheNuove)
                {
                    // Each entry is "label@kind". The part after '@' must exist, since _msg[1] is
                    // read without a length check.
                    string[] _msg = msg.Split('@');
                    string dato = _msg[0];

                    // "Orizzontale" bands are 7 * dFinchePerc tall; any other kind takes a full
                    // dHeightFinche. For example, with dFinchePerc 2 that is 14 units instead of
                    // 25.
                    if (_msg[1] == "Orizzontale")
                    {
                        cPointH1 = new Point3d(cPointH1.X, cPointH1.Y - (7.0 * dFinchePerc), 0);
                        cPointH2 = new Point3d(cPointH2.X, cPointH2.Y - (7.0 * dFinchePerc), 0);
                    }
                    else
                    {
                        cPointH1 = new Point3d(cPointH1.X, cPointH1.Y - dHeightFinche, 0);
                        cPointH2 = new Point3d(cPointH2.X, cPointH2.Y - dHeightFinche, 0);
                    }

                    cLine2 = AnpPromptMng.DrawLine(cPointH1, cPointH2, csLayerProfBase);
                    cEntitiesList.Add(cLine2 as Acad.AcadEntity);

                    //Inserisco il testo della finca
                    double nYPuntoCentraleTxt = cPointH1.Y + (dHeightFinche / 2 - dFontSize / 2);
                    // Text is centred vertically with a 7.5 * dFinchePerc base rather than the 7
                    // used for the row height: with dFinchePerc 2 and dFontSize 1 the baseline is
                    // 7.5 - 0.5 = 7 above the band's bottom line.
                    if (_msg[1] == "Orizzontale")
                    {
                        nYPuntoCentraleTxt = cPointH1.Y + ((7.5 * dFinchePerc) / 2 - dFontSize / 2);
                    }
                    Acad.AcadText cTesto = AnpPromptMng.DrawText(dato, new Point3d(cPointH1.X + 2 * dFinchePerc, nYPuntoCentraleTxt, 0), dFattScFinche, csLayerProfBase);
                    cEntitiesList.Add(cTesto as Acad.AcadEntity);
                }
                // One left border segment covers all user-defined bands, from nYPuntoH2 down to
                // the final cPointH1.Y.
                cLine2 = AnpPromptMng.DrawLine(new Point3d(cPointH1.X, nYPuntoH2, 0), new Point3d(cPointH1.X, cPointH1.Y, 0), csLayerProfBase);
                cEntitiesList.Add(cLine2 as Acad.AcadEntity);

                // The right border is drawn only for Evvanix profiles, matching the frame drawn in
                // DrawProfileInfoOneTr.
                if (cProfile.IsProfileEvvanix)
                {
                    cLine2 = AnpPromptMng.DrawLine(new Point3d(cPointH2.X, nYPuntoH2, 0), new Point3d(cPointH2.X, cPointH1.Y, 0), csLayerProfBase);
                    cEntitiesList.Add(cLine2 as Acad.AcadEntity);
                }
            }
        }


        /// <summary>
        /// Disegna le finche in base ai valori memorizzati 
        /// </summary>
        private void DrawOtherFincheOneTr(Database cCurDb, Autodesk.AutoCAD.DatabaseServices.Transaction ta, AnpProfile cProfile, string csLayer, List<AnpPoint> cPointsProfile, List<double> cDistParzList, ObjectId cPolylineProjId, ref List<Acad.AcadEntity> cEntitiesList
            , double dFontSize, double dHeightFinche, double nProfileYMin, double nBordoYMax, ref Point3d cPointH1, ref Point3d cPointH2, double dFincheXStart, double dFincheXEnd)
        {
            // Transaction-bound twin of DrawOtherFinche: same computations and band order, with
            // every layer, line and text created through cCurDb and ta.
            double dFattScFinche = (cProfile.FontSize + 0.2) * cProfile.ScaleX;  // Fattore di scala per finche e profilo (get/set dello slider)            
            double dFinchePerc = dHeightFinche / 12.5; // Altezza finche (10% del rettangolo dei dati delle tavole)            
            double dFontFinche = 0.7 * dFinchePerc;

            ObjectId cLayerIdNew;
            string csLayerProiez = AnpCommon.LayerProfiliProiez;
            AnpLayerMng.CreateOneTr(cCurDb, ta, csLayerProiez, true, null, false, out cLayerIdNew);
            string csLayerProfBase = AnpCommon.LayerProfiliBase;
            AnpLayerMng.CreateOneTr(cCurDb, ta, csLayerProfBase, true, null, false, out cLayerIdNew);
            string csLayerProfQuot = AnpCommon.LayerProfiliQuot;
            AnpLayerMng.CreateOneTr(cCurDb, ta, csLayerProfQuot, true, null, false, out cLayerIdNew);

            //disegno ettometriche profilo
            double dMinDistEtt = (double)Settings.Default.g_dDistMinFinche;
            if (dMinDistEtt > 0)
            {
                // The lists passed by ref are rebuilt here too when the setting is positive, so
                // the caller sees the rebuilt points afterwards.
                GetProfilePoints(dMinDistEtt, ref cPointsProfile, ref cDistParzList);
            }

            //altezza finche
            double distTerrAltSx = cProfile.Finche.GetAltezzaOtherFinche(dFinchePerc, dHeightFinche, cProfile.IsTracciatoProfile);
            Point3d cPTop = new Point3d(cPointH1.X, cPointH1.Y - distTerrAltSx, 0);
            Acad.AcadLine cLine2 = AnpPromptMng.DrawLineOneTr(cCurDb, ta, cPointH1, cPTop, csLayerProfBase);
            cEntitiesList.Add(cLine2 as Acad.AcadEntity);

            // Recupero nodi e punti Proiezione
            List<Point3d> cPointsProiez;
            AnpUtil.GetPoints(cPointsProfile, out cPointsProiez);
            if (cProfile.Finche.ViewFincaDistanzeIncl)
            {
                DrawFincaDistanzeInclinateOneTr(cCurDb, ta, cPointsProiez, cDistParzList, dHeightFinche, dFinchePerc, dFontSize, dFattScFinche, dFontFinche,
                                           csLayerProfBase, csLayerProfQuot, cProfile.ScaleXDraw, cProfile.ScaleYDraw, ref cPointH1, ref cPointH2, ref cEntitiesList);
            }
            if (cProfile.Finche.ViewFincaDistanzeInclProgr)
            {
                DrawFincaDistInclProgrOneTr(cCurDb, ta, cPointsProfile, cDistParzList, dHeightFinche, dFinchePerc, dFontSize, dFattScFinche, dFontFinche,
                                       csLayerProfBase, csLayerProfQuot, cProfile.ProgrRif, cProfile.ScaleYDraw, ref cPointH1, ref cPointH2, ref cEntitiesList, false);
            }
            if (cProfile.Finche.ViewFincaPendenze)
            {
                DrawFincaPendenzeOneTr(cCurDb, ta, cPointsProiez, cDistParzList, dHeightFinche, dFinchePerc, dFontSize, dFattScFinche, dFontFinche,
                                  csLayerProfBase, csLayerProfQuot, cProfile.ScaleXDraw, cProfile.ScaleYDraw, ref cPointH1, ref cPointH2, ref cEntitiesList, false, "Pendenze (%)");
            }
            if (cProfile.Finche.ViewFincaPendenzeGradi)
            {
                DrawFincaPendenzeOneTr(cCurDb, ta, cPointsProiez, cDistParzList, dHeightFinche, dFinchePerc, dFontSize, dFattScFinche, dFontFinche,
                                  csLayerProfBase, csLayerProfQuot, cProfile.ScaleXDraw, cProfile.ScaleYDraw, ref cPointH1, ref cPointH2, ref cEntitiesList, true, "Pendenze (°)");
            }
            if (cProfile.Finche.ViewFincaDistEttometriche)
            {
                DrawFincaDistEttometricheOneTr(cCurDb, ta, cPointsProfile, cProfile.ScaleXDraw, cDistParzList, dHeightFinche, dFinchePerc, dFontSize, dFattScFinche, dFontFinche,
                                          csLayerProfBase, csLayerProfQuot, ref cPointH1, ref cPointH2, ref cEntitiesList);
            }

            if (cProfile.IsTracciatoProfile)
            {
                // cPointsProfile[0] must exist when IsTracciatoProfile is true.
                DrawFincaAndamPlanOneTr(cCurDb, ta, cProfile, cPointsProfile[0].Point, cDistParzList, dHeightFinche, dFinchePerc, dFontSize, dFattScFinche, dFontFinche,
                                   csLayerProfBase, csLayerProfQuot, ref cPointH1, ref cPointH2, ref cEntitiesList);
            }

            if (cProfile.Finche.FincheNuove.Count > 0)
            {
                double nYPuntoH2 = cPointH1.Y;
                foreach (string msg in cProfile.Finche.FincheNuove)
                {
                    // Same "label@kind" format as in DrawOtherFinche; an entry without '@' makes
                    // _msg[1] throw.
                    string[] _msg = msg.Split('@');
                    string dato = _msg[0];

                    if (_msg[1] == "Orizzontale")
                    {
                        cPointH1 = new Point3d(cPointH1.X, cPointH1.Y - (7.0 * dFinchePerc), 0);
                        cPointH2 = new Point3d(cPointH2.X, cPointH2.Y - (7.0 * dFinchePerc), 0);
                    }
                    else
                    {
                        cPointH1 = new Point3d(cPointH1.X, cPointH1.Y - dHeightFinche, 0);
                        cPointH2 = new Point3d(cPointH2.X, cPointH2.Y - dHeightFinche, 0);
                    }

                    cLine2 = AnpPromptMng.DrawLineOneTr(cCurDb, ta, cPointH1, cPointH2, csLayerProfBase);
                    cEntitiesList.Add(cLine2 as Acad.AcadEntity);

                    //Inserisco il testo della finca
                    double nYPuntoCentraleTxt = cPointH1.Y + (dHeightFinche / 2 - dFontSize / 2);
                    if (_msg[1] == "Orizzontale")
                    {
                        nYPuntoCentraleTxt = cPointH1.Y + ((7.5 * dFinchePerc) / 2 - dFontSize / 2);
                    }
                    Acad.AcadText cTesto = AnpPromptMng.DrawTextOneTr(cCurDb, ta, dato, new Point3d(cPointH1.X + 2 * dFinchePerc, nYPuntoCentraleTxt, 0), dFattScFinche, csLayerProfBase);
                    cEntitiesList.Add(cTesto as Acad.AcadEntity);
                }

                // Closes the user-defined band block on the left from its starting Y to the last
                // band's bottom line.
                cLine2 = AnpPromptMng.DrawLineOneTr(cCurDb, ta, new Point3d(cPointH1.X, nYPuntoH2, 0), new Point3d(cPointH1.X, cPointH1.Y, 0), csLayerProfBase);
                cEntitiesList.Add(cLine2 as Acad.AcadEntity);

                if (cProfile.IsProfileEvvanix)
                {
                    cLine2 = AnpPromptMng.DrawLineOneTr(cCurDb, ta, new Point3d(cPointH2.X, nYPuntoH2, 0), new Point3d(cPointH2.X, cPointH1.Y, 0), csLayerProfBase);
                    cEntitiesList.Add(cLine2 as Acad.AcadEntity);
                }
            }
        }

        /// <summary>
        /// Disegna finca di andamento plani
        /// </summary>
        private void DrawFincaAndamPlan(AnpProfile cProfile, Point3d cPStart, List<double> cDistParzList, double dHeightFinche, double dFattScFinche, double dFontSize, double dFontFinche, double dHeightSeg,
                                               string csLayerBase, string csLayerQuot, ref Point3d cPointH1, ref Point3d cPointH2, ref List<Acad.AcadEntity> cEntitiesList)
        {
            // Band caption text comes from the resource file.
            string csAndamPlanOrig = Properties.AnpCustomResource.msgPlanimetricTrend;

            // Inputs are positional. From the callers in this file, dFattScFinche receives
            // dFinchePerc, dFontSize receives dFontSize and dFontFinche receives the label text
            // scale. The band occupies one full dHeightFinche below the current position.
            cPointH1 = new Point3d(cPointH1.X, cPointH1.Y - dHeightFinche, 0);
            cPointH2 = new Point3d(cPointH2.X, cPointH2.Y - dHeightFinche, 0);

            Acad.AcadLine cLine2 = AnpPromptMng.DrawLine(cPointH1, cPointH2, csLayerBase);
            cEntitiesList.Add(cLine2 as Acad.AcadEntity);
            Acad.AcadText cTesto = AnpPromptMng.DrawText(csAndamPlanOrig, new Point3d(cPointH1.X + 2 * dFattScFinche, cPointH1.Y + (dHeightFinche / 2 - dFontSize / 2), 0), dFontFinche, csLayerBase);
            cEntitiesList.Add(cTesto as Acad.AcadEntity);

            List<AnpCurve> cPoints;
            // The alignment is broken into AnpCurve elements; only elements whose EntArc is a Line
            // or an Arc are drawn below.
            AnpTracciatoMng.GetEntitiesFromTracciato(cProfile.Tracciato, out cPoints);

            // Three levels inside the band: the middle line for straights, a quarter height above
            // it for arcs judged concave, and a quarter height below for convex ones.
            double nYtemp1 = cPointH1.Y + dHeightFinche / 2;
            double nYtemp2 = cPointH1.Y + dHeightFinche / 2 + dHeightFinche / 4;
            double nYtemp3 = cPointH1.Y + dHeightFinche / 2 - dHeightFinche / 4;

            #region Prendo punti estemi di ogni elemento del tracciato
            // X advances by each element's own length with no drawing-scale factor applied.
            // Elements of other types add nothing, so the next element starts at the same X.
            double nXStartTemp = cPStart.X;
            for (int i = 0; i < cPoints.Count; i++)
            {
                AnpCurve cCurv = cPoints[i];
                DBObject cEntity = cCurv.EntArc;

                #region Punto di tipo retta
                if (cEntity is Line)
                {
                    double dLen = (cEntity as Line).Length;

                    Point3d cPTempStart = new Point3d(nXStartTemp, nYtemp1, 0);
                    Point3d cPTempEnd = new Point3d(nXStartTemp + dLen, nYtemp1, 0);

                    //Disegno rette
                    cLine2 = AnpPromptMng.DrawLine(cPTempStart, cPTempEnd, csLayerBase);
                    cEntitiesList.Add(cLine2 as Acad.AcadEntity);

                    //Disegno testo
                    double dLenBig = Math.Round(dLen, 3);
                    // The length is rounded to 3 decimals and then formatted with g_nNumCifre
                    // decimals in the current culture: 1234.5678 with 2 digits gives "1,234.57" in
                    // en-US.
                    string csLen = dLenBig.ToString("n" + Settings.Default.g_nNumCifre.ToString());
                    // The label is centred over the segment, one dFattScFinche above the middle
                    // line.
                    DrawText("L= " + csLen, new Point3d(nXStartTemp + dLen / 2, nYtemp1 + dFattScFinche, 0), dFontSize, dLen, dFattScFinche, ref cEntitiesList, csLayerQuot);

                    nXStartTemp += dLen;
                }
                #endregion
                #region Punto di tipo arco                
                else if (cEntity is Arc)
                {
                    Arc cCurvArc = cEntity as Arc;
                    double dLen = cCurvArc.Length;

                    Point3d cPTemp1;
                    Point3d cPTemp2;

                    // The arc side is chosen by whether the end of the incoming tangent lies left
                    // of the chord from the incoming tangent's start to the outgoing tangent's
                    // end; left places the arc above the middle line, otherwise below.
                    if (AnpUtil.IsPointLeft(cCurv.LineStart.StartPoint, cCurv.LineEnd.EndPoint, cCurv.LineStart.EndPoint))
                    {//concavo
                        cPTemp1 = new Point3d(nXStartTemp, nYtemp2, 0);
                        cPTemp2 = new Point3d(nXStartTemp + dLen, nYtemp2, 0);
                    }
                    else //convesso
                    {
                        cPTemp1 = new Point3d(nXStartTemp, nYtemp3, 0);
                        cPTemp2 = new Point3d(nXStartTemp + dLen, nYtemp3, 0);
                    }

                    //Disegno arco
                    cLine2 = AnpPromptMng.DrawLine(cPTemp1, cPTemp2, csLayerBase);
                    cEntitiesList.Add(cLine2 as Acad.AcadEntity);

                    //Disegno linee di riferimento
                    cLine2 = AnpPromptMng.DrawLine(cPTemp1, new Point3d(nXStartTemp, nYtemp1, 0), csLayerBase);
                    // Short vertical ticks join both ends of the offset arc line back to the
                    // middle line, marking where the curve begins and ends.
                    cEntitiesList.Add(cLine2 as Acad.AcadEntity);

                    cLine2 = AnpPromptMng.DrawLine(cPTemp2, new Point3d(nXStartTemp + dLen, nYtemp1, 0), csLayerBase);
                    cEntitiesList.Add(cLine2 as Acad.AcadEntity);

                    //Disegno testo
                    double dLenBig = Math.Round(dLen, 3);
                    string csLen = dLenBig.ToString("n" + Settings.Default.g_nNumCifre.ToString());
                    // Arc length is labelled "SV=" above the middle line and the radius "R=" below
                    // it, using the same rounding and digit setting as straights.
                    DrawText("SV= " + csLen, new Point3d(nXStartTemp + dLen / 2, nYtemp1 + dFattScFinche, 0), dFontSize, dLen, dFattScFinche, ref cEntitiesList, csLayerQuot);

                    dLenBig = Math.Round(cCurvArc.Radius, 3);
                    csLen = dLenBig.ToString("n" + Settings.Default.g_nNumCifre.ToString());
                    DrawText("R= " + csLen, new Point3d(nXStartTemp + dLen / 2, nYtemp1 - dFontSize, 0), dFontSize, dLen, dFattScFinche, ref cEntitiesList, csLayerQuot);

                    // Arcs advance X by their arc length, not their chord, so consecutive elements
                    // stay contiguous along the band.
                    nXStartTemp += dLen;
                }
                #endregion
            }
            #endregion
        }
    }
}
