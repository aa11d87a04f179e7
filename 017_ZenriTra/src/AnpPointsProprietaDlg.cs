/*
 * Lists the points returned by Program.GetPointsSelected when the form loads, one row per point
 * with group name, name, code, comment and text coordinates, and zooms the drawing to a point on
 * double-click.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZenriTra;

namespace ZenriTra
{
    public partial class AnpPointsProprietaDlg : AnpBaseDlg
    {
        public AnpPointsProprietaDlg()
        {
            InitializeComponent();
        }

        #region Update
        public void UpdateData(List<AnpPoint> cPointsList)
        {
            // Rows are cleared first, so each call replaces the list; the point kept in Tag is
            // what the double-click handler zooms to.
            this.m_cLVPoints.Items.Clear();

            foreach (AnpPoint pt in cPointsList)
            {
                ListViewItem item = this.m_cLVPoints.Items.Add(pt.GroupName);

                // Tag
                item.Tag = pt;

                // Nome
                item.SubItems.Add(pt.Name);
                // Codice
                item.SubItems.Add(pt.Codice);
                // Commento
                item.SubItems.Add(pt.Commento);

                // Coordinate Testo
                item.SubItems.Add(pt.TextX);
                item.SubItems.Add(pt.TextY);
                item.SubItems.Add(pt.TextZ);
            }
       }
        #endregion Update

        #region Form

        private void AnpPointsProprietaDlg_Load(object sender, EventArgs e)
        {
            List<AnpPoint> lstSel = Program.GetPointsSelected();
            UpdateData(lstSel);
        }

        private void m_cLVPoints_DoubleClick(object sender, EventArgs e)
        {
            if (this.m_cLVPoints.SelectedItems.Count == 0)
                return;
            // MultiSelect is off, so the first selected item is the clicked row.
            AnpPoint cPoint = this.m_cLVPoints.SelectedItems[0].Tag as AnpPoint;

            AnpPromptMng.ZoomToPoint(cPoint.Point);
        }
       #endregion Form
    }
}
