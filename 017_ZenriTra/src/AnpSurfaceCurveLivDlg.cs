/*
 * Drives a WinForms dialog that collects contour-line and isoband settings and passes them to
 * AnpTerrainMng to draw contours in the drawing, either for one surface or for a whole terrain
 * model picked in a combo box. The constructor used picks the mode: the surface constructor keeps
 * the caller's AnpSurface, while the layer-list constructor sets m_bIsTotal. On Load the controls
 * are filled from m_cSurface, the model list is loaded, and DoCalcMinMax fills the level range,
 * areas and relief and caches the model's minimum and maximum. OK runs
 * DoCurveDiLivelloTransaction, which in one transaction builds the contours, stores settings as
 * XData, optionally turns extracted points into a point group, and draws a legend for isobands,
 * rolling back on any exception. DoCurveDiLivello, CreatePointGroup and SaveData follow the same
 * path without a transaction.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Geometry;
using System.Drawing;
using System.Windows.Forms;
using ZenriTra.Class;
using ZenriTra.Properties;

namespace ZenriTra
{
    public class AnpSurfaceCurveLivDlg : Form
    {
        /// <summary>
        /// Holds the flag passed to the surface constructor; it stays false when the dialog is
        /// built from a layer list.
        /// </summary>
        bool m_bIsNew = false;
        /// <summary>
        /// True only when the dialog was built from a layer list. It makes Load show the model
        /// combo and hide the surface name, and it selects which contour-builder overload the
        /// generation methods call.
        /// </summary>
        bool m_bIsTotal = false;
        /// <summary>
        /// Layers the contours are built from. The layer-list constructor sets it, but the
        /// generation paths replace it before use: whole-model mode reloads it from the selected
        /// model, single-surface mode sets it to the surface layer alone, and ModelLayerTurnoff
        /// reloads it again.
        /// </summary>
        private List<String> m_csLayers = null;
        /// <summary>
        /// Models read from the database by LoadModels; the combo holds the same AnpModel
        /// instances, and the combo's SelectedItem is read wherever a model is needed.
        /// </summary>
        private List<AnpModel> m_cModelsList = null;
        /// <summary>
        /// Starts as a fresh AnpSurface, so the layer-list constructor still gives Load default
        /// settings to read. The surface constructor replaces it with the caller's instance, and
        /// the colour links, the 2D options and ModelHandle are written straight into it.
        /// </summary>
        private AnpSurface m_cSurface = new AnpSurface();
        /// <summary>
        /// Filled by DoCalcMinMax from the model faces. DoCurveDiLivelloTransaction uses it as the
        /// default upper bound and as the ceiling that a user maximum is clamped to.
        /// </summary>
        private double m_dModelQuotaMax; // effective model Max Quota
        /// <summary>
        /// Set by DoCalcMinMax to the face minimum after flooring it to a multiple of 10. It serves
        /// as the default lower bound and as the floor that a user minimum is raised to.
        /// </summary>
        private double m_dModelQuotaMin; // effective model Min Quota

        /// <summary>
        /// Container for designer components such as the tooltip; Dispose releases it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label m_lblName;
        private System.Windows.Forms.TextBox m_txtName;
        private System.Windows.Forms.Label m_lblTitolo;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.NumericUpDown m_NumNodi;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.NumericUpDown m_NumIntFond;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.NumericUpDown m_NumIntInt;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.PictureBox m_btnColorFond;
        private System.Windows.Forms.LinkLabel m_LinkColorFond;
        private System.Windows.Forms.Label m_LblColorProj;
        private System.Windows.Forms.PictureBox m_btnColorInt;
        private System.Windows.Forms.LinkLabel m_LinkColorInt;
        private System.Windows.Forms.ColorDialog m_ColorDlg;
        private System.Windows.Forms.NumericUpDown m_NumIntText;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox m_txtLayerCurve;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.NumericUpDown m_NumHeightText;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.CheckBox m_ckExtreme;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.NumericUpDown m_NumScaleText;
        private System.Windows.Forms.ComboBox m_cmbModelli;
        private System.Windows.Forms.Label m_lblModelli;
        private System.Windows.Forms.Button m_btnModelNew;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.NumericUpDown m_numArrot;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button m_btnVideo;
        private System.Windows.Forms.NumericUpDown m_numCifreDec;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.GroupBox m_cGroupBoxPresent;
        private System.Windows.Forms.CheckBox m_ckCurve2D;
        private System.Windows.Forms.NumericUpDown m_QuotaCurve2D;
        private System.Windows.Forms.Button m_cCalcBoundingBox;
        private System.Windows.Forms.Label m_lblExtend;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.NumericUpDown m_NumCurve;
        private System.Windows.Forms.Button m_cSetNumCurve;
        private System.Windows.Forms.NumericUpDown m_cLevMIN;
        private System.Windows.Forms.NumericUpDown m_cLevMAX;
        private System.Windows.Forms.CheckBox m_cLevEnable;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.TextBox m_txtArea3d;
        private System.Windows.Forms.TextBox m_txtArea;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.TextBox m_txtDisl;
        private System.Windows.Forms.Button m_btnCalcQuotaMin;
        private System.Windows.Forms.CheckBox m_chkIsoBande;
        private System.Windows.Forms.Label m_lblStartColor;
        private System.Windows.Forms.PictureBox m_cpEndColor;
        private System.Windows.Forms.PictureBox m_cpMidColor;
        private System.Windows.Forms.PictureBox m_cpStartColor;
        private System.Windows.Forms.Label m_lblMidcolor;
        private System.Windows.Forms.Label m_lblEndColor;
        private System.Windows.Forms.CheckBox m_chck3D;
        private System.Windows.Forms.TextBox m_txtUnitBand;
        private System.Windows.Forms.Label m_lblBandUnit;
        private System.Windows.Forms.CheckBox m_chkExtractPoint;
        private System.Windows.Forms.NumericUpDown m_cOffsetIsobanda;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label17;

        /// <summary>
        /// Single-surface mode. m_bIsTotal stays false, so Load hides the model combo and shows the
        /// surface name. The surface is kept by reference, so colour choices and 2D settings made
        /// in the dialog change the caller's object.
        /// </summary>
        public AnpSurfaceCurveLivDlg(AnpSurface cSurface, bool bIsNew)
        {
            InitializeComponent();
            this.m_cSurface = cSurface;
            m_bIsNew = bIsNew;

        }

        /// <summary>
        /// Whole-model mode. m_cSurface keeps its default instance, so Load fills the controls with
        /// default surface values. The layer list given here is replaced by the layers of the model
        /// chosen in the combo before generation.
        /// </summary>
        public AnpSurfaceCurveLivDlg(List<String> csLayers)
        {
            InitializeComponent();
            this.m_bIsTotal = true;
            this.m_csLayers = csLayers;
        }

        // --------------------------------------------------------------------
        private void LoadModels(string csModelName)
        {
            // Refills the model combo from the database and chooses a selection. A surface tied to
            // a model (non-zero ModelHandle) selects the entry with that model's name. Otherwise
            // an empty name selects the first entry, and a given name selects the entry with that
            // name, such as the name returned after creating a model. If loading fails the combo
            // is left untouched.
            if (Program.AnpDocument.Database.LoadModelsFromDb(out m_cModelsList))
            {
                // DisplayMember makes the combo list each AnpModel by its Name property instead of
                // its ToString text.
                m_cmbModelli.DisplayMember = "Name";
                // Clearing the items also resets SelectedIndex to -1, so a run that finds no match
                // leaves nothing selected.
                m_cmbModelli.Items.Clear();
                foreach (AnpModel cItem in m_cModelsList)
                {
                    m_cmbModelli.Items.Add(cItem);
                }

                // A stored ModelHandle takes precedence over any name passed in, so after creating
                // a new model a surface bound to a model keeps its own model selected.
                if (m_cSurface.ModelHandle != 0)
                {
                    AnpModel cModel;
                    Program.AnpDocument.Database.GetModel(m_cSurface.ModelHandle, out cModel);
                    // Entries are matched by name rather than by reference, so the entry is found
                    // even though GetModel fills a separate variable. Because the loop has no
                    // break, the last entry with a duplicate name wins.
                    foreach (AnpModel cItem in m_cmbModelli.Items)
                        if (cItem.Name == cModel.Name)
                            m_cmbModelli.SelectedItem = cItem;
                }
                else
                {
                    // Returning early keeps the first entry when no name was asked for. With an
                    // empty list no entry is selected, and later handlers then report that no
                    // model is selected.
                    if (String.IsNullOrEmpty(csModelName) && m_cModelsList.Count > 0)
                    {
                        m_cmbModelli.SelectedIndex = 0;
                        return;
                    }

                    // If no entry has the requested name, the selection stays at -1 from the Clear
                    // above.
                    foreach (AnpModel cItem in m_cmbModelli.Items)
                        if (cItem.Name == csModelName)
                            m_cmbModelli.SelectedItem = cItem;
                }


            }
        }

        // --------------------------------------------------------------------
        private void AnpSurfaceCurveLivDlg_Load(object sender, EventArgs e)
        {
            // Copies the stored surface settings into the controls. Assigning NumericUpDown.Value
            // throws ArgumentOutOfRangeException when the value is outside the control's Minimum
            // and Maximum; for example, an IntervalloInt of 0 is below the 0.001 minimum set in
            // the designer.
            m_txtName.Text = m_cSurface.Name;
            // Setting Checked to true here fires m_ckCurve2D_CheckedChanged during Load, before
            // LoadModels has filled the combo.
            m_ckCurve2D.Checked = m_cSurface.Curve2D;
            m_QuotaCurve2D.Value = (decimal)m_cSurface.Curve2DLevel;

            m_NumIntInt.Value = (decimal)m_cSurface.IntervalloInt;
            m_NumIntFond.Value = (decimal)m_cSurface.IntervalloFond;
            m_NumNodi.Value = (decimal)m_cSurface.Nodi;
            // Arrot is kept as a fraction and shown as a percentage. A stored 0.2 shows as 20, and
            // the generation methods divide by 100 to get it back.
            m_numArrot.Value = (decimal)m_cSurface.Arrot * 100;   
            // The swatches display the stored ACI indexes as RGB through AnpUtil.GetColor, while
            // the indexes themselves stay on m_cSurface.
            m_btnColorFond.BackColor = AnpUtil.GetColor(m_cSurface.ColorFond);
            m_btnColorInt.BackColor = AnpUtil.GetColor(m_cSurface.ColorInt);
            m_NumIntText.Value = (decimal)m_cSurface.IntervalloTesti;

            m_numCifreDec.Value = (decimal)m_cSurface.NumCifreQuoteCurve;

            // The curve layer name is derived from the surface name in upper case: prefix P and
            // surface name "dtm" give P_DTM_CNT. The designer makes this box read-only, so in
            // single-surface mode the derived name is the one used.
            m_txtLayerCurve.Text = AnpCommon.LayerSuperfici + "_" + m_txtName.Text.ToUpper() + "_CNT";
            m_ckExtreme.Checked = m_cSurface.IsExtremeText;

            // ScaleTesti is stored divided by 1000. A stored 1.0 shows as 1000, which is also the
            // designer default, and generation divides by 1000 again.
            m_NumScaleText.Value = (decimal)m_cSurface.ScaleTesti * 1000;

            // The combo is filled in both modes, even when it is hidden, because DoCalcMinMax at
            // the end of Load and the legend code read its selection.
            LoadModels("");

            // Whole-model mode makes the layer name editable and writes the generic contours text
            // into both the name and the layer box, replacing the name derived above.
            if (this.m_bIsTotal)
            {
                m_txtLayerCurve.ReadOnly = false;
                m_txtName.Text = Properties.AnpCustomResource.msgContours;
                m_txtLayerCurve.Text = Properties.AnpCustomResource.msgContours;
                
                m_lblModelli.Visible = true;
                m_cmbModelli.Visible = true;
                m_btnModelNew.Visible = true;

                m_lblName.Visible = false;
                m_txtName.Visible = false;

            }
            else
            {
                m_lblModelli.Visible = false;
                m_cmbModelli.Visible = false;
                m_btnModelNew.Visible = false;
                m_lblName.Visible = true;
                m_txtName.Visible = true;
            }

            // These values replace the designer's start, middle and end band colours each time the
            // dialog loads, so earlier picks are not kept between openings.
            m_cpStartColor.BackColor = Color.FromArgb(255, 51, 0, 134);
            m_cpMidColor.BackColor = Color.FromArgb(255, 213, 45, 111);
            m_cpEndColor.BackColor = Color.FromArgb(255, 251, 248, 140);

            m_lblStartColor.Text = AnpCustomResource.lblStartColor;
            m_lblMidcolor.Text = AnpCustomResource.lblMidColor;
            m_lblEndColor.Text = AnpCustomResource.lblEndcolor;
            m_lblBandUnit.Text = AnpCustomResource.lblBandUnit;
            // The band unit comes from user settings and is saved back on OK. An empty unit makes
            // IsoBandDrawLegend skip the legend.
            m_txtUnitBand.Text = Settings.Default.g_csUnitIsoband;

            m_chkExtractPoint.Text = AnpCustomResource.lblExtractPointLevelCurve;

            // Fills the level range, areas and relief from the selected model and caches its min
            // and max. With nothing selected it only shows a warning, and both cached values stay
            // 0.
            this.DoCalcMinMax();
        }

        // --------------------------------------------------------------------
        private void DoCurveDiLivello()
        {
            // Draws contours without a transaction. It reads the settings, builds a CtxContourLine
            // and calls the builder overload for the current mode; in single-surface mode it also
            // groups the result and saves the settings through SaveData. Point extraction, a
            // palette rebuild and, for isobands, hiding the model and drawing the legend come
            // after.
            double dInterfond = (double)m_NumIntFond.Value;
            double dIntercurv = (double)m_NumIntInt.Value;
            double dNodi = (double)m_NumNodi.Value;
            // Converts the percentage shown back to the stored fraction: 20 becomes 0.2.
            double dArrot = (double)m_numArrot.Value / 100.0;

            // The colours are read from m_cSurface, not from the swatches, because the colour link
            // handlers store ACI indexes there and the swatches hold only display colours.
            short nColorINT = m_cSurface.ColorInt;
            short nColorFOND = m_cSurface.ColorFond;

            double dIntTesti = (double)m_NumIntText.Value; 
            string csLayerCurve = m_txtLayerCurve.Text;
            bool IsExtremeText = m_ckExtreme.Checked;

            double dHeightText = (double)m_NumHeightText.Value;
            // Text resolution is height times scale/1000. Height 1 at scale 1000 gives 1.0; height
            // 2.5 at scale 500 gives 1.25.
            double dScaleText = (double)m_NumScaleText.Value / 1000;
            double dTextResolution = dHeightText * dScaleText; //1:3000 (38=1,25 metri)
            int nCifre = (int)m_numCifreDec.Value;

            bool bIn2DRappr = m_ckCurve2D.Checked;
            double dIn2DRapprLev = (double)m_QuotaCurve2D.Value;

            // The 2D choice is written to the surface before generation, so it stays on the
            // surface even when the builder then fails.
            m_cSurface.Curve2D = bIn2DRappr;
            m_cSurface.Curve2DLevel = dIn2DRapprLev;

            AnpTerrainMng cSurface = new AnpTerrainMng();

            // list of entities
            List<AcadEntity> cEntitiesList = new List<AcadEntity>();

            // calculate value max and min contour line
            double dLivMax = 0, dLivMin = 0;
            // If the range is not enabled, both bounds stay 0 and are passed that way. If it is
            // enabled, reversed entries are swapped: min 300 and max 120 become 120..300.
            if(m_cLevEnable.Checked)
            {
                dLivMax = (double)m_cLevMAX.Value;
                dLivMin = (double)m_cLevMIN.Value;
                if (dLivMax < dLivMin)
                {
                    double dSwap = dLivMax;
                    dLivMax = dLivMin;
                    dLivMin = dSwap;
                }

            }           

            // The context carries the isoband flags, band colours, intervals and level range to
            // the builder. The same object is read again for point extraction
            // (LayerPointExtracted) and for the legend (Levels, colours, HDecTextLegen).
            CtxContourLine ctx = new CtxContourLine();
            ctx.IsoBand = m_chkIsoBande.Checked;
            ctx.Band3D = m_chck3D.Checked;
            ctx.StartColor = m_cpStartColor.BackColor;
            ctx.MidColor = m_cpMidColor.BackColor;
            ctx.EndColor = m_cpEndColor.BackColor;
            ctx.IntercurveInt = dIntercurv;
            ctx.IntercurveFond = dInterfond;
            ctx.ExtractCurvePoint = m_chkExtractPoint.Checked;
            ctx.Offset = Convert.ToDouble(m_cOffsetIsobanda.Value);
            ctx.OffsetOverride = ctx.Offset;
            ctx.HDecTextLegen = nCifre;
            ctx.QuoteMax = dLivMax;
            ctx.QuoteMin = dLivMin;

            // solo per i modelli terreno
            if (m_bIsTotal)
            {
                // Whole-model mode needs a chosen model; without one the user is told and nothing
                // is drawn.
                if (m_cmbModelli.SelectedIndex == -1)
                {
                    System.Windows.Forms.MessageBox.Show(AnpCustomResource.msgErrorModelSel);
                    return;
                }

                // creo la curva di livello per tutti i layer indicati
                AnpModelMng.GetLayersFromModel(m_cmbModelli.SelectedItem as AnpModel, out m_csLayers);

                // Extracted points go to a layer named after the model with the suffix
                // _CURVE_POINTS. The layer is created and then passed to Clear before the context
                // is pointed at it.
                string csLayerPoiExtracted = (m_cmbModelli.SelectedItem as AnpModel).Name + "_CURVE_POINTS";

                ObjectId cPointsExtractedId;
                AnpLayerMng.Create(csLayerPoiExtracted, out cPointsExtractedId);
                AnpLayerMng.Clear(csLayerPoiExtracted, false);

                ctx.LayerPointExtracted = csLayerPoiExtracted;

                // If the builder returns false, the cursor is reset and the method returns, so no
                // grouping, extraction, palette rebuild or legend follows.
                if (!cSurface.CreateSurfaceCurveLivello(ctx, dLivMin, dLivMax,
                                          this.m_csLayers as List<String>, csLayerCurve,
                                          dInterfond, dIntercurv,
                                          nColorFOND, nColorINT,
                                          dNodi, dArrot,
                                          dIntTesti, IsExtremeText,
                                          dTextResolution, nCifre,
                                          bIn2DRappr, dIn2DRapprLev,
                                    ref cEntitiesList))
                {
                    this.Cursor = Cursors.Arrow;
                    return;
                }

            }

            // solo per le singole superfici  
            else
            {

                // In single-surface mode the points layer takes its name from the surface layer
                // instead of a model.
                string csLayerPoiExtracted = m_cSurface.LayerName + "_CURVE_POINTS";

                ObjectId cPointsExtractedId;
                AnpLayerMng.Create(csLayerPoiExtracted, out cPointsExtractedId);
                AnpLayerMng.Clear(csLayerPoiExtracted, false);

                ctx.LayerPointExtracted = csLayerPoiExtracted;

                // This overload takes the surface layer name and the surface's CurveLivGroupId
                // instead of a layer list.
                if (!cSurface.CreateSurfaceCurveLivello(ctx, dLivMin, dLivMax,
                                          m_cSurface.LayerName, csLayerCurve,
                                          m_cSurface.CurveLivGroupId,
                                          dInterfond, dIntercurv,
                                          nColorFOND, nColorINT,
                                          dNodi, dArrot,
                                          dIntTesti, IsExtremeText,
                                          dTextResolution, nCifre,
                                          bIn2DRappr, dIn2DRapprLev,
                                    ref cEntitiesList))
                {
                    this.Cursor = Cursors.Arrow;
                    return;
                }

                // save in xData
                SaveData(cEntitiesList, csLayerCurve, dInterfond, dIntercurv, nColorFOND, nColorINT, dNodi, dArrot, dIntTesti,
                    dHeightText, dScaleText, nCifre);

            }

            // if required extract points from contour line
            if (ctx.ExtractCurvePoint)
            {
                // Point extraction runs after the contours exist, because it reads what the
                // builder wrote to LayerPointExtracted.
                this.CreatePointGroup(ctx);
            }

            // recreate the palette
            Program.MainPalette.InitializeControl();

            this.Cursor = Cursors.Arrow;

            // after create isoband, let's create a legend
            // dipende pero dal piano XY dove mi trovo
            if (ctx.IsoBand)
            {
                // The layers of the model selected in the combo are hidden before the legend is
                // drawn. This reads the combo in both modes, including single-surface mode, where
                // the combo is hidden.
                this.ModelLayerTurnoff();
                if (this.IsoBandDrawLegend(ctx)!= AnpCommon.Status.Ok)
                {
                    MessageBox.Show("Error on draw legend");
                    return;
                }

            }

        }


        /// <summary>
        /// Transactional generation, called from OK. All drawing runs between StartTransaction and
        /// StopTransaction. Any exception, including the ones thrown here when the builder returns
        /// false, leads to RollbackTransaction. The finally block always stops the transaction,
        /// rebuilds the palette and closes the progress bar. Early returns (no model selected,
        /// legend failure) skip the rollback but still go through finally.
        /// </summary>
        private void DoCurveDiLivelloTransaction()
        {
            try
            {
                AnpTransactionMng.StartTransaction();

                double dInterfond = (double)m_NumIntFond.Value;
                double dIntercurv = (double)m_NumIntInt.Value;
                double dNodi = (double)m_NumNodi.Value;
                double dArrot = (double)m_numArrot.Value / 100.0;

                short nColorINT = m_cSurface.ColorInt;
                short nColorFOND = m_cSurface.ColorFond;

                double dIntTesti = (double)m_NumIntText.Value;
                string csLayerCurve = m_txtLayerCurve.Text;
                bool IsExtremeText = m_ckExtreme.Checked;
                double dHeightText = (double)m_NumHeightText.Value;
                double dScaleText = (double)m_NumScaleText.Value / 1000;
                double dTextResolution = dHeightText * dScaleText;
                int nCifre = (int)m_numCifreDec.Value;

                bool bIn2DRappr = m_ckCurve2D.Checked;
                double dIn2DRapprLev = (double)m_QuotaCurve2D.Value;

                m_cSurface.Curve2D = bIn2DRappr;
                m_cSurface.Curve2DLevel = dIn2DRapprLev;

                AnpTerrainMng cSurface = new AnpTerrainMng();

                // entitities to publish
                List<ObjectId> cEntitiesList = new List<ObjectId>();
                List<Entity> cTransEntities = new List<Entity>();

                // calculate value max and min contour line
                double dLivMax = this.m_dModelQuotaMax;
                double dLivMin = this.m_dModelQuotaMin;
                if (m_cLevEnable.Checked)
                {
                    dLivMax = (double)m_cLevMAX.Value;
                    dLivMin = (double)m_cLevMIN.Value;
                    if (dLivMax < dLivMin)
                    {
                        double dSwap = dLivMax;
                        dLivMax = dLivMin;
                        dLivMin = dSwap;
                    }
                    // A user minimum below the model minimum is raised by whole intervals until it
                    // reaches the model: model min 100, user min 93 and interval 5 give ceil(7/5)
                    // = 2 steps, so the minimum becomes 103 and stays on the user's grid.
                    if (dLivMin < this.m_dModelQuotaMin) dLivMin += Math.Ceiling((this.m_dModelQuotaMin - dLivMin) / dIntercurv) * dIntercurv;
                    // A user maximum above the model maximum drops to the last grid level at or
                    // below it, counted from the adjusted minimum: min 103, model max 148 and
                    // interval 5 give floor(45/5) = 9 steps, so the maximum becomes 148.
                    if (dLivMax > this.m_dModelQuotaMax) dLivMax = dLivMin + Math.Floor((this.m_dModelQuotaMax - dLivMin) / dIntercurv) * dIntercurv;
                }
                // The minimum is then truncated toward zero to a multiple of 10 in every case. The
                // int cast drops the fraction, so 103 becomes 100 and -17 becomes -10.
                dLivMin = (int)(dLivMin / 10.0) * 10;

                // setup contour context
                CtxContourLine ctx = new CtxContourLine();
                ctx.IsoBand = m_chkIsoBande.Checked;
                ctx.Band3D = m_chck3D.Checked;
                ctx.StartColor = m_cpStartColor.BackColor;
                ctx.MidColor = m_cpMidColor.BackColor;
                ctx.EndColor = m_cpEndColor.BackColor;
                ctx.IntercurveInt = dIntercurv;
                ctx.IntercurveFond = dInterfond;
                ctx.ExtractCurvePoint = m_chkExtractPoint.Checked;
                ctx.Offset = Convert.ToDouble(m_cOffsetIsobanda.Value);
                ctx.OffsetOverride = ctx.Offset;
                ctx.HDecTextLegen = nCifre;
                // Unlike the non-transactional path, the context carries the surface itself and
                // leaves QuoteMax and QuoteMin unset, so the range reaches the builder only as
                // arguments.
                ctx.Surface = m_cSurface;

                // only for terrain model
                if (m_bIsTotal)
                {
                    if (m_cmbModelli.SelectedIndex == -1)
                    {
                        System.Windows.Forms.MessageBox.Show(AnpCustomResource.msgErrorModelSel);
                        return;
                    }
                    // The layers come from the selected model. Writing the model's handle to
                    // m_cSurface, which ctx.Surface references, ties the surface to that model,
                    // and LoadModels then selects it on the next opening.
                    AnpModelMng.GetLayersFromModelTransaction(m_cmbModelli.SelectedItem as AnpModel, out m_csLayers);
                    // le curve (SurfaceContourEx) si fanno sul modello scelto
                    m_cSurface.ModelHandle = (m_cmbModelli.SelectedItem as AnpModel).Handle;

                    string csLayerPoiExtracted = (m_cmbModelli.SelectedItem as AnpModel).Name + "_CURVE_POINTS";

                    // create the layer for point extracted
                    ObjectId cPointsExtractedId;
                    // The points layer is created and cleared through the transaction variants, so
                    // these changes belong to the open transaction.
                    AnpLayerMng.CreateTransaction(csLayerPoiExtracted, out cPointsExtractedId);
                    AnpLayerMng.ClearTr(csLayerPoiExtracted, false);
                    ctx.LayerPointExtracted = csLayerPoiExtracted;

                    if (!cSurface.CreateSurfaceCurveLivelloFade(ctx, dLivMin, dLivMax,
                                              this.m_csLayers as List<String>, csLayerCurve,
                                              dInterfond, dIntercurv,
                                              nColorFOND, nColorINT,
                                              dNodi, dArrot,
                                              dIntTesti, IsExtremeText,
                                              dTextResolution, nCifre,
                                              bIn2DRappr, dIn2DRapprLev,
                                        ref cEntitiesList, ref cTransEntities))
                    {
                        this.Cursor = Cursors.Arrow;
                        // Throwing instead of returning sends control to the catch, which rolls
                        // back whatever the builder has already added.
                        throw new Exception("Error on create iso conoturs");
                    }
                }

                // solo per le singole superfici  
                else
                {
                    // required layer name
                    string csLayerPoiExtracted = m_cSurface.LayerName + "_CURVE_POINTS";

                    // create the layer if not exist otherwise cleare
                    if(!AnpLayerMng.ExistTr(csLayerPoiExtracted))
                    {
                        // A missing layer is created; an existing one is emptied with ClearExTr
                        // rather than created again.
                        ObjectId cPointId;
                        AnpLayerMng.CreateTransaction(csLayerPoiExtracted, out cPointId);
                    }
                    else
                    {
                        AnpLayerMng.ClearExTr(csLayerPoiExtracted);
                    }
                    ctx.LayerPointExtracted = csLayerPoiExtracted;

                    
                    // In the single-surface path the layer list passed to the contour builder
                    // contains only the surface layer, and this replaces m_csLayers.
                    List<string> csLayerList = new List<string>();
                    csLayerList.Add(m_cSurface.LayerName);
                    m_csLayers = csLayerList;

                    if (!cSurface.CreateSurfaceCurveLivelloFade(ctx, dLivMin, dLivMax,
                                              m_csLayers, csLayerCurve,
                                              dInterfond, dIntercurv,
                                              nColorFOND, nColorINT,
                                              dNodi, dArrot,
                                              dIntTesti, IsExtremeText,
                                              dTextResolution, nCifre,
                                              bIn2DRappr, dIn2DRapprLev,
                                        ref cEntitiesList, ref cTransEntities))
                    {
                        this.Cursor = Cursors.Arrow;
                        throw new Exception("Error on create iso conoturs");
                    }

                    // save in xData
                    SaveDataTransaction(cEntitiesList, csLayerCurve, dInterfond, dIntercurv, nColorFOND, nColorINT, dNodi, dArrot, dIntTesti,
                        dHeightText, dScaleText, nCifre);
                }

                // if required the close point are extracted from contour line
                if(ctx.ExtractCurvePoint)
                {
                    // Extraction runs inside the transaction after the contours, because it reads
                    // the points the builder placed on LayerPointExtracted.
                    this.CreatePointGroupTransaction(ctx);
                }            

                // flush the list of transaction entities
                AnpTransactionMng.PublishTransaction(cTransEntities);

                this.Cursor = Cursors.Arrow;

                // after create isoband, let's create a legend
                // dipende pero dal piano XY dove mi trovo
                if (ctx.IsoBand)
                {
                    // The legend is drawn after publishing and after the model layers are hidden.
                    // A legend failure returns through finally without a rollback, so the contours
                    // stay.
                    this.ModelLayerTurnoff();
                    if (this.IsoBandDrawLegend(ctx) != AnpCommon.Status.Ok)
                    {
                        MessageBox.Show("Error on draw legend");
                        return;
                    }

                }
            }
            catch (Exception)
            {
                // The exception is swallowed after the rollback, so OK then still saves the band
                // unit and closes the dialog.
                AnpTransactionMng.RollbackTransaction();
            }
            finally
            {
                // Runs on every exit path: normal end, early return or exception.
                AnpTransactionMng.StopTransaction();
                // recreate the palette
                Program.MainPalette.InitializeControl();
                Program.AnpProgressBar.Close();
            }
        }

        // --------------------------------------------------------------------
        private void m_btnOk_Click(object sender, EventArgs e)
        {
            // A blank layer name stops generation with a warning. Otherwise the cursor shows busy,
            // transactional generation runs, the band unit goes to user settings and the dialog
            // closes, whatever the outcome of the generation.
            if (m_txtLayerCurve.Text == "")
            {
                MessageBox.Show(Properties.AnpCustomResource.msglyrrequest, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            this.Cursor = Cursors.WaitCursor;
            DoCurveDiLivelloTransaction();

            Settings.Default.g_csUnitIsoband = m_txtUnitBand.Text;
            Settings.Default.Save();

            Close();
        }

        // ---------------------------------------------------------------------
        // start the process to create the grouppoints
        private void CreatePointGroup(CtxContourLine cContext)
        {
            // Turns the points on LayerPointExtracted into a point group named after m_txtName. It
            // makes sure that layer and a points layer for the name exist. Inside one undo mark it
            // removes an existing group with the same name, along with its block and four derived
            // layers. It creates a model over the extracted layer if no model has that name, and
            // then imports the model's points through AnpPointsMng.
            ObjectId cPointsExtractedId;
            AnpLayerMng.Create(cContext.LayerPointExtracted, out cPointsExtractedId);

            List<AnpLayer> cLayers = new List<AnpLayer>();

            // The new model is built from this single layer, so only the extracted points feed the
            // point group.
            AnpLayer cLayer = new AnpLayer(cPointsExtractedId);
            cLayers.Add(cLayer);

            string csName = m_txtName.Text;
            // creo il model dai punti estratti
            string csModelLayersPoints = AnpCommon.LayerPunti + "_" + csName;

            // verify if layer name exist othewise create layer                
            ObjectId cLayerPtId;
            AnpLayerMng.Create(csModelLayersPoints, out cLayerPtId);
            AnpLayerMng.Clear(csModelLayersPoints, false);

            // remove gruppo punti if exist
            List<AnpGroupPoints> cGroupsList;
            Program.AnpDocument.Database.LoadGroupsPointsFromDb(out cGroupsList);

            // Group names are compared case-sensitively, while the layers to clear use the
            // upper-cased name. The break removes only the first matching group.
            foreach (AnpGroupPoints cGroup in cGroupsList)
            {
                if (cGroup.Name == csName)
                {
                    // StartUndoMark and EndUndoMark bracket the removal, so undo reverses it as a
                    // single step.
                    Program.AnpDocument.ActiveAcadDocument.StartUndoMark();
                    AnpGroupMng.ClearGroup(cGroup.GroupId);
                    AnpBlockMng.Delete(cGroup.ObjectId);
                    AnpLayerMng.Clear(AnpCommon.LayerPunti + "_" + cGroup.Name.ToUpper(), true);
                    AnpLayerMng.Clear(AnpCommon.LayerPunti + "_" + cGroup.Name.ToUpper() + "_NOMI", true);
                    AnpLayerMng.Clear(AnpCommon.LayerPunti + "_" + cGroup.Name.ToUpper() + "_QUOTE", true);
                    AnpLayerMng.Clear(AnpCommon.LayerPunti + "_" + cGroup.Name.ToUpper() + "_COD", true);
                    Program.AnpDocument.ActiveAcadDocument.EndUndoMark();
                    break;
                }
            }
            // se non esiste il model, lo creo 
            if (!AnpModelMng.ExistModel(csModelLayersPoints))
            {
                AnpModelMng.CreateModel(csModelLayersPoints, cLayers);
            }

            // leggo i dati dal model
            AnpModel cModel;
            AnpModelMng.GetModelByName(csModelLayersPoints, out cModel);

            // Fixed import options: redraw 1, colour index 1, empty layer, group and symbol
            // fields, no grouping by first letter, and zero for puntiOver. ImportPointsFromModel
            // decides what each one does.
            double redraw = 1;      // disegno punti ogni 1
            double dBuzzMin = 1000;
            bool bQuotaAbs = false;

            // create the point over the first found
            bool IsOverQ1 = false;

            // draw with some attenction, tbe buffer overflow symbolitos, so greater attenction
            short colorIndex = 1;
            string layersim = "";
            string groupsim = "";
            string symbolo = "";
            bool groupByFirstLetter = false;
            double puntiOver = 0;

            this.Cursor = Cursors.WaitCursor;

            AnpPointsMng cPointsMng = new AnpPointsMng();
            cPointsMng.ImportPointsFromModel(cModel, csModelLayersPoints, csName,
                                             redraw, dBuzzMin, bQuotaAbs,
                                             IsOverQ1, colorIndex, layersim, groupsim,
                                             groupByFirstLetter, symbolo, puntiOver);

            this.Cursor = Cursors.Arrow;

        }

        // ---------------------------------------------------------------------
        // start the process to create the grouppoints
        // ---------------------------------------------------------------------
        private void CreatePointGroupTransaction(CtxContourLine cContext)
        {
            // given a list of layers create group point
            ObjectId cPointsExtractedId;
            // Same steps as CreatePointGroup, but the layer, group, block and model calls use
            // their transaction variants, so those changes belong to the transaction opened by
            // DoCurveDiLivelloTransaction.
            AnpLayerMng.CreateTransaction(cContext.LayerPointExtracted, out cPointsExtractedId);

            List<AnpLayer> cLayers = new List<AnpLayer>();

            AnpLayer cLayer = new AnpLayer(cPointsExtractedId);
            cLayers.Add(cLayer);
                        
            // creo il model dai punti estratti
            string csName = m_txtName.Text;
            // Uses the same naming rule as CreatePointGroup: LayerPunti prefix, underscore and the
            // dialog name.
            string csModelLayersPoints = AnpCommon.LayerPunti + "_" + csName;

            // verify if layer name exist othewise create layer                
            ObjectId cLayerPtId;
            AnpLayerMng.CreateTransaction(csModelLayersPoints, out cLayerPtId);
            AnpLayerMng.ClearTr(csModelLayersPoints, false);

            // remove gruppo punti if exist
            List<AnpGroupPoints> cGroupsList;
            Program.AnpDocument.Database.LoadGroupsPointsFromDbTransaction(out cGroupsList);

            // Same removal as the non-transactional version: a case-sensitive name match,
            // upper-cased layer names, and only the first match removed.
            foreach (AnpGroupPoints cGroup in cGroupsList)
            {
                if (cGroup.Name == csName)
                {
                    Program.AnpDocument.ActiveAcadDocument.StartUndoMark();
                    AnpGroupMng.ClearGroupTransaction(cGroup.GroupId);
                    AnpBlockMng.DeleteTr(cGroup.ObjectId);
                    AnpLayerMng.ClearTr(AnpCommon.LayerPunti + "_" + cGroup.Name.ToUpper(), true);
                    AnpLayerMng.ClearTr(AnpCommon.LayerPunti + "_" + cGroup.Name.ToUpper() + "_NOMI", true);
                    AnpLayerMng.ClearTr(AnpCommon.LayerPunti + "_" + cGroup.Name.ToUpper() + "_QUOTE", true);
                    AnpLayerMng.ClearTr(AnpCommon.LayerPunti + "_" + cGroup.Name.ToUpper() + "_COD", true);
                    Program.AnpDocument.ActiveAcadDocument.EndUndoMark();
                    break;
                }
            }
            // se non esiste il model, lo creo 
            if (!AnpModelMng.ExistModelTransaction(csModelLayersPoints))
            {
                // The model is created only when none has this name; an existing one is reused as
                // it is.
                AnpModelMng.CreateModelTransaction(csModelLayersPoints, cLayers);
            }

            // leggo i dati dal model
            AnpModel cModel;
            AnpModelMng.GetModelByNameTransaction(csModelLayersPoints, out cModel);

            double redraw = 1;      // disegno punti ogni 1
            double dBuzzMin = 1000;
            bool bQuotaAbs = false;

            // create the point over the first found
            bool IsOverQ1 = false;

            // draw with some attenction, tbe buffer overflow symbolitos, so greater attenction
            short colorIndex = 1;
            string layersim = "";
            string groupsim = "";
            string symbolo = "";
            bool groupByFirstLetter = false;
            double puntiOver = 0;

            this.Cursor = Cursors.WaitCursor;

            AnpPointsMng cPointsMng = new AnpPointsMng();
            // The import call and its fixed options are the same as in CreatePointGroup.
            cPointsMng.ImportPointsFromModel(cModel, csModelLayersPoints, csName,
                                             redraw, dBuzzMin, bQuotaAbs,
                                             IsOverQ1, colorIndex, layersim, groupsim,
                                             groupByFirstLetter, symbolo, puntiOver);

            this.Cursor = Cursors.Arrow;

        }

        // ---------------------------------------------------------------------
        // hide the layers of the selected model
        private void ModelLayerTurnoff()
        {
            // Reloads m_csLayers from the model selected in the combo and hides each layer with
            // SetVisibility(false, true). With no selection the `as` cast passes null. m_csLayers
            // keeps this list after the call.
            AnpModelMng.GetLayersFromModel(m_cmbModelli.SelectedItem as AnpModel, out m_csLayers);
            foreach (string csLayer in m_csLayers)
            {
                AnpLayerMng.SetVisibility(csLayer, false, true);
            }
        }

        // ---------------------------------------------------------------------
        /// <summary>
        /// The the coordinate where draw the legend
        /// </summary>
        // ---------------------------------------------------------------------
        private bool CalcLegendPointPlot(Matrix3d cMatInv, out Point3d cPlotPoint)
        {
            // Returns the legend anchor, placed to the right of the model at its top edge: X =
            // MaxX + (MaxX − MinX), Y = MaxY, Z = 0. With no model selected it warns, leaves the
            // origin and returns false.
            cPlotPoint = Point3d.Origin;

            if (m_cmbModelli.SelectedIndex == -1)
            {
                MessageBox.Show(AnpCustomResource.msgErrorModelSel);
                return false;
            }

            Autodesk.AutoCAD.DatabaseServices.Extents3d cExtent;
            (m_cmbModelli.SelectedItem as AnpModel).GetExtent(out cExtent);

            // Example: extents with X from 100 to 400 and MaxY 900 give the anchor (700, 900, 0),
            // one model width past the right edge.
            cPlotPoint = new Point3d(cExtent.MaxPoint.X - cExtent.MinPoint.X + cExtent.MaxPoint.X, cExtent.MaxPoint.Y, 0);

            return true;
        }

        //---------------------------------------------------------------------
        private bool CalcExtent(out Extents3d cExtent, Matrix3d cMatInv)
        {
            // Returns an extent that holds only elevations. Face corner points from the model's
            // layers are moved into the current UCS, and their min and max Z become two points at
            // X = Y = 0. Only MinPoint.Z and MaxPoint.Z carry meaning. With no model selected it
            // warns and returns false.
            cExtent = new Extents3d();    // extents of model concern

            if (m_cmbModelli.SelectedIndex == -1)
            {
                MessageBox.Show(AnpCustomResource.msgErrorModelSel);
                return false;
            }
            AnpModel cSelectedModel = m_cmbModelli.SelectedItem as AnpModel;

            List<AnpEntity> cAllFaces = new List<AnpEntity>();

            foreach (AnpLayer cLayer in cSelectedModel.Layers)
            {
                // carico la lista con le facce di questo strato
                AnpFacesMng.GetFaces3DFromLayer(cLayer.Name, out cAllFaces, false);
            }


            List<Point3d> cPoints = AnpFacesMng.GetPointsFromFaces(cAllFaces);
            // Applying the inverse of the UCS matrix maps world coordinates into the current UCS,
            // so Z is the elevation the user sees.
            AnpUtil.TransformBy(ref cPoints, cMatInv);

            double dMin = 0;
            double dMax = 0;
            AnpUtil.GetMinMaxFromPoints(cPoints, out dMin, out dMax);

            // Two points on the Z axis are enough, because callers read only the Z of MinPoint and
            // MaxPoint.
            cExtent.AddPoint(new Point3d(0, 0, dMin));
            cExtent.AddPoint(new Point3d(0, 0, dMax));

            return true;

        }

        //---------------------------------------------------------------------
        private void m_cCalcBoundingBox_Click(object sender, EventArgs e)
        {
            // calculate the matrix inverse
            Matrix3d cMatInv = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager
                .MdiActiveDocument.Editor.CurrentUserCoordinateSystem.Inverse();

            // Shows the model's UCS elevation range in m_lblExtend with one decimal and proposes
            // the maximum as the 2D level. A range of 12.34..87.65 shows "[Min:12.3 - Max:87.7]".
            // The UCS matrix is computed before the selection check.
            if (m_cmbModelli.SelectedIndex == -1)
            {
                MessageBox.Show(AnpCustomResource.msgErrorModelSel);
                return;
            }

            Extents3d cExtent;

            if (CalcExtent(out cExtent, cMatInv))
            {
                double dMin = cExtent.MinPoint.Z;
                double dMax = cExtent.MaxPoint.Z;

                m_lblExtend.Visible = true;
                string csText = string.Format("[Min:{0:F1} - Max:{1:F1}]", dMin, dMax); ;
                m_lblExtend.Text = csText;


                // A value outside the control's ±1e11 range would throw here, because this handler
                // has no catch.
                m_QuotaCurve2D.Value = (decimal)dMax;
            }
        }

        //---------------------------------------------------------------------
        private void m_cSetNumCurve_Click(object sender, EventArgs e)
        {
            // Derives the intervals from a desired number of curves: the UCS elevation span
            // divided by m_NumCurve gives the intermediate interval, and the master interval is
            // five times that. A span of 0..200 with 10 curves gives 20 and 100. Any exception,
            // such as a derived interval outside its control's range, is shown as a message.
            try
            {

                // calculate the matrix inverse
                Matrix3d cMatInv = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager
                    .MdiActiveDocument.Editor.CurrentUserCoordinateSystem.Inverse();

                double dIntCurve = (double)m_NumCurve.Value;
                // The control allows values down to -10000, so zero and negative counts are
                // rejected here, before the division.
                if (dIntCurve <= 0)
                {
                    MessageBox.Show(AnpCustomResource.msgLevelNumber);
                    return;
                }

                Extents3d cExtent;

                if (!CalcExtent(out cExtent, cMatInv))
                {
                    MessageBox.Show("Error calculating extent");
                    return;
                }
                double dDeltaHeight = (cExtent.MaxPoint.Z - cExtent.MinPoint.Z) / dIntCurve;

                // A flat model (span 0) gives 0, which is below the 0.001 minimum; the assignment
                // throws and the catch shows the message.
                m_NumIntFond.Value = (decimal)dDeltaHeight * 5;
                m_NumIntInt.Value = (decimal)dDeltaHeight;

                double dMin = cExtent.MinPoint.Z;
                double dMax = cExtent.MaxPoint.Z;

                m_lblExtend.Visible = true;
                string csText = string.Format("[Min:{0:F3} - Max:{1:F3}]", dMin, dMax); ;
                m_lblExtend.Text = csText;


                m_QuotaCurve2D.Value = (decimal)dMax;

            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
        }

        // --------------------------------------------------------------------
        private void m_btnFolderNew_Click(object sender, EventArgs e)
        {
            string csModelName = null;
            // CreateModel returns the new model's name through the ref argument. If it returns
            // false nothing changes; otherwise LoadModels selects the new model by name, unless
            // the surface has a ModelHandle, in which case that model stays selected.
            if (!Program.MainPalette.CreateModel(ref csModelName)) return;

            LoadModels(csModelName);
        }

        // --------------------------------------------------------------------
        private void m_btnVideo_Click(object sender, EventArgs e)
        {
            AnpUtil.OpenLinkWeb("https://help.vendor.example/triangolazioni-curve-profili/");
        }

        //---------------------------------------------------------------------
        private void m_ckCurve2D_CheckedChanged(object sender, EventArgs e)
        {
            // Checking the box recomputes the elevation range and proposes its maximum as the 2D
            // level; unchecking leaves the level as it is.
            if (m_ckCurve2D.Checked)
            {
                m_cCalcBoundingBox_Click(sender, e);
            }
        }

        //---------------------------------------------------------------------
        private void m_btnCalcQuotaMin_Click(object sender, EventArgs e)
        {
            // Recomputes the range on request, for example after another model is chosen in the
            // combo, which has no handler of its own.
            this.DoCalcMinMax();

        }

        //---------------------------------------------------------------------
        private void DoCalcMinMax()
        {
            // Reads every face of the selected model and fills the area fields, the relief and the
            // min and max level boxes, then enables the level range. The minimum is floored to a
            // multiple of 10 (123.4 becomes 120, -3 becomes -10); the maximum is kept as found.
            // The same values are cached for clamping in DoCurveDiLivelloTransaction. On any
            // exception the message is shown and the range is disabled.
            try
            {
                AnpModel cModel = null;
                if (m_cmbModelli.SelectedItem != null)
                {
                    cModel = m_cmbModelli.SelectedItem as AnpModel;
                }
                else
                {
                    AnpCommon.AnpMessageWarning(AnpCustomResource.msgNoValidTerrainModel);
                    return;
                }

                this.Cursor = Cursors.WaitCursor;

                // carico la lista con le facce di questo modello
                List<AnpEntity> cAllFaces;
                AnpModelMng.GetFaces3DFromModel(cModel, out cAllFaces);


                // A model with no faces stops here with a warning, leaving the fields, the
                // checkbox and the cached values as they were.
                int iTriCount = cAllFaces.Count;
                if (iTriCount == 0)
                {
                    this.Cursor = Cursors.Arrow;
                    AnpCommon.AnpMessageWarning(AnpCustomResource.msgNoTriangleFind);
                    return;
                }



                // calcolo l'area
                double dAreaUtm2d = AnpFacesMng.GetArea2D(cAllFaces);
                m_txtArea.Text = dAreaUtm2d.ToString("f3");

                double dAreaUtm3d = AnpFacesMng.GetArea3D(cAllFaces);

                m_txtArea3d.Text = dAreaUtm3d.ToString("f3");

                double dMinQ = AnpFacesMng.GetQuotaMin(cAllFaces);
                // Math.Floor rounds down, not toward zero, so negative minimums go lower: -3
                // becomes -10.
                dMinQ = Math.Floor(dMinQ / 10) * 10;

                // The box accepts -9999999..1000000. A value outside that throws, and the catch
                // disables the range.
                m_cLevMIN.Value = (decimal)dMinQ;

                double dMaxQ = AnpFacesMng.GetQuotaMax(cAllFaces);
                m_cLevMAX.Value = (decimal)dMaxQ;


                m_dModelQuotaMax = dMaxQ;
                m_dModelQuotaMin = dMinQ;


                // The relief uses the floored minimum: max 187.5 with min 123.4 floored to 120
                // shows 67.500.
                m_txtDisl.Text = (dMaxQ - dMinQ).ToString("f3");

                // Checking the box makes the next generation use the boxes as a user range, which
                // the transactional path clamps to the cached model values.
                m_cLevEnable.Checked = true;


                this.Cursor = Cursors.Arrow;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                m_cLevEnable.Checked = false;
                this.Cursor = Cursors.Arrow;
            }

        }




        // --------------------------------------------------------------------
        private void SaveData(List<AcadEntity> cEntitiesList, string csLayerCurve, double dInterfond, double dIntercurv,
                              short nColorFOND, short nColorINT,
                              double dNodi, double dArrot, double dIntTesti,
                              double dHeightText,
                              double dScaleText, int nCifre
                            )
        {
            // make group and get ObjectId
            AcadGroup csGroup = AnpGroupMng.CreateGroup(m_cSurface.Name + "_CURVE", cEntitiesList);

            // Groups the new contour entities under the surface name plus "_CURVE", stores the
            // group's id on m_cSurface, and writes each setting as a string XData value under the
            // application name on the surface entity. Doubles are formatted with the current
            // culture, so decimal separators follow the locale. The COM ObjectID is an integer
            // value, wrapped in an IntPtr to build the managed ObjectId.
            ObjectId cCurveLivId = new ObjectId(new IntPtr(csGroup.ObjectID));

            m_cSurface.GroupId = cCurveLivId;

            // The group's handle is stored as decimal text rather than the ObjectId, because
            // handles persist in the drawing across sessions while ObjectIds do not.
            string first = cCurveLivId.Handle.Value.ToString();
            Program.AnpDocument.Database.SetXData(m_cSurface.ObjectId,
                AnpCommon.AppXDataName, "ANP_SUPERFICIE_CURVEGPID", first);
            
            Program.AnpDocument.Database.SetXData(m_cSurface.ObjectId,
                AnpCommon.AppXDataName, "ANP_SUPERFICIE_LAYERCURVE", csLayerCurve);
            Program.AnpDocument.Database.SetXData(m_cSurface.ObjectId,
                AnpCommon.AppXDataName, "ANP_SUPERFICIE_COLORINDEXINT", nColorINT.ToString());
            Program.AnpDocument.Database.SetXData(m_cSurface.ObjectId,
                AnpCommon.AppXDataName, "ANP_SUPERFICIE_COLORINDEXFOND", nColorFOND.ToString());
            Program.AnpDocument.Database.SetXData(m_cSurface.ObjectId,
                AnpCommon.AppXDataName, "ANP_SUPERFICIE_NUMNODI", dNodi.ToString());
            Program.AnpDocument.Database.SetXData(m_cSurface.ObjectId,
                AnpCommon.AppXDataName, "ANP_SUPERFICIE_ARROT", dArrot.ToString());
            Program.AnpDocument.Database.SetXData(m_cSurface.ObjectId,
                AnpCommon.AppXDataName, "ANP_SUPERFICIE_INTERVALLOFOND", dInterfond.ToString());
            Program.AnpDocument.Database.SetXData(m_cSurface.ObjectId,
                AnpCommon.AppXDataName, "ANP_SUPERFICIE_INTERVALLOINT", dIntercurv.ToString());
            Program.AnpDocument.Database.SetXData(m_cSurface.ObjectId,
                AnpCommon.AppXDataName, "ANP_SUPERFICIE_INTERVALLOTESTI", dIntTesti.ToString());
            Program.AnpDocument.Database.SetXData(m_cSurface.ObjectId,
               AnpCommon.AppXDataName, "ANP_SUPERFICIE_HEIGHTTESTI", dHeightText.ToString());
            Program.AnpDocument.Database.SetXData(m_cSurface.ObjectId,
               AnpCommon.AppXDataName, "ANP_SUPERFICIE_SCALETESTI", dScaleText.ToString());
            Program.AnpDocument.Database.SetXData(m_cSurface.ObjectId,
                AnpCommon.AppXDataName, "ANP_SUPERFICIE_NUMCIFRECURVE", nCifre.ToString());

            // The extreme-text choice is stored as "1" or "0".
            if (m_ckExtreme.Checked)
                Program.AnpDocument.Database.SetXData(m_cSurface.ObjectId,
                    AnpCommon.AppXDataName, "ANP_SUPERFICIE_EXTREMETEXT", "1");
            else
                Program.AnpDocument.Database.SetXData(m_cSurface.ObjectId,
                    AnpCommon.AppXDataName, "ANP_SUPERFICIE_EXTREMETEXT", "0");                      
        }

        // --------------------------------------------------------------------
        private void SaveDataTransaction(List<ObjectId> cEntitiesList, string csLayerCurve, double dInterfond, double dIntercurv,
                              short nColorFOND, short nColorINT,
                              double dNodi, double dArrot, double dIntTesti,
                              double dHeightText,
                              double dScaleText, int nCifre
                            )
        {
            // Writes the same settings as SaveData through SetXDataTransaction inside the open
            // transaction, but it creates no group and stores no group handle.
            Program.AnpDocument.Database.SetXDataTransaction(m_cSurface.ObjectId,
                AnpCommon.AppXDataName, "ANP_SUPERFICIE_LAYERCURVE", csLayerCurve);
            Program.AnpDocument.Database.SetXDataTransaction(m_cSurface.ObjectId,
                AnpCommon.AppXDataName, "ANP_SUPERFICIE_COLORINDEXINT", nColorINT.ToString());
            Program.AnpDocument.Database.SetXDataTransaction(m_cSurface.ObjectId,
                AnpCommon.AppXDataName, "ANP_SUPERFICIE_COLORINDEXFOND", nColorFOND.ToString());
            Program.AnpDocument.Database.SetXDataTransaction(m_cSurface.ObjectId,
                AnpCommon.AppXDataName, "ANP_SUPERFICIE_NUMNODI", dNodi.ToString());
            Program.AnpDocument.Database.SetXDataTransaction(m_cSurface.ObjectId,
                AnpCommon.AppXDataName, "ANP_SUPERFICIE_ARROT", dArrot.ToString());
            Program.AnpDocument.Database.SetXDataTransaction(m_cSurface.ObjectId,
                AnpCommon.AppXDataName, "ANP_SUPERFICIE_INTERVALLOFOND", dInterfond.ToString());
            Program.AnpDocument.Database.SetXDataTransaction(m_cSurface.ObjectId,
                AnpCommon.AppXDataName, "ANP_SUPERFICIE_INTERVALLOINT", dIntercurv.ToString());
            Program.AnpDocument.Database.SetXDataTransaction(m_cSurface.ObjectId,
                AnpCommon.AppXDataName, "ANP_SUPERFICIE_INTERVALLOTESTI", dIntTesti.ToString());
            Program.AnpDocument.Database.SetXDataTransaction(m_cSurface.ObjectId,
               AnpCommon.AppXDataName, "ANP_SUPERFICIE_HEIGHTTESTI", dHeightText.ToString());
            Program.AnpDocument.Database.SetXDataTransaction(m_cSurface.ObjectId,
               AnpCommon.AppXDataName, "ANP_SUPERFICIE_SCALETESTI", dScaleText.ToString());
            Program.AnpDocument.Database.SetXDataTransaction(m_cSurface.ObjectId,
                AnpCommon.AppXDataName, "ANP_SUPERFICIE_NUMCIFRECURVE", nCifre.ToString());

            // Same "1"/"0" encoding as SaveData for the extreme-text choice.
            if (m_ckExtreme.Checked)
                Program.AnpDocument.Database.SetXDataTransaction(m_cSurface.ObjectId,
                    AnpCommon.AppXDataName, "ANP_SUPERFICIE_EXTREMETEXT", "1");
            else
                Program.AnpDocument.Database.SetXDataTransaction(m_cSurface.ObjectId,
                    AnpCommon.AppXDataName, "ANP_SUPERFICIE_EXTREMETEXT", "0");
        }

        // --------------------------------------------------------------------
        private void m_LinkColorFond_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Opens the AutoCAD colour dialog. On OK the chosen ACI index is stored on the surface
            // for the generation methods to read, and the swatch shows that index's RGB through
            // AnpUtil.GetColor.
            Autodesk.AutoCAD.Windows.ColorDialog dlg = new Autodesk.AutoCAD.Windows.ColorDialog();

            DialogResult dr = dlg.ShowDialog();

            if (dr == DialogResult.OK)
            {
                m_cSurface.ColorFond = dlg.Color.ColorIndex;
                m_btnColorFond.BackColor = AnpUtil.GetColor(dlg.Color.ColorIndex);
            }
        }

        private void m_LinkColorInt_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Same as the master colour link, but it sets the intermediate colour index on the
            // surface and its swatch.
            Autodesk.AutoCAD.Windows.ColorDialog dlg = new Autodesk.AutoCAD.Windows.ColorDialog();

            DialogResult dr = dlg.ShowDialog();
            if (dr == DialogResult.OK)
            {
                m_cSurface.ColorInt = dlg.Color.ColorIndex;
                m_btnColorInt.BackColor = AnpUtil.GetColor(dlg.Color.ColorIndex);
            }
        }

        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            // The text interval box is enabled only while extreme text is unchecked. The handler
            // runs only when the value changes, so at opening the box keeps its state unless Load
            // changes the checkbox.
            m_NumIntText.Enabled = !(m_ckExtreme.Checked);
        }
        private void m_NumHeightText_ValueChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Draws the isoband legend as a column of solid-hatched 10 x 10 squares on layer
        /// AN_LEGEND. It starts at the anchor from CalcLegendPointPlot and steps down 11 units per
        /// level (height 10 plus gap 1). Levels are walked from last to first, so the last level is
        /// drawn at the top. Each square is labelled with its level and the unit text. An empty
        /// unit skips the legend and still returns Ok; any exception returns Error.
        /// </summary>
        private AnpCommon.Status IsoBandDrawLegend(CtxContourLine cContext)
        {
            try
            {
                if(string.IsNullOrEmpty(this.m_txtUnitBand.Text)) return AnpCommon.Status.Ok;
                // get the opper right point where we insert legend
                Matrix3d cMatInv = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager
                .MdiActiveDocument.Editor.CurrentUserCoordinateSystem.Inverse();

                // calculate coordiante where draw legend
                Point3d cUpperRight;
                // If no model is selected, this warns and the anchor stays at the origin, so the
                // legend is drawn there.
                this.CalcLegendPointPlot(cMatInv, out cUpperRight);

                // verify if current context is OK
                if (cContext.CheckColor() != AnpCommon.Status.Ok)
                {
                    throw new Exception("Invalid status in color context");
                }

                // required color list one color for every level
                int count = cContext.Levels.Count;
                // The colour count is made odd before interpolating: 6 levels ask for 7 colours,
                // and 7 stay 7. Only indexes up to Levels.Count − 1 are read, one colour per
                // level.
                if (count % 2 == 0) count++;
                List<Color> cBandColor = ColorUtils.RgbLinearInterpolate(cContext.StartColor, cContext.MidColor, cContext.EndColor, count);



                // define the legend layer where the hatch and text are shown
                string csLayerLegend = "AN_LEGEND";
                ObjectId cLayerId;
                double dRectHeight = 10;
                double dRectWidth = 10;
                double dGap = 1;


                // The legend layer is created and then passed to Clear before drawing, so each run
                // draws onto it again.
                AnpLayerMng.Create(csLayerLegend, true, (Autodesk.AutoCAD.Colors.Color)null, false, out cLayerId);
                AnpLayerMng.Clear(csLayerLegend, false);

                // draw a bottom up
                int iStart = 0;
                // z counts down while iStart counts up, so the square for the last level gets the
                // anchor's Y and each earlier level sits one step lower.
                for (int z = cContext.Levels.Count - 1; z >= 0; z--)
                {
                    // draw a rectange
                    Point3d cRectulePoint = new Point3d(cUpperRight.X,
                                                        cUpperRight.Y - iStart * dRectHeight - iStart * dGap,
                                                        0);

                    // The label joins the level value and the unit text, using the decimal count
                    // from HDecTextLegen, which is set from the dialog's digit box.
                    string textOnRectang = AnpPromptMng.GetDegree(cContext.Levels[z], this.m_txtUnitBand.Text, cContext.HDecTextLegen);

                    // The third square drawn (iStart = 2) has its corner at anchor Y − 2·10 − 2·1
                    // = anchor Y − 22.
                    AcadPolyline cPoliLineRectangle = AnpPromptMng.DrawRectangleWithLabel(cRectulePoint, csLayerLegend, dRectWidth, dRectHeight, textOnRectang, 2);
                    // The hatch takes the colour with the same index as the level, so colours
                    // follow level order, not drawing order.
                    AnpHatch cHatch = AnpHatch.CreateSolidHatch(cBandColor[z], cPoliLineRectangle.ObjectID);
                    AnpPromptMng.DrawHatch(AnpPromptMng.GetObjectId(cPoliLineRectangle.ObjectID), cHatch, csLayerLegend);

                    iStart++;
                }
                return AnpCommon.Status.Ok;
            }
            catch (Exception)
            {
                return AnpCommon.Status.Error;
            }
        }

        /// <summary>
        /// Picks the start band colour through the ACI dialog. Only the swatch's RGB is kept, and
        /// generation copies it into the context as StartColor.
        /// </summary>
        private void m_cpStartColor_Click(object sender, EventArgs e)
        {
            Autodesk.AutoCAD.Windows.ColorDialog dlg = new Autodesk.AutoCAD.Windows.ColorDialog();

            DialogResult dr = dlg.ShowDialog();

            if (dr == DialogResult.OK)
            {                
                m_cpStartColor.BackColor = AnpUtil.GetColor(dlg.Color.ColorIndex);
            }
        }

        /// <summary>
        /// Same as the start colour, but for the middle band colour, which the legend passes to the
        /// interpolation as its mid point.
        /// </summary>
        private void m_cpMidColor_Click(object sender, EventArgs e)
        {
            Autodesk.AutoCAD.Windows.ColorDialog dlg = new Autodesk.AutoCAD.Windows.ColorDialog();

            DialogResult dr = dlg.ShowDialog();

            if (dr == DialogResult.OK)
            {
                m_cpMidColor.BackColor = AnpUtil.GetColor(dlg.Color.ColorIndex);
            }

        }

        /// <summary>
        /// Same as the start colour, but for the end band colour, copied into the context as
        /// EndColor.
        /// </summary>
        private void m_cpEndColor_Click(object sender, EventArgs e)
        {
            Autodesk.AutoCAD.Windows.ColorDialog dlg = new Autodesk.AutoCAD.Windows.ColorDialog();

            DialogResult dr = dlg.ShowDialog();

            if (dr == DialogResult.OK)
            {
                m_cpEndColor.BackColor = AnpUtil.GetColor(dlg.Color.ColorIndex);
            }

        }

        private void m_cmbModelli_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void m_lblModelli_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Releases the designer container, which holds the tooltip, and then lets Form dispose the
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer setup: creates the controls, applies localised text and placement, sets the
        /// ranges and defaults the handlers rely on, and wires the events. Cancel is the form's
        /// CancelButton with DialogResult Cancel, so Esc closes without generating. The intervals
        /// must be at least 0.001, and Arrot, nodes and text interval at least 1; Load and
        /// m_cSetNumCurve_Click throw when they assign a value outside these ranges.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.Button m_btnOk;
            System.Windows.Forms.Button m_btnCancel;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpSurfaceCurveLivDlg));
            this.label3 = new System.Windows.Forms.Label();
            this.m_lblName = new System.Windows.Forms.Label();
            this.m_txtName = new System.Windows.Forms.TextBox();
            this.m_lblTitolo = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label17 = new System.Windows.Forms.Label();
            this.m_numArrot = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.m_btnColorFond = new System.Windows.Forms.PictureBox();
            this.m_LinkColorFond = new System.Windows.Forms.LinkLabel();
            this.m_LblColorProj = new System.Windows.Forms.Label();
            this.m_btnColorInt = new System.Windows.Forms.PictureBox();
            this.m_LinkColorInt = new System.Windows.Forms.LinkLabel();
            this.m_NumNodi = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this.m_NumIntFond = new System.Windows.Forms.NumericUpDown();
            this.label5 = new System.Windows.Forms.Label();
            this.m_NumIntInt = new System.Windows.Forms.NumericUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this.m_NumIntText = new System.Windows.Forms.NumericUpDown();
            this.label7 = new System.Windows.Forms.Label();
            this.m_ColorDlg = new System.Windows.Forms.ColorDialog();
            this.m_txtLayerCurve = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_numCifreDec = new System.Windows.Forms.NumericUpDown();
            this.label10 = new System.Windows.Forms.Label();
            this.m_NumScaleText = new System.Windows.Forms.NumericUpDown();
            this.label9 = new System.Windows.Forms.Label();
            this.m_NumHeightText = new System.Windows.Forms.NumericUpDown();
            this.label8 = new System.Windows.Forms.Label();
            this.m_ckExtreme = new System.Windows.Forms.CheckBox();
            this.m_btnCalcQuotaMin = new System.Windows.Forms.Button();
            this.label13 = new System.Windows.Forms.Label();
            this.m_cLevMIN = new System.Windows.Forms.NumericUpDown();
            this.label14 = new System.Windows.Forms.Label();
            this.m_cLevMAX = new System.Windows.Forms.NumericUpDown();
            this.m_txtArea3d = new System.Windows.Forms.TextBox();
            this.m_cLevEnable = new System.Windows.Forms.CheckBox();
            this.m_txtArea = new System.Windows.Forms.TextBox();
            this.label15 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.m_txtDisl = new System.Windows.Forms.TextBox();
            this.m_cmbModelli = new System.Windows.Forms.ComboBox();
            this.m_lblModelli = new System.Windows.Forms.Label();
            this.m_btnModelNew = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.m_cCalcBoundingBox = new System.Windows.Forms.Button();
            this.m_cSetNumCurve = new System.Windows.Forms.Button();
            this.m_btnVideo = new System.Windows.Forms.Button();
            this.m_cGroupBoxPresent = new System.Windows.Forms.GroupBox();
            this.m_chkExtractPoint = new System.Windows.Forms.CheckBox();
            this.label11 = new System.Windows.Forms.Label();
            this.m_NumCurve = new System.Windows.Forms.NumericUpDown();
            this.m_lblExtend = new System.Windows.Forms.Label();
            this.m_QuotaCurve2D = new System.Windows.Forms.NumericUpDown();
            this.m_ckCurve2D = new System.Windows.Forms.CheckBox();
            this.m_cOffsetIsobanda = new System.Windows.Forms.NumericUpDown();
            this.label16 = new System.Windows.Forms.Label();
            this.m_txtUnitBand = new System.Windows.Forms.TextBox();
            this.m_lblBandUnit = new System.Windows.Forms.Label();
            this.m_chck3D = new System.Windows.Forms.CheckBox();
            this.m_lblMidcolor = new System.Windows.Forms.Label();
            this.m_lblEndColor = new System.Windows.Forms.Label();
            this.m_lblStartColor = new System.Windows.Forms.Label();
            this.m_cpEndColor = new System.Windows.Forms.PictureBox();
            this.m_cpMidColor = new System.Windows.Forms.PictureBox();
            this.m_cpStartColor = new System.Windows.Forms.PictureBox();
            this.m_chkIsoBande = new System.Windows.Forms.CheckBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            m_btnOk = new System.Windows.Forms.Button();
            m_btnCancel = new System.Windows.Forms.Button();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numArrot)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnColorFond)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnColorInt)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumNodi)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumIntFond)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumIntInt)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumIntText)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numCifreDec)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumScaleText)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumHeightText)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cLevMIN)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cLevMAX)).BeginInit();
            this.m_cGroupBoxPresent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumCurve)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_QuotaCurve2D)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cOffsetIsobanda)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cpEndColor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cpMidColor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cpStartColor)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_btnOk
            // 
            resources.ApplyResources(m_btnOk, "m_btnOk");
            m_btnOk.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
            m_btnOk.Name = "m_btnOk";
            this.toolTip1.SetToolTip(m_btnOk, resources.GetString("m_btnOk.ToolTip"));
            m_btnOk.UseVisualStyleBackColor = true;
            m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // m_btnCancel
            // 
            resources.ApplyResources(m_btnCancel, "m_btnCancel");
            m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            m_btnCancel.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
            m_btnCancel.Name = "m_btnCancel";
            this.toolTip1.SetToolTip(m_btnCancel, resources.GetString("m_btnCancel.ToolTip"));
            m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            this.toolTip1.SetToolTip(this.label3, resources.GetString("label3.ToolTip"));
            // 
            // m_lblName
            // 
            resources.ApplyResources(this.m_lblName, "m_lblName");
            this.m_lblName.Name = "m_lblName";
            this.toolTip1.SetToolTip(this.m_lblName, resources.GetString("m_lblName.ToolTip"));
            // 
            // m_txtName
            // 
            resources.ApplyResources(this.m_txtName, "m_txtName");
            this.m_txtName.BackColor = System.Drawing.Color.White;
            this.m_txtName.Name = "m_txtName";
            this.m_txtName.ReadOnly = true;
            this.toolTip1.SetToolTip(this.m_txtName, resources.GetString("m_txtName.ToolTip"));
            // 
            // m_lblTitolo
            // 
            resources.ApplyResources(this.m_lblTitolo, "m_lblTitolo");
            this.m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
            this.m_lblTitolo.Name = "m_lblTitolo";
            this.toolTip1.SetToolTip(this.m_lblTitolo, resources.GetString("m_lblTitolo.ToolTip"));
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.BackColor = System.Drawing.Color.FromArgb(235, 235, 235);
            this.panel2.Controls.Add(this.label17);
            this.panel2.Controls.Add(this.m_numArrot);
            this.panel2.Controls.Add(this.label1);
            this.panel2.Controls.Add(this.label2);
            this.panel2.Controls.Add(this.m_btnColorFond);
            this.panel2.Controls.Add(this.m_LinkColorFond);
            this.panel2.Controls.Add(this.m_LblColorProj);
            this.panel2.Controls.Add(this.m_btnColorInt);
            this.panel2.Controls.Add(this.m_LinkColorInt);
            this.panel2.Controls.Add(this.m_NumNodi);
            this.panel2.Controls.Add(this.label6);
            this.panel2.Controls.Add(this.m_NumIntFond);
            this.panel2.Controls.Add(this.label5);
            this.panel2.Controls.Add(this.m_NumIntInt);
            this.panel2.Controls.Add(this.label4);
            this.panel2.Name = "panel2";
            this.toolTip1.SetToolTip(this.panel2, resources.GetString("panel2.ToolTip"));
            // 
            // label17
            // 
            resources.ApplyResources(this.label17, "label17");
            this.label17.Name = "label17";
            this.toolTip1.SetToolTip(this.label17, resources.GetString("label17.ToolTip"));
            // 
            // m_numArrot
            // 
            resources.ApplyResources(this.m_numArrot, "m_numArrot");
            this.m_numArrot.Minimum = 1M;
            this.m_numArrot.Name = "m_numArrot";
            this.toolTip1.SetToolTip(this.m_numArrot, resources.GetString("m_numArrot.ToolTip"));
            this.m_numArrot.Value = 20M;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            this.toolTip1.SetToolTip(this.label1, resources.GetString("label1.ToolTip"));
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Name = "label2";
            this.toolTip1.SetToolTip(this.label2, resources.GetString("label2.ToolTip"));
            // 
            // m_btnColorFond
            // 
            resources.ApplyResources(this.m_btnColorFond, "m_btnColorFond");
            this.m_btnColorFond.BackColor = System.Drawing.Color.Red;
            this.m_btnColorFond.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_btnColorFond.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_btnColorFond.Name = "m_btnColorFond";
            this.m_btnColorFond.TabStop = false;
            this.toolTip1.SetToolTip(this.m_btnColorFond, resources.GetString("m_btnColorFond.ToolTip"));
            // 
            // m_LinkColorFond
            // 
            resources.ApplyResources(this.m_LinkColorFond, "m_LinkColorFond");
            this.m_LinkColorFond.ActiveLinkColor = System.Drawing.Color.FromArgb(39, 91, 177);
            this.m_LinkColorFond.LinkColor = System.Drawing.Color.FromArgb(39, 91, 177);
            this.m_LinkColorFond.Name = "m_LinkColorFond";
            this.m_LinkColorFond.TabStop = true;
            this.toolTip1.SetToolTip(this.m_LinkColorFond, resources.GetString("m_LinkColorFond.ToolTip"));
            this.m_LinkColorFond.VisitedLinkColor = System.Drawing.Color.Gray;
            this.m_LinkColorFond.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_LinkColorFond_LinkClicked);
            // 
            // m_LblColorProj
            // 
            resources.ApplyResources(this.m_LblColorProj, "m_LblColorProj");
            this.m_LblColorProj.BackColor = System.Drawing.Color.Transparent;
            this.m_LblColorProj.ForeColor = System.Drawing.Color.Black;
            this.m_LblColorProj.Name = "m_LblColorProj";
            this.toolTip1.SetToolTip(this.m_LblColorProj, resources.GetString("m_LblColorProj.ToolTip"));
            // 
            // m_btnColorInt
            // 
            resources.ApplyResources(this.m_btnColorInt, "m_btnColorInt");
            this.m_btnColorInt.BackColor = System.Drawing.Color.Black;
            this.m_btnColorInt.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_btnColorInt.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_btnColorInt.Name = "m_btnColorInt";
            this.m_btnColorInt.TabStop = false;
            this.toolTip1.SetToolTip(this.m_btnColorInt, resources.GetString("m_btnColorInt.ToolTip"));
            // 
            // m_LinkColorInt
            // 
            resources.ApplyResources(this.m_LinkColorInt, "m_LinkColorInt");
            this.m_LinkColorInt.ActiveLinkColor = System.Drawing.Color.FromArgb(39, 91, 177);
            this.m_LinkColorInt.LinkColor = System.Drawing.Color.FromArgb(39, 91, 177);
            this.m_LinkColorInt.Name = "m_LinkColorInt";
            this.m_LinkColorInt.TabStop = true;
            this.toolTip1.SetToolTip(this.m_LinkColorInt, resources.GetString("m_LinkColorInt.ToolTip"));
            this.m_LinkColorInt.VisitedLinkColor = System.Drawing.Color.Gray;
            this.m_LinkColorInt.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_LinkColorInt_LinkClicked);
            // 
            // m_NumNodi
            // 
            resources.ApplyResources(this.m_NumNodi, "m_NumNodi");
            this.m_NumNodi.Minimum = 1M;
            this.m_NumNodi.Name = "m_NumNodi";
            this.toolTip1.SetToolTip(this.m_NumNodi, resources.GetString("m_NumNodi.ToolTip"));
            this.m_NumNodi.Value = 5M;
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            this.toolTip1.SetToolTip(this.label6, resources.GetString("label6.ToolTip"));
            // 
            // m_NumIntFond
            // 
            resources.ApplyResources(this.m_NumIntFond, "m_NumIntFond");
            this.m_NumIntFond.DecimalPlaces = 3;
            this.m_NumIntFond.Increment = 0.001M;
            this.m_NumIntFond.Maximum = 100000M;
            this.m_NumIntFond.Minimum = 0.001M;
            this.m_NumIntFond.Name = "m_NumIntFond";
            this.toolTip1.SetToolTip(this.m_NumIntFond, resources.GetString("m_NumIntFond.ToolTip"));
            this.m_NumIntFond.Value = 5M;
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.ForeColor = System.Drawing.Color.Black;
            this.label5.Name = "label5";
            this.toolTip1.SetToolTip(this.label5, resources.GetString("label5.ToolTip"));
            // 
            // m_NumIntInt
            // 
            resources.ApplyResources(this.m_NumIntInt, "m_NumIntInt");
            this.m_NumIntInt.DecimalPlaces = 3;
            this.m_NumIntInt.Increment = 0.001M;
            this.m_NumIntInt.Maximum = 10000M;
            this.m_NumIntInt.Minimum = 0.001M;
            this.m_NumIntInt.Name = "m_NumIntInt";
            this.toolTip1.SetToolTip(this.m_NumIntInt, resources.GetString("m_NumIntInt.ToolTip"));
            this.m_NumIntInt.Value = 1M;
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            this.toolTip1.SetToolTip(this.label4, resources.GetString("label4.ToolTip"));
            // 
            // m_NumIntText
            // 
            resources.ApplyResources(this.m_NumIntText, "m_NumIntText");
            this.m_NumIntText.Minimum = 1M;
            this.m_NumIntText.Name = "m_NumIntText";
            this.toolTip1.SetToolTip(this.m_NumIntText, resources.GetString("m_NumIntText.ToolTip"));
            this.m_NumIntText.Value = 10M;
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            this.toolTip1.SetToolTip(this.label7, resources.GetString("label7.ToolTip"));
            // 
            // m_txtLayerCurve
            // 
            resources.ApplyResources(this.m_txtLayerCurve, "m_txtLayerCurve");
            this.m_txtLayerCurve.BackColor = System.Drawing.Color.White;
            this.m_txtLayerCurve.Name = "m_txtLayerCurve";
            this.m_txtLayerCurve.ReadOnly = true;
            this.m_txtLayerCurve.TabStop = false;
            this.toolTip1.SetToolTip(this.m_txtLayerCurve, resources.GetString("m_txtLayerCurve.ToolTip"));
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.m_numCifreDec);
            this.groupBox1.Controls.Add(this.label10);
            this.groupBox1.Controls.Add(this.m_NumScaleText);
            this.groupBox1.Controls.Add(this.label9);
            this.groupBox1.Controls.Add(this.m_NumHeightText);
            this.groupBox1.Controls.Add(this.label8);
            this.groupBox1.Controls.Add(this.m_ckExtreme);
            this.groupBox1.Controls.Add(this.m_NumIntText);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            this.toolTip1.SetToolTip(this.groupBox1, resources.GetString("groupBox1.ToolTip"));
            // 
            // m_numCifreDec
            // 
            resources.ApplyResources(this.m_numCifreDec, "m_numCifreDec");
            this.m_numCifreDec.Maximum = 10M;
            this.m_numCifreDec.Name = "m_numCifreDec";
            this.toolTip1.SetToolTip(this.m_numCifreDec, resources.GetString("m_numCifreDec.ToolTip"));
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            this.toolTip1.SetToolTip(this.label10, resources.GetString("label10.ToolTip"));
            // 
            // m_NumScaleText
            // 
            resources.ApplyResources(this.m_NumScaleText, "m_NumScaleText");
            this.m_NumScaleText.Increment = 500M;
            this.m_NumScaleText.Maximum = 100000M;
            this.m_NumScaleText.Minimum = 1M;
            this.m_NumScaleText.Name = "m_NumScaleText";
            this.toolTip1.SetToolTip(this.m_NumScaleText, resources.GetString("m_NumScaleText.ToolTip"));
            this.m_NumScaleText.Value = 1000M;
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            this.toolTip1.SetToolTip(this.label9, resources.GetString("label9.ToolTip"));
            // 
            // m_NumHeightText
            // 
            resources.ApplyResources(this.m_NumHeightText, "m_NumHeightText");
            this.m_NumHeightText.DecimalPlaces = 1;
            this.m_NumHeightText.Minimum = 0.1M;
            this.m_NumHeightText.Name = "m_NumHeightText";
            this.toolTip1.SetToolTip(this.m_NumHeightText, resources.GetString("m_NumHeightText.ToolTip"));
            this.m_NumHeightText.Value = 1M;
            this.m_NumHeightText.ValueChanged += new System.EventHandler(this.m_NumHeightText_ValueChanged);
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            this.toolTip1.SetToolTip(this.label8, resources.GetString("label8.ToolTip"));
            // 
            // m_ckExtreme
            // 
            resources.ApplyResources(this.m_ckExtreme, "m_ckExtreme");
            this.m_ckExtreme.Checked = true;
            this.m_ckExtreme.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_ckExtreme.Name = "m_ckExtreme";
            this.toolTip1.SetToolTip(this.m_ckExtreme, resources.GetString("m_ckExtreme.ToolTip"));
            this.m_ckExtreme.UseVisualStyleBackColor = true;
            this.m_ckExtreme.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // m_btnCalcQuotaMin
            // 
            resources.ApplyResources(this.m_btnCalcQuotaMin, "m_btnCalcQuotaMin");
            this.m_btnCalcQuotaMin.Name = "m_btnCalcQuotaMin";
            this.toolTip1.SetToolTip(this.m_btnCalcQuotaMin, resources.GetString("m_btnCalcQuotaMin.ToolTip"));
            this.m_btnCalcQuotaMin.UseVisualStyleBackColor = true;
            this.m_btnCalcQuotaMin.Click += new System.EventHandler(this.m_btnCalcQuotaMin_Click);
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            this.toolTip1.SetToolTip(this.label13, resources.GetString("label13.ToolTip"));
            // 
            // m_cLevMIN
            // 
            resources.ApplyResources(this.m_cLevMIN, "m_cLevMIN");
            this.m_cLevMIN.DecimalPlaces = 3;
            this.m_cLevMIN.Maximum = 1000000M;
            this.m_cLevMIN.Minimum = -9999999M;
            this.m_cLevMIN.Name = "m_cLevMIN";
            this.toolTip1.SetToolTip(this.m_cLevMIN, resources.GetString("m_cLevMIN.ToolTip"));
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.Name = "label14";
            this.toolTip1.SetToolTip(this.label14, resources.GetString("label14.ToolTip"));
            // 
            // m_cLevMAX
            // 
            resources.ApplyResources(this.m_cLevMAX, "m_cLevMAX");
            this.m_cLevMAX.DecimalPlaces = 3;
            this.m_cLevMAX.Maximum = 10000000M;
            this.m_cLevMAX.Minimum = -9999999M;
            this.m_cLevMAX.Name = "m_cLevMAX";
            this.toolTip1.SetToolTip(this.m_cLevMAX, resources.GetString("m_cLevMAX.ToolTip"));
            // 
            // m_txtArea3d
            // 
            resources.ApplyResources(this.m_txtArea3d, "m_txtArea3d");
            this.m_txtArea3d.BackColor = System.Drawing.Color.White;
            this.m_txtArea3d.Name = "m_txtArea3d";
            this.m_txtArea3d.ReadOnly = true;
            this.toolTip1.SetToolTip(this.m_txtArea3d, resources.GetString("m_txtArea3d.ToolTip"));
            // 
            // m_cLevEnable
            // 
            resources.ApplyResources(this.m_cLevEnable, "m_cLevEnable");
            this.m_cLevEnable.Name = "m_cLevEnable";
            this.toolTip1.SetToolTip(this.m_cLevEnable, resources.GetString("m_cLevEnable.ToolTip"));
            this.m_cLevEnable.UseVisualStyleBackColor = true;
            // 
            // m_txtArea
            // 
            resources.ApplyResources(this.m_txtArea, "m_txtArea");
            this.m_txtArea.BackColor = System.Drawing.Color.White;
            this.m_txtArea.Name = "m_txtArea";
            this.m_txtArea.ReadOnly = true;
            this.toolTip1.SetToolTip(this.m_txtArea, resources.GetString("m_txtArea.ToolTip"));
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            this.label15.Name = "label15";
            this.toolTip1.SetToolTip(this.label15, resources.GetString("label15.ToolTip"));
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            this.toolTip1.SetToolTip(this.label12, resources.GetString("label12.ToolTip"));
            // 
            // m_txtDisl
            // 
            resources.ApplyResources(this.m_txtDisl, "m_txtDisl");
            this.m_txtDisl.BackColor = System.Drawing.Color.White;
            this.m_txtDisl.Name = "m_txtDisl";
            this.m_txtDisl.ReadOnly = true;
            this.toolTip1.SetToolTip(this.m_txtDisl, resources.GetString("m_txtDisl.ToolTip"));
            // 
            // m_cmbModelli
            // 
            resources.ApplyResources(this.m_cmbModelli, "m_cmbModelli");
            this.m_cmbModelli.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbModelli.FormattingEnabled = true;
            this.m_cmbModelli.Name = "m_cmbModelli";
            this.toolTip1.SetToolTip(this.m_cmbModelli, resources.GetString("m_cmbModelli.ToolTip"));
            this.m_cmbModelli.SelectedIndexChanged += new System.EventHandler(this.m_cmbModelli_SelectedIndexChanged);
            // 
            // m_lblModelli
            // 
            resources.ApplyResources(this.m_lblModelli, "m_lblModelli");
            this.m_lblModelli.Name = "m_lblModelli";
            this.toolTip1.SetToolTip(this.m_lblModelli, resources.GetString("m_lblModelli.ToolTip"));
            this.m_lblModelli.Click += new System.EventHandler(this.m_lblModelli_Click);
            // 
            // m_btnModelNew
            // 
            resources.ApplyResources(this.m_btnModelNew, "m_btnModelNew");
            this.m_btnModelNew.Name = "m_btnModelNew";
            this.m_btnModelNew.Tag = "";
            this.toolTip1.SetToolTip(this.m_btnModelNew, resources.GetString("m_btnModelNew.ToolTip"));
            this.m_btnModelNew.UseVisualStyleBackColor = true;
            this.m_btnModelNew.Click += new System.EventHandler(this.m_btnFolderNew_Click);
            // 
            // m_cCalcBoundingBox
            // 
            resources.ApplyResources(this.m_cCalcBoundingBox, "m_cCalcBoundingBox");
            this.m_cCalcBoundingBox.Name = "m_cCalcBoundingBox";
            this.m_cCalcBoundingBox.Tag = "";
            this.toolTip1.SetToolTip(this.m_cCalcBoundingBox, resources.GetString("m_cCalcBoundingBox.ToolTip"));
            this.m_cCalcBoundingBox.UseVisualStyleBackColor = true;
            this.m_cCalcBoundingBox.Click += new System.EventHandler(this.m_cCalcBoundingBox_Click);
            // 
            // m_cSetNumCurve
            // 
            resources.ApplyResources(this.m_cSetNumCurve, "m_cSetNumCurve");
            this.m_cSetNumCurve.Name = "m_cSetNumCurve";
            this.m_cSetNumCurve.Tag = "";
            this.toolTip1.SetToolTip(this.m_cSetNumCurve, resources.GetString("m_cSetNumCurve.ToolTip"));
            this.m_cSetNumCurve.UseVisualStyleBackColor = true;
            this.m_cSetNumCurve.Click += new System.EventHandler(this.m_cSetNumCurve_Click);
            // 
            // m_btnVideo
            // 
            resources.ApplyResources(this.m_btnVideo, "m_btnVideo");
            this.m_btnVideo.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_btnVideo.Image = Properties.AnpCustomResource.imgVideoHelp;
            this.m_btnVideo.Name = "m_btnVideo";
            this.m_btnVideo.Tag = "";
            this.toolTip1.SetToolTip(this.m_btnVideo, resources.GetString("m_btnVideo.ToolTip"));
            this.m_btnVideo.UseVisualStyleBackColor = true;
            this.m_btnVideo.Click += new System.EventHandler(this.m_btnVideo_Click);
            // 
            // m_cGroupBoxPresent
            // 
            resources.ApplyResources(this.m_cGroupBoxPresent, "m_cGroupBoxPresent");
            this.m_cGroupBoxPresent.Controls.Add(this.m_cSetNumCurve);
            this.m_cGroupBoxPresent.Controls.Add(this.m_chkExtractPoint);
            this.m_cGroupBoxPresent.Controls.Add(this.m_cCalcBoundingBox);
            this.m_cGroupBoxPresent.Controls.Add(this.label13);
            this.m_cGroupBoxPresent.Controls.Add(this.m_btnCalcQuotaMin);
            this.m_cGroupBoxPresent.Controls.Add(this.label14);
            this.m_cGroupBoxPresent.Controls.Add(this.m_txtArea3d);
            this.m_cGroupBoxPresent.Controls.Add(this.m_cLevMIN);
            this.m_cGroupBoxPresent.Controls.Add(this.m_txtArea);
            this.m_cGroupBoxPresent.Controls.Add(this.label15);
            this.m_cGroupBoxPresent.Controls.Add(this.m_txtDisl);
            this.m_cGroupBoxPresent.Controls.Add(this.m_cLevMAX);
            this.m_cGroupBoxPresent.Controls.Add(this.m_cLevEnable);
            this.m_cGroupBoxPresent.Controls.Add(this.label12);
            this.m_cGroupBoxPresent.Controls.Add(this.label11);
            this.m_cGroupBoxPresent.Controls.Add(this.m_NumCurve);
            this.m_cGroupBoxPresent.Controls.Add(this.m_lblExtend);
            this.m_cGroupBoxPresent.Controls.Add(this.m_QuotaCurve2D);
            this.m_cGroupBoxPresent.Controls.Add(this.m_ckCurve2D);
            this.m_cGroupBoxPresent.Name = "m_cGroupBoxPresent";
            this.m_cGroupBoxPresent.TabStop = false;
            this.toolTip1.SetToolTip(this.m_cGroupBoxPresent, resources.GetString("m_cGroupBoxPresent.ToolTip"));
            // 
            // m_chkExtractPoint
            // 
            resources.ApplyResources(this.m_chkExtractPoint, "m_chkExtractPoint");
            this.m_chkExtractPoint.Name = "m_chkExtractPoint";
            this.toolTip1.SetToolTip(this.m_chkExtractPoint, resources.GetString("m_chkExtractPoint.ToolTip"));
            this.m_chkExtractPoint.UseVisualStyleBackColor = true;
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            this.toolTip1.SetToolTip(this.label11, resources.GetString("label11.ToolTip"));
            // 
            // m_NumCurve
            // 
            resources.ApplyResources(this.m_NumCurve, "m_NumCurve");
            this.m_NumCurve.Increment = 5M;
            this.m_NumCurve.Maximum = 100000M;
            this.m_NumCurve.Minimum = -10000M;
            this.m_NumCurve.Name = "m_NumCurve";
            this.toolTip1.SetToolTip(this.m_NumCurve, resources.GetString("m_NumCurve.ToolTip"));
            this.m_NumCurve.Value = 10M;
            // 
            // m_lblExtend
            // 
            resources.ApplyResources(this.m_lblExtend, "m_lblExtend");
            this.m_lblExtend.Name = "m_lblExtend";
            this.toolTip1.SetToolTip(this.m_lblExtend, resources.GetString("m_lblExtend.ToolTip"));
            // 
            // m_QuotaCurve2D
            // 
            resources.ApplyResources(this.m_QuotaCurve2D, "m_QuotaCurve2D");
            this.m_QuotaCurve2D.Increment = 10M;
            this.m_QuotaCurve2D.Maximum = 100000000000M;
            this.m_QuotaCurve2D.Minimum = -100000000000M;
            this.m_QuotaCurve2D.Name = "m_QuotaCurve2D";
            this.toolTip1.SetToolTip(this.m_QuotaCurve2D, resources.GetString("m_QuotaCurve2D.ToolTip"));
            // 
            // m_ckCurve2D
            // 
            resources.ApplyResources(this.m_ckCurve2D, "m_ckCurve2D");
            this.m_ckCurve2D.Name = "m_ckCurve2D";
            this.toolTip1.SetToolTip(this.m_ckCurve2D, resources.GetString("m_ckCurve2D.ToolTip"));
            this.m_ckCurve2D.UseVisualStyleBackColor = true;
            this.m_ckCurve2D.CheckedChanged += new System.EventHandler(this.m_ckCurve2D_CheckedChanged);
            // 
            // m_cOffsetIsobanda
            // 
            resources.ApplyResources(this.m_cOffsetIsobanda, "m_cOffsetIsobanda");
            this.m_cOffsetIsobanda.DecimalPlaces = 3;
            this.m_cOffsetIsobanda.Name = "m_cOffsetIsobanda";
            this.toolTip1.SetToolTip(this.m_cOffsetIsobanda, resources.GetString("m_cOffsetIsobanda.ToolTip"));
            // 
            // label16
            // 
            resources.ApplyResources(this.label16, "label16");
            this.label16.BackColor = System.Drawing.Color.Transparent;
            this.label16.ForeColor = System.Drawing.Color.Black;
            this.label16.Name = "label16";
            this.toolTip1.SetToolTip(this.label16, resources.GetString("label16.ToolTip"));
            // 
            // m_txtUnitBand
            // 
            resources.ApplyResources(this.m_txtUnitBand, "m_txtUnitBand");
            this.m_txtUnitBand.BackColor = System.Drawing.Color.White;
            this.m_txtUnitBand.Name = "m_txtUnitBand";
            this.toolTip1.SetToolTip(this.m_txtUnitBand, resources.GetString("m_txtUnitBand.ToolTip"));
            // 
            // m_lblBandUnit
            // 
            resources.ApplyResources(this.m_lblBandUnit, "m_lblBandUnit");
            this.m_lblBandUnit.BackColor = System.Drawing.Color.Transparent;
            this.m_lblBandUnit.ForeColor = System.Drawing.Color.Black;
            this.m_lblBandUnit.Name = "m_lblBandUnit";
            this.toolTip1.SetToolTip(this.m_lblBandUnit, resources.GetString("m_lblBandUnit.ToolTip"));
            // 
            // m_chck3D
            // 
            resources.ApplyResources(this.m_chck3D, "m_chck3D");
            this.m_chck3D.Name = "m_chck3D";
            this.toolTip1.SetToolTip(this.m_chck3D, resources.GetString("m_chck3D.ToolTip"));
            this.m_chck3D.UseVisualStyleBackColor = true;
            // 
            // m_lblMidcolor
            // 
            resources.ApplyResources(this.m_lblMidcolor, "m_lblMidcolor");
            this.m_lblMidcolor.BackColor = System.Drawing.Color.Transparent;
            this.m_lblMidcolor.ForeColor = System.Drawing.Color.Black;
            this.m_lblMidcolor.Name = "m_lblMidcolor";
            this.toolTip1.SetToolTip(this.m_lblMidcolor, resources.GetString("m_lblMidcolor.ToolTip"));
            // 
            // m_lblEndColor
            // 
            resources.ApplyResources(this.m_lblEndColor, "m_lblEndColor");
            this.m_lblEndColor.BackColor = System.Drawing.Color.Transparent;
            this.m_lblEndColor.ForeColor = System.Drawing.Color.Black;
            this.m_lblEndColor.Name = "m_lblEndColor";
            this.toolTip1.SetToolTip(this.m_lblEndColor, resources.GetString("m_lblEndColor.ToolTip"));
            // 
            // m_lblStartColor
            // 
            resources.ApplyResources(this.m_lblStartColor, "m_lblStartColor");
            this.m_lblStartColor.BackColor = System.Drawing.Color.Transparent;
            this.m_lblStartColor.ForeColor = System.Drawing.Color.Black;
            this.m_lblStartColor.Name = "m_lblStartColor";
            this.toolTip1.SetToolTip(this.m_lblStartColor, resources.GetString("m_lblStartColor.ToolTip"));
            // 
            // m_cpEndColor
            // 
            resources.ApplyResources(this.m_cpEndColor, "m_cpEndColor");
            this.m_cpEndColor.BackColor = System.Drawing.Color.LightYellow;
            this.m_cpEndColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_cpEndColor.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_cpEndColor.Name = "m_cpEndColor";
            this.m_cpEndColor.TabStop = false;
            this.toolTip1.SetToolTip(this.m_cpEndColor, resources.GetString("m_cpEndColor.ToolTip"));
            this.m_cpEndColor.Click += new System.EventHandler(this.m_cpEndColor_Click);
            // 
            // m_cpMidColor
            // 
            resources.ApplyResources(this.m_cpMidColor, "m_cpMidColor");
            this.m_cpMidColor.BackColor = System.Drawing.Color.OrangeRed;
            this.m_cpMidColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_cpMidColor.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_cpMidColor.Name = "m_cpMidColor";
            this.m_cpMidColor.TabStop = false;
            this.toolTip1.SetToolTip(this.m_cpMidColor, resources.GetString("m_cpMidColor.ToolTip"));
            this.m_cpMidColor.Click += new System.EventHandler(this.m_cpMidColor_Click);
            // 
            // m_cpStartColor
            // 
            resources.ApplyResources(this.m_cpStartColor, "m_cpStartColor");
            this.m_cpStartColor.BackColor = System.Drawing.Color.Indigo;
            this.m_cpStartColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_cpStartColor.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_cpStartColor.Name = "m_cpStartColor";
            this.m_cpStartColor.TabStop = false;
            this.toolTip1.SetToolTip(this.m_cpStartColor, resources.GetString("m_cpStartColor.ToolTip"));
            this.m_cpStartColor.Click += new System.EventHandler(this.m_cpStartColor_Click);
            // 
            // m_chkIsoBande
            // 
            resources.ApplyResources(this.m_chkIsoBande, "m_chkIsoBande");
            this.m_chkIsoBande.Name = "m_chkIsoBande";
            this.toolTip1.SetToolTip(this.m_chkIsoBande, resources.GetString("m_chkIsoBande.ToolTip"));
            this.m_chkIsoBande.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this.m_chkIsoBande);
            this.groupBox2.Controls.Add(this.m_cOffsetIsobanda);
            this.groupBox2.Controls.Add(this.label16);
            this.groupBox2.Controls.Add(this.m_cpEndColor);
            this.groupBox2.Controls.Add(this.m_cpMidColor);
            this.groupBox2.Controls.Add(this.m_lblStartColor);
            this.groupBox2.Controls.Add(this.m_cpStartColor);
            this.groupBox2.Controls.Add(this.m_lblEndColor);
            this.groupBox2.Controls.Add(this.m_lblMidcolor);
            this.groupBox2.Controls.Add(this.m_txtUnitBand);
            this.groupBox2.Controls.Add(this.m_chck3D);
            this.groupBox2.Controls.Add(this.m_lblBandUnit);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            this.toolTip1.SetToolTip(this.groupBox2, resources.GetString("groupBox2.ToolTip"));
            // 
            // AnpSurfaceCurveLivDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = m_btnCancel;
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.m_cGroupBoxPresent);
            this.Controls.Add(this.m_btnVideo);
            this.Controls.Add(this.m_btnModelNew);
            this.Controls.Add(this.m_cmbModelli);
            this.Controls.Add(this.m_lblModelli);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.m_txtLayerCurve);
            this.Controls.Add(this.panel2);
            this.Controls.Add(m_btnOk);
            this.Controls.Add(m_btnCancel);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.m_lblName);
            this.Controls.Add(this.m_txtName);
            this.Controls.Add(this.m_lblTitolo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "AnpSurfaceCurveLivDlg";
            this.ShowIcon = false;
            this.toolTip1.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.Load += new System.EventHandler(this.AnpSurfaceCurveLivDlg_Load);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numArrot)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnColorFond)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnColorInt)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumNodi)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumIntFond)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumIntInt)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumIntText)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numCifreDec)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumScaleText)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumHeightText)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cLevMIN)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cLevMAX)).EndInit();
            this.m_cGroupBoxPresent.ResumeLayout(false);
            this.m_cGroupBoxPresent.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumCurve)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_QuotaCurve2D)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cOffsetIsobanda)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cpEndColor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cpMidColor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cpStartColor)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
