/*
 * A Windows Forms dialog for pairing source points with destination points. The pairs are used to
 * work out a roto-translation, which is then applied to a point list and to drawing entities. Each
 * side gets its point either from a point group or by picking in the drawing, and Insert adds one
 * row to each list view so that rows pair by index. Clicking OK feeds the pairs into AnGestRoto
 * and transforms m_cPointsFromList, plus the group's texts and circles when a source group exists.
 * It then stores the pairs and the AnGestRoto results as XData on the source group and shows a
 * results dialog.
 */
using Autodesk.AutoCAD.DatabaseServices;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace ZenriTra
{
    public class AnpPointsRotraslateDlg : AnpBaseDlg
    {
        #region Private Properties
        /// <summary>
        /// Source group; when null the dialog picks source points directly in the drawing instead
        /// of reading them from a group, and no XData is written on OK.
        /// </summary>
        AnpGroupPoints m_cGrPointsFrom;
        AnpGroupPoints m_cGrPointsTo;
        /// <summary>
        /// Candidate source points that name lookups search; it is handed by ref to
        /// ApplyRototraslazione, so any reassignment made there lands in this field.
        /// </summary>
        List<AnpPoint> m_cPointsFromList;
        List<AnpPoint> m_cPointsToList;
        /// <summary>
        /// Source point currently chosen but not yet inserted; set by a name lookup or a pick, and
        /// reset to null by Insert and by every name change.
        /// </summary>
        AnpPoint m_cPointFromSel;
        AnpPoint m_cPointToSel;
        #endregion
        #region Componenti InitializeControl
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ListView m_cLVPointsFrom;
        private System.Windows.Forms.ColumnHeader m_cColNomeEntita;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.ListView m_cLVPointsTo;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader5;
        private System.Windows.Forms.ColumnHeader columnHeader6;
        private System.Windows.Forms.ColumnHeader columnHeader7;
        private System.Windows.Forms.Label m_lblTitolo;
        private System.Windows.Forms.TextBox m_txtGroupFrom;
        private System.Windows.Forms.TextBox m_txtGroupTo;
        private System.Windows.Forms.Button m_btnInsertP1;
        private System.Windows.Forms.TextBox m_txtP1Z;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox m_txtP1Y;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox m_txtP1X;
        private System.Windows.Forms.TextBox m_txtP1Name;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox m_txtPToZ;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox m_txtPToY;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.TextBox m_txtPToX;
        private System.Windows.Forms.TextBox m_txtPToName;
        private System.Windows.Forms.LinkLabel m_cLblSelPoly;
        private System.Windows.Forms.Button m_cBtnSelPolyLine;
        private System.Windows.Forms.LinkLabel linkLabel1;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.ColumnHeader columnHeader8;
        private System.Windows.Forms.ColumnHeader columnHeader9;
        public System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button m_btnDelete;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label1;
        #endregion 
        #region Constructors
        /// <summary>
        /// Stores the groups and lists only; the group fields decide in Load and in the Select
        /// methods whether each side works by group name or by picking.
        /// </summary>
        public AnpPointsRotraslateDlg(string csGroupName, AnpGroupPoints cGrPointsFrom, AnpGroupPoints cGrPointsTo, ref List<AnpPoint> cPointsFromList, List<AnpPoint> cPointsToList)
        {
            InitializeComponent();
            m_cGrPointsFrom = cGrPointsFrom;
            m_cGrPointsTo = cGrPointsTo;
            m_cPointsFromList = cPointsFromList;
            m_cPointsToList = cPointsToList;
        }
        #endregion 
        #region Private Method
        /// <summary>
        /// In group mode, the user selects a POINT entity and its ANP_POINT_NAME XData is written
        /// into the name box. That fires m_txtP1Name_TextChanged, which sets m_cPointFromSel by
        /// looking the name up. In pick mode, a picked coordinate becomes a new unnamed AnpPoint.
        /// </summary>
        private void SelectPointsFrom()
        {
            //NASCONDO IL FORM
            Opacity = 0;
            if (m_cGrPointsFrom != null)
            {
                //SELEZIONO IL GRUPPO
                Entity eDbEntity;
                // Any nonzero result is treated as a cancelled or failed selection, so the form is
                // restored and nothing changes.
                if (AnpPromptMng.SelectEntity(out eDbEntity, "POINT", ZenriTra.Properties.AnpCustomResource.msgSelPoint, "") != 0)
                {
                    Opacity = 100;
                    return;
                }
                string csCode;
                if (Program.AnpDocument.Database.GetXData(eDbEntity.ObjectId, AnpCommon.AppXDataName, "ANP_POINT_NAME", out csCode))
                {
                    m_txtP1Name.Text = csCode;
                }
                else
                {
                    // Clearing the name also clears the coordinates and the current selection
                    // through the TextChanged handler, so a wrong entity leaves nothing selected.
                    m_txtP1Name.Text = "";
                    AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgPointSelNotCorrect);
                }

            }
            else
            {
                //SELEZIONO IL PUNTO
                Autodesk.AutoCAD.Geometry.Point3d p3d;
                if (AnpPromptMng.SelectPoint(out p3d, ZenriTra.Properties.AnpCustomResource.msgSelPoint) != 0)
                {
                    Opacity = 100;
                    return;
                }

                // Rounding to three decimals affects only the display, for example 12.34567 shows
                // as 12.346; the AnpPoint built below keeps the full-precision coordinate.
                m_txtP1X.Text = Math.Round(p3d.X, 3).ToString();
                m_txtP1Y.Text = Math.Round(p3d.Y, 3).ToString();
                m_txtP1Z.Text = Math.Round(p3d.Z, 3).ToString();
                m_cPointFromSel = new AnpPoint("", p3d, AnpPointType.MODELPOINT);
            }
            Opacity = 100;
        }
        /// <summary>
        /// Mirror of SelectPointsFrom for the destination side, using m_cGrPointsTo, the PTo text
        /// boxes and m_cPointToSel.
        /// </summary>
        private void SelectPointsTo()
        {
            //NASCONDO IL FORM
            Opacity = 0;
            if (m_cGrPointsTo != null)
            {
                //SELEZIONO IL GRUPPO
                Entity eDbEntity;
                if (AnpPromptMng.SelectEntity(out eDbEntity, "POINT", ZenriTra.Properties.AnpCustomResource.msgSelPoint, "") != 0)
                {
                    Opacity = 100;
                    return;
                }
                string csCode;
                if (Program.AnpDocument.Database.GetXData(eDbEntity.ObjectId, AnpCommon.AppXDataName, "ANP_POINT_NAME", out csCode))
                {
                    m_txtPToName.Text = csCode;
                }
                else
                {
                    m_txtPToName.Text = "";
                    AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgPointSelNotCorrect);
                }

            }
            else
            {
                //SELEZIONO IL PUNTO
                Autodesk.AutoCAD.Geometry.Point3d p3d;
                if (AnpPromptMng.SelectPoint(out p3d, ZenriTra.Properties.AnpCustomResource.msgSelPoint) != 0)
                {
                    Opacity = 100;
                    return;
                }

                m_txtPToX.Text = Math.Round(p3d.X, 3).ToString();
                m_txtPToY.Text = Math.Round(p3d.Y, 3).ToString();
                m_txtPToZ.Text = Math.Round(p3d.Z, 3).ToString();
                m_cPointToSel = new AnpPoint("", p3d, AnpPointType.MODELPOINT);
            }
            Opacity = 100;
        }
        #endregion
        #region Private Event Method
        /// <summary>
        /// With no group, the name box is disabled, so points on that side can only come from
        /// picking.
        /// </summary>
        private void AnpPointsRotraslateDlg_Load(object sender, EventArgs e)
        {
            //INIZIALIZZO LA PARTE DI SELEZIONE DEI PUNTI
            if (m_cGrPointsFrom != null)
                m_txtGroupFrom.Text = m_cGrPointsFrom.Name;
            else
                m_txtP1Name.Enabled = false;

            if (m_cGrPointsTo != null)
                m_txtGroupTo.Text = m_cGrPointsTo.Name;
            else
                m_txtPToName.Enabled = false;
        }
        private void m_btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }
        /// <summary>
        /// Needs at least two rows in each list and equal counts, because the rows pair by index.
        /// It transforms everything between undo marks, then builds the XData strings from the
        /// points as they stand after the transformation.
        /// </summary>
        private void m_btnOk_Click(object sender, EventArgs e)
        {
            
            //CONTROLLO - DEVONO ESSERCI ALMENO DUE PUNTI DA ROTOTRASLARE
            if (m_cLVPointsTo.Items.Count < 2)
            {
                AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgAttTwoPoints);
                return;
            }
            //CONTROLLO - DEVONO ESSERCI ALMENO DUE PUNTI DA ROTOTRASLARE
            if (m_cLVPointsFrom.Items.Count < 2)
            {
                AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgAttTwoPoints);
                return;
            }
            //CONTROLLO - NELLE DUE LISTE DEVONO ESSERCI LO STESSO NUMERO DI PUNTI
            if (m_cLVPointsTo.Items.Count != m_cLVPointsFrom.Items.Count)
            {
                AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgNumPointsError);
                return;
            }
            //VADO IN ATTESA
            Cursor = Cursors.WaitCursor;

            //INIZIALIZZO IL PUNTO DI UNDO
            Program.AnpDocument.ActiveAcadDocument.StartUndoMark();

            //DICHIARO E RICHIAMO UNA VARIABILE INTERNA DELLA ROTOTRASLAZIONE
            AnGestRoto anGestRoto = new AnGestRoto();
            List<AnpPoint> listOldPoints = new List<AnpPoint>();
            List<AnpPoint> listNewPoints = new List<AnpPoint>();

            // Row i of the source list pairs with row i of the destination list. Both list views
            // are filled only through Insert and emptied only through Delete, which keep the
            // pairing.
            for (int i = 0; i < m_cLVPointsFrom.Items.Count; i++)
            {
                ListViewItem cItemFrom = m_cLVPointsFrom.Items[i];
                ListViewItem cItemTo = m_cLVPointsTo.Items[i];
                // Tags are always AnpPoint objects set at insert time.
                var pointFrom = cItemFrom.Tag as AnpPoint;
                var pointTo = cItemTo.Tag as AnpPoint;
                // Copies the current coordinates into PointLocal before ApplyRototraslazione runs
                // on the list.
                pointFrom.PointLocal = new Autodesk.AutoCAD.Geometry.Point3d(pointFrom.Point.X, pointFrom.Point.Y, pointFrom.Point.Z);
                listOldPoints.Add(pointFrom);
                listNewPoints.Add(pointTo);
                anGestRoto.AddPLocal(pointFrom.Point);
                anGestRoto.AddPGlobal(pointTo.Point);
            }
            //EFFETTUO LA ROTOTRASLAZIONE DEI PUNTI
            anGestRoto.ApplyRototraslazione(ref m_cPointsFromList);

            //APPLICO LA ROTOTRASLAZIONE ANCHE ALLE ETICHETTE E ALLE POLILINEE
            List<DBObject> eEntPointList;
            List<DBObject> eEntCircleList;

            AnpPointsMng cPointsMng = new AnpPointsMng();
            // Only a source group has entities to move; in pick mode only the point list is
            // transformed.
            if (m_cGrPointsFrom != null)
            {
                // Texts and circles of the group are transformed with the same AnGestRoto state
                // built from the pairs above.
                cPointsMng.GetCodiciFromGroup(m_cGrPointsFrom, out eEntPointList, out eEntCircleList);
                anGestRoto.ApplyRototraslazioneText(eEntPointList);
                anGestRoto.ApplyRototraslazioneCircle(eEntCircleList);
            }

            Cursor = Cursors.Arrow;
            // Hides this dialog while the result dialog is shown over it.
            Opacity = 0;

            //CHIUDO IL PUNTO UNDO
            Program.AnpDocument.ActiveAcadDocument.EndUndoMark();

            //COSTRUISCO LA STRINGA DEI PUNTI
            string psPointsOldList = "";
            // Builds "name;x;y;z" entries joined by "$". For points A(1,2,3) and B(4,5,6), the
            // first pass gives "A;1;2;3" and the second appends "$B;4;5;6". The doubles are
            // formatted with the current culture.
            foreach (AnpPoint item in listOldPoints)
            {
                // An empty accumulator marks the first entry, so no "$" is placed before it. A
                // first point with an empty name therefore yields ";x;y;z".
                if (string.IsNullOrEmpty(psPointsOldList))
                    psPointsOldList = item.Name;
                else
                    psPointsOldList = psPointsOldList + "$" + item.Name; ;
                psPointsOldList = psPointsOldList + ";" + item.Point.X + ";" + item.Point.Y + ";" + item.Point.Z;
            }
            if (m_cGrPointsFrom != null)
                Program.AnpDocument.Database.SetXData(m_cGrPointsFrom.ObjectId, AnpCommon.AppXDataName, "ANP_POINTS_ROTOPNTSFROM", psPointsOldList);

            // Same encoding for the destination points. It is also stored on the source group,
            // under the key for destination points.
            string psPointsNewList = "";
            foreach (AnpPoint item in listNewPoints)
            {
                if (string.IsNullOrEmpty(psPointsNewList))
                    psPointsNewList = item.Name;
                else
                    psPointsNewList = psPointsNewList + "$" + item.Name; ;
                psPointsNewList = psPointsNewList + ";" + item.Point.X + ";" + item.Point.Y + ";" + item.Point.Z;
            }
            if (m_cGrPointsFrom != null)
                Program.AnpDocument.Database.SetXData(m_cGrPointsFrom.ObjectId, AnpCommon.AppXDataName, "ANP_POINTS_ROTOPNTSTO", psPointsNewList);
            

            //IMPOSTO I DATI XDATA SUL GRUPPO PUNTI
            if (m_cGrPointsFrom != null)
            {
                // The four AnGestRoto results are stored as text on the source group, next to the
                // point strings written above.
                Program.AnpDocument.Database.SetXData(m_cGrPointsFrom.ObjectId, AnpCommon.AppXDataName, "ANP_POINTS_ROTOSCMEDIO", anGestRoto.SM + "");
                Program.AnpDocument.Database.SetXData(m_cGrPointsFrom.ObjectId, AnpCommon.AppXDataName, "ANP_POINTS_ROTOANGOLO", anGestRoto.AN + "");
                Program.AnpDocument.Database.SetXData(m_cGrPointsFrom.ObjectId, AnpCommon.AppXDataName, "ANP_POINTS_ROTOSCALA", anGestRoto.SC + "");
                Program.AnpDocument.Database.SetXData(m_cGrPointsFrom.ObjectId, AnpCommon.AppXDataName, "ANP_POINTS_ROTODISLMEDIO", anGestRoto.DislivelloMedio + "");
            }

            //MOSTRO LA FINESTRA DEI RISULTATI
            var fmRot = new AnpPointsRotResultDlg(listOldPoints, listNewPoints, anGestRoto.SM, anGestRoto.AN, anGestRoto.SC, anGestRoto.DislivelloMedio);
            // The dialog waits here until the result window is closed, then refreshes the palette
            // and closes.
            fmRot.ShowDialog(this);

            //INIZIALIZZO LA CONTROLLER
            Program.MainPalette.InitializeControl();
            Close();
            
        }
        /// <summary>
        /// Clears the coordinates and the selection first, so a name that matches nothing leaves no
        /// point selected. The first exact, case-sensitive name match in m_cPointsFromList is then
        /// selected. Setting the text from code, as Insert and SelectPointsFrom do, also runs this.
        /// </summary>
        private void m_txtP1Name_TextChanged(object sender, EventArgs e)
        {
            string csCode = m_txtP1Name.Text;
            m_txtP1X.Text = "";
            m_txtP1Y.Text = "";
            m_txtP1Z.Text = "";
            m_cPointFromSel = null;
            if (String.IsNullOrEmpty(csCode)) return;
            foreach (AnpPoint point in m_cPointsFromList)
            {
                if (csCode == point.Name)
                {
                    m_txtP1X.Text = Math.Round(point.Point.X, 3).ToString();
                    m_txtP1Y.Text = Math.Round(point.Point.Y, 3).ToString();
                    m_txtP1Z.Text = Math.Round(point.Point.Z, 3).ToString();
                    m_cPointFromSel = point;
                    return;
                }
            }
        }
        /// <summary>
        /// Destination counterpart of the source-name lookup, searching m_cPointsToList and setting
        /// m_cPointToSel.
        /// </summary>
        private void m_txtPToName_TextChanged(object sender, EventArgs e)
        {
            string csCode = m_txtPToName.Text;
            m_txtPToX.Text = "";
            m_txtPToY.Text = "";
            m_txtPToZ.Text = "";
            m_cPointToSel = null;
            if (String.IsNullOrEmpty(csCode)) return;
            foreach (AnpPoint point in m_cPointsToList )
            {
                if (csCode == point.Name)
                {
                    m_txtPToX.Text = Math.Round(point.Point.X, 3).ToString();
                    m_txtPToY.Text = Math.Round(point.Point.Y, 3).ToString();
                    m_txtPToZ.Text = Math.Round(point.Point.Z, 3).ToString();
                    m_cPointToSel = point;
                    return;
                }
            }            
        }
        /// <summary>
        /// Requires both a source and a destination selection, then appends one row to each list so
        /// both grow together and stay paired. The first column is Count+1, so with two rows
        /// already present the new rows are labelled "3".
        /// </summary>
        private void m_btnInsertP1_Click(object sender, EventArgs e)
        {
            //CONTROLLO - DEVO AVERE UN PUNTO SELEZIONATO
            if (m_cPointFromSel == null)
            {
                AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgAttNoPuntoSorgSel);
                return;
            }
            //CONTROLLO - DEVO AVERE UN PUNTO DESTINAZIONE SELEZIONATO
            if (m_cPointToSel == null)
            {
                AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgAttNoPuntoDestSel);
                return;
            }

            //INSERISCO I DATI NELLA LISTA DEI PUNTI SORG
            int iIndex = m_cLVPointsFrom.Items.Count + 1;
            ListViewItem cItem = m_cLVPointsFrom.Items.Add(iIndex.ToString());
            cItem.SubItems.Add(m_cPointFromSel.Name);
            cItem.SubItems.Add(Math.Round(m_cPointFromSel.Point.X, 3).ToString());
            cItem.SubItems.Add(Math.Round(m_cPointFromSel.Point.Y, 3).ToString());
            cItem.SubItems.Add(Math.Round(m_cPointFromSel.Point.Z, 3).ToString());
            cItem.Tag = m_cPointFromSel;
            m_cPointFromSel = null;
            // Emptying the name box triggers the TextChanged reset as well.
            m_txtP1Name.Text = "";
            m_txtP1X.Text = "";
            m_txtP1Y.Text = "";
            m_txtP1Z.Text = "";

            //INSERISCO I DATI NELLA LISTA DEI PUNTI DEST.
            iIndex = m_cLVPointsTo.Items.Count + 1;
            cItem = m_cLVPointsTo.Items.Add(iIndex.ToString());
            cItem.SubItems.Add(m_cPointToSel.Name);
            cItem.SubItems.Add(Math.Round(m_cPointToSel.Point.X, 3).ToString());
            cItem.SubItems.Add(Math.Round(m_cPointToSel.Point.Y, 3).ToString());
            cItem.SubItems.Add(Math.Round(m_cPointToSel.Point.Z, 3).ToString());
            cItem.Tag = m_cPointToSel;
            m_cPointToSel = null;
            m_txtPToName.Text = "";
            m_txtPToX.Text = "";
            m_txtPToY.Text = "";
            m_txtPToZ.Text = "";
        }
        /// <summary>
        /// Adds a row to the destination list alone and leaves the text boxes filled. The lists
        /// then differ in length, and OK rejects that until they match.
        /// </summary>
        private void m_btnPToInsert_Click(object sender, EventArgs e)
        {
            if (m_cPointToSel == null)
                return;
            //INSERISCO I DATI NELLA LISTA DEI PUNTI DEST.
            int iIndex = m_cLVPointsTo.Items.Count + 1;
            ListViewItem cItem = m_cLVPointsTo.Items.Add(iIndex.ToString());
            cItem.SubItems.Add(m_cPointToSel.Name);
            cItem.SubItems.Add(Math.Round(m_cPointToSel.Point.X, 3).ToString());
            cItem.SubItems.Add(Math.Round(m_cPointToSel.Point.Y, 3).ToString());
            cItem.SubItems.Add(Math.Round(m_cPointToSel.Point.Z, 3).ToString());
            cItem.Tag = m_cPointToSel;
            m_cPointToSel = null;
        }
        /// <summary>
        /// The link label and the button both start the same source selection.
        /// </summary>
        private void m_cLblSelPoly_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SelectPointsFrom();
        }
        private void m_cBtnSelPolyLine_Click(object sender, EventArgs e)
        {
            SelectPointsFrom();
        }
        /// <summary>
        /// The link label and the button both start the same destination selection.
        /// </summary>
        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SelectPointsTo();
        }
        private void button1_Click(object sender, EventArgs e)
        {
            SelectPointsTo();
        }
        /// <summary>
        /// Selects the destination row at the same index, so the user sees the pair. MultiSelect is
        /// off, so SelectedItems[0] is the only selection.
        /// </summary>
        private void m_cLVPointsFrom_SelectedIndexChanged(object sender, EventArgs e)
        {
            //SE NON C'È NUSSO RITORNO
            if (m_cLVPointsFrom.SelectedItems.Count == 0)
                return;

            int iIndex = m_cLVPointsFrom.SelectedItems[0].Index;
            if (m_cLVPointsTo.Items.Count <= iIndex)
                return;
            // The other list's handler is detached while its selection is set. Otherwise that
            // handler would fire and reselect in this list again.
            m_cLVPointsTo.SelectedIndexChanged -= m_cLVPointsTo_SelectedIndexChanged;
            m_cLVPointsTo.SelectedItems.Clear();
            m_cLVPointsTo.Items[iIndex].Selected = true;
            m_cLVPointsTo.SelectedIndexChanged += m_cLVPointsTo_SelectedIndexChanged;

        }
        /// <summary>
        /// Same synchronisation in the opposite direction.
        /// </summary>
        private void m_cLVPointsTo_SelectedIndexChanged(object sender, EventArgs e)
        {
            //SE NON C'È NUSSO RITORNO
            if (m_cLVPointsTo.SelectedItems.Count == 0)
                return;

            int iIndex = m_cLVPointsTo.SelectedItems[0].Index;
            if (m_cLVPointsFrom.Items.Count <= iIndex)
                return;
            m_cLVPointsFrom.SelectedIndexChanged -= m_cLVPointsFrom_SelectedIndexChanged;
            m_cLVPointsFrom.SelectedItems.Clear();
            m_cLVPointsFrom.Items[iIndex].Selected = true;
            m_cLVPointsFrom.SelectedIndexChanged += m_cLVPointsFrom_SelectedIndexChanged;
        }
        /// <summary>
        /// Deletes the selected pair from both lists at the same index, after a Yes/No
        /// confirmation. The remaining rows keep their index labels.
        /// </summary>
        private void m_btnDelete_Click(object sender, EventArgs e)
        {
            //SE NON C'È NUSSO RITORNO
            if (m_cLVPointsFrom.SelectedItems.Count == 0)
                return;

            int iIndex = m_cLVPointsFrom.SelectedItems[0].Index;
            if (m_cLVPointsTo.Items.Count <= iIndex)
                return;

            if (MessageBox.Show(ZenriTra.Properties.AnpCustomResource.msgSureDelObjectSel, "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                return;

            m_cLVPointsFrom.Items[iIndex].Remove();
            m_cLVPointsTo.Items[iIndex].Remove();

        }
        #endregion 
        
        #region InitializeControl
        /// <summary>Clean up any resources being used.</summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer components container when disposing is requested, before the
            // base dialog cleans up.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Builds the controls and wires every event handler used above. OK and Cancel exist only
        /// as locals here. Cancel is the form's CancelButton, so Esc triggers its Close. Both list
        /// views allow single selection only and sort ascending on their first column.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpPointsRotraslateDlg));
            System.Windows.Forms.Button m_btnOk = new System.Windows.Forms.Button();
            System.Windows.Forms.Button m_btnCancel = new System.Windows.Forms.Button();
            this.m_cLVPointsFrom = new System.Windows.Forms.ListView();
            this.columnHeader8 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.m_cColNomeEntita = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader2 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader3 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader4 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.m_cLVPointsTo = new System.Windows.Forms.ListView();
            this.columnHeader9 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader1 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader5 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader6 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader7 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.m_lblTitolo = new System.Windows.Forms.Label();
            this.m_cLblSelPoly = new System.Windows.Forms.LinkLabel();
            this.m_cBtnSelPolyLine = new System.Windows.Forms.Button();
            this.m_btnInsertP1 = new System.Windows.Forms.Button();
            this.m_txtP1Z = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.m_txtP1Y = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.m_txtP1X = new System.Windows.Forms.TextBox();
            this.m_txtP1Name = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.m_txtGroupFrom = new System.Windows.Forms.TextBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.button1 = new System.Windows.Forms.Button();
            this.m_txtGroupTo = new System.Windows.Forms.TextBox();
            this.m_txtPToZ = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.m_txtPToY = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.m_txtPToX = new System.Windows.Forms.TextBox();
            this.m_txtPToName = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.m_btnDelete = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_btnOk
            // 
            resources.ApplyResources(m_btnOk, "m_btnOk");
            m_btnOk.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            m_btnOk.Name = "m_btnOk";
            m_btnOk.UseVisualStyleBackColor = true;
            m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // m_btnCancel
            // 
            resources.ApplyResources(m_btnCancel, "m_btnCancel");
            m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            m_btnCancel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.UseVisualStyleBackColor = true;
            m_btnCancel.Click += new System.EventHandler(this.m_btnCancel_Click);
            // 
            // m_cLVPointsFrom
            // 
            this.m_cLVPointsFrom.BackColor = System.Drawing.Color.White;
            this.m_cLVPointsFrom.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader8,
            this.m_cColNomeEntita,
            this.columnHeader2,
            this.columnHeader3,
            this.columnHeader4});
            resources.ApplyResources(this.m_cLVPointsFrom, "m_cLVPointsFrom");
            this.m_cLVPointsFrom.ForeColor = System.Drawing.Color.DimGray;
            this.m_cLVPointsFrom.FullRowSelect = true;
            this.m_cLVPointsFrom.GridLines = true;
            this.m_cLVPointsFrom.HideSelection = false;
            this.m_cLVPointsFrom.MultiSelect = false;
            this.m_cLVPointsFrom.Name = "m_cLVPointsFrom";
            this.m_cLVPointsFrom.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.m_cLVPointsFrom.UseCompatibleStateImageBehavior = false;
            this.m_cLVPointsFrom.View = System.Windows.Forms.View.Details;
            this.m_cLVPointsFrom.SelectedIndexChanged += new System.EventHandler(this.m_cLVPointsFrom_SelectedIndexChanged);
            // 
            // columnHeader8
            // 
            resources.ApplyResources(this.columnHeader8, "columnHeader8");
            // 
            // m_cColNomeEntita
            // 
            resources.ApplyResources(this.m_cColNomeEntita, "m_cColNomeEntita");
            // 
            // columnHeader2
            // 
            resources.ApplyResources(this.columnHeader2, "columnHeader2");
            // 
            // columnHeader3
            // 
            resources.ApplyResources(this.columnHeader3, "columnHeader3");
            // 
            // columnHeader4
            // 
            resources.ApplyResources(this.columnHeader4, "columnHeader4");
            // 
            // m_cLVPointsTo
            // 
            this.m_cLVPointsTo.BackColor = System.Drawing.Color.White;
            this.m_cLVPointsTo.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader9,
            this.columnHeader1,
            this.columnHeader5,
            this.columnHeader6,
            this.columnHeader7});
            resources.ApplyResources(this.m_cLVPointsTo, "m_cLVPointsTo");
            this.m_cLVPointsTo.ForeColor = System.Drawing.Color.DimGray;
            this.m_cLVPointsTo.FullRowSelect = true;
            this.m_cLVPointsTo.GridLines = true;
            this.m_cLVPointsTo.HideSelection = false;
            this.m_cLVPointsTo.MultiSelect = false;
            this.m_cLVPointsTo.Name = "m_cLVPointsTo";
            this.m_cLVPointsTo.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.m_cLVPointsTo.UseCompatibleStateImageBehavior = false;
            this.m_cLVPointsTo.View = System.Windows.Forms.View.Details;
            this.m_cLVPointsTo.SelectedIndexChanged += new System.EventHandler(this.m_cLVPointsTo_SelectedIndexChanged);
            // 
            // columnHeader9
            // 
            resources.ApplyResources(this.columnHeader9, "columnHeader9");
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // columnHeader5
            // 
            resources.ApplyResources(this.columnHeader5, "columnHeader5");
            // 
            // columnHeader6
            // 
            resources.ApplyResources(this.columnHeader6, "columnHeader6");
            // 
            // columnHeader7
            // 
            resources.ApplyResources(this.columnHeader7, "columnHeader7");
            // 
            // m_lblTitolo
            // 
            resources.ApplyResources(this.m_lblTitolo, "m_lblTitolo");
            this.m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
            this.m_lblTitolo.Name = "m_lblTitolo";
            // 
            // m_cLblSelPoly
            // 
            resources.ApplyResources(this.m_cLblSelPoly, "m_cLblSelPoly");
            this.m_cLblSelPoly.DisabledLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_cLblSelPoly.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_cLblSelPoly.Name = "m_cLblSelPoly";
            this.m_cLblSelPoly.TabStop = true;
            this.m_cLblSelPoly.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_cLblSelPoly_LinkClicked);
            // 
            // m_cBtnSelPolyLine
            // 
            resources.ApplyResources(this.m_cBtnSelPolyLine, "m_cBtnSelPolyLine");
            this.m_cBtnSelPolyLine.Name = "m_cBtnSelPolyLine";
            this.m_cBtnSelPolyLine.UseVisualStyleBackColor = true;
            this.m_cBtnSelPolyLine.Click += new System.EventHandler(this.m_cBtnSelPolyLine_Click);
            // 
            // m_btnInsertP1
            // 
            resources.ApplyResources(this.m_btnInsertP1, "m_btnInsertP1");
            this.m_btnInsertP1.Name = "m_btnInsertP1";
            this.m_btnInsertP1.UseVisualStyleBackColor = true;
            this.m_btnInsertP1.Click += new System.EventHandler(this.m_btnInsertP1_Click);
            // 
            // m_txtP1Z
            // 
            this.m_txtP1Z.BackColor = System.Drawing.Color.WhiteSmoke;
            resources.ApplyResources(this.m_txtP1Z, "m_txtP1Z");
            this.m_txtP1Z.Name = "m_txtP1Z";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // m_txtP1Y
            // 
            this.m_txtP1Y.BackColor = System.Drawing.Color.WhiteSmoke;
            resources.ApplyResources(this.m_txtP1Y, "m_txtP1Y");
            this.m_txtP1Y.Name = "m_txtP1Y";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // m_txtP1X
            // 
            this.m_txtP1X.BackColor = System.Drawing.Color.WhiteSmoke;
            resources.ApplyResources(this.m_txtP1X, "m_txtP1X");
            this.m_txtP1X.Name = "m_txtP1X";
            // 
            // m_txtP1Name
            // 
            this.m_txtP1Name.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.m_txtP1Name, "m_txtP1Name");
            this.m_txtP1Name.Name = "m_txtP1Name";
            this.m_txtP1Name.TextChanged += new System.EventHandler(this.m_txtP1Name_TextChanged);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // m_txtGroupFrom
            // 
            this.m_txtGroupFrom.BackColor = System.Drawing.Color.WhiteSmoke;
            resources.ApplyResources(this.m_txtGroupFrom, "m_txtGroupFrom");
            this.m_txtGroupFrom.Name = "m_txtGroupFrom";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.linkLabel1);
            this.groupBox2.Controls.Add(this.button1);
            this.groupBox2.Controls.Add(this.m_txtGroupTo);
            this.groupBox2.Controls.Add(this.m_txtPToZ);
            this.groupBox2.Controls.Add(this.label9);
            this.groupBox2.Controls.Add(this.m_txtPToY);
            this.groupBox2.Controls.Add(this.label10);
            this.groupBox2.Controls.Add(this.label11);
            this.groupBox2.Controls.Add(this.label12);
            this.groupBox2.Controls.Add(this.m_txtPToX);
            this.groupBox2.Controls.Add(this.m_txtPToName);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // linkLabel1
            // 
            resources.ApplyResources(this.linkLabel1, "linkLabel1");
            this.linkLabel1.DisabledLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.linkLabel1.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.TabStop = true;
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // m_txtGroupTo
            // 
            this.m_txtGroupTo.BackColor = System.Drawing.Color.WhiteSmoke;
            resources.ApplyResources(this.m_txtGroupTo, "m_txtGroupTo");
            this.m_txtGroupTo.Name = "m_txtGroupTo";
            // 
            // m_txtPToZ
            // 
            this.m_txtPToZ.BackColor = System.Drawing.Color.WhiteSmoke;
            resources.ApplyResources(this.m_txtPToZ, "m_txtPToZ");
            this.m_txtPToZ.Name = "m_txtPToZ";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // m_txtPToY
            // 
            this.m_txtPToY.BackColor = System.Drawing.Color.WhiteSmoke;
            resources.ApplyResources(this.m_txtPToY, "m_txtPToY");
            this.m_txtPToY.Name = "m_txtPToY";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // m_txtPToX
            // 
            this.m_txtPToX.BackColor = System.Drawing.Color.WhiteSmoke;
            resources.ApplyResources(this.m_txtPToX, "m_txtPToX");
            this.m_txtPToX.Name = "m_txtPToX";
            // 
            // m_txtPToName
            // 
            this.m_txtPToName.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.m_txtPToName, "m_txtPToName");
            this.m_txtPToName.Name = "m_txtPToName";
            this.m_txtPToName.TextChanged += new System.EventHandler(this.m_txtPToName_TextChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.m_cLblSelPoly);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.m_cBtnSelPolyLine);
            this.groupBox1.Controls.Add(this.m_txtGroupFrom);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.m_txtP1Name);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.m_txtP1X);
            this.groupBox1.Controls.Add(this.m_txtP1Z);
            this.groupBox1.Controls.Add(this.m_txtP1Y);
            this.groupBox1.Controls.Add(this.label8);
            this.groupBox1.Controls.Add(this.label7);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // m_btnDelete
            // 
            resources.ApplyResources(this.m_btnDelete, "m_btnDelete");
            this.m_btnDelete.Name = "m_btnDelete";
            this.m_btnDelete.UseVisualStyleBackColor = true;
            this.m_btnDelete.Click += new System.EventHandler(this.m_btnDelete_Click);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.ForeColor = System.Drawing.Color.DimGray;
            this.label2.Name = "label2";
            // 
            // AnpPointsRotraslateDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = m_btnCancel;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.m_btnDelete);
            this.Controls.Add(this.m_btnInsertP1);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(m_btnOk);
            this.Controls.Add(this.m_cLVPointsTo);
            this.Controls.Add(m_btnCancel);
            this.Controls.Add(this.m_lblTitolo);
            this.Controls.Add(this.m_cLVPointsFrom);
            this.Name = "AnpPointsRotraslateDlg";
            this.Load += new System.EventHandler(this.AnpPointsRotraslateDlg_Load);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
