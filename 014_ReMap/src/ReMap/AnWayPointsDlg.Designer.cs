namespace ReMap
{
  partial class AnWayPointsDlg
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.ListView m_LVWaypoints;
    private System.Windows.Forms.ColumnHeader columnHeader1;
    private System.Windows.Forms.ColumnHeader m_cColLat;
    private System.Windows.Forms.ColumnHeader m_cColLong;
    private System.Windows.Forms.ColumnHeader columnHeader2;
    private System.Windows.Forms.LinkLabel m_linkGoogleMap;
    private System.Windows.Forms.TreeView m_cTreeView;
    private System.Windows.Forms.Label m_lblSubTitle;
    private System.Windows.Forms.Button m_btnOk;
    private System.Windows.Forms.SaveFileDialog saveFileGpxDlg;
    private System.Windows.Forms.ColumnHeader columnHeader3;
    private System.Windows.Forms.ListView m_lvTracce;
    private System.Windows.Forms.ColumnHeader columnHeader4;
    private System.Windows.Forms.ColumnHeader columnHeader5;
    private System.Windows.Forms.ColumnHeader columnHeader6;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnWayPointsDlg));
      this.m_LVWaypoints = new System.Windows.Forms.ListView();
      this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
      this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
      this.m_cColLat = new System.Windows.Forms.ColumnHeader();
      this.m_cColLong = new System.Windows.Forms.ColumnHeader();
      this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
      this.m_linkGoogleMap = new System.Windows.Forms.LinkLabel();
      this.m_cTreeView = new System.Windows.Forms.TreeView();
      this.m_lblSubTitle = new System.Windows.Forms.Label();
      this.m_btnOk = new System.Windows.Forms.Button();
      this.saveFileGpxDlg = new System.Windows.Forms.SaveFileDialog();
      this.m_lvTracce = new System.Windows.Forms.ListView();
      this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
      this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
      this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
      System.Windows.Forms.Label m_lblTitolo;
      System.Windows.Forms.Button m_btnCancel;
      m_lblTitolo = new System.Windows.Forms.Label();
      m_btnCancel = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // m_lblTitolo
      // 
      resources.ApplyResources(m_lblTitolo, "m_lblTitolo");
      m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
      m_lblTitolo.Name = "m_lblTitolo";
      // 
      // m_btnCancel
      // 
      resources.ApplyResources(m_btnCancel, "m_btnCancel");
      m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      m_btnCancel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
      m_btnCancel.Name = "m_btnCancel";
      m_btnCancel.UseVisualStyleBackColor = true;
      // 
      // m_LVWaypoints
      // 
      resources.ApplyResources(this.m_LVWaypoints, "m_LVWaypoints");
      this.m_LVWaypoints.BackColor = System.Drawing.Color.White;
      this.m_LVWaypoints.CheckBoxes = true;
      this.m_LVWaypoints.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader3,
            this.columnHeader1,
            this.m_cColLat,
            this.m_cColLong,
            this.columnHeader2});
      this.m_LVWaypoints.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
      this.m_LVWaypoints.FullRowSelect = true;
      this.m_LVWaypoints.GridLines = true;
      this.m_LVWaypoints.HideSelection = false;
      this.m_LVWaypoints.MultiSelect = false;
      this.m_LVWaypoints.Name = "m_LVWaypoints";
      this.m_LVWaypoints.UseCompatibleStateImageBehavior = false;
      this.m_LVWaypoints.View = System.Windows.Forms.View.Details;
      this.m_LVWaypoints.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.m_LVWaypoints_ItemChecked);
      // 
      // columnHeader3
      // 
      resources.ApplyResources(this.columnHeader3, "columnHeader3");
      // 
      // columnHeader1
      // 
      resources.ApplyResources(this.columnHeader1, "columnHeader1");
      // 
      // m_cColLat
      // 
      resources.ApplyResources(this.m_cColLat, "m_cColLat");
      // 
      // m_cColLong
      // 
      resources.ApplyResources(this.m_cColLong, "m_cColLong");
      // 
      // columnHeader2
      // 
      resources.ApplyResources(this.columnHeader2, "columnHeader2");
      // 
      // m_linkGoogleMap
      // 
      this.m_linkGoogleMap.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(133)))), ((int)(((byte)(133)))), ((int)(((byte)(133)))));
      this.m_linkGoogleMap.AllowDrop = true;
      resources.ApplyResources(this.m_linkGoogleMap, "m_linkGoogleMap");
      this.m_linkGoogleMap.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(12)))), ((int)(((byte)(113)))), ((int)(((byte)(167)))));
      this.m_linkGoogleMap.Name = "m_linkGoogleMap";
      this.m_linkGoogleMap.TabStop = true;
      this.m_linkGoogleMap.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_linkGoogleMap_LinkClicked);
      // 
      // m_cTreeView
      // 
      resources.ApplyResources(this.m_cTreeView, "m_cTreeView");
      this.m_cTreeView.BackColor = System.Drawing.Color.WhiteSmoke;
      this.m_cTreeView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.m_cTreeView.CheckBoxes = true;
      this.m_cTreeView.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(12)))), ((int)(((byte)(113)))), ((int)(((byte)(167)))));
      this.m_cTreeView.FullRowSelect = true;
      this.m_cTreeView.HideSelection = false;
      this.m_cTreeView.LineColor = System.Drawing.Color.SteelBlue;
      this.m_cTreeView.Name = "m_cTreeView";
      this.m_cTreeView.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            ((System.Windows.Forms.TreeNode)(resources.GetObject("m_cTreeView.Nodes"))),
            ((System.Windows.Forms.TreeNode)(resources.GetObject("m_cTreeView.Nodes1")))});
      this.m_cTreeView.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.m_cTreeView_AfterCheck);
      this.m_cTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.m_cTreeView_AfterSelect);
      // 
      // m_lblSubTitle
      // 
      resources.ApplyResources(this.m_lblSubTitle, "m_lblSubTitle");
      this.m_lblSubTitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(12)))), ((int)(((byte)(113)))), ((int)(((byte)(167)))));
      this.m_lblSubTitle.Name = "m_lblSubTitle";
      // 
      // m_btnOk
      // 
      resources.ApplyResources(this.m_btnOk, "m_btnOk");
      this.m_btnOk.Name = "m_btnOk";
      this.m_btnOk.UseVisualStyleBackColor = true;
      this.m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
      // 
      // saveFileGpxDlg
      // 
      resources.ApplyResources(this.saveFileGpxDlg, "saveFileGpxDlg");
      // 
      // m_lvTracce
      // 
      resources.ApplyResources(this.m_lvTracce, "m_lvTracce");
      this.m_lvTracce.BackColor = System.Drawing.Color.White;
      this.m_lvTracce.CheckBoxes = true;
      this.m_lvTracce.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader4,
            this.columnHeader5,
            this.columnHeader6});
      this.m_lvTracce.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
      this.m_lvTracce.FullRowSelect = true;
      this.m_lvTracce.GridLines = true;
      this.m_lvTracce.HideSelection = false;
      this.m_lvTracce.MultiSelect = false;
      this.m_lvTracce.Name = "m_lvTracce";
      this.m_lvTracce.UseCompatibleStateImageBehavior = false;
      this.m_lvTracce.View = System.Windows.Forms.View.Details;
      this.m_lvTracce.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.m_lvTracce_ItemChecked);
      // 
      // columnHeader4
      // 
      resources.ApplyResources(this.columnHeader4, "columnHeader4");
      // 
      // columnHeader5
      // 
      resources.ApplyResources(this.columnHeader5, "columnHeader5");
      // 
      // columnHeader6
      // 
      resources.ApplyResources(this.columnHeader6, "columnHeader6");
      // 
      // AnWayPointsDlg
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = m_btnCancel;
      this.Controls.Add(this.m_lvTracce);
      this.Controls.Add(this.m_btnOk);
      this.Controls.Add(this.m_lblSubTitle);
      this.Controls.Add(this.m_cTreeView);
      this.Controls.Add(this.m_linkGoogleMap);
      this.Controls.Add(m_btnCancel);
      this.Controls.Add(m_lblTitolo);
      this.Controls.Add(this.m_LVWaypoints);
      this.Name = "AnWayPointsDlg";
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion
  }
}
