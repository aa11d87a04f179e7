/*
 * A palette of infrared tools that starts in a compact main-menu layout, where each button hands
 * off to the AutoCAD prompt helpers, modal dialogs or the leader/text managers. The histogram
 * button is the only path that switches the form to its wide layout: it reads a reflectance
 * raster's histogram through the GDAL wrapper, draws it in the chart, hides the main group and
 * shows the second group. From the second group, Return goes back to the compact layout, and
 * Import saves the chart as a PNG and imports it into the drawing. Most actions hide the form
 * rather than close it, so one instance can be shown again; classification state lives in the
 * shared rectangle manager.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using AnGdalNet;

using static ZenriTra.AnpCommon;
using ZenriTra.Dialogs.InfraPro;
using ZenriTra.Class.AcadUtility;
using ZenriTra.Class.AnpManagement;
using ZenriTra.Class.Commands;

using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop.Common;

namespace ZenriTra.Dialogs.InfraPro
{
    public partial class CAnpInfraProToolsDlg : System.Windows.Forms.Form
    {
        private int MAX_H_SIZE = 460;
        /// <summary>
        /// Shared by the classify and report buttons: classify loads report data into it, and the
        /// report button refills its Singularity list before handing the whole manager to the
        /// report dialog.
        /// </summary>
        private IrRectArrayMngr CurRectArray;

        public CAnpInfraProToolsDlg()
        {
            InitializeComponent();

            // The form is sized to the main group box plus a 40 by 60 margin for border and
            // caption; the Return button recomputes the same size to restore the compact layout.
            this.Size = new Size(m_grpMainMenu.Width + 40, m_grpMainMenu.Height + 60);
            this.FormClosing -= new System.Windows.Forms.FormClosingEventHandler(DoClose);

            m_btnAutoSample.Visible = false;

            m_btnAutoSample.Visible = true;

            AnpPromptMng.TagHSInit();

            CurRectArray = new IrRectArrayMngr();
        }

        // Il Chart di Mono non ha BeginInit/EndInit né le collezioni di aree, legende e serie: lì il grafico
        // dell'istogramma resta com'è e la finestra si apre lo stesso.
        internal static void ChartSetup(Action fnSetup)
        {
            // Only the two listed exception types are swallowed here; any other exception from the
            // setup action still reaches InitializeComponent's caller.
            try
            {
                fnSetup();
            }
            catch (NotImplementedException) { }
            catch (NullReferenceException) { }
        }

        private void DoClose(Object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            this.Hide();
        } // DoClose

        private void m_buttonSampleIR_Click(object sender, EventArgs e)
        {
            ClassifyIrReflectanceTemperature();
        } // m_buttonSampleIR_Click

        private void ClassifyIrReflectanceTemperature()
        {
            try
            {
                // The tools form is hidden while the modal classify dialog runs, and the finally
                // block shows it again even if the dialog throws.
                this.Hide();
                CAnpInfraProIrReflectClassifyTemperatureDlg classifyTempertureDlg =
                    new CAnpInfraProIrReflectClassifyTemperatureDlg("");
                DialogResult result = Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(classifyTempertureDlg);
            }
            catch (System.Exception exception)
            {
                System.Windows.Forms.MessageBox.Show(exception.Message + " Error on Sample IR Reflectance");
            }
            finally
            {
                this.Show();
            }
        } // ClassifyIrReflectanceTemperature

        private void m_buttonReport_Click(object sender, EventArgs e)
        {
            CreateReportHotSpot();
        } // m_buttonReport_Click

        private void m_buttonHistogram_Click(object sender, EventArgs e)
        {
            CreateRasterHistogram();
        } // m_buttonHistogram_Click

        private void CreateReportHotSpot()
        {
            try
            {
                CAnpInfraProSampledHotspotsDlg dlg = new CAnpInfraProSampledHotspotsDlg();
                DialogResult result = Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(dlg);
            }
            catch (System.Exception exception)
            {
                System.Windows.Forms.MessageBox.Show(exception.Message);
            }
        } // CreateReportHotSpot

        private void CreateRasterHistogram()
        {
            try
            {
                Point3d selectPoint;
                // A non-zero result from SelectPoint means no point was picked, so the method
                // stops before touching the raster.
                if (AnpPromptMng.SelectPoint(out selectPoint, "\n Select a point inside an image:") !=
                       0)
                {
                    MessageBox.Show("Select a point inside a reflectance map.");
                    return;
                }

                RasterImage selectRaster;
                // The image under the point must be found and its reflectance written to the
                // dictionary first; GetIRReflectanceMap below then returns the path of that map,
                // which both the histogram and the min/max queries read.
                if (AnpUtil.GetImageFromPoint(selectPoint, out selectRaster) != AnpCommon.Status.Ok)
                    return;
                if (AnpPromptMng.ImageWriteReflectanceToDictionary(selectRaster) != AnpCommon.Status.Ok)
                    return;

                string irReflectancePath = AnpPromptMng.GetIRReflectanceMap();

                // The native call fills 5120 bins of 64-bit counts, so the unmanaged buffer is 8
                // bytes times the bin count and is copied into a managed array before it is freed.
                long[] ValuesRaster = new long[5120];
                int iSize = ValuesRaster.Length;
                IntPtr pValuesRaster = System.Runtime.InteropServices.Marshal.AllocHGlobal(8 * iSize);

                if (AnGdalNet.AnGdalNet.TiffHistogram(irReflectancePath, GBand.One, pValuesRaster,
                                                    ValuesRaster.Length) != AnGdalNet.Status.Ok)
                {
                    throw new System.Exception("Error on get Tiff Histogram values");
                }

                long[] tiffHistogram = new long[5120];
                System.Runtime.InteropServices.Marshal.Copy(pValuesRaster, tiffHistogram, 0, ValuesRaster.Length);
                System.Runtime.InteropServices.Marshal.FreeHGlobal(pValuesRaster);

                // Any earlier series is dropped so that repeated clicks show only the latest
                // raster's histogram.
                m_RasterChart.Series.Clear();
                System.Windows.Forms.DataVisualization.Charting.Series series1 = new System.Windows.Forms.DataVisualization.Charting.Series
                {
                    Name = "Band 1",
                    Color = System.Drawing.Color.Red,
                    IsVisibleInLegend = false,
                    IsXValueIndexed = true,
                    ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.FastLine
                };
                this.m_RasterChart.Series.Add(series1);

                // A maximum of zero or less, or a minimum of -100 or less, is treated as a failed
                // read and reported through the catch block.
                double dMax = AnGdalNet.AnGdalNet.DataSetGetMax(irReflectancePath, GBand.One);
                if (dMax <= 0)
                {
                    throw new System.Exception("Error on get Max Temperature");
                }
                double dMin = AnGdalNet.AnGdalNet.DataSetGetMin(irReflectancePath, GBand.One);
                if (dMin <= -100)
                {
                    throw new System.Exception("Error on get Min Temperature");
                }
                m_cLabelMin.Text = Math.Round(dMin, 1).ToString();
                m_clabelMax.Text = Math.Round(dMax, 1).ToString();

                // Each bin covers an equal slice of the min-max range. For example, with min 20
                // and max 71.2 the interval is 51.2 / 5120 = 0.01, so bin 4 sits at 20.04 and is
                // labelled 20.0.
                double interval = (dMax - dMin) / tiffHistogram.Length;
                double dXValues = dMin;
                for (int n = 0; n < tiffHistogram.Length; n++)
                {
                    double dRoundX = Math.Round(dXValues, 1);
                    // Empty bins are skipped, and of the rest only every fourth index is plotted,
                    // which thins the FastLine to at most 1280 points; because the series is
                    // X-indexed, the rounded X values act as labels and not as positions.
                    if (tiffHistogram[n] > 0)
                    {
                        if ((n % 4) == 0)
                            series1.Points.AddXY(dRoundX, tiffHistogram[n]);
                    }
                    dXValues = dXValues + interval;
                }

                Font labelFont = new Font("Microsoft Sans Serif", 12, FontStyle.Bold);
                this.m_RasterChart.ChartAreas[0].BackColor = Color.Transparent;
                this.m_RasterChart.ChartAreas[0].AxisX.TitleFont = labelFont;
                this.m_RasterChart.ChartAreas[0].AxisX.Title = "Tempertaure values";
                this.m_RasterChart.ChartAreas[0].AxisY.TitleFont = labelFont;
                this.m_RasterChart.ChartAreas[0].AxisY.Title = "Frequency";
                this.m_RasterChart.Series[0].Legend = "Legend1";
                this.m_RasterChart.Legends[0].Enabled = true;
                this.m_RasterChart.Legends["Legend1"].BackColor = Color.Transparent;
                this.m_RasterChart.Legends["Legend1"].DockedToChartArea = this.m_RasterChart.ChartAreas[0].Name;
                this.m_RasterChart.Legends["Legend1"].Docking = System.Windows.Forms.DataVisualization.Charting.Docking.Bottom;
                this.m_RasterChart.Legends["Legend1"].Alignment = StringAlignment.Center;
                this.m_RasterChart.Series[0].IsVisibleInLegend = true;
                this.m_RasterChart.Invalidate();

                // Showing the histogram swaps the menus and widens the form to 1230 by 768 so the
                // chart area is visible; Return reverses both.
                m_grpMainMenu.Visible = false;
                m_grpSecondMenu.Visible = true;
                this.Size = new Size(1230, 768);
            }
            catch (System.Exception exception)
            {
                System.Windows.Forms.MessageBox.Show(exception.Message);
            }
        } // CreateRasterHistogram

        private void m_buttonCancel_Click(object sender, EventArgs e)
        {
            // Cancel only hides the form, with DialogResult set to Cancel for whoever reads it.
            this.DialogResult = DialogResult.Cancel;
            this.Hide();
        } // m_buttonCancel_Click

        private void m_buttonReturn_Click(object sender, EventArgs e)
        {
            this.Size = new Size(m_grpMainMenu.Width + 40, m_grpMainMenu.Height + 60);
            m_grpSecondMenu.Visible = false;
            m_grpMainMenu.Visible = true;

        } // m_buttonReturn_Click

        private void m_btnImportHistogram_Click(object sender, EventArgs e)
        {
            ImportHistogramAsImage();
        }

        private void ImportHistogramAsImage()
        {
            try
            {
                //Get image path:
                string irReflectancePath = AnpPromptMng.GetImageFileName(AnpPromptMng.GetIRReflectanceMap(), 0);

                // Backgrounds are switched to light gray just for the saved PNG and set back to
                // transparent right after, as well as in the catch block, so the on-screen chart
                // keeps its look even when saving or importing fails.
                m_RasterChart.ChartAreas[0].BackColor = Color.LightGray;
                m_RasterChart.BackColor = Color.LightGray;
                this.m_RasterChart.Legends["Legend1"].BackColor = Color.LightGray;
                //Save background image:
                m_RasterChart.SaveImage(irReflectancePath, System.Windows.Forms.DataVisualization.Charting.ChartImageFormat.Png);
                m_RasterChart.BackColor = Color.Transparent;
                m_RasterChart.ChartAreas[0].BackColor = Color.Transparent;
                this.m_RasterChart.Legends["Legend1"].BackColor = Color.Transparent;

                string sRectCodes = string.Empty;
                // When the import fails, the text returned in sRectCodes becomes the message shown
                // to the user.
                if (AnpPromptMng.ImageImport(irReflectancePath, out sRectCodes, 0.0) != AnpCommon.Status.Ok)
                {
                    throw new System.Exception(sRectCodes);
                }
            }
            catch (System.Exception exception)
            {
                m_RasterChart.BackColor = Color.Transparent;
                m_RasterChart.ChartAreas[0].BackColor = Color.Transparent;
                this.m_RasterChart.Legends["Legend1"].BackColor = Color.Transparent;
                MessageBox.Show(exception.Message);
            }
        } // ImportHistogramAsImage

        private void m_btnMeasure_Click(object sender, EventArgs e)
        {
            double dTemperature = 0;
            Point3d selectPoint;
            // Points are sampled one after another until SampleIrReflectanceEx returns something
            // other than Ok; the last error is then written to the command line, so the loop
            // always ends with that message.
            do
            {
            } while (AnpPromptMng.SampleIrReflectanceEx(out dTemperature, true, out selectPoint) == AnpCommon.Status.Ok);
            AnpPromptMng.WriteMessage("SampleIrReflectanceEx error: " + AnpPromptMng.LastError);
        }

        private void CAnpInfraProToolsDlg_FormClosing(object sender, FormClosingEventArgs e)
        {
            this.Hide();
        }

        private void m_btnAutoSample_Click(object sender, EventArgs e)
        {
            AnpPromptMng.SampleIrReflectanceAuto();
            this.Hide();
        } // m_btnAutoSample_Click

        private void m_btnIsothermal_Click(object sender, EventArgs e)
        {
            AnpPromptMng.IsothermalProcess(AnpPromptMng.ANP_INFRAPRO_SCOPE);
            this.Hide();
        } // m_btnIsothermal_Click

        private void m_buttonClassify_Click(object sender, EventArgs e)
        {
            bool bPanelOn = false;
            // Report data is loaded once before the loop, so that GetPanelInfo can match each
            // sampled point to a panel.
            CurRectArray.GetReportDataSource();

            // Each pass samples one point, and the method returns as soon as sampling does not
            // return Ok; this is the only way out of the loop.
            while (true)
            {
                double dTemperature;
                Point3d samplePoint;
                if (AnpPromptMng.SampleIrReflectanceEx(out dTemperature, false, out samplePoint) != AnpCommon.Status.Ok)
                    return;
                string sPanelInfo;
                // A panel match pads the panel text with spaces and forces the point-and-text
                // branch below, even when leaders are enabled.
                if (CurRectArray.GetPanelInfo(samplePoint, out sPanelInfo) != AnpCommon.Status.Ok)
                {
                    bPanelOn = false;
                }
                else
                {
                    bPanelOn = true;
                    sPanelInfo = " " + sPanelInfo + " ";
                }

                ObjectId layerId;
                // The INFRAPRO_CLASS layer is requested on every pass, and every leader, point and
                // text below is placed on it.
                AnpLayerMng.Create("INFRAPRO_CLASS", true, null, false, out layerId);

                // The next ID is one more than the number of LEADER and TEXT entities that carry
                // INFRAPRO/CLASSIFY xdata; with three such entities already in the drawing, the
                // new label starts as ID[4].
                int nLeaderId = 1;
                ObjectId[] ids;
                AnpPromptMng.GetEntitiesIdByType("LEADER", out ids);
                if (ids != null)
                {
                    foreach (ObjectId objectId in ids)
                    {
                        string sData;
                        if (Program.AnpDocument.Database.GetXData(objectId, "INFRAPRO",
                                                              "CLASSIFY", out sData))
                        {
                            nLeaderId += 1;
                        }
                    }
                }

                AnpPromptMng.GetEntitiesIdByType("TEXT", out ids);
                if (ids != null)
                {
                    foreach (ObjectId objectId in ids)
                    {
                        string sData;
                        if (Program.AnpDocument.Database.GetXData(objectId, "INFRAPRO",
                                                              "CLASSIFY", out sData))
                        {
                            nLeaderId += 1;
                        }
                    }
                }

                // The proposed label holds the ID and the temperature with two decimals, for
                // example "ID[4] 37.25°"; the user can change it in the leader dialog, and Cancel
                // skips drawing for this point.
                string sLeaderText = string.Format("ID[{0}] {1:0.00}°", nLeaderId, dTemperature);
                CAnpInfraProAskLeaderDlg dlgLeader = new CAnpInfraProAskLeaderDlg(sLeaderText);
                if (dlgLeader.ShowDialog() == DialogResult.OK)
                {
                    sLeaderText = dlgLeader.LeaderText;
                    if (Settings.Default.g_bUSE_LEADER && bPanelOn == false)
                    {
                        ObjectId outId;
                        // The class chosen in the dialog is stored as INFRAPRO/CLASSIFY xdata on
                        // the new leader, which marks it for the ID count above and for the
                        // report.
                        if (AnpLeaderMng.CreateLeader(samplePoint, sLeaderText, "INFRAPRO_CLASS", out outId) == true)
                        {
                            Program.AnpDocument.Database.SetXData(outId, "INFRAPRO",
                                                 "CLASSIFY", dlgLeader.LeaderClass);
                        }
                    }
                    else
                    {
                        double dLeaderSize = Settings.Default.g_cInfraProLeaderSize;
                        AnpPromptMng.DrawPoint(samplePoint, "INFRAPRO_CLASS");
                        // The text is moved up and right by half the leader size from the sampled
                        // point, for example by (1, 1) when the size is 2, and is placed at Z = 0.
                        Point3d leaderPoint = new Point3d(samplePoint.X + (dLeaderSize / 2.0), samplePoint.Y + (dLeaderSize / 2.0), 0.0);
                        AcadText cText = AnpPromptMng.DrawText(sLeaderText, leaderPoint, Settings.Default.g_cInfraProLeaderSize,
                                         0.0, "INFRAPRO_CLASS");
                        Program.AnpDocument.Database.SetXData(cText.ObjectID, "INFRAPRO",
                                                 "CLASSIFY", dlgLeader.LeaderClass);
                    }
                }
            }
        }

        private void m_buttonClassifyRep_Click(object sender, EventArgs e)
        {
            // The list is rebuilt from the drawing each time: leaders are read first and texts
            // second, and the combined list is then reversed before the report dialog gets the
            // manager.
            CurRectArray.Singularity.Clear();
            ObjectId[] ids;
            AnpPromptMng.GetEntitiesIdByType("LEADER", out ids);
            if (ids != null)
                AnpLeaderMng.ReadLeader(ids, ref CurRectArray.Singularity);
            AnpPromptMng.GetEntitiesIdByType("TEXT", out ids);
            if (ids != null)
                AnpLeaderMng.ReadText(ids, ref CurRectArray.Singularity);
            CurRectArray.Singularity.Reverse();

            // The tools form is hidden while the report dialog runs modally and is made visible
            // again when it returns.
            this.Visible = false;
            CAnpInfraProReportHotspotDlg reportDlg = new CAnpInfraProReportHotspotDlg(CurRectArray);
            reportDlg.ShowDialog();
            this.Visible = true;
        }

        private void m_btnEditHotspot_Click(object sender, EventArgs e)
        {
            CommandsInfraPRO.AnpInfraProEditHotSpot();
        }

    }
}
