/*
 * Asks for a control point's id and east/north coordinates, prefilled from the caller's values,
 * and exposes them once confirmed. BtnConferma_Click checks all three fields together and sets the
 * properties and a true result only when all of them are valid.
 */
using System.Globalization;
using System.Windows;

namespace GallaTra.Autocad.Wizard.Steps
{
    /// <summary>
    /// Dialog di ricezione di un punto di controllo: richiede l'identificativo e le due
    /// coordinate (precompilate con i valori ricevuti) e restituisce i valori validati
    /// per il motore del wizard.
    /// </summary>
    public partial class PuntoControlloDialog : Window
    {
        public string IdPunto { get; private set; } = string.Empty;
        public double Est { get; private set; }
        public double Nord { get; private set; }

        public PuntoControlloDialog(string idSuggerito, double? est = null, double? nord = null)
        {
            InitializeComponent();
            TxtId.Text = idSuggerito;
            // Written with the invariant culture, so the confirm step parses the text back the
            // same way whatever the user's locale.
            if (est.HasValue) TxtEst.Text = est.Value.ToString(CultureInfo.InvariantCulture);
            if (nord.HasValue) TxtNord.Text = nord.Value.ToString(CultureInfo.InvariantCulture);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Selecting all lets typing replace the prefilled east value at once.
            TxtEst.Focus();
            TxtEst.SelectAll();
        }

        private void BtnConferma_Click(object sender, RoutedEventArgs e)
        {
            // The checks short-circuit and share one message, so the user is not told which field
            // failed.
            if (string.IsNullOrWhiteSpace(TxtId.Text)
                || !double.TryParse(TxtEst.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out double est)
                || !double.TryParse(TxtNord.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out double nord))
            {
                TxtErrore.Text = "Indica un identificativo e due coordinate numeriche valide.";
                TxtErrore.Visibility = Visibility.Visible;
                return;
            }
            IdPunto = TxtId.Text.Trim();
            Est = est;
            Nord = nord;
            DialogResult = true;
        }

        private void BtnAnnulla_Click(object sender, RoutedEventArgs e) => DialogResult = false;
    }
}
