/*
 * Shows an image file in a dialog, turned upright by its EXIF orientation tag (0x0112), and lets
 * the user pick one of two choices. The constructor loads the file, asks GetItextRotation for an
 * angle and rotates the image when it is not zero. Each choice button sets Choice and closes with
 * OK, while the close button returns Cancel.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace ZenriTra.Dialogs.GeoMap
{
    public partial class AnpGeoChoiseDlg : Form
    {
        public enum GeoChoice : int
        {
            None=0,
            Orig=1,
            Orient=2,
        }
        /// <summary>
        /// Stays None unless one of the two choice buttons is clicked.
        /// </summary>
        public GeoChoice Choice;
        /// <summary>
        /// Returns 0 when the tag is absent, shorter than two bytes or throws on read, so such
        /// images are shown unrotated.
        /// </summary>
        private static float GetItextRotation(System.Drawing.Image img)
        {
            try
            {
                if (!img.PropertyIdList.Contains(0x0112))
                    return 0f;

                var prop = img.GetPropertyItem(0x0112);
                if (prop == null || prop.Value == null || prop.Value.Length < 2)
                    return 0f;

                int orientation = System.BitConverter.ToUInt16(prop.Value, 0);

                // Example: tag 6 gives -90, and the constructor then rotates by 90. Other values,
                // mirrored ones included, give 0.
                switch (orientation)
                {
                    case 6: return -90f;
                    case 3: return 180f;
                    case 8: return 90f;
                    default: return 0f;
                }
            }
            catch
            {
                return 0f;
            }
        }
        public AnpGeoChoiseDlg(string csImage)
        {
            InitializeComponent();
            // A missing file leaves the picture box empty.
            if (System.IO.File.Exists(csImage))
            {
                System.Drawing.Image picture1=System.Drawing.Image.FromFile(csImage);
                float iAngle = GetItextRotation(picture1);
                // The loaded image is disposed only after rotation; otherwise PicDetail keeps
                // displaying it.
                if (iAngle != 0)
                {
                    PicDetail.Image = AnReportsPlug.Class.AnReportUtils.RotateImageNoCrop(picture1, -iAngle);
                    picture1.Dispose();
                }
                else
                {
                    PicDetail.Image = picture1;
                }                
            }
        }

        private void btnOrig_Click(object sender, EventArgs e)
        {
            this.Choice = GeoChoice.Orig;
            this.DialogResult = System.Windows.Forms.DialogResult.OK ;
        }

        private void btnOrient_Click(object sender, EventArgs e)
        {
            this.Choice = GeoChoice.Orient;
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }
    }
}
