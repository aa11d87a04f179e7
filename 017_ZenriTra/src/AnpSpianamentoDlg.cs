/*
 * Gathers the settings for a leveling operation on a terrain model and runs it on a boundary
 * picked in the AutoCAD drawing. Load copies the AnpSpianamento given to the constructor into the
 * controls. Two paths run the operation, and both call CreaSpianamento, which writes the control
 * values back into that same object, creates a block record when one is needed and hands
 * everything to AnpTerrainMng.Spianamento. The select link first prompts for a new boundary, while
 * OK reuses the PolyId already stored on the object. Helper handlers fill the base elevation from
 * a picked point or from a target volume, and turn ratio strings into slope angles.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.Windows;

namespace ZenriTra
{

    public partial class AnpSpianamentoDlg : AnpBaseDlg
    {
        /// <summary>
        /// Handle read from the "DEFAULT_MODEL" dictionary entry, set only when creating a new
        /// item; Load uses it to preselect a model.
        /// </summary>
        private long g_cCurModelHandle;
        /// <summary>
        /// May be null, in which case Load reads the models from the drawing database.
        /// </summary>
        private List<AnpModel> m_cModelsList;
        /// <summary>
        /// True when editing an existing item: the name box is locked and the existing block record
        /// is reused if it is still valid.
        /// </summary>
        private bool m_bModify;
        /// <summary>
        /// Object supplied by the caller; Load reads it and CreaSpianamento overwrites its fields
        /// in place.
        /// </summary>
        private AnpSpianamento m_cSpianamento;


        public AnpSpianamentoDlg(AnpSpianamento cSpianamento, bool bModify, List<AnpModel> cModelsList)
        {
            InitializeComponent();

            m_cModelsList = cModelsList;
            m_bModify = bModify;

            object objHandle;
            if (!bModify)
            {
                // The handle of the last model used is kept in a drawing dictionary so that a new
                // dialog opens with the same model selected.
                if (AnpPromptMng.GetDicObject("DEFAULT_MODEL", out objHandle))
                    g_cCurModelHandle = (long)objHandle;
            }
            m_cSpianamento = cSpianamento;
        }

        private void m_cLblSelPoly_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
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

            Entity ent;
            int nRet;
            while (true)
            {
                // A return of 1 makes the prompt repeat after printing a message, 2 aborts the
                // handler, and any other value continues with the selected entity.
                nRet = AnpPromptMng.SelectEntity(out ent, "LWPOLYLINE,POLYLINE,CIRCLE", Properties.AnpCustomResource.msgSelPolyline3D, "");
                if (nRet != 1)
                    break;
                Program.AnpDocument.ActiveEditor.WriteMessage(Properties.AnpCustomResource.msgFoundZero);
            }
            if (nRet == 2)
                return;

            List<Point3d> vertextCoords = new List<Point3d>();
            // Circles are first turned into a polyline by Arc2Poly so that the same point
            // extraction can be used for both kinds of shape.
            if (ent as Circle != null)
            {
                Polyline pl;
                if (!AnpPolylineMng.Arc2Poly(ent, out pl))
                {
                    Program.AnpDocument.ActiveEditor.WriteMessage(Properties.AnpCustomResource.msgFoundZero);
                    return;
                }
                vertextCoords = AnpPolylineMng.GetPoints3DFromPolyline(pl);
            }
            else
                vertextCoords = AnpPolylineMng.GetPoints3DFromPolyline(ent.ObjectId);

            // The point chain is opened before use; the OK path does the same, so both paths pass
            // the same shape of list to CreaSpianamento.
            vertextCoords = AnpPolylineMng.OpenPointsChain(vertextCoords);

            // The boundary id is stored so that a later OK or volume calculation can reuse it
            // without prompting again.
            m_cSpianamento.PolyId = ent.ObjectId;

            AnpModel cModel = m_cmbModelli.SelectedItem as AnpModel;
            AnpPromptMng.SetDicObject("DEFAULT_MODEL", cModel.Handle);
            this.Cursor = Cursors.WaitCursor;
            // The cursor is restored only on failure, because on success the form closes.
            if (!CreaSpianamento(vertextCoords))
            {
                this.Cursor = Cursors.Arrow;
                return;
            }
            this.Close();
        }


        /// <summary>
        /// The control values are copied into m_cSpianamento before the zero-elevation check, so a
        /// No answer still leaves the object holding the new settings.
        /// </summary>
        private bool CreaSpianamento(List<Point3d> cPoints)
        {
            // salvo le caratteristiche dello spianamento
            string sName = m_txtName.Text;
            double dAngleStart =(double)m_numAngleStart.Value; 
            double dAngleEnd = (double)m_numAngleEnd.Value;
            double dCampionamento = (double)m_numCampionamento.Value;
            AnpModel cModel = m_cmbModelli.SelectedItem as AnpModel;

            m_cSpianamento.Name = sName;
            m_cSpianamento.AngleE = dAngleEnd;
            m_cSpianamento.AngleS = dAngleStart;
            m_cSpianamento.Campionamento = dCampionamento;
            m_cSpianamento.ModelHandle = cModel.Handle;
            m_cSpianamento.CreateModelProj = m_ckcreateModelProj.Checked;
            m_cSpianamento.SpianamentoOrizz = m_ckSpianOrizz.Checked;
            m_cSpianamento.QuotaBase = (double)m_numQuotaBase.Value;
            m_cSpianamento.IsInverse = m_ckSpInverso.Checked;
            m_cSpianamento.CreateSurfExtern = false;
            m_cSpianamento.CalcVolume = m_ckCalcVolume.Checked;
            

            // The question about a zero base elevation is asked only when horizontal leveling is
            // checked; answering No returns false, so the caller keeps the dialog open.
            if (m_ckSpianOrizz.Checked && m_cSpianamento.QuotaBase == 0 && MessageBox.Show(Properties.AnpCustomResource.msgQuotaBaseZero, "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                return false;


            // A new block record is created when adding, or when the stored ObjectId is erased or
            // invalid. The name joins "ANP_SBANCAMENTO_", the upper-cased name and a random number
            // from 0 to 9,999,999, e.g. "ANP_SBANCAMENTO_AREA1_4821337".
            if (!m_bModify || m_cSpianamento.ObjectId.IsErased || !m_cSpianamento.ObjectId.IsValid)
            {
                //creo il blocco dello spianamento
                Random rnd = new Random();
                int random = rnd.Next(10000000);
                ObjectId objBlkRecordId = ObjectId.Null;
                long lRetBlock;
                AnpBlockMng.CreateBlock("ANP_SBANCAMENTO_" + m_cSpianamento.Name.ToUpper() + "_" + random.ToString(), out objBlkRecordId, out lRetBlock);
                m_cSpianamento.ObjectId = objBlkRecordId;
            }

            AnpTerrainMng cTerrain = new AnpTerrainMng();
            cTerrain.Spianamento(m_cSpianamento, cPoints, cModel, null);

            // The main palette is re-initialised so that it shows the new or changed item.
            Program.MainPalette.InitializeControl();
            
            return true;
        }

        private void AnpTerrSbancamentoDlg_Load(object sender, EventArgs e)
        {
            bool bOk = true;
            if (m_cModelsList == null)
            {
                // When the constructor received no list, the models are loaded here. If loading
                // fails, the combo stays empty and the other controls are still filled.
                bOk = Program.AnpDocument.Database.LoadModelsFromDb(out m_cModelsList);
            }

            if (bOk)
            {
                m_cmbModelli.DisplayMember = "Name";
                m_cmbModelli.Items.Clear();
                foreach (AnpModel cMod in m_cModelsList)
                {
                    m_cmbModelli.Items.Add(cMod);
                    // The loop does not stop at the first match, so when several models match, the
                    // last one in the list ends up selected.
                    if (cMod.Handle == m_cSpianamento.ModelHandle || cMod.Handle == g_cCurModelHandle)
                        m_cmbModelli.SelectedItem = cMod;
                }
                // If nothing matched, the first model is chosen, so OK finds a selection whenever
                // any model exists.
                if (m_cModelsList.Count > 0 && m_cmbModelli.SelectedIndex == -1)
                    m_cmbModelli.SelectedIndex = 0;
            }

            m_txtName.Text = m_cSpianamento.Name;
            // Angles above the spinner Maximum (90) are clamped to it, because assigning a larger
            // Value to a NumericUpDown throws.
            if (m_cSpianamento.AngleE > (double)m_numAngleEnd.Maximum)
                m_numAngleEnd.Value = m_numAngleEnd.Maximum;
            else
                m_numAngleEnd.Value = (decimal)m_cSpianamento.AngleE;

            if (m_cSpianamento.AngleS > (double)m_numAngleStart.Maximum)
                m_numAngleStart.Value = m_numAngleStart.Maximum;
            else
                m_numAngleStart.Value = (decimal)m_cSpianamento.AngleS;

            m_numCampionamento.Value = (decimal)m_cSpianamento.Campionamento;
            if (m_bModify)
                m_txtName.Enabled = false;

            m_ckcreateModelProj.Checked = m_cSpianamento.CreateModelProj;

            m_btnColorProj.BackColor = AnpUtil.GetColor(m_cSpianamento.ColorProjIndex);

            m_numQuotaBase.Value = (decimal)m_cSpianamento.QuotaBase;
            // Setting this after the base elevation fires CheckedChanged, which enables or
            // disables the elevation spinner to match.
            m_ckSpianOrizz.Checked = m_cSpianamento.SpianamentoOrizz;

            // This is set last: an inverse item forces horizontal leveling on and locks that
            // checkbox through its CheckedChanged handler.
            m_ckSpInverso.Checked = m_cSpianamento.IsInverse;
            m_ckCalcVolume.Checked = m_cSpianamento.CalcVolume;
        }

        private void m_LinkColorProj_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SelectColor();
        }

        /// <summary>
        /// Uses the AutoCAD colour dialog rather than the WinForms one, so the result is an AutoCAD
        /// colour index. That index is stored on the object and the swatch shows its RGB
        /// equivalent.
        /// </summary>
        private void SelectColor()
        {
            Autodesk.AutoCAD.Windows.ColorDialog cAcColDlg = new Autodesk.AutoCAD.Windows.ColorDialog();
            if (cAcColDlg.ShowDialog() == DialogResult.OK)
            {
                m_cSpianamento.ColorProjIndex = cAcColDlg.Color.ColorIndex;
                m_btnColorProj.BackColor = AnpUtil.GetColor(cAcColDlg.Color.ColorIndex);
            }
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

            AnpModel cModel = m_cmbModelli.SelectedItem as AnpModel;
            // The model is saved as the default before the name is checked, so it is kept even
            // when the name is rejected.
            AnpPromptMng.SetDicObject("DEFAULT_MODEL", cModel.Handle);

            if (!AnpUtil.IsCorrectName(m_txtName.Text))
            {
                MessageBox.Show(Properties.AnpCustomResource.msgNameIncorrect, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            DBObject objPoliMod;
            // OK does not prompt for a boundary; it needs a PolyId that still resolves, normally
            // one set by an earlier selection or by the object being edited.
            if (!AnpPromptMng.GetEntityById(m_cSpianamento.PolyId, out objPoliMod))
            {
                AnpCommon.AnpMessageWarning(Properties.AnpCustomResource.msgNoPoliSelezionata);
                return;
            }   
            
            List<Point3d> points = AnpPolylineMng.GetPoints3DFromPolyline(objPoliMod.ObjectId);
            if (points.Count == 0)
            {
                AnpCommon.AnpMessageWarning(Properties.AnpCustomResource.msgPoly3dNotFound);
                return;
            }
            // Lists with fewer than two points are rejected with the same message as an empty
            // list.
            if (points.Count < 2)
            {
                AnpCommon.AnpMessageWarning(Properties.AnpCustomResource.msgPoly3dNotFound);
                return;
            }
            points = AnpPolylineMng.OpenPointsChain(points);

            this.Cursor = Cursors.WaitCursor;
            bool bRet = CreaSpianamento(points);
            this.Cursor = Cursors.Arrow;
            if (!bRet)
                return;
            this.Close();
        }

        private void m_cBtnSelPolyLine_Click(object sender, EventArgs e)
        {
            // The button shares the link's handler; the handler ignores both of its arguments, so
            // nulls are enough.
            m_cLblSelPoly_LinkClicked(null, null);
        }

        private void m_btnFolderNew_Click(object sender, EventArgs e)
        {
            // Selects the last entry in the combo. Nothing happens when the model list is empty.
            if (m_cModelsList.Count > 0)
                m_cmbModelli.SelectedIndex = m_cmbModelli.Items.Count - 1;
        }

        private void m_ckSpianOrizz_CheckedChanged(object sender, EventArgs e)
        {
            // The base elevation is used only for horizontal leveling, so the spinner is active
            // only while that option is checked.
            m_numQuotaBase.Enabled = m_ckSpianOrizz.Checked;
        }

        private void m_ckSpInverso_CheckedChanged(object sender, EventArgs e)
        {
            // Inverse leveling requires horizontal leveling, so the option is forced on and can't
            // be cleared while inverse is checked.
            m_ckSpianOrizz.Enabled = !m_ckSpInverso.Checked;
            if (m_ckSpInverso.Checked)
                m_ckSpianOrizz.Checked = true;
        }

        private void m_btnGetQuota_Click(object sender, EventArgs e)
        {
            CatturaQuota();
        }

        private void m_linkGetQuota_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            CatturaQuota();  
        }

        /// <summary>
        /// Sets the base elevation from a point picked in the drawing. The faces of the selected
        /// model are loaded before the prompt, and a SelectPoint result above zero means no point
        /// was taken, so nothing changes.
        /// </summary>
        private void CatturaQuota()
        {
            if (m_cmbModelli.SelectedItem == null)
            {
                MessageBox.Show(Properties.AnpCustomResource.msgErrorModelSel);
                return;
            }

            List<AnpEntity> faces;
            AnpModelMng.GetFaces3DFromModel(m_cmbModelli.SelectedItem as AnpModel, out faces);
            Point3d ptVertex;
            if (AnpPromptMng.SelectPoint(out ptVertex, Properties.AnpCustomResource.msgSelPoint) > 0)
                return;

            double dQuota = ptVertex.Z;
            // A picked Z of exactly 0 is treated as a point with no elevation, and the height is
            // looked up on the model faces instead.
            if (dQuota == 0)
                dQuota = AnpFacesMng.FindElevation(faces, ptVertex);

            // -9999 from FindElevation is treated as no elevation found, and the spinner is left
            // unchanged.
            if (dQuota == -9999)
                return;

            m_numQuotaBase.Value = (decimal)dQuota;
        }

        private void m_cmbRappAngleSup_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_cmbRappAngleSup.SelectedIndex == -1)
                    return;

            string strRapp = m_cmbRappAngleSup.Text;
            // The ratio chosen in the combo replaces the start angle; the Inf combo does the same
            // for the end angle.
            m_numAngleStart.Value = (decimal)GetAngleByRapp(strRapp);
        }

        private void m_cmbRappAngleInf_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_cmbRappAngleInf.SelectedIndex == -1)
                return;
            
            string strRapp = m_cmbRappAngleInf.Text;
            m_numAngleEnd.Value = (decimal)GetAngleByRapp(strRapp);
        }

        /// <summary>
        /// Reads one digit at index 0 and one at index 2 of the text and returns atan(first/second)
        /// in degrees. For example, digits 1 and 1 give 45, and 2 and 1 give about 63.43. Only
        /// single-digit parts are read, and a second digit of 0 with a positive first digit gives
        /// 90.
        /// </summary>
        private double GetAngleByRapp(string csRappSel)
        {
            double dBase = AnpCommon.ConvertToDouble(csRappSel.Substring(0, 1));
            double dAlt = AnpCommon.ConvertToDouble(csRappSel.Substring(2, 1));
            return (Math.Atan(dBase / dAlt) * 180 / Math.PI);  
        }

        /// <summary>
        /// Finds a base elevation that matches the volume typed in the spinner: negative values are
        /// measured from the lowest model elevation and positive values from the highest.
        /// </summary>
        private void m_likGetQuotaByVolume_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AnpModel cModel = null;
            if (m_cmbModelli.SelectedItem != null)
                cModel = m_cmbModelli.SelectedItem as AnpModel;
            else
            {
                AnpCommon.AnpMessageWarning(Properties.AnpCustomResource.msgNoValidTerrainModel);
                return;
            }
            
            double dVolume = (double)m_numVolume.Value;
            if (dVolume == 0)
            {
                AnpCommon.AnpMessageWarning(Properties.AnpCustomResource.msgAttInsVolume);
                return;
            }

            List<AnpEntity> faces;
            // The boundary is prompted for only when none is stored or it was erased. Unlike the
            // main selection, circles are not offered here.
            if ( m_cSpianamento.PolyId == ObjectId.Null || m_cSpianamento.PolyId.IsErased )
            {
                Entity ent;
                int nRet;
                while (true)
                {
                    nRet = AnpPromptMng.SelectEntity(out ent, "LWPOLYLINE,POLYLINE", Properties.AnpCustomResource.msgSelPolyline3D, "");
                    if (nRet != 1)
                        break;
                    Program.AnpDocument.ActiveEditor.WriteMessage(Properties.AnpCustomResource.msgFoundZero);
                }
                if (nRet == 2)
                    return;

                m_cSpianamento.PolyId = ent.ObjectId;
            }

            AnpModelMng.GetFaces3DFromModel(cModel, out faces);

            double dRefQuotaVol = 0;
            if (dVolume < 0)
                dRefQuotaVol = AnpFacesMng.GetQuotaMin(faces);
            else
                dRefQuotaVol = AnpFacesMng.GetQuotaMax(faces);


            this.Cursor = Cursors.WaitCursor;
            AnpSurfacesMng cSurfMng = new AnpSurfacesMng();
            double dVolumeOut;
            double dSup;
            double dSupRatio;
            bool bIntersect;
            cSurfMng.VolumePrisma(ObjectId.Null, "", "", m_cSpianamento.PolyId, cModel, new AnpModel(""), false, false, false, 5, 5, false, true, dRefQuotaVol, false, out dVolumeOut, out dSup, out dSupRatio, out bIntersect, true);
            this.Cursor = Cursors.Arrow;

            // When the boundary does not overlap any triangle of the model, there is nothing to
            // base an elevation on, so the handler stops.
            if (!bIntersect)
            {
                MessageBox.Show(Properties.AnpCustomResource.msgNoTriangleFind);
                return;
            }
            double dQuotaIter;

            if (dVolume < 0)
            {
                // Example: volume -300, second output 200, ratio output 100 and minimum elevation
                // 10 give (200+300)/100 = 5, so the result is 10-5 = 5.
                dQuotaIter = (dSup - dVolume) / dSupRatio;
                dQuotaIter = dRefQuotaVol - dQuotaIter;
                MessageBox.Show(Properties.AnpCustomResource.msgQuotaCompenso + " = " + Math.Round( dQuotaIter, 3).ToString());
                m_numQuotaBase.Value = (decimal)dQuotaIter;
            }
            else
            {
                // Example: volume 500, computed volume 2000, ratio output 100 and maximum
                // elevation 50 give (2000-500)/100 = 15, so the result is 50-15 = 35. It is shown
                // rounded to three decimals.
                dQuotaIter = (dVolumeOut - dVolume) / dSupRatio;
                dQuotaIter = dRefQuotaVol - dQuotaIter;
                MessageBox.Show(Properties.AnpCustomResource.msgQuotaCompenso + " = " + Math.Round( dQuotaIter, 3).ToString());
                m_numQuotaBase.Value = (decimal)dQuotaIter;
            }
        }

        private void m_btnVideo_Click(object sender, EventArgs e)
        {
            // Opens the help video registered under the "SPIANAMENTO" key.
            AnpDownloadVideoMng.ShowVideo("SPIANAMENTO");
        }
    }
}
