/*
 * Collects text scales, text size and which slope labels to draw, then passes them to
 * AnpUtil.DrawPendenze. The dialog closes only when that call reports success.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ZenriTra
{
    public partial class AnpDrawPendenzeDlg : AnpBaseDlg
    {
        public AnpDrawPendenzeDlg()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Scales are entered in thousandths: the spinner default of 1000 gives 1.0, and the range
        /// 1 to 100000 gives 0.001 to 100.
        /// </summary>
        private void m_btnOk_Click(object sender, EventArgs e)
        {
            // scala X testo
            double dScalaX = (double)m_NumScalaX.Value / 1000.0;
            // scala Y testo
            double dScalaY = (double)m_NumScalaY.Value / 1000.0;
            // dim. testo
            double dFontSize = (double)m_numFontSize.Value;

            bool IsPerc = m_rbPerc.Checked;
            bool IsGrad = m_rbGrad.Checked;
            // The third option turns on both kinds, so the radio choice maps to percent only,
            // grade only, or both.
            if (m_rbAll.Checked)
            {
                IsPerc = true;
                IsGrad = true;
            }

            System.Collections.Generic.List<Autodesk.AutoCAD.Interop.Common.AcadEntity> lst = new System.Collections.Generic.List<Autodesk.AutoCAD.Interop.Common.AcadEntity>();
            // A false result leaves the dialog open so the values can be changed and drawing
            // retried.
            if (AnpUtil.DrawPendenze("", dScalaX, dScalaY, dFontSize, ref lst, out Autodesk.AutoCAD.DatabaseServices.ObjectId blkId, IsPerc, IsGrad))
                Close();
        }

        private void AnpDrawPendenzeDlg_Load(object sender, EventArgs e)
        {
        }

        private void m_cmbProfile_SelectedIndexChanged(object sender, EventArgs e)
        {
        }
    }
}
