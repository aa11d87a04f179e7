using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using AnTakeOffData;

namespace ANTarTreeCtrl.Dialogs
{
    /// <summary>Proprietà della voce: code, description, unit and price, written back to the item on OK.</summary>
    public class ANTarVoiceDlg : Form
    {
        private readonly TarVoice m_cVoice;
        private readonly TextBox m_cCode = new TextBox();
        private readonly TextBox m_cDescr = new TextBox();
        private readonly TextBox m_cUM = new TextBox();
        private readonly TextBox m_cPrice = new TextBox();

        public ANTarVoiceDlg(TarVoice cVoice)
        {
            m_cVoice = cVoice ?? new TarVoice();
            Text = "Proprietà";
            Size = new Size(420, 220);
            StartPosition = FormStartPosition.CenterParent;
            var grid = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2 };
            grid.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 90));
            grid.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            AddRow(grid, "Codice", m_cCode, m_cVoice.Code);
            AddRow(grid, "Descrizione", m_cDescr, m_cVoice.Descr);
            AddRow(grid, "U.M.", m_cUM, m_cVoice.UM);
            AddRow(grid, "Prezzo", m_cPrice, m_cVoice.Price.ToString(CultureInfo.CurrentCulture));
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
            var btnCancel = new Button { Text = "Annulla", DialogResult = DialogResult.Cancel };
            var btnOk = new Button { Text = "OK" };
            btnOk.Click += BtnOk_Click;
            buttons.Controls.Add(btnCancel);
            buttons.Controls.Add(btnOk);
            Controls.Add(grid);
            Controls.Add(buttons);
            AcceptButton = btnOk;
            CancelButton = btnCancel;
        }

        private static void AddRow(TableLayoutPanel grid, string label, TextBox box, string value)
        {
            box.Dock = DockStyle.Fill;
            box.Text = value ?? "";
            grid.Controls.Add(new Label { Text = label, AutoSize = true });
            grid.Controls.Add(box);
        }

        private void BtnOk_Click(object sender, EventArgs e)
        {
            double dPrice;
            if (!double.TryParse(m_cPrice.Text, NumberStyles.Any, CultureInfo.CurrentCulture, out dPrice))
            {
                MessageBox.Show("Prezzo non valido");
                return;
            }
            m_cVoice.Code = m_cCode.Text;
            m_cVoice.Descr = m_cDescr.Text;
            m_cVoice.UM = m_cUM.Text;
            m_cVoice.Price = dPrice;
            DialogResult = DialogResult.OK;
        }
    }
}
