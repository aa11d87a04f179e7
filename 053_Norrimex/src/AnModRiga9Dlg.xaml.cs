/*
 * Edits an AnRiga9 in a modal window. The constructor copies its fields into text boxes and into
 * two combo boxes bound to Program.TipoAggiornamenti and Program.TipoAttiAggiornamento. OK
 * validates and normalizes the input, then writes it back through SetRiga9 on the instance the
 * caller passed, so the caller's object changes only on OK. Choosing an update type with a
 * non-empty value disables the act-type box, and the schema button fills one box or the other from
 * AnPropTipogiaDlg.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Norrimex.Properties;

namespace Norrimex
{
  /// <summary>
  /// Interaction logic for AnModRiga9Dlg.xaml
  /// </summary>
  public partial class AnRiga9Dlg : Window
  {
    /// <summary>
    /// The same object the caller passed in; it is read in the constructor and written only by the
    /// OK handler.
    /// </summary>
    private AnRiga9 m_cRiga9;
    private System.Windows.Data.CollectionView m_cTipoAgg;
    private System.Windows.Data.CollectionView m_cElTipoAttiAgg;

    public AnRiga9Dlg(ref AnRiga9 cRiga9)
    {
      InitializeComponent();

      m_cRiga9 = cRiga9;
      m_txtQuota.Text = cRiga9.Quota;
      m_txtEstMedia.Text = cRiga9.EstMedia;
      m_txtNota.Text = cRiga9.Note;
      m_cmbPrecAng.Text = cRiga9.PrecAng;
      m_cmbPrecLine.Text = cRiga9.PrecLin;

      m_cTipoAgg = new System.Windows.Data.CollectionView(Program.TipoAggiornamenti);
      m_cmbTipoAgg.ItemsSource = m_cTipoAgg;
      m_cmbTipoAgg.SelectedValue = cRiga9.TipoAgg;

      m_cElTipoAttiAgg = new System.Windows.Data.CollectionView(Program.TipoAttiAggiornamento);
      m_cmbTipoAttAgg.ItemsSource = m_cElTipoAttiAgg;

      // An empty act type leaves the act-type combo with no selection instead of assigning an
      // empty value.
      if(!string.IsNullOrEmpty(cRiga9.TipoAttoAgg))
        m_cmbTipoAttAgg.SelectedValue = cRiga9.TipoAttoAgg;
    }

    private void m_btnOk_Click(object sender, RoutedEventArgs e)
    {
      string csQuota = m_txtQuota.Text;
      string csPrecLin = m_cmbPrecLine.Text;
      string csPrecAng = m_cmbPrecAng.Text;
      string csEstMedia = m_txtEstMedia.Text;
      // With no update type selected in m_cmbTipoAgg the value is taken as empty, so the act type
      // decides below.
      string csTipoAgg = "";

      if(m_cmbTipoAgg.SelectedValue != null)
        csTipoAgg = m_cmbTipoAgg.SelectedValue.ToString();
      string csTipoAttoAgg = "";

      if(m_cmbTipoAttAgg.SelectedValue != null)
        csTipoAttoAgg = m_cmbTipoAttAgg.SelectedValue.ToString();

      string csNote = m_txtNota.Text;

      // An empty quota is stored as the placeholder "***", whereas an empty average extension
      // blocks saving.
      if(string.IsNullOrEmpty(csQuota))
        csQuota = "***";

      if(string.IsNullOrEmpty(csEstMedia))
      {
        Program.MessageBox("Attenzione! Il campo Est Media è obbligatorio.");
        return;
      }

      // The act type's value becomes the update type, and its displayed text goes into TipoAttoAgg
      // as "DettaglioTipoAgg=<text>". For example, a value "1605" collapses to "16". A value
      // starting with neither 16 nor 13 is kept whole.
      if(string.IsNullOrEmpty(csTipoAgg))
      {
        if(string.IsNullOrEmpty(csTipoAttoAgg))
        {
          Program.MessageBox("Attenzione! Selezionare la tipologia dell'Atto d'aggiornamento.");
          return;
        }

        csTipoAgg = csTipoAttoAgg;
        csTipoAttoAgg = "DettaglioTipoAgg=" + m_cmbTipoAttAgg.Text;

        if(csTipoAgg.StartsWith("16"))
          csTipoAgg = "16";
        else if(csTipoAgg.StartsWith("13"))
          csTipoAgg = "13";
      }

      // Keeps the row's existing version and falls back to a fixed string only when it is empty.
      string csVer = m_cRiga9.Version;

      if(string.IsNullOrEmpty(csVer))
        csVer = "10.00-G,APAG 1.13";

      // Every "Nota:" is removed and leading white space trimmed (an empty char array makes
      // TrimStart trim white space), then one "Nota: " prefix is added. As a result, "Nota: abc"
      // saved again stays "Nota: abc" instead of stacking prefixes.
      csNote = csNote.Replace("Nota:", ""); //elimino
      csNote = csNote.TrimStart(new char[0]); //spazio
      csNote = "Nota: " + csNote;

      m_cRiga9.SetRiga9(csQuota, csPrecLin, csPrecAng, csEstMedia, csVer,
                        csTipoAgg, csTipoAttoAgg, csNote);

      DialogResult = true;
      Close();
    }

    private void m_btnCancel_Click(object sender, RoutedEventArgs e)
    {
      DialogResult = false;
      Close();
    }

    /// <summary>
    /// An update type whose value is empty re-enables the act-type combo. Any other value clears
    /// and disables it, so at OK time at most one of the two combos carries the choice.
    /// </summary>
    private void m_cmbTipoAgg_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      if(m_cmbTipoAgg.SelectedIndex == -1)
        return;

      AnData cData = m_cmbTipoAgg.SelectedItem as AnData;
      string csValue = cData.Value.ToString();

      if(string.IsNullOrEmpty(csValue))
        m_cmbTipoAttAgg.IsEnabled = true;
      else
      {
        m_cmbTipoAttAgg.SelectedIndex = -1;
        m_cmbTipoAttAgg.IsEnabled = false;
      }
    }


    private void m_cmbTipoAttAgg_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
    }



    /// <summary>
    /// A selected act type takes precedence as the seed for AnPropTipogiaDlg. On confirmation, the
    /// returned TipologiaSel value goes into the combo that was used, and the update-type side is
    /// cleared or the act-type side disabled accordingly.
    /// </summary>
    private void m_btnSelSchema_Click(object sender, RoutedEventArgs e)
    {
      AnData cTipoAgg = m_cmbTipoAgg.SelectedItem as AnData;
      bool bIsTipoAtto = false;

      if(m_cmbTipoAttAgg.SelectedValue != null)
      {
        bIsTipoAtto = true;
        cTipoAgg = m_cmbTipoAttAgg.SelectedItem as AnData;
      }

      AnPropTipogiaDlg cDlg = new AnPropTipogiaDlg(bIsTipoAtto, cTipoAgg);

      if(!Program.ShowDialog(cDlg))
        return;

      if(!bIsTipoAtto)
      {
        m_cmbTipoAgg.SelectedValue = cDlg.TipologiaSel.Value.ToString();
        m_cmbTipoAttAgg.SelectedIndex = -1;
        m_cmbTipoAttAgg.IsEnabled = false;
      }
      else
      {
        m_cmbTipoAgg.SelectedValue = "";
        m_cmbTipoAttAgg.SelectedValue = cDlg.TipologiaSel.Value.ToString();
      }

    }

    /// <summary>
    /// Math.Round with zero digits rounds half to even. For example, 123.6 shows "124" and 122.5
    /// shows "122".
    /// </summary>
    private void m_btnCalcolaEstMedia_Click(object sender, RoutedEventArgs e)
    {
      double dEstMedia = Program.EngineMng.GetEstMedia();
      m_txtEstMedia.Text = Math.Round(dEstMedia, 0).ToString();
    }

  }
}
