/*
 * Edits one buildings group in a dialog. The constructor loads the group's name, height and color
 * into the controls, and the handlers write them back to the drawing. Picking polylines hides the
 * form, makes sure the group's layer exists, rebuilds the existing buildings and adds the new
 * ones. The rebuild button only regenerates existing members. Both paths and the OK button store
 * the settings as xdata on the group's ObjectId through SaveXData. SaveXData reads the current
 * control values, so it has to run after any change to them.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using PelreTec;

namespace Virtual
{
    /// <summary>
    /// Displays the building creation form.
    /// </summary>
    public class RensavikBuildGroupDlg : Form
    {
        /// <summary>
        /// The group being edited is the caller's own object. Its LayerName and ObjectId are filled
        /// in here when missing, so the caller sees those changes.
        /// </summary>
        private RensavikBuildsGroup m_cBuildings;
        public RensavikBuildGroupDlg(RensavikBuildsGroup cBuildings)
        {
            InitializeComponent();

            m_cBuildings = cBuildings;

            m_cTxtName.Text = cBuildings.Name;
            // NumericUpDown throws if Height falls outside the range of 0 to 1000 set in
            // InitializeComponent.
            m_cNumHeight.Value = cBuildings.Height;
            // White is the fallback handed to GetColorFromString for the color string stored on
            // the group.
            m_btnBuildColor.BackColor = RensavikCommon.GetColorFromString(cBuildings.Color, Color.White);
        }

        // change color
        private void m_cLinkColor_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Cancel leaves the swatch unchanged. A chosen color reaches the drawing only later,
            // through SaveXData or a rebuild.
            if (m_ColorDlg.ShowDialog() == DialogResult.Cancel)
            {
                return;
            }

            m_btnBuildColor.BackColor = m_ColorDlg.Color;
        }

        private void m_cLblSelPoly_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            CreateFreeBuilding();
        }

        private void m_cBtnSelPolyLine_Click(object sender, EventArgs e)
        {
            CreateFreeBuilding();
        }

        // select a closed 2D polyline
        private Boolean CreateFreeBuilding()
        {
            ObjectId[] BuildIds;
            ObjectId BuildGroupId;

            RensavikLayerMngr LayerMngr = new RensavikLayerMngr();

            // The form is made transparent so the user can pick in the drawing, and every return
            // path below sets Opacity back. Form clamps the value 100 to fully opaque.
            this.Opacity = 0;

            // A missing layer name is generated from the prefix and the upper-cased group name, so
            // Name must not be null here.
            if (m_cBuildings.LayerName == null || m_cBuildings.LayerName == "")
            {
                m_cBuildings.LayerName = LayerMngr.GetNewLayerName("RENSAVIK-BLD-", m_cBuildings.Name.ToUpper());
            }

            // The swatch color becomes a space-separated "R G B" string; for example (255, 128, 0)
            // gives "255 128 0". The same text is stored as xdata and passed to each building.
            String strColor = (m_btnBuildColor.BackColor.R).ToString() + " " + (m_btnBuildColor.BackColor.G).ToString() + " " + (m_btnBuildColor.BackColor.B).ToString();
            Autodesk.AutoCAD.Colors.Color cColor = RensavikCommon.GetColorFromString(strColor, Autodesk.AutoCAD.Colors.Color.FromRgb(0, 128, 0));

            // The id returned by Create becomes the group's ObjectId, and SaveXData writes the
            // group's xdata to that id.
            if (!LayerMngr.Create(m_cBuildings.LayerName, true, cColor, false, out BuildGroupId))
            {
                MessageBox.Show(RensavikCustomResource.msgLayerNotCreate + m_cBuildings.LayerName);
                this.Opacity = 100;
                return false;
            }

            m_cBuildings.ObjectId = BuildGroupId;

            // A result of 1 is reported as an unacceptable selection, and 2 returns without a
            // message. Any other value continues.
            int nResult = RensavikPromptMng.SelectEntities(out BuildIds, "POLYLINE,LWPOLYLINE", "\n" + RensavikCustomResource.msgSelPoly); // select polylirne
            
            if (nResult == 1) 
            {
                MessageBox.Show(RensavikCustomResource.msgPoly2DSelNotCorrect);
                this.Opacity = 100;
                return false;
            }

            if (nResult == 2)
            {
                this.Opacity = 100;
                return false;
            }

            // Existing members are rebuilt before the new selection is added, so the new polylines
            // are created once, by the loop below.
            CreateBuildings();

            RensavikBuildingMng BuildMng = new RensavikBuildingMng();
            foreach (ObjectId BuildId in BuildIds)
            {
                // Ids that are invalid or erased are skipped and never join the group.
                if (BuildId.IsValid && !(BuildId.IsErased))
                {
                    m_cBuildings.AddBuilding(BuildId);
                    BuildMng.CreateFromObjectId(BuildId, m_cBuildings.LayerName, m_cNumHeight.Value, strColor);
                }
            }

            SaveXData();

            this.Opacity = 100;
            return true;
        }
        

        // ok
        private void m_cBtnOk_Click(object sender, EventArgs e)
        {
            // Only an exactly empty name is rejected; a name made of spaces passes.
            if (m_cTxtName.Text == "")
            {
                MessageBox.Show(RensavikCustomResource.msgNameRequired, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            SaveXData();
            // The scene panel is refreshed after the xdata is written, so it reads the new values.
            Program.UCScenaPanel.InizializeControl();

            DialogResult = DialogResult.OK; 
            this.Close();
        }

        private void SaveXData()
        {
            // Five keys are written under the "VIRTUAL" application. The height is written with
            // the current culture's ToString, while the color uses the same "R G B" form as the
            // buildings.
            ObjectId BuildGroupId = m_cBuildings.ObjectId;
            String strColor = (m_btnBuildColor.BackColor.R).ToString() + " " + (m_btnBuildColor.BackColor.G).ToString() + " " + (m_btnBuildColor.BackColor.B).ToString();
            Program.LandDocument.Database.SetXData(BuildGroupId, "VIRTUAL", "BUILDINGSG", m_cTxtName.Text);
            Program.LandDocument.Database.SetXData(BuildGroupId, "VIRTUAL", "BUILDINGSGLN", m_cBuildings.LayerName);
            Program.LandDocument.Database.SetXData(BuildGroupId, "VIRTUAL", "BUILDINGSGLR", m_cBuildings.LayerRef);
            Program.LandDocument.Database.SetXData(BuildGroupId, "VIRTUAL", "BUILDINGSGH", m_cNumHeight.Value.ToString());
            Program.LandDocument.Database.SetXData(BuildGroupId, "VIRTUAL", "BUILDINGSGC", strColor);
        }

        // On closing ...
        private void RensavikBuildGroupDlg_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The owner is assumed to be a RensavikSceneMngDlg; any other owner type throws an
            // InvalidCastException here.
            if (this.Owner != null)
            {
                ((RensavikSceneMngDlg)this.Owner).FormBuildingsClosed();
                ((RensavikSceneMngDlg)this.Owner).Opacity = 100;
            }

            // This call runs whether or not the dialog has an owner.
            RensavikUtil.AcSetFocus();
        }

        private void m_btnCreaBuilds_Click(object sender, EventArgs e)
        {
            CreateBuildings();
        }

        // Crea o Ricrea edifici
        private void CreateBuildings()
        {
            // The wait cursor is set back to Arrow on both exits, the failure and the normal end.
            this.Cursor = Cursors.WaitCursor;

            RensavikLayerMngr LayerMngr = new RensavikLayerMngr();

            ObjectId BuildGroupId = new ObjectId();

            if (m_cBuildings.LayerName == null || m_cBuildings.LayerName == "")
            {
                m_cBuildings.LayerName = LayerMngr.GetNewLayerName("RENSAVIK-BLD-", m_cBuildings.Name.ToUpper());
            }

            String strColor = (m_btnBuildColor.BackColor.R).ToString() + " " + (m_btnBuildColor.BackColor.G).ToString() + " " + (m_btnBuildColor.BackColor.B).ToString();
            Autodesk.AutoCAD.Colors.Color cColor = RensavikCommon.GetColorFromString(strColor, Autodesk.AutoCAD.Colors.Color.FromRgb(0, 128, 0));
                        
            if (!LayerMngr.Create(m_cBuildings.LayerName, true, cColor, false, out BuildGroupId))
            {
                this.Cursor = Cursors.Arrow;
                MessageBox.Show(RensavikCustomResource.msgLayerNotCreate + m_cBuildings.LayerName);
                return;
            }

            // Clear runs only after the layer is known to exist, and before any member is
            // recreated on it.
            LayerMngr.Clear(m_cBuildings.LayerName);

            RensavikBuildingMng BuildMng = new RensavikBuildingMng();
            // Each member is recreated from its own ObjectId with the dialog's current height and
            // color. Invalid or erased ids are skipped.
            foreach (RensavikBuild cBuild in m_cBuildings.Buildings)
            {
                ObjectId BuildId = cBuild.ObjectId;
                if (BuildId.IsValid && !(BuildId.IsErased))
                {
                    BuildMng.CreateFromObjectId(BuildId, m_cBuildings.LayerName, m_cNumHeight.Value, strColor);
                }
            }

            SaveXData();

            RensavikPromptMng.Regen();

            this.Cursor = Cursors.Arrow;

            Program.UCScenaPanel.InizializeControl();
            // Close raises FormClosing, so the owner is restored here as well, including when this
            // runs from CreateFreeBuilding.
            Close();
        }

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The height field has two decimals, a step of 0.1, a maximum of 1000 and a start value of
        /// 3. The swatch is a PictureBox whose white BackColor holds the chosen color.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RensavikBuildGroupDlg));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_btnBuildColor = new System.Windows.Forms.PictureBox();
            this.m_cBtnSelPolyLine = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.m_cLblSelPoly = new System.Windows.Forms.LinkLabel();
            this.m_cLinkColor = new System.Windows.Forms.LinkLabel();
            this.label2 = new System.Windows.Forms.Label();
            this.m_cNumHeight = new System.Windows.Forms.NumericUpDown();
            this.m_cTxtName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.m_lblTitolo = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.m_cBtnOk = new System.Windows.Forms.Button();
            this.m_ColorDlg = new System.Windows.Forms.ColorDialog();
            this.m_btnCreaBuilds = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnBuildColor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cNumHeight)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.m_btnBuildColor);
            this.groupBox1.Controls.Add(this.m_cBtnSelPolyLine);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.m_cLblSelPoly);
            this.groupBox1.Controls.Add(this.m_cLinkColor);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.m_cNumHeight);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // m_btnBuildColor
            // 
            this.m_btnBuildColor.BackColor = System.Drawing.Color.White;
            this.m_btnBuildColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_btnBuildColor.Cursor = System.Windows.Forms.Cursors.Arrow;
            resources.ApplyResources(this.m_btnBuildColor, "m_btnBuildColor");
            this.m_btnBuildColor.Name = "m_btnBuildColor";
            this.m_btnBuildColor.TabStop = false;
            // 
            // m_cBtnSelPolyLine
            // 
            resources.ApplyResources(this.m_cBtnSelPolyLine, "m_cBtnSelPolyLine");
            this.m_cBtnSelPolyLine.Name = "m_cBtnSelPolyLine";
            this.m_cBtnSelPolyLine.UseVisualStyleBackColor = true;
            this.m_cBtnSelPolyLine.Click += new System.EventHandler(this.m_cBtnSelPolyLine_Click);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.ForeColor = System.Drawing.Color.Black;
            this.label3.Name = "label3";
            // 
            // m_cLblSelPoly
            // 
            resources.ApplyResources(this.m_cLblSelPoly, "m_cLblSelPoly");
            this.m_cLblSelPoly.DisabledLinkColor = System.Drawing.Color.FromArgb(39, 91, 177);
            this.m_cLblSelPoly.LinkColor = System.Drawing.Color.FromArgb(39, 91, 177);
            this.m_cLblSelPoly.Name = "m_cLblSelPoly";
            this.m_cLblSelPoly.TabStop = true;
            this.m_cLblSelPoly.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_cLblSelPoly_LinkClicked);
            // 
            // m_cLinkColor
            // 
            this.m_cLinkColor.ActiveLinkColor = System.Drawing.Color.FromArgb(39, 91, 177);
            resources.ApplyResources(this.m_cLinkColor, "m_cLinkColor");
            this.m_cLinkColor.LinkColor = System.Drawing.Color.FromArgb(39, 91, 177);
            this.m_cLinkColor.Name = "m_cLinkColor";
            this.m_cLinkColor.TabStop = true;
            this.m_cLinkColor.VisitedLinkColor = System.Drawing.Color.Gray;
            this.m_cLinkColor.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_cLinkColor_LinkClicked);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Name = "label2";
            // 
            // m_cNumHeight
            // 
            this.m_cNumHeight.DecimalPlaces = 2;
            this.m_cNumHeight.ForeColor = System.Drawing.Color.DimGray;
            this.m_cNumHeight.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            resources.ApplyResources(this.m_cNumHeight, "m_cNumHeight");
            this.m_cNumHeight.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.m_cNumHeight.Name = "m_cNumHeight";
            this.m_cNumHeight.Value = new decimal(new int[] { 3, 0, 0, 0 });
            // 
            // m_cTxtName
            // 
            this.m_cTxtName.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.m_cTxtName, "m_cTxtName");
            this.m_cTxtName.Name = "m_cTxtName";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Name = "label1";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Gainsboro;
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // m_lblTitolo
            // 
            resources.ApplyResources(this.m_lblTitolo, "m_lblTitolo");
            this.m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
            this.m_lblTitolo.Name = "m_lblTitolo";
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
            // m_cBtnOk
            // 
            this.m_cBtnOk.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
            resources.ApplyResources(this.m_cBtnOk, "m_cBtnOk");
            this.m_cBtnOk.Name = "m_cBtnOk";
            this.m_cBtnOk.UseVisualStyleBackColor = true;
            this.m_cBtnOk.Click += new System.EventHandler(this.m_cBtnOk_Click);
            // 
            // m_btnCreaBuilds
            // 
            this.m_btnCreaBuilds.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
            resources.ApplyResources(this.m_btnCreaBuilds, "m_btnCreaBuilds");
            this.m_btnCreaBuilds.Name = "m_btnCreaBuilds";
            this.m_btnCreaBuilds.UseVisualStyleBackColor = true;
            this.m_btnCreaBuilds.Click += new System.EventHandler(this.m_btnCreaBuilds_Click);
            // 
            // RensavikBuildGroupDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.m_btnCreaBuilds);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.m_cBtnOk);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.m_lblTitolo);
            this.Controls.Add(this.m_cTxtName);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RensavikBuildGroupDlg";
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.RensavikBuildGroupDlg_FormClosing);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnBuildColor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cNumHeight)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.PictureBox m_btnBuildColor;
        private System.Windows.Forms.Button m_cBtnSelPolyLine;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.LinkLabel m_cLblSelPoly;
        private System.Windows.Forms.LinkLabel m_cLinkColor;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown m_cNumHeight;
        private System.Windows.Forms.TextBox m_cTxtName;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label m_lblTitolo;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button m_cBtnOk;
        private System.Windows.Forms.ColorDialog m_ColorDlg;
        private System.Windows.Forms.Button m_btnCreaBuilds;
    }
}
