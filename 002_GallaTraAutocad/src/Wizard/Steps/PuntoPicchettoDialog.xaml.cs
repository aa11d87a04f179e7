using System.Globalization;
using System.Windows;

namespace GallaTra.Autocad.Wizard.Steps
{
    /// <summary>
    /// Dialog di un punto picchetto indicato sul disegno: la posizione è quella cliccata, qui si
    /// confermano id e (facoltativi) quota e metadati.
    /// </summary>
    public partial class PuntoPicchettoDialog : Window
    {
        public string IdPunto { get; private set; } = string.Empty;
        public double? Quota { get; private set; }
        public string? Descrizione { get; private set; }
        public string? Codice { get; private set; }

        public PuntoPicchettoDialog(string idSuggerito, double est, double nord)
        {
            InitializeComponent();
            TxtId.Text = idSuggerito;
            TxtPosizione.Text = string.Format(CultureInfo.InvariantCulture, "Est {0:0.000}  Nord {1:0.000}", est, nord);
        }

        private void BtnConferma_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(TxtId.Text))
            {
                TxtErrore.Text = "Indica un identificativo per il punto.";
                TxtErrore.Visibility = Visibility.Visible;
                return;
            }
            double? quota = null;
            if (!string.IsNullOrWhiteSpace(TxtQuota.Text))
            {
                if (!double.TryParse(TxtQuota.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out double q))
                {
                    TxtErrore.Text = "La quota, se indicata, deve essere un numero valido.";
                    TxtErrore.Visibility = Visibility.Visible;
                    return;
                }
                quota = q;
            }

            IdPunto = TxtId.Text.Trim();
            Quota = quota;
            Descrizione = string.IsNullOrWhiteSpace(TxtDescrizione.Text) ? null : TxtDescrizione.Text.Trim();
            Codice = string.IsNullOrWhiteSpace(TxtCodice.Text) ? null : TxtCodice.Text.Trim();
            DialogResult = true;
        }

        private void BtnAnnulla_Click(object sender, RoutedEventArgs e) => DialogResult = false;
    }
}
