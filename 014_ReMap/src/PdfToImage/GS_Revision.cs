using System;
using System.Runtime.InteropServices;

namespace PdfToImage
{
    /// <summary>
    /// Field order and widths must match the native revision struct, since it is filled by
    /// marshalling.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal struct GS_Revision
    {
        /// <summary>
        /// Pointers to native ANSI strings; they are read into GhostScriptRevision's string fields.
        /// </summary>
        public IntPtr strProduct;
        public IntPtr strCopyright;
        [MarshalAs(UnmanagedType.I4)]
        public int intRevision;
        [MarshalAs(UnmanagedType.I4)]
        public int intRevisionDate;
    }

    public struct GhostScriptRevision
    {
        public string ProductInformation;
        public string CopyrightInformations;
        public int intRevision;
        public int intRevisionDate;
    }
}
