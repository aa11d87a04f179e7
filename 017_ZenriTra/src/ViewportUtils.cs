using System;
using System.Drawing;
using System.Runtime.InteropServices;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsSystem;

using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Windows;

using Exception = System.Exception;

public static class ViewportUtils
{

    private static IntPtr _cachedGsHwnd = IntPtr.Zero;
    private static Document _cachedGsDoc;

    /// <summary>
    /// Trova la HWND della GraphicsWindow (render window AutoCAD).
    /// </summary>
    public static IntPtr GetGraphicsWindowHandle()
    {
        // The handle found is kept while the same drawing stays active and its window still exists;
        // otherwise it is searched for again.
        var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
        if (_cachedGsHwnd != IntPtr.Zero && _cachedGsDoc == doc && IsWindow(_cachedGsHwnd))
            return _cachedGsHwnd;
        _cachedGsHwnd = IntPtr.Zero;
        _cachedGsDoc = doc;

        EnumChildWindows(
            doc != null ? doc.Window.Handle : Autodesk.AutoCAD.ApplicationServices.Core.Application.MainWindow.Handle,
            (hwnd, l) =>
            {
                var sb = new System.Text.StringBuilder(256);
                GetClassName(hwnd, sb, sb.Capacity);
                var cls = sb.ToString();

                // Evita di selezionare la ComboBox: cerca nomi tipici
                if (cls.Contains("View") || cls.Contains("Afx") || cls.Contains("Hwnd"))
                {
                    _cachedGsHwnd = hwnd;
                    return false;
                }
                return true;
            },
            IntPtr.Zero);

        // This stays IntPtr.Zero when no child class name matches, and callers test for that
        // value.
        return _cachedGsHwnd;
    }

    /// <summary>
    /// Restituisce il rettangolo della finestra grafica in coordinate schermo.
    /// </summary>
    public static Rectangle GetGraphicsWindowRect()
    {
        var hwnd = GetGraphicsWindowHandle();
        // With no graphics window handle, callers get an empty rectangle, and screen points are
        // then offset from the origin alone.
        if (hwnd == IntPtr.Zero) return Rectangle.Empty;

        GetWindowRect(hwnd, out RECT r);
        return new Rectangle(r.Left, r.Top, r.Right - r.Left, r.Bottom - r.Top);
    }

    /// <summary>
    /// Ottiene la vista corrente.
    /// </summary>
    public static View GetGsView(Editor ed)
    {
        // Usa la View corrente di AutoCAD
        return ed.Document.GraphicsManager.GetCurrentAcGsView(
            Convert.ToInt32(Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("CVPORT")));
    }

    /// <summary>
    /// Restituisce la matrice di trasformazione world ⇄ device.
    /// </summary>
    public static Matrix3d GetWorldToDeviceMatrix(Editor ed)
    {
        // The view is disposed when this block ends, so only the matrix, a value copy, is
        // returned.
        using (var view = GetGsView(ed))
        {
            return view.WorldToDeviceMatrix;
        }
    }

    /// <summary>
    /// Converte punto da WCS a DCS (device coords, cioè pixel virtuali in spazio client).
    /// </summary>
    public static Point3d WorldToDcs(Point3d wcs, Editor ed)
    {
        var mat = GetWorldToDeviceMatrix(ed);
        return wcs.TransformBy(mat);
    }

    /// <summary>
    /// Converte punto DCS in coordinate schermo reali.
    /// </summary>
    public static System.Drawing.Point DcsToScreen(Point3d dcs, Editor ed)
    {
        var winRect = GetGraphicsWindowRect();
        // Truncating casts drop the fractional part of device coordinates, so each result lands on
        // the whole pixel toward zero.
        int sx = winRect.Left + (int)dcs.X;
        // The device Y axis grows upward from the bottom edge while screen Y grows downward, so Y
        // is measured up from the window's bottom. For example, a window with Bottom 800 and a DCS
        // Y of 100 gives screen Y 700.
        int sy = winRect.Bottom - (int)dcs.Y;  // DCS è spesso flip Y rispetto allo schermo
        return new System.Drawing.Point(sx, sy);
    }

    /// <summary>
    /// Converte punto WCS nel punto schermo effettivo.
    /// </summary>
    public static System.Drawing.Point WorldToScreen(Point3d wcs, Editor ed)
    {
        // A world point goes first through the view's device matrix and then through the window
        // offset. Both steps read the current view and window, so the result is only valid for the
        // present zoom and pan.
        var dcs = WorldToDcs(wcs, ed);
        return DcsToScreen(dcs, ed);
    }

    [DllImport("user32.dll")]
    private static extern bool EnumChildWindows(IntPtr hwndParent, EnumChildProc lpEnumFunc, IntPtr lParam);
    private delegate bool EnumChildProc(IntPtr hwnd, IntPtr lParam);

    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    private static extern int GetClassName(IntPtr hWnd, System.Text.StringBuilder lpClassName, int nMaxCount);

    [DllImport("user32.dll")]
    private static extern bool GetWindowRect(IntPtr hWnd, out RECT lpRect);

    [DllImport("user32.dll")]
    private static extern bool IsWindow(IntPtr hWnd);

    private struct RECT
    {
        public int Left, Top, Right, Bottom;
    }
}
