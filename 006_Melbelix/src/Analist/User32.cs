/*
 * Defines a sequential RECT in two namespaces and P/Invoke declarations for user32 functions that
 * get the desktop window, a window's device context and its rectangle, and release a device
 * context.
 */
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System;

namespace Analist
{
    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }
}

namespace Analist.Class
{
    /// <summary>
    /// Field order matches the Win32 RECT, so GetWindowRect can fill it by reference; width is
    /// right minus left.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }

    public static class User32
    {
        [DllImport("user32.dll")]
        public static extern System.IntPtr GetDesktopWindow();
        [DllImport("user32.dll")]
        public static extern System.IntPtr GetWindowDC(System.IntPtr hWnd);
        [DllImport("user32.dll")]
        public static extern System.IntPtr ReleaseDC(System.IntPtr hWnd, System.IntPtr hDC);
        /// <summary>
        /// The rectangle is in screen coordinates and covers the whole window, frame included.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern System.IntPtr GetWindowRect(System.IntPtr hWnd, ref RECT rect);
    }
}
