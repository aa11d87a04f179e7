namespace ZenriTra
{
    partial class AnpProfileFognatureDlg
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
            System.Windows.Forms.Button m_btnOk;
            System.Windows.Forms.Button m_btnCancel;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpProfileFognatureDlg));
            this.m_lblTitolo = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.m_linkSelPoly = new System.Windows.Forms.LinkLabel();
            this.m_cBtnSelPolyLine = new System.Windows.Forms.Button();
            m_btnOk = new System.Windows.Forms.Button();
            m_btnCancel = new System.Windows.Forms.Button();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_btnOk
            // 
            m_btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            m_btnOk.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
            m_btnOk.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            m_btnOk.Location = new System.Drawing.Point(268, 209);
            m_btnOk.Name = "m_btnOk";
            m_btnOk.Size = new System.Drawing.Size(75, 23);
            m_btnOk.TabIndex = 154;
            m_btnOk.Text = "Disegna";
            m_btnOk.UseVisualStyleBackColor = true;
            m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // m_btnCancel
            // 
            m_btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            m_btnCancel.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
            m_btnCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            m_btnCancel.Location = new System.Drawing.Point(349, 209);
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.Size = new System.Drawing.Size(75, 23);
            m_btnCancel.TabIndex = 155;
            m_btnCancel.Text = "Annulla";
            m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // m_lblTitolo
            // 
            this.m_lblTitolo.AutoSize = true;
            this.m_lblTitolo.Font = new System.Drawing.Font("Microsoft Sans Serif", 12.75F);
            this.m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
            this.m_lblTitolo.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_lblTitolo.Location = new System.Drawing.Point(12, 9);
            this.m_lblTitolo.Name = "m_lblTitolo";
            this.m_lblTitolo.Size = new System.Drawing.Size(210, 20);
            this.m_lblTitolo.TabIndex = 138;
            this.m_lblTitolo.Text = "Proprietà Profilo Fognatura";
            // 
            // groupBox1
            // 
            this.groupBox1.Location = new System.Drawing.Point(16, 37);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(411, 96);
            this.groupBox1.TabIndex = 156;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Finche";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.m_linkSelPoly);
            this.groupBox2.Controls.Add(this.m_cBtnSelPolyLine);
            this.groupBox2.Location = new System.Drawing.Point(16, 139);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(411, 55);
            this.groupBox2.TabIndex = 157;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Crea Profilo Fognatura";
            // 
            // m_linkSelPoly
            // 
            this.m_linkSelPoly.AutoSize = true;
            this.m_linkSelPoly.DisabledLinkColor = System.Drawing.Color.FromArgb(39, 91, 177);
            this.m_linkSelPoly.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_linkSelPoly.LinkColor = System.Drawing.Color.FromArgb(39, 91, 177);
            this.m_linkSelPoly.Location = new System.Drawing.Point(38, 26);
            this.m_linkSelPoly.Name = "m_linkSelPoly";
            this.m_linkSelPoly.Size = new System.Drawing.Size(94, 13);
            this.m_linkSelPoly.TabIndex = 118;
            this.m_linkSelPoly.TabStop = true;
            this.m_linkSelPoly.Text = "Selezione polilinea";
            this.m_linkSelPoly.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_linkSelPoly_LinkClicked);
            // 
            // m_cBtnSelPolyLine
            // 
            this.m_cBtnSelPolyLine.Image = ((System.Drawing.Image)(resources.GetObject("m_cBtnSelPolyLine.Image")));
            this.m_cBtnSelPolyLine.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_cBtnSelPolyLine.Location = new System.Drawing.Point(12, 21);
            this.m_cBtnSelPolyLine.Name = "m_cBtnSelPolyLine";
            this.m_cBtnSelPolyLine.Size = new System.Drawing.Size(20, 23);
            this.m_cBtnSelPolyLine.TabIndex = 15;
            this.m_cBtnSelPolyLine.UseVisualStyleBackColor = true;
            this.m_cBtnSelPolyLine.Click += new System.EventHandler(this.m_cBtnSelPolyLine_Click);
            // 
            // AnpProfileFognatureDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = m_btnCancel;
            this.ClientSize = new System.Drawing.Size(442, 244);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(m_btnOk);
            this.Controls.Add(m_btnCancel);
            this.Controls.Add(this.m_lblTitolo);
            this.Name = "AnpProfileFognatureDlg";
            this.Text = "ZenriTra - Profili e Sezioni";
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label m_lblTitolo;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.LinkLabel m_linkSelPoly;
        private System.Windows.Forms.Button m_cBtnSelPolyLine;
    }
}
