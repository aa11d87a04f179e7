/*
 * Asks for a point name and whether it is a vertex or a direction; the name can be typed or picked
 * through AnMenuController.SelectPointName. The properties preset the controls before the dialog
 * is shown. OK copies the controls back into the fields and closes only when a name is present.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Norrimex
{
    /// <summary>
    /// Interaction logic for AnPVDlg.xaml
    /// </summary>
    public partial class AnPVDlg : Window
    {
        private String m_csPuntoName = "";

        /// <summary>
        /// The setter keeps the field and the text box in step; afterwards the field changes only
        /// when OK copies the text box back.
        /// </summary>
        public String PuntoName
        {
            set
            {
                m_csPuntoName = value; 
                m_txtPointName.Text = value;
            }
            get { return m_csPuntoName; }
        }

        private bool m_bIsDirection = false;
        public bool IsDirection
        {
            set {
                m_bIsDirection = value;
                // The two radio buttons always get opposite states.
                m_rbIsVertex.IsChecked = !value;
                m_rbIsDirection.IsChecked = value; 
                        }
            get { return m_bIsDirection; }
        }

        public AnPVDlg()
        {
            InitializeComponent();

        }
 
        private void m_btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void m_btnCampiona_Click(object sender, RoutedEventArgs e)
        {
            String csPuntoName;
            bool bRet = AnMenuController.SelectPointName(out csPuntoName);

            // If the selection is cancelled, the text box keeps its current name.
            if( !bRet )
                return;

            m_txtPointName.Text = csPuntoName;
        }

        private void m_btnOk_Click(object sender, RoutedEventArgs e)
        {
            m_csPuntoName = m_txtPointName.Text;
            // Direction is true whenever the vertex button is not checked.
            m_bIsDirection = !m_rbIsVertex.IsChecked.Value;
            // The fields are already updated at this point, even when the empty-name check keeps
            // the dialog open.
            if (String.IsNullOrEmpty(m_csPuntoName))
            {
                Program.MessageBox("Attenzione il campo Vertice è obbligatorio.");
                return;
            }

            this.DialogResult = true;
            this.Close();
        }

	}
}
