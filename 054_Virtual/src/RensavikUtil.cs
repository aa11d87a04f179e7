/*
 * Helpers for an AutoCAD add-in: refocusing the AutoCAD main window, extracting a zip archive, a
 * 2D point-in-triangle test and a pixel shader check. DecompressZip2 runs an external unzip.exe
 * when one is present and otherwise falls back to DecompressZip, which waits on RecurseCount until
 * the shell copy is complete.
 */
using System;
using System.IO;
using System.Diagnostics;

using Autodesk.AutoCAD.Geometry;

namespace Virtual
{
    public class RensavikUtil
    {
        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SetFocus")]
        private static extern IntPtr SetFocus(IntPtr hwnd);

        /// <summary>
        /// Does nothing once the land document is destroyed; otherwise it takes the main window
        /// handle from the COM application object and hands it to the Win32 SetFocus.
        /// </summary>
        public static void AcSetFocus()
        {
            if (Program.LandDocument.DocumentDestroyed)
            {
                return;
            }
            Autodesk.AutoCAD.Interop.AcadApplication cAcAppl = Autodesk.AutoCAD.ApplicationServices.Application.AcadApplication as Autodesk.AutoCAD.Interop.AcadApplication;
            IntPtr hwnd = new IntPtr(cAcAppl.HWND);
            RensavikUtil.SetFocus(hwnd);
        }
        
        /// <summary>
        /// The shell copy runs asynchronously, so this polls every 100 ms until the destination
        /// holds, counted recursively, at least as many items as the archive.
        /// </summary>
        public static void DecompressZip(string csSrcFile, string csDestFolder)
        {
            Shell32.ShellClass shellClass = new Shell32.ShellClass();
            Shell32.Folder srcFolder = shellClass.NameSpace(csSrcFile);
            Shell32.Folder destFolder = shellClass.NameSpace(csDestFolder);
            Shell32.FolderItems folderItems = srcFolder.Items();
            destFolder.CopyHere(folderItems, 4 | 16);
            int srcItemCount = RensavikUtil.RecurseCount(folderItems);
            while (RensavikUtil.RecurseCount(destFolder.Items()) < srcItemCount)
            {
                System.Threading.Thread.Sleep(100);
            }
        }

        public static void DecompressZip2(string csSrcFile, string csDestFolder)
        {
            // The folder path is concatenated directly, so it must already end with a separator.
            string csUnzipPath = RensavikCommon.ExecutingAssemblyFolderPath + "unzip.exe";
            if (!File.Exists(csUnzipPath))
            {
                RensavikUtil.DecompressZip(csSrcFile, csDestFolder);
                return;
            }
            ProcessStartInfo processStartInfo = new ProcessStartInfo(csUnzipPath);
            processStartInfo.CreateNoWindow = true;
            string csArguments = string.Empty;
            if (csSrcFile.IndexOf(" ") != -1)
            {
                csArguments = csArguments + '"' + csSrcFile + '"';
            }
            else
            {
                csArguments += csSrcFile;
            }
            if (csDestFolder.IndexOf(" ") != -1)
            {
                csArguments = csArguments + " \"" + csDestFolder + '"';
            }
            else
            {
                csArguments = csArguments + " " + csDestFolder;
            }
            processStartInfo.Arguments = csArguments;
            processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            Process process = Process.Start(processStartInfo);
            process.WaitForExit();
        }

        /// <summary>
        /// Counts files and folders recursively, with each folder counting itself plus its
        /// contents: one folder holding two files, beside one loose file, gives 4.
        /// </summary>
        private static int RecurseCount(Shell32.FolderItems Source)
        {
            int count = 0;
            foreach (Shell32.FolderItem folderItem in Source)
            {
                if (folderItem.IsFolder)
                {
                    count++;
                    count += RensavikUtil.RecurseCount(((Shell32.Folder)folderItem.GetFolder).Items());
                }
                else
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Returns 0 for a degenerate triangle or an outside point, 1 for a point on an edge and 2
        /// for a point strictly inside, using only X and Y. Each product pairs the opposite
        /// vertex's side of an edge with p's side of that edge, so a negative product means p is
        /// across it. Example: a(0,0), b(1,0), c(0,1), p(0.2,0.2) gives three products of +1, so
        /// the result is 2; p(0.5,0) makes the AB product 0, so the result is 1.
        /// </summary>
        public static int PointInTriangle(Point3d cPointa, Point3d cPointb, Point3d cPointc, Point3d cPointp)
        {
            int triangleSign = RensavikUtil.Segno(cPointa, cPointb, cPointc);
            if (triangleSign == 0)
            {
                return 0;
            }
            double sideAB = (double)triangleSign * (double)RensavikUtil.Segno(cPointa, cPointb, cPointp);
            double sideBC = (double)RensavikUtil.Segno(cPointb, cPointc, cPointa) * (double)RensavikUtil.Segno(cPointb, cPointc, cPointp);
            double sideCA = (double)RensavikUtil.Segno(cPointc, cPointa, cPointb) * (double)RensavikUtil.Segno(cPointc, cPointa, cPointp);
            if (sideAB < 0.0 || sideBC < 0.0 || sideCA < 0.0)
            {
                return 0;
            }
            if (sideAB == 0.0 || sideBC == 0.0 || sideCA == 0.0)
            {
                return 1;
            }
            return 2;
        }

        /// <summary>
        /// Sign of the 2D cross product of a→b and a→p: +1 when p lies left of a→b, -1 when it lies
        /// right, and 0 when the value is within the tolerance of the line.
        /// </summary>
        private static int Segno(Point3d cPointa, Point3d cPointb, Point3d cPointp)
        {
            double tolerance = Math.Pow(18.0, -6.0);
            double cross = cPointp.X * (cPointa.Y - cPointb.Y) - cPointp.Y * (cPointa.X - cPointb.X) + cPointa.X * cPointb.Y - cPointa.Y * cPointb.X;
            if (Math.Abs(cross) < tolerance)
            {
                return 0;
            }
            if (cross > 0.0)
            {
                return 1;
            }
            return -1;
        }

        /// <summary>
        /// Queries the hardware device capabilities of adapter 0 and returns true when the major
        /// pixel shader version is 2 or higher.
        /// </summary>
        public static bool CheckShaderSupport()
        {
            return Microsoft.DirectX.Direct3D.Manager.GetDeviceCaps(0, Microsoft.DirectX.Direct3D.DeviceType.Hardware).PixelShaderVersion.Major >= 2;
        }
    }
}
