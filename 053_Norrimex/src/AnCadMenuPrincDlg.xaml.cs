/*
 * Main menu window whose top-level buttons all share one click handler. Each button's Tag string
 * names a submenu, and the handler maps that string to an AnSubMenuType value for ViewSubMenu.
 * Cancel closes the window with a false dialog result.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Norrimex
{
    /// <summary>
    /// Логика взаимодействия для AnCadMenuPrincDlg.xaml
    /// </summary>
    public partial class AnCadMenuPrincDlg : Window
    {
        public AnCadMenuPrincDlg()
        {
            InitializeComponent();
        }

        private void m_btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void Window_MouseLeftButtonDown_1(object sender, MouseButtonEventArgs e)
        {
        }

        private void m_btnProposta_Click(object sender, RoutedEventArgs e)
        {

        }

        private void ViewSubMenu(AnSubMenuType cSubMenuType)
        {
        }

        /// <summary>
        /// Shared by the menu buttons; the button's Tag string chooses the submenu. A sender that
        /// is not a Button is ignored. A Tag matching none of the cases falls through the switch
        /// and no submenu is chosen.
        /// </summary>
        private void m_btnEdit_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (btn == null)
                return;

            // Tag values must match the case strings exactly, including capitals, so "file"
            // selects nothing.
            string csButName = btn.Tag.ToString();
            
            switch (csButName)
            {
                case "File":
                    ViewSubMenu(AnSubMenuType.File);
                    break;
                case "Format":
                    ViewSubMenu(AnSubMenuType.Format);
                    break;
                case "Insert":
                    ViewSubMenu(AnSubMenuType.Insert);
                    break;
                case "Modify":
                    ViewSubMenu(AnSubMenuType.Modify);
                    break;
                case "Draw":
                    ViewSubMenu(AnSubMenuType.Draw);
                    break;
                case "Edit":
                    ViewSubMenu(AnSubMenuType.Edit);
                    break;
                case "Tools":
                    ViewSubMenu(AnSubMenuType.Tools);
                    break;
                case "View":
                    ViewSubMenu(AnSubMenuType.View);
                    break;
            }
        }
    }
}
