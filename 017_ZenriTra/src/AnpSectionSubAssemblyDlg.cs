/*
 * A dialog that applies or removes a projection over a range of road sections of one profile. The
 * user picks a polyline in the drawing, which is matched against the profile's sections to fix the
 * start section, and picks an end section from a combo. On OK the range from that start to the end
 * is gathered, then either deleted or drawn, depending on the flag given to the constructor.
 * Sections may then be rebuilt and the corridor surface redrawn. m_cPolyline and m_cSectionStart
 * are set only by a polyline selection, and OK refuses to run until both are set.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;


namespace ZenriTra
{
    public partial class AnpSectionSubAssemblyDlg : AnpBaseDlg
    {
        private AnpProfile m_cProfile;
        /// <summary>
        /// Polyline chosen by the user; a selection rejected by the section match resets it to
        /// null.
        /// </summary>
        private Entity m_cPolyline;
        private List<AnpSection> m_cSectionsList;
        /// <summary>
        /// Section matched to the polyline; the range built on OK starts at this section's name,
        /// while the start combo only takes part in the start/end order check.
        /// </summary>
        private AnpSection m_cSectionStart;
        /// <summary>
        /// True selects the delete path on OK; false selects the drawing path.
        /// </summary>
        private bool m_bDelete;
        public CheckBox m_ckCreateGrad;
        public Label label7;

        /// <summary>
        /// The section list is only stored here; the combos are filled in the Load handler.
        /// DisplayMember "Name" makes each combo show the section's Name property.
        /// </summary>
        public AnpSectionSubAssemblyDlg(AnpProfile cProfile,List<AnpSection> cSectionsList,bool bDelete)
		{
            InitializeComponent();

            m_cProfile = cProfile;
            m_cSectionsList = cSectionsList;
            m_cmbSectionsStart.DisplayMember = "Name";
            m_cmbSectionsEnd.DisplayMember = "Name";
            m_bDelete = bDelete;

            // Delete mode needs no colour or drawing options, so those controls are hidden and the
            // group box shrinks to 284 by 71.
            if (bDelete == true)
            {
                m_LblColorProj.Visible = false;
                m_LinkColorProj.Visible=false;
                m_btnColorProj.Visible = false;
                m_ckDrawFinche.Visible = false;
                m_gbProj.Size = new System.Drawing.Size(284, 71);
            }
        }

        private void AnpSectionProjDlg_Load(object sender, EventArgs e)
        {
            // Both combos hold the same section objects, so OK can compare the end selection by
            // reference.
            foreach (AnpSection cSection in m_cSectionsList)
            {
                m_cmbSectionsStart.Items.Add(cSection);
                m_cmbSectionsEnd.Items.Add(cSection);
            }

            // By default the range covers the whole list, first to last; an empty list leaves both
            // indexes at -1, which OK rejects.
            if (m_cSectionsList.Count > 0)
            {
                m_cmbSectionsStart.SelectedIndex = 0;
                m_cmbSectionsEnd.SelectedIndex = m_cSectionsList.Count - 1;
            }
        }

        private void m_linkSelPoly_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The result goes straight into the field, so a rejected selection clears any earlier
            // polyline.
            SelectPolyline(out m_cPolyline);
        }

        private void m_cBtnSelPolyLine_Click(object sender, EventArgs e)
        {
            SelectPolyline(out m_cPolyline);
        }

        /// <summary>
        /// Hides the dialog while the drawing prompt runs. It then reloads the profile's sections
        /// from the database and asks GetSectionPolyline to match the polyline to a start section.
        /// Code 1 stores the match; codes 0, 2 and 3 show different warnings, null the polyline and
        /// return false.
        /// </summary>
        private bool SelectPolyline(out Entity cPolyline)
        {
            Visible = false;

            bool bResult = AnpPromptMng.SelectPolyline(out cPolyline);

            Visible = true;
            if (!bResult)
                return false;

            AnpSectionsMng cSectionsMng = new AnpSectionsMng();
            List<AnpSection> cSections;

            // The matched section comes from this freshly loaded list, not from the combo items.
            Program.AnpDocument.Database.LoadSectionsProfileFromDb(m_cProfile, out cSections);

            AnpSection cSectionStart;

            int nRes = cSectionsMng.GetSectionPolyline(cPolyline, cSections, out cSectionStart);
            if (nRes == 1)
            {
                m_cSectionStart = cSectionStart;

                // Matching is done by Name for that reason; the first combo item with the same
                // name becomes the start selection.
                foreach (AnpSection cSectL in m_cSectionsList)
                {
                    if (cSectL.Name == m_cSectionStart.Name)
                    {
                        m_cmbSectionsStart.SelectedItem = cSectL;
                        break;
                    }
                }
            }
            else if (nRes == 0)
            {
                cPolyline = null;
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgErrObjSelIncorrect);
                return false;
            }
            else if (nRes == 2)
            {
                cPolyline = null;
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgSectStartNotFound);
                return false;
            }
            else if (nRes == 3)
            {
                cPolyline = null;
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgSectStartErr);
                return false;
            }

            Visible = true;
            return true;
        }

        /// <summary>
        /// The checks run in order and each failure returns with the dialog still open.
        /// </summary>
        private void m_btnOk_Click(object sender, EventArgs e)
        {
            if (m_cPolyline == null || m_cSectionStart == null) {
                AnpCommon.
                AnpMessageWarning(AnpCustomResource.msgErrNoPolySel);
                return;
            }

            if (m_cmbSectionsStart.SelectedIndex == -1)
            {
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgErrNoSectStartSel);
                return;
            }

            if (m_cmbSectionsEnd.SelectedIndex == -1)
            {
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgErrNoSectEndSel);
                return ;
            }

            // Compares list positions, e.g. start index 3 with end index 1 is rejected.
            if (m_cmbSectionsStart.SelectedIndex > m_cmbSectionsEnd.SelectedIndex)
            {
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgErrSelSectIncorrect);
                return;
            }
            // Answering No leaves the dialog open without drawing anything.
            if (m_ckpolyProj.Checked == true)
            {
                DialogResult dr= MessageBox.Show(AnpCustomResource.msgSubAssProj, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (dr == DialogResult.No)
                    return;
            }
            if (m_txtName.Text == "")
            {
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgNameRequired);
                return;
            }

            AnpSection cSectionEnd = (AnpSection)m_cmbSectionsEnd.SelectedItem;

            List<AnpSection> cSectionsSel = new List<AnpSection>();

            bool bFound = false;

            // Collects sections from the first whose name equals the matched start, up to and
            // including the selected end object. With A,B,C,D, start B and end C, the result is
            // B,C. If the end comes before the start, the loop stops before anything is added.
            foreach (AnpSection cSect in m_cSectionsList)
            {
                if (bFound == false && cSect.Name == m_cSectionStart.Name)
                {
                    bFound = true;
                    cSectionsSel.Add(cSect);
                }
                else if (bFound == true)
                {
                    cSectionsSel.Add(cSect);
                }

                if (cSect == cSectionEnd)
                    break;
            }

            if (cSectionsSel.Count == 0)
            {
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgErrSelSectIncorrect);
                return;
            }

            // A failed delete returns without a message here, while a failed draw reports an
            // error.
            if (m_bDelete == true)
            {
                bool bRes = DeleteSectionProj(cSectionsSel);
                if (!bRes)
                    return;
            }
            else
            {
                // Passed by ref, so the drawing call may replace the list that the rebuild step
                // uses next.
                bool bRes = AddSectionProj(ref cSectionsSel, m_ckDrawFinche.Checked);
                if (!bRes)
                {
                    AnpCommon.AnpMessageError(AnpCustomResource.msgErrInsSezStradale);
                    return;
                }
            }

            // Polyline output forces the draw option on, so both cases rebuild the collected
            // sections from the origin point.
            if (m_ckDrawFinche.Checked == true||m_ckpolyProj.Checked==true)
            {
                Point3d cStartPointOrigin = Point3d.Origin;
                AnpSectionsMng cSectMng = new AnpSectionsMng();
                cSectMng.RebuildSections(cSectionsSel, m_cProfile, false, true, ref cStartPointOrigin);
            }
            // The surface step works on the whole profile, not only on the collected range.
            if(m_ckCreaSurface.Checked == true)
            {
                this.Cursor = Cursors.WaitCursor;
                AnpSurfacesMng cSurfMng =new AnpSurfacesMng();
                cSurfMng.DrawCorridorAndTerrain(m_cProfile);
                this.Cursor = Cursors.Arrow;
            }
                   
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Shows a wait cursor around the manager call. The output flag it returns is not used, and
        /// the manager is disposed by the using block.
        /// </summary>
        private bool DeleteSectionProj(List<AnpSection> cSectionsSel)
        {
            using (AnpSectionsMng cSectionMng = new AnpSectionsMng())
            {
                this.Cursor = Cursors.WaitCursor;
                bool bOutputProj;
                bool bRes = cSectionMng.DeleteSectionProj(cSectionsSel, m_cPolyline, out bOutputProj);
                this.Cursor = Cursors.Arrow;

                return bRes;
            }
        }

        /// <summary>
        /// The angle controls range from 0 to 90 and default to 45; each value goes through
        /// AnpUtil.GetRadianti before the call. The colour is passed as an index taken from the
        /// swatch's back colour.
        /// </summary>
        private bool AddSectionProj(ref List<AnpSection> cSectionsSel,bool bDrawFinche)
        {
            double dAngleStart = AnpUtil.GetRadianti((double)m_numAngleStart.Value);
            double dAngleEnd = AnpUtil.GetRadianti((double)m_numAngleEnd.Value);
            bool bGradProj = m_ckCreateGrad.Checked;
            bool bPolyOutput=m_ckpolyProj.Checked;
            string strName = m_txtName.Text;

            using (AnpSectionsMng cSectionMng = new AnpSectionsMng())
            {
                this.Cursor = Cursors.WaitCursor;
                
                bool bRes = cSectionMng.DrawSectionsSubAssembly(ref cSectionsSel, strName, m_cPolyline, m_cSectionStart, m_cProfile.Sections.ScaleXDraw, m_cProfile.Sections.ScaleYDraw,
                    AnpUtil.GetColorIndex(m_btnColorProj.BackColor), bDrawFinche, bGradProj, dAngleStart, dAngleEnd,bPolyOutput);

                this.Cursor = Cursors.Arrow;
                return bRes;
            }
        }

        private void m_LinkColorProj_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SelectColor();
        }

        private void m_btnColorProj_Click(object sender, EventArgs e)
        {
            SelectColor();
        }

        /// <summary>
        /// The chosen colour index is written into the profile right away, so it stays even if the
        /// dialog is later cancelled.
        /// </summary>
        private void SelectColor()
        {
            if (m_ColorDlg.ShowDialog() == DialogResult.OK)
            {
                m_btnColorProj.BackColor = m_ColorDlg.Color;
                m_cProfile.ColorProjIndex = AnpUtil.GetColorIndex(m_btnColorProj.BackColor);
            }
        }

        /// <summary>
        /// The angle inputs can be edited only while the gradient option is checked.
        /// </summary>
        private void m_ckCreateGrad_CheckedChanged(object sender, EventArgs e)
        {
            if (m_ckCreateGrad.Checked == true)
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
        /// Polyline output forces the draw option on and locks it, and also disables colour choice.
        /// Unchecking unlocks these controls but leaves the draw option checked.
        /// </summary>
        private void m_ckpolyProj_CheckedChanged(object sender, EventArgs e)
        {
            if (m_ckpolyProj.Checked == true)
            {
                m_ckDrawFinche.Checked = true;
                m_ckDrawFinche.Enabled = false;

                m_LinkColorProj.Enabled = false;
                m_btnColorProj.Enabled = false;
            }
            else
            {
                m_ckDrawFinche.Enabled = true;

                m_LinkColorProj.Enabled = true;
                m_btnColorProj.Enabled = true;
            }

        }


    }
}
