namespace ZenriTra
{
    partial class AnpPointsOrientDlg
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.Windows.Forms.Button m_btnOk;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpPointsOrientDlg));
            this.m_lblTitolo = new System.Windows.Forms.Label();
            this.m_cLVPointsFrom = new System.Windows.Forms.ListView();
            this.m_cColNomeEntita = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.label5 = new System.Windows.Forms.Label();
            this.m_txtPFromName = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.m_cBtnSelPointDest = new System.Windows.Forms.Button();
            this.m_numX = new NumericEditBox();
            this.m_numY = new NumericEditBox();
            this.m_numZ = new NumericEditBox();
            m_btnOk = new System.Windows.Forms.Button();
            System.Windows.Forms.Button m_btnCancel = new System.Windows.Forms.Button();
            System.Windows.Forms.Button m_btnInsert = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.m_numX)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numZ)).BeginInit();
            this.SuspendLayout();
            // 
            // m_btnOk
            // 
            resources.ApplyResources(m_btnOk, "m_btnOk");
            m_btnOk.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            m_btnOk.Name = "m_btnOk";
            m_btnOk.UseVisualStyleBackColor = true;
            m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // m_btnCancel
            // 
            resources.ApplyResources(m_btnCancel, "m_btnCancel");
            m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            m_btnCancel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // m_btnInsert
            // 
            m_btnInsert.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            resources.ApplyResources(m_btnInsert, "m_btnInsert");
            m_btnInsert.Name = "m_btnInsert";
            m_btnInsert.UseVisualStyleBackColor = true;
            m_btnInsert.Click += new System.EventHandler(this.m_btnInsert_Click);
            // 
            // m_lblTitolo
            // 
            resources.ApplyResources(this.m_lblTitolo, "m_lblTitolo");
            this.m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
            this.m_lblTitolo.Name = "m_lblTitolo";
            // 
            // m_cLVPointsFrom
            // 
            this.m_cLVPointsFrom.BackColor = System.Drawing.Color.White;
            this.m_cLVPointsFrom.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_cColNomeEntita,
            this.columnHeader2,
            this.columnHeader3,
            this.columnHeader4});
            resources.ApplyResources(this.m_cLVPointsFrom, "m_cLVPointsFrom");
            this.m_cLVPointsFrom.ForeColor = System.Drawing.Color.DimGray;
            this.m_cLVPointsFrom.FullRowSelect = true;
            this.m_cLVPointsFrom.GridLines = true;
            this.m_cLVPointsFrom.HideSelection = false;
            this.m_cLVPointsFrom.MultiSelect = false;
            this.m_cLVPointsFrom.Name = "m_cLVPointsFrom";
            this.m_cLVPointsFrom.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.m_cLVPointsFrom.UseCompatibleStateImageBehavior = false;
            this.m_cLVPointsFrom.View = System.Windows.Forms.View.Details;
            // 
            // m_cColNomeEntita
            // 
            resources.ApplyResources(this.m_cColNomeEntita, "m_cColNomeEntita");
            // 
            // columnHeader2
            // 
            resources.ApplyResources(this.columnHeader2, "columnHeader2");
            // 
            // columnHeader3
            // 
            resources.ApplyResources(this.columnHeader3, "columnHeader3");
            // 
            // columnHeader4
            // 
            resources.ApplyResources(this.columnHeader4, "columnHeader4");
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // m_txtPFromName
            // 
            this.m_txtPFromName.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.m_txtPFromName, "m_txtPFromName");
            this.m_txtPFromName.Name = "m_txtPFromName";
            this.m_txtPFromName.Leave += new System.EventHandler(this.m_txtPFromName_Leave);
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // m_cBtnSelPointDest
            // 
            resources.ApplyResources(this.m_cBtnSelPointDest, "m_cBtnSelPointDest");
            this.m_cBtnSelPointDest.Name = "m_cBtnSelPointDest";
            this.m_cBtnSelPointDest.UseVisualStyleBackColor = true;
            this.m_cBtnSelPointDest.Click += new System.EventHandler(this.m_cBtnSelPolyLine_Click);
            // 
            // m_numX
            // 
            this.m_numX.DecimalPlaces = 3;
            resources.ApplyResources(this.m_numX, "m_numX");
            this.m_numX.Maximum = new decimal(new int[] {
            100000000,
            0,
            0,
            0});
            this.m_numX.Minimum = new decimal(new int[] {
            100000000,
            0,
            0,
            -2147483648});
            this.m_numX.Name = "m_numX";
            // 
            // m_numY
            // 
            this.m_numY.DecimalPlaces = 3;
            resources.ApplyResources(this.m_numY, "m_numY");
            this.m_numY.Maximum = new decimal(new int[] {
            100000000,
            0,
            0,
            0});
            this.m_numY.Minimum = new decimal(new int[] {
            100000000,
            0,
            0,
            -2147483648});
            this.m_numY.Name = "m_numY";
            // 
            // m_numZ
            // 
            this.m_numZ.DecimalPlaces = 3;
            resources.ApplyResources(this.m_numZ, "m_numZ");
            this.m_numZ.Maximum = new decimal(new int[] {
            100000000,
            0,
            0,
            0});
            this.m_numZ.Minimum = new decimal(new int[] {
            100000000,
            0,
            0,
            -2147483648});
            this.m_numZ.Name = "m_numZ";
            // 
            // AnpPointsOrientDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_cBtnSelPointDest);
            this.Controls.Add(this.m_numX);
            this.Controls.Add(this.m_numY);
            this.Controls.Add(this.m_numZ);
            this.Controls.Add(m_btnInsert);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.m_txtPFromName);
            this.Controls.Add(m_btnOk);
            this.Controls.Add(m_btnCancel);
            this.Controls.Add(this.m_lblTitolo);
            this.Controls.Add(this.m_cLVPointsFrom);
            this.Name = "AnpPointsOrientDlg";
            ((System.ComponentModel.ISupportInitialize)(this.m_numX)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numZ)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label m_lblTitolo;
        private System.Windows.Forms.ListView m_cLVPointsFrom;
        private System.Windows.Forms.ColumnHeader m_cColNomeEntita;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox m_txtPFromName;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Button m_cBtnSelPointDest;
        private NumericEditBox m_numX;
        private NumericEditBox m_numY;
        private NumericEditBox m_numZ;
    }
}
