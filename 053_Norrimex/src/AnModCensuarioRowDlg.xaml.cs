/*
 * Edits one census model row in a modal dialog. The constructor copies the row's fields into the
 * controls. OK copies the controls back into the same row object and returns true; Cancel returns
 * false and writes nothing. The chosen operation decides which inputs are editable, through the
 * SelectionChanged handler. That handler first runs during construction, because the operation
 * index is set before the other controls are filled. A help list is loaded once in the
 * constructor. Hovering over or focusing a control shows the help entry picked by that control's
 * Tag, adjusted by the model type.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;


namespace Norrimex
{
    /// <summary>
    /// Interaction logic for AnModCensuarioRowDlg.xaml
    /// </summary>
    public partial class AnModCensuarioRowDlg : Window
    {
        /// <summary>
        /// Row being edited; the constructor reads it and only the OK handler writes to it.
        /// </summary>
        private AnModCensRow m_cRow;
        /// <summary>
        /// Help entries indexed by a control's Tag; entry 0 is the text shown when the dialog
        /// opens.
        /// </summary>
        private List<AnData> m_cHelpLines;
        /// <summary>
        /// Model type passed by the caller; only the value 2 changes behaviour, by remapping two
        /// help indices in the mouse-enter handler.
        /// </summary>
        private int m_nModelType;

        public AnModCensuarioRowDlg(int nModelType, List<AnData> cOperazList, List<AnGlobalArea> cAreeEstratto, ref AnModCensRow cRow)
        {
            InitializeComponent();

            m_cRow = cRow;
            m_nModelType = nModelType;

            // Operations are both shown and selected by Name, which is also what the row's
            // Operazione string is matched against in the lookup below.
            m_cmbOperazione.DisplayMemberPath = "Name";
            m_cmbOperazione.SelectedValuePath = "Name";
            m_cmbOperazione.ItemsSource = cOperazList;
            // Setting this index fires SelectionChanged, so the selected operation's read-only layout
            // is applied here. The operation starts at the row's stored operation, or at the first
            // list entry when that is not in the list.
            int nOp = cOperazList.FindIndex(d => System.Convert.ToString(d.Name) == m_cRow.Operazione);
            m_cmbOperazione.SelectedIndex = nOp >= 0 ? nOp : 0;

            // Quality entries show Value2 but select by Value, so the row's Qualita stores the
            // Value key, not the displayed text.
            m_cmbQualita.DisplayMemberPath = "Value2";
            m_cmbQualita.SelectedValuePath = "Value";
            m_cmbQualita.ItemsSource = Program.QualitaList;
            m_cmbQualita.SelectedIndex = 0;

            m_cmbPrinc.DisplayMemberPath = "Name";
            m_cmbPrinc.SelectedValuePath = "Name";
            m_cmbPrinc.ItemsSource = cAreeEstratto;
            // Only a non-empty stored origin is written into the combo's Text; an empty one leaves
            // the combo as the area list set it.
            if (!string.IsNullOrEmpty(cRow.OrigPrinc))
            {
                m_cmbPrinc.Text = cRow.OrigPrinc;
            }
            m_txtSub.Text = cRow.OrigSub;

            m_txtProvvisorio.Text = cRow.Provv;
            m_txtDef.Text = cRow.Definitiva;

            m_txtHa.Text = cRow.Ha;
            m_txtAa.Text = cRow.Aa;
            m_txtCa.Text = cRow.Ca;
            // Any stored nature other than exactly SN selects SR, so an empty or unknown value is
            // shown as SR and becomes SR if the user presses OK.
            if (cRow.Natura == "SN")
            {
                m_rbSN.IsChecked = true;
                m_rbSR.IsChecked = false;
            }
            else
            {
                m_rbSN.IsChecked = false;
                m_rbSR.IsChecked = true;
            }
            m_txtLottiProvv.Text = cRow.LottiProvv;
            m_txtLottiDef.Text = cRow.LottiDef;
            // The stored quality replaces the SelectedIndex 0 default set above; an empty stored
            // quality keeps the first entry.
            if (!string.IsNullOrEmpty(cRow.Qualita))
            {
                m_cmbQualita.SelectedValue = cRow.Qualita;
            }
            m_txtClasse.Text = cRow.Classe;

            // The list is loaded once and kept for the hover and focus handlers; entry 0 gives the
            // initial help text.
            AnPregeoMng.LoadModCensHelp(out m_cHelpLines);
            AnData cPassage = m_cHelpLines[0];
            m_lblHelpTitle.Text = cPassage.Value.ToString();
            m_lblHelpDescr.Text = cPassage.Value2.ToString();
        }

        private void m_btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void m_btnOk_Click(object sender, RoutedEventArgs e)
        {
            // Operation and origin are read from the combos' Text, so they hold exactly what the
            // combos display.
            m_cRow.Operazione = m_cmbOperazione.Text;
            m_cRow.OrigPrinc = m_cmbPrinc.Text;
            m_cRow.OrigSub = m_txtSub.Text;

            m_cRow.Provv = m_txtProvvisorio.Text;
            m_cRow.Definitiva = m_txtDef.Text;

            m_cRow.Ha = m_txtHa.Text;
            m_cRow.Aa = m_txtAa.Text;
            m_cRow.Ca = m_txtCa.Text;
            // Nature is saved as SN when that radio is checked and as SR in every other case.
            if ((bool)m_rbSN.IsChecked)
            {
                m_cRow.Natura = "SN";
            }
            else
            {
                m_cRow.Natura = "SR";
            }
            m_cRow.LottiProvv = m_txtLottiProvv.Text;
            m_cRow.LottiDef = m_txtLottiDef.Text;
            // With no quality selected, the row keeps its previous Qualita instead of losing it.
            m_cRow.Qualita = m_cmbQualita.SelectedValue != null ? m_cmbQualita.SelectedValue.ToString() : m_cRow.Qualita;
            m_cRow.Classe = m_txtClasse.Text;

            DialogResult = true;
            Close();
        }

        /// <summary>
        /// Sets which inputs are editable for the chosen operation code; codes other than O, S, V
        /// and C leave the current layout unchanged. Locking a field does not clear it, so locked
        /// values are still written back to the row on OK.
        /// </summary>
        private void m_cmbOperazione_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string sVal = m_cmbOperazione.SelectedValue.ToString();
            switch (sVal)
            {
                // O: origin, surface, nature, quality and class are editable; m_txtProvvisorio,
                // m_txtDef and both lot fields are locked.
                case "O":
                    {
                        m_cmbPrinc.IsReadOnly = false;
                        m_txtSub.IsReadOnly = false;
                        m_txtProvvisorio.IsReadOnly = true;
                        m_txtDef.IsReadOnly = true;
                        m_txtHa.IsReadOnly = false;
                        m_txtAa.IsReadOnly = false;
                        m_txtCa.IsReadOnly = false;
                        m_rbSN.IsEnabled = true;
                        m_rbSR.IsEnabled = true;
                        m_txtLottiDef.IsReadOnly = true;
                        m_txtLottiProvv.IsReadOnly = true;
                        m_cmbQualita.IsReadOnly = false;
                        m_txtClasse.IsReadOnly = false;
                    }
                    break;
                // S: only the two lot fields are editable, and quality is reset to the first
                // entry.
                case "S":
                    {
                        m_cmbPrinc.IsReadOnly = true;
                        m_txtSub.IsReadOnly = true;
                        m_txtProvvisorio.IsReadOnly = true;
                        m_txtDef.IsReadOnly = true;
                        m_txtHa.IsReadOnly = true;
                        m_txtAa.IsReadOnly = true;
                        m_txtCa.IsReadOnly = true;
                        m_rbSN.IsEnabled = false;
                        m_rbSR.IsEnabled = false;
                        m_txtLottiDef.IsReadOnly = false;
                        m_txtLottiProvv.IsReadOnly = false;
                        m_cmbQualita.IsReadOnly = true;
                        m_cmbQualita.SelectedIndex = 0;
                        m_txtClasse.IsReadOnly = true;
                    }
                    break;
                // V: surface, nature and lots are editable; origin, m_txtProvvisorio, m_txtDef,
                // quality and class are locked, and quality is reset to the first entry.
                case "V":
                    {
                        m_cmbPrinc.IsReadOnly = true;
                        m_txtSub.IsReadOnly = true;
                        m_txtProvvisorio.IsReadOnly = true;
                        m_txtDef.IsReadOnly = true;
                        m_txtHa.IsReadOnly = false;
                        m_txtAa.IsReadOnly = false;
                        m_txtCa.IsReadOnly = false;
                        m_rbSN.IsEnabled = true;
                        m_rbSR.IsEnabled = true;
                        m_txtLottiDef.IsReadOnly = false;
                        m_txtLottiProvv.IsReadOnly = false;
                        m_cmbQualita.IsReadOnly = true;
                        m_cmbQualita.SelectedIndex = 0;
                        m_txtClasse.IsReadOnly = true;
                    }
                    break;
                // C: like V, except that m_txtProvvisorio and m_txtDef are also editable; origin,
                // quality and class stay locked.
                case "C":
                    {
                        m_cmbPrinc.IsReadOnly = true;
                        m_txtSub.IsReadOnly = true;
                        m_txtProvvisorio.IsReadOnly = false;
                        m_txtDef.IsReadOnly = false;
                        m_txtHa.IsReadOnly = false;
                        m_txtAa.IsReadOnly = false;
                        m_txtCa.IsReadOnly = false;
                        m_rbSN.IsEnabled = true;
                        m_rbSR.IsEnabled = true;
                        m_txtLottiDef.IsReadOnly = false;
                        m_txtLottiProvv.IsReadOnly = false;
                        m_cmbQualita.IsReadOnly = true;
                        m_cmbQualita.SelectedIndex = 0;
                        m_txtClasse.IsReadOnly = true;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Shows the help entry whose index is the sender's Tag. With model type 2, Tag 11 reads
        /// entry 9 and Tag 12 reads entry 10; with any other model type, Tag 12 reads entry 12. The
        /// event args are never read, which lets GotFocus call this with null.
        /// </summary>
        private void m_cmbOperazione_MouseEnter(object sender, MouseEventArgs e)
        {
            Control cSender = (Control)sender;
            int nH = System.Convert.ToInt32(cSender.Tag);
            if (nH == 11 && m_nModelType == 2)
            {
                nH = 9;
            }
            else if (nH == 12 && m_nModelType == 2)
            {
                nH = 10;
            }

            AnData cPassage = m_cHelpLines[nH];
            m_lblHelpTitle.Text = cPassage.Value.ToString();
            m_lblHelpDescr.Text = cPassage.Value2.ToString();
        }

        private void m_cmbOperazione_FocusableChanged(object sender, DependencyPropertyChangedEventArgs e)
        {

        }

        private void m_cmbOperazione_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focus shows the same help text as hovering, so keyboard navigation also updates the
            // help labels.
            m_cmbOperazione_MouseEnter(sender, null);
        }

        private void image1_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Opens the calculator modally through Program.ShowDialog; its result is not read, and
            // nothing comes back into this dialog.
            AnCalcolatriceDlg cDlg = new AnCalcolatriceDlg();
            Program.ShowDialog(cDlg);

        }
    }
}
