using System.Collections.ObjectModel;
using System.Windows;

namespace Norrimex
{
    /// <summary>
    /// classe di AnGestCodiciDlg: la tabella dei codici (codice, simbolo, tipo) che
    /// AnCodiciMng legge e salva in codici.dat.
    /// </summary>
    public partial class AnGestCodiciDlg : Window
    {
        ObservableCollection<AnData> m_cCodiciList;

        public AnGestCodiciDlg(ObservableCollection<AnData> cCodiciList)
        {
            InitializeComponent();
            // The dialog edits a copy; CodiciList holds the result only after OK.
            m_cCodiciList = new ObservableCollection<AnData>(cCodiciList);
            m_dgCodici.ItemsSource = m_cCodiciList;
        }

        /// <summary>
        /// lista dei codici dopo la modifica
        /// </summary>
        public ObservableCollection<AnData> CodiciList
        {
            get { return m_cCodiciList; }
        }

        private void m_btnOk_Click(object sender, RoutedEventArgs e)
        {
            m_dgCodici.CommitEdit();
            foreach (AnData cCodice in m_cCodiciList)
            {
                if (string.IsNullOrEmpty(cCodice.Name))
                {
                    Program.MessageBox("Attenzione il codice è obbligatorio.");
                    return;
                }
                if (cCodice.Value2 == null)
                    cCodice.Value2 = "Seleziona";
            }
            DialogResult = true;
            Close();
        }

        private void m_btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}
