using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace ReMap
{
    /// <summary>
    /// Mostra su Google Maps la posizione data in gradi, primi e secondi.
    /// </summary>
    public class AnGoogleMapDlg : Form
    {
        private WebBrowser m_cBrowser = new WebBrowser();

        public AnGoogleMapDlg(string csLatitude, string csLongitude)
        {
            Text = "Google Maps - " + csLatitude + " " + csLongitude;
            ClientSize = new Size(800, 600);
            m_cBrowser.Dock = DockStyle.Fill;
            m_cBrowser.ScriptErrorsSuppressed = true;
            Controls.Add(m_cBrowser);
            m_cBrowser.Navigate(GetUrl(csLatitude, csLongitude));
        }

        /// <summary>
        /// Indirizzo della mappa centrata sul punto (gradi decimali con il punto).
        /// </summary>
        public static string GetUrl(string csLatitude, string csLongitude)
        {
            double dLat = AnpConvertAngle.DmsToDeg(csLatitude);
            double dLong = AnpConvertAngle.DmsToDeg(csLongitude);
            return "https://maps.google.com/maps?q=" + dLat.ToString("0.000000", CultureInfo.InvariantCulture) + "," + dLong.ToString("0.000000", CultureInfo.InvariantCulture);
        }
    }
}
