using System;
using System.Drawing;
using System.Windows.Forms;

namespace ReMap
{
    /// <summary>
    /// Gestione dei punti noti (origini): nome, latitudine, longitudine e sigla della provincia. Con OK la lista
    /// viene salvata nel file dei punti noti e ricaricata (Program.PuntiNotiList).
    /// </summary>
    public class GcGestPuntiNotiDlg : Form
    {
        private DataGridView m_grdPunti = new DataGridView();
        private Button m_btnOk = new Button();
        private Button m_btnCancel = new Button();

        public GcGestPuntiNotiDlg()
        {
            Text = "Punti noti";
            ShowInTaskbar = false;
            ClientSize = new Size(520, 330);
            m_grdPunti.SetBounds(10, 10, 500, 270);
            m_grdPunti.Columns.Add("Nome", "Nome");
            m_grdPunti.Columns.Add("Latitudine", "Latitudine");
            m_grdPunti.Columns.Add("Longitudine", "Longitudine");
            m_grdPunti.Columns.Add("SiglaProv", "Prov.");
            m_btnOk.Text = "OK"; m_btnOk.SetBounds(350, 292, 75, 26);
            m_btnCancel.Text = "Annulla"; m_btnCancel.SetBounds(435, 292, 75, 26);
            m_btnCancel.DialogResult = DialogResult.Cancel;
            m_btnOk.Click += m_btnOk_Click;
            Controls.AddRange(new Control[] { m_grdPunti, m_btnOk, m_btnCancel });
            CancelButton = m_btnCancel;

            foreach (AnPuntoGps cPunto in Program.PuntiNotiList)
                m_grdPunti.Rows.Add(cPunto.Nome, cPunto.Latitudine.ToString(), cPunto.Longitudine.ToString(), cPunto.SiglaProv);
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            Program.PuntiNotiList.Clear();
            foreach (DataGridViewRow cRow in m_grdPunti.Rows)
            {
                if (cRow.IsNewRow) continue;
                string csNome = Convert.ToString(cRow.Cells[0].Value);
                if (string.IsNullOrEmpty(csNome)) continue;
                AnPuntoGps cPunto = new AnPuntoGps(csNome, AnpUtil.ConvertToDouble(Convert.ToString(cRow.Cells[1].Value)), AnpUtil.ConvertToDouble(Convert.ToString(cRow.Cells[2].Value)));
                cPunto.SiglaProv = Convert.ToString(cRow.Cells[3].Value);
                Program.PuntiNotiList.Add(cPunto);
            }
            GcRepositoryMng.SavePuntiNoti();
            GcRepositoryMng.LoadOrigini();
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
