/*
 * Modal dialog for editing a comment that may not be left empty. The constructor preloads the text
 * box. OK copies the text into the Commento backing field and closes with DialogResult true.
 * Cancel closes with false.
 */
using System.Windows;
using System.Windows.Controls;

namespace Norrimex
{
    /// <summary>
    /// classe di AnCommentoDlg
    /// </summary>
    public partial class AnCommentoDlg : Window
    {
        /// <summary>
        /// costruttore della classe di tipo AnCommentoDlg
        /// </summary>
        public AnCommentoDlg(string csCommento)
        {
            InitializeComponent();

            m_txtCommento.Text = csCommento;
            // Focus plus SelectAll let the user replace the preloaded comment by typing straight
            // away.
            m_txtCommento.Focus();
            m_txtCommento.SelectAll();
        }

        private void m_btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void m_btnOk_Click(object sender, RoutedEventArgs e)
        {
            m_csCommento = m_txtCommento.Text;

            // Empty text shows a warning and returns without setting DialogResult, so the dialog
            // stays open.
            if (string.IsNullOrEmpty(m_csCommento))
            {
                Program.MessageBox("Attenzione il campo commento è obbligatorio.");
                return;
            }

            DialogResult = true;
            Close();
        }

        string m_csCommento;

        /// <summary>
        /// commento per la selezione
        /// </summary>
        public string Commento
        {
            set { m_csCommento = value; }
            get { return m_csCommento; }
        }
    }
}
