using System;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;

namespace ZenriTra
{
    /// <summary>
    /// Associa gli attributi del blocco campione a nome, quota e descrizione del punto; restituisce
    /// i nomi (tag) degli attributi scelti, vuoti dove non si sceglie nulla.
    /// </summary>
    public partial class AnpPointsAttrBlockDlg : AnpBaseDlg
    {
        public AnpPointsAttrBlockDlg(BlockReference cBlock)
        {
            InitializeComponent();
            foreach (ComboBox cCmb in new[] { m_cmbNome, m_cmbQuota, m_cmbDescr })
                cCmb.Items.Add("");
            if (cBlock != null)
            {
                using (Transaction cTr = cBlock.Database.TransactionManager.StartTransaction())
                {
                    foreach (ObjectId cAttId in cBlock.AttributeCollection)
                    {
                        if (cTr.GetObject(cAttId, OpenMode.ForRead) is AttributeReference cAtt)
                        {
                            m_cmbNome.Items.Add(cAtt.Tag);
                            m_cmbQuota.Items.Add(cAtt.Tag);
                            m_cmbDescr.Items.Add(cAtt.Tag);
                        }
                    }
                    cTr.Commit();
                }
            }
            m_cmbNome.SelectedIndex = m_cmbQuota.SelectedIndex = m_cmbDescr.SelectedIndex = 0;
        }

        public string NomePunto { get { return m_cmbNome.Text; } }
        public string QuotaPunto { get { return m_cmbQuota.Text; } }
        public string DescrizionePunto { get { return m_cmbDescr.Text; } }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
