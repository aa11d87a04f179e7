namespace ZenriTra
{
    partial class AnpPointsProprietaDlg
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpPointsProprietaDlg));
            this.m_cLVPoints = new System.Windows.Forms.ListView();
            this.m_cColNomeEntita = new System.Windows.Forms.ColumnHeader();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.ColZ = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // m_cLVPoints
            // 
            this.m_cLVPoints.BackColor = System.Drawing.Color.White;
            this.m_cLVPoints.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.m_cLVPoints.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_cColNomeEntita,
            this.columnHeader1,
            this.columnHeader5,
            this.columnHeader2,
            this.columnHeader3,
            this.columnHeader4,
            this.ColZ});
            resources.ApplyResources(this.m_cLVPoints, "m_cLVPoints");
            this.m_cLVPoints.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(70)))), ((int)(((byte)(70)))), ((int)(((byte)(70)))));
            this.m_cLVPoints.FullRowSelect = true;
            this.m_cLVPoints.GridLines = true;
            this.m_cLVPoints.HideSelection = false;
            this.m_cLVPoints.MultiSelect = false;
            this.m_cLVPoints.Name = "m_cLVPoints";
            this.m_cLVPoints.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.m_cLVPoints.UseCompatibleStateImageBehavior = false;
            this.m_cLVPoints.View = System.Windows.Forms.View.Details;
            this.m_cLVPoints.DoubleClick += new System.EventHandler(this.m_cLVPoints_DoubleClick);
            // 
            // m_cColNomeEntita
            // 
            resources.ApplyResources(this.m_cColNomeEntita, "m_cColNomeEntita");
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // columnHeader5
            // 
            resources.ApplyResources(this.columnHeader5, "columnHeader5");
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
            // ColZ
            // 
            resources.ApplyResources(this.ColZ, "ColZ");
            // 
            // AnpPointsProprietaDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_cLVPoints);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "AnpPointsProprietaDlg";
            this.Load += new System.EventHandler(this.AnpPointsProprietaDlg_Load);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.ListView m_cLVPoints;
        private System.Windows.Forms.ColumnHeader m_cColNomeEntita;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.ColumnHeader ColZ;
        private System.Windows.Forms.ColumnHeader columnHeader5;
    }
}
