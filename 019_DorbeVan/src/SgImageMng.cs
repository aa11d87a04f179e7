using System;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;

namespace DorbeVan
{
    public static class SgImageMng
    {
        /// <summary>
        /// Converte l'immagine in byte array
        /// </summary>
        /// <param name="cImage">Immagine da convertire</param>
        /// <returns>Byte array</returns>
        public static byte[] ImageToByteArray(Image cImage)
        {
            if (cImage == null)
                return null;

            MemoryStream cMs = new MemoryStream();
            
            try
            {
                // Always re-encodes as JPEG, so the stored bytes are lossy and carry no
                // transparency, whatever the source format.
                cImage.Save(cMs, ImageFormat.Jpeg);
            }
            catch (Exception e)
            {
                // Errors are shown in a message box, so this must run where UI is allowed.
                MessageBox.Show(e.Message);
                return null;
            }

            return cMs.ToArray();
        }

        /// <summary>
        /// Converte il byte array in immagine
        /// </summary>
        /// <param name="cData">Byte arrya</param>
        /// <returns>L'immagine ottenuta oppure la null in casi di errore</returns>
        public static Image ByteArrayToImage(byte[] cData)
        {
            if (cData == null)
                return null;

            Image cImage;
            try
            {            
                // The stream is not disposed: Image.FromStream needs it open for the whole
                // lifetime of the image.
                MemoryStream cMs = new MemoryStream(cData);
                cImage = Image.FromStream(cMs);
            }
            catch
            {
                // Any decoding failure, including bytes that are not an image, gives null.
                return null;
            }

            return cImage; 
        }
    }
}
