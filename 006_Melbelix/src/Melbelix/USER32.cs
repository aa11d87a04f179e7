/*
 * Declares user32.dll entry points for the desktop window, device contexts, window rectangles and
 * system metrics, callable directly from managed code.
 */
using System;
using System.Runtime.InteropServices;

namespace Melbelix
{
    public class USER32
    {
        /// <summary>
        /// Indices for GetSystemMetrics that return the primary screen's width and height in
        /// pixels.
        /// </summary>
        public const int SM_CXSCREEN = 0;
        public const int SM_CYSCREEN = 1;

        [DllImport("user32.dll")]
        public static extern IntPtr GetDesktopWindow();

        [DllImport("user32.dll")]
        public static extern IntPtr GetDC(IntPtr ptr);

        [DllImport("user32.dll")]
        public static extern int GetSystemMetrics(int abc);

        [DllImport("user32.dll")]
        public static extern IntPtr GetWindowDC(Int32 ptr);

        /// <summary>
        /// A device context obtained from GetDC or GetWindowDC is to be given back with ReleaseDC.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr ReleaseDC(IntPtr hWnd, IntPtr hDc);
        
        [DllImport("user32.dll")]
        public static extern IntPtr GetWindowDC(IntPtr hwnd);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern int GetWindowRect(IntPtr hWnd, ref RECT lpRect);
    }
}
