/*
 * Shows the current libretto as a tree inside a WPF palette and routes clicks on its links and
 * menu entries to AnMenuController, AnTAFMng, AnGoogleEarthMng, AnPregeoMng, Program.EngineMng and
 * Program.PromptMng. InitializeControls rebuilds the tree from scratch: it empties the first item
 * of m_TreeMenu, retitles it, and adds one child per libretto object, with the object itself
 * stored in the child's Tag. Editing, deleting and the context menu all read that Tag back from
 * the selected item and choose an action by its runtime type; after a successful edit or insert
 * the tree is rebuilt so it matches the engine's data again. Three flyout panels (file, tools,
 * libretto) are kept mutually exclusive through CollapsetAllPanels, and several handlers first
 * send the escape character to the AutoCAD prompt.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Autodesk.AutoCAD.ApplicationServices;

namespace Norrimex
{
    /// <summary>
    /// Interaction logic for AnPaletteLibretto.xaml
    /// </summary>
    public partial class AnPaletteLibretto : UserControl
    {
        /// <summary>
        /// AnPaletteLibretto
        /// </summary>
        public AnPaletteLibretto()
        {
            InitializeComponent();
        }
        #region Public Methods
        /// <summary>
        /// Riavvalorizza i controlli
        /// </summary>
        private void InitializeControls()
        {
            // With no engine there is nothing to read, so the tree is left exactly as it was
            // rather than being cleared.
            if (Program.EngineMng == null) return;

            List<AnJobs.AnObject> oLibretto;
            // The list filled here is handed to the public overload, which does the actual
            // rebuilding; a null list would throw inside that overload's try block and end up as a
            // message box.
            Program.EngineMng.GetLibretto(out oLibretto);

            InitializeControls(oLibretto);
        }

        /// <summary>
        /// Restituisce un elemento dell'albero
        /// </summary>
        /// <param name="csImagePath"></param>
        /// <param name="nImageSize"></param>
        /// <param name="csName"></param>
        /// <param name="csValue"></param>
        /// <returns></returns>
        private StackPanel GetItemHeader(string csImagePath, int nImageSize, string csName, string csValue)
        {
            // Falls back to a generic icon when no image path is given, so the Image control
            // always gets a source.
            if (string.IsNullOrEmpty(csImagePath)) csImagePath = "/Norrimex;component/Images/control_top_right.png";


            StackPanel oPanel = new StackPanel();
            // The negative left margin shifts the whole header 20 units to the left of where the
            // TreeViewItem would normally place it.
            oPanel.Margin = new Thickness(-20, 1, 0, 0);
            oPanel.Orientation = Orientation.Horizontal;


            Image oImage = new Image();
            // The path is a relative pack URI into the Norrimex assembly's resources, so the image
            // must be compiled into that assembly.
            oImage.Source = new BitmapImage(new Uri(csImagePath, UriKind.Relative));
            // The icon is square: both sides use nImageSize, and every call in this class passes
            // 16.
            oImage.Width = nImageSize;
            oImage.Height = nImageSize;
            oImage.Margin = new Thickness(2);
            oPanel.Children.Add(oImage);

            // The label is bold and the value beside it is plain; for example ("vertex.png", 16,
            // "PV: ", "12") produces the icon, a bold "PV: " and a plain "12".
            TextBlock oTextBox = new TextBlock { Text = csName };
            oTextBox.FontSize = 12;
            oTextBox.Margin = new Thickness(3, 1, 1, 1);
            oTextBox.FontWeight = FontWeights.Bold;
            oPanel.Children.Add(oTextBox);

            oTextBox = new TextBlock { Text = csValue };
            oTextBox.FontSize = 12; 
            oTextBox.Margin = new Thickness(1, 1, 3, 1);
            oPanel.Children.Add(oTextBox);

            return oPanel;
        }
        /// <summary>
        /// Riavvalorizza i controlli
        /// </summary>
        /// <param name="cLibretto"></param>
        public void InitializeControls(List<AnJobs.AnObject> cLibretto)
        {
            // Any exception during the rebuild is reported by message box; items already added
            // before the failure stay in the tree.
            try
            {
                //Elimino i figli
                TreeViewItem oItemRoot = (TreeViewItem) m_TreeMenu.Items[0];
                // Assumes the first item of m_TreeMenu is the fixed root TreeViewItem; clearing
                // its children on every call is what stops items from piling up across repeated
                // rebuilds.
                oItemRoot.Items.Clear();

                //Stazione iniziale (dati iniziali)
                string csLibrName;
                // The root header shows the libretto name in brackets only when the database
                // reports one, e.g. "Libretto (ABC)", and otherwise just "Libretto".
                bool bIsLibrName = Program.Database.GetLibrettoName(out csLibrName);
                if (bIsLibrName)
                    oItemRoot.Header = "Libretto (" + csLibrName + ")";
                else
                    oItemRoot.Header = "Libretto";


                //Scorro gli oggetti
                foreach (AnJobs.AnObject oLibr in cLibretto)
                {
                    // Each object is matched against the types in turn and gets exactly one child
                    // from the first branch it matches; an object matching none of them gets no
                    // tree item at all.
                    if (oLibr is AnJobs.AnStationCel)
                    {
                        string csInstrument;
                        string csElev;
                        double nHeight;
                        // Elevation and height are fetched too, but only the instrument string is
                        // shown in the header.
                        Program.EngineMng.GetStationData(oLibr, out csInstrument, out csElev, out nHeight);

                        TreeViewItem oItem = new TreeViewItem();
                        oItem.Tag = oLibr;
                        // Storing the object in Tag is what later lets ModifyElement, the delete
                        // command and the context menu work out which libretto object the user
                        // picked.
                        oItem.Header = GetItemHeader("/Norrimex;component/Images/stationCel.png", 16, "St.CEL: ", csInstrument);
                        oItemRoot.Items.Add(oItem);
                    }
                    else if (oLibr is AnJobs.AnStationGPS)
                    {
                        AnJobs.AnStationGPS oGps = oLibr as AnJobs.AnStationGPS;

                        TreeViewItem oItem = new TreeViewItem();
                        oItem.Tag = oLibr;
                        oItem.Header = GetItemHeader("/Norrimex;component/Images/stationGps.png", 16, "St.GPS: ", oGps.Name);
                        oItemRoot.Items.Add(oItem);
                    }
                    else if (oLibr is AnJobs.AnAllineamento)
                    {
                        AnJobs.AnAllineamento oAllin = oLibr as AnJobs.AnAllineamento;

                        TreeViewItem oItem = new TreeViewItem();
                        oItem.Tag = oLibr;
                        // Hyphens in the coloured name are shown as spaces, so a name "A-B"
                        // appears as "A B".
                        oItem.Header = GetItemHeader("/Norrimex;component/Images/allineamento.png", 16, "Allin.: ", oAllin.ColoredName.Replace("-"," "));
                        oItemRoot.Items.Add(oItem);
                    }
                    else if (oLibr is AnJobs.AnCommento)
                    {
                        AnJobs.AnCommento oComm = oLibr as AnJobs.AnCommento;

                        TreeViewItem oItem = new TreeViewItem();
                        oItem.Tag = oLibr;
                        oItem.Header = GetItemHeader("/Norrimex;component/Images/commento2.png", 16, "Comm.: ", oComm.Name);
                        oItemRoot.Items.Add(oItem);
                    }
                    else if (oLibr is AnJobs.AnPolygonal)
                    {
                        AnJobs.AnPolygonal oPoly = oLibr as AnJobs.AnPolygonal;

                        TreeViewItem oItem = new TreeViewItem();
                        oItem.Tag = oLibr;
                        oItem.Header = GetItemHeader("/Norrimex;component/Images/poligonale.png", 16, "Polig.: ", oPoly.Name);
                        oItemRoot.Items.Add(oItem);
                    }
                    else if (oLibr is AnJobs.AnPolygon)
                    {
                        AnJobs.AnPolygon oCont = oLibr as AnJobs.AnPolygon;

                        string csCode;
                        bool bIsTermin;
                        // The same polygon type is shown either as a single vertex or as a whole
                        // contour; the engine decides which and also supplies the vertex code and
                        // whether it is terminal.
                        bool bIsVertex = Program.EngineMng.IsVertex(oCont, out csCode, out bIsTermin);
                        if (bIsVertex)
                        {
                            string csPrefix = "PV";
                            // A terminal vertex is labelled "PD", any other vertex "PV"; e.g. a
                            // terminal vertex with code "7" reads "PD: 7".
                            if (bIsTermin) csPrefix = "PD";

                            TreeViewItem oItem = new TreeViewItem();
                            oItem.Tag = oLibr;
                            oItem.Header = GetItemHeader("/Norrimex;component/Images/vertex.png", 16, csPrefix + ": ", csCode);
                            oItemRoot.Items.Add(oItem);
                        }
                        else
                        {
                            ObservableCollection<AnGlobalPoint> oPts;
                            Program.EngineMng.GetContornoPoints(oCont, out oPts);

                            string csRange = "";
                            // The range is built from the first and last point names only when
                            // there are at least two points; points "101","102","105" give
                            // "(101-105) " before the name, while zero or one point gives no
                            // prefix.
                            if (oPts.Count >= 2) csRange = "(" + oPts[0].Nome + "-" + oPts[oPts.Count - 1].Nome + ") ";

                            TreeViewItem oItem = new TreeViewItem();
                            oItem.Tag = oLibr;
                            oItem.Header = GetItemHeader("/Norrimex;component/Images/contorno.png", 16, "Cont.: ", csRange + oCont.Name);
                            oItemRoot.Items.Add(oItem);
                        }
                    }
                    else if (oLibr is AnJobs.AnRelazione)
                    {
                        TreeViewItem oItem = new TreeViewItem();
                        oItem.Tag = oLibr;
                        // Report and fiducial-list entries show a fixed label and an empty value,
                        // since they carry no per-object text here.
                        oItem.Header = GetItemHeader("/Norrimex;component/Images/relazione.png", 16, "Relazione", "");
                        oItemRoot.Items.Add(oItem);
                    }
                    else if (oLibr is AnJobs.AnStationPF)
                    {
                        TreeViewItem oItem = new TreeViewItem();
                        oItem.Tag = oLibr;
                        oItem.Header = GetItemHeader("/Norrimex;component/Images/elenco_pf2.png", 16, "Elenco Fiduciali", "");
                        oItemRoot.Items.Add(oItem);
                    }
                }

                // Expanding the root after each rebuild keeps the freshly added children visible.
                oItemRoot.IsExpanded = true; 
            }
            catch (Exception eErr)
            {
                Program.MessageBox(eErr.Message);
            }
        }
        #endregion
        #region Events Handlers UI



        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void m_TreeMenu_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
        }

        private void m_TreeMenu_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void OnItemMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Sends character 27 (escape) to the AutoCAD command line before editing, then edits
            // whatever item is currently selected.
            Program.PromptMng.SendCommand(((char)27).ToString()); //Prompt acad

            //Modifica
            ModifyElement();
        }

        
        private void TreeViewItem_PreviewMouseRightButtonDown(object sender, MouseEventArgs e)
        {
            Program.PromptMng.SendCommand(((char)27).ToString()); //Prompt acad

            // The mouse event originates from an inner element such as the header's TextBlock or
            // Image, so the visual tree is walked upward to find the TreeViewItem that owns it.
            TreeViewItem treeViewItem = VisualUpwardSearch<TreeViewItem>(e.OriginalSource as DependencyObject) as TreeViewItem;
            if (treeViewItem == null) return;
            if (treeViewItem.Tag == null) return;

            var oObj = treeViewItem.Tag as AnJobs.AnObject;
            // Report and fiducial items return before e.Handled is set, so no context menu is
            // opened for them.
            if (oObj is AnJobs.AnRelazione || oObj is AnJobs.AnStationPF) return;

            // Focusing the item makes it the selected one, which the menu commands later read from
            // m_TreeMenu.SelectedItem.
            treeViewItem.Focus();
            e.Handled = true;

            // The item whose Tag converts to the string "Libretto" gets the ProprContext2 menu;
            // every other tagged item gets ProprContext. Both menus are looked up in the tree's
            // resources and assigned to the tree before being opened.
            if(treeViewItem.Tag.ToString() == "Libretto") 
                m_TreeMenu.ContextMenu = m_TreeMenu.Resources["ProprContext2"] as ContextMenu;
            else
                m_TreeMenu.ContextMenu = m_TreeMenu.Resources["ProprContext"] as ContextMenu;
            // Places the menu relative to the whole palette instead of the tree, then opens it at
            // once.
            m_TreeMenu.ContextMenu.PlacementTarget = this;
            m_TreeMenu.ContextMenu.IsOpen = true;
        }

        /// <summary>
        /// Climbs visual parents until one has exactly type T; a subclass of T does not match, and
        /// null comes back when no ancestor matches.
        /// </summary>
        private static DependencyObject VisualUpwardSearch<T>(DependencyObject source)
        {
            while (source != null && source.GetType() != typeof(T))
                source = System.Windows.Media.VisualTreeHelper.GetParent(source);

            return source;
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
            AnMenuController.ImportFilePregeo(false);
        }

        private void m_linkExportFilePregeo_MouseDown(object sender, MouseButtonEventArgs e)
        {
            AnMenuController.ExportFilePregeo(true);
        }

        private void m_linkProprieta_MouseDown(object sender, MouseButtonEventArgs e)
        {
            AnMenuController.Proprieta();
        }

        private void m_linkInsStazioneCel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only a successful insert is followed by zooming to the drawing extents and a rebuild
            // through Program.
            bool bResult = AnMenuController.InsertStationCel();
            if (!bResult) return;

            //Zoom
            Program.PromptMng.ZoomExtents();
            //Riemessione elenco
            Program.InitializeControls();
        }

        private void m_linkInsStazioneGps_MouseDown(object sender, MouseButtonEventArgs e)
        {

        }

        private void m_linkInsStazioneGraf_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Same as the cellular station insert but without the zoom.
            bool bResult = AnMenuController.InsertStationGraphic();
            if (!bResult) return;

            //Riemessione elenco
            Program.InitializeControls();
        }

        private void m_linkInsPoligonale_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // These inserts reload the tree through the parameterless InitializeControls, which
            // re-reads the libretto from the engine.
            bool bResult = AnMenuController.InsertPoligonale();
            if (!bResult) return;
            InitializeControls();
        }

        private void m_linkInsAll_MouseDown(object sender, MouseButtonEventArgs e)
        {
            bool bResult = AnMenuController.InsertAllineamento();
            if (!bResult) return;

            InitializeControls();
        }

        private void m_linkInsAllAlt_MouseDown(object sender, MouseButtonEventArgs e)
        {

        }

        private void m_linkInsAllAltFiliMedi_MouseDown(object sender, MouseButtonEventArgs e)
        {

        }

        private void m_linkInsContorno_MouseDown(object sender, MouseButtonEventArgs e)
        {
            bool bResult = AnMenuController.InsertContorno();
            if (!bResult) return;
            InitializeControls();
        }

        private void m_linkInsComm_MouseDown(object sender, MouseButtonEventArgs e)
        {
            bool bResult = AnMenuController.InsertCommento();
            if (!bResult) return;
            InitializeControls();
        }

        private void m_linkRelTecnica_MouseDown(object sender, MouseButtonEventArgs e)
        {
            bool bResult = AnMenuController.InsertRelazione();
            if (!bResult) return;
            InitializeControls();
        }

        private void m_linkFiduciali_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // When the document is locked, the fiducial points are not opened for editing at all
            // and a message is shown instead.
            if (Program.Database.IsDocumentLocked)
            {
                Program.MessageBox("Attenzione stao del Libretto bloccato, impossibile eseguire modifiche ai punti Fiduciali. Per ritornare allo stato iniziale, eseguire la funzionalità Ripristina nella vista Adatta Automatico.");
                return;
            }

            bool bResult = AnMenuController.InsertFiduciali();
            if (!bResult) return;
            InitializeControls();
        }

        private void Label_MouseDown(object sender, MouseButtonEventArgs e)
        {
            AnTAFMng.StartMonograf(Program.MainWindowHandle);
        }

        private void m_linkInterTAF_MouseDown(object sender, MouseButtonEventArgs e)
        {
            AnTAFMng.StartInterTAF(Program.MainWindowHandle);
        }

        

        private void m_linkStartPregeo_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The external program is launched only when AnPregeoMng reports that it exists, using
            // the executable path that AnPregeoMng provides.
            if (!AnPregeoMng.ExistPregeo()) return;

            System.Diagnostics.Process.Start(AnPregeoMng.PathPregeoExe);
        }      
        #endregion

        #region Funzionalità

        private void m_mnuModifica_Click(object sender, RoutedEventArgs e)
        {
            //Modifica nuova
            ModifyElement();      
        }

        private void m_TreeMenu_KeyUp(object sender, KeyEventArgs e)
        {
            // Pressing Enter on the tree edits the selected item, just like a double click or the
            // context-menu command.
            if (e.Key == Key.Return)
            {
                //Modifica nuova
                ModifyElement();
            }
        }

        /// <summary>
        /// Dispatches the selected item to the matching modify dialog by the runtime type of its
        /// Tag, showing a wait cursor meanwhile. Recognised types are followed by a tree rebuild
        /// through Program; the root, whose Tag is not a libretto object, falls into the final
        /// branch, which only resets the cursor.
        /// </summary>
        private void ModifyElement()
        {
            TreeViewItem treeViewItem = m_TreeMenu.SelectedItem as TreeViewItem;
            if (treeViewItem == null) return;

            Cursor = System.Windows.Input.Cursors.Wait;

            AnJobs.AnObject oObj = treeViewItem.Tag as AnJobs.AnObject;
            if (oObj is AnJobs.AnStationCel)
            {
                AnJobs.AnStationCel oSt = treeViewItem.Tag as AnJobs.AnStationCel;
                AnMenuController.ModifyStationCel(oSt);
            }
            else if (oObj is AnJobs.AnStationGPS)
            {
                AnJobs.AnStationGPS oSt = treeViewItem.Tag as AnJobs.AnStationGPS;
                AnMenuController.ModifyStationGps(oSt);
            }
            else if (oObj is AnJobs.AnPolygonal)
            {
                AnJobs.AnPolygonal oPoly = treeViewItem.Tag as AnJobs.AnPolygonal;
                AnMenuController.ModifyPoligonale(oPoly);
            }
            else if (oObj is AnJobs.AnAllineamento)
            {
                AnJobs.AnAllineamento oAll = treeViewItem.Tag as AnJobs.AnAllineamento;
                AnMenuController.ModifyAllineamento(oAll);
            }
            else if (oObj is AnJobs.AnPolygon)
            {
                AnJobs.AnPolygon oCont = treeViewItem.Tag as AnJobs.AnPolygon;

                string csCode;
                bool bIsTermin;
                // Uses the same vertex test as the tree builder, so an item labelled PV or PD goes
                // to ModifyPV with its code and terminal flag, and any other polygon goes to the
                // contour editor.
                bool bIsVertex = Program.EngineMng.IsVertex(oCont, out csCode, out bIsTermin);
                if (bIsVertex)
                {
                    AnMenuController.ModifyPV(oCont, csCode, bIsTermin);
                }
                else
                {
                    AnMenuController.ModifyContorno(oCont);
                }
            }
            else if (oObj is AnJobs.AnCommento)
            {
                AnJobs.AnCommento oComm = treeViewItem.Tag as AnJobs.AnCommento;
                AnMenuController.ModifyCommento(oComm);
            }
            else if (oObj is AnJobs.AnRelazione)
            {
                AnJobs.AnRelazione oRel = treeViewItem.Tag as AnJobs.AnRelazione;
                AnMenuController.ModifyRelazione(oRel);
            }
            else if (oObj is AnJobs.AnStationPF)
            {
                AnJobs.AnStationPF oFid = treeViewItem.Tag as AnJobs.AnStationPF;

                ObservableCollection<AnGlobalPF> oPts;
                // The fiducial editor receives the station together with its points, which are
                // loaded from the engine first.
                Program.EngineMng.GetPFPoints(oFid, out oPts);

                AnMenuController.ModifyFiduciali(oFid, oPts);
            }
            else
            {
                Cursor = System.Windows.Input.Cursors.Arrow;
                return;
            }
            Program.InitializeControls();

            Cursor = System.Windows.Input.Cursors.Arrow;

        }

        private void m_mnuElimina_Click(object sender, RoutedEventArgs e)
        {
            TreeViewItem treeViewItem = m_TreeMenu.SelectedItem as TreeViewItem;
            if (treeViewItem == null) return;

            // The second argument turns the message box into a yes/no question; declining leaves
            // everything unchanged.
            if (!Program.MessageBox("Sicuro di eliminare l'oggetto selezionato?", true))
                return;

            Cursor = System.Windows.Input.Cursors.Wait;

            AnJobs.AnObject oObj = treeViewItem.Tag as AnJobs.AnObject;
            // Only items whose Tag is a libretto object can be deleted, so selecting the root
            // deletes nothing.
            if(oObj != null) DeleteObject(oObj);

            Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// The tree is reloaded only when the engine reports that the delete succeeded; deleting a
        /// fiducial station also zooms to the drawing extents.
        /// </summary>
        private void DeleteObject(AnJobs.AnObject cObj)
        {
            bool bResult = Program.EngineMng.DeleteItem(cObj);
            if (bResult)
            {
                InitializeControls();
                if (cObj is AnJobs.AnStationPF)
                {
                    //Zoom exstents
                    Program.PromptMng.ZoomExtents();
                }
            }
        }
        #endregion

        #region Apri chiudi pannelli

        private void m_linkFile_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Program.PromptMng.SendCommand(((char)27).ToString()); //Prompt acad

            // Opening one panel first collapses all three, so at most one flyout is visible;
            // clicking the link of an already open panel just closes it.
            if (m_pnlFileMng.Visibility == Visibility.Collapsed)
            {
                CollapsetAllPanels();
                m_pnlFileMng.Visibility = Visibility.Visible;
            }
            else CollapsetAllPanels();
        }

        private void m_txtStrum_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Program.PromptMng.SendCommand(((char)27).ToString()); //Prompt acad

            if (m_pnlStrumentiMng.Visibility == Visibility.Collapsed)
            {
                CollapsetAllPanels();
                m_pnlStrumentiMng.Visibility = Visibility.Visible;
            }
            else CollapsetAllPanels();
        }

        private void m_txtLibretto_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Program.PromptMng.SendCommand(((char)27).ToString()); //Prompt acad

            if (m_pnlLibrettoMng.Visibility == Visibility.Collapsed)
            {
                CollapsetAllPanels();
                m_pnlLibrettoMng.Visibility = Visibility.Visible;
            }
            else CollapsetAllPanels();
        }

        private void m_pnlFileMng_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        private void m_pnlStrumentiMng_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        private void m_pnlLibrettoMng_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Also runs when the pointer enters the tree or leaves the palette, which closes any open
        /// flyout.
        /// </summary>
        private void CollapsetAllPanels()
        {
            m_pnlFileMng.Visibility = Visibility.Collapsed;
            m_pnlStrumentiMng.Visibility = Visibility.Collapsed;
            m_pnlLibrettoMng.Visibility = Visibility.Collapsed;
        }
        #endregion

        private void m_linkOpenFileAnalist_MouseDown(object sender, MouseButtonEventArgs e)
        {
            AnMenuController.OpenFileMelbelix();
        }

        private void m_linkImportFile_MouseDown(object sender, MouseButtonEventArgs e)
        {
            AnMenuController.ImportData(false);
        }

        private void m_linkImportFile2_MouseDown(object sender, MouseButtonEventArgs e)
        {
            AnMenuController.ImportData(true);
        }

        private void m_linkExportFile_MouseDown(object sender, MouseButtonEventArgs e)
        {
            AnMenuController.ExportData(false);
        }

        private void m_linkExportFileDati_MouseDown(object sender, MouseButtonEventArgs e)
        {
            AnMenuController.ExportData(true);
        }

        private void m_linkStampaLib_MouseDown(object sender, MouseButtonEventArgs e)
        {
            AnMenuController.PrintLibretto();
        }

        private void m_linkStampaCoord_MouseDown(object sender, MouseButtonEventArgs e)
        {
            AnMenuController.PrintCoordinate();
        }

        private void m_linkInsRiga0_MouseDown(object sender, MouseButtonEventArgs e)
        {
            AnMenuController.SetRiga0Riga9();
        }

        private void m_linkSaveFilePregeo_MouseDown(object sender, MouseButtonEventArgs e)
        {
            AnMenuController.SaveFilePregeo(false);
        }

        private void StackPanel_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        private void m_TreeMenu_MouseEnter(object sender, MouseEventArgs e)
        {
            CollapsetAllPanels();
        }

        private void StackPanel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            
        }

        private void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
            CollapsetAllPanels();
        }

        private void m_linkExpGoogle_MouseDown(object sender, MouseButtonEventArgs e)
        {
            AnGoogleEarthMng.VisualizzaLibretto();
        }

        private void m_linkExpFIleKmz_MouseDown(object sender, MouseButtonEventArgs e)
        {
            AnGoogleEarthMng.EsportaFileKmz();
        }

        private void m_linkGestCodici_MouseDown(object sender, MouseButtonEventArgs e)
        {
            AnMenuController.GestioneCodici();
        }

        private void m_linkPuntiNoti_MouseDown(object sender, MouseButtonEventArgs e)
        {
            AnMenuController.GestionePuntiNoti(false);
        }

        private void m_linkCollCodici_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Program.EngineMng.GeneraCollegamentoCodici();
        }

        private void m_linkGeoref_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The trailing space acts as Enter on the AutoCAD command line, so the ALIGN command
            // starts immediately.
            Program.PromptMng.SendCommand("_ALIGN ");
        }

        private void m_linkGeoCalc_MouseDown(object sender, MouseButtonEventArgs e)
        {
            AnMenuController.StartGeoCalc();
        }

        private void m_linkTrasfGPSInCel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            AnMenuController.TrasformLibGPSInCEL();
        }

        private void m_linkInsPV_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The insert result is not checked here; the tree is reloaded either way.
            AnMenuController.InsertPV();

            InitializeControls();
        }

        private void m_linkAccodaFilePregeo_MouseDown(object sender, MouseButtonEventArgs e)
        {
            AnMenuController.AccodaFilePregeo();
        }

        private void m_linkAccodaLib_MouseDown(object sender, MouseButtonEventArgs e)
        {
            AnMenuController.AccodaLibretto();
        }

        private void m_linkInsStazioneCelInGps_MouseDown(object sender, MouseButtonEventArgs e)
        {
            AnMenuController.InsStationCelInGps();
        }

        private void m_linkDeletePoints_MouseDown(object sender, MouseButtonEventArgs e)
        {
            AnMenuController.DeleteGraphicPoints();
        }

        private void m_linkViewFilePregeo_MouseDown(object sender, MouseButtonEventArgs e)
        {
            AnMenuController.ViewFilePregeo();
        }

        private void m_linkViewRptErroriPregeo_MouseDown(object sender, MouseButtonEventArgs e)
        {
            AnMenuController.ViewReportErrori();
        }

        private void m_linkFrazParallelo_MouseDown(object sender, MouseButtonEventArgs e)
        {
            AnMenuController.FrazForDivParallel();
        }

        private void m_linkFrazPassante_MouseDown(object sender, MouseButtonEventArgs e)
        {
            AnMenuController.FrazForPointInternal(false);
        }

        private void m_mnuProprieta_Click(object sender, RoutedEventArgs e)
        {
            AnMenuController.Proprieta();
        }

        private void m_mnuTransfotmLib_Click(object sender, RoutedEventArgs e)
        {
            AnMenuController.TrasformLibGPSInCEL();
        }

        private void m_mnuDelpoints_Click(object sender, RoutedEventArgs e)
        {
            AnMenuController.DeleteGraphicPoints();
        }

        private void m_mnuViewGoogle_Click(object sender, RoutedEventArgs e)
        {
            AnGoogleEarthMng.VisualizzaLibretto();
        }

        private void m_linkFrazVertice_MouseDown(object sender, MouseButtonEventArgs e)
        {
            AnMenuController.FrazForPointInternal(true);
        }

        private void m_linkFrazPerpend_MouseDown(object sender, MouseButtonEventArgs e)
        {
            AnMenuController.FrazPerpendSide();
        }

        private void m_linkFrazionamenti_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Toggles the subdivision panel and swaps the arrow icon to match: down while
            // collapsed, up while open.
            if(m_pnlFrazionamenti.Visibility == Visibility.Visible)
            {
                m_imgFraz.Source = new BitmapImage(new Uri("/Norrimex;component/Images/go_down.png", UriKind.Relative));
                m_pnlFrazionamenti.Visibility = Visibility.Collapsed;
            }
            else
            {
                m_imgFraz.Source = new BitmapImage(new Uri("/Norrimex;component/Images/go_up.png", UriKind.Relative));
                m_pnlFrazionamenti.Visibility = Visibility.Visible;
            }
        }

        private void m_mnuInsStationCel_Click(object sender, RoutedEventArgs e)
        {
            // Context-menu version of the cellular station insert; unlike the link handler it
            // rebuilds without zooming.
            bool bResult = AnMenuController.InsertStationCel();
            if (!bResult) return;

            //Riemessione elenco
            Program.InitializeControls();
        }

        private void m_mnuInsStationGraph_Click(object sender, RoutedEventArgs e)
        {
            // Context-menu version of the graphic station insert, with the same rebuild on
            // success.
            bool bResult = AnMenuController.InsertStationGraphic();
            if (!bResult) return;
            //Riemessione elenco
            Program.InitializeControls();
        }
    }
}
