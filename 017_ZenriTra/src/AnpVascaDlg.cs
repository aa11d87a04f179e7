/*
 * Edits an AnpVasca. The constructor copies the object's values into the controls, and Load fills
 * the model list from the drawing database. OK reuses the polyline already stored on the vasca,
 * while the selection link and button first prompt for a new polyline and write its id back into
 * that shared object. All three routes run the same checks and end in CreaVasca, which reads the
 * controls and hands everything to AnpTerrainMng.CreateVasca. The dialog closes only when
 * CreaVasca returns true.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra
{
    public partial class AnpVascaDlg : AnpBaseDlg
    {
        /// <summary>
        /// Filled by LoadModelsFromDb in Load; the combo box items are these same AnpModel objects.
        /// </summary>
        List<AnpModel> m_cModelsList;
        /// <summary>
        /// The object passed in by the caller. SelectPolyAndCreateVasca overwrites its PolyId, so
        /// the caller sees the new polyline.
        /// </summary>
        AnpVasca m_cVasca;
        bool m_bModify = false;
        /// <summary>
        /// Assigning Value outside a control's Minimum/Maximum throws. The angles accept 0 to 90,
        /// while m_numHArgine and m_numCampionamento keep the NumericUpDown default range of 0 to
        /// 100.
        /// </summary>
        public AnpVascaDlg(AnpVasca cVasca, bool bModify)
        {
            InitializeComponent();

            m_cVasca = cVasca;
            m_bModify = bModify;

            m_txtName.Text = m_cVasca.Name;
            m_numAngleStart.Value = (decimal)m_cVasca.AngleS;
            m_numAngleEnd.Value = (decimal)m_cVasca.AngleE;
            m_numCampionamento.Value = (decimal)m_cVasca.Campionamento;
            m_numQuotaBase.Value = (decimal)m_cVasca.QuotaBase;
            m_btnColorProj.BackColor = AnpUtil.GetColor(m_cVasca.ColorProjIndex);
            m_numHArgine.Value = (decimal)m_cVasca.ArgineHeight;
            m_numWArgine.Value = (decimal)m_cVasca.ArgineWidth;

            if (bModify)
                m_txtName.Enabled = false;
        }

        private void m_btnOK_Click(object sender, EventArgs e)
        {
            if (m_txtName.Text == "")
            {
                MessageBox.Show(Properties.AnpCustomResource.msgNameRequired, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                return;
            }

            if (m_cmbModelli.SelectedItem == null)
            {
                MessageBox.Show(Properties.AnpCustomResource.msgErrorModelSel);
                return;
            }

            if (!AnpUtil.IsCorrectName(m_txtName.Text))
            {
                MessageBox.Show(Properties.AnpCustomResource.msgNameIncorrect, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                return;
            }

            // The stored polyline must still exist; IsErased catches one deleted from the drawing
            // since it was picked.
            if (m_cVasca.PolyId.IsNull || !m_cVasca.PolyId.IsValid || m_cVasca.PolyId.IsErased)
            {
                MessageBox.Show(Properties.AnpCustomResource.msgPoly3dNotFound, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // When CreaVasca returns false, the dialog stays open so the user can change the base
            // elevation.
            if (CreaVasca())
            {
                Close();
            }
        }

        private void m_cLblSelPoly_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SelectPolyAndCreateVasca();
        }

        private void m_cBtnSelPolyLine_Click(object sender, EventArgs e)
        {
            SelectPolyAndCreateVasca();
        }

        /// <summary>
        /// The checks run before the prompt, so the user isn't sent into the drawing for input that
        /// would then be rejected.
        /// </summary>
        private void SelectPolyAndCreateVasca()
        {
            if (m_txtName.Text == "")
            {
                MessageBox.Show(Properties.AnpCustomResource.msgNameRequired, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                return;
            }

            if (m_cmbModelli.SelectedItem == null)
            {
                MessageBox.Show(Properties.AnpCustomResource.msgErrorModelSel);
                return;
            }

            if (!AnpUtil.IsCorrectName(m_txtName.Text))
            {
                MessageBox.Show(Properties.AnpCustomResource.msgNameIncorrect, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                return;
            }

            Entity cEnt;
            int nRes;
            // A result of 1 (nothing found) prints a message and prompts again. A result of 2
            // leaves the dialog unchanged, and any other result goes on to use cEnt.
            do
            {
                nRes = AnpPromptMng.SelectEntity(out cEnt, "LWPOLYLINE,POLYLINE", Properties.AnpCustomResource.msgSelPolyline3D, "");
                if (nRes == 1)
                {
                    Program.AnpDocument.ActiveEditor.WriteMessage(Properties.AnpCustomResource.msgFoundZero);
                    continue;
                }
            } while (nRes == 1);

            if (nRes == 2)
            {
                return;
            }

            // The id is stored before CreaVasca. If the user then declines the zero-base question,
            // a later OK still uses this polyline.
            m_cVasca.PolyId = cEnt.ObjectId;
            if (CreaVasca())
            {
                Close();
            }
        }

        /// <summary>
        /// Builds the vasca from the current control values and returns false only when the user
        /// refuses a zero base elevation. It returns true once AnpTerrainMng.CreateVasca has been
        /// called.
        /// </summary>
        private bool CreaVasca()
        {
            string strName = m_txtName.Text;

            double dAngleS = (double)m_numAngleStart.Value;
            double dAngleE = (double)m_numAngleEnd.Value;
            double dCamp = (double)m_numCampionamento.Value;

            // Not null here, because both callers reject a missing SelectedItem and Load adds only
            // AnpModel items.
            AnpModel cModel = m_cmbModelli.SelectedItem as AnpModel;

            double dImpost = (double)m_numHArgine.Value;
            double dWidth = (double)m_numWArgine.Value;

            short shCol = AnpUtil.GetColorIndex(m_btnColorProj.BackColor);

            List<Point3d> listPts = AnpPolylineMng.GetPoints3DFromPolyline(m_cVasca.PolyId);

            // A closing point that repeats the first is dropped, so the outline A,B,C,A becomes
            // A,B,C.
            if (listPts[0] == listPts[listPts.Count - 1])
            {
                listPts.RemoveAt(listPts.Count - 1);
            }

            double dBaseQuota = (double)m_numQuotaBase.Value;
            if (dBaseQuota == 0)
            {
                if (MessageBox.Show(Properties.AnpCustomResource.msgQuotaBaseZero, "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                {
                    return false;
                }
            }

            string strLayer = m_cVasca.LayerName;
            if (string.IsNullOrEmpty(strLayer))
            {
                // With no stored layer, the name is uppercased, so "nord" gives LayerVasche +
                // "_NORD".
                strLayer = AnpCommon.LayerVasche + "_" + strName.ToUpper();
            }

            AnpTerrainMng cTerr = new AnpTerrainMng();
            cTerr.CreateVasca(m_cVasca.ObjectId, m_cVasca.GroupId, m_cVasca.PolyId, strName, strLayer, listPts, cModel, dBaseQuota,
                              dAngleS, dAngleE, dCamp, shCol, dImpost, dWidth, m_cVasca.ModelHandle);

            return true;
        }

        /// <summary>
        /// Preselects the model whose Handle equals the vasca's ModelHandle, or else the first one.
        /// If loading fails, the list stays empty and every create attempt stops at the model
        /// check.
        /// </summary>
        private void AnpVascaDlg_Load(object sender, EventArgs e)
        {
            // Carico i modelli di vasca presente nel database
            if (Program.AnpDocument.Database.LoadModelsFromDb(out m_cModelsList))
            {
                m_cmbModelli.DisplayMember = "Name";
                m_cmbModelli.Items.Clear();

                foreach (AnpModel eModel in m_cModelsList)
                {
                    m_cmbModelli.Items.Add(eModel);

                    if (eModel.Handle == m_cVasca.ModelHandle)
                    {
                        m_cmbModelli.SelectedItem = eModel;
                    }
                }

                if (m_cModelsList.Count > 0 && m_cmbModelli.SelectedIndex == -1)
                {
                    m_cmbModelli.SelectedIndex = 0;
                }
            }
        }

        private void m_LinkColorProj_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SelectColor();
        }

        /// <summary>
        /// The picture box's BackColor is the only place the chosen colour is kept, and CreaVasca
        /// turns it back into an index. Both the link and the picture box route here.
        /// </summary>
        private void SelectColor()
        {
            Autodesk.AutoCAD.Windows.ColorDialog cColDlg = new Autodesk.AutoCAD.Windows.ColorDialog();
            if (cColDlg.ShowDialog() == DialogResult.OK)
            {
                m_btnColorProj.BackColor = AnpUtil.GetColor(cColDlg.Color.ColorIndex);
            }
        }

        private void m_btnColorProj_Click(object sender, EventArgs e)
        {
            SelectColor();
        }
    }
}
