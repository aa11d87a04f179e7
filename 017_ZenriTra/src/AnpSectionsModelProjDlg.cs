/*
 * A WinForms dialog that shows the drawing settings of one AnpProfile, lets the user change them,
 * and then applies them to the profile, redraws it and saves them on its drawing object. The
 * constructor copies profile values into the controls, and setting some of them fires the change
 * handlers below, which can override values just restored. Those handlers keep dependent controls
 * consistent: box size against box type, and profile sections against finche sections and interval
 * sampling. The OK handler runs a fixed sequence: validate the name, optionally reverse the
 * polyline, copy the controls into m_cProfile, call Rebuild, and only if that succeeds write every
 * setting as XData, save the finche, refresh the palette and close.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZenriTra.Properties;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;

namespace ZenriTra
{
    /// <summary>
    /// Edits the AnpProfile passed to the constructor in place; nothing is copied back on Cancel.
    /// </summary>
    public class AnpSectionsModelProjDlg : AnpBaseDlg
    {
        #region Private Member

        /// <summary>
        /// The profile being edited. The polyline-pick and finche handlers change it at once, so
        /// those edits remain even if the dialog is then cancelled.
        /// </summary>
        AnpProfile m_cProfile;
        /// <summary>
        /// Sections of the profile, loaded once in the constructor; only Count is read, to decide
        /// whether the section checkboxes are usable.
        /// </summary>
        List<AnpSection> m_cSections;
        #endregion
        #region Costruttori
        public AnpSectionsModelProjDlg(AnpProfile cProfile)
        {
            InitializeComponent();
            m_cProfile = cProfile;
            m_txtName.Text = cProfile.Description;
            // Scales are stored as fractions and shown multiplied by 1000: ScaleX 0.5 shows as
            // 500. A value above the spinner Maximum (100000) is not applied, so the designer
            // default of 1000 stays.
            if (m_NumScalaX.Maximum >= (decimal)cProfile.ScaleX * 1000)
                m_NumScalaX.Value = (decimal)cProfile.ScaleX * 1000;
            if (m_NumScalaY.Maximum >= (decimal)cProfile.ScaleY * 1000)
                m_NumScalaY.Value = (decimal)cProfile.ScaleY * 1000;
            if (m_numFontSize.Maximum >= (decimal)cProfile.FontSize)
                m_numFontSize.Value = (decimal)cProfile.FontSize;
            if (m_numHeightFinche.Maximum >= (decimal)cProfile.HeightFinche)
                m_numHeightFinche.Value = (decimal)cProfile.HeightFinche;
            if (m_numLenghtTitleFinche.Maximum >= (decimal)cProfile.LenghtTitleFinche)
                m_numLenghtTitleFinche.Value = (decimal)cProfile.LenghtTitleFinche;
            AnpModel cModel;
            // The terrain model is looked up by handle and its name is shown read-only.
            Program.AnpDocument.Database.GetModel(cProfile.ModelHandle, out cModel);
            m_txtModTerreno.Text = cModel.Name;
            // The projected model name is shown when a projected model handle is set or a live,
            // non-erased projected polyline exists.
            if (cProfile.ModelProjHandle != 0 || (cProfile.PolylineProjId.IsValid && !cProfile.PolylineProjId.IsErased))
            {
                AnpModel cModelProj;
                Program.AnpDocument.Database.GetModel(cProfile.ModelProjHandle, out cModelProj);
                m_txtModProj.Text = cModelProj.Name;
            }
            // If CreateBox is true this fires m_ckBox_CheckedChanged. The combo has no selection
            // yet, so the size refresh returns at once and only the combo is enabled.
            m_ckBox.Checked = cProfile.CreateBox;
            m_ckNumPicchetti.Checked = cProfile.NumeraPicchetti;
            m_ckDrawPicchPlan.Checked = cProfile.DrawPicchettiPlan;
            m_ckDrawPicchettiProj.Checked = cProfile.DrawPicchettiProj;
            m_ckDrawVerticiPlan.Checked = cProfile.DrawVerticiPlan;
            m_numHFoglioU.Value = (decimal)cProfile.FoglioHeight;
            m_numWFoglioU.Value = (decimal)cProfile.FoglioWidth;
            // Setting SelectedIndex fires m_cmbBox_SelectedIndexChanged. For indexes 0–4 this
            // overwrites the height and width just loaded with the fixed GetBoxSize values and
            // locks both fields.
            m_cmbBox.SelectedIndex = cProfile.FoglioIndex;
            if (m_numQuotaRif.Maximum >= (decimal)cProfile.QuotaRif)
                m_numQuotaRif.Value = (decimal)cProfile.QuotaRif;
            Program.AnpDocument.Database.LoadSectionsProfileFromDb(cProfile, out m_cSections);
            // Without sections both section checkboxes stay unchecked and disabled, and the saved
            // flags are not shown.
            if (m_cSections.Count == 0)
            {
                m_ckDrawProfSections.Enabled = false;
                m_ckFincheSect.Enabled = false;
            }
            else
            {
                m_ckDrawProfSections.Checked = cProfile.DrawProfileSections;
                m_ckFincheSect.Checked = m_cProfile.DrawFincheSections;
            }
            // Checking m_ckIntCamp fires its handler. With sections present, that disables and
            // clears m_ckDrawProfSections, which overrides the value restored above. That in turn
            // fires m_ckDrawProfSections_CheckedChanged, which re-enables m_ckFincheSect.
            if (m_cProfile.IsIntCampionatura)
            {
                m_ckIntCamp.Checked = true;
            }
            else
            {
                m_numIntCamp.Enabled = false;
            }
            m_numIntCamp.Value = (decimal)m_cProfile.Campionatura;
            m_numProgrRif.Value = (decimal)m_cProfile.ProgrRif;
            if (m_numAltPicch.Maximum >= (decimal)m_cProfile.HeightPicchetti)
                m_numAltPicch.Value = (decimal)m_cProfile.HeightPicchetti;
            m_ckProjOnTerrain.Checked = cProfile.ProjOnTerrain;

            if (m_cProfile.IsProfileEnel)
            {
                m_ckProfileEnel.Checked = true;
            }
            else
            {
                m_ckProfileEnel.Checked = false;
            }
            m_ckCommVertex.Checked = m_cProfile.DrawVertexComm;
        }
        #endregion
        #region Gestione eventi
        /// <summary>
        /// The button only forwards to the link handler, which ignores its arguments.
        /// </summary>
        private void m_cBtnSelPolyLine_Click(object sender, EventArgs e)
        {
            m_cLblSelPoly_LinkClicked(null, null);
        }

        private void m_cLblSelPoly_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The dialog is hidden so the user can pick in the drawing, and shown again whatever
            // the result. If the pick fails, PolylineProjId is left unchanged.
            this.Visible = false;
            Autodesk.AutoCAD.DatabaseServices.Entity obj;
            bool bRes = AnpPromptMng.SelectPolyline2d(out obj);
            this.Visible = true;
            if (bRes)
            {
                m_cProfile.PolylineProjId = obj.ObjectId;
            }
        }

        /// <summary>
        /// On any early return the dialog stays open. Rebuild failure also leaves it open, but by
        /// then m_cProfile already holds the new values while the XData does not.
        /// </summary>
        private void m_btnOk_Click(object sender, EventArgs e)
        {
            
            // Both checks run before anything is modified, so a bad name changes nothing.
            if (m_txtName.Text == "")
            {
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgNameRequired);
                return;
            }
            if (!AnpUtil.IsCorrectName(m_txtName.Text))
            {
                AnpCommon.AnpMessageWarning(AnpCustomResource.msgNameIncorrect);
                return;
            }
            Cursor = Cursors.WaitCursor;
            this.Visible = false;
            // Reverses the profile: the 3D points of the current polyline are read and reversed, a
            // new 3D polyline is drawn on the profile layer with the profile colour, and its COM
            // ObjectID is turned into an ObjectId. The old entity is then deleted, and the new
            // handle is stored in ANP_PROFILE_PLID so the profile refers to the new entity.
            if (m_ckInvertProfile.Checked)
            {
                Acad3DPolyline newPl = AnpPromptMng.DrawPolyline3D(AnpUtil.InvertList(AnpPolylineMng.GetPoints3DFromPolyline(m_cProfile.PolylineId)), AnpCommon.LayerProfiliTracc, false, m_cProfile.ColorIndex);
                ObjectId newPlId = new ObjectId(new IntPtr(((IAcad3DPolyline)newPl).ObjectID));
                AnpPromptMng.DeleteEntity(m_cProfile.PolylineId);
                m_cProfile.PolylineId = newPlId;
                long hand_pl;
                AnpPromptMng.GetHandleByObjectId(newPlId, out hand_pl);
                Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_PLID", hand_pl.ToString());
                // Clearing the box matters if Rebuild fails and OK is pressed again. Left checked,
                // the second click would reverse the polyline back.
                m_ckInvertProfile.Checked = false;
            }



            // Spinner values are turned back into fractions: 500 gives 0.5 and 1000 gives 1.0.
            double scaleX = (double)m_NumScalaX.Value / 1000;
            double scaleY = (double)m_NumScalaY.Value / 1000;

            // Imposto la scala, la dimensione del font e la quota di riferimento
            m_cProfile.Description = m_txtName.Text;
            bool bProfileEnel = m_ckProfileEnel.Checked;
            m_cProfile.ScaleX = scaleX;
            m_cProfile.ScaleY = scaleY;
            // Normally the drawn Y scale is the ratio Y/X: 1.0 / 0.5 = 2. For an Enel profile both
            // draw scales are the raw values (X 0.5, Y 1.0). ScaleXDraw is only assigned in that
            // branch.
            m_cProfile.ScaleYDraw = scaleY / scaleX;
            m_cProfile.IsProfileEnel = bProfileEnel;
            if (bProfileEnel == true)
            {
                m_cProfile.ScaleYDraw = scaleY;
                m_cProfile.ScaleXDraw = scaleX;
            }
            m_cProfile.FontSize = (double)m_numFontSize.Value;
            // Draw sizes follow the X scale: font 1.4 × 0.5 = 0.7, and finche height 12.5 × 0.5 =
            // 6.25.
            m_cProfile.FontSizeDraw = m_cProfile.FontSize * scaleX;
            // Imposto altezza finche del profilo e lunghezza della linetta del nome finche
            m_cProfile.HeightFinche = (double)m_numHeightFinche.Value;
            m_cProfile.HeightFincheDraw = m_cProfile.HeightFinche * scaleX;
            m_cProfile.LenghtTitleFinche = (double)m_numLenghtTitleFinche.Value;
            
            // Every property must be set before Rebuild, which reads them to regenerate the
            // drawing.
            m_cProfile.IsProfileDraw = true;
            m_cProfile.DrawFincheSections = m_ckFincheSect.Checked;
            m_cProfile.DrawProfileSections = m_ckDrawProfSections.Checked;
            m_cProfile.NumeraPicchetti = m_ckNumPicchetti.Checked;
            m_cProfile.DrawPicchettiPlan = m_ckDrawPicchPlan.Checked;
            m_cProfile.DrawPicchettiProj = m_ckDrawPicchettiProj.Checked;
            m_cProfile.DrawVerticiPlan = m_ckDrawVerticiPlan.Checked;
            m_cProfile.HeightPicchetti = (double)m_numAltPicch.Value;
            m_cProfile.ProjOnTerrain = m_ckProjOnTerrain.Checked;
            m_cProfile.DrawVertexComm = m_ckCommVertex.Checked;
            // Imposto quadra fogli
            bool bCreateBox;
            int nBoxType;
            double dHBox;
            double dWBox;

            bCreateBox = m_ckBox.Checked;
            nBoxType = m_cmbBox.SelectedIndex;
            dHBox = (double)m_numHFoglioU.Value;
            dWBox = (double)m_numWFoglioU.Value;

            m_cProfile.CreateBox = bCreateBox;
            m_cProfile.FoglioIndex = nBoxType;
            m_cProfile.FoglioHeight = dHBox;
            m_cProfile.FoglioWidth = dWBox;
            m_cProfile.QuotaRif = (double)m_numQuotaRif.Value;
            m_cProfile.ProgrRif = (double)m_numProgrRif.Value;
            m_cProfile.IsIntCampionatura = m_ckIntCamp.Checked;
            m_cProfile.Campionatura = (double)m_numIntCamp.Value;
            // The cursor is restored before the result is checked, so the failure path does not
            // leave the wait cursor showing.
            bool bGenerated = m_cProfile.Rebuild(false, true);
            Cursor = Cursors.Arrow;
            if (!bGenerated)
            {
                AnpCommon.AnpMessageError(AnpCustomResource.msgErrorProfile);
                this.Visible = true;
                return;
            }
            // Si imposta quindi la descrizione del profilo
            Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_DESCRIPTION", m_cProfile.Description);
            Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_COLOR", m_cProfile.ColorIndex.ToString());
            Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_COLORPROJ", m_cProfile.ColorProjIndex.ToString());
            // STREB is always reset to "0" here, and PROFILEDRAW is always set to "1", matching
            // IsProfileDraw.
            Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_STREB", "0");
            // The stored scales are the fractions (0.5), not the spinner values (500).
            Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_SCALAX", scaleX.ToString());
            Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_SCALAY", scaleY.ToString());
            Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_FONTSZ", m_cProfile.FontSize.ToString());
            Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_HFINCHE", m_cProfile.HeightFinche.ToString());
            Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_LTITLEFINCHE", m_cProfile.LenghtTitleFinche.ToString());
            Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_PROFILEDRAW", "1");
            // The projected polyline handle is stored only for a valid, non-erased id; otherwise
            // these keys are not written and keep any earlier value. The PLPROJSCALE key goes on
            // the polyline itself, not on the profile.
            if (m_cProfile.PolylineProjId.IsValid)
            {
                if (!m_cProfile.PolylineProjId.IsErased)
                {
                    // Si deve salvare anche la polilinea rappresentativa del profilo Proj
                    long lProfProj;
                    AnpPromptMng.GetHandleByObjectId(m_cProfile.PolylineProjId, out lProfProj);
                    Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_PLPROJID", lProfProj.ToString());
                    Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_SECTSSTREB", "1");
                    Program.AnpDocument.Database.SetXData(m_cProfile.PolylineProjId, AnpCommon.AppXDataName, "ANP_PROFILE_PLPROJSCALE", m_cProfile.ScaleYDraw.ToString());
                }
            }
            // Flags are stored as "1" or "0", matching the properties assigned above.
            if (bCreateBox)
            {
                Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_CREATEBOX", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_CREATEBOX", "0");
            }
            if (m_cProfile.NumeraPicchetti)
            {
                Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_NUMPICCHETTI", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_NUMPICCHETTI", "0");
            }
            if (m_cProfile.DrawPicchettiPlan)
            {
                Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_PICCHETTIPLAN", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_PICCHETTIPLAN", "0");
            }
            if (m_cProfile.DrawVerticiPlan)
            {
                Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_VERTICIPLAN", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_VERTICIPLAN", "0");
            }
            if (m_cProfile.DrawPicchettiProj)
            {
                Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_PICCHETTIPROJ", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_PICCHETTIPROJ", "0");
            }
            // The box index is stored as is; it is -1 when the combo has no selection.
            Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_FOGLIOINDEX", nBoxType.ToString());
            Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_FOGLIOW", dWBox.ToString());
            Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_FOGLIOH", dHBox.ToString());
            Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_PROGRRIF", m_cProfile.ProgrRif.ToString());
            // These four flags are read from the checkboxes rather than m_cProfile; they hold the
            // same values assigned above.
            if (m_ckFincheSect.Checked)
                Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCHESECT", "1");
            else
                Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_FINCHESECT", "0");
            if (m_ckDrawProfSections.Checked)
                Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_PROFSECT", "1");
            else
                Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_PROFSECT", "0");
            if (m_ckIntCamp.Checked)
                Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_INTCAMP", "1");
            else
                Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_INTCAMP", "0");
            if (m_ckProjOnTerrain.Checked)
                Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_PROJONTERRAIN", "1");
            else
                Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_PROJONTERRAIN", "0");
            // The sampling interval is saved even when interval sampling is off.
            Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_CAMPIONAMENTO", m_cProfile.Campionatura.ToString());
            Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_HEIGHTPICCH", m_cProfile.HeightPicchetti.ToString());

            if (bProfileEnel)
                Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_ENEL", "1");
            else
                Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_ENEL", "0");
            if (m_cProfile.DrawVertexComm)
                Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_DRAWCOMMVERTEX", "1");
            else
                Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_DRAWCOMMVERTEX", "0");

            // The finche are saved last, then the palette is re-initialised so it shows the
            // updated profile.
            AnpProfileMng cProfMng = new AnpProfileMng();
            cProfMng.SaveFincheProfiloXDATA(m_cProfile.ObjectId, m_cProfile.Finche);
            Program.MainPalette.InitializeControl();
            Close();
        }

        /// <summary>
        /// Indexes 0–4 are fixed box sizes: GetBoxSize is called with scale argument 1, its scale
        /// output is ignored, and the size fields are locked. Index 5, the last of the six items,
        /// unlocks them for custom sizes. With no selection (-1) nothing changes.
        /// </summary>
        private void m_cmbBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            int nIndex = m_cmbBox.SelectedIndex;
            if (nIndex == -1)
            {
                return;
            }
            if (nIndex <= 4)
            {
                double scale;
                double h, w;
                AnpCommon.GetBoxSize(m_cmbBox.SelectedIndex, 1, out w, out h, out scale);
                m_numHFoglioU.Value = (decimal)h;
                m_numWFoglioU.Value = (decimal)w;
                m_numHFoglioU.Enabled = false;
                m_numWFoglioU.Enabled = false;
            }
            else
            {
                m_numHFoglioU.Enabled = true;
                m_numWFoglioU.Enabled = true;
            }

        }

        /// <summary>
        /// The size refresh runs first because, for the custom index, it re-enables the size
        /// fields. The disabling that follows must come after it to keep everything locked when no
        /// box is requested.
        /// </summary>
        private void m_ckBox_CheckedChanged(object sender, EventArgs e)
        {
            m_cmbBox_SelectedIndexChanged(null, null);
            if (!m_ckBox.Checked)
            {
                m_cmbBox.Enabled = false;
                m_numWFoglioU.Enabled = false;
                m_numHFoglioU.Enabled = false;
            }
            else
            {
                // Only the combo is enabled here; the size fields keep the state the refresh just
                // gave them.
                m_cmbBox.Enabled = true;
            }
        }
        #endregion

        /// <summary>
        /// Wired to Load but empty; all setup happens in the constructor.
        /// </summary>
        private void AnpProfileProprDlg_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Profile sections and finche sections exclude each other. Checking the first clears and
        /// locks the second, and unchecking it only unlocks the second without restoring its
        /// previous check.
        /// </summary>
        private void m_ckDrawProfSections_CheckedChanged(object sender, EventArgs e)
        {
            if (m_ckDrawProfSections.Checked)
            {

                m_ckFincheSect.Checked = false;
                m_ckFincheSect.Enabled = false;
            }
            else
            {
                m_ckFincheSect.Enabled = true;
            }
        }

        /// <summary>
        /// When sections exist, interval sampling excludes drawing profile sections. Unchecking
        /// sampling re-enables that box but leaves it unchecked.
        /// </summary>
        private void m_ckIntCamp_CheckedChanged(object sender, EventArgs e)
        {
            if (m_cSections.Count > 0)
            {
                m_ckDrawProfSections.Enabled = (!m_ckIntCamp.Checked);
                if (m_ckIntCamp.Checked)
                    m_ckDrawProfSections.Checked = false;
            }
            m_numIntCamp.Enabled = m_ckIntCamp.Checked;
        }

        /// <summary>
        /// The child dialog receives the reference by ref and may replace it. The result is
        /// assigned back only when the dialog is not cancelled.
        /// </summary>
        private void m_linkFinche_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AnpProfileFinche fincheProfilo = m_cProfile.Finche;
            AnpProfileGestFincheDlg cDlg = new AnpProfileGestFincheDlg(ref fincheProfilo);
            DialogResult res = Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(cDlg);
            if (res == DialogResult.Cancel)
                return;
            m_cProfile.Finche = fincheProfilo;
        }

        private void m_btnVideo_Click(object sender, EventArgs e)
        {
            AnpDownloadVideoMng.ShowVideo("PROFILE");
        }

        /// <summary>
        /// Wired in InitializeComponent but empty.
        /// </summary>
        private void m_ckDrawVerticiPlan_CheckedChanged(object sender, EventArgs e)
        {
        }
        #region Win Form Designer generated code
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox m_txtName;
        private System.Windows.Forms.Label m_lblTitolo;
        private System.Windows.Forms.ColorDialog m_ColorDlg;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox m_txtModTerreno;
        private System.Windows.Forms.TextBox m_txtModProj;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label label2;
        /// <summary>
        /// Range 5–40, default 12.5. A profile value above 40 is not applied by the constructor.
        /// </summary>
        private System.Windows.Forms.NumericUpDown m_numHeightFinche;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.NumericUpDown m_NumScalaY;
        /// <summary>
        /// Range 0–10, step 0.1, default 1.4.
        /// </summary>
        private System.Windows.Forms.NumericUpDown m_numFontSize;
        /// <summary>
        /// Range 1–100000, step 500. The default of 1000 means a scale of 1.0.
        /// </summary>
        private System.Windows.Forms.NumericUpDown m_NumScalaX;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.GroupBox groupBox3;
        /// <summary>
        /// Range 0–100000, step 0.01. Locked while a fixed box size is selected.
        /// </summary>
        private System.Windows.Forms.NumericUpDown m_numHFoglioU;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.NumericUpDown m_numWFoglioU;
        private System.Windows.Forms.Label label4;
        /// <summary>
        /// Six items. Indexes 0–4 are fixed sizes and index 5 allows custom height and width.
        /// </summary>
        private System.Windows.Forms.ComboBox m_cmbBox;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.CheckBox m_ckBox;
        private System.Windows.Forms.Label label11;
        /// <summary>
        /// Range −20000 to 200000, two decimals.
        /// </summary>
        private System.Windows.Forms.NumericUpDown m_numQuotaRif;
        private System.Windows.Forms.CheckBox m_ckFincheSect;
        private System.Windows.Forms.CheckBox m_ckDrawProfSections;
        private System.Windows.Forms.CheckBox m_ckNumPicchetti;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.CheckBox m_ckDrawPicchPlan;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.CheckBox m_ckInvertProfile;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.Label label15;
        /// <summary>
        /// Range 0.1–1000, default 20. Enabled only while m_ckIntCamp is checked.
        /// </summary>
        private System.Windows.Forms.NumericUpDown m_numIntCamp;
        private System.Windows.Forms.CheckBox m_ckIntCamp;
        private System.Windows.Forms.Label label16;
        /// <summary>
        /// Range −100000 to 100000, two decimals.
        /// </summary>
        private System.Windows.Forms.NumericUpDown m_numProgrRif;
        private System.Windows.Forms.Label label18;
        /// <summary>
        /// Range 0–10, default 0.7.
        /// </summary>
        private System.Windows.Forms.NumericUpDown m_numAltPicch;
        private System.Windows.Forms.LinkLabel m_linkFinche;
        private System.Windows.Forms.CheckBox m_ckDrawPicchettiProj;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.CheckBox m_ckProjOnTerrain;
        private System.Windows.Forms.CheckBox m_ckDrawVerticiPlan;
        private System.Windows.Forms.Button m_btnVideo;
        private System.Windows.Forms.CheckBox m_ckProfileEnel;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.NumericUpDown m_numLenghtTitleFinche;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.CheckBox m_ckCommVertex;
        private System.Windows.Forms.Label label21;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The designer container is released only on an explicit Dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.Button m_btnOk;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpSectionsModelProjDlg));
            this.label1 = new System.Windows.Forms.Label();
            this.m_txtName = new System.Windows.Forms.TextBox();
            this.m_lblTitolo = new System.Windows.Forms.Label();
            this.m_ColorDlg = new System.Windows.Forms.ColorDialog();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.m_txtModTerreno = new System.Windows.Forms.TextBox();
            this.m_txtModProj = new System.Windows.Forms.TextBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label20 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.m_linkFinche = new System.Windows.Forms.LinkLabel();
            this.m_ckProfileEnel = new System.Windows.Forms.CheckBox();
            this.label14 = new System.Windows.Forms.Label();
            this.m_numLenghtTitleFinche = new System.Windows.Forms.NumericUpDown();
            this.label16 = new System.Windows.Forms.Label();
            this.m_ckInvertProfile = new System.Windows.Forms.CheckBox();
            this.m_numProgrRif = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.m_NumScalaX = new System.Windows.Forms.NumericUpDown();
            this.m_numFontSize = new System.Windows.Forms.NumericUpDown();
            this.m_NumScalaY = new System.Windows.Forms.NumericUpDown();
            this.label5 = new System.Windows.Forms.Label();
            this.m_numHeightFinche = new System.Windows.Forms.NumericUpDown();
            this.label11 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.m_numQuotaRif = new System.Windows.Forms.NumericUpDown();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label13 = new System.Windows.Forms.Label();
            this.m_ckDrawProfSections = new System.Windows.Forms.CheckBox();
            this.m_ckFincheSect = new System.Windows.Forms.CheckBox();
            this.m_ckDrawPicchPlan = new System.Windows.Forms.CheckBox();
            this.label12 = new System.Windows.Forms.Label();
            this.m_ckNumPicchetti = new System.Windows.Forms.CheckBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.m_numHFoglioU = new System.Windows.Forms.NumericUpDown();
            this.label9 = new System.Windows.Forms.Label();
            this.m_numWFoglioU = new System.Windows.Forms.NumericUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this.m_cmbBox = new System.Windows.Forms.ComboBox();
            this.m_ckBox = new System.Windows.Forms.CheckBox();
            this.label10 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_ckCommVertex = new System.Windows.Forms.CheckBox();
            this.label21 = new System.Windows.Forms.Label();
            this.m_ckDrawVerticiPlan = new System.Windows.Forms.CheckBox();
            this.label19 = new System.Windows.Forms.Label();
            this.m_ckProjOnTerrain = new System.Windows.Forms.CheckBox();
            this.m_ckDrawPicchettiProj = new System.Windows.Forms.CheckBox();
            this.label18 = new System.Windows.Forms.Label();
            this.m_numAltPicch = new System.Windows.Forms.NumericUpDown();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.label15 = new System.Windows.Forms.Label();
            this.m_numIntCamp = new System.Windows.Forms.NumericUpDown();
            this.m_ckIntCamp = new System.Windows.Forms.CheckBox();
            this.m_btnVideo = new System.Windows.Forms.Button();
            m_btnOk = new System.Windows.Forms.Button();
            System.Windows.Forms.Button m_btnCancel = new System.Windows.Forms.Button();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numLenghtTitleFinche)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numProgrRif)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumScalaX)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numFontSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumScalaY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numHeightFinche)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numQuotaRif)).BeginInit();
            this.panel2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numHFoglioU)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numWFoglioU)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numAltPicch)).BeginInit();
            this.groupBox4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numIntCamp)).BeginInit();
            this.SuspendLayout();
            // 
            // m_btnOk
            // 
            resources.ApplyResources(m_btnOk, "m_btnOk");
            m_btnOk.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
            m_btnOk.Name = "m_btnOk";
            m_btnOk.UseVisualStyleBackColor = true;
            m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // m_btnCancel
            // 
            resources.ApplyResources(m_btnCancel, "m_btnCancel");
            m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            m_btnCancel.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // m_txtName
            // 
            resources.ApplyResources(this.m_txtName, "m_txtName");
            this.m_txtName.BackColor = System.Drawing.Color.White;
            this.m_txtName.Name = "m_txtName";
            // 
            // m_lblTitolo
            // 
            resources.ApplyResources(this.m_lblTitolo, "m_lblTitolo");
            this.m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
            this.m_lblTitolo.Name = "m_lblTitolo";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // m_txtModTerreno
            // 
            resources.ApplyResources(this.m_txtModTerreno, "m_txtModTerreno");
            this.m_txtModTerreno.BackColor = System.Drawing.Color.White;
            this.m_txtModTerreno.Name = "m_txtModTerreno";
            this.m_txtModTerreno.ReadOnly = true;
            // 
            // m_txtModProj
            // 
            resources.ApplyResources(this.m_txtModProj, "m_txtModProj");
            this.m_txtModProj.BackColor = System.Drawing.Color.White;
            this.m_txtModProj.Name = "m_txtModProj";
            this.m_txtModProj.ReadOnly = true;
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.BackColor = System.Drawing.Color.Transparent;
            this.groupBox2.Controls.Add(this.label20);
            this.groupBox2.Controls.Add(this.label17);
            this.groupBox2.Controls.Add(this.m_linkFinche);
            this.groupBox2.Controls.Add(this.m_ckProfileEnel);
            this.groupBox2.Controls.Add(this.label14);
            this.groupBox2.Controls.Add(this.m_numLenghtTitleFinche);
            this.groupBox2.Controls.Add(this.label16);
            this.groupBox2.Controls.Add(this.m_ckInvertProfile);
            this.groupBox2.Controls.Add(this.m_numProgrRif);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Controls.Add(this.m_NumScalaX);
            this.groupBox2.Controls.Add(this.m_numFontSize);
            this.groupBox2.Controls.Add(this.m_NumScalaY);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.m_numHeightFinche);
            this.groupBox2.Controls.Add(this.label11);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.m_numQuotaRif);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // label20
            // 
            resources.ApplyResources(this.label20, "label20");
            this.label20.Name = "label20";
            // 
            // label17
            // 
            resources.ApplyResources(this.label17, "label17");
            this.label17.BackColor = System.Drawing.Color.Transparent;
            this.label17.ForeColor = System.Drawing.Color.Black;
            this.label17.Name = "label17";
            // 
            // m_linkFinche
            // 
            resources.ApplyResources(this.m_linkFinche, "m_linkFinche");
            this.m_linkFinche.DisabledLinkColor = System.Drawing.Color.FromArgb(39, 91, 177);
            this.m_linkFinche.LinkColor = System.Drawing.Color.FromArgb(39, 91, 177);
            this.m_linkFinche.Name = "m_linkFinche";
            this.m_linkFinche.TabStop = true;
            this.m_linkFinche.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_linkFinche_LinkClicked);
            // 
            // m_ckProfileEnel
            // 
            resources.ApplyResources(this.m_ckProfileEnel, "m_ckProfileEnel");
            this.m_ckProfileEnel.Name = "m_ckProfileEnel";
            this.m_ckProfileEnel.UseVisualStyleBackColor = true;
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.Name = "label14";
            // 
            // m_numLenghtTitleFinche
            // 
            this.m_numLenghtTitleFinche.DecimalPlaces = 2;
            this.m_numLenghtTitleFinche.Increment = new decimal(new int[] { 500, 0, 0, 0 });
            resources.ApplyResources(this.m_numLenghtTitleFinche, "m_numLenghtTitleFinche");
            this.m_numLenghtTitleFinche.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.m_numLenghtTitleFinche.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.m_numLenghtTitleFinche.Name = "m_numLenghtTitleFinche";
            this.m_numLenghtTitleFinche.Value = new decimal(new int[] { 25, 0, 0, 0 });
            // 
            // label16
            // 
            resources.ApplyResources(this.label16, "label16");
            this.label16.BackColor = System.Drawing.Color.Transparent;
            this.label16.ForeColor = System.Drawing.Color.Black;
            this.label16.Name = "label16";
            // 
            // m_ckInvertProfile
            // 
            resources.ApplyResources(this.m_ckInvertProfile, "m_ckInvertProfile");
            this.m_ckInvertProfile.Name = "m_ckInvertProfile";
            this.m_ckInvertProfile.UseVisualStyleBackColor = true;
            // 
            // m_numProgrRif
            // 
            this.m_numProgrRif.DecimalPlaces = 2;
            resources.ApplyResources(this.m_numProgrRif, "m_numProgrRif");
            this.m_numProgrRif.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.m_numProgrRif.Minimum = new decimal(new int[] { 100000, 0, 0, -2147483648 });
            this.m_numProgrRif.Name = "m_numProgrRif";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // m_NumScalaX
            // 
            this.m_NumScalaX.Increment = new decimal(new int[] { 500, 0, 0, 0 });
            resources.ApplyResources(this.m_NumScalaX, "m_NumScalaX");
            this.m_NumScalaX.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.m_NumScalaX.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.m_NumScalaX.Name = "m_NumScalaX";
            this.m_NumScalaX.Value = new decimal(new int[] { 1000, 0, 0, 0 });
            // 
            // m_numFontSize
            // 
            this.m_numFontSize.DecimalPlaces = 1;
            this.m_numFontSize.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            resources.ApplyResources(this.m_numFontSize, "m_numFontSize");
            this.m_numFontSize.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
            this.m_numFontSize.Name = "m_numFontSize";
            this.m_numFontSize.Value = new decimal(new int[] { 14, 0, 0, 65536 });
            // 
            // m_NumScalaY
            // 
            this.m_NumScalaY.Increment = new decimal(new int[] { 500, 0, 0, 0 });
            resources.ApplyResources(this.m_NumScalaY, "m_NumScalaY");
            this.m_NumScalaY.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.m_NumScalaY.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.m_NumScalaY.Name = "m_NumScalaY";
            this.m_NumScalaY.Value = new decimal(new int[] { 1000, 0, 0, 0 });
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.ForeColor = System.Drawing.Color.Black;
            this.label5.Name = "label5";
            // 
            // m_numHeightFinche
            // 
            this.m_numHeightFinche.DecimalPlaces = 2;
            this.m_numHeightFinche.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            resources.ApplyResources(this.m_numHeightFinche, "m_numHeightFinche");
            this.m_numHeightFinche.Maximum = new decimal(new int[] { 40, 0, 0, 0 });
            this.m_numHeightFinche.Minimum = new decimal(new int[] { 5, 0, 0, 0 });
            this.m_numHeightFinche.Name = "m_numHeightFinche";
            this.m_numHeightFinche.Value = new decimal(new int[] { 125, 0, 0, 65536 });
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.BackColor = System.Drawing.Color.Transparent;
            this.label11.ForeColor = System.Drawing.Color.Black;
            this.label11.Name = "label11";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Name = "label2";
            // 
            // m_numQuotaRif
            // 
            this.m_numQuotaRif.DecimalPlaces = 2;
            resources.ApplyResources(this.m_numQuotaRif, "m_numQuotaRif");
            this.m_numQuotaRif.Maximum = new decimal(new int[] { 200000, 0, 0, 0 });
            this.m_numQuotaRif.Minimum = new decimal(new int[] { 20000, 0, 0, -2147483648 });
            this.m_numQuotaRif.Name = "m_numQuotaRif";
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.BackColor = System.Drawing.Color.FromArgb(235, 235, 235);
            this.panel2.Controls.Add(this.label13);
            this.panel2.Controls.Add(this.m_ckDrawProfSections);
            this.panel2.Controls.Add(this.m_ckFincheSect);
            this.panel2.Name = "panel2";
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.BackColor = System.Drawing.Color.Transparent;
            this.label13.ForeColor = System.Drawing.Color.Black;
            this.label13.Name = "label13";
            // 
            // m_ckDrawProfSections
            // 
            resources.ApplyResources(this.m_ckDrawProfSections, "m_ckDrawProfSections");
            this.m_ckDrawProfSections.Name = "m_ckDrawProfSections";
            this.m_ckDrawProfSections.UseVisualStyleBackColor = true;
            this.m_ckDrawProfSections.CheckedChanged += new System.EventHandler(this.m_ckDrawProfSections_CheckedChanged);
            // 
            // m_ckFincheSect
            // 
            resources.ApplyResources(this.m_ckFincheSect, "m_ckFincheSect");
            this.m_ckFincheSect.Name = "m_ckFincheSect";
            this.m_ckFincheSect.UseVisualStyleBackColor = true;
            // 
            // m_ckDrawPicchPlan
            // 
            resources.ApplyResources(this.m_ckDrawPicchPlan, "m_ckDrawPicchPlan");
            this.m_ckDrawPicchPlan.BackColor = System.Drawing.Color.Transparent;
            this.m_ckDrawPicchPlan.Name = "m_ckDrawPicchPlan";
            this.m_ckDrawPicchPlan.UseVisualStyleBackColor = false;
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.BackColor = System.Drawing.Color.Transparent;
            this.label12.ForeColor = System.Drawing.Color.Black;
            this.label12.Name = "label12";
            // 
            // m_ckNumPicchetti
            // 
            resources.ApplyResources(this.m_ckNumPicchetti, "m_ckNumPicchetti");
            this.m_ckNumPicchetti.Name = "m_ckNumPicchetti";
            this.m_ckNumPicchetti.UseVisualStyleBackColor = true;
            // 
            // groupBox3
            // 
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Controls.Add(this.m_numHFoglioU);
            this.groupBox3.Controls.Add(this.label9);
            this.groupBox3.Controls.Add(this.m_numWFoglioU);
            this.groupBox3.Controls.Add(this.label4);
            this.groupBox3.Controls.Add(this.m_cmbBox);
            this.groupBox3.Controls.Add(this.m_ckBox);
            this.groupBox3.Controls.Add(this.label10);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // m_numHFoglioU
            // 
            this.m_numHFoglioU.DecimalPlaces = 2;
            resources.ApplyResources(this.m_numHFoglioU, "m_numHFoglioU");
            this.m_numHFoglioU.Increment = new decimal(new int[] { 1, 0, 0, 131072 });
            this.m_numHFoglioU.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.m_numHFoglioU.Name = "m_numHFoglioU";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // m_numWFoglioU
            // 
            this.m_numWFoglioU.DecimalPlaces = 2;
            resources.ApplyResources(this.m_numWFoglioU, "m_numWFoglioU");
            this.m_numWFoglioU.Increment = new decimal(new int[] { 1, 0, 0, 131072 });
            this.m_numWFoglioU.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.m_numWFoglioU.Name = "m_numWFoglioU";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // m_cmbBox
            // 
            this.m_cmbBox.DisplayMember = "0";
            this.m_cmbBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.m_cmbBox, "m_cmbBox");
            this.m_cmbBox.FormattingEnabled = true;
            this.m_cmbBox.Items.AddRange(new object[] {
            resources.GetString("m_cmbBox.Items"),
            resources.GetString("m_cmbBox.Items1"),
            resources.GetString("m_cmbBox.Items2"),
            resources.GetString("m_cmbBox.Items3"),
            resources.GetString("m_cmbBox.Items4"),
            resources.GetString("m_cmbBox.Items5")});
            this.m_cmbBox.Name = "m_cmbBox";
            this.m_cmbBox.SelectedIndexChanged += new System.EventHandler(this.m_cmbBox_SelectedIndexChanged);
            // 
            // m_ckBox
            // 
            resources.ApplyResources(this.m_ckBox, "m_ckBox");
            this.m_ckBox.Name = "m_ckBox";
            this.m_ckBox.UseVisualStyleBackColor = true;
            this.m_ckBox.CheckedChanged += new System.EventHandler(this.m_ckBox_CheckedChanged);
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.BackColor = System.Drawing.Color.Transparent;
            this.label10.Name = "label10";
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.BackColor = System.Drawing.Color.Transparent;
            this.groupBox1.Controls.Add(this.m_ckCommVertex);
            this.groupBox1.Controls.Add(this.label21);
            this.groupBox1.Controls.Add(this.m_ckDrawVerticiPlan);
            this.groupBox1.Controls.Add(this.label19);
            this.groupBox1.Controls.Add(this.m_ckProjOnTerrain);
            this.groupBox1.Controls.Add(this.m_ckDrawPicchettiProj);
            this.groupBox1.Controls.Add(this.label18);
            this.groupBox1.Controls.Add(this.m_numAltPicch);
            this.groupBox1.Controls.Add(this.label12);
            this.groupBox1.Controls.Add(this.m_ckDrawPicchPlan);
            this.groupBox1.Controls.Add(this.m_ckNumPicchetti);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // m_ckCommVertex
            // 
            resources.ApplyResources(this.m_ckCommVertex, "m_ckCommVertex");
            this.m_ckCommVertex.Name = "m_ckCommVertex";
            this.m_ckCommVertex.TabStop = false;
            this.m_ckCommVertex.UseVisualStyleBackColor = true;
            // 
            // label21
            // 
            resources.ApplyResources(this.label21, "label21");
            this.label21.BackColor = System.Drawing.Color.Transparent;
            this.label21.ForeColor = System.Drawing.Color.Black;
            this.label21.Name = "label21";
            // 
            // m_ckDrawVerticiPlan
            // 
            resources.ApplyResources(this.m_ckDrawVerticiPlan, "m_ckDrawVerticiPlan");
            this.m_ckDrawVerticiPlan.Name = "m_ckDrawVerticiPlan";
            this.m_ckDrawVerticiPlan.UseVisualStyleBackColor = true;
            this.m_ckDrawVerticiPlan.CheckedChanged += new System.EventHandler(this.m_ckDrawVerticiPlan_CheckedChanged);
            // 
            // label19
            // 
            resources.ApplyResources(this.label19, "label19");
            this.label19.BackColor = System.Drawing.Color.Transparent;
            this.label19.ForeColor = System.Drawing.Color.Black;
            this.label19.Name = "label19";
            // 
            // m_ckProjOnTerrain
            // 
            resources.ApplyResources(this.m_ckProjOnTerrain, "m_ckProjOnTerrain");
            this.m_ckProjOnTerrain.Name = "m_ckProjOnTerrain";
            this.m_ckProjOnTerrain.TabStop = false;
            this.m_ckProjOnTerrain.UseVisualStyleBackColor = true;
            // 
            // m_ckDrawPicchettiProj
            // 
            resources.ApplyResources(this.m_ckDrawPicchettiProj, "m_ckDrawPicchettiProj");
            this.m_ckDrawPicchettiProj.Name = "m_ckDrawPicchettiProj";
            this.m_ckDrawPicchettiProj.UseVisualStyleBackColor = true;
            // 
            // label18
            // 
            resources.ApplyResources(this.label18, "label18");
            this.label18.BackColor = System.Drawing.Color.Transparent;
            this.label18.ForeColor = System.Drawing.Color.Black;
            this.label18.Name = "label18";
            // 
            // m_numAltPicch
            // 
            this.m_numAltPicch.DecimalPlaces = 1;
            this.m_numAltPicch.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            resources.ApplyResources(this.m_numAltPicch, "m_numAltPicch");
            this.m_numAltPicch.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
            this.m_numAltPicch.Name = "m_numAltPicch";
            this.m_numAltPicch.Value = new decimal(new int[] { 7, 0, 0, 65536 });
            // 
            // groupBox4
            // 
            resources.ApplyResources(this.groupBox4, "groupBox4");
            this.groupBox4.Controls.Add(this.label15);
            this.groupBox4.Controls.Add(this.m_numIntCamp);
            this.groupBox4.Controls.Add(this.m_ckIntCamp);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.TabStop = false;
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            this.label15.BackColor = System.Drawing.Color.Transparent;
            this.label15.ForeColor = System.Drawing.Color.Black;
            this.label15.Name = "label15";
            // 
            // m_numIntCamp
            // 
            this.m_numIntCamp.DecimalPlaces = 2;
            this.m_numIntCamp.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            resources.ApplyResources(this.m_numIntCamp, "m_numIntCamp");
            this.m_numIntCamp.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.m_numIntCamp.Minimum = new decimal(new int[] { 1, 0, 0, 65536 });
            this.m_numIntCamp.Name = "m_numIntCamp";
            this.m_numIntCamp.Value = new decimal(new int[] { 20, 0, 0, 0 });
            // 
            // m_ckIntCamp
            // 
            resources.ApplyResources(this.m_ckIntCamp, "m_ckIntCamp");
            this.m_ckIntCamp.Name = "m_ckIntCamp";
            this.m_ckIntCamp.UseVisualStyleBackColor = true;
            this.m_ckIntCamp.CheckedChanged += new System.EventHandler(this.m_ckIntCamp_CheckedChanged);
            // 
            // m_btnVideo
            // 
            this.m_btnVideo.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.m_btnVideo, "m_btnVideo");
            this.m_btnVideo.Name = "m_btnVideo";
            this.m_btnVideo.Tag = "";
            this.m_btnVideo.UseVisualStyleBackColor = true;
            this.m_btnVideo.Click += new System.EventHandler(this.m_btnVideo_Click);
            this.m_btnVideo.Image = AnpCustomResource.imgVideoHelp;
            // 
            // AnpSectionsModelProjDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = m_btnCancel;
            this.Controls.Add(this.m_btnVideo);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.m_txtModProj);
            this.Controls.Add(this.m_txtModTerreno);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label8);
            this.Controls.Add(m_btnOk);
            this.Controls.Add(m_btnCancel);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_txtName);
            this.Controls.Add(this.m_lblTitolo);
            this.Name = "AnpSectionsModelProjDlg";
            this.Load += new System.EventHandler(this.AnpProfileProprDlg_Load);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numLenghtTitleFinche)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numProgrRif)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumScalaX)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numFontSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumScalaY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numHeightFinche)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numQuotaRif)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numHFoglioU)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numWFoglioU)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numAltPicch)).EndInit();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numIntCamp)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
