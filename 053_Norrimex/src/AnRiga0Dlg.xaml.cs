/*
 * Edits an AnRiga0 record in place. The constructor copies the record into text boxes, radio
 * buttons and combos, and OK validates the required fields, pads the foglio value and writes
 * everything back through SetRiga0. The province and municipality combos are linked. Changing the
 * province saves its code to the PregeoProvincia setting and reloads municipalities from that
 * setting. Picking a municipality copies its code into m_txtCodeCom, which is the value OK sends.
 * The date field can be typed or filled from the date picker.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Norrimex
{
    /// <summary>
    /// Logica di interazione per AnRiga0Dlg.xaml
    /// </summary>
    public partial class AnRiga0Dlg : Window
    {
        private System.Windows.Data.CollectionView m_cProfessioni = null;
        private CollectionView m_cProvince = null;
        private List<AnData> m_cComuni = null;
        private AnRiga0 m_cRiga0 = null;
        /// <summary>
        /// Lets the province handler skip its first selection change that has a selected item, such
        /// as the one raised when the constructor sets SelectedValue. This keeps that change from
        /// rewriting the setting or reloading the list again.
        /// </summary>
        private bool bIsFirst = true;

        /// <summary>
        /// The instance passed in is stored and changed only by OK, so Cancel leaves it untouched.
        /// cRiga0.Anno must not be null, because its Length is read.
        /// </summary>
        public AnRiga0Dlg(ref AnRiga0 cRiga0)
        {
            InitializeComponent();

            m_cRiga0 = cRiga0;

            string csAnno = cRiga0.Anno;
            // A six-character value is read as a two-digit year and gets "20" inserted before the
            // last two characters: "010524" becomes "01052024".
            if (csAnno.Length == 6)
            {
                csAnno = csAnno.Substring(0, 4) + "20" + csAnno.Substring(4, 2);
            }
            m_txtData.Text = csAnno;
            if (string.IsNullOrEmpty(m_txtData.Text))
            {
                m_txtData.Text = DateTime.Now.ToString("ddMMyyyy");
            }
            m_txtProtocollo.Text = cRiga0.Protocollo;
            m_txtTecnico.Text = cRiga0.Tecnico;
            m_txtCodeCom.Text = cRiga0.CodeComune;
            m_txtFoglio.Text = cRiga0.Foglio;
            m_txtMappali.Text = cRiga0.Mappale;

            if (cRiga0.IsOrdinaria == true)
                m_rbOrd.IsChecked = true;
            else
                m_rbMod.IsChecked = true;

            m_cProfessioni = new System.Windows.Data.CollectionView(Program.Professioni);
            m_cmbQualifica.ItemsSource = m_cProfessioni;

            if (string.IsNullOrEmpty(cRiga0.Qualifica) == false)
            {
                m_cmbQualifica.SelectedValue = cRiga0.Qualifica;
            }

            m_cProvince = new CollectionView(Program.Province);
            m_cmbProv.ItemsSource = m_cProvince;

            string csProvincia;
            // If the record has no province, the combo selects the one matching the saved
            // PregeoProvincia setting.
            if (string.IsNullOrEmpty(cRiga0.Provincia) == false)
            {
                m_cmbProv.SelectedValue = cRiga0.Provincia;
            }
            else
            {
                csProvincia = ProvinceComuniProcedures.GetProvinciaByCode(Norrimex.Properties.Settings.Default.PregeoProvincia);
                m_cmbProv.SelectedValue = csProvincia;
            }

            LoadComuni();
        }

        /// <summary>
        /// The province code comes from the saved setting, not from the combo, so callers must
        /// update the setting before calling. If GetComuni fails, the previous list stays in place.
        /// </summary>
        private void LoadComuni()
		{
			List<AnData> Comuni;

			string csProvCode = Norrimex.Properties.Settings.Default.PregeoProvincia;
			bool bExe = ProvinceComuniProcedures.GetComuni(csProvCode, out Comuni);
			if (bExe == true)
			{
				m_cComuni = Comuni;
				m_cmbComuni.ItemsSource = m_cComuni;
				m_cmbComuni.Items.Refresh();
			}

			// This uses the record's stored code rather than the text box. After a province
			// change, a code that is missing from the new list is written back into m_txtCodeCom.
			if (string.IsNullOrEmpty(m_cRiga0.CodeComune) == false)
			{
                AnData cData;
                bExe = ProvinceComuniProcedures.GetComuneFromCode(m_cRiga0.CodeComune, out cData);
                // The && stops cData from being read when the lookup failed. Selecting the item
                // raises m_cmbComuni_SelectionChanged, which fills m_txtCodeCom.
                if (bExe == true && IsComuneLoad(cData.Value.ToString()) == true)
				{
                    m_cmbComuni.SelectedValue = cData.Value;
				}
				else
				{
					m_txtCodeCom.Text = m_cRiga0.CodeComune;
				}
			}
		}

        private bool IsComuneLoad(string csCodeComune)
        {
            // If the first GetComuni call failed m_cComuni is still null here, and no
            // municipality counts as loaded.
            if (m_cComuni == null)
                return false;
            foreach (AnData cData in m_cComuni)
            {
                // Codes are compared as strings through Value.ToString() on both sides.
                if (cData.Value.ToString() == csCodeComune)
                    return true;
            }
            return false;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }

		private void m_btnOk_Click(object sender, RoutedEventArgs e)
		{
            // All fields are read first. The checks below run in a fixed order, and the first
            // failure shows its message and keeps the dialog open.
            string csData = m_txtData.Text;
            string csProtocollo = m_txtProtocollo.Text;
            string csTecnico = m_txtTecnico.Text.ToUpper();
            string csQualifica = m_cmbQualifica.Text;
            string csProvincia = m_cmbProv.Text;
            string csCodeComune = m_txtCodeCom.Text;
            string csFoglio = m_txtFoglio.Text;
            string csMappali = m_txtMappali.Text;
            bool bIsOrdinaria = m_rbOrd.IsChecked.Value;

            if (string.IsNullOrEmpty(csData))
            {
                Program.MessageBox("Attenzione il campo Data è obbligatorio.");
                return;
            }
            // Only the length is checked; the text is never parsed as a date.
            if (csData.Length != 8)
            {
                Program.MessageBox("Attenzione il campo Data deve essere di 8 caratteri.");
                return;
            }
            if (string.IsNullOrEmpty(csTecnico))
            {
                Program.MessageBox("Attenzione il campo Tecnico è obbligatorio.");
                return;
            }

            if (string.IsNullOrEmpty(csProtocollo))
            {
                Program.MessageBox("Attenzione il campo Protocollo è obbligatorio.");
                return;
            }
            if (string.IsNullOrEmpty(csCodeComune))
            {
                Program.MessageBox("Attenzione il campo Comune è obbligatorio.");
                return;
            }
            if (string.IsNullOrEmpty(csFoglio))
            {
                Program.MessageBox("Attenzione il campo Foglio è obbligatorio.");
                return;
            }
            if (string.IsNullOrEmpty(csMappali))
            {
                Program.MessageBox("Attenzione il campo Mappali è obbligatorio.");
                return;
            }
            // A foglio shorter than four characters is padded to four, with zeros in front and one
            // zero at the end: "5" becomes "0050", "12" becomes "0120" and "123" becomes "1230".
            // Longer values pass through unchanged.
            if (csFoglio.Length < 2)
                csFoglio = "00" + csFoglio + "0";
            else if (csFoglio.Length < 3)
                csFoglio = "0" + csFoglio + "0";
            else if (csFoglio.Length < 4)
                csFoglio += "0";
            // Qualifica and provincia come from the combos' Text and are not required, unlike the
            // fields checked above.
            m_cRiga0.SetRiga0(csData, csProtocollo, csCodeComune, csFoglio, csMappali, csTecnico, csQualifica, csProvincia, bIsOrdinaria);
            this.DialogResult = true;
            Close();
		}

		private void m_btnCancel_Click(object sender, RoutedEventArgs e)
		{
            this.DialogResult = false;
			Close();
		}

        private void m_cmbProv_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (m_cmbProv.SelectedItem == null)
                return;
            if (bIsFirst == true)
            {
                bIsFirst = false;
                return;
            }
            AnData data = m_cmbProv.SelectedItem as AnData;

            // Save persists the setting, so the chosen province also becomes the default for later
            // dialogs that read PregeoProvincia.
            Norrimex.Properties.Settings.Default.PregeoProvincia = data.Value.ToString();
            Norrimex.Properties.Settings.Default.Save();
            this.LoadComuni();

        }

        private void m_cmbComuni_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (m_cmbComuni.SelectedItem == null)
                return;

            AnData data = m_cmbComuni.SelectedItem as AnData;
            // This fills the code that OK validates and stores.
            m_txtCodeCom.Text = data.Value.ToString();
            
        }

        private void m_btnSelProv_Click(object sender, RoutedEventArgs e)
        {
            AnPropertyDlg dlg = new AnPropertyDlg();
            // Municipalities are reloaded only when the property dialog is accepted, and they are
            // read from the PregeoProvincia setting. The province combo is not reselected here.
            if (Program.ShowDialog(dlg) == false)
                return;
            this.LoadComuni();
        }

        private void dateTimePicker1_ValueChanged(object sender, SelectionChangedEventArgs e)
        {
            DateTime? value = m_cDataSel.SelectedDate;
            // Clearing the picker leaves the typed text as it is.
            if (!value.HasValue)
                return;
            // ddMMyyyy always gives eight characters, so a picked date passes OK's length check.
            m_txtData.Text = value.Value.ToString("ddMMyyyy");

        }

	}
}
