/*
 * Lets the user pick one item from the list returned by AnPregeoMng.GetEstrattiFromPregeo and
 * previews an image for the highlighted row. The window is its own data context, so selecting a
 * row sets CsPath from the row's Value, which rebuilds CImg and raises change notices for both. A
 * button runs AnMenuController.CopyEdmInPregeo and reloads the list when that succeeds. OK or a
 * double-click stores the first selected row in m_cFileSelected and closes with a true result.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Norrimex
{
    /// <summary>
    /// Logica di interazione per AnPropCaricaEdmDlg.xaml
    /// </summary>
    public partial class AnPropCaricaEdmDlg : Window, System.ComponentModel.INotifyPropertyChanged
    {

        // variabili
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        // proprietà
        private void NotifyPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null) PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        string m_csPath = "";
        public string CsPath
        {
            get
            {
                return m_csPath;
            }
            set
            {
                m_csPath = value;
                NotifyPropertyChanged("CsPath");

                // A null or empty path clears the image. Any other text becomes a Uri that may be
                // relative or absolute and is loaded as a BitmapImage. CImg is notified after
                // either branch so the bound preview refreshes.
                if (string.IsNullOrEmpty(CsPath))
                {
                    m_cImg = null;
                }
                else
                {
                    m_cImg = new System.Windows.Media.Imaging.BitmapImage(new Uri(CsPath, UriKind.RelativeOrAbsolute));
                }
                NotifyPropertyChanged("CImg");
            }
        }

        BitmapImage m_cImg = null;
        public System.Windows.Media.Imaging.BitmapImage CImg
        {
            get
            {
                return m_cImg;
            }
            set
            {
                m_cImg = value;
                NotifyPropertyChanged("CImg");
            }
        }

        /// <summary>
        /// Stays null unless OK succeeds, so read it only after the dialog has returned true.
        /// </summary>
        public AnData m_cFileSelected;

        public AnPropCaricaEdmDlg()
        {
            InitializeComponent();
            this.DataContext = this;
            List<AnData> aEstratti = AnPregeoMng.GetEstrattiFromPregeo();
            m_dgEstratti.ItemsSource = null;
            m_dgEstratti.ItemsSource = aEstratti;


        }

        private void m_btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void m_btnOk_Click(object sender, RoutedEventArgs e)
        {
            // controllo i dati di input
            if (m_dgEstratti.SelectedItems.Count == 0)
            {
                Program.MessageBox("Attenzione nessun file selezionato.");
                return;
            }

            // With several rows selected, only the first in SelectedItems is kept. The as cast
            // yields null for an item that is not AnData.
            m_cFileSelected = m_dgEstratti.SelectedItems[0] as AnData;
            this.DialogResult = true;
            this.Close();
        }

        private void m_dgEstratti_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Reuses the OK handler, so a double-click with no row selected shows the same
            // warning. That handler never reads the null sender and args.
            m_btnOk_Click(null,null);
        }

        private void m_btnLoadEdnInPregeo_Click(object sender, RoutedEventArgs e)
        {
            // copio i file EDM/EDN selezionati in pregeo
            bool bRet = AnMenuController.CopyEdmInPregeo();
            if (bRet == false)
            {
                return;
            }

            List<AnData> aEstratti = AnPregeoMng.GetEstrattiFromPregeo();
            // Clearing ItemsSource first makes the grid rebind even when the call returns the same
            // list object as before.
            m_dgEstratti.ItemsSource = null;
            m_dgEstratti.ItemsSource = aEstratti;
        }

        private void m_dgEstratti_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // mostro la vignetta associato alla tavoletta selezionata
            if (m_dgEstratti.SelectedItem == null)
            {
                CsPath = "";
                return;
            }

            AnData cEstratto = m_dgEstratti.SelectedItem as AnData;
        
        
            CsPath = cEstratto.Value.ToString();
        }
    }
}
