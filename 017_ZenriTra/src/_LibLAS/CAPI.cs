using System;
using System.Runtime.InteropServices;

namespace _LibLAS
{
    /// <summary>
    /// The libLAS C API (liblas_c) calls the wrappers make: colours and GUIDs.
    /// </summary>
    internal static class CAPI
    {
        const string DllName = "liblas_c";

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort LASColor_GetRed(IntPtr hColor);
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern LASError LASColor_SetRed(IntPtr hColor, ushort value);
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort LASColor_GetGreen(IntPtr hColor);
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern LASError LASColor_SetGreen(IntPtr hColor, ushort value);
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern ushort LASColor_GetBlue(IntPtr hColor);
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern LASError LASColor_SetBlue(IntPtr hColor, ushort value);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr LASGuid_Create();
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern IntPtr LASGuid_CreateFromString(string guidString);
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void LASGuid_Destroy(IntPtr hGuid);
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int LASGuid_Equals(IntPtr hGuid1, IntPtr hGuid2);
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern string LASGuid_AsString(IntPtr hGuid);
    }
}
