/*
 * The main palette of the program. InitializeControls reads the libretto and the station data from
 * Program.EngineMng, passes them to the measure and libretto subpanels, and then ticks each
 * visibility check box. Header images collapse or expand three panels and swap the arrow icon.
 * Each visibility check box passes its state to an AnDrawMng layer method, but only once
 * m_bIsInitialize is true, and only the fiducial handler sets that flag. Menu links open other
 * palettes through Program, and leaving the control returns focus to the active document.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;

using AnJobs;

namespace Norrimex
  {
  public partial class AnPaletteMainWpf : UserControl
    {

    public AnPaletteMainWpf()
      {
      InitializeComponent();
      }

    /// <summary>
    /// Starts false. The first Checked event on the fiducial box sets it to true and is otherwise
    /// ignored. Until that happens, the other Checked handlers return without changing any layer.
    /// </summary>
    private bool m_bIsInitialize;

    /// <summary>
    /// Inizializzazione dei controlli
    /// </summary>
    internal void InitializeControls()
      {

      // Without an engine, the panels and check boxes are left untouched.
      if (Program.EngineMng == null)
        return;

      // Inizializza libretto
      List<AnObject> cLibrettoSolution;
      // The libretto list is loaded first because it is an input to GetStationsList. That call's
      // error output feeds the measure panel, and the libretto list feeds the libretto panel.
      Program.EngineMng.GetLibretto(out cLibrettoSolution);

      // Inizializzia Stazioni
      List<AnData> cSolutionError;
      Program.EngineMng.GetStationsList(cLibrettoSolution, out cSolutionError);
      // Inizializza gestione Misure
      m_pnlMisura.InitializeControls(cSolutionError);

      m_pnlLibretto.InitializeControls(cLibrettoSolution);

      // Imposta visualizzazione
      if (!(bool)m_ckPuntiView.IsChecked)
        m_ckPuntiView.IsChecked = true;
      if (!(bool)m_ckStazioniView.IsChecked)
        m_ckStazioniView.IsChecked = true;
      if (!(bool)m_ckFidView.IsChecked)
        m_ckFidView.IsChecked = true;
      if (!(bool)m_ckContorniView.IsChecked)
        m_ckContorniView.IsChecked = true;
      if (!(bool)m_ckQuoteView.IsChecked)
        m_ckQuoteView.IsChecked = true;
      if (!(bool)m_ckCollStationView.IsChecked)
        m_ckCollStationView.IsChecked = true;
      }

    #region Pannelli MISURA

    /// <summary>
    /// Comprime espande la gestione misura
    /// </summary>
    private void m_imgMisura_MouseDown(object sender, MouseButtonEventArgs e)
      {
      // A visible panel collapses and gets the down arrow. Any other state makes it visible with
      // the up arrow. The image paths are pack URIs resolved inside the Norrimex assembly.
      if (m_pnlMisuraMng.Visibility == Visibility.Visible)
        {
        m_imgMisura.Source = new BitmapImage(new Uri("/Norrimex;component/Images/go_down.png", UriKind.Relative));
        m_pnlMisuraMng.Visibility = Visibility.Collapsed;
        }
      else
        {
        // Apro la gestione misura
        m_imgMisura.Source = new BitmapImage(new Uri("/Norrimex;component/Images/go_up.png", UriKind.Relative));
        m_pnlMisuraMng.Visibility = Visibility.Visible;
        }
      }
    #endregion

    #region Pannelli LIBRETTO
    /// <summary>
    /// Espande o comprime il pannello del libretto
    /// </summary>
    private void m_imgLib_MouseDown(object sender, MouseButtonEventArgs e)
      {
      // Same toggle as the measure panel, applied to the libretto panel.
      if (m_pnlLibretto.Visibility == Visibility.Visible)
        {
        m_imgLib.Source = new BitmapImage(new Uri("/Norrimex;component/Images/go_down.png", UriKind.Relative));
        m_pnlLibretto.Visibility = Visibility.Collapsed;
        }
      else
        {
        m_imgLib.Source = new BitmapImage(new Uri("/Norrimex;component/Images/go_up.png", UriKind.Relative));
        m_pnlLibretto.Visibility = Visibility.Visible;
        }
      }
    #endregion

    #region Gestione Visualizzazione

    /// <summary>
    /// Apre o chiude il pannello di visualizzazione
    /// </summary>
    private void m_linkVisualizza_MouseDown(object sender, MouseButtonEventArgs e)
      {
      // Same toggle again, applied to the visibility options panel.
      if (m_pnlVisualizza.Visibility == Visibility.Visible)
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

    /// <summary>
    /// Visuliazza i punti
    /// </summary>
    private void m_ckPuntiView_Checked(object sender, RoutedEventArgs e)
      {
      // Skipped until the fiducial box has handled its first Checked event.
      if (!m_bIsInitialize)
        return;

      bool bVisible = (bool)m_ckPuntiView.IsChecked;

      // Each layer call receives the box state followed by true.
      AnDrawMng.LayersLibrettoPuntiView(bVisible, true);
      }

    /// <summary>
    /// Visualizza i fiduciali
    /// </summary>
    private void m_ckFidView_Checked(object sender, RoutedEventArgs e)
      {
      // The first Checked event of this box only sets the shared flag, so the fiducial layer is
      // not changed on that occasion. Every later event applies the state.
      if (!m_bIsInitialize)
        {
        m_bIsInitialize = true;
        return;
        }
      bool bVisible = (bool)m_ckFidView.IsChecked;

      AnDrawMng.LayersLibrettoFiducialiView(bVisible, true);
      }

    /// <summary>
    /// Visualizza Le quote
    /// </summary>
    private void m_ckQuoteView_Checked(object sender, RoutedEventArgs e)
      {
      if (!m_bIsInitialize)
        return;

      bool bVisible = (bool)m_ckQuoteView.IsChecked;

      AnDrawMng.LayersLibrettoQuoteView(bVisible, true);
      }

    /// <summary>
    /// Visualizza i contorni
    /// </summary>
    private void m_ckContorniView_Checked(object sender, RoutedEventArgs e)
      {
      if (!m_bIsInitialize)
        return;

      bool bVisible = (bool)m_ckContorniView.IsChecked;

      AnDrawMng.LayersLibrettoContorniView(bVisible, true);
      }

    /// <summary>
    /// Visualizza le stazioni
    /// </summary>
    private void m_ckStazioniView_Checked(object sender, RoutedEventArgs e)
      {
      if (!m_bIsInitialize)
        return;

      bool bVisible = (bool)m_ckStazioniView.IsChecked;
      AnDrawMng.LayersLibrettoStazioniView(bVisible, true);
      }

    /// <summary>
    /// Visualizza le collimazioni da stazione
    /// </summary>
    private void m_ckCollStationView_Checked(object sender, RoutedEventArgs e)
      {
      if (!m_bIsInitialize)
        return;

      bool bVisible = (bool)m_ckCollStationView.IsChecked;
      AnDrawMng.LayersLibrettoCollStationView(bVisible, true);
      }

    #endregion

    #region Menù Principale

    /// <summary>
    /// Chiamata all'apertura del libretto
    /// </summary>
    private void m_linkPaletteLibretto_MouseDown(object sender, MouseButtonEventArgs e)
      {
      // Each menu link only delegates to Program to open the matching palette.
      Program.ViewLibretto();
      }

    /// <summary>
    /// Apre la palette per la proposta dei punti da misurare
    /// </summary>
    private void m_linkPaletteProposta_MouseDown(object sender, MouseButtonEventArgs e)
      {
      Program.ViewProposta();
      }

    /// <summary>
    /// Apre la palette per la visualizzazione di proprietà
    /// </summary>
    private void m_linkPaletteInfo_MouseDown(object sender, MouseButtonEventArgs e)
      {
      Program.ViewInfo();
      }

    /// <summary>
    /// Apre la palette di accesso al web docfa
    /// </summary>
    private void m_linkPaletteInDocfa_MouseDown(object sender, MouseButtonEventArgs e)
      {
      Program.ViewInDocfa();
      }

    #endregion

    
    private void UserControl_MouseLeave(object sender, MouseEventArgs e)
      {
      // Leaving the palette hands keyboard focus back to the active drawing document.
      Program.PromptMng.SetFocusToActiveDocument();
      }
    }
  }
