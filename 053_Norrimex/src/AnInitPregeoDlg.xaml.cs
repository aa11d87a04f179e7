/*
 * Shows the given AnData items in a grid so the user can pick one or more. OK closes with true
 * only when at least one row is selected. Otherwise it shows a warning and keeps the dialog open.
 * A double click on the grid acts the same as OK. The dialog has no selection property of its own.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using LanguageMelbelix = Norrimex.LanguageRes.Language;

namespace Norrimex
{
    public partial class AnInitPregeoDlg : Window
    {
        public AnInitPregeoDlg(List<AnData> cFilesList)
        {
            InitializeComponent();

            // Lets bindings in the XAML refer to members of the dialog itself.
            this.DataContext = this;
            m_dgEstratti.ItemsSource = null;
            // The caller's list is bound directly, not copied.
            m_dgEstratti.ItemsSource = cFilesList;
        }

        private void m_btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void m_btnOk_Click(object sender, RoutedEventArgs e)
        {
            if (m_dgEstratti.SelectedItems.Count == 0)
            {
                Program.MessageBox("Attenzione nessun file selezionato.");
                return;
            }

            this.DialogResult = true;
            this.Close();
        }

        private void m_dgEstratti_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Runs the OK logic, so a double click with no selection also shows the warning.
            m_btnOk_Click(null, null);
        }
    }
}
