/*
 * Edits how the target surface is shown: a fill color, a detail picture and a raster image picked
 * from the drawing's IMAGE entities, each saved through SetXData under "VIRTUAL" with its own key.
 * LoadFrame must run after the constructor, because it stores the parent form and fills every
 * control from the stored surface data. The handlers then change m_cSurfaceDef and the XData
 * together. The text of each link doubles as a state flag that decides whether a click selects or
 * deletes. A list of the other surfaces opens their own dialog on double-click.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Drawing;

using Autodesk.AutoCAD.DatabaseServices;
using Image = System.Drawing.Image;
using Colors = Autodesk.AutoCAD.Colors; 

namespace Virtual
{
    public partial class RensavikSurfacesUC : UserControl
    {
        /// <summary>
        /// Only LoadFrame sets this. The double-click and create-surface handlers set its Opacity,
        /// so LoadFrame has to run before the user can reach them.
        /// </summary>
        private   Form          m_cFormParent   = null;
        /// <summary>
        /// Only the reference is kept, even though the constructor takes it by ref. The handlers
        /// write Color and Detail straight onto this object, so anyone holding the same instance
        /// sees the change.
        /// </summary>
        private   RensavikSurface    m_cSurfaceDef   = null;
        /// <summary>
        /// This is the image whose SURFACETARGETIMAGE key was last written. The combo handler
        /// clears that key on it before it writes the new selection.
        /// </summary>
        private   RensavikRasterImage m_cImage       = null;


        public RensavikSurfacesUC(ref RensavikSurface cSurfaceDef)
        {
            InitializeComponent();

            m_cSurfaceDef = cSurfaceDef;
        }
    //-----------------------------------------------------------------------------
    public void LoadFrame(Form cFormParent)
    {
        m_cFormParent = cFormParent;

        // This choice decides which panel is shown. The color and detail are read only when a
        // target surface is defined.
        if(Program.LandDocument.Database.IsTargetSurfaceDefine == true)
        {
            m_PnlSurfaceTarget.Visible = true;
            m_PnlNoLayers.Visible = false;
            
        //--- Cargamos los datos de Surface a visualizar ---

            Color cColor;
            // GetColor returns false for an empty or badly formed color. In that case the swatch
            // becomes transparent and the link offers to select a color.
            if(GetColor(m_cSurfaceDef.Color, out cColor) == true)
            {
                m_btnTerrainColor.BackColor = cColor;
                if(cColor == Color.Transparent)
                    m_cLinkColor.Text = RensavikCustomResource.lblSelect;
                else
                    m_cLinkColor.Text = RensavikCustomResource.lblDelColor;
            }
            else
            {
                m_btnTerrainColor.BackColor = Color.Transparent;
                m_cLinkColor.Text = RensavikCustomResource.lblSelect;
            }
        
        //-----------------------
        //--- Detalle Surface ---
            if(String.IsNullOrEmpty(m_cSurfaceDef.Detail) == true)
            {
                m_ptcDetail.Image = null;
                m_linkDetail.Text = RensavikCustomResource.lblSelect;
            }
            else if (System.IO.File.Exists(m_cSurfaceDef.Detail) == false)
            {
                // A saved path whose file is gone is wiped from the XData, so the next load takes
                // the empty branch. The link goes back to its select state.
                Program.LandDocument.Database.SetXData(m_cSurfaceDef.GetObjectId(), "VIRTUAL", "SURFACETARGETDETAIL", "");
                m_linkDetail.Text = RensavikCustomResource.lblSelect;
            }
            else
            {
                try
                {
                    // Image.FromFile throws on a file that is unreadable or not an image. The
                    // message is shown and the link keeps its current text.
                    m_ptcDetail.Image = Image.FromFile(m_cSurfaceDef.Detail);
                    m_linkDetail.Text = RensavikCustomResource.lblDelImage;
                }
                catch
                {
                    MessageBox.Show(RensavikCustomResource.msgImageNotCorrect);
                }
            }
        }
        else
        {
            // With no target surface the editor is reset and hidden. The image combo and the
            // surface list below are still filled.
            m_btnTerrainColor.BackColor = Color.Transparent; 
            m_cLinkColor.Text = RensavikCustomResource.lblSelect;

            m_ptcDetail.Image = null;
            m_linkDetail.Text = RensavikCustomResource.lblSelect;

            m_PnlSurfaceTarget.Visible = false;
            m_PnlNoLayers.Visible      = true;
        }
        //-------------
        //--- Image ---
        FillComboImages();
        RensavikRasterImage cImage;
        // The stored image is used only when it is found and its file still exists on disk.
        Boolean bFoundImage = Program.LandDocument.Database.LoadImageSurfaceTargetFromDb(out cImage);
        if (bFoundImage == true && File.Exists(cImage.Path) == true)
        {
            try
            {
                m_ptcImage.Image = Image.FromFile(cImage.Path);
                m_cImage = cImage;

                // The match is by Name because the combo holds new objects built by
                // FillComboImages. Setting SelectedItem fires the combo handler, which is attached
                // again by then. That handler clears this image's key and writes its name back.
                for (int i = 0; i < m_cmbImages.Items.Count; i++)
                {
                    RensavikRasterImage imagen = (RensavikRasterImage)m_cmbImages.Items[i];
                    if (imagen.Name == m_cImage.Name)
                    {
                        m_cmbImages.SelectedItem = imagen;
                        break;
                    }
                }
            }
            catch
            {
                MessageBox.Show(RensavikCustomResource.msgImageNotCorrect);
            }
        }

        //----------------------
        FillLVOtherSurfaces();
    }
    //-----------------------------------------------------------------------------
    private void FillComboImages()
    {
        // The handler is detached so that Clear and the placeholder selection do not clear the
        // XData of m_cImage.
        m_cmbImages.SelectedIndexChanged -= m_cmbImages_SelectedIndexChanged;
        m_cmbImages.DisplayMember = "Name";
        m_cmbImages.Items.Clear();

        // The placeholder at index 0 is shown as "(" + lblSelect + ")". The combo handler treats
        // index 0 as no image.
        RensavikRasterImage cImageAux = new RensavikRasterImage();
        cImageAux.Name = "(" + RensavikCustomResource.lblSelect + ")";
        m_cmbImages.Items.Add(cImageAux);
        m_cmbImages.SelectedIndex = 0;

        ObjectId[] cObjectsId;
        // Each IMAGE entity is resolved to a RensavikRasterImage, and ids that fail to resolve are
        // skipped.
        Boolean bFound = RensavikPromptMng.GetEntitiesIdByType("IMAGE", out cObjectsId);
        if (bFound == true)
        {
            foreach (ObjectId cObjectId in cObjectsId)
            {
                bFound = RensavikPromptMng.GetRasteImageById(cObjectId, out cImageAux);
                if (bFound == true)
                    m_cmbImages.Items.Add(cImageAux);
            }
        }

        m_cmbImages.SelectedIndexChanged += m_cmbImages_SelectedIndexChanged;
    }
    //-----------------------------------------------------------------------------
    private void FillLVOtherSurfaces()
    {
        // The list is rebuilt from scratch on each call. Each Tag holds its surface for the
        // double-click handler.
        List<RensavikSurface> cSurfaces = Program.LandDocument.Database.OtherSurfaces;
        m_cLVOtherSurfaces.Items.Clear();

        ListViewItem cItemLv;
        foreach(RensavikSurface cSurface in cSurfaces)
        {
            cItemLv = m_cLVOtherSurfaces.Items.Add(cSurface.Name);
            cItemLv.Tag = cSurface;
        }

        // When there are no other surfaces, the create link and the label take the place of the
        // empty list.
        if(cSurfaces.Count == 0)
        {
            m_cLVOtherSurfaces.Visible  = false;
            m_LinkCreaSurface.Visible   = true;
            m_LblNoLayers.Visible       = true;
        }
        else
        {
            m_cLVOtherSurfaces.Visible  = true;
            m_LinkCreaSurface.Visible   = false;
            m_LblNoLayers.Visible       = false;
        }

    }
    //-----------------------------------------------------------------------------
    private Boolean GetColor(String csColor, out Color cColor)
    {
        // Green is only a default. Callers use cColor only when the result is true.
        cColor = Color.Green;

        if(String.IsNullOrEmpty(m_cSurfaceDef.Color) == true)
            return(false);

    //--- rgb ---
        int iRed, iGreen, iBlue;
        // The format is "R G B" with single spaces. "12 200 40" gives three tokens and
        // Color.FromArgb(12,200,40). "12  200 40" splits into four tokens, including an empty one,
        // and returns false. Convert.ToInt32 throws on a non-numeric token, and FromArgb throws on
        // values outside 0–255.
        String[] csColorMap = m_cSurfaceDef.Color.Split(new Char[] {' '});
        if(csColorMap.Length != 3)
            return(false);
        iRed    = Convert.ToInt32(csColorMap[0]);
        iGreen  = Convert.ToInt32(csColorMap[1]);
        iBlue   = Convert.ToInt32(csColorMap[2]);

        cColor = Color.FromArgb(iRed, iGreen, iBlue);
        return(true);
    }
    //-----------------------------------------------------------------------------
    private void m_btnTerrainColor_Click(object sender, EventArgs e)
    {
        // Without a surface there is nothing to color or to save.
        if(m_cSurfaceDef == null)
        {
            MessageBox.Show(RensavikCustomResource.msgSurfaceNotDefine, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }
        DialogResult cDlgRes = m_ColorDlg.ShowDialog();
        if(cDlgRes == DialogResult.Cancel)
            return;

        Color cColor = m_ColorDlg.Color;
        // This builds the same space-separated form that GetColor parses. For example, R=255 G=128
        // B=0 gives "255 128 0".
        String csColor = cColor.R + " " + cColor.G + " " + cColor.B;

        m_cSurfaceDef.Color = csColor;
        m_cLinkColor.Text = RensavikCustomResource.lblDelColor;

        m_btnTerrainColor.BackColor = m_ColorDlg.Color;
        Program.LandDocument.Database.SetXData(m_cSurfaceDef.GetObjectId(), "VIRTUAL", "SURFACETARGETCOLOR", csColor);

        // Only for AutoCAD surfaces, the same RGB is also passed to RensavikLayerMngr.Create for a
        // layer named after the surface.
        if (m_cSurfaceDef.SurfaceType == RensavikSurfaceType.ACAD_SURFACE)
        {
            RensavikLayerMngr cLayerMng = new RensavikLayerMngr();
            Colors.Color cAcadColor = Colors.Color.FromRgb(cColor.R, cColor.G, cColor.B);
            ObjectId idLayer;
            cLayerMng.Create(m_cSurfaceDef.Name, true, cAcadColor, out idLayer);
        }
    }
    //-----------------------------------------------------------------------------
    // Establecer o borrar Color 
    private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
    //--- Click sobre Link para establecer el Color ---
        if (m_cLinkColor.Text == RensavikCustomResource.lblSelect)
        {
            // The lblSelect text means no color is set. The click handler is reused directly
            // because it ignores its arguments.
            m_btnTerrainColor_Click(null, null);
            return;
        }

    //--- Click sobre Link para Borrar el Color ---
        DialogResult cDlgRes = MessageBox.Show(RensavikCustomResource.msgSureDelObjectSel, RensavikCustomResource.msgAttention, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
        // The box offers only Yes and No, so any answer other than No goes on to delete.
        if (cDlgRes == DialogResult.No)
        {
            return;
    }

        // As when clearing the detail, m_cSurfaceDef.Color is cleared along with the drawing
        // and display.
        m_cLinkColor.Text = RensavikCustomResource.lblSelect;
        m_btnTerrainColor.BackColor = Color.Transparent;
        String csValueSave = "";
        // The swatch and link are reset even when there is no surface. The stored color and XData
        // are cleared only when a surface exists.
        if(m_cSurfaceDef != null)
        {
            m_cSurfaceDef.Color = csValueSave;
            Program.LandDocument.Database.SetXData(m_cSurfaceDef.GetObjectId(), "VIRTUAL", "SURFACETARGETCOLOR", csValueSave);
        }
    }
    //-----------------------------------------------------------------------------
        // Establecer o borrar imagen de detalle
    private void m_linkDetail_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        //--- Click sobre Link para establecer la Imagen ---
        if (m_linkDetail.Text == RensavikCustomResource.lblSelect)
        {
            // This uses the same text flag as the color link: lblSelect opens the file picker, and
            // any other text asks to delete.
            m_ptcDetail_Click(null, null);
            return;
        }
        // Borrar la imagen del objeto Surface
        DialogResult cDlgRes = MessageBox.Show(RensavikCustomResource.msgSureDelObjectSel, RensavikCustomResource.msgAttention, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
        if (cDlgRes == DialogResult.No)
        {
         return;
        }
        m_linkDetail.Text = RensavikCustomResource.lblSelect;

        String csValueSave = "";
        m_cSurfaceDef.Detail = csValueSave;
        m_ptcDetail.Image = null;

        // An empty string in XData is what LoadFrame reads as no detail.
        Program.LandDocument.Database.SetXData(m_cSurfaceDef.GetObjectId(), "VIRTUAL", "SURFACETARGETDETAIL", csValueSave);
    }
    //-----------------------------------------------------------------------------
    // Seleccionar imagen de detalle
    private void m_ptcDetail_Click(object sender, EventArgs e)
    {
        if (m_cSurfaceDef == null)
        {
            MessageBox.Show(RensavikCustomResource.msgSurfaceNotDefine, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }
        // The picker opens in the shared details folder.
        m_cOpenFIleDlg.InitialDirectory = RensavikCommon.DetailsFolderPathName;
        DialogResult cDlgRes = m_cOpenFIleDlg.ShowDialog();

        if (cDlgRes == DialogResult.Cancel)
            return;

        try
        {
            String csFileName = m_cOpenFIleDlg.FileName;
            // The picture loads first. If Image.FromFile throws, the lines after it do not run, so
            // Detail, the link and the XData stay unchanged.
            m_ptcDetail.Image = Image.FromFile(csFileName);
            m_linkDetail.Text = RensavikCustomResource.lblDelImage;
            m_cSurfaceDef.Detail = csFileName;
            Program.LandDocument.Database.SetXData(m_cSurfaceDef.GetObjectId(), "VIRTUAL", "SURFACETARGETDETAIL", csFileName);
        }
        catch
        {
            MessageBox.Show(RensavikCustomResource.msgImageNotCorrect);
        }
    }

    //-----------------------------------------------------------------------------
    private void m_cLVOtherSurfaces_DoubleClick(object sender, EventArgs e)
    {
        // MultiSelect is off, so index 0 is the only possible selection.
        if(m_cLVOtherSurfaces.SelectedItems.Count == 0)
            return;

        ListViewItem cItem = m_cLVOtherSurfaces.SelectedItems[0];
        RensavikSurface   cSurface = cItem.Tag as RensavikSurface;
        if(cSurface == null)
            return;

        // The parent is hidden by setting Opacity to 0 rather than being closed. The surface
        // dialog opens modeless, owned by this control.
        m_cFormParent.Opacity = 0;
        RensavikSurfaceDlg cForm = new RensavikSurfaceDlg(ref cSurface);
        cForm.Show(this);
    }
    //-----------------------------------------------------------------------------
    private void m_LinkCreaSurface_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        // This hides the parent and then hands over to the main panel and the surfaces command.
        m_cFormParent.Opacity = 0;
        Program.EnableMainPanel();
        Program.CmdSurfaces();
    }
    //-----------------------------------------------------------------------------
    private Boolean ManageSurfaces()
    {
        // The result is always true.
        Program.ManageSurfaces(true);
        RensavikUtil.AcSetFocus();
        return (true);
    }
    //-----------------------------------------------------------------------------
    private void m_cmbImages_SelectedIndexChanged(object sender, EventArgs e)
    {
        // The previous image's key is cleared first, so the name moves with the selection.
        // Choosing the placeholder only clears the key.
        if (m_cImage != null)
            Program.LandDocument.Database.SetXData(m_cImage.Image.ObjectId, "VIRTUAL", "SURFACETARGETIMAGE", "");

        //--- Sin selección o con selección "Seleccionar" ---
        if (m_cmbImages.SelectedIndex == -1 || m_cmbImages.SelectedIndex == 0)
        {
            // The default picture resource is restored and no key is written.
            m_ptcImage.Image = Virtual.Properties.Resources.imgPictures;
            return;
        }

        //--- Con selección distinta a "Seleccionar" ---
        try
        {
            RensavikRasterImage cImage = (RensavikRasterImage)m_cmbImages.SelectedItem;
            m_cImage = cImage;
            // m_cImage is already updated at this point. If loading throws, the new image's key is
            // not written and the exception text is shown.
            m_ptcImage.Image = Image.FromFile(cImage.Path);
            Program.LandDocument.Database.SetXData(m_cImage.Image.ObjectId, "VIRTUAL", "SURFACETARGETIMAGE", cImage.Name);
        }
        catch(System.Exception ex)
        {
            MessageBox.Show(ex.Message);
        }
    }
    }
}
