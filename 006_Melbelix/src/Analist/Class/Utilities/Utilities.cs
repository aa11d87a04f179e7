using System.Drawing;
using System.Windows.Forms;

namespace Analist.Class.Utilities
{
    public static class Utilities
    {
        /// <summary>
        /// Creates an Image object containing a screen shot of the entire desktop
        /// </summary>
        /// <returns></returns>
        public static Image CaptureScreen()
        {
            return CaptureWindow(User32.GetDesktopWindow());
        }

        /// <summary>
        /// Creates an Image object containing a screen shot of a specific window
        /// </summary>
        /// <param name="handle">The handle to the window. (In windows forms, this is obtained by the Handle property)</param>
        /// <returns></returns>
        public static Image CaptureWindow(System.IntPtr handle)
        {
            // get te hDC of the target window
            System.IntPtr hdcSrc = Analist.Class.User32.GetWindowDC(handle);
            // get the size
            RECT windowRect = new RECT();
            // The window rectangle, including the frame, sets the bitmap size; GetWindowDC also
            // covers the non-client area.
            User32.GetWindowRect(handle, ref windowRect);
            int width = windowRect.right - windowRect.left;
            int height = windowRect.bottom - windowRect.top;
            // create a device context we can copy to
            System.IntPtr hdcDest = Analist.Class.Gdi32.CreateCompatibleDC(hdcSrc);
            // create a bitmap we can copy it to,
            // using the window rectangle for the width/height
            System.IntPtr hBitmap = Analist.Class.Gdi32.CreateCompatibleBitmap(hdcSrc, width, height);
            // select the bitmap object
            System.IntPtr hOld = Analist.Class.Gdi32.SelectObject(hdcDest, hBitmap);
            // bitblt over
            Analist.Class.Gdi32.BitBlt(hdcDest, 0, 0, width, height, hdcSrc, 0, 0, (int)Utilities.TernaryRasterOperations.SRCCOPY);
            // restore selection
            Analist.Class.Gdi32.SelectObject(hdcDest, hOld);
            // clean up
            Analist.Class.Gdi32.DeleteDC(hdcDest);
            User32.ReleaseDC(handle, hdcSrc);

            // get a .NET image object for it
            Bitmap img = Image.FromHbitmap(hBitmap);
            // free up the Bitmap object
            Analist.Class.Gdi32.DeleteObject(hBitmap);

            return img;
        }

        /// <summary>
        /// Copies the client area of c into a 32bpp bitmap. The handle and size are read through
        /// Invoke so that it can be called from any thread.
        /// </summary>
        public static Bitmap Snapshot(Control c)
        {
            System.IntPtr hwnd = System.IntPtr.Zero;
            System.IntPtr dc = System.IntPtr.Zero;

            int width = 0;
            int height = 0;

            // Invoke requires the control's handle to exist; otherwise it throws.
            c.Invoke(new MethodInvoker(() =>
            {
                width = c.ClientSize.Width;
                height = c.ClientSize.Height;
                hwnd = c.Handle;
                dc = USER32. GetDC(hwnd);
            }));

            // A zero-sized client area makes the Bitmap constructor throw.
            Bitmap bitmap = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
            // If GetDC fails, the blank bitmap is returned without any copy being made.
            if (dc != System.IntPtr.Zero)
            {
                try
                {
                    using (System.Drawing.Graphics g = Graphics.FromImage(bitmap))
                    {
                        System.IntPtr hdcDestination = g.GetHdc();

                        try
                        {
                            Analist.Class.Gdi32.BitBlt(hdcDestination, 0, 0, width, height,
                                dc, 0, 0, (0x00CC0020 /*SRCCOPY*/));
                        }
                        finally
                        {
                            g.ReleaseHdc(hdcDestination);
                        }
                    }
                }
                finally
                {
                    USER32.ReleaseDC(hwnd, dc);
                }
            }

            return bitmap;
        }

        /// <summary>
        /// Raster operation codes for BitBlt's dwRop. CAPTUREBLT is a flag combined with another
        /// operation.
        /// </summary>
        public enum TernaryRasterOperations : uint
        {
            /// <summary>dest = source</summary>
            SRCCOPY = 0x00CC0020,
            /// <summary>dest = source OR dest</summary>
            SRCPAINT = 0x00EE0086,
            /// <summary>dest = source AND dest</summary>
            SRCAND = 0x008800C6,
            /// <summary>dest = source XOR dest</summary>
            SRCINVERT = 0x00660046,
            /// <summary>dest = source AND (NOT dest)</summary>
            SRCERASE = 0x00440328,
            /// <summary>dest = (NOT source)</summary>
            NOTSRCCOPY = 0x00330008,
            /// <summary>dest = (NOT src) AND (NOT dest)</summary>
            NOTSRCERASE = 0x001100A6,
            /// <summary>dest = (source AND pattern)</summary>
            MERGECOPY = 0x00C000CA,
            /// <summary>dest = (NOT source) OR dest</summary>
            MERGEPAINT = 0x00BB0226,
            /// <summary>dest = pattern</summary>
            PATCOPY = 0x00F00021,
            /// <summary>dest = DPSnoo</summary>
            PATPAINT = 0x00FB0A09,
            /// <summary>dest = pattern XOR dest</summary>
            PATINVERT = 0x005A0049,
            /// <summary>dest = (NOT dest)</summary>
            DSTINVERT = 0x00550009,
            /// <summary>dest = BLACK</summary>
            BLACKNESS = 0x00000042,
            /// <summary>dest = WHITE</summary>
            WHITENESS = 0x00FF0062,
            /// <summary>
            /// Capture window as seen on screen.  This includes layered windows 
            /// such as WPF windows with AllowsTransparency="true"
            /// </summary>
            CAPTUREBLT = 0x40000000
        }
    }
}
