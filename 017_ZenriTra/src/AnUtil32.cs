/*
 * AnUtil32 shows an existing file in the Windows shell: PowerShell opens its folder, and Explorer
 * then opens with the file selected. GDI32 declares gdi32 entry points for device contexts,
 * compatible bitmaps and block transfers.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Diagnostics;
using System.Threading;

namespace ZenriTra
{
    public class AnUtil32
    {
        public static void OpenShell(string filePath)
        {
            // File.Exists is false for null, missing files and directories, so those paths do
            // nothing.
            if (System.IO.File.Exists(filePath))
            {
                // The folder path sits inside a PowerShell single-quoted string, so each single
                // quote is doubled.
                string cmd = $"(New-Object -ComObject Shell.Application).Open('{System.IO.Path.GetDirectoryName(filePath)?.Replace("'", "''")}')";
                Process.Start("powershell.exe", $"-NoProfile -ExecutionPolicy Bypass -Command \"{cmd}\"");
                // Neither process is waited on; this fixed 1.5-second pause only separates the two
                // launches.
                Thread.Sleep(1500);

                System.Diagnostics.Process.Start("explorer.exe", "/select,\"" + filePath + "\"");
            }
        }
    }

    public class GDI32
    {
        [DllImport("gdi32.dll")]
        public static extern IntPtr DeleteDC(IntPtr hDc);

        [DllImport("gdi32.dll")]
        public static extern IntPtr DeleteObject(IntPtr hDc);

        [DllImport("gdi32.dll")]
        public static extern bool BitBlt(IntPtr hdcDest, int xDest, int yDest, int wDest, int hDest, IntPtr hdcSource, int xSrc, int ySrc, int RasterOp);

        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateCompatibleBitmap(IntPtr hdc, int nWidth, int nHeight);

        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateCompatibleDC(IntPtr hdc);

        [DllImport("gdi32.dll")]
        public static extern IntPtr SelectObject(IntPtr hdc, IntPtr bmp);

        /// <summary>
        /// Raster-operation code passed as RasterOp to BitBlt.
        /// </summary>
        public const int SRCCOPY = (0x000000 | 0x00CC0020); /* dest = source                   */

    }

}
