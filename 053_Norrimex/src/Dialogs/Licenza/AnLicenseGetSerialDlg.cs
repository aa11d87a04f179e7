using System;
using System.Windows.Forms;

namespace Norrimex.Dialogs.Licenza
{
    /// <summary>
    /// Chiede il numero seriale per l'attivazione offline. OK solo con un seriale non vuoto.
    /// </summary>
    public class AnLicenseGetSerialDlg : Form
    {
        private readonly TextBox m_txtSeriale = new TextBox();

        public string Seriale
        {
            get { return m_txtSeriale.Text.Trim(); }
        }

        public AnLicenseGetSerialDlg()
        {
            Text = "Melbelix";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new System.Drawing.Size(320, 100);

            Label lblSeriale = new Label { Text = "Numero seriale:", Left = 12, Top = 12, AutoSize = true };
            m_txtSeriale.SetBounds(12, 32, 296, 20);
            Button btnOk = new Button { Text = "OK", Left = 152, Top = 64, Width = 75 };
            Button btnCancel = new Button { Text = "Annulla", Left = 233, Top = 64, Width = 75, DialogResult = DialogResult.Cancel };
            btnOk.Click += new EventHandler(m_btnOk_Click);

            Controls.AddRange(new Control[] { lblSeriale, m_txtSeriale, btnOk, btnCancel });
            AcceptButton = btnOk;
            CancelButton = btnCancel;
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(Seriale))
            {
                MessageBox.Show("Inserire il numero seriale.", "Melbelix", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
