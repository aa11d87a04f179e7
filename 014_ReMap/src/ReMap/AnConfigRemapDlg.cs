/*
 * Loads the persisted application settings into the dialog's controls when it is built, keeps the
 * zone and origin panels in step with the chosen coordinate type, and on OK writes every control
 * back to Properties.Settings and saves them. The coordinate-type combo index (0 to 4) drives the
 * whole layout: FillComboFuso and ViewComboOrigini show or hide the zone and origin panels, and
 * the stored zone number is translated to and from a combo index in both directions.
 */
using System;
using System.Windows.Forms;

namespace ReMap
{
  public partial class AnConfigRemapDlg : Form
  {
    public AnConfigRemapDlg()
    {
      // The designer must create the controls before InizializeControls assigns values to them.
      InitializeComponent();
      InizializeControls();
    }

    public void InizializeControls()
    {
      // NumericUpDown throws if a stored value lies outside its range; for example, m_numScTesti
      // accepts only 0.1 to 40.
      m_numScTesti.Value = Properties.Settings.Default.g_heightText;
      m_numWidthLine.Value = Properties.Settings.Default.g_widthLine;
      m_ckPolyClose.Checked = Properties.Settings.Default.g_bDrawPolyCLose;
      m_cmbAltitudeType.SelectedIndex = Properties.Settings.Default.g_nAltitudeIndex;

      // Opzioni Solid 3D
      m_ckExtrudePolylines.Checked = Properties.Settings.Default.g_bExtrudePolylines;
      m_numScaleSolid3D.Value = Properties.Settings.Default.g_dSolid3DScale;

      // Opzioni esportazione Google Maps
      m_txtGoogleApiKey.Text = Properties.Settings.Default.g_csGoogleApiKey;

      if (Properties.Settings.Default.g_bExportAll)
        m_rbExportAll.Checked = true;
      else
        m_rbSelectLayers.Checked = true;

      // Sistema di coordinate
      int nCoordType = Properties.Settings.Default.g_nCoordType;
      // Assigning the index also raises m_cmbCoorType_SelectedIndexChanged, which sets panel
      // visibility before the explicit refill below.
      m_cmbCoorType.SelectedIndex = nCoordType;

      FillComboFuso(nCoordType);

      // Stored zone numbers map to combo rows: Gauss-Boaga 2→EST (0), 1→OVEST (1); UTM
      // 32/33/34→0/1/2. Any other value keeps row 0, set by FillComboFuso.
      int nFuso = Properties.Settings.Default.g_nFuso;
      if (nCoordType == 1)
      {
        if (nFuso == 2)
          m_cmbFuso.SelectedIndex = 0;
        else if (nFuso == 1)
          m_cmbFuso.SelectedIndex = 1;
      }
      else if (nCoordType == 2)
      {
        if (nFuso == 32)
          m_cmbFuso.SelectedIndex = 0;
        else if (nFuso == 33)
          m_cmbFuso.SelectedIndex = 1;
        else if (nFuso == 34)
          m_cmbFuso.SelectedIndex = 2;
      }

      m_cmbOrigini.DataSource = Program.PuntiNotiList;

      double dLongitudine = Properties.Settings.Default.g_dOrigLongitudine;
      double dLatitudine = Properties.Settings.Default.g_dOrigLatitudine;

      foreach (AnPuntoGps gps in Program.PuntiNotiList)
      {
        // Exact double equality, so only an origin with identical coordinates is reselected; the
        // first match wins, and with no match the selection stays as the binding left it.
        if (gps.Longitudine == dLongitudine && gps.Latitudine == dLatitudine)
        {
          m_cmbOrigini.SelectedItem = gps;
          break;
        }
      }

      // An empty or "it-IT" culture selects row 0 and "en-US" selects row 1; any other culture
      // leaves the combo unchanged.
      if (Properties.Settings.Default.g_csCurrentCulture == "it-IT" || string.IsNullOrEmpty(Properties.Settings.Default.g_csCurrentCulture))
        m_cmbLanguage.SelectedIndex = 0;
      else if (Properties.Settings.Default.g_csCurrentCulture == "en-US")
        m_cmbLanguage.SelectedIndex = 1;
    }

    private void FillComboFuso(int nCoordType)
    {
      // Type 0 only hides the panel and keeps the previous items; callers pass 0 for Global and
      // Cassini too.
      if (nCoordType == 0) // Local
        m_pnlFuso.Visible = false;
      else if (nCoordType == 1) // Gauss-Boaga
      {
        m_pnlFuso.Visible = true;
        m_cmbFuso.Items.Clear();
        m_cmbFuso.Items.Add("EST");
        m_cmbFuso.Items.Add("OVEST");
        m_cmbFuso.SelectedIndex = 0;
      }
      else if (nCoordType == 2) // UTM
      {
        m_pnlFuso.Visible = true;
        m_cmbFuso.Items.Clear();
        m_cmbFuso.Items.Add("UTM 32");
        m_cmbFuso.Items.Add("UTM 33");
        m_cmbFuso.Items.Add("UTM 34");
        m_cmbFuso.SelectedIndex = 0;
      }
    }

    private void ViewComboOrigini(bool bView)
    {
      m_pnOrigine.Visible = bView;
    }

    private void m_btnOk_Click(object sender, EventArgs e)
    {
      int nCoordType = m_cmbCoorType.SelectedIndex;

      Properties.Settings.Default.g_nCoordType = nCoordType;

      // Types 0 and 4 skip both blocks, so the saved zone and origin stay as they were.
      if (nCoordType == 1) // Gauss-Boaga
      {
        if (m_cmbFuso.SelectedIndex == 0) // EST
          Properties.Settings.Default.g_nFuso = 2;
        else if (m_cmbFuso.SelectedIndex == 1) // OVEST
          Properties.Settings.Default.g_nFuso = 1;
      }
      else if (nCoordType == 2) // UTM
      {
        // Inverse of the loading map: row 0→32, 1→33, 2→34.
        int nFuso = 32; // default UTM 32
        if (m_cmbFuso.SelectedIndex == 1) nFuso = 33;
        else if (m_cmbFuso.SelectedIndex == 2) nFuso = 34;
        Properties.Settings.Default.g_nFuso = nFuso;
      }
      else if (nCoordType == 3) // Globale
      {
        AnPuntoGps gps = m_cmbOrigini.SelectedItem as AnPuntoGps;
        if (gps == null)
        {
          // Returning here saves nothing and leaves the dialog open, so the user can pick an
          // origin or cancel.
          MessageBox.Show(AnpCustomResource.msgNoOriginSel);
          return;
        }

        Properties.Settings.Default.g_dOrigLatitudine = gps.Latitudine;
        Properties.Settings.Default.g_dOrigLongitudine = gps.Longitudine;
      }

      Properties.Settings.Default.g_bDrawPolyCLose = m_ckPolyClose.Checked;
      Properties.Settings.Default.g_nAltitudeIndex = m_cmbAltitudeType.SelectedIndex;
      Properties.Settings.Default.g_heightText = m_numScTesti.Value;
      Properties.Settings.Default.g_widthLine = m_numWidthLine.Value;

      // Parametri Solid 3D
      Properties.Settings.Default.g_bExtrudePolylines = m_ckExtrudePolylines.Checked;
      Properties.Settings.Default.g_dSolid3DScale = m_numScaleSolid3D.Value;

      bool bExportLayers = m_rbSelectLayers.Checked;
      // Only two radio buttons exist, so "export all" is the negation of "select layers".
      Properties.Settings.Default.g_bExportAll = !bExportLayers;

      // Any row other than 1 is stored as "it-IT", matching the mapping used when loading.
      string csCulture = "it-IT";
      if (m_cmbLanguage.SelectedIndex == 1)
        csCulture = "en-US";

      Properties.Settings.Default.g_csCurrentCulture = csCulture;

      Properties.Settings.Default.g_csGoogleApiKey = m_txtGoogleApiKey.Text;

      // Until Save runs, the assignments above exist only in memory.
      Properties.Settings.Default.Save();

      DialogResult = DialogResult.OK;
      this.Close();
    }

    private void m_rbLocal_CheckedChanged(object sender, EventArgs e)
    {

    }

    private void m_rbGaussBoaga_CheckedChanged(object sender, EventArgs e)
    {

    }

    private void m_rbUTM_CheckedChanged(object sender, EventArgs e)
    {

    }

    private void m_rbCassini_CheckedChanged(object sender, EventArgs e)
    {

    }

    private void m_linkGestPuntiNoti_Click(object sender, EventArgs e)
    {
      GcGestPuntiNotiDlg dlg = new GcGestPuntiNotiDlg();
      // A cancelled management dialog leaves the origin list binding untouched.
      if (dlg.ShowDialog(this) == DialogResult.Cancel) return;
      m_cmbOrigini.DataSource = Program.PuntiNotiList;
    }

    private void AnConfigRemapDlg_Load(object sender, EventArgs e)
    {

    }

    private void m_cmbCoorType_SelectedIndexChanged(object sender, EventArgs e)
    {
      int index = m_cmbCoorType.SelectedIndex;

      // SelectedIndex is -1 when nothing is selected, for example while the items are being
      // rebuilt.
      if (index == -1) return;

      if (index == 0) // Local
      {
        ViewComboOrigini(false);
        FillComboFuso(0);
      }
      else if (index == 1) // Gauss-Boaga
      {
        ViewComboOrigini(false);
        FillComboFuso(1);
      }
      else if (index == 2) // UTM
      {
        ViewComboOrigini(false);
        FillComboFuso(2);
      }
      else if (index == 3) // Global
      {
        // Global coordinates use an origin point instead of a zone, so the zone panel is hidden
        // and the origin panel shown.
        FillComboFuso(0);
        ViewComboOrigini(true);
      }
      if (index == 4) // Cassini
      {
        ViewComboOrigini(false);
        FillComboFuso(0);
      }
    }
  }
}
