/*
 * Modal dialog that reads one number: OK parses the text box, refuses zero and closes with
 * DialogResult true, leaving the result in Value.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Norrimex
{
    /// <summary>
    /// Logica di interazione per AnGetValueDlg.xaml
    /// </summary>
    public partial class AnGetValueDlg : Window
    {
        public double Value;

        public AnGetValueDlg()
        {
            InitializeComponent();
        }

        private void m_btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void m_btnOk_Click(object sender, RoutedEventArgs e)
        {
            Value = AnUtility.ConvertToDouble(m_txtValue.Text);
            // Zero is rejected, so the dialog stays open and a value of 0 can't be confirmed.
            if (Value == 0)
            {
                Program.MessageBox("Attenzione valore inserito errato");
                return;
            }
            DialogResult = true;
            Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            m_txtValue.Focus();
            m_txtValue.SelectAll();
        }

        private void m_txtValue_KeyUp(object sender, KeyEventArgs e)
        {
            // Enter reuses the OK handler; passing nulls works because that handler ignores its
            // arguments.
            if (e.Key == Key.Return)
                m_btnOk_Click(null, null);
        }
    }
}
