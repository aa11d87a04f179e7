using System;
using System.Drawing;
using System.Windows.Forms;

namespace ReMap
{
    /// <summary>
    /// Configurazione del tracker GPS: intervallo di lettura, frequenza del tracciato, raggio e colore del
    /// cerchio della posizione, salvataggio del tracciato.
    /// </summary>
    public class AnConfigTrackerDlg : Form
    {
        private NumericUpDown m_numInterval = new NumericUpDown();
        private NumericUpDown m_numFreq = new NumericUpDown();
        private NumericUpDown m_numRaggio = new NumericUpDown();
        private NumericUpDown m_numColor = new NumericUpDown();
        private CheckBox m_ckSaveTrack = new CheckBox();
        private Button m_btnOk = new Button();
        private Button m_btnCancel = new Button();

        public AnConfigTrackerDlg()
        {
            Text = "Configurazione tracker";
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ShowInTaskbar = false;
            ClientSize = new Size(300, 210);
            AddRow("Intervallo (s)", m_numInterval, 10, 1, 3600, 0);
            AddRow("Frequenza tracciato", m_numFreq, 40, 1, 3600, 0);
            AddRow("Raggio posizione", m_numRaggio, 70, 0, 10000, 2);
            AddRow("Colore (indice)", m_numColor, 100, 1, 255, 0);
            m_ckSaveTrack.Text = "Salva il tracciato";
            m_ckSaveTrack.SetBounds(10, 130, 200, 22);
            m_btnOk.Text = "OK"; m_btnOk.SetBounds(130, 172, 75, 26);
            m_btnCancel.Text = "Annulla"; m_btnCancel.SetBounds(215, 172, 75, 26);
            m_btnCancel.DialogResult = DialogResult.Cancel;
            m_btnOk.Click += m_btnOk_Click;
            Controls.AddRange(new Control[] { m_ckSaveTrack, m_btnOk, m_btnCancel });
            AcceptButton = m_btnOk;
            CancelButton = m_btnCancel;

            m_numInterval.Value = Clamp(m_numInterval, Properties.Settings.Default.g_GpsInterval);
            m_numFreq.Value = Clamp(m_numFreq, Properties.Settings.Default.g_GpsFreqTracciato);
            m_numRaggio.Value = Clamp(m_numRaggio, Properties.Settings.Default.g_GpsRaggio);
            m_numColor.Value = Clamp(m_numColor, Properties.Settings.Default.g_GpsColorIndex);
            m_ckSaveTrack.Checked = Properties.Settings.Default.g_GpsSaveTrack;
        }

        private void AddRow(string csLabel, NumericUpDown cNum, int y, decimal dMin, decimal dMax, int nDecimals)
        {
            Label cLbl = new Label();
            cLbl.Text = csLabel;
            cLbl.SetBounds(10, y + 2, 150, 20);
            cNum.SetBounds(170, y, 120, 20);
            cNum.Minimum = dMin;
            cNum.Maximum = dMax;
            cNum.DecimalPlaces = nDecimals;
            Controls.Add(cLbl);
            Controls.Add(cNum);
        }

        private static decimal Clamp(NumericUpDown cNum, decimal dValue)
        {
            return Math.Max(cNum.Minimum, Math.Min(cNum.Maximum, dValue));
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            Properties.Settings.Default.g_GpsInterval = m_numInterval.Value;
            Properties.Settings.Default.g_GpsFreqTracciato = m_numFreq.Value;
            Properties.Settings.Default.g_GpsRaggio = m_numRaggio.Value;
            Properties.Settings.Default.g_GpsColorIndex = (int)m_numColor.Value;
            Properties.Settings.Default.g_GpsSaveTrack = m_ckSaveTrack.Checked;
            Properties.Settings.Default.Save();
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
