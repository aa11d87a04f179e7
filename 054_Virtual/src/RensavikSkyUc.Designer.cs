namespace Virtual
{
    partial class RensavikSkyUc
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RensavikSkyUc));
            this.panel5 = new System.Windows.Forms.Panel();
            this.label4 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.m_rbCirroFibr = new System.Windows.Forms.RadioButton();
            this.m_rbCirroCum = new System.Windows.Forms.RadioButton();
            this.label6 = new System.Windows.Forms.Label();
            this.m_ckCirroEnabled = new System.Windows.Forms.CheckBox();
            this.m_numStartusDens = new System.Windows.Forms.NumericUpDown();
            this.label7 = new System.Windows.Forms.Label();
            this.m_ckStratusEnabled = new System.Windows.Forms.CheckBox();
            this.m_numWindSpeed = new System.Windows.Forms.NumericUpDown();
            this.label8 = new System.Windows.Forms.Label();
            this.m_numWindDirect = new System.Windows.Forms.NumericUpDown();
            this.label9 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.m_cmbPrecType = new System.Windows.Forms.ComboBox();
            this.m_numPrecInt = new System.Windows.Forms.NumericUpDown();
            this.label12 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.panel6 = new System.Windows.Forms.Panel();
            this.m_numStartusAlt = new System.Windows.Forms.NumericUpDown();
            this.label13 = new System.Windows.Forms.Label();
            this.m_numCirroAlt = new System.Windows.Forms.NumericUpDown();
            this.label15 = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.panel9 = new System.Windows.Forms.Panel();
            this.m_rbCongestus = new System.Windows.Forms.RadioButton();
            this.m_rbCumuloni = new System.Windows.Forms.RadioButton();
            this.m_rbMediocris = new System.Windows.Forms.RadioButton();
            this.m_lblTipologia = new System.Windows.Forms.Label();
            this.label24 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.m_lblPercorsi = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.m_numCumDens = new System.Windows.Forms.NumericUpDown();
            this.m_ckCumEnabled = new System.Windows.Forms.CheckBox();
            this.m_numCumAlt = new System.Windows.Forms.NumericUpDown();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label14 = new System.Windows.Forms.Label();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.label23 = new System.Windows.Forms.Label();
            this.m_numLongitude = new System.Windows.Forms.NumericUpDown();
            this.label22 = new System.Windows.Forms.Label();
            this.m_numLatitude = new System.Windows.Forms.NumericUpDown();
            this.m_cmbTimeZone = new System.Windows.Forms.ComboBox();
            this.label21 = new System.Windows.Forms.Label();
            this.m_dtTime = new System.Windows.Forms.DateTimePicker();
            this.label20 = new System.Windows.Forms.Label();
            this.m_dtDate = new System.Windows.Forms.DateTimePicker();
            this.label19 = new System.Windows.Forms.Label();
            this.panel8 = new System.Windows.Forms.Panel();
            this.label18 = new System.Windows.Forms.Label();
            this.panel7 = new System.Windows.Forms.Panel();
            this.label17 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.m_numStartusDens)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numWindSpeed)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numWindDirect)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numPrecInt)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numStartusAlt)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numCirroAlt)).BeginInit();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.panel9.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numCumDens)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numCumAlt)).BeginInit();
            this.tabPage2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numLongitude)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numLatitude)).BeginInit();
            this.SuspendLayout();
            // 
            // panel5
            // 
            this.panel5.BackColor = System.Drawing.Color.Gainsboro;
            resources.ApplyResources(this.panel5, "panel5");
            this.panel5.Name = "panel5";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.ForeColor = System.Drawing.Color.DimGray;
            this.label4.Name = "label4";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = System.Drawing.Color.DimGray;
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.ForeColor = System.Drawing.Color.DimGray;
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.ForeColor = System.Drawing.Color.DimGray;
            this.label3.Name = "label3";
            // 
            // m_rbCirroFibr
            // 
            resources.ApplyResources(this.m_rbCirroFibr, "m_rbCirroFibr");
            this.m_rbCirroFibr.Name = "m_rbCirroFibr";
            this.m_rbCirroFibr.UseVisualStyleBackColor = true;
            // 
            // m_rbCirroCum
            // 
            resources.ApplyResources(this.m_rbCirroCum, "m_rbCirroCum");
            this.m_rbCirroCum.Checked = true;
            this.m_rbCirroCum.Name = "m_rbCirroCum";
            this.m_rbCirroCum.TabStop = true;
            this.m_rbCirroCum.UseVisualStyleBackColor = true;
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // m_ckCirroEnabled
            // 
            resources.ApplyResources(this.m_ckCirroEnabled, "m_ckCirroEnabled");
            this.m_ckCirroEnabled.Name = "m_ckCirroEnabled";
            this.m_ckCirroEnabled.UseVisualStyleBackColor = true;
            // 
            // m_numStartusDens
            // 
            resources.ApplyResources(this.m_numStartusDens, "m_numStartusDens");
            this.m_numStartusDens.Name = "m_numStartusDens";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // m_ckStratusEnabled
            // 
            resources.ApplyResources(this.m_ckStratusEnabled, "m_ckStratusEnabled");
            this.m_ckStratusEnabled.Name = "m_ckStratusEnabled";
            this.m_ckStratusEnabled.UseVisualStyleBackColor = true;
            // 
            // m_numWindSpeed
            // 
            this.m_numWindSpeed.DecimalPlaces = 2;
            resources.ApplyResources(this.m_numWindSpeed, "m_numWindSpeed");
            this.m_numWindSpeed.Name = "m_numWindSpeed";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // m_numWindDirect
            // 
            this.m_numWindDirect.DecimalPlaces = 2;
            resources.ApplyResources(this.m_numWindDirect, "m_numWindDirect");
            this.m_numWindDirect.Maximum = new decimal(new int[] {
            360,
            0,
            0,
            0});
            this.m_numWindDirect.Name = "m_numWindDirect";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.ForeColor = System.Drawing.Color.DimGray;
            this.label10.Name = "label10";
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // m_cmbPrecType
            // 
            this.m_cmbPrecType.FormattingEnabled = true;
            this.m_cmbPrecType.Items.AddRange(new object[] {
            resources.GetString("m_cmbPrecType.Items"),
            resources.GetString("m_cmbPrecType.Items1"),
            resources.GetString("m_cmbPrecType.Items2"),
            resources.GetString("m_cmbPrecType.Items3"),
            resources.GetString("m_cmbPrecType.Items4")});
            resources.ApplyResources(this.m_cmbPrecType, "m_cmbPrecType");
            this.m_cmbPrecType.Name = "m_cmbPrecType";
            // 
            // m_numPrecInt
            // 
            resources.ApplyResources(this.m_numPrecInt, "m_numPrecInt");
            this.m_numPrecInt.Maximum = new decimal(new int[] {
            30,
            0,
            0,
            0});
            this.m_numPrecInt.Name = "m_numPrecInt";
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.Gainsboro;
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.Gainsboro;
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // panel4
            // 
            this.panel4.BackColor = System.Drawing.Color.Gainsboro;
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.Name = "panel4";
            // 
            // panel6
            // 
            this.panel6.BackColor = System.Drawing.Color.Gainsboro;
            resources.ApplyResources(this.panel6, "panel6");
            this.panel6.Name = "panel6";
            // 
            // m_numStartusAlt
            // 
            this.m_numStartusAlt.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
            resources.ApplyResources(this.m_numStartusAlt, "m_numStartusAlt");
            this.m_numStartusAlt.Maximum = new decimal(new int[] {
            5000,
            0,
            0,
            0});
            this.m_numStartusAlt.Name = "m_numStartusAlt";
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            // 
            // m_numCirroAlt
            // 
            this.m_numCirroAlt.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
            resources.ApplyResources(this.m_numCirroAlt, "m_numCirroAlt");
            this.m_numCirroAlt.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.m_numCirroAlt.Name = "m_numCirroAlt";
            this.m_numCirroAlt.Value = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            this.label15.Name = "label15";
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.panel9);
            this.tabPage1.Controls.Add(this.label24);
            this.tabPage1.Controls.Add(this.label16);
            this.tabPage1.Controls.Add(this.m_lblPercorsi);
            this.tabPage1.Controls.Add(this.m_numStartusAlt);
            this.tabPage1.Controls.Add(this.m_numCirroAlt);
            this.tabPage1.Controls.Add(this.label13);
            this.tabPage1.Controls.Add(this.label15);
            this.tabPage1.Controls.Add(this.label5);
            this.tabPage1.Controls.Add(this.panel3);
            this.tabPage1.Controls.Add(this.m_numCumDens);
            this.tabPage1.Controls.Add(this.m_ckCumEnabled);
            this.tabPage1.Controls.Add(this.m_numCumAlt);
            this.tabPage1.Controls.Add(this.panel1);
            this.tabPage1.Controls.Add(this.label14);
            this.tabPage1.Controls.Add(this.panel2);
            this.tabPage1.Controls.Add(this.label1);
            this.tabPage1.Controls.Add(this.label6);
            this.tabPage1.Controls.Add(this.m_rbCirroCum);
            this.tabPage1.Controls.Add(this.m_rbCirroFibr);
            this.tabPage1.Controls.Add(this.m_ckStratusEnabled);
            this.tabPage1.Controls.Add(this.m_ckCirroEnabled);
            this.tabPage1.Controls.Add(this.m_numStartusDens);
            this.tabPage1.Controls.Add(this.label2);
            this.tabPage1.Controls.Add(this.label7);
            resources.ApplyResources(this.tabPage1, "tabPage1");
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // panel9
            // 
            this.panel9.Controls.Add(this.m_rbCongestus);
            this.panel9.Controls.Add(this.m_rbCumuloni);
            this.panel9.Controls.Add(this.m_rbMediocris);
            this.panel9.Controls.Add(this.m_lblTipologia);
            resources.ApplyResources(this.panel9, "panel9");
            this.panel9.Name = "panel9";
            // 
            // m_rbCongestus
            // 
            resources.ApplyResources(this.m_rbCongestus, "m_rbCongestus");
            this.m_rbCongestus.Checked = true;
            this.m_rbCongestus.Name = "m_rbCongestus";
            this.m_rbCongestus.TabStop = true;
            this.m_rbCongestus.UseVisualStyleBackColor = true;
            // 
            // m_rbCumuloni
            // 
            resources.ApplyResources(this.m_rbCumuloni, "m_rbCumuloni");
            this.m_rbCumuloni.Name = "m_rbCumuloni";
            this.m_rbCumuloni.UseVisualStyleBackColor = true;
            // 
            // m_rbMediocris
            // 
            resources.ApplyResources(this.m_rbMediocris, "m_rbMediocris");
            this.m_rbMediocris.Name = "m_rbMediocris";
            this.m_rbMediocris.UseVisualStyleBackColor = true;
            // 
            // m_lblTipologia
            // 
            resources.ApplyResources(this.m_lblTipologia, "m_lblTipologia");
            this.m_lblTipologia.Name = "m_lblTipologia";
            // 
            // label24
            // 
            resources.ApplyResources(this.label24, "label24");
            this.label24.Name = "label24";
            // 
            // label16
            // 
            resources.ApplyResources(this.label16, "label16");
            this.label16.Name = "label16";
            // 
            // m_lblPercorsi
            // 
            resources.ApplyResources(this.m_lblPercorsi, "m_lblPercorsi");
            this.m_lblPercorsi.ForeColor = System.Drawing.Color.DimGray;
            this.m_lblPercorsi.Name = "m_lblPercorsi";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // m_numCumDens
            // 
            resources.ApplyResources(this.m_numCumDens, "m_numCumDens");
            this.m_numCumDens.Name = "m_numCumDens";
            // 
            // m_ckCumEnabled
            // 
            resources.ApplyResources(this.m_ckCumEnabled, "m_ckCumEnabled");
            this.m_ckCumEnabled.Name = "m_ckCumEnabled";
            this.m_ckCumEnabled.UseVisualStyleBackColor = true;
            // 
            // m_numCumAlt
            // 
            this.m_numCumAlt.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
            resources.ApplyResources(this.m_numCumAlt, "m_numCumAlt");
            this.m_numCumAlt.Maximum = new decimal(new int[] {
            5000,
            0,
            0,
            0});
            this.m_numCumAlt.Name = "m_numCumAlt";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Gainsboro;
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.Name = "label14";
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.label23);
            this.tabPage2.Controls.Add(this.m_numLongitude);
            this.tabPage2.Controls.Add(this.label22);
            this.tabPage2.Controls.Add(this.m_numLatitude);
            this.tabPage2.Controls.Add(this.m_cmbTimeZone);
            this.tabPage2.Controls.Add(this.label21);
            this.tabPage2.Controls.Add(this.m_dtTime);
            this.tabPage2.Controls.Add(this.label20);
            this.tabPage2.Controls.Add(this.m_dtDate);
            this.tabPage2.Controls.Add(this.label19);
            this.tabPage2.Controls.Add(this.panel8);
            this.tabPage2.Controls.Add(this.label18);
            this.tabPage2.Controls.Add(this.panel7);
            this.tabPage2.Controls.Add(this.label17);
            this.tabPage2.Controls.Add(this.label3);
            this.tabPage2.Controls.Add(this.label8);
            this.tabPage2.Controls.Add(this.panel6);
            this.tabPage2.Controls.Add(this.m_numWindSpeed);
            this.tabPage2.Controls.Add(this.panel4);
            this.tabPage2.Controls.Add(this.label9);
            this.tabPage2.Controls.Add(this.m_numPrecInt);
            this.tabPage2.Controls.Add(this.m_numWindDirect);
            this.tabPage2.Controls.Add(this.label12);
            this.tabPage2.Controls.Add(this.label10);
            this.tabPage2.Controls.Add(this.m_cmbPrecType);
            this.tabPage2.Controls.Add(this.label11);
            resources.ApplyResources(this.tabPage2, "tabPage2");
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // label23
            // 
            resources.ApplyResources(this.label23, "label23");
            this.label23.Name = "label23";
            // 
            // m_numLongitude
            // 
            this.m_numLongitude.DecimalPlaces = 2;
            this.m_numLongitude.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            resources.ApplyResources(this.m_numLongitude, "m_numLongitude");
            this.m_numLongitude.Maximum = new decimal(new int[] {
            180,
            0,
            0,
            0});
            this.m_numLongitude.Minimum = new decimal(new int[] {
            180,
            0,
            0,
            -2147483648});
            this.m_numLongitude.Name = "m_numLongitude";
            // 
            // label22
            // 
            resources.ApplyResources(this.label22, "label22");
            this.label22.Name = "label22";
            // 
            // m_numLatitude
            // 
            this.m_numLatitude.DecimalPlaces = 2;
            this.m_numLatitude.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            resources.ApplyResources(this.m_numLatitude, "m_numLatitude");
            this.m_numLatitude.Maximum = new decimal(new int[] {
            90,
            0,
            0,
            0});
            this.m_numLatitude.Minimum = new decimal(new int[] {
            90,
            0,
            0,
            -2147483648});
            this.m_numLatitude.Name = "m_numLatitude";
            // 
            // m_cmbTimeZone
            // 
            this.m_cmbTimeZone.FormattingEnabled = true;
            resources.ApplyResources(this.m_cmbTimeZone, "m_cmbTimeZone");
            this.m_cmbTimeZone.Name = "m_cmbTimeZone";
            // 
            // label21
            // 
            resources.ApplyResources(this.label21, "label21");
            this.label21.Name = "label21";
            // 
            // m_dtTime
            // 
            this.m_dtTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            resources.ApplyResources(this.m_dtTime, "m_dtTime");
            this.m_dtTime.Name = "m_dtTime";
            this.m_dtTime.ShowUpDown = true;
            this.m_dtTime.Value = new System.DateTime(2008, 9, 1, 0, 0, 0, 0);
            // 
            // label20
            // 
            resources.ApplyResources(this.label20, "label20");
            this.label20.Name = "label20";
            // 
            // m_dtDate
            // 
            this.m_dtDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            resources.ApplyResources(this.m_dtDate, "m_dtDate");
            this.m_dtDate.Name = "m_dtDate";
            this.m_dtDate.Value = new System.DateTime(2008, 9, 1, 0, 0, 0, 0);
            // 
            // label19
            // 
            resources.ApplyResources(this.label19, "label19");
            this.label19.Name = "label19";
            // 
            // panel8
            // 
            this.panel8.BackColor = System.Drawing.Color.Gainsboro;
            resources.ApplyResources(this.panel8, "panel8");
            this.panel8.Name = "panel8";
            // 
            // label18
            // 
            resources.ApplyResources(this.label18, "label18");
            this.label18.ForeColor = System.Drawing.Color.DimGray;
            this.label18.Name = "label18";
            // 
            // panel7
            // 
            this.panel7.BackColor = System.Drawing.Color.Gainsboro;
            resources.ApplyResources(this.panel7, "panel7");
            this.panel7.Name = "panel7";
            // 
            // label17
            // 
            resources.ApplyResources(this.label17, "label17");
            this.label17.ForeColor = System.Drawing.Color.DimGray;
            this.label17.Name = "label17";
            // 
            // RensavikSkyUc
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.panel5);
            this.Controls.Add(this.label4);
            this.Name = "RensavikSkyUc";
            ((System.ComponentModel.ISupportInitialize)(this.m_numStartusDens)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numWindSpeed)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numWindDirect)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numPrecInt)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numStartusAlt)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numCirroAlt)).EndInit();
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.panel9.ResumeLayout(false);
            this.panel9.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numCumDens)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numCumAlt)).EndInit();
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numLongitude)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numLatitude)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.RadioButton m_rbCirroFibr;
        private System.Windows.Forms.RadioButton m_rbCirroCum;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.CheckBox m_ckCirroEnabled;
        private System.Windows.Forms.NumericUpDown m_numStartusDens;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.CheckBox m_ckStratusEnabled;
        private System.Windows.Forms.NumericUpDown m_numWindSpeed;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.NumericUpDown m_numWindDirect;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.ComboBox m_cmbPrecType;
        private System.Windows.Forms.NumericUpDown m_numPrecInt;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Panel panel6;
        private System.Windows.Forms.NumericUpDown m_numStartusAlt;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.NumericUpDown m_numCirroAlt;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.Label m_lblPercorsi;
        private System.Windows.Forms.Label m_lblTipologia;
        private System.Windows.Forms.RadioButton m_rbCongestus;
        private System.Windows.Forms.RadioButton m_rbMediocris;
        private System.Windows.Forms.RadioButton m_rbCumuloni;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.NumericUpDown m_numCumDens;
        private System.Windows.Forms.CheckBox m_ckCumEnabled;
        private System.Windows.Forms.NumericUpDown m_numCumAlt;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Panel panel8;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Panel panel7;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.DateTimePicker m_dtTime;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.DateTimePicker m_dtDate;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.NumericUpDown m_numLongitude;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.NumericUpDown m_numLatitude;
        private System.Windows.Forms.ComboBox m_cmbTimeZone;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Panel panel9;
    }
}
