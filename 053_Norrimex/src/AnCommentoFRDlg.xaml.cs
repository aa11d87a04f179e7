/*
 * Shows a comment in a modal dialog and collects a replacement string from the user. The caller
 * reads Replace after a true DialogResult. Cancel closes the dialog with false and leaves Replace
 * unchanged.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Norrimex
{
    /// <summary>
    /// Logica di interazione per AnCommentoFRDlg.xaml
    /// </summary>
    public partial class AnCommentoFRDlg : Window
    {
        private string m_csCommento;
        private string m_csReplace;

        public String Commento
        {
            get {return m_csCommento ;}
            set {m_csCommento = value;}
        }
        public String Replace
        {
            get {return m_csReplace; }
            set {m_csReplace = value; }
        }

        public AnCommentoFRDlg( string csCommento, string  csReplace)
        {
            InitializeComponent();

            m_txtCommento.Text = csCommento;
            // Focus goes to the replacement box, so the user can type at once.
            this.m_txtReplace.Focus();
        }

        private void m_btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void m_btnOk_Click(object sender, RoutedEventArgs e)
        {
            // An empty box gives "", so after OK the Replace property is never null.
            m_csReplace = m_txtReplace.Text;
            if (string.IsNullOrEmpty(m_csReplace))
                m_csReplace = "";
            this.DialogResult = true;
            this.Close();
        }
    }
}
