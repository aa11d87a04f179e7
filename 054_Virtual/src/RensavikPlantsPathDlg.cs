/*
 * Places tree blocks at regular intervals along a chosen 2D or 3D polyline in the drawing, keeping
 * all settings in the path object passed to the constructor. LoadParameter fills the controls from
 * that object. Picking a polyline, through either the button or the link, hides the dialog, checks
 * the pick and immediately runs creation. Clicking the tree-type label opens a tree picker first
 * when needed. Creation prepares a layer, clears earlier entities from it, splits the polyline
 * into points at the chosen distance, inserts blocks at surface elevation, and writes the settings
 * as xdata on the layer and the polyline. OK saves the xdata and refreshes the scene panel, and
 * closing the form notifies the owner dialog.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using System.IO;


namespace Virtual
{
    /// <summary>
    /// Summary description for RensavikPlantsPathDlg.
    /// </summary>
    public class RensavikPlantsPathDlg : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.NumericUpDown m_NumDist;
        private System.Windows.Forms.Label m_lblStepX;
        private System.Windows.Forms.TextBox m_cTxtName;
        private System.Windows.Forms.Label m_cLblName;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label m_lblLength;
        private System.Windows.Forms.Label m_lblTreeIns;
        private System.Windows.Forms.Button m_cBtnSelPolyLine;
        private System.Windows.Forms.Label m_lblLengthValue;
        private System.Windows.Forms.Label m_lblTreeInsValue;
        private Panel panel1;
        private LinkLabel m_cLblSelPoly;
        private Panel panel10;
        private Label m_lblTreeType;
        private Label label2;
        private Panel panel2;
        private Label label4;
        private Label label5;
        private Label label1;
        /// <summary>
        /// This is the shared state of the dialog: name, distance, polyline id, layer name and id,
        /// tree type, folder, tree name and tree count. Selection and creation update it, and
        /// SaveXData reads it back.
        /// </summary>
        private RensavikPathTree m_cPathTree;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if(components!=null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Componenti generati surface form
        /// <summary>
        /// Builds the controls and takes their texts and layout from the form's resources. It wires
        /// the create, OK, polyline button, link, tree-type label and FormClosing handlers. The
        /// distance box allows one decimal place, with a minimum of 0.1 and a starting value of 5.
        /// </summary>
        private void InitializeComponent()
        {
          System.Windows.Forms.Label m_lblTitolo;
          System.Windows.Forms.Button m_btnCreate;
          System.Windows.Forms.Button m_cBtnOk;
          System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RensavikPlantsPathDlg));
          this.m_NumDist = new System.Windows.Forms.NumericUpDown();
          this.m_lblStepX = new System.Windows.Forms.Label();
          this.m_cTxtName = new System.Windows.Forms.TextBox();
          this.m_cLblName = new System.Windows.Forms.Label();
          this.groupBox1 = new System.Windows.Forms.GroupBox();
          this.label1 = new System.Windows.Forms.Label();
          this.m_cLblSelPoly = new System.Windows.Forms.LinkLabel();
          this.m_lblLength = new System.Windows.Forms.Label();
          this.m_lblTreeIns = new System.Windows.Forms.Label();
          this.m_cBtnSelPolyLine = new System.Windows.Forms.Button();
          this.m_lblLengthValue = new System.Windows.Forms.Label();
          this.m_lblTreeInsValue = new System.Windows.Forms.Label();
          this.panel1 = new System.Windows.Forms.Panel();
          this.panel10 = new System.Windows.Forms.Panel();
          this.m_lblTreeType = new System.Windows.Forms.Label();
          this.label2 = new System.Windows.Forms.Label();
          this.panel2 = new System.Windows.Forms.Panel();
          this.label4 = new System.Windows.Forms.Label();
          this.label5 = new System.Windows.Forms.Label();
          m_lblTitolo = new System.Windows.Forms.Label();
          m_btnCreate = new System.Windows.Forms.Button();
          m_cBtnOk = new System.Windows.Forms.Button();
          ((System.ComponentModel.ISupportInitialize)(this.m_NumDist)).BeginInit();
          this.groupBox1.SuspendLayout();
          this.panel10.SuspendLayout();
          this.SuspendLayout();
          // 
          // m_lblTitolo
          // 
          resources.ApplyResources(m_lblTitolo, "m_lblTitolo");
          m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
          m_lblTitolo.Name = "m_lblTitolo";
          // 
          // m_btnCreate
          // 
          m_btnCreate.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
          resources.ApplyResources(m_btnCreate, "m_btnCreate");
          m_btnCreate.Name = "m_btnCreate";
          m_btnCreate.UseVisualStyleBackColor = true;
          m_btnCreate.Click += new System.EventHandler(this.m_btnCreate_Click);
          // 
          // m_cBtnOk
          // 
          m_cBtnOk.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
          resources.ApplyResources(m_cBtnOk, "m_cBtnOk");
          m_cBtnOk.Name = "m_cBtnOk";
          m_cBtnOk.UseVisualStyleBackColor = true;
          m_cBtnOk.Click += new System.EventHandler(this.m_cBtnOk_Click);
          // 
          // m_NumDist
          // 
          this.m_NumDist.DecimalPlaces = 1;
          resources.ApplyResources(this.m_NumDist, "m_NumDist");
          this.m_NumDist.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            65536});
          this.m_NumDist.Name = "m_NumDist";
          this.m_NumDist.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
          // 
          // m_lblStepX
          // 
          this.m_lblStepX.ForeColor = System.Drawing.Color.Black;
          resources.ApplyResources(this.m_lblStepX, "m_lblStepX");
          this.m_lblStepX.Name = "m_lblStepX";
          // 
          // m_cTxtName
          // 
          resources.ApplyResources(this.m_cTxtName, "m_cTxtName");
          this.m_cTxtName.Name = "m_cTxtName";
          // 
          // m_cLblName
          // 
          resources.ApplyResources(this.m_cLblName, "m_cLblName");
          this.m_cLblName.Name = "m_cLblName";
          // 
          // groupBox1
          // 
          this.groupBox1.Controls.Add(this.label1);
          this.groupBox1.Controls.Add(this.m_cLblSelPoly);
          this.groupBox1.Controls.Add(this.m_lblLength);
          this.groupBox1.Controls.Add(this.m_lblTreeIns);
          this.groupBox1.Controls.Add(this.m_cBtnSelPolyLine);
          this.groupBox1.Controls.Add(this.m_lblLengthValue);
          this.groupBox1.Controls.Add(this.m_lblTreeInsValue);
          resources.ApplyResources(this.groupBox1, "groupBox1");
          this.groupBox1.Name = "groupBox1";
          this.groupBox1.TabStop = false;
          // 
          // label1
          // 
          resources.ApplyResources(this.label1, "label1");
          this.label1.ForeColor = System.Drawing.Color.Black;
          this.label1.Name = "label1";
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
          // m_lblLength
          // 
          resources.ApplyResources(this.m_lblLength, "m_lblLength");
          this.m_lblLength.ForeColor = System.Drawing.Color.Black;
          this.m_lblLength.Name = "m_lblLength";
          // 
          // m_lblTreeIns
          // 
          resources.ApplyResources(this.m_lblTreeIns, "m_lblTreeIns");
          this.m_lblTreeIns.ForeColor = System.Drawing.Color.Black;
          this.m_lblTreeIns.Name = "m_lblTreeIns";
          // 
          // m_cBtnSelPolyLine
          // 
          resources.ApplyResources(this.m_cBtnSelPolyLine, "m_cBtnSelPolyLine");
          this.m_cBtnSelPolyLine.Name = "m_cBtnSelPolyLine";
          this.m_cBtnSelPolyLine.UseVisualStyleBackColor = true;
          this.m_cBtnSelPolyLine.Click += new System.EventHandler(this.m_cBtnSelPolyLine_Click);
          // 
          // m_lblLengthValue
          // 
          resources.ApplyResources(this.m_lblLengthValue, "m_lblLengthValue");
          this.m_lblLengthValue.ForeColor = System.Drawing.Color.ForestGreen;
          this.m_lblLengthValue.Name = "m_lblLengthValue";
          // 
          // m_lblTreeInsValue
          // 
          resources.ApplyResources(this.m_lblTreeInsValue, "m_lblTreeInsValue");
          this.m_lblTreeInsValue.ForeColor = System.Drawing.Color.ForestGreen;
          this.m_lblTreeInsValue.Name = "m_lblTreeInsValue";
          // 
          // panel1
          // 
          this.panel1.BackColor = System.Drawing.Color.Gainsboro;
          resources.ApplyResources(this.panel1, "panel1");
          this.panel1.Name = "panel1";
          // 
          // panel10
          // 
          this.panel10.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
          this.panel10.Controls.Add(this.m_lblTreeType);
          this.panel10.Controls.Add(this.label2);
          resources.ApplyResources(this.panel10, "panel10");
          this.panel10.Name = "panel10";
          // 
          // m_lblTreeType
          // 
          resources.ApplyResources(this.m_lblTreeType, "m_lblTreeType");
          this.m_lblTreeType.Cursor = System.Windows.Forms.Cursors.Hand;
          this.m_lblTreeType.ForeColor = System.Drawing.Color.DimGray;
          this.m_lblTreeType.Name = "m_lblTreeType";
          this.m_lblTreeType.Click += new System.EventHandler(this.m_lblTreeType_Click);
          // 
          // label2
          // 
          resources.ApplyResources(this.label2, "label2");
          this.label2.ForeColor = System.Drawing.Color.Black;
          this.label2.Name = "label2";
          // 
          // panel2
          // 
          this.panel2.BackColor = System.Drawing.Color.Gainsboro;
          resources.ApplyResources(this.panel2, "panel2");
          this.panel2.Name = "panel2";
          // 
          // label4
          // 
          resources.ApplyResources(this.label4, "label4");
          this.label4.ForeColor = System.Drawing.Color.DimGray;
          this.label4.Name = "label4";
          // 
          // label5
          // 
          resources.ApplyResources(this.label5, "label5");
          this.label5.ForeColor = System.Drawing.Color.Black;
          this.label5.Name = "label5";
          // 
          // RensavikPlantsPathDlg
          // 
          resources.ApplyResources(this, "$this");
          this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
          this.BackColor = System.Drawing.Color.White;
          this.Controls.Add(this.panel2);
          this.Controls.Add(this.label4);
          this.Controls.Add(this.label5);
          this.Controls.Add(this.panel10);
          this.Controls.Add(this.panel1);
          this.Controls.Add(m_btnCreate);
          this.Controls.Add(m_cBtnOk);
          this.Controls.Add(this.groupBox1);
          this.Controls.Add(m_lblTitolo);
          this.Controls.Add(this.m_NumDist);
          this.Controls.Add(this.m_lblStepX);
          this.Controls.Add(this.m_cTxtName);
          this.Controls.Add(this.m_cLblName);
          this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
          this.MaximizeBox = false;
          this.MinimizeBox = false;
          this.Name = "RensavikPlantsPathDlg";
          this.ShowInTaskbar = false;
          this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.RensavikPathTreeDlg_FormClosing);
          ((System.ComponentModel.ISupportInitialize)(this.m_NumDist)).EndInit();
          this.groupBox1.ResumeLayout(false);
          this.groupBox1.PerformLayout();
          this.panel10.ResumeLayout(false);
          this.panel10.PerformLayout();
          this.ResumeLayout(false);
          this.PerformLayout();

        }
        //----------------------------------------------------------------------->>>>>>>>
        #endregion
        //--------------------------------------------------------------------
        //								CONSTRUCTOR
        //--------------------------------------------------------------------

        //**********************************************************************
        //
        //	Function	:	RensavikPlantsPathDlg(ref RensavikPathTree cPathTree)
        //
        //	Description	:	Costruttore. Inizializza il componente.
        //
        //	Arguments	:	RensavikPathTree
        //
        //
        //  Return value:   nessuno
        //
        //**********************************************************************
        public RensavikPlantsPathDlg(ref RensavikPathTree cPathTree)
        {
            // The controls must exist before LoadParameter writes into them.
            InitializeComponent();

            m_cPathTree = cPathTree;
            m_cPathTree.GetEntityId();

            LoadParameter();
        }



        //**********************************************************************
        //
        //	Function	:	LoadParameter()
        //
        //	Description	:	Funzione che carica i parametri di creazione area boschiva
        //
        //	Arguments	:	void
        //
        //	Return value:	void
        //
        //**********************************************************************
        private void LoadParameter()
        {
            m_cTxtName.Text = m_cPathTree.Name;
            // The distance box is filled from the stored distance, so a reopened path shows its
            // earlier spacing.
            m_NumDist.Value = (decimal)m_cPathTree.Distance;


            ObjectId cPolyId = m_cPathTree.GetEntityId();
            Polyline polyline;
            // Only a valid, not-erased id counts as an existing path. Its length is read as a 2D
            // Polyline, or failing that as a Polyline3d. The selection controls are then disabled
            // so the path cannot be replaced.
            if ((cPolyId.IsValid) && (!cPolyId.IsErased))
            {
                RensavikPromptMng.GetPolylineFromId(cPolyId, out polyline);
                if (polyline != null)
                {
                    m_lblLengthValue.Text = System.Math.Round(polyline.Length, 2).ToString();
                }
                else
                {
                    DBObject cEntity;
                    RensavikPromptMng.GetEntityById(cPolyId, out cEntity);
                    Polyline3d polyline3d = cEntity as Polyline3d;
                    if (polyline3d != null)
                    {
                        m_lblLengthValue.Text = System.Math.Round(polyline3d.Length, 2).ToString();
                    }
                }
                m_cBtnSelPolyLine.Enabled = false;
                m_cLblSelPoly.Enabled = false;
            }

            if (!string.IsNullOrEmpty(m_cPathTree.TreeType))
            {
                // Only the file-name part of the stored tree-type path is shown.
                m_lblTreeType.Text = Path.GetFileName(m_cPathTree.TreeType);
            }

            if (!string.IsNullOrEmpty(m_cPathTree.LayerName))
            {
                RensavikLayerMngr cLayerMng = new RensavikLayerMngr();

                int nTotal;
                // The tree count is recounted from the tree blocks on the layer rather than taken
                // from the stored value, and the result is written back into the path object.
                nTotal = cLayerMng.GetBlocksNumberFromLayer(m_cPathTree.LayerName, RensavikCommon.TreesBlockName);
                m_cPathTree.NumberTree = nTotal;

                m_lblTreeInsValue.Text = m_cPathTree.NumberTree.ToString();
            }
        }


        //---------------------------------------------------------------------
        //	Funzione	:	m_cBtnSelPolyLine_Click(object sender,EventArgs e)
        //
        //	Description	:	Evento
        //---------------------------------------------------------------------
        private void m_cBtnSelPolyLine_Click(object sender, System.EventArgs e)
        {
            // The button and the link share one routine, so both follow the same checks.
            SelectAnCreatePath();
        }


        private void m_cLblSelPoly_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SelectAnCreatePath();
        }

        /// <summary>
        /// The dialog is hidden so the user can pick in the drawing. A return code of 1 means the
        /// wrong kind of entity was picked, and 2 means the user cancelled; each of these re-shows
        /// the dialog and leaves the stored polyline id unchanged.
        /// </summary>
        private void SelectAnCreatePath()
        {
            this.Visible = false;
            // The length label is cleared first, so a failed pick leaves no stale length on
            // screen.
            m_lblLengthValue.Text = "";
            Entity entity;
            int nReturnOk;

            nReturnOk = RensavikPromptMng.SelectEntity(out entity, "POLYLINE,LWPOLYLINE", "\n" + RensavikCustomResource.msgSelPoly);
            if (nReturnOk == 1)
            {
                MessageBox.Show(RensavikCustomResource.msgPoly2DSelNotCorrect);
                this.Visible = true;
                return;
            }
            if (nReturnOk == 2)// Annullato utente
            {
                this.Visible = true;
                return;
            }

            Polyline polyline;
            polyline = entity as Polyline;
            if (polyline != null)
            {
                bool bIsUsed;
                // A polyline already in use elsewhere is rejected before its id is stored, so two
                // paths never share one polyline through this dialog.
                bIsUsed = RensavikPromptMng.ObjectIsUsed(polyline.ObjectId);
                if (bIsUsed)
                {
                    MessageBox.Show(RensavikCustomResource.msgPolylineAlredyUsed);
                    this.Visible = true;
                    return;
                }
                m_cPathTree.SetEntityId(polyline.ObjectId);
                m_lblLengthValue.Text = System.Math.Round(polyline.Length, 2).ToString();
                // A good pick starts creation at once, with null sender and arguments.
                m_btnCreate_Click(null, null);
            }
            else
            {
                Polyline3d polyline3d;
                polyline3d = entity as Polyline3d;
                if (polyline3d != null)
                {
                    bool bIsUsed;
                    bIsUsed = RensavikPromptMng.ObjectIsUsed(polyline3d.ObjectId);
                    if (bIsUsed)
                    {
                        MessageBox.Show(RensavikCustomResource.msgPolylineAlredyUsed);
                        this.Visible = true;
                        return;
                    }
                    m_cPathTree.SetEntityId(polyline3d.ObjectId);

                    // A failure while reading the 3D length only leaves the label empty, and
                    // creation still runs.
                    try
                    {
                        m_lblLengthValue.Text = System.Math.Round(polyline3d.Length, 2).ToString();
                    }
                    catch
                    {
                    }
                    m_btnCreate_Click(null, null);
                }
                else
                {
                    // An entity that is neither a Polyline nor a Polyline3d is reported, and
                    // nothing is stored.
                    MessageBox.Show(RensavikCustomResource.msgPolylineNotSel);
                }
            }
            // This line is reached after creation or after the not-a-polyline message. The early
            // returns re-show the dialog themselves.
            this.Visible = true;
        }

        private void m_lblTreeType_Click(object sender, EventArgs e)
        {
            bool bSel;

            bSel = SelectTreeType();

            if (bSel)
            {
                //Visualizzo se non c'è un poligono
                ObjectId cPolyId = m_cPathTree.GetEntityId();
                // Once a tree type is chosen and no usable polyline is stored yet, the polyline
                // pick starts right away, so the user moves straight on to placing trees.
                if (!cPolyId.IsValid || cPolyId.IsErased)
                {
                    SelectAnCreatePath();
                }
            }
        }

        private bool SelectTreeType()
        {
            // The picker starts from the current tree file and folder.
            RensavikTreeItem cTreeItem = new RensavikTreeItem();
            cTreeItem.FileName = m_cPathTree.TreeName;
            cTreeItem.FolderName = m_cPathTree.TreeFolder;

            RensavikTreeDlg cTreeDlg;
            cTreeDlg = new RensavikTreeDlg(cTreeItem, false);
            // On Cancel nothing in the path object changes and false is returned.
            if (cTreeDlg.ShowDialog(this) == DialogResult.Cancel)
            {
                return false;
            }
            cTreeItem = cTreeDlg.GetTree();
            string csName;
            csName = Path.GetFileName(cTreeItem.m_csPathName);

            // TreeType keeps the full path, while the label shows only its file name.
            m_cPathTree.TreeType = cTreeItem.m_csPathName;
            m_cPathTree.TreeName = cTreeItem.FileName;
            m_cPathTree.TreeFolder = cTreeItem.FolderName;

            m_lblTreeType.Text = csName;
            return true;
        }

        //---------------------------------------------------------------------
        //	Funzione	:	m_cBtnOk_Click(object sender,EventArgs e)
        //
        //	Description	:	Evento
        //---------------------------------------------------------------------
        private void m_cBtnOk_Click(object sender, EventArgs e)
        {
            // Without a valid polyline id nothing has been created, so OK simply closes without
            // saving and without setting DialogResult.
            if (!m_cPathTree.GetEntityId().IsValid)
            {
                Close();
                return;
            }

            //verifico che almeno sia stato riempito il nome
            if (m_cTxtName.Text == "")
            {
                // The check stops closing only when the name is empty; whitespace counts as a
                // name.
                MessageBox.Show(RensavikCustomResource.msgNameForestRequired, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Xdata is written before the scene panel is reinitialised and the dialog closes with
            // OK.
            SaveXData();
            Program.UCScenaPanel.InizializeControl();
            this.DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// All values are stored under the "VIRTUAL" application name. The layer receives the layer
        /// name, the typed name, the distance, the tree count, the folder, the tree name and, when
        /// set, the tree type. The polyline receives the layer name, which links it back to its
        /// layer.
        /// </summary>
        private void SaveXData()
        {
            //Scrivo xdata livello
            Program.LandDocument.Database.SetXData(m_cPathTree.LayerId, "VIRTUAL", "TREEPATH", m_cPathTree.LayerName);
            Program.LandDocument.Database.SetXData(m_cPathTree.LayerId, "VIRTUAL", "TREEPATHN", m_cTxtName.Text);
            // The distance is stored as text through double.ToString, so its format follows the
            // current culture.
            Program.LandDocument.Database.SetXData(m_cPathTree.LayerId, "VIRTUAL", "TREEPATHDIST", ((double)m_NumDist.Value).ToString());
            Program.LandDocument.Database.SetXData(m_cPathTree.LayerId, "VIRTUAL", "TREEPATHNT", m_cPathTree.NumberTree.ToString());

            //Scrivo xdata poliline
            Program.LandDocument.Database.SetXData(m_cPathTree.GetEntityId(), "VIRTUAL", "TREEPATHPID", m_cPathTree.LayerName);

            Program.LandDocument.Database.SetXData(m_cPathTree.LayerId, "VIRTUAL", "TREEPATHF", m_cPathTree.TreeFolder);
            Program.LandDocument.Database.SetXData(m_cPathTree.LayerId, "VIRTUAL", "TREEPATHFN", m_cPathTree.TreeName);
            // An empty tree type writes no TREEPATHTYPE entry.
            if (!string.IsNullOrEmpty(m_cPathTree.TreeType))
            {
                string csFilePath;
                csFilePath = m_cPathTree.TreeType;
                Program.LandDocument.Database.SetXData(m_cPathTree.LayerId, "VIRTUAL", "TREEPATHTYPE", csFilePath);
            }
        }

        //---------------------------------------------------------------------
        //	Funzione	:	m_btnCreate_Click(object sender, EventArgs e)
        //---------------------------------------------------------------------
        private void m_btnCreate_Click(object sender, EventArgs e)
        {
            // Creation needs a valid, not-erased polyline. SelectAnCreatePath also calls this
            // handler directly, with null arguments.
            ObjectId cPolyId = m_cPathTree.GetEntityId();

            if (!cPolyId.IsValid || cPolyId.IsErased)
            {
                MessageBox.Show(RensavikCustomResource.msgPolylineNotSel, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // When no tree type is set yet, the picker is shown first, and a cancel there aborts
            // creation.
            if (string.IsNullOrEmpty(m_cPathTree.TreeType))
            {
                bool bRet;
                bRet = SelectTreeType();
                if (!bRet)
                {
                    return;
                }
                // DoEvents lets the closed picker finish repainting before the long insertion
                // starts.
                Application.DoEvents();
            }

            bool bRetOk;
            bRetOk = CreatePathTrees(cPolyId);

            // On success the selection controls are locked, the dialog closes and the scene panel
            // is refreshed.
            if (bRetOk)
            {
                //inserito perchè non avevo la certezza che ci fosse il poligono
                m_cBtnSelPolyLine.Enabled = false;
                m_cLblSelPoly.Enabled = false;
                Close();
                Program.UCScenaPanel.InizializeControl();
            }
        }

        //**********************************************************************
        //
        //	Function	:	CreatePathTrees(ObjectId cPolyId)
        //
        //	Description	:	Funzione che crea il percorso
        //
        //	Arguments	:	ObjectId
        //	Return value:	bool
        //
        //**********************************************************************
        private bool CreatePathTrees(ObjectId cPolyId)
        {
            // Only a 2D Polyline is handled in this method; any other entity is passed to
            // CreatePathFrom3dPoly, whose result is returned.
            RensavikLayerMngr cLayerMng = new RensavikLayerMngr();

            DBObject cEntity;
            RensavikPromptMng.GetEntityById(cPolyId, out cEntity);

            Polyline polyline;
            polyline = cEntity as Polyline;
            if (polyline == null)
            {
                bool bRet;
                bRet = CreatePathFrom3dPoly(cPolyId);
                return bRet;
            }

            //verifico se il layer esiste altrimenti creo il layer
            ObjectId cLayerId;
            string csLayerName;
            // A layer name kept from an earlier run is reused, so repeating creation works on the
            // same layer. Otherwise a new name is built from the "RENSAVIK-PTT-" prefix and the
            // upper-cased path name.
            if (string.IsNullOrEmpty(m_cPathTree.LayerName))
            {
                csLayerName = cLayerMng.GetNewLayerName("RENSAVIK-PTT-", m_cPathTree.Name.ToUpper());
            }
            else
            {
                csLayerName = m_cPathTree.LayerName;
            }

            bool bCreated;
            // The layer is requested in green. A false result aborts before anything is cleared or
            // inserted.
            bCreated = cLayerMng.Create(csLayerName, true, Autodesk.AutoCAD.Colors.Color.FromRgb(0, 128, 0), false, out cLayerId);
            if (!bCreated)
            {
                MessageBox.Show(RensavikCustomResource.msgLayerNotCreate + csLayerName);
                return false;
            }

            // The layer name and id are stored before the later checks, so SaveXData targets this
            // layer.
            m_cPathTree.LayerName = csLayerName;
            m_cPathTree.LayerId = cLayerId;
            RensavikBlocksMng cBlockMng;
            cBlockMng = new RensavikBlocksMng();

            string csBlockPath;
            csBlockPath = RensavikCommon.TreePathName;
            // The tree block file must exist on disk. If it is missing, this is reported both in a
            // message box and on the command line, and creation stops.
            if (!File.Exists(csBlockPath))
            {
                MessageBox.Show(string.Format(RensavikCustomResource.msgFileNotExist, csBlockPath));
                Editor ed;
                ed = Program.LandDocument.ActiveEditor;
                ed.WriteMessage(string.Format(RensavikCustomResource.msgFileNotExist, csBlockPath));
                return false;
            }

            // Earlier entities on the layer are cleared, passing the path's id. A failure is
            // reported but does not stop creation.
            if (!cLayerMng.Clear(csLayerName, m_cPathTree.GetEntityId()))
            {
                MessageBox.Show(RensavikCustomResource.msgLayerEntNotRemove + csLayerName);
            }


            double nDist;
            ArrayList cPointsList;
            nDist = (double)m_NumDist.Value;
            // The polyline is split into points spaced by the distance from the distance box.
            cPointsList = RensavikPromptMng.CreateSplitPolyLine(polyline, nDist, csLayerName, false, false);

            int nCount;
            nCount = InsertTrees(cPointsList, csLayerName);

            // After insertion the layer is cleared again, this time filtered to polyline types and
            // passing the path's id.
            if (!cLayerMng.Clear(csLayerName, "POLYLINE,LWPOLYLINE", m_cPathTree.GetEntityId()))
            {
                MessageBox.Show(RensavikCustomResource.msgLayerEntNotRemove + csLayerName);
            }

            // The count is stored and shown before SaveXData runs, so the saved tree count matches
            // this run.
            m_cPathTree.NumberTree = nCount;
            m_lblTreeInsValue.Text = nCount.ToString();
            SaveXData();

            RensavikUtil.AcSetFocus();
            return true;


        }

        //12/08/11 - Creo i posizionamenti in base a un poligono
        private bool CreatePathFrom3dPoly(ObjectId cPolyId)
        {
            // This follows the same steps as the 2D branch, but the points come from the vertices
            // of the Polyline3d and are then split at the chosen distance. It returns false when
            // the entity is not a Polyline3d.
            RensavikLayerMngr cLayerMng = new RensavikLayerMngr();

            DBObject cEntity;
            RensavikPromptMng.GetEntityById(cPolyId, out cEntity);

            Polyline3d polylineTarget;
            polylineTarget = cEntity as Polyline3d;
            if (polylineTarget == null)
            {
                return false;
            }

            //verifico se il layer esiste altrimenti creo il layer
            ObjectId cLayerId;
            string csLayerName;
            if (string.IsNullOrEmpty(m_cPathTree.LayerName))
            {
                csLayerName = cLayerMng.GetNewLayerName("RENSAVIK-PTT-", m_cPathTree.Name.ToUpper());
            }
            else
            {
                csLayerName = m_cPathTree.LayerName;
            }

            bool bCreated;
            bCreated = cLayerMng.Create(csLayerName, true, Autodesk.AutoCAD.Colors.Color.FromRgb(0, 128, 0), false, out cLayerId);
            if (!bCreated)
            {
                MessageBox.Show(RensavikCustomResource.msgLayerNotCreate + csLayerName);
                return false;
            }
            m_cPathTree.LayerName = csLayerName;
            m_cPathTree.LayerId = cLayerId;
            RensavikBlocksMng cBlockMng;
            cBlockMng = new RensavikBlocksMng();

            string csBlockPath;
            csBlockPath = RensavikCommon.TreePathName;
            if (!File.Exists(csBlockPath))
            {
                MessageBox.Show(string.Format(RensavikCustomResource.msgFileNotExist, csBlockPath));
                Editor ed;
                ed = Program.LandDocument.ActiveEditor;
                ed.WriteMessage(string.Format(RensavikCustomResource.msgFileNotExist, csBlockPath));
                return false;
            }

            if (!cLayerMng.Clear(csLayerName, m_cPathTree.GetEntityId()))
            {
                MessageBox.Show(RensavikCustomResource.msgLayerEntNotRemove + csLayerName);
            }


            double nDist;
            nDist = (double)m_NumDist.Value;
            ArrayList cPointsList;
            ArrayList cPointsListLine;
            RensavikPromptMng.GetPoints3DFromPolyline3D(polylineTarget, out cPointsListLine);
            // The split uses the vertex list from the line above and the distance from the
            // distance box.
            RensavikPromptMng.SplitPolyArray(nDist, cPointsListLine, true, out cPointsList);

            int nCount;
            nCount = InsertTrees(cPointsList, csLayerName);

            cLayerMng.Clear(csLayerName, "POLYLINE,LWPOLYLINE", m_cPathTree.GetEntityId());

            m_cPathTree.NumberTree = nCount;
            m_lblTreeInsValue.Text = nCount.ToString();
            SaveXData();

            RensavikUtil.AcSetFocus();
            return true;
        }

        //---------------------------------------------------------------------
        //	Funzione	:	InsertTrees(ArrayList cPointsList, string csLayername)
        //
        //	Description	:	Funzione 
        //---------------------------------------------------------------------
        private int InsertTrees(ArrayList cPointsList, string csLayername)
        {
            // The dialog is disabled and a progress dialog is shown whose maximum is the number of
            // points. Each point is placed at the surface elevation, receives a tree block on the
            // layer and has xdata written to it. The method returns the number of blocks inserted.
            RensavikBlocksMng cBlockMng;
            cBlockMng = new RensavikBlocksMng();
            string csPicPath;
            csPicPath = RensavikCommon.TreePathName;
            int nTotalPoints;
            nTotalPoints = cPointsList.Count;
            this.Cursor = Cursors.WaitCursor;
            System.Windows.Forms.Application.DoEvents();
            RensavikProgressBar cProgressDlg = new RensavikProgressBar(RensavikCustomResource.lblCreatePath, RensavikCustomResource.lblNumbTreeCreate + "0 di " + nTotalPoints.ToString(), true, nTotalPoints);
            cProgressDlg.Show(this);
            this.Enabled = false;
            Application.DoEvents();
            int nCount = 0;
            try
            {
                double nValue;
                foreach (Point3d cPoint3d in cPointsList)
                {
                    if (cProgressDlg.CancelExecute)
                    {
                        break;
                    }
                    nValue = RensavikPromptMng.FindElevationFromSurfaceTarget(cPoint3d);
                    // An elevation at or below MinElevation is replaced by 0.
                    if (nValue <= RensavikCommon.MinElevation)
                    {
                        nValue = 0;
                    }
                    Point3d cPoint;
                    // X and Y come from the point, and only Z is replaced by the elevation.
                    cPoint = new Point3d(cPoint3d.X, cPoint3d.Y, nValue);
                    ObjectId cBlockId;
                    cBlockMng.InsertBlk(cPoint, RensavikCommon.TreesBlockName, csPicPath, csLayername, out cBlockId);
                    // Only successful inserts get xdata and raise the count. The progress value
                    // therefore follows successful inserts and can end below the total.
                    if (cBlockId != ObjectId.Null)
                    {
                        string csFilePath;
                        csFilePath = m_cPathTree.TreeType;
                        //Scrivo XData su blocco
                        Program.LandDocument.Database.SetXData(cBlockId, "VIRTUAL", "BLOCKTREE", csFilePath);
                        Program.LandDocument.Database.SetXData(cBlockId, "VIRTUAL", "BLOCKTREEF", m_cPathTree.TreeFolder);
                        Program.LandDocument.Database.SetXData(cBlockId, "VIRTUAL", "BLOCKTREEFN", m_cPathTree.TreeName);

                        nCount++;

                        cProgressDlg.SetSubTitle(RensavikCustomResource.lblNumbTreeCreate + nCount.ToString() + RensavikCustomResource.lbldi + nTotalPoints.ToString());
                        cProgressDlg.SetProgressBarValue(nCount);
                        System.Windows.Forms.Application.DoEvents();
                    }
                }
                // On cancel the whole layer is cleared by name.
                if (cProgressDlg.CancelExecute)
                {
                    RensavikLayerMngr cLayerMng;
                    cLayerMng = new RensavikLayerMngr();
                    cProgressDlg.SetSubTitle(RensavikCustomResource.msgDelElemCreate);
                    if (!cLayerMng.Clear(csLayername))
                    {
                        MessageBox.Show(RensavikCustomResource.msgLayerEntNotRemove + " " + csLayername);
                    }
                    else
                    {
                        // The count is reset only when the clearing succeeded, so the returned
                        // value still reflects blocks that may remain.
                        nCount = 0;
                    }
                }
            }
            catch (System.Exception ex)
            {
                // An exception rolls back the same way as a cancel: the layer is cleared, and the
                // count becomes 0 only if that succeeds.
                MessageBox.Show(ex.Message);
                RensavikLayerMngr cLayerMng;
                cLayerMng = new RensavikLayerMngr();
                cProgressDlg.SetSubTitle(RensavikCustomResource.msgDelElemCreate);
                if (!cLayerMng.Clear(csLayername))
                {
                    MessageBox.Show(RensavikCustomResource.msgLayerEntNotRemove + " " + csLayername);
                }
                else
                {
                    nCount = 0;
                }
            }
            finally
            {
                // The finally block closes the progress dialog and re-enables this dialog on every
                // exit.
                cProgressDlg.Close();
                cProgressDlg.Dispose();
                this.Enabled = true;
                this.Cursor = Cursors.Arrow;
            }
            return nCount;

        }


        //---------------------------------------------------------------------
        //	Funzione	:	RensavikPathTreeDlg_FormClosing(object sender,FormClosingEventArgs e)
        //
        //	Description	:	Evento
        //---------------------------------------------------------------------
        private void RensavikPathTreeDlg_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The owner is cast to RensavikSceneMngDlg and told that the "PATH" form has closed.
            if (this.Owner != null)
            {
                ((RensavikSceneMngDlg)this.Owner).FormForestClosed("PATH");
            }
            // Focus returns to the drawing whenever the dialog closes.
            RensavikUtil.AcSetFocus();
        }

        private void m_BtnAnnulla_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
