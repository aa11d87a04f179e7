/*
 * Dialog that draws a graded projection for a run of a profile's sections. Load fills both section
 * combos from the database; picking a point in the drawing stores it and the section found there,
 * which also becomes the start combo's selection. OK validates these choices, gathers the sections
 * from that start section through the chosen end section, and passes them with the angles, side
 * and swatch colour to AddSectionProj for drawing.
 */
using System;
using System.Collections.Generic;
using ZenriTra.Properties;
using Autodesk.AutoCAD.Geometry;
using System.Windows.Forms;

namespace ZenriTra
{
    public partial class AnpSectionsSubGradDlg : AnpBaseDlg
    {
        /// <summary>
        /// Point3d.Origin means no point picked yet, so OK also rejects a point picked exactly at
        /// the origin.
        /// </summary>
        private Point3d m_cPointGrad = Point3d.Origin;
        private AnpProfile m_cProfile;
        private List<AnpSection> m_cSectionsList;
        /// <summary>
        /// Set only by SelectPoint. OK starts the range from this section, not from whatever the
        /// start combo shows.
        /// </summary>
        private AnpSection m_cSectionStart;

        public AnpSectionsSubGradDlg(AnpProfile cProfile)
        {
            this.InitializeComponent();
            m_cProfile = cProfile;

            // Each combo shows an AnpSection by its Name property.
            m_cmbSectionsStart.DisplayMember = "Name";
            m_cmbSectionsEnd.DisplayMember = "Name";
        }

        private void AnpSectionsSubGradDlg_Load(object sender, EventArgs e)
        {
            Program.AnpDocument.Database.LoadSectionsProfileFromDb(m_cProfile, out m_cSectionsList);
            foreach (AnpSection cSection in m_cSectionsList)
            {
                m_cmbSectionsStart.Items.Add(cSection);
                m_cmbSectionsEnd.Items.Add(cSection);
            }
            // With an empty list nothing is selected, and OK stops early because no start section
            // can be found.
            if (m_cSectionsList.Count > 0)
            {
                m_cmbSectionsStart.SelectedIndex = 0;
                m_cmbSectionsEnd.SelectedIndex = m_cSectionsList.Count - 1;
            }
        }

        private void m_linkSelPoly_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SelectPoint(out m_cPointGrad);
        }

        private void m_cBtnSelPolyLine_Click(object sender, EventArgs e)
        {
            SelectPoint(out m_cPointGrad);
        }

        /// <summary>
        /// Hides the dialog during the drawing prompt and returns true only when a point was picked
        /// and a section was found there.
        /// </summary>
        private bool SelectPoint(out Point3d cPointGrad)
        {
            this.Visible = false;
            int result = AnpPromptMng.SelectPoint(out cPointGrad, "\n" + AnpCustomResource.msgSelPoint);
            this.Visible = true;
            // A positive prompt result is treated as no pick. The out point still holds whatever
            // the prompt wrote.
            if (result > 0)
                return false;

            AnpSectionsMng cSecMng = new AnpSectionsMng();
            AnpSection cSec;
            if (cSecMng.GetSectionFromPoint(cPointGrad, m_cSectionsList, out cSec))
            {
                foreach (AnpSection item in m_cSectionsList)
                {
                    // Matching is by Name with no break, so if two sections share a name, the
                    // later one becomes the start.
                    if (item.Name == cSec.Name)
                    {
                        m_cSectionStart = item;
                        m_cmbSectionsStart.SelectedItem = m_cSectionStart;
                    }
                }
            }
            else
            {
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgErrObjSelIncorrect);
                return false;
            }
            this.Visible = true;
            return true;
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            if (m_cPointGrad == Point3d.Origin || m_cSectionStart == null)
            {
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgErrNoPolySel);
                return;
            }
            #region test controlli
            if (m_cmbSectionsStart.SelectedIndex == -1)
            {
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgErrNoSectStartSel);
                return;
            }

            if (m_cmbSectionsEnd.SelectedIndex == -1)
            {
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgErrNoSectEndSel);
                return;
            }

            // An end above the start is refused, e.g. start index 3 and end index 1.
            if (m_cmbSectionsStart.SelectedIndex > m_cmbSectionsEnd.SelectedIndex)
            {
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgErrSelSectIncorrect);
                return;
            }
            #endregion

            AnpSection cSecEnd = (AnpSection)m_cmbSectionsEnd.SelectedItem;

            List<AnpSection> cSectionsSel = new List<AnpSection>();

            bool testStart = false;

            // Adds items from the first section named like the start through cSecEnd, compared by
            // reference. For A,B,C,D with start B and end C, this gives B,C. If the end comes
            // before the start, the loop breaks with nothing added.
            foreach (AnpSection itemSec in m_cSectionsList)
            {
                if (!testStart && itemSec.Name == m_cSectionStart.Name)
                {
                    testStart = true;
                    cSectionsSel.Add(itemSec);
                }

                else if (testStart == true)
                    cSectionsSel.Add(itemSec);

                if (itemSec == cSecEnd)
                    break;
            }

            // Catches an end section that comes before the picked start section in the list.
            if (cSectionsSel.Count == 0)
            {
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgErrSelSectIncorrect);
                return;
            }

            if (!AddSectionProj(cSectionsSel))
                return;

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private bool AddSectionProj(List<AnpSection> cSectionsSel)
        {
            // The spinners hold whole degrees from 1 to 90, so 45 becomes about 0.785 radians.
            double angleGrad1 = AnpUtil.GetRadianti((double)m_numAngleStart.Value);
            double angleGrad2 = AnpUtil.GetRadianti((double)m_numAngleEnd.Value);

            bool rightSide = false;

            if (m_rbLeft.Checked)
                rightSide = true;

            // The manager is disposed as soon as the drawing call returns.
            using (AnpSectionsMng cSectionMng = new AnpSectionsMng())
            {
                cSectionMng.DrawSectionsSubAssemblyGrad(cSectionsSel, m_cPointGrad, m_cSectionStart.AssePointSectionProj,
                                                        m_cProfile.Sections.ScaleXDraw, m_cProfile.Sections.ScaleYDraw, 
                                                        angleGrad1, angleGrad2, rightSide, AnpUtil.GetColorIndex(m_btnColorProj.BackColor), false);
            }

            return true;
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
        /// Cancelling leaves both the profile's colour index and the swatch unchanged. The swatch
        /// colour is converted back to an index when drawing.
        /// </summary>
        private void SelectColor()
        {
            Autodesk.AutoCAD.Windows.ColorDialog dlg = new Autodesk.AutoCAD.Windows.ColorDialog();
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                m_cProfile.ColorProjIndex = dlg.Color.ColorIndex;
                m_btnColorProj.BackColor = AnpUtil.GetColor(dlg.Color.ColorIndex);
            }
        }
    }
}
