using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

namespace ReMap
{
  /// <summary>
  /// Saves a rectangle of the screen as a BMP file.
  /// </summary>
  class AnScreenShot
  {
    /// <summary>
    /// Metodo che esegue un "PrintScreen"
    /// </summary>
    /// <param name="SourcePoint">Source Point</param>
    /// <param name="DestinationPoint">Destination Point</param>
    /// <param name="SelectionRectangle">Selection Rectangle size</param>
    /// <param name="FilePath">Image Path</param>
    public static void CaptureImage(Point SourcePoint, Point DestinationPoint, Rectangle SelectionRectangle, String FilePath)
    {
      // The bitmap takes the rectangle's size. The copy starts at SourcePoint, and
      // DestinationPoint is the offset inside the bitmap.
      using (Bitmap bitmap = new Bitmap(
                 SelectionRectangle.Width, SelectionRectangle.Height))
      {
        using (Graphics gr =
                   Graphics.FromImage(bitmap))
          gr.CopyFromScreen(SourcePoint, DestinationPoint, SelectionRectangle.Size);

        bitmap.Save(FilePath,
                    System.Drawing.Imaging.ImageFormat.Bmp);
      }
    }
  }
}
