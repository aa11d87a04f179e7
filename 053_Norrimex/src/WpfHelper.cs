/*
 * Opens WinForms and WPF windows owned by the AutoCAD main window. WinForms forms get the main
 * window's raw handle through a small IWin32Window wrapper and are centered by WinForms itself.
 * WPF windows get that handle as their interop owner and are placed by hand, using the main
 * window's screen rectangle from user32 GetWindowRect.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Interop;
using Autodesk.AutoCAD.ApplicationServices;
using Core = Autodesk.AutoCAD.ApplicationServices.Core;

namespace Norrimex
{
    public static class WpfHelper
    {
        /// <summary>
        /// Shows a WinForms form as a modal dialog with AutoCAD as its owner.
        /// </summary>
        /// <param name="form">The WinForms form to display.</param>
        public static void ShowAsDialogWithAutoCADParent(Form form)
        {
            var owner = new WindowWrapper(Core.Application.MainWindow.Handle);
            // CenterParent lets WinForms center the form over the owner passed to ShowDialog or
            // Show below.
            form.StartPosition = FormStartPosition.CenterParent;
            form.ShowDialog(owner);
        }


        public static void ShowAsModelessDialogWithAutoCADParent(Form form)
        {
            var owner = new WindowWrapper(Core.Application.MainWindow.Handle);
            form.StartPosition = FormStartPosition.CenterParent;
            // Returns at once, and the form stays owned by AutoCAD without blocking it.
            form.Show(owner);
        }

        public static IntPtr GetAutocadWinHandle()
        {
            return Core.Application.MainWindow.Handle;
        }


        public static void ShowAsChildOfAutoCAD(System.Windows.Window window)
        {
            IntPtr acadHandle = Core.Application.MainWindow.Handle;
            // The owner has to be set before the window is shown, and the interop helper only
            // carries the raw handle into WPF.
            new WindowInteropHelper(window).Owner = acadHandle;
            CenterWindowToParent(window);
            window.Show();
        }

        public static bool ShowAsChildOfAutoCADEx(System.Windows.Window window)
        {
            IntPtr acadHandle = Core.Application.MainWindow.Handle;
            new WindowInteropHelper(window).Owner = acadHandle;
            CenterWindowToParent(window);
            // Blocks until the window closes, and WPF yields false when DialogResult was never set
            // to true.
            return window.ShowDialog().Value;
        }

        private static void CenterWindowToParent(System.Windows.Window window)
        {
            var parentRect = GetParentWindowRect();
            window.WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;
            // Offsets the window by half the spare width: parent Left 100, Width 1600 and window
            // Width 400 give 100 + 1200 / 2 = 700.
            double left = parentRect.Left + (parentRect.Width - window.Width) / 2;
            double top = parentRect.Top + (parentRect.Height - window.Height) / 2;
            window.Left = left;
            window.Top = top;
        }

        private static (double Left, double Top, double Width, double Height) GetParentWindowRect()
        {
            NativeMethods.GetWindowRect(Core.Application.MainWindow.Handle, out NativeMethods.RECT rect);
            // RECT holds edges rather than a size, so the size is their difference: Left 100 and
            // Right 1700 give Width 1600.
            return (rect.Left, rect.Top, (rect.Right - rect.Left), (rect.Bottom - rect.Top));
        }

        private static class NativeMethods
        {
            [DllImport("user32.dll")]
            [return: MarshalAs(UnmanagedType.Bool)]
            public static extern bool GetWindowRect(IntPtr hWnd, out RECT lpRect);

            public struct RECT
            {
                public int Left;
                public int Top;
                public int Right;
                public int Bottom;
            }
        }

        /// <summary>
        /// A simple wrapper implementing IWin32Window using a raw HWND.
        /// </summary>
        private class WindowWrapper : System.Windows.Forms.IWin32Window
        {
            private readonly IntPtr _hwnd;

            public WindowWrapper(IntPtr handle)
            {
                _hwnd = handle;
            }

            public IntPtr Handle => _hwnd;
        }
    }
}
