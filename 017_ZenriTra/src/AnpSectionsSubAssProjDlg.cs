/*
 * Runs a dialog that projects a chosen range of road sections onto a polyline picked in the
 * drawing. SelectPolyline fills m_cPolyline and m_cSectionStart, and the four side pickers fill
 * m_cPolylineIngSin and m_cPolylineIngDex. On OK, m_btnOk_Click validates those fields and the two
 * combo choices, then cuts the contiguous run of sections from start to end. AddSectionProj draws
 * that run with the angle and checkbox settings, after which the sections are rebuilt and corridor
 * and terrain surfaces may be redrawn. The projection polyline must be picked before OK can
 * succeed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;

namespace ZenriTra
{
    public class AnpSectionsSubAssProjDlg : AnpBaseDlg
    {
        private AnpProfile m_cProfile;
        private List<AnpSection> m_cSectionsList;
        /// <summary>
        /// Projection polyline, set only through SelectPolyline; a failed lookup clears it to null,
        /// which makes OK refuse with a warning.
        /// </summary>
        private Entity m_cPolyline;
        /// <summary>
        /// Section recognised under the picked polyline; its AssePointSectionProj is passed to the
        /// drawing call, so it must be non-null before OK proceeds.
        /// </summary>
        private AnpSection m_cSectionStart;
        /// <summary>
        /// Side polylines for the m_ckIngombro option, stored straight from the prompt with no
        /// section lookup; when that option is checked, OK needs at least one of the two.
        /// </summary>
        private Entity m_cPolylineIngDex;
        private Entity m_cPolylineIngSin;
        private IContainer components = null;

        private GroupBox groupBox1;
        public CheckBox m_ckCreateGrad;
        private NumericUpDown m_numAngleEnd;
        private NumericUpDown m_numAngleStart;
        private GroupBox m_gbProj;
        public Label label7;
        private LinkLabel m_linkSelPoly;
        private Button m_cBtnSelPolyLine;
        private ComboBox m_cmbSectionsEnd;
        private Label label1;
        private ComboBox m_cmbSectionsStart;
        private Label label3;
        private Label m_lblTitolo;
        private GroupBox groupBox2;
        public CheckBox m_ckCreaGradDex;
        private NumericUpDown m_numAngleDexEnd;
        private NumericUpDown m_numAngleDexStart;
        private Label label2;
        private Label label6;
        private Label label5;
        private Label label4;
        private GroupBox groupBox3;
        public CheckBox m_ckDrawSurfProj;
        private GroupBox groupBox4;
        private LinkLabel m_linkIngDex;
        private Button m_btnIngDex;
        private LinkLabel m_linkIngSin;
        public CheckBox m_ckIngombro;
        private Button m_btnIngSin;
        private Panel m_pnlIngombro;
        private Button m_btnVideo;
        /// <summary>
        /// Display uses each section's Name property. The Ingombro panel starts disabled to match
        /// its checkbox, which the designer leaves unchecked.
        /// </summary>
        public AnpSectionsSubAssProjDlg(AnpProfile cProfile, List<AnpSection> cSectionsList)
        {
            InitializeComponent();

            m_cSectionsList = cSectionsList;
            m_cProfile = cProfile;
            m_cmbSectionsStart.DisplayMember = "Name";
            m_cmbSectionsEnd.DisplayMember = "Name";
            m_pnlIngombro.Enabled = false;
        }
        /// <summary>
        /// Both combos receive the same objects from m_cSectionsList, so OK can match SelectedItem
        /// by reference. Defaults span the whole list: with 5 sections, start is index 0 and end is
        /// index 4. An empty list leaves both at -1, which OK rejects.
        /// </summary>
        private void AnpSectionsSubAssProjDlg_Load(object sender, EventArgs e)
        {
            foreach (AnpSection cSectionCur in m_cSectionsList)
            {
                m_cmbSectionsStart.Items.Add(cSectionCur);
                m_cmbSectionsEnd.Items.Add(cSectionCur);
            }
            if (m_cSectionsList.Count > 0)
            {
                m_cmbSectionsStart.SelectedIndex = 0;
                m_cmbSectionsEnd.SelectedIndex = m_cSectionsList.Count - 1;
            }
        }
        /// <summary>
        /// Checks run in order and stop at the first failure, leaving the dialog open. Equal start
        /// and end indexes are allowed and yield a single section.
        /// </summary>
        private void m_btnOk_Click(object sender, EventArgs e)
        {
            if (m_cPolyline == null || m_cSectionStart == null)
            {
                AnpCommon.AnpMessageWarning(Properties.AnpCustomResource.msgErrNoPolySel);
                return;
            }
            if (m_cmbSectionsStart.SelectedIndex == -1)
            {
                AnpCommon.AnpMessageWarning(Properties.AnpCustomResource.msgErrNoSectStartSel);
                return;
            }
            if (m_cmbSectionsEnd.SelectedIndex == -1)
            {
                AnpCommon.AnpMessageWarning(Properties.AnpCustomResource.msgErrNoSectEndSel);
                return;
            }
            if (m_cmbSectionsStart.SelectedIndex > m_cmbSectionsEnd.SelectedIndex)
            {
                AnpCommon.AnpMessageWarning(Properties.AnpCustomResource.msgErrSelSectIncorrect);
                return;
            }
            // ingombro
            if(m_ckIngombro.Checked)
            {
                if(m_cPolylineIngDex == null && m_cPolylineIngSin == null)
                {
                    AnpCommon.AnpMessageWarning(Properties.AnpCustomResource.msgNoPoliSelezionata);
                    return;
                }
            }
            AnpSection cSectionSelStart = (AnpSection)m_cmbSectionsStart.SelectedItem;
            AnpSection cSectionSelEnd = (AnpSection)m_cmbSectionsEnd.SelectedItem;
            List<AnpSection> cSectionsSel = new List<AnpSection>();
            bool bStart = false;
            // Example: for list A,B,C,D with start B and end C, A is skipped, B starts the run, C
            // is added, then the loop breaks, giving B,C.
            foreach (AnpSection cSectionCur in m_cSectionsList)
            {
                // The range starts at the start combo's selected item, compared by reference with
                // the items of m_cSectionsList.
                if (bStart == false && cSectionCur == cSectionSelStart)
                {
                    bStart = true;
                    cSectionsSel.Add(cSectionCur);
                }
                else if (bStart == true)
                {
                    cSectionsSel.Add(cSectionCur);
                }
                if (cSectionCur == cSectionSelEnd)
                {
                    break;
                }
            }
            // bDrawFinche is always true from here; a false result shows an error and keeps the
            // dialog open without rebuilding.
            if (AddSectionProj(ref cSectionsSel, true) == false)
            {
                AnpCommon.AnpMessageError(Properties.AnpCustomResource.msgErrInsSezStradale);
                return;
            }
            //caricoi dati x ripianificazione
            List<string> cSectionsNameAdded = new List<string>();
            Point3d itemOrigin = Point3d.Origin;
            AnpSectionsMng cSectionsMng = new AnpSectionsMng();
            // The same selected sublist that was just drawn is rebuilt against the profile.
            cSectionsMng.RebuildSections(cSectionsSel, m_cProfile, false, true, ref itemOrigin, ref cSectionsNameAdded);
            if(m_ckDrawSurfProj.Checked == true)
            {
                // Surface colours come from the profile rather than from this dialog.
                short iColorSupProj = m_cProfile.SurfaceProjColorIndex;
                short iColorSupExt = m_cProfile.SurfaceExtColorIndex;
                AnpSurfacesMng cSurfacesMng = new AnpSurfacesMng();
                cSurfacesMng.DrawCorridorAndTerrain(m_cProfile, iColorSupProj, true, iColorSupExt, true, false, null, false);
            }
            // OK is only set after drawing and rebuilding have both run.
            DialogResult = DialogResult.OK;
            Close();
        }
        /// <summary>
        /// Gathers every dialog setting and forwards it, with the stored polylines, to
        /// DrawSectionsSubAssembly, whose bool becomes the result. The angle spin boxes hold whole
        /// values from 1 to 90 (default 45) and are passed through AnpUtil.GetRadianti. The angles
        /// are read even when their checkbox is off; the checkbox state travels alongside them.
        /// </summary>
        private bool AddSectionProj(ref List<AnpSection> cSectionsSel, bool bDrawFinche)
        {
            double fAngleStart = AnpUtil.GetRadianti((double)m_numAngleStart.Value);
            double fAngleEnd = AnpUtil.GetRadianti((double)m_numAngleEnd.Value);
            bool bAddGradFinche = m_ckCreateGrad.Checked;
            double fAngleDexStart = AnpUtil.GetRadianti((double)m_numAngleDexStart.Value);
            double fAngleDexEnd = AnpUtil.GetRadianti((double)m_numAngleDexEnd.Value);
            bool bAddGradFincheDex = m_ckCreaGradDex.Checked;
            bool bCreateGrad = true;
            // Fixed tag string handed to the drawing call; left as is.
            string sDrawGuid = "POLYPROJ";
            bool bAddIngombro = m_ckIngombro.Checked;
            using (AnpSectionsMng cSectionsMng = new AnpSectionsMng())
            {
                // Wait cursor covers the drawing call and is set back to the arrow before
                // returning; the using block disposes the manager afterwards.
                Cursor = Cursors.WaitCursor;
                bool bRet = cSectionsMng.DrawSectionsSubAssembly(ref cSectionsSel, sDrawGuid, m_cPolyline, m_cSectionStart.AssePointSectionProj,
                                                         m_cProfile.Sections.ScaleXDraw, m_cProfile.Sections.ScaleYDraw,
                                                         AnpUtil.GetColorIndex(System.Drawing.Color.Red), bDrawFinche, bAddGradFinche, fAngleStart, fAngleEnd, bCreateGrad,
                                                         bAddGradFincheDex, fAngleDexStart, fAngleDexEnd,
                                                         bAddIngombro, m_cPolylineIngSin, m_cPolylineIngDex);
                Cursor = Cursors.Arrow;
                return bRet;
            }
        }
        private void m_linkSelPoly_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SelectPolyline(out m_cPolyline);
        }
        private void m_cBtnSelPolyLine_Click(object sender, EventArgs e)
        {
            SelectPolyline(out m_cPolyline);
        }
        /// <summary>
        /// The dialog is hidden so the user can pick in the drawing, then shown again. The
        /// profile's sections are reloaded from the database, and GetSectionPolyline classifies the
        /// pick. Code 1 stores the section and selects it in the start combo. Codes 0, 2 and 3 null
        /// the out polyline and warn. Any other code returns true without touching m_cSectionStart.
        /// Callers ignore the return value.
        /// </summary>
        private bool SelectPolyline(out Entity cPolyline)
        {
            Visible = false;
            bool bRet = AnpPromptMng.SelectPolyline(out cPolyline);
            Visible = true;
            if (bRet == false)
            {
                return false;
            }
            AnpSectionsMng cSectionsMng = new AnpSectionsMng();
            List<AnpSection> cSectionsList;
            Program.AnpDocument.Database.LoadSectionsProfileFromDb(m_cProfile, out cSectionsList);
            AnpSection cSect;
            int res = cSectionsMng.GetSectionPolyline(cPolyline, cSectionsList, out cSect);
            if (res == 1)
            {
                m_cSectionStart = cSect;
                // The match uses Name rather than reference because cSect comes from the freshly
                // loaded cSectionsList, not from m_cSectionsList, which backs the combo. If no
                // name matches, the start combo keeps its selection.
                foreach (AnpSection cSectionCur in m_cSectionsList)
                {
                    if (cSectionCur.Name == m_cSectionStart.Name)
                    {
                        m_cmbSectionsStart.SelectedItem = cSectionCur;
                        break;
                    }
                }
            }
            else if (res == 0)
            {
                // Clearing the out parameter also clears m_cPolyline, but any earlier
                // m_cSectionStart remains; OK still stops on the null polyline.
                cPolyline = null;
                AnpCommon.AnpMessageWarning(Properties.AnpCustomResource.msgErrObjSelIncorrect);
                return false;
            }
            else if (res == 2)
            {
                cPolyline = null;
                AnpCommon.AnpMessageWarning(Properties.AnpCustomResource.msgSectStartNotFound);
                return false;
            }
            else if (res == 3)
            {
                cPolyline = null;
                AnpCommon.AnpMessageWarning(Properties.AnpCustomResource.msgSectStartErr);
                return false;
            }
            Visible = true;
            return true;
        }
        /// <summary>
        /// Only enables or disables the two angle boxes; their values stay in place and
        /// AddSectionProj still reads them.
        /// </summary>
        private void m_ckCreateGrad_CheckedChanged(object sender, EventArgs e)
        {
            if(m_ckCreateGrad.Checked == true)
            {
                m_numAngleEnd.Enabled = true;
                m_numAngleStart.Enabled = true;
                // finche grad
            }
            else
            {
                m_numAngleEnd.Enabled = false;
                m_numAngleStart.Enabled = false;
            }
        }
        private void m_ckCreaGradDex_CheckedChanged(object sender, EventArgs e)
        {
            if (m_ckCreaGradDex.Checked == true)
            {
                m_numAngleDexEnd.Enabled = true;
                m_numAngleDexStart.Enabled = true;
                // finche grad
            }
            else
            {
                m_numAngleDexEnd.Enabled = false;
                m_numAngleDexStart.Enabled = false;
            }
        }
        /// <summary>
        /// Wired to m_ckIngombro, so the side-polyline pickers are usable only while that option is
        /// checked.
        /// </summary>
        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            m_pnlIngombro.Enabled = m_ckIngombro.Checked;
        }
        /// <summary>
        /// Each pick replaces the stored side polyline; the link and the button for a side do the
        /// same thing.
        /// </summary>
        private void m_linkIngSin_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Visible = false;

            AnpPromptMng.SelectPolyline(out m_cPolylineIngSin);

            Visible = true;
        }
        private void m_btnIngSin_Click(object sender, EventArgs e)
        {
            Visible = false;

            AnpPromptMng.SelectPolyline(out m_cPolylineIngSin);

            Visible = true;
        }
        private void m_linkIngDex_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Visible = false;

            AnpPromptMng.SelectPolyline(out m_cPolylineIngDex);

            Visible = true;
        }
        private void m_btnIngDex_Click(object sender, EventArgs e)
        {
            Visible = false;

            AnpPromptMng.SelectPolyline(out m_cPolylineIngDex);

            Visible = true;
        }
        /// <summary>
        /// Opens the help video registered under the key "PROFILEPROJ".
        /// </summary>
        private void m_btnVideo_Click(object sender, EventArgs e)
        {
            AnpDownloadVideoMng.ShowVideo("PROFILEPROJ");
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
        /// Builds the layout from resources. Both slope checkboxes start checked and the surface
        /// checkbox unchecked. The four angle boxes range from 1 to 90 with a default of 45. OK and
        /// Cancel exist only as locals: OK is wired to m_btnOk_Click, and Cancel returns
        /// DialogResult.Cancel and also serves as the form's CancelButton.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpSectionsSubAssProjDlg));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.m_ckCreateGrad = new System.Windows.Forms.CheckBox();
            this.label6 = new System.Windows.Forms.Label();
            this.m_numAngleEnd = new System.Windows.Forms.NumericUpDown();
            this.m_numAngleStart = new System.Windows.Forms.NumericUpDown();
            this.m_gbProj = new System.Windows.Forms.GroupBox();
            this.label7 = new System.Windows.Forms.Label();
            this.m_linkSelPoly = new System.Windows.Forms.LinkLabel();
            this.m_cBtnSelPolyLine = new System.Windows.Forms.Button();
            this.m_cmbSectionsEnd = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.m_cmbSectionsStart = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.m_lblTitolo = new System.Windows.Forms.Label();
            System.Windows.Forms.Button m_btnOk = new System.Windows.Forms.Button();
            System.Windows.Forms.Button m_btnCancel = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label5 = new System.Windows.Forms.Label();
            this.m_ckCreaGradDex = new System.Windows.Forms.CheckBox();
            this.label4 = new System.Windows.Forms.Label();
            this.m_numAngleDexEnd = new System.Windows.Forms.NumericUpDown();
            this.m_numAngleDexStart = new System.Windows.Forms.NumericUpDown();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.m_ckDrawSurfProj = new System.Windows.Forms.CheckBox();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.m_pnlIngombro = new System.Windows.Forms.Panel();
            this.m_linkIngDex = new System.Windows.Forms.LinkLabel();
            this.m_btnIngSin = new System.Windows.Forms.Button();
            this.m_linkIngSin = new System.Windows.Forms.LinkLabel();
            this.m_btnIngDex = new System.Windows.Forms.Button();
            this.m_ckIngombro = new System.Windows.Forms.CheckBox();
            this.m_btnVideo = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numAngleEnd)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numAngleStart)).BeginInit();
            this.m_gbProj.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numAngleDexEnd)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numAngleDexStart)).BeginInit();
            this.groupBox3.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.m_pnlIngombro.SuspendLayout();
            this.SuspendLayout();
            // groupBox1
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.m_ckCreateGrad);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.m_numAngleEnd);
            this.groupBox1.Controls.Add(this.m_numAngleStart);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // label2
            resources.ApplyResources(this.label2, "label2");
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Name = "label2";
            // m_ckCreateGrad
            resources.ApplyResources(this.m_ckCreateGrad, "m_ckCreateGrad");
            this.m_ckCreateGrad.Checked = true;
            this.m_ckCreateGrad.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_ckCreateGrad.Name = "m_ckCreateGrad";
            this.m_ckCreateGrad.UseVisualStyleBackColor = true;
            this.m_ckCreateGrad.CheckedChanged += new System.EventHandler(this.m_ckCreateGrad_CheckedChanged);
            // label6
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // m_numAngleEnd
            resources.ApplyResources(this.m_numAngleEnd, "m_numAngleEnd");
            this.m_numAngleEnd.Maximum = new decimal(new int[] {
            90,
            0,
            0,
            0});
            this.m_numAngleEnd.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_numAngleEnd.Name = "m_numAngleEnd";
            this.m_numAngleEnd.Value = new decimal(new int[] {
            45,
            0,
            0,
            0});
            // m_numAngleStart
            resources.ApplyResources(this.m_numAngleStart, "m_numAngleStart");
            this.m_numAngleStart.Maximum = new decimal(new int[] {
            90,
            0,
            0,
            0});
            this.m_numAngleStart.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_numAngleStart.Name = "m_numAngleStart";
            this.m_numAngleStart.Value = new decimal(new int[] {
            45,
            0,
            0,
            0});
            // m_gbProj
            this.m_gbProj.Controls.Add(this.label7);
            this.m_gbProj.Controls.Add(this.m_linkSelPoly);
            this.m_gbProj.Controls.Add(this.m_cBtnSelPolyLine);
            resources.ApplyResources(this.m_gbProj, "m_gbProj");
            this.m_gbProj.Name = "m_gbProj";
            this.m_gbProj.TabStop = false;
            // label7
            resources.ApplyResources(this.label7, "label7");
            this.label7.ForeColor = System.Drawing.Color.Black;
            this.label7.Name = "label7";
            // m_linkSelPoly
            resources.ApplyResources(this.m_linkSelPoly, "m_linkSelPoly");
            this.m_linkSelPoly.DisabledLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_linkSelPoly.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_linkSelPoly.Name = "m_linkSelPoly";
            this.m_linkSelPoly.TabStop = true;
            this.m_linkSelPoly.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_linkSelPoly_LinkClicked);
            // m_cBtnSelPolyLine
            resources.ApplyResources(this.m_cBtnSelPolyLine, "m_cBtnSelPolyLine");
            this.m_cBtnSelPolyLine.Name = "m_cBtnSelPolyLine";
            this.m_cBtnSelPolyLine.UseVisualStyleBackColor = true;
            this.m_cBtnSelPolyLine.Click += new System.EventHandler(this.m_cBtnSelPolyLine_Click);
            // m_cmbSectionsEnd
            this.m_cmbSectionsEnd.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbSectionsEnd.FormattingEnabled = true;
            resources.ApplyResources(this.m_cmbSectionsEnd, "m_cmbSectionsEnd");
            this.m_cmbSectionsEnd.Name = "m_cmbSectionsEnd";
            // label1
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // m_cmbSectionsStart
            this.m_cmbSectionsStart.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.m_cmbSectionsStart, "m_cmbSectionsStart");
            this.m_cmbSectionsStart.FormattingEnabled = true;
            this.m_cmbSectionsStart.Name = "m_cmbSectionsStart";
            // label3
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // m_lblTitolo
            resources.ApplyResources(this.m_lblTitolo, "m_lblTitolo");
            this.m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
            this.m_lblTitolo.Name = "m_lblTitolo";
            // m_btnOk
            resources.ApplyResources(m_btnOk, "m_btnOk");
            m_btnOk.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            m_btnOk.Name = "m_btnOk";
            m_btnOk.UseVisualStyleBackColor = true;
            m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // m_btnCancel
            resources.ApplyResources(m_btnCancel, "m_btnCancel");
            m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            m_btnCancel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.UseVisualStyleBackColor = true;
            // groupBox2
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.m_ckCreaGradDex);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this.m_numAngleDexEnd);
            this.groupBox2.Controls.Add(this.m_numAngleDexStart);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // label5
            resources.ApplyResources(this.label5, "label5");
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.Name = "label5";
            // m_ckCreaGradDex
            resources.ApplyResources(this.m_ckCreaGradDex, "m_ckCreaGradDex");
            this.m_ckCreaGradDex.Checked = true;
            this.m_ckCreaGradDex.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_ckCreaGradDex.Name = "m_ckCreaGradDex";
            this.m_ckCreaGradDex.UseVisualStyleBackColor = true;
            this.m_ckCreaGradDex.CheckedChanged += new System.EventHandler(this.m_ckCreaGradDex_CheckedChanged);
            // label4
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // m_numAngleDexEnd
            resources.ApplyResources(this.m_numAngleDexEnd, "m_numAngleDexEnd");
            this.m_numAngleDexEnd.Maximum = new decimal(new int[] {
            90,
            0,
            0,
            0});
            this.m_numAngleDexEnd.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_numAngleDexEnd.Name = "m_numAngleDexEnd";
            this.m_numAngleDexEnd.Value = new decimal(new int[] {
            45,
            0,
            0,
            0});
            // m_numAngleDexStart
            resources.ApplyResources(this.m_numAngleDexStart, "m_numAngleDexStart");
            this.m_numAngleDexStart.Maximum = new decimal(new int[] {
            90,
            0,
            0,
            0});
            this.m_numAngleDexStart.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_numAngleDexStart.Name = "m_numAngleDexStart";
            this.m_numAngleDexStart.Value = new decimal(new int[] {
            45,
            0,
            0,
            0});
            // groupBox3
            this.groupBox3.Controls.Add(this.m_ckDrawSurfProj);
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // m_ckDrawSurfProj
            resources.ApplyResources(this.m_ckDrawSurfProj, "m_ckDrawSurfProj");
            this.m_ckDrawSurfProj.Name = "m_ckDrawSurfProj";
            this.m_ckDrawSurfProj.UseVisualStyleBackColor = true;
            // groupBox4
            this.groupBox4.Controls.Add(this.m_pnlIngombro);
            this.groupBox4.Controls.Add(this.m_ckIngombro);
            resources.ApplyResources(this.groupBox4, "groupBox4");
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.TabStop = false;
            // m_pnlIngombro
            this.m_pnlIngombro.Controls.Add(this.m_linkIngDex);
            this.m_pnlIngombro.Controls.Add(this.m_btnIngSin);
            this.m_pnlIngombro.Controls.Add(this.m_linkIngSin);
            this.m_pnlIngombro.Controls.Add(this.m_btnIngDex);
            resources.ApplyResources(this.m_pnlIngombro, "m_pnlIngombro");
            this.m_pnlIngombro.Name = "m_pnlIngombro";
            // m_linkIngDex
            resources.ApplyResources(this.m_linkIngDex, "m_linkIngDex");
            this.m_linkIngDex.DisabledLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_linkIngDex.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_linkIngDex.Name = "m_linkIngDex";
            this.m_linkIngDex.TabStop = true;
            this.m_linkIngDex.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_linkIngDex_LinkClicked);
            // m_btnIngSin
            resources.ApplyResources(this.m_btnIngSin, "m_btnIngSin");
            this.m_btnIngSin.Name = "m_btnIngSin";
            this.m_btnIngSin.UseVisualStyleBackColor = true;
            this.m_btnIngSin.Click += new System.EventHandler(this.m_btnIngSin_Click);
            // m_linkIngSin
            resources.ApplyResources(this.m_linkIngSin, "m_linkIngSin");
            this.m_linkIngSin.DisabledLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_linkIngSin.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_linkIngSin.Name = "m_linkIngSin";
            this.m_linkIngSin.TabStop = true;
            this.m_linkIngSin.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_linkIngSin_LinkClicked);
            // m_btnIngDex
            resources.ApplyResources(this.m_btnIngDex, "m_btnIngDex");
            this.m_btnIngDex.Name = "m_btnIngDex";
            this.m_btnIngDex.UseVisualStyleBackColor = true;
            this.m_btnIngDex.Click += new System.EventHandler(this.m_btnIngDex_Click);
            // m_ckIngombro
            resources.ApplyResources(this.m_ckIngombro, "m_ckIngombro");
            this.m_ckIngombro.Name = "m_ckIngombro";
            this.m_ckIngombro.UseVisualStyleBackColor = true;
            this.m_ckIngombro.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // m_btnVideo
            this.m_btnVideo.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.m_btnVideo, "m_btnVideo");
            this.m_btnVideo.Image = global::ZenriTra.Properties.AnpCustomResource.imgVideoHelp;
            this.m_btnVideo.Name = "m_btnVideo";
            this.m_btnVideo.Tag = "";
            this.m_btnVideo.UseVisualStyleBackColor = true;
            this.m_btnVideo.Click += new System.EventHandler(this.m_btnVideo_Click);
            // AnpSectionsSubAssProjDlg
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = m_btnCancel;
            this.Controls.Add(this.m_btnVideo);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(m_btnOk);
            this.Controls.Add(m_btnCancel);
            this.Controls.Add(this.m_gbProj);
            this.Controls.Add(this.m_cmbSectionsEnd);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_cmbSectionsStart);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.m_lblTitolo);
            this.Name = "AnpSectionsSubAssProjDlg";
            this.Load += new System.EventHandler(this.AnpSectionsSubAssProjDlg_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numAngleEnd)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numAngleStart)).EndInit();
            this.m_gbProj.ResumeLayout(false);
            this.m_gbProj.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numAngleDexEnd)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numAngleDexStart)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.m_pnlIngombro.ResumeLayout(false);
            this.m_pnlIngombro.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
