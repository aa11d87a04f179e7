/*
 * Modal WPF dialog that edits a station name, an instrument height and a comment, and shows a list
 * of AnGlobalPoint rows in a grid. A caller passes the starting values, or only the list, to a
 * constructor and calls ShowDialog. On a true result it reads Stazione, HStrum and Commento, which
 * only the OK handler fills from the text boxes. The grid is bound to the caller's own collection
 * instance, so rows edited in the grid change the caller's objects directly.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls;


namespace Norrimex
{
    /// <summary>
    /// Logica di interazione per AnAllineamentoAltDlg.xaml
    /// </summary>
    public partial class AnAllineamentoAltDlg : System.Windows.Window
    {
        /// <summary>
        /// Holds the station name read from m_txtName on OK; OK is refused while it is null or
        /// empty.
        /// </summary>
        string m_csStazione;
        public string Stazione
        {
            get { return m_csStazione; }
            set { m_csStazione = value; }
        }

        double m_dHStrum;
        public double HStrum
        {
            get { return m_dHStrum; }
            set { m_dHStrum = value; }
        }

        string m_csCommento;
        public string Commento
        {
            get { return m_csCommento; }
            set { m_csCommento = value; }
        }

        ObservableCollection<AnGlobalPoint> m_cPointsList;

        /// <summary>
        /// The list is the caller's collection object, not a copy; the height is shown with three
        /// decimals, so 1.5 appears as "1.500".
        /// </summary>
        public AnAllineamentoAltDlg(string csStazione, double dHStrum, string csCommento, ref ObservableCollection<AnGlobalPoint> cPointsList)
        {
            InitializeComponent();

            m_txtName.Text = csStazione;
            m_txtCommento.Text = csCommento;
            m_txtHStazione.Text = dHStrum.ToString("f3");

            m_cPointsList = cPointsList;
            // Clearing ItemsSource first makes the grid rebind even when it already holds this
            // same collection.
            m_dgPoints.ItemsSource = null;
            m_dgPoints.ItemsSource = m_cPointsList;
        }

        /// <summary>
        /// With this constructor the text boxes keep their XAML defaults, and the three properties
        /// stay null or 0 until OK is pressed.
        /// </summary>
        public AnAllineamentoAltDlg(ref ObservableCollection<AnGlobalPoint> cPointsList)
        {
            InitializeComponent();

            m_cPointsList = cPointsList;
            m_dgPoints.ItemsSource = null;
            m_dgPoints.ItemsSource = m_cPointsList;
        }



        private void m_btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            Close();
        }

        private void m_btnOk_Click(object sender, RoutedEventArgs e)
        {
            // The fields are copied before the Stazione check, so after a refused OK the
            // properties already hold the typed values; the dialog stays open because DialogResult
            // is not set.
            m_csStazione = m_txtName.Text;
            m_csCommento = m_txtCommento.Text;
            m_dHStrum = AnUtility.ConvertToDouble(m_txtHStazione.Text);

            if (string.IsNullOrEmpty(m_csStazione))
            {
                Program.MessageBox("Attenzione il campo Stazione è obbligatorio");
                return;
            }
            DialogResult = true;
            Close();
        }
    }
}
