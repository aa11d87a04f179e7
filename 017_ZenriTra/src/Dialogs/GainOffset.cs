using System;
using System.Drawing;
using Flir.Atlas.Image;

namespace ZenriTra.Dialogs
{
    /// <summary>
    /// Scale (gain) and centring offset that fit the thermal image into the view rectangle
    /// keeping its aspect ratio: view = image * Gain + Offset.
    /// </summary>
    public class GainOffset
    {
        public double Gain { get; }
        public PointF Offset { get; }

        public GainOffset(Rectangle rcView, ThermalImageFile cImage)
        {
            if (cImage == null || cImage.Width <= 0 || cImage.Height <= 0)
            {
                Gain = 1;
                Offset = PointF.Empty;
                return;
            }
            Gain = Math.Min((double)rcView.Width / cImage.Width, (double)rcView.Height / cImage.Height);
            Offset = new PointF((float)(rcView.X + (rcView.Width - cImage.Width * Gain) / 2),
                                (float)(rcView.Y + (rcView.Height - cImage.Height * Gain) / 2));
        }
    }
}
