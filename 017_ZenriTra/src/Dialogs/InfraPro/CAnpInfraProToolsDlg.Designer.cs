namespace ZenriTra.Dialogs.InfraPro
{
    partial class CAnpInfraProToolsDlg
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CAnpInfraProToolsDlg));
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea1 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.Legend legend1 = new System.Windows.Forms.DataVisualization.Charting.Legend();
            System.Windows.Forms.DataVisualization.Charting.Series series1 = new System.Windows.Forms.DataVisualization.Charting.Series();
            this.m_buttonSampleIR = new System.Windows.Forms.Button();
            this.m_buttonReport = new System.Windows.Forms.Button();
            this.m_buttonCancel = new System.Windows.Forms.Button();
            this.m_buttonHistogram = new System.Windows.Forms.Button();
            this.m_RasterChart = new System.Windows.Forms.DataVisualization.Charting.Chart();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.m_cLabelMin = new System.Windows.Forms.Label();
            this.m_clabelMax = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.m_buttonReturn = new System.Windows.Forms.Button();
            this.m_grpMainMenu = new System.Windows.Forms.GroupBox();
            this.m_btnEditHotspot = new System.Windows.Forms.Button();
            this.m_buttonClassifyRep = new System.Windows.Forms.Button();
            this.m_buttonClassify = new System.Windows.Forms.Button();
            this.m_btnIsothermal = new System.Windows.Forms.Button();
            this.m_btnAutoSample = new System.Windows.Forms.Button();
            this.m_btnMeasure = new System.Windows.Forms.Button();
            this.m_grpSecondMenu = new System.Windows.Forms.GroupBox();
            this.m_btnImportHistogram = new System.Windows.Forms.Button();
            ChartSetup(() => ((System.ComponentModel.ISupportInitialize)(this.m_RasterChart)).BeginInit());
            this.m_grpMainMenu.SuspendLayout();
            this.m_grpSecondMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_buttonSampleIR
            // 
            resources.ApplyResources(this.m_buttonSampleIR, "m_buttonSampleIR");
            this.m_buttonSampleIR.BackColor = System.Drawing.SystemColors.MenuHighlight;
            this.m_buttonSampleIR.ForeColor = System.Drawing.Color.White;
            this.m_buttonSampleIR.Name = "m_buttonSampleIR";
            this.m_buttonSampleIR.UseVisualStyleBackColor = false;
            this.m_buttonSampleIR.Click += new System.EventHandler(this.m_buttonSampleIR_Click);
            // 
            // m_buttonReport
            // 
            resources.ApplyResources(this.m_buttonReport, "m_buttonReport");
            this.m_buttonReport.BackColor = System.Drawing.Color.Green;
            this.m_buttonReport.ForeColor = System.Drawing.Color.White;
            this.m_buttonReport.Name = "m_buttonReport";
            this.m_buttonReport.UseVisualStyleBackColor = false;
            this.m_buttonReport.Click += new System.EventHandler(this.m_buttonReport_Click);
            // 
            // m_buttonCancel
            // 
            resources.ApplyResources(this.m_buttonCancel, "m_buttonCancel");
            this.m_buttonCancel.BackColor = System.Drawing.Color.DimGray;
            this.m_buttonCancel.ForeColor = System.Drawing.Color.White;
            this.m_buttonCancel.Name = "m_buttonCancel";
            this.m_buttonCancel.UseVisualStyleBackColor = false;
            this.m_buttonCancel.Click += new System.EventHandler(this.m_buttonCancel_Click);
            // 
            // m_buttonHistogram
            // 
            resources.ApplyResources(this.m_buttonHistogram, "m_buttonHistogram");
            this.m_buttonHistogram.BackColor = System.Drawing.Color.Gold;
            this.m_buttonHistogram.ForeColor = System.Drawing.Color.White;
            this.m_buttonHistogram.Name = "m_buttonHistogram";
            this.m_buttonHistogram.UseVisualStyleBackColor = false;
            this.m_buttonHistogram.Click += new System.EventHandler(this.m_buttonHistogram_Click);
            // 
            // m_RasterChart
            // 
            resources.ApplyResources(this.m_RasterChart, "m_RasterChart");
            this.m_RasterChart.BackColor = System.Drawing.Color.Transparent;
            this.m_RasterChart.BackImageTransparentColor = System.Drawing.Color.Transparent;
            this.m_RasterChart.BorderlineColor = System.Drawing.Color.Transparent;
            this.m_RasterChart.BorderlineWidth = 0;
            chartArea1.Name = "ChartArea1";
            ChartSetup(() => this.m_RasterChart.ChartAreas.Add(chartArea1));
            legend1.Name = "Legend1";
            ChartSetup(() => this.m_RasterChart.Legends.Add(legend1));
            this.m_RasterChart.Name = "m_RasterChart";
            series1.ChartArea = "ChartArea1";
            series1.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.FastLine;
            series1.Legend = "Legend1";
            series1.Name = "Series1";
            ChartSetup(() => this.m_RasterChart.Series.Add(series1));
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // m_cLabelMin
            // 
            resources.ApplyResources(this.m_cLabelMin, "m_cLabelMin");
            this.m_cLabelMin.Name = "m_cLabelMin";
            // 
            // m_clabelMax
            // 
            resources.ApplyResources(this.m_clabelMax, "m_clabelMax");
            this.m_clabelMax.Name = "m_clabelMax";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // m_buttonReturn
            // 
            resources.ApplyResources(this.m_buttonReturn, "m_buttonReturn");
            this.m_buttonReturn.BackColor = System.Drawing.SystemColors.MenuHighlight;
            this.m_buttonReturn.ForeColor = System.Drawing.Color.White;
            this.m_buttonReturn.Name = "m_buttonReturn";
            this.m_buttonReturn.UseVisualStyleBackColor = false;
            this.m_buttonReturn.Click += new System.EventHandler(this.m_buttonReturn_Click);
            // 
            // m_grpMainMenu
            // 
            resources.ApplyResources(this.m_grpMainMenu, "m_grpMainMenu");
            this.m_grpMainMenu.Controls.Add(this.m_btnEditHotspot);
            this.m_grpMainMenu.Controls.Add(this.m_buttonClassifyRep);
            this.m_grpMainMenu.Controls.Add(this.m_buttonClassify);
            this.m_grpMainMenu.Controls.Add(this.m_btnIsothermal);
            this.m_grpMainMenu.Controls.Add(this.m_btnAutoSample);
            this.m_grpMainMenu.Controls.Add(this.m_btnMeasure);
            this.m_grpMainMenu.Controls.Add(this.m_buttonSampleIR);
            this.m_grpMainMenu.Controls.Add(this.m_buttonReport);
            this.m_grpMainMenu.Controls.Add(this.m_buttonHistogram);
            this.m_grpMainMenu.Controls.Add(this.m_buttonCancel);
            this.m_grpMainMenu.Name = "m_grpMainMenu";
            this.m_grpMainMenu.TabStop = false;
            // 
            // m_btnEditHotspot
            // 
            resources.ApplyResources(this.m_btnEditHotspot, "m_btnEditHotspot");
            this.m_btnEditHotspot.BackColor = System.Drawing.Color.Orange;
            this.m_btnEditHotspot.ForeColor = System.Drawing.Color.White;
            this.m_btnEditHotspot.Name = "m_btnEditHotspot";
            this.m_btnEditHotspot.UseVisualStyleBackColor = false;
            this.m_btnEditHotspot.Click += new System.EventHandler(this.m_btnEditHotspot_Click);
            // 
            // m_buttonClassifyRep
            // 
            resources.ApplyResources(this.m_buttonClassifyRep, "m_buttonClassifyRep");
            this.m_buttonClassifyRep.BackColor = System.Drawing.Color.Green;
            this.m_buttonClassifyRep.ForeColor = System.Drawing.Color.White;
            this.m_buttonClassifyRep.Name = "m_buttonClassifyRep";
            this.m_buttonClassifyRep.UseVisualStyleBackColor = false;
            this.m_buttonClassifyRep.Click += new System.EventHandler(this.m_buttonClassifyRep_Click);
            // 
            // m_buttonClassify
            // 
            resources.ApplyResources(this.m_buttonClassify, "m_buttonClassify");
            this.m_buttonClassify.BackColor = System.Drawing.Color.Green;
            this.m_buttonClassify.ForeColor = System.Drawing.Color.White;
            this.m_buttonClassify.Name = "m_buttonClassify";
            this.m_buttonClassify.UseVisualStyleBackColor = false;
            this.m_buttonClassify.Click += new System.EventHandler(this.m_buttonClassify_Click);
            // 
            // m_btnIsothermal
            // 
            resources.ApplyResources(this.m_btnIsothermal, "m_btnIsothermal");
            this.m_btnIsothermal.BackColor = System.Drawing.Color.Red;
            this.m_btnIsothermal.ForeColor = System.Drawing.Color.White;
            this.m_btnIsothermal.Name = "m_btnIsothermal";
            this.m_btnIsothermal.UseVisualStyleBackColor = false;
            this.m_btnIsothermal.Click += new System.EventHandler(this.m_btnIsothermal_Click);
            // 
            // m_btnAutoSample
            // 
            resources.ApplyResources(this.m_btnAutoSample, "m_btnAutoSample");
            this.m_btnAutoSample.BackColor = System.Drawing.Color.Orange;
            this.m_btnAutoSample.ForeColor = System.Drawing.Color.White;
            this.m_btnAutoSample.Name = "m_btnAutoSample";
            this.m_btnAutoSample.UseVisualStyleBackColor = false;
            this.m_btnAutoSample.Click += new System.EventHandler(this.m_btnAutoSample_Click);
            // 
            // m_btnMeasure
            // 
            resources.ApplyResources(this.m_btnMeasure, "m_btnMeasure");
            this.m_btnMeasure.BackColor = System.Drawing.Color.Purple;
            this.m_btnMeasure.ForeColor = System.Drawing.Color.White;
            this.m_btnMeasure.Name = "m_btnMeasure";
            this.m_btnMeasure.UseVisualStyleBackColor = false;
            this.m_btnMeasure.Click += new System.EventHandler(this.m_btnMeasure_Click);
            // 
            // m_grpSecondMenu
            // 
            resources.ApplyResources(this.m_grpSecondMenu, "m_grpSecondMenu");
            this.m_grpSecondMenu.Controls.Add(this.m_btnImportHistogram);
            this.m_grpSecondMenu.Controls.Add(this.m_buttonReturn);
            this.m_grpSecondMenu.Name = "m_grpSecondMenu";
            this.m_grpSecondMenu.TabStop = false;
            // 
            // m_btnImportHistogram
            // 
            resources.ApplyResources(this.m_btnImportHistogram, "m_btnImportHistogram");
            this.m_btnImportHistogram.BackColor = System.Drawing.SystemColors.Desktop;
            this.m_btnImportHistogram.ForeColor = System.Drawing.Color.White;
            this.m_btnImportHistogram.Name = "m_btnImportHistogram";
            this.m_btnImportHistogram.UseCompatibleTextRendering = true;
            this.m_btnImportHistogram.UseVisualStyleBackColor = true;
            this.m_btnImportHistogram.Click += new System.EventHandler(this.m_btnImportHistogram_Click);
            // 
            // CAnpInfraProToolsDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ControlBox = false;
            this.Controls.Add(this.m_grpSecondMenu);
            this.Controls.Add(this.m_grpMainMenu);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.m_clabelMax);
            this.Controls.Add(this.m_cLabelMin);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_RasterChart);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CAnpInfraProToolsDlg";
            this.ShowIcon = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CAnpInfraProToolsDlg_FormClosing);
            ChartSetup(() => ((System.ComponentModel.ISupportInitialize)(this.m_RasterChart)).EndInit());
            this.m_grpMainMenu.ResumeLayout(false);
            this.m_grpSecondMenu.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button m_buttonSampleIR;
        private System.Windows.Forms.Button m_buttonReport;
        private System.Windows.Forms.Button m_buttonCancel;
        private System.Windows.Forms.Button m_buttonHistogram;
        private System.Windows.Forms.DataVisualization.Charting.Chart m_RasterChart;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label m_cLabelMin;
        private System.Windows.Forms.Label m_clabelMax;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button m_buttonReturn;
        private System.Windows.Forms.GroupBox m_grpMainMenu;
        private System.Windows.Forms.GroupBox m_grpSecondMenu;
        private System.Windows.Forms.Button m_btnImportHistogram;
        private System.Windows.Forms.Button m_btnMeasure;
        private System.Windows.Forms.Button m_btnAutoSample;
        private System.Windows.Forms.Button m_btnIsothermal;
        private System.Windows.Forms.Button m_buttonClassify;
        private System.Windows.Forms.Button m_buttonClassifyRep;
        private System.Windows.Forms.Button m_btnEditHotspot;
    }
}
