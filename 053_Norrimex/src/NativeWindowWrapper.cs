/*
 * Presents a raw window handle as a WPF IWin32Window. The handle is fixed at construction by a
 * get-only auto-property.
 */
using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Norrimex
{
    public class NativeWindowWrapper : System.Windows.Interop.IWin32Window
    {
        public IntPtr Handle
        {
            get;
        }

        public NativeWindowWrapper(IntPtr handle)
        {
            Handle = handle;
        }
    }
}
