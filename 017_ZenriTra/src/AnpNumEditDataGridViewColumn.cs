using System;
using System.Globalization;
using System.Windows.Forms;

namespace ZenriTra
{
    /// <summary>
    /// Colonna numerica della griglia: mostra i valori con DecimalLength decimali e, in modifica,
    /// accetta solo cifre, il separatore decimale e (se AllowNegative) il segno meno.
    /// </summary>
    public class AnpNumEditDataGridViewColumn : DataGridViewTextBoxColumn
    {
        private int m_nDecimalLength = 2;
        private bool m_bAllowNegative = true;

        public AnpNumEditDataGridViewColumn()
        {
            CellTemplate = new AnpNumEditDataGridViewCell();
            DefaultCellStyle.Format = "F" + m_nDecimalLength;
        }

        /// <summary>
        /// Numero di decimali mostrati e accettati.
        /// </summary>
        public int DecimalLength
        {
            get { return m_nDecimalLength; }
            set
            {
                m_nDecimalLength = Math.Max(0, value);
                DefaultCellStyle.Format = "F" + m_nDecimalLength;
            }
        }

        /// <summary>
        /// Il valore può essere negativo.
        /// </summary>
        public bool AllowNegative
        {
            get { return m_bAllowNegative; }
            set { m_bAllowNegative = value; }
        }

        public override object Clone()
        {
            AnpNumEditDataGridViewColumn cCol = (AnpNumEditDataGridViewColumn)base.Clone();
            cCol.m_nDecimalLength = m_nDecimalLength;
            cCol.m_bAllowNegative = m_bAllowNegative;
            return cCol;
        }

        /// <summary>
        /// True se il carattere può entrare nel testo della cella.
        /// </summary>
        internal bool IsCharAllowed(char c, string csText, int nSelStart)
        {
            if (char.IsControl(c) || char.IsDigit(c))
                return true;
            string csSep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            if (m_nDecimalLength > 0 && csSep.Length == 1 && c == csSep[0])
                return csText.IndexOf(c) < 0;
            if (m_bAllowNegative && c == '-')
                return nSelStart == 0 && csText.IndexOf('-') < 0;
            return false;
        }
    }

    /// <summary>
    /// Cella della colonna numerica: filtra i tasti premuti durante la modifica.
    /// </summary>
    public class AnpNumEditDataGridViewCell : DataGridViewTextBoxCell
    {
        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            if (DataGridView.EditingControl is TextBox cTxt)
            {
                cTxt.KeyPress -= EditingControl_KeyPress;
                cTxt.KeyPress += EditingControl_KeyPress;
            }
        }

        private void EditingControl_KeyPress(object sender, KeyPressEventArgs e)
        {
            TextBox cTxt = (TextBox)sender;
            if (OwningColumn is AnpNumEditDataGridViewColumn cCol && cCol.DataGridView != null
                && cCol.DataGridView.CurrentCell == this)
            {
                e.Handled = !cCol.IsCharAllowed(e.KeyChar, cTxt.Text, cTxt.SelectionStart);
            }
        }
    }
}
