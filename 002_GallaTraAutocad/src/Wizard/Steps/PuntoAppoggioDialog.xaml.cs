/*
 * Collects a support point's id, X, Y and optional height, description and code in a modal window.
 * The constructor prefills the boxes from the caller's values. BtnConferma_Click parses the
 * numbers with the invariant culture and fills the public properties only when every check passes,
 * then closes with a true result. Callers should read the properties only after ShowDialog returns
 * true; otherwise they keep their defaults.
 */
using System.Globalization;
using System.Windows;
using GallaTra.Core.Enums;
using GallaTra.Core.Models;

namespace GallaTra.Autocad.Wizard.Steps
{
    /// <summary>
    /// Dialog di ricezione di un punto di appoggio: richiede id, coordinate e (facoltativi)
    /// quota e metadati, e restituisce i valori validati per il motore del wizard.
    /// </summary>
    public partial class PuntoAppoggioDialog : Window
    {
        public string IdPunto { get; private set; } = string.Empty;
        public double X { get; private set; }
        public double Y { get; private set; }
        public double? Quota { get; private set; }
        public string? Descrizione { get; private set; }
        public string? Codice { get; private set; }

        public PuntoAppoggioDialog(string idSuggerito, double? x = null, double? y = null,
            double? quota = null, string? descrizione = null, string? codice = null)
        {
            InitializeComponent();
            TxtId.Text = idSuggerito;
            // Values are written with the invariant culture and a dot, matching the invariant
            // parse in BtnConferma_Click; R writes the full value, so confirming unchanged gives
            // back the stored coordinate.
            if (x.HasValue) TxtX.Text = x.Value.ToString("R", CultureInfo.InvariantCulture);
            if (y.HasValue) TxtY.Text = y.Value.ToString("R", CultureInfo.InvariantCulture);
            // A null height leaves the box empty, and confirming an empty box gives back a null
            // Quota.
            if (quota.HasValue) TxtQuota.Text = quota.Value.ToString(CultureInfo.InvariantCulture);
            TxtDescrizione.Text = descrizione ?? string.Empty;
            TxtCodice.Text = codice ?? string.Empty;
        }

        private void BtnConferma_Click(object sender, RoutedEventArgs e)
        {
            // Only a non-blank id is required here; any prefix or uniqueness rule is up to the
            // caller.
            if (string.IsNullOrWhiteSpace(TxtId.Text))
            {
                TxtErrore.Text = "Indica un identificativo per il punto.";
                TxtErrore.Visibility = Visibility.Visible;
                return;
            }
            // Float with the invariant culture accepts surrounding spaces, a sign, a dot and an
            // exponent but no group separator, so "12,5" is rejected.
            if (!double.TryParse(TxtX.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out double x))
            {
                TxtErrore.Text = "La coordinata Est (X) deve essere un numero valido.";
                TxtErrore.Visibility = Visibility.Visible;
                return;
            }
            if (!double.TryParse(TxtY.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out double y))
            {
                TxtErrore.Text = "La coordinata Nord (Y) deve essere un numero valido.";
                TxtErrore.Visibility = Visibility.Visible;
                return;
            }
            // A blank height stays null instead of becoming 0; only non-blank text has to parse.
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

            // Reached only when every field is valid, so a failed attempt changes no property and
            // leaves the dialog open with the error shown. A blank description or code becomes
            // null.
            IdPunto = TxtId.Text.Trim();
            X = x;
            Y = y;
            Quota = quota;
            Descrizione = string.IsNullOrWhiteSpace(TxtDescrizione.Text) ? null : TxtDescrizione.Text.Trim();
            Codice = string.IsNullOrWhiteSpace(TxtCodice.Text) ? null : TxtCodice.Text.Trim();
            // Setting DialogResult closes the modal window and makes ShowDialog return true.
            DialogResult = true;
        }

        private void BtnAnnulla_Click(object sender, RoutedEventArgs e) => DialogResult = false;
    }
}
