/*
 * Produces earthwork volume summaries for road profiles, either as AutoCAD Table entities in model
 * space or as a fixed-width text file. StampaVolumi picks the path: it hands the text case to
 * PrintReportVolumi, or computes the plan-area totals and passes everything to DrawTableVolumi.
 * DrawTableVolumi walks each AnpVolumiGroup and writes one line per non-zero volume, then a group
 * total line carrying running cumulative totals. In table mode it can add a second table of plan
 * areas. DrawTableVolumes computes per-profile totals with VolumiSezRagguagliate and
 * CalcolaVolumiTotali, stores them on each AnpProfile, and draws one summary table. Each drawing
 * method locks the active document and does its work in one transaction, committed only at the
 * end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using System.Diagnostics;
using System.ComponentModel;
using Autodesk.AutoCAD.EditorInput;

namespace ZenriTra
{
    public partial class AnpSectionsMng : IDisposable
    {
        #region Volumi
        /// <summary>
        /// Entry point for the volume output of one profile. When a table is wanted, cSectionsList
        /// must hold at least one section, because its first and last entries are read by index and
        /// an empty list throws ArgumentOutOfRangeException.
        /// </summary>
        public void StampaVolumi(AnpProfile cProfile, List<AnpSection> cSectionsList, List<AnpVolumiGroup> cVolumiGroups, bool bDrawTable, bool bDrawAree, string csNomeEl)
        {
            // The text-report path returns here. bDrawTable is later passed on as bDraw, so
            // DrawTableVolumi always gets true from this method.
            if (!bDrawTable)
            {
                PrintReportVolumi(cProfile, cSectionsList, cVolumiGroups, csNomeEl );
                return;
            }

            AnpSurfacesMng cSurfaceMng = new AnpSurfacesMng();
            double dAreeRiporto, dAreaStTot;
            // The out order is fill total first, then cut total. DrawTableVolumi takes them in the
            // opposite order (dAreaStTot before dAreaRipTot), which is why the arguments below
            // appear swapped.
            cSurfaceMng.GetAreeSterroInPlan(cProfile, cSectionsList, out dAreeRiporto, out dAreaStTot);
            // The names of the first and last sections become the range label in the table title,
            // for example "S1 - S12".
            string csSezStart = cSectionsList[0].Name;
            string csSezEnd = cSectionsList[cSectionsList.Count - 1].Name;
            DrawTableVolumi(cProfile.Description, bDrawTable, cVolumiGroups, csSezStart, csSezEnd, dAreaStTot, dAreeRiporto, bDrawAree, csNomeEl);
        }



        /// <summary>
        /// bDraw selects the output: true builds AutoCAD tables, false writes a text file chosen by
        /// the user. In table mode, row 0 is the title and row 1 the headers. Each group then gets
        /// one row per volume with a non-zero rounded area, followed by one total row.
        /// </summary>
        private void DrawTableVolumi(string csProfileName, bool bDraw, List<AnpVolumiGroup> cVolumiGroups, string csSezStartName, string csSezEndName, double dAreaStTot, double dAreaRipTot, bool bDrawAree, string csNomeEl)
        {
            Point3d cDrawPoint = Point3d.Origin;
            if (bDraw)
            {
                // Any non-zero result from the point prompt aborts before the document is locked,
                // so nothing is created.
                if (AnpPromptMng.SelectPoint(out cDrawPoint, "\n" + ZenriTra.Properties.AnpCustomResource.msgSelPoinPlot) != 0) return;
            }

            // The lock and the transaction enclose every database write below. Leaving either
            // block without Commit discards the inserted tables.
            using (ZenriTra.Program.AnpDocument.ActiveDocument.LockDocument())
            {
                Database acCurDb = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
                using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
                {
                    BlockTable acBlkTbl = (BlockTable)acTrans.GetObject(acCurDb.BlockTableId, OpenMode.ForRead);
                    // Model space is opened for write because InsertTable adds the new tables to
                    // it.
                    BlockTableRecord acBlkTblRec = (BlockTableRecord)acTrans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                    // Every exception is caught and the method returns without committing. A
                    // half-built table is therefore rolled back rather than left in the drawing.
                    try
                    {
                        TextWriter cWtrTitle = null;
                        string csFileTxt = "";
                        // In text mode, cancelling the save dialog returns before anything is
                        // written. The StreamWriter stays null in table mode, so every text write
                        // sits under a !bDraw branch.
                        if (!bDraw)
                        {
                            SaveFileDialog cSaveDial = new SaveFileDialog();
                            cSaveDial.Filter = "Txt files|*.txt";
                            if (cSaveDial.ShowDialog() == DialogResult.Cancel) return;
                            csFileTxt = cSaveDial.FileName;
                            cWtrTitle = new StreamWriter(csFileTxt);
                        }
                        // This colour is applied to the title, header and total cells, while data
                        // cells keep the default colour.
                        Color cColor1 = Color.FromColorIndex(ColorMethod.ByLayer, 1);
                        // Text height of data and total cells. The title uses 3 and the headers
                        // 2.0.
                        double dTextHeightDefault = 1.7;
                        Table acTable = null;
                        if (bDraw)
                        {
                            // The progress bar spans 1 to the number of groups and is advanced
                            // once per group in the main loop.
                            ZenriTra.Program.AnpProgressBar = new AnpProgressBar(ZenriTra.Properties.AnpCustomResource.msgCreaTableVol, ZenriTra.Properties.AnpCustomResource.msgCreaTableVolInProgr, true, 1, cVolumiGroups.Count);
                            ZenriTra.Program.AnpProgressBar.Show(ZenriTra.Program.MainPalette);
                            //Create table
                            int iRows = 0;
                            // The row count must match what the writing loop uses later. Each
                            // group adds one row for its total, plus one per volume that passes
                            // the same non-zero area filter. For example, two groups with 3 and 1
                            // qualifying volumes give 2 + 4 + 2 = 8 rows. Rows 2–4 are data and 5
                            // is a total, then row 6 is data and row 7 a total.
                            foreach (AnpVolumiGroup cGrp in cVolumiGroups)
                            {
                                iRows++;
                                foreach (AnpVolume cV in cGrp.Volumi)
                                {
                                    // Rounding to two decimals before comparing means an area
                                    // whose absolute value is below 0.005 counts as zero, so that
                                    // volume is neither counted nor written.
                                    if (Math.Round(cV.Area1, 2) != 0 || Math.Round(cV.Area2, 2) != 0)
                                        iRows++;
                                }
                            }
                            //uno per intestazione, uno per totale
                            iRows += 2;
                            //Layer
                            ObjectId cLayerId;
                            AnpLayerMng.Create(AnpCommon.LayerVolumi, true, null, false, out cLayerId);
                            // The table gets 11 columns, matching the header cells 0 to 10 set
                            // below.
                            acTable = AnpPromptMng.InsertTable(cDrawPoint, AnpCommon.LayerVolumi, iRows, 11, 2, 18, acBlkTblRec, acCurDb);

                            Autodesk.AutoCAD.DatabaseServices.RowType cRowType;
                            // The row type of row 1 is used to give all rows of that type a right
                            // alignment by default. The per-cell SetAlignment calls below override
                            // it.
                            cRowType = acTable.RowType(1);
                            acTable.SetAlignment(CellAlignment.MiddleRight , (int)cRowType);

                            //intestazione
                            acTable.SetAlignment(0,0,CellAlignment.MiddleCenter);
                            acTable.SetContentColor(0, 0, cColor1);
                            acTable.SetTextHeight(0, 0, 3);
                            acTable.SetMargin(0, 0, CellMargins.Top, 1);
                            acTable.SetMargin(0, 0, CellMargins.Bottom, 1);
                            string csTitle = csProfileName;
                            if (!string.IsNullOrEmpty(csNomeEl))
                            {
                                csTitle += " (" + csNomeEl + ")";
                            }
                            acTable.SetValue(0, 0, csTitle + ": " + ZenriTra.Properties.AnpCustomResource.msgTblVol + csSezStartName + " - " + csSezEndName + ")");
                            //Riga1
                            acTable.SetAlignment(1, 0, CellAlignment.MiddleCenter);
                            acTable.SetContentColor(1, 0, cColor1);
                            acTable.SetTextHeight(1, 0, 2.0);
                            acTable.SetMargin(1, 0, CellMargins.Top, 1);
                            acTable.SetMargin(1, 0, CellMargins.Bottom, 1);
                            acTable.SetValue(1, 0, ZenriTra.Properties.AnpCustomResource.msgSez1);

                            acTable.SetContentColor(1, 1, cColor1);
                            acTable.SetTextHeight(1, 1, 2.0);
                            acTable.SetValue(1, 1, ZenriTra.Properties.AnpCustomResource.msgSez2);

                            acTable.SetContentColor(1, 2, cColor1);
                            acTable.SetTextHeight(1, 2, 2.0);
                            acTable.SetValue(1, 2, "A1");

                            acTable.SetContentColor(1, 3, cColor1);
                            acTable.SetTextHeight(1, 3, 2.0);
                            acTable.SetValue(1, 3, "A2");

                            acTable.SetContentColor(1, 4, cColor1);
                            acTable.SetTextHeight(1, 4, 2.0);
                            acTable.SetValue(1, 4, ZenriTra.Properties.AnpCustomResource.msgSupMedia);

                            acTable.SetContentColor(1, 5, cColor1);
                            acTable.SetTextHeight(1, 5, 2.0);
                            acTable.SetValue(1, 5, ZenriTra.Properties.AnpCustomResource.msgDistance);

                            acTable.SetContentColor(1, 6, cColor1);
                            acTable.SetTextHeight(1, 6, 2.0);
                            acTable.SetValue(1, 6, ZenriTra.Properties.AnpCustomResource.msgVolumeScavo);

                            acTable.SetContentColor(1, 7, cColor1);
                            acTable.SetTextHeight(1, 7, 2.0);
                            acTable.SetMargin(1, 7, CellMargins.Top, 1);
                            acTable.SetMargin(1, 7, CellMargins.Bottom, 1);
                            acTable.SetValue(1, 7, ZenriTra.Properties.AnpCustomResource.msgVolumeRiporto);

                            acTable.SetContentColor(1, 8, cColor1);
                            acTable.SetTextHeight(1, 8, 2.0);
                            acTable.SetValue(1, 8, ZenriTra.Properties.AnpCustomResource.msgTotScavo);
                                
                            acTable.SetContentColor(1, 9, cColor1);
                            acTable.SetTextHeight(1, 9, 2.0);
                            acTable.SetValue(1, 9,  ZenriTra.Properties.AnpCustomResource.msgTotRip);

                            acTable.SetContentColor(1, 10, cColor1);
                            acTable.SetTextHeight(1, 10, 2.0);
                            acTable.SetValue(1, 10, ZenriTra.Properties.AnpCustomResource.msgEccedenza);
                        }
                        else
                        {
                            // Text-mode header. Values below are lined up under these labels by
                            // the width arguments passed to DrawSpazi.
                            cWtrTitle.WriteLine("----------------------------------------------------------------------------------------------------------");
                            cWtrTitle.WriteLine("Nome1 Nome2  A1        A2         Sup. Media  Dist    Vol. Scavo  Vol. Rip. Scavo Tot  Rip Tot   Ecced.");
                            cWtrTitle.WriteLine("----------------------------------------------------------------------------------------------------------");
                        }
                        // The cumulative totals run across all groups, while dTotScavo and dTotRip
                        // restart at zero for each group.
                        double dTotScavoCumulato = 0;
                        double dTotRipCumulato = 0;
                        // Data starts at row 2, after the title (row 0) and the header row (row
                        // 1).
                        int iRowTable = 2;
                        int iRowName = 0;
                        foreach (AnpVolumiGroup cGrp in cVolumiGroups)
                        {
                            if (bDraw)
                            {
                                // The progress value starts at 0 and rises by one per group.
                                // Cancelling returns inside the try, so the transaction is never
                                // committed and the partly filled table is discarded.
                                ZenriTra.Program.AnpProgressBar.SetProgressBarValue(iRowName++);
                                if (ZenriTra.Program.AnpProgressBar.CancelExecute)
                                    return;
                            }
                            else
                            {
                                // Text mode writes the section pair once, on its own line before
                                // the group's volumes. Table mode repeats both names on every
                                // volume row instead.
                                cWtrTitle.WriteLine(cGrp.Section1.Name + "    " + cGrp.Section2.Name);
                            }

                            List<AnpVolume> cVolumi = cGrp.Volumi;
                            double dTotScavo = 0;
                            double dTotRip = 0;
                            foreach (AnpVolume cVolume in cVolumi)
                            {
                                // This filter must stay identical to the one in the row-count
                                // loop. If they differ, rows run out or are left empty.
                                if (Math.Round(cVolume.Area1, 2) != 0 || Math.Round(cVolume.Area2, 2) != 0)
                                {
                                    if (bDraw)
                                    {
                                        acTable.SetAlignment(iRowTable, 0, CellAlignment.MiddleCenter);
                                        acTable.SetContentColor(iRowTable, 0, cColor1);
                                        acTable.SetTextHeight(iRowTable, 0, dTextHeightDefault);
                                        acTable.SetMargin(iRowTable, 0, CellMargins.Top, 1);
                                        acTable.SetMargin(iRowTable, 0, CellMargins.Bottom, 1);
                                        acTable.SetValue(iRowTable, 0, cGrp.Section1.Name);

                                        acTable.SetAlignment(iRowTable, 1, CellAlignment.MiddleCenter);
                                        acTable.SetContentColor(iRowTable, 1, cColor1);
                                        acTable.SetTextHeight(iRowTable, 1, dTextHeightDefault);
                                        acTable.SetValue(iRowTable, 1, cGrp.Section2.Name);

                                        acTable.SetAlignment(iRowTable, 2, CellAlignment.MiddleCenter);
                                        acTable.SetTextHeight(iRowTable, 2, dTextHeightDefault);
                                        // Each cell value is rounded to two decimals and formatted
                                        // with the current culture's ToString.
                                        acTable.SetValue(iRowTable, 2, Math.Round(cVolume.Area1, 2).ToString());

                                        acTable.SetAlignment(iRowTable, 3, CellAlignment.MiddleCenter);
                                        acTable.SetTextHeight(iRowTable, 3, dTextHeightDefault);
                                        acTable.SetValue(iRowTable, 3, Math.Round(cVolume.Area2, 2).ToString());

                                        acTable.SetAlignment(iRowTable, 4, CellAlignment.MiddleCenter);
                                        acTable.SetTextHeight(iRowTable, 4, dTextHeightDefault);
                                        acTable.SetValue(iRowTable, 4, Math.Round(cVolume.GetSurfaceMedia(), 2).ToString());

                                        acTable.SetAlignment(iRowTable, 5, CellAlignment.MiddleCenter);
                                        acTable.SetTextHeight(iRowTable, 5, dTextHeightDefault);
                                        acTable.SetValue(iRowTable, 5, Math.Round(cVolume.Distance, 2).ToString());
                                    }
                                    else
                                    {
                                        //nome1
                                        DrawSpazi(ref cWtrTitle, 13, "");
                                        cWtrTitle.Write(Math.Round(cVolume.Area1, 2).ToString());
                                        //nome2
                                        DrawSpazi(ref cWtrTitle, 10, Math.Round(cVolume.Area1, 2).ToString());
                                        cWtrTitle.Write(Math.Round(cVolume.Area2, 2).ToString());
                                        //A1
                                        DrawSpazi(ref cWtrTitle, 11, Math.Round(cVolume.Area2, 2).ToString());
                                        cWtrTitle.Write(Math.Round(cVolume.GetSurfaceMedia(), 2).ToString());
                                        //A2
                                        DrawSpazi(ref cWtrTitle, 12, Math.Round(cVolume.GetSurfaceMedia(), 2).ToString());
                                        cWtrTitle.Write(Math.Round(cVolume.Distance, 2).ToString());
                                    }
                                    // SterroRiporto equal to 2 sends the volume to column 6 and
                                    // the group's dTotScavo. Any other value sends it to column 7
                                    // and dTotRip.
                                    double dVol = cVolume.GetVolume();
                                    if (cVolume.SterroRiporto == 2)
                                    {
                                        dTotScavo += dVol;
                                        if (bDraw)
                                        {
                                            acTable.SetAlignment(iRowTable, 6, CellAlignment.MiddleCenter);
                                            acTable.SetTextHeight(iRowTable, 6, dTextHeightDefault);
                                            acTable.SetValue(iRowTable, 6, Math.Round(dVol, 2).ToString());
                                        }
                                        else
                                        {
                                            //distanza
                                            DrawSpazi(ref cWtrTitle, 8, Math.Round(cVolume.Distance, 2).ToString());
                                            cWtrTitle.Write(Math.Round(dVol, 2).ToString());
                                        }
                                    }
                                    else
                                    {
                                        dTotRip += dVol;
                                        if (bDraw)
                                        {
                                            acTable.SetAlignment(iRowTable, 7, CellAlignment.MiddleCenter);
                                            acTable.SetTextHeight(iRowTable, 7, dTextHeightDefault);
                                            acTable.SetValue(iRowTable, 7, Math.Round(dVol, 2).ToString());
                                        }
                                        else
                                        {
                                            //distanza
                                            DrawSpazi(ref cWtrTitle, 20, Math.Round(cVolume.Distance, 2).ToString());
                                            cWtrTitle.Write(Math.Round(dVol, 2).ToString());
                                        }
                                    }
                                    // Ends the text line for this volume. Table mode needs no
                                    // equivalent because each value lands in its own cell.
                                    if (!bDraw)
                                    {
                                        cWtrTitle.WriteLine("");
                                    }
                                    // The row index advances only for rows actually written, which
                                    // keeps it in step with the filtered count made earlier.
                                    iRowTable++;
                                }
                            }
                            dTotScavoCumulato += dTotScavo;
                            dTotRipCumulato += dTotRip;
                            // The excess is the plain sum of both cumulative totals, recomputed
                            // after every group. For example, a cumulative 120.5 and 30.2 give
                            // 150.7 in column 10.
                            double dEccedenza = dTotScavoCumulato + dTotRipCumulato;
                            //Scrivo la riga con il totale
                            if (bDraw)
                            {
                                // In the total row, column 0 gets text height 5 but no value.
                                // Columns 6–7 show this group's totals, and 8–10 the running
                                // cumulative values.
                                acTable.SetTextHeight(iRowTable, 0 ,5);
                                acTable.SetAlignment(iRowTable, 6, CellAlignment.MiddleCenter);
                                acTable.SetContentColor(iRowTable, 6, cColor1);
                                acTable.SetTextHeight(iRowTable, 6, dTextHeightDefault);
                                acTable.SetValue(iRowTable, 6, Math.Round(dTotScavo, 2).ToString());

                                acTable.SetAlignment(iRowTable, 7, CellAlignment.MiddleCenter);
                                acTable.SetContentColor(iRowTable, 7, cColor1);
                                acTable.SetTextHeight(iRowTable, 7, dTextHeightDefault);
                                acTable.SetValue(iRowTable, 7, Math.Round(dTotRip, 2).ToString());

                                acTable.SetAlignment(iRowTable, 8, CellAlignment.MiddleCenter);
                                acTable.SetContentColor(iRowTable, 8, cColor1);
                                acTable.SetTextHeight(iRowTable, 8, dTextHeightDefault);
                                acTable.SetValue(iRowTable, 8, Math.Round(dTotScavoCumulato, 2).ToString());

                                acTable.SetAlignment(iRowTable, 9, CellAlignment.MiddleCenter);
                                acTable.SetContentColor(iRowTable, 9, cColor1);
                                acTable.SetTextHeight(iRowTable, 9, dTextHeightDefault);
                                acTable.SetValue(iRowTable, 9, Math.Round(dTotRipCumulato, 2).ToString());

                                acTable.SetAlignment(iRowTable, 10, CellAlignment.MiddleCenter);
                                acTable.SetContentColor(iRowTable, 10, cColor1);
                                acTable.SetTextHeight(iRowTable, 10, dTextHeightDefault);
                                acTable.SetValue(iRowTable, 10, Math.Round(dEccedenza, 2).ToString());
                            }
                            else
                            {
                                // The text-mode total line starts with a width of 54 so the first
                                // total falls under the volume columns. A dashed separator closes
                                // each group.
                                DrawSpazi(ref cWtrTitle, 54, "");
                                cWtrTitle.Write(Math.Round(dTotScavo, 2).ToString());

                                DrawSpazi(ref cWtrTitle, 12, Math.Round(dTotScavo, 2).ToString());
                                cWtrTitle.Write(Math.Round(dTotRip, 2).ToString());

                                DrawSpazi(ref cWtrTitle, 10, Math.Round(dTotRip, 2).ToString());
                                cWtrTitle.Write(Math.Round(dTotScavoCumulato, 2).ToString());

                                DrawSpazi(ref cWtrTitle, 11, Math.Round(dTotScavoCumulato, 2).ToString());
                                cWtrTitle.Write(Math.Round(dTotRipCumulato, 2).ToString());

                                DrawSpazi(ref cWtrTitle, 10, Math.Round(dTotRipCumulato, 2).ToString());
                                cWtrTitle.Write(Math.Round(dEccedenza, 2).ToString());

                                cWtrTitle.WriteLine("");
                                cWtrTitle.WriteLine("----------------------------------------------------------------------------------------------------------");
                            }
                            // The total row uses one table row per group, matching the iRows++ per
                            // group in the counting loop.
                            iRowTable++;
                        }
                        // In text mode the writer is closed before the file is opened with its
                        // default shell handler. UseShellExecute is what lets a .txt path be
                        // started directly.
                        if (!bDraw)
                        {
                            cWtrTitle.Close();
                            Process.Start(new ProcessStartInfo(csFileTxt) { UseShellExecute = true });
                        }
                        else if (bDrawAree)
                        {
                            // The plan-area table is placed 20 drawing units to the right of the
                            // volume table's right edge, at the same Y as the picked point.
                            Table acTableTi = AnpPromptMng.InsertTable(new Point3d(cDrawPoint.X + acTable.Width + 20, cDrawPoint.Y,0), AnpCommon.LayerVolumi,2, 2, 2, 28, acBlkTblRec, acCurDb);
                            //Area totale in pianta
                            acTableTi.SetAlignment(0, 0, CellAlignment.MiddleCenter);
                            acTableTi.SetTextHeight(0, 0, dTextHeightDefault);
                            acTableTi.SetValue(0, 0, ZenriTra.Properties.AnpCustomResource.msgTotAreeInPlan);
                            acTableTi.SetMargin(0, 0, CellMargins.Top, 1);
                            acTableTi.SetMargin(0, 0, CellMargins.Bottom, 1);
                            //Area totale in pianta scavo
                            acTableTi.SetAlignment(1, 0, CellAlignment.MiddleCenter);
                            acTableTi.SetTextHeight(1, 0, dTextHeightDefault);
                            acTableTi.SetValue(1, 0, ZenriTra.Properties.AnpCustomResource.msgTotAreaScavo);
                            acTableTi.SetMargin(1, 0, CellMargins.Top, 1);
                            acTableTi.SetMargin(1, 0, CellMargins.Bottom, 1);

                            acTableTi.SetAlignment(1, 1, CellAlignment.MiddleRight);
                            acTableTi.SetContentColor(1, 1, cColor1);
                            acTableTi.SetTextHeight(1, 1, dTextHeightDefault);
                            // The cut plan-area total is shown with a leading "-" and three
                            // decimals. The fill total below has no sign prefix.
                            acTableTi.SetValue(1, 1, "-" + Math.Round( dAreaStTot,3).ToString());
                            //Area totale in pianta riporto
                            acTableTi.SetAlignment(2, 0, CellAlignment.MiddleCenter);
                            acTableTi.SetTextHeight(2, 0, dTextHeightDefault);
                            acTableTi.SetValue(2, 0, ZenriTra.Properties.AnpCustomResource.msgTotAreaRiporto);
                            acTableTi.SetMargin(2, 0, CellMargins.Top, 1);
                            acTableTi.SetMargin(2, 0, CellMargins.Bottom, 1);

                            acTableTi.SetAlignment(2, 1, CellAlignment.MiddleRight);
                            acTableTi.SetContentColor(2, 1, cColor1);
                            acTableTi.SetTextHeight(2, 1, dTextHeightDefault);
                            acTableTi.SetValue(2, 1, Math.Round(dAreaRipTot, 3).ToString());
                        }

                        // The progress bar is closed before committing. In text mode it was never
                        // created here, hence the null check.
                        if (ZenriTra.Program.AnpProgressBar != null) ZenriTra.Program.AnpProgressBar.Close();
                        // Commit is reached only when every step above succeeded without
                        // cancelling.
                        acTrans.Commit();
                    }
                    catch
                    {
                        // Swallowing the exception leaves the caller with no error signal. Only
                        // the rollback of the uncommitted transaction shows that something failed.
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Builds one summary table for several profiles. The insertion point is asked for first,
        /// so a cancelled prompt skips all volume computation.
        /// </summary>
        public void DrawTableVolumes(List<AnpProfile> cProfiles)
        {
            Point3d cDrawPoint = Point3d.Origin;
            // A non-zero prompt result returns before any profile totals are recomputed or stored.
            if (AnpPromptMng.SelectPoint(out cDrawPoint, "\n" + ZenriTra.Properties.AnpCustomResource.msgSelPoinPlot) != 0) return;

            AnpSurfacesMng cSurfacesMng = new AnpSurfacesMng();

            double dVolSterroTot = 0;
            double dVolRiportoTot = 0;
            double dVolEccedenzaTot = 0;
            foreach (AnpProfile cProf in cProfiles)
            {
                List<AnpSection> cSectionsList;
                // Profiles for which GetDrawSections fails, or which return no sections, are
                // skipped. They keep whatever VolSterroTot, VolRiportoTot, VolEccedenzaTot and
                // SectionsName they already held, and still get rows in the table below.
                if (GetDrawSections(cProf, true, false, out cSectionsList))
                {
                    if (cSectionsList.Count == 0) continue;
                    List<AnpVolumiGroup> cVolumiGroups;
                    // Builds the volume groups for this profile. CalcolaVolumiTotali then reduces
                    // them to three totals.
                    cSurfacesMng.VolumiSezRagguagliate(cProf, cSectionsList, out cVolumiGroups, false );
                    double dVolSterro;
                    double dVolRiporto;
                    double dVolEccedenza;
                    CalcolaVolumiTotali(cVolumiGroups, out dVolSterro, out dVolRiporto, out dVolEccedenza);
                    // The totals are stored on the profile because the table loop below reads them
                    // from there rather than from local variables.
                    cProf.VolSterroTot = dVolSterro;
                    cProf.VolRiportoTot = dVolRiporto;
                    cProf.VolEccedenzaTot = dVolEccedenza;
                    // The grand totals add up only the profiles that produced sections in this
                    // call.
                    dVolSterroTot += dVolSterro;
                    dVolRiportoTot += dVolRiporto;
                    dVolEccedenzaTot += dVolEccedenza;
                    // The range label is set only when there are at least two sections. With one
                    // section, SectionsName keeps its previous value.
                    if (cSectionsList.Count > 1)
                    {
                        string csSectionName = "(" + cSectionsList[0].Name + " - " + cSectionsList[cSectionsList.Count - 1].Name + ")";
                        cProf.SectionsName = csSectionName;
                    }
                }
            }


            // Each profile uses two rows (labels and values), and the grand total uses two more.
            int iRows = cProfiles.Count * 2 + 2;

            using (ZenriTra.Program.AnpDocument.ActiveDocument.LockDocument())
            {
                Database acCurDb = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
                using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
                {
                    BlockTable acBlkTbl = (BlockTable)acTrans.GetObject(acCurDb.BlockTableId, OpenMode.ForRead);
                    BlockTableRecord acBlkTblRec = (BlockTableRecord)acTrans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                    
                    Color cColor1 = Color.FromColorIndex(ColorMethod.ByLayer, 1);
                    const double dTextHeightDefault = 1.7;

                    Table acTable = null;
                    //Layer
                    ObjectId cLayerId;
                    AnpLayerMng.Create(AnpCommon.LayerVolumi, true, null, false, out cLayerId);
                    // The table has 4 columns: profile label, cut volume, fill volume and excess.
                    // Column 0 is widened to 110 to fit the profile name with its section range.
                    acTable = AnpPromptMng.InsertTable(cDrawPoint, AnpCommon.LayerVolumi, iRows, 4, 2, 25, acBlkTblRec, acCurDb);

                    Autodesk.AutoCAD.DatabaseServices.RowType cRowType;
                    cRowType = acTable.RowType(1);
                    // Right alignment is set for the row type of row 1. The per-cell alignments
                    // below override it where needed.
                    acTable.SetAlignment(CellAlignment.MiddleRight, (int)cRowType);
                    acTable.SetColumnWidth(0, 110);

                    //intestazione
                    acTable.SetAlignment(0, 0, CellAlignment.MiddleCenter);
                    acTable.SetContentColor(0, 0, cColor1);
                    acTable.SetTextHeight(0, 0, 3);
                    acTable.SetMargin(0, 0, CellMargins.Top, 1);
                    acTable.SetMargin(0, 0, CellMargins.Bottom, 1);
                    acTable.SetValue(0, 0, ZenriTra.Properties.AnpCustomResource.msgTblVol2);
                    //Riga1
                    int iRow = 0;

                    // Each profile gets its own label row followed by a values row. With two
                    // profiles, rows 1–2 and 3–4 are used, then rows 5–6 hold the grand totals.
                    foreach (AnpProfile cProf in cProfiles)
                    {
                        //Riga 1 --------------------------------------------------------------
                        iRow++;
                        acTable.SetAlignment(iRow, 0, CellAlignment.MiddleLeft);
                        acTable.SetContentColor(iRow, 0, cColor1);
                        acTable.SetTextHeight(iRow, 0, dTextHeightDefault);
                        acTable.SetMargin(iRow, 0, CellMargins.Top, 1);
                        acTable.SetMargin(iRow, 0, CellMargins.Bottom, 1);
                        acTable.SetValue(iRow, 0, ZenriTra.Properties.AnpCustomResource.msgProfName);
                        acTable.SetAlignment(iRow, 1, CellAlignment.MiddleCenter);
                        acTable.SetContentColor(iRow, 1, cColor1);
                        acTable.SetTextHeight(iRow, 1, dTextHeightDefault);
                        acTable.SetMargin(iRow, 1, CellMargins.Top, 1);
                        acTable.SetMargin(iRow, 1, CellMargins.Bottom, 1);
                        acTable.SetValue(iRow, 1, ZenriTra.Properties.AnpCustomResource.msgVolumeScavo2);
                        acTable.SetAlignment(iRow, 2, CellAlignment.MiddleCenter);
                        acTable.SetContentColor(iRow, 2, cColor1);
                        acTable.SetTextHeight(iRow, 2, dTextHeightDefault);
                        acTable.SetMargin(iRow, 2, CellMargins.Top, 1);
                        acTable.SetMargin(iRow, 2, CellMargins.Bottom, 1);
                        acTable.SetValue(iRow, 2, ZenriTra.Properties.AnpCustomResource.msgVolumeRiporto2);
                        acTable.SetAlignment(iRow, 3, CellAlignment.MiddleCenter);
                        acTable.SetContentColor(iRow, 3, cColor1);
                        acTable.SetTextHeight(iRow, 3, dTextHeightDefault);
                        acTable.SetMargin(iRow, 3, CellMargins.Top, 1);
                        acTable.SetMargin(iRow, 3, CellMargins.Bottom, 1);
                        acTable.SetValue(iRow, 3, ZenriTra.Properties.AnpCustomResource.msgEccedenza);
                        //--------------------------------------------------------------------------
                        //Riga 2 --------------------------------------------------------------
                        iRow++;
                        acTable.SetAlignment(iRow, 0, CellAlignment.MiddleLeft);
                        acTable.SetTextHeight(iRow, 0, dTextHeightDefault);
                        acTable.SetMargin(iRow, 0, CellMargins.Top, 1);
                        acTable.SetMargin(iRow, 0, CellMargins.Bottom, 1);
                        // The profile name is followed by SectionsName. That field may still be
                        // empty, or hold a value from an earlier call, when no range was set
                        // above.
                        acTable.SetValue(iRow, 0, cProf.Name + " " + cProf.SectionsName);
                        acTable.SetAlignment(iRow, 1, CellAlignment.MiddleRight);
                        acTable.SetTextHeight(iRow, 1, dTextHeightDefault);
                        acTable.SetMargin(iRow, 1, CellMargins.Top, 1);
                        acTable.SetMargin(iRow, 1, CellMargins.Bottom, 1);
                        // Values here use the "f3" format (three decimals). The per-section table
                        // uses Math.Round to two decimals instead.
                        acTable.SetValue(iRow, 1, cProf.VolSterroTot.ToString("f3"));
                        acTable.SetAlignment(iRow, 2, CellAlignment.MiddleRight);
                        acTable.SetTextHeight(iRow, 2, dTextHeightDefault);
                        acTable.SetMargin(iRow, 2, CellMargins.Top, 1);
                        acTable.SetMargin(iRow, 2, CellMargins.Bottom, 1);
                        acTable.SetValue(iRow, 2, cProf.VolRiportoTot.ToString("f3"));
                        acTable.SetAlignment(iRow, 3, CellAlignment.MiddleRight);
                        acTable.SetTextHeight(iRow, 3, dTextHeightDefault);
                        acTable.SetMargin(iRow, 3, CellMargins.Top, 1);
                        acTable.SetMargin(iRow, 3, CellMargins.Bottom, 1);
                        acTable.SetValue(iRow, 3, cProf.VolEccedenzaTot.ToString("f3"));
                        //--------------------------------------------------------------------------
                    }
                    // After the loop iRow equals twice the profile count, so the grand-total
                    // labels go on the next row.
                    iRow++;
                    //Totale
                    acTable.SetAlignment(iRow, 0, CellAlignment.MiddleLeft);
                    acTable.SetTextHeight(iRow, 0, dTextHeightDefault);
                    acTable.SetContentColor(iRow, 0, cColor1);
                    acTable.SetMargin(iRow, 0, CellMargins.Top, 1);
                    acTable.SetMargin(iRow, 0, CellMargins.Bottom, 1);
                    acTable.SetValue(iRow, 0, ZenriTra.Properties.AnpCustomResource.msgTot);
                    acTable.SetAlignment(iRow, 1, CellAlignment.MiddleCenter);
                    acTable.SetTextHeight(iRow, 1, dTextHeightDefault);
                    acTable.SetContentColor(iRow, 1, cColor1);
                    acTable.SetMargin(iRow, 1, CellMargins.Top, 1);
                    acTable.SetMargin(iRow, 1, CellMargins.Bottom, 1);
                    acTable.SetValue(iRow, 1, ZenriTra.Properties.AnpCustomResource.msgTotScavo);
                    acTable.SetAlignment(iRow, 2, CellAlignment.MiddleCenter);
                    acTable.SetTextHeight(iRow, 2, dTextHeightDefault);
                    acTable.SetContentColor(iRow, 2, cColor1);
                    acTable.SetMargin(iRow, 2, CellMargins.Top, 1);
                    acTable.SetMargin(iRow, 2, CellMargins.Bottom, 1);
                    acTable.SetValue(iRow, 2, ZenriTra.Properties.AnpCustomResource.msgTotRip);
                    acTable.SetAlignment(iRow, 3, CellAlignment.MiddleCenter);
                    acTable.SetTextHeight(iRow, 3, dTextHeightDefault);
                    acTable.SetContentColor(iRow, 3, cColor1);
                    acTable.SetMargin(iRow, 3, CellMargins.Top, 1);
                    acTable.SetMargin(iRow, 3, CellMargins.Bottom, 1);
                    acTable.SetValue(iRow, 3, ZenriTra.Properties.AnpCustomResource.msgEccTot);

                    // The grand-total values row leaves column 0 empty and right-aligns the three
                    // sums in columns 1–3.
                    iRow++;
                    acTable.SetAlignment(iRow, 1, CellAlignment.MiddleRight);
                    acTable.SetTextHeight(iRow, 1, dTextHeightDefault);
                    acTable.SetMargin(iRow, 1, CellMargins.Top, 1);
                    acTable.SetMargin(iRow, 1, CellMargins.Bottom, 1);
                    acTable.SetValue(iRow, 1, dVolSterroTot.ToString("f3"));

                    acTable.SetAlignment(iRow, 2, CellAlignment.MiddleRight);
                    acTable.SetTextHeight(iRow, 2, dTextHeightDefault);
                    acTable.SetMargin(iRow, 2, CellMargins.Top, 1);
                    acTable.SetMargin(iRow, 2, CellMargins.Bottom, 1);
                    acTable.SetValue(iRow, 2, dVolRiportoTot.ToString("f3"));

                    acTable.SetAlignment(iRow, 3, CellAlignment.MiddleRight);
                    acTable.SetTextHeight(iRow, 3, dTextHeightDefault);
                    acTable.SetMargin(iRow, 3, CellMargins.Top, 1);
                    acTable.SetMargin(iRow, 3, CellMargins.Bottom, 1);
                    acTable.SetValue(iRow, 3, dVolEccedenzaTot.ToString("f3"));

                    // There is no try block in this method. An exception before this line
                    // propagates to the caller, and the undisposed-commit rule discards the table.
                    acTrans.Commit();
                }
            }
        }

        #endregion
    }
}
