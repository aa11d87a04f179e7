/*
 * Builds a custom AutoCAD ribbon tab and lets callers show it, activate it and switch its theme
 * button afterwards. The tab has panels titled Estratto di mappa, Orientamento, Adattamento and
 * Frazionamento, plus two panels with no title. CreateRibbonProposta must run first: it creates
 * the tab once, identified by PregeoTabId, keeps the tab and its buttons in fields, and gives each
 * button its own command handler object. The other public methods work only through those fields
 * and do nothing while the tab field is still null. The adaptation radius text box is shared by
 * two AdattaCommand instances and is checked in place, with lastValidScale holding the text to
 * fall back to.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.PlottingServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Windows;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;


namespace Norrimex.RibbonSet
{
    /// <summary>
    /// Each instance builds and tracks at most one tab. If a tab with PregeoTabId is already on the
    /// ribbon when CreateRibbonProposta runs, this instance keeps null fields and its other public
    /// methods do nothing.
    /// </summary>
    public class AnRibbonProposta
    {
        /// <summary>
        /// Null until CreateRibbonProposta adds the tab. SetVisibleRibbonProposta and
        /// ActiveRibbonProposta check it before using it.
        /// </summary>
        private RibbonTab m_PregeoTab;
        /// <summary>
        /// Fixed id used to find a tab already on the ribbon, so calling CreateRibbonProposta again
        /// does not add a second copy.
        /// </summary>
        public const string PregeoTabId = "C750B29F-9C9E-4B07-9D73-6C913C33F217";

        //Tab Estratto di mappa
        private RibbonButton m_btnEstratto;
        private RibbonButton m_btnGuida;
        private RibbonButton m_btnEstrattoDelete;
        /// <summary>
        /// Toggle whose check state drives its own caption and image. The same instance is passed
        /// to EdmViewCommand.
        /// </summary>
        private RibbonToggleButton m_toggleBtn;
        /// <summary>
        /// Theme split button. Its Current item is chosen from the model background color when the
        /// tab is built, and later by UpdateThemeButton.
        /// </summary>
        private RibbonSplitButton m_splitBtn;
        private RibbonButton m_btnDark;
        private RibbonButton m_btnLight;
        private RibbonButton m_btnScalaDinamica;
        private RibbonButton m_btnOrienta;

        /// <summary>
        /// Drop-down holding the manual, automatic and delete-proposal entries. Current is not set
        /// here.
        /// </summary>
        private RibbonSplitButton m_splitAdatta;
        private RibbonButton m_btnAdattaAuto;
        private RibbonButton m_btnEliminaProposta;
        private RibbonButton m_btnManual;

        /// <summary>
        /// Last radius text that parsed, restored when the user types something that does not
        /// parse. It starts equal to the box's initial "0.2".
        /// </summary>
        private string lastValidScale = "0.2";

        private RibbonButton m_btnSubAlterna;
        private RibbonButton m_btnFabbricato;
        private RibbonButton m_btnAnnetti;
        private RibbonButton m_btnAccorpa;
        private RibbonButton m_btnAggiornaCod32;
        private RibbonButton m_btnModCensuario;
        private RibbonButton m_btnRelazioneTecnica;
        private RibbonButton m_btnElencoParticelle;
        private RibbonButton m_btnElabora;

        /// <summary>
        /// Builds a relative pack URI to an image stored as a resource under Images/Proposta, so
        /// the file name must match a resource in the assembly. Each call creates a new
        /// BitmapImage, so the toggle handler loads a fresh image on every state change.
        /// </summary>
        private BitmapImage LoadImagesProposta(string imageName)
        {
            return new BitmapImage(new Uri("/Norrimex;component/Images/Proposta/" + imageName, UriKind.Relative));
        }

        /// <summary>
        /// Shows or hides the whole tab. Before CreateRibbonProposta has built the tab, the call is
        /// ignored.
        /// </summary>
        public void SetVisibleRibbonProposta(bool bVisible)
        {
            if (m_PregeoTab == null)
                return;

            m_PregeoTab.IsVisible = bVisible;
        }

        /// <summary>
        /// Makes the tab the selected one. It does nothing when this instance did not build the
        /// tab.
        /// </summary>
        public void ActiveRibbonProposta()
        {
            if (m_PregeoTab != null)
                m_PregeoTab.IsActive = true;
        }

        /// <summary>
        /// Takes a background color value of the same kind that CreateRibbonProposta reads from the
        /// display preferences and picks the matching theme entry. Only 3156001 selects Tema Scuro;
        /// every other value, 0 included, selects Tema Chiaro. Keep this test in step with the one
        /// in CreateRibbonProposta.
        /// </summary>
        public void UpdateThemeButton(uint nColor)
        {
            if (m_splitBtn == null)
                return;

            if (nColor == 3156001)
            {
                m_splitBtn.Current = m_btnDark;
            }
            else
            {
                m_splitBtn.Current = m_btnLight;
            }
        }

        /// <summary>
        /// Builds the tab once. It stops when no ribbon is available, skips everything when the tab
        /// id is already present, and stops when the COM application object cannot be obtained. In
        /// each of these cases nothing has been added and the fields stay null, so a later call can
        /// still build the tab.
        /// </summary>
        public void CreateRibbonProposta()
        {
            var ribbon = Autodesk.Windows.ComponentManager.Ribbon;
            if (ribbon == null)
                return;

            var tabExists = false;
            // Linear scan by Id. A match ends the scan, and the whole build is then skipped.
            foreach (var item in ribbon.Tabs)
            {
                if (item.Id == PregeoTabId)
                {
                    tabExists = true;
                    break;
                }
            }

            if (!tabExists)
            {
                // The COM application object is needed below to read the display preferences. It
                // is fetched before the tab is created, so a failure here leaves the ribbon
                // unchanged.
                var acadApp = Autodesk.AutoCAD.ApplicationServices.Application.AcadApplication as AcadApplication;
                if (acadApp == null)
                    return;

                m_PregeoTab = new RibbonTab();
                m_PregeoTab.Title = "Analist - Proposta di aggiornamento";
                m_PregeoTab.Id = PregeoTabId;
                // Removing the handler before adding it keeps exactly one subscription. On a
                // freshly created tab the removal has no effect.
                m_PregeoTab.Activated -= PregeoTab_Activated;
                m_PregeoTab.Activated += PregeoTab_Activated;
                // The tab is placed on the ribbon before its panels are filled. Every later step
                // adds to panels and sources that hang off this tab.
                ribbon.Tabs.Add(m_PregeoTab);

                // Every panel follows the same pattern: a RibbonPanelSource holds the title and
                // items, and a RibbonPanel wrapping it is added to the tab.
                RibbonPanelSource pnlSrcEstratto = new RibbonPanelSource();
                pnlSrcEstratto.Title = "Estratto di mappa";
                RibbonPanel pnlEstratto = new RibbonPanel();
                pnlEstratto.Source = pnlSrcEstratto;
                m_PregeoTab.Panels.Add(pnlEstratto);

                //button Guida
                m_btnGuida = new RibbonButton();
                m_btnGuida.Text = "Guida";
                m_btnGuida.ShowText = true;
                m_btnGuida.Size = RibbonItemSize.Large;
                m_btnGuida.LargeImage = LoadImagesProposta("ANGUIDE.png");
                m_btnGuida.CommandHandler = new Norrimex.RibbonCommands.GuidaCommand();
                m_btnGuida.Orientation = System.Windows.Controls.Orientation.Vertical;
                pnlSrcEstratto.Items.Add(m_btnGuida);

                pnlSrcEstratto.Items.Add(new RibbonSeparator());
                //button Estratto
                m_btnEstratto = new RibbonButton();
                m_btnEstratto.Text = "Estratto";
                m_btnEstratto.ShowText = true;
                m_btnEstratto.Size = RibbonItemSize.Large;
                m_btnEstratto.LargeImage = LoadImagesProposta("ESTRATTO.png");
                m_btnEstratto.CommandHandler = new Norrimex.RibbonCommands.EstrattoCommand();
                m_btnEstratto.Orientation = System.Windows.Controls.Orientation.Vertical;
                pnlSrcEstratto.Items.Add(m_btnEstratto);

                // Split button that shows its Current item. The dark and light entries each carry
                // a ChangeDrawColorCommand built with their own color.
                m_splitBtn = new RibbonSplitButton();
                m_splitBtn.Text = "Tema";
                m_splitBtn.ShowText = true;
                m_splitBtn.LargeImage = LoadImagesProposta("ESTRATTO_THEME.png");
                m_splitBtn.Size = RibbonItemSize.Large;
                m_splitBtn.Orientation = System.Windows.Controls.Orientation.Vertical;

                m_btnDark = new RibbonButton();
                m_btnDark.Text = "Tema\nScuro";
                m_btnDark.ShowText = true;
                // The dark theme color is given to the command as red, green and blue components;
                // the light entry below uses white.
                m_btnDark.CommandHandler = new Norrimex.RibbonCommands.ChangeDrawColorCommand(System.Drawing.Color.FromArgb(33, 40, 48));
                m_btnDark.LargeImage = LoadImagesProposta("ESTRATTO_THEME_S.png");
                m_btnDark.Size = RibbonItemSize.Large;
                m_btnDark.Orientation = System.Windows.Controls.Orientation.Vertical;

                m_btnLight = new RibbonButton();
                m_btnLight.Text = "Tema\nChiaro";
                m_btnLight.ShowText = true;
                m_btnLight.CommandHandler = new Norrimex.RibbonCommands.ChangeDrawColorCommand(System.Drawing.Color.White);
                m_btnLight.LargeImage = LoadImagesProposta("ESTRATTO_THEME_C.png");
                m_btnLight.Size = RibbonItemSize.Large;
                m_btnLight.Orientation = System.Windows.Controls.Orientation.Vertical;

                m_splitBtn.Items.Add(m_btnDark);
                m_splitBtn.Items.Add(new RibbonSeparator());
                m_splitBtn.Items.Add(m_btnLight);

                // Preferences are reached through dynamic, so the Display property chain is
                // resolved through COM at run time, and a missing member throws only when this
                // line runs.
                dynamic preferences = acadApp.Preferences;
                var backGroundColor = preferences.Display.GraphicsWinModelBackgrndColor;
                // Same comparison as UpdateThemeButton: 3156001 selects the dark entry and any
                // other value selects the light one.
                if (backGroundColor == 3156001)
                {
                    m_splitBtn.Current = m_btnDark;
                }
                else
                {
                    m_splitBtn.Current = m_btnLight;
                }
                pnlSrcEstratto.Items.Add(m_splitBtn);

                //button spegni/Accendi EDM
                m_toggleBtn = new RibbonToggleButton();
                m_toggleBtn.Text = "Spegni\nEDM";
                m_toggleBtn.ShowText = true;
                m_toggleBtn.Orientation = System.Windows.Controls.Orientation.Vertical;
                m_toggleBtn.Size = RibbonItemSize.Large;
                // The command receives the toggle itself rather than a state value.
                m_toggleBtn.CommandHandler = new Norrimex.RibbonCommands.EdmViewCommand(m_toggleBtn);
                m_toggleBtn.LargeImage = LoadImagesProposta("ESTRATTO_OFF.png");

                // Starts checked, which matches the "Spegni" caption and OFF image set above. The
                // handler is attached only after this assignment, so this initial state does not
                // pass through it.
                m_toggleBtn.CheckState = true;

                // Keeps caption and image in line with the check state. Checked shows "Spegni EDM"
                // with ESTRATTO_OFF.png, and unchecked shows "Accendi EDM" with ESTRATTO_ON.png.
                m_toggleBtn.CheckStateChanged += (s, e) =>
                {
                    if (m_toggleBtn.CheckState == true)
                    {
                        // Passa a OFF
                        m_toggleBtn.LargeImage = LoadImagesProposta("ESTRATTO_OFF.png");
                        m_toggleBtn.Text = "Spegni\nEDM";
                    }
                    else
                    {
                        // Passa a ON
                        m_toggleBtn.LargeImage = LoadImagesProposta("ESTRATTO_ON.png");
                        m_toggleBtn.Text = "Accendi\nEDM";
                    }
                };

                pnlSrcEstratto.Items.Add(m_toggleBtn);

                //Elimina Estratto
                m_btnEstrattoDelete = new RibbonButton();
                m_btnEstrattoDelete.Text = "Elimina\nEstratto";
                m_btnEstrattoDelete.ShowText = true;
                m_btnEstrattoDelete.Size = RibbonItemSize.Large;
                m_btnEstrattoDelete.LargeImage = LoadImagesProposta("ESTRATTO_DELETE.png");
                m_btnEstrattoDelete.CommandHandler = new Norrimex.RibbonCommands.EstrattoDeleteCommand();
                m_btnEstrattoDelete.Orientation = System.Windows.Controls.Orientation.Vertical;
                pnlSrcEstratto.Items.Add(m_btnEstrattoDelete);

                //btn Scala dinamica
                m_btnScalaDinamica = new RibbonButton();
                m_btnScalaDinamica.Text = "Scala\ndinamica";
                m_btnScalaDinamica.ShowText = true;
                m_btnScalaDinamica.Size = RibbonItemSize.Large;
                m_btnScalaDinamica.LargeImage = LoadImagesProposta("SCALA_DINAMICA.png");
                m_btnScalaDinamica.CommandHandler = new Norrimex.RibbonCommands.ScalaDinamicaCommand();
                m_btnScalaDinamica.Orientation = System.Windows.Controls.Orientation.Vertical;
                pnlSrcEstratto.Items.Add(m_btnScalaDinamica);

                //Sezione Orientamento
                RibbonPanelSource pnlSrcOrienta = new RibbonPanelSource();
                pnlSrcOrienta.Title = "Orientamento";
                RibbonPanel pnlOrienta = new RibbonPanel();
                pnlOrienta.Source = pnlSrcOrienta;
                m_PregeoTab.Panels.Add(pnlOrienta);

                //button Orienta
                m_btnOrienta = new RibbonButton();

                m_btnOrienta.Text = "Orienta";
                m_btnOrienta.ShowText = true;
                m_btnOrienta.Size = RibbonItemSize.Large;
                m_btnOrienta.LargeImage = LoadImagesProposta("ORIENTA.png");
                m_btnOrienta.CommandHandler = new Norrimex.RibbonCommands.OrientaCommand();
                m_btnOrienta.Orientation = System.Windows.Controls.Orientation.Vertical;
                pnlSrcOrienta.Items.Add(m_btnOrienta);

                //Sezione Adattamento
                RibbonPanelSource pnlSrcAdatta = new RibbonPanelSource();
                pnlSrcAdatta.Title = "Adattamento";
                RibbonPanel pnlAdatta = new RibbonPanel();
                pnlAdatta.Source = pnlSrcAdatta;
                m_PregeoTab.Panels.Add(pnlAdatta);

                // A single text box is passed to both AdattaCommand objects below and checked by
                // the handler further down, so both commands work with whatever text the handler
                // leaves in it. Value and TextValue both start at "0.2", matching lastValidScale.
                var txtScale = new RibbonTextBox
                {
                    Width = 40,
                    Value = "0.2",
                    TextValue = "0.2",
                    AcceptTextOnLostFocus = true
                };
                
                // The split button groups manual adaptation, automatic adaptation and proposal
                // deletion under one large button.
                m_splitAdatta = new RibbonSplitButton();
                m_splitAdatta.Text = "Adatta";
                m_splitAdatta.ShowText = true;
                m_splitAdatta.LargeImage = LoadImagesProposta("ADATTA.png");
                m_splitAdatta.Size = RibbonItemSize.Large;
                m_splitAdatta.Orientation = System.Windows.Controls.Orientation.Vertical;

                //Btn Adatta Automatico
                m_btnAdattaAuto = new RibbonButton();
                m_btnAdattaAuto.Text = "Adatta\nAutomatico";
                m_btnAdattaAuto.ShowText = true;
                // Automatic mode. The command receives the radius box itself, the same instance as
                // the manual command.
                m_btnAdattaAuto.CommandHandler = new Norrimex.RibbonCommands.AdattaCommand(RibbonCommands.AdattaType.Automatic, txtScale);
                m_btnAdattaAuto.LargeImage = LoadImagesProposta("ADATTA.png");
                m_btnAdattaAuto.Size = RibbonItemSize.Large;
                m_btnAdattaAuto.Orientation = System.Windows.Controls.Orientation.Vertical;

                //Btn elimina proposta
                m_btnEliminaProposta = new RibbonButton();
                m_btnEliminaProposta.Text = "Elimina\nProposta";
                m_btnEliminaProposta.ShowText = true;
                m_btnEliminaProposta.CommandHandler = new Norrimex.RibbonCommands.EliminaPropostaCommand();
                m_btnEliminaProposta.LargeImage = LoadImagesProposta("ESTRATTO_DELETE.png");
                m_btnEliminaProposta.Size = RibbonItemSize.Large;
                m_btnEliminaProposta.Orientation = System.Windows.Controls.Orientation.Vertical;

                //Btn Adatta Manuale
                m_btnManual = new RibbonButton();
                m_btnManual.Text = "Adatta";
                m_btnManual.ShowText = true;
                // Manual mode shares the same radius box as the automatic command.
                m_btnManual.CommandHandler = new Norrimex.RibbonCommands.AdattaCommand(RibbonCommands.AdattaType.Manual, txtScale);
                m_btnManual.LargeImage = LoadImagesProposta("ADATTA.png");
                m_btnManual.Size = RibbonItemSize.Large;
                m_btnManual.Orientation = System.Windows.Controls.Orientation.Vertical;

                // Drop-down order is manual, automatic, then delete proposal, with separators
                // between them.
                m_splitAdatta.Items.Add(m_btnManual);
                m_splitAdatta.Items.Add(new RibbonSeparator());
                m_splitAdatta.Items.Add(m_btnAdattaAuto);
                m_splitAdatta.Items.Add(new RibbonSeparator());
                m_splitAdatta.Items.Add(m_btnEliminaProposta);

                pnlSrcAdatta.Items.Add(m_splitAdatta);

                // Row panel that stacks the label above the radius box by means of a
                // RibbonRowBreak.
                var inputPanel = new RibbonRowPanel();

                var lblRaggio = new RibbonLabel
                {
                    Text = "Raggio adeguamento\nautomatico (max 2m)",
                    
                    
                };


                // Checks the radius on every TextValue change, keeping it a number no greater than
                // 2 and falling back to the last good text otherwise.
                txtScale.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == "TextValue")
                    {
                        // A comma becomes a dot only for parsing, so "0,5" parses as 0.5 under the
                        // invariant culture. The text kept in the box and in lastValidScale is
                        // still "0,5" as typed. A null TextValue is treated as empty.
                        string currentInput = (txtScale.TextValue ?? "").Replace(",", ".");

                        // Se il campo è vuoto, non fare nulla
                        if (string.IsNullOrWhiteSpace(currentInput)) return;

                        // Text that parses is either capped or stored. Since lastValidScale only
                        // ever holds parsable text, or "2", restoring it in the else branch also
                        // passes this test.
                        if (double.TryParse(currentInput, NumberStyles.Float, CultureInfo.InvariantCulture, out double valNum))
                        {
                            // Example: "3.7" parses to 3.7, which is above 2.0, so the box and
                            // lastValidScale both become "2". Exactly "2" is accepted as it is.
                            if (valNum > 2.0)
                            {
                                // Writing TextValue here changes the property again. If that
                                // re-enters this handler, "2" parses to 2.0, which is not above
                                // 2.0, so it is simply stored and the handler stops.
                                txtScale.TextValue = "2";
                                lastValidScale = "2";
                            }
                            else
                            {
                                // SALVATAGGIO: Se è valido, lo memorizziamo come l'ultimo buono
                                lastValidScale = txtScale.TextValue;
                            }
                        }
                        else
                        {
                            // Se è una lettera, torniamo all'ultimo buono salvato
                            txtScale.TextValue = lastValidScale;
                        }
                    }
                };



                // The label goes on the first row and the text box on the second.
                inputPanel.Items.Add(lblRaggio);
                inputPanel.Items.Add(new RibbonRowBreak());
                inputPanel.Items.Add(txtScale);

                // Add the container to the panel
                pnlSrcAdatta.Items.Add(inputPanel);

                //Frazionamento
                RibbonPanelSource pnlSrcFrazionamento = new RibbonPanelSource();
                // Frazionamento panel: two large buttons, a separator, a three-row group of
                // standard buttons, and then the particle list button.
                pnlSrcFrazionamento.Title = "Frazionamento";
                RibbonPanel pnlFrazionamento = new RibbonPanel();
                pnlFrazionamento.Source = pnlSrcFrazionamento;
                m_PregeoTab.Panels.Add(pnlFrazionamento);

                //Sub Alterna
                m_btnSubAlterna = new RibbonButton();
                m_btnSubAlterna.Text = "Fraziona Estratto\ntramite Rilievo";
                m_btnSubAlterna.ShowText = true;
                m_btnSubAlterna.Size = RibbonItemSize.Large;
                m_btnSubAlterna.LargeImage = LoadImagesProposta("FRAZIONAMENTO.png");
                m_btnSubAlterna.CommandHandler = new Norrimex.RibbonCommands.SubalternaCommand();
                m_btnSubAlterna.Orientation = System.Windows.Controls.Orientation.Vertical;
                pnlSrcFrazionamento.Items.Add(m_btnSubAlterna);

                //Button Aggiorna Codice 32
                m_btnAggiornaCod32 = new RibbonButton();
                m_btnAggiornaCod32.Text = "Aggiorna\ncodice Particella";
                m_btnAggiornaCod32.ShowText = true;
                m_btnAggiornaCod32.Size = RibbonItemSize.Large;
                m_btnAggiornaCod32.LargeImage = LoadImagesProposta("CAMBIA_COD_P.png");
                m_btnAggiornaCod32.CommandHandler = new Norrimex.RibbonCommands.AggiornaCodiceCommand();
                m_btnAggiornaCod32.Orientation = System.Windows.Controls.Orientation.Vertical;
                pnlSrcFrazionamento.Items.Add(m_btnAggiornaCod32);

                //Panel Accorpa-Annetti-Fabbricato
                var inputPanelFrazionamento = new RibbonRowPanel();

                // Accorpa goes into the row group, which is added to the panel later, so on screen
                // it appears after the separator.
                m_btnAccorpa = new RibbonButton();
                m_btnAccorpa.Text = "Accorpa Particelle";
                m_btnAccorpa.ShowText = true;
                m_btnAccorpa.Size = RibbonItemSize.Standard;
                m_btnAccorpa.Image = LoadImagesProposta("ACCORPA.png");
                m_btnAccorpa.CommandHandler = new Norrimex.RibbonCommands.AccorpaCommand();
                m_btnAccorpa.Orientation = System.Windows.Controls.Orientation.Horizontal;
                inputPanelFrazionamento.Items.Add(m_btnAccorpa);

                // This separator is added to the panel now, but the row group is added only after
                // Fabbricato and Annetti are built. The panel order is therefore Fraziona
                // Estratto, Aggiorna codice, separator, row group, Elenco Particelle.
                pnlSrcFrazionamento.Items.Add(new RibbonSeparator());
                
                m_btnFabbricato = new RibbonButton();
                m_btnFabbricato.Text = "Inserisci Fabbricato-Particella";
                m_btnFabbricato.ShowText = true;
                m_btnFabbricato.Size = RibbonItemSize.Standard;
                m_btnFabbricato.Image = LoadImagesProposta("FABBRICATO.png");
                m_btnFabbricato.CommandHandler = new Norrimex.RibbonCommands.FabbricatoCommand();
                m_btnFabbricato.Orientation = System.Windows.Controls.Orientation.Horizontal;

                m_btnAnnetti = new RibbonButton();
                m_btnAnnetti.Text = "Annetti Fabbricato-Particella a Particella";
                m_btnAnnetti.ShowText = true;
                m_btnAnnetti.Size = RibbonItemSize.Standard;
                m_btnAnnetti.Image = LoadImagesProposta("ANNETTI.png");
                m_btnAnnetti.CommandHandler = new Norrimex.RibbonCommands.AnnettiCommand();
                m_btnAnnetti.Orientation = System.Windows.Controls.Orientation.Horizontal;

                // Row breaks place Accorpa, Fabbricato and Annetti on three separate rows. These
                // Standard-size buttons use Image rather than LargeImage.
                inputPanelFrazionamento.Items.Add(new RibbonRowBreak());

                inputPanelFrazionamento.Items.Add(m_btnFabbricato);
                inputPanelFrazionamento.Items.Add(new RibbonRowBreak());
                inputPanelFrazionamento.Items.Add(m_btnAnnetti);

                pnlSrcFrazionamento.Items.Add(inputPanelFrazionamento);

                //Button Elenco Particelle

                m_btnElencoParticelle = new RibbonButton();
                m_btnElencoParticelle.Text = "Elenco\nParticelle";
                m_btnElencoParticelle.ShowText = true;
                m_btnElencoParticelle.Size = RibbonItemSize.Large;
                m_btnElencoParticelle.LargeImage = LoadImagesProposta("table.png");
                m_btnElencoParticelle.CommandHandler = new Norrimex.RibbonCommands.ElencoParticelleCommand();
                m_btnElencoParticelle.Orientation = System.Windows.Controls.Orientation.Vertical;
                pnlSrcFrazionamento.Items.Add(m_btnElencoParticelle);

                //Fine Frazionamento

                //Sezione Relazione Tecnica
                RibbonPanelSource pnlSrcModello = new RibbonPanelSource();
                // An empty title gives this panel no caption. The Elabora panel below does the
                // same.
                pnlSrcModello.Title = "";
                RibbonPanel pnlModello = new RibbonPanel();
                pnlModello.Source = pnlSrcModello;
                m_PregeoTab.Panels.Add(pnlModello);

                //button Crea Modello Censuario
                m_btnModCensuario = new RibbonButton();

                m_btnModCensuario.Text = "Crea\nModello Censuario";
                m_btnModCensuario.ShowText = true;
                m_btnModCensuario.Size = RibbonItemSize.Large;
                m_btnModCensuario.LargeImage = LoadImagesProposta("MOD_CENSUARIO.png");
                m_btnModCensuario.CommandHandler = new Norrimex.RibbonCommands.ModCensuarioCommand();
                m_btnModCensuario.Orientation = System.Windows.Controls.Orientation.Vertical;
                pnlSrcModello.Items.Add(m_btnModCensuario);

                //button Relazione Tecnica
                m_btnRelazioneTecnica = new RibbonButton();

                m_btnRelazioneTecnica.Text = "Relazione\nTecnica";
                m_btnRelazioneTecnica.ShowText = true;
                m_btnRelazioneTecnica.Size = RibbonItemSize.Large;
                m_btnRelazioneTecnica.LargeImage = LoadImagesProposta("RELAZIONE_TECNICA.png");
                m_btnRelazioneTecnica.CommandHandler = new Norrimex.RibbonCommands.RelazioneTecnicaCommand();
                m_btnRelazioneTecnica.Orientation = System.Windows.Controls.Orientation.Vertical;
                pnlSrcModello.Items.Add(m_btnRelazioneTecnica);


                //Sezione Elabora
                RibbonPanelSource pnlSrcElabora = new RibbonPanelSource();
                pnlSrcElabora.Title = "";
                RibbonPanel pnlElabora = new RibbonPanel();
                pnlElabora.Source = pnlSrcElabora;
                m_PregeoTab.Panels.Add(pnlElabora);

                //button Elabora
                m_btnElabora = new RibbonButton();

                m_btnElabora.Text = "Elaborazione\ndei dati";
                m_btnElabora.ShowText = true;
                m_btnElabora.Size = RibbonItemSize.Large;
                m_btnElabora.LargeImage = LoadImagesProposta("ELABORA.png");
                m_btnElabora.CommandHandler = new Norrimex.RibbonCommands.ElaboraCommand();
                m_btnElabora.Orientation = System.Windows.Controls.Orientation.Vertical;
                pnlSrcElabora.Items.Add(m_btnElabora);
            }
        }

        /// <summary>
        /// Runs when the tab is activated and passes this tab's help page address to
        /// Program.AttivaDocsDaRibbon.
        /// </summary>
        private void PregeoTab_Activated(object sender, EventArgs e)
        {
            Program.AttivaDocsDaRibbon("https://docs.example/Analist/Cadastral/it/load-emp.html");
        }

    }//fine classe

}
