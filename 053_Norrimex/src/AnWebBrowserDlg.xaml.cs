using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Norrimex.Properties;

namespace Norrimex
{
    /// <summary>
    /// Interaction logic for AnWebBrowserDlg.xaml
    /// </summary>
    public partial class AnWebBrowserDlg : Window
    {
        /// <summary>
        /// init
        /// </summary>
        public AnWebBrowserDlg()
        {
            InitializeComponent();

            // Ripristino pagina di default
            string csLink = Settings.Default.LinkPageSIT;
            // With no saved page, the address box and the browser stay empty.
            if (string.IsNullOrEmpty(csLink))
                return;

            m_txtUrl.Text = csLink;
            wbMain.Navigate(new Uri(csLink, UriKind.RelativeOrAbsolute));

        } // end init

        /// <summary>
        /// m_txtUrl_KeyUp
        /// </summary>
        private void m_txtUrl_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                string csLink = m_txtUrl.Text;
                if (string.IsNullOrEmpty(csLink))
                    return;

                // Saved only when Enter is pressed with non-empty text. If the Uri can't be built
                // or navigated to, the address is not saved.
                try
                {
                    wbMain.Navigate(new Uri(csLink, UriKind.RelativeOrAbsolute));
                }
                catch (UriFormatException)
                {
                    return;
                }
                catch (ArgumentException)
                {
                    return;
                }
                
                // salvo la pagina di default
                Settings.Default.LinkPageSIT = csLink;
                Settings.Default.Save();
            }
        } // end m_txtUrl_KeyUp
    } // end class
} // end namespace
