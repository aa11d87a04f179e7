/*
 * Hosts a side palette that drives a step-by-step workflow (Estratto, Orienta, Adatta, Proposta)
 * by forwarding clicks to AnMenuController, AnPregeoMng, Program.EngineMng, Program.Database and
 * AnDrawMng, then showing the results in data grids. After most editing actions the grids are
 * rebuilt from scratch through FillGrigliaAree, so the engine stays the source of truth and the
 * grids are snapshots. Three observable collections hold the grid contents between calls: orienta
 * points, adatta points, and the proposal areas whose name contains "$". The m_bIsInitialize flag
 * gates the layer-visibility checkboxes so they only reach the drawing layers once initialization
 * has finished. Only one of the four step panels is shown at a time, and the Orienta, Adatta and
 * Proposta panels first require estratto areas to exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Collections.ObjectModel;

namespace Norrimex
{
	public partial class AnPaletteProposta : UserControl
	{
		/// <summary>
		/// Points picked for orientation; appended by m_btnSelectPoints_Click, replaced by
		/// Image_MouseDown, trimmed by the Delete key, and reloaded from the engine in
		/// FillGrigliaAree. Every change is followed by a new Orienta call with the whole list.
		/// </summary>
		private ObservableCollection<AnOrientaPoint> m_cOrientaPointsList = new ObservableCollection<AnOrientaPoint>();
        /// <summary>
        /// Points still to be adapted, as returned by the database or by AnPregeoMng.AdattaAuto.
        /// The field is replaced, not edited, so every update must rebind
        /// m_dgAdattaPoints.ItemsSource.
        /// </summary>
        private ObservableCollection<AnGlobalPoint> m_cAdattaPointsList = new ObservableCollection<AnGlobalPoint>();
        /// <summary>
        /// Top-level proposal areas whose Name contains "$"; rebuilt on each FillGrigliaAree and
        /// bound to m_dgParticelleElab.
        /// </summary>
        private ObservableCollection<AnGlobalArea> m_cAreePropListElab = new ObservableCollection<AnGlobalArea>();
        /// <summary>
        /// Starts false, so every layer checkbox handler returns without touching layers until
        /// m_ckViewLibretto_Checked first runs and sets it true. m_ckViewEstratto_Checked also
        /// clears it for a moment to silence the per-layer handlers during its bulk update.
        /// </summary>
        bool m_bIsInitialize;

		public AnPaletteProposta()
		{
			this.InitializeComponent();
		}

		public void InitializeControls()
		{
			// Each box is only set when it is unchecked, so a box that is already checked raises
			// no new Checked event. m_ckViewLibretto is set last because its handler is the one
			// that switches m_bIsInitialize on.
			if (m_ckParticelleView.IsChecked == false) { m_ckParticelleView.IsChecked = true; }
			if (m_ckPuntiView.IsChecked == false) { m_ckPuntiView.IsChecked = true; }
			if (m_ckLineeView.IsChecked == false) { m_ckLineeView.IsChecked = true; }
			if (m_ckFabbricatiView.IsChecked == false) { m_ckFabbricatiView.IsChecked = true; }
			if (m_ckTestiView.IsChecked == false) { m_ckTestiView.IsChecked = true; }
			if (m_ckLabelView.IsChecked == false) { m_ckLabelView.IsChecked = true; }
			if (m_ckRasterView.IsChecked == false) { m_ckRasterView.IsChecked = true; }
			if (m_ckPropostaView.IsChecked == false) { m_ckPropostaView.IsChecked = true; }
            if (m_ckViewLibretto.IsChecked == false) { m_ckViewLibretto.IsChecked = true; }
            // The grids are refilled after the checkboxes, so they reflect whatever the engine
            // holds once the layers are set up.
            FillGrigliaAree();
		}

        /// <summary>
        /// Rebuilds every grid on the palette from the engine and the database: estratto areas,
        /// proposal areas, the "$" subset, orienta points and adatta points. Callers use it as the
        /// single refresh after any change to areas.
        /// </summary>
        public void FillGrigliaAree()
        {
            // estratto
            List<AnGlobalArea> cAreeList;
            Program.EngineMng.GetEstrattoStralcioAree(out cAreeList);
            // Estrai anche quelle annesse
            List<AnGlobalArea> cAreeTotal = new List<AnGlobalArea>();
            // Flattens each area followed by its annexed areas, e.g. area A with annexed B and C
            // gives A, B, C in the grid.
            foreach (AnGlobalArea cArea in cAreeList)
            {
                cAreeTotal.Add(cArea);
                cAreeTotal.AddRange(cArea.AreeAnnesse);
            }
            // Visualizzo
            m_dgAree.ItemsSource = null;
            m_dgAree.ItemsSource = cAreeTotal;
            m_dgAree.Items.Refresh();
            // proposta
            List<AnGlobalArea> cPropArea;
            // The proposal list is flattened like the estratto one, but annexed areas get a suffix
            // on their Name.
            Program.EngineMng.GetPropostaParticelle(true, out cPropArea);
            ObservableCollection<AnGlobalArea> cPropTotal = new ObservableCollection<AnGlobalArea>();
            foreach (AnGlobalArea cArea in cPropArea)
            {
                cPropTotal.Add(cArea);
                foreach (AnGlobalArea cAreaAnn in cArea.AreeAnnesse)
                {
                    // A "Foro" annexed area is marked with "-", any other type with "+": annexed
                    // "12" of type "Foro" shows as "12-". The Name property of the area object
                    // itself is changed, not just the displayed text.
                    if (cAreaAnn.Type == "Foro")
                    {
                        cAreaAnn.Name = cAreaAnn.Name + "-";
                    }
                    else
                    {
                        cAreaAnn.Name = cAreaAnn.Name + "+";
                    }
                    cPropTotal.Add(cAreaAnn);
                }
            }
            // Visualizzo
            m_dgAreeProp.ItemsSource = null;
            m_dgAreeProp.ItemsSource = cPropTotal;
            m_dgAreeProp.Items.Refresh();
            m_cAreePropListElab = new ObservableCollection<AnGlobalArea>();
            // Only top-level proposal areas are tested here, so an annexed area whose name
            // contains "$" never reaches the m_dgParticelleElab grid.
            foreach (AnGlobalArea cPol in cPropArea)
            {
                if (cPol.Name.Contains("$")) { m_cAreePropListElab.Add(cPol); }
            }
            m_dgParticelleElab.ItemsSource = m_cAreePropListElab;
            // Riempio la lista dei Punti di Orienta
            Program.EngineMng.GetOrientaPoints(out m_cOrientaPointsList);
            m_dgOrientaPoints.ItemsSource = null;
            m_dgOrientaPoints.ItemsSource = m_cOrientaPointsList;
            m_dgOrientaPoints.Items.Refresh();
            // Riempio la lista degli Adatta
            Program.Database.GetAdattaPointsEsl(out m_cAdattaPointsList);
            m_dgAdattaPoints.ItemsSource = null;
            m_dgAdattaPoints.ItemsSource = m_cAdattaPointsList;
            m_dgAdattaPoints.Items.Refresh();
        }

		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{

		}

		private void m_linkNewFile_MouseDown(object sender, MouseButtonEventArgs e)
		{
			AnMenuController.FileNew();
		}

		private void m_linkOpenFilePregeo_MouseDown(object sender, MouseButtonEventArgs e)
		{
			AnMenuController.OpenFilePregeo();
		}

		private void m_linkImportFilePregeo_MouseDown(object sender, MouseButtonEventArgs e)
		{
			AnMenuController.ImportFilePregeo(true);
		}

		private void m_linkExportFilePregeo_MouseDown(object sender, MouseButtonEventArgs e)
		{
			AnMenuController.ExportFilePregeo(false);
		}

		private void m_linkCaricaEdmPregeo_MouseDown(object sender, MouseButtonEventArgs e)
		{
            AnMenuController.CopyEdmInPregeo();
		}

		private void m_linkCaricaEstratto_MouseDown(object sender, MouseButtonEventArgs e)
		{
			bool bRes = AnMenuController.LoadEstrattoFromPregeo();
			// The controls are reset (all layer boxes on, grids refilled) only when the load
			// reports success.
			if (bRes == true) { InitializeControls(); }
		}

		private void m_linkStralcioEstratto_MouseDown(object sender, MouseButtonEventArgs e)
		{
            bool bRes = AnMenuController.StralcioEstratto();
            if (bRes == false) { return; }
            // After a successful extract, the grids are refilled and the Orienta panel opens
            // through its click handler. That handler runs IsEstrattoLoad again before switching
            // panels.
            FillGrigliaAree();
            m_btnOrienta_Click(null, null);
		}

		private void m_linkOrienta_MouseDown(object sender, MouseButtonEventArgs e)
		{
		}

		private void m_linkAdattaAuto_MouseDown(object sender, MouseButtonEventArgs e)
		{
		}

        private void m_linkAdattaManuale_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Manual adaptation changes the adatta points in the database, so only the adatta grid
            // is reloaded instead of the whole FillGrigliaAree.
            AnPregeoMng.AdattaManuale();
            UpdateAdattaPointsGrid();
        }

		private void m_linkElabora_MouseDown(object sender, MouseButtonEventArgs e)
        {
		    bool bRes =AnMenuController.ElaboraProposta();
            if (bRes == false) { return; }
            // The proposal layer box is turned on before refilling so the new areas are visible.
            // Its handler draws only if m_bIsInitialize is already true.
            if (m_ckPropostaView.IsChecked == false) { m_ckPropostaView.IsChecked = true; }
		    FillGrigliaAree();
		    Program.MessageBox("Elaborazione eseguita con successo!");
		}

		private void m_linkAccorpa_MouseDown(object sender, MouseButtonEventArgs e)
		{
			AnPregeoMng.Accorpa();
            FillGrigliaAree();
		}

		private void m_linkEliminaArea_MouseDown(object sender, MouseButtonEventArgs e)
		{
			AnPregeoMng.AreaDelete();
            FillGrigliaAree();
		}

		private void m_linkmodificaAree_MouseDown(object sender, MouseButtonEventArgs e)
		{
            AnPregeoMng.PropostaCodiciMng();
            FillGrigliaAree();
		}

		private void m_linkTrasformaInFabbr_MouseDown(object sender, MouseButtonEventArgs e)
		{
			AnPregeoMng.TrasfInFabbricato();
            FillGrigliaAree();
		}

		private void m_linkAnnettiFabbr_MouseDown(object sender, MouseButtonEventArgs e)
		{
			AnPregeoMng.AnnettiFabbricato();
            FillGrigliaAree();
		}

        /// <summary>
        /// The buttons below repeat the matching link handlers: same AnPregeoMng call, then a full
        /// grid refresh.
        /// </summary>
        private void m_btnAccorpa_Click(object sender, RoutedEventArgs e)
        {
            AnPregeoMng.Accorpa();
            FillGrigliaAree();
        }

        private void m_btnCodici_Click(object sender, RoutedEventArgs e)
        {
            AnPregeoMng.PropostaCodiciMng();
            FillGrigliaAree();
        }

        private void m_btnFabbricati_Click(object sender, RoutedEventArgs e)
        {
            AnPregeoMng.TrasfInFabbricato();
            FillGrigliaAree();
        }

        private void m_btnAnnetti_Click(object sender, RoutedEventArgs e)
        {
            AnPregeoMng.AnnettiFabbricato();
            FillGrigliaAree();
        }

        /// <summary>
        /// Master toggle for all estratto layers. The flag is cleared while the seven child boxes
        /// change, so their own handlers return early. The layers are then switched once with
        /// LayersEstrattoView, and the flag is restored. If the flag was already false, nothing
        /// happens at all.
        /// </summary>
        private void m_ckViewEstratto_Checked(object sender, RoutedEventArgs e)
        {
            if (m_bIsInitialize == false) { return; }
            m_bIsInitialize = false;
            // The cast to bool throws if the checkbox is in its indeterminate (null) state. The
            // same holds for every per-layer handler below.
            bool bView = (bool)m_ckViewEstratto.IsChecked;
            m_ckParticelleView.IsChecked = bView;
            m_ckPuntiView.IsChecked = bView;
            m_ckTestiView.IsChecked = bView;
            m_ckLabelView.IsChecked = bView;
            m_ckFabbricatiView.IsChecked = bView;
            m_ckLineeView.IsChecked = bView;
            m_ckRasterView.IsChecked = bView;
            AnDrawMng.LayersEstrattoView(bView, true);
            m_bIsInitialize = true;
        }

        /// <summary>
        /// Preset view: parcels, texts and buildings on; points, labels, lines and raster off. The
        /// checkbox handlers may fire for each change if the flag is set, and then
        /// LayersEstrattoParticelleView(true) is applied once more directly.
        /// </summary>
        private void m_btnViewParticelle_MouseDown(object sender, MouseButtonEventArgs e)
        {
            m_ckParticelleView.IsChecked = true;
            m_ckPuntiView.IsChecked = false;
            m_ckTestiView.IsChecked = true;
            m_ckLabelView.IsChecked = false;
            m_ckFabbricatiView.IsChecked = true;
            m_ckLineeView.IsChecked = false;
            m_ckRasterView.IsChecked = false;
            AnDrawMng.LayersEstrattoParticelleView(true);
        }

        /// <summary>
        /// The per-layer handlers all follow one pattern: skip while m_bIsInitialize is false,
        /// otherwise pass the box state to the matching AnDrawMng layer call.
        /// </summary>
        private void m_ckParticelleView_Checked(object sender, RoutedEventArgs e)
        {
            if (m_bIsInitialize == false) { return; }
            bool bView = (bool)m_ckParticelleView.IsChecked;
            AnDrawMng.LayersEstrattoParticelleView(bView, true);
        }

        private void m_ckPuntiView_Checked(object sender, RoutedEventArgs e)
        {
            if (m_bIsInitialize == false) { return; }
            bool bView = (bool)m_ckPuntiView.IsChecked;
            AnDrawMng.LayersEstrattoPuntiView(bView, true);
        }

        private void m_ckTestiView_Checked(object sender, RoutedEventArgs e)
        {
            if (m_bIsInitialize == false) { return; }
            bool bView = (bool)m_ckTestiView.IsChecked;
            AnDrawMng.LayersEstrattoTestiView(bView, true);
        }

        private void m_ckLabelView_Checked(object sender, RoutedEventArgs e)
        {
            if (m_bIsInitialize == false) { return; }
            bool bView = (bool)m_ckLabelView.IsChecked;
            AnDrawMng.LayersEstrattoLabelView(bView, true);
        }

        private void m_ckFabbricatiView_Checked(object sender, RoutedEventArgs e)
        {
            if (m_bIsInitialize == false) { return; }
            bool bView = (bool)m_ckFabbricatiView.IsChecked;
            AnDrawMng.LayersEstrattoFabbricatiView(bView, true);
        }

        private void m_ckLineeView_Checked(object sender, RoutedEventArgs e)
        {
            if (m_bIsInitialize == false) { return; }
            bool bView = (bool)m_ckLineeView.IsChecked;
            AnDrawMng.LayersEstrattoLineeView(bView, true);
        }

        private void m_ckRasterView_Checked(object sender, RoutedEventArgs e)
        {
            if (m_bIsInitialize == false) { return; }
            bool bView = (bool)m_ckRasterView.IsChecked;
            AnDrawMng.LayersEstrattoRasterView(bView, true);
        }

        private void m_ckPropostaView_Checked(object sender, RoutedEventArgs e)
        {
            if (m_bIsInitialize == false) { return; }
            bool bView = (bool)m_ckPropostaView.IsChecked;
            AnDrawMng.LayersPropostaView(bView, true);
        }

        private void m_ckViewLibretto_Checked(object sender, RoutedEventArgs e)
        {
            // The first time this runs with the flag false, it only sets the flag and returns
            // without drawing. Every handler after that is live. InitializeControls relies on this
            // by setting this box last.
            if (m_bIsInitialize == false) { m_bIsInitialize = true; return; }
            bool bView = (bool)m_ckViewLibretto.IsChecked;
            AnDrawMng.LayersRilievoView(bView, true);
        }

        /// <summary>
        /// Resets the four step panels to collapsed and their tab buttons to white. The
        /// panel-switch handlers call it first, so exactly one panel and one highlighted button
        /// remain.
        /// </summary>
        private void DisablePanels()
        {
            m_pnlEstratto.Visibility = Visibility.Collapsed;
            m_pnlOrienta.Visibility = Visibility.Collapsed;
            m_pnlAdatta.Visibility = Visibility.Collapsed;
            m_pnlProposta.Visibility = Visibility.Collapsed;
            m_btnEstratto.Background = Brushes.White;
            m_btnOrienta.Background = Brushes.White;
            m_btnAdatta.Background = Brushes.White;
            m_btnProposta.Background = Brushes.White;
        }

        /// <summary>
        /// Returns true when estratto areas already exist. With none, the user is asked whether to
        /// load them; it returns false if they decline or if the load fails.
        /// </summary>
        private bool IsEstrattoLoad()
        {
            List<AnGlobalArea> cAreeList;
            Program.EngineMng.GetEstrattoAree(out cAreeList);
            if (cAreeList.Count == 0)
            {
                bool bRes = Program.MessageBox("Attenzione, nessuna Particella trovata, eseguire l'inserimento dell'Estratto?", true);
                if (bRes == false) { return false; }
                bRes = AnMenuController.LoadEstrattoFromPregeo();
                if (bRes == false) { return false; }
            }
            return true;
        }

        private void m_btnEstratto_Click(object sender, MouseButtonEventArgs e)
        {
            DisablePanels();
            m_pnlEstratto.Visibility = Visibility.Visible;
            m_btnEstratto.Background = Brushes.LightSteelBlue;
        }

        private void m_btnOrienta_Click(object sender, MouseButtonEventArgs e)
        {
            // Orienta, Adatta and Proposta all refuse to open without estratto areas; the Estratto
            // panel above has no such check.
            if (IsEstrattoLoad() == false) { return; }
            DisablePanels();
            m_pnlOrienta.Visibility = Visibility.Visible;
            m_btnOrienta.Background = Brushes.LightSteelBlue;
        }

        private void m_btnAdatta_Click(object sender, MouseButtonEventArgs e)
        {
            if (IsEstrattoLoad() == false) { return; }
            DisablePanels();
            m_pnlAdatta.Visibility = Visibility.Visible;
            m_btnAdatta.Background = Brushes.LightSteelBlue;
        }

        private void m_btnProposta_Click(object sender, MouseButtonEventArgs e)
        {
            if (IsEstrattoLoad() == false) { return; }
            DisablePanels();
            m_pnlProposta.Visibility = Visibility.Visible;
            m_btnProposta.Background = Brushes.LightSteelBlue;
        }

        private void UserControl_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // The palette takes keyboard focus when the mouse enters it; UserControl_MouseLeave
            // hands focus back to the active document.
            this.Focus();
        }

        /// <summary>
        /// Collapsible section: the arrow image points down when collapsed and up when expanded.
        /// This one tests for Visible, so a Hidden panel is treated as closed and gets shown. The
        /// other toggles below test for not Collapsed, so a Hidden panel is treated as open and
        /// gets collapsed.
        /// </summary>
        private void m_linkFile_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (m_pnlFileMng.Visibility == Visibility.Visible)
            {
                m_imgFile.Source = new BitmapImage(new Uri("/Norrimex;component/Images/go_down.png", UriKind.Relative));
                m_pnlFileMng.Visibility = Visibility.Collapsed;
            }
            else
            {
                m_imgFile.Source = new BitmapImage(new Uri("/Norrimex;component/Images/go_up.png", UriKind.Relative));
                m_pnlFileMng.Visibility = Visibility.Visible;
            }
        }

        private void m_linkProposta_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (m_pnlPropostaMng.Visibility == Visibility.Visible)
            {
                m_imgProposta.Source = new BitmapImage(new Uri("/Norrimex;component/Images/go_down.png", UriKind.Relative));
                m_pnlPropostaMng.Visibility = Visibility.Collapsed;
            }
            else
            {
                m_imgProposta.Source = new BitmapImage(new Uri("/Norrimex;component/Images/go_up.png", UriKind.Relative));
                m_pnlPropostaMng.Visibility = Visibility.Visible;
            }
        }

        private void m_linkVisualizza_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (m_pnlVisualizza.Visibility != System.Windows.Visibility.Collapsed)
            {
                m_imgView.Source = new BitmapImage(new Uri("/Norrimex;component/Images/go_down.png", UriKind.Relative));
                m_pnlVisualizza.Visibility = Visibility.Collapsed;
            }
            else
            {
                m_imgView.Source = new BitmapImage(new Uri("/Norrimex;component/Images/go_up.png", UriKind.Relative));
                m_pnlVisualizza.Visibility = Visibility.Visible;
            }
        }

        private void m_imgVisualizza_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (m_pnlEstrattoSub.Visibility != System.Windows.Visibility.Collapsed)
            {
                m_imgVisualizza.Source = new BitmapImage(new Uri("/Norrimex;component/Images/go_down.png", UriKind.Relative));
                m_pnlEstrattoSub.Visibility = Visibility.Collapsed;
            }
            else
            {
                m_imgVisualizza.Source = new BitmapImage(new Uri("/Norrimex;component/Images/go_up.png", UriKind.Relative));
                m_pnlEstrattoSub.Visibility = Visibility.Visible;
            }
        }

        private void m_imgUtility_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (m_pnlUtility.Visibility != System.Windows.Visibility.Collapsed)
            {
                m_imgUtility.Source = new BitmapImage(new Uri("/Norrimex;component/Images/go_down.png", UriKind.Relative));
                m_pnlUtility.Visibility = Visibility.Collapsed;
            }
            else
            {
                m_imgUtility.Source = new BitmapImage(new Uri("/Norrimex;component/Images/go_up.png", UriKind.Relative));
                m_pnlUtility.Visibility = Visibility.Visible;
            }
        }

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {

        }

        /// <summary>
        /// Although named for m_dgAree, it reads the selection from m_dgAreeProp and centers the
        /// view on the first selected area's barycenter. The zoom setting is truncated to int, e.g.
        /// 2.7 becomes 2.
        /// </summary>
        private void m_dgAree_MouseDoubleClick_1(object sender, MouseButtonEventArgs e)
        {
            if (m_dgAreeProp.SelectedItems.Count == 0) { return; }
            double dZoom = Norrimex.Properties.Settings.Default.ZoomParticelle;
            AnGlobalArea cPolL = m_dgAreeProp.SelectedItems[0] as AnGlobalArea;
            Program.PromptMng.ZoomCenter(cPolL.Baricentro.X, cPolL.Baricentro.Y, (int)dZoom);
        }

        /// <summary>
        /// Single-click variant for the estratto grid: it zooms on the first selected area. A press
        /// that lands before the selection changes uses the previous selection.
        /// </summary>
        private void m_dgAree_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (m_dgAree.SelectedItems.Count == 0) { return; }
            double dZoom = Norrimex.Properties.Settings.Default.ZoomParticelle;
            AnGlobalArea cPolL = m_dgAree.SelectedItems[0] as AnGlobalArea;
            Program.PromptMng.ZoomCenter(cPolL.Baricentro.X, cPolL.Baricentro.Y, (int)dZoom);
        }

        private void m_btnSelectPoints_Click(object sender, RoutedEventArgs e)
        {
            // The saved adatta points are cleared before new orientation points are picked. Points
            // picked earlier stay in the list, and the new ones are appended after them.
            Program.Database.ClearAdattaPoints();
            m_dgOrientaPoints.ItemsSource = m_cOrientaPointsList;
            // Keeps picking until SelectPointOrienta returns false (e.g. the user cancels). Each
            // accepted point re-runs Orienta with the whole list, so the preview updates after
            // every pick. The loop's only exit is the cancel path, which also sends Esc to the
            // command prompt.
            while (true)
            {
                AnOrientaPoint cPnt;
                bool bRes = AnMenuController.SelectPointOrienta(out cPnt);
                if (bRes == false) { Program.PromptMng.EscCommand(); return; }
                // Aggiungo punto alla lista
                m_cOrientaPointsList.Add(cPnt);
                // Se ho trovato un punto (dalla Selezione) disegno il Libretto ad area ristretta
                Program.EngineMng.Orienta(m_cOrientaPointsList, true);
            }
        }

        private void m_linkAreeList_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (m_pnlAreeTotal.Visibility != System.Windows.Visibility.Collapsed)
            {
                m_imgAree2.Source = new BitmapImage(new Uri("/Norrimex;component/Images/go_down.png", UriKind.Relative));
                m_pnlAreeTotal.Visibility = Visibility.Collapsed;
            }
            else
            {
                m_imgAree2.Source = new BitmapImage(new Uri("/Norrimex;component/Images/go_up.png", UriKind.Relative));
                m_pnlAreeTotal.Visibility = Visibility.Visible;
            }
        }

        private void m_btnOrientaClose_MouseDown(object sender, MouseButtonEventArgs e)
        {
            m_pnlOrienta.Visibility = Visibility.Collapsed;
        }

        private void m_btnAdattaClose_MouseDown(object sender, MouseButtonEventArgs e)
        {
            m_pnlAdatta.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Re-runs orientation on the current list. With no points, it shows a warning and leaves
        /// the drawing unchanged.
        /// </summary>
        private void m_btnOrientaLib_Click(object sender, RoutedEventArgs e)
        {
            if (m_cOrientaPointsList.Count == 0)
            {
                Program.MessageBox("Attenzione nessun Punto trovato.");
                return;
            }
            Program.EngineMng.Orienta(m_cOrientaPointsList, true);
        }

        private void m_btnRipristina_Click(object sender, RoutedEventArgs e)
        {
            // Clears IsSelected on every point. Writing each element back through the indexer
            // raises a Replace notification on the ObservableCollection. The grid is then
            // refreshed and the engine's orientation cleared.
            for (int i = 0; i < m_cOrientaPointsList.Count; i++)
            {
                AnOrientaPoint cPoint = m_cOrientaPointsList[i];
                cPoint.IsSelected = false;
                m_cOrientaPointsList[i] = cPoint;
            }
            m_dgOrientaPoints.ItemsSource = m_cOrientaPointsList;
            m_dgOrientaPoints.Items.Refresh();
            Program.EngineMng.OrientaClear(true);
        }

        /// <summary>
        /// Delete removes every selected point. The count is taken first because SelectedItems
        /// shrinks. Index 0 is read each time because removing an item from the bound collection
        /// also drops it from the grid's selection. An empty list clears the orientation; otherwise
        /// orientation is recomputed.
        /// </summary>
        private void m_dgPoints_KeyUp(object sender, KeyEventArgs e)
        {
            if (m_dgOrientaPoints.SelectedItems.Count == 0) { return; }
            if (e.Key == Key.Delete)
            {
                int iSel = m_dgOrientaPoints.SelectedItems.Count;
                for (int i = 0; i < iSel; i++)
                {
                    AnOrientaPoint cItem = m_dgOrientaPoints.SelectedItems[0] as AnOrientaPoint;
                    m_cOrientaPointsList.Remove(cItem);
                }
                if (m_cOrientaPointsList.Count == 0)
                {
                    Program.EngineMng.OrientaClear(true);
                    return;
                }
                Program.EngineMng.Orienta(m_cOrientaPointsList, true);
            }
        }

        /// <summary>
        /// Toggling a checkbox in the points grid recomputes orientation, but only while some row
        /// is selected.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            if (m_dgOrientaPoints.SelectedItems.Count == 0) { return; }
            Program.EngineMng.Orienta(m_cOrientaPointsList, true);
        }

        private void m_linkListaAree_MouseDown(object sender, MouseButtonEventArgs e)
        {

        }

        /// <summary>
        /// Automatic adaptation uses the radius typed in m_txtRadiusMax and returns the points it
        /// could not adapt. An empty result counts as full success and offers to run the proposal
        /// elaboration and then open the Proposta panel. Otherwise, the number of unadapted points
        /// is reported.
        /// </summary>
        private void m_btnAdattaLib_Click(object sender, RoutedEventArgs e)
        {
            string sResolution = m_txtRadiusMax.Text;
            double dResolution = AnUtility.ConvertToDouble(sResolution);
            AnPregeoMng.AdattaAuto(dResolution, out m_cAdattaPointsList);
            if (m_cAdattaPointsList.Count == 0)
            {
                bool bRes = Program.MessageBox("Adattamento eseguito con successo.\nEseguire l'elaborazione delle Aree della Proposta?", true);
                // The elaboration handler returns early on failure, but the Proposta panel is
                // opened either way once the user has said yes.
                if (bRes == true) { m_linkElabora_MouseDown(null, null); m_btnProposta_Click(null, null); }
            }
            else
            {
                Program.MessageBox("Attenzione " + m_cAdattaPointsList.Count + " punti non adattati.");
            }
            m_dgAdattaPoints.ItemsSource = m_cAdattaPointsList;
            Program.PromptMng.EscCommand();
        }

        private void m_btnRipristinaAdatta_Click(object sender, RoutedEventArgs e)
        {
            // The user must confirm first. Then the stored adaptations are cleared, the Libretto
            // is redrawn from the original coordinates, and the grid gets a new empty list.
            bool bRes = Program.MessageBox("Sicuro di ripristinare le coordinate originali di tutti i punti Adattati?", true);
            if (bRes == false) { return; }
            // Annullo gli adattamenti sul db
            Program.Database.ClearAdattaPoints();
            // Riposizioni
            Program.EngineMng.DrawLibretto(false, true, false);
            m_cAdattaPointsList = new ObservableCollection<AnGlobalPoint>();
            m_dgAdattaPoints.ItemsSource = m_cAdattaPointsList;
        }

        /// <summary>
        /// Clamps the typed radius on every key release: above 2 becomes "2" (e.g. "3.5" becomes
        /// "2"), below 0 becomes "0.1" (e.g. "-1"). Zero passes here and is handled when focus is
        /// lost.
        /// </summary>
        private void m_txthStrum_KeyUp(object sender, KeyEventArgs e)
        {
            string sResolution = m_txtRadiusMax.Text;
            double dResolution = AnUtility.ConvertToDouble(sResolution);
            if (dResolution > 2) { m_txtRadiusMax.Text = "2"; }
            else if (dResolution < 0) { m_txtRadiusMax.Text = "0.1"; }
        }

        /// <summary>
        /// A radius of 0 is replaced with "0.1" in the text box once editing ends.
        /// </summary>
        private void m_txtRadiusMax_LostFocus(object sender, RoutedEventArgs e)
        {
            string sResolution = m_txtRadiusMax.Text;
            double dResolution = AnUtility.ConvertToDouble(sResolution);
            if (dResolution == 0) { dResolution = 0.10; m_txtRadiusMax.Text = "0.1"; }
        }

        /// <summary>
        /// The document gets focus before the search so that the found point is shown in the
        /// drawing; the lookup uses the point's PointNameEmp.
        /// </summary>
        private void m_dgOrientaPoints_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (m_dgOrientaPoints.SelectedItems.Count == 0) { return; }
            Program.PromptMng.SetFocusToActiveDocument();
            AnOrientaPoint cPntOrient = m_dgOrientaPoints.SelectedItems[0] as AnOrientaPoint;
            Program.EngineMng.FindPoint(cPntOrient.PointNameEmp);
        }

        /// <summary>
        /// Public so other code can reload the adatta grid after changing points in the database;
        /// it rebinds because the out call replaces the collection.
        /// </summary>
        public void UpdateAdattaPointsGrid()
        {
            Program.Database.GetAdattaPointsEsl(out m_cAdattaPointsList);
            m_dgAdattaPoints.ItemsSource = m_cAdattaPointsList;
            m_dgAdattaPoints.Items.Refresh();
        }

        /// <summary>
        /// The point must exist in the drawing before it can be adapted; if it is missing, a
        /// message is shown and nothing else runs. The grid is reloaded only when the adaptation
        /// succeeds, while Esc is sent whenever the point was found.
        /// </summary>
        private void m_dgAdattaPoints_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (m_dgAdattaPoints.SelectedItems.Count == 0) { return; }
            AnGlobalPoint cPntAdatta = m_dgAdattaPoints.SelectedItems[0] as AnGlobalPoint;
            bool bRes = Program.EngineMng.FindPoint(cPntAdatta.Nome);
            if (bRes == false) { Program.MessageBox("Attenzione punto " + cPntAdatta.Nome + " non trovato nel disegno."); return; }
            bRes = AnPregeoMng.AdattaPoint(cPntAdatta.Nome);
            if (bRes == true) { UpdateAdattaPointsGrid(); }
            Program.PromptMng.EscCommand();
        }

        /// <summary>
        /// Replaces the first selected orientation point with a newly picked one at the same index,
        /// then recomputes orientation and refreshes the grid. If the pick is cancelled or the
        /// point is no longer in the list, nothing changes.
        /// </summary>
        private void Image_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (m_dgOrientaPoints.SelectedItems.Count == 0) { return; }
            int iIdx = GetSelectedIndex(m_dgOrientaPoints.SelectedItems[0] as AnOrientaPoint);
            if (iIdx == -1) { return; }
            AnOrientaPoint cPnt;
            bool bRes = AnMenuController.SelectPointOrienta(out cPnt);
            if (bRes == false) { return; }
            // Sostituisco il punto nella lista
            m_cOrientaPointsList[iIdx] = cPnt;
            Program.EngineMng.Orienta(m_cOrientaPointsList, true);
            m_dgOrientaPoints.Items.Refresh();
        }

        /// <summary>
        /// Linear search using ==; returns the first matching index, or -1 when the point is not in
        /// m_cOrientaPointsList.
        /// </summary>
        private int GetSelectedIndex(AnOrientaPoint cPntOrient)
        {
            for (int i = 0; i < m_cOrientaPointsList.Count; i++)
            {
                if (m_cOrientaPointsList[i] == cPntOrient)
                {
                    return i;
                }
            }
            return -1;
        }

        private void m_linkModCens_MouseDown(object sender, MouseButtonEventArgs e)
        {
            AnMenuController.CreateModCensuario();
        }

        private void m_linkTipoAgg_MouseDown(object sender, MouseButtonEventArgs e)
        {

        }

        private void m_linkZoomEstratto_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Program.EngineMng.ZoomEstratto();
        }

        private void m_linkZoomLib_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Program.EngineMng.ZoomLibretto();
        }

        private void m_linkProprieta_MouseDown(object sender, MouseButtonEventArgs e)
        {
            AnMenuController.Proprieta();
        }

        /// <summary>
        /// Zooms to the first selected "$" area and then returns focus to the document so drawing
        /// commands work at once.
        /// </summary>
        private void Image_MouseDown_1(object sender, MouseButtonEventArgs e)
        {
            if (m_dgParticelleElab.SelectedItems.Count == 0) { return; }
            double dZoom = Norrimex.Properties.Settings.Default.ZoomParticelle;
            AnGlobalArea cPolL = m_dgParticelleElab.SelectedItems[0] as AnGlobalArea;
            Program.PromptMng.ZoomCenter(cPolL.Baricentro.X, cPolL.Baricentro.Y, (int)dZoom);
            Program.PromptMng.SetFocusToActiveDocument();
        }

        /// <summary>
        /// Edits the code of the selected "$" area and then rebuilds all grids, since the change
        /// can alter which areas contain "$".
        /// </summary>
        private void m_dgParticelleElab_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (m_dgParticelleElab.SelectedItems.Count == 0) { return; }
            AnGlobalArea cPol = m_dgParticelleElab.SelectedItems[0] as AnGlobalArea;
            AnPregeoMng.ModifyCodiceArea(cPol);
            FillGrigliaAree();
        }

        private void m_linkPaletteLibretto_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Program.ViewLibretto();
        }

        private void m_linkPaletteProposta_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Program.ViewProposta();
        }

        private void m_linkPaletteInDocfa_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Program.ViewInDocfa();
        }

        private void m_linkPaletteInfo_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Program.ViewInfo();
        }

        /// <summary>
        /// Launches the executable at AnPregeoMng.PathPregeoExe only when ExistPregeo reports true;
        /// otherwise it does nothing.
        /// </summary>
        private void m_linkPregeoStart_MouseDown(object sender, MouseButtonEventArgs e)
        {
            bool bRes = AnPregeoMng.ExistPregeo();
            if (bRes == false) { return; }
            System.Diagnostics.Process.Start(AnPregeoMng.PathPregeoExe);
        }

        private void m_linkEliminaProp_MouseDown(object sender, MouseButtonEventArgs e)
        {
            AnMenuController.ElimnaProposta();
            FillGrigliaAree();
        }

        private void UserControl_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Program.PromptMng.SetFocusToActiveDocument();
        }

        private void m_linkPropPart_MouseDown(object sender, MouseButtonEventArgs e)
        {
            AnPregeoMng.PropostaPropParticelleMng();
        }

        /// <summary>
        /// Selecting a proposal row selects the polygon that contains its barycenter on the layer
        /// named by the LayerCATProposta setting.
        /// </summary>
        private void m_dgAreeProp_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (m_dgAreeProp.SelectedItems.Count == 0) { return; }
            AnGlobalArea cPol = m_dgAreeProp.SelectedItems[0] as AnGlobalArea;
            AnJobs.AnPoint3d cPnt = cPol.Baricentro;
            Program.PromptMng.SelectionSinglePoly(cPnt, Norrimex.Properties.Settings.Default.LayerCATProposta, false);
        }

        /// <summary>
        /// After the estratto and proposal are removed, the grids are refilled so they show what
        /// the engine still holds.
        /// </summary>
        private void m_linkDelEstratto_MouseDown(object sender, MouseButtonEventArgs e)
        {
            AnMenuController.ElimnaEstrattoProposta();
            FillGrigliaAree();
        }

    }
}
