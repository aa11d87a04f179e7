/*
 * Dialog that asks either for a starting point number or, in print mode, for a Libretto name. On
 * OK it stores a valid entry in PointName or LibrettoName and closes with DialogResult true;
 * Cancel closes with false.
 */
using System.Windows;
using System.Windows.Controls;

namespace Norrimex
{
  ///<summary>
  ///DialogRenames - finestra di dialogo di ridenominazione
  ///</summary>
  public partial class AnRenamePointsDlg : Window
  {
    bool m_bIsPrint;
    public int PointName;
    public string LibrettoName;

    public AnRenamePointsDlg(string csPointName, bool bIsPrint)
    {
      InitializeComponent();
      m_txtPointName.Text = csPointName;
      // Print mode relabels the window, the label and the OK button; the text box shows the passed
      // value in both modes.
      if (bIsPrint)
      {
        m_bIsPrint = true;
        this.Title = "Nome Libretto";
        m_lblName.Content = "Libretto";
        m_btnOk.Content = "Stampa";
      }
    }

    private void m_btnCancel_Click(object sender, RoutedEventArgs e)
    {
      this.DialogResult = false;
      this.Close();
    }

    private void m_btnOk_Click(object sender, RoutedEventArgs e)
    {
      if (m_bIsPrint)
      {
        LibrettoName = m_txtPointName.Text;
        if (string.IsNullOrEmpty(LibrettoName))
        {
          Program.MessageBox("Attenzione il campo Libretto è obbligatorio.");
          return;
        }
      }
      else
      {
        // The text is truncated to an int, so "12.9" gives 12; a result of 0 counts as invalid and
        // keeps the dialog open.
        PointName = (int)AnUtility.ConvertToDouble(m_txtPointName.Text);
        if (PointName == 0)
        {
          Program.MessageBox("Attenzione il campo Da Numero è errato.");
          return;
        }
      }
      this.DialogResult = true;
      this.Close();
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      // Selecting the prefilled text lets the first keystroke replace it.
      m_txtPointName.Focus();
      m_txtPointName.SelectAll();
    }
  }
}
