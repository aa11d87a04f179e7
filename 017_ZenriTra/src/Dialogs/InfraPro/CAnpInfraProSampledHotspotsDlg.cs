/*
 * Shows the hotspot records from the report manager in a grid, lets the user double-click a row to
 * edit that record in the classify dialog, and builds the hotspot report on request. The
 * constructor loads the list into m_cHotspotList and binds it to the grid, but only if the drawing
 * holds CIRCLE entities and the load succeeds. After an edit is confirmed, the list is loaded
 * again and bound through a new BindingSource, reusing the columns built in the constructor. Each
 * failure path returns an AnpCommon.Status, which the event handlers turn into a message box.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using ZenriTra.Class;
using System.Windows.Forms;
using System.Collections.Generic;
using ZenriTra.Class.InfraPro;

namespace ZenriTra.Dialogs.InfraPro
{
  public partial class CAnpInfraProSampledHotspotsDlg : Form
  {
    /// <summary>
    /// Row source for the grid. It stays null if the constructor returns early, and it is replaced
    /// by a fresh list after each confirmed edit rather than updated in place.
    /// </summary>
    List<AnpHotspot> m_cHotspotList;

    //============================================================================
    public CAnpInfraProSampledHotspotsDlg() 
    {
      // Must run first so that m_dataGridHotSpot exists before columns and the data source are set
      // on it.
      InitializeComponent();

      // Estraggo le entita
      ObjectId[] cObjIdList;
      // The CIRCLE count is used only as a guard. When there are none, the dialog opens with an
      // empty grid that has no columns at all.
      AnpPromptMng.GetEntitiesIdByType("CIRCLE", out cObjIdList);
      if (cObjIdList == null || cObjIdList.Length == 0)
        return;
      // Estraggo i dati per il datasource
      if (CIPReportMngr.IrReflectanceReportGetDatasource(out m_cHotspotList) != AnpCommon.Status.Ok)
        return;
            
      // With auto-generation off, only the columns added below appear. Each one takes its value
      // from the list item property named in DataPropertyName.
      m_dataGridHotSpot.AutoGenerateColumns = false;
      BindingSource cBindingSource = new BindingSource();
      cBindingSource.DataSource = m_cHotspotList;

      m_dataGridHotSpot.DataSource = cBindingSource;

      // Hidden column that carries the record identifier. The double-click handler reads it
      // through the column Name "Oid", so that Name must not change.
      System.Windows.Forms.DataGridViewColumn column10 = new DataGridViewTextBoxColumn();
      column10.DataPropertyName = "Oid";
      column10.Name = "Oid";
      column10.Visible = false;
      this.m_dataGridHotSpot.Columns.Add(column10);

      // All visible columns are read-only, so any change goes through the edit dialog opened on
      // double-click.
      System.Windows.Forms.DataGridViewColumn column1 = new DataGridViewTextBoxColumn();
      column1.DataPropertyName = "ImplantCode";
      column1.Name = "Implant Code";
      column1.Visible = true;
      column1.ReadOnly = true;
      column1.Width = 80;
      this.m_dataGridHotSpot.Columns.Add(column1);

      System.Windows.Forms.DataGridViewColumn column2 = new DataGridViewTextBoxColumn();
      column2.DataPropertyName = "FlightCode";
      column2.Name = "Flight Code";
      column2.Visible = true;
      column2.ReadOnly = true;
      column2.Width = 80;
      this.m_dataGridHotSpot.Columns.Add(column2);

      System.Windows.Forms.DataGridViewColumn column9 = new DataGridViewTextBoxColumn();
      column9.DataPropertyName = "Date";
      column9.Name = "Date";
      column9.Visible = true;
      column9.ReadOnly = true;
      column9.Width = 80;
      this.m_dataGridHotSpot.Columns.Add(column9);
      
      System.Windows.Forms.DataGridViewColumn column3 = new DataGridViewTextBoxColumn();
      column3.DataPropertyName = "Zone";
      column3.Name = "Zone";
      column3.Visible = true;
      column3.ReadOnly = true;
      column3.Width = 60;
      // Alignment is set per column through DefaultCellStyle. Text columns keep the grid default,
      // and numeric ones are right-aligned.
      column3.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
      this.m_dataGridHotSpot.Columns.Add(column3);
      
      System.Windows.Forms.DataGridViewColumn column4 = new DataGridViewTextBoxColumn();
      column4.DataPropertyName = "Row";
      column4.Name = "Row";
      column4.Visible = true;
      column4.ReadOnly = true;
      column4.Width = 60;
      column4.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
      this.m_dataGridHotSpot.Columns.Add(column4);
      
      System.Windows.Forms.DataGridViewColumn column5 = new DataGridViewTextBoxColumn();
      column5.DataPropertyName = "Column";
      column5.Name = "Col.";
      column5.Visible = true;
      column5.ReadOnly = true;
      column5.Width = 60;
      column5.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
      this.m_dataGridHotSpot.Columns.Add(column5);
      
      System.Windows.Forms.DataGridViewColumn column6 = new DataGridViewTextBoxColumn();
      column6.DataPropertyName = "Position";
      column6.Name = "Pos.";
      column6.Visible = true;
      column6.ReadOnly = true;
      column6.Width = 60;
      column6.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
      this.m_dataGridHotSpot.Columns.Add(column6);

      System.Windows.Forms.DataGridViewColumn column7 = new DataGridViewTextBoxColumn();
      column7.DataPropertyName = "HotSpot";
      column7.Name = "HotSpot";
      column7.Visible = true;
      column7.ReadOnly = true;
      column7.Width = 80;
      column7.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
      this.m_dataGridHotSpot.Columns.Add(column7);

      System.Windows.Forms.DataGridViewColumn column8 = new DataGridViewTextBoxColumn();
      column8.DataPropertyName = "Average";
      column8.Name = "Av.";
      column8.Visible = true;
      column8.ReadOnly = true;
      column8.Width = 60;
      column8.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
      this.m_dataGridHotSpot.Columns.Add(column8);

      System.Windows.Forms.DataGridViewColumn column11 = new DataGridViewTextBoxColumn();
      column11.DataPropertyName = "Delta";
      column11.Name = "Delta";
      column11.Visible = true;
      column11.ReadOnly = true;
      column11.Width = 60;
      column11.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
      this.m_dataGridHotSpot.Columns.Add(column11);

      System.Windows.Forms.DataGridViewColumn column12 = new DataGridViewTextBoxColumn();
      column12.DataPropertyName = "AnomalyLevel";
      column12.Name = "Anomaly Level";
      column12.Visible = true;
      column12.ReadOnly = true;
      column12.Width = 80;
      column12.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
      this.m_dataGridHotSpot.Columns.Add(column12);

      System.Windows.Forms.DataGridViewColumn column13 = new DataGridViewTextBoxColumn();
      column13.DataPropertyName = "Note";
      column13.Name = "Note";
      column13.Visible = true;
      column13.ReadOnly = true;
      column13.Width = 95;
      this.m_dataGridHotSpot.Columns.Add(column13);
    }

    //============================================================================
    private void m_dataGridHotSpot_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
    {
      // A RowIndex of -1 means the column header was double-clicked, and there is no record to
      // edit.
      if (e.RowIndex < 0)
        return;
      // The identifier is taken from the hidden Oid cell of the clicked row, not from the row
      // position, so it still works after the grid is sorted or rebound.
      string csOid = m_dataGridHotSpot.Rows[e.RowIndex].Cells["Oid"].Value.ToString();
      // Selects the row and scrolls it to the top, so the user sees which record is being edited.
      m_dataGridHotSpot.Rows[e.RowIndex].Selected = true;
      m_dataGridHotSpot.FirstDisplayedScrollingRowIndex = e.RowIndex;
      // Edito il dato 
      if (DoHotspotEdit(csOid) != AnpCommon.Status.Ok)
        System.Windows.Forms.MessageBox.Show("Error on edit Hotspot", "InfraPro");
    }

    //============================================================================
    private AnpCommon.Status DoHotspotEdit(string csOid)
    {
      try
      {
        // The edit dialog gets the record by its Oid string.
        CAnpInfraProIrReflectClassifyTemperatureDlg cClassifyDlg = new CAnpInfraProIrReflectClassifyTemperatureDlg(csOid, true);
        // Apro il dialogo di editing
        Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(cClassifyDlg);
        // Cancel means nothing was saved. It counts as success and skips the reload.
        if (cClassifyDlg.DialogResult == System.Windows.Forms.DialogResult.Cancel)
          return AnpCommon.Status.Ok;
        // Aggiorno il datasource
        AnpCommon.Status eStatus = CIPReportMngr.IrReflectanceReportGetDatasource(out m_cHotspotList);
        // When the reload fails, its status goes to the caller and the grid keeps its previous
        // binding.
        if (eStatus != AnpCommon.Status.Ok)
          return eStatus;
        // Binding the new list through a new BindingSource makes the grid show the reloaded rows.
        // The columns stay because auto-generation is off.
        BindingSource cBindingSource = new BindingSource();
        cBindingSource.DataSource = m_cHotspotList;
        m_dataGridHotSpot.DataSource = cBindingSource;
        return AnpCommon.Status.Ok;
      }
      catch (Exception)
      {
        // Any exception, whether from the dialog or the reload, becomes Error, and the
        // double-click handler reports it as a generic edit error.
        return AnpCommon.Status.Error;
      }
    }
    //============================================================================
    private void m_buttonReport_Click(object sender, EventArgs e)
    {
      // Any non-Ok status, including one caused by an exception inside ReportCreate, produces the
      // same message.
      if (ReportCreate() != AnpCommon.Status.Ok)
        System.Windows.Forms.MessageBox.Show("Error on create Hotspot Report", "InfraPro");
    }
    //============================================================================
    private AnpCommon.Status ReportCreate()
    {
      try
      {
        // The progress bar is kept in the static Program.AnpProgressBar field instead of a local
        // variable, so it is reachable outside this dialog while the report runs.
        Program.AnpProgressBar = new AnpProgressBar("Create Report", null, false, 1, 0);
        Program.AnpProgressBar.Show();
        AnpCommon.Status eStatus = CIPReportMngr.IrReflectanceReportCreate();
        if (eStatus != AnpCommon.Status.Ok)
          return eStatus;
        return AnpCommon.Status.Ok;
      }
      catch (Exception)
      {
        return AnpCommon.Status.Error;
      }
      finally
      {
        // Runs on success, on a failed status and on an exception, so the progress bar is always
        // hidden once ReportCreate returns.
        Program.AnpProgressBar.Hide();
      }
    }
  }
}
