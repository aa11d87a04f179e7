/*
 * Declares the native SvgTools.dll entry points and the callback delegate types it calls into.
 * Callers must keep any delegate they pass alive for as long as the native side may still invoke
 * it.
 */
using ZenriTra;
using Autodesk.AutoCAD.Interop;
using System.Data.SqlTypes;
using System.Numerics;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using static ZenriTra.Matterport.SvgTools;

namespace ZenriTra.Matterport
{
    public class SvgTools
    {
        /// <summary>
        /// Passes a progress callback that the native code calls with a mode and two points.
        /// </summary>
        [DllImport("SvgTools.dll", EntryPoint = "DoWork")]
        public static extern void DoWork([MarshalAs(UnmanagedType.FunctionPtr)] ProgressCallback callbackPointer);
        /// <summary>
        /// Passes a callback the native side uses to ask for a file path, given a filter string.
        /// </summary>
        [DllImport("SvgTools.dll", EntryPoint = "ProcessFile")]
        public static extern void ProcessFile([MarshalAs(UnmanagedType.FunctionPtr)] GetFilePathCallback callbackPointer);
        /// <summary>
        /// Processes the file at csPath and returns an integer result.
        /// </summary>
        [DllImport("SvgTools.dll", EntryPoint = "ProcessSvg", CallingConvention = CallingConvention.StdCall)]
        public static extern int ProcessSvg(string csPath);

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void ProgressCallback(int nMode, double p0x, double p0y, double p1x, double p1y);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate string GetFilePathCallback(string filter);

    }
}
