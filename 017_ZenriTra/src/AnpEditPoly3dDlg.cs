using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra
{
    /// <summary>
    /// Modifica delle coordinate dei vertici di una polilinea 3D. Le modifiche vanno nei punti
    /// passati solo con OK.
    /// </summary>
    public partial class AnpEditPoly3dDlg : AnpBaseDlg
    {
        private List<AnpPoint> m_cPoints;

        public AnpEditPoly3dDlg(ref List<AnpPoint> cPoints, bool bClosed)
        {
            InitializeComponent();
            m_cPoints = cPoints;
            Text = Text + (bClosed ? " (chiusa)" : " (aperta)");
            m_dgPoints.Columns.Add("N", "N.");
            m_dgPoints.Columns[0].ReadOnly = true;
            m_dgPoints.Columns[0].Width = 50;
            foreach (string cs in new[] { "X", "Y", "Z" })
            {
                AnpNumEditDataGridViewColumn cCol = new AnpNumEditDataGridViewColumn { Name = cs, HeaderText = cs, DecimalLength = 3, AllowNegative = true, Width = 105, ValueType = typeof(double) };
                m_dgPoints.Columns.Add(cCol);
            }
            for (int i = 0; i < cPoints.Count; i++)
                m_dgPoints.Rows.Add(i + 1, cPoints[i].Point.X, cPoints[i].Point.Y, cPoints[i].Point.Z);
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            m_dgPoints.EndEdit();
            for (int i = 0; i < m_cPoints.Count; i++)
            {
                DataGridViewRow cRow = m_dgPoints.Rows[i];
                m_cPoints[i].Point = new Point3d(Convert.ToDouble(cRow.Cells[1].Value), Convert.ToDouble(cRow.Cells[2].Value), Convert.ToDouble(cRow.Cells[3].Value));
            }
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
