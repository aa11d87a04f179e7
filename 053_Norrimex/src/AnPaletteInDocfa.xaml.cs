/*
 * Implements a palette control whose clickable elements forward to the application. Three of them
 * open views through Program.ViewLibretto, ViewProposta and ViewInfo. Most of the others send a
 * fixed command string to Program.PromptMng.SendCommand, and one image collapses or shows the
 * m_pnlDrawPoligoni panel. No handler keeps any state of its own; the panel's visibility is the
 * only thing toggled here.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Norrimex
{
  /// <summary>
  /// Interaction logic for AnPaletteInDocfa.xaml
  /// </summary>
  public partial class AnPaletteInDocfa : UserControl
  {
    public AnPaletteInDocfa()
    {
      InitializeComponent();
    }

    private void m_linkPaletteProposta_MouseDown(object sender, MouseButtonEventArgs e)
    {

    }

    /// <summary>
    /// Every handler reacts to MouseDown, so any mouse button, not only the left one, triggers the
    /// action.
    /// </summary>
    private void TextBlock_MouseDown(object sender, MouseButtonEventArgs e)
    {
      Program.ViewLibretto();
    }

    private void m_linkProposta_MouseDown(object sender, MouseButtonEventArgs e)
    {
      Program.ViewProposta();
    }

    private void m_linkInfo_MouseDown(object sender, MouseButtonEventArgs e)
    {
      Program.ViewInfo();
    }

    /// <summary>
    /// The test is against Collapsed, so a Hidden panel is treated as shown and gets collapsed. The
    /// arrow image shows go_down while the panel is collapsed and go_up while it is visible. A new
    /// BitmapImage is created on every click.
    /// </summary>
    private void m_imgVisualizza_MouseDown(object sender, MouseButtonEventArgs e)
    {
      if (m_pnlDrawPoligoni.Visibility != Visibility.Collapsed)
      {
        m_imgVisualizza.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/Norrimex;component/Images/go_down.png", UriKind.Relative));
        m_pnlDrawPoligoni.Visibility = System.Windows.Visibility.Collapsed;
      }
      else
      {
        m_imgVisualizza.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/Norrimex;component/Images/go_up.png", UriKind.Relative));
        m_pnlDrawPoligoni.Visibility = System.Windows.Visibility.Visible;
      }
    }

    /// <summary>
    /// Each command is sent exactly as written, including its trailing space. Some strings start
    /// with an underscore and others do not, so keep each one character for character when editing.
    /// </summary>
    private void m_linkSelectFolder_MouseDown(object sender, MouseButtonEventArgs e)
    {
      Program.PromptMng.SendCommand("_DC_SELFOLDER ");
    }

    private void m_linkInsertCartiglio_MouseDown(object sender, MouseButtonEventArgs e)
    {
      Program.PromptMng.SendCommand("_DC_B1 ");
    }

    private void m_linkSupUtile_MouseDown(object sender, MouseButtonEventArgs e)
    {
      Program.PromptMng.SendCommand("_DC_B2 ");
    }

    private void m_linkNavigaImm_MouseDown(object sender, MouseButtonEventArgs e)
    {
      Program.PromptMng.SendCommand("_DC_B3 ");
    }

    private void m_linkInfoVani_MouseDown(object sender, MouseButtonEventArgs e)
    {
      Program.PromptMng.SendCommand("DC_VANI ");
    }

    private void m_linkExport_MouseDown(object sender, MouseButtonEventArgs e)
    {
      Program.PromptMng.SendCommand("DC_CD ");
    }

    private void m_linkDatiMetrici_MouseDown(object sender, MouseButtonEventArgs e)
    {
      Program.PromptMng.SendCommand("DC_B4 ");
    }

    /// <summary>
    /// The polygon links differ only in the suffix after DC_CP_. Adding another one means adding a
    /// handler with its own string here and wiring it in the XAML.
    /// </summary>
    private void m_linkPoligonoA_MouseDown(object sender, MouseButtonEventArgs e)
    {
      Program.PromptMng.SendCommand("DC_CP_A ");
    }

    private void m_linkPoligonoA1_MouseDown(object sender, MouseButtonEventArgs e)
    {
      Program.PromptMng.SendCommand("DC_CP_A1 ");
    }

    private void m_linkPoligonoA2_MouseDown(object sender, MouseButtonEventArgs e)
    {
      Program.PromptMng.SendCommand("DC_CP_A2 ");
    }

    private void m_linkPoligonoB_MouseDown(object sender, MouseButtonEventArgs e)
    {
      Program.PromptMng.SendCommand("DC_CP_B ");
    }

    private void m_linkPoligonoC_MouseDown(object sender, MouseButtonEventArgs e)
    {
      Program.PromptMng.SendCommand("DC_CP_C ");
    }

    private void m_linkPoligonoD_MouseDown(object sender, MouseButtonEventArgs e)
    {
      Program.PromptMng.SendCommand("DC_CP_D ");
    }

    private void m_linkPoligonoE_MouseDown(object sender, MouseButtonEventArgs e)
    {
      Program.PromptMng.SendCommand("DC_CP_E ");
    }

    private void m_linkPoligonoF_MouseDown(object sender, MouseButtonEventArgs e)
    {
      Program.PromptMng.SendCommand("DC_CP_F ");
    }

    private void m_linkPoligonoG_MouseDown(object sender, MouseButtonEventArgs e)
    {
      Program.PromptMng.SendCommand("DC_CP_G ");
    }

  }
}
