/*
 * Offers the schema names MAPPALE, FRAZIONAMENTO and AUSILIARIO that are not already in the list
 * passed to the constructor, and lets the user pick one. OK stores the chosen AnData in
 * m_cSchemaSel and closes with DialogResult true. Cancel closes with false and leaves it null.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Norrimex
{
  /// <summary>
  /// Interaction logic for AnModInsertDlg.xaml
  /// </summary>
  public partial class AnSchemaInsertDlg : Window
  {
    public AnData m_cSchemaSel = null;

    public AnSchemaInsertDlg(List<AnData> cSchemasList)
    {
      InitializeComponent();

      bool bExMappale = false;
      bool bExFraz = false;
      bool bExTipi = false;

      foreach(AnData cData in cSchemasList)
      {
        if(cData.Name == "MAPPALE")
        {
          bExMappale = true;
          continue;
        }

        if(cData.Name == "FRAZIONAMENTO")
        {
          bExFraz = true;
          continue;
        }

        if(cData.Name == "AUSILIARIO")
        {
          bExTipi = true;
          continue;
        }
      }
      
      List<AnData> cList = new List<AnData>();

      if(!bExMappale)
        cList.Add(new AnData("MAPPALE", "MAPPALE"));

      if(!bExFraz)
        cList.Add(new AnData("FRAZIONAMENTO", "FRAZIONAMENTO"));

      if(!bExTipi)
        cList.Add(new AnData("AUSILIARIO", "AUSILIARIO"));

      // When all three names already exist, the constructor returns before binding the combo box,
      // so it stays empty and OK then sets m_cSchemaSel to null.
      if(cList.Count == 0)
        return;

      m_cmbSchema.DisplayMemberPath = "Name";
      m_cmbSchema.ItemsSource = cList;
      m_cmbSchema.SelectedIndex = 0;
    }

    private void m_btnOk_Click_1(object sender, RoutedEventArgs e)
    {
      // The "as" cast yields null when nothing is selected, so callers must check m_cSchemaSel
      // even after a true DialogResult.
      m_cSchemaSel = m_cmbSchema.SelectedItem as AnData;
      DialogResult = true;
      Close();
    }

    private void m_btnCancel_Click_1(object sender, RoutedEventArgs e)
    {
      DialogResult = false;
      Close();
    }

  }
}
