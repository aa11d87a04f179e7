/*
 * A modal text-entry dialog. The constructor fills the text box but not the Relazione field, so
 * Relazione stays null unless set from outside or confirmed with OK. OK copies the text into
 * Relazione and closes with a true DialogResult only when the text is non-empty. Cancel closes
 * with false and leaves Relazione as it was.
 */
using System.Windows;
using System.Windows.Controls;

namespace Norrimex
{
    //****************************************************************
    //*
    //*
    //****************************************************************
    public partial class AnRelazioneDlg : Window
    {
        private string m_csRelazione;




        //**************************************************************
        //*
        //*
        //**************************************************************
        public string Relazione
        {
            set { m_csRelazione = value; }
            get { return m_csRelazione; }
        }



        //**************************************************************
        //*
        //*
        //**************************************************************
        public AnRelazioneDlg(string csRelazione)
        {
            InitializeComponent();

            m_txtRelazione.Text = csRelazione;
        }
        //**************************************************************
        //*
        //*
        //**************************************************************
        private void m_btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;

            Close();
        }

        //**************************************************************
        //*
        //*
        //**************************************************************
        private void m_btnOk_Click(object sender, RoutedEventArgs e)
        {
            // The text is stored before it is checked. For example, emptying the box and pressing
            // OK shows the message, keeps the dialog open and leaves Relazione set to "".
            m_csRelazione = m_txtRelazione.Text;

            if (string.IsNullOrEmpty(m_csRelazione))
            {
                Program.MessageBox("Attenzione nessun testo inserito.");

                return;
            }


            this.DialogResult = true;

            Close();
        }
    }
}
