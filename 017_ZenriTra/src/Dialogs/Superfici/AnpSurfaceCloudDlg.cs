/*
 * A WinForms dialog that turns a point cloud in the drawing into a surface. The cloud is picked in
 * DoSelectCloud, automatically when the drawing holds exactly one, and its file path is kept in
 * m_csFileName. On OK, m_btnOk_Click derives .xyz and .obj paths from that file, exports the
 * points and builds a mesh when needed, then loads the mesh onto a layer named after the cloud. It
 * then creates a model for that layer and saves m_cSurface against it. The form only gets
 * DialogResult OK once every step succeeds; any failure leaves it open with a message.
 */
using ZenriTra.Matterport;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;

using Autodesk;

using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

using ZenriTra.Class.AnpManagement;


namespace ZenriTra.Dialogs.Superfici
{
    public class AnpSurfaceCloudDlg : Form
    {
        /// <summary>
        /// Surface being edited or created; it is handed to AnpTerrainMng.SaveSurface at the end of
        /// the OK handler.
        /// </summary>
        private AnpSurface m_cSurface;
        private bool m_bIsNew;

        /// <summary>
        /// Drawing object of the chosen cloud, filled by CountCloudPoints or by a pick in
        /// DoSelectCloud; its old pointer is passed to CloudAddId before the export.
        /// </summary>
        private ObjectId cCloudId;

        /// <summary>
        /// Models read from the database by LoadModels, and the source of the combo box items.
        /// </summary>
        private List<AnpModel> m_cModelsList;

        /// <summary>
        /// Polyline picked through m_cLblSelPoly; the clear button sets it back to null.
        /// </summary>
        private Entity EntityArea;

        /// <summary>
        /// Full path of the cloud file; the .xyz and .obj paths are derived from it by swapping the
        /// extension.
        /// </summary>
        public string m_csFileName { get; set; }

        #region Componenti Form
        private IContainer components;
        private Label label3;
        private TextBox m_txtName;
        private LinkLabel m_SelectCloud;
        private TextBox m_txtCloudName;
        private GroupBox groupBox1;
        private Label label1;
        private Label lblGridStep;
        private NumericUpDown m_NumGridStep;
        private CheckBox m_ckRegen;
        private LinkLabel m_cLblSelPoly;
        private Button m_cBtnSelPolyLine;
        private Button BtnHelp;
        private CheckBox m_bAddSurface;
        private Button m_btnModelNew;
        private ComboBox m_cmbModelli;
        private Label m_lblModelli;
        private GroupBox groupBox4;
        private Label label4;
        private GroupBox groupBox2;
        private Label m_lblTitolo;
        #endregion


        /// <summary>
        /// Starts with an empty surface and picks no cloud; the title is the product prefix plus
        /// the localized menu text.
        /// </summary>
        public AnpSurfaceCloudDlg()
        {
            InitializeComponent();

            m_cSurface = new AnpSurface();

            this.Text = "Melbelix-" + Properties.AnpCustomResource.m_MnuCreateSurfaceFromCloud;
        }

        /// <summary>
        /// Editing constructor: the surface name is shown read-only. When the drawing holds exactly
        /// one cloud, CountCloudPoints returns its id and it is taken at once, so the user need not
        /// pick it.
        /// </summary>
        public AnpSurfaceCloudDlg(AnpSurface cSurface, bool bNew)
        {
            InitializeComponent();

            m_cSurface = cSurface;
            m_bIsNew = bNew;
            m_txtName.Text = cSurface.Name;
            m_txtName.Enabled = false;

            if (AnpCloudPointsMng.CountCloudPoints(out cCloudId) == 1)
            {
                DoSelectCloud();
            }
        }

        /// <summary>
        /// With more than one cloud the dialog hides so the user can pick in the drawing, then
        /// shows again; if the pick fails it returns early, and cCloudId and the text box keep
        /// their earlier values. With one cloud the id from the count call is used as is. The text
        /// box gets the bare name, e.g. a path ending in scan.ext shows scan.
        /// </summary>
        private void DoSelectCloud()
        {

            ObjectId cPickId;
            if (AnpCloudPointsMng.CountCloudPoints(out cPickId) > 1)
            {
                Hide();

                AnpPromptMng.SetFocusToActiveDocument();
                if (!AnpCloudPointsMng.GetCloudPoints(out cPickId))
                {
                    Show();
                    return;
                }
                Show();
            }
            cCloudId = cPickId;

            string csFileName;
            AnpCloudPointsMng.GetFileName(cCloudId, out csFileName);
            m_txtCloudName.Text = Path.GetFileNameWithoutExtension(csFileName);
            m_csFileName = csFileName;
        }

        private void m_SelectCloud_LinkClicked(
                object sender, LinkLabelLinkClickedEventArgs e)
        {
            DoSelectCloud();
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            // A button whose DialogResult is OK sets it on the form before Click runs; resetting
            // it to None here keeps the dialog open on every early return, and only the assignment
            // at the end closes it.
            this.DialogResult = System.Windows.Forms.DialogResult.None;
            try
            {
                m_ckRegen.Checked = true;
                m_bAddSurface.Checked = false;
            
                // Grid step from the spin box (two decimals, maximum 30, default 5); it is clamped
                // so a negative value is passed on as 0.
                double dTolleranza = Convert.ToDouble(m_NumGridStep.Value);
                if (dTolleranza < 0)
                {
                    dTolleranza = 0.0;
                }

                // Both checks run before any file work, so nothing is written when the cloud or
                // surface name is empty.
                if (string.IsNullOrEmpty(m_txtCloudName.Text))
                {
                    MessageBox.Show("Select a Cloud of point");
                    return;
                }
                if (string.IsNullOrEmpty(m_txtName.Text))
                {
                    MessageBox.Show("Assign a Surface name");
                    return;
                }

                string csCloudName = m_txtCloudName.Text;

                short colorIndex = 50;

                // When the cloud's layer name is taken, a counter is appended while a layer of
                // that name exists, and the color index moves with it. For example, if name exists
                // but name_1 does not, the result is name_1 with color 4.
                if (m_bAddSurface.Checked)
                {
                    m_ckRegen.Checked = true;
                    if (AnpLayerMng.Exist(csCloudName))
                    {
                        int iNum = 1;
                        colorIndex = 3;
                        while (AnpLayerMng.Exist(csCloudName))
                        {
                            csCloudName = csCloudName + "_" + iNum;
                            colorIndex++;
                            iNum++;
                        }
                    }
                }


                // For a cloud file scan.ext, the export target is scan.xyz and the mesh is read
                // from scan.obj in the same folder; each file is rebuilt when it is missing or
                // when regeneration is checked.
                string csFileXYZ = Path.ChangeExtension(m_csFileName, "xyz");
                using (new WaitCursor())
                {
                    if (!File.Exists(csFileXYZ) || m_ckRegen.Checked)
                    {
                        // The chosen cloud's old pointer goes to CloudAddId before the export; any
                        // nonzero result from CloudExportXYZ stops the handler with a prompt
                        // message.
                        AnpCloudPointsMng.CloudAddId(cCloudId.OldIdPtr, 0);

                        if (AnpCloudPointsMng.CloudExportXYZ(csFileXYZ, true) != 0)
                        {
                            AnpPromptMng.WriteMessage("Error creating " + csFileXYZ);
                            return;
                        }
                    }

                    string csFileOBJ = Path.ChangeExtension(m_csFileName, "obj");
                    if (!File.Exists(csFileOBJ) || m_ckRegen.Checked)
                    {
                        bool bResetFile = true;
                        // The grid step is the third parameter and bResetFile is true; the mesh
                        // call takes the cloud file path, and LoadObj below reads csFileOBJ.
                        AnpCloudPointsMng.CloudSetParam(0, 0, dTolleranza, 0, bResetFile);
                        if (!AnpCloudPointsMng.CloudGetMesh(m_csFileName, 1))
                        {
                            AnpPromptMng.WriteMessage("Error processing " + csFileXYZ);
                            return;
                        }
                    }

                    ObjectId cLayerId;
                    // The layer is created first, and LoadObj gets the same name, scale 1.0 and
                    // the origin as insertion point.
                    AnpLayerMng.CreateLayer(csCloudName, colorIndex, out cLayerId, true);
                    string csTrace;
                    if (AnpObjManager.LoadObj(csFileOBJ, false, 1.0, Point3d.Origin, out csTrace, csCloudName) != AnpCommon.Status.Ok)
                    {
                        AnpPromptMng.WriteMessage("Error loading " + csFileOBJ + " trace: " + csTrace);
                        return;
                    }


                    // The model name is the layer name plus _M, e.g. layer scan gives model
                    // scan_M.
                    string csModelName = csCloudName + "_" + "M";
                    AnpModel cModel;
                    if (!AnpModelMng.CreateModelLayer(csModelName, csCloudName, out cModel))
                    {
                        AnpPromptMng.WriteMessage("Failed creating model " + csModelName);
                        return;
                    }

                    if (!AnpTerrainMng.SaveSurface(m_cSurface, csCloudName, cModel))
                    {
                        AnpPromptMng.WriteMessage("Failed creating Surface");
                        return;
                    }

                    // Reinitializes the main palette control before setting OK, which closes the
                    // dialog.
                    Program.MainPalette.InitializeControl();
                    this.DialogResult = System.Windows.Forms.DialogResult.OK;
                }


            }
            catch (System.Exception ex)
            {
                // Exceptions are only written to the command line; DialogResult stays None, so the
                // dialog remains open.
                AnpPromptMng.WriteMessage(ex.Message);
            }

        }

        private void m_btnCancel_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Repeats the selection while SelectEntity returns 1, writing a resource message each
        /// time; any other return code ends the loop, and EntityArea keeps whatever the last call
        /// set.
        /// </summary>
        private void m_cLblSelPoly_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            while (true)
            {
                int iRet = AnpPromptMng.SelectEntity(out EntityArea,
                "LWPOLYLINE,POLYLINE", Properties.AnpCustomResource.msgSelPolyline3D, "");
                if (iRet != 1)
                    break;
                Program.AnpDocument.ActiveEditor.WriteMessage(ZenriTra.Properties.AnpCustomResource.msgFoundZero);
            }
        }

        /// <summary>
        /// Drops the picked boundary polyline.
        /// </summary>
        private void m_cBtnSelPolyLine_Click(object sender, EventArgs e)
        {
            EntityArea = null;
        }

        private void m_txtCloudName_TextChanged(object sender, EventArgs e)
        {

        }
        private void BtnHelp_Click(object sender, EventArgs e)
        {
            Process.Start(new ProcessStartInfo("https://help.example/en/point-cloud-surface/") { UseShellExecute = true });
        }
        /// <summary>
        /// Fills the combo box with the database models and selects one. If the surface has a model
        /// handle, it selects the model whose name matches; otherwise, when no name is given, it
        /// selects the first model, and when a name is given, the model of that name. Matching has
        /// no break, so with duplicate names the last match wins. Nothing changes if the database
        /// load fails.
        /// </summary>
        private void LoadModels(string csModelName)
        {
            if (Program.AnpDocument.Database.LoadModelsFromDb(out m_cModelsList))
            {
                m_cmbModelli.DisplayMember = "Name";
                m_cmbModelli.Items.Clear();
                foreach (AnpModel cModel in m_cModelsList)
                {
                    m_cmbModelli.Items.Add(cModel);
                }
                if (m_cSurface.ModelHandle != 0)
                {
                    AnpModel cSelModel;
                    Program.AnpDocument.Database.GetModel(m_cSurface.ModelHandle, out cSelModel);

                    foreach (AnpModel item in m_cmbModelli.Items)
                    {
                        if (item.Name == cSelModel.Name)
                        {
                            m_cmbModelli.SelectedItem = item;
                        }
                    }

                }
                else
                {
                    if (string.IsNullOrEmpty(csModelName) && m_cModelsList.Count > 0)
                    {
                        m_cmbModelli.SelectedIndex = 0;
                        return;
                    }
                    foreach (AnpModel item in m_cmbModelli.Items)
                    {
                        if (item.Name == csModelName)
                        {
                            m_cmbModelli.SelectedItem = item;
                        }
                    }
                }
            }
        }

        #region "Windows Form Designer generated code"
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Designer layout. The Ok button carries DialogResult OK and CancelButton is set, so
        /// Escape and Cancel close the form with Cancel, while OK is held back by the click handler
        /// above.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpSurfaceCloudDlg));
            var cmdBtnOk = new System.Windows.Forms.Button();
            var cmdBtnCancel = new System.Windows.Forms.Button();
            label3 = new System.Windows.Forms.Label();
            m_txtName = new System.Windows.Forms.TextBox();
            m_SelectCloud = new System.Windows.Forms.LinkLabel();
            m_txtCloudName = new System.Windows.Forms.TextBox();
            groupBox1 = new System.Windows.Forms.GroupBox();
            label1 = new System.Windows.Forms.Label();
            lblGridStep = new System.Windows.Forms.Label();
            m_NumGridStep = new System.Windows.Forms.NumericUpDown();
            m_ckRegen = new System.Windows.Forms.CheckBox();
            m_cLblSelPoly = new System.Windows.Forms.LinkLabel();
            m_cBtnSelPolyLine = new System.Windows.Forms.Button();
            BtnHelp = new System.Windows.Forms.Button();
            m_bAddSurface = new System.Windows.Forms.CheckBox();
            m_btnModelNew = new System.Windows.Forms.Button();
            m_cmbModelli = new System.Windows.Forms.ComboBox();
            m_lblModelli = new System.Windows.Forms.Label();
            groupBox4 = new System.Windows.Forms.GroupBox();
            label4 = new System.Windows.Forms.Label();
            groupBox2 = new System.Windows.Forms.GroupBox();
            m_lblTitolo = new System.Windows.Forms.Label();
            groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)m_NumGridStep).BeginInit();
            groupBox4.SuspendLayout();
            groupBox2.SuspendLayout();
            SuspendLayout();
            // 
            // cmdBtnOk
            // 
            resources.ApplyResources(cmdBtnOk, "m_btnOk");
            cmdBtnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            cmdBtnOk.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            cmdBtnOk.Name = "m_btnOk";
            cmdBtnOk.UseVisualStyleBackColor = true;
            cmdBtnOk.Click += new System.EventHandler(m_btnOk_Click);
            // 
            // cmdBtnCancel
            // 
            resources.ApplyResources(cmdBtnCancel, "m_btnCancel");
            cmdBtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            cmdBtnCancel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            cmdBtnCancel.Name = "m_btnCancel";
            cmdBtnCancel.UseVisualStyleBackColor = true;
            cmdBtnCancel.Click += new System.EventHandler(m_btnCancel_Click);
            // 
            // label3
            // 
            resources.ApplyResources(label3, "label3");
            label3.Name = "label3";
            // 
            // m_txtName
            // 
            m_txtName.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(m_txtName, "m_txtName");
            m_txtName.Name = "m_txtName";
            // 
            // m_SelectCloud
            // 
            resources.ApplyResources(m_SelectCloud, "m_SelectCloud");
            m_SelectCloud.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            m_SelectCloud.Name = "m_SelectCloud";
            m_SelectCloud.TabStop = true;
            m_SelectCloud.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(m_SelectCloud_LinkClicked);
            // 
            // m_txtCloudName
            // 
            m_txtCloudName.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(m_txtCloudName, "m_txtCloudName");
            m_txtCloudName.Name = "m_txtCloudName";
            m_txtCloudName.TextChanged += new System.EventHandler(m_txtCloudName_TextChanged);
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(label1);
            groupBox1.Controls.Add(lblGridStep);
            groupBox1.Controls.Add(m_NumGridStep);
            resources.ApplyResources(groupBox1, "groupBox1");
            groupBox1.Name = "groupBox1";
            groupBox1.TabStop = false;
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // lblGridStep
            // 
            resources.ApplyResources(lblGridStep, "lblGridStep");
            lblGridStep.Name = "lblGridStep";
            // 
            // m_NumGridStep
            // 
            m_NumGridStep.DecimalPlaces = 2;
            m_NumGridStep.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            resources.ApplyResources(m_NumGridStep, "m_NumGridStep");
            m_NumGridStep.Maximum = new decimal(new int[] {
            30,
            0,
            0,
            0});
            m_NumGridStep.Name = "m_NumGridStep";
            m_NumGridStep.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            // 
            // m_ckRegen
            // 
            resources.ApplyResources(m_ckRegen, "m_ckRegen");
            m_ckRegen.Name = "m_ckRegen";
            m_ckRegen.UseVisualStyleBackColor = true;
            // 
            // m_cLblSelPoly
            // 
            resources.ApplyResources(m_cLblSelPoly, "m_cLblSelPoly");
            m_cLblSelPoly.DisabledLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            m_cLblSelPoly.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            m_cLblSelPoly.Name = "m_cLblSelPoly";
            m_cLblSelPoly.TabStop = true;
            m_cLblSelPoly.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(m_cLblSelPoly_LinkClicked);
            // 
            // m_cBtnSelPolyLine
            // 
            resources.ApplyResources(m_cBtnSelPolyLine, "m_cBtnSelPolyLine");
            m_cBtnSelPolyLine.Name = "m_cBtnSelPolyLine";
            m_cBtnSelPolyLine.UseVisualStyleBackColor = true;
            m_cBtnSelPolyLine.Click += new System.EventHandler(m_cBtnSelPolyLine_Click);
            // 
            // BtnHelp
            // 
            resources.ApplyResources(BtnHelp, "BtnHelp");
            BtnHelp.Name = "BtnHelp";
            BtnHelp.UseVisualStyleBackColor = true;
            BtnHelp.Click += new System.EventHandler(BtnHelp_Click);
            // 
            // m_bAddSurface
            // 
            resources.ApplyResources(m_bAddSurface, "m_bAddSurface");
            m_bAddSurface.Name = "m_bAddSurface";
            m_bAddSurface.UseVisualStyleBackColor = true;
            // 
            // m_btnModelNew
            // 
            resources.ApplyResources(m_btnModelNew, "m_btnModelNew");
            m_btnModelNew.Name = "m_btnModelNew";
            m_btnModelNew.Tag = "";
            m_btnModelNew.UseVisualStyleBackColor = true;
            // 
            // m_cmbModelli
            // 
            m_cmbModelli.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            m_cmbModelli.FormattingEnabled = true;
            resources.ApplyResources(m_cmbModelli, "m_cmbModelli");
            m_cmbModelli.Name = "m_cmbModelli";
            // 
            // m_lblModelli
            // 
            resources.ApplyResources(m_lblModelli, "m_lblModelli");
            m_lblModelli.Name = "m_lblModelli";
            // 
            // groupBox4
            // 
            groupBox4.Controls.Add(label4);
            groupBox4.Controls.Add(m_cBtnSelPolyLine);
            groupBox4.Controls.Add(m_cLblSelPoly);
            resources.ApplyResources(groupBox4, "groupBox4");
            groupBox4.Name = "groupBox4";
            groupBox4.TabStop = false;
            // 
            // label4
            // 
            resources.ApplyResources(label4, "label4");
            label4.BackColor = System.Drawing.Color.Transparent;
            label4.ForeColor = System.Drawing.Color.Black;
            label4.Name = "label4";
            // 
            // groupBox2
            // 
            groupBox2.Controls.Add(m_lblModelli);
            groupBox2.Controls.Add(m_btnModelNew);
            groupBox2.Controls.Add(m_cmbModelli);
            resources.ApplyResources(groupBox2, "groupBox2");
            groupBox2.Name = "groupBox2";
            groupBox2.TabStop = false;
            // 
            // m_lblTitolo
            // 
            resources.ApplyResources(m_lblTitolo, "m_lblTitolo");
            m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
            m_lblTitolo.Name = "m_lblTitolo";
            // 
            // AnpSurfaceCloudDlg
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = cmdBtnCancel;
            Controls.Add(m_lblTitolo);
            Controls.Add(groupBox2);
            Controls.Add(groupBox4);
            Controls.Add(m_ckRegen);
            Controls.Add(m_bAddSurface);
            Controls.Add(BtnHelp);
            Controls.Add(groupBox1);
            Controls.Add(m_txtCloudName);
            Controls.Add(m_SelectCloud);
            Controls.Add(cmdBtnOk);
            Controls.Add(cmdBtnCancel);
            Controls.Add(label3);
            Controls.Add(m_txtName);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "AnpSurfaceCloudDlg";
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)m_NumGridStep).EndInit();
            groupBox4.ResumeLayout(false);
            groupBox4.PerformLayout();
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion
    }
}
