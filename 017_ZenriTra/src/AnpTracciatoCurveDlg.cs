/*
 * Dialog for adding, re-applying and deleting arcs at the vertices of a tracciato polyline. The
 * constructor copies the tracciato's handle, curve list, name and curve colour index, and takes
 * the starting radius from saved settings. Each change goes through AnpTracciatoMng, then
 * CreatePolyTracciato rebuilds the polyline and InitGriglia rebinds the grid to m_cCurve. The
 * grid's last two link columns route clicks to ModifyCurve and DeleteCurve.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ZenriTra.Properties;
using Autodesk.AutoCAD.Colors;

namespace ZenriTra
{
  public partial class AnpTracciatoCurveDlg : AnpBaseDlg
  {    
    //---------------------------//
    //    AnpTracciatoCurveDlg   //
    //--------------------------// 
    public AnpTracciatoCurveDlg(AnpTracciato cTracciato, Autodesk.AutoCAD.DatabaseServices.Entity cPolyline)
    {
      InitializeComponent();
      
      m_cTracciato = cTracciato;
      m_nHandleTracciato = cTracciato.Handle;
      m_cPolyline = cPolyline;
      m_cCurve = cTracciato.Curve;
      m_csTracciatoName = cTracciato.Name;
      m_nColorCurveIndex = cTracciato.ColorCurveIndex;
      m_NumRaggio.Value = Settings.Default.g_dRadius;
    }    
    //---------------------------//
    //    m_cLblSelPoly_LinkClicked//
    //---------------------------//
    private void m_cLblSelPoly_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      InsertCurve();
    }
    //---------------------------//
    //    m_cBtnSelPolyLine_Click//
    //---------------------------//
    private void m_cBtnSelPolyLine_Click(object sender, EventArgs e)
    {
      InsertCurve();
    }
    //---------------------------//
    //    InsertCurve            //
    //---------------------------//
    private void InsertCurve()
    {
      Autodesk.AutoCAD.Geometry.Point3d pt;
      // A positive result from SelectPoint is treated as a failed or abandoned pick: the palette
      // is reset and no arc is added.
      if (AnpPromptMng.SelectPoint(out pt, AnpCustomResource.msgSelVertice) > 0)
      {
        //uso InitializeControl() e non Close() perchè c'è il PaletteSet che deve essere impostato
        Program.MainPalette.InitializeControl();
        return;
      }

      // The radius is read at pick time, so a new value in the box applies to the next inserted
      // arc.
      double dRadius = (double)m_NumRaggio.Value;
      // The layer name is the tracciati prefix, the upper-cased tracciato name and "_CURVE", e.g.
      // name "asse" gives prefix + "_ASSE_CURVE". ModifyCurve builds the same name, so every arc
      // of one tracciato lands on one layer coloured with its ACI index.
      string csLayer = AnpCommon.LayerTracciati + "_" + m_csTracciatoName.ToUpper() + "_CURVE";
      Autodesk.AutoCAD.Colors.Color Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(ColorMethod.ByAci, m_nColorCurveIndex);
      Autodesk.AutoCAD.DatabaseServices.ObjectId IdLayerCurve;
      AnpLayerMng.Create(csLayer, true, Color, false, out IdLayerCurve);

      // The curve list is passed by ref and may come back changed; false means the picked point is
      // not an accepted vertex, so the polyline is left unrebuilt.
      if (AnpTracciatoMng.AddArcToTracciato(m_cPolyline, m_nHandleTracciato, pt, csLayer, dRadius, ref m_cCurve) == false)
      {
        MessageBox.Show(AnpCustomResource.msgVertexSelNoCorrect);
        return;
      }

      AnpTracciatoMng.CreatePolyTracciato(ref m_cTracciato);      
      
      InitGriglia();
    }

    private void m_btnCancel_Click(object sender, EventArgs e)
    {      
      // Only this handler stores the radius, which the constructor reads back the next time the
      // dialog opens.
      Settings.Default.g_dRadius = m_NumRaggio.Value;
      Settings.Default.Save();
      Close();
    }

    private void AnpTracciatoCurveDlg_Load(object sender, EventArgs e)
    {
      InitGriglia();
    }
    
    private void InitGriglia()
    {            
      // With auto-generation off, only the four columns built here appear, and the first two bind
      // to each AnpCurve's Index and Radius through DataPropertyName.
      m_dgCurve.AutoGenerateColumns = false;
      
      // Colonna indice
      DataGridViewTextBoxColumn IndexColumn = new DataGridViewTextBoxColumn();                  
      IndexColumn.DataPropertyName = "Index";
      IndexColumn.Width = 65;
      IndexColumn.ReadOnly = true;
      IndexColumn.HeaderText = AnpCustomResource.msgVertex;
      
      // Colonna raggi
      DataGridViewTextBoxColumn RadiusColumn = new DataGridViewTextBoxColumn();                  
      RadiusColumn.Width = 65;
      RadiusColumn.DataPropertyName = "Radius";
      RadiusColumn.HeaderText = AnpCustomResource.msgRadius;

      // Colonna Modifica
      DataGridViewLinkColumn UpdateColumn = new DataGridViewLinkColumn();      
      UpdateColumn.Width = 80;      
      UpdateColumn.HeaderText = AnpCustomResource.msgUpdate;
      UpdateColumn.DefaultCellStyle.ForeColor = System.Drawing.Color.FromArgb(75,75,75);

      // Colonna Cancella
      DataGridViewLinkColumn DeleteColumn = new DataGridViewLinkColumn();
      DeleteColumn.Width = 80;
      DeleteColumn.HeaderText = AnpCustomResource.msgDelete;
      DeleteColumn.DefaultCellStyle.ForeColor = System.Drawing.Color.FromArgb(75,75,75);

      //valorizzo le colonne
      m_dgCurve.Columns.Clear();
      m_dgCurve.Columns.Add(IndexColumn);
      m_dgCurve.Columns.Add(RadiusColumn);      
      m_dgCurve.Columns.Add(UpdateColumn);
      m_dgCurve.Columns.Add(DeleteColumn);
      // Set once the columns are in the grid: Mono's link column needs its grid for these.
      UpdateColumn.UseColumnTextForLinkValue = true;
      UpdateColumn.Text = AnpCustomResource.msgUpdate;
      UpdateColumn.LinkColor = System.Drawing.Color.FromArgb(102, 129, 231);
      DeleteColumn.UseColumnTextForLinkValue = true;
      DeleteColumn.Text = AnpCustomResource.msgDelete;
      DeleteColumn.LinkColor = System.Drawing.Color.FromArgb(102, 129, 231);

      // An empty list leaves the columns in place with no rows.
      if (m_cCurve.Count == 0)
      {
        m_dgCurve.DataSource = null;
        return;
      }

      // Creo il binding dell'elenco sulla griglia
      m_dgCurve.DataSource = null;
      // Clearing DataSource first makes the grid rebind even when the same list instance is
      // assigned again, so added or removed curves show up.
      m_dgCurve.DataSource = m_cCurve;      
    }

    private void ModifyCurve(int nIndex)
    {      
      string csLayer = AnpCommon.LayerTracciati + "_" + m_csTracciatoName.ToUpper() + "_CURVE";
      Autodesk.AutoCAD.Colors.Color Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(ColorMethod.ByAci, m_nColorCurveIndex);
      Autodesk.AutoCAD.DatabaseServices.ObjectId IdLayerCurve;
      AnpLayerMng.Create(csLayer, true, Color , false, out IdLayerCurve);
      
      // The row's bound AnpCurve supplies its vertex index and the radius as edited in the grid's
      // Radius column, which is not read-only.
      AnpCurve cCurve = m_dgCurve.Rows[nIndex].DataBoundItem as AnpCurve;      
      AnpTracciatoMng.AddArcToTracciato(m_cPolyline, m_nHandleTracciato, cCurve.Index, csLayer, cCurve.Radius, ref m_cCurve);
      
      AnpTracciatoMng.CreatePolyTracciato(ref m_cTracciato);
      // A curve whose radius no longer fits is dropped from the list, so the grid is rebound.
      InitGriglia();

      // Regen redraws the drawing so the replaced arc and rebuilt polyline are visible.
      AnpPromptMng.Regen();                
    }

    private void DeleteCurve(int nIndex)
    {                  
      AnpCurve cCurve = m_dgCurve.Rows[nIndex].DataBoundItem as AnpCurve;
      // The arc entity is erased and the curve removed from the list before the rebuild, so the
      // new polyline no longer includes it.
      AnpPromptMng.DeleteEntity(cCurve.ArcId);      
      m_cCurve.Remove(cCurve);
      AnpTracciatoMng.CreatePolyTracciato(ref m_cTracciato);
      InitGriglia();
      AnpPromptMng.Regen();     
    }

    private void m_dgCurve_CellClick(object sender, DataGridViewCellEventArgs e)
    {        
      int nIndex = e.RowIndex;

      // RowIndex -1 is a click on the column header row.
      if (nIndex == -1)
        return;

      // Update and Delete are the last two columns, so with four columns these are indices 2 and
      // 3; clicks on the Index or Radius cells do nothing.
      if(e.ColumnIndex == (m_dgCurve.Columns.Count -2))
        ModifyCurve(nIndex);
      else
      if(e.ColumnIndex == (m_dgCurve.Columns.Count -1))
        DeleteCurve(nIndex);      
    }

    private void m_linkCreaCurveAuto_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      AnpTracciatoMng.CreateCurveAutomatic(m_cTracciato);
      // The list is read again from the tracciato so the grid shows the curves the automatic
      // creation produced.
      m_cCurve = m_cTracciato.Curve;
      InitGriglia();
    }
  }
}
