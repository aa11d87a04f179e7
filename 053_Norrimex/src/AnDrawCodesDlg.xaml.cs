/*
 * Dialog that edits two persisted settings, the code scale and a colour index, and shows that
 * colour as a filled swatch. The colour index is kept in a field while the dialog is open and is
 * written to Settings only on OK, together with the scale. Cancel discards everything, including a
 * colour already picked with the Select button.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Norrimex.Properties;

namespace Norrimex
{
    /// <summary>
    /// Interaction logic for AnDrawCodesDlg.xaml
    /// </summary>
    public partial class AnDrawCodesDlg : Window
    {
        /// <summary>
        /// init
        /// </summary>
        short m_nColorIndex = 1;
        /// <summary>
        /// The scale is shown with two decimals, so 1.5 appears as "1.50"; the stored colour index
        /// replaces the initial value of 1.
        /// </summary>
        public AnDrawCodesDlg()
        {
            InitializeComponent();

            m_txtScale.Text = Settings.Default.ScaleCodici.ToString("f2");
            m_nColorIndex = Settings.Default.LayerCodiciColorIndex;

            byte dR;
            byte dG;
            byte dB;
            // The index is turned into RGB bytes so the swatch can show it as a WPF brush.
            Program.PromptMng.GetColor(m_nColorIndex, out dR, out dG, out dB);
            m_rLayerColor.Fill = new SolidColorBrush(System.Windows.Media.Color.FromRgb(dR, dG, dB));

        } // end init

        /// <summary>
        /// m_btnOk_Click
        /// </summary>

        private void m_btnOk_Click(object sender, RoutedEventArgs e)
        { 
            double dScale = AnUtility.ConvertToDouble(m_txtScale.Text);
            // Zero and negative values are refused and the dialog stays open, so nothing is saved.
            if (dScale <= 0)
            {
                Program.MessageBox("Attenzione il parametro Scala deve essere > 0");
                return;
            }

            // This is the only place both settings are written, and Save persists them beyond the
            // session.
            Settings.Default.ScaleCodici = dScale;
            Settings.Default.LayerCodiciColorIndex = m_nColorIndex;
            Settings.Default.Save();
        
            DialogResult = true;
            Close();
        } // end m_btnOk_Click

        /// <summary>
        /// m_btnCancel_Click
        /// </summary>
        private void m_btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        } // end m_btnCancel_Click

        /// <summary>
        /// m_btnSelect_Click
        /// </summary>
        private void m_btnSelect_Click(object sender, RoutedEventArgs e)
        {          
            short nColorIndex;
            // If picking is abandoned, the previous index and swatch stay as they were.
            if (!Program.PromptMng.SelectColor(out nColorIndex))
                return;

            m_nColorIndex = nColorIndex;

            byte dR;
            byte dG;
            byte dB;
            // This uses the same conversion as the constructor, so the swatch always matches
            // m_nColorIndex.
            Program.PromptMng.GetColor(nColorIndex, out dR, out dG, out dB);
            m_rLayerColor.Fill = new SolidColorBrush(System.Windows.Media.Color.FromRgb(dR, dG, dB));
        } // end m_btnSelect_Click       
    } // end class
} // end namespace
