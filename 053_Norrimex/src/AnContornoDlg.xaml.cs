/*
 * A WPF dialog that builds a new contour or edits an existing one from a list of vertex points.
 * The caller passes a polygon, a point collection that the grid shows directly, and optional area
 * and perimeter values. Points are added either one at a time from the name box or in a loop
 * through AnMenuController.SelectPointName, and each new point takes the colour and style
 * currently chosen in the combo boxes. On OK, if there is at least one point, Program.EngineMng
 * modifies the given polygon or inserts a new contour, then the controls are reinitialised and the
 * window closes.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

using AnJobs;

namespace Norrimex
  {
  /// <summary>
  /// Interaction logic for AnContornoDlg.xaml
  /// </summary>
  public partial class AnContornoDlg : Window
    {
    #region Construction Destruction
    /// <summary>
    /// The collection is kept by reference and bound as the grid source, so every point added here
    /// is also added to the caller's collection object.
    /// </summary>
    public AnContornoDlg(AnPolygon cPoly ,ref ObservableCollection<AnGlobalPoint> cPointsList , double dArea , double dPerimetro ,  bool bIsNew)
      {
      InitializeComponent();

      m_cPoly = cPoly;

      m_bIsNew = bIsNew;
      m_cPointsList = cPointsList;
      m_dgPoints.ItemsSource = m_cPointsList;

      // A zero value leaves the box with its XAML text. Other values are shown with three
      // decimals, so 12.3456 appears as "12.346".
      if (dArea != 0)
        m_txtArea.Text = dArea.ToString("f3");
      if (dPerimetro != 0)
        m_txtPerimetro.Text = dPerimetro.ToString("f3");
      }
    #endregion

    #region Var Declaration

    /// <summary>
    /// Set this before the window loads to prefill the name box. After OK it holds the name that
    /// was typed.
    /// </summary>
    public string Commento
        {
      get { return m_csName; }
      set { m_csName = value; }
       }

    private string  m_csName="";
    private ObservableCollection<AnGlobalPoint> m_cPointsList;

    /// <summary>
    /// These defaults apply to every point added until a combo box selection replaces them.
    /// </summary>
    private string m_csStyleDefault = "C";
    private string m_csColorDefault = "N";
    private bool   m_bIsNew;

    private AnPolygon m_cPoly = null;

    #endregion

    #region Gestori Dialog
    private void Window_Loaded(object sender, RoutedEventArgs e)
      {
      // The copy happens on Loaded rather than in the constructor, so a Commento assigned after
      // construction is still shown.
      m_txtName.Text = m_csName;
      }

    private void m_btnCancel_Click(object sender, RoutedEventArgs e)
      {
      Close();
      }

    private void m_btnOk_Click(object sender, RoutedEventArgs e)
      {
      m_csName = m_txtName.Text ;
      // With no points the dialog stays open and nothing is saved, but the typed name has already
      // been stored in Commento.
      if (m_cPointsList.Count == 0)
        {
        Program.MessageBox("Attenzione selezionare almeno un punto.");
        return;
        }

      DrawContorno();
      // Esce dalla dialog
      Program.InitializeControls();
      Close();
      }

    private void DrawContorno()
      {
      // In edit mode the polygon passed in is updated. In new mode the inserted polygon is kept
      // and the flag is cleared, so a repeated call modifies that contour instead of inserting a
      // second one.
      if (m_bIsNew == false)
        {
        Program.EngineMng.ModifyContorno(m_cPoly, m_csName, m_cPointsList);
        return;
        }
      
      // Disabilita la modifica
      m_bIsNew = false;
      m_cPoly = Program.EngineMng.InsertContorno(m_csName, m_cPointsList);
      }


    #endregion

    private void m_btnCampiona_Click(object sender, RoutedEventArgs e)
      {
      // Asks for point names repeatedly. Each call that returns true appends a point with the
      // returned name, and the first call that returns false ends the loop.
      while ( true )
        {
        string csPointName;
        bool bIsCancel = AnMenuController.SelectPointName(out csPointName);
        if ( bIsCancel == false )
        break;
        AnGlobalPoint cPoint = new AnGlobalPoint(csPointName, "");
        cPoint.Colore = m_csColorDefault;
        cPoint.Stile = m_csStyleDefault;
        m_cPointsList.Add(cPoint);
        }

      m_dgPoints.ItemsSource = m_cPointsList;
      m_dgPoints.Items.Refresh();
      }

    private void m_cmbRowColor_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
      {
      // Only points added later use the new colour. Points already in the list keep the colour
      // they were given.
      ComboBoxItem cItem = m_cmbRowColor.SelectedItem as ComboBoxItem;
      m_csColorDefault = cItem.Content.ToString();
      }

    private void m_cmbRowStyle_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
      {
      ComboBoxItem cItem = m_cmbRowStyle.SelectedItem as ComboBoxItem;
      m_csStyleDefault = cItem.Content.ToString();
      }

    private void m_btnAccoda_Click(object sender, RoutedEventArgs e)

      {
      string csPoint = m_txtPointName.Text;
      // A null or empty name is rejected. Names are not checked for duplicates, so the same vertex
      // can be queued twice.
      if (string.IsNullOrEmpty(csPoint))
        {
        Program.MessageBox("Attenzione nome Vertice non inserito.");
        return;
        }

      AnGlobalPoint cPoint = new AnGlobalPoint(csPoint,"");
      cPoint.Colore = m_csColorDefault;
      cPoint.Stile = m_csStyleDefault;
      m_cPointsList.Add(cPoint);

      m_dgPoints.ItemsSource = m_cPointsList;
      m_dgPoints.Items.Refresh();

      }

    }
  }
