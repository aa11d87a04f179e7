using System;
using System.Windows.Forms;

namespace Melbelix
{
    /// <summary>
    /// Modifica latitudine e longitudine di un punto del libretto, in gradi, primi e secondi (45°30'15.50").
    /// </summary>
    public class AnLatLongEditDlg : Form
    {
        private Label m_lblLat;
        private Label m_lblLong;
        private TextBox m_txtLatitudine;
        private TextBox m_txtLongitudine;
        private Button m_btnOk;
        private Button m_btnCancel;

        public AnLatLongEditDlg(double dLatitude, double dLongitude)
        {
            InitializeComponent();
            m_txtLatitudine.Text = AnConvertAngle.DegToDms(dLatitude);
            m_txtLongitudine.Text = AnConvertAngle.DegToDms(dLongitude);
        }

        /// <summary>Latitudine in DMS, come la legge AnConvertAngle.DmsToDeg.</summary>
        public string Latitudine
        {
            get { return m_txtLatitudine.Text.Trim(); }
        }

        /// <summary>Longitudine in DMS, come la legge AnConvertAngle.DmsToDeg.</summary>
        public string Longitudine
        {
            get { return m_txtLongitudine.Text.Trim(); }
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            if (!AnConvertAngle.IsDeg(Latitudine) || !AnConvertAngle.IsDeg(Longitudine))
            {
                MessageBox.Show("Inserire latitudine e longitudine in gradi, primi e secondi (es. 45°30'15.50\")", Text);
                return;
            }
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.m_lblLat = new Label();
            this.m_lblLong = new Label();
            this.m_txtLatitudine = new TextBox();
            this.m_txtLongitudine = new TextBox();
            this.m_btnOk = new Button();
            this.m_btnCancel = new Button();
            this.SuspendLayout();
            this.m_lblLat.AutoSize = true;
            this.m_lblLat.Location = new System.Drawing.Point(12, 15);
            this.m_lblLat.Name = "m_lblLat";
            this.m_lblLat.Text = "Latitudine:";
            this.m_lblLong.AutoSize = true;
            this.m_lblLong.Location = new System.Drawing.Point(12, 41);
            this.m_lblLong.Name = "m_lblLong";
            this.m_lblLong.Text = "Longitudine:";
            this.m_txtLatitudine.Location = new System.Drawing.Point(90, 12);
            this.m_txtLatitudine.Name = "m_txtLatitudine";
            this.m_txtLatitudine.Size = new System.Drawing.Size(150, 20);
            this.m_txtLongitudine.Location = new System.Drawing.Point(90, 38);
            this.m_txtLongitudine.Name = "m_txtLongitudine";
            this.m_txtLongitudine.Size = new System.Drawing.Size(150, 20);
            this.m_btnOk.Location = new System.Drawing.Point(84, 70);
            this.m_btnOk.Name = "m_btnOk";
            this.m_btnOk.Size = new System.Drawing.Size(75, 23);
            this.m_btnOk.Text = "OK";
            this.m_btnOk.Click += new EventHandler(this.m_btnOk_Click);
            this.m_btnCancel.DialogResult = DialogResult.Cancel;
            this.m_btnCancel.Location = new System.Drawing.Point(165, 70);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Size = new System.Drawing.Size(75, 23);
            this.m_btnCancel.Text = "Annulla";
            this.AcceptButton = this.m_btnOk;
            this.CancelButton = this.m_btnCancel;
            this.ClientSize = new System.Drawing.Size(254, 104);
            this.Controls.Add(this.m_lblLat);
            this.Controls.Add(this.m_lblLong);
            this.Controls.Add(this.m_txtLatitudine);
            this.Controls.Add(this.m_txtLongitudine);
            this.Controls.Add(this.m_btnOk);
            this.Controls.Add(this.m_btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnLatLongEditDlg";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Latitudine e longitudine";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
