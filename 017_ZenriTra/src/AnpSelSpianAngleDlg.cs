using System;
using System.Windows.Forms;

namespace ZenriTra
{
    /// <summary>
    /// Tratto di progressive con i suoi angoli di scarpata. Nuovo tratto: parte dalla
    /// progressiva massima già usata e arriva al più alla lunghezza della polilinea. Modifica di
    /// un tratto: le progressive restano quelle del tratto, cambiano gli angoli.
    /// </summary>
    public partial class AnpSelSpianAngleDlg : AnpBaseDlg
    {
        private AnpProgrAngle m_cProgrAngle;

        public AnpSelSpianAngleDlg(double dProgStart, double dPolyLength, bool bEditProg)
        {
            InitializeComponent();
            m_numProgStart.Maximum = m_numProgEnd.Maximum = (decimal)Math.Max(dPolyLength, 0);
            m_numProgStart.Value = (decimal)Math.Min(Math.Max(dProgStart, 0), dPolyLength);
            m_numProgEnd.Value = m_numProgEnd.Maximum;
            m_numProgStart.Enabled = bEditProg;
        }

        public AnpSelSpianAngleDlg(AnpProgrAngle cProgrAngle)
        {
            InitializeComponent();
            m_cProgrAngle = cProgrAngle;
            m_numProgStart.Maximum = m_numProgEnd.Maximum = (decimal)Math.Max(cProgrAngle.ProgEnd, 0);
            m_numProgStart.Value = (decimal)cProgrAngle.ProgStart;
            m_numProgEnd.Value = (decimal)cProgrAngle.ProgEnd;
            m_numAngleSup.Value = (decimal)cProgrAngle.AngleSup;
            m_numAngleInf.Value = (decimal)cProgrAngle.AngleInf;
            m_numProgStart.Enabled = false;
            m_numProgEnd.Enabled = false;
        }

        /// <summary>
        /// Tratto confermato (lo stesso oggetto passato in modifica).
        /// </summary>
        public AnpProgrAngle ProgrAngles
        {
            get { return m_cProgrAngle; }
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            if (m_numProgEnd.Value <= m_numProgStart.Value)
            {
                MessageBox.Show(this, "La progressiva finale deve essere maggiore di quella iniziale", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (m_cProgrAngle == null)
            {
                m_cProgrAngle = new AnpProgrAngle();
            }
            m_cProgrAngle.ProgStart = (double)m_numProgStart.Value;
            m_cProgrAngle.ProgEnd = (double)m_numProgEnd.Value;
            m_cProgrAngle.AngleSup = (double)m_numAngleSup.Value;
            m_cProgrAngle.AngleInf = (double)m_numAngleInf.Value;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
