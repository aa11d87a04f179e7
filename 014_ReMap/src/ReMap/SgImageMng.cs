/*
 * Converts between GDI+ images and JPEG-encoded byte arrays. Both methods return null for null
 * input or on failure.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace ReMap
{
    public static class SgImageMng
    {
        public static byte[] ImageToByteArray(Image cImage)
        {
            if (cImage == null) return null;

            MemoryStream cStream = new MemoryStream();
            try
            {
                // Always re-encodes as JPEG, whatever the source format. A failure is shown to the
                // user in a message box.
                cImage.Save(cStream, ImageFormat.Jpeg);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return null;
            }
            return cStream.ToArray();
        }

        public static Image ByteArrayToImage(byte[] cData)
        {
            if (cData == null) return null;

            Image cImage;
            try
            {
                // The stream is not disposed, since GDI+ needs it to stay open for the lifetime of
                // the returned image.
                MemoryStream cStream = new MemoryStream(cData);
                cImage = Image.FromStream(cStream);
            }
            catch
            {
                return null;
            }
            return cImage;
        }
    }
}
