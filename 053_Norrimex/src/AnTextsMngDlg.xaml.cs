using System.Windows;
using System.Windows.Controls;

namespace Norrimex
{
    /// <summary>
    /// Interaction logic for AnTextsMngDlg.xaml
    /// </summary>
    public partial class AnTextsMngDlg : Window
    {
        public AnTextsMngDlg()
        {
            InitializeComponent();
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
            // Values go to the texts with no range checks. The window stays open, so changes can
            // be applied repeatedly.
            double dAngle = AnUtility.ConvertToDouble(m_txtHAngle.Text);
            double dHText = AnUtility.ConvertToDouble(m_txtHText.Text);
            AnMenuController.ChangeTextsProp(dHText, dAngle);
        } // end m_btnOk_Click

        /// <summary>
        /// m_btnMove_Click
        /// </summary>
        private void m_btnMove_Click(object sender, RoutedEventArgs e)
        {
            AnMenuController.MoveTexts();
        } // end m_btnMove_Click

        /// <summary>
        /// m_btnFont_Click
        /// </summary>
        private void m_btnFont_Click(object sender, RoutedEventArgs e)
        {
            // Sent as command line text: "." runs the built-in command, "_" its English name, and
            // the trailing space acts as Enter.
            Program.PromptMng.SendCommand("._style ");
        } // end m_btnFont_Click

        /// <summary>
        /// m_btnU_Click
        /// </summary>
        private void m_btnU_Click(object sender, RoutedEventArgs e)
        {
            // ._u undoes the last operation, such as a change made by Applica.
            Program.PromptMng.SendCommand("._u ");
        } // end m_btnU_Click
    } // end class
} // end namespace
