/*
 * Shows a registration form for one product. On load it fills the four boxes and a status line
 * from stored registration data, and when Ok is clicked it writes the edited surname, name, user
 * code and license code back. The load path (InitForm) and the Ok path (GestActivat) each build a
 * fresh ACTKeyMng from the three values the constructor keeps. If ExistKeysRegistro reports no
 * stored keys, both paths create them first. If the new license code is rejected, the stored
 * values are rolled back to what was read before the write. After the form closes, the caller can
 * read m_bRegistered and DialogResult.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Microsoft.Win32;

namespace MasterActivationKeyCode
{
    public partial class RegistrationDlg : Form
    {
        #region Protected members

        /// <summary>
        /// Holds the product value's ToString text. It is shown as the large title label and the
        /// window caption, and it is put into the mail subject.
        /// </summary>
        string m_csProgramName;
        string m_csKeyRegRegistration;
        string m_csKeyRegFirstInstall;
        ProductType	m_cProduct;
        Control m_control = null;
    
		#endregion

		#region Public members

		/// <summary>
		/// Only GestActivat sets this to true, after the license check passes. It stays false on
		/// cancel and on every failed step.
		/// </summary>
		public bool				m_bRegistered = false;

		#endregion

		#region Setup

		public RegistrationDlg(ProductType	cProduct,
								string csKeyRegRegistration,
								string csKeyRegFirstInstall)
		{
            m_cProduct				= cProduct;
            m_csProgramName			= cProduct.ToString();
			m_csKeyRegRegistration	= csKeyRegRegistration;
			m_csKeyRegFirstInstall	= csKeyRegFirstInstall;
            m_control				= this.GetContainerControl() as Control;
			InitializeComponent();
		}

		#endregion

		#region Protected methods

		/// <summary>
		/// Nel caso di nuovo utente controlla i dati inseriti
		/// e setta le chiavi registro se nuovo utente
		/// </summary>
		private bool GestActivat()
		{
            ACTKeyMng cKeyMng;
            string csOldLic,csOldName,csOldSur,csOldId;
            bool bIsOk = ValidaDati();
            if (!bIsOk)
                return false;
            cKeyMng = new ACTKeyMng(m_cProduct, // ID product
                                    m_csKeyRegRegistration,
                                    m_csKeyRegFirstInstall);
            bIsOk = cKeyMng.ExistKeysRegistro();
            if (!bIsOk)
            {
                bIsOk = cKeyMng.InitKeysRegistro();
                if (!bIsOk)
                    return false;
            }
            // The current stored values are read before the new ones are written, so the rejection
            // branch below can write them back.
            bIsOk = cKeyMng.ReadKeysRegistro(out csOldSur,
										     out csOldName,
									  	     out csOldId,
										     out csOldLic);
            if (!bIsOk)
                return false;

            // IsEnabled takes no arguments and is called only after this write, so it checks what
            // has just been stored rather than the text boxes directly.
            bIsOk = cKeyMng.SetKeysRegistro(m_cTxtCognome.Text,
									    m_cTxtNome.Text,
									    m_cTxtCodUtente.Text,
                                        m_cTxtNumLic.Text);
            if (!bIsOk)
                return false;
            bIsOk = cKeyMng.IsEnabled();
            if (!bIsOk)
            {
                // On rejection, the license box gets the focus with its text selected. The earlier
                // values are stored again and copied back into all four boxes, and the method
                // returns false with the form still open.
                MessageBox.Show("Numero di licenza inesatto","Attivazione licenza");
                m_cTxtNumLic.Focus();
                m_cTxtNumLic.SelectAll();
                bIsOk = cKeyMng.SetKeysRegistro(csOldSur,
											csOldName,
											csOldId,
											csOldLic);
                if (!bIsOk)
                    return false;
				m_cTxtCodUtente.Text		= csOldId;
				m_cTxtCognome.Text			= csOldSur;
				m_cTxtNome.Text				= csOldName;
                m_cTxtNumLic.Text			= csOldLic;
                return false;
            }

			// Only the success path closes the form, with DialogResult OK for a modal caller.
			m_bRegistered			= true;
            DialogResult			= DialogResult.OK;
            this.Close();
			return true;
		}

		/// <summary>
		/// verifica che sia valido i campi
		/// </summary>
		private bool ValidaDati()
		{
            // The fields are checked in the order name, surname, user code, license code. The
            // first empty one gets a message and the focus, and the later fields are not checked.
            // Only an exactly empty string fails, so a field holding spaces passes.
            bool bIsOk;
			bIsOk = m_cTxtNome.Text != "";
			if (!bIsOk)
			{
                MessageBox.Show("Inserire il Nome per attivare il programma","Attivazione licenza");
				m_cTxtNome.Select();
				return false;
			}

			bIsOk = m_cTxtCognome.Text != "";
			if (!bIsOk)
			{
                MessageBox.Show("Inserire il Cognome per attivare il programma","Attivazione licenza");
				m_cTxtCognome.Select();
				return false;
			}

			bIsOk = m_cTxtCodUtente.Text != "";
			if (!bIsOk)
			{
                MessageBox.Show("Inserire il Codice Utente per attivare il programma","Attivazione licenza");
				m_cTxtCodUtente.Select();
				return false;
			}

			bIsOk = m_cTxtNumLic.Text != "";
			if (!bIsOk)
			{
                MessageBox.Show("Inserire il Numero di Licenza per attivare il programma","Attivazione licenza");
				m_cTxtNumLic.Select();
				return false;
			}

			return true;
		}
	
		#endregion

		#region Event handles

		/// <summary>
		/// Closes without touching stored data, so m_bRegistered stays false.
		/// </summary>
		private void m_btnAnnulla_Click(object sender, EventArgs e)
		{
            this.Close();
		}

		private void m_btnOk_Click(object sender, EventArgs e)
		{
            // The result is ignored. Any false return leaves the form open, and only GestActivat's
            // success path closes it.
            GestActivat();
		}

		#endregion

		#region Private methods

		private bool InitForm()
		{
            // Without stored keys, the keys are created and the status reads not registered. With
            // keys, the four boxes are filled. If IsEnabled passes, the license code is turned
            // into an expiry number and a date: 0 gives the registered text, and any other value
            // gives the trial text with the date's short form. Any false step returns before the
            // label is set, so the label keeps its designer text. Exceptions are shown in a
            // message box and give false.
            try
            {
                string csLabe = string.Empty;
                string csOldLic, csOldName, csOldSur, csOldId;
                long lDataScad;
                ACTKeyMng cKeyMng = new ACTKeyMng(m_cProduct,
                                                m_csKeyRegRegistration,
                                                m_csKeyRegFirstInstall);
                bool bIsOk = cKeyMng.ExistKeysRegistro();
                if (!bIsOk)
                {
                    bIsOk = cKeyMng.InitKeysRegistro();
                    if (!bIsOk)
                        return false;
                    csLabe = "Programma non registrato";
                }
                else
                {
                    csOldSur = string.Empty;
                    csOldName = string.Empty;
                    csOldId = string.Empty;
                    csOldLic = string.Empty;
                    bIsOk = cKeyMng.ReadKeysRegistro(out csOldSur,
                                                     out csOldName,
                                                     out csOldId,
                                                     out csOldLic);
                    if (!bIsOk)
                        return false;
                    m_cTxtCognome.Text = csOldSur;
                    m_cTxtNome.Text = csOldName;
                    m_cTxtCodUtente.Text = csOldId;
                    m_cTxtNumLic.Text = csOldLic;
                    csLabe = string.Empty;
                    lDataScad = -1;
                    bIsOk = cKeyMng.IsEnabled();
                    if (bIsOk)
                    {
                        bIsOk = cKeyMng.GetDataScadFromCodice(m_cTxtNumLic.Text, out lDataScad);
                        if (!bIsOk)
                            return false;
                        DateTime cScad = default(DateTime);
                        bIsOk = cKeyMng.GetDateFromOle(lDataScad, out  cScad);
                        if (!bIsOk)
                            return false;

                        // se lDataScad == 0 allora e' Full
                        bIsOk = lDataScad == 0;
                        if (bIsOk)
                        {
                            csLabe = "Programma registrato";
                        }
                        else
                            csLabe = "Prova di valutazione valida fino al " +
                                  cScad.ToShortDateString();
                    }
                    else
                    {
                        bIsOk = cKeyMng.IsEnabled();
                        if (!bIsOk)
                            csLabe = "Programma non registrato";
                    }
                }
                m_cLblDataScad.Text = csLabe;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                return false;
            }

			return true;
		}

		private void InitProgramName()
		{
            m_cLblNameProg.Text = m_csProgramName;
			Text		        = m_csProgramName;
		}

		#endregion

		/// <summary>
		/// Sets the title, focuses the surname box, then loads the stored data. InitForm's result
		/// is ignored, so a failed load still leaves the form usable with whatever was already
		/// filled.
		/// </summary>
		private void CapRegistrationDlg_Load(object sender, EventArgs e)
		{
			InitProgramName();
            m_cTxtCognome.Select();
            InitForm();

		}

        private void button1_Click(object sender, EventArgs e)
        {
            // Builds a manager from the same three values and calls GetLicenseData, discarding
            // anything it returns.
            ACTKeyMng cKeyMng = new ACTKeyMng(m_cProduct,
                                                 m_csKeyRegRegistration,
                                                 m_csKeyRegFirstInstall);
            cKeyMng.GetLicenseData();
        }

        private void m_cLblInfo_Click(object sender, EventArgs e)
        {
            try
            {
                string		csSubject;
                // The product name goes into the mail subject. An exception from starting the mail
                // handler is shown in a message box instead of escaping the click handler.
                csSubject = "[Richiesta codice attivazione - " + m_csProgramName + "]";
                System.Diagnostics.Process.Start("mailto:info@vendor.example?subject=" + csSubject);
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
        }
    }
}
