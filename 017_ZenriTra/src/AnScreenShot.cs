/*
 * Copies a screen area into a new bitmap the size of SelectionRectangle and saves it to FilePath
 * in BMP format.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace ZenriTra
{
    class AnScreenShot
    {
        public static void CaptureImage(Point SourcePoint, Point DestinationPoint, Rectangle SelectionRectangle, string FilePath)
        {
            using (Bitmap bitmap = new Bitmap(SelectionRectangle.Width, SelectionRectangle.Height))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                { g.CopyFromScreen(SourcePoint, DestinationPoint, SelectionRectangle.Size); }
                bitmap.Save(FilePath, ImageFormat.Bmp);
            }
        }
    }
}
