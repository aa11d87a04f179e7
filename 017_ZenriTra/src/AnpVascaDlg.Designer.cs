namespace ZenriTra
{
    partial class AnpVascaDlg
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
            System.Windows.Forms.Button m_btnCancel;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpVascaDlg));
            this.m_btnOK = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.m_txtName = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.m_cmbModelli = new System.Windows.Forms.ComboBox();
            this.m_lblTitolo = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label9 = new System.Windows.Forms.Label();
            this.m_btnColorProj = new System.Windows.Forms.PictureBox();
            this.m_LinkColorProj = new System.Windows.Forms.LinkLabel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label8 = new System.Windows.Forms.Label();
            this.m_numWArgine = new System.Windows.Forms.NumericUpDown();
            this.label7 = new System.Windows.Forms.Label();
            this.m_numHArgine = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.m_numQuotaBase = new System.Windows.Forms.NumericUpDown();
            this.m_numCampionamento = new System.Windows.Forms.NumericUpDown();
            this.label5 = new System.Windows.Forms.Label();
            this.m_numAngleEnd = new System.Windows.Forms.NumericUpDown();
            this.m_numAngleStart = new System.Windows.Forms.NumericUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_cLblSelPoly = new System.Windows.Forms.LinkLabel();
            this.m_cBtnSelPolyLine = new System.Windows.Forms.Button();
            m_btnCancel = new System.Windows.Forms.Button();
            this.groupBox2.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnColorProj)).BeginInit();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numWArgine)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numHArgine)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numQuotaBase)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numCampionamento)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numAngleEnd)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numAngleStart)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_btnCancel
            // 
            resources.ApplyResources(m_btnCancel, "m_btnCancel");
            m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            m_btnCancel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // m_btnOK
            // 
            resources.ApplyResources(this.m_btnOK, "m_btnOK");
            this.m_btnOK.Name = "m_btnOK";
            this.m_btnOK.UseVisualStyleBackColor = true;
            this.m_btnOK.Click += new System.EventHandler(this.m_btnOK_Click);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // m_txtName
            // 
            this.m_txtName.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.m_txtName, "m_txtName");
            this.m_txtName.Name = "m_txtName";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // m_cmbModelli
            // 
            this.m_cmbModelli.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbModelli.FormattingEnabled = true;
            resources.ApplyResources(this.m_cmbModelli, "m_cmbModelli");
            this.m_cmbModelli.Name = "m_cmbModelli";
            // 
            // m_lblTitolo
            // 
            resources.ApplyResources(this.m_lblTitolo, "m_lblTitolo");
            this.m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
            this.m_lblTitolo.Name = "m_lblTitolo";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.panel1);
            this.groupBox2.Controls.Add(this.panel2);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
            this.panel1.Controls.Add(this.label9);
            this.panel1.Controls.Add(this.m_btnColorProj);
            this.panel1.Controls.Add(this.m_LinkColorProj);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // m_btnColorProj
            // 
            this.m_btnColorProj.BackColor = System.Drawing.Color.Red;
            this.m_btnColorProj.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_btnColorProj.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.m_btnColorProj, "m_btnColorProj");
            this.m_btnColorProj.Name = "m_btnColorProj";
            this.m_btnColorProj.TabStop = false;
            this.m_btnColorProj.Click += new System.EventHandler(this.m_btnColorProj_Click);
            // 
            // m_LinkColorProj
            // 
            this.m_LinkColorProj.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            resources.ApplyResources(this.m_LinkColorProj, "m_LinkColorProj");
            this.m_LinkColorProj.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_LinkColorProj.Name = "m_LinkColorProj";
            this.m_LinkColorProj.TabStop = true;
            this.m_LinkColorProj.VisitedLinkColor = System.Drawing.Color.Gray;
            this.m_LinkColorProj.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_LinkColorProj_LinkClicked);
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
            this.panel2.Controls.Add(this.label8);
            this.panel2.Controls.Add(this.m_numWArgine);
            this.panel2.Controls.Add(this.label7);
            this.panel2.Controls.Add(this.m_numHArgine);
            this.panel2.Controls.Add(this.label6);
            this.panel2.Controls.Add(this.label1);
            this.panel2.Controls.Add(this.m_numQuotaBase);
            this.panel2.Controls.Add(this.m_numCampionamento);
            this.panel2.Controls.Add(this.label5);
            this.panel2.Controls.Add(this.m_numAngleEnd);
            this.panel2.Controls.Add(this.m_numAngleStart);
            this.panel2.Controls.Add(this.label4);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // m_numWArgine
            // 
            this.m_numWArgine.DecimalPlaces = 2;
            resources.ApplyResources(this.m_numWArgine, "m_numWArgine");
            this.m_numWArgine.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.m_numWArgine.Minimum = new decimal(new int[] {
            100000,
            0,
            0,
            -2147483648});
            this.m_numWArgine.Name = "m_numWArgine";
            this.m_numWArgine.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // m_numHArgine
            // 
            this.m_numHArgine.DecimalPlaces = 2;
            resources.ApplyResources(this.m_numHArgine, "m_numHArgine");
            this.m_numHArgine.Name = "m_numHArgine";
            this.m_numHArgine.Value = new decimal(new int[] {
            3,
            0,
            0,
            0});
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // m_numQuotaBase
            // 
            this.m_numQuotaBase.DecimalPlaces = 2;
            resources.ApplyResources(this.m_numQuotaBase, "m_numQuotaBase");
            this.m_numQuotaBase.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.m_numQuotaBase.Minimum = new decimal(new int[] {
            100000,
            0,
            0,
            -2147483648});
            this.m_numQuotaBase.Name = "m_numQuotaBase";
            // 
            // m_numCampionamento
            // 
            resources.ApplyResources(this.m_numCampionamento, "m_numCampionamento");
            this.m_numCampionamento.Name = "m_numCampionamento";
            this.m_numCampionamento.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // m_numAngleEnd
            // 
            resources.ApplyResources(this.m_numAngleEnd, "m_numAngleEnd");
            this.m_numAngleEnd.Maximum = new decimal(new int[] {
            90,
            0,
            0,
            0});
            this.m_numAngleEnd.Name = "m_numAngleEnd";
            this.m_numAngleEnd.Value = new decimal(new int[] {
            45,
            0,
            0,
            0});
            // 
            // m_numAngleStart
            // 
            resources.ApplyResources(this.m_numAngleStart, "m_numAngleStart");
            this.m_numAngleStart.Maximum = new decimal(new int[] {
            90,
            0,
            0,
            0});
            this.m_numAngleStart.Name = "m_numAngleStart";
            this.m_numAngleStart.Value = new decimal(new int[] {
            45,
            0,
            0,
            0});
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.Color.Transparent;
            this.groupBox1.Controls.Add(this.m_cLblSelPoly);
            this.groupBox1.Controls.Add(this.m_cBtnSelPolyLine);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // m_cLblSelPoly
            // 
            resources.ApplyResources(this.m_cLblSelPoly, "m_cLblSelPoly");
            this.m_cLblSelPoly.DisabledLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_cLblSelPoly.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_cLblSelPoly.Name = "m_cLblSelPoly";
            this.m_cLblSelPoly.TabStop = true;
            this.m_cLblSelPoly.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_cLblSelPoly_LinkClicked);
            // 
            // m_cBtnSelPolyLine
            // 
            resources.ApplyResources(this.m_cBtnSelPolyLine, "m_cBtnSelPolyLine");
            this.m_cBtnSelPolyLine.Name = "m_cBtnSelPolyLine";
            this.m_cBtnSelPolyLine.UseVisualStyleBackColor = true;
            this.m_cBtnSelPolyLine.Click += new System.EventHandler(this.m_cBtnSelPolyLine_Click);
            // 
            // AnpVascaDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = m_btnCancel;
            this.Controls.Add(this.m_btnOK);
            this.Controls.Add(m_btnCancel);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.m_txtName);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.m_cmbModelli);
            this.Controls.Add(this.m_lblTitolo);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Name = "AnpVascaDlg";
            this.Load += new System.EventHandler(this.AnpVascaDlg_Load);
            this.groupBox2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnColorProj)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numWArgine)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numHArgine)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numQuotaBase)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numCampionamento)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numAngleEnd)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numAngleStart)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button m_btnOK;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox m_txtName;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox m_cmbModelli;
        private System.Windows.Forms.Label m_lblTitolo;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown m_numQuotaBase;
        private System.Windows.Forms.NumericUpDown m_numCampionamento;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.NumericUpDown m_numAngleEnd;
        private System.Windows.Forms.NumericUpDown m_numAngleStart;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.LinkLabel m_cLblSelPoly;
        private System.Windows.Forms.Button m_cBtnSelPolyLine;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.NumericUpDown m_numWArgine;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.NumericUpDown m_numHArgine;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.PictureBox m_btnColorProj;
        private System.Windows.Forms.LinkLabel m_LinkColorProj;
    }
}
