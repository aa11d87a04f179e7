/*
 * Modal dialog that shows the caller's areas in a grid, with the extract name above it. It accepts
 * only when at least one area has Visible set, and the shown code never adds or removes list
 * entries.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Controls;
using System.Collections.Generic;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;

namespace Norrimex
{
    /// <summary>
    /// Proposta di stralcio atti di aggiornamento
    /// </summary>
    public partial class AnPropStralcioDlg : Window
    {
        List<AnGlobalArea> m_cAreeList;

        public AnPropStralcioDlg(ref List<AnGlobalArea> cAreeList)
        {
            InitializeComponent();

            m_cAreeList = cAreeList;

            // per il refresh
            m_dgAree.ItemsSource = null;
            m_dgAree.ItemsSource = m_cAreeList;

            string csNomeGestore;
            Program.Database.GetEstrattoName(out csNomeGestore);

            m_txtNomeEstratto.Text = csNomeGestore;
        }

        private void m_btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void m_btnOk_Click(object sender, RoutedEventArgs e)
        {
            bool bOK = false;

            // Stops at the first visible area. An empty list leaves bOK false, so the dialog stays
            // open after the warning.
            foreach (AnGlobalArea cArea in m_cAreeList)
            {
                if (cArea.Visible)
                {
                    bOK = true;
                    break;
                }
            }

            if (!bOK)
            {
                Program.MessageBox("Attenzione nessuna Particella selezionata.");
                return;
            }

            DialogResult = true;
            Close();
        }
    }
}
