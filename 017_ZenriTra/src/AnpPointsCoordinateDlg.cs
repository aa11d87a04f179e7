/*
 * Edits one group of survey points in a grid and draws them in the current drawing. The
 * constructor fills the group's points (from its layer, or else from its drawing group) and copies
 * them into m_cPointsList, which is the grid's data source. Each action changes that list or its
 * AnpPoint objects and then calls InitGriglia to rebuild and rebind the grid. Save writes the list
 * back into m_cGrPoints and replaces the matching entry in the document's GroupPointsList by
 * ObjectId; OK does the same after clearing and redrawing the group's layers. Actions can be
 * started from the hidden link labels or from m_cmbActionOnPoint, which shows the matching link
 * and calls its handler. The altitude offset spinner is stored in the drawing dictionary and is
 * subtracted from Z whenever a single point is drawn.
 */
using System;
using System.IO;
using System.Data;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Interop;
using System.Linq;
using Autodesk.AutoCAD.Colors;
using ZenriTra.Dialogs.Punti;
using Autodesk.AutoCAD.ApplicationServices;
using GeographicLib;
using Autodesk.AutoCAD.Interop.Common;
using System.Threading.Tasks;
using AnReportsPlug.Manager;
using AnReportsPlug.Class;
using ZenriTra.Class.Mapping;

namespace ZenriTra
{
    public partial class AnpPointsCoordinateDlg : AnpBaseDlg
    {
        /// <summary>
        /// Last altitude offset read from or written to the drawing dictionary under
        /// "GROUP_POINT_ALTITUDE". AddPoint and InsertPoint compare the spinner with it, rewrite
        /// the dictionary only when the two differ, and then subtract it from the new point's Z.
        /// </summary>
        double mOffsetZ = 0.0;
        List<AnpModel> m_cModelsList;
        /// <summary>
        /// The group being edited. Its Points are replaced by m_cPointsList on Save and OK, and
        /// also by several graphic actions while the dialog is open.
        /// </summary>
        AnpGroupPoints m_cGrPoints;
        /// <summary>
        /// Working list bound to the grid. Some actions assign a new list here (removing
        /// duplicates, ordering by matrix, reloading from the layer), so code that holds the old
        /// reference sees stale data. InitGriglia must run after each reassignment to rebind the
        /// grid.
        /// </summary>
        List<AnpPoint> m_cPointsList;
        /// <summary>
        /// True locks the group name. False makes Save create a new drawing group and makes OK pass
        /// true for the new-group argument of DrawPoints.
        /// </summary>
        bool m_bIsModify = false;
        /// <summary>
        /// When true, OK skips the zero-elevation confirmation, and both OK and Save regenerate the
        /// drawing and zoom to its extents.
        /// </summary>
        private bool PlotAll;
        /// <summary>
        /// When set, OK stores this path as XData "ANP_LAST_ANLZ_LOADED" on the group. Report
        /// printing reads that XData back when this property is empty.
        /// </summary>
        public string AnlzFile { get; set; } = null;

        /// <summary>
        /// Prefix used by DoAssignNameFromGroup. For example, the model "strada" gives the group
        /// name "G_STRADA".
        /// </summary>
        string m_csFrefixName = "G_";
        /// <summary>
        /// Raised while LoadModels refills the model combo, so that DoAssignNameFromGroup ignores
        /// the selection changes the refill causes.
        /// </summary>
        bool m_bStartUpdateModels = false;

        /// <summary>
        /// Layer names derived by DoGetLayers from the group name text box. Callers run DoGetLayers
        /// before using them so the names follow the current text.
        /// </summary>
        string m_csLayer;
        string m_csLayerQuote;
        string m_csLayerNomi;
        string m_csLayerComm;
        /// <summary>
        /// Collects the entities drawn for single points by AddPoint and InsertPoint, which pass
        /// the list on or append to it.
        /// </summary>
        List<AcadEntity> m_cEntitiesTmp = new List<AcadEntity>();

        public AnpPointsCoordinateDlg(AnpGroupPoints cGrPoints, bool bIsModify, bool bPlotAll = false)
        {
            InitializeComponent();

            // Both combo boxes are made visible before the null check, so they appear even when no
            // group is passed. With a null group the constructor sets none of the other fields.
            m_cmbPrint.Visible = true;
            m_cmbActionOnPoint.Visible = true;

            if (cGrPoints == null)
            {
                return;
            }
            PlotAll = bPlotAll;
            m_dgPoints.SuspendLayout();

            // The stored offset is copied into the spinner only when the dictionary read succeeds;
            // otherwise mOffsetZ stays 0.0. The stored value must lie within the spinner's range,
            // -999999 to 100000, because NumericUpDown rejects values outside it.
            if (AnpPromptMng.ReadFromDbDictionaryAsDouble("GROUP_POINT_ALTITUDE", ref mOffsetZ))
            {
                m_OffsetAltitude.Value = Convert.ToDecimal(mOffsetZ);
            }

            // Only a group with no points takes this branch. It is also the only path that sets
            // m_cGrPoints this early and appends the group to the document's GroupPointsList, so
            // the ObjectId lookup in Save and OK can later find it.
            if (cGrPoints.Points == null || cGrPoints.Points.Count == 0)
            {
                List<AnpPoint> allPts;
                AnpPointsMng cFno = new AnpPointsMng();
                //First from layerPoint
                cFno.GetPointsFromLayer(cGrPoints.Name, out allPts);

                // Layer points come first. The drawing group is queried only when the layer gave
                // zero points.
                if (allPts.Count <= 0)
                {
                    //Se non trovati, dal gruppo
                    cFno.GetPointsFromGroup(cGrPoints.Name, cGrPoints.GroupId, out allPts);
                }
                // The loaded points are ordered before they become the group's list, so the grid
                // opens in that order.
                cFno.OrderPoints(ref allPts);
                cGrPoints.Points = allPts;
                m_cGrPoints = cGrPoints;

                Program.AnpDocument.Database.GroupPointsList.Add(m_cGrPoints);
            }

            if (bIsModify)
            {
                m_txtGroupName.Enabled = false;
            }

            m_txtGroupName.Text = cGrPoints.Name;
            // The font spinner allows 0 to 10 in steps of 0.1, so HeightText must fall in that
            // range or the Value setter rejects it.
            m_numFontSize.Value = (decimal)cGrPoints.HeightText;

            // Scale is stored as a factor and shown multiplied by 1000. For example, ScaleText 1.0
            // shows 1000 and 0.5 shows 500; InsertPoint and DrawPoints work from the spinner
            // value. With the spinner range 1 to 1000000, ScaleText must lie between 0.001 and
            // 1000.
            m_NumScale.Value = (decimal)cGrPoints.ScaleText * 1000;
            m_ckNomi.Checked = cGrPoints.DrawNomi;
            m_ckQuote.Checked = cGrPoints.DrawQuote;
            m_ckCommenti.Checked = cGrPoints.DrawCommenti;
            m_btnColor.BackColor = AnpUtil.GetColor(cGrPoints.ColorIndex);
            m_ckDrawCoord.Checked = cGrPoints.DrawCoord;
            m_bIsModify = bIsModify;
            m_dgPoints.AutoGenerateColumns = false;
            m_cGrPoints = cGrPoints;
            // The list itself is new, so adding or removing rows does not touch cGrPoints.Points
            // until Save or OK. The AnpPoint objects are shared, so renaming or shifting a point
            // changes the group's point at once.
            m_cPointsList = new List<AnpPoint>();
            m_cPointsList.AddRange(cGrPoints.Points);

            // The text box colour follows the mode: grey and locked when modifying an existing
            // group, white and editable when creating one.
            if (bIsModify)
            {
                m_txtGroupName.BackColor = System.Drawing.Color.Gainsboro;
                m_txtGroupName.Enabled = false;
            }
            else
            {
                m_txtGroupName.BackColor = System.Drawing.Color.White;
                m_txtGroupName.Enabled = true;
            }


            m_txtGruppoCodici.Text = Settings.Default.g_csGruppoCodici;
            m_txtPrefix.Text = Settings.Default.g_csPrefixPoints;
            m_dgPoints.ResumeLayout();

            //Carica zona attuale
            int nCurZone = 0;
            // The WGS84 checkbox becomes visible only when a zone loads. The exports pass Visible
            // && Checked, so a hidden checkbox never turns on coordinate conversion.
            if (AnpPromptMng.ZoneLoad(out nCurZone, false))
            {
                m_ChkWGS.Visible = true;
                string csUTMZ = nCurZone.ToString();
                // Every occurrence of "326" in the zone number's text is removed, and the
                // remainder becomes the zone label shown after "WGS84 / UTM ".
                csUTMZ = csUTMZ.Replace("326", "");
                string cs = "WGS84 / UTM " + csUTMZ;
                m_ChkWGS.Text = cs;
            }

            // All action links start hidden; choosing an entry in m_cmbActionOnPoint shows only
            // the matching link.
            HideActionLabel();
        }
        private void AnpLibrettoDlg_Load(object sender, EventArgs e)
        {
            // InitGriglia needs m_cPointsList, which the constructor has already filled.
            // LoadModels with an empty name selects the first model, if any.
            InitGriglia();
            LoadModels(string.Empty);
            LoadPrintTag();
            LoadActionTag();

            // The two geoid links end up both visible after these four assignments. Each
            // conversion then hides the link it just used.
            linkTransformQuote.Visible = false;
            linkTransformQuote2.Visible = false;
            linkTransformQuote.Visible = true;
            linkTransformQuote2.Visible = true;
        }
        /// <summary>
        /// Each entry's Name copies the caption of the matching link, so the combo shows the same
        /// localized text. The TAG strings are matched literally in
        /// m_cmbActionOnPoint_SelectedIndexChanged, so the two places must change together.
        /// </summary>
        private void LoadActionTag()
        {
            // DisplayMember and ValueMember name AnpPrintTag properties as strings. Renaming those
            // properties breaks what the combo displays.
            m_cmbActionOnPoint.DisplayMember = "Name";
            m_cmbActionOnPoint.ValueMember = "TAG";

            m_cmbActionOnPoint.Items.Add(new AnpPrintTag()
            {
                Name = m_linkAddPoint.Text,
                TAG = "ADD_POINT",
            });
            m_cmbActionOnPoint.Items.Add(new AnpPrintTag()
            {
                Name = m_linkModifyPoint.Text,
                TAG = "EDIT_POINT",
            });
             m_cmbActionOnPoint.Items.Add(new AnpPrintTag()
            {
                Name = m_linkDelPoint.Text,
                TAG = "DELETE_POINT",
            });
            m_cmbActionOnPoint.Items.Add(new AnpPrintTag()
            {
                Name = m_linkAddPointGrafic.Text,
                TAG = "ADD_POINT_DRAW",
            });
            m_cmbActionOnPoint.Items.Add(new AnpPrintTag()
            {
                Name = m_linkModPointGrafic.Text,
                TAG = "EDIT_POINT_DRAW",
            });
             m_cmbActionOnPoint.Items.Add(new AnpPrintTag()
            {
                Name = m_linkImpGraphic.Text,
                TAG = "IMPORT_POINT_DRAW",
            });
            m_cmbActionOnPoint.Items.Add(new AnpPrintTag()
            {
                Name = m_linkPointsOnTriangles.Text,
                TAG = "POINT_ON_TRIANGLE",
            });
            m_cmbActionOnPoint.Items.Add(new AnpPrintTag()
            {
                Name = m_lnkOrderbyMatrix.Text,
                TAG = "ORDER_POINT_BY_MATRIX",
            });
            m_cmbActionOnPoint.Items.Add(new AnpPrintTag()
            {
                Name = linkLabel3.Text,
                TAG = "EXPORT_XYZ",
            });
            m_cmbActionOnPoint.Items.Add(new AnpPrintTag()
            {
                Name = m_linkUpdateCoord.Text,
                TAG = "RELOAD_POINT_DRAWING",
            });
            m_cmbActionOnPoint.Items.Add(new AnpPrintTag()
            {
                Name = m_linkExportQuoteDiff.Text,
                TAG = "EXPORT_XYZ_Z_DIFF",
            });
        }
        /// <summary>
        /// Fills the print combo with three entries. Their TAGs "PRIM", "BLOCKS" and "GESCOD" are
        /// dispatched in m_cmbPrint_SelectedIndexChanged.
        /// </summary>
        private void LoadPrintTag()
        {
            m_cmbPrint.DisplayMember = "Name";
            m_cmbPrint.ValueMember = "TAG";

            m_cmbPrint.Items.Add(new AnpPrintTag()
            {
                Name = global::ZenriTra.Properties.AnpCustomResource.msgPrintImages,
                TAG = "PRIM",
            });
            m_cmbPrint.Items.Add(new AnpPrintTag()
            {
                Name = global::ZenriTra.Properties.AnpCustomResource.msgBlocks,
                TAG = "BLOCKS",
            });
            m_cmbPrint.Items.Add(new AnpPrintTag()
            {
                Name = global::ZenriTra.Properties.AnpCustomResource.m_mnuGgestioneCodici,
                TAG = "GESCOD",
            });
        }
        /// <summary>
        /// Refills the model combo from the database. An empty name selects the first model; a
        /// given name selects the matching model.
        /// </summary>
        private void LoadModels(string csModelName)
        {
            m_bStartUpdateModels = true;

            // When the database load fails, the combo keeps its previous items and m_cModelsList
            // holds whatever the call returned.
            if (Program.AnpDocument.Database.LoadModelsFromDb(out m_cModelsList))
            {
                m_cmbModelli.DisplayMember = "Name";
                m_cmbModelli.Items.Clear();
                foreach (AnpModel cModel in m_cModelsList)
                {
                    m_cmbModelli.Items.Add(cModel);
                }

                if (string.IsNullOrEmpty(csModelName))
                {
                    if (m_cModelsList.Count > 0)
                    {
                        m_cmbModelli.SelectedIndex = 0;
                    }
                }
                else
                {
                    // The loop does not stop at a match, so with duplicate names the last one is
                    // selected. With no match, the selection is left unchanged.
                    foreach (AnpModel cModel in m_cmbModelli.Items)
                    {
                        if (cModel.Name == csModelName)
                        {
                            m_cmbModelli.SelectedItem = cModel;
                        }
                    }
                }
            }

            // Cleared only after all selection changes caused by the refill have fired.
            m_bStartUpdateModels = false;
        }

        /// <summary>
        /// Rebuilds every column and rebinds the grid to m_cPointsList. A List&lt;T&gt; data source
        /// does not notify the grid of adds or removes, so each action that changes the list calls
        /// this method afterwards.
        /// </summary>
        private void InitGriglia()
        {
            m_dgPoints.DataSource = null;
            m_dgPoints.SuspendLayout();

            // Add column to select Points
            m_dgPoints.CurrentCellDirtyStateChanged += M_dgPoints_CurrentCellDirtyStateChanged;
            m_dgPoints.CellValueChanged += M_dgPoints_CellValueChanged;

            // The check column is unbound: its values are not stored in AnpPoint. Because the
            // columns are recreated on each call, every rebind clears all checkmarks.
            DataGridViewCheckBoxColumn cCheckSelection = new DataGridViewCheckBoxColumn();
            cCheckSelection.HeaderText = "";
            cCheckSelection.Width = 30;
            cCheckSelection.Name = "CheckSelection";

            DataGridViewTextBoxColumn NameColumn = new DataGridViewTextBoxColumn();
            NameColumn.DataPropertyName = "Name";
            NameColumn.Width = 60;
            NameColumn.ReadOnly = true;
            NameColumn.HeaderText = global::ZenriTra.Properties.AnpCustomResource.msgName;
            NameColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            NameColumn.DefaultCellStyle.ForeColor = System.Drawing.Color.FromArgb(75, 75, 75);
            NameColumn.DefaultCellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));

            // The coordinate columns show three decimals and are read-only. Coordinates are
            // changed only through the point dialog or the bulk actions.
            AnpNumEditDataGridViewColumn XColumn = new AnpNumEditDataGridViewColumn();
            XColumn.AllowNegative = true;
            XColumn.DecimalLength = 3;
            XColumn.DataPropertyName = "X";
            XColumn.Width = 85;
            XColumn.ValueType = Type.GetType("Double");
            XColumn.ReadOnly = true;
            XColumn.HeaderText = "X";
            XColumn.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            XColumn.DefaultCellStyle.ForeColor = System.Drawing.Color.FromArgb(75, 75, 75);
            XColumn.DefaultCellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));

            AnpNumEditDataGridViewColumn YColumn = new AnpNumEditDataGridViewColumn();
            YColumn.AllowNegative = true;
            YColumn.DecimalLength = 3;
            YColumn.DataPropertyName = "Y";
            YColumn.Width = 85;
            YColumn.ReadOnly = true;
            YColumn.HeaderText = "Y";
            YColumn.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            YColumn.DefaultCellStyle.ForeColor = System.Drawing.Color.FromArgb(75, 75, 75);
            YColumn.DefaultCellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));

            AnpNumEditDataGridViewColumn ZColumn = new AnpNumEditDataGridViewColumn();
            ZColumn.AllowNegative = true;
            ZColumn.DecimalLength = 3;
            ZColumn.DataPropertyName = "Z";
            ZColumn.Width = 60;
            ZColumn.ReadOnly = true;
            ZColumn.HeaderText = "Z";
            ZColumn.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            ZColumn.DefaultCellStyle.ForeColor = System.Drawing.Color.FromArgb(75, 75, 75);
            ZColumn.DefaultCellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));

            DataGridViewTextBoxColumn CodiceColumn = new DataGridViewTextBoxColumn();
            CodiceColumn.DataPropertyName = "Codice";
            CodiceColumn.Width = 60;
            CodiceColumn.ReadOnly = true;
            CodiceColumn.HeaderText = global::ZenriTra.Properties.AnpCustomResource.Code;
            CodiceColumn.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            CodiceColumn.DefaultCellStyle.ForeColor = System.Drawing.Color.Blue;
            CodiceColumn.DefaultCellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));

            DataGridViewTextBoxColumn CommentoColumn = new DataGridViewTextBoxColumn();
            CommentoColumn.DataPropertyName = "Commento";
            CommentoColumn.Width = 120;
            CommentoColumn.ReadOnly = true;
            CommentoColumn.HeaderText = global::ZenriTra.Properties.AnpCustomResource.Comment;
            CommentoColumn.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            CommentoColumn.DefaultCellStyle.ForeColor = System.Drawing.Color.Blue;
            CommentoColumn.DefaultCellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));

            // The resulting column order is selection, name, X, Y, Z, code, comment. Columns are
            // looked up by the name "CheckSelection", not by position.
            m_dgPoints.Columns.Clear();
            m_dgPoints.Columns.Insert(0, cCheckSelection);
            m_dgPoints.Columns.Add(NameColumn);
            m_dgPoints.Columns.Add(XColumn);
            m_dgPoints.Columns.Add(YColumn);
            m_dgPoints.Columns.Add(ZColumn);
            m_dgPoints.Columns.Add(CodiceColumn);
            m_dgPoints.Columns.Add(CommentoColumn);

            // An empty list leaves DataSource null from the first line, so the grid shows no rows
            // and the count label reads 0.
            if (m_cPointsList.Count > 0)
            {
                m_dgPoints.DataSource = m_cPointsList;
            }

            m_lblResult.Text = m_cPointsList.Count.ToString();
            m_dgPoints.ResumeLayout();
        }

        /// <summary>
        /// Commits a checkbox click at once, so CellValueChanged fires on the click instead of only
        /// when the cell loses focus.
        /// </summary>
        private void M_dgPoints_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (m_dgPoints.IsCurrentCellDirty)
            {
                m_dgPoints.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }
        /// <summary>
        /// Recounts all rows on every change and makes each row's selection match its checkbox.
        /// Actions that read SelectedRows therefore act on the checked rows. For example, three
        /// checked rows give the label "3" and exactly those three rows selected; unchecked rows
        /// lose their selection.
        /// </summary>
        private void M_dgPoints_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            int nSelCount = 0;

            foreach (DataGridViewRow row in m_dgPoints.Rows)
            {
                bool isSel = Convert.ToBoolean(row.Cells["CheckSelection"].Value);
                if (isSel)
                {
                    nSelCount++;
                }

                row.Selected = isSel;
            }

            m_lblSelectedPoints.Text = nSelCount.ToString();
        }

        /// <summary>
        /// The escape sent first cancels any pending drawing prompt before the dialog closes.
        /// </summary>
        private void m_btnCancel_Click(object sender, EventArgs e)
        {
            AnpPromptMng.SendEsc();
            this.DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Persists the edited list without redrawing. Only a new group is created in the drawing
        /// here, on a layer named after the upper-cased group name.
        /// </summary>
        private void m_btnSave_Click(object sender, EventArgs e)
        {
            if (m_bIsModify == false)
            {
                // Crea Gruppo
                string gr_csName = m_txtGroupName.Text;
                string layerPoint = AnpCommon.LayerPunti + "_" + gr_csName.ToUpper();

                AnpPointsMng.CreateGroupPoints(gr_csName, m_cPointsList, true, layerPoint);
            }

            // The group object now references the working list itself, not a copy.
            m_cGrPoints.Points = m_cPointsList;

            //Replace he item
            List<AnpGroupPoints> allPts = Program.AnpDocument.Database.GroupPointsList;
            // Replaces the first entry whose ObjectId matches the edited group and skips null
            // entries. If none matches, the document list is left as it was.
            for (int i = 0; i < allPts.Count; i++)
            {
                AnpGroupPoints cGr = allPts[i];
                if (cGr == null)
                {
                    continue;
                }

                if (cGr.ObjectId == m_cGrPoints.ObjectId)
                {
                    allPts[i] = m_cGrPoints;
                    break;
                }
            }

            // The prefix is saved so the next dialog starts with it.
            Settings.Default.g_csPrefixPoints = m_txtPrefix.Text;
            Settings.Default.Save();
            Program.MainPalette.InitializeControl();

            if (PlotAll == true)
            {
                AnpPromptMng.Regen();
                AnpPromptMng.ZoomExtents();
            }

            AnpPromptMng.SendEsc();
            DialogResult = DialogResult.OK;
            this.Close();
        }

        private void m_linkAddPoint_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AddPoint();
        }
        private void m_linkDelPoint_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
           DeletePoints();
        }
        private void m_linkModifyPoint_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ModifyPoint();
        }
        /// <summary>
        /// Returns one more than the highest number found in the point names. A name counts when
        /// its converted value is nonzero; otherwise, when it starts with the prefix text, the rest
        /// after its first character is tried. For example, names "3", "8" and "P12" with prefix
        /// "P" give 13. If no name yields a number, the result is 1.
        /// </summary>
        private int GetNewPointName()
        {
            #region INIZIALIZZAZIONI
            int numeroPunto = 0;
            string nomePunto = string.Empty;
            int massimoPunto = 0;
            int numeroInt = 0;
            bool bFind = false;
            #endregion

            #region ESAME DEI PUNTI
            foreach (AnpPoint cPoint in m_cPointsList)
            {
                nomePunto = cPoint.Name;
               
                // Caso Nome Numerico
                if (AnpCommon.ConvertToDouble(cPoint.Name) != 0)
                {
                    // The numeric value is truncated to an integer, so a name such as "12.5"
                    // counts as 12.
                    numeroInt = (int)AnpCommon.ConvertToDouble(cPoint.Name);
                    // E' Numero
                    if (numeroInt > massimoPunto)
                    {
                        massimoPunto = numeroInt;
                        bFind = true;
                    }
                }
                else
                {
                    // Caso Begin With
                    if (nomePunto.StartsWith(m_txtPrefix.Text))
                    {
                        // Exactly one character is removed, whatever the prefix length. For
                        // example, "P15" becomes "15".
                        nomePunto = nomePunto.Substring(1);
                        
                        if (AnpCommon.ConvertToDouble(nomePunto) != 0)
                        {
                            numeroInt = (int)AnpCommon.ConvertToDouble(nomePunto);
                            // E' Numero
                            if (numeroInt > massimoPunto)
                            {
                                massimoPunto = numeroInt;
                                bFind = true;
                            }
                        }
                    }
                }
            }
            #endregion

            #region AGGIUNGE IN MODO INCREMENTALE
            // Without any numeric name, numeroPunto is still 0, so the else branch returns 1.
            if (bFind)
            {
                numeroPunto = massimoPunto + 1;
            }
            else
            {
                numeroPunto = numeroPunto + 1;
            }
            #endregion

            return numeroPunto;
        }
        /// <summary>
        /// Compares each upper-cased name with the plain decimal text of the number, so a prefixed
        /// name such as "P5" does not match 5.
        /// </summary>
        private bool ExistPointName(int numPoint)
        {
            string csName = numPoint.ToString();

            foreach (AnpPoint cPoint in m_cPointsList)
            {
                if (cPoint.Name.ToUpper() == csName)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Loops the point dialog: each pass proposes the prefix plus the next free number. Cancel
        /// stops without adding that point, and the loop continues only while the dialog's
        /// AutoRepeat is set. From the second pass on, the dialog is opened with the repeat flag
        /// true.
        /// </summary>
        private void AddPoint()
        {
            bool bDoRepeat = false;
            while (true)
            {
                // new point
                string prefisso = m_txtPrefix.Text;
                // The number is recomputed each pass, so it follows the point just added.
                int nPtCount = GetNewPointName();
                AnpPoint point = new AnpPoint();

                point.Name = prefisso + nPtCount.ToString();
                AnpPointsModifyPntDlg cDlg = new AnpPointsModifyPntDlg(point, m_cPointsList, bDoRepeat);
                DialogResult dRes = cDlg.ShowDialog(this);
                if (dRes == DialogResult.Cancel)
                {
                    return;
                }

                // The overload below appends the point, draws it and refreshes the grid.
                AddPoint(point);

                if (cDlg.AutoRepeat == false)
                {
                    break;
                }

                bDoRepeat = true;
            }
        }

        /// <summary>
        /// Draws one point with the group's current text settings and the layers they need. It does
        /// not add the point to m_cPointsList; callers do that themselves, before or after calling
        /// it.
        /// </summary>
        private void InsertPoint(AnpPoint cNewPoint)
        {
            double nOffsetZ = Convert.ToDouble(m_OffsetAltitude.Value);
            if (mOffsetZ != nOffsetZ)
            {
                // New altitude value, update setting
                AnpPromptMng.WriteToDbDictionary("GROUP_POINT_ALTITUDE", nOffsetZ.ToString());
                mOffsetZ = nOffsetZ;
            }

            // Cambia quota escludendo lo spostamento
            cNewPoint.Point = new Point3d(cNewPoint.X, cNewPoint.Y, cNewPoint.Z - mOffsetZ);

            // Ricrea Layer
            DoGetLayers();

            double g_nFontSize = (double)(decimal)m_numFontSize.Value;
            double g_nScale = (double)(decimal)m_NumScale.Value;
            bool g_bDrawQuote = m_ckQuote.Checked;
            bool g_bDrawNomi = m_ckNomi.Checked;
            bool g_bDrawCom = m_ckCommenti.Checked;
            bool g_bDrawCoord = m_ckDrawCoord.Checked;
            short g_nColBgr = m_cGrPoints.ColorIndex;

            double nAltezzaTesto = g_nFontSize;
            // Text height is the font spinner times the scale divided by 1000. For example, font
            // 1.0 at scale 500 gives 0.5.
            double nScalatore = (g_nScale/1000);
            nAltezzaTesto = nAltezzaTesto * nScalatore;
            Autodesk.AutoCAD.Colors.Color cColAzzurroChiaro = Autodesk.AutoCAD.Colors.Color.FromColorIndex(ColorMethod.ByLayer, g_nColBgr);
            ObjectId objId1;
            
            // The main layer is always created and coloured from the group's ColorIndex. The other
            // layers are created only when their option is checked, and names and coordinates
            // share the _NOMI layer.
            AnpLayerMng.Create(m_csLayer, true, null, false, out objId1);
            AnpLayerMng.Modify(m_csLayer, false, false, cColAzzurroChiaro, false);

            if (g_bDrawQuote)
            {
                ObjectId objIdTmp;
                AnpLayerMng.Create(m_csLayerQuote, true, null, false, out objIdTmp);
                AnpLayerMng.Modify(m_csLayerQuote, false, false, cColAzzurroChiaro, false);
            }
            if (g_bDrawNomi || g_bDrawCoord)
            {
                ObjectId objIdTmp;
                AnpLayerMng.Create(m_csLayerNomi, true, null, false, out objIdTmp);
                AnpLayerMng.Modify(m_csLayerNomi, false, false, cColAzzurroChiaro, false);
            }
            if (g_bDrawCom)
            {
                ObjectId objIdTmp;
                AnpLayerMng.Create(m_csLayerComm, true, null, false, out objIdTmp);
                AnpLayerMng.Modify(m_csLayerComm, false, false, cColAzzurroChiaro, false);
            }

            // Entities drawn here are appended to m_cEntitiesTmp through the ref argument.
            AnpPointsMng.DrawPoint(cNewPoint, m_csLayer, ref m_cEntitiesTmp, m_cGrPoints.DrawBlockPoint, nAltezzaTesto, g_bDrawQuote, g_bDrawNomi, g_bDrawCom, g_bDrawCoord);
        }
        /// <summary>
        /// Unlike InsertPoint, this overload appends the point to the list itself and draws only a
        /// point and its name. The quote, comment and coordinate checkboxes are ignored here.
        /// </summary>
        private void AddPoint(AnpPoint cNewPoint)
        {
            double nOffsetZ = Convert.ToDouble(m_OffsetAltitude.Value);
            if (mOffsetZ != nOffsetZ)
            {
                // New altitude value, update setting
                AnpPromptMng.WriteToDbDictionary("GROUP_POINT_ALTITUDE", nOffsetZ.ToString());
                mOffsetZ = nOffsetZ;
            }
            // Cambia quota escludendo lo spostamento
            cNewPoint.Point = new Point3d(cNewPoint.X, cNewPoint.Y, cNewPoint.Z - mOffsetZ);

            // Ricrea Layer
            DoGetLayers();

            // add point in list
            m_cPointsList.Add(cNewPoint);

            ObjectId objId;
            AnpLayerMng.Create(m_csLayer, out objId);
            AcadPoint point = AnpPromptMng.DrawPoint(cNewPoint.Point,  m_csLayer);
            m_cEntitiesTmp.Add((AcadEntity)point);

            double g_nFontSize = (double)(decimal)m_numFontSize.Value;
            double g_nScale = (double)(decimal)m_NumScale.Value;
            double nAltezzaTesto = g_nFontSize;
            double nScalatore = (g_nScale/1000);
            nAltezzaTesto = nAltezzaTesto * nScalatore;
            
            // The name text is shifted up and right by 0.3 text heights. For example, height 1.0
            // places it at X+0.3, Y+0.3.
            Point3d ptNome = new Point3d(cNewPoint.Point.X + 0.3 * nAltezzaTesto, cNewPoint.Point.Y + 0.3 * nAltezzaTesto, cNewPoint.Point.Z);
            AcadText nome = AnpPromptMng.DrawText(cNewPoint.Name, ptNome, nAltezzaTesto, m_csLayerNomi);
            m_cEntitiesTmp.Add((AcadEntity)nome);

            // After the rebind the grid scrolls to the last row, where the appended point appears.
            InitGriglia();
            AnpPromptMng.Regen();

            int index = m_dgPoints.RowCount - 1;
            m_dgPoints.FirstDisplayedScrollingRowIndex = index;
        }
        private void m_dgPoints_DoubleClick(object sender, EventArgs e)
        {
            ModifyPoint();
        }
        /// <summary>
        /// Acts on SelectedRows, which include rows synced from the checkboxes as well as rows
        /// clicked directly. Only the list changes here; entities already drawn remain until OK
        /// clears and redraws the layers.
        /// </summary>
        private void DeletePoints()
        {
            //Solo se selezionati con freccia left
            if (m_dgPoints.SelectedRows.Count == 0)
            {
                return;
            }

            DialogResult dLgRes = MessageBox.Show(global::ZenriTra.Properties.AnpCustomResource.msgSureDelPointsSel, string.Empty, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            
            if (dLgRes == System.Windows.Forms.DialogResult.No)
            {
                return;
            }

            List<AnpPoint> arselezioni = new List<AnpPoint>();
            // The selected points are collected first and removed afterwards. Removing while
            // walking SelectedRows would change the collection being read.
            for (int k = m_dgPoints.SelectedRows.Count - 1; k >= 0; k--)
            {
                var value = m_dgPoints.SelectedRows[k].DataBoundItem as AnpPoint;
                arselezioni.Add(value);
            }
            foreach (AnpPoint item in arselezioni)
            {
                // Removal is by reference, so each collected object is removed once, at its first
                // occurrence.
                m_cPointsList.Remove(item);
            }

            // ricarica 
            InitGriglia();
        }

        private void ModifyPoint()
        {
            //Solo se selezionati con freccia left
            if (m_dgPoints.SelectedRows.Count == 0)
            {
                return;
            }
            // Only the first row in SelectedRows is edited. A row without a bound AnpPoint opens
            // the add flow instead.
            var obj = m_dgPoints.SelectedRows[0].DataBoundItem as AnpPoint;
            if (obj == null)
            {
                AddPoint();
                return;
            }

            // The dialog edits the object in place; the rebind that follows shows the new values.
            AnpPointsModifyPntDlg cDlg = new AnpPointsModifyPntDlg(obj, m_cPointsList, false);
            DialogResult dRes = cDlg.ShowDialog(this);
            if (dRes == DialogResult.Cancel)
            {
                return;
            }

            // ricarica 
            InitGriglia();
        }

        /// <summary>
        /// For example, group text "rilievo" gives LayerPunti + "_RILIEVO" and the same name with
        /// "_QUOTE", "_NOMI" and "_COD" appended.
        /// </summary>
        private void DoGetLayers()
        {
            // get names
            m_csLayer = AnpCommon.LayerPunti + "_" + m_txtGroupName.Text.ToUpper();
            m_csLayerQuote = m_csLayer + "_QUOTE";
            m_csLayerNomi = m_csLayer + "_NOMI";
            m_csLayerComm = m_csLayer + "_COD";
        }

        /// <summary>
        /// Validates the list, asks about duplicate names and zero elevations, clears the four
        /// layers, redraws every point, and stores the list back into the group and the document. A
        /// Cancel or No answer returns before anything is drawn.
        /// </summary>
        private void m_btnOk_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(m_txtGroupName.Text))
            {
                MessageBox.Show(global::ZenriTra.Properties.AnpCustomResource.msgGroupNameRequered);
                return;
            }

            // The progress bar is shown before the list is checked. Each early return closes it.
            Program.AnpProgressBar = new AnpProgressBar(global::ZenriTra.Properties.AnpCustomResource.msgDrawPoints,
               global::ZenriTra.Properties.AnpCustomResource.msgDrawPoints + " " + global::ZenriTra.Properties.AnpCustomResource.msgInCorso, true, 0, 0);
            Program.AnpProgressBar.DoShow();

            int nCount = m_cPointsList.Count;
            if (nCount <= 0)
            {
                Program.AnpProgressBar.Close();
                return;
            }

            List<string> names = new List<string>();
            List<string> points = new List<string>();
            for (int i = 0; i < nCount; i++)
            {
                names.Add(m_cPointsList[i].Name);
                // Only an exact Z of 0 is reported as a point without elevation.
                if (m_cPointsList[i].Z == 0)
                {
                    points.Add(m_cPointsList[i].Name);
                }
            }

            //Check if there are repeated names
            var repeatedNames = names.GroupBy(x => x).Where(g => g.Count() > 1).Select(g => g.Key).ToList();
            if (repeatedNames.Count() > 0)
            {
                string pointsCount = repeatedNames[0];
                for (int j = 1; j < repeatedNames.Count; j++)
                {
                    pointsCount = pointsCount + ", " + repeatedNames[j];
                }

                var result = MessageBox.Show(global::ZenriTra.Properties.AnpCustomResource.msgFindPoints + pointsCount + global::ZenriTra.Properties.AnpCustomResource.msgFindPoints2, string.Empty, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

                // Cancel aborts; Yes keeps the first point of each name in list order; No keeps
                // all points, duplicates included.
                if (result == System.Windows.Forms.DialogResult.Cancel)
                {
                    Program.AnpProgressBar.Close();
                    return;
                }
                else if (result == System.Windows.Forms.DialogResult.Yes)
                {
                    List<AnpPoint> newPointsWithoutRepetition = new List<AnpPoint>();
                    newPointsWithoutRepetition = m_cPointsList
                       .GroupBy(p => p.Name)
                       .Select(g => g.First())
                       .ToList();
                    // The list is replaced by a new one. The grid is not rebound because the
                    // dialog closes at the end of this method.
                    m_cPointsList = newPointsWithoutRepetition;
                }
            }

            if (points.Count > 0)
            {
                string pointsCount = points[0];
                for (int j = 1; j < points.Count; j++)
                {
                    pointsCount = pointsCount + ", " + points[j];
                }

                // With PlotAll set, zero-elevation points are drawn without asking.
                if (!PlotAll)
                {
                    if (MessageBox.Show(global::ZenriTra.Properties.AnpCustomResource.msgFindPointsQZero + " (" + pointsCount + "). " + global::ZenriTra.Properties.AnpCustomResource.msgContinue, string.Empty, MessageBoxButtons.YesNo, MessageBoxIcon.Information) == System.Windows.Forms.DialogResult.No)
                    {
                        Program.AnpProgressBar.Close();
                        return;
                    }
                }

            }

            // Ricrea Layer
            DoGetLayers();

            // Ricrea i layer
            AnpLayerMng.Clear(m_csLayer, true);
            AnpLayerMng.Clear(m_csLayerQuote, true);
            AnpLayerMng.Clear(m_csLayerNomi, true);
            AnpLayerMng.Clear(m_csLayerComm, true);

            ObjectId gr_oId = m_cGrPoints.ObjectId;
            ObjectId gr_Id = m_cGrPoints.GroupId;
            string gr_csName = m_txtGroupName.Text;
            double g_nFontSize = (double)(decimal)m_numFontSize.Value;
            double g_nScale = (double)(decimal)m_NumScale.Value;
            bool g_bDrawQuote = m_ckQuote.Checked;
            bool g_bDrawNomi = m_ckNomi.Checked;
            bool g_bDrawCom = m_ckCommenti.Checked;
            bool g_bDrawCoord = m_ckDrawCoord.Checked;
            short g_nColBgr = m_cGrPoints.ColorIndex;

            // Draws every point with the current spinner and checkbox values. The new-group flag
            // is true only when not modifying.
            AnpPointsMng.DrawPoints(gr_oId, gr_Id, m_cPointsList, m_csLayer,
                gr_csName, g_nFontSize, g_nScale, g_bDrawQuote, g_bDrawNomi, g_bDrawCom, m_bIsModify == false, g_nColBgr, false, g_bDrawCoord);

            m_cGrPoints.Points = m_cPointsList;

            // Same ObjectId replacement as in Save: the first match is replaced and null entries
            // are skipped.
            List<AnpGroupPoints> allPts = Program.AnpDocument.Database.GroupPointsList;
            for (int i = 0; i < allPts.Count; i++)
            {
                AnpGroupPoints cGr = allPts[i];
                if (cGr == null)
                {
                    continue;
                }

                if (cGr.ObjectId == m_cGrPoints.ObjectId)
                {
                    allPts[i] = m_cGrPoints;
                    break;
                }
            }

            if(!string.IsNullOrEmpty(AnlzFile))
            {
                Program.AnpDocument.Database.SetXData(m_cGrPoints.ObjectId, AnpCommon.AppXDataName, "ANP_LAST_ANLZ_LOADED", AnlzFile);
            }

            Settings.Default.g_csPrefixPoints = m_txtPrefix.Text;
            Settings.Default.Save();

            if (PlotAll == true)
            {
                AnpPromptMng.Regen();
                AnpPromptMng.ZoomExtents();
            }

            AnpPromptMng.SendEsc();
            DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Key code 46 is Keys.Delete; any other key released in the grid does nothing.
        /// </summary>
        private void m_dgPoints_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyValue != 46)
            {
                return;
            }
            DeletePoints();
        }

        private void m_LinkColorProj_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SelectColor();
        }
        private void m_btnColor_Click(object sender, EventArgs e)
        {
            SelectColor();
        }
        /// <summary>
        /// The chosen colour index is written straight onto the group object, so it stays even if
        /// the dialog is then closed with Cancel. InsertPoint and OK read it from the group.
        /// </summary>
        private void SelectColor()
        {
            Autodesk.AutoCAD.Windows.ColorDialog cDlg = new Autodesk.AutoCAD.Windows.ColorDialog();
            DialogResult dRes = cDlg.ShowDialog();
            if (dRes == DialogResult.OK)
            {
                short nNew = cDlg.Color.ColorIndex;
                m_btnColor.BackColor = AnpUtil.GetColor(nNew);
               m_cGrPoints.ColorIndex = nNew;
            }
        }

        private void AnpPointsLibrettoDlg_FormClosed(object sender, FormClosedEventArgs e)
        {
        }

        private void aggiungiPuntoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AddPoint();
        }

        private void modificaPuntoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ModifyPoint();
        }

        private void eliminaPuntoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DeletePoints();
        }

        private void aggiungiPuntiDaGraficaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AddPointsFromDesign();
        }

        /// <summary>
        /// Disables the form while the user picks points in the drawing, one per pass. A positive
        /// result from SelectPoint ends the loop and re-enables the form. Each picked point is
        /// appended, edited in the dialog, drawn and shown; Cancel in the dialog removes that point
        /// and ends the loop.
        /// </summary>
        private void AddPointsFromDesign()
        {
            this.Enabled = false;
            this.BackColor = System.Drawing.Color.WhiteSmoke;

            int nPtCount = GetNewPointName();
            string prefisso = m_txtPrefix.Text;

            while (true)
            {
                Point3d pt;
                if (AnpPromptMng.SelectPoint(out pt, global::ZenriTra.Properties.AnpCustomResource.msgSelPoint) > 0)
                {
                    this.BackColor = System.Drawing.Color.White;
                    this.Enabled = true;
                    return;
                }


                // The name passed to the constructor is replaced on the next line by the prefixed
                // name.
                AnpPoint cNewPoint = new AnpPoint(nPtCount.ToString(), pt, AnpPointType.MODELPOINT);
                cNewPoint.Name = prefisso + nPtCount.ToString();
                m_cPointsList.Add(cNewPoint);

                // The group shares the working list, so the point is visible to the group before
                // the dialog opens.
                m_cGrPoints.Points = m_cPointsList;

                AnpPointsModifyPntDlg cDlg = new AnpPointsModifyPntDlg(cNewPoint, m_cPointsList, false);
                DialogResult dRes = cDlg.ShowDialog(this);
                if (dRes == DialogResult.Cancel)
                {
                    m_cPointsList.Remove(cNewPoint);
                    this.BackColor = System.Drawing.Color.White;
                    this.Enabled = true;
                    return;
                }

                // Numbering continues from the name the user kept. For example, "20" or "P20" make
                // the next proposal 21. A name that yields no number leaves the counter as it was,
                // and it is then increased by 1.
                if (AnpCommon.ConvertToDouble(cNewPoint.Name) != 0)
                {
                    nPtCount = (int)AnpCommon.ConvertToDouble(cNewPoint.Name);
                }
                else if (!string.IsNullOrEmpty(cNewPoint.Name))
                {
                    string nomePunto = cNewPoint.Name;
                    nomePunto = nomePunto.Substring(1);
                    if (AnpCommon.ConvertToDouble(nomePunto) != 0)
                    {
                        nPtCount = (int)AnpCommon.ConvertToDouble(nomePunto);
                    }
                }

                // InsertPoint subtracts the altitude offset after the dialog, so Z shown in the
                // dialog is before the offset.
                InsertPoint(cNewPoint);
                InitGriglia();
                AnpPromptMng.Regen();

                int index = m_dgPoints.RowCount - 1;
                m_dgPoints.FirstDisplayedScrollingRowIndex = index;

                nPtCount = nPtCount + 1;
            }
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AddPointsFromDesign();
        }

        /// <summary>
        /// After the code manager closes with OK, the code group setting is shown again and the
        /// codes of every point in the list are replaced, then the grid is rebuilt.
        /// </summary>
        private void m_btnCodiciMng_Click(object sender, EventArgs e)
        {
            AnpCodeCodesMngDlg cDlg = new AnpCodeCodesMngDlg();
            DialogResult dRes = cDlg.ShowDialog(this);
            if (dRes == DialogResult.Cancel)
            {
                return;
            }

            m_txtGruppoCodici.Text = Settings.Default.g_csGruppoCodici;

            AnpPointsMng cPointMng = new AnpPointsMng();
            cPointMng.ReplaceCodes(ref m_cPointsList);

            InitGriglia();
        }

        /// <summary>
        /// Renames the selected points to consecutive numbers from the spinner, without the prefix.
        /// SelectedRows is walked from its last index down, so numbers follow that reversed order.
        /// For example, start 100 with three selected rows gives 100, 101 and 102. DoEvents keeps
        /// the progress meter painting.
        /// </summary>
        private void m_btnRinumPoints_Click(object sender, EventArgs e)
        {
            if (m_dgPoints.SelectedRows.Count == 0)
            {
                MessageBox.Show(global::ZenriTra.Properties.AnpCustomResource.msgNoPointsSel);
                return;
            }
            ProgressMeter meter = new ProgressMeter();
            int nNum = (int)m_numNumPoint.Value;
            int nCount = m_dgPoints.SelectedRows.Count;
            meter.Start("Numbering in progress");
            meter.SetLimit(nCount);
            for (int k = m_dgPoints.SelectedRows.Count - 1; k >= 0; k--)
            {
                var value = m_dgPoints.SelectedRows[k].DataBoundItem as AnpPoint;
                value.Name = nNum.ToString();
                nNum++;

                meter.MeterProgress();
                System.Windows.Forms.Application.DoEvents();
            }

            meter.Stop();
            System.Windows.Forms.Application.DoEvents();

            InitGriglia();
        }

        /// <summary>
        /// Adds the spinner value to Z of each selected point. For example, Z 10.000 with offset
        /// 1.000 becomes 11.000. The spinner allows -100000 to 100000 with three decimals. Only the
        /// list changes; the drawing is updated when OK redraws.
        /// </summary>
        private void m_btnTraslaZ_Click(object sender, EventArgs e)
        {
            if (m_dgPoints.SelectedRows.Count == 0)
            {
                MessageBox.Show(global::ZenriTra.Properties.AnpCustomResource.msgNoPointsSel);
                return;
            }
            double offset = (double)(decimal)m_numTraslaZ.Value;
            for (int k = m_dgPoints.SelectedRows.Count - 1; k >= 0; k--)
            {
                var value = m_dgPoints.SelectedRows[k].DataBoundItem as AnpPoint;
                double ray = value.Point.Z + offset;
                value.Point = new Point3d(value.Point.X, value.Point.Y, ray);
            }

            InitGriglia();
        }

        /// <summary>
        /// Prepends the prefix to each selected name, even if the name already starts with it. For
        /// example, "5" becomes "P5", and a second click gives "PP5".
        /// </summary>
        private void m_btnPrefix_Click(object sender, EventArgs e)
        {
             if (m_dgPoints.SelectedRows.Count == 0)
            {
                MessageBox.Show(global::ZenriTra.Properties.AnpCustomResource.msgNoPointsSel);
                return;
            }

            string prefisso = m_txtPrefix.Text;
            for (int k = m_dgPoints.SelectedRows.Count - 1; k >= 0; k--)
            {
                var value = m_dgPoints.SelectedRows[k].DataBoundItem as AnpPoint;
                value.Name = prefisso + value.Name;
            }

            InitGriglia();
        }

        /// <summary>
        /// Exports the points whose checkbox is set, read from the cells rather than SelectedRows.
        /// With none checked, every point in the list is exported.
        /// </summary>
        private void m_btnExportXYZ_Click(object sender, EventArgs e)
        {
            if (m_cSaveFileDialog.ShowDialog() == DialogResult.Cancel)
            {
                return;
            }

            string csFileOut = m_cSaveFileDialog.FileName;
            List<AnpPoint> cPoints = new List<AnpPoint> ();
            foreach (DataGridViewRow row in m_dgPoints.Rows)
            {
                bool isSel = Convert.ToBoolean(row.Cells["CheckSelection"].Value);
                if(isSel)
                {
                    var point = row.DataBoundItem as AnpPoint;
                    cPoints.Add(point);
                }
            }

            if(cPoints.Count <= 0)
            {
                // Nessuna selezione: tutti i punti
                cPoints = m_cPointsList;
            }

            // create points file
            AnpPointsMng.SaveFileXYZ(cPoints, csFileOut, m_ChkWGS.Visible && m_ChkWGS.Checked);
            // When the file cannot be shown, the error text from AnpPromptMng is written to the
            // command line.
            if (!AnpPromptMng.ShowFocusFile(csFileOut))
            {
                AnpPromptMng.WriteMessage(AnpPromptMng.LastError);
            }
        }

        private void zoomPuntoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (m_dgPoints.SelectedRows.Count == 0)
            {
                return;
            }
            // Zooms to the first selected point's stored coordinates, which already exclude the
            // altitude offset.
            var obj = m_dgPoints.SelectedRows[0].DataBoundItem as AnpPoint;
            AnpPromptMng.ZoomToPoint(obj.Point);
        }

        /// <summary>
        /// Stores references, not copies, in the shared clipboard list, in reverse SelectedRows
        /// order. Pasting puts the same AnpPoint objects into the target list, so later edits show
        /// in both places.
        /// </summary>
        private void copiaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (m_dgPoints.SelectedRows.Count == 0)
            {
                return;
            }

            List<AnpPoint> arselezioni = new List<AnpPoint>();
            for (int k = m_dgPoints.SelectedRows.Count - 1; k >= 0; k--)
            {
                var value = m_dgPoints.SelectedRows[k].DataBoundItem as AnpPoint;
                arselezioni.Add(value);
            }

            Program.ClipboardPoints = new List<AnpPoint>();
            Program.ClipboardPoints.AddRange(arselezioni);
        }

        /// <summary>
        /// Appends every clipboard point, even ones already present, so pasting twice adds the same
        /// objects twice.
        /// </summary>
        private void incollaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (Program.ClipboardPoints.Count == 0)
            {
                MessageBox.Show(global::ZenriTra.Properties.AnpCustomResource.msgNoPointFindClipboard);
                return;
            }

            m_cPointsList.AddRange(Program.ClipboardPoints);
            InitGriglia();

            int index = m_dgPoints.RowCount - 1;
            m_dgPoints.FirstDisplayedScrollingRowIndex = index;
        }

        /// <summary>
        /// The user picks a POINT entity in the drawing. The list entry is found by exact equality
        /// of X, Y and Z, with no tolerance, and only the first match is used. After the dialog the
        /// old entity is deleted, the point is drawn again and moved to the end of the list.
        /// </summary>
        private void m_linkModPointGrafic_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Entity entity;
            // select point on screen
            if (AnpPromptMng.SelectEntity(out entity, "POINT", global::ZenriTra.Properties.AnpCustomResource.msgSelPoint, "") > 0)
            {
                return;
            }

            // The picked entity is read as a DBPoint to get its position.
            Point3d pos = (entity as DBPoint).Position;

            foreach (AnpPoint item in m_cPointsList)
            {
                if (item.Point.X == pos.X)
                {
                    if (item.Point.Y == pos.Y)
                    {
                        if (item.Point.Z == pos.Z)
                        {
                            AnpPointsModifyPntDlg cDlg = new AnpPointsModifyPntDlg(item, m_cPointsList, false);
                            DialogResult dRes = cDlg.ShowDialog(this);
                            if (dRes == DialogResult.Cancel)
                            {
                                return;
                            }

                            // Removing and then appending moves the edited point to the last row,
                            // where the grid scrolls.
                            m_cPointsList.Remove(item);
                            AnpPromptMng.DeleteEntity(entity);

                            // InsertPoint subtracts the current altitude offset from Z again
                            // before drawing.
                            InsertPoint(item);

                            m_cPointsList.Add(item);

                            m_cGrPoints.Points = m_cPointsList;

                            InitGriglia();
                            AnpPromptMng.Regen();

                            int index = m_dgPoints.RowCount - 1;
                            m_dgPoints.FirstDisplayedScrollingRowIndex = index;

                            return;
                        }
                    }
                }
            }

            MessageBox.Show(global::ZenriTra.Properties.AnpCustomResource.msgPointNotFound);
        }

        /// <summary>
        /// Hides the form, lets the user pick POINT entities, and asks for a starting number. Each
        /// point becomes a named group point, is drawn with the group style, and its original
        /// entity is deleted.
        /// </summary>
        private void m_linkImpGraphic_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.Opacity = 0.0f;
            this.Visible = false;

            ObjectId[] objIds;
            AnpPromptMng.SelectEntities("POINT", global::ZenriTra.Properties.AnpCustomResource.msgSelPoints, out objIds);

            int nStartNume = GetNewPointName();

            AnpSelPointNameDlg cDlg = new AnpSelPointNameDlg(nStartNume);
            if (cDlg.ShowDialog(this) == DialogResult.Cancel)
            {
                this.Opacity = 100.0f;
                this.Visible = true;
                return;
            }
            nStartNume = cDlg.NumPoint;
            string prefisso = m_txtPrefix.Text;

            // Ids are walked from last to first. For example, start 50 with three picked points
            // gives the last one 50 and the first one 52. Objects that are not DBPoint are skipped
            // and use no number.
            for (int i = objIds.Length - 1; i >= 0; i--)
            {
                ObjectId objId = objIds[i];

                DBObject obj;
                AnpPromptMng.GetEntityById(objId, out obj);

                DBPoint pt = obj as DBPoint;

                if (pt == null)
                {
                    continue;
                }

                AnpPoint cNewPoint = new AnpPoint(prefisso + nStartNume.ToString(), pt.Position, AnpPointType.MODELPOINT);
                m_cPointsList.Add(cNewPoint);
                m_cGrPoints.Points = m_cPointsList;

                InsertPoint(cNewPoint);

                nStartNume = nStartNume + 1;

                AnpPromptMng.DeleteEntity(objId);
            }

            this.Opacity = 100.0f;
            this.Visible = true;

            InitGriglia();

            int index = m_dgPoints.RowCount - 1;
            m_dgPoints.FirstDisplayedScrollingRowIndex = index;
        }

        /// <summary>
        /// Replaces the list with the points found on the group's layer. Unlike the constructor,
        /// this path does not order them and does not fall back to the drawing group.
        /// </summary>
        private void m_linkUpdateCoord_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(global::ZenriTra.Properties.AnpCustomResource.msgUpdateTable, string.Empty, MessageBoxButtons.YesNo) == DialogResult.No)
            {
                return;
            }

            AnpPointsMng cPointMng = new AnpPointsMng();
            cPointMng.GetPointsFromLayer(m_cGrPoints.Name, out m_cPointsList);
            m_cGrPoints.Points = m_cPointsList;

            InitGriglia();
        }

        #region Proiezione su solido

        /// <summary>
        /// Gets the 3D faces of a chosen model, then loops point picks like AddPointsFromDesign.
        /// The only difference is that Z is taken from the faces under the picked X and Y. The form
        /// is hidden for the whole loop and shown again when it ends.
        /// </summary>
        private void m_linkPointsOnTriangles_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AnpModelSelDlg cDlg = new AnpModelSelDlg();
            // Check model
            if(cDlg.ShowDialog() == DialogResult.Cancel)
            {
                return;
            }

            this.Hide();
            List<AnpEntity> faces;
            AnpModelMng.GetFaces3DFromModel(cDlg.ModelSel, out faces);

            this.Enabled = false;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            int nPtCount = GetNewPointName();
            string prefisso = m_txtPrefix.Text;
            while (true)
            {
                Point3d pt;
                if (AnpPromptMng.SelectPoint(out pt, global::ZenriTra.Properties.AnpCustomResource.msgSelPoint) > 0)
                {
                    this.BackColor = System.Drawing.Color.White;
                    this.Enabled = true;
                    this.Show();
                    return;
                }

                double nAlt = AnpFacesMng.FindElevation(faces, pt);
                // A FindElevation result equal to -9999 is replaced by 0.
                if(nAlt == -9999)
                {
                    nAlt = 0;
                }
                pt = new Point3d(pt.X, pt.Y, nAlt);

                AnpPoint cNewPoint = new AnpPoint(nPtCount.ToString(), pt, AnpPointType.MODELPOINT);
                cNewPoint.Name = prefisso + nPtCount.ToString();
                m_cPointsList.Add(cNewPoint);

                m_cGrPoints.Points = m_cPointsList;

                AnpPointsModifyPntDlg cDlg2 = new AnpPointsModifyPntDlg(cNewPoint, m_cPointsList, false);
                DialogResult dRes = cDlg2.ShowDialog(this);
                if (dRes == DialogResult.Cancel)
                {
                    m_cPointsList.Remove(cNewPoint);
                    this.BackColor = System.Drawing.Color.White;
                    this.Enabled = true;
                    this.Show();
                    return;
                }

                if (AnpCommon.ConvertToDouble(cNewPoint.Name) != 0)
                {
                    nPtCount = (int)AnpCommon.ConvertToDouble(cNewPoint.Name);
                }
                else if (!string.IsNullOrEmpty(cNewPoint.Name))
                {
                    string nomePunto = cNewPoint.Name;
                    nomePunto = nomePunto.Substring(1);
                    if (AnpCommon.ConvertToDouble(nomePunto) != 0)
                    {
                        nPtCount = (int)AnpCommon.ConvertToDouble(nomePunto);
                    }
                }

                InsertPoint(cNewPoint);
                InitGriglia();
                AnpPromptMng.Regen();

                int index = m_dgPoints.RowCount - 1;
                m_dgPoints.FirstDisplayedScrollingRowIndex = index;

                nPtCount = nPtCount + 1;
            }
        }

        #endregion

        #region Applica alle polilinee
        /// <summary>
        /// Requires a selected model. Features from the model's lines are applied to the points.
        /// Then, if a saved group has the model's name, its points are copied in by name; otherwise
        /// each point entity in the model becomes a numbered group point, is drawn, and its
        /// original entity is deleted.
        /// </summary>
        private void m_btnApplyFeature_Click(object sender, EventArgs e)
        {
            string csCurModel = m_cmbModelli.Text;
            if (string.IsNullOrEmpty(csCurModel))
            {
                AnpCommon.AnpMessageWarning(global::ZenriTra.Properties.AnpCustomResource.msgSelModel);
                return;
            }

            AnpGroupPoints wizard = null;

            List<AnpGroupPoints> cListGroupPoint;
            if (Program.AnpDocument.Database.LoadGroupsPointsFromDb(out cListGroupPoint))
            {
                // Only the first saved group whose name equals the model text is used.
                wizard = cListGroupPoint.Where(f => f.Name == csCurModel).ElementAtOrDefault(0);
            }

            AnpModel cModel = m_cmbModelli.SelectedItem as AnpModel;
            List<AnpLine> lines;
            AnpModelMng.GetLinesFromModel(cModel, out lines);

            if (lines.Count > 0)
            {
                AnpPromptMng.ApplyFeaturesToEntities(m_cPointsList, lines);
            }
            else
            {
                AnpPromptMng.WriteMessage("No Lines inside " + cModel.Name);
            }

            List<DBPoint> posizioni;
            AnpModelMng.GetPointsFromModel(cModel, out posizioni);
            if (posizioni.Count == 0)
            {
                AnpPromptMng.WriteMessage("No Points inside " + cModel.Name);
                return;
            }

            int nPtCount = GetNewPointName();
            AnpSelPointNameDlg cDlg = new AnpSelPointNameDlg(nPtCount);
            // The number comes from the dialog object's NumPoint; a value of 0 falls back to 1.
            if (cDlg.NumPoint == 0)
            {
                nPtCount = 1;
            }
            else
            {
                nPtCount = cDlg.NumPoint;
            }
            string prefisso = m_txtPrefix.Text;

            // The positions are reversed, so numbering starts from the last point the model
            // returned.
            posizioni.Reverse();

            if (wizard != null)
            {
                foreach (AnpPoint item in wizard.Points)
                {
                    // Points whose name is already in the list are skipped. The copied points are
                    // added without being drawn.
                    if (m_cPointsList.Find(o => o.Name == item.Name) == null)
                    {
                        AnpPoint cNewPoint2 = new AnpPoint(item.Name, item.Point, AnpPointType.MODELPOINT);
                        m_cPointsList.Add(cNewPoint2);
                    }
                }
            }
            else
            {
                foreach (DBPoint item in posizioni)
                {
                    AnpPoint cNewPoint = new AnpPoint(prefisso + nPtCount.ToString(), item.Position, AnpPointType.MODELPOINT);
                    m_cPointsList.Add(cNewPoint);

                    InsertPoint(cNewPoint);
                    nPtCount = nPtCount + 1;

                    AnpPromptMng.DeleteEntity(item.ObjectId);
                }
            }
            m_cGrPoints.Points = m_cPointsList;
            InitGriglia();

            int index = m_dgPoints.RowCount - 1;
            m_dgPoints.FirstDisplayedScrollingRowIndex = index;
        }
        #endregion

        #region Link Move Top Down Point
        /// <summary>
        /// Finds the highest Z and scrolls to and selects its row. The first point seeds the
        /// maximum, so all-negative elevations work, and ties keep the earliest. For example, Z 3,
        /// 7, 7 gives index 1. The list index is used as the grid row index because the grid is
        /// bound to this list.
        /// </summary>
        private void m_btnFindMaxZ_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            double max = 0;
            int maxIndex = 0;
            for (int i = 0; i < m_cPointsList.Count; i++)
            {
                var item = m_cPointsList[i];
                if (i == 0)
                {
                    max = item.Z;
                }
                else if (item.Z > max)
                {
                    maxIndex = i;
                    max = item.Z;
                }
            }
            m_dgPoints.FirstDisplayedScrollingRowIndex = m_dgPoints.Rows[maxIndex].Index;
            m_dgPoints.Rows[maxIndex].Selected = true;
        }

        /// <summary>
        /// Same scan with the comparison reversed: the lowest Z wins, and ties keep the earliest.
        /// The variable names are shared with the maximum search.
        /// </summary>
        private void m_btnFindMinZ_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            double max = 0;
            int maxIndex = 0;
            for (int i = 0; i < m_cPointsList.Count; i++)
            {
                var item = m_cPointsList[i];
                if (i == 0)
                {
                    max = item.Z;
                }
                else if (item.Z < max)
                {
                    maxIndex = i;
                    max = item.Z;
                }
            }
            m_dgPoints.FirstDisplayedScrollingRowIndex = m_dgPoints.Rows[maxIndex].Index;
            m_dgPoints.Rows[maxIndex].Selected = true;
        }
        #endregion

        #region Link OrderPointbyMatrix
        private void m_lnkOrderbyMatrix_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            DoPointOrderAndRename();
        }

        /// <summary>
        /// Reorders and renames points by grid rows: distinct Y values from highest to lowest, and
        /// within each Y, X ascending, numbered from 1. For example, (0,10), (5,10), (2,0) become
        /// "1", "2", "3". Y is compared exactly, so values that differ by 0.001 form separate rows.
        /// Any exception is written to the command line and the list is kept.
        /// </summary>
        private void DoPointOrderAndRename()
        {
            try
            {
                List<AnpPoint> orderList = new List<AnpPoint>();
                List<AnpPoint> dataSource = m_dgPoints.DataSource as List<AnpPoint>;

                var yData = dataSource.Select(x => x.Y).Distinct().OrderByDescending(x => x);
                int nCurIndex = 1;
                foreach (var dCurY in yData)
                {
                    var curRow = dataSource.Where(foo => foo.Y == dCurY).ToList().OrderBy(foo => foo.X).ToList();

                    foreach (var item in curRow)
                    {
                        // Both Index and Name receive the running number.
                        item.Index = nCurIndex;
                        item.Name = nCurIndex.ToString();
                        orderList.Add(item);
                        nCurIndex = nCurIndex + 1;
                    }
                }

                // The new list holds the same objects in the new order; rebinding shows it.
                m_cPointsList = orderList;
                InitGriglia();
            }
            catch (System.Exception ex)
            {
                AnpPromptMng.WriteMessage("Error on order point: " + ex.Message);
                return;
            }

        }

        /// <summary>
        /// Copies Z of a picked point into the offset spinner. A non-zero pick result leaves the
        /// spinner unchanged. The new value is saved to the dictionary only when the next point is
        /// added or inserted.
        /// </summary>
        private void btnSetAltitude_Click(object sender, EventArgs e)
        {
            this.Hide();
            Point3d pt;
            if (AnpPromptMng.SelectPoint(out pt, global::ZenriTra.Properties.AnpCustomResource.msgSelPoint) == 0)
            {
                m_OffsetAltitude.Value = Convert.ToDecimal(pt.Z);
            }

            this.Show();
        }
        #endregion

        private void m_linkSelectAll_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            DoUndoSelectAll(true);
        }
        /// <summary>
        /// Setting each check cell raises CellValueChanged, which syncs row selection and the
        /// selected-count label after every row.
        /// </summary>
        private void DoUndoSelectAll(bool bSelect)
        {
            foreach (DataGridViewRow row in m_dgPoints.Rows)
            {
                row.Cells["CheckSelection"].Value = bSelect;
            }
        }

        private void m_linkDeselectAll_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            DoUndoSelectAll(false);
        }

        #region Link Metadata
        private void m_lnkAttach_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            DoAttachMetadata();
        }

        /// <summary>
        /// Select first point user selected and attach metadata
        /// </summary>
        private bool DoAttachMetadata()
        {
            try
            {
                List<AnpPoint> arselezioni = new List<AnpPoint>();
                // Points are taken in SelectedRows order, and only the first one is passed to the
                // metadata dialog. Any exception is swallowed and reported as false.
                for (int k = 0; k < m_dgPoints.SelectedRows.Count; k++)
                {
                    var value = m_dgPoints.SelectedRows[k].DataBoundItem as AnpPoint;
                    arselezioni.Add(value);
                }
                if (arselezioni.Count <= 0)
                {
                    MessageBox.Show(this , "Selezionare un punto", "Melbelix Project", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(new ZenriTra.Dialogs.Punti.AnpPointMetadataDlg(arselezioni[0]));
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion
        /// <summary>
        /// Handles only the first selected row because of the break. It zooms there, converts X and
        /// Y to longitude and latitude in the loaded zone, and opens the map at that position. It
        /// returns quietly when no zone loads, and does nothing with no selection.
        /// </summary>
        private void btnMaps_Click(object sender, EventArgs e)
        {
            int nCountRow = m_dgPoints.SelectedRows.Count;

            for (int i = 0; i < nCountRow; i++)
            {
                var value = m_dgPoints.SelectedRows[i].DataBoundItem as AnpPoint;
                AnpPromptMng.ZoomToPoint(new Point3d(value.X, value.Y, 0), 10);
                int nCurZone;
                if(!AnpPromptMng.ZoneLoad(out nCurZone, false))
                    return;
                AnpPromptMng.ExportSetEnvironment(nCurZone, AnpPromptMng.WGS84_EPSG);
                double lat, lon;
                AnGdalNet.AnGdalNet.ApplyTrasform(value.X, value.Y, out lon, out lat);

                AnpPromptMng.GoMaps(lat, lon);
                break;
            }
        }
        #region ASSIGN THE NAME OF GROUP POINT BUT WITH SOME FIXED TEXT
        /// <summary>
        /// Builds a group name from the selected model's text. It does nothing while the models
        /// load, when the combo is empty, or when the text already contains the prefix.
        /// </summary>
        void DoAssignNameFromGroup()
        {
            if (m_bStartUpdateModels)
            {
                return;
            }

            if (m_cmbModelli.Items.Count == 0)
            {
                return;
            }

            if (m_cmbModelli.Text.Contains(m_csFrefixName))
            {
                return;
            }

            string name = m_csFrefixName + m_cmbModelli.Text;

            m_txtGroupName.Text = name.ToUpper();
        }

        #endregion

        private void m_cmbModelli_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Exports every point in the list, ignoring selection, then opens the folder that contains
        /// the output file.
        /// </summary>
        private void m_linkExportQuoteDiff_Click(object sender, EventArgs e)
        {
            if (m_cSaveFileDialog.ShowDialog() == DialogResult.Cancel)
            {
                return;
            }

            // OutputFile selected
            string csFileOut = m_cSaveFileDialog.FileName;

            AnpPointsMng.SaveFileXYZPerQuota(m_cPointsList, csFileOut, m_ChkWGS.Visible && m_ChkWGS.Checked);

            System.Diagnostics.Process.Start(Path.GetDirectoryName(csFileOut));
        }

        private void linkTransformQuote_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            DoTransformEllipsoidToGeoid();
        }
        /// <summary>
        /// After a successful conversion, only the reverse link stays visible; on failure both
        /// links are left as they were.
        /// </summary>
        private void DoTransformEllipsoidToGeoid()
        {
            if(DoTransform(ConvertFlag.EllipsoidToGeoid))
            {
                InitGriglia();
                linkTransformQuote.Visible = false;
                linkTransformQuote2.Visible = true;
            }
        }
        /// <summary>
        /// Converts Z of the checked points, or of every point when none is checked, using the
        /// geoid model. Each point's X and Y are first converted to longitude and latitude in the
        /// loaded UTM zone; only Z changes. Without a zone, the exception is written to the command
        /// line and false is returned.
        /// </summary>
        private bool DoTransform(GeographicLib.ConvertFlag cFlag)
        {
            try
            {
                // The geoid model is loaded again on each call from a fixed folder.
                var geoid = new Geoid("EGM2008-1", @"C:\Melbelix Group\Converter\geoids", true, false);
                double lat = 0;
                double lng = 0;
                double nQuote = 0;
                int nZoneUtm = 0;

                if (!AnpModel.LoadZone(out nZoneUtm))
                {
                    throw new System.Exception("No UTM zone loaded");
                }

                bool bHasSelRow = false;
                foreach (DataGridViewRow row in m_dgPoints.Rows)
                {
                    bool isSel = Convert.ToBoolean(row.Cells["CheckSelection"].Value);
                    if (isSel)
                    {
                        bHasSelRow = true;
                        break;
                    }
                }

                AnpPromptMng.ExportSetEnvironment(nZoneUtm, AnpPromptMng.WGS84_EPSG);
                foreach (DataGridViewRow row in m_dgPoints.Rows)
                {
                    if (bHasSelRow)
                    {
                        bool isSel = Convert.ToBoolean(row.Cells["CheckSelection"].Value);
                        if(!isSel)
                        {
                            continue;
                        }
                    }

                    var point = row.DataBoundItem as AnpPoint;

                    if (point != null)
                    {
                        AnGdalNet.AnGdalNet.ApplyTrasform(point.X, point.Y,
                        out lng, out lat);

                        nQuote = point.Point.Z;
                        // The height is converted at the point's latitude and longitude in the
                        // direction given by cFlag.
                        double nNewQ = geoid.ConvertHeight(lat, lng, nQuote, cFlag);
                        point.Point = new Point3d(point.Point.X, point.Point.Y, nNewQ);
                    }
                }

                return true;
            }
            catch (System.Exception ex)
            {
                AnpPromptMng.WriteMessage(ex.Message);
                return false;
            }
        }

        private void linkTransformQuote2_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            DoTransformGeoidToEllipsoid();
        }
        private void DoTransformGeoidToEllipsoid()
        {
            if (DoTransform(ConvertFlag.GeoidToEllipsoid))
            {
                InitGriglia();
                linkTransformQuote.Visible = true;
                linkTransformQuote2.Visible = false;
            }
        }
        private void button1_Click(object sender, EventArgs e)  
        {
        }
        /// <summary>
        /// Dispatches on the chosen TAG. Choosing the same entry again does not raise
        /// SelectedIndexChanged, so repeating an action needs a different selection in between.
        /// </summary>
        private void m_cmbPrint_SelectedIndexChanged(object sender, EventArgs e)
        {
            var pSelected = m_cmbPrint.SelectedItem as AnpPrintTag;
            if (pSelected.TAG.Equals("PRIM"))
            {
                DoPrintReportAsync(AnlzFile);
            }
            else if (pSelected.TAG.Equals("BLOCKS"))
            {
                DoInsertBlocks();
            }
            else if (pSelected.TAG.Equals("GESCOD"))
            {
                AnpCodeCodesMngDlg cDlg = new AnpCodeCodesMngDlg();
                cDlg.ShowDialog(this);
            }
        }
        /// <summary>
        /// Inserts blocks for every group point on a layer named after the group with "_BLOCK"
        /// appended, cleared first, inside one transaction. The number inserted is written to the
        /// command line; a failure rolls back and writes the error.
        /// </summary>
        private void DoInsertBlocks()
        {
            try
            {
                string csLayer = m_cGrPoints.Name + "_BLOCK";

                AnpTransactionMng.StartTransaction();
                ObjectId wizId;
                if (!AnpLayerMng.CreateLayerTr(csLayer, 1, out wizId))
                {
                    AnpPromptMng.WriteMessage("Failed creating layer " + csLayer);
                    AnpTransactionMng.StopTransaction();
                    return;
                }

                AnpLayerMng.ClearExTr(csLayer);

                int nBlockImp = AnpBlockMng.AddBlockPointsTr(m_cGrPoints, csLayer);

                AnpPromptMng.WriteMessage(string.Format(global::ZenriTra.Properties.AnpCustomResource.msgBlocksInserted, nBlockImp, m_cGrPoints.Name));
            }
            catch (System.Exception ex)
            {
                AnpTransactionMng.RollbackTransaction();
                AnpPromptMng.WriteMessage("Error on insert blocks: " + ex.Message);
            }
            finally
            {
                AnpTransactionMng.StopTransaction();
            }
        }
        /// <summary>
        /// Builds a PDF survey report of the group. It reads the points with geographic fields,
        /// merges data from the analysis file when one exists, asks where to save, and generates
        /// the PDF on a background task before opening it. Exceptions from any step are written to
        /// the command line.
        /// </summary>
        private async void DoPrintReportAsync(string anlzFile)
        {
            try
            {
                //Get parameter
                AnpPointReportDlg cDlg = new AnpPointReportDlg();
                if (cDlg.ShowDialog() == DialogResult.Cancel)
                {
                    return;
                }

                //Create the right support
                AnMobileSupport cMobile = new AnMobileSupport();
                //Read points
                if (!ReadPoints(cMobile))
                {
                    AnpPromptMng.WriteMessage("Error loading points from current group");
                    return;
                }

                // Without a path argument, the path saved on the group by OK is used. If neither
                // exists, the method returns without a message.
                if(string.IsNullOrEmpty(anlzFile))
                {
                    Program.AnpDocument.Database.GetXData(m_cGrPoints.ObjectId, AnpCommon.AppXDataName, "ANP_LAST_ANLZ_LOADED", out anlzFile);
                    if(string.IsNullOrEmpty(anlzFile))
                    {
                        return;
                    }
                }

                if (File.Exists(anlzFile))
                {
                    AnMobileSupport tmpMobile = new AnMobileSupport();
                    if (!tmpMobile.Load(anlzFile))
                    {
                        AnpPromptMng.WriteMessage("No anlz to merge");
                    }

                    // The data folder sits beside the analysis file. For example, "survey.anlz"
                    // gives the folder "survey Data".
                    string csFolder = Path.Combine(Path.GetDirectoryName(anlzFile), Path.GetFileNameWithoutExtension(anlzFile) + " Data");
                    cMobile.MergeData(csFolder, tmpMobile);
                }

                string outputPdfPath = Program.AnpDocument.ActiveDocument.Name;
                if (string.IsNullOrEmpty(outputPdfPath))
                {
                    outputPdfPath = "Coord.pdf";
                }
                // The suggested name comes from the drawing name. For example, "Plan.dwg" becomes
                // "Plan-Report.pdf" in the same folder.
                string fileName = Path.GetFileNameWithoutExtension(outputPdfPath);
                fileName = Path.Combine(Path.GetDirectoryName(outputPdfPath), fileName);
                fileName = fileName + "-Report.pdf";

                using (var dlg = new SaveFileDialog())
                {
                    dlg.Filter = "PDF file (*.pdf)|*.pdf";
                    dlg.DefaultExt = "pdf";
                    dlg.AddExtension = true;
                    dlg.OverwritePrompt = true;
                    dlg.InitialDirectory = Path.GetDirectoryName(outputPdfPath);
                    dlg.FileName = fileName;
                    if (dlg.ShowDialog() != DialogResult.OK)
                    {
                        return;
                    }
                    outputPdfPath = dlg.FileName;
                }

                Cursor.Current = Cursors.WaitCursor;
                // The PDF is generated and opened on a background task, so the dialog stays
                // responsive while it runs.
                await Task.Run(() =>
                {
                    if (!AnReportMngr.DoPrintReportSurvey(new AnReportSurveyCntx(cMobile.Items, outputPdfPath)
                    {
                        LogoPath = @"C:\Melbelix Group\Shared\resource\logo.png",
                        FooterTextRow1 = Settings.Default.g_csPointsReportFooterRow1,
                        FooterTextRow2 = Settings.Default.g_csPointsReportFooterRow2,
                    }))
                    {
                        MessageBox.Show(AnReportMngr.LastError);
                        return;
                    }

                    //Show
                    if (Directory.Exists(Path.GetDirectoryName(outputPdfPath)))
                    {
                        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
                        {
                            FileName = outputPdfPath,
                            UseShellExecute = true,
                        });
                    }
                });
            }
            catch (System.Exception ex)
            {
                AnpPromptMng.WriteMessage("Error on print report: " + ex.Message);
            }
        }
        /// <summary>
        /// Copies each point into a report record. When no zone loads, 9999 marks the zone, and
        /// latitude, longitude and zone label are left empty. Coordinates use the current culture's
        /// number format, while latitude and longitude use invariant format with eight decimals.
        /// Returns false and writes the error on any exception.
        /// </summary>
        private bool ReadPoints(AnMobileSupport cMobile)
        {
            try
            {
                int nCurrZone = 0;
                if (!AnpPromptMng.ZoneLoad(out nCurrZone, false))
                {
                    nCurrZone = 9999;
                }
                //Environment for GDAL
                AnpPromptMng.ExportSetEnvironment(nCurrZone, AnpPromptMng.WGS84_EPSG);

                foreach (var point in m_cPointsList)
                {
                    AnReportPoint cPoint = new AnReportPoint();
                    cPoint.Name = point.Name;
                    cPoint.UtmX = point.X.ToString();
                    cPoint.UtmY = point.Y.ToString();
                    cPoint.Elev = point.Z.ToString();
                    cPoint.Code = point.Codice;
                    cPoint.Description = point.Commento;
                    cMobile.Items.Add(cPoint);

                    //Se abbiamo il sistema di coordinate UTM facciamo le conversioni
                    if (nCurrZone != 9999)
                    {
                        double lat, lon;
                        AnGdalNet.AnGdalNet.ApplyTrasform(point.X, point.Y, out lon, out lat);
                        cPoint.Lat = lat.ToString("F8", System.Globalization.CultureInfo.InvariantCulture);
                        cPoint.Lon = lon.ToString("F8", System.Globalization.CultureInfo.InvariantCulture);
                        int nNewZone;
                        // The zone label comes from each point's longitude, not from the loaded
                        // zone. "326" is removed from its text, and N or S is added by the sign of
                        // the latitude.
                        AnpPromptMng.UtmZoneGetbyLongitude(lon, out nNewZone);
                        string csUTM = nNewZone.ToString().Replace("326", "");
                        if(lat >= 0)
                        {
                            csUTM = csUTM + "N";
                        }else
                        {
                            csUTM = csUTM + "S";
                        }
                        
                        cPoint.UTMZone = csUTM;
                    }
                }
                return true;
            }
            catch (System.Exception ex)
            {
                AnpPromptMng.WriteMessage("Error loading points: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Hides all eleven action links. The action combo then shows only the one that matches the
        /// chosen entry.
        /// </summary>
        private void HideActionLabel()
        {
            m_linkAddPoint.Visible = false;
            m_linkModifyPoint.Visible = false;
            m_linkDelPoint.Visible = false;
            m_linkAddPointGrafic.Visible = false;
            m_linkModPointGrafic.Visible = false;
            m_linkImpGraphic.Visible = false;
            m_linkPointsOnTriangles.Visible = false;
            m_lnkOrderbyMatrix.Visible = false;
            linkLabel3.Visible = false;
            m_linkUpdateCoord.Visible = false;
            m_linkExportQuoteDiff.Visible = false;
        }
        /// <summary>
        /// Runs the chosen action at once by calling its link handler with null arguments; none of
        /// those handlers read them. Choosing the same entry again does not raise this event.
        /// </summary>
        private void m_cmbActionOnPoint_SelectedIndexChanged(object sender, EventArgs e)
        {
            HideActionLabel();
            var pSelected = m_cmbActionOnPoint.SelectedItem as AnpPrintTag;
            if (pSelected.TAG.Equals("ADD_POINT"))
            {
                m_linkAddPoint.Visible = true;
                m_linkAddPoint_LinkClicked(null, null);
            }else if (pSelected.TAG.Equals("EDIT_POINT"))
            {
                m_linkModifyPoint.Visible = true;
                m_linkModifyPoint_LinkClicked(null, null);
            }else if (pSelected.TAG.Equals("DELETE_POINT"))
            {
                m_linkDelPoint.Visible = true;
                m_linkDelPoint_LinkClicked(null, null);
            }else if (pSelected.TAG.Equals("ADD_POINT_DRAW"))
            {
                m_linkAddPointGrafic.Visible = true;
                linkLabel1_LinkClicked(null, null);
            }
            else if (pSelected.TAG.Equals("EDIT_POINT_DRAW"))
            {
                m_linkModPointGrafic.Visible = true;
                m_linkModPointGrafic_LinkClicked(null, null);
            }
            else if (pSelected.TAG.Equals("IMPORT_POINT_DRAW"))
            {
                m_linkImpGraphic.Visible = true;
                m_linkImpGraphic_LinkClicked(null, null);
            }
            else if (pSelected.TAG.Equals("POINT_ON_TRIANGLE"))
            {
                m_linkPointsOnTriangles.Visible = true;
                m_linkPointsOnTriangles_LinkClicked(null, null);
            }
            else if (pSelected.TAG.Equals("ORDER_POINT_BY_MATRIX"))
            {
                m_lnkOrderbyMatrix.Visible = true;
                m_lnkOrderbyMatrix_LinkClicked(null, null);
            }
            else if (pSelected.TAG.Equals("EXPORT_XYZ"))
            {
                linkLabel3.Visible = true;
                m_btnExportXYZ_Click(null, null);
            }
            else if (pSelected.TAG.Equals("RELOAD_POINT_DRAWING"))
            {
                m_linkUpdateCoord.Visible = true;
                m_linkUpdateCoord_Click(null, null);
            }
            else if (pSelected.TAG.Equals("EXPORT_XYZ_Z_DIFF"))
            {
                m_linkExportQuoteDiff.Visible = true;
                m_linkExportQuoteDiff_Click(null, null);
            }
        }
        /// <summary>
        /// Item type for both combos. DisplayMember and ValueMember refer to its properties by
        /// name.
        /// </summary>
        private class AnpPrintTag
        {
            public string Name { get; set; }
            public string TAG { get; set; }
        }

        /// <summary>
        /// Any command still running in the drawing is cancelled before the dialog closes.
        /// </summary>
        private void AnpPointsCoordinateDlg_FormClosing(object sender, FormClosingEventArgs e)
        {
            CancelAllActiveAcadCommands();
        }
        private void CancelAllActiveAcadCommands()
        {
            try
            {
                // Recuperiamo il documento attivo (MDI)
                Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                if (doc == null)
                {
                    return;
                }

                // At most five cancel strings are sent on each close. The loop stops as soon as no
                // command is reported.
                int maxAttempts = 5;

                // Ciclo di terminazione comandi
                for (int i = 0; i < maxAttempts; i++)
                {
                    // Controlla se AutoCAD ha un comando in esecuzione
                    string activeCommand = doc.CommandInProgress;

                    if (string.IsNullOrEmpty(activeCommand))
                    {
                        // Nessun comando in corso, usciamo dal ciclo.
                        break;
                    }

                    // Se c'è un comando, inviamo Ctrl+C (\x03).
                    doc.SendStringToExecute("\x03", true, false, false);
                }
            }
            catch
            {
                // Fallimento silenzioso
            }
        } 
    }
}
