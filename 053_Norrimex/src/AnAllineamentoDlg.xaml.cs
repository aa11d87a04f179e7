/*
 * Edits an origin point name, an orientation point name, an angle, a height, a comment and an
 * auxiliary flag, together with a list of observed points shown in a grid. Either constructor
 * fills the input boxes and binds the grid to the caller's collection. The caller reads the
 * properties after ShowDialog returns true. OK copies the boxes into the backing fields, then
 * checks them in order and keeps the window open with a message at the first rule that fails.
 */
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;

namespace Norrimex
{
   /// <summary>
   /// Логика взаимодействия для AnAllineamentoDlg.xaml
   /// </summary>
   public partial class AnAllineamentoDlg : Window
   {

        private string m_csPuntoOrig;
        public string PuntoOrig 
        {
            get
            {
                return m_csPuntoOrig;
            }
            set
            {
                m_csPuntoOrig = value;
            }
        }

        private string m_csPuntoOrient;
        public string PuntoOrient 
        {
            get
            {
                return m_csPuntoOrient;
            }
            set
            {
                m_csPuntoOrient = value;
            }
        }

        private double m_dAngolo;
        public double Angolo 
        {
            get
            {
                return m_dAngolo;
            }
            set
            {
                m_dAngolo = value;
            }
        }

        private string m_csCommento;
        public string Commento 
        {
            get
            {
                return m_csCommento;
            }
            set
            {
                m_csCommento = value;
            }
        }

        private double m_dAltezza;
        public double Altezza 
        {
            get
            {
                return m_dAltezza;
            }
            set
            {
                m_dAltezza = value;
            }
        }

        private bool m_bIsAux;
        public bool IsAux 
        {
            get
            {
                return m_bIsAux;
            }
            set
            {
                m_bIsAux = value;
            }
        }
      
        /// <summary>
        /// Holds the same collection instance the caller passed in, so changes the grid makes to it
        /// are seen by the caller.
        /// </summary>
        private ObservableCollection<AnGlobalPoint> m_cPointsList;
        public ObservableCollection<AnGlobalPoint> PointsList
        {
            get 
            {
                return m_cPointsList;
            }
            set 
            {
                m_cPointsList = value;
            }
        }


      /// <summary>
      /// Opens the dialog on existing values. Numbers are shown with two decimals, so 3.14159
      /// appears as "3.14", and that rounded text is what OK reads back.
      /// </summary>
      public AnAllineamentoDlg(string csPuntoOrig, string csPuntoOrient, double dAngolo,string csCommento , double dAltezza,
          bool bIsAux, ObservableCollection<AnGlobalPoint> cPointsList)
      {
         InitializeComponent();
         m_txtName.Text = csPuntoOrig;
         m_txtPntOrient.Text = csPuntoOrient;
         m_txtCommento.Text = csCommento;
         m_txtAngolo.Text = dAngolo.ToString("f2");
         m_txtHStation.Text = dAltezza.ToString("f2");
         m_ckDistAux.IsChecked = bIsAux;
         m_cPointsList = cPointsList;
         // Clearing the source first makes the grid bind afresh to the given collection. Because
         // it is an ObservableCollection, later additions and removals show in the grid.
         m_dgPoints.ItemsSource = null;
         m_dgPoints.ItemsSource = m_cPointsList;

      }

      /// <summary>
      /// Opens the dialog for a new record: the name, orientation and comment boxes start empty and
      /// both numbers start at "0.00", so OK is refused until an origin point is typed.
      /// </summary>
      public AnAllineamentoDlg(ObservableCollection<AnGlobalPoint> cPointsList)
      {
          InitializeComponent();
          m_txtAngolo.Text = "0.00";
          m_txtHStation.Text = "0.00";
          m_cPointsList = cPointsList;
          m_dgPoints.ItemsSource = null;
          m_dgPoints.ItemsSource = m_cPointsList;

      }

      private void m_btnCancel_Click(object sender, RoutedEventArgs e)
      {
           this.DialogResult = false;
           this.Close();
      }

      /// <summary>
      /// The fields are written before any check, so the properties hold the typed values even when
      /// a check fails and the dialog stays open.
      /// </summary>
      private void m_btnOk_Click(object sender, RoutedEventArgs e)
      {
           m_csPuntoOrig = m_txtName.Text;
           m_csPuntoOrient = m_txtPntOrient.Text;
           m_csCommento = m_txtCommento.Text;
           m_dAngolo = AnUtility.ConvertToDouble(m_txtAngolo.Text);
           m_dAltezza = AnUtility.ConvertToDouble(m_txtHStation.Text);
           m_bIsAux = m_ckDistAux.IsChecked.Value;
           if (string.IsNullOrEmpty(m_csPuntoOrig))
           {
               Program.MessageBox("Attenzione il campo Punto Origine è obbligatorio");
               return;
           }
           if (m_cPointsList.Count == 0)
           {
               Program.MessageBox("Attenzione nessun Punto Osservato inserito.");
               return;
           }

           // With the auxiliary flag set, two observed points are rejected. Zero points were
           // already rejected above, so exactly one point is accepted.
           if (m_bIsAux && m_cPointsList.Count > 1)
           {
               Program.MessageBox("Attenzione per la Distanza Ausiliaria è possibile inserire solo un Punto Osservato.");
               return;
           }

           // Setting DialogResult to true makes the caller's ShowDialog return true, which tells
           // it to read the properties.
           this.DialogResult = true;
           this.Close();
           
      }

      private void m_ckDistAux_Checked(object sender, RoutedEventArgs e)
      {

      }

   }
}
