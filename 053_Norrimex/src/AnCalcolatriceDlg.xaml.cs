/*
 * Modal window whose cancel handler sets a false dialog result for its opener and then closes it.
 */
using System.Windows;
using System.Windows.Controls;

namespace Norrimex
{
    /// <summary>
    /// Interaction logic for AnCalcolatriceDlg.xaml
    /// </summary>
    public partial class AnCalcolatriceDlg : Window
    {
        public AnCalcolatriceDlg()
        {
            InitializeComponent();
        }

        private void m_btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

    }
}
