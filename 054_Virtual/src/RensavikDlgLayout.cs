using System;
using System.Drawing;
using System.Windows.Forms;

namespace Virtual
{
    /// <summary>
    /// Disposizione comune dei dialog semplici: una griglia etichetta/controllo e i pulsanti
    /// OK/Annulla in fondo.
    /// </summary>
    internal static class RensavikDlgLayout
    {
        public static TableLayoutPanel CreateGrid(Control cParent)
        {
            TableLayoutPanel cGrid = new TableLayoutPanel();
            cGrid.ColumnCount = 2;
            cGrid.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 130));
            cGrid.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            cGrid.Dock = DockStyle.Fill;
            cGrid.Padding = new Padding(8);
            cGrid.AutoScroll = true;
            cParent.Controls.Add(cGrid);
            return cGrid;
        }

        public static T AddRow<T>(TableLayoutPanel cGrid, string csLabel, T cControl) where T : Control
        {
            Label cLabel = new Label();
            cLabel.Text = csLabel;
            cLabel.AutoSize = true;
            cLabel.Anchor = AnchorStyles.Left;
            cControl.Dock = DockStyle.Fill;
            int nRow = cGrid.RowCount++;
            cGrid.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            cGrid.Controls.Add(cLabel, 0, nRow);
            cGrid.Controls.Add(cControl, 1, nRow);
            return cControl;
        }

        public static NumericUpDown CreateNumber(decimal nMin, decimal nMax, int nDecimals, decimal nValue)
        {
            NumericUpDown cNum = new NumericUpDown();
            cNum.Minimum = nMin;
            cNum.Maximum = nMax;
            cNum.DecimalPlaces = nDecimals;
            cNum.Value = Math.Max(nMin, Math.Min(nMax, nValue));
            return cNum;
        }

        /// <summary>Aggiunge OK e Annulla in basso; OK chiama cOkHandler, Annulla chiude.</summary>
        public static void AddButtons(Form cForm, EventHandler cOkHandler)
        {
            FlowLayoutPanel cPanel = new FlowLayoutPanel();
            cPanel.FlowDirection = FlowDirection.RightToLeft;
            cPanel.Dock = DockStyle.Bottom;
            cPanel.Height = 36;
            Button cBtnCancel = new Button();
            cBtnCancel.Text = "Annulla";
            cBtnCancel.DialogResult = DialogResult.Cancel;
            Button cBtnOk = new Button();
            cBtnOk.Text = "OK";
            cBtnOk.Click += cOkHandler;
            cPanel.Controls.Add(cBtnCancel);
            cPanel.Controls.Add(cBtnOk);
            cForm.Controls.Add(cPanel);
            cForm.AcceptButton = cBtnOk;
            cForm.CancelButton = cBtnCancel;
        }

        public static void SetupDialog(Form cForm, string csTitle, int nWidth, int nHeight)
        {
            cForm.Text = csTitle;
            cForm.ClientSize = new Size(nWidth, nHeight);
            cForm.FormBorderStyle = FormBorderStyle.FixedDialog;
            cForm.MaximizeBox = false;
            cForm.MinimizeBox = false;
            cForm.ShowInTaskbar = false;
            cForm.StartPosition = FormStartPosition.CenterParent;
        }
    }
}
