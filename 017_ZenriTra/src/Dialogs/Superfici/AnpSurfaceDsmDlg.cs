/*
 * Builds a DSM surface in the drawing from raster images, optionally clipped to a picked polyline.
 * The constructor fills the image list from the drawing and shows its count, and the image link
 * can replace that list with the user's own selection. The polyline link stores a border entity,
 * and the select-polyline button clears it again. On OK, DoCreateSurface may clip every image to
 * the border, checks the grid step, then passes the images, the border id and the step to the
 * surface manager, setting the result and closing only when that call reports Ok.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;

using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using ZenriTra.Properties;

namespace ZenriTra.Dialogs.Superfici
{
    public partial class AnpSurfaceDsmDlg : Form
    {
        /// <summary>
        /// Surface given by the caller; the form reads its name for the name box and for creation.
        /// </summary>
        private AnpSurface m_cSurface;
        private bool m_bIsNew;
        public string m_csFileName { get; set; }
        /// <summary>
        /// True when the caller reports the raster as already cut; the constructor then disables
        /// the cut checkbox.
        /// </summary>
        private bool m_bRatesrJustCutted;
        List<AnpModel> m_cModelsList;
        /// <summary>
        /// Border polyline stored by SelPoly; null means no border, so ObjectId.Null is passed to
        /// surface creation.
        /// </summary>
        Entity EntityBorder;
        ObjectId[] m_cEntitiesSel;
        /// <summary>
        /// Images used for both clipping and creation; filled from the drawing at construction and
        /// replaced wholesale by a new selection.
        /// </summary>
        List<RasterImage> m_cListImg;
        //###########################################
        public AnpSurfaceDsmDlg()
        {
            InitializeComponent();
            m_cSurface = new AnpSurface();
        }
        //###########################################
        public AnpSurfaceDsmDlg(AnpSurface cSurface, bool bNew, bool bRatesrJustCutted)
        {
            InitializeComponent();
            m_cSurface = cSurface;
            m_bIsNew = bNew;
            m_txtName.Text = cSurface.Name;
            m_txtName.Enabled = false;

            m_cListImg = AnpUtil.GetListImageInDrawing(false);

            // The name box is filled only for exactly one image: 1 image shows its name, while 0
            // or 3 leave it empty; the count label is set either way.
            if (m_cListImg.Count == 1)
                m_txtGifName.Text = m_cListImg[0].Name;
            else
                m_txtGifName.Text = string.Empty;

            m_lblGeoTiffNumber.Text = "( " + m_cListImg.Count.ToString() + " )";

            m_bRatesrJustCutted = bRatesrJustCutted;
            if (m_bRatesrJustCutted)
                m_chdCutDsm.Enabled = false;
        }
        //###########################################
        private void m_cLblSelPoly_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SelPoly();
        }
        //###########################################
        private void SelPoly()
        {
            // A result of 1 or more counts as a failed pick; EntityBorder is an out argument, so
            // whatever the call writes there stays even when the warning is shown.
            if (AnpPromptMng.SelectEntity(out EntityBorder, "LWPOLYLINE,POLYLINE",
                                       ZenriTra.Properties.AnpCustomResource.msgSelPolyline,
                                       "") >= 1)
            {
                AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgobjError);
                return;
            }
            m_txtBorderNumber.Visible = true;
            m_txtBorderNumber.Text = "( 1 )";
        }
        //###########################################
        private void m_cBtnSelPolyLine_Click(object sender, EventArgs e)
        {
            // Drops the stored border and hides its count, so the next creation runs without a
            // border.
            EntityBorder = null;
            m_txtBorderNumber.Text = string.Empty;
            m_txtBorderNumber.Visible = false;
        }
        //###########################################
        private void m_btnOk_Click(object sender, EventArgs e)
        {
            DoCreateSurface();
        }
        //###########################################
        private void DoCreateSurface()
        {
            try
            {
                // variabili
                double dGridStep;
                ObjectId BorderId = ObjectId.Null;

                // ##################################
                // Switch multiple polygon
                // ##################################
                Settings.Default.g_bCreatePolyFace = false;

                // ##################################
                // Ritaglio DSM
                // ##################################
                if (m_chdCutDsm.Checked)
                {
                    // Clipping runs before the step check and creation; a failed clip aborts with
                    // a message.
                    if (CutDSM() == false)
                    {
                        AnpPromptMng.WriteMessage(ZenriTra.Properties.AnpCustomResource.msg_error_raster_cuting);// impossibile eseguire il ritaglio"
                        return;
                    }
                }

                // ##################################
                // Step
                // ##################################
                dGridStep = System.Convert.ToDouble(m_NumGridStep.Value);
                // The control's decimal value becomes a double; zero or a negative step aborts
                // before anything is created.
                if (dGridStep <= 0)
                {
                    AnpPromptMng.WriteMessage(ZenriTra.Properties.AnpCustomResource.msgDistErr);
                    return;
                }

                if (EntityBorder != null)
                {
                    BorderId = EntityBorder.ObjectId;
                }

                // ##################################
                // Create surface
                // ##################################
                if (AnpSurfacesMng.CreateDSMSurface(m_cListImg, BorderId, dGridStep, m_txtName.Text) != AnpCommon.Status.Ok)
                {
                    return;
                }

                DialogResult = DialogResult.OK;
                Close();
            }
            catch (System.Exception ex)
            {
                AnpPromptMng.WriteMessage(ex.Message);
            }
        }
        //###########################################
        private bool CutDSM()
        {
            try
            {
                // The border vertices are read once and reused for every image; the first image
                // that fails to clip stops the loop with false, leaving earlier images already
                // clipped, and any exception also yields false.
                List<Point3d> lst = AnpPolylineMng.GetPoints3DFromPolyline(EntityBorder.ObjectId);
                foreach (RasterImage item in m_cListImg)
                {
                    if (AnpPromptMng.ClipRaster(item, lst) == false)
                        return false;
                }
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }
        //###########################################
        private void m_SelectDsm_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AnpPromptMng.SelectEntities(
                "IMAGE",
                ZenriTra.Properties.AnpCustomResource.msgSelEnt,
                out m_cEntitiesSel);

            // The list is replaced, not extended: picking 3 images shows ( 3 ), rebuilds the list
            // from those ids and empties the name box.
            m_lblGeoTiffNumber.Text = "( " + m_cEntitiesSel.Length.ToString() + " )";
            // Fill DSM list
            m_cListImg.Clear();
            foreach (ObjectId IdImage in m_cEntitiesSel)
            {
                DBObject Enty;
                AnpPromptMng.GetEntityById(IdImage,out Enty);
                // Cast with as, so an object that is not a RasterImage is added to the list as
                // null.
                RasterImage entity = Enty as RasterImage;
                m_cListImg.Add(entity);
            }
            // Fill text box
            if (m_cEntitiesSel.Length == 1)
                m_txtGifName.Text = m_cListImg[0].Name;
            else
                m_txtGifName.Text = string.Empty;
        }
        //###########################################
        private void BtnHelp_Click(object sender, EventArgs e)
        {
            AnpCommon.GoToUrl("https://docs.example/2025-superficie-da-dsm-dtm/");
        }
    }
}
