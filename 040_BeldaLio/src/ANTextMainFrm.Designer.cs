using System;

namespace BeldaLio
{
    public partial class ANTextMainFrm : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) { components.Dispose(); }
            base.Dispose(disposing);
        }

        private void m_biAlignLeft_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            m_biAlignLeft.Down = true;
            m_biCenter.Down = false;
            m_biAlignRight.Down = false;
            m_biGiustify.Down = false;
            AlignStyle();
        }

        private void AlignStyle()
        {
            if (m_biAlignLeft.Down) { m_cTextControl.Selection.ParagraphFormat.Alignment = TXTextControl.HorizontalAlignment.Left; }
            if (m_biCenter.Down) { m_cTextControl.Selection.ParagraphFormat.Alignment = TXTextControl.HorizontalAlignment.Center; }
            if (m_biAlignRight.Down) { m_cTextControl.Selection.ParagraphFormat.Alignment = TXTextControl.HorizontalAlignment.Right; }
            if (m_biGiustify.Down) { m_cTextControl.Selection.ParagraphFormat.Alignment = TXTextControl.HorizontalAlignment.Justify; }
        }

        private void m_biGiustify_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            m_biGiustify.Down = true;
            m_biAlignLeft.Down = false;
            m_biAlignRight.Down = false;
            m_biCenter.Down = false;
            AlignStyle();
        }

        private void m_biCenter_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            m_biCenter.Down = true;
            m_biAlignLeft.Down = false;
            m_biAlignRight.Down = false;
            m_biGiustify.Down = false;
            AlignStyle();
        }

        private void m_biAlignRight_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            m_biAlignRight.Down = true;
            m_biAlignLeft.Down = false;
            m_biCenter.Down = false;
            m_biGiustify.Down = false;
            AlignStyle();
        }

        private void m_biElNumerato_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            m_biElNumerato.Down = true;
            m_biElPuntato.Down = false;

            m_cTextControl.Selection.ListFormat.Type = TXTextControl.ListType.Numbered;
            m_cTextControl.Selection.ListFormat.NumberFormat = TXTextControl.NumberFormat.CapitalLetters;
        }

        private void m_biElPuntato_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            m_biElNumerato.Down = false;
            m_biElPuntato.Down = true;
            m_cTextControl.Selection.ListFormat.Type = TXTextControl.ListType.Bulleted;
        }

        private void m_sbiLayout_Popup(object sender, EventArgs e)
        {
            LoadStatusView();
        }

        private void m_sbiCasellaTesto_Popup(object sender, EventArgs e)
        {
            m_biBorderTextFrame.Down = m_cTextControl.TextFrameMarkerLines;
        }

        public TXTextControl.TextField SelectByID(int nFieldID)
        {
            TXTextControl.TextField TextField = null;

            foreach (TXTextControl.TextField tf in m_cTextControl.TextFields)
            {
                if (nFieldID == tf.ID)
                {
                    TextField = tf;
                }
            }

            return TextField;
        }

        private void repositoryItemSpinEdit3_Click(object sender, EventArgs e)
        {
        }

        private void repositoryItemSpinEdit3_EditValueChanged(object sender, EventArgs e)
        {
            DevExpress.XtraBars.Ribbon.GalleryItem gi =
                GetFontItemByFont(m_biFont.Caption, gddFont.Gallery);

            SetFont(m_biFont.Caption, gi);

            m_cTextControl.Focus();
        }

        private void repositoryItemSpinEdit3_ValueChanged(object sender, EventArgs e)
        {
        }

        private void barButtonItem2_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
        }

        private void barButtonItem3_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
        }

        private void barEditItem2_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
        }
    }
}
