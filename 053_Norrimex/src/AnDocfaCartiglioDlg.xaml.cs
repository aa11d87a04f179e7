/*
 * Modal dialog that collects a sheet format, a title-block name, a floor, a destination and a
 * height. The combo lists come from AnInDocfaMng, and the name box is prefilled by the caller. OK
 * copies the inputs into the public fields only after a sheet is chosen and the name is not
 * already used in the current drawing.
 */
using System.Windows;
using System.Windows.Controls;

namespace Norrimex
{
    /// <summary>
    /// Interaction logic for AnDocfaCartiglioDlg.xaml
    /// </summary>
    public partial class AnDocfaCartiglioDlg : Window
    {
        /// <summary>
        /// Foglio stays null until OK succeeds; the string fields start empty and keep that value
        /// on Cancel.
        /// </summary>
        public AnData Foglio;
        public string NomePlan = "";
        public string Piano = "";
        public string Destinazione = "";
        public string Altezza = "";
        /// <summary>
        /// init
        /// </summary>
        public AnDocfaCartiglioDlg(string csCartiglioName)
        {
            InitializeComponent();
            m_txtNomePlan.Text = csCartiglioName;

            m_cmbFoglio.ItemsSource = AnInDocfaMng.GetFormatiCartiglio();
            m_cmbPiano.ItemsSource = AnInDocfaMng.GetPiani();
            m_cmbDest.ItemsSource = AnInDocfaMng.GetDestinazioni();
            m_cmbAltezza.ItemsSource = AnInDocfaMng.GetAltezze();
        } // end init

        /// <summary>
        /// m_btnCancel_Click
        /// </summary>
        private void m_btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        } // end m_btnCancel_Click

        /// <summary>
        /// m_btnOk_Click
        /// </summary>
        private void m_btnOk_Click(object sender, RoutedEventArgs e)
        {
            // Only a null selection is rejected here; the later as-cast gives null for an item
            // that is not AnData.
            if (m_cmbFoglio.SelectedItem == null)
            {
                Program.MessageBox("Attenzione nessun Foglio selezionato");
                return;
            }
            // The name is checked with null as the second argument, and a clash keeps the dialog
            // open.
            if (AnInDocfaMng.ExistCartiglioName(m_txtNomePlan.Text, null))
            {
                Program.MessageBox("Attenzione Nome Cartiglio " + m_txtNomePlan.Text + " già presente nel Disegno corrente.");
                return;
            }

            // salvo l'interfaccia in variabili di classe
            Foglio = m_cmbFoglio.SelectedItem as AnData;
            NomePlan = m_txtNomePlan.Text;
            // Text is read rather than SelectedItem, so no selection is required here and an empty
            // string can be stored.
            Piano = m_cmbPiano.Text;
            Destinazione = m_cmbDest.Text;
            Altezza = m_cmbAltezza.Text;

            DialogResult = true;
            Close();

        } // end m_btnOk_Click
    } // end class
} // end namespace
