/*
 * Dialog that picks a polyline in the AutoCAD drawing, finds the section it lies on, and then
 * either deletes or draws sub-assembly section projections for a range of sections running from
 * that section to a chosen end section. The constructor fixes the mode and fills the sub-assembly
 * names, and the Load handler fills both section combos. SelectPolyline stores the picked entity
 * and the matched start section in shared fields, and the OK handler will not go on while either
 * is missing. On OK the range is built from m_cSectionsList and handed to DeleteSectionProj or
 * AddSectionProj, and the sections are optionally rebuilt before the dialog closes with OK.
 */
namespace ZenriTra
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.Geometry;
    using System.Collections.Generic;
    using ZenriTra.Properties;

    public class AnpSectionsSubAssemblyDlg2 : AnpBaseDlg
    {
        private AnpProfile m_cProfile;
        /// <summary>
        /// Written directly by SelectPolyline through its out parameter and reset to null when the
        /// pick is rejected, so OK stays blocked after a failed selection.
        /// </summary>
        private Entity m_cPolyline;
        private List<AnpSection> m_cSectionsList;
        /// <summary>
        /// Section matched to the picked polyline. OK uses its Name, not the start combo, to find
        /// where the range begins.
        /// </summary>
        private AnpSection m_cSectionStart;
        /// <summary>
        /// True selects the delete path on OK and hides the color and draw options in the
        /// constructor.
        /// </summary>
        private bool m_bDelete;
        private IContainer components;
        private Label m_lblTitolo;
        private ComboBox m_cmbSectionsStart;
        private Label label3;
        private ComboBox m_cmbSectionsEnd;
        private Label label1;
        private GroupBox m_gbProj;
        private LinkLabel m_linkSelPoly;
        private Button m_cBtnSelPolyLine;
        public Label label7;
        private PictureBox m_btnColorProj;
        private LinkLabel m_LinkColorProj;
        private Label m_LblColorProj;
        private ColorDialog m_ColorDlg;
        private CheckBox m_ckDrawFinche;
        private GroupBox groupBox1;
        private NumericUpDown m_numAngleEnd;
        private NumericUpDown m_numAngleStart;
        public CheckBox m_ckCreateGrad;
        private Label label2;
        private GroupBox groupBox2;
        private GroupBox groupBox3;
        public CheckBox m_ckCreaGradDex;
        private NumericUpDown m_numAngleDexEnd;
        private NumericUpDown m_numAngleDexStart;
        private ComboBox m_cmbName;
        private Label label5;
        private Label label4;
        private Label label6;
        private Label label8;

        public AnpSectionsSubAssemblyDlg2(AnpProfile cProfile, List<AnpSection> cSectionsList, bool bDelete)
        {
            this.InitializeComponent();

            this.m_cProfile = cProfile;
            this.m_cSectionsList = cSectionsList;
           
            this.m_cmbSectionsStart.DisplayMember = "Name";
            this.m_cmbSectionsEnd.DisplayMember = "Name";

            this.m_bDelete = bDelete;
            // In delete mode the color row and the draw checkbox are hidden, and the group box is
            // given an explicit size.
            if (bDelete)
            {
                this.m_LblColorProj.Visible = false;
                this.m_LinkColorProj.Visible = false;
                this.m_btnColorProj.Visible = false;
                this.m_ckDrawFinche.Visible = false;

                this.m_gbProj.Size = new Size(0x11c, 0x47);
                
            }

            // Sottoassemblati
            List<string> listSubAss;
            // m_cmbName is not a DropDownList, so the user may also type a name that is not in
            // this list.
            AnpAssemblyMng.GetSubAssembliyNames(out listSubAss);
            m_cmbName.Items.AddRange(listSubAss.ToArray());
        }

        /// <summary>
        /// The same section objects go into both combos, shown by Name. Defaulting to the first and
        /// last entries selects the whole list. An empty list leaves both indexes at -1, which OK
        /// rejects.
        /// </summary>
        private void AnpSectionProjDlg_Load(object sender, EventArgs e)
        {
            foreach (AnpSection section in this.m_cSectionsList)
            {
                this.m_cmbSectionsStart.Items.Add(section);
                this.m_cmbSectionsEnd.Items.Add(section);
            }
            if (this.m_cSectionsList.Count > 0)
            {
                this.m_cmbSectionsStart.SelectedIndex = 0;
                this.m_cmbSectionsEnd.SelectedIndex = this.m_cSectionsList.Count - 1;
            }
        }

        private void m_linkSelPoly_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.SelectPolyline(out this.m_cPolyline);
        }

        private void m_cBtnSelPolyLine_Click(object sender, EventArgs e)
        {
            this.SelectPolyline(out this.m_cPolyline);
        }

        /// <summary>
        /// Hides the dialog while the prompt runs so the user can pick in the drawing. It then
        /// reloads the profile's sections from the database and asks GetSectionPolyline which one
        /// the polyline falls on. Code 1 means found, 0 a wrong object, 2 no matching section and 3
        /// a search error.
        /// </summary>
        private bool SelectPolyline(out Entity cPolyline)
        {
            base.Visible = false;

            bool bSelected = AnpPromptMng.SelectPolyline(out cPolyline, "");
            base.Visible = true;
            if (!bSelected)
            {
                return false;
            }
            AnpSectionsMng cSectionsMng = new AnpSectionsMng();
            List<AnpSection> sectionsList;
            Program.AnpDocument.Database.LoadSectionsProfileFromDb(this.m_cProfile, out sectionsList);

            AnpSection section;
            int iRet = cSectionsMng.GetSectionPolyline(cPolyline, sectionsList, out section);
            // The reloaded sections are separate objects from the combo items, so the start combo
            // is selected by matching Name.
            if (iRet == 1)
            {
                this.m_cSectionStart = section;
                // Seleziono nella combo
                foreach (AnpSection item in m_cSectionsList)
                {
                    if (item.Name == m_cSectionStart.Name)
                    {
                        m_cmbSectionsStart.SelectedItem = item;
                        break;
                    }
                }
            }
            else if (iRet == 0)
            {
                // Polyline errata
                cPolyline = null;
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgErrObjSelIncorrect);
                return false;
            }
            else if (iRet == 2)
            {
                // Nessuna sezione si trova in corrispondenza
                cPolyline = null;
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgSectStartNotFound);
                return false;
            }
            else if (iRet == 3)
            {
                // Errore ricerca sezione
                cPolyline = null;
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgSectStartErr);
                return false;
            }

            base.Visible = true;

            return true;
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            // The start combo index is checked here, but the range below still begins at
            // m_cSectionStart, so a manual change of the start combo only affects the order check.
            if (this.m_cPolyline == null || this.m_cSectionStart == null)
            {
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgErrNoPolySel);
                return;
            }
            if (this.m_cmbSectionsStart.SelectedIndex == -1)
            {
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgErrNoSectStartSel);
                return;
            }
            if (this.m_cmbSectionsEnd.SelectedIndex == -1)
            {
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgErrNoSectEndSel);
                return;
            }
            // Both combos were filled in list order, so comparing indexes compares positions in
            // m_cSectionsList.
            if (this.m_cmbSectionsStart.SelectedIndex > this.m_cmbSectionsEnd.SelectedIndex)
            {
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgErrSelSectIncorrect);
                return;
            }
            // Checks Text rather than SelectedIndex, so a typed name is accepted.
            if (m_cmbName.Text == "")
            {
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgNameRequired);
                return;
            }

            AnpSection sectEnd = (AnpSection)this.m_cmbSectionsEnd.SelectedItem;

            // Riempio la lista con le sezioni selezionate
            List<AnpSection> sectionsSel = new List<AnpSection>();
            // Collects sections from the first one whose Name equals the picked start up to and
            // including sectEnd. For example, with list A,B,C,D, start B and end C, the result is
            // B,C. If sectEnd comes before the start in the list, the loop stops first and the
            // range is empty.
            bool bFind = false;
            foreach (AnpSection section in this.m_cSectionsList)
            {
                if (!bFind && section.Name == this.m_cSectionStart.Name)
                {
                    bFind = true;
                    sectionsSel.Add(section);
                }
                else if (bFind)
                {
                    sectionsSel.Add(section);
                }

                // The end is compared by reference, and the test runs after the add so that the
                // end section is included.
                if (section == sectEnd)
                {
                    break;
                }
            }
            // A failed delete returns with the dialog still open and no message here. A failed
            // insert shows an error before returning.
            if (m_bDelete)
            {
                // Eliminazione sezioni stradali
                if (!this.DeleteSectionProj(sectionsSel))
                {
                    return;
                }
            }
            else
            {
                // Inserimento sezioni stradali, aggiornate con spostamento
                if (!AddSectionProj(ref sectionsSel, m_ckDrawFinche.Checked))
                {
                    AnpCommon.AnpMessageError(AnpCustomResource.msgErrInsSezStradale);
                    return;
                }
            }

            // Ricostruisco
            List<string> listSummInfo = new List<string>();
            // Rebuilding runs only when the draw checkbox is ticked, placing sections from a zero
            // origin. The summary lines it fills are not shown.
            if (m_ckDrawFinche.Checked)
            {
                Point3d Origin = new Point3d(0, 0, 0); ;

                AnpSectionsMng cSectionsMng = new AnpSectionsMng();
                cSectionsMng.RebuildSections(sectionsSel, m_cProfile, false, true, ref Origin, ref listSummInfo);
            }
            
            base.DialogResult = DialogResult.OK;
            base.Close();
        }

        /// <summary>
        /// Shows a wait cursor during the manager call. The outcome comes from the call's return
        /// value, and its out flag is not read. The using block disposes the manager on both paths.
        /// </summary>
        bool DeleteSectionProj(List<AnpSection> cSectionsSel)
        {
            using (AnpSectionsMng cSectionsMng = new AnpSectionsMng())
            {
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                bool bRet;
                if (!cSectionsMng.DeleteSectionProj(cSectionsSel, this.m_cPolyline, out bRet))
                {
                    this.Cursor = System.Windows.Forms.Cursors.Arrow;
                    return false;
                }
                this.Cursor = System.Windows.Forms.Cursors.Arrow;

                return true;
            }
        }

        /// <summary>
        /// Reads two pairs of angle inputs in degrees and converts them with GetRadianti. The first
        /// pair ranges from 0 to 90 and the Dex pair from 1 to 90, with both defaulting to 45. Each
        /// pair is governed by its own checkbox. The drawing color is recovered from the preview
        /// box BackColor as a color index.
        /// </summary>
        bool AddSectionProj(ref List<AnpSection> cSectionsSel, bool bDrawFinche)
        {
            double dGradAnglePos = AnpUtil.GetRadianti((double)this.m_numAngleStart.Value);
            double dGradAngleNeg = AnpUtil.GetRadianti((double)this.m_numAngleEnd.Value);
            bool bCreGrad = this.m_ckCreateGrad.Checked;

            double dGradDexPos = AnpUtil.GetRadianti((double)this.m_numAngleDexStart.Value);
            double dGradDexNeg = AnpUtil.GetRadianti((double)this.m_numAngleDexEnd.Value);
            bool bCreDex = this.m_ckCreaGradDex.Checked;
            
            // Kept at 0, so the flag passed below is always false. Area update is off and both
            // areas are null.
            byte bySezPiana = 0;
            bool bUpdAreaProj = false;
            double? dAreaProj = null;
            double? dAreaRilevato = null;
            // The wait cursor is restored after the drawing call returns, whether or not it
            // succeeded.
            using (AnpSectionsMng cSectionsMng = new AnpSectionsMng())
            {
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;

                bool bRet = cSectionsMng.DrawSectionsSubAssembly(ref cSectionsSel, m_cmbName.Text, 
                                this.m_cPolyline, this.m_cSectionStart.AssePointSectionProj, 
                                this.m_cProfile.Sections.ScaleXDraw, 
                                this.m_cProfile.Sections.ScaleYDraw, 
                                AnpUtil.GetColorIndex(this.m_btnColorProj.BackColor), 
                                bDrawFinche, bCreGrad, dGradAnglePos, dGradAngleNeg, 
                                bySezPiana > 0 ? true : false, bCreDex, dGradDexPos, dGradDexNeg,
                                bUpdAreaProj,
                                dAreaProj,
                                dAreaRilevato);
                this.Cursor = System.Windows.Forms.Cursors.Arrow;

                return bRet;
            }
        }


        #region Events

        private void m_LinkColorProj_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.SelectColor();
        }

        private void m_btnColorProj_Click(object sender, EventArgs e)
        {
            this.SelectColor();
        }

        /// <summary>
        /// Uses the AutoCAD color dialog. On OK it writes the index to the profile and paints the
        /// preview box, which AddSectionProj reads back.
        /// </summary>
        private void SelectColor()
        {
            Autodesk.AutoCAD.Windows.ColorDialog dlg = new Autodesk.AutoCAD.Windows.ColorDialog();
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                this.m_cProfile.ColorProjIndex = dlg.Color.ColorIndex;
                this.m_btnColorProj.BackColor = AnpUtil.GetColor(dlg.Color.ColorIndex);
            }
        }

        /// <summary>
        /// Enables the two angle inputs of the first group only while its checkbox is ticked.
        /// </summary>
        private void m_ckCreateGrad_CheckedChanged(object sender, EventArgs e)
        {
            if (m_ckCreateGrad.Checked)
            {
                m_numAngleEnd.Enabled = true;
                m_numAngleStart.Enabled = true;
            }
            else
            {
                m_numAngleEnd.Enabled = false;
                m_numAngleStart.Enabled = false;
            }
        }

        /// <summary>
        /// Same rule for the Dex angle pair and its own checkbox.
        /// </summary>
        private void m_ckCreaGradDex_CheckedChanged(object sender, EventArgs e)
        {
            if (m_ckCreaGradDex.Checked)
            {
                m_numAngleDexEnd.Enabled = true;
                m_numAngleDexStart.Enabled = true;
            }
            else
            {
                m_numAngleDexEnd.Enabled = false;
                m_numAngleDexStart.Enabled = false;
            }
        }

        #endregion

        /// <summary>
        /// Releases the designer components container before the base form is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Most layout and text come from the form's resources through ApplyResources. OK and
        /// Cancel are local buttons. Cancel has DialogResult.Cancel and is the form's CancelButton,
        /// while OK closes the form only through m_btnOk_Click. The Load handler that fills the
        /// combos is attached here.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AnpSectionsSubAssemblyDlg2));
            this.m_lblTitolo = new Label();
            this.m_cmbSectionsStart = new ComboBox();
            this.label3 = new Label();
            this.m_cmbSectionsEnd = new ComboBox();
            this.label1 = new Label();
            this.m_gbProj = new GroupBox();
            this.m_btnColorProj = new PictureBox();
            this.label7 = new Label();
            this.m_LinkColorProj = new LinkLabel();
            this.m_linkSelPoly = new LinkLabel();
            this.m_cBtnSelPolyLine = new Button();
            this.m_LblColorProj = new Label();
            this.m_ckDrawFinche = new CheckBox();
            this.m_ColorDlg = new ColorDialog();
            this.groupBox1 = new GroupBox();
            this.m_ckCreateGrad = new CheckBox();
            this.m_numAngleEnd = new NumericUpDown();
            this.m_numAngleStart = new NumericUpDown();
            this.label2 = new Label();
            this.groupBox2 = new GroupBox();
            this.groupBox3 = new GroupBox();
            this.m_ckCreaGradDex = new CheckBox();
            this.m_numAngleDexEnd = new NumericUpDown();
            this.m_numAngleDexStart = new NumericUpDown();
            this.m_cmbName = new ComboBox();
            this.label5 = new Label();
            this.label4 = new Label();
            this.label6 = new Label();
            this.label8 = new Label();
            Button m_btnOk = new Button();
            Button m_btnCancel = new Button();
            this.m_gbProj.SuspendLayout();
            ((ISupportInitialize)this.m_btnColorProj).BeginInit();
            this.groupBox1.SuspendLayout();
            ((ISupportInitialize)this.m_numAngleEnd).BeginInit();
            ((ISupportInitialize)this.m_numAngleStart).BeginInit();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((ISupportInitialize)this.m_numAngleDexEnd).BeginInit();
            ((ISupportInitialize)this.m_numAngleDexStart).BeginInit();
            this.SuspendLayout();
            // 
            // m_btnOk
            // 
            resources.ApplyResources(m_btnOk, "m_btnOk");
            m_btnOk.ForeColor = Color.FromArgb(0x4d, 0x4d, 0x4d);
            m_btnOk.Name = "m_btnOk";
            m_btnOk.UseVisualStyleBackColor = true;
            m_btnOk.Click += new EventHandler(this.m_btnOk_Click);
            // 
            // m_btnCancel
            // 
            resources.ApplyResources(m_btnCancel, "m_btnCancel");
            m_btnCancel.DialogResult = DialogResult.Cancel;
            m_btnCancel.ForeColor = Color.FromArgb(0x4d, 0x4d, 0x4d);
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // m_lblTitolo
            // 
            resources.ApplyResources(this.m_lblTitolo, "m_lblTitolo");
            this.m_lblTitolo.ForeColor = Color.DimGray;
            this.m_lblTitolo.Name = "m_lblTitolo";
            // 
            // m_cmbSectionsStart
            // 
            this.m_cmbSectionsStart.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.m_cmbSectionsStart, "m_cmbSectionsStart");
            this.m_cmbSectionsStart.FormattingEnabled = true;
            this.m_cmbSectionsStart.Name = "m_cmbSectionsStart";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // m_cmbSectionsEnd
            // 
            this.m_cmbSectionsEnd.DropDownStyle = ComboBoxStyle.DropDownList;
            this.m_cmbSectionsEnd.FormattingEnabled = true;
            resources.ApplyResources(this.m_cmbSectionsEnd, "m_cmbSectionsEnd");
            this.m_cmbSectionsEnd.Name = "m_cmbSectionsEnd";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // m_gbProj
            // 
            this.m_gbProj.Controls.Add(this.m_btnColorProj);
            this.m_gbProj.Controls.Add(this.label7);
            this.m_gbProj.Controls.Add(this.m_LinkColorProj);
            this.m_gbProj.Controls.Add(this.m_linkSelPoly);
            this.m_gbProj.Controls.Add(this.m_cBtnSelPolyLine);
            this.m_gbProj.Controls.Add(this.m_LblColorProj);
            resources.ApplyResources(this.m_gbProj, "m_gbProj");
            this.m_gbProj.Name = "m_gbProj";
            this.m_gbProj.TabStop = false;
            // 
            // m_btnColorProj
            // 
            this.m_btnColorProj.BackColor = Color.Red;
            this.m_btnColorProj.BorderStyle = BorderStyle.FixedSingle;
            this.m_btnColorProj.Cursor = Cursors.Hand;
            resources.ApplyResources(this.m_btnColorProj, "m_btnColorProj");
            this.m_btnColorProj.Name = "m_btnColorProj";
            this.m_btnColorProj.TabStop = false;
            this.m_btnColorProj.Click += new EventHandler(this.m_btnColorProj_Click);
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.ForeColor = Color.Black;
            this.label7.Name = "label7";
            // 
            // m_LinkColorProj
            // 
            this.m_LinkColorProj.ActiveLinkColor = Color.FromArgb(0x27, 0x5b, 0xb1);
            resources.ApplyResources(this.m_LinkColorProj, "m_LinkColorProj");
            this.m_LinkColorProj.LinkColor = Color.FromArgb(0x27, 0x5b, 0xb1);
            this.m_LinkColorProj.Name = "m_LinkColorProj";
            this.m_LinkColorProj.TabStop = true;
            this.m_LinkColorProj.VisitedLinkColor = Color.Gray;
            this.m_LinkColorProj.LinkClicked += new LinkLabelLinkClickedEventHandler(this.m_LinkColorProj_LinkClicked);
            // 
            // m_linkSelPoly
            // 
            resources.ApplyResources(this.m_linkSelPoly, "m_linkSelPoly");
            this.m_linkSelPoly.DisabledLinkColor = Color.FromArgb(0x27, 0x5b, 0xb1);
            this.m_linkSelPoly.LinkColor = Color.FromArgb(0x27, 0x5b, 0xb1);
            this.m_linkSelPoly.Name = "m_linkSelPoly";
            this.m_linkSelPoly.TabStop = true;
            this.m_linkSelPoly.LinkClicked += new LinkLabelLinkClickedEventHandler(this.m_linkSelPoly_LinkClicked);
            // 
            // m_cBtnSelPolyLine
            // 
            resources.ApplyResources(this.m_cBtnSelPolyLine, "m_cBtnSelPolyLine");
            this.m_cBtnSelPolyLine.Name = "m_cBtnSelPolyLine";
            this.m_cBtnSelPolyLine.UseVisualStyleBackColor = true;
            this.m_cBtnSelPolyLine.Click += new EventHandler(this.m_cBtnSelPolyLine_Click);
            // 
            // m_LblColorProj
            // 
            resources.ApplyResources(this.m_LblColorProj, "m_LblColorProj");
            this.m_LblColorProj.BackColor = Color.Transparent;
            this.m_LblColorProj.ForeColor = Color.Black;
            this.m_LblColorProj.Name = "m_LblColorProj";
            // 
            // m_ckDrawFinche
            // 
            resources.ApplyResources(this.m_ckDrawFinche, "m_ckDrawFinche");
            this.m_ckDrawFinche.Name = "m_ckDrawFinche";
            this.m_ckDrawFinche.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.m_ckCreateGrad);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.m_numAngleEnd);
            this.groupBox1.Controls.Add(this.m_numAngleStart);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // m_ckCreateGrad
            // 
            resources.ApplyResources(this.m_ckCreateGrad, "m_ckCreateGrad");
            this.m_ckCreateGrad.Name = "m_ckCreateGrad";
            this.m_ckCreateGrad.UseVisualStyleBackColor = true;
            this.m_ckCreateGrad.CheckedChanged += new EventHandler(this.m_ckCreateGrad_CheckedChanged);
            // 
            // m_numAngleEnd
            // 
            resources.ApplyResources(this.m_numAngleEnd, "m_numAngleEnd");
            this.m_numAngleEnd.Maximum = new decimal(new int[] { 90, 0, 0, 0 });
            this.m_numAngleEnd.Name = "m_numAngleEnd";
            this.m_numAngleEnd.Value = new decimal(new int[] { 45, 0, 0, 0 });
            // 
            // m_numAngleStart
            // 
            resources.ApplyResources(this.m_numAngleStart, "m_numAngleStart");
            this.m_numAngleStart.Maximum = new decimal(new int[] { 90, 0, 0, 0 });
            this.m_numAngleStart.Name = "m_numAngleStart";
            this.m_numAngleStart.Value = new decimal(new int[] { 45, 0, 0, 0 });
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.m_ckDrawFinche);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.label6);
            this.groupBox3.Controls.Add(this.m_ckCreaGradDex);
            this.groupBox3.Controls.Add(this.label8);
            this.groupBox3.Controls.Add(this.m_numAngleDexEnd);
            this.groupBox3.Controls.Add(this.m_numAngleDexStart);
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // m_ckCreaGradDex
            // 
            resources.ApplyResources(this.m_ckCreaGradDex, "m_ckCreaGradDex");
            this.m_ckCreaGradDex.Name = "m_ckCreaGradDex";
            this.m_ckCreaGradDex.UseVisualStyleBackColor = true;
            this.m_ckCreaGradDex.CheckedChanged += new EventHandler(this.m_ckCreaGradDex_CheckedChanged);
            // 
            // m_numAngleDexEnd
            // 
            resources.ApplyResources(this.m_numAngleDexEnd, "m_numAngleDexEnd");
            this.m_numAngleDexEnd.Maximum = new decimal(new int[] { 90, 0, 0, 0 });
            this.m_numAngleDexEnd.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.m_numAngleDexEnd.Name = "m_numAngleDexEnd";
            this.m_numAngleDexEnd.Value = new decimal(new int[] { 45, 0, 0, 0 });
            // 
            // m_numAngleDexStart
            // 
            resources.ApplyResources(this.m_numAngleDexStart, "m_numAngleDexStart");
            this.m_numAngleDexStart.Maximum = new decimal(new int[] { 90, 0, 0, 0 });
            this.m_numAngleDexStart.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.m_numAngleDexStart.Name = "m_numAngleDexStart";
            this.m_numAngleDexStart.Value = new decimal(new int[] { 45, 0, 0, 0 });
            // 
            // m_cmbName
            // 
            this.m_cmbName.FormattingEnabled = true;
            resources.ApplyResources(this.m_cmbName, "m_cmbName");
            this.m_cmbName.Name = "m_cmbName";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.BackColor = Color.Transparent;
            this.label5.Name = "label5";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.BackColor = Color.Transparent;
            this.label6.Name = "label6";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // AnpSectionsSubAssemblyDlg2
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = m_btnCancel;
            this.Controls.Add(this.m_cmbName);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(m_btnOk);
            this.Controls.Add(m_btnCancel);
            this.Controls.Add(this.m_gbProj);
            this.Controls.Add(this.m_cmbSectionsEnd);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_cmbSectionsStart);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.m_lblTitolo);
            this.Name = "AnpSectionsSubAssemblyDlg2";
            this.Load += new EventHandler(this.AnpSectionProjDlg_Load);
            this.m_gbProj.ResumeLayout(false);
            this.m_gbProj.PerformLayout();
            ((ISupportInitialize)this.m_btnColorProj).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((ISupportInitialize)this.m_numAngleEnd).EndInit();
            ((ISupportInitialize)this.m_numAngleStart).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((ISupportInitialize)this.m_numAngleDexEnd).EndInit();
            ((ISupportInitialize)this.m_numAngleDexStart).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
