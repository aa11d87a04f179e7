// Stand-in for AnReportsPlug.Class.AnReportUtils: rotates an image by an angle in degrees on a canvas
// large enough to hold all of it (nothing is cropped).
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace AnReportsPlug.Class
{
    public static class AnReportUtils
    {
        public static Image RotateImageNoCrop(Image image, float angle)
        {
            double rad = angle * Math.PI / 180.0;
            double cos = Math.Abs(Math.Cos(rad)), sin = Math.Abs(Math.Sin(rad));
            int width = (int)Math.Ceiling(image.Width * cos + image.Height * sin);
            int height = (int)Math.Ceiling(image.Width * sin + image.Height * cos);
            var result = new Bitmap(Math.Max(width, 1), Math.Max(height, 1));
            using (Graphics g = Graphics.FromImage(result))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.TranslateTransform(width / 2f, height / 2f);
                g.RotateTransform(angle);
                g.DrawImage(image, -image.Width / 2f, -image.Height / 2f, image.Width, image.Height);
            }
            return result;
        }
    }
}
