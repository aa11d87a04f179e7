/*
 * P/Invoke declarations for GDI device-context and bitmap functions, used by Utilities to copy a
 * window's pixels into a bitmap.
 */
using System;
using System.Runtime.InteropServices;

namespace Analist.Class
{
    public class Gdi32
    {
		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateCompatibleBitmap(IntPtr hDC, int nWidth, int nHeight);
		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateCompatibleDC(IntPtr hDC);
		[DllImport("gdi32.dll")]
		public static extern Boolean DeleteDC(IntPtr hDC);
		[DllImport("gdi32.dll")]
		public static extern Boolean DeleteObject(IntPtr hObject);
		/// <summary>
		/// dwRop selects the raster operation, such as SRCCOPY from
		/// Utilities.TernaryRasterOperations for a plain copy.
		/// </summary>
		[DllImport("gdi32.dll")]
		public static extern Boolean BitBlt(IntPtr hObject, int nXDest, int nYDest, int nWidth, int nHeight, IntPtr hObjectSource, int nXSrc, int nYSrc, int dwRop);
		[DllImport("gdi32.dll")]
		public static extern IntPtr SelectObject(IntPtr hDC, IntPtr hObject);
    }
}
