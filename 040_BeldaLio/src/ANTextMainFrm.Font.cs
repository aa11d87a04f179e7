/*
 * Builds and drives the ribbon's font and font-colour controls for the text editor, and forwards
 * header/footer and bold/italic/underline commands to it. At startup, InitFontGallery and
 * InitColorGallery fill paired galleries (a drop-down and a ribbon gallery) with the same
 * GalleryItem objects, so checking one item shows in both. Clicks in either gallery go through
 * SetFont or SetResultColor, which change the editor's current selection and record the chosen
 * item. CurrentFontChanged runs the other way: it looks up the items matching the selection's font
 * name and colour and checks them. The CurrentFontItem and CurrentColorItem setters keep at most
 * one checked item per kind and scroll both galleries to it.
 */
using System;
using DevExpress.XtraBars.Ribbon;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using TXTextControl;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraBars;

namespace BeldaLio
{
    public partial class ANTextMainFrm
    {
        /// <summary>
        /// Draws "Aa" centred in black on a white width×height bitmap as a font preview. Any
        /// exception is swallowed and the bitmap is returned as it stands, so a font that cannot be
        /// created yields an unfilled image rather than an error.
        /// </summary>
        private System.Drawing.Image GetFontImage(int width, int height, string fontName, int fontSize)
        {
            Rectangle sourceRect = new Rectangle(0, 0, width, height);
            System.Drawing.Image result = new Bitmap(width, height);
            try
            {
                using (Font font = new Font(fontName, fontSize))
                {
                    Graphics gr = Graphics.FromImage(result);
                    gr.FillRectangle(Brushes.White, sourceRect);
                    using (StringFormat sf = new StringFormat())
                    {
                        sf.Alignment = StringAlignment.Center;
                        sf.LineAlignment = StringAlignment.Center;
                        gr.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                        gr.DrawString("Aa", font, Brushes.Black, sourceRect, sf);
                        gr.Dispose();
                    }
                }
            }
            catch { }
            return result;
        }

        /// <summary>
        /// Adds one item per installed font family to both groups, with a 32×28 preview drawn at 12
        /// points. The Tag holds a 9-point Font that gddFont_Gallery_CustomDrawItemText uses to
        /// draw the caption. Symbol fonts get the default appearance font instead, so their names
        /// stay readable, and are marked in the description. If the 9-point font cannot be created,
        /// the item is skipped and goes into neither group.
        /// </summary>
        private void InitFont(GalleryItemGroup groupDropDown, GalleryItemGroup galleryGroup)
        {
            foreach (FontFamily family in FontFamily.Families)
            {
                string fontName = family.Name;
                GalleryItem galleryItem = new GalleryItem();
                galleryItem.Caption = fontName;
                galleryItem.Image = GetFontImage(32, 28, fontName, 12);
                galleryItem.HoverImage = galleryItem.Image;
                galleryItem.Description = fontName;
                galleryItem.Hint = fontName;
                try
                {
                    galleryItem.Tag = new Font(fontName, 9);
                    if (DevExpress.Utils.ControlUtils.IsSymbolFont((Font)galleryItem.Tag))
                    {
                        galleryItem.Tag = new Font(DevExpress.Utils.AppearanceObject.DefaultFont.FontFamily, 9);
                        galleryItem.Description += " (Symbol Font)";
                    }
                }
                catch { continue; }
                // The same item object goes into both groups, so its Checked state is shared
                // between the drop-down and the ribbon gallery.
                groupDropDown.Items.Add(galleryItem);
                galleryGroup.Items.Add(galleryItem);
            }
        }

        private void InitFontGallery()
        {
            InitFont(gddFont.Gallery.Groups[0], rgbiFont.Gallery.Groups[0]);
            // The ribbon size box starts at 8.
            beiFontSize.EditValue = 8;
        }

        /// <summary>
        /// Applies the named font to the selection at a fixed 12 points, with bold, italic and
        /// underline taken from the ribbon toggle buttons, not from the selection. Size is
        /// multiplied by 20 for the text control, so 12 becomes 240.
        /// </summary>
        private void SetFont(string fontName, GalleryItem item)
        {
            System.Drawing.Font cFont = new System.Drawing.Font(fontName, 12, rtPadFontStyleEx());
            m_cTextControl.Selection.FontName = cFont.Name;
            m_cTextControl.Selection.FontSize = Convert.ToInt32(cFont.Size * 20);
            m_cTextControl.Selection.Bold = cFont.Bold;
            m_cTextControl.Selection.Italic = cFont.Italic;
            m_cTextControl.Selection.Underline = (cFont.Underline == true ? FontUnderlineStyle.Single : FontUnderlineStyle.None);

            // A null item leaves the checked gallery item unchanged, but the caption is still
            // updated.
            if (item != null) CurrentFontItem = item;
            this.m_biFont.Caption = fontName;
        }


        private GalleryItem fCurrentFontItem;
        /// <summary>
        /// Setting the same item is a no-op. Otherwise the old item is unchecked, and a non-null
        /// new item is checked and scrolled into view. Setting null just clears the check.
        /// </summary>
        private GalleryItem CurrentFontItem
        {
            get { return fCurrentFontItem; }
            set
            {
                if (fCurrentFontItem == value) return;
                if (fCurrentFontItem != null) fCurrentFontItem.Checked = false;
                fCurrentFontItem = value;
                if (fCurrentFontItem != null)
                {
                    fCurrentFontItem.Checked = true;
                    MakeFontVisible(fCurrentFontItem);
                }
            }
        }
        /// <summary>
        /// Syncs both galleries with the selection. A name or colour with no matching caption
        /// yields null, which unchecks the previous item.
        /// </summary>
        private void CurrentFontChanged()
        {
            if (m_cTextControl.Selection == null) return;

            CurrentFontItem = GetFontItemByFont(m_cTextControl.Selection.FontName, rgbiFont.Gallery);
            CurrentColorItem = GetColorItemByColor(m_cTextControl.Selection.ForeColor, rgbiFontColor.Gallery);
        }
        /// <summary>
        /// Matches on caption against Color.Name. Only named colours can match, because a colour
        /// built from raw ARGB values has a hex string as its name.
        /// </summary>
        private GalleryItem GetColorItemByColor(Color color, DevExpress.XtraBars.Ribbon.Gallery.BaseGallery gallery)
        {
            foreach (GalleryItemGroup group in gallery.Groups)
                foreach (GalleryItem item in group.Items)
                    if (item.Caption == color.Name) return item;
            return null;
        }
        /// <summary>
        /// Exact, case-sensitive caption comparison, returning the first match across all groups or
        /// null.
        /// </summary>
        private GalleryItem GetFontItemByFont(string fontName, DevExpress.XtraBars.Ribbon.Gallery.BaseGallery gallery)
        {
            foreach (GalleryItemGroup group in gallery.Groups)
                foreach (GalleryItem item in group.Items)
                    if (item.Caption == fontName) return item;
            return null;
        }

        /// <summary>
        /// Scrolls both font galleries to the stored current item. The parameter is not read.
        /// </summary>
        private void MakeFontVisible(GalleryItem item)
        {
            gddFont.Gallery.MakeVisible(fCurrentFontItem);
            rgbiFont.Gallery.MakeVisible(fCurrentFontItem);
        }


        private GalleryItem fCurrentColorItem;
        private GalleryItem CurrentColorItem
        {
            get { return fCurrentColorItem; }
            set
            {
                if (fCurrentColorItem == value) return;
                if (fCurrentColorItem != null) fCurrentColorItem.Checked = false;
                fCurrentColorItem = value;
                if (fCurrentColorItem != null)
                {
                    fCurrentColorItem.Checked = true;
                    MakeColorVisible(fCurrentColorItem);
                }
            }
        }
        private void MakeColorVisible(GalleryItem item)
        {
            gddFontColor.Gallery.MakeVisible(fCurrentColorItem);
            rgbiFontColor.Gallery.MakeVisible(fCurrentColorItem);
        }

        private void gddFont_Popup(object sender, EventArgs e)
        {
            MakeFontVisible(CurrentFontItem);
        }

        private void gddFontColor_Popup(object sender, EventArgs e)
        {
            MakeColorVisible(CurrentColorItem);
        }

        private void gddFont_Gallery_ItemClick(object sender, GalleryItemClickEventArgs e)
        {
            SetFont(e.Item.Caption, e.Item);
        }

        private void rpgFont_CaptionButtonClick(object sender, RibbonPageGroupEventArgs e)
        {
            ShowFontDialog();
        }

        private void iFont_ItemClick(object sender, ItemClickEventArgs e)
        {
            ShowFontDialog();
        }

        /// <summary>
        /// Applies the colour popup's last result colour to the selection.
        /// </summary>
        private void iFontColor_ItemClick(object sender, ItemClickEventArgs e)
        {
            m_cTextControl.Selection.ForeColor = cp.ResultColor;
        }

        protected string SelectFont
        {
            get
            {
                return m_cTextControl.Selection.FontName;
            }
        }

        /// <summary>
        /// Opens the font dialog seeded from the selection and applies the result to it. The
        /// selection size is divided by 20 in integer arithmetic, so 240 gives 12 and 230 gives 11.
        /// A result of 0 (stored size below 20) falls back to the raw value. An empty font name
        /// falls back to the control's own font.
        /// </summary>
        private void ShowFontDialog()
        {
            Font newFont = null;

            float size = m_cTextControl.Selection.FontSize / 20;
            if (size == 0)
                size = m_cTextControl.Selection.FontSize;

            if (!String.IsNullOrEmpty(SelectFont))
            {
                newFont = new Font(SelectFont, size, rtPadFontStyleEx());
            }
            else
            {
                newFont = m_cTextControl.Font;
            }
            DevExpress.Tutorials.Controls.XtraFontDialog dlg = new DevExpress.Tutorials.Controls.XtraFontDialog(newFont);
            if ((dlg.ShowDialog() == DialogResult.OK))
            {
                m_cTextControl.Selection.FontName = dlg.ResultFont.Name;
                // Rounds to whole points before scaling: 11.5 rounds to 12 and becomes 240, and
                // Convert.ToInt32 rounds 10.5 to 10, giving 200.
                m_cTextControl.Selection.FontSize = Convert.ToInt32(dlg.ResultFont.Size) * 20;
                beiFontSize.EditValue = dlg.ResultFont.Size;
                m_cTextControl.Selection.Bold = dlg.ResultFont.Bold;
                m_cTextControl.Selection.Italic = dlg.ResultFont.Italic;
                m_cTextControl.Selection.Underline = (dlg.ResultFont.Underline == true ? FontUnderlineStyle.Single : FontUnderlineStyle.None);
            }
        }

        private void rgbiFont_Gallery_ItemClick(object sender, GalleryItemClickEventArgs e)
        {
            SetFont(e.Item.Caption, e.Item);
        }

        /// <summary>
        /// Owner-draws the item text: the description uses the normal appearance, and the caption
        /// uses the Font stored in the item's Tag by InitFont. The caption appearance is cloned so
        /// that changing its font does not alter the shared one. Handled suppresses the default
        /// text drawing.
        /// </summary>
        private void gddFont_Gallery_CustomDrawItemText(object sender, GalleryItemCustomDrawEventArgs e)
        {
            DevExpress.XtraBars.Ribbon.ViewInfo.GalleryItemViewInfo info = e.ItemInfo as DevExpress.XtraBars.Ribbon.ViewInfo.GalleryItemViewInfo;
            info.PaintAppearance.ItemDescription.DrawString(e.Cache, e.Item.Description, info.DescriptionBounds);
            DevExpress.Utils.AppearanceObject app = info.PaintAppearance.ItemCaption.Clone() as DevExpress.Utils.AppearanceObject;
            app.Font = (Font)e.Item.Tag;
            e.Cache.Graphics.DrawString(e.Item.Caption, app.Font, app.GetForeBrush(e.Cache), info.CaptionBounds);
            e.Handled = true;
        }
        #region Color
        /// <summary>
        /// Web colours except Transparent go into the first group of both colour galleries. System
        /// colours go only into the drop-down's second group, so the ribbon gallery never shows
        /// them. The Tag holds the Color, which the owner-draw and click handlers cast back.
        /// </summary>
        private void InitColorGallery()
        {
            gddFontColor.BeginUpdate();
            foreach (Color item in ColorListBoxViewInfo.WebColors)
            {
                if (item == Color.Transparent) continue;
                GalleryItem i = new GalleryItem();
                i.Caption = item.Name;
                i.Tag = item;
                i.Hint = item.Name;
                gddFontColor.Gallery.Groups[0].Items.Add(i);
                rgbiFontColor.Gallery.Groups[0].Items.Add(i);
            }
            foreach (Color item in ColorListBoxViewInfo.SystemColors)
            {
                GalleryItem i = new GalleryItem();
                i.Caption = item.Name;
                i.Tag = item;
                gddFontColor.Gallery.Groups[1].Items.Add(i);
            }
            gddFontColor.EndUpdate();
        }

        #endregion

        /// <summary>
        /// Paints the whole item rectangle with the colour in its Tag instead of an image. The cast
        /// throws if a Tag is not a Color.
        /// </summary>
        private void gddFontColor_Gallery_CustomDrawItemImage(object sender, GalleryItemCustomDrawEventArgs e)
        {
            Color color = (Color)e.Item.Tag;
            using (Brush brush = new SolidBrush(color))
            {
                e.Cache.FillRectangle(brush, e.Bounds);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Creates the colour popup on first use, stores the colour there, applies it to the
        /// selection and checks the matching item when one is given.
        /// </summary>
        private void SetResultColor(Color color, GalleryItem item)
        {
            if (cp == null) CreateColorPopup(popupControlContainer1);
            cp.ResultColor = color;
            m_cTextControl.Selection.ForeColor = cp.ResultColor;
            if (item != null) CurrentColorItem = item;
        }

        private void gddFontColor_Gallery_ItemClick(object sender, GalleryItemClickEventArgs e)
        {
            SetResultColor((Color)e.Item.Tag, e.Item);
        }

        /// <summary>
        /// Creates the colour popup if needed, then shows it at the mouse's screen position.
        /// </summary>
        private void rpgFontColor_CaptionButtonClick(object sender, RibbonPageGroupEventArgs e)
        {
            if (cp == null) CreateColorPopup(popupControlContainer1);
            popupControlContainer1.ShowPopup(ribbon.Manager, Control.MousePosition);
        }

        private void rgbiFontColor_Gallery_ItemClick(object sender, GalleryItemClickEventArgs e)
        {
            SetResultColor((Color)e.Item.Tag, e.Item);
        }

        #region HawderAndFooter
        private void m_biSwitchBetweenHeaderAndFooter_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            SwitchBetweenHeaderAndFooter();
        }

        private void m_biDefault_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            GoToDefault();
        }

        private void m_biIntFirstPage_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            GoToFirstPage();
        }

        private void m_biRemove_ItemClick(object sender, ItemClickEventArgs e)
        {
            RemoveHeaderFooter();
        }
        #endregion

        /// <summary>
        /// Combines the pressed ribbon toggles into one FontStyle, for example Bold and Underline
        /// down gives Bold | Underline, and none down gives Regular.
        /// </summary>
        private System.Drawing.FontStyle rtPadFontStyleEx()
        {
            System.Drawing.FontStyle new_style = System.Drawing.FontStyle.Regular;

            if (m_biBold.Down)
                new_style |= System.Drawing.FontStyle.Bold;

            if (m_biItalic.Down)
                new_style |= System.Drawing.FontStyle.Italic;

            if (m_biUnderLine.Down)
                new_style |= System.Drawing.FontStyle.Underline;

            return new_style;
        }

        private void m_biBold_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Toggles the selection's bold state itself, not the button's Down state.
            m_cTextControl.Selection.Bold = !m_cTextControl.Selection.Bold;
        }

        private void m_biItalic_ItemClick(object sender, ItemClickEventArgs e)
        {
            m_cTextControl.Selection.Italic = !m_cTextControl.Selection.Italic;
        }

        private void m_biUnderLine_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Any underline style other than Single, including a non-single style, is replaced by
            // Single.
            if (m_cTextControl.Selection.Underline == FontUnderlineStyle.Single)
            {
                m_cTextControl.Selection.Underline = FontUnderlineStyle.None;
            }
            else
            {
                m_cTextControl.Selection.Underline = FontUnderlineStyle.Single;
            }
        }
    }
}
