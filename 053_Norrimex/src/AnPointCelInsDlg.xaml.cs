/*
 * Dialog window that loads its XAML layout; its two click handlers have empty bodies.
 */
using System.Windows;
using System.Windows.Controls;

namespace Norrimex
{
    /// <summary>
    /// Логика взаимодействия для AnPointCelInsDlg.xaml
    /// </summary>
    public partial class AnPointCelInsDlg : Window
    {
        public AnPointCelInsDlg()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {

        }

        private void m_btnCancel_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
