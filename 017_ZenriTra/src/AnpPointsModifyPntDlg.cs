using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra
{
    /// <summary>
    /// Modifica nome, coordinate, codice e commento di un punto del gruppo. Il punto passato
    /// viene aggiornato solo con OK; un nome già usato da un altro punto della lista è rifiutato.
    /// </summary>
    public partial class AnpPointsModifyPntDlg : AnpBaseDlg
    {
        private AnpPoint m_cPoint;
        private List<AnpPoint> m_cPointsList;

        public AnpPointsModifyPntDlg(AnpPoint cPoint, List<AnpPoint> cPointsList, bool bAutoRepeat)
        {
            InitializeComponent();
            m_cPoint = cPoint;
            m_cPointsList = cPointsList;
            m_txtName.Text = cPoint.Name;
            m_txtX.Text = cPoint.Point.X.ToString("f3");
            m_txtY.Text = cPoint.Point.Y.ToString("f3");
            m_txtZ.Text = cPoint.Point.Z.ToString("f3");
            m_txtCodice.Text = cPoint.Codice;
            m_txtCommento.Text = cPoint.Commento;
            m_chkAutoRepeat.Checked = bAutoRepeat;
        }

        /// <summary>
        /// Dopo questo punto se ne chiede subito un altro.
        /// </summary>
        public bool AutoRepeat
        {
            get { return m_chkAutoRepeat.Checked; }
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            string csName = m_txtName.Text.Trim();
            if (string.IsNullOrEmpty(csName))
            {
                MessageBox.Show(this, "Inserire il nome del punto", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (m_cPointsList != null)
            {
                foreach (AnpPoint cOther in m_cPointsList)
                {
                    if (!ReferenceEquals(cOther, m_cPoint) && cOther.Name == csName)
                    {
                        MessageBox.Show(this, "Il nome " + csName + " è già usato da un altro punto", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }
            }

            m_cPoint.Name = csName;
            m_cPoint.Point = new Point3d(AnpCommon.ConvertToDouble(m_txtX.Text), AnpCommon.ConvertToDouble(m_txtY.Text), AnpCommon.ConvertToDouble(m_txtZ.Text));
            m_cPoint.Codice = m_txtCodice.Text;
            m_cPoint.Commento = m_txtCommento.Text;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
