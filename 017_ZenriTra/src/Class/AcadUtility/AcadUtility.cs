using ZenriTra.Class.AnpBase;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace ZenriTra.Class.AcadUtility;

/// <summary>
/// Collects drawing commands by mode: 0 move, 1 straight segment, 2 one of three arc points, 3
/// close, 10 width. Any other mode is ignored without error.
/// </summary>
public class AnpPolyLineToken {
    public bool Closed;
    public double Width;
    private int CurNode2;

    private Point2d Bulge1;

    private Point2d Bulge2;

    private Point2d Bulge3;

    public bool Fill;

    public List<Curve> Entities = new List<Curve>();

    public List<AnpPolyNode> Items = new List<AnpPolyNode>();

    public void Add(int nMode, Point2d cP1) {
        if (nMode == 0) {
            var moveNode = new AnpPolyNode {
                Mode = nMode,
                P1 = cP1
            };
            Items.Add(moveNode);
            return;
        }

        if (nMode == 1) {
            var lineNode = new AnpPolyNode {
                Mode = nMode,
                P1 = cP1
            };
            Items.Add(lineNode);
            return;
        }

        // Closing sets a flag and adds no node, so it may come at any point in the sequence.
        if (nMode == 3) {
            Closed = true;
            return;
        }

        // Only the X of the point is used as the width; Y is dropped.
        if (nMode == 10) {
            Width = cP1.X;
            return;
        }

        // Arc mode needs three calls in a row: the first two only store points, and the third
        // builds one node from all three and resets the counter. Two calls leave no node, and the
        // stored points wait for the next arc call.
        if (nMode == 2) {
            CurNode2++;
            switch (CurNode2) {
                case 1:
                    Bulge1 = cP1;
                    break;
                case 2:
                    Bulge2 = cP1;
                    break;
                case 3: {
                    CurNode2 = 0;
                    Bulge3 = cP1;
                    var curveNode = new AnpPolyNode {
                        Mode = nMode,
                        P1 = Bulge1,
                        P2 = Bulge2,
                        P3 = Bulge3
                    };
                    Items.Add(curveNode);
                    break;
                }
            }
        }
    }
}

/// <summary>
/// Вспомогательные методы для работы с окнами в AutoCAD
/// </summary>
public static class WpfHelper
{
    /// <summary>
    /// Оболочка для окна родителя AutoCAD
    /// </summary>
    private class WindowWrapper : IWin32Window
    {
        private readonly IntPtr _hwnd;

        public WindowWrapper(IntPtr handle)
        {
            _hwnd = handle;
        }

        public IntPtr Handle => _hwnd;
    }

    private static class NativeMethods
    {
        [System.Runtime.InteropServices.DllImport("user32.dll")]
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
    /// Отображение формы Windows Forms как диалога с родителем AutoCAD
    /// </summary>
    /// <param name="form">Экземпляр формы Windows Forms для отображения</param>
    public static void ShowAsDialogWithAutoCADParent(Form form)
    {
        // Windows Forms needs an IWin32Window as owner, so the raw handle is wrapped.
        IWin32Window acadWindow = new WindowWrapper(Application.MainWindow.Handle);
        form.StartPosition = FormStartPosition.CenterParent;
        form.ShowDialog(acadWindow);
    }

    /// <summary>
    /// Получение дескриптора главного окна AutoCAD
    /// </summary>
    /// <returns>Дескриптор (HWND) главного окна AutoCAD</returns>
    public static IntPtr GetAutocadWinHandle()
    {
        return Application.MainWindow.Handle;
    }

    /// <summary>
    /// Отображает WPF-окно как дочернее окно AutoCAD с центрированием относительно родительского окна.
    /// </summary>
    /// <param name="window">Экземпляр класса Window, который нужно отобразить.</param>
    /// <remarks>
    /// Метод устанавливает окно AutoCAD как родительское для указанного окна, 
    /// вычисляет координаты для его центрирования и затем отображает окно.
    /// </remarks>
    public static void ShowAsChildOfAutoCAD(System.Windows.Window window)
    {
        IntPtr acadwindow = Application.MainWindow.Handle;
        var helper = new System.Windows.Interop.WindowInteropHelper(window);
        // Setting Owner by handle keeps the window above the main window and lets it minimize with
        // it, even though the owner is not a WPF window.
        helper.Owner = acadwindow;
        // Centring has to run before Show, because setting Manual after the window is shown has no
        // effect on where it first appears.
        CenterWindowToParent(window);
        window.Show();
    }

    /// <summary>
    /// Отображает WPF-окно как модальное дочернее окно AutoCAD с центрированием относительно родительского окна.
    /// </summary>
    /// <param name="window">Экземпляр класса Window, который нужно отобразить.</param>
    /// <returns>Результат диалога.</returns>
    /// <remarks>
    /// Метод устанавливает окно AutoCAD как родительское для указанного окна, 
    /// вычисляет координаты для его центрирования и затем отображает окно как диалог.
    /// </remarks>
    public static bool ShowAsChildOfAutoCADEx(System.Windows.Window window)
    {
        IntPtr acadwindow = Application.MainWindow.Handle;
        var helper = new System.Windows.Interop.WindowInteropHelper(window);
        helper.Owner = acadwindow;
        CenterWindowToParent(window);
        // ShowDialog returns a nullable bool, and Value throws if it has no value.
        return window.ShowDialog().Value;
    }

    /// <summary>
    /// Центрирует текущее WPF-окно относительно родительского окна AutoCAD.
    /// </summary>
    /// <param name="window">Экземпляр класса Window, который нужно отцентрировать</param>
    /// <remarks>
    /// Метод вычисляет абсолютные координаты (Left/Top) для окна так, чтобы 
    /// оно было отображено в центре родительского окна AutoCAD.
    /// Для опредления положения родительского окна использует GetParentWindowRect().
    /// </remarks>
    private static void CenterWindowToParent(System.Windows.Window window)
    {
        var (parentLeft, parentTop, parentWidth, parentHeight) = GetParentWindowRect();
        window.WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;
        // Mixes device pixels from GetWindowRect with WPF units from Width and Height, so both
        // agree only at 100% scaling. Example: parent at 100 with width 1000 and window width 400
        // gives left = 100 + 300 = 400.
        double left = parentLeft + (parentWidth - window.Width) / 2;
        double top = parentTop + (parentHeight - window.Height) / 2;
        window.Left = left;
        window.Top = top;
    }



    private static (double Left, double Top, double Width, double Height) GetParentWindowRect()
    {
        NativeMethods.GetWindowRect(Application.MainWindow.Handle, out var rect);
        // RECT holds edges, not size: width is Right - Left and height is Bottom - Top.
        return (rect.Left, rect.Top, rect.Right - rect.Left, rect.Bottom - rect.Top);
    }
}
