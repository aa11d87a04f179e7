using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Norrimex
{
    /// <summary>
    /// Interaction logic for AnPaletteDrawFooter.xaml
    /// </summary>
    public partial class AnPaletteDrawFooter : UserControl
    {
        public AnPaletteDrawFooter()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Re-reads the CAD state and repaints the toggle buttons; toggles call
        /// Program.InitializeControls after each change so an orange background always marks a mode
        /// that is on.
        /// </summary>
        public void InitializeControls()
        {
            this.m_cmbSnapModes.ItemsSource = Program.SnapModes;
            this.m_cmbSnapModes.Items.Refresh();
            // Keeps the last snap mode item selected so the closed combo always shows the same
            // entry; the items act as checkboxes, not as a choice.
            this.m_cmbSnapModes.SelectedIndex = Program.SnapModes.Count - 1;

            bool isViewGrid = AnCadMenuController.IsViewGrid();
            if (isViewGrid)
                this.m_btnGrid.Background = Brushes.Orange;
            else
                this.m_btnGrid.Background = Brushes.Transparent;

            bool isViewOrtho = AnCadMenuController.IsViewOrtho();
            if (isViewOrtho)
                this.m_btnOrto.Background = Brushes.Orange;
            else
                this.m_btnOrto.Background = Brushes.Transparent;

            bool isViewPolar = AnCadMenuController.IsViewPolar();
            if (isViewPolar)
                this.m_btnPolare.Background = Brushes.Orange;
            else
                this.m_btnPolare.Background = Brushes.Transparent;

            bool isSpess = AnCadMenuController.IsVViewSpessLinea();
            if (isSpess)
                this.m_btnSpLinea.Background = Brushes.Orange;
            else
                this.m_btnSpLinea.Background = Brushes.Transparent;
        }
        public void SetMousePosition(double dPosX, double dPosY)
        {
            // Three decimals, e.g. 12.5 becomes "12.500".
            m_txtMousePosition.Text = "X:" + dPosX.ToString("f3")
                                      + " Y:" + dPosY.ToString("f3");
        }
        /// <summary>
        /// Gestisce l'evento evento del mouse
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_btnNew_Click(object sender, RoutedEventArgs e)
        {
            int iMsgRet = Program.MessageBoxYesNoCancel("Salvare le modifiche al Disegno?");
            // MessageBoxYesNoCancel returns 0 for yes and 2 for cancel; any other value goes on to
            // a new drawing without saving.
            if (iMsgRet == 0)   // SI
            {
                // If the save fails or is abandoned, no new drawing is made, so unsaved work is
                // not lost.
                if (!AnCadMenuController.SaveDwg())
                    return;
            }
            else
            {
                if (iMsgRet == 2)   // ANNULLA
                    return;
            }
            AnCadMenuController.NewDwg("");
            // Refreshes every panel so toggle colours and lists match the new drawing.
            Program.InitializeControls();
        }
        /// <summary>
        /// Gestisce l'evento evento del mouse
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_btnOpen_Click(object sender, RoutedEventArgs e)
        {
            AnCadMenuController.LoadDwg();
        }
        /// <summary>
        /// Gestisce l'evento evento del mouse
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_btnSave_Click(object sender, RoutedEventArgs e)
        {
            AnCadMenuController.SaveDwg();
        }
        /// <summary>
        /// Gestisce l'evento evento del mouse
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_btnSaveAs_Click(object sender, RoutedEventArgs e)
        {
            AnCadMenuController.SaveAsDwg();
        }
        /// <summary>
        /// Gestisce l'evento evento del mouse
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_btnPrint_Click(object sender, RoutedEventArgs e)
        {
            AnCadMenuController.Print();
        }
        /// <summary>
        /// Gestisce l'evento evento del mouse
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_btnSnap_Click(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// Gestisce l'evento evento del mouse
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_btnGrid_Click(object sender, RoutedEventArgs e)
        {
            AnCadMenuController.ViewGrid();
            Program.InitializeControls();
        }
        /// <summary>
        /// Gestisce l'evento evento del mouse
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_btnOrto_Click(object sender, RoutedEventArgs e)
        {
            AnCadMenuController.ViewOrtho();
            Program.InitializeControls();
        }
        /// <summary>
        /// Gestisce l'evento evento del mouse
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_btnPolare_Click(object sender, RoutedEventArgs e)
        {
            AnCadMenuController.ViewPolar();
            Program.InitializeControls();
        }
        /// <summary>
        /// Gestisce l'evento evento del mouse
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_btnSettings_Click(object sender, RoutedEventArgs e)
        {
            AnCadMenuController.DraftingSettings();
        }
        /// <summary>
        /// Gestisce l'evento evento del mouse
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_cmbSnapModes_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }
        /// <summary>
        /// Handles both Checked and Unchecked; the binding has already written the new value into
        /// Program.SnapModes, so the whole list is sent again to the CAD.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            List<AnData> snapModes = Program.SnapModes;
            AnCadMenuController.SetSnapModes(snapModes);
        }
        private void m_cmbSnapModes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Picking an item would change the displayed entry; forcing the index back keeps the
            // selection fixed whatever is clicked.
            this.m_cmbSnapModes.SelectedIndex = Program.SnapModes.Count - 1;
        }
        private void m_cmbSnapModes_DropDownClosed(object sender, EventArgs e)
        {
            // Returns keyboard focus to the drawing so typed commands reach the CAD and not the
            // combo.
            Program.PromptMng.SetFocusToActiveDocument();
        }
        /// <summary>
        /// Gestisce l'evento evento del mouse
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_btnSpLinea_Click(object sender, RoutedEventArgs e)
        {
            AnCadMenuController.ViewSpessLinea();
            Program.InitializeControls();
        }

        private void m_btnSchermoInt_Click(object sender, RoutedEventArgs e)
        {
            // SetSchermoIntero returns 0 when full screen is now on; any other value is read as
            // off.
            int iOn = App.WindowMain.SetSchermoIntero();
            if (iOn == 0)
                this.m_btnSchermoInt.Background = Brushes.Orange;
            else
                this.m_btnSchermoInt.Background = Brushes.Transparent;
        }
    }
}
