using System;
using System.Runtime.InteropServices;

namespace AnReportsPlugTester.ZenriTra.Dialogs.GeoMap {
    /// <summary>
    /// Funzioni di user32 per ricevere dagli appunti (WM_CLIPBOARDUPDATE) le coordinate copiate
    /// dalla mappa del dialogo GeoMap.
    /// </summary>
    internal static class NativeMethods {
        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool AddClipboardFormatListener(IntPtr hwnd);

        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool RemoveClipboardFormatListener(IntPtr hwnd);
    }
}
