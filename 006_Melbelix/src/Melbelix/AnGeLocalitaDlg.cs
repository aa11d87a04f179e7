using System;
using System.Windows.Forms;

namespace Melbelix
{
    /// <summary>
    /// Chiede la località (indirizzo, città o "lat,long") su cui centrare la mappa del libretto.
    /// </summary>
    public class AnGeLocalitaDlg : Form
    {
        private Label m_lblLocalita;
        private TextBox m_txtLocalita;
        private Button m_btnOk;
        private Button m_btnCancel;

        public AnGeLocalitaDlg()
        {
            InitializeComponent();
        }

        public string Localita
        {
            get { return m_txtLocalita.Text.Trim(); }
            set { m_txtLocalita.Text = value; }
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            // Senza località la mappa non ha dove andare.
            if (Localita.Length == 0)
            {
                MessageBox.Show("Inserire una località", Text);
                return;
            }
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.m_lblLocalita = new Label();
            this.m_txtLocalita = new TextBox();
            this.m_btnOk = new Button();
            this.m_btnCancel = new Button();
            this.SuspendLayout();
            this.m_lblLocalita.AutoSize = true;
            this.m_lblLocalita.Location = new System.Drawing.Point(12, 15);
            this.m_lblLocalita.Name = "m_lblLocalita";
            this.m_lblLocalita.Text = "Località:";
            this.m_txtLocalita.Location = new System.Drawing.Point(70, 12);
            this.m_txtLocalita.Name = "m_txtLocalita";
            this.m_txtLocalita.Size = new System.Drawing.Size(250, 20);
            this.m_btnOk.Location = new System.Drawing.Point(164, 44);
            this.m_btnOk.Name = "m_btnOk";
            this.m_btnOk.Size = new System.Drawing.Size(75, 23);
            this.m_btnOk.Text = "OK";
            this.m_btnOk.Click += new EventHandler(this.m_btnOk_Click);
            this.m_btnCancel.DialogResult = DialogResult.Cancel;
            this.m_btnCancel.Location = new System.Drawing.Point(245, 44);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Size = new System.Drawing.Size(75, 23);
            this.m_btnCancel.Text = "Annulla";
            this.AcceptButton = this.m_btnOk;
            this.CancelButton = this.m_btnCancel;
            this.ClientSize = new System.Drawing.Size(334, 78);
            this.Controls.Add(this.m_lblLocalita);
            this.Controls.Add(this.m_txtLocalita);
            this.Controls.Add(this.m_btnOk);
            this.Controls.Add(this.m_btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnGeLocalitaDlg";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Vai a località";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
