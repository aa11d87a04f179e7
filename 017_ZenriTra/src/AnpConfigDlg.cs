/*
 * Loads stored settings into the controls of a modal options form, lets the user edit them, and
 * writes them back. AnpConfigDlg_Load copies each value from Properties.Settings.Default into a
 * control, and m_cBtnOk_Click copies the values back, saves them and closes the form. The
 * point-cloud cache combo is different: its change handler applies and saves its value at once.
 * Because Load sets that combo's index, opening the form already runs the handler.
 */
using System;
using System.Windows.Forms;
using System.Windows;

using Autodesk.AutoCAD;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

using ZenriTra;
using ZenriTra.Dialogs.DigitalTwin;

namespace ZenriTra
{
	public partial class AnpConfigDlg : Form
	{

		int m_nShowPanel;
		/// <summary>
		/// nShowPanel is the index of the tab to show first. The tab control has three pages (0–2),
		/// and 0 keeps the first page.
		/// </summary>
		public AnpConfigDlg(int nShowPanel = 0)
		{
            InitializeComponent();
            
			m_nShowPanel = nShowPanel;

			// Hatch patterns are picked from the combo, so the button that opens the hatch dialog
			// stays hidden.
			m_cmHatch.Visible = true;
			m_btnTrattAree.Visible = false;

			// Subscribed after InitializeComponent, so the handler first runs when Load sets
			// SelectedIndex (from -1 to a real item).
			m_cmbPointCacheSize.SelectedIndexChanged += CmbPointCacheSize_SelectedIndexChanged;



		}
		private void CmbPointCacheSize_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The item text must parse as a whole number of megabytes. Text that does not parse
			// leaves both the system variable and the stored setting unchanged.
			if (int.TryParse(m_cmbPointCacheSize.SelectedItem.ToString(), out int dim))
			{
				try
				{
					// Imposta la variabile di sistema POINTCLOUDCACHESIZE
					Autodesk.AutoCAD.ApplicationServices.Core.Application.SetSystemVariable("POINTCLOUDCACHESIZE", dim);
					// The setting is saved only after SetSystemVariable succeeds. If that call
					// throws, the stored value stays as it was and only the message is printed.
					AnpPromptMng.WriteMessage($"POINTCLOUDCACHESIZE: {dim} MB");
					Properties.Settings.Default.g_csPointCloudCacheSize = dim.ToString();
                    Properties.Settings.Default.Save();

                }
				catch (System.Exception ex)
				{
					AnpPromptMng.WriteMessage("Errore durante l'impostazione: " + ex.Message);
				}
			}


		}

		private void AnpConfigDlg_Load(object sender, EventArgs e)
		{
            if (Properties.Settings.Default.g_nPNY_Y == 1)
            {
                ckUpY.Checked = true;
            }
            else
            {
                ckUpY.Checked = false;
            }
            // Each stored value is copied only when it does not exceed the control's Maximum.
            // Otherwise the designer default stays. For example, a stored 0.7 against m_NumProj's
            // maximum of 0.2 leaves m_NumProj at its default.
            if (Properties.Settings.Default.g_apprAree <= m_NumQuoteProj.Maximum)
			{
				m_NumQuoteProj.Value = Properties.Settings.Default.g_apprAree;

			}
			if (Properties.Settings.Default.g_apprPolyProj <= m_NumProj.Maximum)
			{
				m_NumProj.Value = Properties.Settings.Default.g_apprPolyProj;

			}
			// This writes to the same control as the g_apprAree check above, so when both pass,
			// this value is the one shown.
			if (Properties.Settings.Default.g_appr_QuoteProj <= m_NumQuoteProj.Maximum)
			{
				m_NumQuoteProj.Value = Properties.Settings.Default.g_appr_QuoteProj;

			}

			// An empty culture counts as Italian (index 0). Any culture other than it-IT or en-US
			// leaves the combo with no selection.
			if (Properties.Settings.Default.g_csCurrentCulture == "it-IT"
					 || string.IsNullOrEmpty(Properties.Settings.Default.g_csCurrentCulture))
			{
				m_cmbLanguage.SelectedIndex = 0;
			}
			else if (Properties.Settings.Default.g_csCurrentCulture == "en-US")
			{
				m_cmbLanguage.SelectedIndex = 1;
			}

			// g_distPendenze is an int, so the decimal Maximum (200) is cast to int for the
			// comparison.
			if (Properties.Settings.Default.g_distPendenze <= (int)m_numDistPend.Maximum)
			{
				m_numDistPend.Value = Properties.Settings.Default.g_distPendenze;
			}
			if (Properties.Settings.Default.g_offsetAree <= m_numOffsetAree.Maximum)
			{
				m_numOffsetAree.Value = Properties.Settings.Default.g_offsetAree;
			}

			if (Properties.Settings.Default.g_diffQuoteProj <= m_numDiffQuoteProj.Maximum)
			{
				m_numDiffQuoteProj.Value = Properties.Settings.Default.g_diffQuoteProj;
			}

			if (Properties.Settings.Default.g_TrattAreeScale <= m_numTrattScale.Maximum)
			{
				m_numTrattScale.Value = Properties.Settings.Default.g_TrattAreeScale;
			}

			if (Properties.Settings.Default.g_nDistQuotaProj <= m_numDistQuoteProj.Maximum)
			{
				m_numDistQuoteProj.Value = Properties.Settings.Default.g_nDistQuotaProj;
			}

			if (Properties.Settings.Default.g_dDistMinFinche <= m_numDistMinPicchetti.Maximum)
			{
				m_numDistMinPicchetti.Value = Properties.Settings.Default.g_dDistMinFinche;
			}

			if (Properties.Settings.Default.g_dMaxDistPrj <= CtrlMaxDistPrj.Maximum)
			{
				CtrlMaxDistPrj.Value = Properties.Settings.Default.g_dMaxDistPrj;
			}

			if (Properties.Settings.Default.g_dSizeTextPrj <= PrjTextSize.Maximum)
			{
				PrjTextSize.Value = Properties.Settings.Default.g_dSizeTextPrj;
			}

			if (Properties.Settings.Default.g_dTransparency <= PrjTransparency.Maximum)
			{
				PrjTransparency.Value = Properties.Settings.Default.g_dTransparency;
			}

			if (Properties.Settings.Default.g_dFramerPanelWidth <= CtrlMaxPanelWidth.Maximum)
			{
				CtrlMaxPanelWidth.Value = Properties.Settings.Default.g_dFramerPanelWidth;
			}

			if (Properties.Settings.Default.g_dFramerSubPanelWidth <= CtrlSubPanelWidth.Maximum)
			{
				CtrlSubPanelWidth.Value = Properties.Settings.Default.g_dFramerSubPanelWidth;
			}

			if (Properties.Settings.Default.g_dFramerMinPanelWidth <= CtrMinPanelWidth.Maximum)
			{
				CtrMinPanelWidth.Value = Properties.Settings.Default.g_dFramerMinPanelWidth;
			}

			PrjPointSample.Value = Properties.Settings.Default.g_nCloudPointSample;

			m_ckGooglePlugin.Checked = Properties.Settings.Default.g_GooglePlugin;
			m_ckReportError.Checked = Properties.Settings.Default.g_ReportErrori;

			m_ckPolyFaceMesh.Checked = Properties.Settings.Default.g_bCreatePolyFace;

			if (string.IsNullOrEmpty(Properties.Settings.Default.g_TrattAree))
			{
				m_cmHatch.SelectedIndex = 0;
			}
			else
			{
				// Setting SelectedItem to text that is not in the list leaves the combo without a
				// selection. The OK handler then stores "SOLID".
				m_cmHatch.SelectedItem = Properties.Settings.Default.g_TrattAree;
			}

			// The stored number is used directly as the item index, so it must fall within the
			// five designer items (0–4).
			m_cmbCifreDecimal.SelectedIndex = Properties.Settings.Default.g_nNumCifre;

			if (string.IsNullOrEmpty(Properties.Settings.Default.g_csArrotIngombri))
			{
				m_cmbArrotIng.SelectedIndex = 0;
			}
			else
			{
				m_cmbArrotIng.SelectedItem = Properties.Settings.Default.g_csArrotIngombri;
			}

			// TabPages[m_nShowPanel] picks the page by position.
			if (m_nShowPanel != 0) PnlCloud.SelectedTab = PnlCloud.TabPages[m_nShowPanel];

			if (Settings.Default.g_bUseDebug)
			{
				m_ckDebug.Checked = true;
			}
			else
			{
				m_ckDebug.Checked = false;
			}




			// The stored size is matched against the item text. If there is no match, the first
			// item is chosen. Either choice raises SelectedIndexChanged, which pushes that size to
			// AutoCAD and saves it.
			int index = m_cmbPointCacheSize.Items.IndexOf(Settings.Default.g_csPointCloudCacheSize);
			if (index >= 0)
			{
				m_cmbPointCacheSize.SelectedIndex = index;
			}
			else
			{
				m_cmbPointCacheSize.SelectedIndex = 0;
			}

        }

        private void m_cBtnOk_Click(object sender, EventArgs e)
        {
            this.Focus();

            if (ckUpY.Checked)
            {
                Properties.Settings.Default.g_nPNY_Y = 1;
            }
            else
            {
                Properties.Settings.Default.g_nPNY_Y = 0;
            }
            
            Properties.Settings.Default.g_dMaxDistPrj = CtrlMaxDistPrj.Value;
			Properties.Settings.Default.g_dSizeTextPrj = PrjTextSize.Value;

			Properties.Settings.Default.g_nDistQuotaProj = m_numDistQuoteProj.Value;

			Properties.Settings.Default.g_apprAree = m_NumQuoteProj.Value;
			Properties.Settings.Default.g_apprPolyProj = m_NumProj.Value;
			Properties.Settings.Default.g_appr_QuoteProj = m_NumQuoteProj.Value;
			// The control has no decimal places and a range of 1–200, so the int cast drops
			// nothing.
			Properties.Settings.Default.g_distPendenze = (int)m_numDistPend.Value;
			Properties.Settings.Default.g_offsetAree = m_numOffsetAree.Value;
			Properties.Settings.Default.g_diffQuoteProj = m_numDiffQuoteProj.Value;
			Properties.Settings.Default.g_GooglePlugin = (bool)m_ckGooglePlugin.Checked;
			Properties.Settings.Default.g_ReportErrori = (bool)m_ckReportError.Checked;

			Properties.Settings.Default.g_bCreatePolyFace = m_ckPolyFaceMesh.Checked;

			// PrjTransparency keeps the NumericUpDown default range of 0–100, so the value fits in
			// a byte.
			Properties.Settings.Default.g_dTransparency = (byte)PrjTransparency.Value;

			Properties.Settings.Default.g_nCloudPointSample = (int)PrjPointSample.Value;

			Properties.Settings.Default.g_dFramerPanelWidth = CtrlMaxPanelWidth.Value;
			Properties.Settings.Default.g_dFramerSubPanelWidth = CtrlSubPanelWidth.Value;
			Properties.Settings.Default.g_dFramerMinPanelWidth = CtrMinPanelWidth.Value;

			// With no hatch selected, "SOLID" is stored.
			if (m_cmHatch.SelectedItem == null)
			{
				Properties.Settings.Default.g_TrattAree = "SOLID";
			}
			else
			{
				Properties.Settings.Default.g_TrattAree = m_cmHatch.SelectedItem.ToString();
			}

			Properties.Settings.Default.g_nNumCifre = m_cmbCifreDecimal.SelectedIndex;
			Properties.Settings.Default.g_TrattAreeScale = m_numTrattScale.Value;
			Properties.Settings.Default.g_dDistMinFinche = m_numDistMinPicchetti.Value;

			// With no selection, "0" is stored. On the next Load, a non-empty value is looked up
			// as an item text.
			if (m_cmbArrotIng.SelectedItem == null)
			{
				Properties.Settings.Default.g_csArrotIngombri = "0";
			}
			else
			{
				Properties.Settings.Default.g_csArrotIngombri = m_cmbArrotIng.SelectedItem.ToString();
			}
			string languageCulture;
			// Index 0 maps to it-IT and 1 to en-US. No selection (-1) also maps to it-IT, so a
			// culture Load did not recognise is saved as Italian.
			if (m_cmbLanguage.SelectedIndex == 0)
			{
				languageCulture = "it-IT";
			}
			else if (m_cmbLanguage.SelectedIndex == 1)
			{
				languageCulture = "en-US";
			}
			else
			{
				languageCulture = "it-IT";
			}

			Properties.Settings.Default.g_csCurrentCulture = languageCulture;


			if (m_ckDebug.Checked)
			{
				Properties.Settings.Default.g_bUseDebug = true;
			}
			else
			{
				Properties.Settings.Default.g_bUseDebug = false;
			}

            // All values are assigned before this single Save. Closing the form any other way
            // discards the edits, except the cache size, which its own handler has already saved.
            Settings.Default.Save();

            // Called after Save, so the settings are already persisted when it runs.
            Program.CmdPalette();


            
            this.Close();
		}

		private void m_linkModTesti_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			AnpSectionsTextDlg anpSectionsTextDlg = new AnpSectionsTextDlg();
			// Passing this makes the config form the owner of the modal text dialog.
			anpSectionsTextDlg.ShowDialog(this);
		}

		private void button1_Click(object sender, EventArgs e)
		{
			string hatch;
			// The button's current text is the starting pattern. It is replaced only when the
			// hatch dialog reports a choice.
			if (AnpPromptMng.ShowHatchDialog(m_btnTrattAree.Text, out hatch))
			{
				m_btnTrattAree.Text = hatch;
			}
		}

		private void btnMatterSales_Click(object sender, EventArgs e)
		{
			var dlg = new AnpMatterSalesDlg(Properties.Settings.Default.g_csMatterSalesUrl);
            // The dialog starts with the saved URL. The new URL is stored and saved right away,
            // only on OK, whether or not this form is later confirmed.
            if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(dlg) == DialogResult.OK)
            {
                Properties.Settings.Default.g_csMatterSalesUrl = dlg.MatterSalesUrl;
                Properties.Settings.Default.Save();
            }
        }
    }

}
