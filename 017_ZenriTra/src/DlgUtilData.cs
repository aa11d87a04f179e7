/*
 * Four WinForms components for an AutoCAD plugin: a model picker, a dialog that runs
 * AnpSurfacesMng.PointOnTriangles on a chosen model, a dialog that shifts a model's entities along
 * Z either by a typed difference or down to zero, and a palette user control holding only a
 * tooltip. Each dialog fills its model combo from Program.AnpDocument.Database.LoadModelsFromDb,
 * shows each model's Name and preselects the first entry. If that load returns false, the combo
 * keeps its designer state and stays empty.
 */
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZenriTra.Properties;
using System.Text;
using System.IO.Compression;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Colors;
using Color = System.Drawing.Color;

namespace ZenriTra
{
    /// <summary>
    /// Picker whose caller reads ModelSelected after closing; the OK and Cancel buttons close it
    /// through their DialogResult, with Enter and Esc mapped to them by AcceptButton and
    /// CancelButton.
    /// </summary>
    public class AnpUtilModelSelDlg : AnpBaseDlg
    {
        private System.ComponentModel.IContainer components;
        private ComboBox m_cmbModelli;
        private Label label3;
        private Button m_btnModelNew;

        public AnpUtilModelSelDlg()
        {
            InitializeComponent();
        }

        private void AnpUtilModelSelDlg_Load(object sender, EventArgs e)
        {
            List<AnpModel> cModelsList;
            // With no models, or a failed load, no item is selected, so ModelSelected returns
            // null.
            if (Program.AnpDocument.Database.LoadModelsFromDb(out cModelsList))
            {
                m_cmbModelli.DisplayMember = "Name";
                m_cmbModelli.Items.Clear();
                foreach (AnpModel cModel in cModelsList)
                {
                    m_cmbModelli.Items.Add(cModel);
                }
                if (cModelsList.Count > 0)
                {
                    m_cmbModelli.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Null when the combo has no selection; the `as` cast also yields null for an item that is
        /// not an AnpModel.
        /// </summary>
        public AnpModel ModelSelected
        {
            get
            {
                if (m_cmbModelli.SelectedIndex == -1)
                {
                    return null;
                }
                var result = m_cmbModelli.SelectedItem as AnpModel;
                return result;
            }
        }

        /// <summary>
        /// CreateModel receives a null name by ref; only on success is the list rebuilt, and the
        /// selection then resets to the first model, which need not be the new one.
        /// </summary>
        private void m_btnModelNew_Click(object sender, EventArgs e)
        {
            string sModelName = null;
            if (!Program.MainPalette.CreateModel(ref sModelName))
            {
                return;
            }
            LoadModels();
        }
        private void LoadModels()
        {

            List<AnpModel> cModelsList;
            if (Program.AnpDocument.Database.LoadModelsFromDb(out cModelsList))
            {
                m_cmbModelli.DisplayMember = "Name";
                m_cmbModelli.Items.Clear();
                foreach (AnpModel cModel in cModelsList)
                {
                    m_cmbModelli.Items.Add(cModel);
                }
                if (cModelsList.Count > 0)
                {
                    m_cmbModelli.SelectedIndex = 0;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// OK and Cancel are locals reachable only through Controls; their text and layout come
        /// from the form's resources.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AnpUtilModelSelDlg));
            m_cmbModelli = new ComboBox();
            label3 = new Label();
            m_btnModelNew = new Button();
            Button m_btnOk = new Button();
            Button m_btnCancel = new Button();
            SuspendLayout();
            // 
            // m_btnOk
            // 
            resources.ApplyResources(m_btnOk, "m_btnOk");
            m_btnOk.DialogResult = DialogResult.OK;
            m_btnOk.ForeColor = Color.FromArgb(77, 77, 77);
            m_btnOk.Name = "m_btnOk";
            m_btnOk.UseVisualStyleBackColor = true;
            // 
            // m_btnCancel
            // 
            resources.ApplyResources(m_btnCancel, "m_btnCancel");
            m_btnCancel.DialogResult = DialogResult.Cancel;
            m_btnCancel.ForeColor = Color.FromArgb(77, 77, 77);
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // m_cmbModelli
            // 
            m_cmbModelli.DropDownStyle = ComboBoxStyle.DropDownList;
            m_cmbModelli.FormattingEnabled = true;
            resources.ApplyResources(m_cmbModelli, "m_cmbModelli");
            m_cmbModelli.Name = "m_cmbModelli";
            // 
            // label3
            // 
            resources.ApplyResources(label3, "label3");
            label3.Name = "label3";
            // 
            // m_btnModelNew
            // 
            resources.ApplyResources(m_btnModelNew, "m_btnModelNew");
            m_btnModelNew.Name = "m_btnModelNew";
            m_btnModelNew.Tag = "";
            m_btnModelNew.UseVisualStyleBackColor = true;
            m_btnModelNew.Click += new EventHandler(m_btnModelNew_Click);
            // 
            // AnpUtilModelSelDlg
            // 
            AcceptButton = m_btnOk;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = m_btnCancel;
            Controls.Add(m_btnModelNew);
            Controls.Add(m_btnOk);
            Controls.Add(m_btnCancel);
            Controls.Add(m_cmbModelli);
            Controls.Add(label3);
            Name = "AnpUtilModelSelDlg";
            Load += new EventHandler(AnpUtilModelSelDlg_Load);
            ResumeLayout(false);
            PerformLayout();
        }

    }

    /// <summary>
    /// Runs PointOnTriangles on the selected model, passing the draw-point checkbox state, which
    /// starts checked.
    /// </summary>
    public class AnpUtilPointOnTrianglesDlg : AnpBaseDlg
    {
        #region ATTRIBUTI
        /// <summary>
        /// Filled by the Load handler through LoadModelsFromDb's out parameter.
        /// </summary>
        private List<AnpModel> m_cModelsList;
        #endregion

        private System.ComponentModel.IContainer components;
        private GroupBox groupBox1;
        private LinkLabel m_cLblSelPoly;
        private Button m_cBtnSelPolyLine;
        private ComboBox m_cmbModelli;
        private Label label3;
        private CheckBox m_ckDrawPoint;


        public AnpUtilPointOnTrianglesDlg()
        {
            InitializeComponent();
        }

        private void m_cLblSelPoly_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SelectPoints();
        }

        private void m_cBtnSelPolyLine_Click(object sender, EventArgs e)
        {
            SelectPoints();
        }

        /// <summary>
        /// The link label and the button both end here. Without a selected model it warns and
        /// leaves the dialog open; otherwise it closes only after PointOnTriangles returns.
        /// </summary>
        private void SelectPoints()
        {
            if (m_cmbModelli.SelectedItem == null)
            {
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgErrorModelSel);
                return;
            }
            bool bDrawPoint = m_ckDrawPoint.Checked;

            AnpModel cModel = m_cmbModelli.SelectedItem as AnpModel;
            AnpSurfacesMng cSurfMng = new AnpSurfacesMng();

            cSurfMng.PointOnTriangles(cModel,bDrawPoint);

            Close();
        }
        private void AnpUtilPointOnTrianglesDlg_Load(object sender, EventArgs e)
        {
            if (Program.AnpDocument.Database.LoadModelsFromDb(out m_cModelsList))
            {
                m_cmbModelli.DisplayMember = "Name";
                m_cmbModelli.Items.Clear();
                foreach (AnpModel cModel in m_cModelsList)
                {
                    m_cmbModelli.Items.Add(cModel);
                }
                if (m_cModelsList.Count > 0)
                {
                    m_cmbModelli.SelectedIndex = 0;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AnpUtilPointOnTrianglesDlg));
            groupBox1 = new GroupBox();
            m_ckDrawPoint = new CheckBox();
            m_cLblSelPoly = new LinkLabel();
            m_cBtnSelPolyLine = new Button();
            m_cmbModelli = new ComboBox();
            label3 = new Label();
            Button m_cBtnOk = new Button();
            groupBox1.SuspendLayout();
            SuspendLayout();
            // 
            // m_cBtnOk
            // 
            resources.ApplyResources(m_cBtnOk, "m_cBtnOk");
            m_cBtnOk.DialogResult = DialogResult.Cancel;
            m_cBtnOk.ForeColor = Color.FromArgb(77, 77, 77);
            m_cBtnOk.Name = "m_cBtnOk";
            m_cBtnOk.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            groupBox1.BackColor = Color.Transparent;
            groupBox1.Controls.Add(m_ckDrawPoint);
            groupBox1.Controls.Add(m_cLblSelPoly);
            groupBox1.Controls.Add(m_cBtnSelPolyLine);
            resources.ApplyResources(groupBox1, "groupBox1");
            groupBox1.Name = "groupBox1";
            groupBox1.TabStop = false;
            // 
            // m_ckDrawPoint
            // 
            resources.ApplyResources(m_ckDrawPoint, "m_ckDrawPoint");
            m_ckDrawPoint.Checked = true;
            m_ckDrawPoint.CheckState = CheckState.Checked;
            m_ckDrawPoint.Name = "m_ckDrawPoint";
            m_ckDrawPoint.UseVisualStyleBackColor = true;
            // 
            // m_cLblSelPoly
            // 
            resources.ApplyResources(m_cLblSelPoly, "m_cLblSelPoly");
            m_cLblSelPoly.DisabledLinkColor = Color.FromArgb(39, 91, 177);
            m_cLblSelPoly.LinkColor = Color.FromArgb(39, 91, 177);
            m_cLblSelPoly.Name = "m_cLblSelPoly";
            m_cLblSelPoly.TabStop = true;
            m_cLblSelPoly.LinkClicked += new LinkLabelLinkClickedEventHandler(m_cLblSelPoly_LinkClicked);
            // 
            // m_cBtnSelPolyLine
            // 
            resources.ApplyResources(m_cBtnSelPolyLine, "m_cBtnSelPolyLine");
            m_cBtnSelPolyLine.Name = "m_cBtnSelPolyLine";
            m_cBtnSelPolyLine.UseVisualStyleBackColor = true;
            m_cBtnSelPolyLine.Click += new EventHandler(m_cBtnSelPolyLine_Click);
            // 
            // m_cmbModelli
            // 
            m_cmbModelli.DropDownStyle = ComboBoxStyle.DropDownList;
            m_cmbModelli.FormattingEnabled = true;
            resources.ApplyResources(m_cmbModelli, "m_cmbModelli");
            m_cmbModelli.Name = "m_cmbModelli";
            // 
            // label3
            // 
            resources.ApplyResources(label3, "label3");
            label3.Name = "label3";
            // 
            // AnpUtilPointOnTrianglesDlg
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(m_cBtnOk);
            Controls.Add(groupBox1);
            Controls.Add(m_cmbModelli);
            Controls.Add(label3);
            Name = "AnpUtilPointOnTrianglesDlg";
            Load += new EventHandler(AnpUtilPointOnTrianglesDlg_Load);
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

    }

    /// <summary>
    /// Two modes fixed at construction: move by a Z difference, or reduce to zero height through
    /// AnpPromptMng.RiduciQuotaZero.
    /// </summary>
    public class AnpUtilTraslaAsseZDlg : AnpBaseDlg
    {

        #region ATTRIBUTI
        private bool m_bTraslaQuotaZero = false;
        private AnpModel CurModel = null;
        /// <summary>
        /// Base point picked in the drawing; m_cBtnAssign_Click reads its Z.
        /// </summary>
        private Point3d m_cPntRif = Point3d.Origin;
        /// <summary>
        /// Set true by the first successful pick and not reset afterwards; ProcessAssign mirrors it
        /// onto three controls.
        /// </summary>
        private bool m_bAssignZ = false;
        #endregion

        private System.ComponentModel.IContainer components;
        private ComboBox m_cmbModelli;
        private Label label3;
        private Label m_lblTitolo;
        private NumericUpDown m_NumDiffQuota;
        private Label m_lblDiffQuota;
        private Button m_cBtnSelPoint;
        private NumericUpDown m_cCurZ;
        private Button m_cBtnAssign;
        private Label m_lblCurZ;

        /// <summary>
        /// In zero mode the difference input is hidden, and m_btnOk_Click ignores its value.
        /// </summary>
        public AnpUtilTraslaAsseZDlg(bool bTrslaQuotaZero = false, AnpModel cModel = null)
        {
            InitializeComponent();
            CurModel = cModel;
            m_bTraslaQuotaZero = bTrslaQuotaZero;
            if (m_bTraslaQuotaZero)
            {
                m_lblTitolo.Text = "Trasla a Quota Zero";
                m_lblDiffQuota.Visible = false;
                m_NumDiffQuota.Visible = false;
            }
        }
        /// <summary>
        /// Selects index 0 first, then moves to the entry whose Name equals CurModel's. If several
        /// entries share that name, the last one wins.
        /// </summary>
        private void AnpUtilTraslaAsseZDlg_Load(object sender, EventArgs e)
        {
            List<AnpModel> cModelsList;
            if (Program.AnpDocument.Database.LoadModelsFromDb(out cModelsList))
            {
                int nCurModelIndex = -1;
                m_cmbModelli.DisplayMember = "Name";
                m_cmbModelli.Items.Clear();
                foreach (AnpModel cModel in cModelsList)
                {
                    int nNewIndex = m_cmbModelli.Items.Add(cModel);
                    if ((CurModel != null) && (cModel.Name == CurModel.Name))
                    {
                        nCurModelIndex = nNewIndex;
                    }
                }
                if (cModelsList.Count > 0)
                {
                    m_cmbModelli.SelectedIndex = 0;
                }
                if (nCurModelIndex != -1)
                {
                    m_cmbModelli.SelectedIndex = nCurModelIndex;
                }
            }
        }



        /// <summary>
        /// Needs a selected model, and outside zero mode a nonzero difference. For a difference of
        /// 2.5, each returned entity is moved by the vector from the origin to (0,0,2.5), which
        /// raises it 2.5 in Z.
        /// </summary>
        private void m_btnOk_Click(object sender, EventArgs e)
        {
            if (m_cmbModelli.SelectedItem == null)
            {
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgErrorModelSel);
                return;
            }
            double dQuota = Convert.ToDouble(m_NumDiffQuota.Value);
            if (!m_bTraslaQuotaZero && dQuota == 0)
            {
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgAttDiffQuota);
                return;
            }
            Cursor = Cursors.WaitCursor;
            List<ObjectId> cEntitiesIds;
            // The empty string is passed as the second argument and the ids come back through the
            // out list; the loop acts on each one.
            AnpModelMng.GetEntitiesFromModel(m_cmbModelli.SelectedItem as AnpModel, "", out cEntitiesIds);
            foreach (ObjectId cEntId in cEntitiesIds)
            {
                if (m_bTraslaQuotaZero == false)
                {
                    Point3d cPnt1 = Point3d.Origin;
                    var cPnt2 = new Point3d(0, 0, dQuota);
                    AnpPromptMng.MoveByEntityId(cEntId, cPnt1, cPnt2);
                }
                else
                {
                    AnpPromptMng.RiduciQuotaZero(cEntId);
                }
            }
            Cursor = Cursors.Arrow;
            Close();
        }

        /// <summary>
        /// Shows the current-Z label, the target input and the assign button together, only once a
        /// point has been picked.
        /// </summary>
        private void ProcessAssign()
        {
            m_lblCurZ.Visible = m_bAssignZ;
            m_cBtnAssign.Visible = m_bAssignZ;
            m_cCurZ.Visible = m_bAssignZ;
        }
        /// <summary>
        /// A cancelled or failed pick leaves the label and the assign controls unchanged. Z is
        /// shown with up to three decimals, so 12.34567 appears as "Z:12.346".
        /// </summary>
        private void m_cBtnSelPoint_Click(object sender, EventArgs e)
        {
            if (AnpPromptMng.SelectPoint(out m_cPntRif, AnpCustomResource.msgSelPuntoBase) != AnpResult.OK)
            {
                return;
            }

            m_lblCurZ.Text = string.Format("Z:{0:0.###}", m_cPntRif.Z);
            m_bAssignZ = true;
            ProcessAssign();
        }

        /// <summary>
        /// The difference is the target Z minus the picked Z: a target of 100 with a pick at 97.5
        /// puts 2.5 into m_NumDiffQuota. The result must lie within that control's ±100000 range,
        /// or the NumericUpDown setter throws.
        /// </summary>
        private void m_cBtnAssign_Click(object sender, EventArgs e)
        {
            double dCurZ = Convert.ToDouble(m_cCurZ.Value);
            m_NumDiffQuota.Value = Convert.ToDecimal(dCurZ - m_cPntRif.Z);

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Both numeric inputs use three decimals, a step of 500 and a range from -100000 to
        /// 100000; the sign bit in the flags word of Minimum makes it negative.
        /// </summary>
        private void InitializeComponent()
        {
            Button m_btnOk;
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AnpUtilTraslaAsseZDlg));
            m_cmbModelli = new ComboBox();
            label3 = new Label();
            m_lblTitolo = new Label();
            m_NumDiffQuota = new NumericUpDown();
            m_lblDiffQuota = new Label();
            m_cBtnSelPoint = new Button();
            m_cCurZ = new NumericUpDown();
            m_cBtnAssign = new Button();
            m_lblCurZ = new Label();
            m_btnOk = new Button();
            Button m_btnCancel = new Button();
            ((ISupportInitialize)m_NumDiffQuota).BeginInit();
            ((ISupportInitialize)m_cCurZ).BeginInit();
            SuspendLayout();
            // 
            // m_btnOk
            // 
            resources.ApplyResources(m_btnOk, "m_btnOk");
            m_btnOk.ForeColor = Color.FromArgb(77, 77, 77);
            m_btnOk.Name = "m_btnOk";
            m_btnOk.UseVisualStyleBackColor = true;
            m_btnOk.Click += new EventHandler(m_btnOk_Click);
            // 
            // m_btnCancel
            // 
            resources.ApplyResources(m_btnCancel, "m_btnCancel");
            m_btnCancel.DialogResult = DialogResult.Cancel;
            m_btnCancel.ForeColor = Color.FromArgb(77, 77, 77);
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // m_cmbModelli
            // 
            m_cmbModelli.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(m_cmbModelli, "m_cmbModelli");
            m_cmbModelli.FormattingEnabled = true;
            m_cmbModelli.Name = "m_cmbModelli";
            // 
            // label3
            // 
            resources.ApplyResources(label3, "label3");
            label3.Name = "label3";
            // 
            // m_lblTitolo
            // 
            resources.ApplyResources(m_lblTitolo, "m_lblTitolo");
            m_lblTitolo.ForeColor = Color.DimGray;
            m_lblTitolo.Name = "m_lblTitolo";
            // 
            // m_NumDiffQuota
            // 
            m_NumDiffQuota.DecimalPlaces = 3;
            resources.ApplyResources(m_NumDiffQuota, "m_NumDiffQuota");
            m_NumDiffQuota.Increment = new decimal(new int[] { 500, 0, 0, 0 });
            m_NumDiffQuota.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            m_NumDiffQuota.Minimum = new decimal(new int[] { 100000, 0, 0, int.MinValue });
            m_NumDiffQuota.Name = "m_NumDiffQuota";
            // 
            // m_lblDiffQuota
            // 
            resources.ApplyResources(m_lblDiffQuota, "m_lblDiffQuota");
            m_lblDiffQuota.Name = "m_lblDiffQuota";
            // 
            // m_cBtnSelPoint
            // 
            resources.ApplyResources(m_cBtnSelPoint, "m_cBtnSelPoint");
            m_cBtnSelPoint.Name = "m_cBtnSelPoint";
            m_cBtnSelPoint.UseVisualStyleBackColor = true;
            m_cBtnSelPoint.Click += new EventHandler(m_cBtnSelPoint_Click);
            // 
            // m_cCurZ
            // 
            m_cCurZ.DecimalPlaces = 3;
            resources.ApplyResources(m_cCurZ, "m_cCurZ");
            m_cCurZ.Increment = new decimal(new int[] { 500, 0, 0, 0 });
            m_cCurZ.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            m_cCurZ.Minimum = new decimal(new int[] { 100000, 0, 0, int.MinValue });
            m_cCurZ.Name = "m_cCurZ";
            // 
            // m_cBtnAssign
            // 
            resources.ApplyResources(m_cBtnAssign, "m_cBtnAssign");
            m_cBtnAssign.Name = "m_cBtnAssign";
            m_cBtnAssign.UseVisualStyleBackColor = true;
            m_cBtnAssign.Click += new EventHandler(m_cBtnAssign_Click);
            // 
            // m_lblCurZ
            // 
            resources.ApplyResources(m_lblCurZ, "m_lblCurZ");
            m_lblCurZ.Name = "m_lblCurZ";
            // 
            // AnpUtilTraslaAsseZDlg
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = m_btnCancel;
            ControlBox = false;
            Controls.Add(m_lblCurZ);
            Controls.Add(m_cBtnAssign);
            Controls.Add(m_cCurZ);
            Controls.Add(m_cBtnSelPoint);
            Controls.Add(m_btnOk);
            Controls.Add(m_btnCancel);
            Controls.Add(m_NumDiffQuota);
            Controls.Add(m_lblDiffQuota);
            Controls.Add(m_cmbModelli);
            Controls.Add(label3);
            Controls.Add(m_lblTitolo);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            Name = "AnpUtilTraslaAsseZDlg";
            Load += new EventHandler(AnpUtilTraslaAsseZDlg_Load);
            ((ISupportInitialize)m_NumDiffQuota).EndInit();
            ((ISupportInitialize)m_cCurZ).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }


    }

    /// <summary>
    /// Palette control with no logic of its own; its layout and tooltip text come from resources.
    /// </summary>
    public class AnpPaletteAnalistPlusUc : UserControl
    {
        private System.ComponentModel.IContainer components;
        private ToolTip toolTip1;

        public AnpPaletteAnalistPlusUc()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Here components is created in InitializeComponent and owns the tooltip, so disposing the
        /// control also releases that tooltip.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AnpPaletteAnalistPlusUc));
            toolTip1 = new ToolTip(components);
            SuspendLayout();
            // 
            // AnpPaletteAnalistPlusUc
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Name = "AnpPaletteAnalistPlusUc";
            toolTip1.SetToolTip(this, resources.GetString("$this.ToolTip"));
            ResumeLayout(false);
        }
    }

}
