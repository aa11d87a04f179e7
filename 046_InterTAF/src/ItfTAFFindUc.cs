/*
 * Lets the user pick a province in m_cmbProvince, loads that province's TAF records through
 * ItfTAFManagement into m_cTAFList, and narrows them into m_cTAFSelectedList by the comune, foglio
 * and PF name set in the search panel. m_cTAFSelectedList is the grid's data source, and each
 * action on grid rows maps a row's Index back into that list, so the list and the grid binding
 * must change together. The actions are details, monografia, map page, misurate, print table, DXF
 * export and adding to the main form's point list. Handlers detach and reattach
 * SelectedIndexChanged while rebinding combos so that a rebind does not start a filter pass. Flags
 * shared by the province combo's DropDownClosed, KeyUp and SelectedIndexChanged handlers decide
 * which of those events loads data and which clears it. The last province that loaded successfully
 * is saved in user settings and selected again in Load.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Data.OleDb;
using netDxf;
using netDxf.Entities;
using netDxf.Header;
using netDxf.Tables;

namespace InterTAF
{
    public partial class ItfTAFFindUc : ItfBaseUc
    {
        /// <summary>
        /// Every TAF record loaded for the current province; FillGriglia always filters from this
        /// list and never changes it.
        /// </summary>
        private List<ItfTAF> m_cTAFList = new List<ItfTAF>();
        public List<ItfTAF> TAFList
        {
            get { return m_cTAFList; }
            set { m_cTAFList = value; }
        }

        /// <summary>
        /// Filtered subset bound to m_dgTAF; a grid row's Index is used directly as an index into
        /// this list by every row action below.
        /// </summary>
        private List<ItfTAF> m_cTAFSelectedList = new List<ItfTAF>();
        public List<ItfTAF> TAFSelectedList
        {
            get { return m_cTAFSelectedList; }
            set { m_cTAFSelectedList = value; }
        }

        /// <summary>
        /// Host form that receives the requests for detail views, misurate and the point list.
        /// </summary>
        private ItfMainFrm m_cMainFrm;

        /// <summary>
        /// When true, Load skips reloading the saved province, and the public LoadTAF overload
        /// shows the passed selection in the grid instead of leaving the grid as it was.
        /// </summary>
        private bool m_bIsLoadMelbelix = false;
        public bool IsLoadMelbelix
        {
            get { return m_bIsLoadMelbelix; }
            set { m_bIsLoadMelbelix = value; }
        }

        /// <summary>
        /// Toggles Enabled, not Visible, of the placeholder panel that covers the grid's area when
        /// there are no results.
        /// </summary>
        public void SetPanelSearchVisible(bool bValue)
        {
            m_cPanelSearch.Enabled = bValue;
        }

        /// <summary>
        /// InitializeControl must run after InitializeComponent because it binds m_cmbProvince;
        /// m_cMainFrm is assigned afterwards, so InitializeControl cannot use it.
        /// </summary>
        public ItfTAFFindUc(ItfMainFrm cMainFrm)
        {
            InitializeComponent();

            InitializeControl();

            m_cMainFrm = cMainFrm;
        }

        private void ItfTAFFindUc_Load(object sender, System.EventArgs e)
        {
            // Skipped when the caller will supply the data itself through the public LoadTAF
            // overload.
            if (m_bIsLoadMelbelix)
                return;
            // The progress window is owned by the main form, and DoEvents lets it paint before the
            // blocking load starts.
            ItfProgressBar2 cProgress = new ItfProgressBar2("Ricerca Punti Fiduciali", "Ricerca Punti Fiduciali in corso ...");
            cProgress.Show(m_cMainFrm);

            System.Windows.Forms.Application.DoEvents();

            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            try
            {
                // The saved value is compared with each ItfProvince.Name; if the setting is empty
                // or no name matches, only the progress window and cursor are reset and the search
                // panel stays disabled.
                string csLastProv = InterTAF.Properties.Settings.Default.g_csProvincia;
                if (!string.IsNullOrEmpty(csLastProv))
                { 
                    foreach (ItfProvince cProvince in m_cmbProvince.Items)
                    {
                        if (cProvince.Name == csLastProv)
                        {
                            // Setting SelectedItem first runs m_cmbProvince_SelectedIndexChanged,
                            // which clears the combos and disables m_pnlSearch; LoadTAF(false)
                            // then fills them again, and the panel is enabled only if that load
                            // succeeds.
                            m_cmbProvince.SelectedItem = cProvince;
                            bool bOK = LoadTAF(false);
                            if (bOK)
                            {
                                m_pnlSearch.Enabled = true;
                            }
                            cProgress.Close();
                            this.Cursor = System.Windows.Forms.Cursors.Arrow;
                            return;
                        }
                    }
                }

            }
            catch
            {
            }
            // Reached when no saved province matched or an exception was swallowed by the empty
            // catch.
            cProgress.Close();
            this.Cursor = System.Windows.Forms.Cursors.Arrow;
        }

        /// <summary>
        /// Fills m_cmbProvince from ItfDbManagement; if GetProvince fails the method returns early,
        /// so the combo stays empty and AutoGenerateColumns keeps its default.
        /// </summary>
        private void InitializeControl()
        {
            ItfDbManagement cDbAlt = new ItfDbManagement();
            List<ItfProvince> cProvinceList;
            bool bOK = cDbAlt.GetProvince(out cProvinceList);
            if (!bOK)
                return;

            // Detached so that assigning DataSource, which selects an item, does not run the
            // clearing handler while the list is bound.
            m_cmbProvince.SelectedIndexChanged -= new System.EventHandler(this.m_cmbProvince_SelectedIndexChanged);
            m_cmbProvince.DataSource = cProvinceList;
            m_cmbProvince.DisplayMember = "Name";
            m_cmbProvince.ValueMember = "Sigla";
            // Reattached before SelectedIndex = -1, so clearing the selection runs the handler and
            // leaves the comuni, fogli and grid empty and the search panel disabled.
            m_cmbProvince.SelectedIndexChanged += new System.EventHandler(this.m_cmbProvince_SelectedIndexChanged);
            m_cmbProvince.SelectedIndex = -1;

            // Columns come only from InitGriglia; with auto generation every public property of
            // ItfTAF would also get a column.
            m_dgTAF.AutoGenerateColumns = false;
        }

        /// <summary>
        /// Rebuilds all nine columns each time it is called. Columns 1 to 7 bind to ItfTAF
        /// properties through DataPropertyName. The image column (index 7) and the link column
        /// (index 8) have no binding, and m_dgTAF_CellClick tests exactly those two indices, so
        /// changing the order of the Add calls changes which click does what.
        /// </summary>
        private void InitGriglia()
        {
            DataGridViewTextBoxColumn cCol1 = new DataGridViewTextBoxColumn();
            cCol1.DataPropertyName = "Name";
            cCol1.Width = 120;
            cCol1.ReadOnly = true;
            cCol1.HeaderText = "Nome PF";
            cCol1.SortMode = DataGridViewColumnSortMode.Programmatic;
            cCol1.DefaultCellStyle.ForeColor = Color.FromArgb(75, 75, 75);
            cCol1.DefaultCellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));

            DataGridViewTextBoxColumn cCol2 = new DataGridViewTextBoxColumn();
            cCol2.DataPropertyName = "CsParticella";
            cCol2.Width = 50;
            cCol2.ReadOnly = true;
            cCol2.HeaderText = "Mappali";
            cCol2.DefaultCellStyle.ForeColor = Color.FromArgb(75, 75, 75);

            DataGridViewTextBoxColumn cCol3 = new DataGridViewTextBoxColumn();
            cCol3.DataPropertyName = "CsMonPlan";
            cCol3.Width = 120;
            cCol3.ReadOnly = true;
            cCol3.HeaderText = "Rif. Plan.";
            cCol3.DefaultCellStyle.ForeColor = Color.FromArgb(75, 75, 75);

            DataGridViewTextBoxColumn cCol4 = new DataGridViewTextBoxColumn();
            cCol4.DataPropertyName = "CsMonAlt";
            cCol4.Width = 110;
            cCol4.ReadOnly = true;
            cCol4.HeaderText = "Rif. Alt.";
            cCol4.DefaultCellStyle.ForeColor = Color.FromArgb(75, 75, 75);

            DataGridViewTextBoxColumn cCol5 = new DataGridViewTextBoxColumn();
            cCol5.DataPropertyName = "DNord";
            cCol5.Width = 70;
            cCol5.ReadOnly = true;
            cCol5.HeaderText = "Nord";
            cCol5.DefaultCellStyle.ForeColor = Color.FromArgb(75, 75, 75);

            DataGridViewTextBoxColumn cCol6 = new DataGridViewTextBoxColumn();
            cCol6.DataPropertyName = "DEst";
            cCol6.Width = 70;
            cCol6.ReadOnly = true;
            cCol6.HeaderText = "Est";
            cCol6.DefaultCellStyle.ForeColor = Color.FromArgb(75, 75, 75);

            DataGridViewTextBoxColumn cCol7 = new DataGridViewTextBoxColumn();
            cCol7.DataPropertyName = "DQuota";
            cCol7.Width = 50;
            cCol7.ReadOnly = true;
            cCol7.HeaderText = "Quota";
            cCol7.DefaultCellStyle.ForeColor = Color.FromArgb(75, 75, 75);

            // Every row shows the same image; clicking a cell in this column opens the details for
            // that row.
            DataGridViewImageColumn cCol8 = new DataGridViewImageColumn();
            cCol8.Width = 55;
            cCol8.HeaderText = "Dettagli";
            cCol8.Image = ItfResource.find;
            cCol8.DefaultCellStyle.ForeColor = Color.FromArgb(75, 75, 75);

            DataGridViewLinkColumn cCol9 = new DataGridViewLinkColumn();
            cCol9.Width = 70;
            cCol9.HeaderText = "Monografia";
            cCol9.DefaultCellStyle.ForeColor = Color.FromArgb(75,75,75);

            // Cleared first so that repeated calls do not pile up duplicate columns.
            m_dgTAF.Columns.Clear();
            m_dgTAF.Columns.Add(cCol1);
            m_dgTAF.Columns.Add(cCol2);
            m_dgTAF.Columns.Add(cCol3);
            m_dgTAF.Columns.Add(cCol4);
            m_dgTAF.Columns.Add(cCol5);
            m_dgTAF.Columns.Add(cCol6);
            m_dgTAF.Columns.Add(cCol7);
            m_dgTAF.Columns.Add(cCol8);
            m_dgTAF.Columns.Add(cCol9);
            // Set once the column is in the grid: Mono's link column needs its grid for these.
            cCol9.UseColumnTextForLinkValue = true;
            cCol9.Text = "Monografia";
            cCol9.LinkColor = Color.FromArgb(102, 129, 231);
        }

        /// <summary>
        /// Shows a caller-supplied list as-is, with no filtering; that list object becomes
        /// m_cTAFSelectedList, so later row actions index into the caller's list.
        /// </summary>
        public void FillGriglia(List<ItfTAF> cTAFList)
        {
            m_cTAFSelectedList = cTAFList;
            m_dgTAF.DataSource = m_cTAFSelectedList;
            InitGriglia();
            m_dgTAF.Refresh();
            // For example, 0 results gives "0 Punti Fiduciali trovati" in red and puts the
            // placeholder panel in place of the grid, while 12 results gives green text and shows
            // the grid.
            m_lblResult.Text = m_cTAFSelectedList.Count.ToString() + " Punti Fiduciali trovati";
            if (m_cTAFSelectedList.Count == 0)
            {
                m_lblResult.ForeColor = System.Drawing.Color.Red;
            }
            else
            {
                m_lblResult.ForeColor = System.Drawing.Color.Green;
            }
            if (m_cTAFSelectedList.Count == 0)
            {
                m_dgTAF.Visible = false;
                m_cPanelSearch.Visible = true;
            }
            else
            {
                m_dgTAF.Visible = true;
                m_cPanelSearch.Visible = false;
            }
            InitGriglia();           
        }

        /// <summary>
        /// Recomputes m_cTAFSelectedList from m_cTAFList using the current comune, foglio and PF
        /// name; it runs after each load and on each change to those three controls.
        /// </summary>
        private void FillGriglia()
        {
            // With no comune selected an empty code is passed, and with no foglio selected "Tutti"
            // is passed; how FindTAF reads these values is decided in ItfTAFManagement.
            string csCodComune = "";
            if(m_cmbComuni.SelectedIndex != -1)
                  csCodComune = m_cmbComuni.SelectedValue.ToString();

              string csFoglio = "Tutti";
              if(m_cmbFogli.SelectedIndex != -1)
                  csFoglio = m_cmbFogli.SelectedValue.ToString();

            // A one-character name is left-padded, so "7" becomes "07"; the text box's MaxLength
            // of 2 keeps the input at two characters at most.
            string csPFName = m_txtPFName.Text;
            if (csPFName.Length == 1)
                csPFName = "0" + csPFName;

            ItfTAFManagement cTafMng = new ItfTAFManagement();
            m_cTAFSelectedList = cTafMng.FindTAF(csCodComune, csFoglio, csPFName, m_cTAFList);
            m_dgTAF.DataSource = m_cTAFSelectedList;
            InitGriglia();
            m_dgTAF.Refresh();
            m_lblResult.Text = m_cTAFSelectedList.Count.ToString() + " Punti Fiduciali trovati";
            if (m_cTAFSelectedList.Count == 0)
            {
                m_lblResult.ForeColor = System.Drawing.Color.Red;
            }
            else
            {
                m_lblResult.ForeColor = System.Drawing.Color.Green;
            }
            if (m_cTAFSelectedList.Count == 0)
            {
                m_dgTAF.Visible = false;
                m_cPanelSearch.Visible = true;
            }
            else
            {
                m_dgTAF.Visible = true;
                m_cPanelSearch.Visible = false;
            }
            InitGriglia();           
        }

        /// <summary>
        /// Set to false by LoadTAF when a load started by Enter in the province combo fails without
        /// being cancelled; the next Enter then only sets it back to true instead of loading.
        /// </summary>
        bool m_bLoadTAF = true;
        /// <summary>
        /// Returns false when no province is selected or the comuni lookup fails. Otherwise it
        /// rebinds the comuni, empties the fogli, asks ItfTAFManagement.LoadTAF for the records,
        /// runs the filter, and saves the province name only when the load succeeded.
        /// </summary>
        private bool LoadTAF(bool bDownloadAut)
        {
            if (m_cmbProvince.SelectedIndex == -1)
                return false;
            ItfProvince cProvinceSel = m_cmbProvince.SelectedItem as ItfProvince;
            string csSigla = cProvinceSel.Sigla;
            string csProvincia = cProvinceSel.Name;
            // Apostrophes are removed from the name passed to the loader; the update and import
            // handlers also remove spaces when they build the file path.
            csProvincia = csProvincia.Replace("'", "");

            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            System.Windows.Forms.Application.DoEvents();

            List<ItfComuni> cComuniList;
            ItfDbManagement cDbAlt = new ItfDbManagement();
            bool bOK = cDbAlt.GetComuni(csSigla, out cComuniList);
            if (!bOK)
            {
                this.Cursor = System.Windows.Forms.Cursors.Arrow;
                return false;
            }

            // Rebinding and resetting to -1 happen while the handler is detached, so no filter
            // pass and no fogli rebind run until the user picks a comune.
            m_cmbComuni.SelectedIndexChanged -= new System.EventHandler(this.m_cmbComuni_SelectedIndexChanged);
            m_cmbComuni.DataSource = cComuniList;
            m_cmbComuni.DisplayMember = "Name";
            m_cmbComuni.ValueMember = "Code";
            m_cmbComuni.SelectedIndex = -1;
            m_cmbComuni.SelectedIndexChanged += new System.EventHandler(this.m_cmbComuni_SelectedIndexChanged);

            // The fogli list is filled again only in m_cmbComuni_SelectedIndexChanged.
            m_cmbFogli.DataSource = null;
            m_cmbFogli.SelectedIndex = -1;

            string csPFName = m_txtPFName.Text;
            if (csPFName.Length == 1)
                csPFName = "0" + csPFName;

            bool bCanceled;
            ItfTAFManagement cTafMng = new ItfTAFManagement();
            // m_cTAFList is replaced through the out parameter whatever the result is.
            bOK = cTafMng.LoadTAF(csProvincia, bDownloadAut, out m_cTAFList, out bCanceled);

            // Runs even when the load failed, so the grid always shows the filter of whatever list
            // the loader returned.
            FillGriglia();

            if (bOK)
            {
                // Only a successful load is remembered for the next Load.
                InterTAF.Properties.Settings.Default.g_csProvincia = cProvinceSel.Name;
                InterTAF.Properties.Settings.Default.Save();
            }
            else if(!bCanceled)
            {
                // Only Enter-triggered failures arm the skip flag; a failure from the button or
                // the drop-down leaves it unchanged.
                if(m_bComboEnter)
                    m_bLoadTAF = false;
            }

            this.Cursor = System.Windows.Forms.Cursors.Arrow;

            return bOK;
        }

        /// <summary>
        /// Filters by the new comune first, then fills the fogli combo with the foglio values that
        /// GetFogli finds in the filtered rows.
        /// </summary>
        private void m_cmbComuni_SelectedIndexChanged(object sender, EventArgs e)
        {
            FillGriglia();

            ItfTAFManagement cTafMng = new ItfTAFManagement();
            List<string> cFogliList = cTafMng.GetFogli(m_cTAFSelectedList, true);

            // Detached so that assigning the fogli DataSource does not start a second filter pass.
            m_cmbFogli.SelectedIndexChanged -= new System.EventHandler(this.m_cmbFogli_SelectedIndexChanged);
            InitGriglia();
            m_cmbFogli.DataSource = cFogliList;
            m_cmbFogli.SelectedIndexChanged += new System.EventHandler(this.m_cmbFogli_SelectedIndexChanged);

            // Shows the selected item's ValueMember, which is ItfComuni.Code.
            if (m_cmbComuni.SelectedIndex != -1)
                m_lblCodeComune.Text = "Codice Comune: " + m_cmbComuni.SelectedValue.ToString();
        }

        private void m_cmbFogli_SelectedIndexChanged(object sender, EventArgs e)
        {
            FillGriglia();
        }

        private void m_dgTAF_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Header clicks give RowIndex -1, and a row index beyond the list is ignored as well.
            int iRow = e.RowIndex;
            if (iRow == -1)
                return;

            if (m_cTAFSelectedList == null)
                return;
            if (m_cTAFSelectedList.Count <= iRow)
                return;
            ItfTAF cTAF = m_cTAFSelectedList[iRow];

            // Index 7 is the "Dettagli" image column and 8 is the "Monografia" link column, in the
            // order InitGriglia adds them.
            if (e.ColumnIndex == 7)
            {
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                m_cMainFrm.ViewDetailsPF(cTAF);
                this.Cursor = System.Windows.Forms.Cursors.Arrow;
            }
            else if(e.ColumnIndex == 8)
            {
                ItfTAFManagement cTafMng = new ItfTAFManagement();
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                string csUrl;
                // If no URL is found, a message names the PF; otherwise the URL is started as the
                // process file name, so the shell's handler for it opens it.
                bool bOK = cTafMng.GetMonografiaUrl(cTAF, out csUrl);
                this.Cursor = System.Windows.Forms.Cursors.Arrow;
                if (!bOK)
                {
                    MessageBox.Show("La Monografia del " + cTAF.Name + " non è disponibile.");
                    return;
                }

                string csFile = "";
                string csArguments = "";
                csFile = csUrl;

                ProcessStartInfo PSI = new ProcessStartInfo();
                PSI.FileName = csFile;
                PSI.Arguments = csArguments;

                Process.Start(PSI);
            }
        }

        /// <summary>
        /// For external callers: selects the first name in cProvince that equals a combo entry in
        /// upper case once apostrophes and spaces are removed from the entry. For example, the
        /// entry "L'Aquila" compares as "LAQUILA", so the caller's names must already be in that
        /// form, because only ToUpper is applied to them. The search stops at the first match.
        /// </summary>
        public void LoadTAF(List<ItfTAF> cTAFList, List<ItfTAF> cSelectedFid, List<string> cCodeComuni, List<string> cProvince)
        {
            for(int i=0; i<cProvince.Count; i++)
            {
                bool bFound = false;
                string csProvince = cProvince[i].ToUpper();
                for (int j = 0; j < m_cmbProvince.Items.Count; j++)
                {
                    ItfProvince cCmbProvince = m_cmbProvince.Items[j] as ItfProvince;
                    string csCmbProvince = cCmbProvince.Name.ToUpper();
                    csCmbProvince = csCmbProvince.Replace("'", "");
                    csCmbProvince = csCmbProvince.Replace(" ", "");
                    if (csProvince == csCmbProvince)
                    {
                        // Setting SelectedIndex runs the province SelectedIndexChanged handler,
                        // which clears everything unless m_bDropDown is set; the comuni are
                        // rebound just below.
                        m_cmbProvince.SelectedIndex = j;

                        bFound = true;

                        List<ItfComuni> cComuniList;
                        ItfDbManagement cDbAlt = new ItfDbManagement();
                        bool bOK = cDbAlt.GetComuni(cCmbProvince.Sigla, out cComuniList);
                        if (!bOK)
                        {
                            this.Cursor = System.Windows.Forms.Cursors.Arrow;
                            // If the comuni lookup fails, the method returns here, leaving the
                            // search panel and both lists as they were.
                            return;
                        }

                        m_cmbComuni.SelectedIndexChanged -= new System.EventHandler(this.m_cmbComuni_SelectedIndexChanged);
                        m_cmbComuni.DataSource = cComuniList;
                        m_cmbComuni.DisplayMember = "Name";
                        m_cmbComuni.ValueMember = "Code";
                        m_cmbComuni.SelectedIndex = -1;
                        m_cmbComuni.SelectedIndexChanged += new System.EventHandler(this.m_cmbComuni_SelectedIndexChanged);

                        break;
                    }
                }
                if (bFound)
                    break;
            }

            // Enabled even when no province matched.
            m_pnlSearch.Enabled = true;

            // Both lists are taken by reference; the grid's DataSource is rebound here only when
            // m_bIsLoadMelbelix is true.
            m_cTAFList = cTAFList;
            m_cTAFSelectedList = cSelectedFid;
            
            if (m_bIsLoadMelbelix)
                FillGriglia(cSelectedFid);
        }

        /// <summary>
        /// Builds TAFFolder\Name\Name.taf from the province name with apostrophes and spaces
        /// removed, so "L'Aquila" gives ...\LAquila\LAquila.taf. It asks before replacing an
        /// existing file, and on success it reloads through LoadTAF(false).
        /// </summary>
        private void m_linkUpdate_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (m_cmbProvince.SelectedIndex == -1)
            {
                MessageBox.Show("Attenzione nessuna Provincia selezionata");
                return;
            }
            ItfProvince cProvinceSel = m_cmbProvince.SelectedItem as ItfProvince;
            if (cProvinceSel == null)
                return;
            string csSigla = cProvinceSel.Sigla;
            string csProvincia = cProvinceSel.Name;
            csProvincia = csProvincia.Replace("'", "");
            csProvincia = csProvincia.Replace(" ", "");

            string csFilePath = ItfCommon.TAFFolder + "\\" + csProvincia + "\\" + csProvincia + ".taf";
            if (File.Exists(csFilePath))
            {
                // Answering No abandons the update; Yes, or no existing file, goes on to
                // UpdateTAF.
                if (MessageBox.Show("Attenzione file " + csProvincia + ".taf già presente. Eseguire comunque il download automatico dal sito dell'Agenzia del Territorio?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No) 
                    return;
            }
            this.Cursor = Cursors.WaitCursor;
            ItfTAFManagement cTAF = new ItfTAFManagement();
            bool bOK = cTAF.UpdateTAF(csProvincia, csFilePath);
            this.Cursor = System.Windows.Forms.Cursors.Arrow;
            // A failed update shows nothing here and does not reload.
            if (!bOK)
                return;

            MessageBox.Show("Aggiornamento eseguito con successo!");

            LoadTAF(false);
        }

        /// <summary>
        /// Uses the same path rule as the update handler. The user's chosen .taf file is copied
        /// into that path, and the province is then reloaded.
        /// </summary>
        private void m_linkInport_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (m_cmbProvince.SelectedIndex == -1)
            {
                MessageBox.Show("Attenzione nessuna Provincia selezionata");
                return;
            }
            ItfProvince cProvinceSel = m_cmbProvince.SelectedItem as ItfProvince;
            if (cProvinceSel == null)
                return;
            string csSigla = cProvinceSel.Sigla;
            string csProvincia = cProvinceSel.Name;
            csProvincia = csProvincia.Replace("'", "");
            csProvincia = csProvincia.Replace(" ", "");

            string csFilePath = ItfCommon.TAFFolder + "\\" + csProvincia + "\\" + csProvincia + ".taf";
            if (File.Exists(csFilePath))
            {
                if (MessageBox.Show("Attenzione file " + csProvincia + ".taf già presente. Eseguire comunque l'importazione?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No) 
                    return;
            }

            DialogResult cResult = m_opFileDlg.ShowDialog();
            // Only Cancel aborts; any other dialog result goes on with the chosen file name.
            if (cResult == DialogResult.Cancel)
                return;
            string csTafPath = m_opFileDlg.FileName;

            this.Cursor = Cursors.WaitCursor;
            string csAppFolder = ItfCommon.TAFFolder + "\\" + csProvincia;
            if (!Directory.Exists(csAppFolder))
            {
                Directory.CreateDirectory(csAppFolder);
            }
            // File.Copy without the overwrite flag throws when the target exists, so the old file
            // is deleted first.
            if (File.Exists(csFilePath))
            {
                File.Delete(csFilePath);
            }
            File.Copy(csTafPath, csFilePath);
            this.Cursor = System.Windows.Forms.Cursors.Arrow;

            MessageBox.Show("Aggiornamento eseguito con successo!");

            LoadTAF(false);
        }

        /// <summary>
        /// Saves to a location chosen by the user instead of into TAFFolder. The suggested file
        /// name keeps apostrophes and spaces, and no reload follows.
        /// </summary>
        private void m_linkDownload_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (m_cmbProvince.SelectedIndex == -1)
            {
                MessageBox.Show("Attenzione nessuna Provincia selezionata");
                return;
            }
            try
            {
                ItfProvince cProvinceSel = m_cmbProvince.SelectedItem as ItfProvince;
                if (cProvinceSel == null)
                    return;
                string csSigla = cProvinceSel.Sigla;
                string csProvincia = cProvinceSel.Name;

                m_SaveFileDlg.FileName = csProvincia + ".taf";
                DialogResult cResult = m_SaveFileDlg.ShowDialog();
                if (cResult == DialogResult.Cancel)
                    return;

                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                ItfTAFManagement cTAF = new ItfTAFManagement();
                bool bOk = cTAF.DownloadTAF(csProvincia, m_SaveFileDlg.FileName);
                if (bOk)
                {
                    MessageBox.Show("Download eseguito con successo!");
                }
                this.Cursor = System.Windows.Forms.Cursors.Arrow;
            }
            catch(Exception ex)
            {
                // Exceptions raised by the dialog or the download are shown as their message text.
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Collects the selected rows in grid order, looks up each PF's coordinates, and opens a
        /// web page whose query string lists the names that have coordinates.
        /// </summary>
        private void m_linkInterTAF_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            List<DataGridViewRow> cSelectedRowsList = new List<DataGridViewRow>();
            foreach (DataGridViewRow cRow in m_dgTAF.SelectedRows)
            {
                cSelectedRowsList.Add(cRow);
            }
            // Sorted by Index because SelectedRows is not guaranteed to be in grid order.
            cSelectedRowsList.Sort(delegate(DataGridViewRow cSect1, DataGridViewRow cSect2)
            { return cSect1.Index.CompareTo(cSect2.Index); });

            if (cSelectedRowsList.Count == 0)
            {
                MessageBox.Show("Attenzione nessun PF selezionato!");
                return;
            }

            string csNoLatLong = "";
            string csLatLon = "";
            this.Cursor = Cursors.WaitCursor;
            double dLat, dLong;
            ItfTAFManagement cTafMng = new ItfTAFManagement();
            for (int i = 0; i < cSelectedRowsList.Count; i++)
            {
                // Only the first 100 selected rows in grid order are used.
                if (i == 100)
                    break;

                DataGridViewRow cRow = cSelectedRowsList[i];
                if (m_cTAFSelectedList.Count <= i)
                    continue;
                ItfTAF cTAF = m_cTAFSelectedList[cRow.Index];

                cTafMng.GetLatLongByName(cTAF.Name, out dLat, out dLong);
                // A (0, 0) result counts as missing coordinates; those names go to the warning
                // list instead of the query.
                if (dLat == 0 && dLong == 0)
                    csNoLatLong += " " + cTAF.Name;
                else
                {
                    // With three PFs A, B and C that all have coordinates, the value becomes
                    // "A|B|C".
                    if (i == 0)
                        csLatLon += cTAF.Name;
                    else
                        csLatLon += "|" + cTAF.Name;
                }
            }
            this.Cursor = System.Windows.Forms.Cursors.Arrow;
            // If no PF has coordinates the action stops; if only some are missing, the user is
            // warned and the page opens with the rest.
            if (string.IsNullOrEmpty(csLatLon))
            {
                MessageBox.Show("Attenzione coordinate WGS84 non presenti nell'archivio per i PF selezionati!", "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            if (!string.IsNullOrEmpty(csLatLon) && !string.IsNullOrEmpty(csNoLatLong))
            {
                MessageBox.Show("Attenzione coordinate WGS84 non presenti nell'archivio per i seguenti PF:" + csNoLatLong, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }

            string csFile = "";
            string csArguments = "";
            csFile = "http://www.pfviewer.example/Embedded.aspx?listpf=" + csLatLon;

            ProcessStartInfo PSI = new ProcessStartInfo();
            PSI.FileName = csFile;
            PSI.Arguments = csArguments;
            Process.Start(PSI);
        }

        /// <summary>
        /// Passes the ItfTAF of each selected row, together with the province's sigla and name, to
        /// the main form's ViewMisurate.
        /// </summary>
        private void m_linkViewMis_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (m_cTAFSelectedList == null)
                return;
            if (m_dgTAF.SelectedRows.Count == 0)
            {
                MessageBox.Show("Attenzione nessun PF selezionato!");
                return;
            }

            List<ItfTAF> cTAFSelList = new List<ItfTAF>();
            DataGridViewSelectedRowCollection cSelRows = m_dgTAF.SelectedRows;
            this.Cursor = Cursors.WaitCursor;
            // Walks SelectedRows backwards without sorting and skips rows beyond the list; the
            // resulting order is the reverse of the collection's order.
            for (int i = cSelRows.Count - 1; i >= 0; i--)
            {
                DataGridViewRow cRow = cSelRows[i];
                if (m_cTAFSelectedList.Count <= cRow.Index) continue;
                ItfTAF cTAF = m_cTAFSelectedList[cRow.Index];
                cTAFSelList.Add(cTAF);
            }
            if (cTAFSelList.Count == 0)
                return;

            ItfProvince cProvinceSel = m_cmbProvince.SelectedItem as ItfProvince;
            if (cProvinceSel == null)
                return;
            string csSigla = cProvinceSel.Sigla;
            string csProvincia = cProvinceSel.Name;
            
            m_cMainFrm.ViewMisurate(csSigla, csProvincia, cTAFSelList);

            this.Cursor = System.Windows.Forms.Cursors.Arrow;
        }


        private void m_linkDraw_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
        }

        /// <summary>
        /// Finds the external program at ItfCommon.ANTextWordPath, or else through the registry. It
        /// writes the selected rows to Tables.xml under ApplicationData and starts the program with
        /// the template file path. If neither the file nor the registry key exists, it offers to
        /// start the installer download and stops either way.
        /// </summary>
        private void m_LinkPrint_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (m_cTAFSelectedList == null)
                return;
            if (m_dgTAF.SelectedRows.Count == 0)
            {
                MessageBox.Show("Attenzione nessun PF selezionato!");
                return;
            }

            string csANWord = ItfCommon.ANTextWordPath;

            if (!File.Exists(ItfCommon.ANTextWordPath))
            {
                RegistryKey cKeyReg = null;
                // By the App Paths convention, the key's default value, read just below, is the
                // executable's full path.
                cKeyReg = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\App Paths\BeldaLio.exe", false);
                if (cKeyReg == null)
                {
                    DialogResult cRes = MessageBox.Show("Attenzione programma ANWord non installato. Eseguire il download automatico dal sito www.wordtools.example?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (cRes == DialogResult.No)
                        return;
                    Process.Start("http://www.wordtools.example/Download/ANWord_setup.exe");
                    return;
                }
                csANWord = (string)cKeyReg.GetValue("");
            }

            //Table1:
            //Nome PF | Mappali | Rif. Plan. | Rif. Alt | Nord, Est, Quota
            DataSet cTableSet = new DataSet();
            // WriteXml uses these table and column names as the element names in Tables.xml.
            DataTable cTable = new DataTable("@Table1$"); //TableName
            cTable.Columns.Add("NomePF");
            cTable.Columns.Add("Mappali");
            cTable.Columns.Add("Rif.Plan");
            cTable.Columns.Add("Rif.Alt");
            cTable.Columns.Add("Nord");
            cTable.Columns.Add("Est");
            cTable.Columns.Add("Quota");

            cTableSet.Tables.Add(cTable);

            List<DataGridViewRow> cSelectedRowsList = new List<DataGridViewRow>();
            foreach (DataGridViewRow cRow in m_dgTAF.SelectedRows)
            {
                cSelectedRowsList.Add(cRow);
            }
            cSelectedRowsList.Sort(delegate(DataGridViewRow cSect1, DataGridViewRow cSect2)
            { return cSect1.Index.CompareTo(cSect2.Index); });

            this.Cursor = Cursors.WaitCursor;
            for (int i = 0; i < cSelectedRowsList.Count; i++)
            {
                DataGridViewRow cRow = cSelectedRowsList[i];
                if (m_cTAFSelectedList.Count <= i)
                    continue;
                ItfTAF cTAF = m_cTAFSelectedList[cRow.Index];
                DataRow cTableRow = cTable.NewRow();
                cTableRow[0] = cTAF.Name;
                cTableRow[1] = cTAF.CsParticella;
                cTableRow[2] = cTAF.CsMonPlan;
                cTableRow[3] = cTAF.CsMonAlt;
                // Values are rounded to two decimals and formatted with the current culture, so
                // 1234.5678 becomes "1234.57", or "1234,57" under a comma-decimal culture.
                cTableRow[4] = Math.Round(cTAF.DNord, 2).ToString();
                cTableRow[5] = Math.Round(cTAF.DEst, 2).ToString();
                cTableRow[6] = Math.Round(cTAF.DQuota, 2).ToString();

                cTable.Rows.Add(cTableRow);
            }
            this.Cursor = System.Windows.Forms.Cursors.Arrow;
            System.Windows.Forms.Application.DoEvents();

            try
            {
                string csTemplateFile = Path.Combine(ItfCommon.ExecutingAssemblyFolderPath, "ElencoPFTemplate.txd");

                if (!Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Analist Group\BeldaLio"))
                {
                    Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Analist Group\BeldaLio");
                }
                // Tables.xml is overwritten on each print.
                cTableSet.WriteXml(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Analist Group\BeldaLio" + @"\" + "Tables.xml");


                // With UseShellExecute false, FileName must be the executable's path; the using
                // disposes the Process handle at once and does not wait for the program to exit.
                using (Process process = Process.Start(new ProcessStartInfo
                {
                    CreateNoWindow = false,
                    UseShellExecute = false,
                    FileName = csANWord,
                    WindowStyle = ProcessWindowStyle.Hidden,
                    Arguments = "\"" + csTemplateFile + "\""
                }))
                {
                }
            }

            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// The button passes true for bDownloadAut and enables the search panel only when the load
        /// succeeds.
        /// </summary>
        private void m_btnFind_Click(object sender, EventArgs e)
        {
            bool bOK = LoadTAF(true);
            if (bOK)
            {
                m_pnlSearch.Enabled = true;
            }
        }

        /// <summary>
        /// True only while the KeyUp handler's LoadTAF call runs, so LoadTAF can tell that the load
        /// came from Enter.
        /// </summary>
        private bool m_bComboEnter = false;

        private void m_cmbProvince_KeyUp(object sender, KeyEventArgs e)
        {
            // KeyValue 13 is Enter; after a failed Enter load, one Enter press only clears the
            // skip state.
            if (e.KeyValue == 13)
            {
                if (!m_bLoadTAF)
                {
                    m_bLoadTAF = true;
                    return;
                }
                m_bComboEnter = true;
                bool bOK = LoadTAF(true);
                if (bOK)
                {
                    m_pnlSearch.Enabled = true;
                }
                m_bComboEnter = false;
            }
        }

        /// <summary>
        /// Set after each load from DropDownClosed; the next SelectedIndexChanged then only resets
        /// this flag instead of clearing comuni, fogli, grid and search panel.
        /// </summary>
        bool m_bDropDown = false;
        private void m_cmbProvince_DropDownClosed(object sender, EventArgs e)
        {
            bool bOK = LoadTAF(true);
            if (bOK)
            {
                m_pnlSearch.Enabled = true;
            }
            m_bDropDown = true;
        }

        /// <summary>
        /// Any other selection change empties the comuni and fogli, binds the grid to a new empty
        /// list, resets the label and disables m_pnlSearch until a load succeeds.
        /// </summary>
        private void m_cmbProvince_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_bDropDown)
            {
                m_bDropDown = false;
                return;
            }

            m_cmbComuni.DataSource = null;
            m_cmbFogli.DataSource = null;
            m_cTAFSelectedList = new List<ItfTAF>();
            m_dgTAF.DataSource = m_cTAFSelectedList;
            m_lblCodeComune.Text = "Codice Comune:";
            m_pnlSearch.Enabled = false;
        }

        /// <summary>
        /// Filters again on every edit; with MaxLength 2 that is at most two passes per name typed.
        /// </summary>
        private void m_txtPFName_TextChanged(object sender, EventArgs e)
        {
            FillGriglia();
        }

        /// <summary>
        /// For each selected row in grid order, adds a red point at (Est, Nord, Quota), the red
        /// name in text 2 units high, and the CsMonPlan text. Both texts sit at Z 0 and 0.3 east of
        /// the point, the name 1.0 north and the description 2.0 south. For example, a PF at E
        /// 1000, N 5000 gets its name at (1000.3, 5001) and its description at (1000.3, 4998).
        /// </summary>
        private void m_LinkDxf_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (m_cTAFSelectedList == null)
                return;
            if (m_dgTAF.SelectedRows.Count == 0)
            {
                MessageBox.Show("Attenzione nessun PF selezionato!");
                return;
            }

            m_SaveFileDxfDlg.FileName = "elenco_fiduciali.dxf";
            DialogResult cResult = m_SaveFileDxfDlg.ShowDialog();
            if (cResult == DialogResult.Cancel)
                return;

            string csDxfFile = m_SaveFileDxfDlg.FileName;

            DxfDocument cDxf = new DxfDocument();

            List<DataGridViewRow> cSelectedRowsList = new List<DataGridViewRow>();
            foreach (DataGridViewRow cRow in m_dgTAF.SelectedRows)
            {
                cSelectedRowsList.Add(cRow);
            }
            cSelectedRowsList.Sort(delegate(DataGridViewRow cSect1, DataGridViewRow cSect2)
            { return cSect1.Index.CompareTo(cSect2.Index); });


            this.Cursor = Cursors.WaitCursor;
            for (int i = 0; i < cSelectedRowsList.Count; i++)
            {
                DataGridViewRow cRow = cSelectedRowsList[i];
                if (m_cTAFSelectedList.Count <= i)
                    continue;
                ItfTAF cTAF = m_cTAFSelectedList[cRow.Index];

                // Coordinates are cast to float; between 4,194,304 and 8,388,608 a float can only
                // step by 0.5, so a northing of 5,000,000.12 is stored as 5,000,000.0.
                Vector3f cVect = new Vector3f((float)cTAF.DEst, (float)cTAF.DNord, (float)cTAF.DQuota);
                netDxf.Entities.Point cPoint = new netDxf.Entities.Point(cVect);
                cPoint.Layer = new Layer("PUNTI");
                cPoint.Color = new AciColor(System.Drawing.Color.Red);
                cDxf.AddEntity(cPoint);

                cVect = new Vector3f((float)(cTAF.DEst + 0.3), (float)(cTAF.DNord + 1.0), 0.0F);
                netDxf.Entities.Text cName = new netDxf.Entities.Text(cTAF.Name, cVect, 2.0F);
                cName.Layer = new Layer("NOME");
                cName.Color = new AciColor(System.Drawing.Color.Red);
                cDxf.AddEntity(cName);

                cVect = new Vector3f((float)(cTAF.DEst + 0.3), (float)(cTAF.DNord - 2.0), 0.0F);
                netDxf.Entities.Text cMonPlan = new netDxf.Entities.Text(cTAF.CsMonPlan, cVect, 2.0F);
                cMonPlan.Layer = new Layer("DESCRIZIONE");
                cDxf.AddEntity(cMonPlan);
            }

            try
            {
                // Written in the AutoCad12 DXF version; any exception during the save is reported
                // with a generic error message.
                cDxf.Save(csDxfFile, DxfVersion.AutoCad12);
            }
            catch
            {
                MessageBox.Show("Errore nella creazione del file Dxf!", "Errore", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            this.Cursor = System.Windows.Forms.Cursors.Arrow;
        }

        /// <summary>
        /// Takes up to 100 selected rows in grid order, stores the looked-up latitude and longitude
        /// on each ItfTAF, wraps each one in a CPointsNote and hands the list to the main form.
        /// </summary>
        private void accodaPuntiToolStripMenuItem_Click(object sender, EventArgs e)
        {
            List<DataGridViewRow> cSelectedRowsList = new List<DataGridViewRow>();
            foreach (DataGridViewRow cRow in m_dgTAF.SelectedRows)
            {
                cSelectedRowsList.Add(cRow);
            }
            cSelectedRowsList.Sort(delegate(DataGridViewRow cSect1, DataGridViewRow cSect2)
            { return cSect1.Index.CompareTo(cSect2.Index); });

            if (cSelectedRowsList.Count == 0)
            {
                MessageBox.Show("Attenzione nessun PF selezionato!");
                return;
            }

            this.Cursor = Cursors.WaitCursor;
            double dLat, dLong;
            ItfTAFManagement cTafMng = new ItfTAFManagement();
            List<CPointsNote> cFiducialList = new List<CPointsNote>();
            for (int i = 0; i < cSelectedRowsList.Count; i++)
            {
                if (i == 100)
                    break;
                DataGridViewRow cRow = cSelectedRowsList[i];
                if (m_cTAFSelectedList.Count <= i)
                    continue;

                ItfTAF cTAF = m_cTAFSelectedList[cRow.Index];

                cTafMng.GetLatLongByName(cTAF.Name, out dLat, out dLong);
                // Written onto the ItfTAF object held in m_cTAFSelectedList, so the values stay on
                // it after this call; PFs with no coordinates are still added, carrying whatever
                // GetLatLongByName returned.
                cTAF.DLatitudine = dLat;
                cTAF.DLongitudine = dLong;

                cFiducialList.Add(new CPointsNote(cTAF));
            }
            this.Cursor = System.Windows.Forms.Cursors.Arrow;
            m_cMainFrm.ViewPuntiNoti(cFiducialList);
        }

        /// <summary>
        /// Each menu item calls the matching link handler with null arguments; those handlers never
        /// read sender or e.
        /// </summary>
        private void anteprimaDiStampaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            m_LinkPrint_LinkClicked(null, null);
        }

        private void visualizzaMisurateToolStripMenuItem_Click(object sender, EventArgs e)
        {
            m_linkViewMis_LinkClicked(null, null);
        }

        private void visualizzaInGoogleMapsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            m_linkInterTAF_LinkClicked(null, null);
        }

        private void esportaDxfToolStripMenuItem_Click(object sender, EventArgs e)
        {
            m_LinkDxf_LinkClicked(null, null);
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // This link and the context menu item share one path.
            accodaPuntiToolStripMenuItem_Click(null, null);
        }

        /// <summary>
        /// Opens ItfComuniDlg and, on OK, selects the m_cmbComuni item whose Code matches, which
        /// runs the comune handler and filters again. If the loaded province has no matching
        /// comune, the selection is left unchanged.
        /// </summary>
        private void m_btnCodeComune_Click(object sender, EventArgs e)
        {
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            ItfComuniDlg cDlg = new ItfComuniDlg();            
            if (cDlg.ShowDialog(this) == DialogResult.Cancel)
            {
                this.Cursor = System.Windows.Forms.Cursors.Arrow;
                return;
            }

            this.Cursor = System.Windows.Forms.Cursors.Arrow;
            foreach (ItfComuni cComune in m_cmbComuni.Items)
            {
                if (cComune.Code == cDlg.ComuneSel.Code)
                {
                    m_cmbComuni.SelectedItem = cComune;
                }
            }
            m_cmbComuni.Refresh();
        }
    }
}
