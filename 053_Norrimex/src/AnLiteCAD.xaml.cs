/*
 * User control hosting a drawing view, with callback methods that receive grip and mouse events in
 * both window pixels and drawing coordinates. Only pointer movement and pointer entry do any work:
 * movement passes the drawing coordinates to the main window's footer, and entering the control
 * hands focus back to the active document through Program.PromptMng.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Autodesk.AutoCAD.ApplicationServices;

namespace Norrimex
{
    /// <summary>
    /// Logica di interazione per AnLiteCAD.xaml
    /// </summary>
    public partial class AnLiteCAD : System.Windows.Controls.UserControl
    {
        #region definizioni
        const int KeyPline = 101;
        const int KeyTextV = 102;
        const int KeyTextX = 103;
        const int KeyTextY = 104;

        public int m_hLcWnd;
        public int m_hDrw;
        #endregion

        #region Costruttore
        public AnLiteCAD()
        {
            // Required to initialize variables
            InitializeComponent();
        }
        #endregion

        #region Private/protected Methods
        public void InitializeLiteCad()
        {
        }

        public void GripSelectProc(int hEnt, int iGrip, double X, double Y)
        {
        }

        public void GripMoveProc(int hEnt, int iGrip, ref double pX, ref double pY, ref double pAngle, bool bDrag)
        {
        }

        public static void MouseDownProc(int hLcWnd, int Button, int Flags, int Xwin, int Ywin, double X, double Y)
        {
        }
        /// <summary>
        /// Being static, it reaches the footer through App.WindowMain rather than through instance
        /// state; the handle, button, flags and pixel arguments are ignored, and only the drawing X
        /// and Y are forwarded.
        /// </summary>
        public static void MouseMoveProc(int hLcWnd, int Button, int Flags, int Xwin, int Ywin, double X, double Y)
        {
            App.WindowMain.GetMenuFooter().SetMousePosition(X, Y);
        }
        public static void MouseeWheelProc(int hLcWnd, int Flags, int Delta)
        {
        }
        public static void MouseDblClk(int hLcWnd, int Button, int Flags, int Xwin, int Ywin, double X, double Y)
        {
        }
        #endregion

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }

        /// <summary>
        /// Runs each time the pointer enters the control, so hovering over it is enough to move
        /// focus back to the document.
        /// </summary>
        private void UserControl_MouseEnter(object sender, MouseEventArgs e)
        {
            Program.PromptMng.SetFocusToActiveDocument();
        }
    }
}
