/*
 * Edits the ordered vertex list of a boundary, shown in a grid bound through a BindingSource to a
 * list of AnGlobalPoint whose Nome, Colore and Stile columns hold a point name, a one-letter color
 * code and a one-letter style code. Vertices come from typed names, appended or inserted after the
 * selected row, or from tracing a polyline in the drawing, where each traced vertex is matched to
 * the nearest point on the "RILPunti" layer. Both paths write to the same list, which the second
 * constructor takes from the caller, so edits show up in the caller's list. Confirming needs at
 * least two named, known points, then closes the dialog and hands the list, comment and parcel
 * fields to the engine for drawing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Norrimex.LanguageRes;
using Norrimex.Class.JIG_Interactive;
using AnJobs;

using DataGridViewColumn = System.Windows.Forms.DataGridViewColumn;
using BindingSource = System.Windows.Forms.BindingSource;
using TextBox = System.Windows.Forms.TextBox;
using Button = System.Windows.Forms.Button;
using Label = System.Windows.Forms.Label;
using Color = Autodesk.AutoCAD.Colors.Color;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Geometry;

namespace Norrimex.Dialogs.Libretto
{
    public partial class AnContornoWfDlg : Form
    {

        /// <summary>
        /// Filled from the parcel text boxes when OK is pressed; the constructor only shows its
        /// incoming parcel values in those boxes and does not store them here.
        /// </summary>
        public string Particella { get { return m_csPart; } set { m_csPart = value; } }
        public string PartMadre { get { return m_csPartMadre; } set { m_csPartMadre = value; } }
        /// <summary>
        /// Starts as the polygon's name when a polygon is given and is overwritten with the comment
        /// box text on OK.
        /// </summary>
        public string Commento { get { return m_csCommento; } set { m_csCommento = value; } }


        private string m_csCommento = "";
        private string m_csPart = "";
        private string m_csPartMadre = "";


        /// <summary>
        /// These defaults match the first item of each row combo, are replaced whenever a combo
        /// selection changes, and are stamped onto each new row.
        /// </summary>
        private string m_csStyleDefault = "C";
        private string m_csColorDefault = "N";


        #region Membri sensibili alla governance

        /// <summary>
        ///  qui va la gestione di Poligoni e stato !! 
        /// </summary>
        private List<AnGlobalPoint> m_cPointsList;
        /// <summary>
        /// Passed to DrawContorno together with m_cPoly, which is null when the parameterless
        /// constructor is used.
        /// </summary>
        private bool m_bIsNew;
        private AnPolygon m_cPoly;
        /// <summary>
        /// Gates the sampling button: while true, pressing it does nothing.
        /// </summary>
        private bool m_bIsActive;

        #endregion

        /// <summary>
        /// One BindingSource reused for the grid; since List&lt;T&gt; raises no change
        /// notifications, ResetBindings(false) must follow each change to the list for the rows to
        /// refresh.
        /// </summary>
        private BindingSource _bsPoints = new BindingSource();

        /// <summary>
        /// Starts with an empty list and treats the boundary as new.
        /// </summary>
        public AnContornoWfDlg()
        {
            this.InitializeComponent();

            this.m_cPointsList = new List<AnGlobalPoint>();

            this.InitiDlg();

            m_bIsNew = true;
        }

        ///////////////////////////////////////////////////

        public AnContornoWfDlg(AnPolygon cPoly, ref List<AnGlobalPoint> cPointsList, string csPart, string csPartMadre, double dArea, double dPerimetro, bool bIsNew)
        {
            this.InitializeComponent();

            // InitiDlg binds the grid to this temporary empty list; LoadPoints below rebinds it to
            // the caller's list.
            this.m_cPointsList = new List<AnGlobalPoint>();

            this.InitiDlg();

            this.m_cPoly = cPoly;
            if (cPoly != null)
            {
                m_csCommento = cPoly.Name;
            }
            m_bIsNew = bIsNew;
            // Keeps the caller's list reference, not a copy, so every add or insert also changes
            // the list the caller passed.
            m_cPointsList = cPointsList;

            this.LoadPoints(cPointsList);

            // Only the three bound columns stay visible.
            foreach (DataGridViewColumn column in m_dgPoints.Columns)
            {
                if ((column.DataPropertyName == "Nome") || (column.DataPropertyName == "Colore") || (column.DataPropertyName == "Stile"))
                {
                    column.Visible = true;
                }
                else
                {
                    column.Visible = false;
                }

            }

            // Zero means no value and leaves the box empty; otherwise three decimals are shown,
            // e.g. 152.4567 becomes "152.457".
            if (dArea != 0)
                m_txtArea.Text = dArea.ToString("f3");

            if (dPerimetro != 0)
                m_txtPerimetro.Text = dPerimetro.ToString("f3");

            m_txtPart.Text = csPart;
            m_txtPartMadre.Text = csPartMadre;
            this.m_txtName.Text = m_csCommento;
        }

        ///////////////////////////////////////////////////

        private void InitiDlg()
        {
            // Sets localized texts, then builds the three grid columns by hand with
            // AutoGenerateColumns off, so only Nome, Colore and Stile appear.
            this.Text = Language.AnBoundary;

            this.m_lblTitle.Text = Language.Boundary;
            this.m_lblComment.Text = Language.Comment;
            this.m_lblNameVertex.Text = Language.NameVertex;
            this.m_btnAccoda.Text = Language.Append;
            this.m_lblArea.Text = Language.Area;
            this.m_lblLunghezza.Text = Language.Length;
            this.m_lblParticella.Text = "Particella";
            this.m_lblParticellaMadre.Text = "Pat. Madre";
            this.m_btnAdd.Text = Language.AddPoint;
            this.m_btnCancel.Text = Language.Cancel;

            // CONFIGURAZIONE DATAGRIDVIEW
            m_dgPoints.AutoGenerateColumns = false;
            m_dgPoints.AllowUserToAddRows = false;
            m_dgPoints.RowHeadersVisible = false;
            m_dgPoints.MultiSelect = false;
            m_dgPoints.SelectionMode = DataGridViewSelectionMode.FullRowSelect;

            // COLONNA NOME (TestoBox)
            DataGridViewTextBoxColumn txtCol = new DataGridViewTextBoxColumn();
            txtCol.HeaderText = Language.Point;
            txtCol.DataPropertyName = "Nome"; // Deve corrispondere alla proprietà della classe!
            txtCol.Width = 90;
            m_dgPoints.Columns.Add(txtCol);

            // COLONNA COLORE (ComboBox)
            DataGridViewComboBoxColumn colorCol = new DataGridViewComboBoxColumn();
            colorCol.HeaderText = Language.Color;
            colorCol.DataPropertyName = "Colore";
            colorCol.Width = 90;
            // A combo column must contain every value found in its bound property or the grid
            // raises DataError for that cell; these codes match those produced by GetColoredColor
            // and the row combos.
            colorCol.Items.AddRange("N", "R", "V");
            m_dgPoints.Columns.Add(colorCol);

            // COLONNA STILE (ComboBox)
            DataGridViewComboBoxColumn styleCol = new DataGridViewComboBoxColumn();
            styleCol.HeaderText = Language.Type;
            styleCol.DataPropertyName = "Stile";
            styleCol.Width = 90;
            styleCol.Items.AddRange("C", "T", "P");
            m_dgPoints.Columns.Add(styleCol);

            // BIND DATI
            _bsPoints.DataSource = m_cPointsList;
            m_dgPoints.DataSource = _bsPoints;

            // Setting index 0 fires the SelectedIndexChanged handlers, which set the defaults to
            // "N" and "C".
            m_cmbRowColor.SelectedIndex = 0;
            m_cmbRowStyle.SelectedIndex = 0;
        }

        /// <summary>
        /// Maps an AutoCAD color to the grid code: ACI index 1 gives "R", ACI index 3 gives "V",
        /// any other color gives "N".
        /// </summary>
        private string GetColoredColor(Color cColor)
        {

            if (cColor == Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByAci, 1))
            {
                return "R";
            }
            else if (cColor == Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByAci, 3))
            {
                return "V";
            }
            return "N";
        }

        /// <summary>
        /// Dotted gives "P", Dashed gives "T", every other LineState gives "C".
        /// </summary>
        private string GetColoredStile(LineState cStile)
        {
            if (cStile == LineState.Dotted)
            {
                return "P";
            }
            else if (cStile == LineState.Dashed)
            {
                return "T";
            }

            return "C";
        }

        // Gestione evento al termine del tracciamento
        private void JIGEndProcess(object sender, EventArgs e)
        {
            // Runs when the jig ends; the dialog was hidden when sampling started and is shown
            // again here.
            this.Show();

            // Largest distance, in drawing units, at which a traced vertex still matches a survey
            // point.
            double dTolleranza = 1;
            PolylineDataModel cPoly = sender as PolylineDataModel;

            if (cPoly == null)
            {
                MessageBox.Show("Errore nel recupero del modello dati dal Poligono.");
                return;
            }

            try
            {

                AnPromptMng cManager = new AnPromptMng();

                ObjectId[] cPtIdArray;
                // Candidate points are all POINT entities on layer "RILPunti".
                cManager.GetEntitiesIdByLayerType("POINT", "RILPunti", out cPtIdArray);

                List<DBPoint> cPtArray;
                if (!cManager.GetPointsFromObjectIdArray(cPtIdArray, out cPtArray))
                {
                    cManager.EditorWriteMessage(cManager.LastError);
                    return;
                }

                int iRow = 0;
                List<ObjectId> cIdValues = new List<ObjectId>();

                // The first segment adds both its start and end; each later segment adds only its
                // end, since its start repeats the previous end. Example: segments A→B, B→C, C→D
                // give rows A, B, C, D.
                foreach (SegmentData segment in cPoly.GetFullModel())
                {

                    cIdValues.Add(segment.ObjectId);
                    DBPoint cPoint;
                    double dDist = 0;
                    if (iRow == 0)
                    {
                        cPoint = cManager.FindNearestPoint(cPtArray, segment.StartPoint, out dDist);

                    }
                    else
                    {
                        cPoint = cManager.FindNearestPoint(cPtArray, segment.EndPoint, out dDist);

                    }

                    // An unmatched vertex is reported and skipped; because continue also skips
                    // iRow++, the next segment is then handled as the first and contributes its
                    // start as well.
                    if (cPoint == null || dDist > dTolleranza)
                    {
                        Program.PromptMng.EditorWriteMessage("Punto non trovato nel libretto ");
                        continue;
                    }

                    string csName;
                    Program.Database.GetPointName(cManager.GetObjectIdValue(cPoint.ObjectId), out csName);

                    AnGlobalPoint cPt = new AnGlobalPoint(csName, "");
                    cPt.Colore = GetColoredColor(segment.SegmentColor);
                    cPt.Stile = GetColoredStile(segment.Style);

                    // Traced points are appended after any rows already in the list.
                    this.m_cPointsList.Add(cPt);

                    if (iRow == 0)
                    {
                        cPoint = cManager.FindNearestPoint(cPtArray, segment.EndPoint, out dDist);

                        if (cPoint == null || dDist > dTolleranza)
                        {
                            Program.PromptMng.EditorWriteMessage("Punto non trovato nel libretto ");
                            continue;
                        }

                        Program.Database.GetPointName(cManager.GetObjectIdValue(cPoint.ObjectId), out csName);

                        AnGlobalPoint cPt1 = new AnGlobalPoint(csName, "");
                        cPt1.Colore = GetColoredColor(segment.SegmentColor);
                        cPt1.Stile = GetColoredStile(segment.Style);
                        this.m_cPointsList.Add(cPt1);
                    }

                    iRow++;
                }

                this._bsPoints.ResetBindings(false);

                // Erases the traced segments once the rows are built.
                cManager.EraseObjectsFast(cIdValues);

                // Confirms at once through the OK handler, so validation messages and drawing
                // follow without a further click.
                m_btnOk_Click(null, null);
                
            }
            catch (System.Exception ex)
            {
                Program.MessageBox(ex.Message);
            }
        }

        /// <summary>
        /// Hides the dialog, gives focus to the drawing view and starts the jig; JIGEndProcess
        /// receives the traced model when tracing ends.
        /// </summary>
        private void m_btnCampiona_Click(object sender, EventArgs e)
        {
            if (m_bIsActive)
                return;

            this.Hide();

            Utils.SetFocusToDwgView();

            PolylineJig.RunMyCustomJig(JIGEndProcess);
        }

        /// <summary>
        /// Binds the grid to a new BindingSource over the current list rather than to _bsPoints.
        /// </summary>
        private void UpdatePointGrid()
        {
            if (this.m_cPointsList == null)
                return;

            this.m_dgPoints.AutoGenerateColumns = false;

            BindingSource cSource = new BindingSource();
            cSource.DataSource = m_cPointsList;

            this.m_dgPoints.DataSource = cSource;
        }

        /// <summary>
        /// Replaces the working list and points _bsPoints at it; the reference is kept, not copied.
        /// </summary>
        private void LoadPoints(List<AnGlobalPoint> list)
        {
            m_cPointsList = list;
            // LIGA il BindingSource alla nuova lista
            _bsPoints.DataSource = m_cPointsList;
            _bsPoints.ResetBindings(false);
        }

        /// <summary>
        /// Appends at the end with the current defaults; an empty name is refused here.
        /// </summary>
        private void m_btnAccoda_Click(object sender, EventArgs e)
        {
            string csNmVertex = this.m_txtPointName.Text;

            if (string.IsNullOrEmpty(csNmVertex))
            {
                Program.MessageBox(Language.msgvertexNameNoIns);
                return;
            }

            AnGlobalPoint cPoint = new AnGlobalPoint(csNmVertex, "");
            cPoint.Colore = m_csColorDefault;
            cPoint.Stile = m_csStyleDefault;

            // 1. Aggiunta alla lista
            m_cPointsList.Add(cPoint);

            // 2. Forza il binding
            _bsPoints.ResetBindings(false);

            // 3. Evidenziazione: Selezioniamo l'ultima riga
            int ultimaRiga = this._bsPoints.Count - 1;
            // The new row is the last one, so its index is Count - 1 right after the append.
            m_dgPoints.ClearSelection();
            m_dgPoints.Rows[ultimaRiga].Selected = true;
        }

        private void m_btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            // The listener is stopped only after the checks pass, so a failed check leaves it
            // running.

            m_csCommento = this.m_txtName.Text;

            Particella = this.m_txtPart.Text;
            PartMadre = this.m_txtPartMadre.Text;

  
            // Zero or one row is refused; a boundary needs at least two points.
            if (this.m_cPointsList.Count <= 1)
            {
                Program.MessageBox(Language.msgSelTwoPoints);
                return;
            }

            // Checks rows in order and stops at the first empty or unknown name, quoting its
            // 1-based row number.
            for (int i = 0; i < m_cPointsList.Count; i++)
            {
                AnGlobalPoint cPt = this.m_cPointsList[i];

                if (string.IsNullOrEmpty(cPt.Nome))
                {
                    Program.MessageBox(Language.msgNamePointRow + " " + (i + 1).ToString() + " " + Language.msgNotInsert);
                    return;
                }

                if (!Program.EngineMng.ExistPoint(cPt.Nome))
                {
                    Program.MessageBox(Language.msgAttPoint + " " + cPt.Nome + " " + Language.msgNotFound);
                    return;
                }
            }

            Program.StopListner();

            // The dialog closes before drawing, which runs between StopListner and StartListner.
            this.Close();

            Program.EngineMng.DrawContorno(m_bIsNew, m_cPoly, m_csCommento, Particella, PartMadre, m_cPointsList);

            Program.StartListner();
  
        }

        private void m_cmbRowColor_SelectedIndexChanged(object sender, EventArgs e)
        {
            // An empty selected text keeps the previous default.
            m_csColorDefault = string.IsNullOrEmpty(m_cmbRowColor.SelectedItem.ToString()) ? m_csColorDefault : m_cmbRowColor.SelectedItem.ToString();
        }

        private void m_btnAdd_Click(object sender, EventArgs e)
        {
            // Unlike the append button, no name check happens here; an empty name is accepted and
            // only refused on OK.
            AddNewRow(this.m_txtPointName.Text);
        }

        private void AddNewRow(string csName)
        {
            // Reads both combos again so the row gets their current values even if no change event
            // ran.
            m_csColorDefault = string.IsNullOrEmpty(m_cmbRowColor.SelectedItem.ToString()) ? m_csColorDefault : m_cmbRowColor.SelectedItem.ToString();
            m_csStyleDefault = string.IsNullOrEmpty(m_cmbRowStyle.SelectedItem.ToString()) ? m_csStyleDefault : m_cmbRowStyle.SelectedItem.ToString();

            // Prepariamo il nuovo oggetto
            AnGlobalPoint newPt = new AnGlobalPoint(csName, "");
            newPt.Colore =  m_csColorDefault;
            newPt.Stile = m_csStyleDefault;

            // With an empty list the row is added through the BindingSource, which adds it to the
            // underlying list, and no selection is needed.
            if (this._bsPoints.Count == 0)
            {
                this._bsPoints.Add(newPt);
            }
            else
            {
                // Otherwise a selected row is required and the new vertex goes right after it:
                // with row 2 selected it is inserted at index 3, and that row becomes selected.
                if (this.m_dgPoints.SelectedRows.Count == 0)
                {
                    MessageBox.Show("Seleziona una riga valida");
                    return;
                }

                // Identifica l'indice della riga selezionata
                int indiceSelezionato = this.m_dgPoints.SelectedRows[0].Index;
                int indiceNuovo = indiceSelezionato + 1;

                // Aggiunge un vertice nella posizione scelta
                m_cPointsList.Insert(indiceNuovo, newPt);
                
                // Aggiorniamo la vista della DataGridView
                this._bsPoints.ResetBindings(false);

                // FEEDBACK VISIVO: Selezioniamo la nuova riga
                this.m_dgPoints.ClearSelection();
                this.m_dgPoints.Rows[indiceNuovo].Selected = true;
            }
        }

        private void m_cmbRowStyle_SelectedIndexChanged(object sender, EventArgs e)
        {
            m_csStyleDefault = string.IsNullOrEmpty(m_cmbRowStyle.SelectedItem.ToString()) ? m_csStyleDefault : m_cmbRowStyle.SelectedItem.ToString();
        }

        private void AnContornoWfDlg_Load(object sender, EventArgs e)
        {

        }
    }
}
