/*
 * Modal dialog that shows latitude, longitude and altitude as text and, on OK, parses them into
 * the public fields. Both angles must pass AnConvertAngle.IsDeg before any field is written, and
 * only then is DialogResult set to true.
 */
using System.Windows;
using Norrimex.LanguageRes;

namespace Norrimex
{
    /// <summary>
    /// Interaction logic for AnCoorWgs84Dlg.xaml
    /// </summary>
    public partial class AnCoorWgs84Dlg : Window
    {
        /// <summary>
        /// These are written only by a successful OK; after Cancel they keep their default of 0.
        /// </summary>
        public double Latitude;
        public double Longitude;
        public double Altitude;

        /// <summary>
        /// init
        /// </summary>
        public AnCoorWgs84Dlg(string csLat, string csLong, string csAlt)
        {
            InitializeComponent();
            m_txtLatitude.Text = csLat;
            m_txtLongitude.Text = csLong;
            m_txtAltitude.Text = csAlt;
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
            string csLat = m_txtLatitude.Text;
            string csLong = m_txtLongitude.Text;
            string csAlt = m_txtAltitude.Text;

            // Latitude is checked before longitude, so when both are wrong only the latitude
            // message appears, and the dialog stays open.
            if (!AnConvertAngle.IsDeg(csLat))
            {
                Program.MessageBox(LanguageRes.Language.msgLatIncorrect);
                return;
            }
            if (!AnConvertAngle.IsDeg(csLong))
            {
                Program.MessageBox(LanguageRes.Language.msgLongIncorrect);
                return;
            }

            Latitude = AnConvertAngle.DmsToDeg(csLat);
            Longitude = AnConvertAngle.DmsToDeg(csLong);
            // Altitude is not validated; its text goes straight to ConvertToDouble.
            Altitude = AnUtility.ConvertToDouble(csAlt);

            DialogResult = true;
            Close();
        } // end m_btnOk_Click
    } // end class
} // end namespace
