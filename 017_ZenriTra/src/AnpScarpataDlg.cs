using System;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using ZenriTra.Class.Spianamenti;

namespace ZenriTra
{
    /// <summary>
    /// Scarpata 3D da una polilinea di base: con la distanza orizzontale e l'angolo
    /// (AnpTerrainMng.CreaScarpata3D) oppure fino a una polilinea limite
    /// (CreaScarpata3DConLimite). Una nuova scarpata ha il suo blocco ANP_SCARPATA; in modifica si
    /// ricrea sulla stessa.
    /// </summary>
    public partial class AnpScarpataDlg : AnpBaseDlg
    {
        private AnpSpianamento m_cScarpata;
        private bool m_bModify;
        private ObjectId m_cLimitId = ObjectId.Null;

        public AnpScarpataDlg(AnpSpianamento cScarpata, bool bModify)
        {
            InitializeComponent();
            m_cScarpata = cScarpata;
            m_bModify = bModify;
            m_txtName.Text = cScarpata.Name;
            m_txtName.ReadOnly = bModify;
            if (bModify)
            {
                if (cScarpata.Distance > 0)
                    m_numDist.Value = Math.Min(m_numDist.Maximum, (decimal)cScarpata.Distance);
                if (cScarpata.AngleS > 0)
                    m_numAngle.Value = Math.Max(m_numAngle.Minimum, Math.Min(m_numAngle.Maximum, (decimal)cScarpata.AngleS));
                m_rbSin.Checked = cScarpata.IsSideSin;
                m_rbDes.Checked = !cScarpata.IsSideSin;
                m_chkBaseSup.Checked = cScarpata.IsSup;
            }
            ShowPoly();
        }

        private void ShowPoly()
        {
            m_lblPoly.Text = (m_cScarpata.PolyId.IsNull ? "Nessuna polilinea di base" : "Polilinea di base scelta")
                + (m_cLimitId.IsNull ? "" : ", con limite");
        }

        private ObjectId SelectPolyline(string csMessage)
        {
            Hide();
            try
            {
                if (AnpPromptMng.SelectEntity(out Entity cEnt, "LWPOLYLINE,POLYLINE", csMessage, "") == 0 && cEnt != null)
                    return cEnt.ObjectId;
                return ObjectId.Null;
            }
            finally
            {
                Show();
            }
        }

        private void m_btnSelPoly_Click(object sender, EventArgs e)
        {
            ObjectId cId = SelectPolyline(Properties.AnpCustomResource.msgSelPolyline);
            if (!cId.IsNull) m_cScarpata.PolyId = cId;
            ShowPoly();
        }

        private void m_btnSelLimit_Click(object sender, EventArgs e)
        {
            m_cLimitId = SelectPolyline(Properties.AnpCustomResource.msgSelPolyCont);
            ShowPoly();
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            string csName = m_txtName.Text.Trim();
            if (string.IsNullOrEmpty(csName))
            {
                AnpCommon.AnpMessageWarning(Properties.AnpCustomResource.msgNameRequired);
                return;
            }
            if (m_cScarpata.PolyId.IsNull)
            {
                AnpCommon.AnpMessageWarning(Properties.AnpCustomResource.msgSelPolyline);
                return;
            }

            m_cScarpata.Name = csName;
            m_cScarpata.Distance = (double)m_numDist.Value;
            m_cScarpata.AngleS = (double)m_numAngle.Value;
            m_cScarpata.IsSideSin = m_rbSin.Checked;
            m_cScarpata.IsSup = m_chkBaseSup.Checked;
            m_cScarpata.IsScarpata = true;

            Program.AnpDocument.ActiveAcadDocument.StartUndoMark();
            if (!m_bModify || m_cScarpata.ObjectId.IsNull)
            {
                AnpBlockMng.CreateBlock("ANP_SCARPATA", out ObjectId cBlockId);
                m_cScarpata.ObjectId = cBlockId;
            }
            if (m_cLimitId.IsNull)
            {
                new AnpTerrainMng().CreaScarpata3D(m_cScarpata.ObjectId, m_cScarpata.GroupId, csName, m_cScarpata.PolyId,
                    m_cScarpata.Distance, m_cScarpata.AngleS, m_cScarpata.IsSideSin, m_cScarpata.IsSup);
            }
            else
            {
                new CreaScarpata3DConLimite().CreaScarpata3DConLimit(m_cScarpata.ObjectId, m_cScarpata.GroupId, csName, m_cScarpata.PolyId,
                    m_cLimitId, m_cScarpata.AngleS, m_cScarpata.IsSideSin, m_cScarpata.IsSup);
            }
            Program.AnpDocument.ActiveAcadDocument.EndUndoMark();
            AnpPromptMng.Regen();
            Program.MainPalette.InitializeControl();
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
