/*
 * Exposes four functions exported by a native library as static methods: one runs a watershed on
 * an image file, and the others read back contours. The three contour readers take only indices
 * and no file or handle, so what they return depends on state kept inside the native library. Each
 * wrapper passes its arguments straight through and returns the native result unchanged.
 */
using System;

namespace DorsaNia
{
    public class AnImage
    {
        /// <summary>
        /// Cdecl and CharSet.Unicode marshal the path as a UTF-16 wide string, so the native export
        /// must take a wide-character pointer.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("CallaTiaClass.dll", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "watershed")]
        extern static nuint IDoWaterShed(string csFileName);
        [System.Runtime.InteropServices.DllImport("CallaTiaClass.dll", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "IGetContours")]
        extern static int IGetContours();
        [System.Runtime.InteropServices.DllImport("CallaTiaClass.dll", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "IGetContourSizeAt")]
        static extern int IGetContourSizeAt(int i);
        /// <summary>
        /// Point coordinates come back through the two out parameters. The int return value is
        /// handed to the caller as is.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("CallaTiaClass.dll", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "IGetContourPointAt")]
        static extern int IGetContourPointAt(int i, int nIndex, out int nX, out int nY);

        public static void DoWaterShed(string  csFileName)
        {
            // The nuint returned by the native watershed call is dropped here, so callers of
            // DoWaterShed get no result or status from it.
            IDoWaterShed(csFileName);
        }
        public static int GetContours()
        {
            return (IGetContours());
        }

        public static int GetContourSizeAt(int i)
        {
            return (IGetContourSizeAt(i));
        }

        public static int GetContourPointAt(int i, int nIndex, out int nX, out int nY)
        {
            return (IGetContourPointAt(i, nIndex, out nX, out nY));
        }
    }

}
