using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace ZenriTra.Dialogs.Punti
{
    /// <summary>
    /// Allegato (foto o documento) di un punto: il percorso va nel punto (Attach) e nei dati
    /// estesi ANP_POINT_ATTACH della sua entità, da cui lo rilegge il gestore dei punti.
    /// </summary>
    public partial class AnpPointMetadataDlg : AnpBaseDlg
    {
        private AnpPoint m_cPoint;

        public AnpPointMetadataDlg(AnpPoint cPoint)
        {
            InitializeComponent();
            m_cPoint = cPoint;
            m_lblPoint.Text = cPoint.Name + "   X " + cPoint.Point.X.ToString("f3") + "   Y " + cPoint.Point.Y.ToString("f3") + "   Z " + cPoint.Point.Z.ToString("f3");
            m_txtAttach.Text = cPoint.Attach;
        }

        private void m_btnBrowse_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog cDlg = new OpenFileDialog())
            {
                cDlg.Filter = "Tutti i file (*.*)|*.*";
                if (cDlg.ShowDialog(this) == DialogResult.OK)
                    m_txtAttach.Text = cDlg.FileName;
            }
        }

        private void m_btnOpen_Click(object sender, EventArgs e)
        {
            if (File.Exists(m_txtAttach.Text))
                Process.Start(new ProcessStartInfo(m_txtAttach.Text) { UseShellExecute = true });
        }

        private void m_btnRemove_Click(object sender, EventArgs e)
        {
            m_txtAttach.Text = string.Empty;
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            m_cPoint.Attach = m_txtAttach.Text.Trim();
            if (m_cPoint.ObjectId.IsValid && !m_cPoint.ObjectId.IsErased)
                Program.AnpDocument.Database.SetXData(m_cPoint.ObjectId, AnpCommon.AppXDataName, "ANP_POINT_ATTACH", m_cPoint.Attach);
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
