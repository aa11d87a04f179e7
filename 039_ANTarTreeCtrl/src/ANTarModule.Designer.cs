namespace ANTarTreeCtrl
{
    partial class ANTarModule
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
            this.TarTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.m_cDescr = new System.Windows.Forms.TextBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.m_cArtPrice = new System.Windows.Forms.Label();
            this.BtnAdd = new System.Windows.Forms.Button();
            this.BtnSearch = new System.Windows.Forms.Button();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.TarTreeList = new DevExpress.XtraTreeList.TreeList();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.TarSearchGridControl = new DevExpress.XtraGrid.GridControl();
            this.TarSearchGridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.GridSearch = new System.Windows.Forms.TextBox();
            this.TarTableLayoutPanel.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TarTreeList)).BeginInit();
            this.tableLayoutPanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TarSearchGridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TarSearchGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // TarTableLayoutPanel
            // 
            this.TarTableLayoutPanel.ColumnCount = 1;
            this.TarTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.TarTableLayoutPanel.Controls.Add(this.m_cDescr, 0, 2);
            this.TarTableLayoutPanel.Controls.Add(this.tableLayoutPanel1, 0, 1);
            this.TarTableLayoutPanel.Controls.Add(this.tableLayoutPanel2, 0, 0);
            this.TarTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TarTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.TarTableLayoutPanel.Name = "TarTableLayoutPanel";
            this.TarTableLayoutPanel.RowCount = 3;
            this.TarTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 55.55556F));
            this.TarTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 37F));
            this.TarTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 44.44444F));
            this.TarTableLayoutPanel.Size = new System.Drawing.Size(414, 594);
            this.TarTableLayoutPanel.TabIndex = 0;
            // 
            // m_cDescr
            // 
            this.m_cDescr.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_cDescr.ForeColor = System.Drawing.Color.Teal;
            this.m_cDescr.Location = new System.Drawing.Point(3, 349);
            this.m_cDescr.Multiline = true;
            this.m_cDescr.Name = "m_cDescr";
            this.m_cDescr.Size = new System.Drawing.Size(408, 242);
            this.m_cDescr.TabIndex = 7;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 70F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 30F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 38F));
            this.tableLayoutPanel1.Controls.Add(this.m_cArtPrice, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.BtnAdd, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.BtnSearch, 2, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 312);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(408, 31);
            this.tableLayoutPanel1.TabIndex = 8;
            // 
            // m_cArtPrice
            // 
            this.m_cArtPrice.AutoSize = true;
            this.m_cArtPrice.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_cArtPrice.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_cArtPrice.ForeColor = System.Drawing.Color.DarkCyan;
            this.m_cArtPrice.Location = new System.Drawing.Point(3, 0);
            this.m_cArtPrice.Name = "m_cArtPrice";
            this.m_cArtPrice.Size = new System.Drawing.Size(253, 31);
            this.m_cArtPrice.TabIndex = 7;
            this.m_cArtPrice.Text = "ArtPrice";
            this.m_cArtPrice.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // BtnAdd
            // 
            this.BtnAdd.BackColor = System.Drawing.Color.White;
            this.BtnAdd.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BtnAdd.Location = new System.Drawing.Point(262, 3);
            this.BtnAdd.Name = "BtnAdd";
            this.BtnAdd.Size = new System.Drawing.Size(105, 25);
            this.BtnAdd.TabIndex = 0;
            this.BtnAdd.UseVisualStyleBackColor = false;
            this.BtnAdd.Click += new System.EventHandler(this.BtnAdd_Click);
            // 
            // BtnSearch
            // 
            this.BtnSearch.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BtnSearch.Image = global::ANTarTreeCtrl.Properties.Resources.search;
            this.BtnSearch.Location = new System.Drawing.Point(373, 3);
            this.BtnSearch.Name = "BtnSearch";
            this.BtnSearch.Size = new System.Drawing.Size(32, 25);
            this.BtnSearch.TabIndex = 8;
            this.BtnSearch.UseVisualStyleBackColor = true;
            this.BtnSearch.Click += new System.EventHandler(this.BtnSearch_Click);
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 49.62963F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50.37037F));
            this.tableLayoutPanel2.Controls.Add(this.TarTreeList, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel3, 1, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(408, 303);
            this.tableLayoutPanel2.TabIndex = 9;
            // 
            // TarTreeList
            // 
            this.TarTreeList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TarTreeList.Location = new System.Drawing.Point(3, 3);
            this.TarTreeList.Name = "TarTreeList";
            this.TarTreeList.OptionsBehavior.Editable = false;
            this.TarTreeList.Size = new System.Drawing.Size(196, 297);
            this.TarTreeList.TabIndex = 1;
            this.TarTreeList.Click += new System.EventHandler(this.TarTreeList_Click);
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.ColumnCount = 1;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel3.Controls.Add(this.TarSearchGridControl, 0, 1);
            this.tableLayoutPanel3.Controls.Add(this.GridSearch, 0, 0);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel3.Location = new System.Drawing.Point(205, 3);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 2;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.Size = new System.Drawing.Size(200, 297);
            this.tableLayoutPanel3.TabIndex = 2;
            // 
            // TarSearchGridControl
            // 
            this.TarSearchGridControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TarSearchGridControl.Location = new System.Drawing.Point(3, 33);
            this.TarSearchGridControl.MainView = this.TarSearchGridView;
            this.TarSearchGridControl.Name = "TarSearchGridControl";
            this.TarSearchGridControl.Size = new System.Drawing.Size(194, 261);
            this.TarSearchGridControl.TabIndex = 3;
            this.TarSearchGridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.TarSearchGridView});
            // 
            // TarSearchGridView
            // 
            this.TarSearchGridView.GridControl = this.TarSearchGridControl;
            this.TarSearchGridView.Name = "TarSearchGridView";
            this.TarSearchGridView.OptionsBehavior.Editable = false;
            this.TarSearchGridView.OptionsView.ShowGroupPanel = false;
            this.TarSearchGridView.Click += new System.EventHandler(this.TarSearchGridView_Click);
            this.TarSearchGridView.DoubleClick += new System.EventHandler(this.TarSearchGridView_DoubleClick);
            // 
            // GridSearch
            // 
            this.GridSearch.Dock = System.Windows.Forms.DockStyle.Top;
            this.GridSearch.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.GridSearch.Location = new System.Drawing.Point(3, 3);
            this.GridSearch.Name = "GridSearch";
            this.GridSearch.Size = new System.Drawing.Size(194, 26);
            this.GridSearch.TabIndex = 4;
            this.GridSearch.KeyDown += new System.Windows.Forms.KeyEventHandler(this.GridSearch_KeyDown);
            // 
            // ANTarModule
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.TarTableLayoutPanel);
            this.Name = "ANTarModule";
            this.Size = new System.Drawing.Size(414, 594);
            this.TarTableLayoutPanel.ResumeLayout(false);
            this.TarTableLayoutPanel.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.TarTreeList)).EndInit();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TarSearchGridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TarSearchGridView)).EndInit();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.TableLayoutPanel TarTableLayoutPanel;
        private System.Windows.Forms.TextBox m_cDescr;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Button BtnAdd;
        private System.Windows.Forms.Label m_cArtPrice;
        private System.Windows.Forms.Button BtnSearch;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private DevExpress.XtraTreeList.TreeList TarTreeList;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private DevExpress.XtraGrid.GridControl TarSearchGridControl;
        private DevExpress.XtraGrid.Views.Grid.GridView TarSearchGridView;
        private System.Windows.Forms.TextBox GridSearch;
    }
}
