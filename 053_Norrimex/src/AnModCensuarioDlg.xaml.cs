/*
 * A window for editing three row collections, each shown in its own grid and tab, plus the list of
 * schema names that decides which of those tabs are visible. The constructor stores the caller's
 * collections and lists by reference and binds them directly, so edits change those same objects
 * until m_btnRigen_Click replaces the collections with ones produced by
 * Program.EngineMng.GenerateModelloCensuario. A new row is prepared by GetNewRow, which limits the
 * allowed operation codes by the previous row's code, and is stored only if AnModCensuarioRowDlg
 * returns true. FillGriglie rebinds the grids and resets the banding state used by
 * m_dgLines_LoadingRow. ViewSchemas must run after every change to m_cSchemasList.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.ComponentModel;
using System.IO;
using System.Windows.Threading;
using System.Windows.Forms.Integration;
using Norrimex.Properties;


namespace Norrimex
{
	public partial class AnModCensuarioDlg : Window, System.ComponentModel.INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the given name only when a handler is attached; with no
        /// subscribers the call does nothing.
        /// </summary>
        private void NotifyPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        
        private string m_csPath = "";
        public string CsPath
        {
            get { return m_csPath; }
            // Each assignment builds a new BitmapImage from the path, accepting relative or
            // absolute URIs. The setter writes m_cImg directly rather than going through CImg, so
            // it raises the CImg notification itself. Both callers assign only paths already
            // confirmed by File.Exists.
            set { 
                m_csPath = value;
                NotifyPropertyChanged("CsPath");
                m_cImg = new BitmapImage(new Uri(CsPath, System.UriKind.RelativeOrAbsolute));
                NotifyPropertyChanged("CImg");
            }
        }

        private BitmapImage m_cImg;
        public BitmapImage CImg {
            get { return m_cImg; }
            set {
                m_cImg = value;
                NotifyPropertyChanged("CImg");
            }            
        }

        /// <summary>
        /// These are the instances passed to the constructor until m_btnRigen_Click replaces them
        /// through out parameters. After that, the caller sees the regenerated rows only by reading
        /// these public fields.
        /// </summary>
        public ObservableCollection<AnModCensRow> m_cFrazionamentoRows;
        public ObservableCollection<AnModCensRow> m_cMappaleRows;
        public ObservableCollection<AnModCensRow> m_cAusiliarioRows;
        /// <summary>
        /// m_cAreeEstrattoList is handed to every AnModCensuarioRowDlg. m_cAreePropList is bound to
        /// m_dgAreeProp, and its Visible flags drive ReplaceLotti.
        /// </summary>
        private List<AnGlobalArea> m_cAreeEstrattoList;
        private List<AnGlobalArea> m_cAreePropList;
        /// <summary>
        /// Names read by ViewSchemas. SetTipologiaNotSelected and m_btnRigen_Click replace the list
        /// as a whole, while m_btnInsModello_Click and MenuItem_Click edit it in place.
        /// </summary>
        public  List<AnData>       m_cSchemasList;
        private AnData             m_cTipologiaSel;
        /// <summary>
        /// Stays true until Window_Loaded runs, so CheckBox_Checked ignores check events raised
        /// while the window is still being built.
        /// </summary>
        private bool m_bIsFirst = true;
        /// <summary>
        /// Banding state shared across LoadingRow calls: the PartEstrattoMadre of the last loaded
        /// row and the brush it received. FillGriglie resets both before rebinding.
        /// </summary>
        private string m_csParEstrattoPrec = "";

        System.Windows.Media.SolidColorBrush m_cColorBrush = System.Windows.Media.Brushes.DarkGray;
		
		/// <summary>
		/// The order matters. m_cSchemasList must be settled before FillGriglie and ViewSchemas
		/// run, and the type label and image are set only afterwards.
		/// </summary>
		public AnModCensuarioDlg(List<AnGlobalArea> cAreeEstrattoList, List<AnGlobalArea> cAreePropList, List<AnData> cModelsList, AnData cTipologiaSel, ObservableCollection<AnModCensRow> cFrazionamentoRows, ObservableCollection<AnModCensRow> cMappaleRows, ObservableCollection<AnModCensRow> cAusiliarioRows)
		{
			this.InitializeComponent();

			// Insert code required on object creation below this point.
            this.DataContext = this;

            // With no selected type, the schema list falls back to the three default names and
            // schema editing is enabled. Otherwise the supplied models list is kept as it is.
            if (cTipologiaSel == null) {
                this.SetTipologiaNotSelected();
            }
            else {
                m_cSchemasList = cModelsList;
            }
            
            this.m_cAreeEstrattoList = cAreeEstrattoList;
            this.m_cAreePropList = cAreePropList;
            this.m_dgAreeProp.ItemsSource = m_cAreePropList;

            this.m_cFrazionamentoRows = cFrazionamentoRows;
            this.m_cMappaleRows = cMappaleRows;
            this.m_cAusiliarioRows = cAusiliarioRows;

            // An empty models list also falls back to the defaults, replacing the list assigned
            // just above.
            if (cModelsList.Count == 0)
            {
                this.SetTipologiaNotSelected();
            }

            this.FillGriglie();
            this.ViewSchemas();

            m_cTipologiaSel = cTipologiaSel;

            if (m_cTipologiaSel != null) {
                m_lblTipologia.Content = cTipologiaSel.Name;

			    // Example: a Value of "03" gives Schede_Img\image003b.png under the executable's
			    // folder, while "01" is the single case that uses image001b.jpg. The image changes
			    // only if that file exists; otherwise CsPath keeps its previous value.
			    string tipologia = m_cTipologiaSel.Value.ToString();
                string csFullPath = AnCommon.ExecutingAssemblyFolderPath + "\\Schede_Img\\image0" + tipologia + "b.png";
			    if(tipologia == "01") {
				    csFullPath = AnCommon.ExecutingAssemblyFolderPath + "\\Schede_Img\\image0" + tipologia + "b.jpg";
			    }
                if (System.IO.File.Exists(csFullPath)) {
                    this.CsPath = csFullPath;
                }
            }
		}

        /// <summary>
        /// Enables adding and reordering schemas and replaces m_cSchemasList with a new list
        /// holding FRAZIONAMENTO, MAPPALE and AUSILIARIO in that order. m_btnRigen_Click disables
        /// the same two controls when generation succeeds.
        /// </summary>
        private void SetTipologiaNotSelected() 
        {
            m_btnInsModello.IsEnabled = true;
            m_dgSchemaOrder.IsEnabled = true;
            m_cSchemasList = new List<AnData>();
            m_cSchemasList.Add(new AnData("FRAZIONAMENTO", "FRAZIONAMENTO"));
            m_cSchemasList.Add(new AnData("MAPPALE", "MAPPALE"));
            m_cSchemasList.Add(new AnData("AUSILIARIO", "AUSILIARIO"));
        }

        /// <summary>
        /// Hides and deselects all three tabs first, so a schema removed from the list disappears
        /// from view. Only exact, case-sensitive name matches make a tab visible again, and any
        /// other names are ignored.
        /// </summary>
        private void ViewSchemas()
        {
            m_tbMappale.Visibility = Visibility.Hidden;
            m_tbFrazionamento.Visibility = Visibility.Hidden;
            m_tbAusiliario.Visibility = Visibility.Hidden;
            m_tbMappale.IsSelected = false;
            m_tbFrazionamento.IsSelected = false;
            m_tbAusiliario.IsSelected = false;

            foreach (AnData row in m_cSchemasList)
            {
                // MAPPALE is always selected when it is present.
                if (row.Name == "MAPPALE")
                {
                    m_tbMappale.Visibility = Visibility.Visible;
                    m_tbMappale.IsSelected = true;
                }
                else if (row.Name == "FRAZIONAMENTO")
                {
                    m_tbFrazionamento.Visibility = Visibility.Visible;
                    // This looks at MAPPALE's state at the moment the FRAZIONAMENTO entry is
                    // reached, so list order matters. With [MAPPALE, FRAZIONAMENTO] the
                    // FRAZIONAMENTO tab is not selected, while with [FRAZIONAMENTO, MAPPALE] both
                    // receive IsSelected = true in turn.
                    if (!m_tbMappale.IsSelected)
                    {
                        m_tbFrazionamento.IsSelected = true;
                    }
                }
                else if (row.Name == "AUSILIARIO")
                {
                    m_tbAusiliario.Visibility = Visibility.Visible;
                    // AUSILIARIO is selected only when it is the sole entry. For example,
                    // [MAPPALE, AUSILIARIO] shows both tabs but selects MAPPALE.
                    if (m_cSchemasList.Count == 1)
                    {
                        m_tbAusiliario.IsSelected = true;
                    }
                }
            }

            // Rebinding and refreshing make the order grid reflect in-place edits to the list.
            m_dgSchemaOrder.ItemsSource = m_cSchemasList;
            m_dgSchemaOrder.Items.Refresh();
        }

        /// <summary>
        /// The banding state is reset first so that m_dgLines_LoadingRow starts again from DarkGray
        /// with no previous row. ItemsSource is reassigned because m_btnRigen_Click swaps in new
        /// collection objects.
        /// </summary>
        private void FillGriglie() {

            m_csParEstrattoPrec = "";
            m_cColorBrush = System.Windows.Media.Brushes.DarkGray;
            m_dgFrazionamentoLines.ItemsSource = m_cFrazionamentoRows;
            m_dgMappaleLines.ItemsSource = m_cMappaleRows;
            m_dgSchAusilarioLines.ItemsSource = m_cAusiliarioRows;
            m_dgFrazionamentoLines.Items.Refresh();
            m_dgMappaleLines.Items.Refresh();
            m_dgSchAusilarioLines.Items.Refresh();
        }

		private void CheckBox_Checked(object sender, RoutedEventArgs e) 
		{
            // Skipped until the window has loaded.
            if (m_bIsFirst) return;

            // Every proposed area is applied to all three collections, not only the area whose box
            // changed, so the rows always match every current Visible flag.
            foreach (AnGlobalArea areaProp in m_cAreePropList) {
                this.ReplaceLotti(areaProp.Name, areaProp.Visible, ref m_cFrazionamentoRows);
                this.ReplaceLotti(areaProp.Name, areaProp.Visible, ref m_cMappaleRows);
                this.ReplaceLotti(areaProp.Name, areaProp.Visible, ref m_cAusiliarioRows);
            }

            FillGriglie();
		}

        /// <summary>
        /// Edits the rows in place. Only rows whose PartProposta equals the area name are touched,
        /// and all other rows keep their lot values.
        /// </summary>
        private void ReplaceLotti(string csAreaPropName, bool bView, ref ObservableCollection<AnModCensRow> cRows)
        {

            for (int nIndex = 0; nIndex < cRows.Count; nIndex++) {
                AnModCensRow Row = cRows[nIndex];

                // Visible: LottiProvv gets the upper-cased first character and LottiDef the full
                // name. For example, the name "b12" gives "B" and "b12".
                if (Row.PartProposta == csAreaPropName && bView != false) {
                    Row.LottiProvv = csAreaPropName[0].ToString().ToUpper();
                    Row.LottiDef = csAreaPropName;
                }
                else if (Row.PartProposta == csAreaPropName && bView == false) {
                    Row.LottiProvv = "";
                    Row.LottiDef = "";
                    // Writing the item back through the indexer makes the ObservableCollection
                    // raise a replace notification for that position.
                    cRows[nIndex] = Row;
                }	
            }
        }

        private void m_ColumnViewPartEstratto_Checked(object sender, RoutedEventArgs e) 
		{
            FillGriglie();
        }

        private void m_dgLines_LoadingRow(object sender, System.Windows.Controls.DataGridRowEventArgs e)
        {
            // Rows whose data is not an AnModCensRow keep their default background and leave the
            // banding state unchanged.
            AnModCensRow row = e.Row.DataContext as AnModCensRow;

            if (row == null) return;

            // The colour flips each time PartEstrattoMadre differs from the previously loaded row.
            // For example, A, A, B, C starting from DarkGray with an empty previous value gives
            // White, White, DarkGray, White. The result depends on the order in which rows are
            // loaded.
            if (row.PartEstrattoMadre != this.m_csParEstrattoPrec) {
                if (m_cColorBrush == System.Windows.Media.Brushes.DarkGray) {
                    m_cColorBrush = System.Windows.Media.Brushes.White;
                }
                else {
                    m_cColorBrush = System.Windows.Media.Brushes.DarkGray;
                }
            }

            e.Row.Background = m_cColorBrush;

            m_csParEstrattoPrec = row.PartEstrattoMadre;
        }

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// From this point on, CheckBox_Checked applies area visibility to the rows.
			m_bIsFirst = false;
		}

		private void m_btnCancel_Click(object sender, RoutedEventArgs e)
		{
			// The caller reads DialogResult false as a cancel. The collections already edited here
			// stay edited.
			this.DialogResult = false;			
			this.Close();
		}

		private void m_btnOk_Click(object sender, RoutedEventArgs e)
		{
			this.DialogResult = true;
			this.Close();
		}

        /// <summary>
        /// Inserts a row just after the selected one. When nothing is selected, or the last row is
        /// selected, the new row is appended through m_btnInserisci_Click instead.
        /// </summary>
        private void m_btnMappaleNewRow_Click(object sender, RoutedEventArgs e)
        {
            int nIndex;
            nIndex = m_dgMappaleLines.SelectedIndex;

            if (nIndex == -1 || nIndex == m_dgMappaleLines.Items.Count - 1)
            {
                this.m_btnInserisci_Click(null, null);
                return;
            }

            if (m_dgMappaleLines.SelectedItems.Count == 0)
            {
                Program.MessageBox("Attenzione nessuna riga selezionata", false);
                return;
            }

            AnModCensRow prevRow = m_dgMappaleLines.SelectedItems[0] as AnModCensRow;
            AnModCensRow newRow;
            List<AnData> cOperazList;
            // nIndex + 1 is at least 1, so GetNewRow bases the new row on the selected row. For
            // example, with row 2 selected, the new row follows row 2's operation and is inserted
            // at index 3.
            this.GetNewRow(prevRow, nIndex + 1, out newRow, out cOperazList);
                                  
            AnModCensuarioRowDlg Dlg = new AnModCensuarioRowDlg(0, cOperazList, m_cAreeEstrattoList, ref newRow);
            // When the row dialog returns false, the prepared row is discarded and the collection
            // is left unchanged.
            if (!Program.ShowDialog(Dlg))
            {
                return;
            }

            m_cMappaleRows.Insert(nIndex + 1, newRow);
            m_dgMappaleLines.Items.Refresh();
        }

        /// <summary>
        /// Same flow as the MAPPALE insert, applied to the FRAZIONAMENTO grid and collection.
        /// </summary>
        private void m_btnFrazNewRow_Click(object sender, RoutedEventArgs e)
        {
            int nIndex;
            nIndex = m_dgFrazionamentoLines.SelectedIndex;

            if (nIndex == -1 || nIndex == m_dgFrazionamentoLines.Items.Count - 1)
            {
                this.m_btnFrazInserisci_Click(null, null);
                return;
            }

            if (m_dgFrazionamentoLines.SelectedItems.Count == 0)
            {
                Program.MessageBox("Attenzione nessuna riga selezionata", false);
                return;
            }

            AnModCensRow prevRow = m_dgFrazionamentoLines.SelectedItems[0] as AnModCensRow;
            AnModCensRow newRow;
            List<AnData> cOperazList;
            this.GetNewRow(prevRow, nIndex + 1, out newRow, out cOperazList);

            AnModCensuarioRowDlg Dlg = new AnModCensuarioRowDlg(0, cOperazList, m_cAreeEstrattoList, ref newRow);
            if (!Program.ShowDialog(Dlg))
            {
                return;
            }

            m_cFrazionamentoRows.Insert(nIndex + 1, newRow);
            m_dgFrazionamentoLines.Items.Refresh();
        }

        /// <summary>
        /// Same flow as the MAPPALE insert, applied to the AUSILIARIO grid and collection.
        /// </summary>
        private void m_btnAusNewRow_Click(object sender, RoutedEventArgs e)
        {
            int nIndex;
            nIndex = m_dgSchAusilarioLines.SelectedIndex;

            if (nIndex == -1 || nIndex == m_dgSchAusilarioLines.Items.Count - 1)
            {
                this.m_btnAusInserisci_Click(null, null);
                return;
            }

            if (m_dgSchAusilarioLines.SelectedItems.Count == 0)
            {
                Program.MessageBox("Attenzione nessuna riga selezionata", false);
                return;
            }

            AnModCensRow prevRow = m_dgSchAusilarioLines.SelectedItems[0] as AnModCensRow;
            AnModCensRow newRow;
            List<AnData> cOperazList;
            this.GetNewRow(prevRow, nIndex + 1, out newRow, out cOperazList);

            AnModCensuarioRowDlg Dlg = new AnModCensuarioRowDlg(0, cOperazList, m_cAreeEstrattoList, ref newRow);
            if (!Program.ShowDialog(Dlg))
            {
                return;
            }

            m_cAusiliarioRows.Insert(nIndex + 1, newRow);
            m_dgSchAusilarioLines.Items.Refresh();

        }

        /// <summary>
        /// Appends a row whose defaults come from the current last row. With an empty collection,
        /// nRowsPrec is 0 and only operation "O" is offered.
        /// </summary>
        private void m_btnInserisci_Click(object sender, RoutedEventArgs e)
        {
            AnModCensRow prevRow = null;
            if (m_cMappaleRows.Count > 0)
            {
                prevRow = m_cMappaleRows[m_cMappaleRows.Count - 1];
            }

            int nRowsPrec = m_cMappaleRows.Count;
            AnModCensRow newRow;
            List<AnData> cOperazList;
            this.GetNewRow(prevRow, nRowsPrec, out newRow, out cOperazList);

            AnModCensuarioRowDlg Dlg = new AnModCensuarioRowDlg(0, cOperazList, m_cAreeEstrattoList, ref newRow);
            if (!Program.ShowDialog(Dlg))
            {
                return;
            }

            m_cMappaleRows.Add(newRow);
            m_dgMappaleLines.Items.Refresh();
        }

        /// <summary>
        /// Always returns a new row and a new list of operation codes the row dialog may offer.
        /// With a previous row, the new row copies that row's PartEstrattoMadre, and the previous
        /// Operazione limits the codes that can follow.
        /// </summary>
        private void GetNewRow(AnModCensRow cRowPrec, int nRowsPrec, out AnModCensRow cRow, out List<AnData> cOperazList)
        {
            cRow = new AnModCensRow("");
            cOperazList = new List<AnData>();
            string csPartEstrattoMadrePrev = "";
            string csOperazionePrev = "";
            string csOrigPrincPrev = "";
            string csOrigSubPrev = "";
            if (cRowPrec != null)
            {
                csPartEstrattoMadrePrev = cRowPrec.PartEstrattoMadre;
                csOperazionePrev = cRowPrec.Operazione;
                csOrigPrincPrev = cRowPrec.OrigPrinc;
                csOrigSubPrev = cRowPrec.OrigSub;
            }

            //Nessuna riga
            if (nRowsPrec == 0)
            {
                // First row: no fields are copied, and the single allowed operation is "O".
                cOperazList.Add(new AnData("O", "O"));
                return;
            }

            cRow.PartEstrattoMadre = csPartEstrattoMadrePrev;

            // After "O", the choices are "S" or "V", and the origin fields are also carried over.
            // "S" allows only "C", "V" allows "C" or "O", and "C" allows "O" or "C". Any other
            // previous code leaves the list empty.
            if (csOperazionePrev == "O")
            {
                cOperazList.Add(new AnData("S", "S"));
                cOperazList.Add(new AnData("V", "V"));

                cRow.OrigPrinc = csOrigPrincPrev;
                cRow.OrigSub = csOrigSubPrev;
            }
            else if (csOperazionePrev == "S")
            {
                cOperazList.Add(new AnData("C", "C"));
            }
            else if (csOperazionePrev == "V")
            {
                cOperazList.Add(new AnData("C", "C"));
                cOperazList.Add(new AnData("O", "O"));
            }
            else if (csOperazionePrev == "C")
            {
                cOperazList.Add(new AnData("O", "O"));
                cOperazList.Add(new AnData("C", "C"));
            }
        }

        /// <summary>
        /// Edits the first selected row in place. The dialog is offered only the row's current
        /// operation, so this path cannot change it.
        /// </summary>
        private void m_btnModifica_Click(object sender, RoutedEventArgs e)
        {
            if (m_dgMappaleLines.SelectedItems.Count == 0)
            {
                Program.MessageBox("Attenzione nessuna riga selezionata", false);
                return;
            }

            AnModCensRow row = m_dgMappaleLines.SelectedItems[0] as AnModCensRow;
            List<AnData> cOperazList = new List<AnData>();
            cOperazList.Add(new AnData(row.Operazione, row.Operazione));

            AnModCensuarioRowDlg Dlg = new AnModCensuarioRowDlg(0, cOperazList, m_cAreeEstrattoList, ref row);
            if (!Program.ShowDialog(Dlg))
            {
                return;
            }

            // On confirmation the grid is rebound and refreshed so that the edited values are
            // displayed.
            m_dgMappaleLines.ItemsSource = m_cMappaleRows;
            m_dgMappaleLines.Items.Refresh();
            m_dgMappaleLines.UpdateLayout();            
        }

        /// <summary>
        /// Removes only the first selected row, even when several rows are selected.
        /// </summary>
        private void m_btnElimina_Click(object sender, RoutedEventArgs e)
        {
            if (m_dgMappaleLines.SelectedItems.Count == 0)
            {
                Program.MessageBox("Attenzione nessuna riga selezionata", false);
                return;
            }
            AnModCensRow Row = m_dgMappaleLines.SelectedItems[0] as AnModCensRow;
            m_cMappaleRows.Remove(Row);
            m_dgMappaleLines.Items.Refresh();
        }

        private void m_dgMappaleLines_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            
        }

        /// <summary>
        /// Same append rule as m_btnInserisci_Click, applied to the FRAZIONAMENTO collection.
        /// </summary>
        private void m_btnFrazInserisci_Click(object sender, RoutedEventArgs e)
        {
            AnModCensRow prevRow = null;
            if (m_cFrazionamentoRows.Count > 0)
            {
                prevRow = m_cFrazionamentoRows[m_cFrazionamentoRows.Count - 1];
            }

            int nRowsPrec = m_cFrazionamentoRows.Count;
            AnModCensRow newRow;
            List<AnData> cOperazList;
            this.GetNewRow(prevRow, nRowsPrec, out newRow, out cOperazList);

            AnModCensuarioRowDlg Dlg = new AnModCensuarioRowDlg(0, cOperazList, m_cAreeEstrattoList, ref newRow);
            if (!Program.ShowDialog(Dlg))
            {
                return;
            }

            m_cFrazionamentoRows.Add(newRow);
            m_dgFrazionamentoLines.Items.Refresh();
        }

        /// <summary>
        /// Same edit flow as m_btnModifica_Click, applied to the FRAZIONAMENTO grid.
        /// </summary>
        private void m_btnFrazModifica_Click(object sender, RoutedEventArgs e)
        {
            if (m_dgFrazionamentoLines.SelectedItems.Count == 0)
            {
                Program.MessageBox("Attenzione nessuna riga selezionata", false);
                return;
            }

            AnModCensRow row = m_dgFrazionamentoLines.SelectedItems[0] as AnModCensRow;
            List<AnData> cOperazList = new List<AnData>();
            cOperazList.Add(new AnData(row.Operazione, row.Operazione));

            AnModCensuarioRowDlg Dlg = new AnModCensuarioRowDlg(0, cOperazList, m_cAreeEstrattoList, ref row);
            if (!Program.ShowDialog(Dlg))
            {
                return;
            }

            m_dgFrazionamentoLines.ItemsSource = m_cFrazionamentoRows;
            m_dgFrazionamentoLines.Items.Refresh();
            m_dgFrazionamentoLines.UpdateLayout();
        }

        /// <summary>
        /// Removes only the first selected FRAZIONAMENTO row.
        /// </summary>
        private void m_btnFrazElimina_Click(object sender, RoutedEventArgs e)
        {
            if (m_dgFrazionamentoLines.SelectedItems.Count == 0)
            {
                Program.MessageBox("Attenzione nessuna riga selezionata", false);
                return;
            }
            AnModCensRow Row = m_dgFrazionamentoLines.SelectedItems[0] as AnModCensRow;
            m_cFrazionamentoRows.Remove(Row);
            m_dgFrazionamentoLines.Items.Refresh();
        }

        /// <summary>
        /// Same append rule as m_btnInserisci_Click, applied to the AUSILIARIO collection.
        /// </summary>
        private void m_btnAusInserisci_Click(object sender, RoutedEventArgs e)
        {
            AnModCensRow prevRow = null;
            if (m_cAusiliarioRows.Count > 0)
            {
                prevRow = m_cAusiliarioRows[m_cAusiliarioRows.Count - 1];
            }

            int nRowsPrec = m_cAusiliarioRows.Count;
            AnModCensRow newRow;
            List<AnData> cOperazList;
            this.GetNewRow(prevRow, nRowsPrec, out newRow, out cOperazList);

            AnModCensuarioRowDlg Dlg = new AnModCensuarioRowDlg(0, cOperazList, m_cAreeEstrattoList, ref newRow);
            if (!Program.ShowDialog(Dlg))
            {
                return;
            }

            m_cAusiliarioRows.Add(newRow);
            m_dgSchAusilarioLines.Items.Refresh();
        }

        /// <summary>
        /// Same edit flow as m_btnModifica_Click, applied to the AUSILIARIO grid.
        /// </summary>
        private void m_btnAusModifica_Click(object sender, RoutedEventArgs e)
        {
            if (m_dgSchAusilarioLines.SelectedItems.Count == 0)
            {
                Program.MessageBox("Attenzione nessuna riga selezionata", false);
                return;
            }

            AnModCensRow row = m_dgSchAusilarioLines.SelectedItems[0] as AnModCensRow;
            List<AnData> cOperazList = new List<AnData>();
            cOperazList.Add(new AnData(row.Operazione, row.Operazione));

            AnModCensuarioRowDlg Dlg = new AnModCensuarioRowDlg(0, cOperazList, m_cAreeEstrattoList, ref row);
            if (!Program.ShowDialog(Dlg))
            {
                return;
            }

            m_dgSchAusilarioLines.ItemsSource = m_cAusiliarioRows;
            m_dgSchAusilarioLines.Items.Refresh();
            m_dgSchAusilarioLines.UpdateLayout();
        }

        /// <summary>
        /// Removes only the first selected AUSILIARIO row.
        /// </summary>
        private void m_btnAusElimina_Click(object sender, RoutedEventArgs e)
        {
            if (m_dgSchAusilarioLines.SelectedItems.Count == 0)
            {
                Program.MessageBox("Attenzione nessuna riga selezionata", false);
                return;
            }
            AnModCensRow Row = m_dgSchAusilarioLines.SelectedItems[0] as AnModCensRow;
            m_cAusiliarioRows.Remove(Row);
            m_dgSchAusilarioLines.Items.Refresh();
        }

        private void m_btnInsModello_Click(object sender, RoutedEventArgs e)
        {
            // Adding is refused once the list holds three entries, which is the size of the
            // default list.
            if (this.m_cSchemasList.Count == 3)
            {
                Program.MessageBox("Attenzione impossibile inserire un nuovo Modello.");
                return;
            }

            // The dialog is given the current list. The entry it returns is appended only if it
            // returns true.
            AnSchemaInsertDlg Dlg = new AnSchemaInsertDlg(this.m_cSchemasList);
            if (!Program.ShowDialog(Dlg))
            {
                return;
            }

            m_cSchemasList.Add(Dlg.m_cSchemaSel);
            m_dgSchemaOrder.ItemsSource = m_cSchemasList;
            m_dgSchemaOrder.Items.Refresh();
            // ViewSchemas makes the tab for the added name visible.
            this.ViewSchemas();
        }

        private void m_btnTipologia_Click(object sender, RoutedEventArgs e)
        {
            AnData cTipologiaSel;
            bool bVisibleProperty;
            // Reads the current type and visibility flag from the engine, to be passed by
            // reference to the selection menu.
            Program.EngineMng.GetTipoAttoAgg(out cTipologiaSel, out bVisibleProperty);

            bool bHasChange = AnMenuController.SelectTipologiaPropAgg(ref cTipologiaSel, ref bVisibleProperty);

            // The label, stored type and image change only when the selection reports a change.
            if (bHasChange) {
                m_lblTipologia.Content = cTipologiaSel.Name;
                m_cTipologiaSel = cTipologiaSel;


                // Path dell'immagine relativo alla proposta selezionata
                string tipologia = m_cTipologiaSel.Value.ToString();
                // Same path rule as in the constructor: ".png" for every value except "01", which
                // uses ".jpg".
                string csFullPath = AnCommon.ExecutingAssemblyFolderPath + "\\Schede_Img\\image0" + tipologia + "b.png";
                if (tipologia == "01")
                {
                    csFullPath = AnCommon.ExecutingAssemblyFolderPath + "\\Schede_Img\\image0" + tipologia + "b.jpg";
                }
                if (System.IO.File.Exists(csFullPath))
                {
                    this.CsPath = csFullPath;
                }


                // Regeneration follows immediately. It asks before overwriting any existing rows,
                // and it reads the type again from Program.EngineMng rather than from
                // m_cTipologiaSel.
                this.m_btnRigen_Click(null, null);
                this.UpdateLayout();
            }            
        }

        /// <summary>
        /// Rebuilds all three collections and the schema list from the engine.
        /// </summary>
        private void m_btnRigen_Click(object sender, RoutedEventArgs e)
        {
            // Confirmation is requested only when at least one collection has rows. Declining
            // leaves everything unchanged.
            if (m_cMappaleRows.Count != 0 || m_cFrazionamentoRows.Count != 0 || m_cAusiliarioRows.Count != 0)
            { 
                if (!Program.MessageBox
                     ("Attenzione, Modello Censuario già presente, se si decide di continuare verrà sovrascitto. Continuare?", true))
                {
                    return;
                }
            }
    
            List<AnData> cSchemasList;
            AnData cTipologiaSel;
            bool bVisibleProperty;
            System.Collections.Hashtable cLottiList;
            bool bRetCode = Program.EngineMng.GetTipoAttoAgg(out cTipologiaSel, out bVisibleProperty, out cLottiList, out cSchemasList);
            // Traced: the method stops with a message only when the call fails and the visibility
            // flag is true. A successful call continues, and so does any case where the flag is
            // false, whether the call succeeded or failed.
            if (!bRetCode || !bVisibleProperty)
            {
                if (bVisibleProperty)
                {
                    Program.MessageBox("Attenzione nessun Tipo Atto di Aggiornamento selezionato.", false);
                    return;
                }
            }

            // The schema list is replaced before generation, so a later failure still resets it
            // through SetTipologiaNotSelected.
            this.m_cSchemasList = cSchemasList;

            // The three row fields receive new collections here, so the grids must be rebound by
            // FillGriglie afterwards.
            bRetCode = Program.EngineMng.GenerateModelloCensuario(
                                                   cTipologiaSel,
                                                   m_cAreeEstrattoList,
                                                   m_cAreePropList,
                                                   cSchemasList,
                                                   cLottiList,
                                                   out m_cFrazionamentoRows,
                                                   out m_cMappaleRows,
                                                   out m_cAusiliarioRows);
            if (bRetCode)
            {
                // After a successful generation the schema list is locked against adding and
                // reordering.
                m_btnInsModello.IsEnabled = false;
                m_dgSchemaOrder.IsEnabled = false;
            }
            else
            {
                this.SetTipologiaNotSelected();
            }
            // Rebinding and tab refresh run on both outcomes.
            this.FillGriglie();
            this.ViewSchemas();
        }

        /// <summary>
        /// Removes the first selected schema name and hides its tab. The rows in that schema's
        /// collection are kept.
        /// </summary>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (m_dgSchemaOrder.SelectedItems.Count == 0)
            {
                return;
            }

            AnData row = (AnData)m_dgSchemaOrder.SelectedItems[0];
            this.m_cSchemasList.Remove(row);
            this.ViewSchemas();
        }

        private void m_btnCalcolatrice_Click(object sender, RoutedEventArgs e)
        {
            // The calculator result is not read, so this dialog has no effect on the rows.
            AnCalcolatriceDlg oDlg = new AnCalcolatriceDlg();
            Program.ShowDialog(oDlg);
        }
	}
}
