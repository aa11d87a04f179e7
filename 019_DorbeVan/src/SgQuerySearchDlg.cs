/*
 * Builds a search dialog over one database table. The constructor checks its inputs and asks
 * SgSQLSupport.LoadValues for stored values. It then builds the form through Create, either
 * directly or via CreateInModifyMode when values come back; Create adds one SgTextBoxUcSQL per
 * searchable field to m_cFlowPanel and binds the tipology combo. Clicking search passes the table
 * name, the selected tipology and those panel controls to SgSQLSupport.DoSearchQuery, then binds
 * Program.GetDBLayer.DT to the grid. Each row that is kept carries its drawing entity in Tag, and
 * selecting a row zooms the drawing to it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace DorbeVan
{
    public partial class SgQuerySearchDlg : SgBaseDlg
    {
        /// <summary>
        /// Holds the text of the latest failure; the constructor puts it into the exceptions it
        /// throws, so CsErrorStatus and the exception message agree.
        /// </summary>
        String m_csErrorStatus = String.Empty;
        public String CsErrorStatus { get { return m_csErrorStatus; } }

        /// <summary>
        /// Set by Create and later used to load tipologies, extend the title, run the search and
        /// build the handle column name: table "X" gives "X_nObjectHandle".
        /// </summary>
        String m_csTableName;
        bool m_bModify;
    
        /// <summary>
        /// Only this constructor calls InitializeComponent directly; the other relies on Create for
        /// that, so the controls exist only once Create has run.
        /// </summary>
        public SgQuerySearchDlg() {
            InitializeComponent();
        }

        /// <summary>
        /// Every failure here ends in an exception that carries m_csErrorStatus. A non-empty result
        /// from LoadValues selects the modify path; a null or empty list builds an empty form.
        /// </summary>
        public SgQuerySearchDlg(String csTable, List<SgField> cElements) {

            if (String.IsNullOrEmpty(csTable)) {
                m_csErrorStatus = "csTable is null";
                throw new Exception(m_csErrorStatus);
            }

            if (cElements == null) {
                m_csErrorStatus = "cElements is null";
                throw new Exception(m_csErrorStatus);
            }

            List<SgFieldValue> cListValues;

            SgSQLSupport.LoadValues(csTable, out cListValues);

            if (cListValues != null && cListValues.Count > 0) { // -> Modify mode   
                if (!CreateInModifyMode(csTable, cElements, cListValues)) {
                    throw new Exception(m_csErrorStatus);
                }
            } else { // create mode
                if (!Create(csTable, cElements)) {
                    throw new Exception(m_csErrorStatus);
                }
            }

            // The data source binding in LoadTipologies selects the first tipology, so it is
            // cleared here to start on "all tipologies", unless LoadRecord has already selected
            // and locked one.
            if (m_cCmbTipologies.Enabled) {
                m_cCmbTipologies.SelectedIndex = -1;
            }

            // With an empty panel the index is -1 and the lookup throws; the catch shows that
            // message instead of failing construction.
            try {
                SgTextBoxUcSQL item = m_cFlowPanel.Controls[m_cFlowPanel.Controls.Count - 1] as SgTextBoxUcSQL;
                if (item != null) {
                    // we don't need the CmbCOngiunzione on the last item
                    item.m_cCmbCongiunzione.Visible = false;
                }
            } catch (Exception exc) {
                MessageBox.Show(exc.Message);
            }
        }

        /// <summary>
        /// Calls Create, then fills the field controls through LoadRecord. From the constructor it
        /// is reached only with a non-empty list. A Create that returns false without setting a
        /// message gets a generic one.
        /// </summary>
        private bool CreateInModifyMode(String csTable, List<SgField> cElements, List<SgFieldValue> cListValues) {
            if (String.IsNullOrEmpty(csTable)) {
                m_csErrorStatus = "csTable is null";
                return false;
            }

            if (cElements == null) {
                m_csErrorStatus = "cElements is null";
                return false;
            }

            if (!Create(csTable, cElements)) {
                if (String.IsNullOrEmpty(m_csErrorStatus)) {
                    m_csErrorStatus = "SgQuerySearchDlg.Create() Failed";
                }
                return false;
            }

            if (cListValues == null) { // create mode
                m_bModify = false;
            } else { // modify mode -> uc txtbox must contains the current value
                if (!LoadRecord(cListValues)) {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Controls and values are paired by position while each value's cTag is null, so the list
        /// needs an entry for every control reached that way. At the first tagged entry nCount
        /// stops advancing, and every remaining control instead takes the values whose cTag equals
        /// its CsTableFieldName.
        /// </summary>
        private bool LoadRecord(List<SgFieldValue> cListValues) {
            bool bIsTipologyChanged = false;
            if (cListValues == null) {
                m_csErrorStatus = "cListValues is null";
                return false;
            }

            int nCount = 0;

            // cerco il textbox corrispondente a quel campo
            foreach (SgTextBoxUcSQL cTxtBoxItem in m_cFlowPanel.Controls) {

                // The foreach casts each panel control to SgTextBoxUcSQL, so a control of another
                // type throws; a null entry only records an error and is skipped.
                if (cTxtBoxItem == null) {
                    m_csErrorStatus = "cTxtBoxItem is null";
                    continue;
                }

                if (cListValues[nCount].cTag == null) {
                    cTxtBoxItem.m_cTxtValue.Text = cListValues[nCount].CsValue;
                    nCount++;
                    continue;
                }

                bIsTipologyChanged = true;

                foreach (SgFieldValue cGateValue in cListValues) {
                    if (cTxtBoxItem.CsTableFieldName == cGateValue.cTag as String) {
                        String csItemValue = cGateValue.CsValue;
                        // "A:B" splits into two parts: the combo gets "", "A" and "B", shows the
                        // empty entry, and takes the text box's place. A value with no colon
                        // yields one part and goes into the text box.
                        String[] csRangeValues = csItemValue.Split(':');
                        if (csRangeValues.Length > 1) {
                            cTxtBoxItem.m_cCmbValue.Items.Add(""); // empty string
                            foreach (String csNew in csRangeValues) {
                                cTxtBoxItem.m_cCmbValue.Items.Add(csNew);
                            }

                            cTxtBoxItem.m_cCmbValue.Visible = true;
                            cTxtBoxItem.m_cCmbValue.SelectedIndex = 0;
                            cTxtBoxItem.m_cTxtValue.Visible = false;

                        } else {
                            cTxtBoxItem.m_cTxtValue.Text = cGateValue.CsValue;
                        }
                    }
                }
            }

            // With no tagged entry, the second list entry must hold the tipology ID as integer
            // text; the matching combo item is then selected and the combo locked. A failed lookup
            // shows a message but still returns true, which leaves the combo enabled.
            if (!bIsTipologyChanged) {
                m_bModify = true;
                
                int nTipologyID = Convert.ToInt32(cListValues[1].CsValue);

                SgTipology cTipology = new SgTipology();
                if (!SgSQLSupport.GetTipologyById(nTipologyID, out cTipology)) {
                    MessageBox.Show(SgSQLSupport.CsErrorStatus);
                    return true;
                }

                foreach (SgTipology cTipologyCmb in m_cCmbTipologies.Items) {
                    if (cTipologyCmb.ID == cTipology.ID) {
                        m_cCmbTipologies.SelectedItem = cTipologyCmb;
                    }
                }

                m_cCmbTipologies.Enabled = false;
            } else { // cambio di tipologia
                m_bModify = false;
            }

            return true;
        }

        /// <summary>
        /// Shows each tipology's Name. With no ValueMember set, SelectedValue is the SgTipology
        /// object itself, and GetTipologySelected relies on that.
        /// </summary>
        private bool LoadTipologies() {

            List<SgTipology> cElements = null;
            if (!SgSQLSupport.GetTipologiesFromTable(m_csTableName, out cElements)) {
                m_csErrorStatus = SgSQLSupport.CsErrorStatus;
                return false;
            }

            m_cCmbTipologies.DisplayMember = "Name";
            m_cCmbTipologies.DataSource = cElements;

            return true;
        }

        /// <summary>
        /// Bad arguments, fewer than two fields or a failed tipology load throw; only a field
        /// control that cannot be built returns false. Special and BLOB fields get no control, so
        /// the panel may hold fewer controls than cElements.
        /// </summary>
        private bool Create(String csTable, List<SgField> cElements) {
            if (String.IsNullOrEmpty(csTable)) {
                throw new Exception("csTable is null");
            }

            if (cElements == null) {
                throw new Exception("cElements is null");
            }

            if (cElements.Count < 2) {
                throw new Exception("cElements has less of 2 elements");
            }

            m_csTableName = csTable;

            InitializeComponent();

            if (!LoadTipologies()) {
                throw new Exception(m_csErrorStatus);
            }

            this.Text += m_csTableName;

            foreach (SgField cColumn in cElements) {
                if (cColumn.m_bIsSpecial || cColumn.EType == SgField.eType.FLD_BLOB) {
                    continue;
                }

                try {
                    SgTextBoxUcSQL cTxtBoxItem = new SgTextBoxUcSQL(cColumn);

                    m_cFlowPanel.Controls.Add(cTxtBoxItem);
                } catch (Exception exc) {
                    m_csErrorStatus = exc.Message;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Null when nothing is selected (for example after button2) or when the value is not an
        /// SgTipology; DoSearchQuery then receives null.
        /// </summary>
        private SgTipology GetTipologySelected() {
            if (m_cCmbTipologies.SelectedIndex == -1) {
                return null;
            }

            SgTipology cTipology = m_cCmbTipologies.SelectedValue as SgTipology;
            if (cTipology == null) {
                return null;
            }

            return cTipology;
        }

        private void m_cBtnSearch_Click(object sender, EventArgs e) {
           
            if (!SgSQLSupport.DoSearchQuery(m_csTableName, GetTipologySelected(),m_cFlowPanel.Controls)) {
                MessageBox.Show("Impossibile effettuare la ricerca.\nErrore: " + SgSQLSupport.CsErrorStatus);
                return;
            }

            // Columns are rebuilt on every search. With auto-generation off, only the columns
            // added below appear, so system, "_CL" and "_BB" columns stay in the table but are
            // hidden.
            m_cDatagridView.Columns.Clear();

            m_cDatagridView.AutoGenerateColumns = false;

            List<System.Data.DataColumn> cResultColumns = null;
            if (!Program.GetDBLayer.GetColumnsFromLastQuery(out cResultColumns)) {
                System.Windows.Forms.MessageBox.Show(Program.GetDBLayer.CsErrorStatus);
                return;
            }

            foreach (System.Data.DataColumn cColumnname in cResultColumns) {
                if (SgDBUtility.IsSystemColumn(cColumnname.ColumnName, m_csTableName)) {
                    continue;
                }
                if (cColumnname.ColumnName.Contains("_CL") ||cColumnname.ColumnName.Contains("_BB")) {
                    // remove the item for color layer(since is explicity for XRef) and 
                    // bounding blocks (i.e. "BB")
                    continue;
                }
                AddColumnToDatagrid(SgUtil.LabelFormat(SgUtil.GetLabelFromColumnName(cColumnname.ColumnName)), cColumnname.ColumnName);
            }
            
            m_cDatagridView.DataSource = Program.GetDBLayer.DT;

            //add the entities in the datagrid row tags

            try {
                // A row is kept only if its handle resolves to an ObjectId, that id resolves to an
                // object, and the object has XData under SgCommon.AppXDataName and
                // SgCommon.SgCategoryStr. Kept rows store the object in Tag, or null if it is not
                // an Entity.
                String csAppNameCompressed = String.Empty;
                foreach (DataGridViewRow cRow in m_cDatagridView.Rows.Cast<DataGridViewRow>().ToList()) { //last row empty
                    DataRowView cDataView = cRow.DataBoundItem as DataRowView;
                    if (cRow == null || cDataView == null) {
                        continue;
                    }                    
                    // Handle text outside the Int32 range makes Convert.ToInt32 throw; the outer
                    // catch writes the message to m_cLblErr, and the rows after it keep no Tag.
                    Int64 nHandle = Convert.ToInt32(cDataView.Row[m_csTableName + "_nObjectHandle"].ToString());
                    
                    ObjectId cId;
                    if (!SgPromptMng2.GetObjectIdByHandle(nHandle, out cId)) {
                        // The loop runs over a copy of Rows, so removing a row here does not
                        // disturb the enumeration.
                        m_cDatagridView.Rows.Remove(cRow);
                        continue;
                    }

                    DBObject cObj = null;
                    if (!SgPromptMng.GetEntityById(cId.OldIdPtr.ToInt64(), out cObj)) {
                        m_cDatagridView.Rows.Remove(cRow);
                        continue;
                    }

                    Entity cEnt = cObj as Entity;

                    csAppNameCompressed = String.Empty;


                    if (!Program.Document.Database.GetXData(cId.OldIdPtr.ToInt64(), SgCommon.AppXDataName, SgCommon.SgCategoryStr, out csAppNameCompressed)) {                      
                        m_cDatagridView.Rows.Remove(cRow);
                        continue;                        
                    }

                    cRow.Tag = cEnt;


                }
            } catch (Exception exc1){
                m_cLblErr.Text = exc1.Message;
            }
  
            // Leaves out the empty new-row line: three data rows give a Rows.Count of 4, and the
            // label shows 3.
            m_cLblRows.Text = (m_cDatagridView.Rows.Count - 1).ToString();
        }

        /// <summary>
        /// Programmatic sort mode means that clicking a header does not sort the grid by itself.
        /// </summary>
        private void AddColumnToDatagrid(String csHeaderText, String csColumnName) {
            DataGridViewTextBoxColumn firstColumn = new DataGridViewTextBoxColumn();
            firstColumn.DataPropertyName = csColumnName;
            firstColumn.ReadOnly = true;
            firstColumn.HeaderText = csHeaderText;
            firstColumn.SortMode = DataGridViewColumnSortMode.Programmatic;

            m_cDatagridView.Columns.Add(firstColumn);
        }

        /// <summary>
        /// A BlockReference zooms to its Position; a Polyline or Polyline2d zooms to its first
        /// stretch point. Any other Tag (including null on the new row), a null CurrentRow or an
        /// empty point list throws, and the message replaces the position in m_cLblErr.
        /// </summary>
        private void m_cDatagridView_SelectionChanged(object sender, EventArgs e) {
            Point3d cPos;
            try {
                DataGridViewRow cRow = m_cDatagridView.CurrentRow ;
                BlockReference cBlk = cRow.Tag as BlockReference;
                Polyline cPoly = cRow.Tag as Polyline;
                Polyline2d cPoly2D = cRow.Tag as Polyline2d;
                if (cBlk != null) {
                    cPos = cBlk.Position;
                } else if (cPoly != null) {
                    Point3dCollection cColl = new Point3dCollection();
                    cPoly.GetStretchPoints(cColl);
                    cPos = cColl[0];
                } else if (cPoly2D != null) {
                    Point3dCollection cColl = new Point3dCollection();
                    cPoly2D.GetStretchPoints(cColl);
                    cPos = cColl[0];
                } else {
                    throw new Exception("Impossibile ottenere l'oggetto.");
                }
                
                SgPromptMng.Zoom(cPos,10);

            } catch (Exception exc) {
                m_cLblErr.Text = exc.Message;
                return;
            }

            m_cLblErr.Text = String.Format("Posizione: x:{0} y:{1}", cPos.X, cPos.Y);
        }

        private void SgQuerySearchDlg_Load(object sender, EventArgs e) {

        }

        private void button1_Click(object sender, EventArgs e) {
            Close();
        }

        /// <summary>
        /// Clearing the selection makes the next search pass a null tipology.
        /// </summary>
        private void button2_Click(object sender, EventArgs e) {
            m_cCmbTipologies.SelectedIndex = -1;
        }

        private void m_cLblErr_Click(object sender, EventArgs e) {

        }
    }
}//end namespace
