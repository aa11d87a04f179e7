/*
 * Settings dialog that copies values from Properties.Settings.Default into its controls on
 * Window_Loaded and writes them back on OK. When the PianoQ option is checked, OK first requires
 * that the Caposaldo point exists, checked through EngineMng.ExistPoint. It then stores every
 * control, saves the settings and calls Program.InitProperty. Sizes are shown with two decimals,
 * and the add and subtract buttons shift all eight size fields by 0.1 together. Because it derives
 * from AnBaseWindow, closing it returns focus to the active document.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using C = System.Windows.Forms;
using WinInterop = System.Windows.Interop;
using CIW = System.Windows.Forms.IWin32Window;
using WF = System.Windows.Forms;
using CData = System.Collections.Generic;

namespace Norrimex
{
    /// <summary>
    /// Logica di interazione per AnPropertyDlg.xaml
    /// </summary>
    public partial class AnPropertyDlg : AnBaseWindow
    {
        /// <summary>
        /// A view over Program.Province, used as the province combo's items and rebuilt on each
        /// load.
        /// </summary>
        System.Windows.Data.CollectionView m_cProvince;

        public AnPropertyDlg()
        {
            InitializeComponent();
        }

        private void m_btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            bool bDisl = Properties.Settings.Default.IsDislivello;
            // The two radio buttons share one setting: IsDislivello true checks m_rbDislivello,
            // and false checks m_rbInclinata.
            if (bDisl) m_rbDislivello.IsChecked = true; else m_rbInclinata.IsChecked = true;

            bool bPianoQ = Properties.Settings.Default.IsElabPianoQ;
            m_ckElabPianoQ.IsChecked = bPianoQ;

            m_txtCaposaldo.Text = Properties.Settings.Default.Caposaldo;
            m_txtQuota.Text = Properties.Settings.Default.QuotaCaposaldo.ToString("f2");
            // Caposaldo and its height can be edited only while the PianoQ box is checked;
            // m_ckElabPianoQ_Checked keeps them in step after loading.
            m_txtCaposaldo.IsEnabled = bPianoQ;
            m_txtQuota.IsEnabled = bPianoQ;

            m_ckRotoFid.IsChecked = Properties.Settings.Default.RototraslaFiduciali;
            m_ckMatCovZero.IsChecked = Properties.Settings.Default.IsMatrCovZero;

 
            m_txtCerchioStazioni.Text = Properties.Settings.Default.RadiusCerchiStazioni.ToString("f2");
            m_txtTestoStazioni.Text = Properties.Settings.Default.HeightTestiStazioni.ToString("f2");

            m_txtCerchioPunti.Text = Properties.Settings.Default.RadiusCerchiPunti.ToString("f2");
            m_txtTestoPunti.Text = Properties.Settings.Default.HeightTestiPunti.ToString("f2");

            m_txtCerchioPF.Text = Properties.Settings.Default.RadiusCerchiPF.ToString("f2");
            m_txtTestoPF.Text = Properties.Settings.Default.HeightTestiPF.ToString("f2");

            m_txtTestoQuote.Text = Properties.Settings.Default.HeightTestiQuote.ToString("f2");
            m_txtEstratto.Text = Properties.Settings.Default.HeightTestiEstratto.ToString("f2");
            
            m_txtZoom.Text = Properties.Settings.Default.ZoomParticelle.ToString("f2");
            m_ckFabbrDivide.IsChecked = Properties.Settings.Default.IsfabbricatoDivide;

            m_txtPathPregeo.Text = Properties.Settings.Default.PathPregeo;

            this.m_cProvince = new CollectionView(Program.Province);
            this.m_cmbProv.ItemsSource = m_cProvince;
            // An empty saved province leaves the combo with no selection.
            if (!string.IsNullOrEmpty(Properties.Settings.Default.PregeoProvincia))
                this.m_cmbProv.SelectedValue = Properties.Settings.Default.PregeoProvincia;
        }

        private void m_btnOk_Click(object sender, RoutedEventArgs e)
        {
             // The check runs before any setting is written, so a failure leaves every setting
             // unchanged and keeps the dialog open.
             if (m_ckElabPianoQ.IsChecked.Value && !Program.EngineMng.ExistPoint(m_txtCaposaldo.Text))
             {
                 Program.MessageBox("Attenzione, punto " + m_txtCaposaldo.Text + " non trovato.");
                 return;
             }
              
            // Only m_rbDislivello is stored; m_rbInclinata is implied by a false value.
            Properties.Settings.Default.IsDislivello = (bool)m_rbDislivello.IsChecked;
            Properties.Settings.Default.IsElabPianoQ = (bool)m_ckElabPianoQ.IsChecked;
            Properties.Settings.Default.Caposaldo = m_txtCaposaldo.Text;
            Properties.Settings.Default.QuotaCaposaldo = AnUtility.ConvertToDouble(m_txtQuota.Text);
            Properties.Settings.Default.RototraslaFiduciali = (bool)m_ckRotoFid.IsChecked;
            Properties.Settings.Default.IsMatrCovZero = (bool)m_ckMatCovZero.IsChecked;

            Properties.Settings.Default.RadiusCerchiStazioni = AnUtility.ConvertToDouble(m_txtCerchioStazioni.Text);
            Properties.Settings.Default.HeightTestiStazioni = AnUtility.ConvertToDouble(m_txtTestoStazioni.Text);

            Properties.Settings.Default.RadiusCerchiPunti = AnUtility.ConvertToDouble(m_txtCerchioPunti.Text);
            Properties.Settings.Default.HeightTestiPunti = AnUtility.ConvertToDouble(m_txtTestoPunti.Text);

            Properties.Settings.Default.RadiusCerchiPF = AnUtility.ConvertToDouble(m_txtCerchioPF.Text);
            Properties.Settings.Default.HeightTestiPF = AnUtility.ConvertToDouble(m_txtTestoPF.Text);

            Properties.Settings.Default.HeightTestiQuote = AnUtility.ConvertToDouble(m_txtTestoQuote.Text);
            Properties.Settings.Default.HeightTestiEstratto = AnUtility.ConvertToDouble(m_txtEstratto.Text);

            Properties.Settings.Default.ZoomParticelle = AnUtility.ConvertToDouble(m_txtZoom.Text);
            Properties.Settings.Default.IsfabbricatoDivide = m_ckFabbrDivide.IsChecked.Value;
            Properties.Settings.Default.PathPregeo = m_txtPathPregeo.Text;

            string v;
            // With no province selected, the previously saved PregeoProvincia is kept rather than
            // cleared.
            if(m_cmbProv.SelectedValue != null)
            {
                v = m_cmbProv.SelectedValue.ToString();

                Properties.Settings.Default.PregeoProvincia = v;
            }

            // Save persists the settings, and InitProperty then runs so the rest of the program
            // reads the new values.
            Properties.Settings.Default.Save();
            Program.InitProperty();

            DialogResult = true;
            Close();
        }

        private void m_btnSelectFolder_Click(object sender, RoutedEventArgs e)
        {
            // The folder picker is a WinForms dialog, so the WPF window's owner handle is looked
            // up as a WinForms control to act as its parent.
            WF.FolderBrowserDialog dlg = new WF.FolderBrowserDialog();
            WinInterop.WindowInteropHelper IwindowHandle = new WinInterop.WindowInteropHelper(this);
            CIW win = (CIW)C.Control.FromHandle(IwindowHandle.Owner);
            // Cancel leaves the path box as it was.
            if (dlg.ShowDialog(win) == System.Windows.Forms.DialogResult.Cancel) return;

            string City = dlg.SelectedPath;
            this.m_txtPathPregeo.Text = City;
        }

        private void m_btnAdd_Click(object sender, RoutedEventArgs e)
        {
            ChangeValues(0.1);
        }

        private void m_btnSub_Click(object sender, RoutedEventArgs e)
        {
            ChangeValues(-0.1);
        }

        private void ChangeValues(double dIncr)
        {
            // The eight circle and text size fields that move together; zoom and the Caposaldo
            // height are left out.
            System.Windows.Controls.TextBox[] txtValori =
            {
                m_txtCerchioStazioni, m_txtTestoStazioni,
                m_txtCerchioPunti, m_txtTestoPunti,
                m_txtCerchioPF, m_txtTestoPF,
                m_txtTestoQuote, m_txtEstratto
            };

            foreach (System.Windows.Controls.TextBox txt in txtValori)
            {
                double dValore = AnUtility.ConvertToDouble(txt.Text) + dIncr;
                // Each result is floored at 0.01: 0.05 minus 0.1 gives -0.05 and is shown as
                // "0.01", while 1.20 plus 0.1 is shown as "1.30".
                if (dValore < 0.01) dValore = 0.01;
                txt.Text = dValore.ToString("f2");
            }
        }

        /// <summary>
        /// Reads the current state of the box instead of assuming it is checked, so the same
        /// handler sets both fields correctly for either state.
        /// </summary>
        private void m_ckElabPianoQ_Checked(object sender, RoutedEventArgs e)
        {
            bool bChk = (bool)m_ckElabPianoQ.IsChecked;

            m_txtCaposaldo.IsEnabled = bChk;
            m_txtQuota.IsEnabled = bChk;
        }
    }
}
