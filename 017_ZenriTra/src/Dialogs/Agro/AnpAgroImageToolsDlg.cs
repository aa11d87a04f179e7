/*
 * Hosts an AutoCAD tool form for agricultural raster work, with two layouts: a narrow column of
 * buttons and a wide view with a histogram chart. The histogram path picks an image from a clicked
 * point and has a GDAL wrapper fill an unmanaged buffer with 5120 band-one bin counts. It then
 * plots those counts between the band's minimum and maximum. The contour path runs an external
 * tool on a selected raster and reads the XML and point file it writes. It adds the contours as
 * closed polylines with centre points on a layer derived from the image, inside one transaction.
 * Other buttons hand off to AnpPromptMng routines.
 */
using System.Collections.Generic;
using System.Drawing;
using System;
using System.Windows.Forms.DataVisualization.Charting;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Diagnostics;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Runtime;
using System.Xml;
using System.IO;
using System.Threading;
using System.Windows;
using MessageBox = System.Windows.Forms.MessageBox;
using Size = System.Drawing.Size;
using Color = System.Drawing.Color;

namespace ZenriTra.Dialogs.Agro;

/// <summary>
/// Most buttons hide the form instead of closing it, so the same instance and its chart can be
/// shown again. Only the contours path calls Close.
/// </summary>
public class AnpAgroImageToolsDlg :System.Windows.Forms.Form
{
    private System.ComponentModel.IContainer components = null;

    private System.Windows.Forms.GroupBox m_grpMainMenu;
    private System.Windows.Forms.Button m_btnIsothermal;
    private System.Windows.Forms.Button m_btnMeasure;
    private System.Windows.Forms.Button m_btnFindDiff;
    private System.Windows.Forms.Button m_buttonHistogram;
    private System.Windows.Forms.Button m_buttonCancel;
    private System.Windows.Forms.GroupBox m_grpSecondMenu;
    private System.Windows.Forms.Button m_btnImportHistogram;
    private System.Windows.Forms.Button m_buttonReturn;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.DataVisualization.Charting.Chart m_RasterChart;
    private System.Windows.Forms.Label m_clabelMax;
    private System.Windows.Forms.Label m_cLabelMin;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Button m_btnContours;

    /// <summary>
    /// Height of the compact button-only layout. The constructor and Return pair it with width 223,
    /// enough for the 183-pixel main group placed at x 12.
    /// </summary>
    private int MAX_H_SIZE = 460;

    public AnpAgroImageToolsDlg()
    {
        InitializeComponent();
        Size = new Size(223, MAX_H_SIZE);
        FormClosing -= DoClose;
    }

    private void DoClose(object sender, System.Windows.Forms.FormClosingEventArgs e)
    {
        Hide();
    }

    /// <summary>
    /// Hides rather than disposes, leaving Cancel as the result for whoever shows the form.
    /// </summary>
    private void m_buttonCancel_Click(object sender, EventArgs e)
    {
        DialogResult = DialogResult.Cancel;
        Hide();
    }

    private void m_btnFindDiff_Click(object sender, EventArgs e)
    {
        // Hides first, so the form is out of view while the difference routine prompts in the
        // drawing.
        Hide();
        AnpPromptMng.DoAgroFindDifferences();
    }

    private void m_btnMeasure_Click(object sender, EventArgs e)
    {
        double dLen = 0.0;
        // Keeps sampling, one prompt after another, for as long as each call reports Ok. Any other
        // status ends the loop.
        do
        {
        } while (AnpPromptMng.SampleIrReflectanceEx(out dLen, true, out _) == AnpCommon.Status.Ok);
    }

    private void m_buttonHistogram_Click(object sender, EventArgs e)
    {
        CreateRasterHistogram();
    }

    private void CreateRasterHistogram()
    {
        try
        {
            // A non-zero result means no point was picked. The user is told and the form keeps its
            // current layout.
            if (AnpPromptMng.SelectPoint(out var ptRef, "\n Select a point inside an image:") != 0)
            {
                MessageBox.Show(@"Select a point inside a reflectance map.");
                return;
            }

            if (AnpUtil.GetImageFromPoint(ptRef, out var riReflectance) != AnpCommon.Status.Ok) return;
            // The map path read next is fetched only after the image data is written to the
            // dictionary. If either step fails, the method returns without a message.
            if (AnpPromptMng.ImageWriteReflectanceToDictionary(riReflectance) != AnpCommon.Status.Ok) return;

            string file = AnpPromptMng.GetIRReflectanceMap();
            long[] lstCounts = new long[5120];
            int iSize = lstCounts.Length;
            // 5120 longs of 8 bytes each, so 40960 bytes of unmanaged memory that the native call
            // fills.
            nint iptr = Marshal.AllocHGlobal(sizeof(long) * iSize);
            if(AnGdalNet.AnGdalNet.TiffHistogram(file, AnGdalNet.GBand.One, iptr, lstCounts.Length) != AnGdalNet.Status.Ok)
                throw new System.Exception("Error on get Tiff Histogram values");
            long[] lHistogram = new long[5120];
            // Copies the native counts into a managed array so the buffer can be released before
            // charting.
            Marshal.Copy(iptr, lHistogram,0,lstCounts.Length);
            Marshal.FreeHGlobal(iptr);

            m_RasterChart.Series.Clear();
            // Add a line series.
            Series cSeries = new Series
            {
                Name = "Band 1",
                Color = Color.DarkGreen,
                IsVisibleInLegend = false,
                IsXValueIndexed = true,
                ChartType = SeriesChartType.FastLine
            };

            m_RasterChart.Series.Add(cSeries);
            
            // The maximum must be positive and the minimum above -100. Otherwise the catch below
            // shows the message and the chart is left unchanged.
            double dMax = (double)AnGdalNet.AnGdalNet.DataSetGetMax(file, AnGdalNet.GBand.One);
            if(dMax <= 0)
                throw new System.Exception("Error on get Max index value");
            double dMin = (double)AnGdalNet.AnGdalNet.DataSetGetMin(file, AnGdalNet.GBand.One);
            if(dMin <= -100)
                throw new System.Exception("Error on get Min index value");

            m_cLabelMin.Text = Math.Round(dMin,1).ToString();
            m_clabelMax.Text = Math.Round(dMax,1).ToString();
            // Each of the 5120 bins spans an equal slice of the range. For min -1 and max 1, the
            // width is 2/5120 = 0.000390625, so bin 2560 sits at x = 0.0 after rounding to one
            // decimal.
            double dLen = (dMax - dMin) / lHistogram.Length;
            double dValue = dMin;
            for (int i = 0; i < lHistogram.Length; i++)
            {
                double dTemp = Math.Round(dValue, 1);
                // Only every fourth bin with a non-zero count is plotted. Empty bins and the three
                // bins between samples are skipped.
                if (lHistogram[i] > 0 && i%4 == 0)
                    cSeries.Points.AddXY(dTemp, lHistogram[i]);
                dValue += dLen;
            }
            var myFont = new Font("Microsoft Sans Serif", 12, GraphicsUnit.Display);
            m_RasterChart.ChartAreas[0].BackColor = Color.Transparent;
            m_RasterChart.ChartAreas[0].AxisX.TitleFont = myFont;
            m_RasterChart.ChartAreas[0].AxisX.Title = "NDVI index values";
            m_RasterChart.ChartAreas[0].AxisY.TitleFont = myFont;
            m_RasterChart.ChartAreas[0].AxisY.Title = "Frequency";

            // Create a legend.
            m_RasterChart.Series[0].Legend = "Legend1";
            m_RasterChart.Legends[0].Enabled = true;
            m_RasterChart.Legends["Legend1"].BackColor = Color.Transparent;
            m_RasterChart.Legends["Legend1"].DockedToChartArea = m_RasterChart.ChartAreas[0].Name;
            m_RasterChart.Legends["Legend1"].Docking = Docking.Bottom;
            m_RasterChart.Legends["Legend1"].Alignment = StringAlignment.Center;
            m_RasterChart.Series[0].IsVisibleInLegend = true;
            m_RasterChart.Invalidate();
            // Swaps to the chart layout; Return reverses this.
            m_grpMainMenu.Visible = false;
            m_grpSecondMenu.Visible = true;
            Size = new Size(1230, 768);
        }
        catch (System.Exception ex)
        {
            MessageBox.Show(ex.Message);
        }
    }

    private void m_btnImportHistogram_Click(object sender, EventArgs e)
    {
        ImportHistogramAsImage();
    }

    private void ImportHistogramAsImage()
    {
        try
        {
            string filename = AnpPromptMng.GetImageFileName(AnpPromptMng.GetIRReflectanceMap(), 0);
            // Backgrounds are made opaque light gray only for the saved PNG, then set back to
            // transparent for the on-screen chart.
            m_RasterChart.ChartAreas[0].BackColor = Color.LightGray;
            m_RasterChart.BackColor = Color.LightGray;
            m_RasterChart.Legends["Legend1"].BackColor = Color.LightGray;
            m_RasterChart.SaveImage(filename,ChartImageFormat.Png);
            m_RasterChart.BackColor = Color.Transparent;
            m_RasterChart.ChartAreas[0].BackColor = Color.Transparent;
            m_RasterChart.Legends["Legend1"].BackColor = Color.Transparent;
            string sImgName = string.Empty;
            // On failure, the name returned by ImageImport becomes the message shown by the catch.
            if(AnpPromptMng.ImageImport(filename, out sImgName, 0.0) != AnpCommon.Status.Ok)
                throw new System.Exception(sImgName);
        }
        catch (System.Exception er)
        {
            // Restores transparency here too, because an exception may leave the gray export
            // colours in place.
            m_RasterChart.BackColor = Color.Transparent;
            m_RasterChart.ChartAreas[0].BackColor = Color.Transparent;
            m_RasterChart.Legends["Legend1"].BackColor = Color.Transparent;
            MessageBox.Show(er.Message);
        }
    }

    private void m_buttonReturn_Click(object sender, EventArgs e)
    {
        // Back to the compact size, with the main buttons shown again.
        Size = new Size(223, MAX_H_SIZE);
        m_grpSecondMenu.Visible = false;
        m_grpMainMenu.Visible = true;
    }

    private void m_btnIsothermal_Click(object sender, EventArgs e)
    {
        AnpPromptMng.IsothermalProcess(AnpPromptMng.ANP_AGROSENSE_SCOPE);
        Hide();
    }

    private void m_btnContours_Click(object sender, EventArgs e)
    {
        StartGsTools();
    }
    
    private void StartGsTools()
    {
        try
        {
            if (!GsToolsFindContours()) 
                return;
            // Reached only after contours were drawn; any failure lands in the catch and is shown
            // in a WPF message box.
            DialogResult = DialogResult.OK;
            Close();
        }
        catch (System.Exception er)
        {
            ShowError();
            void ShowError() => System.Windows.MessageBox.Show(er.Message, @"Analist Gis", MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
    
    /// <summary>
    /// Returns true or throws; the tool's output path is handed on to DrawContours.
    /// </summary>
    private bool GsToolsFindContours()
    {
        try
        {
            var img = AnpPromptMng.DoSelectRaster();
            if (img == null)
                throw new System.Exception("No image selected.");
            // Path.GetTempFileName creates an empty temp file. The tool is given that name with
            // ".gst" appended, as a separate output path.
            string geospatialFile = Path.GetTempFileName() + ".gst";
            var proc = new Process();
            proc.StartInfo.FileName = AnpCommon.AnGeoSpatialTool;
            proc.StartInfo.ArgumentList.Add(img.Path);
            proc.StartInfo.ArgumentList.Add(geospatialFile);
            proc.Start();

            // Polls until the tool exits. It sleeps one second only when the clock's current
            // second is a multiple of five, and otherwise checks again at once.
            while (!proc.HasExited)
            {
                if (DateTime.Now.Second%5 == 0)
                    Thread.Sleep(1000);
            }

            if (!DrawContours(img, geospatialFile))
                throw new System.Exception("Error on draw contours.");

            return true;
        }
        catch (System.Exception er)
        {
            throw er;
        }
    }

    /// <summary>
    /// The XML gives the path of a text file of pixel-coordinate polygons and a contour colour.
    /// Each polygon is mapped into the image's drawing extents and added, filtered by any existing
    /// polylines over the image.
    /// </summary>
    private static bool DrawContours(RasterImage cImage, string csGeospatialFile)
    {
        try
        {
            var sFile = string.Empty;
            if(string.IsNullOrEmpty(csGeospatialFile))
                throw new System.Exception("Error on read contours.");
            XmlDocument cDoc = new XmlDocument();
            cDoc.Load(csGeospatialFile);
            // The XPaths must match the tool's XML exactly; a missing node makes SelectSingleNode
            // return null and the InnerText access throws.
            sFile = cDoc.DocumentElement.SelectSingleNode("/GeoSpatialTools/FindContoursFile").InnerText;
            string sColor = cDoc.DocumentElement.SelectSingleNode("/GeoSpatialTools/ColorCotour").InnerText;
            Color cColor = Color.White;
            // An integer colour is read as ARGB. A non-numeric or missing value leaves the
            // contours white.
            if(int.TryParse(sColor, out int iColor))
                cColor = Color.FromArgb(iColor);
            
            Point3d ptMax = cImage.Bounds.Value.MaxPoint;
            Point3d ptMin = cImage.Bounds.Value.MinPoint;

            // Top-left corner of the image bounds. Pixel rows are counted downward from it.
            Point3d ptMaxX = new Point3d(ptMin.X, ptMax.Y, 0);
            double dLenX = cImage.Width / cImage.ImageWidth;
            double dLenY = cImage.Height / cImage.ImageHeight;

            // Image bounds as a rectangle, corners in order min, lower right, max, upper left,
            // used to gather existing polylines over the image.
            List<Point3d> ptVertRect = new List<Point3d>
            {
                ptMin
            };
            Point3d pTemp = new Point3d(ptMax.X, ptMin.Y, 0);
            ptVertRect.Add(pTemp);
            ptVertRect.Add(ptMax);
            pTemp = new Point3d(ptMin.X, ptMax.Y, 0);
            ptVertRect.Add(pTemp);
            // Everything from here runs in one transaction. The catch rolls it back and finally
            // stops it on every exit, including the false return.
            AnpTransactionMng.StartTransaction();
            // Contours go on the image's layer name plus "_CNT". The layer is created, modified
            // with the contour colour, then ClearTr is called on it before drawing.
            string sLayer = cImage.Layer + "_CNT";
            var cType = Autodesk.AutoCAD.Colors.Color.FromColor(cColor);
            AnpLayerMng.CreateTransaction(sLayer,true, cType, false, out var emId);
            AnpLayerMng.ModifyTransaction(sLayer, false, false, cType, false);
            AnpLayerMng.ClearTr(sLayer, true);
            List<AnpLayer> cLayers = new List<AnpLayer>();
            cLayers.Add(new AnpLayer(sLayer,emId));

            // get all P objects inside area
            List<ObjectId> lIds = AnpPromptMng.GetObjectsFromPolygonEX(ptVertRect,"LWPOLYLINE,POLYLINE,SPLINE", "");
            int iCount = 0;

            List<List<Point3d>> lPoints = new List<List<Point3d>>();
            using (FileStream fs = File.OpenRead(sFile))
            {
                using (StreamReader  sr = new StreamReader(fs, System.Text.Encoding.UTF8))
                {
                    string sLine;
                    List<Point3d> lTmp = new List<Point3d>();
                    while ((sLine = sr.ReadLine()) != null)
                    {
                        // A line starting with "P" starts a new polygon. "P1" adds nothing because
                        // no points precede it; later markers store the points gathered so far.
                        if (sLine.StartsWith("P"))
                        {
                            if(sLine != "P1")
                                lPoints.Add(lTmp);
                            lTmp = new List<Point3d>();
                            continue;
                        }
                        var asCoord = sLine.Split(' ');
                        // Each point line is "x y" in pixels. A value that fails to parse becomes
                        // 0.
                        double.TryParse(asCoord[0], out double dx);
                        double.TryParse(asCoord[1], out double dy);
                        // For width 100 units over 1000 pixels and height 200 over 2000, pixel
                        // (50, 20) with bounds (0,0)-(100,200) maps to (5, 198).
                        Point3d ptNew = new Point3d(dx * dLenX + ptMaxX.X, ptMaxX.Y - dy * dLenY, 0);
                        lTmp.Add(ptNew);
                    }
                    // The last polygon has no trailing marker, so it is stored after the loop.
                    lPoints.Add(lTmp);
                }
            }

            
            if(lPoints.Count <= 0)
                return false;
            iCount = 0;
            if (lIds.Count > 0)
            {
                // With polylines present, a contour is kept only if its centre lies inside one. A
                // contour inside several of them is added once per polyline.
                foreach (var id in lIds)
                {
                    var ptPoly = AnpPolylineMng.GetPointsFromPolyline(id);
                    foreach (var vP in lPoints)
                    {
                        var poly = AnpPolylineMng.CreatePolyFromArrays(vP, sLayer, true);
                        var ptCenter = AnpPolylineMng.GetCenterFromEnt(poly);
                        if (!AnpUtil.PointInPolygonEx(ptCenter, ptPoly)) continue;
                        AnpPromptMng.TransacAddEntity(poly);
                        AnpPromptMng.InsertPointTransaction(ptCenter, sLayer, out _, cType.ColorIndex);
                        iCount++;
                    }
                }
            }
            else
            {
                iCount = 0; 
                // With no polylines over the image, every contour is added with its centre point.
                foreach (var vP in lPoints)
                {
                    var poly = AnpPolylineMng.CreatePolyFromArrays(vP, sLayer, true);
                    var ptCenter = AnpPolylineMng.GetCenterFromEnt(poly);
                    AnpPromptMng.TransacAddEntity(poly);
                    AnpPromptMng.InsertPointTransaction(ptCenter, sLayer, out _, cType.ColorIndex);
                    iCount++;
                }
            }

            // The "CONTOURS" model is created only once, linked to this run's contour layer.
            if (!AnpModelMng.ExistModel("CONTOURS"))
            {
                AnpModelMng.CreateModelTransaction("CONTOURS",cLayers);
            }
            
            // Temp files are deleted only on success; after an exception they stay on disk.
            File.Delete(sFile);
            File.Delete(csGeospatialFile);
            AnpPromptMng.WriteMessage(iCount + " Contours were found\n");
            // Refreshes the palette's model tree so a newly created model appears.
            Program.MainPalette.InitializeModelsNode();
            return true;
        }
        catch (System.Exception er)
        {
            AnpTransactionMng.RollbackTransaction();
            throw er;
        }
        finally
        {
            AnpTransactionMng.StopTransaction();
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds both layouts at design size. The second menu starts hidden and the chart setup calls
    /// go through CAnpInfraProToolsDlg.ChartSetup.
    /// </summary>
    private void InitializeComponent()
    {
        System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea1 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
        System.Windows.Forms.DataVisualization.Charting.Legend legend1 = new System.Windows.Forms.DataVisualization.Charting.Legend();
        System.Windows.Forms.DataVisualization.Charting.Series series1 = new System.Windows.Forms.DataVisualization.Charting.Series();
        this.m_grpMainMenu = new System.Windows.Forms.GroupBox();
        this.m_btnContours = new System.Windows.Forms.Button();
        this.m_btnIsothermal = new System.Windows.Forms.Button();
        this.m_btnMeasure = new System.Windows.Forms.Button();
        this.m_btnFindDiff = new System.Windows.Forms.Button();
        this.m_buttonHistogram = new System.Windows.Forms.Button();
        this.m_buttonCancel = new System.Windows.Forms.Button();
        this.m_grpSecondMenu = new System.Windows.Forms.GroupBox();
        this.m_btnImportHistogram = new System.Windows.Forms.Button();
        this.m_buttonReturn = new System.Windows.Forms.Button();
        this.label3 = new System.Windows.Forms.Label();
        this.m_RasterChart = new System.Windows.Forms.DataVisualization.Charting.Chart();
        this.m_clabelMax = new System.Windows.Forms.Label();
        this.m_cLabelMin = new System.Windows.Forms.Label();
        this.label2 = new System.Windows.Forms.Label();
        this.label1 = new System.Windows.Forms.Label();
        this.m_grpMainMenu.SuspendLayout();
        this.m_grpSecondMenu.SuspendLayout();
        InfraPro.CAnpInfraProToolsDlg.ChartSetup(() => ((System.ComponentModel.ISupportInitialize)(this.m_RasterChart)).BeginInit());
        this.SuspendLayout();
        // 
        // m_grpMainMenu
        // 
        this.m_grpMainMenu.Controls.Add(this.m_btnContours);
        this.m_grpMainMenu.Controls.Add(this.m_btnIsothermal);
        this.m_grpMainMenu.Controls.Add(this.m_btnMeasure);
        this.m_grpMainMenu.Controls.Add(this.m_btnFindDiff);
        this.m_grpMainMenu.Controls.Add(this.m_buttonHistogram);
        this.m_grpMainMenu.Controls.Add(this.m_buttonCancel);
        this.m_grpMainMenu.Location = new System.Drawing.Point(12, 12);
        this.m_grpMainMenu.Name = "m_grpMainMenu";
        this.m_grpMainMenu.Size = new System.Drawing.Size(183, 406);
        this.m_grpMainMenu.TabIndex = 12;
        this.m_grpMainMenu.TabStop = false;
        // 
        // m_btnContours
        // 
        this.m_btnContours.BackColor = System.Drawing.SystemColors.Control;
        this.m_btnContours.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.m_btnContours.ForeColor = System.Drawing.SystemColors.ControlText;
        this.m_btnContours.Image = global::ZenriTra.Properties.AnpCustomResource.contorni_321;
        this.m_btnContours.Location = new System.Drawing.Point(6, 19);
        this.m_btnContours.Name = "m_btnContours";
        this.m_btnContours.Size = new System.Drawing.Size(171, 50);
        this.m_btnContours.TabIndex = 7;
        this.m_btnContours.Text = "Contours";
        this.m_btnContours.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        this.m_btnContours.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
        this.m_btnContours.UseVisualStyleBackColor = false;
        this.m_btnContours.Click += new System.EventHandler(this.m_btnContours_Click);
        // 
        // m_btnIsothermal
        // 
        this.m_btnIsothermal.BackColor = System.Drawing.SystemColors.Control;
        this.m_btnIsothermal.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.m_btnIsothermal.ForeColor = System.Drawing.SystemColors.ControlText;
        this.m_btnIsothermal.Image = global::ZenriTra.Properties.AnpCustomResource.analisi_321;
        this.m_btnIsothermal.Location = new System.Drawing.Point(6, 243);
        this.m_btnIsothermal.Name = "m_btnIsothermal";
        this.m_btnIsothermal.Size = new System.Drawing.Size(171, 50);
        this.m_btnIsothermal.TabIndex = 6;
        this.m_btnIsothermal.Text = "Index Analysis";
        this.m_btnIsothermal.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        this.m_btnIsothermal.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
        this.m_btnIsothermal.UseVisualStyleBackColor = false;
        this.m_btnIsothermal.Click += new System.EventHandler(this.m_btnIsothermal_Click);
        // 
        // m_btnMeasure
        // 
        this.m_btnMeasure.BackColor = System.Drawing.SystemColors.Control;
        this.m_btnMeasure.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.m_btnMeasure.ForeColor = System.Drawing.SystemColors.ControlText;
        this.m_btnMeasure.Image = global::ZenriTra.Properties.AnpCustomResource.misura_321;
        this.m_btnMeasure.Location = new System.Drawing.Point(6, 131);
        this.m_btnMeasure.Name = "m_btnMeasure";
        this.m_btnMeasure.Size = new System.Drawing.Size(171, 50);
        this.m_btnMeasure.TabIndex = 5;
        this.m_btnMeasure.Text = "Measure";
        this.m_btnMeasure.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        this.m_btnMeasure.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
        this.m_btnMeasure.UseVisualStyleBackColor = false;
        this.m_btnMeasure.Click += new System.EventHandler(this.m_btnMeasure_Click);
        // 
        // m_btnFindDiff
        // 
        this.m_btnFindDiff.BackColor = System.Drawing.SystemColors.Control;
        this.m_btnFindDiff.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.m_btnFindDiff.ForeColor = System.Drawing.SystemColors.ControlText;
        this.m_btnFindDiff.Image = global::ZenriTra.Properties.AnpCustomResource.differenze_321;
        this.m_btnFindDiff.Location = new System.Drawing.Point(6, 75);
        this.m_btnFindDiff.Name = "m_btnFindDiff";
        this.m_btnFindDiff.Size = new System.Drawing.Size(171, 50);
        this.m_btnFindDiff.TabIndex = 4;
        this.m_btnFindDiff.Text = "Find Differences";
        this.m_btnFindDiff.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        this.m_btnFindDiff.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
        this.m_btnFindDiff.UseVisualStyleBackColor = false;
        this.m_btnFindDiff.Click += new System.EventHandler(this.m_btnFindDiff_Click);
        // 
        // m_buttonHistogram
        // 
        this.m_buttonHistogram.BackColor = System.Drawing.SystemColors.Control;
        this.m_buttonHistogram.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.m_buttonHistogram.ForeColor = System.Drawing.SystemColors.ControlText;
        this.m_buttonHistogram.Image = global::ZenriTra.Properties.AnpCustomResource.istogramma_321;
        this.m_buttonHistogram.Location = new System.Drawing.Point(6, 187);
        this.m_buttonHistogram.Name = "m_buttonHistogram";
        this.m_buttonHistogram.Size = new System.Drawing.Size(171, 50);
        this.m_buttonHistogram.TabIndex = 3;
        this.m_buttonHistogram.Text = "NDVI Histogram";
        this.m_buttonHistogram.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        this.m_buttonHistogram.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
        this.m_buttonHistogram.UseVisualStyleBackColor = false;
        this.m_buttonHistogram.Click += new System.EventHandler(this.m_buttonHistogram_Click);
        // 
        // m_buttonCancel
        // 
        this.m_buttonCancel.BackColor = System.Drawing.SystemColors.Control;
        this.m_buttonCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.m_buttonCancel.ForeColor = System.Drawing.SystemColors.ControlText;
        this.m_buttonCancel.Image = global::ZenriTra.Properties.AnpCustomResource.annulla_321;
        this.m_buttonCancel.Location = new System.Drawing.Point(6, 347);
        this.m_buttonCancel.Name = "m_buttonCancel";
        this.m_buttonCancel.Size = new System.Drawing.Size(171, 50);
        this.m_buttonCancel.TabIndex = 2;
        this.m_buttonCancel.Text = "Close";
        this.m_buttonCancel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        this.m_buttonCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
        this.m_buttonCancel.UseVisualStyleBackColor = false;
        this.m_buttonCancel.Click += new System.EventHandler(this.m_buttonCancel_Click);
        // 
        // m_grpSecondMenu
        // 
        this.m_grpSecondMenu.Controls.Add(this.m_btnImportHistogram);
        this.m_grpSecondMenu.Controls.Add(this.m_buttonReturn);
        this.m_grpSecondMenu.Location = new System.Drawing.Point(12, 424);
        this.m_grpSecondMenu.Name = "m_grpSecondMenu";
        this.m_grpSecondMenu.Size = new System.Drawing.Size(183, 139);
        this.m_grpSecondMenu.TabIndex = 15;
        this.m_grpSecondMenu.TabStop = false;
        this.m_grpSecondMenu.Visible = false;
        // 
        // m_btnImportHistogram
        // 
        this.m_btnImportHistogram.BackColor = System.Drawing.SystemColors.Control;
        this.m_btnImportHistogram.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.m_btnImportHistogram.ForeColor = System.Drawing.SystemColors.ControlText;
        this.m_btnImportHistogram.Image = global::ZenriTra.Properties.AnpCustomResource.add_immagine_321;
        this.m_btnImportHistogram.Location = new System.Drawing.Point(6, 21);
        this.m_btnImportHistogram.Name = "m_btnImportHistogram";
        this.m_btnImportHistogram.Size = new System.Drawing.Size(171, 50);
        this.m_btnImportHistogram.TabIndex = 11;
        this.m_btnImportHistogram.Text = "Import as Image";
        this.m_btnImportHistogram.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        this.m_btnImportHistogram.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
        this.m_btnImportHistogram.UseCompatibleTextRendering = true;
        this.m_btnImportHistogram.UseVisualStyleBackColor = false;
        this.m_btnImportHistogram.Click += new System.EventHandler(this.m_btnImportHistogram_Click);
        // 
        // m_buttonReturn
        // 
        this.m_buttonReturn.BackColor = System.Drawing.SystemColors.Control;
        this.m_buttonReturn.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.m_buttonReturn.ForeColor = System.Drawing.SystemColors.ControlText;
        this.m_buttonReturn.Image = global::ZenriTra.Properties.AnpCustomResource.return_321;
        this.m_buttonReturn.Location = new System.Drawing.Point(6, 77);
        this.m_buttonReturn.Name = "m_buttonReturn";
        this.m_buttonReturn.Size = new System.Drawing.Size(171, 50);
        this.m_buttonReturn.TabIndex = 10;
        this.m_buttonReturn.Text = "Return";
        this.m_buttonReturn.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        this.m_buttonReturn.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
        this.m_buttonReturn.UseVisualStyleBackColor = false;
        this.m_buttonReturn.Click += new System.EventHandler(this.m_buttonReturn_Click);
        // 
        // label3
        // 
        this.label3.AutoSize = true;
        this.label3.Location = new System.Drawing.Point(648, 9);
        this.label3.Name = "label3";
        this.label3.Size = new System.Drawing.Size(88, 13);
        this.label3.TabIndex = 14;
        this.label3.Text = "Raster Histogram";
        // 
        // m_RasterChart
        // 
        this.m_RasterChart.BackColor = System.Drawing.Color.Transparent;
        this.m_RasterChart.BackImageTransparentColor = System.Drawing.Color.Transparent;
        this.m_RasterChart.BorderlineColor = System.Drawing.Color.Transparent;
        this.m_RasterChart.BorderlineWidth = 0;
        chartArea1.Name = "ChartArea1";
        InfraPro.CAnpInfraProToolsDlg.ChartSetup(() => this.m_RasterChart.ChartAreas.Add(chartArea1));
        legend1.Name = "Legend1";
        InfraPro.CAnpInfraProToolsDlg.ChartSetup(() => this.m_RasterChart.Legends.Add(legend1));
        this.m_RasterChart.Location = new System.Drawing.Point(201, 31);
        this.m_RasterChart.Name = "m_RasterChart";
        this.m_RasterChart.Palette = System.Windows.Forms.DataVisualization.Charting.ChartColorPalette.EarthTones;
        series1.ChartArea = "ChartArea1";
        series1.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.FastLine;
        series1.Legend = "Legend1";
        series1.Name = "Series1";
        InfraPro.CAnpInfraProToolsDlg.ChartSetup(() => this.m_RasterChart.Series.Add(series1));
        this.m_RasterChart.Size = new System.Drawing.Size(987, 532);
        this.m_RasterChart.TabIndex = 13;
        this.m_RasterChart.Text = "Raster Histogram";
        // 
        // m_clabelMax
        // 
        this.m_clabelMax.AutoSize = true;
        this.m_clabelMax.Location = new System.Drawing.Point(758, 566);
        this.m_clabelMax.Name = "m_clabelMax";
        this.m_clabelMax.Size = new System.Drawing.Size(0, 13);
        this.m_clabelMax.TabIndex = 15;
        // 
        // m_cLabelMin
        // 
        this.m_cLabelMin.AutoSize = true;
        this.m_cLabelMin.Location = new System.Drawing.Point(624, 566);
        this.m_cLabelMin.Name = "m_cLabelMin";
        this.m_cLabelMin.Size = new System.Drawing.Size(0, 13);
        this.m_cLabelMin.TabIndex = 14;
        // 
        // label2
        // 
        this.label2.AutoSize = true;
        this.label2.Location = new System.Drawing.Point(719, 566);
        this.label2.Name = "label2";
        this.label2.Size = new System.Drawing.Size(27, 13);
        this.label2.TabIndex = 13;
        this.label2.Text = "Max";
        // 
        // label1
        // 
        this.label1.AutoSize = true;
        this.label1.Location = new System.Drawing.Point(589, 566);
        this.label1.Name = "label1";
        this.label1.Size = new System.Drawing.Size(24, 13);
        this.label1.TabIndex = 12;
        this.label1.Text = "Min";
        // 
        // AnpAgroImageToolsDlg
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(1214, 603);
        this.ControlBox = false;
        this.Controls.Add(this.m_clabelMax);
        this.Controls.Add(this.m_grpSecondMenu);
        this.Controls.Add(this.m_cLabelMin);
        this.Controls.Add(this.label3);
        this.Controls.Add(this.label2);
        this.Controls.Add(this.label1);
        this.Controls.Add(this.m_RasterChart);
        this.Controls.Add(this.m_grpMainMenu);
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "AnpAgroImageToolsDlg";
        this.ShowIcon = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Text = "Agro-Tools";
        this.m_grpMainMenu.ResumeLayout(false);
        this.m_grpSecondMenu.ResumeLayout(false);
        InfraPro.CAnpInfraProToolsDlg.ChartSetup(() => ((System.ComponentModel.ISupportInitialize)(this.m_RasterChart)).EndInit());
        this.ResumeLayout(false);
        this.PerformLayout();

    }
}
